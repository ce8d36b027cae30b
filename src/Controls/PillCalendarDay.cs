/*
 * Holds one day's mood, flow, sex and observation entries as a SQLite row keyed by date; each enum
 * lists None first, so None is zero and the default.
 */
using SQLite;
using System;

namespace Ralsarex.ZalviDex.Controls
{
    public enum FlowStatus
    {
        None, Low, Moderate, High
    }

    public enum MoodStatus
    {
        None, Happy_Willing, Sad, Libidinous, Forgotten, Stressed_Tense, Exhausted_Sleepy
    }

    public enum ObservationsStatus
    {
        None, Headache, Irregular_Appetite, Sleepy, Acne, Weight_Gain, Breast_Tenderness, Cramps, Nausea, Constipation
    }

    public class PillCalendarDay
    {
        /// <summary>
        /// The full DateTime is the key, so different times on one day are separate rows.
        /// </summary>
        [PrimaryKey]
        public DateTime Date { get; set; }

        public MoodStatus Mood { get; set; }

        public FlowStatus Flow { get; set; }

        public bool HadSex { get; set; }

        public ObservationsStatus Observation { get; set; }
    }
}
