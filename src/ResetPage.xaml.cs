/*
 * Lets the user restart the pill cycle by choosing days since the last pause, then either pills
 * taken (0–120) or pills left on the blister (0–30), plus whether all pills were taken correctly.
 * Tapping restart clears the stored blister-reminder flags and calls CycleService to reset the
 * cycle on a background task. On success it replaces pending reminders with the next pill alarm,
 * broadcasts CYCLE_RESETED and returns to MainPage. On failure it shows a database error and
 * leaves the page in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ralsarex.ZalviDex.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Ralsarex.ZalviDex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResetPage : ContentPage
    {
        private CycleService cycleService;
        private IAlarmService alarmService;
        private TermsOfUseService termsOfUseService;
        private readonly IKeyValueStorage keyValueStorageService;
        /// <summary>
        /// Each picker shows formatted text, so these maps turn the selected text back into its
        /// count; two counts formatting to the same text would make Add throw.
        /// </summary>
        private Dictionary<string, int> _pillsOnBlisterList = new Dictionary<string, int>();
        private Dictionary<string, int> _pillsTakenList = new Dictionary<string, int>();

        public ResetPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            Xamarin.Forms.NavigationPage.SetHasBackButton(this, false);

            this.cycleService = CycleService.Instance;
            this.alarmService = DependencyService.Get<IAlarmService>();
            this.termsOfUseService = new TermsOfUseService();
            this.keyValueStorageService = DependencyService.Get<IKeyValueStorage>();
            
            // The restart warnings appear only when a cycle already exists to be overwritten.
            restartWarning1Label.IsVisible = cycleService.IsCycleConfigured;
            restartWarning2Label.IsVisible = cycleService.IsCycleConfigured;

            FillTakenPillsCombo();
            FillPillsOnBlisterCombo();

            allPillsOkSwitch.Toggled += AllPillsOkSwitch_Toggled;

            daysSincePausePicker.FillDaysSincePauseCombo();
            // Choosing days since pause drives which inputs and the restart button are shown, via
            // SetFieldsVisibility.
            daysSincePausePicker.Picker.SelectedIndexChanged += DaysSincePausePicker_SelectedIndexChanged;
        }

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// Track being on this page
			this.termsOfUseService.TrackView("ResetCyclePage");
        }

        private void FillTakenPillsCombo()
        {
            // The bound is inclusive, giving 121 entries for 0 through 120.
            for (int i = 0; i <= 120; i++)
            {
                var key = String.Format(Ralsarex.ZalviDex.Resources.TookPillListDate, i);
                _pillsTakenList.Add(key, i);
                pillsTakenPicker.Items.Add(key);
            }
            // Index 0 is selected before the handler is attached, so the initial selection does
            // not change allPillsOkGrid's visibility.
            pillsTakenPicker.SelectedIndex = 0;
            pillsTakenPicker.SelectedIndexChanged += PillsTakenPicker_SelectedIndexChanged;
        }

        private void FillPillsOnBlisterCombo()
        {
            for (int i = 0; i <= 30; i++)
            {
                var key = String.Format(Ralsarex.ZalviDex.Resources.TookPillList, i);
                _pillsOnBlisterList.Add(key, i);
                pillsOnBlisterPicker.Items.Add(key);
            }
            pillsOnBlisterPicker.SelectedIndex = 0;
            pillsOnBlisterPicker.SelectedIndexChanged += PillsOnBlisterPicker_SelectedIndexChanged;
        }

        private void DaysSincePausePicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetFieldsVisibility();
        }

        private int PillsTaken
        {
            get
            {
				// Relies on the picker having a selection; index -1 would throw, which filling
				// with SelectedIndex 0 prevents.
				return _pillsTakenList[pillsTakenPicker.Items[pillsTakenPicker.SelectedIndex]];
            }
        }

        private int PillsOnBlister
        {
            get { return _pillsOnBlisterList[pillsOnBlisterPicker.Items[pillsOnBlisterPicker.SelectedIndex]]; }
        }

        private void Restart(object sender, EventArgs e)
        {
            Restart();
        }

        private async void Restart()
        {
            ((App)Xamarin.Forms.Application.Current).BlockBackButton = true;

            // The new time zone is kept before resetting.
            cycleService.KeepNewTimeZone();

			bool resetOk = false;
            // Hides the form and shows the restarting label until the background work finishes.
            IsRestarting = true;
			await Task.Run(() =>
			{
                try
                {
                    // The blister reminder is switched off and its date pushed to the latest
                    // possible day, so the new cycle starts without one pending.
                    keyValueStorageService.SetBool("BLISTER_REMINDER_SHOWED", false);
                    keyValueStorageService.SetBool("BLISTER_REMINDER_IS_ON", false);
                    keyValueStorageService.SetDateTime("BLISTER_REMINDER_DATE", DateTime.MaxValue.Date);

					// After a pause the reset counts pills left on the blister; otherwise it
					// counts pills taken.
					if (daysSincePausePicker.DidMakePause)
                    {
                        this.cycleService.ResetCycleWithPause(PillsOnBlister, daysSincePausePicker.DaysSincePause, allPillsOkSwitch.IsToggled);
                    }
                    else
                    {
                        this.cycleService.ResetCycle(PillsTaken, allPillsOkSwitch.IsToggled);
                    }
                    resetOk = true;
                }
                catch (Exception)
                {
                    // Any exception from storage or the reset ends up here, and the alarms and
                    // navigation below are skipped.
                    resetOk = false;
                }
			});
            IsRestarting = false;
            if (!resetOk)
            {
                await DisplayAlert(Ralsarex.ZalviDex.Resources.databaseError_title, Ralsarex.ZalviDex.Resources.databaseError_message, Ralsarex.ZalviDex.Resources.ok);
                ((App)Xamarin.Forms.Application.Current).BlockBackButton = false;
                return;
            }
            // Old reminders are cancelled first, so only one pill alarm, based on the freshly
            // reset cycle, remains.
            alarmService.CancelAllReminderes();
            alarmService.SetReminder(cycleService.GetNextPillTakeTime(), AlarmTypes.PILL_ALARM);
            MessagingCenter.Send(cycleService, Messages.CYCLE_RESETED);

            ((App)Xamarin.Forms.Application.Current).BlockBackButton = false;

            // If MainPage is already on the stack, popping to the root reaches it.
            if (Navigation.NavigationStack.Any(p => p is MainPage))
            {
                await Navigation.PopToRootAsync();
            }
            else
			{
				// The stack is copied before MainPage is pushed; removing every copied page then
				// leaves MainPage alone, e.g. [ResetPage] becomes [MainPage].
				var pgs = Navigation.NavigationStack.ToArray();
				await Navigation.PushAsync(new MainPage());
				foreach (var pg in pgs)
				{
					Navigation.RemovePage(pg);
				}

			}
        }

        private void PillsTakenPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Zero or one pill hides the "all pills OK" choice; two or more show it.
            if (PillsTaken > 1)
                allPillsOkGrid.IsVisible = true;
            else
                allPillsOkGrid.IsVisible = false;
        }

        private void PillsOnBlisterPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (PillsOnBlister > 1)
                allPillsOkGrid.IsVisible = true;
            else
                allPillsOkGrid.IsVisible = false;
        }

        void AllPillsOkSwitch_Toggled(System.Object sender, Xamarin.Forms.ToggledEventArgs e)
        {
            if (allPillsOkSwitch.IsToggled)
                allPillsOkLabel.Text = Ralsarex.ZalviDex.Resources.allPillsOk;
            else
                allPillsOkLabel.Text = Ralsarex.ZalviDex.Resources.dontKnow;
        }

        private void SetFieldsVisibility()
        {
            // Until days since pause is picked, the restart button and both count panels stay
            // hidden; the switch is also forced on or off to match.
            restartButton.IsVisible = daysSincePausePicker.IsSelected;
            allPillsOkSwitch.IsToggled = daysSincePausePicker.IsSelected;
            // Exactly one count panel shows once a value is picked: blister count after a pause,
            // pills taken otherwise.
            pillsOnBlisterPanel.IsVisible = daysSincePausePicker.IsSelected && daysSincePausePicker.DidMakePause;
            pillsTakenPanel.IsVisible = daysSincePausePicker.IsSelected && !daysSincePausePicker.DidMakePause;
        }

        bool IsRestarting
        {
            get
            {
                // Restarting state is read back from the label's visibility rather than a separate
                // field.
                return restaringLabel.IsVisible;
            }
            set
            {
                scrollPanel.IsVisible = !value;
                restaringLabel.IsVisible = value;
            }
        }
    }
}
