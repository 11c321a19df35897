/*
 * Backs the database options page with four commands: export to a spreadsheet, delete run history,
 * delete all exercise data, and delete the database file. The constructor opens the connection
 * through GetMyDBConnection and builds the repository that every command uses. Each command first
 * asks for confirmation through Ask. Repository and export calls return true on failure, and
 * ShowError turns that into an alert.
 */
using System.Windows.Input;

namespace PTTracker.ViewModel
{
    using System;
    using System.Threading.Tasks;
    using PTTracker.Helpers;
    using PTTracker.Services;
    using Xamarin.Essentials;
    using Xamarin.Forms;

    public class ViewModelDatabase
    {
        private const string AlertTitle = "Database options";

        public INavigation _navigation;
        public IRepositoryExercise _repository;

        public ViewModelDatabase(INavigation navigation)
        {
            _navigation = navigation;
            var getConnection = new GetMyDBConnection();

            // On failure, the constructor reports through App.DatabaseError and returns early,
            // leaving _repository and all four commands null. The exception text replaces the
            // default message only when it is present and non-empty.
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

                App.DatabaseError(version, "ViewModelDatabase() constructor", error);
                return;
            }

            _repository = new RepositoryExercise(getConnection.Connection);

            ExportCommand = new Command(async () => await ExportData());
            DeleteHistoryCommand = new Command(async () => await DeleteHistory());
            DeleteAllDataCommand = new Command(async () => await DeleteAllData());
            DeleteDatabaseCommand = new Command(async () => await DeleteDatabase());
        }

        public ICommand ExportCommand { get; private set; }
        public ICommand DeleteHistoryCommand { get; private set; }
        public ICommand DeleteAllDataCommand { get; private set; }
        public ICommand DeleteDatabaseCommand { get; private set; }

        /// <summary>
        /// True only when the user presses OK. On the console host, the answer comes from
        /// ConsoleHost.AlertAnswer.
        /// </summary>
        private async Task<bool> Ask(string question)
        {
            return await Application.Current.MainPage.DisplayAlert(AlertTitle, question, "OK", "Cancel");
        }

        /// <summary>
        /// Shows the alert only when the flag is true, so callers can pass a repository result
        /// straight in.
        /// </summary>
        private async Task ShowError(bool error, string message)
        {
            if (error)
            {
                await Application.Current.MainPage.DisplayAlert(AlertTitle, message, "OK");
            }
        }

        /// <summary>
        /// Exports the exercise sets, programs, runs and run details, a worksheet each, into one spreadsheet.
        /// </summary>
        private async Task ExportData()
        {
            if (!await Ask("Export all exercise data to a spreadsheet?"))
            {
                return;
            }

            var file = DependencyService.Get<IFile>();
            var directory = file.GetDirectory();
            // The name is a local timestamp down to the second, so exports made in different
            // seconds get different files.
            var fileName = "PTTracker_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".xlsx";
            var filespec = file.GenerateFilespec(directory, fileName);
            var spreadsheet = new GenerateSpeadsheet();

            // The || chain short-circuits: the first call that returns true skips the remaining
            // worksheets and SetDownload. The first sheet is written with CreateSpeadsheet and the
            // later sheets with ModifySpreadsheet on the same filespec. On desktop, SetDownload
            // reports an error when the file is missing.
            var error = spreadsheet.CreateSpeadsheet(filespec, "Exercise sets", _repository.GetAllExerciseData())
                || spreadsheet.ModifySpreadsheet(filespec, "Exercise programs", _repository.GetAllExerciseProgramData())
                || spreadsheet.ModifySpreadsheet(filespec, "Program runs", _repository.GetAllProgramRunData())
                || spreadsheet.ModifySpreadsheet(filespec, "Program run details", _repository.GetAllProgramRunDetailData())
                || file.SetDownload(directory, fileName, "PT Tracker exercise data");

            // The success alert with the path appears only when no step failed.
            await ShowError(error, "The export failed\n" + spreadsheet.ErrorMessage);
            if (!error)
            {
                await Application.Current.MainPage.DisplayAlert(AlertTitle, "The exercise data was exported to " + filespec, "OK");
            }
        }

        private async Task DeleteHistory()
        {
            if (await Ask("Delete the exercise run history? The exercise sets and programs stay."))
            {
                await ShowError(_repository.DeleteExerciseProgramRunData(), "Deleting the exercise run history failed");
            }
        }

        private async Task DeleteAllData()
        {
            if (await Ask("Delete all exercise sets, programs and runs?"))
            {
                await ShowError(_repository.DeleteAllExerciseData(), "Deleting the exercise data failed");
            }
        }

        /// <summary>
        /// Deletes the database; then the app starts over as on a first start, at the consent clickwrap.
        /// </summary>
        private async Task DeleteDatabase()
        {
            if (!await Ask("Delete the database? All data and choices are lost, and the app starts over."))
            {
                return;
            }

            // A true result means the delete failed, so the clickwrap is shown only after a
            // successful delete.
            if (_repository.DeleteDatabase(DependencyService.Get<ISQLite>().GetDBFile()))
            {
                await ShowError(true, "Deleting the database failed");
                return;
            }

            ((App)Application.Current).ShowClickwrap();
        }
    }
}
