using System;
using PTTracker.Models;

namespace PTTracker.Services
{
    /// <summary>
    /// Repository pattern to initialize the data for the application.
    /// </summary>
    public interface IRepositoryInitial
    {
        /// <summary>
        /// Gets the given consent.
        /// </summary>
        /// <returns>The given consent.</returns>
        Consent GetGivenConsent();

        /// <summary>
        /// Determines if this instance has user given consent.
        /// </summary>
        /// <returns><c>true</c> if this instance has user given consent; otherwise, <c>false</c>.</returns>
        bool HasUserGivenConsent();

        /// <summary>
        /// Lasts the given consent.
        /// </summary>
        /// <returns>The given consent.</returns>
        DateTime LastGivenConsent();

        /// <summary>
        /// Adds the consent.
        /// </summary>
        /// <returns><c>true</c>, if consent was added, <c>false</c> otherwise.</returns>
        /// <param name="consentGiven">If set to <c>true</c> consent given.</param>
        /// <param name="currentVersion">Current version.</param>
        bool AddConsent(bool consentGiven, string currentVersion);

        /// <summary>
        /// Updates the consent.
        /// </summary>
        /// <returns><c>true</c>, if consent was updated, <c>false</c> otherwise.</returns>
        /// <param name="consentGiven">If set to <c>true</c> consent given.</param>
        /// <param name="consentDate">Consent date.</param>
        /// <param name="currentVersion">Current version.</param>
        bool UpdateConsent(bool consentGiven, DateTime consentDate, string currentVersion);

        /// <summary>
        /// Deletes the consent.
        /// </summary>
        /// <returns><c>true</c>, if consent was deleted, <c>false</c> otherwise.</returns>
        bool DeleteConsent();

        /// <summary>
        /// Gets the given onboarding.
        /// </summary>
        /// <returns>The given onboarding.</returns>
        OnboardingShow GetGivenOnboarding();

        /// <summary>
        /// Adds the onboarding show.
        /// </summary>
        /// <returns><c>true</c>, if onboarding show was added, <c>false</c> otherwise.</returns>
        /// <param name="showOnboardingPage">If set to <c>true</c> show onboarding page.</param>
        /// <param name="currentVersion">Current version.</param>
        bool AddOnboardingShow(bool showOnboardingPage, string currentVersion);

        /// <summary>
        /// Updates the onboarding show.
        /// </summary>
        /// <returns><c>true</c>, if onboarding show was updated, <c>false</c> otherwise.</returns>
        /// <param name="showOnboardingPage">If set to <c>true</c> show onboarding page.</param>
        /// <param name="consentDate">Consent date.</param>
        /// <param name="currentVersion">Current version.</param>
        bool UpdateOnboardingShow(bool showOnboardingPage, DateTime consentDate, string currentVersion);

        /// <summary>
        /// Deletes the onboarding show.
        /// </summary>
        /// <returns><c>true</c>, if onboarding show was deleted, <c>false</c> otherwise.</returns>
        bool DeleteOnboardingShow();

        /// <summary>
        /// A very clever way to always show the START button if the versions were updated.
        /// </summary>
        /// <returns><c>true</c>, if the onboarding setting was edited successfully, <c>false</c> otherwise.</returns>
        /// <param name="consentDate">Consent date.</param>
        /// <param name="currentVersion">Current version.</param>
        bool ShowOnboardingNextRun(DateTime consentDate, string currentVersion);

        /// <summary>
        /// Updates the onbording.
        /// </summary>
        /// <returns><c>true</c>, if onbording was updated, <c>false</c> otherwise.</returns>
        /// <param name="show">If set to <c>true</c> show.</param>
        /// <param name="consentDate">Consent date.</param>
        /// <param name="currentVersion">Current version.</param>
        bool UpdateOnbording(bool show, DateTime consentDate, string currentVersion);
    }
}
