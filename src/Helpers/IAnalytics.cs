using System.Collections.Generic;

namespace PTTracker.Helpers
{
    /// <summary>
    /// Analytics interface definition.
    /// </summary>
    public interface IAnalytics
    {
        /// <summary>
        /// Analytics the setup.
        /// </summary>
        /// <returns><c>true</c>, if setup was analyticsed, <c>false</c> otherwise.</returns>
        bool AnalyticsSetup();

        /// <summary>
        /// Analytics the enable.
        /// </summary>
        /// <returns><c>true</c>, if enable was analyticsed, <c>false</c> otherwise.</returns>
        bool AnalyticsEnable();

        /// <summary>
        /// Analytics the disable.
        /// </summary>
        /// <returns><c>true</c>, if disable was analyticsed, <c>false</c> otherwise.</returns>
        bool AnalyticsDisable();

        /// <summary>
        /// Analytics the set identifier.
        /// </summary>
        /// <returns><c>true</c>, if set identifier was analyticsed, <c>false</c> otherwise.</returns>
        /// <param name="id">Identifier.</param>
        bool AnalyticsSetId(string id);

        /// <summary>
        /// Analytics the set user property.
        /// </summary>
        /// <returns><c>true</c>, if set user property was analyticsed, <c>false</c> otherwise.</returns>
        /// <param name="prop">Property.</param>
        /// <param name="value">Value.</param>
        bool AnalyticsSetUserProp(string prop, string value);

        /// <summary>
        /// Analytics the log event.
        /// </summary>
        /// <returns><c>true</c>, if log event was analyticsed, <c>false</c> otherwise.</returns>
        /// <param name="eventName">Event name.</param>
        /// <param name="keyValues">Key values.</param>
        bool AnalyticsLogEvent(string eventName, IDictionary<string, string> keyValues);

        /// <summary>
        /// Analytics the log event.
        /// </summary>
        /// <returns><c>true</c>, if log event was analyticsed, <c>false</c> otherwise.</returns>
        /// <param name="eventName">Event name.</param>
        bool AnalyticsLogEvent(string eventName);

        /// <summary>
        /// Sends screenName as the current screen. The bool result follows the pattern of the other
        /// members.
        /// </summary>
        bool AnalyticsSendCurrentScreen(string screenName);
    }
}
