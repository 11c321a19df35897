namespace PTTracker.Helpers
{
    /// <summary>
    /// Analtics constatnts.
    /// </summary>
    public static class AnalticsConstatnts
    {
        /// <summary>
        /// The timeout - 30 hours in seconds - if Analytics is on, then 
        /// the you will send the data every 30 hours if you have data
        /// to send.
        /// </summary>
        public static int Timeout = (30 * 60 * 60);
    }
}
