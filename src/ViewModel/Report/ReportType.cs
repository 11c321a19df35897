namespace PTTracker.ViewModel.Report
{
    /// <summary>
    /// Types of Reports available.
    /// </summary>
    public enum ReportType
    {
        /// <summary>
        /// Members take the values 0 to 7 in declared order. Reordering them changes any stored or
        /// compared value.
        /// </summary>
        DateOne,        // Today
        DateTwo,        // Yesterday
        DateWeek1,      // Last 7 days
        DateWeek2,      // Last 14 days
        DateWeek3,      // Last 21 days
        DateMonth,      // Month as in 30,31, whichever, fixed size.
        AllTime,        // Whatever we have.
        Custom,         // Exercise only.
    }
}
