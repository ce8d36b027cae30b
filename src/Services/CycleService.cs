using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Ralsarex.ZalviDex.Data;

namespace Ralsarex.ZalviDex.Services
{
    public class CycleService
    {
        /// <summary>
        /// Number of days a pill cycle contain.
        /// </summary>
        private const int CYCLE_TOTAL_DAYS = 120;
        
        public List<UndoAction> UndoStack { get; private set; } = new List<UndoAction>();

        private IRepository repository;
        /// <summary>
        /// Service used to handle key values storage
        /// </summary>
        private IKeyValueStorage keyValueStorageService;

        #region [ Creation and request status ]
        private CycleService(IRepository repository, IKeyValueStorage keyValueStorageService)
        {
            this.repository = repository;
            this.keyValueStorageService = keyValueStorageService;
        }

        public static CycleService Instance { get; private set; }

        public static CycleService Initialize(IRepository repository = null, IKeyValueStorage keyValueStorageService = null)
        {
            repository = repository ?? new Repository();
            keyValueStorageService = keyValueStorageService ?? DependencyService.Get<IKeyValueStorage>();

            Instance = new CycleService(repository, keyValueStorageService);
            Instance.ComputeStatus();
            return Instance;
        }

        /// <summary>
        /// Current cycle phase.
        /// </summary>
        public CyclePhases Phase { get; private set; }

        /// <summary>
        /// Action application suggests considering the next pill.
        /// </summary>
        public UserActions UserAction { get; private set; }

        /// <summary>
        /// If flexible pause is possible.
        /// </summary>
        public bool CanPause { get; private set; }

        /// <summary>
        /// If <see cref="FlexibleStartDate"/> pause has begun,
        /// but <see cref="LastPillTaken"/> is still not the 
        /// first day of pause.
        /// </summary>
        public bool IsAtPause { get; private set; }

        /// <summary>
        /// Number of days the flexible pause has begin.
        /// </summary>
        public int PauseDayCount { get; private set; }

        /// <summary>
        /// Starting pill or pause for the current (or last)
        /// pause cycle (if the user have paused).
        /// </summary>
        public PillDay LastPauseStartPill { get; private set; }

        /// <summary>
        /// Next time for taking a pill.
        /// </summary>
        public DateTime NextPillTime { get; private set; }
        public DateTime NextPillDontRemindMeTime { get; private set; }

        /// <summary>
        /// Time remaining from <see cref="NextPillTime"/> to now.
        /// </summary>
        public TimeSpan TimeRemaining { get; private set; }
        
        /// <summary>
        /// Time remaining from <see cref="FlexibleStartDate"/> to now.
        /// </summary>
        public TimeSpan MandatoryTimeRemaining { get; private set; }

        /// <summary>
        /// Number of days remaining for the user to 
        /// transform into contraceptive safe again.
        /// This period starts when the user miss one or
        /// more pills, since {<see cref="TimeRemaining"/> plus 1 week)
        /// </summary>
        public int ProtectionPeriodDayCount { get; private set; }

        /// <summary>
        /// Number of days since the start of the cycle (the first day pill taken).
        /// </summary>
        public TimeSpan DaysSinceStart { get; private set; }

        /// <summary>
        /// The day which the user have taken 24 pills from the same blister.
        /// Sexual Intercourse without contraceptive methods,
        /// are acceptable from this day on. 
        /// </summary>
        public DateTime FlexibleStartDate { get; private set; }

        /// <summary>
        /// Pill taken on the first day of this pill cycle.
        /// </summary>
        public PillDay CycleStart { get; private set; }

        /// <summary>
        /// Pill taken on the last day of this pill cycle.
        /// </summary>
        public PillDay LastPillTaken { get; private set; }

        /// <summary>
        /// If user continued to take pills punctually on the day <see cref="FlexibleStartDate"/>
        /// was reached.
        /// </summary>
        public bool IsFlexibleStartOk { get; private set; }


        /// <summary>
        /// Try to detect users that changed the device time or timezone.
        /// </summary>
        public bool Is6DaysWithoutInput()
        {
            // if no cycle, bail
            if (!IsCycleConfigured)
                return false;

            // If is on pause, bail
            if (IsAtPause)
                return false;

            // if user haven't started yet in any skipped cycle
            // everything is still ok, BAIL!
            if (UserAction == UserActions.END_OF_CYCLE)
                return false;

            // Last time user have ask for a new pill
            PillDay lastPill = repository.GetLastPillTaken();

            // next time user are suppose to ask for a new pill
            DateTime nextAsk = GetNextPillTakeTime(lastPill);

            // In normal conditions, user are suppose to ask daily
            // so, if user haven't ask in 24 hours,
            // it is configured, and this information appears after 6 days
            // than it is a lot to be possible that the user is late for work...
            var nextAskSuspectedWrong = nextAsk.AddHours(24);

            // checking if user have ask for pill recently
            return CalendarService.Now > nextAskSuspectedWrong && CalendarService.Now < nextAskSuspectedWrong.AddDays(6);
        }

        public bool IsBlisterEnding(PillDay lastPill)
        {
            const int DAYS_BEFORE = 8;

            var reminderAlreadyShowed = keyValueStorageService.GetBool("BLISTER_REMINDER_SHOWED", false);
            var isSnoozed = keyValueStorageService.GetBool("BLISTER_REMINDER_IS_ON", false);
            var snoozeDate = keyValueStorageService.GetDateTime("BLISTER_REMINDER_DATE", DateTime.MinValue);

            if (isSnoozed)
            {
                // While snoozed, the reminder shows only on the snooze date, and only within eight
                // days of lastPill.
                if (snoozeDate.Date == CalendarService.Now.Date)
                    return CalendarService.Now.Date >= lastPill.Date.AddDays(-DAYS_BEFORE);
                else
                    return false;
            }
            else
            {
                if (!reminderAlreadyShowed)
                {
                    // Without a snooze, it shows once, in the eight days before lastPill and not
                    // on that day or after it.
                    if (CalendarService.Now.Date < lastPill.Date)
                    { 
                        return CalendarService.Now.Date >= lastPill.Date.AddDays(-DAYS_BEFORE);
                    }
                    else
                        return false;
                }
                else
                {
                    return false;
                }
            }
        }

