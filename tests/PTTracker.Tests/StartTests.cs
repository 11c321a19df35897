/*
 * These xUnit tests drive the app's start-up flow through the desktop host that AppTest provides.
 * Each test calls Program.Start, acts through view-model commands and properties, and then checks
 * three things: the page in Shown, the text the host wrote to Output, and the rows in the SQLite
 * database. Several tests call Program.Start a second time to check that state stored by the first
 * run changes which page opens.
 */
using System;
using System.IO;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

using PTTracker.Desktop;
using PTTracker.Models;
using PTTracker.ViewModel;
using PTTracker.Views;

namespace PTTracker.Tests
{
    public class StartTests : AppTest
    {
        [Fact]
        public void AFreshStartShowsTheClickwrap_AgreeingStoresTheConsentAndShowsOnboarding()
        {
            Program.Start();
            // On a fresh start the consent clickwrap is the first page shown.
            Assert.IsType<ViewConsentClickwrap>(Shown);

            var consent = Context<ViewModelConsentClickwrap>();
            Run(() => consent.AgreeFlag = true);
            Tap(consent.AgreeButtonCommand);

            Assert.IsType<ViewOnboarding>(Shown);
            using (var db = Database())
            {
                // Single() also asserts that agreeing wrote exactly one Consent row.
                var stored = db.Table<Consent>().Single();
                Assert.True(stored.ConsentGiven);
                // The full current version string is stored, and the version-rule tests below
                // compare against it by its major part.
                Assert.Equal(VersionTracking.CurrentVersion, stored.ConsentVersion);
                // Agreeing also seeds the onboarding setting as switched on.
                Assert.True(db.Table<OnboardingShow>().Single().ShowOnboardPages);
            }
        }

        [Fact]
        public void Consent_SwitchEnablesContinue_LinksOpen_ALaterStartSkipsIt()
        {
            Program.Start();
            var consent = Context<ViewModelConsentClickwrap>();
            // Until the switch is on, the continue button stays disabled and the switch shows red.
            Assert.False(consent.AgreeButtonEnabled);
            Assert.Equal("Red", consent.SwitchBackgroundColor);

            Run(() => consent.AgreeFlag = true);
            Assert.True(consent.AgreeButtonEnabled);
            Assert.Equal("Green", consent.SwitchBackgroundColor);
            Assert.StartsWith("You have agreed", consent.ConsentText);

            Tap(consent.LinkCommand, consent.PolicyLink);
            Tap(consent.LinkCommand, consent.TOSLink);
            // Each opened link appears in Output as "open " plus the link, so the clickwrap's
            // links must equal App.PPLink and App.TOSLink.
            Assert.Contains("open " + App.PPLink, Output);
            Assert.Contains("open " + App.TOSLink, Output);

            Tap(consent.AgreeButtonCommand);
            // This second start runs on the same database, so the stored consent skips the
            // clickwrap.
            Program.Start();
            Assert.IsType<ViewOnboarding>(Shown);
        }

        /// <summary>
        /// Suppose the current version is 3.x. Consent not given with "3.1" asks again with the
        /// switch off and no reason, as do consent given with "" and consent given with "3".
        /// Consent given with "2.9" asks again with the switch already on and the major-change
        /// reason.
        /// </summary>
        [Theory]
        [InlineData(false, "{major}.1", false, "")]
        [InlineData(true, "", false, "")]
        [InlineData(true, "{major}", false, "")]
        [InlineData(true, "{older}.9", true, "A major version change occurred since you last approved the terms of service and privacy policy")]
        public void TheConsentVersionRule_AsksAgainUnlessTheSameMajorVersionWasAgreedTo(bool given, string version, bool switchOn, string reason)
        {
            // For a current version of "3.2.1", major is 3 and "{older}.9" becomes "2.9".
            var major = int.Parse(VersionTracking.CurrentVersion.Split('.')[0]);
            StoreConsent(given, version.Replace("{major}", major.ToString()).Replace("{older}", (major - 1).ToString()));

            Program.Start();

            var consent = Context<ViewModelConsentClickwrap>();
            Assert.Equal(switchOn, consent.AgreeFlag);
            Assert.Equal(reason, consent.ConsentReason);
        }

        [Fact]
        public void TheConsentVersionRule_TheSameMajorVersionGoesOn()
        {
            // For a current version of 3.x this stores "3.99": the major part matches, so start
            // goes straight to onboarding although the minor part differs.
            StoreConsent(true, VersionTracking.CurrentVersion.Split('.')[0] + ".99");
            Program.Start();
            Assert.IsType<ViewOnboarding>(Shown);
        }

        /// <summary>
        /// Runs before Program.Start, so it creates the Consent table before inserting into it.
        /// </summary>
        static void StoreConsent(bool given, string version)
        {
            using (var db = Database())
            {
                db.CreateTable<Consent>();
                db.Insert(new Consent { ConsentGiven = given, ConsentGivenUTC = DateTime.UtcNow, ConsentVersion = version });
            }
        }

