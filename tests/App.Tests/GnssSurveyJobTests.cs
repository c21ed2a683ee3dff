/*
 * Scripted runs of the app against the simulated receiver, each checking the recorded screens and
 * the files a run leaves in the session's device folder. Most tests build their steps with Join
 * from shared pieces in a fixed order: add the receiver, create a job, connect, then the survey
 * steps, with Antenna typed before measuring. Screens are read back from the end, so Screens[Count
 * - k] is the screen k - 1 steps before the last one. Files the app or simulator reads, such as
 * simulator.json or an import, are written before Run, and receiver logs are read from
 * ReceiverMemory after it.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;
using static App.Tests.Steps;

namespace App.Tests
{
    /// <summary>
    /// The GNSS survey jobs with the simulated receiver SIMGNSS-0001 (antenna at 39.9042° 116.4074°, height 60 m): antenna,
    /// receiver status, satellites, battery, position panel, static and stop-and-go logging, receiver files, offset,
    /// continuous and cross-section survey.
    /// </summary>
    public class GnssSurveyJobTests
    {
        /// <summary>
        /// Opens the receiver screen and connects; the 2000 ms wait gives the connection time to
        /// settle before later steps read positions.
        /// </summary>
        private static readonly string[] Connect = { "tap action_receiver", "tap connect", "wait 2000" };

        /// <summary>A job on UTM (zone 50 N), as offset and road work need grid coordinates.</summary>
        private static readonly string[] UtmJob =
        {
            "start JobManageActivity", "tap job_newJob", "type jobName J1", "pick coordSys 6", "pick zone 49", "tap ok", "tap alert_dialog_custom_view_ok",
        };

        /// <summary>
        /// A job with the coordinate system left as offered, used where latitude, longitude and
        /// height are enough.
        /// </summary>
        private static readonly string[] PlainJob = { "start JobManageActivity", "tap job_newJob", "type jobName J1", "tap ok" };

        /// <summary>
        /// Types a 1.8 m antenna height and moves on; the reduced heights checked below all
        /// subtract this 1.8 m.
        /// </summary>
        private static readonly string[] Antenna = { "type antennaHeight 1.8", "tap next", "wait 2000" };

        /// <summary>Receiver added, a plain job, connected, then the commands.</summary>
        private static string[] Connected(params string[] commands)
        {
            // Steps run in the order given, so the caller's commands begin only after the connect
            // wait.
            return Join(AddReceiver, PlainJob, Connect, commands);
        }

        /// <summary>
        /// Folder in the device directory named after the simulated receiver's serial, where its
        /// memory is kept: static and stop-and-go logs appear here, and files seeded here are
        /// listed by ReceiverFilesActivity.
        /// </summary>
        private static string ReceiverMemory(AppSession app)
        {
            return Path.Combine(app.DeviceDir, "instruments", "SIMGNSS-0001");
        }

        [Fact]
        public void InternalAntennaHeightCorrectsThePosition()
        {
            using (AppSession app = new AppSession())
            {
                app.Run(Connected("start SurveyManageActivity", "tap survey_point", "pick measureTo 0", "type antennaHeight 1.8", "tap next", "wait 1000"));
                // Three from the end is the screen after the height was typed and before next
                // closed the dialog.
                string dialog = app.Screens[app.Screens.Count - 3];
                Assert.Contains("[0]* Internal antenna", dialog);
                Assert.Contains("[0]* GNSS rover antenna (internal)", dialog);
                Assert.Contains("antennaHeight  DistanceEditText  \"1.8m\"", dialog);
                // 60 m at the phase centre, less 1.8 m to the mount and 0.0585 m from the mount to the phase centre.
                Assert.Contains("== SurveyActivity", app.Screen);
                Assert.Contains("Height  DistanceTextView  \"58.1415m\"", app.Screen);
            }
        }

        [Fact]
        public void StatusTabShowsPositionAndSatellites()
        {
            using (AppSession app = new AppSession())
            {
                app.Run(Connected("tap \"Status\"", "wait 1000"));
                // 39.9042° is 39° plus 0.9042 × 60 = 54.252', and 0.252 × 60 = 15.12", shown as
                // degrees, minutes and seconds.
                Assert.Contains("receiver_status_Latitude  AngleTextView  \"039°54'15.120000\"\"", app.Screen);
                Assert.Contains("receiver_status_HPrecision  DistanceTextView  \"1.5000m\"", app.Screen);
                Assert.Contains("receiver_status_SatelliteTracked  TextView  \"Satellites tracked:32\"", app.Screen);
                Assert.Contains("receiver_status_GlonassTracked  TextView  \"7\"", app.Screen);
                Assert.Contains("receiver_status_SatelliteUsed  TextView  \"Satellites used:30\"", app.Screen);
            }
        }

        [Fact]
        public void SatelliteListFollowsTheElevationMask()
        {
            using (AppSession app = new AppSession())
            {
                // unit_angle 1 switches angles to decimal degrees, so the mask typed as 15 is read
                // as 15° and elevations print as plain degrees.
                app.Run(Connected("start SettingActivity", "pick unit_angle 1", "tap action_accept", "tap action_satellite", "tap \"List\"", "type satellite_angle_edit 15", "tap satellite_angle_ok", "wait 1000"));
                // Taken after the mask is typed but before satellite_angle_ok applies it, so R2 at
                // 10° elevation is still used; once the 15° mask applies, R2 lies below it and
                // shows No.
                string before = app.Screens[app.Screens.Count - 3];
                Assert.Contains("satellite_glonass_use  CheckBox  [x] \"GLONASS\"", before);
                Assert.Contains("[10] R2 | Yes | 123° | 10° |", before);
                Assert.Contains("[10] R2 | No | 123° | 10° |", app.Screen);
                Assert.Contains("satellite_angle_edit  AngleEditText  \"15°\"", app.Screen);
            }
        }

        [Fact]
        public void BatteryShowsTheReceiverLevel()
        {
            using (AppSession app = new AppSession())
            {
                // The simulator settings must be on disk before Run, as the receiver is connected
                // within the run.
                File.WriteAllText(Path.Combine(app.DeviceDir, "simulator.json"), "{\"batteryPercent\": 42}");
                app.Run(Connected("tap action_battery"));
                Assert.Contains("== BatteryActivity", app.Screen);
                Assert.Contains("textView4  TextView  \"42%\"", app.Screen);
            }
        }

        [Fact]
        public void PositionPanelShowsTheLivePosition()
        {
            using (AppSession app = new AppSession())
            {
                // Overrides the simulated antenna position; 40.0 and 116.5 print as 040°00'00" and
                // 116°30'00".
                File.WriteAllText(Path.Combine(app.DeviceDir, "simulator.json"), "{\"antennaLatitude\": 40.0, \"antennaLongitude\": 116.5, \"antennaHeight\": 100.0}");
                app.Run(Connected(Join(new[] { "start SurveyManageActivity", "tap survey_point" }, Antenna)));
                Assert.Contains("Latitude  AngleTextView  \"040°00'00.000000\"\"", app.Screen);
                Assert.Contains("Longitude  AngleTextView  \"116°30'00.000000\"\"", app.Screen);
                // 100 m less the typed 1.8 m and the 0.0585 m to the phase centre gives 98.1415 m,
                // the same reduction as the internal-antenna case.
                Assert.Contains("Height  DistanceTextView  \"98.1415m\"", app.Screen);
                Assert.Contains("HPrecision  DistanceTextView  \"1.5000m\"", app.Screen);
                Assert.Contains("PDOP  DecimalTextView  \"1.4\"", app.Screen);
                Assert.Contains("SolutionType  TextView  \"Automatic\"", app.Screen);
            }
        }

        [Fact]
        public void StaticSessionLogsToTheReceiver()
        {
            using (AppSession app = new AppSession())
            {
                app.Run(Connected(Join(new[] { "start SurveyManageActivity", "tap survey_static" }, Antenna,
                    new[] { "type point_name ST1", "tap start", "wait 2000", "tap stop" })));
                // Two from the end is the screen after the 2000 ms wait, while logging still runs;
                // the stop step comes last.
                Assert.Contains("log_state  TextView  \"Logging (Static)\"", app.Screens[app.Screens.Count - 2]);
                Assert.Contains("log_file  TextView  \"ST1", app.Screens[app.Screens.Count - 2]);
                Assert.Contains("toast: Static logging stopped", app.Screen);
                Assert.Contains("log_state  TextView  \"Not logging\"", app.Screen);
                // The log file name starts with the typed point name; the first match is read.
                string log = File.ReadAllText(Directory.GetFiles(ReceiverMemory(app), "ST1*.dat")[0]);
                Assert.Contains("# point ST1", log);
                // The log holds the unreduced antenna position, 60 m, not the 58.1415 m ground
                // height shown on survey screens.
                Assert.Contains(" 39.904200000 116.407400000 60.0000\n", log);
                Assert.Contains("# stopped", log);
            }
        }

        [Fact]
        public void StopAndGoLogsAPointOccupation()
        {
            using (AppSession app = new AppSession())
            {
                app.Run(Connected(Join(new[] { "start SurveyManageActivity", "tap survey_stop_and_go" }, Antenna, new[]
                {
                    "tap btn_stopandgo_start", "type et_stopandgo_pointname_value SG1", "type et_stopandgo_occupationtime_value 1",
                    "tap btn_stopandgo_log", "wait 2000", "tap btn_stopandgo_stop", "dialog positive",
                })));
                // Six from the end is the screen after SG1 is typed; logging has already begun at
                // btn_stopandgo_start.
                Assert.Contains("tv_stopandgo_logstate_value  TextView  \"Logging (Stop and go)\"", app.Screens[app.Screens.Count - 6]);
                // After the 1 s occupation and the 2000 ms wait the point name has moved on from
                // SG1 to SG2.
                Assert.Contains("et_stopandgo_pointname_value  EditText  \"SG2\"", app.Screens[app.Screens.Count - 3]);
                Assert.Contains("tv_stopandgo_logstate_value  TextView  \"Not logging\"", app.Screen);
                // Reads the first .dat file in receiver memory; if a run left several there, which
                // one is read would depend on listing order.
                string log = File.ReadAllText(Directory.GetFiles(ReceiverMemory(app), "*.dat")[0]);
                Assert.Contains("# begin point SG1", log);
                Assert.Contains("# end point SG1", log);
            }
        }

        [Fact]
        public void ReceiverFileIsDownloadedAndDeleted()
        {
            using (AppSession app = new AppSession())
            {
                // Seeded in receiver memory before the run, so the file list finds it when it
                // opens.
                Directory.CreateDirectory(ReceiverMemory(app));
                File.WriteAllText(Path.Combine(ReceiverMemory(app), "LOG0001.dat"), "# static log\n");
                // Each action needs its own long tap: the menu's first entry downloads, the second
                // deletes.
                app.Run(Connected("start ReceiverFilesActivity", "longtap \"LOG0001.dat\"", "dialog 0", "longtap \"LOG0001.dat\"", "dialog 1"));
                // Five from the end is the list right after ReceiverFilesActivity opens.
                Assert.Contains("[0] LOG0001.dat | ", app.Screens[app.Screens.Count - 5]);
                Assert.Contains("toast: Download complete", app.Screens[app.Screens.Count - 3]);
                // The download lands in ReceiverFiles under the device folder with identical
                // content and is still there after the receiver copy is deleted.
                Assert.Equal("# static log\n", File.ReadAllText(Path.Combine(app.DeviceDir, "ReceiverFiles", "LOG0001.dat")));
                Assert.Contains("toast: File deleted", app.Screen);
                Assert.DoesNotContain("LOG0001.dat", app.Screen);
                Assert.False(File.Exists(Path.Combine(ReceiverMemory(app), "LOG0001.dat")));
            }
        }

        [Fact]
        public void OffsetPointIsStoredAtDistanceAndAzimuth()
        {
            using (AppSession app = new AppSession())
            {
                // UtmJob gives grid coordinates and unit_angle 1 makes the azimuth 90 read as 90
                // decimal degrees.
                app.Run(Join(AddReceiver, UtmJob, Connect, new[] { "start SettingActivity", "pick unit_angle 1", "tap action_accept", "start SurveyManageActivity", "tap survey_offset" }, Antenna, new[]
                {
                    "type SurveyOffsetGridDistance 10", "type SurveyOffsetGridAzimuth 90", "type SurveyOffsetUp 1", "type SurveyPointName OF1",
                    "tap SurveyMeasure", "tap alert_dialog_custom_view_ok", "tap search",
                }));
                // Three from the end is the survey screen after SurveyMeasure, showing the
                // measured antenna position at East 449345.0615 m.
                Assert.Contains("East  DistanceTextView  \"449345.0615m\"", app.Screens[app.Screens.Count - 3]);
                Assert.Contains("SurveyPointName  EditText  \"OF2\"", app.Screens[app.Screens.Count - 2]);
                Assert.Contains("[0] OF1 | ", app.Screen);
                // 10 m at azimuth 90° moves east only: 449345.0615 + 10 = 449355.0615 m, north
                // stays 4417292.4945 m, and 1 m up lifts 58.1415 to 59.1415 m.
                Assert.Contains("| 4417292.4945m | 449355.0615m | 59.1415m", app.Screen);
            }
        }

        [Fact]
        public void ContinuousSurveyStoresPointsUntilStopped()
        {
            using (AppSession app = new AppSession())
            {
                // The first SurveyMeasure starts the run and the second asks to stop, which dialog
                // positive confirms.
                app.Run(Connected(Join(new[] { "start SurveyManageActivity", "tap survey_continuous" }, Antenna, new[]
                {
                    "type SurveyContinuousTimeInterval 20", "type SurveyPointName C1", "tap SurveyMeasure", "tap alert_dialog_custom_view_ok",
                    "tap SurveyMeasure", "dialog positive", "tap search",
                })));
                // While running, the button reads Stop and the name, already advanced to C2,
                // cannot be edited.
                Assert.Contains("SurveyMeasure  Button  \"Stop\"", app.Screens[app.Screens.Count - 4]);
                Assert.Contains("SurveyPointName  EditText  \"C2\"  (disabled)", app.Screens[app.Screens.Count - 4]);
                Assert.Contains("Stop continuous measurement?", app.Screens[app.Screens.Count - 3]);
                Assert.Contains("SurveyMeasure  Button  \"Start\"", app.Screens[app.Screens.Count - 2]);
                Assert.Contains("[0] C1 | ", app.Screen);
                // 116.4074° is 116° plus 0.4074 × 60 = 24.444', and 0.444 × 60 = 26.64".
                Assert.Contains("| 039°54'15.120000\" | 116°24'26.640000\" | 58.1415m", app.Screen);
            }
        }

        /// <summary>
        /// Road R1 with one straight element running due north along East 449345, from North
        /// 4417280 at station 0 to North 4417380 at station 100, stations every 10.
        /// </summary>
        private const string RoadXml =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<RXL>\n  <Road Name=\"R1\" Type=\"TemplateOffsetMethod\">\n" +
            "    <StationInterval>10</StationInterval>\n    <HorizontalAlignment spiralType=\"PeriodicSpiralSpeed\">\n" +
            "      <StartStation>0</StartStation><EndStation>100</EndStation>\n" +
            "      <Straight ElementType=\"Straight\" KeyinMethod=\"Coordinate\">\n        <StartStation>0</StartStation><EndStation>100</EndStation>\n" +
            "        <StartCoordinate North=\"4417280\" East=\"449345\" /><EndCoordinate North=\"4417380\" East=\"449345\" />\n" +
            "        <StartAzimuth>0</StartAzimuth><EndAzimuth>0</EndAzimuth><Length>100</Length>\n      </Straight>\n" +
            "    </HorizontalAlignment>\n  </Road>\n</RXL>\n";

        [Fact]
        public void CrossSectionPointIsSurveyedOnARoad()
        {
            using (AppSession app = new AppSession())
            {
                Directory.CreateDirectory(Path.Combine(app.DeviceDir, "import"));
                // Written into the device's import folder before the run, where the import list
                // finds it.
                File.WriteAllText(Path.Combine(app.DeviceDir, "import", "road.rxl"), RoadXml);
                // The road is imported before connecting, so it exists in J1 when cross-section
                // survey opens.
                app.Run(Join(AddReceiver, UtmJob, new[] { "start ToolsActivity", "tap rl_tools_import", "pick import_manage_list 3", "pick lvList 0", "tap start_import" },
                    Connect, new[] { "start ApplicationActivity", "tap rlCrossSectionSurvey" }, Antenna, new[]
                    {
                        "tap road_select", "pick listViewResult 0", "tap stationRight", "type pointName S1", "type epoches 1", "tap measure",
                        "wait 1000", "tap alert_dialog_custom_view_ok", "tap action_preview",
                    }));
                // Two from the end is the survey screen after the stored point was confirmed,
                // before the preview opens.
                string survey = app.Screens[app.Screens.Count - 2];
                Assert.Contains("name  TextView  \"R1_", survey);
                // After stationRight the station reads 0+010, one 10 m interval along the road.
                Assert.Contains("station  StationEditText  \"0+010.0000m\"", survey);
                Assert.Contains("pointName  EditText  \"S2\"", survey);
                Assert.DoesNotContain("  ha  AngleTextView", survey);
                Assert.Contains("[0] S1 | ", app.Screen);
                // Stored at the measured position, which lies 12.4945 m north of station 0 and
                // 0.0615 m east of the centreline.
                Assert.Contains("| 4417292.4945m | 449345.0615m | 58.1415m", app.Screen);
            }
        }
    }
}
