/*
 * Builds a fixed pain scale once, in the static constructor, as eleven PainLevel entries numbered
 * 0 to 10, from no pain up to passing out. It exposes the scale through one static list that every
 * caller shares.
 */
using System.Collections.Generic;
using System.Linq;

namespace PTTracker.Helpers
{
    public static class GeneratePainLevels
    {
        /// <summary>
        /// The setter is private but the list itself can be changed, and any change made through it
        /// is seen by every caller.
        /// </summary>
        public static List<PainLevel> UserPainLevels { get; private set; }

        static GeneratePainLevels()
        {
            UserPainLevels = new List<PainLevel>();
            UserPainLevels.Clear();
            // Entries are added in level order, so the index equals the level number; for example,
            // UserPainLevels[5] is the level 5 entry, "Moderate pain".
            UserPainLevels.Add(new PainLevel(0, "No pain"));
            UserPainLevels.Add(new PainLevel(1, "Minimal pain"));
            UserPainLevels.Add(new PainLevel(2, "Light pain"));
            UserPainLevels.Add(new PainLevel(3, "Mild pain"));
            UserPainLevels.Add(new PainLevel(4, "Mild - moderate pain"));
            UserPainLevels.Add(new PainLevel(5, "Moderate pain"));
            UserPainLevels.Add(new PainLevel(6, "Moderate - severe pain"));
            UserPainLevels.Add(new PainLevel(7, "Severe pain"));
            UserPainLevels.Add(new PainLevel(8, "Very severe pain"));
            UserPainLevels.Add(new PainLevel(9, "Horrible pain"));
            UserPainLevels.Add(new PainLevel(10, "Passed out from pain"));
        }
    }
}
