/*
 * Backs the screen for viewing, updating and deleting one stored exercise set. The constructor
 * connects to the database and puts the selected id on a blank Exercise, which FetchDetails
 * replaces with the stored record. An update is validated by ValidatorExerciseUpdate and confirmed
 * before the repository write and page pop. Deletion is refused while the id is referenced by any
 * exercise program or program run detail.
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

[assembly: Xamarin.Forms.Dependency(typeof(PTTracker.ViewModel.ViewModelExerciseDetails))]
namespace PTTracker.ViewModel
{
    public class ViewModelExerciseDetails : ViewModelExerciseBase
    {
        ValidatorExerciseUpdate _exerciseValidator;
        public ICommand UpdateExerciseCommand { get; private set; }
        public ICommand DeleteExerciseCommand { get; private set; }

        public ViewModelExerciseDetails(INavigation navigation, int selectedID)
        {
            _exerciseNavigation = navigation;
            _exercise = new Exercise();

            GetMyDBConnection dbConn = new GetMyDBConnection();

            // On failure the repository, validator and both commands stay null, and the blank
            // Exercise keeps the property getters readable.
            if ((dbConn == null) || (dbConn.Connection == null))
            {
                string currentVersionNumber = VersionTracking.CurrentVersion;

                string errMsg = "No error message";

                if ((dbConn.ConnException != null) && (!string.IsNullOrEmpty(dbConn.ConnException.Message)))
                {
                    errMsg = dbConn.ConnException.Message;
                }

                App.DatabaseError(currentVersionNumber, "ViewModelExerciseDetails() constructor", errMsg);
                return;
            }
            else
            {


                _exerciseRepository = new RepositoryExercise(dbConn.Connection);

                this._exerciseValidator = new ValidatorExerciseUpdate();
                // The id is set on the blank exercise only so FetchDetails can read it back for
                // the lookup.
                this._exercise.Id = selectedID;
                // Overwritten by the RepetitionsString assignment in FetchDetails, which sets the
                // button from the stored count.
                UpdateExerciseEnabled = true;

                UpdateExerciseCommand = new Command(async () => await UpdateExercise());
                DeleteExerciseCommand = new Command(async () => await DeleteExercise());

                FetchDetails();
            }
        }

        private void FetchDetails()
        {
            // Replaces the whole object, so the inherited properties now read the stored record; a
            // null result skips setting RepetitionsString.
            _exercise = _exerciseRepository.GetExerciseData(_exercise.Id);
            if (_exercise != null)
            {
                // Goes through the validating setter, so a stored count of 0 or less disables
                // updating and sets RepetitionsError.
                RepetitionsString = _exercise.Repetitions.ToString();
            }
        }
        /// <summary>
        /// Validates _exercise, whose Repetitions the setter has already replaced with
        /// InvalidRepetitions for bad text; only the first error is shown.
        /// </summary>
        private async Task UpdateExercise()
        {
            var validationResult = _exerciseValidator.Validate(_exercise);
            if (validationResult.IsValid)
            {
                var response = await Application.Current.MainPage.DisplayAlert("Exercise Set", "Update the exercise set?", "OK", "Cancel");
                if (response == true)
                {
                    _exerciseRepository.UpdateExercise(_exercise);
                    await _exerciseNavigation.PopAsync(true);
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Exercise Set", validationResult.Errors[0].ErrorMessage, "OK");
            }
        }
        /// <summary>
        /// Both checks always run; when the id is used in both places, only the program message is
        /// shown.
        /// </summary>
        private async Task DeleteExercise()
        {
            bool isUsedForRun = IsIdUsedInExerciseRunDetail();
            bool isUsedForProgram = IsIdUsedInExerciseProgram();
            if (isUsedForRun || isUsedForProgram)
            {
                if (isUsedForProgram)
                {
                    await Application.Current.MainPage.DisplayAlert("Exercise Set Delete", "This is used in a excercise program and may not be deleted.", "OK");
                }
                else if (isUsedForRun)
                {
                   await Application.Current.MainPage.DisplayAlert("Exercise Set Delete", "This is used in an excercise program run and may not be deleted.", "OK");
                }
            }
            else
            {
                var response = await Application.Current.MainPage.DisplayAlert("Exercise", "Delete this?", "OK", "Cancel");
                if (response == true)
                {
                    _exerciseRepository.DeleteExercise(_exercise.Id);
                    await _exerciseNavigation.PopAsync(true);
                }
            }
        }
        /// <summary>
        /// Scans every program's id list in order, skips null or empty lists and returns at the
        /// first match.
        /// </summary>
        private bool IsIdUsedInExerciseProgram()
        {
            var exPrograms = _exerciseRepository.GetAllExerciseProgramData();
            foreach (ExerciseProgram exProgram in exPrograms)
            {
                List<int> ids = exProgram.GetExerciseIds();
                if ((ids != null) && (ids.Count > 0))
                {
                    foreach (int id in ids)
                    {
                        if (id == _exercise.Id)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }
        private bool IsIdUsedInExerciseRunDetail()
        {
            // A single repository query answers whether any program run detail references this id.
            return _exerciseRepository.IsExerciseIdExistInProgramRunDetails(_exercise.Id);
        }

        bool _updateExerciseEnabled;

        public bool UpdateExerciseEnabled
        {
            get { return _updateExerciseEnabled; }
            set
            {
                _updateExerciseEnabled = value;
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
                // Disabled first so every early return leaves updating off; only a positive whole
                // number turns it back on.
                UpdateExerciseEnabled = false;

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

                int? i = Behavior.BehaviorNumericValidation.GetThatPossibleValueAsAnInt(value);

                if (i != null)
                {
                    if (i.Value > 0)
                    {
                        UpdateExerciseEnabled = true;
                        Repetitions = i.Value;
                        RepetitionsError = "";
                        // Reassigning the trimmed text runs this setter once more; on that pass
                        // trimming changes nothing, so it stops.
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
