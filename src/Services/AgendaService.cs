/*
 * Gives the agenda screens one entry point over two event sources. App events and per-day status
 * records are read and written through a Repository created in the constructor. Device calendar
 * events are read through CrossCalendars, turned into AgendaEvent objects with fresh ids and
 * IsDeviceEvent set, and never saved here. GetAgendaEventAtNextDays merges both sources, but only
 * when the ShouldUseDeviceCalendar flag kept in key-value storage is true. Day status updates read
 * the stored day first and create a default one when none exists.
 */
using Ralsarex.ZalviDex.Controls;
using Ralsarex.ZalviDex.Data;
using Plugin.Calendars;
using Plugin.Calendars.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Ralsarex.ZalviDex.Services
{
    public class AgendaService
    {
        /// <summary>
        /// Created in the constructor, so each AgendaService works through its own Repository
        /// object.
        /// </summary>
        private IRepository repository;
        protected IKeyValueStorage keyValueStorageService;

        public AgendaService()
        {
            repository = new Repository();
            // Resolved from the Xamarin.Forms DependencyService, so a platform implementation of
            // IKeyValueStorage has to be registered before this constructor runs;
            // ShouldUseDeviceCalendar reads and writes through it.
            keyValueStorageService = DependencyService.Get<IKeyValueStorage>();
        }

        public ICollection<AgendaEvent> GetMonthEvents(DateTime startDate, DateTime endDate)
        {
            return repository.GetAgendaEvents(startDate, endDate);
        }

        /// <summary>
        /// Only the date parts of start and end are kept, so any time of day is dropped; a new GUID
        /// string becomes the id, and the saved object is returned so the caller has that id.
        /// </summary>
        public AgendaEvent SaveEvent(String name, DateTime start, DateTime end)
        {
            AgendaEvent ev = new AgendaEvent()
            {
                AgendaEventUId = Guid.NewGuid().ToString(),
                Name = name,
                StartDate = start.Date,
                EndDate = end.Date
            };

            repository.SaveAgendaEvent(ev);

            return ev;
        }

        /// <summary>
        /// Stores the event as given, with no truncation of its dates, unlike the name-based
        /// overload.
        /// </summary>
        public void SaveEvent(AgendaEvent ev)
        {
            repository.SaveAgendaEvent(ev);
        }

        public void DeleteEvent(AgendaEvent ev)
        {
            repository.DeleteAgendaEvent(ev);
        }

        /// <summary>
        /// Reads every device calendar in turn and maps each of its events in the startDate to
        /// endDate window to an AgendaEvent tagged with the calendar name. Any exception ends the
        /// reading silently and returns the events gathered so far, so the result can be partial or
        /// empty but is never null.
        /// </summary>
        public async Task<ICollection<AgendaEvent>> GetDeviceMonthEvents(DateTime startDate, DateTime endDate)
        {

            var agendaEvents = new List<AgendaEvent>();

            try
            {

                var calendars = await CrossCalendars.Current.GetCalendarsAsync();


                foreach (var item in calendars)
                {
                    var events = await CrossCalendars.Current.GetEventsAsync(item, startDate, endDate);

                    foreach (var ev in events)
                    {

                        DateTime endDateEv = ev.End.Date;
                        //Only happens on all dat events. Xamarin.Android gives a weird date(+1) as endDate
                        if (endDateEv.Date == endDateEv && ev.AllDay)
                        {
                            endDateEv = endDateEv.AddDays(-1);
                        }

                        // Clamps the end so it never comes before the start; for example, an
                        // all-day event from 3 May to 3 May would otherwise end on 2 May after the
                        // step above.
                        if (endDateEv < ev.Start.Date)
                        {
                            endDateEv = ev.Start.Date;
                        }

                        // A new GUID is made on every read, so the same device event gets a
                        // different AgendaEventUId on each call.
                        var agendaEvent = new AgendaEvent()
                        {
                            AgendaEventUId = Guid.NewGuid().ToString(),
                            Name = ev.Name,
                            StartDate = ev.Start.Date,
                            EndDate = endDateEv,
                            IsDeviceEvent = true,
                            CalendarName = item.Name
                        };

                        agendaEvents.Add(agendaEvent);
                    }

                }
            }
            catch (Exception)
            {

            }

            return agendaEvents;
        }


        /// <summary>
        /// App events come from the repository's own next-days query. Device events are fetched
        /// over a wider window, from 20 days before CalendarService.Today to 5 days after it, so
        /// that long events which began earlier are still found. They are then filtered to the five
        /// days from Today to Today plus 4.
        /// </summary>
        public async Task<ICollection<AgendaEvent>> GetAgendaEventAtNextDays()
        {
            ICollection<AgendaEvent> appEvents = repository.GetAgendaEventAtNextDays();

            if (!this.ShouldUseDeviceCalendar)
            {
                return appEvents;
            }

            ICollection<AgendaEvent> deviceEvents = await this.GetDeviceMonthEvents(CalendarService.Today.AddDays(-20), CalendarService.Today.AddDays(5));

            var startDayPeriod = CalendarService.Today;
            var endDayPeriod = startDayPeriod.AddDays(4);

            // Keeps an event if it starts in the period, ends in it, or covers all of it; with a
            // period of the 10th to the 14th, an event from the 1st to the 20th passes the third
            // test, and one from the 1st to the 9th fails all three.
            deviceEvents = deviceEvents.Where
                (
                    a =>
                    (
                        (
                            (a.StartDate >= startDayPeriod && a.StartDate <= endDayPeriod)
                            ||
                            (a.EndDate >= startDayPeriod && a.EndDate <= endDayPeriod)
                        )
                        ||
                        (a.StartDate <= startDayPeriod && a.EndDate >= endDayPeriod)
                     )

                )
                .ToArray();

            // App events come first in the result, followed by device events, and no step removes
            // duplicates between the two.
            return appEvents.Concat(deviceEvents).ToArray();
        }


        /// <summary>
        /// Stored under SHOULD_USE_DEVICE_CALENDAR and read as false when never set, so device
        /// events stay out of the next-days list until the flag is turned on.
        /// </summary>
        public bool ShouldUseDeviceCalendar
        {
            get
            {
                return this.keyValueStorageService.GetBool("SHOULD_USE_DEVICE_CALENDAR", false);
            }
            set
            {
                this.keyValueStorageService.SetBool("SHOULD_USE_DEVICE_CALENDAR", value);
            }
        }

        /// <summary>
        /// Changes one field only: an existing day keeps its mood, sex and observation values and
        /// only Flow is replaced, while a missing day is first created at date.Date with neutral
        /// defaults.
        /// </summary>
        public void UpdateFlowStatus(DateTime date, FlowStatus flowStatus)
        {
            var day = GetDayStatusAt(date);

            if (day == null)
            {
                day = new PillCalendarDay()
                {
                    Date = date.Date,
                    HadSex = false,
                    Mood = MoodStatus.None,
                    Observation = ObservationsStatus.None
                };
            }

            day.Flow = flowStatus;

            SaveDayStatus(day);
        }

        public ICollection<PillCalendarDay> GetMonthDayStatus(DateTime startDate, DateTime endDate)
        {
            return repository.GetMonthDayStatus(startDate, endDate);
        }

        public async Task<List<PillCalendarDay>> GetAsyncMonthDayStatus(DateTime startDate, DateTime endDate)
        {
            return await repository.GetAsyncMonthDayStatus(startDate, endDate);
        }

        public PillCalendarDay GetDayStatusAt(DateTime date)
        {
            return repository.GetDayStatusAt(date);
        }

        public void SaveDayStatus(PillCalendarDay dayStatus)
        {
            repository.SaveDayStatus(dayStatus);
        }

        public void DeleteDayStatus(PillCalendarDay dayStatus)
        {
            repository.DeleteDayStatus(dayStatus);
        }

        /// <summary>
        /// Null filters are passed on unchanged; the report view model calls this once with no
        /// filter for a total and then with one filter at a time for each count.
        /// </summary>
        public int GetDayStatusReport(DateTime startDate, DateTime endDate,
            MoodStatus? mood = null,
            FlowStatus? flow = null,
            ObservationsStatus? observationsStatus = null)
        {
            return repository.GetDayStatusReport(startDate, endDate, mood, flow, observationsStatus);
        }
    }
}
