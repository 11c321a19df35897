/*
 * Backs a report of exercise program runs since a given start time. The constructor opens the
 * database, logs a report_show analytics event and loads the runs, grouping them by run start date
 * into a collection the view binds to. Selecting a run pushes its detail page; when nothing is
 * found, the user is told and the page is popped.
 */
using System.Windows.Input;

namespace PTTracker.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using PTTracker.Helpers;
    using PTTracker.Models;
    using PTTracker.Services;
    using PTTracker.Views;
    using Xamarin.Essentials;
    using Xamarin.Forms;

    public class ViewModelReportMaster : INotifyPropertyChanged
    {
        public INavigation _navigation;
        public IRepositoryExercise _repository;
        AnalyticsSendHelper _analyticsSendHelper;
        private ObservableCollection<ExerciseProgramRunPlusCollection> _runCollection;
        private ExerciseProgramRunPlus _runSelectedItem;

        public ViewModelReportMaster(INavigation navigation, DateTime startDateTime)
        {
            _navigation = navigation;
            var connection = new GetMyDBConnection();

            if (connection == null || connection.Connection == null)
            {
                var version = VersionTracking.CurrentVersion;
                var error = "No error message";

                if (connection.ConnException != null &&
                    !string.IsNullOrEmpty(connection.ConnException.Message))
                {
                    error = connection.ConnException.Message;
                }

                App.DatabaseError(version, "ViewModelReportMaster() constructor", error);

                return;
            }

            _repository = new RepositoryExercise(connection.Connection);
            LeaveNoDataCommand = new Command(async () => await LeaveNoRunData());

            // The analytics event is sent each time this view model is built, before the data is
            // loaded.
            _analyticsSendHelper = new AnalyticsSendHelper();
            var values = new AnalyticsSendHelper.AnalyticsLogEventValues()
            {
                Source = "ViewModelReportMaster",
                ShowError = true,
                LogEventName = "report_show"
            };
            _analyticsSendHelper.AnalyticsLogEventCommand.Execute(values);
            FetchData(startDateTime);
        }

        private void FetchData(DateTime startDateTime)
        {
            // Runs are read from startDateTime onward; their order in the result decides the group
            // order below.
            var temp = _repository.GetExerciseProgramRunPlusNames(startDateTime);

            if (temp == null || temp.Count == 0)
            {
                // The command is executed, not awaited, so the alert and the pop start while this
                // method carries on.
                LeaveNoDataCommand.Execute(null);
            }

            CreateCollection(temp);
        }

        /// <summary>
        /// Groups runs by GetRunDateStartDate, adding each run to the first group with an equal
        /// heading or starting a new group. Example: runs dated A, A, B, A give two groups, A with
        /// three runs and B with one, in the order each date first appears. Each run scans the
        /// existing groups, so the cost grows with runs times groups.
        /// </summary>
        private void CreateCollection(List<ExerciseProgramRunPlus> programRuns)
        {
            // A fresh collection replaces any earlier one, so repeated calls do not duplicate
            // groups.
            RunCollection = new ObservableCollection<ExerciseProgramRunPlusCollection>();
            foreach (var item in programRuns)
            {
                var collection = RunCollection.FirstOrDefault(g => g.Heading == item.GetRunDateStartDate);
                if (collection == null)
                {
                    collection = new ExerciseProgramRunPlusCollection(item.GetRunDateStartDate);
                    collection.Add(item);
                    RunCollection.Add(collection);
                }
                else
                {
                    collection.Add(item);
                }
            }
        }

        public ObservableCollection<ExerciseProgramRunPlusCollection> RunCollection
        {
            get => _runCollection;
            set
            {
                if (value == null)
                {
                    return;
                }

                _runCollection = value;
                NotifyPropertyChanged();
            }
        }

        public ExerciseProgramRunPlus RunSelectedItem
        {
            get => _runSelectedItem;
            set
            {
                // Null is ignored, so clearing the selection does not push a page.
                if (value == null)
                {
                    return;
                }

                _runSelectedItem = value;
                NotifyPropertyChanged();
                // ShowRunDetail is async void, so the setter returns before navigation finishes.
                ShowRunDetail(_runSelectedItem);
            }
        }

        public ICommand LeaveNoDataCommand { get; private set; }

        private async Task LeaveNoRunData()
        {
            await Application.Current.MainPage.DisplayAlert("Exercise Run Reporting", "Sorry, there are no exercises recorded for that period to now.", "OK");
            // The pop follows the alert, so the page closes only after the user dismisses it.
            await _navigation.PopAsync(true);
        }

        private async void ShowRunDetail(ExerciseProgramRunPlus runPlus)
        {
            await _navigation.PushAsync(new ViewReportDetail(runPlus));
        }


        public event PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
