using System;
using SQLite;

namespace PTTracker.Models
{
	/// <summary>
	/// This class is a flag for the onboarding process
	/// </summary>
	[Table("OnboardShow")]
	public class OnboardingShow
	{
		/// <summary>
		/// Primary key of the record
		/// </summary>
		[PrimaryKey, AutoIncrement]
		public int Id { get; set; }

		/// <summary>
		/// Show the onboarding pages in the app (true) or not (false)
		/// </summary>
		public bool ShowOnboardPages { get; set; }
		/// <summary>
		/// the last changed date/time
		/// </summary>
		public DateTime UpdateUTC { get; set; }
		/// <summary>
		/// the version this was changed
		/// </summary>
		public string AppVersion { get; set; }
	}
}
