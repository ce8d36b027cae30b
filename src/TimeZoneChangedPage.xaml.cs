/*
 * Shows a page confirming a time zone change: the constructor formats the configured pill time
 * into a label, then calls KeepNewTimeZone on the shared CycleService, so the label reads the time
 * before that call; each appearance is recorded as a view.
 */
using System;
using Ralsarex.ZalviDex.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Ralsarex.ZalviDex
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimeZoneChangedPage : ContentPage
    {
        private TermsOfUseService termsOfUseService = new TermsOfUseService();

        public TimeZoneChangedPage()
        {
            this.InitializeComponent();

            // For example, hour 8 and minute 5 give 08:05, since "hh" pads to two digits.
            var newHH = new TimeSpan(CycleService.Instance.TakePillConfiguredHourLOCAL_DAYLIGHT, CycleService.Instance.TakePillConfiguredMinuteLOCAL, 0);
            this.newTimeLabel.Text = string.Format(ZalviDex.Resources.TimeZoneChangedMessage2, newHH.ToString(@"hh\:mm"));

            CycleService.Instance.KeepNewTimeZone();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This runs on every appearance, not only the first.
            termsOfUseService.TrackView("TimeZoneChangePage");
        }
    }
}