        public void ComputeStatus()
        {
            if (IsCycleConfigured == false)
                return;

            LastPillTaken = repository.GetLastPillTaken();

            // Order matters. The phase sets CycleStart and FlexibleStartDate, the pause uses them,
            // protection uses CycleStart through FillPills, and the action reads every result.
            ComputePhase(); // Based on CycleStart, set new CycleStart
            ComputePause(Phase, LastPillTaken); // Based on pause pill, set CanPause
            ComputeTimeRemaining(LastPillTaken); // Based on LastPillTaken
            ComputeProtection(); // Based on TimeRemaining and period requirement
            // The action step can reset Phase, CanPause and MandatoryDaysLeft when a recycle is
            // needed.
            ComputeUserAction(TimeRemaining, Phase, CanPause, IsAtPause); // Based on TimeRemaining, Phase, CanPause

        }

        private void ComputePhase()
        {
            PillDay startPill = repository.GetStartPill();

            // if no pill to start
            if (startPill == null)
            {
                // than cycle isn't started yet
                // leave MandatoryDaysLeft as 24
                // and Phase as MANDATORY
                MandatoryDaysLeft = 24;
                // With no start pill, CycleStart and FlexibleStartDate keep their earlier values.
                Phase = CyclePhases.MANDATORY;
                return;
            }

            // Special case when user have changed pill after 4 days pause
            CycleStart = DetectNewCycleStartAfterPause(startPill);

            //The '.Date' is need for 'AddDays()' to work properly
            var cycleStartDate = CycleStart.Date.Date;

            DaysSinceStart = CalendarService.Today.Subtract(cycleStartDate);

            FlexibleStartDate = cycleStartDate.AddDays(24).Date;

            // Example: a start on day 1 gives FLEXIABLE from day 25, the same day as
            // FlexibleStartDate.
            if (DaysSinceStart.TotalDays >= 24)
            {
                Phase = CyclePhases.FLEXIABLE;
            }
            else
            {
                Phase = CyclePhases.MANDATORY;
            }

            // This is negative once FlexibleStartDate has passed; MandatoryDaysLeft takes its
            // whole days.
            MandatoryTimeRemaining = FlexibleStartDate.Subtract(CalendarService.Now);
        }

        public int MandatoryDaysLeft
        {
            get { return MandatoryTimeRemaining.Days; }
            // Writing days here overwrites MandatoryTimeRemaining with whole days and no hours.
            private set { MandatoryTimeRemaining = new TimeSpan(value, 0, 0, 0); }
        }

        private PillDay DetectNewCycleStartAfterPause(PillDay currentStartPill)
        {
            PillDay lastPause = repository.GetLastPause();

            // the last pause must have happend after the current start date
            if (lastPause == null || lastPause.Date < currentStartPill.Date)
                return currentStartPill;


            // when there is a pause, 
            // the new cycle always begin 
            // 5 days later
            DateTime suspectNewCycleStart = lastPause.Date.AddDays(5);

            // A cycle start is only created once the date five days after the pause has arrived;
            // until then the old start stays.
            if (suspectNewCycleStart > CalendarService.Today)
                return currentStartPill;

            // This saves a new CYCLE_START pill when none exists at that date, so ComputePhase
            // writes to the repository.
            var newCycleStart = GetAndCreatePillAtDate(suspectNewCycleStart);

            newCycleStart.DayStatus = DayStatus.CYCLE_START;
            repository.SavePill(newCycleStart);

            return newCycleStart;
        }

        public void ComputePause(CyclePhases phase, PillDay lastPillTaken)
        {
            PauseDayCount = -1;

            // Get the last user save flexible pause info
            LastPauseStartPill = repository.GetLastPause();

            // if never paused
            if (LastPauseStartPill == null)
            {
                IsAtPause = false;
            }
            else
            {
                // The pause counts from the day after the pause pill and lasts four days. Example:
                // pause pill on day 10 gives IsAtPause until day 15 at 00:00.
                DateTime pauseStart = LastPauseStartPill.Date.AddDays(1);
                TimeSpan daysSinceStart = CalendarService.Now.Subtract(pauseStart);

                IsAtPause = daysSinceStart.TotalDays < 4;

                if (IsAtPause)
                {
                    // Ceiling makes the first partial day count as day 1.
                    PauseDayCount = (int)Math.Ceiling(daysSinceStart.TotalDays);
                }

            }

            // IsFlexibleStartOk keeps its earlier value in this branch.
            if (IsAtPause || lastPillTaken == null)
            {
                CanPause = false;
                //DO NOT CHANGE PHASE
            }
            else
            {
                //Can user aks for pause (aka the FlexibleDay reached)
                CanPause = CalendarService.Today >= FlexibleStartDate;

                //user is ok with conditions to use flexiable time?
                IsFlexibleStartOk = lastPillTaken.Date >= FlexibleStartDate.AddDays(-1);
            }
        }

        public void ComputeTimeRemaining(PillDay lastPillTaken)
        {
            NextPillTime = GetNextPillTakeTime(lastPillTaken);

            //First calculate when tomorrow
            var tomorrow = DateTime.Today.AddDays(1);
            //Than define, what time is the current configured send by user
            NextPillDontRemindMeTime = SetDateHour(tomorrow, TakePillConfiguredHourLOCAL_DAYLIGHT, TakePillConfiguredMinuteLOCAL);

            // This value could be negitive, but this is what we want. We need to show the Xtra pills to the user.
            TimeRemaining = NextPillTime.Subtract(CalendarService.Now);
        }

