/*
 * Code-behind for the main screen. The constructor binds a new MainPageViewModel as
 * BindingContext, and every handler reads it back through Model. Each overlay dialog is toggled
 * together with a shared semi-transparent background, which also swaps the menu button for its
 * opened variant and blocks taps while shown. The protection info panel slides in and out, tracked
 * by its own flag. Other handlers store blister reminder choices in key-value storage, apply pause
 * edits through the view model, and advance the calendar clock for debugging.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Ralsarex.ZalviDex.Services;
using Newtonsoft.Json;
using System.Threading.Tasks;
using Plugin.Calendars;
using Plugin.Calendars.Abstractions;
using Ralsarex.ZalviDex.ViewModels;
using Ralsarex.ZalviDex.Helpers;

namespace Ralsarex.ZalviDex
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MainPage : ContentPage
	{        
        // We need an extra flag because IsVisible is not
        // enough for Show/Animate (if we call Animate with
        // IsVisible == false it will never animate)
        private bool protectionInfoVisibleNow = false;

        /// <summary>
        /// Set as the last step of the constructor; ShowProtectionInfo waits three seconds when it
        /// is called while this is still false.
        /// </summary>
        private bool initialized = false;

        /// <summary>
        /// Resolved once in the constructor through DependencyService and used only by the blister
        /// reminder handlers.
        /// </summary>
        private IKeyValueStorage keyValueStorageService;

        private TermsOfUseService termsOfUseService = new TermsOfUseService();

        public MainPage()
        {            
            InitializeComponent();

            // Hide the Nav Bar
            NavigationPage.SetHasNavigationBar(this, false);

            NavigationPage.SetHasBackButton(this, false);

            // The field has no initializer, so on construction this lookup always runs.
            if (keyValueStorageService == null)
            {
                keyValueStorageService = DependencyService.Get<IKeyValueStorage>();
            }

            // The Model setter stores the view model as BindingContext; it receives this page's
            // Navigation and the page itself.
            Model = new MainPageViewModel(this.Navigation, null, this);

            // Set after the view model is created, so any protection info request made while the
            // constructor runs takes the delayed path.
            initialized = true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            termsOfUseService.TrackView("MainPage");

            // Not awaited: the page scrolls back to the top each time it appears while the
            // following steps continue.
            this.mainScroll.ScrollToAsync(0, 0, false);

            if (Model != null)
            {
                this.GoToLastBlister();
            }            

            if (Device.RuntimePlatform == Device.iOS)
            {
                // Only on iOS. The notes show once for each increase of this number over the
                // stored LastSeenVersion: with 30 stored, passing 31 shows the alert and stores
                // 31, and the next appearance compares 31 > 31 and skips.
                this.ShowVersionNotesIfNeeded(31);
            }
        }

        private async void ShowVersionNotesIfNeeded(int actualVersion)
        {
            await Task.Delay(150);

            if (actualVersion > this.termsOfUseService.LastSeenVersion)
            {
                await DisplayAlert(ZalviDex.Resources.WhatsNew_Title, ZalviDex.Resources.WhatsNew_Text, ZalviDex.Resources.ok);

                // Stored only after the awaited alert is dismissed.
                this.termsOfUseService.LastSeenVersion = actualVersion;
            }
        }

        public async void NavigateToCalendar(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new AgendaPage());
        }

        public MainPageViewModel Model
        {
            // The as-cast yields null when BindingContext holds another type, which is why
            // OnAppearing and FixBlistersMargin check Model for null.
            get { return this.BindingContext as MainPageViewModel; }
            set { this.BindingContext = value; }
        }

        public async void NavigateToPhase(object sender, EventArgs e)
        {
            int phaseIndex = 1;

            // The tutorial opens at index 6 for the FLEXIABLE phase and at index 1 for every other
            // phase.
            if (this.Model.Phase == CyclePhases.FLEXIABLE)
            {
                phaseIndex = 6;
            }

            await Navigation.PushAsync(new TutorialPage(phaseIndex));
        }

        public void ShowHidePauseDialog(object sender, EventArgs e)
        {
            // Visibility is read before it is flipped: opening shows the modal background, closing
            // hides it.
            if (!this.pauseDialog.IsVisible)
            {
                this.ShowModalBG();
            }
            else
            {
                this.HideModalBG();
            }

            this.pauseDialog.IsVisible = !this.pauseDialog.IsVisible;
        }

        public void ShowHidePauseConfirmDialog(object sender, EventArgs e)
        {
            this.ShowHidePauseConfirmDialog();
        }

        public void ShowHidePauseConfirmDialog()
        {
            if (!this.pauseConfirmDialog.IsVisible)
            {
                this.ShowModalBG();
            }
            else
            {
                this.HideModalBG();
            }

            // The new state is computed before the flip so the pause event warning is recalculated
            // only when the dialog opens.
            var toSet = !this.pauseConfirmDialog.IsVisible;

            if (toSet)
            {
                this.Model.CalcIsPauseEventWarningVisible();                
            }

            this.pauseConfirmDialog.IsVisible = toSet;
        }

        public void CancelPause(object sender, EventArgs e)
        {
            this.Model.CancelPause();
        }

        public async void HideModalBG()
        {
            this.menuButton.IsVisible = true;
            // menuButtonOpened is always the opposite of menuButton.
            this.menuButtonOpened.IsVisible = !this.menuButton.IsVisible;

            await this.modalBG.FadeTo(0, 100, Easing.Linear);
            // Set only after the 100 ms fade ends, so the background still catches taps while it
            // fades out.
            this.modalBG.InputTransparent = true;
        }

        public void HideModalBGNoAnimation()
        {
            this.menuButton.IsVisible = true;
            this.menuButtonOpened.IsVisible = !this.menuButton.IsVisible;
            this.modalBG.Opacity = 0;
            this.modalBG.InputTransparent = true;
        }

        public void ShowModalBG()
        {
            this.menuButton.IsVisible = false;
            this.menuButtonOpened.IsVisible = !this.menuButton.IsVisible;
            // Not awaited: taps are blocked at once while the fade to 0.8 runs.
            this.modalBG.FadeTo(0.8, 100, Easing.Linear);
            this.modalBG.InputTransparent = false;
        }

        public void AnimateProtectionInfo(bool isVisible)
        {
            // Compares against the flag, not IsVisible, so repeated calls with the same value do
            // nothing.
            if (isVisible && !protectionInfoVisibleNow)
            {
                ShowProtectionInfo();                
            }
            else if (!isVisible && protectionInfoVisibleNow)
            {
                HideProtectionInfo();
            }
        }

        private void PillOnTapped(object sender, EventArgs eventArgs)
        {
            ShowEditPillDialog();
        }

        public void ShowEditPillDialog()
        {
            this.ShowModalBG();
            this.editPillDialog.IsVisible = true;
        }

        public void HideEditPillDialog()
        {
            this.editPillDialog.IsVisible = false;
            this.HideModalBG();
        }

        public void ShowProtectionDialog()
        {
            this.ShowModalBG();
            this.protectionDialog.IsVisible = true;
        }

        public void HideProtectionDialog(object sender, EventArgs e)
        {
            this.HideModalBG();
            this.protectionDialog.IsVisible = false;
        }

        public async void GoToLastBlister()
        {
            await Task.Delay(150);

            if (this.Blister.Blisters == null)
            {
                return;
            }

            // Runs only with at least one blister. Setting 0 first makes the index change when
            // there are two or more: with three blisters it goes 0, then 2. With one blister both
            // assignments are 0.
            if (this.Blister.Blisters.Count - 1 >= 0)
            {
                this.Blister.SelectedIndex = 0;
                this.Blister.SelectedIndex = this.Blister.Blisters.Count - 1;
            }            
        }

        private async void ShowProtectionInfo()
        {            
            if (!initialized)
			{
				// Waits three seconds when called before the constructor has finished.
				await Task.Delay(3000);
			}

            this.protectionInfo.IsVisible = true;
            await this.protectionInfo.TranslateTo(0, 0, 300);
            // Set only after the 300 ms slide-in completes; a hide request during the slide sees
            // false and is ignored.
            protectionInfoVisibleNow = true;
        }

        private async void HideProtectionInfo()
        {            
            // Slides down by the panel's own height, then hides it and clears the flag.
            await this.protectionInfo.TranslateTo(0, this.protectionInfo.Height, 300);
            this.protectionInfo.IsVisible = false;
            protectionInfoVisibleNow = false;
        }

        public void FixBlistersMargin()
        {
            if (this.Model == null)
            {
                return;
            }

            // A single blister gets a 20 unit left margin, and any other count gets none.
            if (this.Model.Blisters.Count == 1)
            {
                this.Blister.Margin = new Thickness(20, 0, 0, 8);
            }
            else
            {
                this.Blister.Margin = new Thickness(0, 0, 0, 8);
            }
        }

        public void ShowPhaseHelpDialog(object sender, EventArgs e)
        {
            if (!this.phaseHelpDialog.IsVisible)
            {
                this.ShowModalBG();
            }
            else
            {
                this.HideModalBG();
            }

            this.phaseHelpDialog.IsVisible = !this.phaseHelpDialog.IsVisible;
        }

        public void ShowBleedDialog(object sender, EventArgs e)
        {
            if (!this.informBleedDialog.IsVisible)
            {
                this.ShowModalBG();
            }
            else
            {
                this.HideModalBG();
            }

            this.informBleedDialog.IsVisible = !this.informBleedDialog.IsVisible;
        }

        public void BleedConfirm(object sender, EventArgs e)
        {
            this.Model.InformBleedCommand.Execute(null);
            this.informBleedDialog.IsVisible = false;
            // The inform dialog closes, but the modal background stays up for the confirm dialog,
            // which is shown through the view model property.
            this.Model.IsBleedConfirmDialogVisible = true;
        }

        public void BleedUnConfirm(object sender, EventArgs e)
        {
            this.Model.UnInformBleedCommand.Execute(null);
            this.informBleedDialog.IsVisible = false;
            this.HideModalBG();
        }

        public void HideBleedConfirmDialog(object sender, EventArgs e)
        {
            this.HideModalBG();
            this.Model.IsBleedConfirmDialogVisible = false;
        }

        public void BleedPause(object sender, EventArgs e)
        {
            this.HideModalBG();
            this.Model.IsBleedConfirmDialogVisible = false;
            // The background and the confirm dialog are closed before the pause is applied.
            this.Model.PauseByUser(false);
        }

        public void HideBlisterReminderDialog(object sender, EventArgs e)
        {
            this.Model.IsBlisterEnding = false;

            // Dismissing records that the reminder was shown, turns it off and moves its date to
            // the last representable date.
            this.keyValueStorageService.SetBool("BLISTER_REMINDER_SHOWED", true);
            this.keyValueStorageService.SetBool("BLISTER_REMINDER_IS_ON", false);
            this.keyValueStorageService.SetDateTime("BLISTER_REMINDER_DATE", DateTime.MaxValue.Date);
        }

        public void RemindLaterBlisterReminderDialog(object sender, EventArgs e)
        {
            this.Model.IsBlisterEnding = false;

            this.keyValueStorageService.SetBool("BLISTER_REMINDER_SHOWED", true);
            this.keyValueStorageService.SetBool("BLISTER_REMINDER_IS_ON", true);
            // Remind later keeps the reminder on and sets it four days after CalendarService's
            // current date, a clock that the debug handlers can move forward.
            this.keyValueStorageService.SetDateTime("BLISTER_REMINDER_DATE", CalendarService.Now.Date.AddDays(4));
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // A tap on the background closes the edit pill dialog if it is open, and otherwise
            // runs the menu's hide command.
            if (this.Model.IsEditPillDialogVisible)
            {
                this.Model.IsEditPillDialogVisible = false;
            }
            else
            {
                this.menuPanel.HideMenuCommand.Execute(null);
            }
        }

        public void DEBUG_AddDay(object sender, EventArgs e)
        {
            // Does nothing while the user action is SHOULD_RECYCLE. Question marks are updated
            // before the clock moves one day, then the status is refreshed and the label shows the
            // new time.
            if (this.Model.UserAction == UserActions.SHOULD_RECYCLE)
            {
                return;
            }

            this.Model.UpdateLatePillQuestionMarks(false);            
            CalendarService.AdvanceDays(1);
            this.Model.RefreshStatus(true, true);
            this.debugLabel.Text = CalendarService.Now.ToString();
        }

        public void DEBUG_AddHour(object sender, EventArgs e)
        {
            // Same guard and order as DEBUG_AddDay, but the clock moves one hour.
            if (this.Model.UserAction == UserActions.SHOULD_RECYCLE)
            {
                return;
            }

            this.Model.UpdateLatePillQuestionMarks(false);
            CalendarService.AdvanceHours(1);
            this.Model.RefreshStatus(true, true);
            this.debugLabel.Text = CalendarService.Now.ToString();
        }

        public DateTime FindCycleStartPillView()
        {
            // Returns only the date part of the cycle start held by CycleService.
            return CycleService.Instance.CycleStart.Date;
        }

        private void PauseEdit_Clicked(object sender, EventArgs e)
        {
            ShowModalBG();

            // Fill combo
            this.pauseEditPicker.LimitDaysToCycleStart = true;
            this.pauseEditPicker.HasNeverPauseOption = false;
            // The remove option is offered only when a last pause start pill exists.
            this.pauseEditPicker.HasRemovePauseOption = this.Model.LastPauseStartPill != null;
            this.pauseEditPicker.FillDaysSincePauseCombo();

            // First choose the "minimum" one
            this.pauseEditPicker.Picker.SelectedIndex = 0;

            this.pauseEditDialog.IsVisible = true;
        }
                
        private void ChangePauseCancel_Clicked(object sender, EventArgs e)
        {
            this.pauseEditDialog.IsVisible = false;
            this.HideModalBG();
        }

        private void ChangePause_Clicked(object sender, EventArgs e)
        {
            // The dialog closes before the change is applied. ChangePause gets the number of days
            // as the picker currently shows it; with nothing chosen nothing changes.
            this.pauseEditDialog.IsVisible = false;
            this.HideModalBG();
            if (!this.pauseEditPicker.IsSelected)
                return;

            // Change
            int daysSincePause = this.pauseEditPicker.DaysSincePause;

            this.Model.ChangePause(daysSincePause);
        }
	}
}
