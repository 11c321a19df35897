using PTTracker.Models;
using System;
using System.Collections.Generic;

namespace PTTracker.Services
{
    /// <summary>
    /// Repository exercise interface.
    /// </summary>
	public interface IRepositoryExercise
    {
        /// <summary>
        /// Gets the connection handle ptr.
        /// </summary>
        /// <returns>The connection handle ptr.</returns>
        string GetConnectionHandlePtr();

        /// <summary>
        /// Gets all exercise data.
        /// </summary>
        /// <returns>The all exercise data.</returns>
        List<Exercise> GetAllExerciseData();

        /// <summary>
        /// Gets the exercise data.
        /// </summary>
        /// <returns>The exercise data.</returns>
        /// <param name="id">Identifier.</param>
        Exercise GetExerciseData(int id);

        /// <summary>
        /// Gets the exercise data list.
        /// </summary>
        /// <returns>The exercise data list.</returns>
        /// <param name="ids">Identifiers.</param>
        List<Exercise> GetExerciseDataList(List<int> ids);

        /// <summary>
        /// Deletes all exercise.
        /// </summary>
        void DeleteAllExercise();

        /// <summary>
        /// Deletes the exercise.
        /// </summary>
        /// <param name="id">Identifier.</param>
        void DeleteExercise(int id);

        /// <summary>
        /// Inserts the exercise.
        /// </summary>
        /// <param name="obj">Object.</param>
        void InsertExercise(Exercise obj);

        /// <summary>
        /// Updates the exercise.
        /// </summary>
        /// <param name="obj">Object.</param>
        void UpdateExercise(Exercise obj);

        /// <summary>
        /// Validates the exercise name.
        /// </summary>
        /// <returns><c>true</c>, if exercise name was validated, <c>false</c> otherwise.</returns>
        /// <param name="name">Name.</param>
        bool ValidateExerciseName(string name);

        /// <summary>
        /// Gets the exercise name for validation.
        /// </summary>
        /// <returns>The exercise name for validation.</returns>
        IList<string> GetExerciseNameForValidation();

        /// <summary>
        /// Gets the exercise.
        /// </summary>
        /// <returns>The exercise.</returns>
        /// <param name="id">Identifier.</param>
        Exercise GetExercise(int id);

        /// <summary>
        /// Gets all exercise data count.
        /// </summary>
        /// <returns>The all exercise data count.</returns>
        int GetAllExerciseDataCount();

        /// <summary>
        /// Gets all exercise program data.
        /// </summary>
        /// <returns>The all exercise program data.</returns>
        List<ExerciseProgram> GetAllExerciseProgramData();

        /// <summary>
        /// Gets the exercise program data.
        /// </summary>
        /// <returns>The exercise program data.</returns>
        /// <param name="id">Identifier.</param>
        ExerciseProgram GetExerciseProgramData(int id);

        /// <summary>
        /// Deletes all exercise program.
        /// </summary>
        /// <returns><c>true</c>, if all exercise program was deleted, <c>false</c> otherwise.</returns>
        bool DeleteAllExerciseProgram();

        /// <summary>
        /// Deletes the exercise program.
        /// </summary>
        /// <returns><c>true</c>, if exercise program was deleted, <c>false</c> otherwise.</returns>
        /// <param name="id">Identifier.</param>
        bool DeleteExerciseProgram(int id);

        /// <summary>
        /// Inserts the exercise program.
        /// </summary>
        /// <returns><c>true</c>, if exercise program was inserted, <c>false</c> otherwise.</returns>
        /// <param name="obj">Object.</param>
        bool InsertExerciseProgram(ExerciseProgram obj);

        /// <summary>
        /// Updates the exercise program.
        /// </summary>
        /// <returns><c>true</c>, if exercise program was updated, <c>false</c> otherwise.</returns>
        /// <param name="obj">Object.</param>
        bool UpdateExerciseProgram(ExerciseProgram obj);

        /// <summary>
        /// Validates the exercise program name.
        /// </summary>
        /// <returns><c>true</c>, if exercise program name was validated, <c>false</c> otherwise.</returns>
        /// <param name="name">Name.</param>
        bool ValidateExerciseProgramName(string name);

        /// <summary>
        /// Gets the exercise program name for validation.
        /// </summary>
        /// <returns>The exercise program name for validation.</returns>
        IList<string> GetExerciseProgramNameForValidation();

        /// <summary>
        /// Gets all program run data.
        /// </summary>
        /// <returns>The all program run data.</returns>
        List<ExerciseProgramRun> GetAllProgramRunData();

        /// <summary>
        /// Gets the program run data.
        /// </summary>
        /// <returns>The program run data.</returns>
        /// <param name="id">Identifier.</param>
        ExerciseProgramRun GetProgramRunData(int id);

        /// <summary>
        /// Deletes all program run.
        /// </summary>
        /// <returns><c>true</c>, if all program run was deleted, <c>false</c> otherwise.</returns>
        bool DeleteAllProgramRun();

        /// <summary>
        /// Deletes the program run.
        /// </summary>
        /// <returns><c>true</c>, if program run was deleted, <c>false</c> otherwise.</returns>
        /// <param name="id">Identifier.</param>
        bool DeleteProgramRun(int id);

        /// <summary>
        /// Inserts the program run.
        /// </summary>
        /// <returns>The program run's id, or -1 if it could not be inserted.</returns>
        /// <param name="obj">Object.</param>
        int InsertProgramRun(ExerciseProgramRun obj);

