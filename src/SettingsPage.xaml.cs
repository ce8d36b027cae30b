/*
 * Settings screen that loads the alarm and pill-time settings into its controls and writes the
 * user's changes back to the alarm service and the cycle service. The constructor fills the
 * pickers, attaches the change handlers and then calls BindToView. While BindToView runs, the
 * isBinding flag makes those handlers return at once, so loading values does not write them back.
 * Each change handler stores its new value and then reschedules or cancels the pill reminder, but
 * only once a cycle is configured.
 */
using Ralsarex.ZalviDex.Extensions;
using Ralsarex.ZalviDex.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Ralsarex.ZalviDex
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SettingsPage : ContentPage
	{
		IAlarmService alarmService;
		CycleService cycleService;
		TermsOfUseService termsOfUseService;

		public SettingsPage(bool firstRun = false)
		{
			InitializeComponent();
			NavigationPage.SetHasNavigationBar(this, false);
			NavigationPage.SetHasBackButton(this, false);

			// On first run there is no back button, so the user cannot leave setup through the top
			// bar.
			topBar.IsBackButtonVisible = !firstRun;

			cycleService = CycleService.Instance;
			alarmService = DependencyService.Get<IAlarmService>();
			termsOfUseService = new TermsOfUseService();
			// Only one of the two buttons is shown: the first-time reset button before a cycle is
			// configured, and the change button after.
			SetFirstTimeResetVisibiliy();
			alarmIsOnSwitch.Toggled += AlarmIsOnSwitch_Toggled;
			alarmRepeatMinutesPicker.SelectedIndexChanged += AlarmRepeatMinutesPicker_SelectedIndexChanged;
			for (int i = 0; i < 120; i += 1)
			{
				_tookPillList.Add(String.Format(ZalviDex.Resources.TookPillList, i), i);
			}
			// On iOS the repeat panel is hidden and the repeat dictionary stays empty, so the
			// repeat picker gets no items.
			if (Device.RuntimePlatform == Device.iOS)
			{
				repeatPanel.IsVisible = false;
			}
			else
			{
				// Keys are the display text and values are minutes. For example, the "2 hours"
				// entry maps to 120.
				_alarmRepeatMinutesList.Add(String.Format(ZalviDex.Resources.each_N_minutes, 30), 30);
				_alarmRepeatMinutesList.Add(String.Format(ZalviDex.Resources.each_N_hours, 1), 60);
				_alarmRepeatMinutesList.Add(String.Format(ZalviDex.Resources.each_N_hours, 2), 120);
			}
			foreach (string s in _alarmRepeatMinutesList.Keys)
			{
				alarmRepeatMinutesPicker.Items.Add(s);
			}
			soundPicker.SelectedIndexChanged += SoundPicker_SelectedIndexChanged;
			// Handlers are attached before this call, so BindToView relies on isBinding to keep
			// them from firing back into the services.
			BindToView();
		}

		private void SetFirstTimeResetVisibiliy()
		{
			if (cycleService.IsCycleConfigured)
			{
				firstTimeResetButton.IsVisible = false;
				changePanelButton.IsVisible = true;
			}
			else
			{
				firstTimeResetButton.IsVisible = true;
				changePanelButton.IsVisible = false;
			}
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			termsOfUseService.TrackView("SettingsPage");
		}

		bool isBinding;
		private void BindToView()
		{
			isBinding = true;
			alarmIsOnSwitch.IsToggled = alarmService.AlarmIsOn;
			takePillHourMinutePicker.Time = new TimeSpan(CycleService.Instance.TakePillConfiguredHourLOCAL_DAYLIGHT, CycleService.Instance.TakePillConfiguredMinuteLOCAL, 0);

			SelectedRepeatMinutes = alarmService.AlarmRepeatMinutes;
			alarmIsOnLabel.Text = AlarmLabel;
			SetAlarmSounds();
			isBinding = false;
		}

		private void AlarmIsOnSwitch_Toggled(object sender, ToggledEventArgs e)
		{
			if (isBinding) return;
			alarmService.AlarmIsOn = alarmIsOnSwitch.IsToggled;
			// A cycle that is not configured or is waiting to be restarted only gets the stored
			// flag changed, with no reminder scheduled or cancelled.
			if (cycleService.IsCycleConfigured && cycleService.UserAction != UserActions.SHOULD_RECYCLE)
			{
				if (alarmService.AlarmIsOn)
				{
					alarmService.SetReminder(cycleService.GetNextPillTakeTime(), AlarmTypes.PILL_ALARM);
				}
				else
				{
					alarmService.CancelAllReminderes();
				}
			}
		}

		private void AlarmRepeatMinutesPicker_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (isBinding) return;
			// The reminder is set again so the new repeat interval takes effect on the next pill
			// time.
			alarmService.AlarmRepeatMinutes = SelectedRepeatMinutes;
			if (cycleService.IsCycleConfigured && cycleService.UserAction != UserActions.SHOULD_RECYCLE)
			{
				alarmService.SetReminder(cycleService.GetNextPillTakeTime(), AlarmTypes.PILL_ALARM);
			}
		}

		private void takePillHourMinutePicker_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Time")
			{
				// Setting the picker to the stored time also raises a Time change, and this early
				// return skips rewriting an unchanged value.
				if (takePillHourMinutePicker.Time.Hours == cycleService.TakePillConfiguredHourLOCAL_DAYLIGHT && takePillHourMinutePicker.Time.Minutes == cycleService.TakePillConfiguredMinuteLOCAL)
				{
					return; //do not update if changed to the same value (as when view is appearing)
				}
				// Today's date is combined with the picked local hour and minute and converted to
				// UTC, and the UTC hour and minute are what gets stored.
				DateTime utcTime = TimeZoneInfo.ConvertTime(new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, takePillHourMinutePicker.Time.Hours, takePillHourMinutePicker.Time.Minutes, 0, DateTimeKind.Local), TimeZoneInfo.Utc);
				int hour = (TimeZoneInfo.Local.IsDaylightSavingTime(DateTime.Now)) ? utcTime.Hour + 1 : utcTime.Hour;
				cycleService.TakePillConfiguredHourUTC = hour;
				cycleService.TakePillConfiguredMinuteUTC = utcTime.Minute;
				alarmIsOnLabel.Text = AlarmLabel;
				cycleService.KeepNewTimeZone();
				changeTimeWarningLabel.IsVisible = true;
				UpdateAlarm();
			}
		}

		/// <summary>
		/// A PILL_TIME_CHANGED message goes out before the reminder is set or cancelled, and only
		/// when a cycle is configured.
		/// </summary>
		private void UpdateAlarm()
		{
			if (!cycleService.IsCycleConfigured)
				return;
			MessagingCenter.Send<CycleService>(cycleService, Messages.PILL_TIME_CHANGED);
			if (alarmService.AlarmIsOn)
			{
				alarmService.SetReminder(cycleService.GetNextPillTakeTime(), AlarmTypes.PILL_ALARM);
			}
			else
			{
				alarmService.CancelAllReminderes();
			}
		}
		private void SoundPicker_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (isBinding) return;
			// The picker index selects the file name from alarmSoundFileNames, so a preview of the
			// chosen sound plays before the name is stored.
			IAudio player = DependencyService.Get<IAudio>();
			player.PlayAudioFile(alarmSoundFileNames[soundPicker.SelectedIndex]);
			alarmService.AlarmSoundFileName = alarmSoundFileNames[soundPicker.SelectedIndex];

			UpdateAlarm();
		}
		private void SetAlarmSounds()
		{
			soundPicker.Items.Add(ZalviDex.Resources.SOUNDNAME_Default);
			soundPicker.Items.Add(ZalviDex.Resources.SOUNDNAME_cute);
			soundPicker.Items.Add(ZalviDex.Resources.SOUNDNAME_warn);
			soundPicker.Items.Add(ZalviDex.Resources.SOUNDNAME_sparrow);
			soundPicker.Items.Add(ZalviDex.Resources.SOUNDNAME_baby);
			soundPicker.Items.Add(ZalviDex.Resources.SOUNDNAME_chimes);
			soundPicker.Items.Add(ZalviDex.Resources.SOUNDNAME_doorbell);
			soundPicker.Items.Add(ZalviDex.Resources.SOUNDNAME_marimba);
			// FindIndex returns -1 when the stored name is not in the array, which leaves the
			// picker with nothing selected.
			var index = Array.FindIndex(alarmSoundFileNames, s => s == alarmService.AlarmSoundFileName);
			soundPicker.SelectedIndex = index;

		}

		int SelectedRepeatMinutes
		{
			get
			{
				// The selected item's display text is looked up in the dictionary to get its
				// minutes.
				return _alarmRepeatMinutesList[alarmRepeatMinutesPicker.Items[alarmRepeatMinutesPicker.SelectedIndex]];
			}
			set
			{
				// When no entry has the given minutes, FirstOrDefault yields a null key, IndexOf
				// returns -1 and nothing is selected.
				alarmRepeatMinutesPicker.SelectedIndex = alarmRepeatMinutesPicker.Items.IndexOf(_alarmRepeatMinutesList.FirstOrDefault(x => x.Value == value).Key);
			}
		}

		/// <summary>
		/// Entries line up by index with the items added in SetAlarmSounds, so both lists must keep
		/// the same order.
		/// </summary>
		string[] alarmSoundFileNames = new string[] { "alarm", "cute", "warm", "sparrow", "baby", "chimes", "doorbell", "marimba" };

		Dictionary<string, int> _tookPillList = new Dictionary<string, int>();
		Dictionary<string, int> _alarmRepeatMinutesList = new Dictionary<string, int>();
		string AlarmLabel
		{
			get
			{

				TimeSpan configuredTime = new TimeSpan(CycleService.Instance.TakePillConfiguredHourLOCAL_DAYLIGHT, CycleService.Instance.TakePillConfiguredMinuteLOCAL, 0);
				// A stored local time of 7:05 is shown as "07:05".
				return string.Format(ZalviDex.Resources.AlarmIsOn, configuredTime.ToString(@"hh\:mm"));
			}
		}

		void GotoResetPage(object sender, EventArgs e)
		{
			this.Navigation.PushAsync(new ResetPage());
		}

	}
}
