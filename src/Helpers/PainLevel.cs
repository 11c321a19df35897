namespace PTTracker.Helpers
{
    /// <summary>
    /// How pain level looks to the user.
    /// </summary>
    public class PainLevel
    {
        /// <summary>Gets the level number.</summary>
        /// <value>The level number.</value>
        public int LevelNumber { get; private set; }

        /// <summary>Gets the description.</summary>
        /// <value>The description.</value>
        public string Description { get; private set; }

        /// <summary>
		/// Initializes a new instance of the PainLevel class.
		/// </summary>
		/// <param name="level">Level.</param>
		/// <param name="desc">Description.</param>
		public PainLevel(int level, string desc)
        {
            // The setters are private, so level and description are fixed once the object is
            // built.
            LevelNumber = level;
            Description = desc;
        }
    }
}
