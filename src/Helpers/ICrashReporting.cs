using System;
namespace PTTracker.Helpers
{
    /// <summary>
    /// Crash reporting interface requirements.
    /// </summary>
    public interface ICrashReporting
    {
        /// <summary>
        /// Crashes the reporting start.
        /// </summary>
        /// <returns><c>true</c>, if reporting start was crashesed, <c>false</c> otherwise.</returns>
        /// <param name="enable">If set to <c>true</c> enable.</param>
        bool CrashReportingStart(bool enable);

        /// <summary>
        /// Crases the reporting set user identifier.
        /// </summary>
        /// <returns><c>true</c>, if reporting set user identifier was craseed, <c>false</c> otherwise.</returns>
        /// <param name="userId">User identifier.</param>
        bool CrashReportingSetUserId(string userId);

        /// <summary>
        /// Crashes the reporting nonfatal exception.
        /// </summary>
        /// <returns><c>true</c>, if reporting nonfatal exception was crashesed, <c>false</c> otherwise.</returns>
        /// <param name="message">Message.</param>
        /// <param name="e">The exception.</param>
        bool CrashReportingSendNonFatalException(string message, Exception e);

        /// <summary>
        /// Forces the crash.
        /// </summary>
        void ForceCrash();
    }
}