        /// <summary>
        /// Updates the program run.
        /// </summary>
        /// <returns><c>true</c>, if program run was updated, <c>false</c> otherwise.</returns>
        /// <param name="obj">Object.</param>
        bool UpdateProgramRun(ExerciseProgramRun obj);

        /// <summary>
        /// Gets the name of the program from exercise program run.
        /// </summary>
        /// <returns>The program name from exercise program run.</returns>
        /// <param name="id">Identifier.</param>
        string GetProgramNameFromExerciseProgramRun(int id);

        /// <summary>
        /// Gets the exercise program runs.
        /// </summary>
        /// <returns>The exercise program runs.</returns>
        /// <param name="startDateTime">Start date time.</param>
        List<ExerciseProgramRun> GetExerciseProgramRuns(DateTime startDateTime);

        /// <summary>
        /// Gets the exercise program run plus names.
        /// </summary>
        /// <returns>The exercise program run plus names.</returns>
        /// <param name="startDateTime">Start date time.</param>
        List<ExerciseProgramRunPlus> GetExerciseProgramRunPlusNames(DateTime startDateTime);

        /// <summary>
        /// Determines if this instance is exercise program identifier exist in program run the specified exerciseProgramId.
        /// </summary>
        /// <returns><c>true</c> if this instance is exercise program identifier exist in program run the specified exerciseProgramId;
        /// otherwise, <c>false</c>.</returns>
        /// <param name="exerciseProgramId">Exercise program identifier.</param>
        bool IsExerciseProgramIdExistInProgramRun(int exerciseProgramId);

        /// <summary>
        /// Gets all program run detail data.
        /// </summary>
        /// <returns>The all program run detail data.</returns>
        List<ExerciseProgramRunDetail> GetAllProgramRunDetailData();

        /// <summary>
        /// Gets the program run detail order by identifier.
        /// </summary>
        /// <returns>The program run detail order by identifier.</returns>
        /// <param name="id">Identifier.</param>
        List<ExerciseProgramRunDetail> GetProgramRunDetailsOrderById(int id);

        /// <summary>
        /// Gets the program run detail order by finish.
        /// </summary>
        /// <returns>The program run detail order by finish.</returns>
        /// <param name="id">Identifier.</param>
        List<ExerciseProgramRunDetail> GetProgramRunDetailsOrderByFinish(int id);

        /// <summary>
        /// Gets the program run detail plus order by finish.
        /// </summary>
        /// <returns>The program run detail plus order by finish.</returns>
        /// <param name="id">Identifier.</param>
        List<ExerciseProgramRunDetailPlus> GetProgramRunDetailsPlusOrderByFinish(int id);

        /// <summary>
        /// Gets the program run detail data for run in initial state.
        /// </summary>
        /// <returns>The program run detail data for run in initial state.</returns>
        /// <param name="id">Identifier.</param>
        List<ExerciseProgramRunDetail> GetAllProgramRunDetailDataForRunInInitialState(int id);

        /// <summary>
        /// Gets the program run detail data.
        /// </summary>
        /// <returns>The program run detail data.</returns>
        /// <param name="id">Identifier.</param>
        ExerciseProgramRunDetail GetProgramRunDetailData(int id);

        /// <summary>
        /// Deletes all program run detail.
        /// </summary>
        /// <returns><c>true</c>, if all program run detail was deleted, <c>false</c> otherwise.</returns>
        bool DeleteAllProgramRunDetail();

        /// <summary>
        /// Deletes the program run detail for run.
        /// </summary>
        /// <returns><c>true</c>, if program run detail for run was deleted, <c>false</c> otherwise.</returns>
        /// <param name="id">Identifier.</param>
        bool DeleteProgramRunDetailForRun(int id);

        /// <summary>
        /// Inserts the program run detail.
        /// </summary>
        /// <returns><c>true</c>, if program run detail was inserted, <c>false</c> otherwise.</returns>
        /// <param name="obj">Object.</param>
        bool InsertProgramRunDetail(ExerciseProgramRunDetail obj);

        /// <summary>
        /// Updates the program run detail.
        /// </summary>
        /// <returns><c>true</c>, if program run detail was updated, <c>false</c> otherwise.</returns>
        /// <param name="obj">Object.</param>
        bool UpdateProgramRunDetail(ExerciseProgramRunDetail obj);

        /// <summary>
        /// Determines if this instance is exercise identifier exist in program run details the specified exerciseId.
        /// </summary>
        /// <returns><c>true</c> if this instance is exercise identifier exist in program run details the specified exerciseId;
        /// otherwise, <c>false</c>.</returns>
        /// <param name="exerciseId">Exercise identifier.</param>
        bool IsExerciseIdExistInProgramRunDetails(int exerciseId);

        /// <summary>
        /// Deletes the exercise program run data.
        /// </summary>
        /// <returns><c>true</c>, if exercise program run data was deleted, <c>false</c> otherwise.</returns>
        bool DeleteExerciseProgramRunData();

        /// <summary>
        /// Deletes all exercise data.
        /// </summary>
        /// <returns><c>true</c>, if all exercise data was deleted, <c>false</c> otherwise.</returns>
        bool DeleteAllExerciseData();

        /// <summary>
        /// Deletes the database.
        /// </summary>
        /// <returns><c>true</c>, if database was deleted, <c>false</c> otherwise.</returns>
        /// <param name="filespec">Filespec.</param>
        bool DeleteDatabase(string filespec);

        /// <summary>
        /// Databases the vaccum.
        /// </summary>
        /// <returns><c>true</c>, if vaccum was databased, <c>false</c> otherwise.</returns>
        bool DatabaseVaccum();
    }
}
