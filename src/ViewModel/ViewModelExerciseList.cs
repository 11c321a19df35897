/*
 * Backs the exercise list screen. The constructor opens a database connection, builds an exercise
 * repository on it and loads every exercise into the inherited ExerciseList. AddCommand pushes the
 * add page and selecting an exercise pushes its detail page by id, both on the same navigation
 * stack.
 */
namespace PTTracker.ViewModel
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using PTTracker.Helpers;
    using PTTracker.Models;
    using PTTracker.Services;
    using PTTracker.Views;
    using Xamarin.Essentials;
    using Xamarin.Forms;

    public class ViewModelExerciseList : ViewModelExerciseBase
    {
        private Exercise _selectedExercise;

        public ViewModelExerciseList(INavigation navigation)
        {
            _exerciseNavigation = navigation;
            var getConnection = new GetMyDBConnection();

            // When no connection is available, the failure is reported with the app version and
            // this constructor's name, and construction stops early. AddCommand stays null and no
            // list is loaded.
            if (getConnection == null ||
                getConnection.Connection == null)
            {
                var version = VersionTracking.CurrentVersion;
                var error = "No error message";

                if (getConnection.ConnException != null &&
                    !string.IsNullOrEmpty(getConnection.ConnException.Message))
                {
                    error = getConnection.ConnException.Message;
                }

                App.DatabaseError(version, "ViewModelExerciseList() constructor", error);
                return;
            }

            _exerciseRepository = new RepositoryExercise(getConnection.Connection);

            AddCommand = new Command(async () => await ShowAddExercise());
            FetchExercise();
        }

        private void FetchExercise()
        {
            ExerciseList = _exerciseRepository.GetAllExerciseData();
        }

        public ICommand AddCommand { get; private set; }

        private async Task ShowAddExercise()
        {
            await _exerciseNavigation.PushAsync(new ViewExerciseAdd());
        }

        private async void ShowExerciseDetails(int selectedID)
        {
            await _exerciseNavigation.PushAsync(new ViewExerciseDetailPage(selectedID));
        }

        public Exercise SelectedExerciseItem
        {
            get => _selectedExercise;
            set
            {
                // A null value is ignored, so resetting the selection does not open a detail page.
                if (value == null)
                {
                    return;
                }

                _selectedExercise = value;
                NotifyPropertyChanged("SelectedExerciseItem");
                // ShowExerciseDetails is async void, so the setter returns before the push
                // finishes.
                ShowExerciseDetails(value.Id);
            }
        }
    }
}
