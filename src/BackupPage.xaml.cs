/*
 * Code-behind for a page that hides its navigation bar and back button, and passes its name to
 * TermsOfUseService.TrackView every time it appears.
 */
using Ralsarex.ZalviDex.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Ralsarex.ZalviDex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BackupPage : ContentPage
    {
        TermsOfUseService termsOfUseService = new TermsOfUseService();

        public BackupPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            NavigationPage.SetHasBackButton(this, false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This runs on each appearance, not only the first, so every return to the page is
            // reported again.
            termsOfUseService.TrackView("BackupPage");
        }
    }
}
