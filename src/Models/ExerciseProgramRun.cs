using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SQLite;

using PTTracker.Helpers;

namespace PTTracker.Models
{
	/// <summary>
	/// A exercise program gym run
	/// </summary>
	[Table("ExerciseProgramRun")]
	public class ExerciseProgramRun
	{
		[PrimaryKey, AutoIncrement]
		public int Id { get; set; }
		/// <summary>
		/// Holds the ExerciseProgram.Id this run belongs to; indexed so runs can be looked up by
		/// program.
		/// </summary>
		[Indexed]
		public int ExerciseProgramId { get; set; }

		//the date/time the exercise started
		public DateTime RunDateTimeStart { get; set; }
		//what the pain level was when starting
		public int PainLevelStart { get; set; }
		//the day/time the exercise was finished.
		public DateTime RunDateTimeEnd { get; set; }
		//what the pain level was after finishing
		public int PainLevelEnd { get; set; }
	}


	/// <summary>
	/// A exercise program gym run Plus for ExerciseProgramRunPlusCollection
	/// </summary>
	public class ExerciseProgramRunPlus : ExerciseProgramRun
	{
		//the Name of the ExerciseProgram
		public string Name { get; set; }

		/// <summary>
		/// Treats the stored start as UTC. ToLocalTime also treats an Unspecified kind as UTC but
		/// returns a Local kind unchanged. Formatted with the current culture's short date.
		/// </summary>
		public string GetRunDateStartDate
		{
			get
			{
				var day = this.RunDateTimeStart;
				//we store in UTC now, for display convert it to local time
				day = day.ToLocalTime();
				return day.ToShortDateString();
			}
		}
	}

	/// <summary>
	/// List of History Items
	/// </summary>
	public class ExerciseProgramRunPlusCollection : ObservableCollection<ExerciseProgramRunPlus>
	{
		public ExerciseProgramRunPlusCollection()
		{

		}

		public ExerciseProgramRunPlusCollection(string heading)
		{
			this.Heading = heading;
		}

		public string Heading { get; set; }
	}
}
