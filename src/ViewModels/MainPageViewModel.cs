/*
 * Holds the main page's bindable state and commands. Most properties read straight through to the
 * shared CycleService.Instance; alarms go to IAlarmService, and dialogs and animations go back to
 * the MainPage that is passed in. RefreshStatus is the hub. The constructor, the MessagingCenter
 * messages, and the take, answer, undo, pause, cancel-pause and leave-edit actions all call it to
 * recompute status, rebuild or refresh the blisters, set previews and question marks, and raise a
 * change for every property. Pill-changing actions start with CleanAffectedPills, and Undo calls
 * RestoreAffectedPills. Edit mode turns off previews, question marks and the action button until
 * it is left; leaving it corrects jumped pills and reloads everything.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Ralsarex.ZalviDex.Services;
using Xamarin.Forms;

namespace Ralsarex.ZalviDex.ViewModels
{
    /// <summary>
    /// The main page's state: the cycle's phase and status, the suggested action, the blisters,
    /// and the dialogs for pause, bleeding, missed pills, pill edits, protection and the blister
    /// reminder. The page is handed in for the dialogs and animations it owns.
    /// </summary>
    public class MainPageViewModel : BaseViewModel
    {
        private readonly INavigation navigation;
        private readonly IAlarmService alarmService;
        private readonly MainPage page;
        private readonly CycleService cycleService;
        /// <summary>
        /// Created for each view model, unlike the shared CycleService. It is used only to look up
        /// agenda events for the pause warning.
        /// </summary>
        private readonly AgendaService agendaService = new AgendaService();
        private readonly TermsOfUseService termsOfUseService = new TermsOfUseService();

        /// <summary>
        /// Starts disabled. Only SetEditMode changes it, and every blister is given the same mode.
        /// </summary>
        private PillEditModes editMode = PillEditModes.DISABLED;
        /// <summary>
        /// The pill chosen in OnPillTapped, which EditPillText and ChangeEditedPill read. It stays
        /// null until the first tap in edit mode.
        /// </summary>
        private PillDayViewModel editedPill;
        private bool isEditPillDialogVisible;
        private bool isBleedConfirmDialogVisible;
        private bool isBlisterEnding;
        private bool isPauseEventWarningVisible;
        private bool isUndoVisible;
        private string undoText;

        public MainPageViewModel(INavigation navigation, IAlarmService alarmService, MainPage page)
        {
            this.navigation = navigation;
            // If alarmService is null, the DependencyService registration is used instead, so
            // callers may pass null.
            this.alarmService = alarmService ?? DependencyService.Get<IAlarmService>();
            this.page = page;
            cycleService = CycleService.Instance;

            UserActionCommand = new Command(DoUserAction);
            UndoCommand = new Command(Undo);
            // Hands the service's NextPillDontRemindMeTime to SetReminder as the pill alarm time.
            // The status is not refreshed afterwards.
            DontRemindMeCommand = new Command(() => this.alarmService.SetReminder(cycleService.NextPillDontRemindMeTime, AlarmTypes.PILL_ALARM));
            // ConfirmPause starts the pause, while AskPause only opens the confirmation.
            ConfirmPauseCommand = new Command(() => PauseByUser(true));
            AskPauseCommand = new Command(async () =>
            {
                // Lets the pause dialog close before the confirmation opens.
                await Task.Delay(150);
                PauseByUser(false);
            });
            InformBleedCommand = new Command(InformBleed);
            UnInformBleedCommand = new Command(UnInformBleed);
            AnswerQuestionCommand = new Command<string>(AnswerQuestion);
            EditModeCommand = new Command(() => SetEditMode(PillEditModes.EDIT));
            DoneEditCommand = new Command(() => SetEditMode(PillEditModes.DISABLED));
            ChangePillCommand = new Command<string>(ChangeEditedPill);
            CancelEditPillCommand = new Command(() => IsEditPillDialogVisible = false);
            ShowProtectionDialogCommand = new Command(() => page.ShowProtectionDialog());
            ConfigureCycleCommand = new Command(async () => await navigation.PushAsync(new ResetPage()));

            // CYCLE_RESETED and APP_RESUMED both rebuild the blisters from the database.
            // PILL_TIME_CHANGED keeps the blisters and refreshes only the pills a few days ahead.
            MessagingCenter.Subscribe<CycleService>(this, Messages.CYCLE_RESETED, s => RefreshStatus(true, true));
            MessagingCenter.Subscribe<CycleService>(this, Messages.PILL_TIME_CHANGED, s => RefreshStatus(false, false));
            MessagingCenter.Subscribe<Application>(this, Messages.APP_RESUMED, s => RefreshStatus(true, false));
            // A bleed change coming from the agenda raises only HasBleedToday, not BleedText or
            // IsBleedPauseVisible.
            MessagingCenter.Subscribe<AgendaDayStatusViewModel>(this, Messages.BLEED_CHANGED, s => NotifyPropertyChanged(nameof(HasBleedToday)));

            RefreshStatus(true, true);
            // AskPollIfTime is async void, so the constructor returns while its alert may still be
            // open.
            AskPollIfTime();
        }

        #region Commands
        public Command UserActionCommand { get; }
        public Command UndoCommand { get; }
        public Command DontRemindMeCommand { get; }
        public Command ConfirmPauseCommand { get; }
        public Command AskPauseCommand { get; }
        public Command InformBleedCommand { get; }
        public Command UnInformBleedCommand { get; }
        public Command<string> AnswerQuestionCommand { get; }
        public Command EditModeCommand { get; }
        public Command DoneEditCommand { get; }
        public Command<string> ChangePillCommand { get; }
        public Command CancelEditPillCommand { get; }
        public Command ShowProtectionDialogCommand { get; }
        public Command ConfigureCycleCommand { get; }
        #endregion

        #region Status
        public ObservableCollection<BlisterViewModel> Blisters { get; private set; } = new ObservableCollection<BlisterViewModel>();

        public bool IsCycleConfigured => cycleService.IsCycleConfigured;

        public CyclePhases Phase => cycleService.Phase;

        public UserActions UserAction => cycleService.UserAction;

        public PillDay LastPauseStartPill => cycleService.LastPauseStartPill;

        /// <summary>
        /// Both are false while the cycle is not configured, whatever Phase reports.
        /// </summary>
        public bool IsFlexible => IsCycleConfigured && Phase == CyclePhases.FLEXIABLE;

        public bool IsMandatory => IsCycleConfigured && Phase == CyclePhases.MANDATORY;

        /// <summary>
        /// Any phase other than FLEXIABLE is shown with the mandatory texts.
        /// </summary>
        public string PhaseText => Phase == CyclePhases.FLEXIABLE ? ZalviDex.Resources.phaseFLEXIABLE : ZalviDex.Resources.phaseMANDATORY;

        public string PhaseHelpText => Phase == CyclePhases.FLEXIABLE ? ZalviDex.Resources.phaseHelpFLEXIABLE : ZalviDex.Resources.phaseHelpMANDATORY;

        public string MandatoryDaysLeftText => string.Format(ZalviDex.Resources.N_days_left, cycleService.MandatoryDaysLeft);

        public bool CanPause => cycleService.CanPause;

        public bool IsAtPause => cycleService.IsAtPause;

        /// <summary>
        /// Not being at pause and a pause day count of zero both give the zero-count text.
        /// </summary>
        public string PauseDayText => IsAtPause && cycleService.PauseDayCount > 0 ? string.Format(ZalviDex.Resources.pause_day, cycleService.PauseDayCount) : ZalviDex.Resources.pause_count_zero;

        public string PauseButtonText => CanPause ? ZalviDex.Resources.pause_button_text : ZalviDex.Resources.pause_button_not_allowed_text;

        /// <summary>
        /// Hidden while the cycle is unconfigured, while already at pause, or when the action is
        /// SHOULD_RECYCLE.
        /// </summary>
        public bool IsPauseButtonVisible => IsCycleConfigured && !IsAtPause && UserAction != UserActions.SHOULD_RECYCLE;

        /// <summary>
        /// In the mandatory phase, the pause editor still shows once a pause has been started, that
        /// is, when LastPauseStartPill is set.
        /// </summary>
        public bool IsEditPauseVisible => IsCycleConfigured && (IsFlexible || LastPauseStartPill != null);

        public string PauseDialogHeader => CanPause ? ZalviDex.Resources.pause_button_text : ZalviDex.Resources.pause_not_allowed_header;

        public string PauseDialogText
        {
            get
            {
                // An allowed pause warns when protection days remain. A refused pause names the
                // mandatory days left, for example 3 in the formatted text, and a count of 0 or
                // less gives a fixed text.
                if (CanPause)
                    return cycleService.ProtectionPeriodDayCount > 0 ? ZalviDex.Resources.pause_not_recommended_warning : ZalviDex.Resources.can_pause_text;
                if (cycleService.MandatoryDaysLeft <= 0)
                    return ZalviDex.Resources.pause_not_allowed_text_ZERO;
                return string.Format(ZalviDex.Resources.pause_not_allowed_text, cycleService.MandatoryDaysLeft);
            }
        }

        /// <summary>
        /// Time to the next pill, or how late it is.
        /// </summary>
        public string NextPillText
        {
            get
            {
                if (!IsCycleConfigured)
                    return ZalviDex.Resources.cycle_not_configured;
                if (IsAtPause)
                    return PauseDayText;

                var remaining = cycleService.TimeRemaining;
                // Whole units are truncated, not rounded. For example, 2h59m left shows 2 hours
                // and 59m59s shows 59 minutes.
                if (remaining.TotalHours >= 1)
                    return string.Format(ZalviDex.Resources.N_hours_left, (int)remaining.TotalHours) + " " + ZalviDex.Resources.until_the_next_pill;
                if (remaining.TotalMinutes >= 0)
                    return string.Format(ZalviDex.Resources.N_minutes_left, (int)remaining.TotalMinutes) + " " + ZalviDex.Resources.until_the_next_pill;

                // A negative remaining time means the pill is late. For example, -26h gives 1 day,
                // -90m gives 1 hour, and -30s fails the minutes check above and shows 0 minutes
                // late.
                var late = remaining.Negate();
                var amount = late.TotalDays >= 1
                    ? string.Format(ZalviDex.Resources.N_day_s, (int)late.TotalDays)
                    : late.TotalHours >= 1 ? string.Format(ZalviDex.Resources.N_hour_s, (int)late.TotalHours) : string.Format(ZalviDex.Resources.N_minute_s, (int)late.TotalMinutes);
                return amount + " " + ZalviDex.Resources.late;
            }
        }

        public string UserActionTitle => ActionText("UA_TITLE_");

        public string UserActionText => ActionText("UA_");

        public string UserActionButtonText => ActionText("UA_BUTTON_");

        /// <summary>
        /// The button needs a non-empty resource named UA_BUTTON_ plus the action, so an action
        /// without one shows no button.
        /// </summary>
        public bool IsUserActionButtonVisible => IsCycleConfigured && !string.IsNullOrEmpty(UserActionButtonText) && EditMode == PillEditModes.DISABLED;

        /// <summary>
        /// In the hour before the pill, today's reminder can be skipped for tomorrow's.
        /// </summary>
        public bool IsDontRemindMeVisible => IsUserActionButtonVisible && UserAction == UserActions.SHOULD_TAKE_ONE_PILL_1H;

        /// <summary>
        /// Looks up a resource named prefix plus the enum name, for example
        /// UA_TITLE_SHOULD_TAKE_ONE_PILL. A missing resource gives an empty string rather than
        /// null, and so does an unconfigured cycle or a pause.
        /// </summary>
        private string ActionText(string prefix)
        {
            if (!IsCycleConfigured || IsAtPause)
                return "";
            return ZalviDex.Resources.ResourceManager.GetString(prefix + UserAction) ?? "";
        }
        #endregion

        #region Refresh

        /// <summary>
        /// Computes the cycle's status again; reloadPills rebuilds the blisters from the database,
        /// fullRefresh refreshes every pill instead of those up to a few days ahead.
        /// </summary>
        public void RefreshStatus(bool reloadPills, bool fullRefresh)
        {
            // ComputeStatus runs first because UserAction, the previews and every status property
            // read the service's recomputed values.
            cycleService.ComputeStatus();
            // Every refresh hides the undo bar. AfterPillsTaken and PauseByUser show it again only
            // after their refresh.
            IsUndoVisible = false;

            // An empty collection forces a rebuild even when reloadPills is false, so the
            // kept-blister path never runs over no blisters.
            var reload = reloadPills || Blisters.Count == 0;
            // The collection is replaced rather than cleared. The property has no change
            // notification of its own, so the empty-name notification below is what makes the view
            // pick up the new instance.
            if (reload)
                Blisters = new ObservableCollection<BlisterViewModel>(BlisterViewModel.CreateFromTakenPills(cycleService.GetAllPills(), OnPillTapped));

            // Marks are set before the pills are shown or refreshed, so each pill's symbols agree.
            UpdatePreviews();
            UpdateLatePillQuestionMarks(true);

            // Rebuilt blisters are already new, so only kept ones are refreshed, and fullRefresh
            // matters only on this path.
            if (!reload)
            {
                foreach (var blister in Blisters)
                    blister.RefreshStatus(fullRefresh);
            }

            // Only the last blister's last pill is checked. The IsCycleConfigured test comes
            // first, so an unconfigured cycle skips the check.
            IsBlisterEnding = IsCycleConfigured && cycleService.IsBlisterEnding(Blisters.Last().LastPill.PillDay);
            page.AnimateProtectionInfo(cycleService.ProtectionPeriodDayCount > 0);

            // An empty name tells the bindings that every property follows the new status.
            NotifyPropertyChanged(string.Empty);
            // The margin is fixed after the notification, so the page works with the new
            // collection.
            if (reload)
                page.FixBlistersMargin();

            // PushModalAsync is not awaited, so the refresh completes and the time-zone page opens
            // on top of the page.
            if (IsCycleConfigured && cycleService.DidTimeZoneChanged())
                navigation.PushModalAsync(new TimeZoneChangedPage());
        }

        /// <summary>
        /// Highlights the pills that the suggested action asks to take, or the pill the pause
        /// would start at.
        /// </summary>
        private void UpdatePreviews()
        {
            // Old marks are always cleared first, so every preview is off in edit mode or when the
            // cycle is unconfigured.
            foreach (var blister in Blisters)
                blister.CleanPreviews();

            if (!IsCycleConfigured || EditMode != PillEditModes.DISABLED)
                return;

            switch (UserAction)
            {
                case UserActions.SHOULD_TAKE_ONE_PILL:
                case UserActions.SHOULD_TAKE_ONE_PILL_1H:
                    // Date drops the time of day, so FindPill compares whole days.
                    SetPreview(cycleService.GetNextPillToTake().Date, p => p.IsPreviewTake = true);
                    break;
                case UserActions.SHOULD_TAKE_TWO_PILLS:
                case UserActions.SHOULD_TAKE_TWO_PILLS_OR_PAUSE:
                    // Marks the next pill and the day after it. For example, a next pill on the
                    // 10th marks the 10th and the 11th, matching the two pills DoUserAction takes.
                    var next = cycleService.GetNextPillToTake().Date;
                    SetPreview(next, p => p.IsPreviewTake = true);
                    SetPreview(next.AddDays(1), p => p.IsPreviewTake = true);
                    break;
                case UserActions.SHOULD_PAUSE:
                case UserActions.SHOULD_PAUSE_NEAR_END:
                case UserActions.SHOULD_PAUSE_PLUS_ONE_PILL:
                case UserActions.SHOULD_PAUSE_PLUS_TWO_PILLS:
                case UserActions.END_OF_CYCLE:
                    // Nothing is marked when no pill has been taken yet.
                    if (cycleService.LastPillTaken != null)
                        SetPreview(cycleService.LastPillTaken.Date, p => p.IsPausePreview = true);
                    break;
            }
        }

        private void SetPreview(DateTime date, Action<PillDayViewModel> set)
        {
            var pill = FindPill(date);
            // A date past the last blister's last pill appends one next blister, which stays in
            // Blisters until the next reload. A date more than one blister ahead remains unmarked.
            if (pill == null && date > Blisters.Last().LastPill.PillDay.Date)
            {
                Blisters.Add(BlisterViewModel.GetNextBlister(Blisters.Last(), OnPillTapped));
                pill = FindPill(date);
            }
            if (pill != null)
                set(pill);
        }

        private PillDayViewModel FindPill(DateTime date)
        {
            // Searches the blisters in order and returns the first pill found for that day.
            return Blisters.Select(b => b.FindPillByDate(date.Date)).FirstOrDefault(p => p != null);
        }
        #endregion

        #region Pills

        /// <summary>
        /// Dispatches on the action read at tap time. Any action not listed, such as the pause
        /// actions and END_OF_CYCLE, opens the pause confirmation.
        /// </summary>
        private async void DoUserAction()
        {
            switch (UserAction)
            {
                case UserActions.SHOULD_TAKE_ONE_PILL:
                case UserActions.SHOULD_TAKE_ONE_PILL_1H:
                    // CleanAffectedPills runs before the take, and Undo later calls
                    // RestoreAffectedPills.
                    cycleService.CleanAffectedPills();
                    cycleService.TakeOnePill();
                    AfterPillsTaken();
                    break;
                case UserActions.SHOULD_TAKE_TWO_PILLS:
                case UserActions.SHOULD_TAKE_TWO_PILLS_OR_PAUSE:
                    cycleService.CleanAffectedPills();
                    // The overdue pill is recorded as TAKEN_LATE before today's pill is taken with
                    // the default status.
                    cycleService.TakeOnePill(PillStatus.TAKEN_LATE);
                    cycleService.TakeOnePill();
                    AfterPillsTaken();
                    break;
                case UserActions.SHOULD_RECYCLE:
                    await navigation.PushAsync(new ResetPage());
                    break;
                default:
                    PauseByUser(false);
                    break;
            }
        }

        private void AfterPillsTaken()
        {
            // The reminder is set from the new next-pill time before the refresh. The undo bar is
            // shown after the refresh, because RefreshStatus hides it.
            SetPillReminder();
            RefreshStatus(true, true);
            ShowUndo(ZalviDex.Resources.PillTaken);
        }

        private void SetPillReminder()
        {
            // With alarms off, no new reminder is set and existing ones are left as they are.
            if (alarmService.AlarmIsOn)
                alarmService.SetReminder(cycleService.GetNextPillTakeTime(), AlarmTypes.PILL_ALARM);
        }

        public bool IsQuestionVisible => QuestionPills.Length > 0;

        public string QuestionText => QuestionPills.Length > 1 ? ZalviDex.Resources.Did_you_take_the_pill_these_last_days : ZalviDex.Resources.Did_you_take_the_pill_yesterday;

        /// <summary>
        /// Recomputed on every read from the pills' IsQuestionVisible flags, which
        /// UpdateLatePillQuestionMarks sets.
        /// </summary>
        private PillDayViewModel[] QuestionPills => Blisters.SelectMany(b => b.Pills).Where(p => p.IsQuestionVisible).ToArray();

        /// <summary>
        /// Shows a question mark on each pill that should have been taken by now, or clears them.
        /// </summary>
        public void UpdateLatePillQuestionMarks(bool visible)
        {
            foreach (var blister in Blisters)
            {
                // Each blister's marks are cleared first, so passing false only clears them.
                blister.CleanPillQuestionMarks();
                if (visible && IsCycleConfigured && UserAction != UserActions.SHOULD_RECYCLE)
                {
                    foreach (var pill in blister.FindShouldHaveBeenTakenByNowPills())
                        pill.IsQuestionVisible = true;
                }
            }
            // Both properties derive from QuestionPills, so they are raised by hand once the marks
            // change.
            NotifyPropertyChanged(nameof(IsQuestionVisible));
            NotifyPropertyChanged(nameof(QuestionText));
        }

        /// <summary>
        /// "yes" marks the questioned pills taken, "no" marks them missed.
        /// </summary>
        private void AnswerQuestion(string answer)
        {
            // Any answer other than exactly "yes", including null, counts as no.
            var taken = answer == "yes";
            cycleService.CleanAffectedPills();
            // QuestionPills is captured as an array before RefreshStatus rebuilds the blisters.
            // For example, with two questioned days, "yes" calls TakeYesterdayPill for both dates.
            foreach (var pill in QuestionPills)
            {
                if (taken)
                    cycleService.TakeYesterdayPill(pill.PillDay.Date);
                else
                    cycleService.ChangePillStatus(pill.PillDay.Date, PillStatus.JUMPED);
            }
            SetPillReminder();
            RefreshStatus(true, true);
        }

        private void ShowUndo(string text)
        {
            UndoText = text;
            IsUndoVisible = true;
        }

        private void Undo()
        {
            // Restores the pills that the last action changed, then rebuilds the reminders from
            // the restored state.
            cycleService.RestoreAffectedPills();
            IsUndoVisible = false;
            alarmService.CancelAllReminderes();
            SetPillReminder();
            RefreshStatus(true, true);
        }

        public bool IsUndoVisible
        {
            get => isUndoVisible;
            set { isUndoVisible = value; NotifyPropertyChanged(nameof(IsUndoVisible)); }
        }

        public string UndoText
        {
            get => undoText;
            set { undoText = value; NotifyPropertyChanged(nameof(UndoText)); }
        }
        #endregion

        #region Pause

        /// <summary>
        /// Without confirmation the question is asked first; confirmed, the pause starts.
        /// </summary>
        public void PauseByUser(bool confirmed)
        {
            // Both paths call page.ShowHidePauseConfirmDialog, but only the confirmed path goes on
            // to pause.
            if (!confirmed)
            {
                page.ShowHidePauseConfirmDialog();
                return;
            }

            page.ShowHidePauseConfirmDialog();
            cycleService.CleanAffectedPills();
            cycleService.DoPause(out PillDay pausePill, out PillDay startPill);
            // A null pause pill means no pause was made, so reminders, status and the undo bar
            // stay as they were.
            if (pausePill == null)
                return;

            // Reminders are rebuilt from scratch: all are cancelled, then the pause reminder and
            // the next pill reminder are set.
            alarmService.CancelAllReminderes();
            SetPauseReminder(pausePill);
            SetPillReminder();
            RefreshStatus(true, true);
            ShowUndo(ZalviDex.Resources.PauseStarted);
        }

        /// <summary>
        /// This is async void, so the warning flag updates only after the agenda query finishes.
        /// </summary>
        public async void CalcIsPauseEventWarningVisible()
        {
            var events = await agendaService.GetAgendaEventAtNextDays();
            // Any event in the coming days shows the warning.
            IsPauseEventWarningVisible = events.Count > 0;
        }

        public bool IsPauseEventWarningVisible
        {
            get => isPauseEventWarningVisible;
            set { isPauseEventWarningVisible = value; NotifyPropertyChanged(nameof(IsPauseEventWarningVisible)); }
        }

        public void CancelPause()
        {
            // After the service cancels the pause, this follows the same steps as Undo.
            cycleService.CancelCyclePause();
            IsUndoVisible = false;
            alarmService.CancelAllReminderes();
            SetPillReminder();
            RefreshStatus(true, true);
        }

        public void ChangePause(int daysSincePause)
        {
            // ChangeCyclePauseDay sends CYCLE_RESETED, which reloads the page.
            cycleService.ChangeCyclePauseDay(daysSincePause);
            alarmService.CancelAllReminderes();
            // Only a pause that is still in effect gets its reminder back.
            if (IsAtPause)
                SetPauseReminder(LastPauseStartPill);
            SetPillReminder();
        }

        private void SetPauseReminder(PillDay pausePill)
        {
            // The last pause day is told at the pill time, four days after the pause pill.
            if (alarmService.AlarmIsOn)
                alarmService.SetReminder(pausePill.Date.AddDays(4).Add(cycleService.GetNextPillTakeTime().TimeOfDay), AlarmTypes.PAUSE_ALARM);
        }
        #endregion

        #region Bleed

        public bool HasBleedToday => cycleService.HasBleedToday();

        public bool IsBleedButtonVisible => IsFlexible && !IsAtPause;

        public string BleedText
        {
            get
            {
                var days = cycleService.GetConsecutiveBleedDays();
                // Consecutive bleed days map to four texts: 0 or 1 gives the first, 2 and 3 each
                // have their own, and 4 or more gives the last.
                return days >= 4 ? ZalviDex.Resources.BleedText4 : days == 3 ? ZalviDex.Resources.BleedText3 : days == 2 ? ZalviDex.Resources.BleedText2 : ZalviDex.Resources.BleedText1;
            }
        }

        /// <summary>
        /// Shown from the third consecutive bleed day, and only while a pause is allowed.
        /// </summary>
        public bool IsBleedPauseVisible => CanPause && cycleService.GetConsecutiveBleedDays() >= 3;

        private void InformBleed()
        {
            // Only the three bleed properties are raised, not the whole status.
            cycleService.AddBleedDay();
            NotifyPropertyChanged(nameof(HasBleedToday));
            NotifyPropertyChanged(nameof(BleedText));
            NotifyPropertyChanged(nameof(IsBleedPauseVisible));
        }

        private void UnInformBleed()
        {
            cycleService.RemoveBleedDay();
            NotifyPropertyChanged(nameof(HasBleedToday));
        }

        public bool IsBleedConfirmDialogVisible
        {
            get => isBleedConfirmDialogVisible;
            set { isBleedConfirmDialogVisible = value; NotifyPropertyChanged(nameof(IsBleedConfirmDialogVisible)); }
        }
        #endregion

        #region Edit pills

        public PillEditModes EditMode => editMode;

        public bool IsEditing => editMode != PillEditModes.DISABLED;

        private void SetEditMode(PillEditModes mode)
        {
            // Jumped pills are corrected before the mode changes, while the blisters still hold
            // the edits.
            if (mode == PillEditModes.DISABLED)
            {
                foreach (var blister in Blisters)
                    blister.CorrectJumpedPillsAfterEdit();
            }

            editMode = mode;
            foreach (var blister in Blisters)
                blister.SetEditMode(mode);
            NotifyPropertyChanged(nameof(EditMode));
            NotifyPropertyChanged(nameof(IsEditing));

            // Leaving edit mode reloads everything from the database. Entering it clears previews
            // and question marks and refreshes every pill; UpdatePreviews returns early because
            // editMode is already set.
            if (mode == PillEditModes.DISABLED)
            {
                SetPillReminder();
                RefreshStatus(true, true);
            }
            else
            {
                UpdatePreviews();
                UpdateLatePillQuestionMarks(false);
                foreach (var blister in Blisters)
                    blister.RefreshStatus(true);
                // Raised by hand because the button depends on EditMode, and this path sends no
                // full notification.
                NotifyPropertyChanged(nameof(IsUserActionButtonVisible));
            }
        }

        private async void OnPillTapped(PillDayViewModel pill)
        {
            if (EditMode == PillEditModes.DISABLED)
                return;

            // A pill that cannot be edited only gets an alert, and editedPill keeps its previous
            // value.
            if (!pill.CanEdit)
            {
                await page.DisplayAlert(ZalviDex.Resources.Change_pill_to, ZalviDex.Resources.Can_not_edit_last_days_pills, ZalviDex.Resources.ok);
                return;
            }

            editedPill = pill;
            NotifyPropertyChanged(nameof(EditPillText));
            IsEditPillDialogVisible = true;
        }

        public string EditPillText
        {
            get
            {
                if (editedPill == null)
                    return "";
                // A pill that was taken but has the status JUMPED counts as not taken. The date is
                // formatted as day/month, for example 05/03.
                return editedPill.PillDay.WasTaken && editedPill.PillDay.Status != PillStatus.JUMPED
                    ? string.Format(ZalviDex.Resources.You_had_taken_this_pill_at_N, editedPill.PillDay.Date.ToString("dd/MM"))
                    : ZalviDex.Resources.This_pill_was_not_taken_yet;
            }
        }

        private void ChangeEditedPill(string status)
        {
            // The command parameter must be a PillStatus member name; Enum.Parse is case-sensitive
            // here and throws on any other text.
            var pillStatus = (PillStatus)Enum.Parse(typeof(PillStatus), status);
            // The service returns the updated PillDay, which replaces the old one before the pill
            // redraws. The full status is recomputed only when edit mode ends.
            editedPill.PillDay = cycleService.ChangePillStatus(editedPill.PillDay.Date, pillStatus);
            editedPill.RefreshStatus();
            IsEditPillDialogVisible = false;
        }

        public bool IsEditPillDialogVisible
        {
            get => isEditPillDialogVisible;
            // Setting the property always shows or hides the page's dialog, even when the value
            // does not change.
            set
            {
                isEditPillDialogVisible = value;
                if (value)
                    page.ShowEditPillDialog();
                else
                    page.HideEditPillDialog();
                NotifyPropertyChanged(nameof(IsEditPillDialogVisible));
            }
        }
        #endregion

        #region Protection, blister reminder and poll

        public string ProtectionText => string.Format(ZalviDex.Resources.use_protection_text, cycleService.ProtectionPeriodDayCount);

        public bool IsBlisterEnding
        {
            get => isBlisterEnding;
            set { isBlisterEnding = value; NotifyPropertyChanged(nameof(IsBlisterEnding)); }
        }

        private async void AskPollIfTime()
        {
            // The link is turned off before the alert opens, whatever the answer turns out to be.
            if (!termsOfUseService.IsTimeToShowPollLink())
                return;

            termsOfUseService.DontShowPollLinkAnymore();
            var answer = await page.DisplayAlert(ZalviDex.Resources.Information, ZalviDex.Resources.Do_you_want_to_answer_a_poll, ZalviDex.Resources.yes, ZalviDex.Resources.no);
            // Only the yes or no answer is tracked; nothing else happens with it here.
            termsOfUseService.TrackEvent("Poll", "Answer", answer ? "yes" : "no");
        }
        #endregion
    }
}
