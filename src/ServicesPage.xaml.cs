/*
 * Code-behind for a page that hides its navigation bar and back button and reports its name to
 * TermsOfUseService.TrackView on each appearance. Its NavigateToBuy handler pushes a new BuyPage
 * onto the navigation stack.
 */
using System;
using Ralsarex.ZalviDex.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Ralsarex.ZalviDex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServicesPage : ContentPage
    {
        TermsOfUseService termsOfUseService = new TermsOfUseService();

        public ServicesPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            NavigationPage.SetHasBackButton(this, false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            termsOfUseService.TrackView("ServicesPage");
        }

        /// <summary>
        /// This is an event handler wired from XAML, so it is async void and nothing awaits the
        /// push.
        /// </summary>
        async void NavigateToBuy(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new BuyPage());
        }
    }
}
