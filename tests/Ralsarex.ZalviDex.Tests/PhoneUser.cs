using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Phone;
using Ralsarex.ZalviDex;
using Ralsarex.ZalviDex.Services;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ralsarex.ZalviDex.Tests
{
    /// <summary>
    /// Uses the app on the stand-in phone as a person does: reads the screen, taps, picks, types.
    /// Each test starts with its own empty data folder.
    /// </summary>
    public static class PhoneUser
    {
        public static void FreshData()
        {
            var folder = Path.Combine(Path.GetTempPath(), "zalvidex-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
            PhoneDevice.Setup();
            MainThread.Run(CalendarService.Reset);
        }

        /// <summary>Starts the app, as the phone's launcher does.</summary>
        public static App Start()
        {
            var app = PhoneDevice.Launch();
            MainThread.Settle();
            return app;
        }

        /// <summary>A fresh start with the terms accepted and the tutorial seen.</summary>
        public static App StartAfterFirstRun()
        {
            FreshData();
            var terms = new TermsOfUseService();
            MainThread.Run(() => { terms.AcceptTerm(); terms.IsFirstRun = false; });
            return Start();
        }

        /// <summary>
        /// A fresh start after the first run, with a cycle of pillsTaken pills up to yesterday and
        /// the pill time at midnight, so today's pill is always due whatever the hour.
        /// </summary>
        public static App StartWithCycle(int pillsTaken, bool correctTaken = true)
        {
            FreshData();
            var terms = new TermsOfUseService();
            MainThread.Run(() =>
            {
                terms.AcceptTerm();
                terms.IsFirstRun = false;
                var cycle = CycleService.Initialize();
                PillTimeAtMidnight(cycle);
                cycle.ResetCycle(pillsTaken, correctTaken);
            });
            return Start();
        }

        public static void PillTimeAtMidnight(CycleService cycle)
        {
            var midnight = DateTime.Today.ToUniversalTime();
            cycle.TakePillConfiguredHourUTC = midnight.Hour;
            cycle.TakePillConfiguredMinuteUTC = midnight.Minute;
        }

        /// <summary>
        /// For tests that move the app's clock by an hour: in the last hour of the day the clock is
        /// set an hour back first, so that hour stays on the same day.
        /// </summary>
        public static void AwayFromMidnight()
        {
            if (CalendarService.Now.Hour == 23)
                Run(() => CalendarService.AdvanceHours(-1));
        }

        public static CycleService Cycle => CycleService.Instance;

        public static PhoneAlarmService Alarm => (PhoneAlarmService)DependencyService.Get<IAlarmService>();

        /// <summary>Moves the app's clock with the main page's debug button.</summary>
        public static void Days(int days)
        {
            for (int i = 0; i < days; i++)
                Tap("[DEBUG +1 dia]");
        }

        /// <summary>The pill of the day, as the screen shows it.</summary>
        public static string Pill(DateTime day)
        {
            var line = Screen.Split('\n').FirstOrDefault(l => l.Contains("pílula " + day.ToString("dd/MM") + " "));
            Assert.True(line != null, $"pill {day:dd/MM} is not on the screen:\n{Screen}");
            return line;
        }

        public static string Screen => MainThread.Run(Phone.Screen.Render);

        public static Page Page => MainThread.Run(() => Phone.Screen.DisplayedPage);

        public static T Model<T>() where T : class => MainThread.Run(() => Phone.Screen.DisplayedPage.BindingContext as T);

        public static void Run(Action action)
        {
            MainThread.Run(action);
            MainThread.Settle();
        }

        /// <summary>The number of the k-th element whose line holds the text.</summary>
        public static int Find(string text, int k = 1)
        {
            var screen = Screen;
            var hits = Regex.Matches(screen, @"^\s*(\d+)\. (.*)$", RegexOptions.Multiline)
                .Where(m => m.Groups[2].Value.Contains(text)).Select(m => int.Parse(m.Groups[1].Value)).ToList();
            Assert.True(hits.Count >= k, $"'{text}' is not on the screen:\n{screen}");
            return hits[k - 1];
        }

        public static bool Shows(string text) => Screen.Contains(text);

        /// <summary>Asserts that the screen shows the text.</summary>
        public static void See(string text)
        {
            var screen = Screen;
            Assert.True(screen.Contains(text), $"'{text}' is not on the screen:\n{screen}");
        }

        /// <summary>Carries out one command, then shows the screen as the phone does.</summary>
        public static void Do(string command)
        {
            MainThread.Run(() => Phone.Screen.Command(command));
            MainThread.Settle();
            MainThread.Run(Phone.Screen.Show);
            MainThread.Settle();
        }

        public static void Tap(string text, int k = 1) => Do($"tap {Find(text, k)}");

        public static void Pick(string text, int index) => Do($"pick {Find(text)} {index}");

        public static void Type(string text, string value) => Do($"type {Find(text)} {value}");

        public static void Toggle(string text) => Do($"toggle {Find(text)}");

        /// <summary>Answers the alert or action sheet on the screen with one of its buttons.</summary>
        public static void Answer(string button) => Do(button);

        public static void Back() => Do("back");

        /// <summary>Runs the action and returns what the phone printed off the screen.</summary>
        public static string Printed(Action action)
        {
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try { action(); }
            finally { Console.SetOut(console); }
            return output.ToString();
        }
    }
}
