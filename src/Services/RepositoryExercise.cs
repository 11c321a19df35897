/*
 * Exposes storage for exercises, exercise programs, program runs and run details through one
 * repository object by forwarding each call to a DatabaseHelper built in the constructor. Both
 * fields are set once there and then shared by every method: the same SQLiteConnection is passed
 * as the first argument on each forwarded call, so it must be usable before any method runs. The
 * few methods with logic of their own turn helper counts into yes/no answers or build a diagnostic
 * string about the connection.
 */
using System;
using System.Collections.Generic;

using SQLite;
using PTTracker.Models;
using PTTracker.Services;
using PTTracker.Helpers;

namespace PTTracker.Services
{
	public class RepositoryExercise : IRepositoryExercise
	{
		/// <summary>
		/// Created from _sqliteconnection in the constructor; every data method goes through it.
		/// </summary>
		private DatabaseHelper _databaseHelper;
		private SQLiteConnection _sqliteconnection;

		public RepositoryExercise(SQLiteConnection connection)
		{
			_sqliteconnection = connection;
			_databaseHelper = new DatabaseHelper(_sqliteconnection);   //Instantiate a database repository
		}

		/// <summary>
		/// Returns a diagnostic text instead of throwing: " pointer is null?" when the connection
		/// is null, " handle is null?" when the connection has no handle, and otherwise the
		/// handle's own ToString text.
		/// </summary>
		public string GetConnectionHandlePtr()
		{
			string result = " pointer is null?";
			if (_sqliteconnection != null)
			{
				if (_sqliteconnection.Handle != null)
				{
					result = _sqliteconnection.Handle.ToString();
				}
				else
				{
					result = " handle is null?";
				}
			}
			return result;
		}


		public void DeleteAllExercise()
		{
			_databaseHelper.DeleteAllExercise(_sqliteconnection);
		}


		public void DeleteExercise(int id)
		{
			_databaseHelper.DeleteExercise(_sqliteconnection, id);
		}

		/// <summary>
		/// Returns the list the helper builds; the repository adds no filtering or ordering of its
		/// own.
		/// </summary>
		public List<Exercise> GetAllExerciseData()
		{
			return _databaseHelper.GetAllExecerciseData(_sqliteconnection);
		}


		public Exercise GetExerciseData(int id)
		{
			return _databaseHelper.GetExerciseData(_sqliteconnection, id);
		}

		public List<Exercise> GetExerciseDataList(List<int> ids)
		{
			return _databaseHelper.GetExerciseDataList(_sqliteconnection, ids);
		}

		public void InsertExercise(Exercise exercise)
		{
			_databaseHelper.InsertExercise(_sqliteconnection, exercise);
		}

		public void UpdateExercise(Exercise exercise)
		{
			_databaseHelper.UpdateExercise(_sqliteconnection, exercise);
		}

		/// <summary>
		/// Returns true only when the helper counts zero matches for the name, meaning it is free
		/// to use; any positive count gives false, so with one stored match the result is false.
		/// </summary>
		public bool ValidateExerciseName(string name)
		{
			bool result = true;
			if (_databaseHelper.GetExerciseNameCount(_sqliteconnection, name) > 0)
			{
				result = false;
			}
			return result;
		}

		public IList<string> GetExerciseNameForValidation()
		{
			return _databaseHelper.GetExerciseNames(_sqliteconnection);
		}

		/// <summary>
		/// Makes the same helper call as GetExerciseData, so the two methods give the same result
		/// for an id.
		/// </summary>
		public Exercise GetExercise(int id)
		{
			return _databaseHelper.GetExerciseData(_sqliteconnection, id);
		}

		public int GetAllExerciseDataCount()
		{
			return _databaseHelper.GetAllExerciseCount(_sqliteconnection);
		}

		#region ####################    ExerciseProgram related methods    ##################
		public bool DeleteAllExerciseProgram()
		{
			return _databaseHelper.DeleteAllExerciseProgram(_sqliteconnection);
		}


		public bool DeleteExerciseProgram(int id)
		{
			return _databaseHelper.DeleteExerciseProgram(_sqliteconnection, id);
		}

		public List<ExerciseProgram> GetAllExerciseProgramData()
		{
			return _databaseHelper.GetAllExerciseProgramData(_sqliteconnection);
		}


		public ExerciseProgram GetExerciseProgramData(int id)
		{
			return _databaseHelper.GetExerciseProgramData(_sqliteconnection, id);
		}

		public bool InsertExerciseProgram(ExerciseProgram program)
		{
			return _databaseHelper.InsertExerciseProgram(_sqliteconnection, program);
		}

		public bool UpdateExerciseProgram(ExerciseProgram program)
		{
			return _databaseHelper.UpdateExerciseProgram(_sqliteconnection, program);
		}

		/// <summary>
		/// Same rule as ValidateExerciseName, applied to program names: zero matches gives true,
		/// any positive count gives false.
		/// </summary>
		public bool ValidateExerciseProgramName(string name)
		{
			bool result = true;
			if (_databaseHelper.GetExerciseProgramNameCount(_sqliteconnection, name) > 0)
			{
				result = false;
			}
			return result;
		}

		public IList<string> GetExerciseProgramNameForValidation()
		{
			return _databaseHelper.GetExerciseProgramNames(_sqliteconnection);
		}

		#endregion
		#region ####################  ExerciseProgramRun methods    ##########################

		public List<ExerciseProgramRun> GetAllProgramRunData()
		{
			return _databaseHelper.GetAllExerciseProgramRunData(_sqliteconnection);
		}

		public ExerciseProgramRun GetProgramRunData(int id)
		{
			return _databaseHelper.GetExerciseProgramRunData(_sqliteconnection, id);
		}

