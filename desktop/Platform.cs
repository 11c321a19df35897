using System;
using System.IO;
using SQLite;

using PTTracker.Helpers;
using PTTracker.Services;

namespace PTTracker.Desktop
{
    /// <summary>
    /// The database in the data folder.
    /// </summary>
    public class SQLiteDesktop : ISQLite
    {
        public GetMyDBConnection.ConnectionInfo GetConnection()
        {
            try
            {
                Directory.CreateDirectory(Program.DataFolder);
                return new GetMyDBConnection.ConnectionInfo { Connection = new SQLiteConnection(GetDBFile()) };
            }
            catch (Exception e)
            {
                return new GetMyDBConnection.ConnectionInfo { ConnException = e };
            }
        }

        public string GetDBFile()
        {
            return Path.Combine(Program.DataFolder, DatabaseHelper.DbFileName);
        }
    }

    /// <summary>
    /// Exported files, in a folder under the data folder.
    /// </summary>
    public class FileDesktop : IFile
    {
        public string GetDirectory()
        {
            return Directory.CreateDirectory(Path.Combine(Program.DataFolder, "Export")).FullName;
        }

        public string GenerateFilespec(string directory, string filename)
        {
            return Path.Combine(directory, filename);
        }

        /// <summary>
        /// A desktop has no download list to register with: the file already stands in the folder.
        /// </summary>
        /// <returns><c>true</c>, if an error occurred (no such file), <c>false</c> otherwise.</returns>
        public bool SetDownload(string fileDir, string fileName, string fileDescription)
        {
            return !File.Exists(Path.Combine(fileDir, fileName));
        }
    }
}
