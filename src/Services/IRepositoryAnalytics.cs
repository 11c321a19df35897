using PTTracker.Models;
using System;

namespace PTTracker.Services
{
    /// <summary>
    /// Repository analytics interface for crash reporting and analytics.
    /// </summary>
    public interface IRepositoryAnalytics
    {
        /// <summary>
        /// Gets the crash reporting.
        /// </summary>
        /// <returns>The crash reporting.</returns>
        SendCrashReporting GetCrashReporting();

        /// <summary>
        /// Adds the crash reporting.
        /// </summary>
        /// <returns><c>true</c>, if crash reporting was added, <c>false</c> otherwise.</returns>
        /// <param name="include">If set to <c>true</c> include.</param>
        /// <param name="currentVersion">Current version.</param>
        bool AddCrashReporting(bool include, string currentVersion);

        /// <summary>
        /// Updates the crash reporting.
        /// </summary>
        /// <returns><c>true</c>, if crash reporting was updated, <c>false</c> otherwise.</returns>
        /// <param name="include">If set to <c>true</c> include.</param>
        /// <param name="currentDate">Current date.</param>
        /// <param name="currentVersion">Current version.</param>
        bool UpdateCrashReporting(bool include, DateTime currentDate, string currentVersion);

        /// <summary>
        /// Deletes the crash reporting.
        /// </summary>
        /// <returns><c>true</c>, if crash reporting was deleted, <c>false</c> otherwise.</returns>
        bool DeleteCrashReporting();

        /// <summary>
        /// Gets the analytics.
        /// </summary>
        /// <returns>The analytics.</returns>
        SendAnalytics GetAnalytics();

        /// <summary>
        /// Adds the analytics.
        /// </summary>
        /// <returns><c>true</c>, if analytics was added, <c>false</c> otherwise.</returns>
        /// <param name="include">If set to <c>true</c> include.</param>
        /// <param name="currentVersion">Current version.</param>
        bool AddAnalytics(bool include, string currentVersion);

        /// <summary>
        /// Updates the analytics.
        /// </summary>
        /// <returns><c>true</c>, if analytics was updated, <c>false</c> otherwise.</returns>
        /// <param name="include">If set to <c>true</c> include.</param>
        /// <param name="currentDate">Current date.</param>
        /// <param name="currentVersion">Current version.</param>
        /// <param name="guid">GUID.</param>
        bool UpdateAnalytics(bool include, DateTime currentDate, string currentVersion, Guid guid);

        /// <summary>
        /// Deletes the analytics.
        /// </summary>
        /// <returns><c>true</c>, if analytics was deleted, <c>false</c> otherwise.</returns>
        bool DeleteAnalytics();
    }
}
