/*
 * Holds one exercise program run's start and end times and pain levels together with one detail
 * row's exercise and its status flags, as public fields with no logic.
 */
using System;

namespace PTTracker.Helpers
{
    /// <summary>
    /// Exercise run result.
    /// </summary>
    public class ExerciseRunResult
    {
        public int ExerciseProgramRunId;
        public int ExerciseProgramId;
        public DateTime RunDateTimeStart;
        public int PainLevelStart;
        public DateTime RunDateTimeEnd;
        public int PainLevelEnd;
        public int ExerciseProgramRunDetailId;
        public int ExerciseId;
        public bool Initial;        // Start initial state.
        public bool Completed;
        public bool Skipped;
        public bool Partial;
    }
}
