/*
 * Backs a miscellaneous settings screen. Its commands open the database menu, the about page and
 * external links, and force a crash after the user confirms. ShowOnboarding exposes a stored flag
 * that decides whether onboarding is shown at start. The constructor wires the commands and copies
 * the policy and terms links from App. It then opens the database, commits any open transaction
 * and reads the stored flag through a RepositoryInitial. Changes to ShowOnboarding after that
 * first load update the label text and colour and are written back through
 * ChangeOnboardingCommand.
 */
using System.Windows.Input;

namespace PTTracker.ViewModel
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using PTTracker.Helpers;
    using PTTracker.Models;
    using PTTracker.Services;
    using PTTracker.Views;
    using Xamarin.Essentials;
    using Xamarin.Forms;

    public class ViewModelMisc : INotifyPropertyChanged
    {
        public INavigation _navigation;
        public IRepositoryInitial _repositoryInitial;
        private static string FontColorShow = "Black";
        private static string FontColorNotShow = "Black";

        private const string OnboardingLabelShowText = "Show onboarding at next start";
        private const string OnboardingLabelNotShow = "Do not show onboarding on start";
        private string _onboardingReportingLabel;
        /// <summary>
        /// Static, so the colour is shared by every instance of this view model.
        /// </summary>
        private static string _onboardingTextColor;
        private bool _updateOnboardingValue;

        /// <summary>
        /// True until ShowOnboarding is first assigned, so the value loaded from the database is
        /// not written straight back.
        /// </summary>
        private bool _initialOnboardingSetting = true;
        private bool _showOnboarding;

        public ViewModelMisc(INavigation navigation)
        {
            _navigation = navigation;
            ShowDBMenuCommand = new Command(async () => await ShowDatabaseMenu());

            ShowLinkCommand = new Command<string>(ShowLink);
            ShowPPCommand = new Command<string>(ShowLink);

            ChangeOnboardingCommand = new Command(async () => await ChangeOnboarding());

            AboutCommand = new Command(async () => await DisplayAbout());

            ForceCrashCommand = new Command(async () => await ForceAppCrash());

            PolicyLink = App.PPLink;
            TOSLink = App.TOSLink;

            var getConnection = new GetMyDBConnection();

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

                App.DatabaseError(version, "ViewModelMisc() constructor", error);
                return;
            }

            // Any transaction still open on the connection is committed before the repository is
            // created on it.
            if (getConnection.Connection.IsInTransaction)
            {
                getConnection.Connection.Commit();
            }

            _repositoryInitial = new RepositoryInitial(getConnection.Connection);
            FetchData();
        }

        ~ViewModelMisc()
        {
            _repositoryInitial = null;
        }

        private void FetchData()
        {
            // With no stored onboarding record the flag defaults to true, so onboarding is shown.
            var onboard = _repositoryInitial.GetGivenOnboarding();
            if (onboard == null)
            {
                ShowOnboarding = true;
                return;
            }

            ShowOnboarding = onboard.ShowOnboardPages;
        }

        public ICommand ShowLinkCommand { get; private set; }
        public ICommand ShowPPCommand { get; private set; }

        public ICommand ShowDBMenuCommand { get; private set; }
        private async Task ShowDatabaseMenu()
        {
            await _navigation.PushAsync(new ViewDatabase());
        }

        private async Task ChangeOnboarding()
        {
            var version = VersionTracking.CurrentVersion;

            // Stores the current ShowOnboarding value together with the current UTC time and the
            // app version.
            if (_repositoryInitial == null || _repositoryInitial.UpdateOnbording(ShowOnboarding, DateTime.UtcNow, version))
            {
                await Application.Current.MainPage.DisplayAlert("Miscellaneous", "Onboarding change failed", "OK");
            }
        }

        public ICommand ChangeOnboardingCommand { get; private set; }

        public ICommand AboutCommand { get; private set; }
        private async Task DisplayAbout()
        {
            await _navigation.PushAsync(new ViewAbout());
        }

        public ICommand ForceCrashCommand { get; private set; }

        public string PolicyLink { get; set; }
        public string TOSLink { get; set; }

        /// <summary>
        /// The open request is started and not awaited, so the command returns at once and its
        /// result is discarded.
        /// </summary>
        private void ShowLink(string link)
        {
            _ = Launcher.TryOpenAsync(link);
        }

        private async Task ForceAppCrash()
        {
            // The crash is forced only when the user confirms with OK; Cancel leaves the app
            // running.
            bool answer = await Application.Current.MainPage.DisplayAlert("Miscellaneous", "Do you want to crash this app?", "OK", "Cancel");
            if (answer)
            {
                DependencyService.Get<ICrashReporting>().ForceCrash();
            }
        }

        /// <summary>
        /// True selects the show text and false the do-not-show text; the two colour fields hold
        /// the same value.
        /// </summary>
        private void SetOnboardingLabel(bool value)
        {
            if (value)
            {
                OnboardingReportingLabel = OnboardingLabelShowText;
                OnboardingTextColor = FontColorShow;
                return;
            }

            OnboardingReportingLabel = OnboardingLabelNotShow;
            OnboardingTextColor = FontColorNotShow;
        }

        public string OnboardingReportingLabel
        {
            get => _onboardingReportingLabel;
            set
            {
                _onboardingReportingLabel = value;
                NotifyPropertyChanged();
            }
        }

        public string OnboardingTextColor
        {
            get => _onboardingTextColor;
            set
            {
                _onboardingTextColor = value;
                NotifyPropertyChanged();
            }
        }

        public bool ShowOnboarding
        {
            get => _showOnboarding;
            set
            {
                // Example: the first set, loading true, saves nothing. A later set to false
                // differs from the stored true, so the label switches and ChangeOnboardingCommand
                // saves it. Setting false again changes nothing in storage.
                _updateOnboardingValue = false;
                if (!_initialOnboardingSetting &&
                    _showOnboarding != value)
                {
                    _updateOnboardingValue = true;
                }

                _showOnboarding = value;
                NotifyPropertyChanged();

                SetOnboardingLabel(value);

                // The save runs after the field, the notification and the label are updated, so
                // the command stores the new value.
                if (!_initialOnboardingSetting && _updateOnboardingValue)
                {
                    ChangeOnboardingCommand.Execute(null);
                }

                _initialOnboardingSetting = false;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
