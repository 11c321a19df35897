/*
 * Reads and writes the user's consent record and the onboarding flag through an InitialDBHelper
 * built in the constructor on the same connection that every method passes along. Consent times
 * are written in UTC and turned into local time only when LastGivenConsent reads them back.
 */
using System;
using SQLite;

using PTTracker.Helpers;
using PTTracker.Models;

namespace PTTracker.Services
{
	public class RepositoryInitial : IRepositoryInitial
	{
		private InitialDBHelper _dBHelper;
		private SQLiteConnection _sqliteconnection;


		public RepositoryInitial(SQLiteConnection connection)
		{
			_sqliteconnection = connection;
			_dBHelper = new InitialDBHelper(_sqliteconnection);   //Instantiate a database repository
		}


		public string GetConnectionHandlePtr()
		{
			string result = " pointer is null?";
			if (_sqliteconnection != null)
			{
				if (_sqliteconnection.Handle != null)
				{
					result = _sqliteconnection.Handle.ToString();
				}
				else
				{
					result = " handle is null?";
				}
			}
			return result;
		}

		#region Consent methods
		public Consent GetGivenConsent()
		{
			return _dBHelper.GetCurrentConsent(_sqliteconnection);
		}
		/// <summary>
		/// A missing consent record counts as no consent.
		/// </summary>
		public bool HasUserGivenConsent()
		{
			var consent = _dBHelper.GetCurrentConsent(_sqliteconnection);
			if (consent == null)
			{
				return false;
			}
			return consent.ConsentGiven;
		}

		/// <summary>
		/// Returns DateTime.MinValue both when no record exists and when consent was refused, so
		/// the two cases look the same; otherwise the stored UTC time converted to local time.
		/// </summary>
		public DateTime LastGivenConsent()
		{
			var consent = _dBHelper.GetCurrentConsent(_sqliteconnection);
			if (consent == null)
			{
				return DateTime.MinValue;
			}
			if (consent.ConsentGiven == true)
			{
				return consent.ConsentGivenUTC.ToLocalTime();
			}
			return DateTime.MinValue;
		}

		/// <summary>
		/// Stamps the record with the current UTC time, not with a date from the caller.
		/// </summary>
		public bool AddConsent(bool consentGiven, string currentVersion)
		{
			var consent = new Consent
			{
				ConsentGiven = consentGiven,
				ConsentGivenUTC = DateTime.UtcNow,
				ConsentVersion = currentVersion
			};
			return _dBHelper.AddConsent(_sqliteconnection, consent);
		}

		/// <summary>
		/// ToUniversalTime shifts a Local or Unspecified value by the local offset and keeps a
		/// value whose kind is already Utc.
		/// </summary>
		public bool UpdateConsent(bool consentGiven, DateTime consentDate, string currentVersion)
		{
			var consent = new Consent
			{
				ConsentGiven = consentGiven,
				ConsentGivenUTC = consentDate.ToUniversalTime(),
				ConsentVersion = currentVersion
			};
			return _dBHelper.UpdateConsent(_sqliteconnection, consent);
		}



		public bool DeleteConsent()
		{
			return _dBHelper.DeleteConsent(_sqliteconnection);
		}
		#endregion

		#region Onboarding methods

		public OnboardingShow GetGivenOnboarding()
		{
			return _dBHelper.GetCurrentOnboardingShow(_sqliteconnection);
		}

		/// <summary>
		/// Unlike AddConsent, the raw values go to the helper; building the record is left to it.
		/// </summary>
		public bool AddOnboardingShow(bool showOnboardingPage, string currentVersion)
		{
			return _dBHelper.AddOnboarding(_sqliteconnection, showOnboardingPage, currentVersion);
		}

		/// <summary>
		/// Unlike UpdateConsent, consentDate is stored in UpdateUTC exactly as given, with no
		/// conversion to UTC.
		/// </summary>
		public bool UpdateOnboardingShow(bool showOnboardingPage, DateTime consentDate, string currentVersion)
		{
			var consent = new OnboardingShow
			{
				ShowOnboardPages = showOnboardingPage,
				AppVersion = currentVersion,
				UpdateUTC = consentDate
			};
			return _dBHelper.UpdateOnboardingShow(_sqliteconnection, consent);
		}

		public bool DeleteOnboardingShow()
		{
			return _dBHelper.DeleteOnboardingShow(_sqliteconnection);
		}

		/// <summary>
		/// Always writes true for ShowOnboardPages, through UpdateOnboardingShow rather than
		/// AddOnboardingShow.
		/// </summary>
		public bool ShowOnboardingNextRun(DateTime consentDate, string currentVersion)
		{
			return UpdateOnboardingShow(true, consentDate, currentVersion);
		}

		/// <summary>
		/// Same as UpdateOnboardingShow, with the flag supplied by the caller.
		/// </summary>
		public bool UpdateOnbording(bool onboarding, DateTime consentDate, string currentVersion)
		{
			return UpdateOnboardingShow(onboarding, consentDate, currentVersion);
		}

		#endregion
	}
}
