// The phone's start: launches the app, prints the screen after each command read from standard
// input (see README: show, tap N, type N TEXT, pick N INDEX, toggle N, time N HH:MM, swipe N
// left|right, back, quit).
using System;

namespace Phone
{
    public static class Program
    {
        public static void Main()
        {
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            PhoneDevice.Launch();
            while (true)
            {
                MainThread.Settle();
                MainThread.Run(() => (Xamarin.Forms.DependencyService.Get<Ralsarex.ZalviDex.Services.IAlarmService>() as PhoneAlarmService)?.Check());
                Console.Write(MainThread.Run(Screen.Render));
                Console.Write("> ");
                var line = Console.ReadLine();
                if (line == null)
                    break;
                if (!MainThread.Run(() => Screen.Command(line)))
                    break;
            }
        }
    }
}
