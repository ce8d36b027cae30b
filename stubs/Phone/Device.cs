// Stand-in for the phone itself: sets up the platform and the device's services, then does what
// a launcher does: starts the app and shows its main page.
using System;
using System.Globalization;
using Ralsarex.ZalviDex;
using Ralsarex.ZalviDex.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    public static class PhoneDevice
    {
        static bool ready;

        public static void Setup()
        {
            if (ready)
                return;
            ready = true;
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo("pt-BR");
            // The ticker and timers fire on pool threads: enough of them that a caller waiting on
            // the main thread never holds back an animation's ticks.
            System.Threading.ThreadPool.SetMinThreads(16, 16);
            MainThread.Start();
            MainThread.Run(() =>
            {
                Device.PlatformServices = new PlatformServices();
                Device.Info = new PhoneDeviceInfo();
                DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
                DependencyService.Register<IAudio, PhoneAudio>();
                DependencyService.Register<ITrackService, PhoneTrackService>();
                DependencyService.Register<IAlarmService, PhoneAlarmService>();
                Screen.Start();
            });
        }

        /// <summary>Starts the app as the launcher does and shows its first page.</summary>
        public static App Launch()
        {
            Setup();
            return MainThread.Run(() =>
            {
                Screen.Reset();
                var app = new App();
                Application.Current = app;
                app.SendStart();
                Screen.Show();
                return app;
            });
        }
    }
}
