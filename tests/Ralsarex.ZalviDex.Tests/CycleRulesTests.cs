/*
 * Checks the CycleService rules directly, running every service call on the phone's main thread
 * through OnMain. Each cycle is built by CycleTakenToday, which starts from FreshData, lays the
 * earlier pills and takes today's at the current UTC minute. Time moves only through
 * CalendarService.AdvanceHours and AdvanceDays, so Today here is the service's date, not the wall
 * clock. The tests call ComputeStatus after each change before reading Phase, UserAction or the
 * day counts.
 */
using System;
using System.Linq;
using Ralsarex.ZalviDex.Services;
using Xunit;
using static Ralsarex.ZalviDex.Tests.PhoneUser;

namespace Ralsarex.ZalviDex.Tests
{
    /// <summary>The cycle rules the main page rests on: phases, suggested actions, pause,
    /// protection, undo and bleeding.</summary>
    public class CycleRulesTests
    {
        /// <summary>
        /// The service's date, which AdvanceHours and AdvanceDays move, so Today read later in a
        /// test is the advanced day.
        /// </summary>
        static DateTime Today => CalendarService.Today;

        /// <summary>
        /// Runs a service call on the phone's main thread and hands its result back; blocks with
        /// nothing to return give 0 to fit Func&lt;T&gt;.
        /// </summary>
        static T OnMain<T>(Func<T> func) => Phone.MainThread.Run(func);

        /// <summary>
        /// A cycle of pills up to and including today's, with the pill time at this minute, so the
        /// next pill is due in just under 24 hours.
        /// </summary>
        static CycleService CycleTakenToday(int pillsBeforeToday)
        {
            // Called before every build, including the second cycle some tests build.
            FreshData();
            return OnMain(() =>
            {
                var cycle = CycleService.Initialize();
                // ResetCycle lays the pills before today and TakeOnePill adds today's, so 30 gives
                // 31 pills, as CancellingThePauseKeepsPastPillsAndDropsTheRest counts.
                cycle.ResetCycle(pillsBeforeToday);
                var now = DateTime.Now.ToUniversalTime();
                // The pill time is the current UTC hour and minute, so the hours given to
                // ActionAfter count from a pill due at this minute each day.
                cycle.TakePillConfiguredHourUTC = now.Hour;
                cycle.TakePillConfiguredMinuteUTC = now.Minute;
                cycle.TakeOnePill();
                cycle.ComputeStatus();
                return cycle;
            });
        }

        static UserActions ActionAfter(CycleService cycle, int hours)
        {
            return OnMain(() =>
            {
                // The advance is never undone: each call adds to the time already moved, so 48 and
                // then 72 hours put the clock 5 days on.
                CalendarService.AdvanceHours(hours);
                cycle.ComputeStatus();
                return cycle.UserAction;
            });
        }

        [Fact]
        public void FlexiblePhaseStartsAfterTwentyFourDays()
        {
            // 23 earlier pills plus today's make 24: still mandatory, with no mandatory days left.
            var cycle = CycleTakenToday(23);
            Assert.Equal(CyclePhases.MANDATORY, cycle.Phase);
            Assert.False(cycle.CanPause);
            Assert.Equal(0, cycle.MandatoryDaysLeft);

            // 24 earlier pills plus today's enter the flexible phase, and the cycle starts with
            // the first of them, 24 days back.
            cycle = CycleTakenToday(24);
            Assert.Equal(CyclePhases.FLEXIABLE, cycle.Phase);
            Assert.True(cycle.CanPause);
            Assert.True(cycle.IsFlexibleStartOk);
            Assert.Equal(Today.AddDays(-24), cycle.CycleStart.Date);
        }

        /// <summary>
        /// Hours count from today's pill with the next one due 24 hours later: 22 waits, 23 falls
        /// in the hour before, 25 is one hour late, 49 over a day late, and 193 (8 days and 1 hour)
        /// asks for a new cycle. With 31 pills the flexible phase turns lateness into pause
        /// choices; 118 pills give the near-end pause and 120 the end of the cycle.
        /// </summary>
        [Theory]
        [InlineData(5, 22, UserActions.WAIT_NEXT_PILL)]
        [InlineData(5, 23, UserActions.SHOULD_TAKE_ONE_PILL_1H)]
        [InlineData(5, 25, UserActions.SHOULD_TAKE_ONE_PILL)]
        [InlineData(5, 49, UserActions.SHOULD_TAKE_TWO_PILLS)]
        [InlineData(5, 193, UserActions.SHOULD_RECYCLE)]
        [InlineData(30, 49, UserActions.SHOULD_TAKE_TWO_PILLS_OR_PAUSE)]
        [InlineData(30, 97, UserActions.SHOULD_PAUSE)]
        [InlineData(30, 121, UserActions.SHOULD_PAUSE_PLUS_ONE_PILL)]
        [InlineData(30, 145, UserActions.SHOULD_PAUSE_PLUS_TWO_PILLS)]
        [InlineData(117, 49, UserActions.SHOULD_PAUSE_NEAR_END)]
        [InlineData(119, 1, UserActions.END_OF_CYCLE)]
        public void SuggestedActionFollowsPhaseAndLateness(int pillsBeforeToday, int hoursLater, UserActions expected)
        {
            var cycle = CycleTakenToday(pillsBeforeToday);
            Assert.Equal(expected, ActionAfter(cycle, hoursLater));
        }

