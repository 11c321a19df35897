/*
 * Backs the page that edits or deletes one exercise program. The constructor records the id in a
 * stub ExerciseProgram, connects, and builds the update validator and commands. FetchData then
 * replaces the stub with the stored row and switches on the toggle of each exercise the program
 * already lists. Toggles feed back into _table through SetToggleSwitch, UpdateCommand validates
 * and saves _table after confirmation, and DeleteCommand refuses to delete a program that a
 * program run refers to. On a failed connection the error goes to App.DatabaseError and the
 * constructor returns before anything else is set up.
 */
using System;
using System.Windows.Input;
using FluentValidation.Results;
using PTTracker.Services;
using PTTracker.Models;
using PTTracker.Validator;
using Xamarin.Forms;
using Xamarin.Essentials;
using System.Threading.Tasks;

namespace PTTracker.ViewModel.Program
{
    public class ViewModelExerciseProgramDetail : ViewModelExerciseProgramBase
    {
        private ValidatorExerciseProgramUpdate _validator;
        private Exercise _selectedExerciseItem;

        public ICommand UpdateCommand { private set; get; }
        public ICommand DeleteCommand { private set; get; }

        public ViewModelExerciseProgramDetail(INavigation navigation, int id)
        {
            _navigation = navigation;
            // Only the Id is known here; FetchData needs it to load the full row.
            _table = new ExerciseProgram {Id =  id};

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

                App.DatabaseError(verNum, "ViewModelExerciseProgramDetail() constructor", errMsg);
                return;
            }
            _repository = new RepositoryExercise(getConn.Connection);

            _validator = new ValidatorExerciseProgramUpdate();

            UpdateCommand = new Command(async () => await UpdateRow());
            DeleteCommand = new Command(async () => await DeleteRow());

            FetchData();
        }

        private void FetchData()
        {
            // Replaces the stub object, so every later change made through bindings and toggles
            // applies to the loaded row.
            _table = _repository.GetExerciseProgramData(_table.Id);
            ExerciseList = _repository.GetAllExerciseData();
            foreach (Exercise exercise in ExerciseList)
            {
                // All switches start off, so only the program's own exercises end up on after the
                // next loop.
                exercise.Flag = false;
                exercise.ToggleExerciseCommandWithParameterCommand = 
                    new Command<Exercise>(SetToggleSwitch);
            }

            // For each id in the program, the matching exercise is switched on; e.g. ids [2, 5]
            // turn on exercises 2 and 5, and an id with no matching exercise changes nothing.
            foreach (int id in SelectedExercises)
            {
                foreach (Exercise exercise in ExerciseList)
                {
                    if (exercise.Id == id)
                        exercise.Flag = true;
                }
            }
        }

        private void SetToggleSwitch(Exercise excercise)
        {
            _table.ChangeExerciseIds(excercise.Flag, excercise.Id);
            NotifyPropertyChanged("SetToggleSwitchExerciseUpdate");
        }

        private async Task UpdateRow()
        {
            // Only the first validation error is shown, and nothing is saved unless validation
            // passes and the user confirms.
            ValidationResult result = _validator.Validate(_table);
            if (result.IsValid)
            {
                bool isOk = await Application.Current.MainPage.
                    DisplayAlert("Update Exercise Program", "Update this?", "OK", "Cancel");
                if (isOk)
                {
                    _repository.UpdateExerciseProgram(_table);
                    await _navigation.PopAsync();
                }
            }
            else
            {
                await Application.Current.MainPage.
                        DisplayAlert("Update Exercise Program", result.Errors[0].ErrorMessage, "Ok");
            }
        }

        private async Task DeleteRow()
        {
            // The check runs before the confirmation prompt, so a program in use is never offered
            // for deletion.
            if (IsIdUsedInExerciseRun())
            {
                // Display an Alert
                await Application.Current.MainPage.
                    DisplayAlert("Exercise Program Delete",
                                "This excercise program is used in an excercise run and may not be deleted.",
                                "Ok");
            }
            else
            {
                bool isOk = await Application.Current.MainPage.
                    DisplayAlert("Exercise Program", "Delete this Exercise Program?", "OK", "Cancel");
                if (isOk)
                {
                    _repository.DeleteExerciseProgram(_table.Id);
                    await _navigation.PopAsync();
                }
            }
        }

        private bool IsIdUsedInExerciseRun()
        {
            // Asks the repository whether any program run refers to this program's Id.
            return _repository.IsExerciseProgramIdExistInProgramRun(_table.Id);
        }

        public Exercise SelectedExerciseItem
        {
            get { return _selectedExerciseItem; }
            set
            {
                _selectedExerciseItem = value;
                NotifyPropertyChanged("SelectedExerciseItem-ExerciseProgramDetail");
            }
        }
    }
}
