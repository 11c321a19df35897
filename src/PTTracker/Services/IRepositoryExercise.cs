using System;
using System.Collections.Generic;

using PTTracker.Models;

namespace PTTracker.Services
{
	public interface IRepositoryExercise
	{
		string GetConnectionHandlePtr();

		void DeleteAllExercise();
		void DeleteExercise(int id);
		List<Exercise> GetAllExerciseData();
		Exercise GetExerciseData(int id);
		List<Exercise> GetExerciseDataList(List<int> ids);
		void InsertExercise(Exercise exercise);
		void UpdateExercise(Exercise exercise);

		bool ValidateExerciseName(string name);
		IList<string> GetExerciseNameForValidation();

		Exercise GetExercise(int id);

		int GetAllExerciseDataCount();

		#region ####################    ExerciseProgram related methods    ##################
		bool DeleteAllExerciseProgram();
		bool DeleteExerciseProgram(int id);
		List<ExerciseProgram> GetAllExerciseProgramData();
		ExerciseProgram GetExerciseProgramData(int id);

		//add a new exercise program
		bool InsertExerciseProgram(ExerciseProgram program);
		//updata an existing exercise program
		bool UpdateExerciseProgram(ExerciseProgram program);

		bool ValidateExerciseProgramName(string name);
		IList<string> GetExerciseProgramNameForValidation();
		#endregion ####################

		#region ####################  ExerciseProgramRun methods    ##########################
		List<ExerciseProgramRun> GetAllProgramRunData();
		ExerciseProgramRun GetProgramRunData(int id);
		bool DeleteAllProgramRun();
		bool DeleteProgramRun(int id);
		int InsertProgramRun(ExerciseProgramRun programRun);
		bool UpdateProgramRun(ExerciseProgramRun programRun);
		string GetProgramNameFromExerciseProgramRun(int id);
		List<ExerciseProgramRun> GetExerciseProgramRuns(DateTime startDateTime);
		List<ExerciseProgramRunPlus> GetExerciseProgramRunPlusNames(DateTime startDateTime);
		bool IsExerciseProgramIdExistInProgramRun(int exerciseProgramId);
		#endregion ####################

		#region ####################  ExerciseProgramRunDetail methods    ###################
		List<ExerciseProgramRunDetail> GetAllProgramRunDetailData();
		List<ExerciseProgramRunDetail> GetProgramRunDetailsOrderById(int id);
		List<ExerciseProgramRunDetail> GetProgramRunDetailsOrderByFinish(int id);

		List<ExerciseProgramRunDetailPlus> GetProgramRunDetailsPlusOrderByFinish(int id);

		List<ExerciseProgramRunDetail> GetAllProgramRunDetailDataForRunInInitialState(int id);
		ExerciseProgramRunDetail GetProgramRunDetailData(int id);
		bool DeleteAllProgramRunDetail();
		bool DeleteProgramRunDetailForRun(int id);
		bool InsertProgramRunDetail(ExerciseProgramRunDetail runDetail);
		bool UpdateProgramRunDetail(ExerciseProgramRunDetail runDetail);
		bool IsExerciseIdExistInProgramRunDetails(int exerciseId);
		#endregion

		//program history
		bool DeleteExerciseProgramRunData();
		//delete all exercises
		bool DeleteAllExerciseData();
		//deletes the database when the sqlite3_handle =ptr
		bool DeleteDatabase(string filespec);


		//Use Vacuum to reclaim un used space
		bool DatabaseVaccum();
	}
}
