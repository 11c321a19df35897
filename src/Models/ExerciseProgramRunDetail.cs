using System;
using System.Linq;
using SQLite;

using PTTracker.Helpers;

namespace PTTracker.Models
{
	/// <summary>
	/// A Exercise exercise detail program run
	/// </summary>
	[Table("ExerciseProgramRunDetail")]
	public class ExerciseProgramRunDetail
	{
		[PrimaryKey, AutoIncrement]
		public int Id { get; set; }
		/// <summary>
		/// References ExerciseProgramRun.Id and Exercise.Id; both are indexed for lookups by run
		/// and by exercise.
		/// </summary>
		[Indexed]
		public int ExerciseProgramRunId { get; set; }
		[Indexed]
		public int ExerciseId { get; set; }
		//may be initialy overwritten by values from the Exercise(detail)
		public int Repetitions { get; set; }
		//may be initialy overwritten by values from the Exercise(detail)
		//this is a list separated by ,
		public string HoldTimes { get; set; }
		//may be initialy overwritten by values from the Exercise(detail)
		public string Sets { get; set; }

		//when started the program all exercises are Initially True
		public bool Initial { get; set; }
		//completed was the program completed till the end
		public bool Completed { get; set; }
		//do not complete complete the programuntil the end
		public bool Skipped { get; set; }
		//what about the exercise some partial excercise
		public bool Partial { get; set; }


		public DateTime DateTimeFinished { get; set; }

		/// <summary>
		/// Determine what the color should be
		/// Initial = #D5E7FA; 
		/// Partial = Yellow; 
		/// Skipped = Red;
		/// otherwise = White;
		/// </summary>
		public string DetermineCellColor()
		{
			// Order decides the colour: Initial wins over Partial, and Partial over Skipped, so a
			// row both partial and skipped shows yellow. Completed is never checked, so a
			// completed row that is not in one of those states shows white.
			if (this.Initial == true)
			{
				// runInitial even when completed after starting the program
				return "#D5E7FA";
			}
			if (this.Partial == true)
			{
				return "Yellow";
			}
			if (this.Skipped == true)
			{
				return "Red";
			}
			return "White";
		}
	}

	/// <summary>
	/// A Exercise exercise detail program run with exercise name
	/// </summary>
	public class ExerciseProgramRunDetailPlus : ExerciseProgramRunDetail
	{
		//the name of the exercise
		public string ExerciseName { get; set; }
	}
}
