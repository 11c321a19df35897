/*
 * Backs the list of exercise programs. It loads every program for display, pushes the add page
 * from AddCommand, and opens the detail page for whichever program is selected. When there are no
 * exercises at all, it shows an alert asking for exercises first and pops itself. UpdateData
 * repeats the same load for callers outside the class.
 */
using System;
using System.Windows.Input;
using PTTracker.Models;
using PTTracker.Services;
using PTTracker.Views;
using Xamarin.Forms;
using Xamarin.Essentials;
using System.Threading.Tasks;

namespace PTTracker.ViewModel.Program
{
    public class ViewModelExerciseProgramList : ViewModelExerciseProgramBase
    {
        private ExerciseProgram _selected;

        public ICommand AddCommand { private set; get; }
        public ICommand LeaveNoDataCommand { private set; get; }

        public ViewModelExerciseProgramList(INavigation navigation)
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

                App.DatabaseError(verNum, 
                        "ViewModelExerciseProgramList() constructor", errMsg);
                return;
            }
            _repository = new RepositoryExercise(getConn.Connection);

            AddCommand = new Command(async () => await ShowAddPage());
            // Both commands must exist before FetchData, which may execute LeaveNoDataCommand.
            LeaveNoDataCommand = new Command(async () => await LeaveNoExerciseData());
            FetchData();
        }

        private void FetchData()
        {
            ExercisePrograms = _repository.GetAllExerciseProgramData();
            // This counts exercises, not programs: the page is left when there are no exercises,
            // even if programs were loaded.
            int rowCount = _repository.GetAllExerciseDataCount();
            if (rowCount == 0)
            {
                LeaveNoDataCommand.Execute(null);
            }
        }

        private async Task LeaveNoExerciseData()
        {
            await Application.Current.MainPage.
                        DisplayAlert("Exercise program", "Please add an exercise set first.", "OK");
            await _navigation.PopAsync(true);
        }

        public void UpdateData()
        {
            FetchData();
        }

        private async Task ShowAddPage()
        {
            // A new add page is created and pushed on each call.
            await _navigation.PushAsync(new ViewExerciseProgramAdd());
        }

        private async void ShowDetailPage(int id)
        {
            await _navigation.PushAsync(new ViewExerciseProgramDetail(id));
        }

        // For binding - local use
        public ExerciseProgram SelectedProgramItem
        {
            get { return _selected; }
            set
            {
                // Null is ignored, so clearing the selection neither changes _selected nor opens a
                // page.
                if (value != null)
                {
                    _selected = value;
                    NotifyPropertyChanged("SelectedProgramItem");
                    // Each non-null selection pushes a new detail page for that program's Id.
                    ShowDetailPage(value.Id);
                }
            }
        }
    }
}
