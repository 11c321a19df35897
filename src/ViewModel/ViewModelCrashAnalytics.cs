/*
 * Backs the settings for sending crash reports and usage analytics, each shown as a switch with
 * its own label and colours. The constructor connects to the database, creates the two update
 * commands and loads both records. A missing record is replaced in memory by a default that allows
 * sending, and it is written only when CreateMissingCrashAnalyticsData is called. With setFlags,
 * SetFlags copies the stored choices into AllowCrashReporting and AllowAnalytics, and that first
 * assignment to each is not saved. Later assignments that change a value are written through the
 * repository, and an analytics change is also passed to AnalyticsSendHelper.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using PTTracker.Services;
using System.Threading.Tasks;
using System.Windows.Input;
using PTTracker.Models;
using Xamarin.Essentials;

[assembly: Xamarin.Forms.Dependency(typeof(PTTracker.ViewModel.ViewModelCrashAnalytics))]
namespace PTTracker.ViewModel
{
    public class ViewModelCrashAnalytics : INotifyPropertyChanged
    {

        public bool ConnectionWorked { get; private set; }

        INavigation _navigation;

        public IRepositoryAnalytics _repository;

        public ICommand UpdateCrashReportingDataCommand { get; private set; }
        public ICommand UpdateAnalyticsDataCommand { get; private set; }

        private readonly string _currentVersionNumber;

        const string CrashReporingLabelSend = "Send crash reports";
        const string CrashReporingLabelNotSend = "Do not send helpful crash reports";
        /// <summary>
        /// Set when the repository had no record and a default was built;
        /// CreateMissingCrashAnalyticsData reads these to decide what to insert.
        /// </summary>
        private bool missingAnalytics = false;
        private bool missingCrashReporting = false;

        const string AnalyticsReportingLabelUse = "Send usage analytics";
        const string AnalyticsReportingLabelNotUse = "Do not send usage analytics";

        private SendCrashReporting _crashReporting;
        private SendAnalytics _analytics;
        /// <summary>
        /// Passed as the showError argument wherever the update commands run, so it controls
        /// whether their alerts can appear.
        /// </summary>
        private bool _showReporting = true;
        /// <summary>
        /// Static display defaults: white background with black text when sending, yellow
        /// background with blue text when not.
        /// </summary>
        static Color BackgroundColorSend = Color.White;
        static Color BackgroundColorNotSend = Color.Yellow;
        static string FontColorSend = "Black";
        static string FontColorNotSend = "Blue";

        public ViewModelCrashAnalytics(INavigation navigation, bool setFlags)
        {
            _navigation = navigation;
            _currentVersionNumber = VersionTracking.CurrentVersion;
            GetMyDBConnection dbConn = new GetMyDBConnection();

            if ((dbConn == null) || (dbConn.Connection == null))
            {
                string errMsg = "No error message";

                if ((dbConn.ConnException != null) && (!string.IsNullOrEmpty(dbConn.ConnException.Message)))
                {
                    errMsg = dbConn.ConnException.Message;
                }

                App.DatabaseError(_currentVersionNumber, "ViewModelCrashAnalytics() constructor", errMsg);

                ConnectionWorked = false;
                return;
            }
            else
            {
                ConnectionWorked = true;
                _repository = new RepositoryAnalytics(dbConn.Connection);

                // The commands are created before FetchData because LoadAnalytics can execute
                // UpdateAnalyticsDataCommand while it loads.
                UpdateCrashReportingDataCommand = new Command<bool>(async (x) => await UpdateCrashReportingFlags(x));
                UpdateAnalyticsDataCommand = new Command<bool>(async (x) => await UpdateAnalyticsReportingFlags(x));

                FetchData();

                // Without setFlags, the Allow properties keep their false defaults, and their
                // first later assignment, from any source including a binding, is the one treated
                // as initial and not saved.
                if (setFlags)
                {
                    SetFlags();
                }
            }
        }
        private void FetchData()
        {
            LoadAnalytics();
            LoadCrashReporting();
        }
        /// <summary>
        /// Handles three cases. No record gives an unsaved default with sending on and a new Guid.
        /// A record whose UniqueId is Guid.Empty gets a new Guid written at once. Any other record
        /// is used as it is.
        /// </summary>
        private void LoadAnalytics()
        {
            Analytics = _repository.GetAnalytics();

            if (Analytics == null)
            {
                missingAnalytics = true;
                Analytics = new SendAnalytics();
                //default to true to include reporting
                Analytics.IncludeSending = true;
                Analytics.UpdateUTC = DateTime.UtcNow;
                Analytics.AppVersion = _currentVersionNumber;
                Analytics.UniqueId = Guid.NewGuid();
            }
            else if (Analytics.UniqueId == Guid.Empty)
            {
                // Sets the backing fields directly, bypassing the AllowAnalytics setter, so
                // UpdateAnalyticsReportingFlags sees a pending update and writes the stored
                // IncludeSending together with the new UniqueId.
                _updateAnalyticsValue = true;
                _allowAnalytics = Analytics.IncludeSending;
                Analytics.UniqueId = Guid.NewGuid();
                UpdateAnalyticsDataCommand.Execute(ShowReporting);
            }
            else
            {
                missingAnalytics = false;
            }
        }
        /// <summary>
        /// Same pattern as LoadAnalytics, but the default crash record carries no unique id.
        /// </summary>
        private void LoadCrashReporting()
        {
            CrashReporting = _repository.GetCrashReporting();

            if (CrashReporting == null)
            {
                missingCrashReporting = true;
                CrashReporting = new SendCrashReporting();
                //default to true to include reporting
                CrashReporting.IncludeSending = true;
                CrashReporting.UpdateUTC = DateTime.UtcNow;
                CrashReporting.AppVersion = _currentVersionNumber;
            }
            else
            {
                missingCrashReporting = false;
            }
        }
        /// <summary>
        /// The null checks reload a record if one is missing; after FetchData both are non-null,
        /// since each load replaces null with a default.
        /// </summary>
        private void SetFlags()
        {
            if (CrashReporting == null)
            {
                LoadCrashReporting();
            }

            // Assigning through the setter also refreshes the label; because this is the first
            // assignment, the setter writes nothing.
            AllowCrashReporting = CrashReporting.IncludeSending;
            SetCrashReportingLabel(AllowCrashReporting);

            if (Analytics == null)
            {
                LoadAnalytics();
            }

            AllowAnalytics = Analytics.IncludeSending;
            SetAnalyticsLabel(AllowAnalytics);
        }

        /// <summary>
        /// Inserts only the records flagged missing by the loads. It uses their in-memory
        /// IncludeSending, which an Allow setter may have changed since loading, and their app
        /// version.
        /// </summary>
        public void CreateMissingCrashAnalyticsData()
        {
            if (missingAnalytics)
            {
                _repository.AddAnalytics(Analytics.IncludeSending, Analytics.AppVersion);
            }

            if (missingCrashReporting)
            {
                _repository.AddCrashReporting(CrashReporting.IncludeSending , CrashReporting.AppVersion);
            }
        }
        /// <summary>
        /// Removes both stored records through the repository; a later load would rebuild defaults
        /// in memory.
        /// </summary>
        public void DeleteCrashAnalyticsReportingData(bool showError)
        {
            _repository.DeleteAnalytics();
            _repository.DeleteCrashReporting();
        }

        /// <summary>
        /// Writes only when the AllowCrashReporting setter flagged a change, using the current
        /// value, the current UTC time and the app version; whether an alert appears depends on the
        /// repository result and showError.
        /// </summary>
        private async Task UpdateCrashReportingFlags(bool showError)
        {
            if (_updateCrashValue)
            {
                if (_repository.UpdateCrashReporting(AllowCrashReporting, DateTime.UtcNow, _currentVersionNumber))
                {
                    if (showError)
                    {
                        await Application.Current.MainPage.DisplayAlert("Crash Reporting", "Failed to update Crash Reporting flag", "OK");
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern for analytics, and it also passes the record's UniqueId so the stored id
        /// stays in step with the in-memory one.
        /// </summary>
        private async Task UpdateAnalyticsReportingFlags(bool showError)
        {
            if (_updateAnalyticsValue)
            {
                if (_repository.UpdateAnalytics(AllowAnalytics, DateTime.UtcNow, _currentVersionNumber, Analytics.UniqueId))
                {
                    if (showError)
                    {
                        await Application.Current.MainPage.DisplayAlert("Crash Reporting", "Failed to update analytics flag", "OK");
                    }
                }
            }
        }

        /// <summary>
        /// Sets the label, background and text colour together for the crash switch; the two
        /// colours land in static fields.
        /// </summary>
        private void SetCrashReportingLabel(bool value)
        {
            if (value)
            {
                CrashReportingLabel = CrashReporingLabelSend;
                CrashBackgroundColor = BackgroundColorSend;
                CrashTextColor = FontColorSend;
            }
            else
            {
                CrashReportingLabel = CrashReporingLabelNotSend;
                CrashBackgroundColor = BackgroundColorNotSend;
                CrashTextColor = FontColorNotSend;
            }
        }
        private void SetAnalyticsLabel(bool value)
        {
            if (value)
            {
                AnalyticsReportingLabel = AnalyticsReportingLabelUse;
                AnalyticsBackgroundColor = BackgroundColorSend;
                AnalyticsTextColor = FontColorSend;
            }
            else
            {
                AnalyticsReportingLabel = AnalyticsReportingLabelNotUse;
                AnalyticsBackgroundColor = BackgroundColorNotSend;
                AnalyticsTextColor = FontColorNotSend;
            }
        }

        public SendCrashReporting CrashReporting
        {
            get
            {
                return _crashReporting;
            }
            set
            {
                _crashReporting = value;
                NotifyPropertyChanged();
            }
        }
        public SendAnalytics Analytics
        {
            get
            {
                return _analytics;
            }
            set
            {
                _analytics = value;
                NotifyPropertyChanged();
            }
        }

        private string _crashReportingLabel;
        public string CrashReportingLabel
        {
            get
            {
                return _crashReportingLabel;
            }
            set
            {
                _crashReportingLabel = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// This backing field and the three colour fields below are static, so their values are
        /// shared by every instance; the label fields are per instance.
        /// </summary>
        private static Color _crashBackgroundColor;
        public Color CrashBackgroundColor
        {
            get
            {
                return _crashBackgroundColor;
            }
            set
            {
                _crashBackgroundColor = value;
                NotifyPropertyChanged();
            }
        }

        private static string _crashTextColor;
        public string CrashTextColor
        {
            get
            {
                return _crashTextColor;
            }
            set
            {
                _crashTextColor = value;
                NotifyPropertyChanged();
            }
        }
        private string _analyticsReportingLabel;
        public string AnalyticsReportingLabel
        {
            get
            {
                return _analyticsReportingLabel;
            }
            set
            {
                _analyticsReportingLabel = value;
                NotifyPropertyChanged();
            }
        }

        private static Color _analyticsBackgroundColor;
        public Color AnalyticsBackgroundColor
        {
            get
            {
                return _analyticsBackgroundColor;
            }
            set
            {
                _analyticsBackgroundColor = value;
                NotifyPropertyChanged();
            }
        }

        private static string _analyticsTextColor;
        public string AnalyticsTextColor
        {
            get
            {
                return _analyticsTextColor;
            }
            set
            {
                _analyticsTextColor = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Defaults to true, so update alerts are allowed unless a caller turns them off.
        /// </summary>
        public bool ShowReporting
        {
            get
            {
                return _showReporting;
            }
            set
            {
                _showReporting = value;
                NotifyPropertyChanged();
            }
        }


        private bool _updateCrashValue;
        private bool _allowCrashReporting;

        /// <summary>
        /// True until the first assignment to AllowCrashReporting; that assignment is never saved,
        /// and each later one is compared with the current value.
        /// </summary>
        private bool _initialCrashReportingSetting = true;

        /// <summary>
        /// Example: SetFlags assigns true and nothing is written. The user then switches to false,
        /// the values differ, so _updateCrashValue becomes true and the update command runs with
        /// ShowReporting. Assigning false again clears _updateCrashValue and writes nothing. The
        /// value is mirrored into CrashReporting.IncludeSending so a later insert of a missing
        /// record uses it.
        /// </summary>
        public bool AllowCrashReporting
        {
            get
            {
                return _allowCrashReporting;
            }
            set
            {
                _updateCrashValue = false;

                if ((!_initialCrashReportingSetting) && (_allowCrashReporting != value))
                {
                    _updateCrashValue = true;
                }
                _allowCrashReporting = value;
                if (CrashReporting != null)
                {
                    CrashReporting.IncludeSending = value;
                }
                NotifyPropertyChanged();
                SetCrashReportingLabel(value);
                if ((!_initialCrashReportingSetting) && (_updateCrashValue))
                {
                    UpdateCrashReportingDataCommand.Execute(ShowReporting);
                }

                // Cleared last so the checks above still see the first assignment as initial.
                _initialCrashReportingSetting = false;
            }
        }

        private bool _updateAnalyticsValue;
        private bool _allowAnalytics;

        private bool _initialAnaltyicsSetting = true;
        /// <summary>
        /// Follows the same first-assignment and change rules as AllowCrashReporting, and mirrors
        /// the value into Analytics.IncludeSending.
        /// </summary>
        public bool AllowAnalytics
        {
            get
            {
                return _allowAnalytics;
            }
            set
            {
                _updateAnalyticsValue = false;

                if ((!_initialAnaltyicsSetting) && (_allowAnalytics != value))
                {
                    _updateAnalyticsValue = true;
                }

                _allowAnalytics = value;
                if (Analytics != null)
                {
                    Analytics.IncludeSending = value;
                }
                NotifyPropertyChanged();
                SetAnalyticsLabel(value);
                if ((!_initialAnaltyicsSetting) && (_updateAnalyticsValue))
                {
                    UpdateAnalyticsDataCommand.Execute(ShowReporting);
                    // A saved change also runs the helper's enable-change command with the new
                    // value, the ShowReporting flag and this class name as Source.
                    new Helpers.AnalyticsSendHelper().AnalyticsEnableChangeCommand.Execute(new Helpers.AnalyticsSendHelper.AnalyticsEnableValues
                        { Enable = value, ShowError = ShowReporting, Source = "ViewModelCrashAnalytics" });
                }

                _initialAnaltyicsSetting = false;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
