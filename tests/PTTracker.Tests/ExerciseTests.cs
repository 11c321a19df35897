/*
 * Tests for exercise sets and programs. The app is driven from the menu, and the database file is
 * checked afterwards. Data is seeded through AddSet and AddProgram before StartAtMenu, so ids
 * follow insertion order from 1. Setting a list's selected item opens the detail page. Saving or
 * deleting returns to a freshly loaded list, which is why the context is fetched again after each
 * tap. The last two tests call the validators and the program's id-list methods directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

using PTTracker.Models;
using PTTracker.Validator;
using PTTracker.ViewModel;
using PTTracker.ViewModel.Program;
using PTTracker.Views;

namespace PTTracker.Tests
{
    public class ExerciseTests : AppTest
    {
        [Fact]
        public void ExerciseSetList_ShowsEverySet_OpensDetailAndAdd_ShowsASavedChange()
        {
            AddSet("Squats");
            AddSet("Lunges");
            Tap(StartAtMenu().ExerciseCommand);
            var list = Context<ViewModelExerciseList>();
            // Sets are listed in insertion order.
            Assert.Equal(new[] { "Squats", "Lunges" }, list.ExerciseList.Select(e => e.Name));

            // Selecting an item opens its detail page.
            Run(() => list.SelectedExerciseItem = list.ExerciseList[1]);
            var detail = Context<ViewModelExerciseDetails>();
            Assert.Equal("Lunges", detail.Name);
            // Repetitions are shown as text: AddSet stores 10.
            Assert.Equal("10", detail.RepetitionsString);
            Run(() => detail.Name = "Deep lunges");
            Tap(detail.UpdateExerciseCommand);

            // After the update the list is shown again, with the new name at the same position.
            Assert.Equal("Deep lunges", Context<ViewModelExerciseList>().ExerciseList[1].Name);
            Tap(Context<ViewModelExerciseList>().AddCommand);
            Assert.IsType<ViewExerciseAdd>(Shown);
        }

        [Fact]
        public void AddExerciseSet_SavesOnOkOnly_AndGoesBackToTheList()
        {
            Tap(StartAtMenu().ExerciseCommand);
            Tap(Context<ViewModelExerciseList>().AddCommand);
            var add = Context<ViewModelExerciseAdd>();
            // Save stays disabled until the fields are valid, and is enabled once they all are.
            Assert.False(add.AddExerciseEnabled);
            Run(() =>
            {
                add.Name = "Squats";
                add.Link = "https://videos.example/squats";
                add.Description = "Slowly";
                add.RepetitionsString = "12";
                add.HoldTimes = "5,5";
                add.Sets = "3";
            });
            Assert.True(add.AddExerciseEnabled);

            Answer(false);
            // Declining the confirmation keeps the add page and stores nothing; the single stored
            // row below proves the second tap saved only once.
            Tap(add.AddExerciseCommand);
            Assert.IsType<ViewExerciseAdd>(Shown);
            Answer(true);
            Tap(add.AddExerciseCommand);

            Assert.Equal("Squats", Context<ViewModelExerciseList>().ExerciseList.Single().Name);
            using (var db = Database())
            {
                var stored = db.Table<Exercise>().Single();
                // The repetition text "12" is stored as the integer 12; the other fields are
                // stored as entered.
                Assert.Equal(("https://videos.example/squats", "Slowly", 12, "5,5", "3"),
                    (stored.Link, stored.Description, stored.Repetitions, stored.HoldTimes, stored.Sets));
            }
        }

        [Fact]
        public void TheRepetitionsEntry_AnswersEachBadValue_AndKeepsSaveDisabled()
        {
            Tap(StartAtMenu().ExerciseCommand);
            Tap(Context<ViewModelExerciseList>().AddCommand);
            var add = Context<ViewModelExerciseAdd>();
            // One message for each kind of bad input: empty, only spaces, not a whole number, and
            // zero.
            var answers = new Dictionary<string, string>
            {
                [""] = "Missing value - enter a positive number as the repetition count",
                ["   "] = "Value is spaces - enter a positive number as the repetition count",
                ["abc"] = "Enter a whole number as the repetition count",
                ["0"] = "Please enter a positive number as the repetition count",
            };
            foreach (var answer in answers)
            {
                Run(() => add.RepetitionsString = answer.Key);
                Assert.Equal(answer.Value, add.RepetitionsError);
                Assert.False(add.AddExerciseEnabled);
                // Each bad entry also sets Repetitions to the InvalidRepetitions value, which the
                // add validator refuses.
                Assert.Equal(ViewModelExerciseBase.InvalidRepetitions, add.Repetitions);
            }

            Run(() => add.RepetitionsString = " 7 ");
            // Surrounding spaces are trimmed: " 7 " becomes "7" and 7, the error clears to "", and
            // save is enabled.
            Assert.Equal(("", "7", 7, true), (add.RepetitionsError, add.RepetitionsString, add.Repetitions, add.AddExerciseEnabled));
        }

        [Theory]
        [InlineData("", "Please enter a name for the exercise set")]
        [InlineData("Squats", "This exercise set name is already used, please enter another one")]
        public void AddExerciseSet_RefusesAMissingOrUsedName(string name, string message)
        {
            // Squats exists beforehand, so the second case is a duplicate. Repetitions are set to
            // "5" so that only the name is at fault.
            AddSet("Squats");
            Tap(StartAtMenu().ExerciseCommand);
            Tap(Context<ViewModelExerciseList>().AddCommand);
            var add = Context<ViewModelExerciseAdd>();
            Run(() =>
            {
                add.Name = name;
                add.RepetitionsString = "5";
            });
            Tap(add.AddExerciseCommand);
            // Validation messages appear as alerts prefixed with the page title, and the add page
            // stays shown.
            Assert.Equal("Add Exercise Set: " + message, LastAlert);
            Assert.IsType<ViewExerciseAdd>(Shown);
        }

        [Fact]
        public void ExerciseSetDetail_DeleteAsks_AndIsRefusedWhileAProgramOrARunUsesTheSet()
        {
            var inProgram = AddSet("Squats");
            var inRun = AddSet("Lunges");
            AddSet("Planks");
            // Squats is in program Legs, Lunges is used only by a run detail, and Planks is
            // unused, so the loop below meets each kind of refusal and then a real delete.
            AddRun(AddProgram("Legs", inProgram), DateTime.UtcNow, (inRun, "Done"));
            Tap(StartAtMenu().ExerciseCommand);

            // The refusal texts are matched exactly as the app spells them. Back returns to the
            // list before the next selection.
            foreach (var (index, refusal) in new[] { (0, "a excercise program"), (1, "an excercise program run") })
            {
                Run(() => Context<ViewModelExerciseList>().SelectedExerciseItem = Context<ViewModelExerciseList>().ExerciseList[index]);
                Tap(Context<ViewModelExerciseDetails>().DeleteExerciseCommand);
                Assert.Contains(refusal, LastAlert);
                Back();
            }

            Run(() => Context<ViewModelExerciseList>().SelectedExerciseItem = Context<ViewModelExerciseList>().ExerciseList[2]);
            // The first delete is declined, the second accepted.
            Answer(false);
            Tap(Context<ViewModelExerciseDetails>().DeleteExerciseCommand);
            Answer(true);
            Tap(Context<ViewModelExerciseDetails>().DeleteExerciseCommand);

            // Only Planks is gone.
            Assert.Equal(new[] { "Squats", "Lunges" }, Context<ViewModelExerciseList>().ExerciseList.Select(e => e.Name));
        }

        [Fact]
        public void ExerciseProgramList_WithoutSetsSaysSoAndGoesBack()
        {
            Tap(StartAtMenu().ExerciseProgramCommand);
            Assert.Equal("Exercise program: Please add an exercise set first.", LastAlert);
            // With no sets, the app alerts and stays on the menu instead of opening the program
            // list.
            Assert.IsType<ViewMenu>(Shown);
        }

        [Fact]
        public void ExerciseProgramList_ListsPrograms_OpensDetailAndAdd()
        {
            var squats = AddSet("Squats");
            AddProgram("Legs", squats);
            AddProgram("Core", squats);
            Tap(StartAtMenu().ExerciseProgramCommand);
            var list = Context<ViewModelExerciseProgramList>();
            Assert.Equal(new[] { "Legs", "Core" }, list.ExercisePrograms.Select(p => p.Name));

            // Selecting a program opens its detail page; Back returns to the list.
            Run(() => list.SelectedProgramItem = list.ExercisePrograms[1]);
            Assert.Equal("Core", Context<ViewModelExerciseProgramDetail>().Name);
            Back();
            Tap(Context<ViewModelExerciseProgramList>().AddCommand);
            Assert.IsType<ViewExerciseProgramAdd>(Shown);
        }

        [Fact]
        public void AddExerciseProgram_SwitchesAddAndRemoveSets_SaveStoresIt()
        {
            AddSet("Squats");
            AddSet("Lunges");
            Tap(StartAtMenu().ExerciseProgramCommand);
            Tap(Context<ViewModelExerciseProgramList>().AddCommand);
            var add = Context<ViewModelExerciseProgramAdd>();
            Run(() => add.Name = "Legs");
            // The toggles turn set 1 on, set 2 on, then set 1 off, so only set 2 is left. Flag is
            // set on the item before its command runs, and the item itself is the parameter.
            foreach (var (index, on) in new[] { (0, true), (1, true), (0, false) })
            {
                var set = add.ExerciseList[index];
                set.Flag = on;
                Tap(set.ToggleExerciseCommandWithParameterCommand, set);
            }
            Tap(add.AddCommand);

            Assert.Equal("Legs", Context<ViewModelExerciseProgramList>().ExercisePrograms.Single().Name);
            using (var db = Database())
            {
                // Blob "2" is the id of Lunges.
                Assert.Equal("2", db.Table<ExerciseProgram>().Single().Blob);
            }
        }

        [Theory]
        [InlineData("", "Please enter a name for the exercise program")]
        [InlineData("Legs", "This exercise program name is already used, please enter another one")]
        public void AddExerciseProgram_RefusesAMissingOrUsedName(string name, string message)
        {
            AddProgram("Legs", AddSet("Squats"));
            Tap(StartAtMenu().ExerciseProgramCommand);
            Tap(Context<ViewModelExerciseProgramList>().AddCommand);
            var add = Context<ViewModelExerciseProgramAdd>();
            Run(() => add.Name = name);
            Tap(add.AddCommand);
            Assert.Equal("Add Exercise Program: " + message, LastAlert);
            Assert.IsType<ViewExerciseProgramAdd>(Shown);
        }

        [Fact]
        public void ExerciseProgramDetail_ShowsItsSets_UpdateSaves_DeleteIsRefusedWhileARunUsesIt()
        {
            var squats = AddSet("Squats");
            var lunges = AddSet("Lunges");
            // Legs (Squats) has a run; Core (Lunges) has none, so only Core can be deleted.
            var used = AddProgram("Legs", squats);
            AddProgram("Core", lunges);
            AddRun(used, DateTime.UtcNow);
            Tap(StartAtMenu().ExerciseProgramCommand);

            Run(() => Context<ViewModelExerciseProgramList>().SelectedProgramItem = Context<ViewModelExerciseProgramList>().ExercisePrograms[0]);
            var detail = Context<ViewModelExerciseProgramDetail>();
            // Each set's flag shows whether the program holds it: Squats yes, Lunges no.
            Assert.Equal(new[] { true, false }, detail.ExerciseList.Select(e => e.Flag));
            Run(() => detail.Name = "Lower body");
            detail.ExerciseList[1].Flag = true;
            Tap(detail.ExerciseList[1].ToggleExerciseCommandWithParameterCommand, detail.ExerciseList[1]);
            // The delete is refused while the run exists. The update then saves the new name and
            // the added Lunges and returns to the list.
            Tap(detail.DeleteCommand);
            Assert.Contains("used in an excercise run", LastAlert);
            Tap(detail.UpdateCommand);

            Run(() => Context<ViewModelExerciseProgramList>().SelectedProgramItem = Context<ViewModelExerciseProgramList>().ExercisePrograms[1]);
            // Deleting Core uses the default accept.
            Tap(Context<ViewModelExerciseProgramDetail>().DeleteCommand);
            using (var db = Database())
            {
                var program = db.Table<ExerciseProgram>().Single();
                // Only Legs remains, renamed and now holding sets 1 and 2.
                Assert.Equal(("Lower body", "1,2"), (program.Name, program.Blob));
            }
        }

        [Fact]
        public void TheValidatorsRules()
        {
            // The add validator gets the names already in use.
            var add = new ValidatorExerciseAdd(new List<string> { "Squats" });
            Assert.True(add.Validate(new Exercise { Name = "Lunges", Repetitions = 1 }).IsValid);
            Assert.False(add.Validate(new Exercise { Name = "Lunges", Repetitions = ViewModelExerciseBase.InvalidRepetitions }).IsValid);

            var update = new ValidatorExerciseUpdate();
            Assert.True(update.Validate(new Exercise { Name = "Squats", Repetitions = 1 }).IsValid);
            Assert.False(update.Validate(new Exercise { Name = null, Repetitions = 1 }).IsValid);
            // Zero repetitions fails the update rules as well.
            Assert.False(update.Validate(new Exercise { Name = "Squats", Repetitions = 0 }).IsValid);

            Assert.False(new ValidatorExerciseProgramUpdate().Validate(new ExerciseProgram { Name = "" }).IsValid);

            var start = new ValidatorProgramRunAdd();
            // Pain level 0 is accepted. An ExerciseProgramId of 0 gives exactly one error, with
            // this message.
            Assert.True(start.Validate(new ExerciseProgramRun { ExerciseProgramId = 1, PainLevelStart = 0 }).IsValid);
            Assert.Equal("Please select an exercise program",
                start.Validate(new ExerciseProgramRun { ExerciseProgramId = 0, PainLevelStart = 0 }).Errors.Single().ErrorMessage);

            Assert.True(new ValidatorProgramRunUpdate().Validate(new ExerciseProgramRun { PainLevelEnd = 0 }).IsValid);
            // A detail still marked Initial is refused; a skipped one passes.
            Assert.False(new ValidatorProgramRunDetailUpdate().Validate(new ExerciseProgramRunDetail { Initial = true }).IsValid);
            Assert.True(new ValidatorProgramRunDetailUpdate().Validate(new ExerciseProgramRunDetail { Skipped = true }).IsValid);
        }

        [Fact]
        public void TheProgramsListOfSetIds_SkipsBadEntries_AddsOnce_RemovesWhatIsThere()
        {
            var program = new ExerciseProgram { Blob = "1,x,3" };
            // Entries that are not numbers, like "x", are skipped.
            Assert.Equal(new[] { 1, 3 }, program.GetExerciseIds());

            // Trace: [1,3] plus 4 gives [1,3,4]; adding 4 again changes nothing; removing 1 gives
            // [3,4]; removing 9, which is absent, changes nothing; so Blob is "3,4".
            program.ChangeExerciseIds(true, 4);
            program.ChangeExerciseIds(true, 4);
            program.ChangeExerciseIds(false, 1);
            program.ChangeExerciseIds(false, 9);
            Assert.Equal("3,4", program.Blob);

            program.ChangeExerciseIds(false, 3);
            program.ChangeExerciseIds(false, 4);
            // Removing the last ids leaves an empty Blob, read back as an empty list.
            Assert.Equal("", program.Blob);
            Assert.Empty(program.GetExerciseIds());
        }
    }
}
