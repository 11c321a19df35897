using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Input;

using Xamarin.Essentials;
using Xamarin.Forms;

using PTTracker.Helpers;
using PTTracker.Services;
using PTTracker.ViewModel;
using PTTracker.Views;

namespace PTTracker
{
    public partial class App : Application
    {
        AnalyticsSendHelper _analyticsSendHelper;

        // Privacy policy and terms of service links
        public static string PPLink = "http://www.company.example/pttracker_privacy.html";
        public static string TOSLink = "http://www.company.example/pttracker_tos.html";

        /// <summary>
        /// These are preference keys, not values. The stored booleans live under these names.
        /// </summary>
        public static string pref_anal_enabled_user_value = "firebase_anal_enabled";

        // Firebase "configure" will only be set once during onboarding,
        // and never again.  This Preference value will tell
        // us if it has been done already or not.
        public static string pref_configure_value = "firebase_configure_set";

        public ICommand VerifyAndStartFirebaseAnalyticsCommand { get; private set; }

        public App()
        {
            InitializeComponent();

            // Debug output is flushed after every write, so messages are not held in a buffer if
            // the app ends abruptly.
            Debug.AutoFlush = true;

            VersionTracking.Track();

            // Because some stuff may change over time, set these
            // defaule value in Preferences overy time the app runs,
            // just in case the app has been removed and re-installed
            // or otherwise at some point not created this data.
            Preferences.Set(pref_anal_enabled_user_value, false);
            // Both flags are overwritten with false on every launch, so a value written during an
            // earlier run never survives a restart.
            Preferences.Set(pref_configure_value, false);

            _analyticsSendHelper = new AnalyticsSendHelper();

            // This is to create the FirebaseAnalytics service
            // on the main thread, because it has to happen
            // there and can't do it otherwise.
            VerifyAndStartFirebaseAnalyticsCommand = new Command(StartFirebaseItemsIfAllowed);

            // First off, make sure we can open and get a connection
            // to the database.

            // Note: If this fails, there is no screen to display, so
            // we have to just insert a blank one in an attempt to get
            // the app to restart.
            var getConnection = new GetMyDBConnection();

            // When there is no connection, DatabaseError sets a blank MainPage with an alert and
            // the constructor stops here. No consent, onboarding or menu page is built, and
            // Firebase is not started.
            if (null == getConnection || null == getConnection.Connection)
            {
                var appVersion = VersionTracking.CurrentVersion;
                string errMessage = "No error message";

                if (null != getConnection.ConnException && !string.IsNullOrEmpty(getConnection.ConnException.Message))
                    errMessage = getConnection.ConnException.Message;

                // Send a database failure log message to Firebase if possible.
                App.DatabaseError(appVersion, "App() class constructor", errMessage);

                // error messages have already been shown, so just exit
                return;
            }
            
            var vmConsent = new ViewModelConsentClickwrap(null);
            if (false == vmConsent.ConnectionWorked)
            {
                // error messages have already been shown, so just exit
                return;
            }

            // None means no consent screen is needed and the app goes straight to onboarding or
            // the menu. Any other value shows the clickwrap instead, and on that path the Firebase
            // items are not started here.
            var showClickwrap = vmConsent.AskUserForAuthorization();
            vmConsent = null;

            if (ViewModelConsentClickwrap.ConsentAskType.None == showClickwrap)
            {
                this.ResetMainOrOnboardingPage(getConnection.Connection);
            }
            else
            {
                ShowClickwrap(getConnection.Connection);
            }

            // Get rid of this now, just in case.
            getConnection = null;

            // Garbage collection
            GC.Collect();
            // Blocks until the finalizers of objects found by the collection above have run,
            // before the constructor returns.
            GC.WaitForPendingFinalizers();
        }

        protected override void OnStart()
        {
            // Handle when your app starts
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }

        public static TargetIdiom GetIdiom()
        {
            return Device.Idiom;
        }

        public void ShowClickwrap(SQLite.SQLiteConnection connection = null)
        {
            // Create tablelements for crashanalytics, don't
            // include sending any data
            var vmCrashes = new ViewModelCrashAnalytics(null, false);
            if (false == vmCrashes.ConnectionWorked)
            {
                // error messages have already been shown, so just exit
                return;
            }
            // The settings rows exist before the consent page is shown, with sending left off.
            vmCrashes.CreateMissingCrashAnalyticsData();
            vmCrashes = null;

            // Show the clickwrap view
            MainPage = new ViewConsentClickwrap();
        }

