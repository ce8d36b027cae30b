/*
 * Drives the main page the way a person would, through the PhoneUser helpers. Each test starts
 * from its own data folder, with the terms accepted and a cycle of a given number of pills taken
 * up to yesterday, due at midnight. It then taps buttons by their on-screen text and moves the
 * app's clock with the debug buttons or CalendarService. It checks the rendered screen text, the
 * displayed page type, the stored cycle and the reminders the alarm service holds. When a test
 * changes state directly with Run, it calls Start again so the page is rebuilt from the new state.
 */
using System;
using System.Linq;
using Ralsarex.ZalviDex.Services;
using DependencyService = Xamarin.Forms.DependencyService;
using Xunit;
using static Ralsarex.ZalviDex.Tests.PhoneUser;

namespace Ralsarex.ZalviDex.Tests
{
    /// <summary>The main page.</summary>
    public class MainPageTests
    {
        /// <summary>
        /// Taken from the app's clock, not the system's, so dates stay right after the debug
        /// buttons or CalendarService move time forward.
        /// </summary>
        static DateTime Today => CalendarService.Today;

        [Fact]
        public void ShowsPhaseDaysLeftLatenessActionAndBlister()
        {
            // Five pills were taken up to yesterday, so today is day 6 of the cycle.
            StartWithCycle(5);

            See("[Fase obrigatória]");
            // The mandatory phase covers the first 24 days, and 24 − 6 = 18.
            See("Faltam 18 dias para a fase flexível");
            // The pill is due at midnight and the test may run at any hour, so under an hour of
            // lateness the screen shows minutes instead of hours.
            Assert.Matches(@"\d+ hora\(s\) de atraso|\d+ minuto\(s\) de atraso", Screen);
            See("Hora da pílula");
            // Five days back is the first pill of the cycle. Today's pill is not taken yet, so it
            // is shown as a preview.
            Assert.Contains("pill_TAKEN.png", Pill(Today.AddDays(-5)));
            Assert.Contains("pill_PREVIEW.png", Pill(Today));
            // The first pill's weekday must appear as its first three letters, in upper case, in
            // Brazilian Portuguese.
            Assert.True(Shows(new System.Globalization.CultureInfo("pt-BR").DateTimeFormat.GetDayName(Today.AddDays(-5).DayOfWeek).ToUpper().Substring(0, 3)));

            // The help dialog explains the phase; tapping the phase label itself opens the
            // tutorial page.
            Tap("[?]");
            See("Nos primeiros 24 dias");
            Tap("[OK, entendi]");
            Tap("[Fase obrigatória]");
            Assert.IsType<TutorialPage>(Page);
            See("Todos os dias o app vai lembrá-la de tomar a pílula.");
        }

        [Fact]
        public void TakingThePillMarksItSetsTheNextReminderAndCanBeUndone()
        {
            StartWithCycle(5);

            Tap("[Tomei uma pílula]");

            Assert.Contains("pill_TAKEN.png", Pill(Today));
            See("Pílula registrada");
            See("até a próxima pílula");
            // With the pill time at midnight, the next reminder is exactly midnight tomorrow.
            Assert.Equal(Today.AddDays(1), Alarm.Reminders[AlarmTypes.PILL_ALARM]);

            Tap("[Desfazer]");
            Assert.Contains("pill_PREVIEW.png", Pill(Today));
            See("[Tomei uma pílula]");
        }

        [Fact]
        public void InTheHourBeforeThePillTodaysReminderCanBeSkipped()
        {
            StartWithCycle(5);
            // Setting the pill time to the current UTC minute makes the pill due now. After it is
            // taken and 23 hours pass, the next pill is one hour away, inside the window where
            // today's reminder can be skipped.
            Run(() =>
            {
                var now = DateTime.Now.ToUniversalTime();
                Cycle.TakePillConfiguredHourUTC = now.Hour;
                Cycle.TakePillConfiguredMinuteUTC = now.Minute;
                Cycle.TakeOnePill();
                CalendarService.AdvanceHours(23);
            });
            // Relaunched so the page reads the state changed directly above.
            Start();

            See("[Tomei a pílula]");
            Tap("[Não me lembre hoje]");
            // Skipping moves the pill reminder to the cycle's computed skip time instead of the
            // pill time.
            Assert.Equal(Cycle.NextPillDontRemindMeTime, Alarm.Reminders[AlarmTypes.PILL_ALARM]);
        }

