/*
 * Tests setting up the cycle on the reset page, changing the pill settings and firing the pill
 * reminder, through the PhoneUser helpers. The tests read the screen, the pills stored by
 * CycleService and the reminders held by the alarm service. The text the phone prints, captured
 * with Printed, shows scheduled reminders, notifications and sounds. Some cases set cycle state,
 * the clock or the key-value storage directly inside Run, then read the outcome without the UI.
 */
using System;
using System.IO;
using System.Linq;
using Ralsarex.ZalviDex.Services;
using Xunit;
using static Ralsarex.ZalviDex.Tests.PhoneUser;

namespace Ralsarex.ZalviDex.Tests
{
    /// <summary>Configuring the cycle, the settings and the reminder.</summary>
    public class ResetAndReminderTests
    {
        static DateTime Today => CalendarService.Today;

        [Fact]
        public void ResetWithoutPauseSavesThePillsTakenAndSetsTheReminder()
        {
            StartAfterFirstRun();
            Tap("[Configurar meu ciclo]");
            Assert.IsType<ResetPage>(Page);
            // The first option means no pause; five pills are then picked as taken.
            Pick("lista: Selecione", 1);
            Pick("lista: 0 pílula(s) tomada(s)", 5);
            See("Tomei todas corretamente");

            // Console output is captured so the reminder scheduled on reset can be checked.
            var printed = Printed(() => Tap("[Recomeçar]"));

            Assert.IsType<MainPage>(Page);
            for (int day = 1; day <= 5; day++)
                Assert.Contains("pill_TAKEN.png", Pill(Today.AddDays(-day)));
            // The reminder is set for today at the configured local time, daylight saving
            // included.
            Assert.Contains($"lembrete marcado: PILL_ALARM em {Today:dd/MM/yyyy} {Cycle.TakePillConfiguredHourLOCAL_DAYLIGHT:00}:{Cycle.TakePillConfiguredMinuteLOCAL:00}", printed);
        }

        [Fact]
        public void ResetWithAPauseDaysAgoAndPillsNotAllTakenWell()
        {
            StartAfterFirstRun();
            Tap("[Configurar meu ciclo]");
            // The fifth option puts the pause start three days back.
            Pick("lista: Selecione", 5);
            See("lista: Há 3 dias");
            Pick("lista: 0 pílula(s)", 20);
            // Turning the switch off changes the answer to not knowing, so every past pill is
            // stored as taken late.
            Toggle("chave: ligada");
            See("Não sei");

            Tap("[Recomeçar]");

            See("Dia 3 da pausa");
            var pills = Cycle.GetAllPills();
            Assert.Equal(DayStatus.PAUSE_START, pills.Single(p => p.Date == Today.AddDays(-3)).DayStatus);
            Assert.All(pills.Where(p => p.Date < Today), p => Assert.Equal(PillStatus.TAKEN_LATE, p.Status));
            // No pills are stored from the pause start until the next pill, two days ahead.
            Assert.DoesNotContain(pills, p => p.Date > Today.AddDays(-3) && p.Date < Today.AddDays(2));
            Assert.Equal(Today.AddDays(2), Cycle.GetNextPillTakeTime().Date);
        }

        [Fact]
        public void SettingsChangesRescheduleTheReminder()
        {
            StartWithCycle(5);
            Tap("[Tomei uma pílula]");
            Tap("[☰]");
            Tap("[Configurações]");
            var pillTime = Alarm.Reminders[AlarmTypes.PILL_ALARM];

            // Entering 21:30 reschedules from the next pill, tomorrow, and leaves today's pill as
            // it was.
            Do($"time {Find("hora:")} 21:30");
            See("Lembrete às 21:30");
            See("O novo horário vale a partir da próxima pílula.");
            Assert.Equal(Today.AddDays(1).AddHours(21).AddMinutes(30), Alarm.Reminders[AlarmTypes.PILL_ALARM]);

            // Option 0 of the repeat list is a 30-minute repeat.
            Pick("lista: a cada 1 hora(s)", 0);
            Assert.Equal(30, Alarm.AlarmRepeatMinutes);

            var printed = Printed(() => Pick("lista: Padrão", 3));
            Assert.Contains("som toca sparrow", printed);
            Assert.Equal("sparrow", Alarm.AlarmSoundFileName);

            // Switching the reminder off empties the reminders and hides the repeat setting;
            // switching it back on restores the new time.
            Toggle("chave: ligada");
            Assert.Empty(Alarm.Reminders);
            Assert.False(Shows("Repetir lembrete"));
            Toggle("chave: desligada");
            Assert.Equal(Today.AddDays(1).AddHours(21).AddMinutes(30), Alarm.Reminders[AlarmTypes.PILL_ALARM]);
            Assert.NotEqual(pillTime, Alarm.Reminders[AlarmTypes.PILL_ALARM]);
        }

