using SQLite;
using System.Linq;
using PTTracker.Models;

namespace PTTracker.Helpers
{
    /// <summary>
    /// DAL helper that connects to the SQLite database.
    /// </summary>
    public class InitialDBHelper
    {
        /// <summary>
        /// The primary key identifier for our one and only Initial values.
        /// </summary>
        private const int PrimaryKeyId = 1;

        /// <summary>
        /// Initial Constructor
        /// </summary>
        /// <param name="connection">Connection.</param>
        public InitialDBHelper(SQLiteConnection connection)
        {
            // Tables are created before any query can run; the error flag returned here is not
            // checked.
            CreateTables(connection);
        }

        /// <summary>
        /// Create any tables that don't exist.
        /// </summary>
        /// <param name="connection">Connection.</param>
        /// <returns><c>true</c>, if an error occurred, <c>false</c> otherwise.</returns>
        private bool CreateTables(SQLiteConnection connection)
        {
            try
            {
                connection.CreateTable<Consent>();
                connection.CreateTable<OnboardingShow>();
            }
            catch (SQLiteException ex)
            {
                var message = ex.Message;

                if (null != connection)
                {
                    // Undo any transaction the failed CreateTable left open, so the connection can
                    // still be used.
                    if (connection.IsInTransaction)
                    {
                        connection.Rollback();
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the current consent.
        /// </summary>
        /// <returns>The current consent.</returns>
        /// <param name="connection">Connection.</param>
        public Consent GetCurrentConsent(SQLiteConnection connection)
        {
            // Each table holds at most one row, keyed PrimaryKeyId; this is null until the first
            // AddConsent.
            return connection.Table<Consent>().FirstOrDefault(x => x.Id == PrimaryKeyId);
        }

        /// <summary>
        /// Adds the consent.
        /// </summary>
        /// <returns><c>true</c>, if an error occurred, <c>false</c> otherwise.</returns>
        /// <param name="connection">Connection.</param>
        /// <param name="consent">Consent.</param>
        public bool AddConsent(SQLiteConnection connection, Consent consent)
        {
            // Any Id the caller set is overwritten, so the lookup and the write both target the
            // single row.
            consent.Id = PrimaryKeyId;

            // Insert the first time and update after that, so repeated calls never add a second
            // row.
            if (GetCurrentConsent(connection) == null)
            {
                return InsertConsent(connection, consent);
            }
            else
            {
                return UpdateConsent(connection, consent);
            }
        }

        /// <summary>
        /// Inserts the consent.
        /// </summary>
        /// <returns><c>true</c>, if an error occurred, <c>false</c> otherwise.</returns>
        /// <param name="connection">Connection.</param>
        /// <param name="consent">Consent.</param>
        private bool InsertConsent(SQLiteConnection connection, Consent consent)
        {
            try
            {
                // RunInTransaction commits when the action succeeds and rolls back when it throws.
                connection.RunInTransaction(() =>
                {
                    connection.Insert(consent);
                });

                connection.Commit();
            }
            catch (SQLiteException)
            {
                connection.Rollback();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Updates the consent.
        /// </summary>
        /// <returns><c>true</c>, if an error occurred, <c>false</c> otherwise.</returns>
        /// <param name="connection">Connection.</param>
        /// <param name="consent">Consent.</param>
        public bool UpdateConsent(SQLiteConnection connection, Consent consent)
        {
            try
            {
                connection.RunInTransaction(() =>
                {
                    // Re-affirm the Primary key.
                    consent.Id = PrimaryKeyId;

                    // Update matches on the primary key, so it changes nothing when the row does
                    // not exist yet.
                    connection.Update(consent);
                });

                connection.Commit();
            }
            catch (SQLiteException)
            {
                connection.Rollback();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Deletes the consent.
        /// </summary>
        /// <returns><c>true</c>, if an error occurred, <c>false</c> otherwise.</returns>
        /// <param name="connection">Connection.</param>
        public bool DeleteConsent(SQLiteConnection connection)
        {
            try
            {
                connection.RunInTransaction(() =>
                {
                    // Deleting a missing row removes nothing and is not treated as an error.
                    connection.Delete<Consent>(PrimaryKeyId);
                });

                connection.Commit();
            }
            catch (SQLiteException)
            {
                connection.Rollback();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds the onboarding.
        /// </summary>
        /// <returns><c>true</c>, if an error occurred, <c>false</c> otherwise.</returns>
        /// <param name="connection">Connection.</param>
        /// <param name="showOnboardingPage">If set to <c>true</c> show onboarding page.</param>
        /// <param name="currentVersion">Current version.</param>
        public bool AddOnboarding(SQLiteConnection connection, bool showOnboardingPage, string currentVersion)
        {
            // The stored row is fetched and changed in place so that its Id stays PrimaryKeyId.
            var oOldOnboardingShow = GetCurrentOnboardingShow(connection);

            // See if there is any record in the database for onboarding.
            if (null == oOldOnboardingShow)
            {
                var oNewOnboardingShow = new OnboardingShow
                {
                    ShowOnboardPages = showOnboardingPage,
                    AppVersion = currentVersion,
                    UpdateUTC = System.DateTime.UtcNow,
                };

                return InsertOnboardingShow(connection, oNewOnboardingShow);
            }
            else
            {
                oOldOnboardingShow.ShowOnboardPages = showOnboardingPage;
                oOldOnboardingShow.AppVersion = currentVersion;
                // The timestamp is always UTC, whichever branch runs.
                oOldOnboardingShow.UpdateUTC = System.DateTime.UtcNow;

                return UpdateOnboardingShow(connection, oOldOnboardingShow);
            }
        }

        /// <summary>
        /// Gets the current onboarding show.
        /// </summary>
        /// <returns>The current onboarding show.</returns>
        /// <param name="connection">Connection.</param>
        public OnboardingShow GetCurrentOnboardingShow(SQLiteConnection connection)
        {
            return connection.Table<OnboardingShow>().FirstOrDefault(x => x.Id == PrimaryKeyId);
        }

        /// <summary>
        /// Inserts the onboarding show.
        /// </summary>
        /// <returns><c>true</c>, if an error occurred, <c>false</c> otherwise.</returns>
        /// <param name="connection">Connection.</param>
        /// <param name="onboardingShow">Onboarding show.</param>
        private bool InsertOnboardingShow(SQLiteConnection connection, OnboardingShow onboardingShow)
        {
            try
            {
                connection.RunInTransaction(() =>
                {
                    // Update the Primary Key value.
                    onboardingShow.Id = PrimaryKeyId;

                    connection.Insert(onboardingShow);
                });

                connection.Commit();
            }
            catch (SQLiteException)
            {
                connection.Rollback();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Updates the onboarding show.
        /// </summary>
        /// <returns><c>true</c>, if an error occurred, <c>false</c> otherwise.</returns>
        /// <param name="connection">Connection.</param>
        /// <param name="onboardingShow">Onboarding show.</param>
        public bool UpdateOnboardingShow(SQLiteConnection connection, OnboardingShow onboardingShow)
        {
            try
            {
                connection.RunInTransaction(() =>
                {
                    // Update the Primary Key value.
                    onboardingShow.Id = PrimaryKeyId;

                    connection.Update(onboardingShow);
                });

                connection.Commit();
            }
            catch (SQLiteException)
            {
                connection.Rollback();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Deletes the onboarding show.
        /// </summary>
        /// <returns><c>true</c>, if an error occurred, <c>false</c> otherwise.</returns>
        /// <param name="connection">Connection.</param>
        public bool DeleteOnboardingShow(SQLiteConnection connection)
        {
            try
            {
                connection.RunInTransaction(() =>
                {
                    connection.Delete<OnboardingShow>(PrimaryKeyId);
                });

                connection.Commit();
            }
            catch (SQLiteException)
            {
                connection.Rollback();

                return true;
            }

            return false;
        }
    }
}
