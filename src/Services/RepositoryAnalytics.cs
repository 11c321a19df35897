/*
 * Passes crash-reporting and analytics consent records between callers and AnalyticsDBHelper, one
 * record type per region. Get and Delete forward straight to the helper. Add and Update build a
 * SendCrashReporting or SendAnalytics record and hand it to the helper with the same connection,
 * returning the helper's bool unchanged. Add methods stamp the record with the current UTC time,
 * while Update methods take the time from the caller.
 */
using System;
using SQLite;

using PTTracker.Helpers;
using PTTracker.Models;

namespace PTTracker.Services
{
	public class RepositoryAnalytics : IRepositoryAnalytics
	{
		private AnalyticsDBHelper _dBHelper;
		private SQLiteConnection _sqliteconnection;


		public RepositoryAnalytics(SQLiteConnection connection)
		{
			_sqliteconnection = connection;
			// The helper is given the connection here, and every call below passes the same
			// connection again.
			_dBHelper = new AnalyticsDBHelper(_sqliteconnection);   //Instantiate a database repository
		}

		#region Crash Reporting methods
		public SendCrashReporting GetCrashReporting()
		{
			return _dBHelper.GetCurrentCrashReporting(_sqliteconnection);
		}

		public bool AddCrashReporting(bool include, string currentVersion)
		{
			var crashReporting = new SendCrashReporting
			{
				IncludeSending = include,
				UpdateUTC = DateTime.UtcNow,
				AppVersion = currentVersion
			};
			return _dBHelper.AddCrashReporting(_sqliteconnection, crashReporting);
		}

		public bool UpdateCrashReporting(bool include, DateTime currentDate, string currentVersion)
		{
			var crashReporting = new SendCrashReporting
			{
				IncludeSending = include,
				UpdateUTC = currentDate,
				AppVersion = currentVersion
			};
			return _dBHelper.UpdateCrashReporting(_sqliteconnection, crashReporting);
		}

		public bool DeleteCrashReporting()
		{
			return _dBHelper.DeleteCrashReporting(_sqliteconnection);
		}
		#endregion

		#region Analytics methods
		public SendAnalytics GetAnalytics()
		{
			return _dBHelper.GetCurrentAnalytics(_sqliteconnection);
		}

		public bool AddAnalytics(bool include, string currentVersion)
		{
			// Each add draws a fresh Guid, so the stored record gets a new UniqueId every time it
			// is added.
			var analytics = new SendAnalytics
			{
				IncludeSending = include,
				UpdateUTC = DateTime.UtcNow,
				AppVersion = currentVersion,
				UniqueId = Guid.NewGuid()
			};
			return _dBHelper.AddAnalytics(_sqliteconnection, analytics);
		}

		public bool UpdateAnalytics(bool include, DateTime currentDate, string currentVersion, Guid guid)
		{
			// The caller's guid is written back, so an update keeps the UniqueId that the add
			// created.
			var analytics = new SendAnalytics
			{
				IncludeSending = include,
				UpdateUTC = currentDate,
				AppVersion = currentVersion,
				UniqueId = guid
			};
			return _dBHelper.UpdateAnalytics(_sqliteconnection, analytics);
		}

		public bool DeleteAnalytics()
		{
			return _dBHelper.DeleteAnalytics(_sqliteconnection);
		}
		#endregion
	}
}