        [Fact]
        public void TwoPillsAfterAMissedDay()
        {
            StartWithCycle(5);
            // One debug day leaves yesterday's pill untaken, which makes two pills due today.
            Days(1);

            See("Tome duas pílulas agora.");
            Tap("[Tomei duas pílulas]");

            // The extra pill is booked on the missed day as taken late.
            Assert.Contains("pill_TAKEN_LATE.png", Pill(Today.AddDays(-1)));
            Assert.Contains("pill_TAKEN.png", Pill(Today));
        }

        [Fact]
        public void MissedPillsAreAskedAboutYesMarksThemTaken()
        {
            StartWithCycle(5);
            // Two missed days lead to a question instead of an instruction to take two pills.
            Days(2);

            See("Você tomou as pílulas destes últimos dias?");
            Assert.Contains("pill_QUESTION.png", Pill(Today.AddDays(-2)));
            // The earliest missed pill carries only the question icon, no warning icon yet.
            Assert.DoesNotContain("pill_EXCLAMATION.png", Pill(Today.AddDays(-2)));
            Tap("[Sim]");

            Assert.Contains("pill_TAKEN.png", Pill(Today.AddDays(-2)));
            Assert.Contains("pill_TAKEN.png", Pill(Today.AddDays(-1)));
            Assert.False(Shows("pill_QUESTION.png"));
            // Once both missed pills are confirmed, only today's single pill is due.
            See("Tome uma pílula agora.");
        }

        [Fact]
        public void MissedPillAnsweredNoIsMarkedMissedAndProtectionIsAsked()
        {
            StartWithCycle(5);
            Days(1);

            Tap("[Não]");

            // Answering no marks the missed pill as skipped with a warning icon and starts a 7-day
            // condom warning.
            Assert.Contains("pill_JUMPED.png + pill_EXCLAMATION.png", Pill(Today.AddDays(-1)));
            See("Tome uma pílula agora.");
            See("Use proteção adicional (camisinha) por mais 7 dia(s).");

            Tap("Atenção: proteção adicional");
            // Opening the warning shows its text a second time, so two lines match; OK closes it
            // and leaves one.
            Assert.Equal(2, Screen.Split('\n').Count(l => l.Contains("por mais 7 dia(s)")));
            Tap("[OK]");
            Assert.Equal(1, Screen.Split('\n').Count(l => l.Contains("por mais 7 dia(s)")));
        }

        [Fact]
        public void PauseInTheFlexiblePhaseWithConfirmationWarningAndUndo()
        {
            // Thirty pills put today past day 24, in the flexible phase, where a pause is allowed.
            StartWithCycle(30);
            Tap("[Tomei uma pílula]");
            // The trip falls two to three days ahead, inside the 4-day pause that starts tomorrow,
            // so the confirmation adds a warning.
            Run(() => new AgendaService().SaveEvent("Viagem", Today.AddDays(2), Today.AddDays(3)));

            Tap("[Fazer a pausa]");
            See("Você já pode fazer a pausa quando desejar.");
            // The first matching button is the one on the page; the second belongs to the dialog
            // it opened.
            Tap("[Fazer a pausa]", 2);
            See("Tem certeza de que deseja começar a pausa de 4 dias?");
            See("Atenção: você tem eventos na agenda durante os dias da pausa.");
            Tap("[Sim]");

            See("A pausa começa amanhã");
            Assert.Contains("pill_PAUSE.png", Pill(Today));
            // The pause starts tomorrow and lasts four days. The pause alarm is set four days
            // ahead and the pill reminder for the day after.
            Assert.Equal(Today.AddDays(4), Alarm.Reminders[AlarmTypes.PAUSE_ALARM]);
            Assert.Equal(Today.AddDays(5), Alarm.Reminders[AlarmTypes.PILL_ALARM]);
            // Two days later, today is the second day of a pause that began the day after it was
            // set.
            Days(2);
            See("Dia 2 da pausa");

            Tap("[Cancelar a pausa]");
            Assert.False(Shows("da pausa"));
            // The day the pause was set, two days back now, loses its pause icon when the pause is
            // cancelled.
            Assert.DoesNotContain("pill_PAUSE.png", Pill(Today.AddDays(-2)));
        }

