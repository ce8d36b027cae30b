/*
 * Keeps the terms acceptance, first run, analytics opt-in and poll prompt state in a key-value
 * store resolved through DependencyService. View and event tracking are forwarded only while the
 * analytics flag is on. Accepting the terms stamps the first-run date, which IsTimeToShowPollLink
 * measures POLL_DAYS from.
 */
using System;
using Xamarin.Forms;

namespace Ralsarex.ZalviDex.Services
{
    public class TermsOfUseService
    {

        IKeyValueStorage keyValueStorageService;

        ITrackService trackService;

        const int POLL_DAYS = 10;

        public TermsOfUseService()
        {
            trackService = DependencyService.Get<ITrackService>();
            keyValueStorageService = DependencyService.Get<IKeyValueStorage>();
        }

        public void TrackView(string viewName)
        {
            // Tracking happens by default, because GA_TRACK_ON reads true until false is stored.
            if(!IsGATrackOn) { return;}
            trackService.TrackView(viewName);
        }

        public void TrackEvent(string eventName, string propertyName, string value)
        {
            if (!IsGATrackOn) { return; }
            trackService.TrackEvent(eventName, propertyName, value);
        }

        public bool IsTermAccepted
        {
            get { return keyValueStorageService.GetBool("TERM_OF_USE_ACCEPTED", false); }
            set { keyValueStorageService.SetBool("TERM_OF_USE_ACCEPTED", value); }
        }

        public bool IsFirstRun
        {
            get { return keyValueStorageService.GetBool("FIRST_RUN", true); }
            set { keyValueStorageService.SetBool("FIRST_RUN", value); }
        }

        public bool IsGATrackOn
        {
            get { return keyValueStorageService.GetBool("GA_TRACK_ON", true); }
            set { keyValueStorageService.SetBool("GA_TRACK_ON", value); }
        }

        public void AcceptTerm()
        {
            IsTermAccepted = true;
            FirstRunDate = CalendarService.Today;
        }

        public int LastSeenVersion
        {
            get { return keyValueStorageService.GetInt("LAST_SEEN_VERSION", 0); }
            set { keyValueStorageService.SetInt("LAST_SEEN_VERSION", value); }
        }

        public DateTime FirstRunDate
        {
            // DateTime.MaxValue marks a date that was never stored, and IsTimeToShowPollLink tests
            // for it.
            get { return keyValueStorageService.GetDateTime("FIRST_RUN_DATE", DateTime.MaxValue); }
            set { keyValueStorageService.SetDateTime("FIRST_RUN_DATE", value); }
        }

        public bool IsTimeToShowPollLink()
        {
            // After DontShowPollLinkAnymore has run, the link stays hidden whatever the dates.
            if (keyValueStorageService.GetBool("POLL_REDIRECTED", false)) { return false; }

            // A missing date is stamped with today on the first check, so the ten-day wait starts
            // then.
            if (FirstRunDate == DateTime.MaxValue)
            {
                FirstRunDate = CalendarService.Today;
            }

            // Example: with FirstRunDate on the 1st, on the 11th the check compares the 1st with
            // the 1st and returns true; on the 10th it compares the 31st of the previous month
            // with the 1st and returns false.
            return CalendarService.Today.AddDays(-POLL_DAYS) >= FirstRunDate;
        }

        public void DontShowPollLinkAnymore()
        { 
            keyValueStorageService.SetBool("POLL_REDIRECTED", true);
        }
    }
}
