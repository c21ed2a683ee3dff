/*
 * Drives the app through scripted commands to check geoid and shift grid files, a two-pair site
 * calibration, a rover taking a broadcast RTCM datum, and the station setup's target dialog.
 * UtmJob, DefinePoint and TargetDialogOpened build command lists that Join puts together with each
 * test's own steps. AppSession or OpticalSession runs them, and the tests then check the recorded
 * screens and the files under DeviceDir. Files the app must find, such as geodata and
 * simulator.json, are written before Run.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;
using static App.Tests.Steps;

namespace App.Tests
{
    /// <summary>
    /// The geodata files, site calibration, broadcast RTCM datum and target jobs, done as a user does them on the
    /// stand-in device.
    /// </summary>
    public class SiteAndTargetJobTests
    {
        /// <summary>A new job on UTM zone 32N (a new coordinate system of the suggested name).</summary>
        private static string[] UtmJob(string name)
        {
            // Only the job name varies; coordSys 6 with a zone pick and the extra confirmation
            // dialog gives the UTM job.
            return new[] { "start JobManageActivity", "tap job_newJob", "type jobName " + name, "pick coordSys 6", "pick zone 31", "tap ok", "tap alert_dialog_custom_view_ok" };
        }

        /// <summary>
        /// The four values are typed as text, so they reach the form exactly as passed.
        /// </summary>
        private static string[] DefinePoint(string name, string north, string east, string elevation)
        {
            return new[]
            {
                "type atom_define_point_name " + name, "type atom_define_point_coor_north " + north, "type atom_define_point_coor_east " + east,
                "type atom_define_point_coor_elevation " + elevation, "tap atom_define_point_add",
            };
        }

        /// <summary>
        /// Places a geoid file straight in geodata and a shift grid on sdcard, picks both for a new
        /// UTM job, and checks that the grid is copied into geodata and both file names land in
        /// crs/customized.json.
        /// </summary>
        [Fact]
        public void GeoidAndShiftGridFilesLoadFromTheDevice()
        {
            using (AppSession app = new AppSession())
            {
                Directory.CreateDirectory(Path.Combine(app.DeviceDir, "geodata"));
                File.WriteAllText(Path.Combine(app.DeviceDir, "geodata", "placed.ggf"), "40 -80 1 1 2 2\n-30 -30 -30 -30\n");
                Directory.CreateDirectory(Path.Combine(app.DeviceDir, "sdcard"));
                File.WriteAllText(Path.Combine(app.DeviceDir, "sdcard", "grid1.sgf"), "shift grid\n");
                app.Run(
                    "start JobManageActivity", "tap job_newJob", "type jobName G1", "pick coordSys 6", "pick zone 31", "pick geoidType 3",
                    "tap uploadShiftGrid", "tap \"grid1.sgf\"", "tap alert_dialog_custom_view_ok", "wait 500",
                    "tap ok", "tap alert_dialog_custom_view_ok");
                // Four entries back is the screen shown after the grid was chosen, with the copy
                // toast and both files marked.
                string loaded = app.Screens[app.Screens.Count - 4];
                Assert.Contains("toast: Copied", loaded);
                Assert.Contains("[3]* placed", loaded);
                Assert.Contains("[1]* grid1", loaded);
                Assert.True(File.Exists(Path.Combine(app.DeviceDir, "geodata", "grid1.sgf")));
                string systems = File.ReadAllText(Path.Combine(app.DeviceDir, "crs", "customized.json"));
                Assert.Contains("\"Filename\": \"placed.ggf\"", systems);
                Assert.Contains("\"Filename\": \"grid1.sgf\"", systems);
            }
        }

        /// <summary>
        /// Defines two local and two grid points, pairs K1 with M1 and K2 with M2, previews, and
        /// applies the result as a new system Cal1.
        /// </summary>
        [Fact]
        public void SiteCalibrationFromTwoPairsIsAppliedAsANewSystem()
        {
            using (AppSession app = new AppSession())
            {
                // Table rows follow the define order, 0 K1, 1 K2, 2 M1, 3 M2, so rows 0 and 2,
                // then 1 and 3, form the pairs.
                app.Run(Join(UtmJob("C1"),
                    new[] { "start ToolsActivity", "tap rl_tools_define", "pick alert_dialog_select_list 0" },
                    DefinePoint("K1", "1000", "2000", "10"), DefinePoint("K2", "1100", "2000", "11"),
                    DefinePoint("M1", "5000000", "500000", "50"), DefinePoint("M2", "5000100", "500000", "51"),
                    new[]
                    {
                        "back", "start JobManageActivity", "tap job_siteCalibration",
                        "tap btn_select_from_list", "pick data_points_frag_point_table 0", "tap btn_select_from_list#2", "pick data_points_frag_point_table 2", "tap add",
                        "tap btn_select_from_list", "pick data_points_frag_point_table 1", "tap btn_select_from_list#2", "pick data_points_frag_point_table 3", "tap add",
                        "tap preview", "tap est_2", "tap apply", "dialog positive", "type \"\" Cal1", "tap alert_dialog_custom_view_ok",
                        "start JobManageActivity", "tap job_newJob",
                    }));
                Assert.Contains("[1] K2 | 1100.0000m | 2000.0000m | 11.0000m | M2 | 045°09'15.758466\"", app.Screens[app.Screens.Count - 8]);
                string result = app.Screens[app.Screens.Count - 7];
                // Worked: 1000 − 5000000 = −4999000 north, 2000 − 500000 = −498000 east, 10 − 50 =
                // −40 height; K2 and M2 give the same differences, 1100 − 5000100 and 11 − 51.
                Assert.Contains("northingTransform  DistanceTextView  \"-4999000.0000m\"", result);
                Assert.Contains("eastingTransform  DistanceTextView  \"-498000.0000m\"", result);
                Assert.Contains("constant  DistanceTextView  \"-40.0000m\"", result);
                Assert.Contains("toast: Calibration saved", app.Screens[app.Screens.Count - 3]);
                Assert.Contains("]* Cal1", app.Screen);
            }
        }

        /// <summary>
        /// With broadcastRtcm checked on the job and the simulator's base datum set, starting the
        /// rover should switch the job to a system Broadcast RTCM_R1 whose regression file
        /// SIMGNSS-0003.rtd is stored in geodata.
        /// </summary>
        [Fact]
        public void RoverTakesTheBroadcastRtcmDatumIntoTheJob()
        {
            using (AppSession app = new AppSession())
            {
                File.WriteAllText(Path.Combine(app.DeviceDir, "simulator.json"), "{\"baseDatum\": \"Beijing 1954\"}");
                app.Run(
                    "start JobManageActivity", "tap job_newJob", "type jobName R1", "check broadcastRtcm", "pick coordSys 6", "pick zone 49", "tap ok",
                    "start SettingActivity", "tap misc_instrumentName_row", "tap action_accept",
                    "tap action_receiver", "tap newDevice", "wait 1000", "pick select_device_bluetooth_device 0", "tap select_device_ok",
                    "tap connect", "tap \"Rover\"", "tap fragment_receiver_rover_rtkRadio_layout", "tap rtk_radio_ok",
                    "type fragment_receiver_rover_configName RC1", "tap fragment_receiver_rover_start");
                Assert.Contains("toast: The job now uses the broadcast RTCM datum", app.Screen);
                Assert.True(File.Exists(Path.Combine(app.DeviceDir, "geodata", "SIMGNSS-0003.rtd")));
                string systems = File.ReadAllText(Path.Combine(app.DeviceDir, "crs", "customized.json"));
                Assert.Contains("\"Name\": \"Broadcast RTCM_R1\"", systems);
                Assert.Contains("\"RegressionFileName\": \"SIMGNSS-0003.rtd\"", systems);
            }
        }

        /// <summary>A job, SIMTS-0002 connected, and the station setup's target dialog opened.</summary>
        private static readonly string[] TargetDialogOpened =
        {
            "start JobManageActivity", "tap job_newJob", "type jobName J1", "pick coordSys 1", "tap ok",
            "start SettingActivity", "tap misc_instrumentName_row", "tap action_accept",
            "tap menu_totalStatuion", "tap newDevice", "pick select_device_bluetooth_device 1", "tap select_device_ok", "tap connect", "wait 1000",
            "start SurveyManageActivity", "tap station_setup", "pick alert_dialog_select_list 0",
        };

        /// <summary>
        /// Picks target type 1, height 1.25 and the laser, leaves the dialog and reopens it,
        /// expecting the same choices.
        /// </summary>
        [Fact]
        public void TargetDialogKeepsTypeLaserAndHeight()
        {
            using (AppSession app = OpticalSession())
            {
                app.Run(Join(TargetDialogOpened, new[]
                {
                    "pick target_type 1", "type target_height_dr 1.25", "check target_laser", "tap next",
                    "back", "dialog positive", "tap station_setup", "pick alert_dialog_select_list 0",
                }));
                // Five entries back is the dialog before next, showing the typed height.
                Assert.Contains("targetHeight  DistanceEditText  \"1.25m\"", app.Screens[app.Screens.Count - 5]);
                Assert.Contains("[1]* Mini360HorizontalMountedTripodMode", app.Screen);
                Assert.Contains("target_laser  CheckBox  [x]", app.Screen);
                Assert.Contains("target_height_dr  DistanceEditText  \"1.25m\"", app.Screen);
            }
        }

        /// <summary>
        /// With the simulator set to refuse targets, confirming shows an error and the dialog keeps
        /// its next button; the pick still shows, but settings/configure.json gets no Mini360
        /// entry.
        /// </summary>
        [Fact]
        public void TargetDialogStaysOpenAndKeepsTheOldTargetWhenTheInstrumentRefusesIt()
        {
            using (AppSession app = OpticalSession())
            {
                app.Run(Join(TargetDialogOpened, new[]
                {
                    "simulator {\"targetRefused\": true}", "pick target_type 1", "type target_height_dr 1.25", "tap next", "dialog positive",
                }));
                Assert.Contains("Could not set the target", app.Screens[app.Screens.Count - 2]);
                Assert.Contains("[1]* Mini360HorizontalMountedTripodMode", app.Screen);
                Assert.Contains("next  Button", app.Screen);
                Assert.DoesNotContain("Mini360", File.ReadAllText(Path.Combine(app.DeviceDir, "settings", "configure.json")));
            }
        }
    }
}