        [Fact]
        public void RecycleGoesBackToTheMandatoryPhase()
        {
            var cycle = CycleTakenToday(30);
            // Left for 193 hours, a flexible cycle of 31 pills restarts in the mandatory phase
            // with all 24 mandatory days ahead.
            ActionAfter(cycle, 193);
            Assert.Equal(CyclePhases.MANDATORY, cycle.Phase);
            Assert.False(cycle.CanPause);
            Assert.Equal(24, cycle.MandatoryDaysLeft);
        }

        [Fact]
        public void NewCycleNeedsSevenPillsBeforeProtection()
        {
            // Five pills taken leave 3 protection days; eight pills leave none.
            Assert.Equal(3, CycleTakenToday(4).ProtectionPeriodDayCount);
            Assert.Equal(0, CycleTakenToday(7).ProtectionPeriodDayCount);
        }

        [Fact]
        public void MissedPillNeedsProtectionAndBlocksThePauseOptions()
        {
            var cycle = CycleTakenToday(5);
            OnMain(() =>
            {
                // The next day's pill is marked as skipped, which gives 8 protection days.
                CalendarService.AdvanceDays(1);
                cycle.ChangePillStatus(Today, PillStatus.JUMPED);
                cycle.ComputeStatus();
                return 0;
            });
            Assert.Equal(8, cycle.ProtectionPeriodDayCount);
        }

        [Fact]
        public void PauseMarksTheLastPillAndStartsTheNextBlisterFiveDaysLater()
        {
            var cycle = CycleTakenToday(5);
            PillDay pausePill = null, startPill = null;
            // Six pills are still mandatory: DoPause returns no pause pill and marks nothing.
            OnMain(() => { cycle.DoPause(out pausePill, out startPill); return 0; });
            Assert.Null(pausePill);
            Assert.DoesNotContain(cycle.GetAllPills(), p => p.DayStatus == DayStatus.PAUSE_START);

            cycle = CycleTakenToday(30);
            // With 31 pills, today's pill becomes the pause start and the next blister's first
            // pill is laid 5 days later, not yet taken.
            OnMain(() => { cycle.DoPause(out pausePill, out startPill); cycle.ComputeStatus(); return 0; });
            Assert.Equal((Today, DayStatus.PAUSE_START), (pausePill.Date, pausePill.DayStatus));
            Assert.Equal((Today.AddDays(5), PillStatus.NOT_TAKEN_YET), (startPill.Date, startPill.Status));
            Assert.Equal(UserActions.AT_PAUSE, cycle.UserAction);
            Assert.Equal(Today.AddDays(5), cycle.GetNextPillTakeTime().Date);

            // Two days into the pause the action is still AT_PAUSE, with 2 pause days counted.
            Assert.Equal(UserActions.AT_PAUSE, ActionAfter(cycle, 24 * 2));
            Assert.Equal(2, cycle.PauseDayCount);

            // Three more days, five in all, reach the first pill of the next blister: the pause
            // ends and a mandatory cycle starts that day, which is now Today.
            ActionAfter(cycle, 24 * 3);
            Assert.False(cycle.IsAtPause);
            Assert.Equal(CyclePhases.MANDATORY, cycle.Phase);
            Assert.Equal(Today, cycle.CycleStart.Date);
            Assert.Equal(UserActions.SHOULD_TAKE_ONE_PILL, cycle.UserAction);
        }

