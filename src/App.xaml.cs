/*
 * Builds the root page at start-up: it sets the AppTheme_Experimental flag, loads the XAML, calls
 * CycleService.Initialize and then opens MainPage or TermsOfUsePage depending on whether the terms
 * were accepted. On resume it sends APP_RESUMED through MessagingCenter, with the current
 * Application as sender.
 */
using System.Resources;
using Ralsarex.ZalviDex.Services;
using Plugin.Calendars;
using Plugin.Calendars.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Ralsarex.ZalviDex
{
    public partial class App : Application
    {
        private TermsOfUseService termsService = new TermsOfUseService();

        public App()
        {
            Device.SetFlags(new string[] { "AppTheme_Experimental" });
            InitializeComponent();
            CycleService.Initialize(null, null);
            SetStartPage();
        }

        void SetStartPage()
        {
            // Both start pages sit inside a NavigationPage, so either one can push further pages.
            if (termsService.IsTermAccepted)
                MainPage = new NavigationPage(new MainPage());
            else
                MainPage = new NavigationPage(new TermsOfUsePage());

        }

        protected override void OnStart()
        {
            // Handle when your app starts
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
            MessagingCenter.Send(Current, Messages.APP_RESUMED);
        }

        public bool BlockBackButton { get; set; }
    }
}
