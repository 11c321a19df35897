/*
 * Drives the consent screen, where the user switches on agreement to the privacy policy and terms
 * of service. The constructor connects to the database, creates the link and agree commands and
 * takes the major part of the running app version. It then calls FetchData, which asks
 * AskUserForAuthorization whether consent must be asked again and sets AgreeFlag and ConsentReason
 * to match. Setting AgreeFlag cascades: it enables or disables the agree button, then restyles the
 * switch text and colours. Agreeing stores consent with the current version and asks App to reset
 * to the main or onboarding page.
 */
using PTTracker.Services;
using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Essentials;
using PTTracker.Models;

[assembly: Xamarin.Forms.Dependency(typeof(PTTracker.ViewModel.ViewModelConsentClickwrap))]
namespace PTTracker.ViewModel
{
    public class ViewModelConsentClickwrap : INotifyPropertyChanged
    {

        INavigation _navigation;
        public IRepositoryInitial _repository;
        private string _currentVersionNumber;
        /// <summary>
        /// Holds the text before the first dot of the current version, e.g. "2" for "2.1.0". It
        /// stays null when the version has no dot or starts with one.
        /// </summary>
        private string _currentFirstVersionNumber;

        const string InitialSwitchText = "Switch this on to agree to the Privacy Policy and to the Terms of Service.";
        const string AgreedSwitchText = "You have agreed to the Privacy Policy and to the TOS.";

        private Consent _currentConsent;
        /// <summary>
        /// None means the stored consent needs no new question; each other value selects a path in
        /// FetchData.
        /// </summary>
        public enum ConsentAskType
        {
            None = 0,
            Initial = 1,
            PriorConsentVersion = 2,
            PriorConsentDate = 3,
        }
        /// <summary>
        /// Stores the consent record in _currentConsent for FetchData to pass on. Returns Initial
        /// when there is no record, consent is not given, its time converts to DateTime.MinValue,
        /// or its version is empty or has no dot after its first character. Otherwise it compares
        /// the major parts: a prior "1.4.2" gives "1", so a current "2.0" returns
        /// PriorConsentVersion, while a current "1.9", or a null current major part, returns None.
        /// </summary>
        public ConsentAskType AskUserForAuthorization()
        {

            _currentConsent = _repository.GetGivenConsent();

            if (_currentConsent == null)
            {
                return ConsentAskType.Initial;
            }

            if (!_currentConsent.ConsentGiven)
            {
                return ConsentAskType.Initial;
            }

            if (_currentConsent.ConsentGivenUTC.ToLocalTime() == DateTime.MinValue)
            {
                return ConsentAskType.Initial;
            }

            string priorConsentVersion = _currentConsent.ConsentVersion.Trim();
            string checkMaj = null;

            if (string.IsNullOrEmpty(priorConsentVersion))
            {
                return ConsentAskType.Initial;
            }

            // _firstDot is a field shared with the constructor, and this call overwrites the
            // position computed there.
            _firstDot = priorConsentVersion.IndexOf(".", StringComparison.Ordinal);

            // Uses greater than zero, not zero or more, so a version such as ".5" leaves checkMaj
            // null and is treated as Initial.
            if (_firstDot > 0)
            {
                checkMaj = priorConsentVersion.Substring(0, _firstDot);
            }

            if (checkMaj == null)
            {
                return ConsentAskType.Initial;
            }
            else if ((_currentFirstVersionNumber != null) && (_currentFirstVersionNumber != checkMaj))
            {
                return ConsentAskType.PriorConsentVersion;
            }

            return ConsentAskType.None;
        }

        string _consentReason;
        public string ConsentReason
        {
            get { return _consentReason; }
            set
            {
                _consentReason = value;
                NotifyPropertyChanged();
            }
        }

        bool _agreeButtonEnabled;
        public bool AgreeButtonEnabled
        {
            get { return _agreeButtonEnabled; }
            set
            {
                _agreeButtonEnabled = value;
                NotifyPropertyChanged();
            }
        }
        bool _agreeFlag;
        const string SwitchColorGood = "Green";
        const string SwitchColorBad = "Red";

        /// <summary>
        /// Both consent text colours are White, so only the switch background differs between the
        /// two states.
        /// </summary>
        static string ConsentColorBad = "White";
        static string ConsentColorGood = "White";


        public ICommand LinkCommand { get; private set; }
        public ICommand AgreeButtonCommand { get; private set; }
        public string PolicyLink { get; private set; }
        public string TOSLink { get; private set; }

        /// <summary>
        /// These two backing fields are static, so switch colour and text colour are shared by
        /// every instance, while _consentText belongs to one instance.
        /// </summary>
        static string _switchBackgroundColor;
        static string _consentTextColor;
        private string _consentText;