        [Fact]
        public void PauseCanBeUndoneAndIsRefusedInTheMandatoryPhase()
        {
            StartPausedToday();
            Tap("[Desfazer]");
            Assert.DoesNotContain("pill_PAUSE.png", Pill(Today));
            See("[Fazer a pausa]");

            // A new StartWithCycle wipes the data again, so this part is independent of the undone
            // pause.
            StartWithCycle(5);
            Tap("[Pausa não permitida]");
            See("Você ainda está na fase obrigatória. Faltam 18 dias para poder fazer a pausa.");
            // Exactly one line holds either pause button, so the refused button replaces the
            // normal one and is not added beside it.
            Assert.Equal(1, Screen.Split('\n').Count(l => l.Contains("[Fazer a pausa]") || l.Contains("[Pausa não permitida]")));
        }

        /// <summary>A flexible cycle with today's pill taken and the pause started from the dialog.</summary>
        static void StartPausedToday()
        {
            StartWithCycle(30);
            Tap("[Tomei uma pílula]");
            Tap("[Fazer a pausa]");
            Tap("[Fazer a pausa]", 2);
            Tap("[Sim]");
        }

        [Fact]
        public void TheLastPauseDayCanBeChangedOrRemoved()
        {
            StartPausedToday();

            Tap("[Toque aqui para alterar a pausa]");
            // The third option, shown as yesterday, moves the pause to begin yesterday. So today
            // is day 2, the pause alarm is two days ahead and the pill reminder three.
            Pick("lista: Selecione", 3);
            See("lista: Ontem");
            Tap("[Alterar]");
            See("Dia 2 da pausa");
            Assert.Equal(Today.AddDays(2), Alarm.Reminders[AlarmTypes.PAUSE_ALARM]);
            Assert.Equal(Today.AddDays(3), Alarm.Reminders[AlarmTypes.PILL_ALARM]);
            // The pause icon sits on the day before the pause begins, two days back. The test
            // swipes the blister counter, which shows the second of two blisters, to reach that
            // day.
            Do($"swipe {Find("cartelas: 2 de 2")} right");
            Assert.Contains("pill_PAUSE.png", Pill(Today.AddDays(-2)));

            Tap("[Toque aqui para alterar a pausa]");
            // The first option removes the pause altogether.
            Pick("lista: Selecione", 1);
            Tap("[Alterar]");
            Assert.False(Shows("pill_PAUSE.png"));
            Assert.False(Shows("da pausa"));
        }

        [Fact]
        public void ChangingThePauseWithNothingChosenKeepsIt()
        {
            StartPausedToday();

            Tap("[Toque aqui para alterar a pausa]");
            // Confirming with nothing picked leaves the pause starting tomorrow.
            Tap("[Alterar]");
            See("A pausa começa amanhã");
            Assert.Contains("pill_PAUSE.png", Pill(Today));
        }