        public void ComputeProtection()
        {
            // Only the last 14 days, up to today, are checked for misses.
            DateTime pillsSince = CalendarService.Today.AddDays(-14);
            var rawPills = repository.GetPillsSince(pillsSince);
            List<PillDay> pills = new List<PillDay>(rawPills);

            // Force pills until today
            // so if today is 10 and the user have only taken information until 8
            // 9 must be count as entry
            pills = FillPills(pills, pillsSince);

            // this is the first miss in the last 14 days period
            var firstMiss = pills.FirstOrDefault(p => p.IncorrectTaken);
            var lastMiss = pills.LastOrDefault(p => p.IncorrectTaken);

            // if there wasn't a period longer or equal to a week ...
            if (!Is7DaysIrregularInterval(pills, firstMiss, lastMiss))
            {
                ProtectionPeriodDayCount = 0;
                return;
            }

            // this value is '(lastMissTime + 1 week) minus current time' in day
            // As this case is only used when user hasn't taken any pill the last
            // day doesn't matters so the day is 8, and not 7.
            var protectionPeriodDayCount = 8 - CalendarService.Today.Subtract(lastMiss.Date).TotalDays;

            ProtectionPeriodDayCount = (int)Math.Ceiling(protectionPeriodDayCount);
        }

        private bool Is7DaysIrregularInterval(ICollection<PillDay> pills, PillDay firstMiss, PillDay lastMiss)
        {
            if (pills == null || pills.Count == 0)
                return false;

            if (firstMiss == null || lastMiss == null)
                return false;

            //if period isn't higher or equal to 7 days
            if (lastMiss.Date.Subtract(firstMiss.Date).Days < 7)
                return false;

            // Each pill from first miss until today must be
            // check that it doesn't have a period of 7 days
            for (DateTime d = firstMiss.Date; d < CalendarService.Today; d = d.AddDays(1))
            {
                // this is the pill and all pills that follows it until today
                var todayFollowing7Pills = pills.Where(p => p.Date > d)
                                           .TakeWhile(p => p.Status == PillStatus.TAKEN);

                //if there is 7 days or more since d
                // and the last pill wasn't today
                // ... this period is not safe yet
                if (todayFollowing7Pills.Count() >= 7 
                    && CalendarService.IsToday(todayFollowing7Pills.Last().Date) == false)
                {
                    return false;
                }
            }

            return true;
        }

        private List<PillDay> FillPills(List<PillDay> pills, DateTime startDate)
        {
            for (DateTime d = startDate; d <= CalendarService.Today; d = d.AddDays(1))
            {
                // Any missing day gets an unsaved placeholder: LATE24 once 24 hours past
                // the intake time, JUMPED before the cycle start, otherwise NOT_TAKEN_YET.
                if (pills.Any(p => p.Date == d) == false)
                {
                    var fakePill = new PillDay()
                    {
                        Date = d,
                        Status = IsPill24Late(d) ? PillStatus.LATE24 : PillStatus.NOT_TAKEN_YET
                    };

                    if (CycleStart != null && d < CycleStart.Date)
                        fakePill.Status = PillStatus.JUMPED;

                    pills.Add(fakePill);
                }
            }

            // Sorted by date because the TakeWhile scans above rely on date order.
            return pills.OrderBy(p => p.Date).ToList();
        }

        private PillDay FindProtectionValidMiss(ICollection<PillDay> pills)
        {
            if (pills == null || pills.Count == 0)
                return null;

            PillDay validMiss = null;

            // The search start date is the first date in the collection
            // If user have recent installed the app, the pills in collection starts
            // at the day first pill for the blister was taken
            var searchStartDate = pills.First().Date;

            while (searchStartDate < CalendarService.Today)
            {
                //Find the next miss and link it at object validMiss
                validMiss = pills.Where(p => p.Date >= searchStartDate)
                                 .FirstOrDefault(p => p.IncorrectTaken);

                // there isn't any more misses?
                // than bail, the loop will continue only if there are another misses
                // to evaluate
                if (validMiss == null)
                {
                    return null;
                }

                var following7Pills = pills.Where(p => p.Date > validMiss.Date)
                                           .TakeWhile(p => p.Status == PillStatus.TAKEN);

                // Only miss that followed with less than 7 days safe can be valid
                // if 7 or more pills happend after this miss
                // there is no valid miss
                if (following7Pills.Count() >= 7)
                {
                    return null;
                }

                // The search moves forward a day at a time. Seven TAKEN pills after any miss end
                // the search with no valid miss.
                searchStartDate = searchStartDate.AddDays(1);
            }

            return validMiss;
        }