        /// <summary>
        /// AgreeButtonEnabled is set before SetSwitchConsentLabel because that method reads it to
        /// pick text and colours; reversing the order would style the switch from the previous
        /// state.
        /// </summary>
        public bool AgreeFlag
        {
            get
            {
                return _agreeFlag;
            }
            set
            {
                _agreeFlag = value;

                if (value)
                {
                    AgreeButtonEnabled = true;
                }
                else
                {
                    AgreeButtonEnabled = false;
                }

                SetSwitchConsentLabel();

                NotifyPropertyChanged();
            }
        }

        public bool ConnectionWorked { get; private set; }

        /// <summary>
        /// On a failed connection it returns before the links and commands are created, so
        /// PolicyLink, TOSLink and both commands stay null and ConnectionWorked is false.
        /// </summary>
        public ViewModelConsentClickwrap(INavigation navigation)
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

                App.DatabaseError(_currentVersionNumber, "ViewModelConsentClickwrap() constructor", errMsg);

                ConnectionWorked = false;
                return;
            }
            else
            {
                ConnectionWorked = true;
                _repository = new RepositoryInitial(dbConn.Connection);

                PolicyLink = App.PPLink;
                TOSLink = App.TOSLink;

                AgreeButtonCommand = new Command(AgreeToBoth);
                LinkCommand = new Command<string>(ShowLink);


                // Must run before FetchData, because AskUserForAuthorization compares the stored
                // major part against _currentFirstVersionNumber.
                _firstDot = _currentVersionNumber.IndexOf(".", StringComparison.Ordinal);

                if (_firstDot > 0)
                {
                    _currentFirstVersionNumber = _currentVersionNumber.Substring(0, _firstDot);
                }
                FetchData();
            }
        }

        /// <summary>
        /// Starts at -1 and is used only as scratch space for dot positions, by the constructor and
        /// AskUserForAuthorization.
        /// </summary>
        private int _firstDot = -1;

        /// <summary>
        /// Clears ConsentReason so that only a prior-consent path leaves a message. Both Initial
        /// and None end in SetInitialConsent, so the switch starts off even when the stored consent
        /// needs no new question.
        /// </summary>
        private void FetchData()
        {
            ConsentReason = "";
            ConsentAskType askType = AskUserForAuthorization();

            if (askType == ConsentAskType.Initial)
            {
                SetInitialConsent();
            }
            else if ((askType == ConsentAskType.PriorConsentVersion) || (askType == ConsentAskType.PriorConsentDate))
            {
                SetToPriorConsent(_currentConsent, askType);
            }
            else
            {
                SetInitialConsent();
            }
        }
        /// <summary>
        /// Records consent as given with the full current version string, which
        /// AskUserForAuthorization later reads back to compare major parts.
        /// </summary>
        private void AgreeToBoth()
        {
            _repository.AddConsent(true, _currentVersionNumber);
            ((App)Application.Current).ResetMainOrOnboardingPage();
        }

        private void SetInitialConsent()
        {
            AgreeFlag = false;
        }
        /// <summary>
        /// Turns the switch on and picks the reason text for the ask type; a consent that is not
        /// given falls back to the off state instead.
        /// </summary>
        private void SetToPriorConsent(Consent consent, ConsentAskType askType)
        {

            if (consent.ConsentGiven)
            {
                AgreeFlag = true;
                if (ConsentAskType.PriorConsentDate == askType)
                {
                    ConsentReason = "It's been a while since you have last approved the terms of service and privacy policy";
                }
                else if (ConsentAskType.PriorConsentVersion == askType)
                {
                    ConsentReason = "A major version change occurred since you last approved the terms of service and privacy policy";
                }
            }
            else
            {
                SetInitialConsent();
            }
        }

        /// <summary>
        /// The command parameter is the link text bound from the view, such as PolicyLink or
        /// TOSLink; Launcher.TryOpenAsync is started without awaiting it.
        /// </summary>
        private void ShowLink(string link)
        {
            Launcher.TryOpenAsync(link);
        }

        /// <summary>
        /// Chooses between the agreed and initial texts and colours; AgreeFlag keeps
        /// AgreeButtonEnabled equal to itself, so this tracks the switch position.
        /// </summary>
        private void SetSwitchConsentLabel()
        {
            if (AgreeButtonEnabled)
            {
                ConsentText = AgreedSwitchText;
                SwitchBackgroundColor = SwitchColorGood;
                ConsentTextColor = ConsentColorGood;
            }
            else
            {
                ConsentText = InitialSwitchText;
                SwitchBackgroundColor = SwitchColorBad;
                ConsentTextColor = ConsentColorBad;
            }
        }

        public string SwitchBackgroundColor
        {
            get
            {
                return _switchBackgroundColor;
            }
            set
            {
                _switchBackgroundColor = value;
                NotifyPropertyChanged();
            }
        }
        public string ConsentTextColor
        {
            get
            {
                return _consentTextColor;
            }
            set
            {
                _consentTextColor = value;
                NotifyPropertyChanged();
            }
        }
        public string ConsentText
        {
            get
            {
                return _consentText;
            }
            set
            {
                _consentText = value;
                NotifyPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
