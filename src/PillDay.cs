/*
 * Defines a day record stored through SQLite under a string primary key. It also has computed
 * status flags that the Ignore attribute keeps out of the table, a one-character text form and a
 * shallow copy.
 */
using System;
using SQLite;

namespace Ralsarex.ZalviDex
{
    public class PillDay
    {
        [PrimaryKey]
        public string PillDayUId { get; set; }
        public DateTime Date { get; set; }
        public PillStatus Status { get; set; }
        public DayStatus DayStatus { get; set; }
        public bool IsFirstStart { get; set; }

        /// <summary>
        /// True for TAKEN, TAKEN_LATE and JUMPED; LATE24 and any other status give false.
        /// </summary>
        [Ignore]
        public bool WasTaken
        {
            get
            {
                return Status == PillStatus.TAKEN || Status == PillStatus.TAKEN_LATE || Status == PillStatus.JUMPED;
            }
        }

        [Ignore]
        public bool IncorrectTaken
        {
            get
            {
                return Status == PillStatus.JUMPED || Status == PillStatus.TAKEN_LATE;
            }
        }

        /// <summary>
        /// Maps TAKEN to X, LATE24 to L, TAKEN_LATE to # and every other status, JUMPED included,
        /// to O.
        /// </summary>
        public override string ToString()
        {
            if (Status == PillStatus.TAKEN)
                return "X";
            else if (Status == PillStatus.LATE24)
                return "L";
            else if (Status == PillStatus.TAKEN_LATE)
                return "#";
            else
                return "O";
        }

        /// <summary>
        /// MemberwiseClone keeps the runtime type, so the as-cast yields the copy and not null.
        /// </summary>
        public PillDay Clone()
        {
            return this.MemberwiseClone() as PillDay;
        }
    }
}
