/*
 * Backs the main menu. Five commands each push a new page: exercises, exercise programs, starting
 * a program run, reports, and a miscellaneous page. The constructor also opens a database
 * connection, commits any open transaction and runs VACUUM on the SQLite database, then publishes
 * the app's version and build numbers for display. The commands are created before the connection
 * check, so the menu can still navigate when the connection fails, though the version fields are
 * then left unset.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using PTTracker.Services;
using PTTracker.Views;
using SQLite;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PTTracker.ViewModel
{
    public class ViewModelMenu : INotifyPropertyChanged
    {
        public INavigation _navigation;

        #region Bindings

        private string _version;
        private string _build;

        #endregion

        // Command property for binding from the ViewMenu
        public ICommand ExerciseCommand { private set; get; }
        public ICommand ExerciseProgramCommand { private set; get; }
        public ICommand ExerciseRunProgramCommand { private set; get; }
        public ICommand ExerciseReporting { private set; get; }
        public ICommand MiscCommand { private set; get; }

        public ViewModelMenu(INavigation navigation)
        {
            _navigation = navigation;

            ExerciseCommand = new Command(async () => await ExerciseList());
            ExerciseProgramCommand = new Command(async () => await ExerciseProgramList());
            ExerciseRunProgramCommand = new Command(async () => await ExerciseRunProgramList());
            ExerciseReporting = new Command(async () => await RunReports());
            MiscCommand = new Command(async () => await AppMisc());

            GetMyDBConnection getConn = new GetMyDBConnection();
            // On failure the error is reported, and the constructor returns before the
            // transaction, VACUUM and version steps.
            if (getConn == null || getConn.Connection == null)
            {
                string verNum = VersionTracking.CurrentVersion;
                string errMsg = "No error message";

                if (getConn.ConnException != null && 
                    !string.IsNullOrEmpty(getConn.ConnException.Message))
                {
                    errMsg = getConn.ConnException.Message;
                }

                App.DatabaseError(verNum, "ViewModelMenu() constructor", errMsg);
                return;
            }

            // SQLite cannot run VACUUM inside a transaction, so any open one is committed first.
            if (getConn.Connection.IsInTransaction)
            {
                getConn.Connection.Commit();
            }
            // Any SQLiteException from VACUUM is caught and discarded, so the menu still finishes
            // loading; other exception types are not caught here.
            try
            {
                SQLiteCommand sqlite_cmd = getConn.Connection.CreateCommand("vacuum;");
                sqlite_cmd.ExecuteNonQuery();
            }
            catch (SQLiteException sqle)
            {
                string trace = sqle.Message;    // do nothing
            }

            // Read from Xamarin.Essentials VersionTracking, which reports the installed app's
            // version and build strings.
            VersionNumber = VersionTracking.CurrentVersion;
            BuildNumber = VersionTracking.CurrentBuild;
        }

        private async Task ExerciseList()
        {
            // Each call creates a new page instance and pushes it on the navigation stack.
            await _navigation.PushAsync(new ViewExerciseList());
        }

        private async Task ExerciseProgramList()
        {
            await _navigation.PushAsync(new ViewExerciseProgramList());
        }

        private async Task ExerciseRunProgramList()
        {
            await _navigation.PushAsync(new ViewProgramRunStart());
        }

        private async Task RunReports()
        {
            await _navigation.PushAsync(new ViewReportMenu());
        }

        private async Task AppMisc()
        {
            await _navigation.PushAsync(new ViewMisc());
        }

        #region Bindings

        // Binding Property for the ViewMenu
        public string VersionNumber
        {
            get { return _version; }
            set
            {
                _version = value;
                NotifyPropertyChanged("VersionNumber");
            }
        }

        // Binding Property for the ViewMenu
        public string BuildNumber
        {
            get { return _build; }
            set
            {
                _build = value;
                NotifyPropertyChanged("BuildNumber");
            }
        }

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
