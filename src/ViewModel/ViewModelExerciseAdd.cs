/*
 * Backs the screen for adding an exercise set. The constructor connects to the database, keeps the
 * add button off and builds a validator from the stored exercise names. AddExerciseCommand
 * validates the bound exercise, asks for confirmation, inserts it and pops the page.
 * RepetitionsString turns typed text into the Repetitions count and the button state, writing
 * InvalidRepetitions and an error message for bad input.
 */
using System;
using Xamarin.Forms;
using System.Collections.Generic;
using PTTracker.Models;
using PTTracker.Services;
using System.Windows.Input;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.Windows;
using PTTracker.Validator;
using Xamarin.Essentials;

[assembly: Xamarin.Forms.Dependency(typeof(PTTracker.ViewModel.ViewModelExerciseAdd))]
namespace PTTracker.ViewModel
{
    public class ViewModelExerciseAdd : ViewModelExerciseBase
    {
        ValidatorExerciseAdd _exerciseValidator;
        public ICommand AddExerciseCommand { get; private set; }
        public ViewModelExerciseAdd(INavigation navigation)
        {
            _exerciseNavigation = navigation;
            // Created before the connection attempt, so the inherited property getters have an
            // object to read even when the connection fails.
            _exercise = new Exercise();

            GetMyDBConnection dbConn = new GetMyDBConnection();

            // On failure the repository, validator and command all stay null; this class has no
            // ConnectionWorked flag to report that.
            if ((dbConn == null) || (dbConn.Connection == null))
            {
                string currentVersionNumber = VersionTracking.CurrentVersion;

                string errMsg = "No error message";

                if ((dbConn.ConnException != null) && (!string.IsNullOrEmpty(dbConn.ConnException.Message)))
                {
                    errMsg = dbConn.ConnException.Message;
                }

                App.DatabaseError(currentVersionNumber, "ViewModelExerciseAdd() constructor", errMsg);
                return;
            }
            else
            {
                _exerciseRepository = new RepositoryExercise(dbConn.Connection);

                AddExerciseEnabled = false;
                // The validator is built once here, so names added after the page opens are not in
                // its list.
                IList<string> exNames = _exerciseRepository.GetExerciseNameForValidation();
                this._exerciseValidator = new ValidatorExerciseAdd(exNames);

                AddExerciseCommand = new Command(async () => await AddExercise());
            }
        }
        /// <summary>
        /// Shows only the first validation error. If the user cancels, nothing is saved and the
        /// page stays open.
        /// </summary>
        private async Task AddExercise()
        {
            var validationResult = _exerciseValidator.Validate(_exercise);
            if (validationResult.IsValid)
            {
                var response = await Application.Current.MainPage.DisplayAlert("Add Exercise Set", "Do you want to save the exercise set details?", "OK", "Cancel");
                if (response == true)
                {
                    _exerciseRepository.InsertExercise(_exercise);
                    await _exerciseNavigation.PopAsync(true);
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Add Exercise Set", validationResult.Errors[0].ErrorMessage, "Ok");
            }
        }

        /// <summary>
        /// Queries all exercise data on every read and returns true when at least one entry exists.
        /// </summary>
        public bool IsViewAll
        {
            get
            {
                int entries = _exerciseRepository.GetAllExerciseData().Count;
                if (entries <= 0)
                {
                    return false;
                }
                return true;
            }
        }

        bool _addExerciseEnabled;

        public bool AddExerciseEnabled
        {
            get { return _addExerciseEnabled; }
            set
            {
                _addExerciseEnabled = value;
                NotifyPropertyChanged();
            }
        }

        string _repetition;
        public string RepetitionsString
        {
            get { return _repetition; }
            set
            {
                _repetition = value;

                NotifyPropertyChanged();
                // Disabled first so every early return below leaves the button off; only the
                // positive-number branch turns it back on.
                AddExerciseEnabled = false;

                if (value == "")
                {
                    Repetitions = InvalidRepetitions;
                    RepetitionsError = "Missing value - enter a positive number as the repetition count";
                    return;
                }

                if (value.Trim() == "")
                {
                    Repetitions = InvalidRepetitions;
                    RepetitionsError = "Value is spaces - enter a positive number as the repetition count";
                    return;
                }

                // A null result means the text did not parse as a whole number; a parsed 0 or
                // negative value takes the branch after it.
                int? i = Behavior.BehaviorNumericValidation.GetThatPossibleValueAsAnInt(value);

                if (i != null)
                {
                    if (i.Value > 0)
                    {
                        AddExerciseEnabled = true;
                        Repetitions = i.Value;
                        RepetitionsError = "";

                        // Example: if "12 " parses to 12, the setter reassigns "12", which runs it
                        // once more; on that pass trimming changes nothing, so it stops.
                        if (value.Trim() != value)
                        {
                            RepetitionsString = value.Trim();
                        }
                    }
                    else
                    {
                        Repetitions = InvalidRepetitions;
                        RepetitionsError = "Please enter a positive number as the repetition count";
                    }
                }
                else
                {
                    Repetitions = InvalidRepetitions;
                    RepetitionsError = "Enter a whole number as the repetition count";
                }

            }
        }

    }
}
