/*
 * Records the outcome of one exercise within a program run. It loads the run-detail record by id,
 * then the exercise that record refers to, and lets the user mark it completed, partial or
 * skipped. Each outcome command sets the status flags, validates the record, stamps the finish
 * time, saves it and pops the page. When validation fails, an alert is shown instead. A link
 * command opens well-formed absolute URLs.
 */
using System.Windows.Input;

namespace PTTracker.ViewModel
{
    using System;
    using System.Threading.Tasks;
    using FluentValidation.Results;
    using PTTracker.Models;
    using PTTracker.Services;
    using PTTracker.Validator;
    using Xamarin.Essentials;
    using Xamarin.Forms;

    public class ViewModelProgramRunDetail : ViewModelProgramRunBase
    {
        private ValidatorProgramRunDetailUpdate _validator;
        private Exercise _detailExercise;
        public ViewModelProgramRunDetail(INavigation navigation, int runDetailId)
        {
            // RunId is set first because FetchData reads it to load the detail record.
            RunId = runDetailId;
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

                App.DatabaseError(version, "ViewModelProgramRunDetail() constructor", error);
                return;
            }

            _repository = new RepositoryExercise(connection.Connection);
            _validator = new ValidatorProgramRunDetailUpdate();

            CompletedRunDetailCommand = new Command(async () => await CompleteExercise());
            PartialRunDetailCommand = new Command(async () => await PartialExercise());
            SkippedRunDetailCommand = new Command(async () => await SkippedExercise());

            // Empty or non-absolute URLs are ignored, and the launch is not awaited.
            HTMLLinkCommand = new Command<string>(url =>
            {
                if (string.IsNullOrEmpty(url))
                {
                    return;
                }

                if (!Uri.IsWellFormedUriString(url, UriKind.Absolute))
                {
                    return;
                }

                _ = Launcher.TryOpenAsync(url);
            });

            FetchData();
        }

        private void FetchData()
        {
            // The exercise is looked up by the detail's ExerciseId, so the detail must load first.
            _tableDetail = _repository.GetProgramRunDetailData(RunId);
            ExerciseItem = _repository.GetExerciseData(_tableDetail.ExerciseId);
        }

        public Exercise ExerciseItem
        {
            get => _detailExercise;
            set
            {
                if (value == null)
                {
                    return;
                }

                _detailExercise = value;
                NotifyPropertyChanged("ExerciseItem");
            }
        }

        public ICommand CompletedRunDetailCommand { get; private set; }

        /// <summary>
        /// In each of the three outcome methods, Initial is cleared and exactly one of Completed,
        /// Partial and Skipped ends up true.
        /// </summary>
        private async Task CompleteExercise()
        {
            _tableDetail.Initial = false;
            _tableDetail.Completed = true;
            _tableDetail.Skipped = false;
            _tableDetail.Partial = false;

            await FinishDetail();
        }

        public ICommand PartialRunDetailCommand { get; private set; }

        private async Task PartialExercise()
        {

            _tableDetail.Initial = false;
            _tableDetail.Completed = false;
            _tableDetail.Skipped = false;
            _tableDetail.Partial = true;

            await FinishDetail();
        }

        public ICommand SkippedRunDetailCommand { get; private set; }

        private async Task SkippedExercise()
        {
            _tableDetail.Initial = false;
            _tableDetail.Completed = false;
            _tableDetail.Skipped = true;
            _tableDetail.Partial = false;

            await FinishDetail();
        }

        private async Task FinishDetail()
        {
            // On success the UTC finish time is set just before saving, and the page is popped
            // with animation. On failure the record is not saved, though its flags stay changed in
            // memory.
            ValidationResult results = _validator.Validate(_tableDetail);
            if (results.IsValid)
            {
                _tableDetail.DateTimeFinished = DateTime.UtcNow;
                _repository.UpdateProgramRunDetail(_tableDetail);
                await _navigation.PopAsync(true);
            }
            else
            {
                // Only the first validation error is shown; this relies on an invalid result
                // carrying at least one error.
                await Application.Current.MainPage.DisplayAlert("Run exercise results", results.Errors[0].ErrorMessage, "Ok");
            }
        }

        public ICommand HTMLLinkCommand { get; private set; }
    }
}
