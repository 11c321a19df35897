/*
 * Tests for program runs and reports. A run is started from the menu, each set is recorded from
 * the run list, the run is finished with an ending pain level, and the stored rows are then
 * checked. Runs seeded by AddRun at chosen times feed the report periods and their grouping by
 * day. The last tests call the report converters and the detail colour rule directly. Output holds
 * what the app printed for links, the calendar and analytics.
 */
using System;
using System.Globalization;
using System.Linq;
using Xunit;

using PTTracker.Converter;
using PTTracker.Models;
using PTTracker.ViewModel;
using PTTracker.ViewModel.Report;
using PTTracker.ViewModel.Runs;
using PTTracker.Views;

namespace PTTracker.Tests
{
    public class RunTests : AppTest
    {
        [Fact]
        public void StartARun_WithoutProgramsSaysSoAndGoesBack()
        {
            Tap(StartAtMenu().ExerciseRunProgramCommand);
            Assert.Equal("Start a program run: Please add one or more exercise programs first", LastAlert);
            Assert.IsType<ViewMenu>(Shown);
        }

        [Fact]
        public void StartARun_RefusesMissingChoices_StoresTheRunAndItsSets_OpensTheRunList()
        {
            var squats = AddSet("Squats");
            // Program 1, "Empty", has no sets; program 2, "Legs", has sets 1 and 2.
            AddProgram("Empty");
            AddProgram("Legs", squats, AddSet("Lunges"));
            Tap(StartAtMenu().ExerciseRunProgramCommand);
            var start = Context<ViewModelProgramRunStart>();
            // The pain picker offers 11 levels.
            Assert.Equal(11, start.PainLevels.Count);

            // Checks come in order: program, then starting pain, then sets in the program. Each
            // tap below clears one of them.
            Tap(start.StartProgramCommand);
            Assert.EndsWith("Please select an exercise program", LastAlert);
            Run(() => start.SelectedProgramItem = start.ExercisePrograms[0]);
            Tap(start.StartProgramCommand);
            Assert.EndsWith("Please select a starting pain level", LastAlert);
            // Index 3 is stored as PainLevelStart 3 (checked below), so a list index equals its
            // level.
            Run(() => start.SelectedPainStartItem = start.PainLevels[3]);
            Tap(start.StartProgramCommand);
            Assert.EndsWith("This exercise program doesn't have any exercises", LastAlert);

            Run(() => start.SelectedProgramItem = start.ExercisePrograms[1]);
            using (var db = Database())
            {
                Assert.Equal(0, db.Table<ExerciseProgramRun>().Count());
                // The trigger makes every run insert abort, so the save fails. The test expects an
                // alert, the start page still shown, and no details written.
                db.Execute("create trigger refuse before insert on ExerciseProgramRun begin select raise(abort, 'disk full'); end");
                Tap(start.StartProgramCommand);
                Assert.Equal("Start a program run: The program run could not be saved", LastAlert);
                Assert.IsType<ViewProgramRunStart>(Shown);
                Assert.Equal(0, db.Table<ExerciseProgramRunDetail>().Count());
                // Once the trigger is dropped, the next tap can save.
                db.Execute("drop trigger refuse");
            }
            Tap(start.StartProgramCommand);

            Assert.Equal("Legs", Context<ViewModelProgramRunList>().ExerciseProgramName);
            using (var db = Database())
            {
                var run = db.Table<ExerciseProgramRun>().ToList().Last();
                // Legs is program 2, starting pain is 3, and ending pain -1 means unset until the
                // finish page.
                Assert.Equal((2, 3, -1), (run.ExerciseProgramId, run.PainLevelStart, run.PainLevelEnd));
                var details = db.Table<ExerciseProgramRunDetail>().Where(d => d.ExerciseProgramRunId == run.Id).ToList();
                Assert.Equal(new[] { 1, 2 }, details.Select(d => d.ExerciseId));
                // Each detail copies the set's repetitions, hold times and sets, and starts as
                // Initial.
                Assert.All(details, d => Assert.Equal((10, "5", "3", true), (d.Repetitions, d.HoldTimes, d.Sets, d.Initial)));
            }
        }

        /// <summary>
        /// Starts program 1 at pain index 5 and leaves its run list shown.
        /// </summary>
        static void StartTheFirstProgram()
        {
            Tap(StartAtMenu().ExerciseRunProgramCommand);
            var start = Context<ViewModelProgramRunStart>();
            Run(() =>
            {
                start.SelectedProgramItem = start.ExercisePrograms[0];
                start.SelectedPainStartItem = start.PainLevels[5];
            });
            Tap(start.StartProgramCommand);
        }