        private void ComputeUserAction(TimeSpan timeRemaining, CyclePhases phase, bool canPause, bool isAtPause)
        {
            // SPECIAL CASE #1
            // more than 7 days since take pill,
            // so user need to recycle
            if (timeRemaining.TotalHours < -(24 * (7)))
            {
                UserAction = UserActions.SHOULD_RECYCLE;
                CanPause = false;
                MandatoryDaysLeft = 24;
                Phase = CyclePhases.MANDATORY;
                return;
            }

            // User is will take pills inactive days (pause)
            if (isAtPause)
            {
                UserAction = UserActions.AT_PAUSE;
                return;
            }

            // if user have paused it mean that he have taken the last 120 pill blister pill
            // otherwise it is still impossible to get into this 'if'          
            // The last pill of a 120-day cycle falls 119 days after the start. This throws if
            // CycleStart is null.
            DateTime cycleEndDay = CycleStart.Date.Date.AddDays(CYCLE_TOTAL_DAYS - 1);

            // Reading the property rather than the parameter gives the same value here, since
            // ComputePause set both.
            if(IsAtPause == false && LastPillTaken != null && LastPillTaken.Date == cycleEndDay)
            {
                UserAction = UserActions.END_OF_CYCLE;
                return;
            }

            // Special non mandatory case where user can anticipate his next blister
            // form 3 up to 1 dias before end of blister
            if (CalendarService.Now >= (cycleEndDay.AddDays(-3))
                && IsAtPause == false
                && timeRemaining.TotalHours >= -(24 * (4))
                && timeRemaining.TotalHours < -24)
            {
                UserAction = UserActions.SHOULD_PAUSE_NEAR_END;
                return;
            }

            // Remaining more than 0 hour = everything is ok
            if (timeRemaining.TotalHours > 1)
            {
                UserAction = UserActions.WAIT_NEXT_PILL;
                return;
            }

            // special case when user take pill '1 hour' before time
            if (timeRemaining.TotalHours >= 0)
            {
                UserAction = UserActions.SHOULD_TAKE_ONE_PILL_1H;
                return;
            }

            // no time remaining from (0 to -24) = first missing pill: take pill (and return)
            if (timeRemaining.TotalHours >= -(24 * 1))
            {
                UserAction = UserActions.SHOULD_TAKE_ONE_PILL;
                return;
            }

            // -24 to -168 = second missing pill
            if (timeRemaining.TotalHours >= -(24 * 7) && canPause == false)
            {
                UserAction = UserActions.SHOULD_TAKE_TWO_PILLS;
                return;
            }

            // -24 to -72 AND canPause (and not 168) = second missing pill OR pause now 
            if (timeRemaining.TotalHours >= -(24 * 3) && canPause)
            {
                // Pause options are offered only with no protection period and an on-time flexible
                // start; otherwise two pills.
                if (ProtectionPeriodDayCount == 0 && IsFlexibleStartOk)
                {
                    UserAction = UserActions.SHOULD_TAKE_TWO_PILLS_OR_PAUSE;
                    return;
                }
                else
                {
                    UserAction = UserActions.SHOULD_TAKE_TWO_PILLS;
                    return;
                }

            }

            // -24 to -96 AND canPause (and not 120 and not 168) = pause 
            if (timeRemaining.TotalHours >= -(24 * 4) && canPause)
            {
                if (ProtectionPeriodDayCount == 0 && IsFlexibleStartOk)
                {
                    UserAction = UserActions.SHOULD_PAUSE;
                    return;
                }
                else
                {
                    UserAction = UserActions.SHOULD_TAKE_TWO_PILLS;
                    return;
                }
            }


            // -24 to -120 AND canPause = pause OR third missing pill
            if (timeRemaining.TotalHours >= -(24 * 5) && canPause)
            {
                if (ProtectionPeriodDayCount == 0 && IsFlexibleStartOk)
                {
                    UserAction = UserActions.SHOULD_PAUSE_PLUS_ONE_PILL;
                    return;
                }
                else
                {
                    UserAction = UserActions.SHOULD_TAKE_TWO_PILLS;
                    return;
                }
            }

            // -24 to -168 AND canPause = pause OR fourth missing pill
            if (timeRemaining.TotalHours >= -(24 * 7) && canPause)
            {
                if (ProtectionPeriodDayCount == 0 && IsFlexibleStartOk)
                {
                    UserAction = UserActions.SHOULD_PAUSE_PLUS_TWO_PILLS;
                    return;
                }
                else
                {
                    UserAction = UserActions.SHOULD_TAKE_TWO_PILLS;
                    return;
                }
            }

            // SPECIAL CASE #2
            // more than 7 days since take pill
            // so user need to recycle
            UserAction = UserActions.SHOULD_RECYCLE;
            CanPause = false;
            MandatoryDaysLeft = 24;
            Phase = CyclePhases.MANDATORY;
        }
        #endregion

        #region [ Configuration and time management ]

        /// <summary>
        /// The hour user choose to be reminded
        /// to take his daily pill.
        /// </summary>
        public int TakePillConfiguredHourUTC
        {
            private get
            {
                var configuredHour = keyValueStorageService.GetInt("TAKE_PILL_HOUR", 10);

                // A stored hour outside 0 to 23 falls back to 0; the default when unset is 10.
                if (configuredHour < 0 || configuredHour > 23)
                    configuredHour = 0;

                return configuredHour;
            }
            set { keyValueStorageService.SetInt("TAKE_PILL_HOUR", value); }
        }

        public int TakePillConfiguredHourLOCAL
        {
            get
            {
                // The stored time is UTC and is converted on today's date, so the local hour
                // follows today's offset.
                var date = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, TakePillConfiguredHourUTC, TakePillConfiguredMinuteUTC, 0, 0, DateTimeKind.Utc);
                return date.ToLocalTime().Hour;
            }
        }

