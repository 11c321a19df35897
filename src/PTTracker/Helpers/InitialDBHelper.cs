using System;
using System.Linq;

using SQLite;
using PTTracker.Models;

namespace PTTracker.Helpers
{
	/// <summary>
	/// Databasehelper for InitialDBHelper database
	/// </summary>
	public class InitialDBHelper
	{
		const int primaryKeyId = 1;

		public InitialDBHelper(SQLiteConnection connection)
		{
			CreateTables(connection);
		}


		#region Create new tables/delete tables
		private bool CreateTables(SQLiteConnection connection)
		{
			try
			{
				connection.CreateTable<Consent>();
				connection.CreateTable<OnboardingShow>();
			}
			catch (SQLiteException ex)
			{
				string message = ex.Message;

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

		#region CRUD Consent methods

		public Consent GetCurrentConsent(SQLiteConnection connection)
		{
			//the id =1 is the same for all tables
			return connection.Table<Consent>().FirstOrDefault(x => x.Id == primaryKeyId);
		}

		public bool AddConsent(SQLiteConnection connection, Consent consent)
		{
			consent.Id = primaryKeyId;
			var current = GetCurrentConsent(connection);
			if (current == null)
			{
				return InsertConsent(connection, consent);
			}
			return UpdateConsent(connection, consent);
		}

		private bool InsertConsent(SQLiteConnection connection, Consent consent)
		{
			try
			{
				connection.RunInTransaction(() =>
				{
					connection.Insert(consent);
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

		public bool UpdateConsent(SQLiteConnection connection, Consent consent)
		{
			try
			{
				connection.RunInTransaction(() =>
				{
					consent.Id = primaryKeyId;
					connection.Update(consent);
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

		public bool DeleteConsent(SQLiteConnection connection)
		{
			try
			{
				connection.RunInTransaction(() =>
				{
					connection.Delete<Consent>(primaryKeyId);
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


		#region CRUD Onboarding methods

		public OnboardingShow GetCurrentOnboardingShow(SQLiteConnection connection)
		{
			//the id =1 is the same for all tables
			return connection.Table<OnboardingShow>().FirstOrDefault(x => x.Id == primaryKeyId);
		}

		public bool AddOnboarding(SQLiteConnection connection, bool showOnboarding, string currentVersion)
		{
			var current = GetCurrentOnboardingShow(connection);
			if (current == null)
			{
				var showOnboard = new OnboardingShow
				{
					Id = primaryKeyId,
					ShowOnboardPages = showOnboarding,
					UpdateUTC = DateTime.UtcNow,
					AppVersion = currentVersion
				};
				return InsertOnboardingShow(connection,showOnboard);
			}
			return UpdateOnboardingShow(connection,current);
		}


		//plain add of show showboarding
		private bool InsertOnboardingShow(SQLiteConnection connection, OnboardingShow onboarding)
		{
			try
			{
				connection.RunInTransaction(() =>
				{
					connection.Insert(onboarding);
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

		//update the existing parameters
		public bool UpdateOnboardingShow(SQLiteConnection connection, OnboardingShow Onboarding)
		{
			try
			{
				connection.RunInTransaction(() =>
				{
					Onboarding.Id = primaryKeyId;
					connection.Update(Onboarding);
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

		public bool DeleteOnboardingShow(SQLiteConnection connection)
		{
			try
			{
				connection.RunInTransaction(() =>
				{
					connection.Delete<OnboardingShow>(primaryKeyId);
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
