/*
 * Loads the stored analytics record so the view can bind to it, and exposes that record's unique
 * id as text. The constructor opens a database connection. If the connection fails, it reports
 * through App.DatabaseError, leaves ConnectionWorked false and does not create a repository. If it
 * succeeds, it builds the repository and loads the record once. Analytics raises PropertyChanged
 * on each assignment, so a binding sees every reload.
 */
using PTTracker.Models;
using PTTracker.Services;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Essentials;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(PTTracker.ViewModel.ViewModelAnalytics))]
namespace PTTracker.ViewModel
{
    public class ViewModelAnalytics : INotifyPropertyChanged
    {

        /// <summary>
        /// Callers check this before using _repository or Analytics, because both stay null when
        /// the constructor returns early.
        /// </summary>
        public bool ConnectionWorked { get; private set; }
        INavigation _navigation;
        public string AnalyticsUniqueId { get; private set; }
        private readonly string _currentVersionNumber;

        public IRepositoryAnalytics _repository;
        private SendAnalytics _analytics;

        public ViewModelAnalytics(INavigation navigation)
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

                App.DatabaseError(_currentVersionNumber, "ViewModelAnalytics() constructor", errMsg);

                ConnectionWorked = false;
                return;
             }
            else
            {
                ConnectionWorked = true;
                _repository = new RepositoryAnalytics(dbConn.Connection);
                // Runs only after _repository exists, because LoadAnalytics reads through it.
                LoadAnalytics();
            }
        }
        private void LoadAnalytics()
        {
            // Reset first so the id reads as an empty string, not null, when the repository
            // returns no record.
            AnalyticsUniqueId = string.Empty;
            Analytics = _repository.GetAnalytics();

            if (Analytics != null)
            {
                // UniqueId is a Guid, and ToString gives its hyphenated 36-character form.
                AnalyticsUniqueId = Analytics.UniqueId.ToString();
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

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so the Analytics setter raises
        /// "Analytics" without passing it.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
