using System;
using System.IO;
using Xamarin.Forms;

using PTTracker.Helpers;
using PTTracker.Platform;

namespace PTTracker.Desktop
{
    /// <summary>
    /// The start: does what a phone head does, on the console host.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The app's data folder: LocalApplicationData/PTTracker (on Linux under XDG_DATA_HOME).
        /// </summary>
        public static string DataFolder => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify),
            "PTTracker");

        /// <summary>
        /// Registers the platform services and creates the app; the tests start it here too.
        /// </summary>
        public static App Start()
        {
            DependencyService.Register<ISQLite, SQLiteDesktop>();
            DependencyService.Register<IFile, FileDesktop>();
            DependencyService.Register<IAnalytics, AnalyticsStandIn>();
            DependencyService.Register<ICrashReporting, CrashReportingStandIn>();
            DependencyService.Register<IOpenCal, OpenCalStandIn>();

            App app = null;
            ConsoleHost.Run(() => app = new App());
            return app;
        }

        public static void Main()
        {
            Start();
            ConsoleHost.Loop(Console.In);
        }
    }
}
