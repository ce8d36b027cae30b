/*
 * Runs a tutorial carousel whose indicator follows the carousel position, while tapping an
 * indicator dot moves the carousel. A next button steps forward until indicator position 11, where
 * the "got it" button replaces it. On first run, dismissing pushes the settings page, clears the
 * first-run flag and removes the tutorial from the stack; otherwise it just pops.
 */
using System;
using Ralsarex.ZalviDex.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Ralsarex.ZalviDex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TutorialPage : ContentPage
    {
        private int indice;
        private TermsOfUseService termsOfUseService = new TermsOfUseService();
        
        public TutorialPage(int idx = 0)
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);
            NavigationPage.SetHasBackButton(this, false);
            
            // Hiding the back button on first run makes the user leave through the "got it"
            // button.
            top.IsBackButtonVisible = !termsOfUseService.IsFirstRun;
            
            indice = idx;

            // On iOS the carousel is set up in OnAppearing instead, which can run more than once.
            if (Device.RuntimePlatform != "iOS")
            {
                InitCarousel();
            }
        }


        protected override void OnAppearing ()
        {
            base.OnAppearing();
            termsOfUseService.TrackView("TutorialPage");
            
            if (Device.RuntimePlatform == "iOS")
            {
              InitCarousel ();
            }
        }

        void InitCarousel ()
        {
            carousel.Position = indice;
            indicator.Position = indice;

            // Unsubscribing first keeps a single handler when InitCarousel runs again on a later
            // appearance.
            carousel.PositionSelected -= Carousel_PositionSelected;
            carousel.PositionSelected += Carousel_PositionSelected;

            indicator.OnPositionTap = (p) =>
            {
                carousel.Position = p;
            };
        }

        private void Carousel_PositionSelected(object sender, CarouselView.FormsPlugin.Abstractions.PositionSelectedEventArgs e)
        {
            indicator.Position = e.NewValue;
            SetButtonStates();
        }

        public void OK_IGotIt(object sender, EventArgs e)
		{
            if(termsOfUseService.IsFirstRun)
            {
                Navigation.PushAsync(new SettingsPage(true));
                termsOfUseService.IsFirstRun = false;
                // Removing this page after pushing settings means going back from settings skips
                // the tutorial.
                Navigation.RemovePage(this);
            }
            else
            {
                Navigation.PopAsync();
            }
		}

        void nextButton_Clicked(object sender, EventArgs e)
        {
            carousel.Position = carousel.Position + 1;
            SetButtonStates();
        }

        void SetButtonStates()
        {
            // With position 11 the dismiss button shows and next hides; any other position shows
            // next.
            igotItButton.IsVisible = indicator.Position == 11;
            nextButton.IsVisible = !igotItButton.IsVisible;
        }
    }
}
