/*
 * Base class for the app tests. Each instance gets its own data folder through XDG_DATA_HOME,
 * captures console output, and accepts two-button alerts until a test says otherwise; Dispose
 * restores the console and deletes the folder. The helpers reach the app only through
 * ConsoleHost's static page, alert list and answer hook, which every test shares, so the assembly
 * attribute turns off parallel test runs. AddSet, AddProgram and AddRun write rows straight into
 * the database file, so a test can lay out known data before StartAtMenu launches the app over it.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Input;
using SQLite;
using Xamarin.Forms;

using PTTracker.Desktop;
using PTTracker.Models;
using PTTracker.ViewModel;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace PTTracker.Tests
{
    /// <summary>
    /// Starts the app as the program does, in a fresh data folder, and drives its pages through their bound state.
    /// </summary>
    public abstract class AppTest : IDisposable
    {
        /// <summary>
        /// A Guid in "N" format is 32 hex digits with no hyphens, so each test instance gets a
        /// folder name of its own.
        /// </summary>
        readonly string _home = Path.Combine(Path.GetTempPath(), "pttracker-" + Guid.NewGuid().ToString("N"));
        readonly StringWriter _output = new StringWriter();
        readonly TextWriter _console = Console.Out;

        protected AppTest()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _home);
            // Two-button alerts are accepted by default; a test that needs a refusal calls
            // Answer(false) before the tap.
            Answer(true);
            // Until Dispose restores the writer kept in _console, every console write lands in
            // _output.
            Console.SetOut(_output);
        }

        public void Dispose()
        {
            Console.SetOut(_console);
            if (Directory.Exists(_home))
            {
                // The delete is recursive, so it removes the database and any exports. The
                // existence check is needed because a test may never create the folder.
                Directory.Delete(_home, true);
            }
        }

        /// <summary>What the app and its stand-ins printed.</summary>
        protected string Output => _output.ToString();

        /// <summary>
        /// Empties the buffer, so Output then holds only what is printed after this call.
        /// </summary>
        protected void ClearOutput() => _output.GetStringBuilder().Clear();

        protected static Page Shown => ConsoleHost.CurrentPage;

        /// <summary>
        /// If T does not match the shown page's context, the cast throws InvalidCastException, so a
        /// step that lands on the wrong page fails at once.
        /// </summary>
        protected static T Context<T>() => (T)Shown.BindingContext;

        protected static string LastAlert => ConsoleHost.Alerts.LastOrDefault();

        /// <summary>How the next alerts with two buttons are answered.</summary>
        protected static void Answer(bool accept) => ConsoleHost.AlertAnswer = button => accept;

        protected static void Run(Action step) => ConsoleHost.Run(step);

        /// <summary>
        /// The parameter defaults to null for commands that take none. Commands over list items are
        /// passed the item itself.
        /// </summary>
        protected static void Tap(ICommand command, object parameter = null) => Run(() => command.Execute(parameter));

        protected static void Back() => Run(() => Shown.Navigation.PopAsync());

        protected static SQLiteConnection Database()
        {
            // The folder is created first, so the connection can open the file even when the app
            // has not yet run in this folder.
            Directory.CreateDirectory(Program.DataFolder);
            return new SQLiteConnection(Path.Combine(Program.DataFolder, "information.db"));
        }

        /// <summary>Starts the app and agrees at the consent clickwrap.</summary>
        protected static void StartAndAgree()
        {
            Program.Start();
            var consent = Context<ViewModelConsentClickwrap>();
            Run(() => consent.AgreeFlag = true);
            Tap(consent.AgreeButtonCommand);
        }

        /// <summary>Starts, agrees, and goes on from onboarding to the main menu.</summary>
        protected static ViewModelMenu StartAtMenu()
        {
            StartAndAgree();
            Tap(Context<ViewModelOnboarding>().ContinueCommand);
            return Context<ViewModelMenu>();
        }

        protected static int AddSet(string name)
        {
            using (var db = Database())
            {
                // The table is created here because the rows may be written before the app has
                // started and made its tables.
                db.CreateTable<Exercise>();
                var exercise = new Exercise { Name = name, Link = "https://videos.example/" + name, Repetitions = 10, HoldTimes = "5", Sets = "3" };
                db.Insert(exercise);
                // Insert fills in the new row's Id, so in a fresh database the first set returns 1
                // and the second returns 2; later assertions rely on these numbers.
                return exercise.Id;
            }
        }

        protected static int AddProgram(string name, params int[] exerciseIds)
        {
            using (var db = Database())
            {
                db.CreateTable<ExerciseProgram>();
                var program = new ExerciseProgram { Name = name };
                program.SetExerciseIds(exerciseIds.ToList());
                db.Insert(program);
                return program.Id;
            }
        }

        /// <summary>Stores a finished run of a program, with a detail per set marked as the given statuses.</summary>
        protected static int AddRun(int programId, DateTime startUtc, params (int exerciseId, string status)[] sets)
        {
            using (var db = Database())
            {
                db.CreateTable<ExerciseProgramRun>();
                db.CreateTable<ExerciseProgramRunDetail>();
                // Every run starts at pain 4 and ends at pain 2, thirty minutes after startUtc;
                // the report tests expect these values.
                var run = new ExerciseProgramRun
                {
                    ExerciseProgramId = programId,
                    RunDateTimeStart = startUtc,
                    RunDateTimeEnd = startUtc.AddMinutes(30),
                    PainLevelStart = 4,
                    PainLevelEnd = 2
                };
                db.Insert(run);
                foreach (var set in sets)
                {
                    // DateTimeFinished counts every detail already in the table, not only this
                    // run's. In an empty table the first set finishes at startUtc and the second
                    // one minute later. A status other than the four names leaves all flags false.
                    db.Insert(new ExerciseProgramRunDetail
                    {
                        ExerciseProgramRunId = run.Id,
                        ExerciseId = set.exerciseId,
                        Initial = set.status == "Initial",
                        Completed = set.status == "Done",
                        Partial = set.status == "Partial",
                        Skipped = set.status == "Skipped",
                        DateTimeFinished = startUtc.AddMinutes(db.Table<ExerciseProgramRunDetail>().Count())
                    });
                }
                return run.Id;
            }
        }
    }
}
