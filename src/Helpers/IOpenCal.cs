namespace PTTracker.Helpers
{
    /// <summary>
    /// Interface to open the Calendar App on which ever device we are on.
    /// </summary>
    public interface IOpenCal
    {
        /// <summary>
        /// Opens the calendar app.
        /// </summary>
        bool OpenCalendarApp();
    }
}
