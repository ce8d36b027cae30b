using System;
using SQLite;

namespace Ralsarex.ZalviDex
{
    /// <summary>
    /// An event of the agenda, from the app's own table or copied from a device calendar.
    /// </summary>
    public class AgendaEvent
    {
        [PrimaryKey]
        public string AgendaEventUId { get; set; }
        public string Name { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public bool IsDeviceEvent { get; set; }
        public string CalendarName { get; set; }
    }
}
