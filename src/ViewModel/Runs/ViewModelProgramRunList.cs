/*
 * Backs the page listing the exercises of one program run that are still to be done. FetchData
 * reads the program name for RunId and loads the run's detail rows in their initial state. It then
 * loads the matching exercises and colours each one from its detail row. Picking an exercise maps
 * it back to its detail row's id and pushes the detail page for that row. When no initial-state
 * rows remain, FinishCommand runs at once and pushes the finish page for the run. A failed
 * connection is reported through App.DatabaseError and the constructor returns early.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using PTTracker.Models;
using PTTracker.Services;
using PTTracker.Views;
using Xamarin.Forms;
using Xamarin.Essentials;
using System.Threading.Tasks;

namespace PTTracker.ViewModel.Runs
{
    public class ViewModelProgramRunList : ViewModelProgramRunBase
    {
        private List<ExerciseProgramRunDetail> _runDetails;
        private List<Exercise> _exerciseList;
        private Exercise _selectedExercise;
        private string _exerciseProgramName;

        public ICommand FinishCommand { private set; get; }

        public ViewModelProgramRunList(INavigation navigation, int runId)
        {
            // RunId is set before the connection check, so it holds the given id even if the
            // constructor stops early.
            RunId = runId;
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

                App.DatabaseError(verNum, "ViewModelProgramRunList() constructor", errMsg);
                return;
            }
            _repository = new RepositoryExercise(getConn.Connection);

            // FinishCommand must be created before FetchData, which executes it when the run has
            // no initial-state rows.
            FinishCommand = new Command(async () => await Finish());
            FetchData();
        }

        private void FetchData()
        {
            ExerciseProgramName = _repository.GetProgramNameFromExerciseProgramRun(RunId);
            if (string.IsNullOrEmpty(ExerciseProgramName))
            {
                // A null or empty name from the repository is shown as N/A.
                ExerciseProgramName = "N/A";
            }

            RunDetailList = _repository.GetAllProgramRunDetailDataForRunInInitialState(RunId);
            // With rows present, the exercises for all their ExerciseIds are fetched in one call;
            // with none, the run is treated as finished.
            if (RunDetailList.Count > 0)
            {
                List<int> exerciseIds = GetExerciseIdsFromDetailList();
                ExerciseList = _repository.GetExerciseDataList(exerciseIds);
                SetExerciseCellColors();
            }
            else
            {
                FinishCommand.Execute(null);
            }
        }

        private async Task Finish()
        {
            await _navigation.PushAsync(new ViewProgramRunFinish(RunId));
        }

        private async void ProcessRunDetail(int runDetailId)
        {
            await _navigation.PushAsync(new ViewProgramRunDetail(runDetailId));
        }

        private List<int> GetExerciseIdsFromDetailList()
        {
            List<int> exerciseIds = new List<int>();

            foreach (ExerciseProgramRunDetail detail in RunDetailList)
            {
                exerciseIds.Add(detail.ExerciseId);
            }

            return exerciseIds;
        }

        private void SetExerciseCellColors()
        {
            foreach (ExerciseProgramRunDetail detail in RunDetailList)
            {
                foreach (Exercise exercise in ExerciseList)
                {
                    // For each detail row, only the first exercise with the same Id is coloured;
                    // the break stops the inner scan there.
                    if (exercise.Id == detail.ExerciseId)
                    {
                        exercise.CellColor = detail.DetermineCellColor();
                        break;
                    }
                }
            }
        }

        private int GetExerciseProgramRunDetailId(Exercise exercise)
        {
            // Stays 0 when no detail row has this exercise's Id, and that 0 is then passed on to
            // the detail page.
            int exerciseRunDetailId = 0;
            // The first matching row wins; e.g. exercise Id 7 with rows {Id 21, ExerciseId 5} and
            // {Id 22, ExerciseId 7} gives 22.
            foreach (ExerciseProgramRunDetail detail in RunDetailList)
            {
                if (exercise.Id == detail.ExerciseId)
                {
                    exerciseRunDetailId = detail.Id;
                    break;
                }
            }
            return exerciseRunDetailId;
        }

        public List<ExerciseProgramRunDetail> RunDetailList
        {
            get { return _runDetails; }
            set
            {
                // A null assignment is ignored and the previous list is kept.
                if (value != null)
                {
                    _runDetails = value;
                    NotifyPropertyChanged("RunDetailList");
                }
            }
        }

        public List<Exercise> ExerciseList
        {
            get { return _exerciseList; }
            set
            {
                _exerciseList = value;
                NotifyPropertyChanged("ExerciseList-RunList");
            }
        }

        public Exercise SelectedExerciseItem
        {
            get { return _selectedExercise; }
            set
            {
                // Each non-null selection pushes a new detail page; the null that comes from
                // clearing the selection is ignored.
                if (value != null)
                {
                    _selectedExercise = value;
                    NotifyPropertyChanged("SelectedExerciseItem-RunList");
                    int id = GetExerciseProgramRunDetailId(value); 
                    ProcessRunDetail(id);
                }
            }
        }

        public string ExerciseProgramName
        {
            get { return _exerciseProgramName; }
            set
            {
                _exerciseProgramName = value;
                NotifyPropertyChanged("ExerciseProgramName-RunList");
            }
        }

    }
}