        [Fact]
        public void AnalyticsSwitches_AreStoredAndActAtOnce_TheNextStartStartsOnlyWhatIsAllowed()
        {
            var menu = StartAtMenu();
            // Reaching the menu logs an app_start event carrying the current version and starts
            // crash reporting with True.
            Assert.Contains("AnalyticsLogEvent(app_start, appVersion=" + VersionTracking.CurrentVersion + ")", Output);
            Assert.Contains("CrashReportingStart(True)", Output);
            Tap(menu.MiscCommand);

            // The analytics switches' view model is fetched from ConsoleHost by the name
            // "ViewConsentAnalytics" instead of through Context.
            var switches = (ViewModelCrashAnalytics)ConsoleHost.Get("ViewConsentAnalytics");
            Run(() => switches.AllowAnalytics = false);
            // Turning analytics off acts immediately instead of waiting for the next start.
            Assert.Contains("AnalyticsDisable()", Output);
            Run(() => switches.AllowCrashReporting = false);
            Assert.Equal("Do not send usage analytics", switches.AnalyticsReportingLabel);
            Assert.Equal(Color.Yellow, switches.CrashBackgroundColor);
            using (var db = Database())
            {
                // Both switches are stored as IncludeSending false.
                Assert.False(db.Table<SendAnalytics>().Single().IncludeSending);
                Assert.False(db.Table<SendCrashReporting>().Single().IncludeSending);
            }

            // Output is cleared so the assertions below see only the second start.
            ClearOutput();
            Program.Start();
            Assert.DoesNotContain("ANALYTICS AnalyticsSetup", Output);
            Assert.DoesNotContain("CrashReportingStart", Output);

            using (var db = Database())
            {
                // Raw SQL on the Analytics table, which backs SendAnalytics, turns sending back on
                // with an empty UniqueId. After the restart, sending must still be on and a
                // non-empty id must be stored.
                db.Execute("update Analytics set IncludeSending = 1, UniqueId = ?", Guid.Empty);
                Program.Start();
                var stored = db.Table<SendAnalytics>().Single();
                Assert.True(stored.IncludeSending);
                Assert.NotEqual(Guid.Empty, stored.UniqueId);
            }
        }

        [Fact]
        public void Onboarding_LinksOpen_SwitchedOffItGoesStraightToTheMenuNextTime()
        {
            StartAndAgree();
            var onboarding = Context<ViewModelOnboarding>();
            // Five onboarding pages are expected, and the second one's Android link is tapped.
            Assert.Equal(5, onboarding.OnboardingList.Count);

            var item = onboarding.OnboardingList[1];
            Tap(item.HTMLLinkCommand, item.AndroidLinkUri);
            Assert.Contains("open " + item.AndroidLinkUri, Output);

            // Switching onboarding off before continuing is stored, so the later start opens the
            // menu directly.
            Run(() => onboarding.ShowOnboarding = false);
            Tap(onboarding.ContinueCommand);
            Assert.IsType<ViewMenu>(Shown);

            Program.Start();
            Assert.IsType<ViewMenu>(Shown);
        }

        [Fact]
        public void MainMenu_ShowsTheVersionAndOpensItsFivePages()
        {
            // One program, "Legs", with a "Squats" set is stored before start-up.
            AddProgram("Legs", AddSet("Squats"));
            var menu = StartAtMenu();
            Assert.Equal(VersionTracking.CurrentVersion, menu.VersionNumber);

            Tap(menu.ExerciseCommand);
            Assert.IsType<ViewExerciseList>(Shown);
            // Back returns to the menu, so each command is tapped from the menu.
            Back();
            Tap(menu.ExerciseProgramCommand);
            Assert.IsType<ViewExerciseProgramList>(Shown);
            Back();
            Tap(menu.ExerciseRunProgramCommand);
            Assert.IsType<ViewProgramRunStart>(Shown);
            Back();
            Tap(menu.ExerciseReporting);
            Assert.IsType<ViewReportMenu>(Shown);
            Back();
            Tap(menu.MiscCommand);
            Assert.IsType<ViewMisc>(Shown);
        }

        [Fact]
        public void Miscellaneous_LinksAboutDatabaseOptionsOnboardingSwitchAndForcedCrash()
        {
            var menu = StartAtMenu();
            Tap(menu.MiscCommand);
            var misc = Context<ViewModelMisc>();

            Tap(misc.ShowLinkCommand, misc.TOSLink);
            Tap(misc.ShowLinkCommand, misc.PolicyLink);
            Assert.Contains("open " + App.TOSLink, Output);
            Assert.Contains("open " + App.PPLink, Output);

            Tap(misc.ShowDBMenuCommand);
            Assert.IsType<ViewDatabase>(Shown);
            Back();

            Tap(misc.AboutCommand);
            using (var db = Database())
            {
                // The About page shows the stored analytics UniqueId as a string.
                Assert.Equal(db.Table<SendAnalytics>().Single().UniqueId.ToString(), Context<ViewModelAnalytics>().AnalyticsUniqueId);
            }
            Back();

            Run(() => misc.ShowOnboarding = false);
            // The label text follows the switch.
            Assert.Equal("Do not show onboarding on start", misc.OnboardingReportingLabel);

            // With a declined confirmation the forced crash does nothing; after a confirmed one
            // the tap throws InvalidOperationException.
            Answer(false);
            Tap(misc.ForceCrashCommand);
            Answer(true);
            Assert.Throws<InvalidOperationException>(() => Tap(misc.ForceCrashCommand));

            // Because the misc page switched onboarding off, start goes to the menu.
            Program.Start();
            Assert.IsType<ViewMenu>(Shown);
        }

        [Fact]
        public void DatabaseFailure_ShowsABlankPageWithTheDatabaseError()
        {
            var menu = StartAtMenu();
            // A file now stands where the data folder was, so opening the database fails.
            Directory.Delete(Program.DataFolder, true);
            File.WriteAllText(Program.DataFolder, "a file where the data folder should be");

            Tap(menu.ExerciseCommand);
            // The shown page is exactly Page, not a subclass, together with an alert that starts
            // with "Database Error".
            Assert.Equal(typeof(Page), Shown.GetType());
            Assert.StartsWith("Database Error", LastAlert);

            // A fresh start fails in the same way.
            Program.Start();
            Assert.Equal(typeof(Page), Shown.GetType());
            Assert.StartsWith("Database Error", LastAlert);
        }
    }
}