        [Fact]
        public void TheRunList_EachSetRecordedLeavesIt_ThenTheFinishPageOpensByItself()
        {
            var squats = AddSet("Squats");
            var lunges = AddSet("Lunges");
            var planks = AddSet("Planks");
            AddProgram("Legs", squats, lunges, planks);
            StartTheFirstProgram();

            var list = Context<ViewModelProgramRunList>();
            Assert.Equal(new[] { "Squats", "Lunges", "Planks" }, list.ExerciseList.Select(e => e.Name));
            Assert.All(list.ExerciseList, e => Assert.Equal("#D5E7FA", e.CellColor));
            // Finish can be opened before any set is recorded; Back returns to the list.
            Tap(list.FinishCommand);
            Assert.IsType<ViewProgramRunFinish>(Shown);
            Back();

            Run(() => Context<ViewModelProgramRunList>().SelectedExerciseItem = Context<ViewModelProgramRunList>().ExerciseList[1]);
            var detail = Context<ViewModelProgramRunDetail>();
            Assert.Equal("Lunges", detail.ExerciseItem.Name);
            Tap(detail.HTMLLinkCommand, detail.ExerciseItem.Link);
            // The link command prints "open" and the link to the console.
            Assert.Contains("open https://videos.example/Lunges", Output);
            Tap(detail.PartialRunDetailCommand);

            // A recorded set leaves the list, so after Lunges only Squats and Planks remain.
            Assert.Equal(new[] { "Squats", "Planks" }, Context<ViewModelProgramRunList>().ExerciseList.Select(e => e.Name));
            Run(() => Context<ViewModelProgramRunList>().SelectedExerciseItem = Context<ViewModelProgramRunList>().ExerciseList[0]);
            Tap(Context<ViewModelProgramRunDetail>().CompletedRunDetailCommand);
            // Index 0 is now Planks. Recording the last set opens the finish page without a tap.
            Run(() => Context<ViewModelProgramRunList>().SelectedExerciseItem = Context<ViewModelProgramRunList>().ExerciseList[0]);
            Tap(Context<ViewModelProgramRunDetail>().SkippedRunDetailCommand);

            Assert.IsType<ViewProgramRunFinish>(Shown);
            using (var db = Database())
            {
                var details = db.Table<ExerciseProgramRunDetail>().OrderBy(d => d.ExerciseId).ToList();
                // Ordered by ExerciseId: Squats completed, Lunges partial, Planks skipped.
                Assert.Equal(new[] { (false, true, false, false), (false, false, true, false), (false, false, false, true) },
                    details.Select(d => (d.Initial, d.Completed, d.Partial, d.Skipped)));
                Assert.All(details, d => Assert.True(DateTime.UtcNow - d.DateTimeFinished < TimeSpan.FromMinutes(1)));
            }
        }

        [Fact]
        public void FinishARun_OpensTheCalendar_RefusesAMissingPainLevel_StoresTheEndAndGoesToTheMenu()
        {
            AddProgram("Legs", AddSet("Squats"));
            StartTheFirstProgram();
            Tap(Context<ViewModelProgramRunList>().FinishCommand);
            var finish = Context<ViewModelProgramRunFinish>();

            Tap(finish.ShowCalCommand);
            // The calendar command shows up only as printed "CALENDAR" text.
            Assert.Contains("CALENDAR", Output);
            Tap(finish.CompleteProgramCommand);
            Assert.EndsWith("Please select an ending pain level", LastAlert);
            // Index 7 is stored as PainLevelEnd 7.
            Run(() => finish.SelectedPainEndItem = finish.PainLevels[7]);
            Tap(finish.CompleteProgramCommand);

            // Completing returns to the menu and stores the end time as now.
            Assert.IsType<ViewMenu>(Shown);
            using (var db = Database())
            {
                var run = db.Table<ExerciseProgramRun>().Single();
                Assert.Equal(7, run.PainLevelEnd);
                Assert.True(DateTime.UtcNow - run.RunDateTimeEnd < TimeSpan.FromMinutes(1));
            }
        }

        [Fact]
        public void Reports_ListTheRunsOfThePeriodByDayNewestFirst_AndShowARunsSetsLatestFirst()
        {
            var squats = AddSet("Squats");
            var lunges = AddSet("Lunges");
            var legs = AddProgram("Legs", squats, lunges);
            // Three runs: one three days ago, then two on today's local date, one and two minutes
            // after local midnight, expressed in UTC.
            AddRun(legs, DateTime.UtcNow.AddDays(-3));
            var today = DateTime.Now.Date.ToUniversalTime();
            // AddRun gives Squats a finish time of start+0 and Lunges start+1, because the table
            // holds no details before them.
            AddRun(legs, today.AddMinutes(1), (squats, "Done"), (lunges, "Skipped"));
            AddRun(AddProgram("Core", squats), today.AddMinutes(2));
            Tap(StartAtMenu().ExerciseReporting);
            Tap(Context<ViewModelReportMenu>().DateWeek1Command);

            Assert.Contains("AnalyticsLogEvent(report_show)", Output);
            var master = Context<ViewModelReportMaster>();
            // Two day groups, newest first. Today's group lists Core (+2 min) before Legs (+1
            // min).
            Assert.Equal(2, master.RunCollection.Count);
            Assert.Equal(new[] { "Core", "Legs" }, master.RunCollection[0].Select(r => r.Name));
            // Each group's heading is the local short date of its day.
            Assert.Equal(DateTime.UtcNow.AddDays(-3).ToLocalTime().ToShortDateString(), master.RunCollection[1].Heading);

            // Index [0][1] is today's Legs run.
            Run(() => master.RunSelectedItem = master.RunCollection[0][1]);
            var detail = Context<ViewModelReportDetail>();
            // Pain levels 4 and 2 come from AddRun.
            Assert.Equal(("Legs", 4, 2), (detail.SetName, detail.PainStart, detail.PainEnd));
            // Sets are shown latest finished first: Lunges (+1 min) before Squats (+0).
            Assert.Equal(new[] { ("Lunges", "Skipped"), ("Squats", "Done") },
                detail.RunDetails.Select(d => (d.ExerciseName, (string)new ConverterRunDetailStatusToString().Convert(d, null, null, null))));
        }

