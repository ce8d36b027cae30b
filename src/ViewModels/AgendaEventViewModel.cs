/*
 * A view model for one agenda event that can be a new blank event or one of several existing
 * events shown one at a time. The first constructor builds a new event on a given date. The second
 * takes existing events, shows the first, and lets ChangeEvent swap the shown event, raising
 * change notices for the properties derived from it. Saving and deleting do nothing for device
 * events. Otherwise they call AgendaService, send one MessagingCenter message chosen by platform,
 * and pop the current page.
 */
using Ralsarex.ZalviDex.Services;
using System;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;

namespace Ralsarex.ZalviDex.ViewModels
{
    public class AgendaEventViewModel : BaseViewModel, INotifyPropertyChanged
    {
        AgendaService agendaService;
        INavigation navigation;

        public AgendaEvent AgendaEvent { get; set; }
        public Command SaveEventCommand { get; set; }
        public Command DeleteEventCommand { get; set; }
        public bool IsVisibleDeleteButton { get; set; }
        public AgendaEvent[] OtherEvents { get; set; }
        public bool IsOtherEventsVisible { get; set; }
        public string Title { get; set; }

        public AgendaEventViewModel(INavigation navigation, DateTime eventDate)
        {
            this.navigation = navigation;
            agendaService = new AgendaService();
            AgendaEvent = new AgendaEvent()
            {
                AgendaEventUId = Guid.NewGuid().ToString(),
                StartDate = eventDate,
                EndDate = eventDate,
                Name = Resources.EventName
            };
            SaveEventCommand = new Command(SaveEvent);
            DeleteEventCommand = new Command(DeleteEvent);
            IsVisibleDeleteButton = false;
            IsOtherEventsVisible = false;
            Title = Resources.new_event;
        }

        public AgendaEventViewModel(INavigation navigation, AgendaEvent[] events)
        {
            this.navigation = navigation;
            agendaService = new AgendaService();
            OtherEvents = events;
            // The array must hold at least one event, since First throws on an empty sequence.
            AgendaEvent = OtherEvents.First(); // Este se ve primero
            SaveEventCommand = new Command(SaveEvent);
            DeleteEventCommand = new Command(DeleteEvent);
            IsVisibleDeleteButton = !AgendaEvent.IsDeviceEvent;
            // The other-events list is only shown when there is something to switch to, that is
            // two or more events.
            IsOtherEventsVisible = OtherEvents.Length >= 2;
            Title = Resources.Event;
        }

        /// <summary>
        /// Acction para cuando este bindeado con una carrusel
        /// </summary>
        public void ChangeEvent(AgendaEvent agendaEvent)
        {
            AgendaEvent = agendaEvent;
            IsVisibleDeleteButton = !AgendaEvent.IsDeviceEvent;
            // These properties have plain setters or are computed from AgendaEvent, so nothing
            // tells the binding they changed unless it is raised here.
            NotifyPropertyChanged(nameof(AgendaEvent));
            NotifyPropertyChanged(nameof(IsVisibleDeleteButton));
            NotifyPropertyChanged(nameof(CanEdit));
            NotifyPropertyChanged(nameof(CalendarNameText));
            NotifyPropertyChanged(nameof(Duration));
        }

        public int Duration
        {
            get {
                // TimeSpan.Days counts whole days only, so a start on the 1st at 10:00 and an end
                // on the 3rd at 09:00 gives 1.
                return (AgendaEvent.EndDate - AgendaEvent.StartDate).Days;
            }
            set {
                // Setting the duration keeps StartDate and moves EndDate, and raises no change
                // notice.
                AgendaEvent.EndDate = AgendaEvent.StartDate.AddDays(value);
            }
        }

        void SaveEvent()
        {
            if (AgendaEvent.IsDeviceEvent)
                return;

            agendaService.SaveEvent(AgendaEvent);

            // Exactly one message is sent: Android gets REFRESH_CALENDAR_ANDROID and every other
            // platform gets DATABASE_CHANGED.
            if (Device.RuntimePlatform == "Android")
                MessagingCenter.Send<AgendaService>(agendaService, Messages.REFRESH_CALENDAR_ANDROID);
            else
                MessagingCenter.Send<AgendaService>(agendaService, Messages.DATABASE_CHANGED);

            navigation.PopAsync();
        }

        void DeleteEvent()
        {
            if (AgendaEvent.IsDeviceEvent)
                return;

            agendaService.DeleteEvent(AgendaEvent);

            if (Device.RuntimePlatform == "Android")
                MessagingCenter.Send<AgendaService>(agendaService, Messages.REFRESH_CALENDAR_ANDROID);
            else
                MessagingCenter.Send<AgendaService>(agendaService, Messages.DATABASE_CHANGED);

            navigation.PopAsync();
        }

        public string CalendarNameText
        {
            get
            {
                // Only device events name their source calendar; app events return an empty string
                // so the label shows nothing.
                if (AgendaEvent.IsDeviceEvent)
                    return string.Format(Resources.This_event_is_at_your_N_calendar, AgendaEvent.CalendarName);

                else return string.Empty;
            }
        }

        public bool CanEdit
        {
            get
            {
                return !AgendaEvent.IsDeviceEvent;
            }
        }
    }
}
