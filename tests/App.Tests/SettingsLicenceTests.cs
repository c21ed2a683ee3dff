/*
 * Scripted runs checking that unit settings persist, that management screens show the rows of the
 * active instrument mode, and that a licence file written by hand does not pass licence set-up.
 * Files the app reads at start are edited before Run.
 */
using System.IO;
using System.Text.Json.Nodes;
using Xunit;

namespace App.Tests
{
    /// <summary>Settings keep the units chosen, show the rows of the instrument kind in use, and the driver licence stays refused.</summary>
    public class SettingsLicenceTests
    {
        [Fact]
        public void SettingsKeepTheUnitsAsChosen()
        {
            using (AppSession app = new AppSession())
            {
                app.Run("start SettingActivity", "tap action_accept", "start SettingActivity", "pick unit_area 2", "pick unit_angle 1", "tap action_accept", "start SettingActivity");
                // Screens[3] is the settings screen reopened after the first accept, still on the
                // defaults.
                Assert.Contains("[0]* Square meters", app.Screens[3]);
                Assert.Contains("[0]* Degrees minutes seconds", app.Screens[3]);
                // The area and angle picks survive accept and reopening.
                Assert.Contains("[2]* US acres", app.Screen);
                Assert.Contains("[1]* Decimal degrees", app.Screen);
            }
        }

        [Fact]
        public void GnssModeShowsTolerancesAndRoverBaseOpticalModeOffersTraverses()
        {
            using (AppSession app = new AppSession())
            {
                app.Run("start SettingActivity", "start ManageActivity");
                Assert.Contains("tolerance_Pdop", app.Screens[1]);
                Assert.Contains("ll_roverbaseconfig", app.Screen);

                // After atom_action_switch changes the mode, a job on coordinate system 1 is
                // created and data management is reopened.
                app.Run("back", "tap atom_action_switch", "tap switch_selection_switch_to", "back",
                    "start JobManageActivity", "tap job_newJob", "type jobName J1", "pick coordSys 1", "tap ok", "start ManageActivity", "tap ll_data");
                Assert.DoesNotContain("ll_roverbaseconfig", app.Screen);
                Assert.Contains("[5] Traverses", app.Screen);
            }
        }

        [Fact]
        public void AHandWrittenDriverLicenceFileIsRefused()
        {
            using (AppSession app = new AppSession())
            {
                // A licence file naming both products the app looks for, and the SP series in the settings.
                string licensing = Path.Combine(app.DeviceDir, "sdcard", "Android", "data", "com.trimble.geospatial.licensing");
                Directory.CreateDirectory(licensing);
                File.WriteAllText(Path.Combine(licensing, "license.xml"), "<license>TPSDK_PRODUCT_NAME_PLACEHOLDER TPSDK_NEW_SENSOR_DRIVERS_PLACEHOLDER</license>");
                string settings = Path.Combine(app.DeviceDir, "settings", "configure.json");
                JsonNode config = JsonNode.Parse(File.ReadAllText(settings));
                // Changed before Run so the app reads the series when it starts.
                config["atom_gnss_instrument_serie"]["Value"] = "1";
                File.WriteAllText(settings, config.ToJsonString());

                app.Run("wait 2000");
                Assert.Contains("Licence set-up failed", app.Screen);
                // Every recorded screen is searched, so a success message shown even briefly fails
                // the test.
                Assert.DoesNotContain("Licence set up", string.Join("", app.Screens));
            }
        }
    }
}
