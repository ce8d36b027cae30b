/*
 * Shows a month calendar with day statuses and events from the app's own store, optionally joined
 * with device calendar events. A load runs on construction, on a month change, on a switch toggle
 * and on refresh messages. Each load covers a six-week grid and feeds the calendar control, and
 * only the newest load keeps its events. Tapping a day opens event or day-status pages, built from
 * the events of the last finished load. Device events need calendar read permission, and a refusal
 * turns the stored setting off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Ralsarex.ZalviDex.ViewModels;
using System.Threading.Tasks;
using Ralsarex.ZalviDex.Services;
using Ralsarex.ZalviDex.Controls;
using Plugin.Calendars.Abstractions;
using Xamarin.Essentials;

namespace Ralsarex.ZalviDex
{
    public partial class AgendaView : ContentView
    {
		/// <summary>
		/// GoToEventPage searches only these events, so a day outside the last loaded six-week
		/// range finds none.
		/// </summary>
		private IEnumerable<AgendaEvent> events = new List<AgendaEvent>();
		// Counts the loads started; only the latest one shows its events.
		private int loads;
		private AgendaService AgendaService;
        TermsOfUseService termsOfUseService = new TermsOfUseService();

		public AgendaView(DateTime startDate)
        {			
			InitializeComponent();

            AgendaService = new AgendaService();

            // The switch is set from the stored setting before its handler is attached, so this
            // first assignment neither writes the setting back nor starts an extra load.
            useDeviceCalendarSwitch.IsToggled = AgendaService.ShouldUseDeviceCalendar;
            useDeviceCalendarSwitch.Toggled += useDeviceCalendarSwitch_Toggled;

            pillCalendar.CurrentDate = new DateTime(startDate.Year, startDate.Month, 1);
            pillCalendar.DayTapCommand = new Command<DateTime>(OnDayTap);
            // Sends MONTH_CHANGED with the first day of the new month, then reloads the calendar
            // for that month.
            pillCalendar.OnMonthChanged = async () =>
            {
                var date = new DateTime(pillCalendar.SelectedYear, pillCalendar.SelectedMonth, 1);
                MessagingCenter.Send(this, Messages.MONTH_CHANGED, date);
                LoadData(pillCalendar.SelectedMonth, pillCalendar.SelectedYear);
            };

            Model = new AgendaViewModel();
			LoadData(pillCalendar.SelectedMonth, pillCalendar.SelectedYear);

            termsOfUseService.TrackView("Agenda");

            // Each platform's refresh message from AgendaService reloads the shown month, and
            // OnParentSet removes both subscriptions.
            MessagingCenter.Subscribe<AgendaService>(this, Messages.REFRESH_CALENDAR_ANDROID, (s) =>{ LoadData(pillCalendar.SelectedMonth, pillCalendar.SelectedYear); });
            MessagingCenter.Subscribe<AgendaService>(this, Messages.REFRESH_CALENDAR_IOS, (s) => { LoadData(pillCalendar.SelectedMonth, pillCalendar.SelectedYear); });
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            // A view taken off the page (the picker built another) stops reloading on refresh.
            if (Parent == null)
            {
                MessagingCenter.Unsubscribe<AgendaService>(this, Messages.REFRESH_CALENDAR_ANDROID);
                MessagingCenter.Unsubscribe<AgendaService>(this, Messages.REFRESH_CALENDAR_IOS);
            }
        }

		public AgendaViewModel Model
		{
			get { return BindingContext as AgendaViewModel; }
			set { BindingContext = value; }
		}

		async Task LoadData(int month, int year)
		{
			// The number is taken before any await, so a later call raises loads and makes this
			// one drop its result at the check below.
			var load = ++loads;
			var calendarCurrentDate = new DateTime(year, month, 1);

			// DayOfWeek counts Sunday as 0, so the range starts on the Sunday on or before the 1st
			// and spans 42 days. For example, if the 1st is a Wednesday, weekday is 3, and the
			// start falls three days before the 1st.
			var weekday = ((int)calendarCurrentDate.DayOfWeek);
			var calendarStartDate = calendarCurrentDate.AddDays(-weekday);
			var calendarEndDate = calendarStartDate.AddDays(42);

			var monthStatus = AgendaService.GetMonthDayStatus(calendarStartDate, calendarEndDate);
			pillCalendar.SetStatus(monthStatus.ToArray());

			// The app's own events must be loaded first, because the device events are appended to
			// this same sequence and it is what SetEvents receives. Each load keeps its own sequence,
			// so loads that overlap do not mix their events.
			var loadedEvents = await LoadEventsAsync(calendarStartDate, calendarEndDate);

            if (AgendaService.ShouldUseDeviceCalendar)
            {
                loadedEvents = await LoadDeviceEventsAsync(loadedEvents, calendarStartDate, calendarEndDate);
            }

			if (load != loads)
				return;
			events = loadedEvents;
			pillCalendar.SetEvents(events.ToArray());
		}

		async Task<IEnumerable<AgendaEvent>> LoadEventsAsync(DateTime calendarStartDate, DateTime calendarEndDate)
		{
			// Runs the service query on a thread-pool thread so the UI thread stays free while app
			// events are read.
			return await Task.Run(() => { 
				return AgendaService.GetMonthEvents(calendarStartDate, calendarEndDate);	
			});
		}

		async Task<IEnumerable<AgendaEvent>> LoadDeviceEventsAsync(IEnumerable<AgendaEvent> loadedEvents, DateTime calendarStartDate, DateTime calendarEndDate)
		{
			// Without granted read permission, the app's events come back unchanged.
			var status = await CheckDeviceCalendarPermissions();
			if (status != PermissionStatus.Granted)
				return loadedEvents;

			var deviceEvents = await AgendaService.GetDeviceMonthEvents(calendarStartDate, calendarEndDate);

			// Concat builds a lazy sequence over the load's own one, and ToArray in LoadData
			// evaluates it once.
			return loadedEvents.Concat(deviceEvents);
		}

        void useDeviceCalendarSwitch_Toggled(object sender, ToggledEventArgs e)
        {
            // Stores the choice and reloads, so device events appear or disappear at once.
            AgendaService.ShouldUseDeviceCalendar = e.Value;
            LoadData(pillCalendar.SelectedMonth, pillCalendar.SelectedYear);
        }

        async void OnDayTap(DateTime date)
		{
            // Today and past days offer a choice between an event and symptoms, while future days
            // go straight to the event page.
            if (DateTime.Now.Date >= date.Date)
            {
                var options = new string[] { ZalviDex.Resources.EventName, ZalviDex.Resources.Symptoms };
                var action = await Application.Current.MainPage.DisplayActionSheet(ZalviDex.Resources.My_agenda_Select, ZalviDex.Resources.My_agenda_Cancel, null, options);

                // Options are compared case-insensitively through ToUpper, so an answer matching
                // neither option does nothing.
                if (action == null)
                    return;

                if (action.ToUpper() == ZalviDex.Resources.EventName.ToUpper())
                    GoToEventPage(date);

                else if (action.ToUpper() == ZalviDex.Resources.Symptoms.ToUpper())
                {
                    var dayStatus = AgendaService.GetDayStatusAt(date.Date);

                    // With no stored status, the page starts a new entry for the date; otherwise
                    // it opens the stored one.
                    if (dayStatus == null)
                        Navigation.PushAsync(new AgendaDayStatusPage(date.Date));
                    else
                        Navigation.PushAsync(new AgendaDayStatusPage(dayStatus));
                }
            }
            else
                GoToEventPage(date);
		}

        void GoToEventPage(DateTime date)
        {
            // Matches events whose range, compared by date only, includes the day at both ends.
            // For example, an event from the 3rd to the 5th matches a tap on the 5th.
            AgendaEvent[] _events = events.Where(e => (date.Date >= e.StartDate.Date && date.Date <= e.EndDate.Date)).ToArray();

            // With no match, a blank event page opens for the day; otherwise every match is passed
            // to the page.
            if (_events == null || _events.Length == 0)
                Navigation.PushAsync(new AgendaEventPage(date.Date));
            else
                Navigation.PushAsync(new AgendaEventPage(_events));
        }

        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Flipping IsToggled raises Toggled, so a tap here runs
            // useDeviceCalendarSwitch_Toggled just like touching the switch.
            useDeviceCalendarSwitch.IsToggled = !useDeviceCalendarSwitch.IsToggled;
        }

        public async Task<PermissionStatus> CheckDeviceCalendarPermissions()
        {
            var status = await Permissions.CheckStatusAsync<Permissions.CalendarRead>();

            if (status == PermissionStatus.Granted)
                return status;

            // When the platform asks for a rationale, the explanation alert is awaited before the
            // system request is made.
            if (Permissions.ShouldShowRationale<Permissions.CalendarRead>())
                await Application.Current.MainPage.DisplayAlert(ZalviDex.Resources.CalendarPermission_Title, ZalviDex.Resources.CalendarPermission_Text, ZalviDex.Resources.ok);

            status = await Permissions.RequestAsync<Permissions.CalendarRead>();

            // A refusal turns the stored setting off, so later loads skip device events without
            // asking again.
            if (status != PermissionStatus.Granted)
                AgendaService.ShouldUseDeviceCalendar = false;

            return status;
        }
    }
}