        [Fact]
        public void BleedingMessageFollowsTheConsecutiveDaysAndOffersThePause()
        {
            StartWithCycle(30);
            // Bleeding is reported on three consecutive days. The first two days show a count
            // message and are dismissed before the clock moves a day.
            for (int day = 1; day <= 3; day++)
            {
                Tap("[Tomei uma pílula]");
                Tap("[Você teve sangramento hoje?]");
                Tap("[Sim]");
                if (day < 3)
                {
                    See(day == 1 ? "Sangramento registrado." : "Sangramento registrado por 2 dias seguidos.");
                    // Before the third day, the pause button must not appear more than once, so
                    // the pause is not yet being recommended.
                    Assert.False(Shows("[Fazer a pausa]") && Screen.Split('\n').Count(l => l.Contains("[Fazer a pausa]")) > 1);
                    Tap("[OK]");
                    Days(1);
                }
            }
            See("Sangramento por 3 dias seguidos: recomendamos fazer a pausa de 4 dias.");
            Assert.True(Cycle.HasBleedToday());

            // The second pause button is the one inside the recommendation, next to the page's
            // own.
            Tap("[Fazer a pausa]", 2);
            Tap("[Sim]");
            See("A pausa começa amanhã");
        }

        [Fact]
        public void BleedingCanBeTakenBack()
        {
            StartWithCycle(30);
            // Answering no to the same question later clears today's bleeding.
            Tap("[Você teve sangramento hoje?]");
            Tap("[Sim]");
            Tap("[OK]");
            Assert.True(Cycle.HasBleedToday());

            Tap("[Você teve sangramento hoje?]");
            Tap("[Não]");
            Assert.False(Cycle.HasBleedToday());
        }

        [Fact]
        public void EditModeChangesAPastPillAndRefusesFutureOnes()
        {
            StartWithCycle(5);
            Tap("[Editar pílulas]");
            See("Toque em uma pílula para alterá-la");
            Assert.False(Shows("[Tomei uma pílula]"));

            // Pills are tapped by their label of the form "pílula dd/MM"; two days back is a past
            // pill that can be edited.
            Tap("pílula " + Today.AddDays(-2).ToString("dd/MM"));
            See("Pílula do dia " + Today.AddDays(-2).ToString("dd/MM"));
            Tap("[Tomada com atraso]");
            Assert.Contains("pill_TAKEN_LATE.png", Pill(Today.AddDays(-2)));

            // Three days ahead is in the future, so an alert refuses the change and must be
            // answered.
            Tap("pílula " + Today.AddDays(3).ToString("dd/MM"));
            See("Não é possível alterar esta pílula.");
            Answer("OK");

            Tap("[Pronto]");
            See("[Tomei uma pílula]");
            // The change is stored in the cycle, not only drawn on the screen.
            Assert.Equal(PillStatus.TAKEN_LATE, Cycle.GetAllPills().Single(p => p.Date == Today.AddDays(-2)).Status);
        }

        [Fact]
        public void BlisterEndingReminderOkHidesItForGoodLaterBringsItBack()
        {
            // At 25 pills the blister is close to its end and the notice appears.
            StartWithCycle(25);
            See("Sua cartela está acabando.");
            Tap("[OK]");
            Assert.False(Shows("Sua cartela está acabando."));
            // OK hides the notice even after a relaunch.
            Start();
            Assert.False(Shows("Sua cartela está acabando."));

            StartWithCycle(25);
            // Remind later hides the notice too, but it returns once the clock is four days
            // further on.
            Tap("[Lembrar depois]");
            Assert.False(Shows("Sua cartela está acabando."));
            Start();
            Assert.False(Shows("Sua cartela está acabando."));
            Run(() => CalendarService.AdvanceDays(4));
            Start();
            See("Sua cartela está acabando.");
        }

        [Fact]
        public void StartAgainAfterMoreThanSevenDaysWithoutAPill()
        {
            StartWithCycle(5);
            // Eight missed days pass the 7-day limit, so a new cycle is required.
            Days(8);

            See("Você está há mais de 7 dias sem tomar pílulas. Comece um novo ciclo.");
            // Another day keeps the message, and its restart button leads to the reset page.
            Tap("[DEBUG +1 dia]");
            See("Você está há mais de 7 dias sem tomar pílulas.");
            Tap("[Recomeçar]");
            Assert.IsType<ResetPage>(Page);
        }

        [Fact]
        public void EndOfTheHundredTwentyDayCycle()
        {
            // Day 121 follows the 120-day maximum, so the pause is demanded.
            StartWithCycle(120);

            See("Fim do ciclo");
            See("Você chegou ao fim do ciclo de 120 dias. Faça a pausa.");
            Tap("[Fazer a pausa]");
            See("Tem certeza de que deseja começar a pausa de 4 dias?");
        }