        [Fact]
        public void TheReminderComesAtThePillTimeRepeatsAndStopsWhenThePillIsTaken()
        {
            StartWithCycle(5);
            AwayFromMidnight();
            Tap("[Tomei uma pílula]");
            Assert.Equal(Today.AddDays(1), Alarm.Reminders[AlarmTypes.PILL_ALARM]);

            // Alarm.Check fires nothing before the pill time, and fires a notification with the
            // default sound once a day has passed.
            Assert.DoesNotContain("notificação", Printed(() => MainThread(() => Alarm.Check())));
            var printed = Printed(() => { Run(() => CalendarService.AdvanceDays(1)); MainThread(() => Alarm.Check()); });
            Assert.Contains("notificação: Está na hora de tomar sua pílula. (som alarm)", printed);
            var repeat = Alarm.Reminders[AlarmTypes.PILL_ALARM];
            // After firing, the reminder is rescheduled as a repeat within the next hour.
            Assert.InRange(repeat, CalendarService.Now, CalendarService.Now.AddMinutes(60));

            printed = Printed(() => { Run(() => CalendarService.AdvanceHours(1)); MainThread(() => Alarm.Check()); });
            Assert.Contains("notificação", printed);
            // Each repeat moves the reminder on by 60 minutes.
            Assert.Equal(repeat.AddMinutes(60), Alarm.Reminders[AlarmTypes.PILL_ALARM]);

            // Taking the pill moves the reminder to midnight tomorrow and stops the repeats.
            Start();
            Tap("[Tomei uma pílula]");
            Assert.Equal(Today.AddDays(1), Alarm.Reminders[AlarmTypes.PILL_ALARM]);
            Assert.DoesNotContain("notificação", Printed(() => MainThread(() => Alarm.Check())));
        }

        /// <summary>
        /// Named MainThread, so the phone's own class is reached by its full name. Unlike Run, it
        /// does not settle afterwards.
        /// </summary>
        static void MainThread(Action action) => Phone.MainThread.Run(action);

        [Fact]
        public void ResetCycleRules()
        {
            // With zero pills, the cycle holds one pill: today's, not yet taken, marking the first
            // cycle start.
            StartWithCycle(0);
            var pill = Assert.Single(Cycle.GetAllPills());
            Assert.Equal(Today, pill.Date);
            Assert.Equal(PillStatus.NOT_TAKEN_YET, pill.Status);
            Assert.Equal(DayStatus.CYCLE_START, pill.DayStatus);
            Assert.True(pill.IsFirstStart);

            Run(() =>
            {
                Cycle.AddBleedDay();
                Cycle.TakeOnePill();
                // A reset to 3 pills that were not all taken correctly stores three pills before
                // today, all taken late. The first starts the cycle, and today's bleeding and pill
                // are dropped.
                Cycle.ResetCycle(3, false);
            });
            var pills = Cycle.GetAllPills().OrderBy(p => p.Date).ToList();
            Assert.Equal(new[] { Today.AddDays(-3), Today.AddDays(-2), Today.AddDays(-1) }, pills.Select(p => p.Date));
            Assert.All(pills, p => Assert.Equal(PillStatus.TAKEN_LATE, p.Status));
            Assert.Equal(DayStatus.CYCLE_START, pills[0].DayStatus);
            Assert.False(Cycle.HasBleedToday());
            Assert.False(Cycle.CanRestoreAffectedPills);
        }

        [Fact]
        public void ResetWithPauseAfterThePauseEndedStartsTheNewBlister()
        {
            StartWithCycle(5);
            // The debug clock was moved: the reset goes back to the real date, and so do its dates.
            Run(() => { CalendarService.AdvanceDays(3); Cycle.ResetCycleWithPause(10, 7); Cycle.ComputeStatus(); });

            var pills = Cycle.GetAllPills();
            // The pause started seven days ago and the new blister two days ago, with no pills in
            // between. That pause is over, and today's pill is due.
            Assert.Equal(Today.AddDays(-7), pills.Single(p => p.DayStatus == DayStatus.PAUSE_START).Date);
            Assert.Equal(Today.AddDays(-2), pills.Where(p => p.DayStatus == DayStatus.CYCLE_START).Max(p => p.Date));
            Assert.DoesNotContain(pills, p => p.Date > Today.AddDays(-7) && p.Date < Today.AddDays(-2));
            Assert.False(Cycle.IsAtPause);
            Assert.Contains(pills, p => p.Date == Today && p.Status == PillStatus.NOT_TAKEN_YET);
        }

        [Fact]
        public void ConfiguredPillTimeRulesAndTimeZone()
        {
            StartWithCycle(5);
            var storage = Xamarin.Forms.DependencyService.Get<IKeyValueStorage>();
            // An out-of-range stored hour of 25 reads back as hour 0 UTC, shown here in local
            // time.
            Run(() => storage.SetInt("TAKE_PILL_HOUR", 25));
            Assert.Equal(new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc).ToLocalTime().Hour, Cycle.TakePillConfiguredHourLOCAL);

            Run(() => { Cycle.TakePillConfiguredHourUTC = 7; Cycle.TakePillConfiguredMinuteUTC = 45; });
            // The time is stored in UTC and read back converted to local time for today's date.
            var local = new DateTime(Today.Year, Today.Month, Today.Day, 7, 45, 0, DateTimeKind.Utc).ToLocalTime();
            Assert.Equal(local.Minute, Cycle.TakePillConfiguredMinuteLOCAL);
            Assert.Equal(local.Hour, Cycle.TakePillConfiguredHourLOCAL);

            Assert.False(Cycle.DidTimeZoneChanged());
            // Any stored offset that differs from the current one counts as a zone change until
            // KeepNewTimeZone stores the new one.
            Run(() => storage.SetInt("TIMEZONE_OFFSET", 999));
            Assert.True(Cycle.DidTimeZoneChanged());
            Run(() => Cycle.KeepNewTimeZone());
            Assert.False(Cycle.DidTimeZoneChanged());
        }
    }
}
