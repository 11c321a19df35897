/*
 * Wraps a sqlite-net connection with create, read, update and delete operations for four record
 * types: exercises, exercise programs, program runs and run details. It also offers join queries
 * that add a program or exercise name to each row. Every method takes its connection from the
 * caller and the helper keeps no state, so the constructor only makes sure the tables exist. Most
 * mutating methods run one change through RunInTransaction and return false on success or true
 * when a SQLiteException was caught. InsertExerciseProgramRun instead returns the row's id or -1.
 * DeleteDatabase disposes the connection, so it has to be the last call made on it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PTTracker.Models;
using SQLite;


namespace PTTracker.Helpers
{
    public class DatabaseHelper
    {
        /// <summary>
        /// Runs CreateAllTables on the given connection so the tables exist before any query; a
        /// SQLiteException there is caught inside and the constructor still completes.
        /// </summary>
        public DatabaseHelper(SQLiteConnection connection)
        {
            CreateAllTables(connection);
        }

        /// <summary>
        /// File name for the SQLite database; DeleteDatabase receives the full path separately as
        /// filespec.
        /// </summary>
        public const string DbFileName = "information.db";


        /// <summary>
        /// Creates the four tables in a fixed order and returns false when all succeed; on a
        /// SQLiteException it rolls back any open transaction and returns true, and tables created
        /// before the failing one stay.
        /// </summary>
        private bool CreateAllTables(SQLiteConnection connection)
        {
             try
            {
                connection.CreateTable<Exercise>();
                connection.CreateTable<ExerciseProgram>();
                connection.CreateTable<ExerciseProgramRun>();
                connection.CreateTable<ExerciseProgramRunDetail>();
           }
            catch (SQLiteException ex)
            {
                var errorMessage = ex.Message;

                if (connection != null && connection.IsInTransaction)
                    connection.Rollback();

                return true;
            }
            return false;
        }        
        


        /// <summary>
        /// Each drop has its own try block, so a SQLiteException on one table still lets the later
        /// drops run.
        /// </summary>
        private void DropAllTables( SQLiteConnection connection )
        {
            try
            {
                connection.DropTable<Exercise>();
            }
            catch (SQLiteException ex)
            {
                connection.Rollback();
            }

            try
            {
                connection.DropTable<ExerciseProgram>();
            }
            catch (SQLiteException ex)
            {
                connection.Rollback();
            }

            try
            {
                connection.DropTable<ExerciseProgramRun>();
            }
            catch (SQLiteException ex)
            {
                connection.Rollback();
            }

            try
            {
                connection.DropTable<ExerciseProgramRunDetail>();
            }
            catch (SQLiteException ex)
            {
                connection.Rollback();
            }

        }

        /// <summary>
        /// Deletes the database file and then its "-wal" write-ahead log, skipping either one if
        /// absent. Returns true on the first IOException, and if the main file fails the WAL file
        /// is not attempted; returns false once neither delete failed.
        /// </summary>
        private bool DeleteDatabaseFile(string filespec)
        {
            if (File.Exists(filespec))
            {
                try
                {
                    File.Delete(filespec);
                }
                catch (IOException ex)
                {                    
                    return true;
                }
            }

            var walFilespec = filespec + "-wal";
            if (File.Exists(walFilespec))
            {
                try
                {
                    File.Delete(walFilespec);
                }
                catch (IOException ex)
                {                    
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Loads every exercise row into memory; the identity Select only leads into ToList.
        /// </summary>
        public List<Exercise> GetAllExecerciseData(SQLiteConnection connection)
        {
            List<Exercise> list = connection.Table<Exercise>()
                                    .Select(data => data).ToList();

            return list;
        }

        public int GetAllExerciseCount(SQLiteConnection connection)
        {
            int count = connection.Table<Exercise>().Count();
            return count;
        }

        /// <summary>
        /// Returns the exercise with that Id, or null when there is none.
        /// </summary>
        public Exercise GetExerciseData(SQLiteConnection connection, int id)
        {
             var exericse = connection.Table<Exercise>().FirstOrDefault(t => t.Id == id);
            return exericse;
        }

        /// <summary>
        /// Returns the exercises whose Id appears in ids, in no order tied to ids; unknown ids are
        /// skipped, repeated ids don't repeat rows, and an empty list gives an empty result.
        /// </summary>
        public List<Exercise> GetExerciseDataList(SQLiteConnection connection, List<int> ids)
        {
            List<Exercise> list = connection.Table<Exercise>().Where(t => ids.Contains(t.Id))
              .Select(data => data).ToList();
            return list;
        }

        /// <summary>
        /// Removes every exercise in one transaction; run details that point at those exercises are
        /// left in place and then drop out of GetExerciseProgramRunDetailPlusNames, whose inner
        /// join needs a matching exercise.
        /// </summary>
        public bool DeleteAllExercise(SQLiteConnection connection)
        {
            try
            {
                connection.RunInTransaction(() => { connection.DeleteAll<Exercise>(); });
                connection.Commit();
            }
            catch (SQLiteException ex)
            {
                connection.Rollback();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Deletes by primary key; an id with no row deletes nothing and still returns false.
        /// </summary>
        public bool DeleteExercise(SQLiteConnection connection, int id)
        {
            try
            {
                connection.RunInTransaction(() => { connection.Delete<Exercise>(id); });
                connection.Commit();
            }
            catch (SQLiteException ex)
            {
                connection.Rollback();
                return true;
            }
            return false;
        }

        public bool InsertExercise(SQLiteConnection connection, Exercise Exercise)
        {
            try
            {
                connection.RunInTransaction(() => { connection.Insert(Exercise); });
                connection.Commit();
            }
            catch (SQLiteException ex)
            {
                connection.Rollback();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Update finds the row by the object's primary key, so Exercise.Id must name a stored row;
        /// otherwise nothing changes and false is still returned.
        /// </summary>
        public bool UpdateExercise(SQLiteConnection connection, Exercise Exercise)
        {
            try
            {
                connection.RunInTransaction(() => { connection.Update(Exercise); });
                connection.Commit();
            }
            catch (SQLiteException ex)
            {
                connection.Rollback();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Counts exercises whose Name equals name exactly; 0 means no such exercise.
        /// </summary>
        public int GetExerciseNameCount(SQLiteConnection connection, string name)
        {
            var count = connection.Table<Exercise>().Where(x => (x.Name == name)).Count();
            return count;
        }

        /// <summary>
        /// Projects only the Name column, one entry per row, so a name shared by two exercises
        /// appears twice.
        /// </summary>
        public List<string> GetExerciseNames(SQLiteConnection connection)
        {
            List<string> list = connection.Table<Exercise>()
                                    .Select(ex => ex.Name).ToList();
            return list;
        }


        public List<ExerciseProgram> GetAllExerciseProgramData(SQLiteConnection connection)
        {
            List<ExerciseProgram> list = connection.Table<ExerciseProgram>()
                                    .Select(data => data).ToList();

            return list;
        }


        /// <summary>
        /// Returns the program with that Id, or null when there is none.
        /// </summary>
        public ExerciseProgram GetExerciseProgramData(SQLiteConnection connection, int id)
        {
            var program = connection.Table<ExerciseProgram>().FirstOrDefault(t => t.Id == id);
            return program;
        }

        /// <summary>
        /// Runs that point at the removed programs stay, but GetExerciseProgramRunPlusNames no
        /// longer returns them because its inner join needs a matching program.
        /// </summary>
        public bool DeleteAllExerciseProgram(SQLiteConnection connection)
        {
            try
            {
                connection.RunInTransaction(() => { connection.DeleteAll<ExerciseProgram>(); });
                connection.Commit();
            }
            catch (SQLiteException ex)
            {
                connection.Rollback();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Deletes one program by Id; runs referring to it are not touched.
        /// </summary>
        public bool DeleteExerciseProgram(SQLiteConnection connection, int id)
        {
            try
            {
                connection.RunInTransaction(() => { connection.Delete<ExerciseProgram>(id); });
                connection.Commit();
            }
            catch (SQLiteException ex)
            {
                connection.Rollback();
                return true;
            }
            return false;
        }

        public bool InsertExerciseProgram(SQLiteConnection connection, ExerciseProgram program)
        {
            try
            {
                connection.RunInTransaction(() => { connection.Insert(program); });
                connection.Commit();
            }
            catch (SQLiteException ex)
            {
                connection.Rollback();
                return true;
            }
            return false;
        }

        public bool UpdateExerciseProgram(SQLiteConnection connection, ExerciseProgram program)
        {
            try
            {
                connection.RunInTransaction(() => { connection.Update(program); });
                connection.Commit();
            }
            catch (SQLiteException ex)
            {
                connection.Rollback();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Counts programs whose Name equals name exactly.
        /// </summary>
        public int GetExerciseProgramNameCount(SQLiteConnection connection, string name)
        {
            var count = connection.Table<ExerciseProgram>().Where(x => (x.Name == name)).Count();
            return count;
        }

        /// <summary>
        /// Builds a List and hands it back typed as IList.
        /// </summary>
        public IList<string> GetExerciseProgramNames(SQLiteConnection connection)
        {
            List<string> list = connection.Table<ExerciseProgram>()
                                    .Select(ex => ex.Name).ToList();
            return list;
        }


        public List<ExerciseProgramRun> GetAllExerciseProgramRunData(SQLiteConnection connection)
        {
            List<ExerciseProgramRun> list = connection.Table<ExerciseProgramRun>()
                                    .Select(data => data).ToList();

            return list;
        }

        public ExerciseProgramRun GetExerciseProgramRunData(SQLiteConnection connection, int id)
        {
            var programrun = connection.Table<ExerciseProgramRun>().FirstOrDefault(t => t.Id == id);
            return programrun;
        }

        /// <summary>
        /// Removes all runs but none of their detail rows.
        /// </summary>
        public bool DeleteAllExerciseProgramRun(SQLiteConnection connection)
        {
            try
            {
                connection.RunInTransaction(() => { connection.DeleteAll<ExerciseProgramRun>(); });
                connection.Commit();
            }
            catch (SQLiteException ex)
            {
                connection.Rollback();
                return true;
            }
            return false;
        }

        public bool DeleteExerciseProgramRun(SQLiteConnection connection, int id)
        {
            try
            {
                connection.RunInTransaction(() => { connection.Delete<ExerciseProgramRun>(id); });
                connection.Commit();
            }
            catch (SQLiteException ex)
            {
                connection.Rollback();
                return true;
            }
            return false;
        }

        /// <summary>
        /// After the insert, reads Id back from the same object that was passed to Insert, which a
        /// caller can then store as ExerciseProgramRunId on detail rows. Failure returns -1 rather
        /// than the true flag the other methods use.
        /// </summary>
        public int InsertExerciseProgramRun(SQLiteConnection connection, ExerciseProgramRun program)
        {
            try
            {
                connection.RunInTransaction(() => { connection.Insert(program); });
                connection.Commit();
            }
            catch (SQLiteException ex)
            {
                connection.Rollback();
                return -1;
            }
            return program.Id;
        }

        public bool UpdateExerciseProgramRun(SQLiteConnection connection, ExerciseProgramRun program)
        {
            try
            {
                connection.RunInTransaction(() => { connection.Update(program); });
                connection.Commit();
            }
            catch (SQLiteException ex)
            {
                connection.Rollback();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Joins programs with the single run whose Id is id, matching run.ExerciseProgramId to
        /// program Id, and takes the program name. For example, run 7 with ExerciseProgramId 3
        /// yields program 3's name. Returns "" when no run has that id, its program row is gone, or
        /// the name is null or empty.
        /// </summary>
        public string GetProgramNameFromExerciseProgramRun( SQLiteConnection connection, int id )
        {
            var s = connection.Table<ExerciseProgram>().Join(
                connection.Table<ExerciseProgramRun>().Where(run => run.Id == id),
                pgm => pgm.Id,
                run => run.ExerciseProgramId,
                (pgm, run) => pgm.Name
            ).FirstOrDefault();

            if (s == null || string.IsNullOrEmpty(s))
                return "";

            return s;
        }

        /// <summary>
        /// Counts runs that use the given program; 0 means no run refers to it.
        /// </summary>
        public int GetExerciseProgramRunCountOfExerciseProgramId(SQLiteConnection connection, int exerciseProgramId)
        {
            var count = connection.Table<ExerciseProgramRun>().Where(x => (x.ExerciseProgramId == exerciseProgramId)).Count();
            return count;
        }

        /// <summary>
        /// Returns runs that started at or after startDateTime, newest start first.
        /// </summary>
        public List<ExerciseProgramRun> GetExerciseProgramRuns(SQLiteConnection connection, DateTime startDateTime )
        {
            var list = connection.Table<ExerciseProgramRun>().Where(x => (x.RunDateTimeStart >= startDateTime))
                .OrderByDescending(e => e.RunDateTimeStart).ToList();

            return list;
        }

        /// <summary>
        /// Inner-joins each run with its program, keeps runs starting at or after startDateTime,
        /// orders newest first, and copies the run fields plus the program Name into
        /// ExerciseProgramRunPlus. Unlike GetExerciseProgramRuns, it leaves out runs whose program
        /// row is missing.
        /// </summary>
        public List<ExerciseProgramRunPlus> GetExerciseProgramRunPlusNames(SQLiteConnection connection, DateTime startDateTime)
        {
            var list = connection.Table<ExerciseProgramRun>().Join(
                connection.Table<ExerciseProgram>(),
                run => run.ExerciseProgramId,
                pgm => pgm.Id,
                (run, pgm) => new { run, pgm })
                .Where( e => e.run.RunDateTimeStart >= startDateTime )
                .OrderByDescending(e => e.run.RunDateTimeStart)
                .Select(e => new ExerciseProgramRunPlus
                {
                    Id = e.run.Id,
                    ExerciseProgramId = e.run.ExerciseProgramId,
                    RunDateTimeStart = e.run.RunDateTimeStart,
                    PainLevelStart = e.run.PainLevelStart,
                    RunDateTimeEnd = e.run.RunDateTimeEnd,
                    PainLevelEnd = e.run.PainLevelEnd,
                    Name = e.pgm.Name,
                })
            .ToList();

            return list;
        }

        public List<ExerciseProgramRunDetail> GetAllExerciseProgramRunDetailData(SQLiteConnection connection)
        {
            List<ExerciseProgramRunDetail> list = connection.Table<ExerciseProgramRunDetail>()
                                    .Select(data => data).ToList();

            return list;
        }

        public ExerciseProgramRunDetail GetExerciseProgramRunDetailData(SQLiteConnection connection, int id)
        {
            var detail = connection.Table<ExerciseProgramRunDetail>().FirstOrDefault(t => t.Id == id);
            return detail;
        }

        /// <summary>
        /// Returns the details of run id in ascending Id order;
        /// DeleteExerciseProgramRunDetailForRun uses it to find the rows to delete.
        /// </summary>
        public List<ExerciseProgramRunDetail> GetExerciseProgramRunDetailsOrderById(SQLiteConnection connection, int id)
        { 
            List<ExerciseProgramRunDetail> list = connection.Table<ExerciseProgramRunDetail>().Where( t => t.ExerciseProgramRunId == id )
                                    .Select(data => data)
                                    .OrderBy( e => e.Id )
                                    .ToList();

            return list;
        }

        /// <summary>
        /// Sorts the run's details by DateTimeFinished, latest first, and breaks ties by ascending
        /// Id so rows with equal finish times keep a fixed order.
        /// </summary>
        public List<ExerciseProgramRunDetail> GetExerciseProgramRunDetailsOrderByFinish(SQLiteConnection connection, int runId)
        {
            var list = connection.Table<ExerciseProgramRunDetail>().Where(x => (x.ExerciseProgramRunId == runId)).OrderByDescending(e => e.DateTimeFinished)
                .ThenBy( e => e.Id ).ToList();

            return list;
        }

        /// <summary>
        /// Uses the same filter and order as GetExerciseProgramRunDetailsOrderByFinish, but
        /// inner-joins Exercise to fill ExerciseName, so details whose exercise row is gone are
        /// left out.
        /// </summary>
        public List<ExerciseProgramRunDetailPlus> GetExerciseProgramRunDetailPlusNames(SQLiteConnection connection, int runId)
        {
            var list = connection.Table<ExerciseProgramRunDetail>().Join(
                connection.Table<Exercise>(),
                det => det.ExerciseId,
                exe => exe.Id,
                ( det, exe ) => new { det, exe })
                .Where( e => e.det.ExerciseProgramRunId == runId)
                .OrderByDescending(e => e.det.DateTimeFinished)
                .ThenBy(e => e.det.Id)
                .Select(e => new ExerciseProgramRunDetailPlus
                {
                    Id = e.det.Id,
                    ExerciseProgramRunId = e.det.ExerciseProgramRunId,
                    ExerciseId = e.det.ExerciseId,
                    Initial = e.det.Initial,
                    Completed = e.det.Completed,
                    Skipped = e.det.Skipped,
                    Partial = e.det.Partial,
                    DateTimeFinished = e.det.DateTimeFinished,                    
                    ExerciseName = e.exe.Name,
                })
            .ToList();

            return list;
        }

        /// <summary>
        /// Returns the run's details that still have Initial set to true.
        /// </summary>
        public List<ExerciseProgramRunDetail> GetAllProgramRunDetailDataForRunInInitialState(SQLiteConnection connection, int id)
        {
            List<ExerciseProgramRunDetail> list = connection.Table<ExerciseProgramRunDetail>().Where(t => t.ExerciseProgramRunId == id)
                                                  .Where(t => t.Initial == true)
                                                  .Select(data => data).ToList();
            return list;
        }

        /// <summary>
        /// Removes every detail row of every run in one transaction.
        /// </summary>
        public bool DeleteAllExerciseProgramRunDetail(SQLiteConnection connection)
        {
            try
            {
                connection.RunInTransaction(() => { connection.DeleteAll<ExerciseProgramRunDetail>(); });
                connection.Commit();
            }
            catch (SQLiteException ex)
            {
                connection.Rollback();
                return true;
            }
            return false;
        }

        public bool DeleteExerciseProgramRunDetail(SQLiteConnection connection, int id)
        {
            try
            {
                connection.RunInTransaction(() => { connection.Delete<ExerciseProgramRunDetail>(id); });
                connection.Commit();
            }
            catch (SQLiteException ex)
            {
                connection.Rollback();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Loads the run's detail rows and deletes each one by Id inside one transaction, so
        /// RunInTransaction rolls the whole batch back if a delete throws. A run with no details
        /// deletes nothing and returns false, and the run row itself is kept.
        /// </summary>
        public bool DeleteExerciseProgramRunDetailForRun(SQLiteConnection connection, int id)
        {
            try
            {
                connection.RunInTransaction(() =>
                {
                    var exs = GetExerciseProgramRunDetailsOrderById(connection, id );
                    foreach( var e in exs )
                    {
                        connection.Delete<ExerciseProgramRunDetail>(e.Id);
                    }
                });
                connection.Commit();
            }
            catch (SQLiteException ex)
            {
                connection.Rollback();
                return true;
            }
            return false;
        }

        public bool InsertExerciseProgramRunDetail(SQLiteConnection connection, ExerciseProgramRunDetail program)
        {
            try
            {
                connection.RunInTransaction(() => { connection.Insert(program); });
                connection.Commit();
            }
            catch (SQLiteException ex)
            {
                connection.Rollback();
                return true;
            }
            return false;
        }

        public bool UpdateExerciseProgramRunDetail(SQLiteConnection connection, ExerciseProgramRunDetail program)
        {
            try
            {
                connection.RunInTransaction(() => { connection.Update(program); });
                connection.Commit();
            }
            catch (SQLiteException ex)
            {
                connection.Rollback();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Counts detail rows across all runs that refer to exerciseId.
        /// </summary>
        public int GetExerciseRunCountOfExerciseId(SQLiteConnection connection, int exerciseId)
        {
            var count = connection.Table<ExerciseProgramRunDetail>().Where(x => (x.ExerciseId == exerciseId)).Count();
            return count;
        }

        /// <summary>
        /// Deletes details and runs in one transaction, so either both are cleared or neither is.
        /// Only on success does it vacuum the file, and the vacuum result is not checked.
        /// </summary>
        public bool DeleteAllExerciseProgramRunData(SQLiteConnection connection)
        {
            try
            {
                connection.RunInTransaction(() => {
                    connection.DeleteAll<ExerciseProgramRunDetail>();
                    connection.DeleteAll<ExerciseProgramRun>();
                    });
                connection.Commit();
            }
            catch (SQLiteException ex)
            {
                connection.Rollback();
                return true;
            }
            VacuumIt(connection);
            return false;
        }

        /// <summary>
        /// Clears run data first through its own transaction and vacuum, then programs and
        /// exercises in a second transaction, so rows that refer to others go before the rows they
        /// refer to. If the second transaction fails, the runs and details are already gone.
        /// </summary>
        public bool DeleteAllExerciseData(SQLiteConnection connection)
        {
            try
            {
                DeleteAllExerciseProgramRunData(connection);

                connection.RunInTransaction(() => {
                    connection.DeleteAll<ExerciseProgram>();
                    connection.DeleteAll<Exercise>();
                });
                connection.Commit();
            }
            catch (SQLiteException ex)
            {
                connection.Rollback();
                return true;
            }
            VacuumIt(connection);
            return false;
        }

        /// <summary>
        /// Drops the tables, vacuums and disposes the caller's connection, then deletes the file
        /// and its WAL file. The result is DeleteDatabaseFile's: true if an IOException stopped a
        /// delete.
        /// </summary>
        public bool DeleteDatabase(SQLiteConnection connection, string filespec)
        {
            DropAllTables( connection );

            connection.Commit();
            VacuumIt(connection);
            connection.Dispose();

            connection = null;

            return DeleteDatabaseFile(filespec);
        }

        /// <summary>
        /// Executes SQLite VACUUM, which rebuilds the file to reclaim space freed by deletes.
        /// VACUUM fails inside an open transaction, so the callers here run it only after their
        /// transaction has ended. Returns true on a SQLiteException.
        /// </summary>
        public bool VacuumIt(SQLiteConnection connection)
        {
            SQLiteCommand cm;
            try
            {
                cm = connection.CreateCommand("vacuum;");
                cm.ExecuteNonQuery();
            }
            catch (SQLiteException ex)
            {
                var m = ex.Message;
                return true;
            }
            return false;
        }
    }
}
