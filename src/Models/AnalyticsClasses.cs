using System;
using SQLite;

namespace PTTracker.Models
{
	#region Analytics Classes
	///the consent given by the user for sending crash reporting
	[Table("CrashReporting")]
	public class SendCrashReporting
	{
		/// <summary>
		/// AnalyticsDBHelper only reads and writes the row whose Id is 1.
		/// </summary>
		[PrimaryKey, AutoIncrement]
		public int Id { get; set; }
		public bool IncludeSending { get; set; }
		public DateTime UpdateUTC { get; set; }
		public string AppVersion { get; set; }
	}

	///the consent given by the user for sending analytics
	[Table("Analytics")]
	public class SendAnalytics
	{
		/// <summary>
		/// As with crash reporting, AnalyticsDBHelper only reads and writes the row whose Id is 1.
		/// </summary>
		[PrimaryKey, AutoIncrement]
		public int Id { get; set; }
		public bool IncludeSending { get; set; }
		public DateTime UpdateUTC { get; set; }
		public string AppVersion { get; set; }
		/// <summary>
		/// Key that will be sent in every analytics that uniquely identifies the device and
		/// to whom the analytics are to be linked.
		/// This is identifiable information so the general policy about providing information
		/// when asked must be followed.
		/// </summary>
		public Guid UniqueId { get; set; }
	}
	#endregion
}
