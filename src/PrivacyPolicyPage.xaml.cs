/*
 * Shows a bundled HTML privacy policy in a web view, hides the navigation bar and back button, and
 * records a view each time the page appears. Once the web view has navigated, every later
 * navigation is cancelled and its URL opened with Device.OpenUri instead. CustomWebView adds a
 * bindable string Uri property.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Reflection;
using Ralsarex.ZalviDex.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Ralsarex.ZalviDex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrivacyPolicyPage : ContentPage
    {
        private bool isNavigated = false;
        TermsOfUseService termsOfUseService = new TermsOfUseService();
        
        public PrivacyPolicyPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            NavigationPage.SetHasBackButton(this, false);

            var assembly = this.GetType().GetTypeInfo().Assembly;
            webView.Source = new HtmlWebViewSource()
            {
                Html = ResourceService.GetResourceText(assembly, "Ralsarex.ZalviDex.Resources.privacy.br-pt.html"),
            };



            // On Android the flag starts true, so navigations are redirected from the start rather
            // than only after the first Navigated event.
            if (Device.RuntimePlatform == Device.Android)
            {
                this.isNavigated = true;
            }
            webView.Navigated += (sender, e) => {
                this.isNavigated = true;
            };
            webView.Navigating += WebView_Navigating;
        }

        void WebView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            // Before the first navigation completes, navigations proceed in the view so the
            // embedded HTML can load.
            if (this.isNavigated)
            {
                Device.OpenUri(new Uri(e.Url));
                e.Cancel = true;
            }

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            this.termsOfUseService.TrackView("PrivacyPolicyPage");
        }


    }

    public class CustomWebView : WebView
    {

        /// <summary>
        /// Default is null.
        /// </summary>
        public static readonly BindableProperty UriProperty = BindableProperty.Create(propertyName: "Uri", returnType: typeof(string), declaringType: typeof(CustomWebView), defaultValue: default(string));

        public string Uri
        {
            get { return (string)GetValue(UriProperty); }
            set { SetValue(UriProperty, value); }
        }
    }
}
