/*
 * An information screen with its navigation bar and back button hidden. Six link controls share
 * one command that opens its string parameter as a URI through the device. Three public handlers
 * push the terms of use, privacy policy and data privacy pages onto the navigation stack. Each
 * appearance records a view through the terms-of-use service.
 */
using System;
using Ralsarex.ZalviDex;
using Ralsarex.ZalviDex.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Ralsarex.ZalviDex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InformationPage : ContentPage
    {
        public InformationPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            NavigationPage.SetHasBackButton(this, false);
            // The named controls exist only after InitializeComponent, so their commands are
            // assigned here.
            imprint.Command = new Command<string>(OpenLink);
            technicalComplaint.Command = new Command<string>(OpenLink);
            reportAdverseEvent.Command = new Command<string>(OpenLink);
            contact.Command = new Command<string>(OpenLink);
            benefitsAndRisks.Command = new Command<string>(OpenLink);
            ralsarexGlobal.Command = new Command<string>(OpenLink);
        }
        
        private TermsOfUseService termsOfUseService = new TermsOfUseService();

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This runs on every appearance, so returning here from a pushed page records another
            // view.
            termsOfUseService.TrackView("InformationPage");
        }


        public async void NavigateToTermsOfUse(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new TermsOfUsePage());
        }

        

        public async void NavigateToPrivacyPolicy(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new PrivacyPolicyPage());
        }
        void OpenLink(string url)
        {
            // A null parameter makes the Uri constructor throw ArgumentNullException, and a
            // relative string makes it throw UriFormatException.
            Device.OpenUri(new Uri(url));

        }
        public async void NavigateToDataPrivacy(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new DataPrivacyPage());
        }
    }
}
