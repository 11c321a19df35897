using PTTracker.Services;

namespace PTTracker.Helpers
{
    /// <summary>
    /// Interface for the GetMyDBConnection Android Sqlite.
    /// </summary>
    public interface ISQLite
    {
        /// <summary>
        /// Each platform supplies its own connection details through this call.
        /// </summary>
        GetMyDBConnection.ConnectionInfo GetConnection();

        /// <summary>
        /// Get the fully qualified file that contains our database. The file
        /// name or directory may be different on one platform compared to another.
        /// </summary>
        /// <returns>The d b file.</returns>
        string GetDBFile();
    }
}