        // This gets used publicly from a few places, to reset the application back
        // from another page.  
        // If onboarding status is set, we go here:
        // New installs, verion upgrades, restore of DB, or whenever 
        // the reset onboarding toggle is pressed in the Settings view.
        // If onboarding status is not set, we go here:
        // StartPage, previous pages after clicking done button
        public void ResetMainOrOnboardingPage(SQLite.SQLiteConnection connection = null)
        {
            // View model to get the onboarding status of this run.
            var vmOnboarding = new ViewModelOnboarding(null, false);
            if (false == vmOnboarding.ConnectionWorked)
            {
                // error messages have already been shown, so just exit
                return;
            }

            // Get the value *before* starting the Firebase items,
            // since (especially in the case of a new install), that process will
            // definitely change the value, and this method needs to remember what
            // it was before calling that method.
            var needsOnboarding = vmOnboarding.ShowOnboarding;

            // onboarding VM cleanup
            vmOnboarding = null;
            connection = null;

            // Start the Firebase items through the command.
            VerifyAndStartFirebaseAnalyticsCommand.Execute(null);

            // Now get ready to display either the onboarding page or the main menu.

            if (true == needsOnboarding)
            {
                ResetOnboadingMainPage();
            }
            else
            {
                ResetMainMenuPage();
            }
        }

        /// <summary>
        /// Replaces the whole navigation stack with a new one rooted at the onboarding page. It is
        /// static so other pages can call it through the class.
        /// </summary>
        public static void ResetOnboadingMainPage()
        {
            Application.Current.MainPage = new NavigationPage(new ViewOnboarding());
        }

        public static void ResetMainMenuPage()
        {
            Application.Current.MainPage = new NavigationPage(new ViewMenu());
        }

        /// <summary>
        /// Analytics and crash reporting are checked separately, so either, both or neither may
        /// start. Missing settings rows are created first so that both values can be read.
        /// </summary>
        void StartFirebaseItemsIfAllowed()
        {
            // View model to get the Crash and Analytics enable/disable values.
            var vmCrashAnalytics = new ViewModelCrashAnalytics(null, false);

            if (false == vmCrashAnalytics.ConnectionWorked)
            {
                // error messages have already been shown, so just exit
                return;
            }

            // Just because we know this is about to be used, or at least will
            // presumably be used soon, create it if it's missswing, and
            // either way get the current values.
            vmCrashAnalytics.CreateMissingCrashAnalyticsData();

            // Now start up things as appropriate
            if (vmCrashAnalytics.Analytics.IncludeSending)
            {
                // Analytics
                EnableAnalytics();
            }

            if (vmCrashAnalytics.CrashReporting.IncludeSending)
            {
                // Crash reporting
                EnableCrashReporting();
            }

            // Cleanup
            vmCrashAnalytics = null;
        }

        void EnableCrashReporting()
        {
            var crashHelper = new CrashReportingHelper();
            var svalues = new CrashReportingHelper.CrashReportingValues()
            {
                Enable = true,
                ShowError = true,
                Source = "App.xaml.cs"
            };
            crashHelper.StartCrashReportingCommand.Execute(svalues);
        }

        void EnableAnalytics()
        {
            var appVersion = VersionTracking.CurrentVersion;
            var analyticsSendHelper = new AnalyticsSendHelper();
            var svalues = new AnalyticsSendHelper.AnalyticsStartupValues()
            {
                AppVersion = appVersion,
                ShowError = true,
                Source = "App.xaml.cs"
            };
            analyticsSendHelper.AnalyticsStartupCommand.Execute(svalues);
        }

        /// <summary>
        /// Logs the failure first, then replaces the main page with an empty Page so the alert
        /// below has a page to appear over. Any page shown before is discarded.
        /// </summary>
        public static void DatabaseError(string appVersion, string errorLocation, string errorMessage)
        {
            // Send a database failure log message to Firebase if possible.
            var logValues = new Dictionary<string, string>();
            logValues.Add("ErrorLocation", errorLocation);
            logValues.Add("DBErrorMessage", errorMessage);
            var svalues = new AnalyticsSendHelper.AnalyticsLogEventValues()
            {
                LogEventName = "DatabaseConnectionFailure",
                KeyValues = logValues,
                ShowError = true,
                Source = "App.xaml.cs"
            };
            // The method is static, so it builds its own helper rather than using the instance
            // field.
            var _analyticsSendHelper = new AnalyticsSendHelper();
            _analyticsSendHelper.AnalyticsLogEventCommand.Execute(svalues);

            // Show an error to the user now as well.
            Application.Current.MainPage = new Page();

            // The alert is queued on the main thread, so it can appear after the caller, such as
            // the App constructor, has already returned.
            Device.BeginInvokeOnMainThread(async () => {

                await Application.Current.MainPage.DisplayAlert("Database Error", "Could not access the database.\nPlease restart this app; if that doesn't work please try to restart your device.", "Ok");

                return;
            });
        }
    }
}
