using Xamarin.Forms;
using Ralsarex.ZalviDex.Services;
using System.Linq;
using Xamarin.Essentials;

namespace Ralsarex.ZalviDex.ViewModels
{
    /// <summary>
    /// Calendar day view model
    /// A day has a PillDay, that changes for example with Taken to Not-Taken
    /// A day also has a DayStatus. DayStatus is considered move permanent than
    /// a PillDay status. When we pause a cycle, the status of all days is set
    /// to NotTakenYet, but DayStatus is either CycleDay either PauseDay
    /// </summary>
    public class PillDayViewModel : BaseViewModel
    {
        bool isQuestionVisible;
        bool isPreviewTake;
        bool isPausePreview;

        public PillDay PillDay { get; set; }

        public string SymbolText
        {
            get
            {
                // An overdue exclamation wins over the pause-start marker, which wins over the
                // plain day text.
                if (IsExclamationVisible)
                    return "@";

                if (IsPauseStart)
                    return "P";

                return PillDay.ToString();
            }
        }
        public string PillStatusImageSource
        {
            get
            {
                // The preview image replaces the status image while a tap is pending, so the
                // status name is never looked up then.
                if(IsPreviewTake)
                    return "pill_PREVIEW.png";
                // The file name is built from the enum name, so renaming a PillStatus member needs
                // a matching image asset.
                return "pill_" + PillDay.Status.ToString() + ".png";
            }
        }
        /// <summary>
        /// Is calendar item today
        /// </summary>
        public bool IsToday => CalendarService.IsToday(PillDay.Date);

        /// <summary>
        /// Is calendar dot today (frame visibility)
        /// </summary>
        public bool IsNotToday => !IsToday;

        /// <summary>
        /// Is calendar dot a pause start
        /// </summary>
        public bool IsPauseStart => PillDay.DayStatus == DayStatus.PAUSE_START;

        /// <summary>
        /// Is calendar dot a cycle start
        /// </summary>
        public bool IsCycleStart => PillDay.DayStatus == DayStatus.CYCLE_START;

        /// <summary>
        /// Is calendar dot question mark visible
        /// </summary>
		public bool IsQuestionVisible
		{
			get
			{
				// Not visible in Agenda
				if (EditMode != PillEditModes.DISABLED)
					return false;
				return isQuestionVisible;
			}
			set
			{
				isQuestionVisible = value;
				NotifyPropertyChanged(nameof(IsQuestionVisible));

			}
		}

        /// <summary>
        /// Is calendar dot exclamation mark visible
        /// </summary>
        public bool IsExclamationVisible
        {
            get
            {
                // Question mark has priority on exclamation mark
                if (IsQuestionVisible)
                    return false;

                // If pill was jumped, Exclamation mark is visible for every day
                if (PillDay.Status == PillStatus.JUMPED)
                    return true;

                // Zero means any past untaken day is overdue at once.
                int daysAfterPauseUserActionDay = 0;

                // Exceptionnaly, after pause user actions (will be resume end dates)
                // we require the user to take the pill within the next 3 days (did not taken)
                // So no exclamation mark for 3 days. Except today, of course, that must be
                // filled by the user.
                if (IsAtPauseUserAction)
                    daysAfterPauseUserActionDay = 4;

                // Do not forget the current pill for in progress cycle
                if (PillDay.Status == PillStatus.NOT_TAKEN_YET)
					return PillDay.Date.AddDays(daysAfterPauseUserActionDay) < CalendarService.Today;
                
                // Taken, late or other statuses never show the exclamation mark.
                return false;
            }
        }
        /// <summary>
        /// Should day have been taken by now
        /// </summary>
        public bool ShouldHaveBeenTakenByNow => PillDay.Status == PillStatus.NOT_TAKEN_YET && PillDay.Date < CalendarService.Today;


        public PillDayViewModel(PillDay pill)
        {
            PillDay = pill;
        }
        bool IsAtPauseUserAction
        {
            get 
			{
                // The service may not exist yet while the calendar first builds, so no pause
                // action is assumed then.
                if (CycleService.Instance == null)
                    return false;
				// Only the SHOULD_PAUSE family opens the grace period; any other action keeps the
				// normal overdue rule.
				return CycleService.Instance.UserAction == UserActions.SHOULD_PAUSE
					|| CycleService.Instance.UserAction == UserActions.SHOULD_PAUSE_NEAR_END
					|| CycleService.Instance.UserAction == UserActions.SHOULD_PAUSE_PLUS_ONE_PILL
					|| CycleService.Instance.UserAction == UserActions.SHOULD_PAUSE_PLUS_TWO_PILLS;
            }
        }

