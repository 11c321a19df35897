using System;
using SQLite;

namespace PTTracker.Models
{
	/// <summary>
	/// The consent given by the user for using the application
	/// </summary>
	[Table("Consent")]
	public class Consent
	{
		/// <summary>
		/// Primary key of the record
		/// </summary>
		[PrimaryKey, AutoIncrement]
		public int Id { get; set; }
		/// <summary>
		/// tells whether somebody gives consent to the app
		/// </summary>
		public bool ConsentGiven { get; set; }
		/// <summary>
		/// date/time user agreed to consent
		/// </summary>
		public DateTime ConsentGivenUTC { get; set; }
		/// <summary>
		/// Version on wich user agreed to consent
		/// </summary>
		public string ConsentVersion { get; set; }
	}
}
