// Stand-in for Plugin.Calendars (CClarke.Plugin.Calendars, not served by NuGet here): the device's
// calendars, read from calendars.json in the local application data folder (none when it is
// absent), as [{"Name": "...", "Events": [{"Name": "...", "Start": "...", "End": "...", "AllDay": false}]}].
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Plugin.Calendars.Abstractions;

namespace Plugin.Calendars.Abstractions
{
    public class Calendar
    {
        public string Name { get; set; }
        public List<CalendarEvent> Events { get; set; } = new List<CalendarEvent>();
    }

    public class CalendarEvent
    {
        public string Name { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public bool AllDay { get; set; }
    }

    public interface ICalendars
    {
        Task<IList<Calendar>> GetCalendarsAsync();
        Task<IList<CalendarEvent>> GetEventsAsync(Calendar calendar, DateTime start, DateTime end);
    }
}

namespace Plugin.Calendars
{
    public static class CrossCalendars
    {
        public static ICalendars Current { get; } = new FileCalendars();
    }

    class FileCalendars : ICalendars
    {
        static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "calendars.json");

        public Task<IList<Calendar>> GetCalendarsAsync()
        {
            IList<Calendar> calendars = File.Exists(FilePath)
                ? JsonSerializer.Deserialize<List<Calendar>>(File.ReadAllText(FilePath))
                : new List<Calendar>();
            return Task.FromResult(calendars);
        }

        public Task<IList<CalendarEvent>> GetEventsAsync(Calendar calendar, DateTime start, DateTime end)
        {
            // Events come only from the Events list loaded with the calendar, kept when they start
            // before end and end after start; Plugin.Calendars instead queries the device's
            // calendar store for the range.
            IList<CalendarEvent> events = calendar.Events.Where(e => e.Start < end && e.End > start).ToList();
            return Task.FromResult(events);
        }
    }
}
