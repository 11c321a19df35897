/*
 * Tests for the database options page. Each test begins with one set, one program and one run
 * holding one completed detail, then goes menu → Misc → database options. Counts reads the four
 * tables directly, so each action is judged by the rows it leaves. SecondRow reads the exported
 * workbook's single data row by header name.
 */
using System;
using System.IO;
using System.Linq;
using OfficeOpenXml;
using Xunit;

using PTTracker.Desktop;
using PTTracker.Models;
using PTTracker.Services;
using PTTracker.ViewModel;
using PTTracker.Views;

namespace PTTracker.Tests
{
    public class DatabaseTests : AppTest
    {
        readonly ViewModelDatabase _options;

        public DatabaseTests()
        {
            var squats = AddSet("Squats");
            // One run with one "Done" detail, so every test starts from Counts() == (1, 1, 1, 1).
            AddRun(AddProgram("Legs", squats), DateTime.UtcNow, (squats, "Done"));
            // The app starts only after the rows exist, so its pages load them.
            Tap(StartAtMenu().MiscCommand);
            Tap(Context<ViewModelMisc>().ShowDBMenuCommand);
            _options = Context<ViewModelDatabase>();
        }

        /// <summary>
        /// The tuple is ordered as sets, programs, runs, details, and matches the expected tuples
        /// below.
        /// </summary>
        static (int sets, int programs, int runs, int details) Counts()
        {
            using (var db = Database())
            {
                return (db.Table<Exercise>().Count(), db.Table<ExerciseProgram>().Count(),
                    db.Table<ExerciseProgramRun>().Count(), db.Table<ExerciseProgramRunDetail>().Count());
            }
        }

        static object SecondRow(ExcelWorksheet sheet, string header)
        {
            // EPPlus cells are 1-based. Row 1 holds the headers, and First throws if no header
            // matches.
            var column = Enumerable.Range(1, sheet.Dimension.End.Column).First(c => (string)sheet.Cells[1, c].Value == header);
            return sheet.Cells[2, column].Value;
        }

        [Fact]
        public void Export_WritesAWorksheetEachForSetsProgramsRunsAndDetails_OrSaysWhyItFailed()
        {
            var folder = Path.Combine(Program.DataFolder, "Export");
            // A refused confirmation must leave no Export folder behind.
            Answer(false);
            Tap(_options.ExportCommand);
            Assert.False(Directory.Exists(folder));

            Answer(true);
            // Directories are made with the file names that the current second and the next four
            // seconds would give, so the export's target path is already taken and the save fails.
            // The spread of seconds covers the time that passes before the tap.
            var inTheWay = Enumerable.Range(0, 5).Select(s => Path.Combine(folder, "PTTracker_" + DateTime.Now.AddSeconds(s).ToString("yyyyMMdd_HHmmss") + ".xlsx")).ToList();
            inTheWay.ForEach(path => Directory.CreateDirectory(path));
            Tap(_options.ExportCommand);
            Assert.StartsWith("Database options: The export failed\nError saving file", LastAlert);
            // The blockers are removed, so the next export can write its file.
            inTheWay.ForEach(path => Directory.Delete(path));

            Tap(_options.ExportCommand);
            // Single also checks that the failed attempt left no file.
            var file = Directory.GetFiles(folder).Single();
            // The success alert must end with the full path of the written file.
            Assert.EndsWith(file, LastAlert);
            using (var package = new ExcelPackage(new FileInfo(file)))
            {
                var sheets = package.Workbook.Worksheets;
                Assert.Equal(new[] { "Exercise sets", "Exercise programs", "Program runs", "Program run details" }, sheets.Select(s => s.Name));
                // Two rows in each sheet: the header row and the one stored record.
                Assert.All(sheets, s => Assert.Equal(2, s.Dimension.End.Row));
                Assert.Equal("Squats", SecondRow(sheets["Exercise sets"], "Name"));
                // The program's Blob holds the ids of its sets, here only Squats, id 1.
                Assert.Equal("1", SecondRow(sheets["Exercise programs"], "Blob"));
                // Convert.ToInt32 keeps the check independent of the numeric type the cell
                // returns.
                Assert.Equal(4, Convert.ToInt32(SecondRow(sheets["Program runs"], "PainLevelStart")));
                Assert.Equal(true, SecondRow(sheets["Program run details"], "Completed"));
            }
        }

        [Fact]
        public void DeleteHistory_RemovesTheRunsOnly()
        {
            // With the confirmation declined, nothing is removed.
            Answer(false);
            Tap(_options.DeleteHistoryCommand);
            Assert.Equal((1, 1, 1, 1), Counts());

            Answer(true);
            Tap(_options.DeleteHistoryCommand);
            // Sets and programs survive; the run and its detail are gone.
            Assert.Equal((1, 1, 0, 0), Counts());
        }

        [Fact]
        public void DeletingTheDetailsOfARun_KeepsTheRun()
        {
            using (var db = Database())
            {
                // Run id 1 is the run stored in the constructor. The call is expected to return
                // false, while the counts afterwards show its detail removed and the run kept.
                Assert.False(new RepositoryExercise(db).DeleteProgramRunDetailForRun(1));
            }
            Assert.Equal((1, 1, 1, 0), Counts());
        }

        [Fact]
        public void DeleteAllData_EmptiesEveryList()
        {
            // There is no Answer call, so the constructor's default accept applies to any
            // confirmation.
            Tap(_options.DeleteAllDataCommand);
            Assert.Equal((0, 0, 0, 0), Counts());
        }

        [Fact]
        public void DeleteDatabase_StartsOverAtTheClickwrap_ThenWithEmptyLists()
        {
            Tap(_options.DeleteDatabaseCommand);
            // After the database is deleted, the app restarts at the consent page, as on a first
            // launch.
            Assert.IsType<ViewConsentClickwrap>(Shown);

            var consent = Context<ViewModelConsentClickwrap>();
            Run(() => consent.AgreeFlag = true);
            Tap(consent.AgreeButtonCommand);
            Tap(Context<ViewModelOnboarding>().ContinueCommand);
            Tap(Context<ViewModelMenu>().ExerciseCommand);
            // The list and all four tables are empty once consent and onboarding are passed again.
            Assert.Empty(Context<ViewModelExerciseList>().ExerciseList);
            Assert.Equal((0, 0, 0, 0), Counts());
        }
    }
}