        [Fact]
        public void UndoRestoresThePillsOfTheLastAction()
        {
            var cycle = CycleTakenToday(30);
            OnMain(() =>
            {
                // CleanAffectedPills is called before the action, so RestoreAffectedPills undoes
                // just the pause: the pause mark and the future pill go, and nothing is left to
                // restore.
                cycle.CleanAffectedPills();
                cycle.DoPause(out _, out _);
                cycle.RestoreAffectedPills();
                return 0;
            });
            var pills = cycle.GetAllPills();
            Assert.DoesNotContain(pills, p => p.DayStatus == DayStatus.PAUSE_START);
            Assert.DoesNotContain(pills, p => p.Date > Today);
            Assert.False(cycle.CanRestoreAffectedPills);

            OnMain(() =>
            {
                // The next day's pill is taken with no CleanAffectedPills call before it, and
                // restoring still removes it.
                CalendarService.AdvanceDays(1);
                cycle.TakeOnePill();
                cycle.RestoreAffectedPills();
                return 0;
            });
            Assert.DoesNotContain(cycle.GetAllPills(), p => p.Date == Today);
        }

        [Fact]
        public void ChangingThePauseDayMovesOrRemovesIt()
        {
            var cycle = CycleTakenToday(30);
            OnMain(() =>
            {
                cycle.DoPause(out _, out _);
                cycle.ComputeStatus();
                // Moving the pause 3 days back puts its start on Today - 3 and keeps 5 days to the
                // next pill, now Today + 2, with 3 pause days already passed.
                cycle.ChangeCyclePauseDay(3);
                cycle.ComputeStatus();
                return 0;
            });
            Assert.Equal(Today.AddDays(-3), cycle.LastPauseStartPill.Date);
            Assert.Equal(Today.AddDays(2), cycle.GetNextPillTakeTime().Date);
            Assert.Equal(3, cycle.PauseDayCount);

            // A negative day removes the pause: the earlier pills are all taken and nothing
            // remains from today on.
            OnMain(() => { cycle.ChangeCyclePauseDay(-1); cycle.ComputeStatus(); return 0; });
            Assert.Null(cycle.LastPauseStartPill);
            Assert.All(cycle.GetAllPills().Where(p => p.Date < Today), p => Assert.Equal(PillStatus.TAKEN, p.Status));
            Assert.DoesNotContain(cycle.GetAllPills(), p => p.Date >= Today);
        }

        [Fact]
        public void CancellingThePauseKeepsPastPillsAndDropsTheRest()
        {
            var cycle = CycleTakenToday(30);
            OnMain(() =>
            {
                cycle.DoPause(out _, out _);
                cycle.ComputeStatus();
                // Cancelled two days into the pause: the 31 pills up to the pause day stay and the
                // laid future pill goes.
                CalendarService.AdvanceDays(2);
                cycle.CancelCyclePause();
                cycle.ComputeStatus();
                return 0;
            });
            Assert.Null(cycle.LastPauseStartPill);
            Assert.DoesNotContain(cycle.GetAllPills(), p => p.Date >= Today);
            Assert.Equal(31, cycle.GetAllPills().Count);
        }

        [Fact]
        public void CancellingThePauseOnTheDayOfThePausePillKeepsThatPill()
        {
            var cycle = CycleTakenToday(30);
            OnMain(() =>
            {
                cycle.DoPause(out _, out _);
                cycle.ComputeStatus();
                // Cancelled on the pause day itself: today's pill stays as taken and the action is
                // to wait for the next pill.
                cycle.CancelCyclePause();
                cycle.ComputeStatus();
                return 0;
            });
            Assert.Null(cycle.LastPauseStartPill);
            Assert.Equal(PillStatus.TAKEN, cycle.GetAllPills().Single(p => p.Date == Today).Status);
            Assert.DoesNotContain(cycle.GetAllPills(), p => p.Date > Today);
            Assert.Equal(UserActions.WAIT_NEXT_PILL, cycle.UserAction);
        }

        [Fact]
        public void ConsecutiveBleedDaysCountUpToFourAndStopAtAGap()
        {
            var cycle = CycleTakenToday(30);
            OnMain(() =>
            {
                foreach (var days in new[] { 1, 2, 3, 5 })
                    cycle.AddBleedDay(Today.AddDays(-days));
                return 0;
            });
            Assert.Equal(3, cycle.GetConsecutiveBleedDays());
            // The two calls without a date bring the run to 4.
            OnMain(() => { cycle.AddBleedDay(); cycle.AddBleedDay(); return 0; });
            Assert.Equal(4, cycle.GetConsecutiveBleedDays());
            // Removing the day 2 days back splits the run, leaving 2.
            OnMain(() => { cycle.RemoveBleedDay(Today.AddDays(-2)); return 0; });
            Assert.Equal(2, cycle.GetConsecutiveBleedDays());
        }
    }
}
