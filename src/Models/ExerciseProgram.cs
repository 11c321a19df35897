using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;

namespace PTTracker.Models
{
	/// <summary>
	/// An exercise program gym run consists of the following
	/// </summary>
	[Table("ExerciseProgram")]
	public class ExerciseProgram
	{
		/// <summary>
		/// Gets or sets the Id
		/// </summary>
		/// <value> The Id.</value>
		[PrimaryKey, AutoIncrement]
		public int Id { get; set; }
		/// <summary>
		/// Gets or sets the name of the exercise program.
		/// </summary>
		/// <value> The name of the exercise program.</value>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets the blob with exercises separated by ,
		/// </summary>
		/// <value> The blob with exercise id's separated by ",".</value>
		public string Blob { get; set; }

		/// <summary>
		/// Converts the Blob from the database to a List with exercise id's
		/// </summary>
		/// <returns>List with exercise id's</returns>
		public List<int> GetExerciseIds()
		{
			// Null or empty Blob gives an empty list. Entries that fail to parse are logged and
			// skipped, so "3,,x,5" gives [3, 5]. Order and duplicates are kept.
			var exercises = new List<int>();
			//if no items, return empty index
			if (!string.IsNullOrEmpty(Blob))
			{
				string[] ids = Blob.Split(',');
				foreach (string s in ids)
				{
					// Convert.ToInt32 accepts surrounding spaces, so "3, 5" still gives 3 and 5.
					try
					{
						//convert to integer
						int id = Convert.ToInt32(s);
						exercises.Add(id);
					}
					catch (Exception ex)
					{
						Console.WriteLine("Failed to convert exercise value to int: " + s + " error: " + ex.Message);
					}
				}
			}
			return exercises;
		}
		/// <summary>
		/// Converts the List of exercise id's to a Blob
		/// </summary>
		/// <param name="list"></param>
		public void SetExerciseIds(List<int> list)
		{
			Blob = MakeBlob(list);
		}
		/// <summary>
		/// Makes a Blob fro the list with ecercise ids
		/// </summary>
		/// <param name="list">List of exercise id's</param>
		/// <returns>Blob with seperated exercise ids</returns>
		public static string MakeBlob(List<int> list)
		{
			// An empty list gives "", which GetExerciseIds reads back as an empty list. [3, 7, 12]
			// gives "3,7,12". A null list throws.
			string result = "";
			//if no item in list return empty string
			if (list.Any())
			{
				//return one long comma separated string
				result = string.Join(",", list.Select(n => n.ToString()).ToArray());
			}
			return result;
		}

		/// <summary>
		/// Add or remove a exercise id
		/// </summary>
		/// <param name="flag">if true: add exercise if not exist, if false remove exercise if exist</param>
		/// <param name="id">id of exercise to manipulate</param>
		public void ChangeExerciseIds(bool flag, int id)
		{
			// Blob is only rewritten when something changes. A rewrite drops any entries
			// GetExerciseIds could not parse, and a new id goes to the end.
			List<int> ids = GetExerciseIds();
			bool exist = ids.Contains(id);
			//if flag true add if not exist
			if (flag == true)
			{
				//only add if not exist
				if (exist == false)
				{
					ids.Add(id);
					SetExerciseIds(ids);
				}
			}
			else
			{
				//if flag is false remove if excist
				if (exist == true)
				{
					// List.Remove drops only the first match, so an id stored twice in Blob would
					// remain once.
					ids.Remove(id);
					SetExerciseIds(ids);
				}
			}
		}
	}
}