        [Fact]
        public void TimeZoneChangeIsToldOnce()
        {
            StartWithCycle(5);
            // The stored offset is one hour away from the local one, so the next launch detects a
            // time zone change.
            Run(() => DependencyService.Get<IKeyValueStorage>().SetInt("TIMEZONE_OFFSET", (int)TimeZoneInfo.Local.BaseUtcOffset.TotalMinutes + 60));
            Start();

            Assert.IsType<TimeZoneChangedPage>(Page);
            See("O fuso horário do seu celular mudou.");
            Tap("[backButton.png]");
            Assert.IsType<MainPage>(Page);
            // Leaving the notice keeps the new zone, so a second launch goes straight to the main
            // page.
            Start();
            Assert.IsType<MainPage>(Page);
        }

        [Fact]
        public void SideMenuOpensClosesAndLeadsToEachPage()
        {
            StartWithCycle(5);
            Tap("[☰]");
            See("[Configurações]");
            // Tapping the dark backdrop closes the menu, and so does swiping the menu left.
            Tap("(fundo escuro");
            Assert.False(Shows("[Configurações]"));

            Tap("[☰]");
            Do($"swipe {Find("[Configurações]")} left");
            Assert.False(Shows("[Configurações]"));

            // Each menu entry must open its page, and going back must return to the main page.
            // Help and the caption both open the tutorial.
            foreach (var (button, page) in new (string, Type)[] { ("[Configurações]", typeof(SettingsPage)), ("[Minha agenda]", typeof(AgendaPage)),
                ("[Ajuda]", typeof(TutorialPage)), ("[Legenda]", typeof(TutorialPage)), ("[Informações]", typeof(InformationPage)),
                ("[Backup]", typeof(BackupPage)), ("[Serviços]", typeof(ServicesPage)) })
            {
                Tap("[☰]");
                Tap(button);
                Assert.IsType(page, Page);
                Back();
                Assert.IsType<MainPage>(Page);
            }
        }

        [Fact]
        public void CaptionOpensTheTutorialOnTheCaptionPage()
        {
            StartWithCycle(5);
            Tap("[☰]");
            Tap("[Legenda]");
            // The caption entry lands on the tutorial page that explains the pill icons.
            See("Pílula tomada com atraso");
        }

        [Fact]
        public void DebugClockMovesEverythingOnThePage()
        {
            StartWithCycle(5);
            // Keeps the one-hour step below on the same day, so the countdown changes instead of
            // the day rolling over.
            AwayFromMidnight();
            Tap("[Tomei uma pílula]");
            var before = Screen;

            Tap("[DEBUG +1 hora]");
            Assert.NotEqual(before.Split('\n').First(l => l.Contains("até a próxima pílula")), Screen.Split('\n').First(l => l.Contains("até a próxima pílula")));
            // The page shows the app clock's date and hour, which the debug button has moved.
            See(CalendarService.Now.ToString("dd/MM/yyyy HH"));

            Days(1);
            See("Tome uma pílula agora.");
            // One day later, today is day 7, so 24 − 7 = 17 days remain.
            See("Faltam 17 dias para a fase flexível");
            Assert.Contains("pill_PREVIEW.png", Pill(Today));
        }

        [Fact]
        public void PollIsAskedOnceTenDaysAfterTheTermsWereAccepted()
        {
            StartWithCycle(5);
            // Right after the terms are accepted, no alert is shown.
            Assert.Null(Phone.Screen.Alert);

            // Ten days after acceptance, the next launch asks the poll question once; answering
            // stops it from coming back on later launches.
            Run(() => CalendarService.AdvanceDays(10));
            Start();
            See("Você gostaria de responder a uma pesquisa");
            Answer("Sim");
            Assert.Null(Phone.Screen.Alert);

            Start();
            Assert.False(Shows("Você gostaria de responder a uma pesquisa"));
        }
    }
}
