/*
 * Backs the page that starts an exercise program run. FetchData loads pain levels and all exercise
 * programs and resets the new run; when there are no programs it shows an alert and pops the page.
 * StartProgramCommand validates the run and asks for confirmation. It then inserts the run row and
 * one detail row per exercise in the chosen program, and pushes the run list page for the new
 * RunId. If the chosen program has no exercise list or an empty one, the run just inserted is
 * deleted again and an alert names the case.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using FluentValidation.Results;
using PTTracker.Models;
using PTTracker.Services;
using PTTracker.Validator;
using Xamarin.Forms;
using PTTracker.Views;
using System.Threading.Tasks;
using Xamarin.Essentials;
using PTTracker.Helpers;

namespace PTTracker.ViewModel
{
    public class ViewModelProgramRunStart : ViewModelProgramRunBase
    {
        private ValidatorProgramRunAdd _validator;
        private int _programId;
        private PainLevel _selectedPainStart;

        public ICommand StartProgramCommand { private set; get; }
        public ICommand LeaveNoDataCommand { private set; get; }

        /// <summary>
        /// Outcomes of CreateNewRun that CreateRun turns into alerts; ZeroCount is handled by the
        /// final else branch.
        /// </summary>
        private enum ErrorType { 
            None,
            MissingList,
            ZeroCount,
            RunNotSaved
        };

        public ViewModelProgramRunStart(INavigation navigation) 
        {
            _navigation = navigation;

            GetMyDBConnection getConn = new GetMyDBConnection();
            if (getConn == null || getConn.Connection == null)
            {
                string verNum = VersionTracking.CurrentVersion;
                string errMsg = "No error message";

                if (getConn.ConnException != null &&
                   !string.IsNullOrEmpty(getConn.ConnException.Message))
                {
                    errMsg = getConn.ConnException.Message;
                }

                App.DatabaseError(verNum, "ViewModelProgramRunStart() constructor", errMsg);
                return;
            }
            _repository = new RepositoryExercise(getConn.Connection);

            _validator = new ValidatorProgramRunAdd();
            // The run and a single reusable detail object are created here, before FetchData and
            // InitNewRun write to the run.
            _table = new ExerciseProgramRun();
            _tableDetail = new ExerciseProgramRunDetail();


            StartProgramCommand = new Command(async () => await CreateRun());
            // Both commands must exist before FetchData, which may execute LeaveNoDataCommand.
            LeaveNoDataCommand = new Command(async () => await LeaveNoExerciseProgramData());
            FetchData();
        }

        private void FetchData()
        {
            PainLevels = GetPainLevels();
            ExercisePrograms = _repository.GetAllExerciseProgramData();
            // InitNewRun runs before the empty check, so _table is reset even when the page is
            // about to close.
            InitNewRun();

            if (ExercisePrograms == null || ExercisePrograms.Count == 0)
            {
                LeaveNoDataCommand.Execute(null);
            }
        }

        private async Task LeaveNoExerciseProgramData()
        {
            await Application.Current.MainPage.
                DisplayAlert("Start a program run",
                            "Please add one or more exercise programs first",
                            "OK");
            await _navigation.PopAsync(true);
        }

        private async Task CreateRun()
        {
            // Validation runs on the run as filled in through the page, before anything is
            // inserted; only the first error is shown.
            ValidationResult result = _validator.Validate(_table);

            if (result.IsValid)
            {
                bool isOk = await Application.Current.MainPage.
                        DisplayAlert("Start a program run",
                                    "Do you want to run an exercise program now?",
                                    "OK", "Cancel");
                if (isOk)
                {
                    // Cancel skips this step, so no rows are written unless the user confirms.
                    ErrorType error = CreateNewRun();
                    if (error == ErrorType.None)
                    {
                        await _navigation.PushAsync(new ViewProgramRunList(RunId));
                    }
                    else if (error == ErrorType.MissingList)
                    {
                        await Application.Current.MainPage.
                                DisplayAlert("Start a program runn",
                                            "This exercise program didn't return a list of exercises",
                                            "OK");
                    }
                    else if (error == ErrorType.RunNotSaved)
                    {
                        await Application.Current.MainPage.
                            DisplayAlert("Start a program run",
                                        "The program run could not be saved",
                                        "OK");
                    }
                    else
                    {
                        await Application.Current.MainPage.
                            DisplayAlert("Start a program run",
                                        "This exercise program doesn't have any exercises",
                                        "OK");
                    }
                }
            }
            else
            {
                await Application.Current.MainPage.
                        DisplayAlert("Start a program run", result.Errors[0].ErrorMessage, "OK");
            }
        }

        /// <summary>
        /// Sets the start pain level directly by number, as SelectedPainStartItem does from a
        /// PainLevel.
        /// </summary>
        public void SetPainLevel(int painLevelNumber)
        {
            _table.PainLevelStart = painLevelNumber;
        }

        private ErrorType CreateNewRun()
        {
            StartNewRun();
            // A negative RunId from InsertProgramRun means the run row was not stored, and nothing
            // else is written.
            if (RunId < 0)
            {
                return ErrorType.RunNotSaved;
            }

            // The program is read by _table.ExerciseProgramId, and its exercise id list decides
            // how many detail rows are made; e.g. ids [3, 8, 9] give three rows for RunId.
            ExerciseProgram program = _repository.GetExerciseProgramData(_table.ExerciseProgramId);
            _programId = program.Id;
            List<int> exerciseIds = program.GetExerciseIds();
            if (exerciseIds!=null)
            {
                if (exerciseIds.Count > 0)
                {
                    foreach (int exerciseId in exerciseIds)
                    {
                        CreateNewRunDetail(RunId, exerciseId);
                    }
                }
                else
                {
                    // The run row inserted by StartNewRun is removed, so no run is left without
                    // detail rows.
                    _repository.DeleteProgramRun(RunId);
                    return ErrorType.ZeroCount;
                }
            }
            else
            {
                _repository.DeleteProgramRun(RunId);
                return ErrorType.MissingList;
            }

            return ErrorType.None;
        }

        private void InitNewRun()
        {
            _table.ExerciseProgramId = 0;
            // The program id starts at 0 and both pain levels at -1 until the user chooses values.
            _table.PainLevelStart = -1;
            _table.PainLevelEnd = -1;
        }

        private void StartNewRun()
        {
            // Id is reset to 0 before the insert; the new run's id comes back from
            // InsertProgramRun and is kept in RunId.
            _table.Id = 0;
            _table.RunDateTimeStart = DateTime.UtcNow;
            RunId = _repository.InsertProgramRun(_table);
        }

        private void CreateNewRunDetail(int programRunId, int exerciseId)
        {
            // If the exercise is not found, the row keeps 0 repetitions and empty hold times and
            // sets.
            Exercise exercise = _repository.GetExercise(exerciseId);

            // The same _tableDetail object is reused for every exercise, so each field is
            // overwritten here and Id is reset to 0 for each insert.
            _tableDetail.Id = 0;
            _tableDetail.ExerciseProgramRunId = programRunId;
            _tableDetail.ExerciseId = exerciseId;
            _tableDetail.Repetitions = 0;
            _tableDetail.HoldTimes = "";
            _tableDetail.Sets = "";
            if (exercise != null)
            {
                _tableDetail.Repetitions = exercise.Repetitions;
                _tableDetail.HoldTimes = exercise.HoldTimes;
                _tableDetail.Sets = exercise.Sets;
            }
            // Each row starts as Initial and not completed, skipped or partial; the run list page
            // loads the run's rows that are in their initial state.
            _tableDetail.Initial = true;
            _tableDetail.Completed = false;
            _tableDetail.Skipped = false;
            _tableDetail.Partial = false;
            _repository.InsertProgramRunDetail(_tableDetail);
        }



        public PainLevel SelectedPainStartItem
        {
            get { return _selectedPainStart; }
            set
            {
                if (value != null)
                {
                    _selectedPainStart = value;
                    // Each non-null pick overwrites the start pain level, replacing the -1 set by
                    // InitNewRun.
                    _table.PainLevelStart = value.LevelNumber;
                    NotifyPropertyChanged("SelectedPainStartItem");
                }
            }
        }


    }
}
