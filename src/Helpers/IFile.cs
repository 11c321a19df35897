namespace PTTracker.Helpers
{
    /// <summary>
    /// File interface for requirements to spreadsheet data.
    /// </summary>
    public interface IFile
    {
        string GetDirectory();
        /// <summary>
        /// Combines the directory and file name into one file spec, leaving the path format to each
        /// platform.
        /// </summary>
        string GenerateFilespec(string directory, string filename);

        /// <summary>
        /// Sets the download.
        /// </summary>
        /// <returns><c>true</c>, if download was set, <c>false</c> otherwise.</returns>
        /// <param name="fileDir">File dir.</param>
        /// <param name="fileName">File name.</param>
        /// <param name="fileDescription">File description.</param>
        bool SetDownload(string fileDir, string fileName, string fileDescription);
    }
}
