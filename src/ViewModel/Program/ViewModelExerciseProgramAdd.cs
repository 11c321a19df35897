/*
 * Backs the page that creates a new exercise program. It opens a database connection and loads
 * every exercise, and gives each one a toggle command that records its switch state in the unsaved
 * ExerciseProgram held in _table. The existing program names are read once and handed to the add
 * validator. AddCommand validates _table, asks for confirmation, inserts it and pops the page. If
 * no connection is available, the error goes to App.DatabaseError and the constructor returns
 * before the repository, validator and commands are created.
 */
using System;
using System.Collections.Generic;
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
    public class ViewModelExerciseProgramAdd : ViewModelExerciseProgramBase
    {
        private ValidatorExerciseProgramAdd _validator;
        private Exercise _selectedExerciseItem;

        public ICommand AddCommand { private set; get; }

        // Constructor
        public ViewModelExerciseProgramAdd(INavigation navigation)
        {
            _navigation = navigation;
            // A fresh ExerciseProgram must exist before any binding reads Name or
            // SelectedExercises from the base class, since both forward to _table.
            _table = new ExerciseProgram();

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

                App.DatabaseError(verNum,
                        "ViewModelExerciseProgramAdd() constructor - first connection", errMsg);
                return;
            }
            _repository = new RepositoryExercise(getConn.Connection);
            // Program names are fetched only here, so the validator works with the names that
            // existed when the page was built.
            IList<string> programNames = _repository.GetExerciseProgramNameForValidation();
            _validator = new ValidatorExerciseProgramAdd(programNames);

            FetchData();

            AddCommand = new Command(async () => await AddNew());
        }

        private void FetchData()
        {
            ExerciseList = _repository.GetAllExerciseData();
            foreach (Exercise exercise in ExerciseList)
            {
                // Each exercise gets its own command bound to this view model's SetToggleSwitch,
                // so a switch in any row updates the same _table.
                exercise.ToggleExerciseCommandWithParameterCommand = 
                    new Command<Exercise>(SetToggleSwitch);
            }
        }

        private void SetToggleSwitch(Exercise obj)
        {
            // The exercise's Flag, as it stands when the command runs, is passed with its Id to
            // the program's ChangeExerciseIds.
            _table.ChangeExerciseIds(obj.Flag, obj.Id);
            NotifyPropertyChanged("SetToggleSwitchExerciseProgramAdd");
        }

        private async Task AddNew()
        {
            // Only the first validation error is shown; the program is saved only when validation
            // passes and the user taps OK.
            ValidationResult result = _validator.Validate(_table);
            if (result.IsValid)
            {
                bool isOk = await Application.Current.MainPage.
                        DisplayAlert("Add Exercise Program", "Do you want to save the exercise program?", "OK", "Cancel");
                // Cancel leaves _table unsaved and the page open.
                if (isOk)
                {
                    _repository.InsertExerciseProgram(_table);
                    await _navigation.PopAsync(true);
                }
            }
            else
            {
                await Application.Current.MainPage.
                        DisplayAlert("Add Exercise Program", result.Errors[0].ErrorMessage, "Ok");
            }
        }

        public Exercise SelectedExerciseItem
        {
            get { return _selectedExerciseItem; }
            set
            {
                _selectedExerciseItem = value;
                NotifyPropertyChanged("SelectedExerciseItem-ExerciseProgramAdd");
            }
        }
    }
}
