using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PTTracker.Helpers
{
    /// <summary>
    /// Command wrapper around the ICrashReporting platform service. Its parameter must be a
    /// non-null values object, because its fields are read directly.
    /// </summary>
    public class CrashReportingHelper
    {
        public CrashReportingHelper()
        {
            StartCrashReportingCommand = new Command<CrashReportingValues>(async (CrashReportingValues x) => { await StartCrashReporting(x); });
        }

        public ICommand StartCrashReportingCommand { get; private set; }

        public class CrashReportingValues
        {
            // for error info
            public string Source;

            // enable (true) disable (false)
            public bool Enable;

            // this is an error message by default
            public bool ShowError;
        }

        /// <summary>
        /// If injection fails, the calls in the interface will fail, we want to cover that here so we can report it.
        /// 
        /// App.pref_crashrpt_enabled_user_value is not set here, that is done on the settings page.
        /// </summary>

        private async Task StartCrashReporting(CrashReportingValues userValues)
        {
            // Enable is passed straight through, and a true return is treated as failure. No
            // preference is read or written here, unlike in the analytics helper.
            bool result = DependencyService.Get<ICrashReporting>().CrashReportingStart(userValues.Enable);

            if (result)
            {
                if (userValues.ShowError)
                {
                    await Application.Current.MainPage.DisplayAlert("Crash Reporting", "Crash Reporting initialization failed", "OK");
                }
                return;
            }
        }
    }
}