        /// <summary>
        /// Is calendar dot highlighted for user tap/click of new pill
        /// </summary>
        public bool IsPreviewTake
        {
            get
            {
                return isPreviewTake;
            }
            set
            {
                isPreviewTake = value;

                // Note 08/28/2018 When app starts, PillView is not always resolved
                if(View != null)
                {
                    // Starting or stopping the blink happens before notifying, so the animation
                    // matches the new flag.
                    if (value)
                        View.BlinkPill();
                    else
                        View.StopBlink();
                }

                // Do not forget to inform that state changed
                NotifyPropertyChanged(nameof(IsPreviewTake));

                // Note : Must call both. PillStatusImageSource (yellow if we took
                // today's pill) must be reinitialized to display proper color when
                // user taps or click again today's pill, after confirm dialog
                NotifyPropertyChanged(nameof(PillStatusImageSource));
            }
        }
        
		/// <summary>
		/// Is calendar dot highlighted for user tap/click of Pause
		/// </summary>
		public bool IsPausePreview
		{
			get
			{
				return isPausePreview;
			}
			set
			{
				isPausePreview = value;
				NotifyPropertyChanged(nameof(IsPausePreview));

			}
		}


		/// <summary>
		/// Refresh calendar dot - And all its computed properties
		/// </summary>
        public void RefreshStatus()
        {
            // Every computed property is raised because none of them notify on their own when
            // PillDay or the date changes.
            NotifyPropertyChanged(nameof(PillDay));
            NotifyPropertyChanged(nameof(IsToday));
            NotifyPropertyChanged(nameof(IsNotToday));
            NotifyPropertyChanged(nameof(SymbolText));
            NotifyPropertyChanged(nameof(PillStatusImageSource));
            NotifyPropertyChanged(nameof(IsPauseStart));
            NotifyPropertyChanged(nameof(IsCycleStart));
            NotifyPropertyChanged(nameof(IsPreviewTake));
            NotifyPropertyChanged(nameof(IsExclamationVisible));
            NotifyPropertyChanged(nameof(IsPausePreview));
            NotifyPropertyChanged(nameof(IsQuestionVisible));
        }

		#region Editable Calendar Items

		/// <summary>
		/// Gets the edit mode from main page
		/// </summary>
		public PillEditModes EditMode
		{
			get
			{
				// Without a main page, or when the first page on the stack is not MainPage,
				// editing counts as disabled.
				if(Application.Current.MainPage == null)
					return PillEditModes.DISABLED;
				// Only the root page of the navigation stack is checked, so pushed pages do not
				// change the mode.
				var mainPage = Application.Current.MainPage.Navigation.NavigationStack.FirstOrDefault() as MainPage;
				if(mainPage == null)
					return PillEditModes.DISABLED;
				return mainPage.Model.EditMode;
			}
		}

		/// <summary>
		/// Can edit day
		/// </summary>
		public bool CanEdit
		{
			get
			{
				// User cannot edit future days, nor the pause start day
				if (PillDay.Date > CalendarService.Today)
					return false;
				// The pause start day is fixed by the cycle and cannot be toggled.
				if (PillDay.DayStatus == DayStatus.PAUSE_START)
					return false;

				return EditMode != PillEditModes.DISABLED;
			}
		}
		/// <summary>
		/// Day opacity - By default on editable calendar, futures disabled days are opaque
		/// </summary>
		public double CanEditOpacity
		{
			get
			{
				if (EditMode == PillEditModes.DISABLED)
					return 1;

				// Past editable days stay fully visible; future and pause-start days are dimmed to
				// half opacity.
				return CanEdit ? 1 : 0.5;
			}
		}

		/// <summary>
		/// Refresh day properties that are linked to Editable calendar
		/// </summary>
		public void RefreshEditPillMode()
		{
			NotifyPropertyChanged(nameof(CanEdit));
			NotifyPropertyChanged(nameof(CanEditOpacity));
		}

		/// <summary>
		/// Edits the pill (with status and/or times edition)
		/// </summary>
		public void EditPill()
		{
			if (EditMode == PillEditModes.DISABLED)
				return;

			// Modes other than DISABLED and EDIT do nothing here.
			if (EditMode == PillEditModes.EDIT)
				EditPillStatus();
		}

		/// <summary>
		/// Edits the pill status : taken/taken late become jumped, jumped or not taken become taken
		/// </summary>
		public void EditPillStatus()
		{
			if (!CanEdit)
				return;

			// Toggles the status: any taken state becomes jumped, any missed or pending state
			// becomes taken. Other statuses pass through unchanged to the service.
			switch (PillDay.Status)
			{
				case PillStatus.TAKEN:
				case PillStatus.TAKEN_LATE:
					PillDay.Status = PillStatus.JUMPED;
					break;
				case PillStatus.LATE24:
				case PillStatus.JUMPED:
				case PillStatus.NOT_TAKEN_YET:
					PillDay.Status = PillStatus.TAKEN;
					break;
			}

			// The service returns the stored day, which replaces the local one so later reads use
			// the saved state.
			var day = CycleService.Instance.ChangePillStatus(PillDay.Date, PillDay.Status, true);
			
			PillDay = day;

			// Clearing the preview stops the blink and resets the image before the full refresh.
			IsPreviewTake = false;

			RefreshStatus();
		}


		#endregion



        /// <summary>
        /// The used view to animate pill
        /// </summary>
        public PillView View { get; set; }

    }
}