        public int TakePillConfiguredHourLOCAL_DAYLIGHT
        {
            get
            {
                var date = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, TakePillConfiguredHourUTC, TakePillConfiguredMinuteUTC, 0, 0, DateTimeKind.Utc);

                // During daylight saving, one hour is taken back off the local hour. Pill times
                // are built from this value.
                if (TimeZoneInfo.Local.IsDaylightSavingTime(DateTime.Now))
                    return date.ToLocalTime().AddHours(-1).Hour;
                else
                    return date.ToLocalTime().Hour;
            }
        }


        /// <summary>
        /// The minutes user choose to be reminded
        /// to take his daily pill.
        /// </summary>
        public int TakePillConfiguredMinuteUTC
        {
            private get { return keyValueStorageService.GetInt("TAKE_PILL_MINUTE", 0); }
            set { keyValueStorageService.SetInt("TAKE_PILL_MINUTE", value); }
        }

        public int TakePillConfiguredMinuteLOCAL
        {
            get
            {
                var date = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, TakePillConfiguredHourUTC, TakePillConfiguredMinuteUTC, 0, 0, DateTimeKind.Utc);
                return date.ToLocalTime().Minute;
            }
        }

        public bool DidTimeZoneChanged()
        {
            // Only the base offset is compared, so a daylight saving switch is not counted as a
            // change.
            return SavedTimezoneOffset != (int)TimeZoneInfo.Local.BaseUtcOffset.TotalMinutes;
        }

        public void KeepNewTimeZone()
        {
            SavedTimezoneOffset = (int)TimeZoneInfo.Local.BaseUtcOffset.TotalMinutes;
        }

        private int SavedTimezoneOffset
        {
            // With nothing stored, the current offset is returned, so the first check reports no
            // change.
            get { return keyValueStorageService.GetInt("TIMEZONE_OFFSET", (int)TimeZoneInfo.Local.BaseUtcOffset.TotalMinutes); }
            set { keyValueStorageService.SetInt("TIMEZONE_OFFSET", value); }
        }


        /// <summary>
        /// Return next time (with time in) to take a pill
        /// after define(taken) or last pill
        /// </summary>
        public DateTime GetNextPillTakeTime(PillDay lastPillTaken)
        {
            PillDay startPill = repository.GetStartPill();

            // user haven't start any cycle
            if (startPill == null)
                return CalendarService.Now;

            // user could have taken pills before
            DateTime suggestedPillDay = startPill.Date;

            // or could have taken at least one
            if (lastPillTaken != null)
            {
                // after pause the next cycle begin 5 days later
                if (lastPillTaken.DayStatus == DayStatus.PAUSE_START)
                    suggestedPillDay = lastPillTaken.Date.AddDays(5);
                else
                    suggestedPillDay = lastPillTaken.Date.AddDays(1);
            }

            return SetDateHour(suggestedPillDay, TakePillConfiguredHourLOCAL_DAYLIGHT, TakePillConfiguredMinuteLOCAL);
        }

        public DateTime GetNextPillTakeTime()
        {
            return GetNextPillTakeTime(repository.GetLastPillTaken());
        }

        /// <summary>
        /// Says if user already have configured the cycle,
        /// thatis if user have a 'start pill'
        /// </summary>
        public bool IsCycleConfigured
        {
            get { return repository.HasCycleStartPill(); }
        }
        #endregion

        #region [ Pills Info ]

        public ICollection<PillDay> GetAllPills()
        {
            return repository.GetPills();
        }

        #endregion

        #region [ Change Pill status: Cycle and Day ]


        /// <summary>
        /// Ajust pills and cycle for user request:
        /// Reset initial pill to telized number for today
        /// </summary>
        public void ResetCycle(int pillsTaken, bool correctTaken = true)
        {
            // The calendar is reset before Today is read, so the dates below use the real date.
            CalendarService.Reset();
            List<PillDay> pillCollection = new List<PillDay>();

            var date = CalendarService.Today;
            var status = PillStatus.TAKEN;
            if (!correctTaken)
                status = PillStatus.TAKEN_LATE;

            // Create pills istances with status and date
            for (int i = pillsTaken; i > 0; i--)
            {
                pillCollection.Add(new PillDay()
                {
                    PillDayUId = Guid.NewGuid().ToString(),
                    Date = date.AddDays(-i),
                    Status = status
                });
            }

            //if zero pills taken
            //Type A: Adding the first pill
            if (pillsTaken == 0)
            {
                pillCollection.Add(new PillDay()
                {
                    Date = CalendarService.Today,
                    PillDayUId = Guid.NewGuid().ToString(),
                    Status = PillStatus.NOT_TAKEN_YET
                });
            }

            // Set cycle start day
            var cycleStart = pillCollection.First();
            cycleStart.DayStatus = DayStatus.CYCLE_START;
            cycleStart.IsFirstStart = true;

            // Save to DB
            repository.ResetCycle(pillCollection);

            //Clean bleed calendar
            //as this is good for user privacy
            repository.DeleteAllBleedDays();

            // The undo history is dropped because the pills it refers to were replaced.
            CleanAffectedPills();
        }

        public void ResetCycleWithPause(int pillsTakenOnBlister, int daysSinceStartPause, bool correctTaken = true)
        {
            // The calendar is reset before Today is read, so the dates below use the real date.
            CalendarService.Reset();
            var today = CalendarService.Today;

            DateTime pillDate = today;
            // Example: daysSinceStartPause 2 on day 10 gives the pause pill on day 8, the last
            // pause day on day 12 and the next blister on day 13.
            DateTime pauseStartDate = today.AddDays(-daysSinceStartPause).Date;
            DateTime pauseEndDate = pauseStartDate.AddDays(4);
            DateTime nextBlisterDate = pauseStartDate.AddDays(5);
            bool inPauseNow = false;
            PillStatus status = correctTaken ? PillStatus.TAKEN : PillStatus.TAKEN_LATE;

            // Break the blister in two. 
            // First, create the old blister, with pills taken 
            // before the pause days started
            if (nextBlisterDate > today)
            {
                //> subtract the pause days and create the old blister days
                pillDate = nextBlisterDate;
                nextBlisterDate = pauseStartDate.AddDays(-24);
                inPauseNow = true;
            }
            
            List<PillDay> pillCollection = new List<PillDay>();
            
            // Second, create the new blister with 24 pills, 
            // and the old blister, jump pills or need Today until the cycle start
            pillDate = CreateBlisterPillsForReset(pillCollection, pillDate, pillsTakenOnBlister, nextBlisterDate, pauseStartDate, pauseEndDate, inPauseNow, status);
            // More blocks of 30 are added until the date walks past nextBlisterDate. The count cap
            // of 150 bounds the loop if the date never gets there.
            while (nextBlisterDate <= pillDate && pillCollection.Count <= 150) // 120 = blister; 24+ = blister; 4+ = pause
            {
                pillDate = CreateBlisterPillsForReset(pillCollection, pillDate, 30, nextBlisterDate, pauseStartDate, pauseEndDate, inPauseNow, status);
            }

            // Save to DB
            repository.ResetCycle(pillCollection);

            //Clean bleed calendar
            //as this is good for user privacy
            repository.DeleteAllBleedDays();

            CleanAffectedPills();
        }

        /// <summary>
        /// Create pills instances
        /// </summary>
        /// <returns>Final pill date.</returns>
        private DateTime CreateBlisterPillsForReset(List<PillDay> pills, DateTime startPillDate, 
                                                    int pillsOnBlister, DateTime cycleStartDate, 
                                                    DateTime pauseStartDate, DateTime pauseEndDate, 
                                                    bool inPauseNow, PillStatus status)
        {
            DateTime today = CalendarService.Today;
            DateTime pillDate = startPillDate;
            // i moves only when a counted pill is added, so the loop runs until pillsOnBlister
            // past-dated pills exist.
            for (int i = 0; i < pillsOnBlister;)
            {
                var pillAtDb = new PillDay()
                {
                    PillDayUId = Guid.NewGuid().ToString(),
                    Date = pillDate.Date,
                    Status = status
                };
                // If the pill in in the future
                // need to be rest the NOT_TAKEN_YET status
                if (pillAtDb.Date >= today)
                {
                    pillAtDb.Status = PillStatus.NOT_TAKEN_YET;
                }

                if (pillDate.Date == cycleStartDate) //cycle start and/or first pill
                {
                    pillAtDb.DayStatus = DayStatus.CYCLE_START;
                    pillAtDb.IsFirstStart = inPauseNow;
                    // Walking backwards, this skips five days past the cycle start, over the
                    // pause, when not paused now; otherwise it steps one day.
                    if (!inPauseNow)
                        pillDate = pillDate.AddDays(-5); //not add pills in pause days
                    else
                        pillDate = pillDate.AddDays(-1);
                }
                else if (pillDate.Date == pauseStartDate) //pause start
                {
                    pillAtDb.DayStatus = DayStatus.PAUSE_START;
                    pillDate = pillDate.AddDays(-1);
                }
                else
                    pillDate = pillDate.AddDays(-1);

                // Pills dated after the pause start and up to pauseEndDate are dropped, so pause
                // days hold no pills.
                if (pillAtDb.Date <= pauseStartDate || pillAtDb.Date > pauseEndDate) //not add pills in pause days
                {
                    pills.Add(pillAtDb);
                    // Only pills already taken count toward pillsOnBlister. Today and later dates
                    // are added but not counted, so the loop walks back until enough past pills
                    // exist.
                    if (pillAtDb.Status != PillStatus.NOT_TAKEN_YET)
                        i++;
                }
            }
            return pillDate;
        }

        /// <summary>
        /// Checks if the pill was taken or not after
        /// its latest abandon day.
        /// </summary>
        public bool IsPill24Late(DateTime date)
        {
            // A pill is 24 late once a full day has passed since its configured intake time that
            // day.
            var latestAbandonDay = SetDateHour(date, TakePillConfiguredHourLOCAL_DAYLIGHT, TakePillConfiguredMinuteLOCAL).AddHours(24);
            return CalendarService.Now > latestAbandonDay;
        }

        /// <summary>
        /// Set time on date. 
        /// </summary>
        private DateTime SetDateHour(DateTime date, int hour, int minute)
        {
            return new DateTime(date.Year, date.Month, date.Day, hour, minute, 0);
        }

        /// <summary>
        /// take next day pill or update any sent pill status defined
        /// </summary>
        public PillDay TakeOnePill(PillStatus status = PillStatus.TAKEN)
        {
            // get next day one or Add one
            PillDay pill = GetNextPillToTake();

            // Need to save only affected pills 
            AddAffectedPillsBeforeAction(pill);

            // Update pill status
            pill.Status = status;

            // Save in DB
            repository.SavePill(pill);

            return pill;
        }

        /// <summary>
        /// Get last added pill, if his status wasn't changed so
        /// create a new <see cref="PillDay"/> to day time
        /// </summary>
        public PillDay GetNextPillToTake()
        {
            PillDay lastPill = repository.GetLastPill();

            // If last pill wasn't taken, so it is  a pill for today yet
            if (!lastPill.WasTaken)
                return lastPill;

            PillDay pill = new PillDay()
            {
                PillDayUId = Guid.NewGuid().ToString(),
                DayStatus = DayStatus.NORMAL
            };

            // A pause start is followed by five days: the pause day plus four pill-free days.
            // Example: pause on day 10, next pill on day 15.
            if (lastPill.DayStatus == DayStatus.PAUSE_START)
            {
                pill.Date = lastPill.Date.AddDays(5);
            }
            else
            {
                pill.Date = lastPill.Date.AddDays(1);
            }

            return pill;
        }

        /// <summary>
        /// Add <see cref="PillDay"/> for yesterday day
        /// and changes his status to <see cref="PillStatus.TAKEN"/>
        /// </summary>
        public PillDay TakeYesterdayPill(DateTime date)
        {
            return ChangePillStatus(date, PillStatus.TAKEN);
        }

        public PillDay GetAndCreatePillAtDate(DateTime date)
        {
            PillDay pill = repository.GetPillAt(date);
            if (pill == null)
            {
                pill = new PillDay()
                {
                    PillDayUId = Guid.NewGuid().ToString(),
                    Date = date.Date,
                    Status = PillStatus.NOT_TAKEN_YET,
                    DayStatus = DayStatus.NORMAL
                };
            }

            return pill;
        }

        /// <summary>
        /// Changes the status of the pill at the given date.
        /// </summary>
        /// <param name="addToUndoActions">True if action must be saved for undo purposes</param>
        public PillDay ChangePillStatus(DateTime date, PillStatus status, bool addToUndoActions = true)
        {
            PillDay pill = GetAndCreatePillAtDate(date);

            // When false, no undo entry is recorded, so RestoreAffectedPills will not revert this
            // change.
            if (addToUndoActions) // Made when user was doing tutorial to help about pausing days
                AddAffectedPillsBeforeAction(pill);

            // change to new status
            pill.Status = status;

            // Save in DB
            repository.SavePill(pill);

            return pill;
        }

        public void DeletePill(DateTime date)
        {
            repository.DeletePill(date);
        }

        /// <summary>
        /// Only pause a cycle. 
        /// The pause starts at the last pill taken,
        /// and new cycle starts after pause.
        /// </summary>
        /// <param name="pausePill">Fixed pill with <see cref="DayStatus.PAUSE_START"/></param>
        /// <param name="startPill">The start pill of the cycle after pause</param>
        public void DoPause(out PillDay pausePill, out PillDay startPill)
        {
            pausePill = null;
            startPill = null;

            // With CanPause false, both outputs stay null and nothing is saved.
            if (!CanPause)
                return;

            pausePill = repository.GetLastPillTaken();

            // Need to save only affected pills 
            AddAffectedPillsBeforeAction(pausePill);

            //This was a intentional error from user's part
            //If user continue do pause for more than 20 days
            //the app must create fake entries

            DateTime pauseDate = FlexibleStartDate.AddDays(-1);

            // If the pause is asked for before the day before FlexibleStartDate, JUMPED pills fill
            // each day up to it. Each one is recorded for undo before saving.
            while (pausePill.Date < pauseDate)
            {
                pausePill = new PillDay()
                {
                    PillDayUId = Guid.NewGuid().ToString(),
                    Date = pausePill.Date.AddDays(1),
                    Status = PillStatus.JUMPED,
                    DayStatus = DayStatus.NORMAL
                };

                AddAffectedPillsBeforeAction(pausePill);

                repository.SavePill(pausePill);
            }

            // Turn actual day as pause day
            pausePill.DayStatus = DayStatus.PAUSE_START;
            repository.SavePill(pausePill);

            // Turn the next cycle as starts 5 days after pause
            DateTime startDate = pausePill.Date.AddDays(5);
            startPill = new PillDay()
            {
                PillDayUId = Guid.NewGuid().ToString(),
                Date = startDate,
                Status = PillStatus.NOT_TAKEN_YET,
                DayStatus = DayStatus.NORMAL
            };

            // Need to save only affected pills 
            AddAffectedPillsBeforeAction(startPill);

            repository.SavePill(startPill);
        }

        #endregion

        public void RemoveOldPills(DateTime date)
        {
            repository.DeleteAllBefore(date);
        }

        #region [ Bleed Days Status ]



        /// <summary>
        /// Add bleed day to database
        /// </summary>
        public void AddBleedDay(DateTime? date = null)
        {
            if (date == null)
                date = CalendarService.Today;

            repository.AddBleedDay(date.Value);
        }

        /// <summary>
        /// Remove bleed day to database
        /// </summary>
        public void RemoveBleedDay(DateTime? date = null)
        {
            if (date == null)
                date = CalendarService.Today;

            repository.DeleteBleedDay(date.Value);
        }

        /// <summary>
        /// Search through last days to search count consecutive days with bleeds
        /// not checking if there are void days in between 
        /// </summary>
        /// <returns></returns>
        public int GetConsecutiveBleedDays()
        {
            // Counts today plus up to three earlier days in a row, so the result is 0 to 4. Today
            // does not have to hold a bleed for earlier days to count.
            var consecutiveBleedDays = repository.WasThereBleedAt(CalendarService.Today) ? 1 : 0;

            //yesterday
            if (repository.WasThereBleedAt(CalendarService.Today.AddDays(-1)))
            {
                //before yesterday
                if (repository.WasThereBleedAt(CalendarService.Today.AddDays(-2)))
                {
                    //3 days from today
                    if (repository.WasThereBleedAt(CalendarService.Today.AddDays(-3)))
                        return 3 + consecutiveBleedDays;
                    else
                        return 2 + consecutiveBleedDays;
                }
                else
                    return 1 + consecutiveBleedDays;
            }
            else
                return consecutiveBleedDays;
        }

        /// <summary>
        /// Has Any bleed for today.
        /// </summary>
        public bool HasBleedToday()
        {
            return repository.WasThereBleedAt(CalendarService.Today);
        }

        #endregion

        #region [ Settings Modification (Remote Control) ]

        /// <summary>
        /// A negative value only removes the pause; zero or more moves the pause start to that many
        /// days before today.
        /// </summary>
        public void ChangeCyclePauseDay(int daysSinceLastPause)
        {
            if (daysSinceLastPause < 0)
                RemoveCyclePause();
            else
                EditCyclePause(daysSinceLastPause);

            //After the changes
            //Sometimes there are no CycleStartPill
            if (repository.GetStartPill() == null)
            {
                //Yours first
                var cycleStartPill = repository.GetPills().OrderBy(p => p.Date).ToArray()[0];

                cycleStartPill.DayStatus = DayStatus.CYCLE_START;
                repository.SavePill(cycleStartPill);
            }

            // Listeners reload after the change, since cycle data was rewritten.
            MessagingCenter.Send<CycleService>(this, Messages.CYCLE_RESETED);
        }

        private void EditCyclePause(int daysSinceLastPause)
        {
            // Any earlier pause is undone first so a cycle never holds two PAUSE_START pills.
            RemoveCyclePause();
          
            var allPills = GetAllPills().OrderBy(p => p.Date).ToList();
            
            var today = CalendarService.Today;

            var pauseStartDate = CalendarService.Today.AddDays(-daysSinceLastPause);
            // SingleOrDefault throws if two stored pills share this date.
            var pauseStartPill = allPills.SingleOrDefault(p => p.Date == pauseStartDate);
            if (pauseStartPill == null)
                return;

            pauseStartPill.DayStatus = DayStatus.PAUSE_START;
            repository.SavePill(pauseStartPill);

            PillDay nextCycleStart = null;

            // The pill right after the pause start becomes the next cycle start. If none exists, a
            // start five days after the pause is created instead.
            int indexOfNextCycleStart = allPills.IndexOf(pauseStartPill) + 1;
            if (indexOfNextCycleStart < allPills.Count)
            {
                nextCycleStart = allPills[indexOfNextCycleStart];
                nextCycleStart.DayStatus = DayStatus.CYCLE_START;
            }
            else
            {
                nextCycleStart = new PillDay()
                {
                    PillDayUId = Guid.NewGuid().ToString(),
                    Status = PillStatus.NOT_TAKEN_YET,
                    Date = pauseStartPill.Date.AddDays(5),
                    DayStatus = DayStatus.NORMAL
                };
                repository.SavePill(nextCycleStart);
            }

            while (indexOfNextCycleStart < allPills.Count)
            {
                // Every pill after the new pause moves four days later so the pause days hold no
                // pills; today or later becomes NOT_TAKEN_YET again.
                allPills[indexOfNextCycleStart].Date = allPills[indexOfNextCycleStart].Date.AddDays(4);
                if (allPills[indexOfNextCycleStart].Date >= today)
                {
                    allPills[indexOfNextCycleStart].Status = PillStatus.NOT_TAKEN_YET;
                    allPills[indexOfNextCycleStart].DayStatus = DayStatus.NORMAL;
                }
                // Shifted pills are kept only up to the next cycle start or today; later ones are
                // deleted so no future entries outlive the shift.
                if (allPills[indexOfNextCycleStart].Date <= nextCycleStart.Date || allPills[indexOfNextCycleStart].Date <= today)
                {
                    repository.SavePill(allPills[indexOfNextCycleStart]);
                }
                else
                {
                    repository.DeletePill(allPills[indexOfNextCycleStart].PillDayUId);
                }

                indexOfNextCycleStart++;
            }
        }

        /// <summary>
        /// Removes the last pause in the cycle
        /// </summary>
        public void RemoveCyclePause()
        {
            // Must be called considering:
            //   Remote control, DebugService and end of tutorial (CancelCyclePause)

            var oldPauseStartPill = LastPauseStartPill;

            // If not pause defined bail
            if (oldPauseStartPill == null)
            {
                return;
            }

            var allPills = GetAllPills().OrderBy(p => p.Date).ToArray();

            // Find pause day in pill collection
            oldPauseStartPill = allPills.SingleOrDefault(p => p.Date == oldPauseStartPill.Date);

            // Bail
            if (oldPauseStartPill == null)
            {
                return;
            }

            // Remove pause status
            oldPauseStartPill.DayStatus = DayStatus.NORMAL;

            // Because is the same pill found in the db using pill date
            // we can just save. No need to delete form db, add to db or read db again
            repository.SavePill(oldPauseStartPill);

            // now all pills that happened after this pause and before today
            // are collected and ressetted
            var today = CalendarService.Today;

            // Pills after the old pause are packed into consecutive days. Those before today are
            // saved as TAKEN; today or later are deleted.
            var index = Array.IndexOf(allPills, oldPauseStartPill) + 1;
            var date = oldPauseStartPill.Date.AddDays(1);
            while (index < allPills.Length)
            {
                allPills[index].Date = date;
                allPills[index].Status = PillStatus.TAKEN;
                allPills[index].DayStatus = DayStatus.NORMAL;
                if (allPills[index].Date < today)
                {
                    repository.SavePill(allPills[index]);
                }
                else
                {
                    repository.DeletePill(allPills[index].PillDayUId);
                }

                date = date.AddDays(1);
                index++;
            }

            // If user haven't completed the 120 pills of the cycle
            // fake missing pills until today
            while (date < today)
            {
                PillDay fakePill = new PillDay()
                {
                    PillDayUId = Guid.NewGuid().ToString(),
                    Status = PillStatus.TAKEN,
                    Date = date,
                    DayStatus = DayStatus.NORMAL,
                };

                repository.SavePill(fakePill);

                date = date.AddDays(1);
            }
        }

        /// <summary>
        /// Removes the last pause in the cycle
        /// </summary>
        public void CancelCyclePause()
        {
            // Must be called considering:
            //   Remote control, DebugService and end of tutorial (CancelCyclePause)

            var oldPauseStartPill = LastPauseStartPill;

            // If not pause defined bail
            if (oldPauseStartPill == null)
                return;

            var allPills = GetAllPills().OrderBy(p => p.Date).ToArray();

            // Find pause day in pill collection
            oldPauseStartPill = allPills.SingleOrDefault(p => p.Date == oldPauseStartPill.Date);

            // Bail
            if (oldPauseStartPill == null)
                return;

            // Remove pause status
            oldPauseStartPill.DayStatus = DayStatus.NORMAL;

            // Because is the same pill found in the db using pill date
            // we can just save. No need to delete form db, add to db or read db again
            repository.SavePill(oldPauseStartPill);

            // now all pills that happened after this pause and before today
            // are collected and ressetted
            var today = CalendarService.Today;
            // Only the pause flag and the pills after the pause pill from today on are removed;
            // earlier pills keep their dates, unlike RemoveCyclePause.
            var pausedPills = allPills.Where(p => p.Date >= today && p.Date > oldPauseStartPill.Date);
            foreach (var pill in pausedPills)
            {
                repository.DeletePill(pill.PillDayUId);
            }
        }

        public bool HasAnyPillTakenAfter(DateTime afterDate)
        {
            return repository.HasAnyPillTakenAfter(afterDate);
        }

        #endregion

        public PillDay GetStartBeforeLastPause()
        {
            return repository.GetStartBeforeLastPause();
        }

        public PillDay GetOldestPill()
        {
            return repository.GetOldestPill();
        }

        #region [ Undo Actions ]
        /// <summary>
        /// Clean all affected pills that can be restored
        /// </summary>
        public void CleanAffectedPills()
        {
            // The UndoStack property has a private setter but is never set to null, which keeps
            // this check harmless.
            if (UndoStack != null)
            {
                UndoStack.Clear();
            }
        }

        public bool CanRestoreAffectedPills
        {
            get { return UndoStack.Count > 0; }
        }

        /// <summary>
        /// Add affected pill to restore collection
        /// </summary>
        private void AddAffectedPillsBeforeAction(PillDay pillDay)
        {
            // Make sure list exists
            if (UndoStack == null)
                UndoStack = new List<UndoAction>();

            // Check whether the pill day is in the database before the action is executed
            PillUndoRestoreActions exists = (repository.GetPillAt(pillDay.Date) == null ? PillUndoRestoreActions.DELETE : PillUndoRestoreActions.SAVE);
            // A clone is stored so later changes to the live pill do not change the undo copy.
            UndoStack.Add(new UndoAction(pillDay.Clone(), exists));
        }

        /// <summary>
        /// Undo actions after affected pill saved to restore
        /// </summary>
        public void RestoreAffectedPills()
        {
            // Must execute in reverse mode from last to first pill
            for (int i = UndoStack.Count - 1; i >= 0; i--)
            {
                var undoAction = UndoStack[i];

                if (undoAction.Action == PillUndoRestoreActions.DELETE)
                    repository.DeletePill(undoAction.Pill.Date);

                if (undoAction.Action == PillUndoRestoreActions.SAVE)
                    repository.SavePill(undoAction.Pill);
            }

            // All pills restored, Clean
            CleanAffectedPills();
        }
        #endregion
    }
}
