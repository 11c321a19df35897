// Plain stand-ins for what the phone heads hand in: Firebase Analytics, Firebase Crashlytics and the phone's
// calendar app are devices and services this machine lacks. Each call is printed with its values and reports
// no error (false, the project's convention); a forced crash throws, as a forced crash does.
using System;
using System.Collections.Generic;
using System.Linq;

using PTTracker.Helpers;

namespace PTTracker.Platform
{
    /// <summary>
    /// Stand-in for Firebase Analytics.
    /// </summary>
    public class AnalyticsStandIn : IAnalytics
    {
        static bool Print(string call)
        {
            Console.WriteLine("ANALYTICS " + call);
            return false;
        }

        public bool AnalyticsSetup() => Print("AnalyticsSetup()");

        public bool AnalyticsEnable() => Print("AnalyticsEnable()");

        public bool AnalyticsDisable() => Print("AnalyticsDisable()");

        public bool AnalyticsSetId(string id) => Print("AnalyticsSetId(" + id + ")");

        public bool AnalyticsSetUserProp(string prop, string value) => Print("AnalyticsSetUserProp(" + prop + ", " + value + ")");

        public bool AnalyticsLogEvent(string eventName, IDictionary<string, string> keyValues) =>
            Print("AnalyticsLogEvent(" + eventName + ", " + string.Join(", ", keyValues.Select(p => p.Key + "=" + p.Value)) + ")");

        public bool AnalyticsLogEvent(string eventName) => Print("AnalyticsLogEvent(" + eventName + ")");

        public bool AnalyticsSendCurrentScreen(string screenName) => Print("AnalyticsSendCurrentScreen(" + screenName + ")");
    }

    /// <summary>
    /// Stand-in for Firebase Crashlytics.
    /// </summary>
    public class CrashReportingStandIn : ICrashReporting
    {
        static bool Print(string call)
        {
            Console.WriteLine("CRASHREPORTING " + call);
            return false;
        }

        public bool CrashReportingStart(bool enable) => Print("CrashReportingStart(" + enable + ")");

        public bool CrashReportingSetUserId(string userId) => Print("CrashReportingSetUserId(" + userId + ")");

        public bool CrashReportingSendNonFatalException(string message, Exception e) =>
            Print("CrashReportingSendNonFatalException(" + message + ", " + e.Message + ")");

        public void ForceCrash()
        {
            Print("ForceCrash()");
            throw new InvalidOperationException("Forced crash");
        }
    }

    /// <summary>
    /// Stand-in for the phone's calendar app.
    /// </summary>
    public class OpenCalStandIn : IOpenCal
    {
        /// <summary>
        /// This opens nothing. It only prints a line and returns false, where the phone heads start
        /// the calendar app.
        /// </summary>
        public bool OpenCalendarApp()
        {
            Console.WriteLine("CALENDAR would open the calendar app");
            return false;
        }
    }
}
