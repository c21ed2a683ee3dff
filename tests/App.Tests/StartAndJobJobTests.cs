/*
 * Drives the licence, main, About, language, settings and job-management screens through
 * AppSession and checks the recorded screen dumps. Screens[0] is the screen before any command,
 * and Screens[i] follows the i-th command, so job tests index from NewJob.Length. A second Run on
 * the same session checks state that survives a restart. A separate calibration test runs in the
 * "Device" collection because it sets a process-wide environment variable and service.
 */
using System;
using System.Globalization;
using System.IO;
using App.Droid.Methods;
using App.Droid.Utils;
using Services.Pcl.Interface;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// The licence screen, the main screen's session, About, language, settings and the job jobs. Screens reached from
    /// the main grid are started by intent while the main screen's driver-licence alert stays open.
    /// </summary>
    public class StartAndJobJobTests
    {
        /// <summary>Main > Job > New job: name J1, system China/CGCS2000, zone CM 120E, the suggested new CRS name.</summary>
        private static readonly string[] NewJob =
        {
            "start JobManageActivity", "tap job_newJob", "type jobName J1", "pick coordSys 4", "pick zone 15", "tap ok",
            "tap alert_dialog_custom_view_ok",
        };

        /// <summary>
        /// Returns a new array holding NewJob's commands followed by the given ones, so NewJob
        /// itself is never changed.
        /// </summary>
        private static string[] Then(params string[] commands)
        {
            string[] all = new string[NewJob.Length + commands.Length];
            NewJob.CopyTo(all, 0);
            commands.CopyTo(all, NewJob.Length);
            return all;
        }

        /// <summary>
        /// "abc" fails the key format check. The 24-character key is shown with dashes inserted but
        /// is then refused as invalid. The help button path ends on the main screen in trial mode.
        /// </summary>
        [Fact]
        public void LicenceScreenRefusesABadKeyAndAnyKeyThenTheTrialOpensTheMainScreen()
        {
            using (AppSession app = new AppSession())
            {
                app.Run("start LicenseActivity",
                    "type license_simpleLogin_licenseKey abc", "tap license_simpleLogin_button", "dialog positive", "dialog positive",
                    "type license_simpleLogin_licenseKey ABCDEF12345ABCDE12345678", "tap license_simpleLogin_button", "dialog positive", "wait 1000", "dialog positive",
                    "tap license_help_button", "dialog positive", "dialog positive", "wait 1000");
                // Screens[4] follows the first "dialog positive" after the short key was
                // submitted.
                Assert.Contains("The licence key must have the form", app.Screens[4]);
                Assert.Contains("license_simpleLogin_licenseKey  EditText  \"ABCDEF-12345-ABCDE-12345678\"", app.Screens[6]);
                Assert.Contains("== LicenseActivity", app.Screens[9]);
                Assert.Contains("The licence key is not valid.", app.Screens[9]);
                Assert.Contains("== MainActivity: Field Survey - Licence: trial ==", app.Screen);
            }
        }

        [Fact]
        public void MainScreenReopensTheLastJob()
        {
            using (AppSession app = new AppSession())
            {
                // The second Run with no commands restarts at the main screen, whose title and
                // grid show J1 reopened.
                app.Run(NewJob);
                app.Run();
                Assert.Contains("== MainActivity: Field Survey(J1) - Licence: trial ==", app.Screen);
                Assert.Contains("[0] Job", app.Screen);
            }
        }

        /// <summary>
        /// A first switch fails with a licence message, yet the next switch menu offers GNSS. Grid
        /// item 2 then opens the survey screen with traverse.
        /// </summary>
        [Fact]
        public void SwitchToOpticalRestartsTheMainScreenWithTheOpticalSurveyMenu()
        {
            using (AppSession app = new AppSession())
            {
                // Back closes the licence alert (it is cancelable) without confirming it, which would end the app.
                app.Run("back", "tap atom_action_switch", "tap switch_selection_switch_to", "back", "tap atom_action_switch", "tap atom_action_switch", "pick gridview 2");
                // Screens[2] is the switch menu before the first switch, and Screens[5] is the
                // menu after the failed one.
                Assert.Contains("switch_selection_switch_to  TextView  \"Switch to optical\"", app.Screens[2]);
                Assert.Contains("Licence set-up failed", app.Screens[3]);
                Assert.Contains("switch_selection_switch_to  TextView  \"Switch to GNSS\"", app.Screens[5]);
                Assert.Contains("== SurveyManageActivity", app.Screen);
                Assert.Contains("traverse_survey  RelativeLayout", app.Screen);
            }
        }

        [Fact]
        public void AboutShowsVersionAndTrialAndTheHiddenTapTurnsOnDebug()
        {
            using (AppSession app = new AppSession())
            {
                // Six taps on versionInfo are needed: Screens[6], after five, has no language row,
                // and Screens[7], after the sixth, shows it with the toast.
                app.Run("start AboutActivity", "tap versionInfo", "tap versionInfo", "tap versionInfo", "tap versionInfo", "tap versionInfo", "tap versionInfo", "tap contactUsRow");
                Assert.Contains("versionInfo  TextView  \"Field Survey V3.1\"", app.Screens[1]);
                Assert.Contains("licenseText  TextView  \"Trial version\"", app.Screens[1]);
                Assert.DoesNotContain("languageRow", app.Screens[6]);
                Assert.Contains("toast: Debug mode on", app.Screens[7]);
                Assert.Contains("languageRow", app.Screens[7]);
                Assert.Contains("== ContactUsActivity", app.Screen);
            }
        }

        [Fact]
        public void LanguageChoiceReturnsToAboutInTheChosenLanguage()
        {
            using (AppSession app = new AppSession())
            {
                // The six taps are repeated after the language change so that the final About
                // screen shows the language row again.
                app.Run("start AboutActivity", "tap versionInfo", "tap versionInfo", "tap versionInfo", "tap versionInfo", "tap versionInfo", "tap versionInfo",
                    "tap languageRow", "pick languageList 1", "tap languageContinue",
                    "tap versionInfo", "tap versionInfo", "tap versionInfo", "tap versionInfo", "tap versionInfo", "tap versionInfo");
                Assert.Contains("languageText  TextView  \"Auto\"", app.Screens[7]);
                // Screens[8], after the language row is tapped, has no Continue button until a
                // language is picked in Screens[9].
                Assert.DoesNotContain("languageContinue", app.Screens[8]);
                Assert.Contains("languageContinue  Button", app.Screens[9]);
                Assert.Contains("== AboutActivity", app.Screens[10]);
                Assert.Contains("languageText  TextView  \"English\"", app.Screen);
            }
        }

        [Fact]
        public void SettingsAreSavedAndShownAgainAfterARestart()
        {
            using (AppSession app = new AppSession())
            {
                // The instrument-name row tap unchecks its box. Accept saves everything and
                // returns to the main screen.
                app.Run("start SettingActivity", "pick unit_distance 2", "pick decimal_distance 2", "tap misc_instrumentName_row", "pick misc_dataOrder 1", "tap action_accept");
                Assert.Contains("== MainActivity", app.Screen);
                app.Run("start SettingActivity");
                // The settings screen is started again to show the values read back: unit index 2
                // is International feet, and data order 1 is Oldest first.
                Assert.Contains("[2]* International feet", app.Screen);
                Assert.Contains("decimal_distance  Spinner  selected 2", app.Screen);
                Assert.Contains("misc_instrumentName_check  CheckBox  [ ]", app.Screen);
                Assert.Contains("[1]* Oldest first", app.Screen);
            }
        }

        [Fact]
        public void NewJobWithACoordinateSystemBecomesTheActiveJob()
        {
            using (AppSession app = new AppSession())
            {
                // Screens[5] follows "pick zone 15", and the final screen names J1 as the active
                // job.
                app.Run(NewJob);
                Assert.Contains("zone  Spinner  selected 15", app.Screens[5]);
                Assert.Contains("[15]* CGCS2000 - 3-deg GK CM 120E", app.Screens[5]);
                Assert.Contains("== JobManageActivity: Job(J1) ==", app.Screen);
                Assert.Contains("main_listview_job  ListView\n      [0] J1 | ", app.Screen);
            }
        }

        [Fact]
        public void OpenAClosedJobMakesItActiveWithItsCoordinateSystem()
        {
            using (AppSession app = new AppSession())
            {
                // Long-tap option 1 closes J1. Picking its row and Open then reopens it.
                app.Run(Then("longtap \"J1\"", "dialog 1", "pick main_listview_job 0", "tap open"));
                // Right after closing, the title carries no job name.
                Assert.Contains("== JobManageActivity: Job ==", app.Screens[NewJob.Length + 2]);
                string openScreen = app.Screens[NewJob.Length + 3];
                // In the open dialog the name and coordinate system are read-only, so opening
                // cannot change them.
                Assert.Contains("jobName  EditText  \"J1\"  (disabled)", openScreen);
                Assert.Contains("coordSys  Spinner  selected 2  (disabled)", openScreen);
                Assert.Contains("[2]* China/CGCS2000_CGCS2000 - 3-deg GK CM 120E", openScreen);
                Assert.Contains("== JobManageActivity: Job(J1) ==", app.Screen);
            }
        }

        [Fact]
        public void ModifyTheCoordinateSystemOfAJob()
        {
            using (AppSession app = new AppSession())
            {
                // Option 0 edits J1. The coordinate system is changed to index 1 and confirmed,
                // then the editor is opened again to read the value back.
                app.Run(Then("longtap \"J1\"", "dialog 0", "pick coordSys 1", "tap ok", "dialog positive", "longtap \"J1\"", "dialog 0"));
                // A warning is shown after OK and must be confirmed before the change applies.
                Assert.Contains("The job data will use the new coordinate system.", app.Screens[NewJob.Length + 4]);
                Assert.Contains("== JobManageActivity", app.Screens[NewJob.Length + 5]);
                Assert.Contains("== JobActivity", app.Screen);
                Assert.Contains("[1]* Grid scale 1.0", app.Screen);
            }
        }

        [Fact]
        public void CloseTheActiveJob()
        {
            using (AppSession app = new AppSession())
            {
                // Closing the active job leaves the manager titled without a job name, and the
                // restart below reopens no job.
                app.Run(Then("longtap \"J1\"", "dialog 1"));
                Assert.Contains("== JobManageActivity: Job ==", app.Screen);
                app.Run();
                Assert.Contains("== MainActivity: Field Survey - Licence: trial ==", app.Screen);
            }
        }

        [Fact]
        public void DeleteTheActiveJobAfterTwoConfirmations()
        {
            using (AppSession app = new AppSession())
            {
                // Deleting the open job asks twice: once for the selected data and once because
                // the job is open.
                app.Run(Then("longtap \"J1\"", "dialog 2", "dialog positive", "dialog positive", "wait 1000"));
                Assert.Contains("Delete the selected data?", app.Screens[NewJob.Length + 2]);
                Assert.Contains("This job is open. Delete it anyway?", app.Screens[NewJob.Length + 3]);
                Assert.Contains("== JobManageActivity: Job ==", app.Screen);
                // J1's row is gone from the job list.
                Assert.DoesNotContain("J1 |", app.Screen);
            }
        }
    }

    /// <summary>
    /// The hand-held's camera calibration file (CamCal/calibration.xml) that the main screen reads at start. The
    /// services store under DEVICE_DIR, one per process, so this runs in the collection of the other tests that set it.
    /// </summary>
    [Collection("Device")]
    public class StartCalibrationTests
    {
        /// <summary>
        /// Calibration values written with dots must parse the same when the current culture uses a
        /// comma as its decimal separator.
        /// </summary>
        [Fact]
        public void ACalibrationFileWithDotDecimalsReadsTheSameUnderACommaLocale()
        {
            // A fresh directory per run keeps the services' store clear of data from other tests.
            Environment.SetEnvironmentVariable("DEVICE_DIR", Path.Combine(Path.GetTempPath(), "calibration-tests-" + Guid.NewGuid().ToString("N")));
            Trimble.Ems.PlatBase.StartWithAssemblies(new[] { "Services.Pcl" });
            // The utility service is taken from the started service host and stored in the static
            // field. The parameters below are read back through it.
            PlateauService.utilService = Trimble.Ems.PlatBase.GetService<IUtilService>();
            string path = Path.Combine(Path.GetTempPath(), "calibration-" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(path, "<cems><calibration><active>true</active><ax>0.5</ax><ay>1.25</ay><bx>-2.5</bx><by>3.75</by></calibration></cems>");
            // The culture is saved here and restored in finally, so a failed assertion cannot
            // leave de-DE active for later tests.
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                // Under de-DE, a culture-sensitive parse would not read "1.25" as one and a
                // quarter.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                Assert.True(AtomMiscMethods.Calibrate(path));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
                File.Delete(path);
            }
            // The parameters are read after the culture is restored, so the checks see what was
            // stored while de-DE was active.
            Trimble.Ems.Cross.CameraViewParameter parameters = PlateauService.utilService.GetCameraViewParameters();
            // Exact equality holds because 0.5, 1.25, 2.5 and 3.75 are exact binary fractions.
            Assert.Equal(0.5, parameters.Ax);
            Assert.Equal(1.25, parameters.Ay);
            Assert.Equal(-2.5, parameters.Bx);
            Assert.Equal(3.75, parameters.By);
        }
    }
}
