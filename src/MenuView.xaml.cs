/*
 * A slide-in side menu that opens and closes by moving itself horizontally while showing or hiding
 * a modal background on the main page. IsMenuOpen is the shared state that the toggle command, the
 * hide command, the swipe handler and the show and hide methods all read or set. Each menu entry
 * handler first closes the menu at once, then pushes a page or opens an external address.
 */
using System;
using Plugin.Settings;
using Plugin.Calendars;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Ralsarex.ZalviDex.Services;

namespace Ralsarex.ZalviDex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuView : ContentView
    {
        public Command ShowHideMenuCommand { get; private set; }
        public Command HideMenuCommand { get; private set; }

        /// <summary>
        /// Set only after an open animation finishes, but cleared by HideSyncMenu before its
        /// animation starts.
        /// </summary>
        private bool IsMenuOpen;
        TermsOfUseService termsOfUseService = new TermsOfUseService();
        
        public MenuView()
        {
            InitializeComponent();

            ShowHideMenuCommand = new Command(ShowHideMenu);
            // Unlike the toggle, this does nothing while the menu is closed, so it never runs the
            // hide animation or touches the background then.
            HideMenuCommand = new Command(() =>
            {
                if (IsMenuOpen)
                {
                    HideMenu();
                }
                
            });
        }

        MainPage mainPage
        {
            // Looked up on every access; it is null when the navigation stack's current page is
            // not a MainPage.
            get { return ((NavigationPage)Application.Current.MainPage).CurrentPage as MainPage; }
        }

        public async void NavigateToSettings(object sender, EventArgs e)
        {
            // Closes without waiting for an animation, so the push starts right away.
            HideSyncMenu();
			await Navigation.PushAsync(new SettingsPage(false));
			
        }

        public async void NavigateToProductInformation(object sender, EventArgs e)
        {
            HideSyncMenu();
            termsOfUseService.TrackView("MedicineInstructionsPage");
            Device.OpenUri(new System.Uri("https://consultas.anvisa.gov.br/#/bulario/q/?nomeProduto=Yaz"));
        }

        public async void NavigateToHelp(object sender, EventArgs e)
        {
            HideSyncMenu();
            await Navigation.PushAsync(new TutorialPage(0));
        }

        public async void NavigateToInformation(object sender, EventArgs e)
        {
            HideSyncMenu();
			await Navigation.PushAsync(new InformationPage());
        }

        public async void NavigateToCaption(object sender, EventArgs e)
        {
            HideSyncMenu();
			await Navigation.PushAsync(new TutorialPage(10));
        }

        public async void NavigateToServices(object sender, EventArgs e)
        {
            HideSyncMenu();
			await Navigation.PushAsync(new ServicesPage());
        }

        public async void NavigateToCalendar(object sender, EventArgs e)
        {
            HideSyncMenu();
			await Navigation.PushAsync(new AgendaPage());
        }

        public async void NavigateToBackup(object sender, EventArgs e)
        {
            HideSyncMenu();
			await Navigation.PushAsync(new BackupPage());
        }

        void ShowHideMenu()
        {
            if (IsMenuOpen)
            {
                HideMenu();
            }
            else
            {
                ShowMenu();
            }
        }

        public void HideMenu(object sender, EventArgs e)
        {
            HideMenu();
        }

        public async void HideMenu()
        {
            mainPage.HideModalBG();
            // Slides left by the requested width to put the view off screen; IsMenuOpen stays true
            // until the 250 ms move finishes.
            await this.TranslateTo(-WidthRequest, 0, 250, Easing.CubicOut);
            this.IsVisible = false;
            IsMenuOpen = false;
        }

        public void HideSyncMenu()
        {
            if (mainPage == null)
            {
                // Leaves the visibility and the flag unchanged when no MainPage is current.
                return;
            }

            mainPage.HideModalBGNoAnimation();
            this.IsVisible = false;
            IsMenuOpen = false;
            // Moves the already hidden view back off screen, so the next ShowMenu slides it in
            // from the left.
            this.TranslateTo(-WidthRequest, 0, 250);
        }

        public async void ShowMenu()
        {
            if (mainPage == null)
            {
                return;
            }

            mainPage.ShowModalBG();
            this.IsVisible = true;
            // The view is made visible first so the 270 ms slide to x = 0 can be seen.
            await this.TranslateTo(0, 0, 270, Easing.CubicIn);
            IsMenuOpen = true;
        }

        void OnSwiped(object sender, SwipedEventArgs e)
        {
            // Only a left swipe on an open menu closes it.
            if (e.Direction != SwipeDirection.Left)
                return;

            if (!IsMenuOpen)
                return;

            HideMenu();
        }
    }
}