        [Fact]
        public void ReportPeriods_StartAtTheirDates_AndAPeriodWithoutRunsSaysSoAndGoesBack()
        {
            var legs = AddProgram("Legs", AddSet("Squats"));
            // Each period command further down the list is expected to take in exactly one more of
            // these runs, so the i-th command shows i + 1 runs; the 400-day run appears only for
            // all time.
            foreach (var daysAgo in new[] { 1, 4, 6.5, 13, 20, 27, 400 })
            {
                AddRun(legs, DateTime.UtcNow.AddDays(-daysAgo));
            }
            Tap(StartAtMenu().ExerciseReporting);
            var reports = Context<ViewModelReportMenu>();
            var periods = new[]
            {
                reports.DateOneCommand, reports.DateTwoCommand, reports.DateWeek1Command, reports.DateWeek2Command,
                reports.DateWeek3Command, reports.DateMonthCommand, reports.AllTimeCommand
            };
            for (var i = 0; i < periods.Length; i++)
            {
                Tap(periods[i]);
                Assert.Equal(i + 1, Context<ViewModelReportMaster>().RunCollection.Sum(day => day.Count));
                Back();
            }

            using (var db = Database())
            {
                // Every run is moved to three days ago, outside the first period. The value is
                // given in ticks.
                db.Execute("update ExerciseProgramRun set RunDateTimeStart = ?", DateTime.UtcNow.AddDays(-3).Ticks);
            }
            Tap(reports.DateOneCommand);
            // An empty period gives an alert, and the report menu stays shown.
            Assert.Equal("Exercise Run Reporting: Sorry, there are no exercises recorded for that period to now.", LastAlert);
            Assert.IsType<ViewReportMenu>(Shown);
        }

        [Fact]
        public void TheReportConverters()
        {
            var culture = CultureInfo.InvariantCulture;
            var date = new ConverterDateToString();
            var when = new DateTime(2026, 3, 4, 5, 6, 0, DateTimeKind.Utc);
            // Dates are shown in local time as "MM/dd/yyyy HH:mm". MinValue reads "Unset", and a
            // value that is not a date reads "Not a date".
            Assert.Equal(when.ToLocalTime().ToString("MM/dd/yyyy HH:mm", culture), date.Convert(when, null, null, culture));
            Assert.Equal("Unset", date.Convert(DateTime.MinValue, null, null, culture));
            Assert.Equal("Not a date", date.Convert("today", null, null, culture));

            var pain = new ConverterPainUnsetToString();
            // -1 is "Unset", 3 has a name, an unnamed number is shown as its digits, and a
            // non-integer gives "".
            Assert.Equal("Unset", pain.Convert(-1, null, null, culture));
            Assert.Equal("Mild pain", pain.Convert(3, null, null, culture));
            Assert.Equal("42", pain.Convert(42, null, null, culture));
            Assert.Equal("", pain.Convert("3", null, null, culture));

            var status = new ConverterRunDetailStatusToString();
            // Initial wins over Partial and Partial over Skipped. No flags gives "Unknown", and
            // null gives "".
            Assert.Equal("Not started", status.Convert(new ExerciseProgramRunDetail { Initial = true, Partial = true }, null, null, culture));
            Assert.Equal("Partial", status.Convert(new ExerciseProgramRunDetail { Partial = true, Skipped = true }, null, null, culture));
            Assert.Equal("Unknown", status.Convert(new ExerciseProgramRunDetail(), null, null, culture));
            Assert.Equal("", status.Convert(null, null, null, culture));

            var empty = new ConverterNullOrEmptyStatus();
            // null and "" give false; any other value, including 0, gives true.
            Assert.Equal(new object[] { false, false, true, true },
                new object[] { null, "", "x", 0 }.Select(v => empty.Convert(v, null, null, culture)));
        }

        [Fact]
        public void TheCellColours()
        {
            // The colour follows the first flag set, in the order Initial, Partial, Skipped,
            // Completed: each case sets a later flag too and still gets the earlier flag's colour.
            Assert.Equal("#D5E7FA", new ExerciseProgramRunDetail { Initial = true, Skipped = true }.DetermineCellColor());
            Assert.Equal("Yellow", new ExerciseProgramRunDetail { Partial = true, Skipped = true }.DetermineCellColor());
            Assert.Equal("Red", new ExerciseProgramRunDetail { Skipped = true, Completed = true }.DetermineCellColor());
            Assert.Equal("White", new ExerciseProgramRunDetail { Completed = true }.DetermineCellColor());
        }
    }
}