		public bool DeleteAllProgramRun()
		{
			return _databaseHelper.DeleteAllExerciseProgramRun(_sqliteconnection);
		}

		public bool DeleteProgramRun(int id)
		{
			return _databaseHelper.DeleteExerciseProgramRun(_sqliteconnection, id);
		}

		/// <summary>
		/// Unlike the other writes in this class, this one hands back the helper's int result
		/// rather than a bool.
		/// </summary>
		public int InsertProgramRun(ExerciseProgramRun programRun)
		{
			return _databaseHelper.InsertExerciseProgramRun(_sqliteconnection, programRun);
		}

		public bool UpdateProgramRun(ExerciseProgramRun programRun)
		{
			return _databaseHelper.UpdateExerciseProgramRun(_sqliteconnection, programRun);
		}

		public string GetProgramNameFromExerciseProgramRun(int id)
		{
			return _databaseHelper.GetProgramNameFromExerciseProgramRun(_sqliteconnection, id);
		}

		/// <summary>
		/// The repository applies no date logic of its own; startDateTime goes to the helper
		/// unchanged, here and in GetExerciseProgramRunPlusNames.
		/// </summary>
		public List<ExerciseProgramRun> GetExerciseProgramRuns(DateTime startDateTime)
		{
			return _databaseHelper.GetExerciseProgramRuns(_sqliteconnection, startDateTime);
		}

		public List<ExerciseProgramRunPlus> GetExerciseProgramRunPlusNames(DateTime startDateTime)
		{
			return _databaseHelper.GetExerciseProgramRunPlusNames(_sqliteconnection, startDateTime);
		}

		/// <summary>
		/// True when the helper counts one or more runs for this program id, false when the count
		/// is zero.
		/// </summary>
		public bool IsExerciseProgramIdExistInProgramRun(int exerciseProgramId)
		{
			bool isExist = false;
			if (_databaseHelper.GetExerciseProgramRunCountOfExerciseProgramId(_sqliteconnection, exerciseProgramId) > 0)
			{
				isExist = true;
			}
			return isExist;
		}

		#endregion

		#region ####################  ExerciseProgramRunDetail methods    ###################
		public List<ExerciseProgramRunDetail> GetAllProgramRunDetailData()
		{
			return _databaseHelper.GetAllExerciseProgramRunDetailData(_sqliteconnection);
		}

		public List<ExerciseProgramRunDetail> GetProgramRunDetailsOrderById(int id)
		{
			return _databaseHelper.GetExerciseProgramRunDetailsOrderById(_sqliteconnection, id);
		}

		public List<ExerciseProgramRunDetail> GetProgramRunDetailsOrderByFinish(int id)
		{
			return _databaseHelper.GetExerciseProgramRunDetailsOrderByFinish(_sqliteconnection, id);
		}

		/// <summary>
		/// Forwards to the helper's GetExerciseProgramRunDetailPlusNames; the Plus rows carry
		/// ExerciseName in addition to the stored detail fields.
		/// </summary>
		public List<ExerciseProgramRunDetailPlus> GetProgramRunDetailsPlusOrderByFinish(int id)
		{
			return _databaseHelper.GetExerciseProgramRunDetailPlusNames(_sqliteconnection, id);
		}

		public List<ExerciseProgramRunDetail> GetAllProgramRunDetailDataForRunInInitialState(int id)
		{
			return _databaseHelper.GetAllProgramRunDetailDataForRunInInitialState(_sqliteconnection, id);
		}

		public ExerciseProgramRunDetail GetProgramRunDetailData(int id)
		{
			return _databaseHelper.GetExerciseProgramRunDetailData(_sqliteconnection, id);
		}

		public bool DeleteAllProgramRunDetail()
		{
			return _databaseHelper.DeleteAllExerciseProgramRunDetail(_sqliteconnection);
		}

		public bool DeleteProgramRunDetailForRun(int id)
		{
			return _databaseHelper.DeleteExerciseProgramRunDetailForRun(_sqliteconnection, id);
		}

		public bool InsertProgramRunDetail(ExerciseProgramRunDetail runDetail)
		{
			return _databaseHelper.InsertExerciseProgramRunDetail(_sqliteconnection, runDetail);
		}

		public bool UpdateProgramRunDetail(ExerciseProgramRunDetail runDetail)
		{
			return _databaseHelper.UpdateExerciseProgramRunDetail(_sqliteconnection, runDetail);
		}

		/// <summary>
		/// True when the helper counts one or more run details for this exercise id, false when the
		/// count is zero.
		/// </summary>
		public bool IsExerciseIdExistInProgramRunDetails(int exerciseId)
		{
			bool isExist = false;
			if (_databaseHelper.GetExerciseRunCountOfExerciseId(_sqliteconnection, exerciseId) > 0)
			{
				isExist = true;
			}
			return isExist;
		}
		#endregion

		#region ####################     General database methodss    ########################
		/// <summary>
		/// Calls DeleteAllExerciseProgramRunData on the helper, a different call from
		/// DeleteAllProgramRun and DeleteAllProgramRunDetail above.
		/// </summary>
		public bool DeleteExerciseProgramRunData()
		{
			return _databaseHelper.DeleteAllExerciseProgramRunData(_sqliteconnection);
		}

		public bool DeleteAllExerciseData()
		{
			return _databaseHelper.DeleteAllExerciseData(_sqliteconnection);
		}
		/// <summary>
		/// filespec is passed to the helper unchanged, together with the shared connection.
		/// </summary>
		public bool DeleteDatabase(string filespec)
		{
			return _databaseHelper.DeleteDatabase(_sqliteconnection, filespec);
		}


		public bool DatabaseVaccum()
		{
			return _databaseHelper.VacuumIt(_sqliteconnection);
		}
		#endregion

	}
}
