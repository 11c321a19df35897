/*
 * Backs the onboarding pages. It builds a fixed list of five pages and reads from the database
 * whether onboarding should be shown. On Continue it saves that choice if the user changed it,
 * then resets the main menu page. The constructor opens the connection, records in
 * ConnectionWorked whether that worked, optionally sends a screen-view analytics event and then
 * loads the data. ShowOnboardingAgainChanged tracks user edits: FetchData clears it after its own
 * assignment, so only later changes to ShowOnboarding reach the database.
 */
namespace PTTracker.ViewModel
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using PTTracker.Helpers;
    using PTTracker.Models;
    using PTTracker.Services;
    using Xamarin.Essentials;
    using Xamarin.Forms;

    public class ViewModelOnboarding : INotifyPropertyChanged
    {
        public IRepositoryInitial _repository;
        AnalyticsSendHelper _analyticsSendHelper;
        /// <summary>
        /// Captured once at construction and passed with each onboarding record the repository adds
        /// or updates.
        /// </summary>
        private string _currentVersionNumber;

        private INavigation _navigation;

        private List<OnboardingItem> _onboardingList;

        private bool _showOnboarding;

        public ViewModelOnboarding(INavigation navigation, bool sendAnalytics)
        {
            _navigation = navigation;
            _currentVersionNumber = VersionTracking.CurrentVersion;
            var getConnection = new GetMyDBConnection();

            // On failure the error is reported and ConnectionWorked is set to false so callers can
            // check it. ContinueCommand, the repository and the page list remain unset.
            if (getConnection == null ||
                getConnection.Connection == null)
            {
                var error = "No error message";

                if (getConnection.ConnException != null &&
                    !string.IsNullOrEmpty(getConnection.ConnException.Message))
                {
                    error = getConnection.ConnException.Message;
                }

                App.DatabaseError(_currentVersionNumber, "ViewModelOnboarding() constructor", error);

                ConnectionWorked = false;

                return;
            }

            ConnectionWorked = true;

            _repository = new RepositoryInitial(getConnection.Connection);

            ContinueCommand = new Command(async () => await ContinueOn());

            // Analytics is sent only when the caller asks, so building this view model without it
            // records no screen view.
            if (sendAnalytics)
            {
                _analyticsSendHelper = new AnalyticsSendHelper();
                var values = new AnalyticsSendHelper.AnalyticsScreenNameValues()
                {
                    Source = "ViewModelOnboarding constructor",
                    ShowError = true,
                    ScreenName = "ViewOnboarding"
                };
                // The command is executed synchronously from the constructor, before the data is
                // loaded.
                _analyticsSendHelper.AnalyticsScreenSendCommand.Execute(values);
            }

            FetchData();
        }

        public bool ConnectionWorked { get; private set; }

        private void FetchData()
        {
            // The page list is built before the stored setting is read, so the pages exist even
            // when no record is stored yet.
            OnboardingList = CreateOnboardingList();
            var onboard = _repository.GetGivenOnboarding();

            // With no stored record, a new one that shows onboarding is added and its success
            // result is discarded; the screen then shows onboarding.
            if (onboard == null)
            {
                _ = CreateNewOnboarding(_currentVersionNumber);
                ShowOnboarding = true;
            }
            else
            {
                ShowOnboarding = onboard.ShowOnboardPages;
            }

            // The flag is reset after the loaded value is assigned, because that assignment sets
            // it too; without this, Continue would always rewrite the stored value.
            ShowOnboardingAgainChanged = false;
        }

        /// <summary>
        /// Adds a record with the show flag set to true for the given version and returns the
        /// repository's success result.
        /// </summary>
        private bool CreateNewOnboarding(string currentVersion)
        {
            var success = _repository.AddOnboardingShow(true, currentVersion);

            return success;
        }

        public List<OnboardingItem> OnboardingList
        {
            get => _onboardingList;
            set
            {
                _onboardingList = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Set by every ShowOnboarding assignment, including ones that leave the value unchanged.
        /// </summary>
        private bool ShowOnboardingAgainChanged { get; set; }

        public bool ShowOnboarding
        {
            get => _showOnboarding;
            set
            {
                // The flag is raised before the value is stored and notified, so any assignment,
                // from a binding or from code, marks the setting for saving.
                ShowOnboardingAgainChanged = true;
                _showOnboarding = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// The update is written on a background thread and awaited; when the setting was not
        /// changed, the write is skipped.
        /// </summary>
        private async Task ContinueOn()
        {
            if (ShowOnboardingAgainChanged)
            {
                await Task.Run(() =>
                {
                    // The stored record gets the chosen value, the current UTC time and the
                    // version captured at construction.
                    _repository.UpdateOnboardingShow(ShowOnboarding, System.DateTime.UtcNow,
                        _currentVersionNumber);
                });
            }

            // Called on every Continue, whether or not a save happened.
            App.ResetMainMenuPage();
        }

        /// <summary>
        /// Empty strings and anything that is not a well-formed absolute URI are dropped silently.
        /// A valid URI is handed to the launcher without awaiting the result.
        /// </summary>
        private void ShowLink(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return;
            }

            if (!System.Uri.IsWellFormedUriString(url, System.UriKind.Absolute))
            {
                return;
            }

            _ = Launcher.TryOpenAsync(url);
        }

        /// <summary>
        /// Returns a new list on each call. The first page is a welcome page with no link. It is
        /// followed by four step pages, each with a link title, a command that routes the tapped
        /// URL through ShowLink, and separate iOS and Android link URIs.
        /// </summary>
        private List<OnboardingItem> CreateOnboardingList()
        {
            // Each step page gets its own Command instance, all with the same behaviour.
            return new List<OnboardingItem>
            {
                new OnboardingItem()
                {
                    DisplayImage = "casual_celebration_1282169.png",
                    DisplayHeightImage = 100,
                    DisplayWidthImage = 100,
                    Title = "Welcome",
                    TitleTextColor = "White",
                    TitleTextBackground = "#5989B5",
                    TitleOpacity = 1,

                    Subtitle = "Thank you for downloading this app!",
                    SubtitleOpacity = 1,
                    SubtitleTextBackground = "#5989B5",
                    SubtitleTextColor = "Black",

                    Text = "What is the best way to use this app? \n\n Swipe to learn how...",
                    TextOpacity = 1,
                    TextColor = "White",
                    TextBackground = "#5989B5",
                    LinkShow = false,
                },

                new OnboardingItem()
                {
                    DisplayImage = "plate_1092878.png",
                    DisplayHeightImage = 75,
                    DisplayWidthImage = 75,
                    Title = "Step One",
                    TitleTextColor = "Black",
                    TitleTextBackground = "#5989B5",
                    TitleOpacity = 1,

                    Subtitle = "Create and Update Exercise Sets",
                    SubtitleOpacity = 1,
                    SubtitleTextBackground = "#5989B5",
                    SubtitleTextColor = "White",

                    Text = "Create exercise sets from your physical therapist instructions. They can also be updated, if circumstances change. \n\n Note: If you have an usage exercise example link, be sure to enter it.",
                    TextOpacity = 1,
                    TextColor = "Black",
                    TextBackground = "#5989B5",
                    LinkShow = true,
                    LinkTitle = "Touch this link to see videos on how to use exercise sets",
                    HTMLLinkCommand = new Command<string>(url => ShowLink(url)),
                    IOSLinkUri = "https://videos.example/playlist?list=exercise-sets-ios",
                    AndroidLinkUri = "https://videos.example/playlist?list=exercise-sets-android"
                },

                new OnboardingItem()
                {
                    DisplayImage = "plate_1092878.png",
                    DisplayHeightImage = 75,
                    DisplayWidthImage = 75,
                    Title = "Step Two",
                    TitleTextColor = "Black",
                    TitleTextBackground = "#5989B5",
                    TitleOpacity = 1,

                    Subtitle = "Create and Update Exercise Programs",
                    SubtitleOpacity = 1,
                    SubtitleTextBackground = "#5989B5",
                    SubtitleTextColor = "White",

                    Text = "Create one or more exercise programs. Exercise programs can also be updated. \n\n Each exercise program contains one or more of your exercise sets",
                    TextOpacity = 1,
                    TextColor = "Black",
                    TextBackground = "#5989B5",
                    LinkShow = true,
                    LinkTitle = "Touch this link to see videos on how to use exercise programs",
                    HTMLLinkCommand = new Command<string>(url => ShowLink(url)),
                    IOSLinkUri = "https://videos.example/playlist?list=exercise-programs-ios",
                    AndroidLinkUri = "https://videos.example/playlist?list=exercise-programs-android"
                },

                new OnboardingItem()
                {
                    DisplayImage = "plate_1092878.png",
                    DisplayHeightImage = 75,
                    DisplayWidthImage = 75,
                    Title = "Step Three",
                    TitleTextColor = "Black",
                    TitleTextBackground = "#5989B5",
                    TitleOpacity = 1,

                    Subtitle = "Run your Exercise Programs",
                    SubtitleOpacity = 1,
                    SubtitleTextBackground = "#5989B5",
                    SubtitleTextColor = "White",

                    Text = "Run your exercise program(s) and for each exercise set select: \n* Complete \n* Partially complete \n* Skip the set",
                    TextOpacity = 1,
                    TextColor = "Black",
                    TextBackground = "#5989B5",
                    LinkShow = true,
                    LinkTitle = "Touch link to see how to run an exercise program",
                    HTMLLinkCommand = new Command<string>(url => ShowLink(url)),
                    IOSLinkUri = "https://videos.example/playlist?list=program-run-ios",
                    AndroidLinkUri = "https://videos.example/playlist?list=program-run-android"
                },

                new OnboardingItem()
                {
                    DisplayImage = "plate_1092878.png",
                    DisplayHeightImage = 75,
                    DisplayWidthImage = 75,
                    Title = "Step Four",
                    TitleTextColor = "Black",
                    TitleTextBackground = "#5989B5",
                    TitleOpacity = 0.60,

                    Subtitle = "Exercise Reporting",
                    SubtitleOpacity = 1,
                    SubtitleTextBackground = "#5989B5",
                    SubtitleTextColor = "White",

                    Text = "You can review your exercise results",
                    TextOpacity = 1,
                    TextColor = "Black",
                    TextBackground = "#5989B5",
                    LinkShow = true,
                    LinkTitle = "Touch this link to see how to use reporting",
                    HTMLLinkCommand = new Command<string>(url => ShowLink(url)),
                    IOSLinkUri = "https://videos.example/playlist?list=reporting-ios",
                    AndroidLinkUri = "https://videos.example/playlist?list=reporting-android"
                },
            };
        }

        /// <summary>
        /// Null when the connection failed, since it is assigned only after the connection check.
        /// </summary>
        public ICommand ContinueCommand { get; private set; }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
