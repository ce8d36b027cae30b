/*
 * Shows the terms of use from an embedded HTML resource in a web view, with an accept button and
 * yes/no tracking choices. Each choice stores its answer in the service, then swaps this page for
 * the tutorial. After the web view first finishes navigating, or at once on Android, later link
 * taps open outside the app and are cancelled in the web view.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Reflection;

using Ralsarex.ZalviDex.Services;
using Ralsarex.ZalviDex.Extensions;

namespace Ralsarex.ZalviDex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TermsOfUsePage : ContentPage
    {
        TermsOfUseService termsOfUseService = new TermsOfUseService();
        /// <summary>
        /// Stays false until the first Navigated event, so the initial HTML load is not
        /// intercepted.
        /// </summary>
        bool isNavigated = false;

        public TermsOfUsePage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            NavigationPage.SetHasBackButton(this, false);

            // The accept button shows only until the terms are accepted; after that, a back button
            // appears instead.
            acceptButton.IsVisible = !termsOfUseService.IsTermAccepted;
            topBar.IsBackButtonVisible = !acceptButton.IsVisible;

            var htmlWebViewSource = new HtmlWebViewSource();
            Assembly assembly = GetType().GetTypeInfo().Assembly;
            htmlWebViewSource.Html = ResourceService.GetResourceText(assembly, "Ralsarex.ZalviDex.Resources.terms.br-pt.html");

            webView.Source = htmlWebViewSource;

            if (Device.RuntimePlatform == Device.Android)
            {
                isNavigated = true;
            }

            webView.Navigated += (sender, e) =>
            {
                isNavigated = true;
            };
            webView.Navigating += WebView_Navigating;
        }

        void WebView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            // Before the flag is set, navigation runs normally inside the web view.
            if (isNavigated)
            {
                Device.OpenUri(new Uri(e.Url));
                e.Cancel = true;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            termsOfUseService.TrackView("TermsOfUsePage");
        }

        public void AcceptClick(object sender, EventArgs e)
        {
            termsOfUseService.AcceptTerm();
            acceptButton.IsVisible = false;
            // PushAsync is not awaited, so removal follows at once and back navigation cannot
            // return here.
            Navigation.PushAsync(new TutorialPage());
            Navigation.RemovePage(this);
        }

        public void YesClick(object sender, EventArgs e)
        {
            // Yes and No set only the tracking flag and do not call AcceptTerm.
            termsOfUseService.IsGATrackOn = true;
            Navigation.PushAsync(new TutorialPage());
            Navigation.RemovePage(this);
        }

        public void NoClick(object sender, EventArgs e)
        {
            termsOfUseService.IsGATrackOn = false;
            Navigation.PushAsync(new TutorialPage());
            Navigation.RemovePage(this);
        }
    }
}
