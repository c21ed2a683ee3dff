/*
 * Each test opens a new AppSession, runs a script of UI commands (start an activity, tap, pick a
 * row, type into a field), and then checks the last screen's text, an earlier screen, or files
 * under app.DeviceDir. Two tests first write the BesselSystem JSON into the import folder through
 * WriteImportFile, so the import screen has a file row to pick. The third test builds its system
 * from a built-in zone instead.
 */
using System.IO;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// Coordinate systems as a user meets them on the stand-in device: points in the job's own grid, a new system made
    /// from a standard zone, and a coordinate-system file imported as a new system.
    /// </summary>
    public class CoordinateTests
    {
        /// <summary>Bessel 1841 with 7 parameters (598.1, 73.7, 418.2 m; 1", -2", 3"; 6.7 ppm, stored as WGS84 to the datum),
        /// TM central meridian 9°E, false easting 400000, scale 0.9996; plane adjustment +10 N, -20 E, 0.01°, x1.00001 about
        /// N 5000000 E 400000; height +1.5 m.</summary>
        private const string BesselSystem =
            "{\"SystemName\":\"Customized\",\"Name\":\"B\",\"Datum\":{\"Name\":\"\",\"Ellipsoid\":{\"Name\":\"Bessel 1841\",\"SemiMajorA\":6377397.155," +
            "\"InverseFlat\":299.1528128},\"Type\":3,\"TranslationX\":-598.1,\"TranslationY\":-73.7,\"TranslationZ\":-418.2," +
            "\"RotationX\":{\"Value\":-4.84813681109536E-06},\"RotationY\":{\"Value\":9.69627362219072E-06},\"RotationZ\":{\"Value\":-1.454441043328608E-05}," +
            "\"Scale\":-6.7},\"Projection\":{\"Type\":1,\"ParamValues\":[0.0,9.0,0.0,400000.0,0.9996]}," +
            "\"HorizAdjustment\":{\"Type\":1,\"OriginNorth\":5000000.0,\"OriginEast\":400000.0,\"TranslationNorth\":10.0,\"TranslationEast\":-20.0," +
            "\"Rotation\":{\"Value\":1.7453292519943296E-04},\"ScaleFactor\":1.00001},\"VertAdjustment\":{\"Type\":1,\"Constant\":1.5}}";

        /// <summary>
        /// Directory.CreateDirectory does nothing when the folder already exists, and
        /// File.WriteAllText replaces a file of the same name, so the helper can be called again in
        /// one session. Here it runs before Run, so the file is already in place when the import
        /// screen lists the folder.
        /// </summary>
        private static void WriteImportFile(AppSession app, string name, string content)
        {
            Directory.CreateDirectory(Path.Combine(app.DeviceDir, "import"));
            File.WriteAllText(Path.Combine(app.DeviceDir, "import", name), content);
        }

        [Fact]
        public void APointKeyedInByLatitudeAndLongitudeShowsTheJobsAdjustedGrid()
        {
            using (AppSession app = new AppSession())
            {
                WriteImportFile(app, "b.scs", BesselSystem);
                // The script imports b.scs, then makes job J1 on coordSys row 2. It then keys in
                // point L1 by latitude, longitude and height (coordinate type row 1) and opens the
                // job's point list.
                app.Run("start SettingActivity", "pick unit_angle 1", "tap action_accept",
                    "start ToolsActivity", "tap rl_tools_import", "pick import_manage_list 4", "pick lvList 0", "tap start_import",
                    "start JobManageActivity", "tap job_newJob", "type jobName J1", "pick coordSys 2", "tap ok",
                    "start ToolsActivity", "tap rl_tools_define", "dialog 0", "type atom_define_point_name L1", "pick atom_define_point_coor_type 1",
                    "type atom_define_point_coor_latitude 45.5", "type atom_define_point_coor_longitude 8.25", "type atom_define_point_coor_height 300",
                    "tap atom_define_point_add", "back", "start DataPointsActivity NavToKey={}", "wait 1000");
                // Each \d\d leaves the third and fourth decimals free, so north, east and
                // elevation are checked to the centimetre: 5038264.15xx, 341347.99xx and 244.12xx.
                Assert.Matches("\\[0\\] L1 \\|.*\\| 5038264\\.15\\d\\dm \\| 341347\\.99\\d\\dm \\| 244\\.12\\d\\dm", app.Screen);
            }
        }

        [Fact]
        public void CreateFromAStandardZoneMakesANewSystem()
        {
            using (AppSession app = new AppSession())
            {
                // The script long-taps the zone's row and picks row 0 of its dialog, which leads
                // to the coorName field; it types Z75 there and confirms with the check action.
                app.Run("start ManageActivity", "tap ll_coordinatesystem", "longtap \"Beijing 1954 - 3-deg GK CM 75E\"", "dialog 0", "type coorName Z75",
                    "tap ic_action_check");
                // The second-to-last screen is the one left after typing the name and before
                // tapping the check, so it shows the field holding Z75.
                Assert.Contains("coorName  EditText  \"Z75\"", app.Screens[app.Screens.Count - 2]);
                Assert.Contains("[0] Z75 |", app.Screen);
                // The zone's central meridian, given as CM 75E in its name, is expected to appear
                // as 75.0 in crs/customized.json.
                Assert.Contains("75.0,", File.ReadAllText(Path.Combine(app.DeviceDir, "crs", "customized.json")));
            }
        }

        [Fact]
        public void AnExportedSystemImportsAsANewOne()
        {
            using (AppSession app = new AppSession())
            {
                WriteImportFile(app, "b.scs", BesselSystem);
                // b.scs is imported under the name Site, and export list row 5 then writes
                // export/site.scs.
                app.Run("start ToolsActivity", "tap rl_tools_import", "pick import_manage_list 4", "pick lvList 0", "type label_name_edit_text Site", "tap start_import",
                    "back", "back", "tap rl_tools_export", "pick import_manage_list 5", "type export_FileName site", "tap export_OK");
                // File.Move throws if import/site.scs already exists. Moving the exported file
                // makes it a second import file beside b.scs; it is picked as lvList row 1 and
                // named Copy.
                File.Move(Path.Combine(app.DeviceDir, "export", "site.scs"), Path.Combine(app.DeviceDir, "import", "site.scs"));
                app.Run("start ToolsActivity", "tap rl_tools_import", "pick import_manage_list 4", "pick lvList 1", "type label_name_edit_text Copy", "tap start_import",
                    "start ManageActivity", "tap ll_coordinatesystem");
                // Both the first import and the reimported export are listed, as rows 0 and 1.
                Assert.Contains("[0] Site |", app.Screen);
                Assert.Contains("[1] Copy |", app.Screen);
            }
        }
    }
}
