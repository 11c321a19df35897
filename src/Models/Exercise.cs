using System;
using System.Windows.Input;
using SQLite;

namespace PTTracker.Models
{
	/// <summary>
	/// Exercise information
	/// </summary>
	[Table("Exercise")]
	public class Exercise
	{
		/// <summary>
		/// CellColor and Flag are ignored columns, so every instance, including one loaded from the
		/// database, starts white and unselected.
		/// </summary>
		public Exercise()
		{
			//should be to white
			CellColor = "White";
		}

		//need to be public to use the Column attributes
		//Give each record a unique number
		//Else you get:System.NotSupportedException: Cannot store type: PTTracker.Models.Exercise. 
		//No public columns were found.
		[PrimaryKey, AutoIncrement]
		public int Id { get; set; }

		public string Name { get; set; }
		public string Link { get; set; }
		public string Description { get; set; }
		//to deal with items
		public int Repetitions { get; set; }
		//this is a list separated by ,
		public string HoldTimes { get; set; }
		public string Sets { get; set; }

		/// <summary>
		/// An ICommand cannot be stored as a column, so it must stay ignored or creating the table
		/// fails.
		/// </summary>
		[Ignore]
		public ICommand ToggleExerciseCommandWithParameterCommand { get; set; }

		[Ignore]
		public bool Flag { get; set; }            //Flag to know if selected or not

		[Ignore]
		public string CellColor{ get; set; }      //The cell color
	}
}
