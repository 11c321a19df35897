using System;
using SQLite;
using Xamarin.Forms;

using PTTracker.Helpers;

namespace PTTracker.Services
{
	/// <summary>
	/// Gets the connection to the database from the platform's ISQLite.
	/// </summary>
	public class GetMyDBConnection
	{
		/// <summary>
		/// What the platform hands back: the connection, or the exception that kept it from opening.
		/// </summary>
		public class ConnectionInfo
		{
			public SQLiteConnection Connection { get; set; }
			public Exception ConnException { get; set; }
		}

		public GetMyDBConnection()
		{
			// The ISQLite service must be registered on the platform; a failed open comes back as
			// ConnException, not as a thrown exception.
			var info = DependencyService.Get<ISQLite>().GetConnection();
			// Null when the open failed; callers check this or ConnException before using it.
			Connection = info.Connection;
			ConnException = info.ConnException;
		}

		/// <summary>
		/// The open connection, or null when it could not be opened.
		/// </summary>
		public SQLiteConnection Connection { get; private set; }

		/// <summary>
		/// Why the connection could not be opened.
		/// </summary>
		public Exception ConnException { get; private set; }
	}
}
