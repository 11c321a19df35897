using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace PTTracker.Helpers
{
    /// <summary>
    /// Wraps the IAnalytics platform service behind commands. Throughout this class a true return
    /// from an IAnalytics call is treated as failure. An alert appears only when the caller set
    /// ShowError.
    /// </summary>
    public class AnalyticsSendHelper
    {
        public ICommand AnalyticsStartupCommand { get; private set; }
        public ICommand AnalyticsEnableChangeCommand { get; private set; }
        public ICommand AnalyticsSetUserPropCommand { get; private set; }
        public ICommand AnalyticsLogEventCommand { get; private set; }
        public ICommand AnalyticsScreenSendCommand { get; private set; }
        public ICommand AnalyticsSetIdCommand { get; private set; }

        public AnalyticsSendHelper()
        {
            // Each command runs its task from an async lambda, so Execute returns before the
            // platform call and any alert finish, and callers cannot await completion. The
            // parameter must be a non-null values object, because every method reads its fields
            // directly.
            AnalyticsStartupCommand = new Command<AnalyticsStartupValues>(async (AnalyticsStartupValues x) => { await AnalyticsStartup(x); });
            AnalyticsEnableChangeCommand = new Command<AnalyticsEnableValues>(async (AnalyticsEnableValues x) => { await AnalyticsEnableChange(x); });
            AnalyticsSetUserPropCommand = new Command<AnalyticsUserPropValues>(async (AnalyticsUserPropValues x) => { await AnalyticsUserProp(x); });
            AnalyticsLogEventCommand = new Command<AnalyticsLogEventValues>(async (AnalyticsLogEventValues x) => { await AnalyticsLogEvent(x); });
            AnalyticsScreenSendCommand = new Command<AnalyticsScreenNameValues>(async (AnalyticsScreenNameValues x) => { await AnalyticsScreenSend(x); });
            AnalyticsSetIdCommand = new Command<AnalyticsIdValues>(async (AnalyticsIdValues x) => { await AnalyticsIdSet(x); });
        }

        public class AnalyticsStartupValues
        {
            // for error info
            public string Source;

            // application version the user is currently running
            public string AppVersion;

            // this is an error message by default
            public bool ShowError;
        }

        /// <summary>
        /// Used in Firebase Analytics Disable/Enable user settings
        /// </summary>

        public class AnalyticsEnableValues
        {
            // for error info
            public string Source;

            // enable (true) disable (false)
            public bool Enable;

            // this is an error message by default
            public bool ShowError;
        }

        /// <summary>
        /// There are a maximum of 25 user properties per app
        /// </summary>

        public class AnalyticsUserPropValues
        {
            // for error info
            public string Source;

            public string Property;

            public string Value;

            // this is an error message by default
            public bool ShowError;
        }

        /// <summary>
        /// Used to log event in Firebase Analytics
        /// </summary>

        public class AnalyticsLogEventValues
        {
            public string Source;
            public string LogEventName;
            public IDictionary<string, string> KeyValues;  // can be null, will use log event without Dictionary
            public bool ShowError;
        }
        public class AnalyticsScreenNameValues
        {
            public string Source;
            public string ScreenName;
            public bool ShowError;
        }

        public class AnalyticsIdValues
        {
            public string Source;
            public string Id;
            public bool ShowError;
        }
        /// <summary>
        /// Initialization for Firebase Analytics.
        /// </summary>

        private const string AnalyticsEvent = "app_start";

        /// <summary>
        /// The order matters: setup, then the preference is written true, then enable, then the
        /// app_start event. A setup failure leaves the preference untouched. An enable failure
        /// leaves it already set to true.
        /// </summary>
        async Task AnalyticsStartup(AnalyticsStartupValues userValues)
        {
            // ok this sets app_start event

            bool result = DependencyService.Get<IAnalytics>().AnalyticsSetup();
            // True means the setup call failed. The remaining steps are skipped whether or not an
            // alert is shown.
            if (result)
            {
                if (userValues.ShowError) {
                    await Application.Current.MainPage.DisplayAlert("Analytics", "Analytics Setup failed", "OK");
                }
                return;
            }

            const string AnalyticsKeyVersion = "appVersion";
            // This is written before enabling, so later commands, which all check this preference,
            // treat analytics as on from this point.
            Preferences.Set(App.pref_anal_enabled_user_value, true);
            result = DependencyService.Get<IAnalytics>().AnalyticsEnable();
            if (result)
            {
                if (userValues.ShowError)
                {
                    await Application.Current.MainPage.DisplayAlert("Analytics", "Analytics Enable failed", "OK");
                }
                return;
            }

            result = false;
            var entries = new Dictionary<string, string>();
            // A null or empty version logs app_start with no parameters instead of an appVersion
            // entry holding an empty string.
            if (String.IsNullOrEmpty(userValues.AppVersion))
            {
                result = DependencyService.Get<IAnalytics>().AnalyticsLogEvent(AnalyticsEvent);
            }
            else
            {
                entries.Add(AnalyticsKeyVersion, userValues.AppVersion);
                result = DependencyService.Get<IAnalytics>().AnalyticsLogEvent(AnalyticsEvent, entries);
            }

            if (result && userValues.ShowError)
            {
                await Application.Current.MainPage.DisplayAlert("Analytics", "Analytics Log Event failed", "OK");
                return;
            }
        }

        /// <summary>
        /// isEnabled . The useful thing to store is the setting on the user settings page. 
        /// 
        /// The goal being to
        /// app starts - status true, send app_start event
        /// user switches to disabled - status false, disable reporting
        /// app starts - status false , repeat
        /// user switches to enabled - status true, enable reporting and send app_start event
        /// 
        /// If the user changes the value on the settings page, this function is called to update the value here.
        /// 
        /// </summary>

        private async Task AnalyticsEnableChange(AnalyticsEnableValues userValues)
        {
            // This only acts when the stored preference is already true. The method never writes
            // it, so while it is false both enable and disable requests are ignored.
            if (!Preferences.Get(App.pref_anal_enabled_user_value, false))
            {
                return;
            }

            bool result;
            string enableState;

            if (userValues.Enable)
            {
                enableState = "enable";

                result = DependencyService.Get<IAnalytics>().AnalyticsEnable();
            }
            else
            {
                enableState = "disable";

                result = DependencyService.Get<IAnalytics>().AnalyticsDisable();
            }

            // True means the enable or disable call failed. Without ShowError the failure is
            // silent.
            if (result)
            {
                string message = "Firebase analytics " + enableState + " state change failed";
                if (userValues.ShowError)
                {
                    await Application.Current.MainPage.DisplayAlert("Firebase Analytics", message, "OK");
                    return;
                }
            }
        }

        /// <summary>
        /// SetUserProperty
        /// 
        /// THIS IS ONLY TO BE CALLED when user is known, likely NOT AT APP START!
        /// </summary>

        private async Task AnalyticsUserProp(AnalyticsUserPropValues userProp)
        {
            // A null or empty property or value is dropped silently, before the preference is even
            // checked.
            if (String.IsNullOrEmpty(userProp.Property) ||
                String.IsNullOrEmpty(userProp.Value))
            {
                // missing parameter
                return;
            }

            if (!Preferences.Get(App.pref_anal_enabled_user_value, false))
            {
                // analytics disabled
                return;
            }

            bool result = DependencyService.Get<IAnalytics>().AnalyticsSetUserProp(userProp.Property, userProp.Value);
            if (result)
            {
                string message = "Firebase Analytics user property send failed";
                if (userProp.ShowError)
                {
                    await Application.Current.MainPage.DisplayAlert("Firebase Analytics", message, "OK");
                    return;
                }
            }
        }

        /// <summary>
        /// AnalyticsLogEvent
        /// </summary>

        private async Task AnalyticsLogEvent(AnalyticsLogEventValues userLogEventInfo)
        {
            if (String.IsNullOrEmpty(userLogEventInfo.LogEventName))
            {
                // not valid
                return;
            }

            if (Preferences.Get(App.pref_anal_enabled_user_value, false))
            {
                bool result;

                // An empty dictionary goes through the overload without parameters, the same as
                // null.
                if (userLogEventInfo.KeyValues == null || userLogEventInfo.KeyValues.Count == 0)
                {
                    result = DependencyService.Get<IAnalytics>().AnalyticsLogEvent(userLogEventInfo.LogEventName);
                }
                else
                {
                    result = DependencyService.Get<IAnalytics>().AnalyticsLogEvent(userLogEventInfo.LogEventName, userLogEventInfo.KeyValues);
                }

                if (result)
                {
                    string message = "Firebase Analytics Log Event send failed";
                    if (userLogEventInfo.ShowError)
                    {
                        await Application.Current.MainPage.DisplayAlert("Firebase Analytics", message, "OK");
                        return;
                    }
                }

            }
        }

        /// <summary>
        /// We store the name here, and only call when the screen name changes.
        /// </summary>

        private static string priorScreenName;

        /// <summary>
        /// priorScreenName is static, so the last name sent is shared by every instance of this
        /// helper.
        /// </summary>
        async Task AnalyticsScreenSend(AnalyticsScreenNameValues userScreenInfo)
        {
            if (String.IsNullOrEmpty(userScreenInfo.ScreenName))
            {
                return;
            }

            if (Preferences.Get(App.pref_anal_enabled_user_value, false))
            {
                // Equals here is ordinal and case-sensitive. For example, "Home" then "Home" sends
                // once, but "Home" then "home" sends twice.
                if (priorScreenName == null || !priorScreenName.Equals(userScreenInfo.ScreenName))
                {
                    bool result = DependencyService.Get<IAnalytics>().AnalyticsSendCurrentScreen(userScreenInfo.ScreenName);

                    if (result)
                    {
                        string message = "Firebase Analytics Screen name send failed";
                        if (userScreenInfo.ShowError)
                        {
                            await Application.Current.MainPage.DisplayAlert("Firebase Analytics", message, "OK");
                            return;
                        }
                    } else {
                        // The name is recorded only after a successful send, so a name that failed
                        // is retried on the next call with the same name.
                        priorScreenName = userScreenInfo.ScreenName;
                    }
                }
            }
        }

        /// <summary>
        /// AnalyticsIdSet
        /// 
        /// This is for the user id, where we don't know it yet.
        /// </summary>

        async Task AnalyticsIdSet(AnalyticsIdValues userInfo)
        {
            // user id is not required but we will include it if we have it.

            if (String.IsNullOrEmpty(userInfo.Id))
            {
                // A null or empty Id makes no platform call, so no id is set or replaced by this
                // call.
                return;
            }

            if (Preferences.Get(App.pref_anal_enabled_user_value, false))
            {
                // True means the call failed. Without ShowError the failure is silent.
                bool result = DependencyService.Get<IAnalytics>().AnalyticsSetId(userInfo.Id);

                if (result)
                {
                    string message = "Firebase Analytics set Id failed";
                    if (userInfo.ShowError)
                    {
                        await Application.Current.MainPage.DisplayAlert("Firebase Analytics", message, "OK");
                        return;
                    }
                }

            }
        }
    }
}
