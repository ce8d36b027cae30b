using Ralsarex.ZalviDex.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Ralsarex.ZalviDex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DataPrivacyPage : ContentPage
    {
	    private TermsOfUseService termsOfUseService = new TermsOfUseService();
        public DataPrivacyPage()
        {
            InitializeComponent();
            
            NavigationPage.SetHasNavigationBar(this, false);
            NavigationPage.SetHasBackButton(this, false);

            // The switch is set from the service before the handler is attached on the next line,
            // so this initial assignment does not run the handler and write the value back.
            gaTrackIsOnSwitch.IsToggled = termsOfUseService.IsGATrackOn;
            
            gaTrackIsOnSwitch.Toggled += GaTrackIsOnSwitch_Toggled;
        }

        private void GaTrackIsOnSwitch_Toggled(object sender, ToggledEventArgs e)
        {
            // Each user toggle copies the switch's new state into the service's setting.
            termsOfUseService.IsGATrackOn = gaTrackIsOnSwitch.IsToggled;

        }
    }
}
