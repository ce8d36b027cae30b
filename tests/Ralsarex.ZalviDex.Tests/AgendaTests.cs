/*
 * Drives the agenda through the PhoneUser helpers, which tap, type and pick on a text rendering of
 * the screen, and cross-checks stored data through AgendaService. Most tests start the app with a
 * cycle, save events or day records inside Run, then open the agenda and read the month grid one
 * day line at a time. A day is found by its "dia N " label and its Occurrence on the grid. Device
 * calendar events reach the agenda through calendars.json in local application data, the file
 * FileCalendars reads. Dates come from the real clock, so the days and months used move with the
 * day the tests run.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Ralsarex.ZalviDex.Controls;
using Ralsarex.ZalviDex.Services;
using Xunit;
using static Ralsarex.ZalviDex.Tests.PhoneUser;

namespace Ralsarex.ZalviDex.Tests
{
    /// <summary>The agenda.</summary>
    public class AgendaTests
    {
        static DateTime Today => DateTime.Today;

        /// <summary>
        /// Month name in the test process's current culture; See only passes if the agenda writes
        /// the month the same way.
        /// </summary>
        static string MonthName(DateTime date) => date.ToString("MMMM");

        /// <summary>
        /// Which "dia N" line of the month grid is the day: the grid starts on the Sunday before the
        /// 1st, so a day number can stand there twice.
        /// </summary>
        static int Occurrence(DateTime day)
        {
            var first = new DateTime(day.Year, day.Month, 1);
            // DayOfWeek counts Sunday as 0, so this steps back to the Sunday on or before the 1st;
            // a 1st that falls on a Sunday is its own grid start.
            var gridStart = first.AddDays(-(int)first.DayOfWeek);
            // Counts the grid days, from the grid start up to and including the day, that carry
            // the same day number. Example: a 1st on a Wednesday after a 31-day month gives a grid
            // start on the previous month's 29th, so this month's 29th is occurrence 2 and its 5th
            // is occurrence 1.
            return Enumerable.Range(0, (day - gridStart).Days + 1).Count(i => gridStart.AddDays(i).Day == day.Day);
        }

        /// <summary>
        /// The trailing space keeps a one-digit day such as "dia 1 " from also matching the lines
        /// of two-digit days that begin with it, such as "dia 10".
        /// </summary>
        static void TapDay(DateTime day) => Tap($"dia {day.Day} ", Occurrence(day));

        /// <summary>
        /// Picks the same grid line TapDay taps, counting occurrences from 1; ElementAt throws when
        /// the screen shows fewer matching lines, so the test fails instead of reading another day.
        /// </summary>
        static string DayLine(DateTime day) => Screen.Split('\n').Where(l => l.Contains($"dia {day.Day} ")).ElementAt(Occurrence(day) - 1);

        /// <summary>The phone's calendar "Pessoal" with one all-day event, shown in the agenda.</summary>
        static void ShowDeviceCalendar(string name, DateTime start, DateTime end)
        {
            // Start and End are written at midnight, so End is the first day the event no longer
            // covers, as DeviceCalendarEventsAreShownReadOnly checks for start + 2.
            File.WriteAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "calendars.json"),
                $"[{{\"Name\": \"Pessoal\", \"Events\": [{{\"Name\": \"{name}\", \"Start\": \"{start:yyyy-MM-dd}T00:00:00\", \"End\": \"{end:yyyy-MM-dd}T00:00:00\", \"AllDay\": true}}]}}]");
            Toggle("chave: desligada");
            // An alert may follow the switch, so it is answered only when one is present.
            if (Phone.Screen.Alert != null)
                Answer("OK");
        }

        static void OpenAgenda()
        {
            // The page check fails early if the Agenda tap lands anywhere else, before any grid
            // line is read.
            StartWithCycle(5);
            Tap("[Agenda]");
            Assert.IsType<AgendaPage>(Page);
        }

        [Fact]
        public void MonthCalendarShowsRecordedDaysAndEventsAndMovesBetweenMonths()
        {
            StartWithCycle(5);
            var agenda = new AgendaService();
            // Saved before the agenda opens, so the first drawing of the month already holds them.
            Run(() =>
            {
                agenda.SaveDayStatus(new PillCalendarDay { Date = Today, Mood = MoodStatus.Sad, Flow = FlowStatus.High, Observation = ObservationsStatus.Acne });
                agenda.SaveEvent("Consulta", Today.AddDays(1), Today.AddDays(1));
            });
            Tap("[Agenda]");

            See(MonthName(Today));
            // Today's line lists the symptom, flow and mood icons in that order.
            Assert.Contains("symptom_Acne.png flow_High.png mood_Sad.png", DayLine(Today));
            // Reads the control off the view tree on the main thread; the AgendaView is the first
            // child of the DynamicPageView layout.
            var calendar = (PillCalendar)Phone.MainThread.Run(() => ((AgendaView)((Xamarin.Forms.StackLayout)Page.FindByName("DynamicPageView")).Children[0]).FindByName("pillCalendar"));
            var title = (Xamarin.Forms.Grid)((Xamarin.Forms.Grid)calendar.Content).Children[0];
            // The month title grid must take the calendar's TitleBackground, and the label that is
            // its second child the TitleForeground.
            Assert.Equal((calendar.TitleBackground, calendar.TitleForeground), (title.BackgroundColor, ((Xamarin.Forms.Label)title.Children[1]).TextColor));
            // A day with an event ends its grid line with "*"; tomorrow holds the saved Consulta.
            Assert.EndsWith("*", DayLine(Today.AddDays(1)).TrimEnd());

            // [<ff054>] moves one month on and [<ff053>] one month back, so one tap forward and
            // two back end on the month before the current one.
            Tap("[<ff054>]");
            See(MonthName(Today.AddMonths(1)));
            Tap("[<ff053>]");
            Tap("[<ff053>]");
            See(MonthName(Today.AddMonths(-1)));
        }

        [Fact]
        public void EventsAreAddedOpenedChangedAndDeleted()
        {
            OpenAgenda();
            var future = Today.AddDays(3);
            // A future day opens the new-event form directly, without the Evento/Sintomas choice
            // that today gets in PastDaysOfferEventOrSymptomsAndSeveralEventsAreListed.
            TapDay(future);
            See("Novo evento");
            Type("entrada:", "Viagem");
            // Index 2 of the duration list is three days, as the list reads "3 dias" when the
            // event is opened again.
            Pick("lista: 1 dia", 2);
            Tap("[Salvar]");

            Assert.IsType<AgendaPage>(Page);
            // A three-day event marks its start day and the two days after it.
            foreach (var day in new[] { future, future.AddDays(1), future.AddDays(2) })
                Assert.EndsWith("*", DayLine(day).TrimEnd());

            // Tapping a middle day of the event opens the same event with its name and length.
            TapDay(future.AddDays(1));
            See("entrada: Viagem_");
            See("lista: 3 dias");
            Type("entrada:", "Viagem longa");
            // Index 0 shrinks it back to one day, so the saved end date equals its start.
            Pick("lista: 3 dias", 0);
            Tap("[Salvar]");
            // Single over the days around the event shows the edit replaced the event rather than
            // adding a second one.
            var saved = Assert.Single(new AgendaService().GetMonthEvents(future.AddDays(-1), future.AddDays(5)));
            Assert.Equal("Viagem longa", saved.Name);
            Assert.Equal(future, saved.EndDate);

            TapDay(future);
            // [<ff014>] on the open event deletes it and returns to the agenda, leaving no stored
            // event and no mark.
            Tap("[<ff014>]");
            Assert.IsType<AgendaPage>(Page);
            Assert.Empty(new AgendaService().GetMonthEvents(future.AddDays(-1), future.AddDays(5)));
            Assert.DoesNotContain("*", DayLine(future));
        }

        [Fact]
        public void PastDaysOfferEventOrSymptomsAndSeveralEventsAreListed()
        {
            OpenAgenda();
            Run(() =>
            {
                new AgendaService().SaveEvent("Prova", Today, Today);
                new AgendaService().SaveEvent("Aniversário", Today, Today.AddDays(1));
            });
            // The events were saved after the agenda opened; moving a month forward and back draws
            // the current month again before the day is tapped.
            Tap("[<ff054>]");
            Tap("[<ff053>]");

            TapDay(Today);
            // Today counts as a past day: tapping it asks whether to record an event or symptoms.
            See("#### escolha: O que deseja registrar? | botões: Evento / Sintomas / Cancelar");
            Answer("Evento");
            See("Outros eventos neste dia");
            See("• Prova");
            See("• Aniversário");
            // Either event may fill the form first, so the test taps whichever one is not in the
            // entry and expects it to load.
            var shown = Screen.Contains("entrada: Prova_") ? "Aniversário" : "Prova";
            Tap("• " + shown);
            See($"entrada: {shown}_");
        }

        [Fact]
        public void DayStatusIsRecordedAndFlowMarksTheBleedingDay()
        {
            // Thirty earlier pills put the cycle where a pause is allowed, which lets the pause
            // hint appear once a flow is marked.
            StartWithCycle(30);
            Tap("[Agenda]");
            TapDay(Today);
            Answer("Sintomas");
            Assert.IsType<AgendaDayStatusPage>(Page);

            Tap("[mood_Happy.png]");
            Tap("[flow_Moderate.png]");
            Tap("[sex_Yes.png]");
            Tap("[symptom_Nausea.png]");

            See("Feliz");
            See("Náusea");
            // Marking a flow makes today a bleeding day, which shows the pause hint;
            // Cycle.HasBleedToday checks the same from the cycle side.
            See("Você já pode fazer a pausa quando desejar.");
            var day = new AgendaService().GetDayStatusAt(Today);
            // The Happy icon stores MoodStatus.Happy_Willing and the sex icon sets HadSex.
            Assert.Equal((MoodStatus.Happy_Willing, FlowStatus.Moderate, true, ObservationsStatus.Nausea), (day.Mood, day.Flow, day.HadSex, day.Observation));
            Assert.True(Cycle.HasBleedToday());

            Back();
            TapDay(Today);
            Answer("Sintomas");
            See("Feliz");
            // The second none icon clears the flow, which takes the bleeding day off the cycle and
            // hides the hint again.
            Tap("[none.png]", 2);
            Assert.False(Cycle.HasBleedToday());
            Assert.False(Shows("Você já pode fazer a pausa"));
        }

        [Fact]
        public void DeviceCalendarEventsAreShownReadOnly()
        {
            OpenAgenda();
            var start = Today.AddDays(2);
            // Checked before the file is written, so the later mark can only come from the device
            // calendar.
            Assert.DoesNotContain("*", DayLine(start));

            ShowDeviceCalendar("Casamento", start, start.AddDays(2));

            Assert.EndsWith("*", DayLine(start).TrimEnd());
            Assert.EndsWith("*", DayLine(start.AddDays(1)).TrimEnd());
            // The event runs from start to start + 2 at midnight, so only start and start + 1 are
            // marked.
            Assert.DoesNotContain("*", DayLine(start.AddDays(2)));
            TapDay(start);
            See("entrada: Casamento_");
            // The device event opens read-only: the form names the calendar "Pessoal" and offers
            // no [Salvar].
            See("Este evento está no seu calendário Pessoal");
            Assert.False(Shows("[Salvar]"));
        }

        [Fact]
        public void MonthChangesWhileTheEventsLoadShowEachEventOnce()
        {
            OpenAgenda();
            // The 1st of next month, which the test later taps as the second "dia 1 " line on this
            // month's grid.
            var nextFirst = new DateTime(Today.Year, Today.Month, 1).AddMonths(1);
            ShowDeviceCalendar("Réveillon", nextFirst, nextFirst.AddDays(1));

            // Next and back again before either month's events have come back to the main thread.
            var next = Find("[<ff054>]");
            var previous = Find("[<ff053>]");
            // Both taps go through Phone.Screen.Command inside one Run call, followed by a 500 ms
            // sleep there, so the loads for the next month and for this month overlap.
            Run(() => { Phone.Screen.Command($"tap {next}"); Phone.Screen.Command($"tap {previous}"); System.Threading.Thread.Sleep(500); });

            See(MonthName(Today));
            Tap("dia 1 ", 2);
            See("entrada: Réveillon_");
            // No list of other events means the Réveillon event was not added twice by the two
            // overlapping loads.
            Assert.False(Shows("Outros eventos neste dia"));
        }

        [Fact]
        public void MonthlyAndYearlyReportsCountTheRecordedDaysUpToTheLastDay()
        {
            StartWithCycle(5);
            // Last day of the current month: the 1st of next month minus one day.
            var lastOfMonth = new DateTime(Today.Year, Today.Month, 1).AddMonths(1).AddDays(-1);
            var agenda = new AgendaService();
            Run(() =>
            {
                var yearEnd = new DateTime(Today.Year, 12, 31);
                // When this month is December, its last day is 31 December and carries the cramps
                // itself; otherwise 31 December gets its own record below, so the year gets one
                // cramps record from this test either way.
                agenda.SaveDayStatus(new PillCalendarDay { Date = lastOfMonth, Mood = MoodStatus.Sad, Observation = lastOfMonth == yearEnd ? ObservationsStatus.Cramps : ObservationsStatus.None });
                agenda.SaveDayStatus(new PillCalendarDay { Date = new DateTime(Today.Year, Today.Month, 1), Mood = MoodStatus.Sad, Flow = FlowStatus.Low });
                if (lastOfMonth != yearEnd)
                    agenda.SaveDayStatus(new PillCalendarDay { Date = yearEnd, Observation = ObservationsStatus.Cramps });
                // 1 January of next year also has cramps, to show the yearly count stops at 31
                // December.
                agenda.SaveDayStatus(new PillCalendarDay { Date = new DateTime(Today.Year + 1, 1, 1), Observation = ObservationsStatus.Cramps });
            });
            Tap("[Agenda]");

            // Index 1 of the agenda menu is the monthly report, and index 2 of the report list is
            // the yearly one.
            Pick("lista: Agenda", 1);
            See("Relatório mensal");
            // Takes the line after "Triste" and the text after its ". ": the 1st and the last day
            // of the month are both sad, so "2 dias" counts the last day, even though
            // GetDayStatusReport leaves out its end date (see
            // ReportCountsCombineTheirFiltersAndExcludeTheEndDate).
            Assert.Equal("2 dias", Screen.Split('\n').SkipWhile(l => !l.Contains("Triste")).Skip(1).First().Split(". ")[1]);
            See("Leve");

            Pick("lista: Relatório mensal", 2);
            See($"Ano {Today.Year}");
            // One cramps day in the current year: 31 December counts and next year's 1 January
            // does not.
            Assert.Equal("1 dias", Screen.Split('\n').SkipWhile(l => !l.Contains("Cólica")).Skip(1).First().Split(". ")[1]);
        }

        [Fact]
        public void EmptyReportSaysSo()
        {
            OpenAgenda();
            Pick("lista: Agenda", 1);
            See("Nenhum dia registrado neste período.");
        }

        [Fact]
        public async Task EventRangesAndTheNextDaysWindow()
        {
            StartWithCycle(5);
            var agenda = new AgendaService();
            Run(() =>
            {
                agenda.SaveEvent("antes", Today.AddDays(-10), Today.AddDays(-1));
                agenda.SaveEvent("em curso", Today.AddDays(-3), Today);
                agenda.SaveEvent("quarto dia", Today.AddDays(4), Today.AddDays(6));
                agenda.SaveEvent("depois", Today.AddDays(5), Today.AddDays(5));
            });

            // A one-day range on yesterday takes events that end on it or span it: "antes" ends
            // yesterday and "em curso" runs from three days ago to today.
            Assert.Equal(new[] { "antes", "em curso" }, agenda.GetMonthEvents(Today.AddDays(-1), Today.AddDays(-1)).Select(e => e.Name).OrderBy(n => n));
            // Days 5 to 9 catch "quarto dia" (days 4 to 6) by overlap and "depois" on day 5.
            Assert.Equal(new[] { "depois", "quarto dia" }, agenda.GetMonthEvents(Today.AddDays(5), Today.AddDays(9)).Select(e => e.Name).OrderBy(n => n));
            // The next-days window keeps "em curso", which ends today, and "quarto dia", which
            // starts on day 4, but not "depois" on day 5 nor "antes", which ended yesterday.
            Assert.Equal(new[] { "em curso", "quarto dia" }, (await agenda.GetAgendaEventAtNextDays()).Select(e => e.Name).OrderBy(n => n));
        }

        [Fact]
        public void DayStatusSaveUpdatesAndDeleteRemoves()
        {
            StartWithCycle(5);
            var agenda = new AgendaService();
            Run(() =>
            {
                agenda.SaveDayStatus(new PillCalendarDay { Date = Today, Mood = MoodStatus.Sad });
                // A second save for the same date replaces the first record: one day remains, with
                // the new mood and HadSex.
                agenda.SaveDayStatus(new PillCalendarDay { Date = Today, Mood = MoodStatus.Forgotten, HadSex = true });
                // UpdateFlowStatus changes only the flow of the existing record, keeping its mood
                // and HadSex.
                agenda.UpdateFlowStatus(Today, FlowStatus.High);
            });
            var day = Assert.Single(agenda.GetMonthDayStatus(Today, Today.AddDays(1)));
            Assert.Equal((MoodStatus.Forgotten, FlowStatus.High, true), (day.Mood, day.Flow, day.HadSex));

            Run(() => agenda.DeleteDayStatus(day));
            Assert.Null(agenda.GetDayStatusAt(Today));
        }

        [Fact]
        public void ReportCountsCombineTheirFiltersAndExcludeTheEndDate()
        {
            StartWithCycle(5);
            var agenda = new AgendaService();
            Run(() =>
            {
                agenda.SaveDayStatus(new PillCalendarDay { Date = Today, Mood = MoodStatus.Sad, Flow = FlowStatus.Low });
                agenda.SaveDayStatus(new PillCalendarDay { Date = Today.AddDays(1), Mood = MoodStatus.Sad });
                agenda.SaveDayStatus(new PillCalendarDay { Date = Today.AddDays(2), Flow = FlowStatus.Low });
            });

            // Three records from today, with end today + 3 left out: all three count.
            Assert.Equal(3, agenda.GetDayStatusReport(Today, Today.AddDays(3)));
            // End today + 2 is left out, so the record on that day drops: 2.
            Assert.Equal(2, agenda.GetDayStatusReport(Today, Today.AddDays(2)));
            // Sad on today and today + 1: 2.
            Assert.Equal(2, agenda.GetDayStatusReport(Today, Today.AddDays(3), mood: MoodStatus.Sad));
            // Mood and flow must both match, and only today is sad with a low flow: 1.
            Assert.Equal(1, agenda.GetDayStatusReport(Today, Today.AddDays(3), mood: MoodStatus.Sad, flow: FlowStatus.Low));
        }
    }
}
