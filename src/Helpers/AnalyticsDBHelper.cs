using System.Linq;
using SQLite;

using PTTracker.Models;

namespace PTTracker.Helpers
{
	/// <summary>
	/// Databasehelper for Analytics code
	/// </summary>
	public class AnalyticsDBHelper
	{
		/// <summary>
		/// Every table here holds its data under this one key; the Add methods force it so repeated
		/// saves land on the same row instead of adding new ones.
		/// </summary>
		const int primaryKeyId = 1;

		/// <summary>
		/// Creates both tables on construction so the Get methods below can query them straight
		/// away; CreateTable leaves an existing table in place.
		/// </summary>
		public AnalyticsDBHelper(SQLiteConnection connection)
		{
			CreateTables(connection);
		}


		#region Create new tables/delete tables
		/// <summary>
		/// Returns true when creation failed and false on success, the same convention as the other
		/// methods in this class.
		/// </summary>
		private bool CreateTables(SQLiteConnection connection)
		{
			try
			{
				connection.CreateTable<SendCrashReporting>();
				connection.CreateTable<SendAnalytics>();
			}
			catch (SQLiteException ex)
			{
				string message = ex.Message;

				// A failure part way through may leave a transaction open on the shared
				// connection; rolling back stops later statements from joining it.
				if (connection != null && connection.IsInTransaction == true)
				{
					//if we are in a transaction while getting an error, rollback
					connection.Rollback();
				}
				return true;
			}
			return false;
		}
		#endregion

		#region Crash Reporting methods

		public SendCrashReporting GetCurrentCrashReporting(SQLiteConnection connection)
		{
			//the id =1 is the same for all tables
			return connection.Table<SendCrashReporting>().FirstOrDefault(x => x.Id == primaryKeyId);
		}

		/// <summary>
		/// Upsert: Id is forced to 1 before the lookup, so the first call inserts and later calls
		/// update. Returns true on failure, false on success.
		/// </summary>
		public bool AddCrashReporting(SQLiteConnection connection, SendCrashReporting crashReporting)
		{
			crashReporting.Id = primaryKeyId;
			var current = GetCurrentCrashReporting(connection);
			if (current == null)
			{
				return InsertCrashReporting(connection, crashReporting);
			}
			return UpdateCrashReporting(connection, crashReporting);
		}

		private bool InsertCrashReporting(SQLiteConnection connection, SendCrashReporting crashReporting)
		{
			try
			{
				connection.RunInTransaction(() =>
				{
					connection.Insert(crashReporting);
				});
				connection.Commit();
			}
			catch (SQLiteException)
			{
				// Something has gone wrong, lets make sure we don't save our changes.
				connection.Rollback();
				return true;
			}

			return false;
		}

		public bool UpdateCrashReporting(SQLiteConnection connection, SendCrashReporting crashReporting)
		{
			try
			{
				connection.RunInTransaction(() =>
				{
					// Id is reset here as well, so a caller passing an object with another Id
					// still targets the single row.
					crashReporting.Id = primaryKeyId;
					connection.Update(crashReporting);
				});
				connection.Commit();
			}
			catch (SQLiteException)
			{
				// Something has gone wrong, lets make sure we don't save our changes.
				connection.Rollback();
				return true;
			}

			return false;
		}

		/// <summary>
		/// Removes the row with key 1; with no such row nothing is deleted.
		/// </summary>
		public bool DeleteCrashReporting(SQLiteConnection connection)
		{
			try
			{
				connection.RunInTransaction(() =>
				{
					connection.Delete<SendCrashReporting>(primaryKeyId);
				});
				connection.Commit();
			}
			catch (SQLiteException)
			{
				// Something has gone wrong, lets make sure we don't save our changes.
				connection.Rollback();
				return true;
			}

			return false;
		}

		#endregion

		#region Analytics methods
		public SendAnalytics GetCurrentAnalytics(SQLiteConnection connection)
		{
			return connection.Table<SendAnalytics>().FirstOrDefault(x => x.Id == primaryKeyId);
		}

		/// <summary>
		/// Same upsert as AddCrashReporting: Id forced to 1, insert when absent, otherwise update;
		/// true means failure.
		/// </summary>
		public bool AddAnalytics(SQLiteConnection connection, SendAnalytics analytics)
		{
			analytics.Id = primaryKeyId;
			var current = GetCurrentAnalytics(connection);
			if (current == null)
			{
				return InsertAnalytics(connection, analytics);
			}
			return UpdateAnalytics(connection, analytics);
		}

		private bool InsertAnalytics(SQLiteConnection connection, SendAnalytics analytics)
		{
			try
			{
				connection.RunInTransaction(() =>
				{
					connection.Insert(analytics);
				});
				connection.Commit();
			}
			catch (SQLiteException)
			{
				// Something has gone wrong, lets make sure we don't save our changes.
				connection.Rollback();
				return true;
			}

			return false;
		}

		public bool UpdateAnalytics(SQLiteConnection connection, SendAnalytics analytics)
		{
			try
			{
				connection.RunInTransaction(() =>
				{
					analytics.Id = primaryKeyId;
					connection.Update(analytics);
				});
				connection.Commit();
			}
			catch (SQLiteException)
			{
				// Something has gone wrong, lets make sure we don't save our changes.
				connection.Rollback();
				return true;
			}

			return false;
		}

		public bool DeleteAnalytics(SQLiteConnection connection)
		{
			try
			{
				connection.RunInTransaction(() =>
				{
					connection.Delete<SendAnalytics>(primaryKeyId);
				});
				connection.Commit();
			}
			catch (SQLiteException)
			{
				// Something has gone wrong, lets make sure we don't save our changes.
				connection.Rollback();
				return true;
			}

			return false;
		}
		#endregion
	}
}
