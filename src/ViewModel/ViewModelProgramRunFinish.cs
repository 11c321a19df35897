/*
 * Backs the page that closes an exercise program run. FetchData loads the pain level choices and
 * the stored run for RunId into _table, and choosing an end pain level writes its number into that
 * run. CompleteProgramCommand stamps the end time, validates the run, saves it and returns to the
 * root page. ShowCalCommand asks a platform service to open the calendar app. A failed connection
 * is reported through App.DatabaseError and the constructor returns early.
 */
using System;
using System.Windows.Input;
using FluentValidation.Results;
using PTTracker.Helpers;
using PTTracker.Models;
using PTTracker.Services;
using PTTracker.Validator;
using Xamarin.Forms;
using PTTracker.Views;
using Xamarin.Essentials;
using System.Threading.Tasks;

namespace PTTracker.ViewModel
{
    public class ViewModelProgramRunFinish : ViewModelProgramRunBase
    {
        private ValidatorProgramRunUpdate _validator;
        private PainLevel _selectedPainEnd;

        public ICommand CompleteProgramCommand { private set; get; }
        public ICommand ShowCalCommand { private set; get; }

        public ViewModelProgramRunFinish(INavigation navigation, int runId)
        {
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

                App.DatabaseError(verNum, "ViewModelProgramRunFinish() constructor", errMsg);
                return;
            }
            _repository = new RepositoryExercise(getConn.Connection);

            _validator = new ValidatorProgramRunUpdate();

            CompleteProgramCommand = new Command(async () => await CompleteRun());
            ShowCalCommand = new Command(async () => await ShowCalendar());

            FetchData();
        }

        private void FetchData()
        {
            PainLevels = GetPainLevels();
            // _table is replaced by the stored run, so values saved when the run was started, such
            // as the start time and start pain level, are kept when it is updated.
            _table = _repository.GetProgramRunData(RunId);
        }

        private async Task<bool> ShowCalendar()
        {
            // IOpenCal is resolved through DependencyService, which supplies the implementation
            // registered for the running platform.
            bool result = DependencyService.Get<IOpenCal>().OpenCalendarApp();
            return result;
        }


        private async Task CompleteRun()
        {
            // The end time is set in UTC, like the start time set when the run was created, and it
            // is set before validation so the validator sees it.
            _table.RunDateTimeEnd = DateTime.UtcNow;
            ValidationResult result = _validator.Validate(_table);
            if (result.IsValid)
            {
                _repository.UpdateProgramRun(_table);
                // PopToRootAsync clears every page above the root, including the whole run flow.
                await _navigation.PopToRootAsync();
            }
            else
            {
                await Application.Current.MainPage.
                    DisplayAlert("Finish exercise program run", result.Errors[0].ErrorMessage, "Ok");
            }
        }

        public PainLevel SelectedPainEndItem
        {
            get { return _selectedPainEnd; }
            set
            {
                if (value != null)
                {
                    _selectedPainEnd = value;
                    // Only a non-null selection reaches _table, so the end pain level keeps its
                    // loaded value until the user picks one.
                    _table.PainLevelEnd = value.LevelNumber;
                    NotifyPropertyChanged("SelectedPainEndItem");
                }
            }
        }
    }
}
