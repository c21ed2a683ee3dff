/*
 * Drives the stakeout and map workflows end to end through AppSession. Each test joins canned
 * command lists (job set-up, keyed-in points, a defined line or road, instrument set-up) with the
 * steps of one workflow and runs them in a single session. It then checks text dumps of the
 * recorded screens and, in some tests, the dataset JSON files under the device directory. The
 * set-up lists must run first because later steps pick points, lines and roads by list position or
 * by name. Assertions pick a screen by counting back from the last one, one screen per command, so
 * adding or removing a command shifts every such index.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;
using static App.Tests.Steps;

namespace App.Tests
{
    /// <summary>
    /// The GNSS and optical stakeout jobs and the map jobs, done as a user does them on the stand-in device. GNSS jobs
    /// use the simulated receiver SIMGNSS-0001 on a CGCS2000 3-degree zone (CM 117E), where its default antenna
    /// stands at N 4419060.1185 E 449324.7914 (ground elevation 58.1415 with a 1.8 m pole).
    /// </summary>
    public class StakeoutMapJobTests
    {
        /// <summary>Receiver added (instrument-name filter off), a new CGCS2000 job J1, receiver connected.</summary>
        private static readonly string[] GnssJob =
        {
            "start SettingActivity", "tap misc_instrumentName_row", "tap action_accept",
            "back", "tap action_receiver", "tap newDevice", "wait 1000", "pick select_device_bluetooth_device 0", "tap select_device_ok",
            "start JobManageActivity", "tap job_newJob", "type jobName J1", "pick coordSys 4", "pick zone 14", "tap ok",
            "tap alert_dialog_custom_view_ok", "tap action_receiver", "tap connect", "wait 2000",
        };

        /// <summary>Points A (N 4419050) and B (N 4419070) on E 449320 and the line L1 from A to B (interval 5), keyed in by Tools > Define.</summary>
        private static readonly string[] LineL1 = Join(Points("A 4419050 449320 60", "B 4419070 449320 62"), new[]
        {
            "tap rl_tools_define", "dialog 1", "type editTextName L1",
            "tap btn_down_list#1", "tap btn_select_from_list", "pick data_points_frag_point_table 0",
            "tap btn_down_list#2", "tap btn_select_from_list", "pick data_points_frag_point_table 1",
            "type distanceEditInterval 5", "tap buttonAdd",
        });

        /// <summary>
        /// Points P1 (NORTH, EAST), P2 (100 m north) and P3 (100 m east of P2), and Application > Road define: road R1 by
        /// these intersection points (curve R 50 at P2), interval 10, created; back on the application screen.
        /// </summary>
        private static string[] RoadR1(int north, int east)
        {
            // P2 lies due north of P1 and P3 due east of P2, so the road turns 90 degrees at P2.
            // The tangent length is 50 × tan(45°) = 50, so the curve begins 50 m before P2, at
            // station 50. The stations 10 and 20 staked in the road tests lie on the straight
            // first leg, which is why their expected numbers match the line tests on the same
            // ground.
            return Join(Points("P1 " + north + " " + east + " 60", "P2 " + (north + 100) + " " + east + " 60", "P3 " + (north + 100) + " " + (east + 100) + " 60"), new[]
            {
                "start ApplicationActivity", "tap rlRoadDefine", "tap main_road_horizontal_alignment", "dialog 1",
                "tap btn_down_list#1", "tap btn_select_from_list", "tap \"P1\"", "tap AlignmentHorizontalIntersectionFragment_add",
                "pick AlignmentHorizontalIntersectionFragment_type 1", "tap btn_down_list#1", "tap btn_select_from_list", "tap \"P2\"",
                "type AlignmentHorizontalIntersectionFragment_radius 50", "type AlignmentHorizontalIntersectionFragment_ls1 0",
                "type AlignmentHorizontalIntersectionFragment_ls2 0", "tap AlignmentHorizontalIntersectionFragment_add",
                "pick AlignmentHorizontalIntersectionFragment_type 2", "tap btn_down_list#1", "tap btn_select_from_list", "tap \"P3\"",
                "tap AlignmentHorizontalIntersectionFragment_add", "back", "type main_road_name R1", "type main_road_interval 10", "tap main_road_create",
            });
        }

        /// <summary>
        /// A grid-scale job with station S1 and backsight B1 of the simulated total station (its prism stands at
        /// N 1040.0003 E 1030.0002 Z 100.8 once set up) and the DEFINE commands, SIMTS-0002 connected, then the station
        /// set up at S1 with backsight B1 and accepted.
        /// </summary>
        private static string[] OpticalJob(IEnumerable<string> define)
        {
            // The order matters: the job must exist before points are keyed in, and S1 and B1 must
            // exist before the define commands and the station set-up pick them by name. The
            // backsight lies 40 m north and 30 m east of S1, 50 m away.
            return Join(new[]
            {
                "start JobManageActivity", "tap job_newJob", "type jobName J1", "pick coordSys 1", "tap ok",
            }, Points("S1 1000 1000 100", "B1 1040 1030 102.3"), define, new[]
            {
                "start SettingActivity", "tap misc_instrumentName_row", "tap action_accept",
                "tap menu_totalStatuion", "tap newDevice", "pick select_device_bluetooth_device 1", "tap select_device_ok",
                "tap connect", "wait 1000",
                "start SurveyManageActivity", "tap station_setup", "pick alert_dialog_select_list 0",
                "type target_height_prism 1.5", "type prism_constant 0", "tap next",
                "tap btn_down_list", "tap btn_select_from_list", "tap \"S1\"",
                "tap btn_down_list#2", "tap btn_select_from_list", "tap \"B1\"",
                "type temperature 20", "type pressure 1013", "type instrumentHeight 1.5", "type targetHeight 1.5",
                "tap measure", "wait 1000", "tap Accept",
            });
        }

        /// <summary>A grid-scale job with points A (N 1020 E 1028) and B (N 1060 E 1028) and the line L1 from A to B.</summary>
        private static readonly string[] GridJobWithLine = Join(new[]
        {
            "start JobManageActivity", "tap job_newJob", "type jobName J1", "pick coordSys 1", "tap ok",
        }, Points("A 1020 1028 100", "B 1060 1028 104"), new[]
        {
            "tap rl_tools_define", "dialog 1", "type editTextName L1", "tap btn_down_list#1", "tap btn_select_from_list", "tap \"A\"",
            "tap btn_down_list#2", "tap btn_select_from_list", "tap \"B\"", "type distanceEditInterval 5", "tap buttonAdd",
        });

        /// <summary>
        /// S1 lies 4419062 − 4419060.1185 = 1.8815 m north and 449326 − 449324.7914 = 1.2086 m east
        /// of the antenna, so the plan distance is √(1.8815² + 1.2086²) = 2.236 m.
        /// </summary>
        [Fact]
        public void GnssPointStakeoutGuidesToThePointAndStoresIt()
        {
            using (AppSession app = new AppSession())
            {
                // Index 0 of the point table is S1, the only point keyed into this job.
                // InternalAntenna goes after the stakeout screen opens and before the target is
                // picked.
                app.Run(Join(GnssJob, Points("S1 4419062 449326 60"), new[] { "start SurveyManageActivity", "tap survey_stakeout_point" }, InternalAntenna,
                    new[]
                    {
                        "tap btn_down_list", "tap btn_select_from_list", "wait 500", "pick data_points_frag_point_table 0",
                        "type tolerence 10", "tap startStakeout", "wait 2000",
                        "tap endStakeoutAndSave", "dialog positive", "type SavePtCode K1", "tap alert_dialog_custom_view_ok", "wait 500",
                        "start DataPointsActivity NavToKey={}",
                    }));
                // Six commands follow "wait 2000", so Count - 7 is the screen recorded while
                // guidance was live, before End and Save.
                string guiding = app.Screens[app.Screens.Count - 7];
                Assert.Contains("distance  TextView  \"2.236m\"", guiding);
                // The forward/backward figure equals the north difference alone, 1.8815, not the
                // 2.236 plan distance.
                Assert.Contains("stakepointForwardBackwardDistance  DistanceTextView  \"1.8815m\"", guiding);
                Assert.Contains("S1_stakeout | ", app.Screen);
                // The saved row carries the measured ground position of the antenna, not S1's
                // design coordinates.
                Assert.Contains(" | K1 | Other | Not a control point | 4419060.1185m | 449324.7914m | 58.1415m", app.Screen);
            }
        }

        /// <summary>
        /// L1 runs due north from A, so the antenna's station and offset come straight from its
        /// north and east differences from A.
        /// </summary>
        [Fact]
        public void GnssLineStakeoutGuidesToAStationAndStoresThePoint()
        {
            using (AppSession app = new AppSession())
            {
                // Station 10 on L1 puts the target at N 4419060 E 449320, halfway between A and B.
                // Design elevation 61 sets the height target.
                app.Run(Join(GnssJob, LineL1, new[] { "start SurveyManageActivity", "tap survey_stakeout_line", "dialog 0" }, InternalAntenna,
                    new[]
                    {
                        "tap stakeout_line_select_from_list", "wait 500", "pick listViewResult 0",
                        "tap stakeout_line_station", "type \"0\" 10", "tap alert_dialog_custom_view_ok",
                        "type stakeout_line_design_elevation 61", "type stakeout_line_tolerance 10", "tap common_start", "wait 2000",
                        "tap common_end_and_save", "dialog positive", "type common_save_pt_name LS1", "tap alert_dialog_custom_view_ok", "wait 500",
                        "start DataPointsActivity NavToKey={}",
                    }));
                // Count - 11 is the screen right after the station is confirmed, before Start. The
                // target north is already filled in there.
                Assert.Contains("common_north  DistanceTextView  \"4419060.0000m\"", app.Screens[app.Screens.Count - 11]);
                string guiding = app.Screens[app.Screens.Count - 7];
                // The target is 0.1185 m south and 4.7914 m west of the antenna: √(0.1185² +
                // 4.7914²) = 4.793.
                Assert.Contains("distance  TextView  \"4.793m\"", guiding);
                // The antenna's own station along L1 is 4419060.1185 − 4419050 = 10.1185, not the
                // typed 10.
                Assert.Contains("stakeout_line_to_current_station  StationTextView  \"0+010.1185m\"", guiding);
                // The offset equals the east difference 449324.7914 − 449320 because L1 runs due
                // north.
                Assert.Contains("common_left_right_label  TextView  \"Left\"\n  common_left_right  DistanceTextView  \"4.7914m\"", guiding);
                // The design elevation 61 less the ground elevation 58.1415 gives 2.8585.
                Assert.Contains("common_to_up  DistanceTextView  \"2.8585m\"", guiding);
                // The regex skips the columns between the name and the coordinates, whose content
                // this test does not fix.
                Assert.Matches("LS1 \\|.*\\| 4419060.1185m \\| 449324.7914m \\| 58.1415m", app.Screen);
            }
        }

        /// <summary>
        /// A left (counter-clockwise) arc A2 of radius 8 about C (N 4419060 E 449330) from north of C to south of it,
        /// through the west: the antenna, 5.2100 m west of C, is 2.7900 m inside the arc, 88.7 deg (12.3844 m) along it.
        /// </summary>
        [Fact]
        public void GnssStakeoutOfALeftArcReadsInsideAsIn()
        {
            using (AppSession app = new AppSession())
            {
                // "dialog 2" chooses the arc form. S, E and C fill the start, end and centre slots
                // in that order. Unlike the line tests, no station is typed: only the antenna's
                // place along the arc is checked.
                app.Run(Join(GnssJob, Points("C 4419060 449330 60", "S 4419068 449330 60", "E 4419052 449330 60"), new[]
                {
                    "tap rl_tools_define", "dialog 2", "type editTextName A2", "pick spinnerDirection 1",
                    "tap btn_down_list#1", "tap btn_select_from_list", "tap \"S\"", "tap btn_down_list#2", "tap btn_select_from_list", "tap \"E\"",
                    "tap btn_down_list#3", "tap btn_select_from_list", "tap \"C\"", "type distanceEditInterval 5", "tap buttonAdd",
                    "start SurveyManageActivity", "tap survey_stakeout_line", "dialog 1",
                }, InternalAntenna, new[] { "tap stakeout_line_select_from_list", "wait 500", "pick ArcList 0", "tap common_start", "wait 2000" }));
                // The antenna is 5.2086 m west and 0.1185 m north of C, so its angle from C's
                // north radius is 90 − atan(0.1185 / 5.2086) ≈ 88.697°. That is 1.54805 rad, and ×
                // 8 m gives 12.3844.
                Assert.Contains("stakeout_line_to_current_station  StationTextView  \"0+012.3844m\"", app.Screen);
                // The radial distance is √(5.2086² + 0.1185²) = 5.2100, so the antenna sits 8 −
                // 5.21 ≈ 2.79 m inside the radius, labelled In.
                Assert.Contains("stakeout_line_to_line_offset_label  TextView  \"In\"\n  stakeout_line_to_line_offset  DistanceTextView  \"2.7901m\"", app.Screen);
            }
        }

        /// <summary>
        /// Stakes station 10 on R1's straight first leg, which lies on the same ground as L1 in the
        /// line test. The station figures therefore repeat that test, and the saved point is also
        /// checked in the dataset files.
        /// </summary>
        [Fact]
        public void GnssRoadStakeoutShowsTheLiveStationAndOffsetAndStoresThePoint()
        {
            using (AppSession app = new AppSession())
            {
                // RoadR1 leaves the session on the application screen, so rlGps360Stakeout is
                // tapped there without starting an activity.
                app.Run(Join(GnssJob, RoadR1(4419050, 449320), new[] { "tap rlGps360Stakeout" }, InternalAntenna,
                    new[]
                    {
                        "tap select", "wait 500", "pick listViewResult 0", "tap station", "type \"0\" 10", "tap alert_dialog_custom_view_ok",
                        "type designElevation 60", "type tolerance 10", "tap start", "wait 2000",
                        "tap endAndSave", "dialog positive", "type savePtName RS1", "tap alert_dialog_custom_view_ok", "wait 500",
                        "start DataPointsActivity NavToKey={}",
                    }));
                // As in the line test, Count - 11 is the screen after the station is confirmed,
                // and Count - 7 is the live guidance.
                Assert.Contains("north  DistanceTextView  \"4419060.0000m\"", app.Screens[app.Screens.Count - 11]);
                string guiding = app.Screens[app.Screens.Count - 7];
                Assert.Contains("distance  TextView  \"4.793m\"", guiding);
                Assert.Contains("toAlignmentStation  StationTextView  \"0+010.1185m\"", guiding);
                Assert.Contains("toAlignmentOffset  DistanceTextView  \"4.7910m\"", guiding);
                Assert.Contains("toTargetOffset  DistanceTextView  \"0.1190m\"", guiding);
                Assert.Contains("toUp  DistanceTextView  \"1.8580m\"", guiding);
                Assert.Matches("RS1 \\|.*\\| 4419060.1185m \\| 449324.7914m \\| 58.1415m", app.Screen);
                // Every dataset-*.json file is read and joined, so the checks hold whichever file
                // the point was written to.
                string stored = string.Concat(System.Array.ConvertAll(Directory.GetFiles(Path.Combine(app.DeviceDir, "data"), "dataset-*.json"), File.ReadAllText));
                Assert.Contains("\"PointCreationType\":\"MeasureByGPS\"", stored);
                // Besides the GNSS creation type being present, no point anywhere in the data may
                // carry the total-station type.
                Assert.DoesNotContain("MeasureByTotalStation", stored);
            }
        }

        [Fact]
        public void OpticalLineStakeoutMeasuresTheOffsetsAndStoresThePoint()
        {
            using (AppSession app = OpticalSession())
            {
                // A List is used so the define commands can be appended before it is passed to
                // OpticalJob. They then run after S1 and B1 are keyed in.
                List<string> line = Points("A 1020 1028 100", "B 1060 1028 104");
                line.AddRange(new[]
                {
                    "tap rl_tools_define", "dialog 1", "type editTextName L1", "tap btn_down_list#1", "tap btn_select_from_list", "tap \"A\"",
                    "tap btn_down_list#2", "tap btn_select_from_list", "tap \"B\"", "type distanceEditInterval 5", "tap buttonAdd",
                });
                // Station 20 on L1 (A N 1020 to B N 1060 on E 1028) puts the target at N 1040 E
                // 1028. The design elevation is 101.
                app.Run(Join(OpticalJob(line), new[]
                {
                    "tap survey_stakeout_line_optical", "dialog 0", "tap next", "wait 500",
                    "tap selectFromList", "wait 500", "pick listViewResult 0", "tap station", "type \"0\" 20", "tap alert_dialog_custom_view_ok",
                    "type designElevation 101", "type tolerance 10", "tap start", "wait 1000",
                    "tap endAndSave", "dialog positive", "type pointName LO1", "tap alert_dialog_custom_view_ok", "wait 500",
                    "start DataPointsActivity NavToKey={}",
                }));
                string guiding = app.Screens[app.Screens.Count - 7];
                // The prism's station is 1040.0003 − 1020 = 20.0003, and its offset is 1030.0002 −
                // 1028 = 2.0002 east of a line running north, hence right.
                Assert.Contains("toCurrentStation  StationTextView  \"0+020.0003m\"", guiding);
                Assert.Contains("toLineOffsetText  TextView  \"Right of line\"\n  toLineOffset  DistanceTextView  \"2.0002m\"", guiding);
                // The expected horizontal angle is the bearing from S1 (1000, 1000) to the target
                // (1040, 1028): atan(28 / 40) = 34.99202°, which is 34°59'31.27".
                Assert.Contains("haExpected  AngleTextView  \"034°59'31.272715\"\"", guiding);
                Assert.Contains("leftRightText  TextView  \"Right\"\n  leftRight  DistanceTextView  \"1.6000m\"", guiding);
                // The design elevation 101 less the prism height 100.8 gives Up 0.2000.
                Assert.Contains("downUpText  TextView  \"Up\"\n  downUp  DistanceTextView  \"0.2000m\"", guiding);
                // The stored point is the measured prism position, not the design target.
                Assert.Matches("LO1 \\|.*\\| 1040.0003m \\| 1030.0002m \\| 100.8000m", app.Screen);
            }
        }

        /// <summary>
        /// RoadR1(1020, 1028) puts the road's first leg on L1's ground, so station 20 gives the
        /// same expected figures as the optical line test.
        /// </summary>
        [Fact]
        public void OpticalRoadStakeoutMeasuresTheOffsetsAndStoresThePoint()
        {
            using (AppSession app = OpticalSession())
            {
                app.Run(Join(OpticalJob(RoadR1(1020, 1028)), new[]
                {
                    "start ApplicationActivity", "tap rlGps360Stakeout", "tap next", "wait 500",
                    "tap ib_select", "wait 500", "pick listViewResult 0", "tap et_station", "type \"0\" 20", "tap alert_dialog_custom_view_ok",
                    "type et_designElevation 101", "type et_tolerance 10", "tap stakeoutStart", "wait 1000",
                    "tap stakeoutEndAndSave", "dialog positive", "type et_surveyGuideName RO1", "tap alert_dialog_custom_view_ok", "wait 500",
                    "start DataPointsActivity NavToKey={}",
                }));
                string guiding = app.Screens[app.Screens.Count - 7];
                Assert.Contains("toAlignmentStation  StationTextView  \"0+020.0003m\"", guiding);
                Assert.Contains("toAlignmentOffset  DistanceTextView  \"2.0002m\"", guiding);
                Assert.Contains("tv_leftRightText  TextView  \"Right\"\n  leftRight  DistanceTextView  \"1.6000m\"", guiding);
                Assert.Contains("tv_downUpText  TextView  \"Up\"\n  downUp  DistanceTextView  \"0.2000m\"", guiding);
                Assert.Matches("RO1 \\|.*\\| 1040.0003m \\| 1030.0002m \\| 100.8000m", app.Screen);
            }
        }

        /// <summary>A station keyed in before any transition is chosen has no coordinate: the target stays empty.</summary>
        [Fact]
        public void OpticalTransitionStakeoutWithoutATransitionLeavesTheTargetEmpty()
        {
            using (AppSession app = OpticalSession())
            {
                // No define commands are added, and "dialog 2" opens the transition form. A
                // station is confirmed without any transition being selected.
                app.Run(Join(OpticalJob(new string[0]), new[]
                {
                    "tap survey_stakeout_line_optical", "dialog 2", "tap next", "wait 500",
                    "tap station", "type \"0\" 20", "tap alert_dialog_custom_view_ok",
                }));
                // With no coordinate, the north and east fields hold only the unit suffix.
                Assert.Contains("north  DistanceTextView  \"m\"\n  eastRow  TableRow\n  east  DistanceTextView  \"m\"", app.Screen);
            }
        }

        /// <summary>The optical line stakeout and the GNSS road stakeout, opened with no job, only alert.</summary>
        [Fact]
        public void StakeoutScreensOpenedWithoutAJobOnlyAlert()
        {
            using (AppSession app = new AppSession())
            {
                // Both screens are started by intent with their NavToKey payloads and no job
                // created. The waits give each alert time to appear.
                app.Run("start StakeoutLineOpticalActivity NavToKey={\"lineType\":0}", "wait 500", "start StakeoutAlignmentActivity NavToKey={\"isRoad\":true}", "wait 500");
                // Count - 3 is the screen after the first start's wait, holding the optical line
                // screen's alert.
                Assert.Contains("alert_dialog_ok_text  TextView  \"No job is open\"", app.Screens[app.Screens.Count - 3]);
                Assert.Contains("alert_dialog_ok_text  TextView  \"Open a job first\"", app.Screen);
                // The log is checked too, so that an alert shown over a failed start would not
                // pass.
                Assert.DoesNotContain("NullReferenceException", File.ReadAllText(Path.Combine(app.DeviceDir, "log", "app.log")));
            }
        }

        /// <summary>
        /// Map features are listed per job source. Picking one shows its info, and picking from the
        /// map inside Define fills the caller's point slot.
        /// </summary>
        [Fact]
        public void MapListsTheJobFeaturesShowsTheirInfoAndSelectsOneForTheCaller()
        {
            using (AppSession app = new AppSession())
            {
                // After "pick mapview 0" shows A's info, "back" returns to the map so L1 (index 2)
                // can be picked. The Define dialog then opens the map to choose a start point,
                // where index 1 is B.
                app.Run(Join(GridJobWithLine, new[]
                {
                    "start MapActivity NavToKey={}", "pick mapview 0", "back", "pick mapview 2",
                    "start ToolsActivity", "tap rl_tools_define", "dialog 1", "tap btn_down_list#1", "tap btn_select_site_from_map", "wait 500",
                    "pick mapview 1", "tap alert_dialog_custom_view_ok", "wait 500",
                }));
                // Counting back one screen per command, Count - 13 is the map just opened, Count -
                // 12 shows A's info and Count - 10 shows L1's info.
                string map = app.Screens[app.Screens.Count - 13];
                Assert.Contains("mapview  MapControl\n      [0] J1:KeyIn | Point | A\n      [1] J1:KeyIn | Point | B\n      [2] J1:Feature | LineString | L1", map);
                Assert.Contains("textView_name  TextView  \"A\"", app.Screens[app.Screens.Count - 12]);
                Assert.Contains("distanceTextView_latitude  DistanceTextView  \"1020.0000m\"", app.Screens[app.Screens.Count - 12]);
                Assert.Contains("textView_name  TextView  \"L1\"", app.Screens[app.Screens.Count - 10]);
                // The final screen is the Define dialog, whose start point now reads B from the
                // map pick.
                Assert.Contains("textViewStartPoint  TextView  \"B\"", app.Screen);
            }
        }

        [Fact]
        public void MapSnapsTheMidpointOfALineAndStoresItInTheJob()
        {
            using (AppSession app = new AppSession())
            {
                // The snap tool adds a temporary midpoint of L1 as map item 3. Picking it and
                // accepting stores it in the job, and the snap remove command then clears the
                // temporary points.
                app.Run(Join(GridJobWithLine, new[]
                {
                    "start MapActivity NavToKey={}", "tap snapTo", "tap imageButton_line_middle_point", "pick mapview 2", "wait 500",
                    "pick mapview 3", "tap alert_dialog_custom_view_ok", "tap snapTo", "tap snapTo", "tap imageButton_line_remove_point",
                    "dialog positive", "wait 500", "start DataPointsActivity NavToKey={}",
                }));
                // Count - 9 is after the wait that follows the snap: the temporary point is listed
                // under a snap_to_name_ source.
                Assert.Matches("\\[3\\] snap_to_name_\\d+ \\| Point \\| L1_mid\\d+", app.Screens[app.Screens.Count - 9]);
                // The midpoint of A (N 1020, Z 100) and B (N 1060, Z 104) is N 1040, E 1028, Z
                // 102.
                Assert.Contains("distanceTextView_latitude  DistanceTextView  \"1040.0000m\"", app.Screens[app.Screens.Count - 8]);
                // Once accepted, the point becomes item 2 under J1:Calculated, placed after A and
                // B.
                Assert.Matches("\\[2\\] J1:Calculated \\| Point \\| L1_mid\\d+", app.Screens[app.Screens.Count - 7]);
                // After the remove is confirmed, no snap_to_name_ entry is left on the map.
                Assert.DoesNotContain("snap_to_name_", app.Screens[app.Screens.Count - 3]);
                Assert.Matches("L1_mid\\d+ \\|.*\\| 1040.0000m \\| 1028.0000m \\| 102.0000m", app.Screen);
            }
        }

        /// <summary>
        /// A point S1 south, west and below the antenna is staked and saved: the stored offsets are the position less
        /// the target, north 2.1185, east 2.7914 and up 3.1415, all positive.
        /// </summary>
        [Fact]
        public void GnssPointStakeoutStoresTheOffsetsWithTheirSigns()
        {
            using (AppSession app = new AppSession())
            {
                // The job stakes S1 below, south and west of the antenna. No code is typed: the
                // save dialog is accepted as it stands.
                app.Run(Join(GnssJob, Points("S1 4419058 449322 55"), new[] { "start SurveyManageActivity", "tap survey_stakeout_point" }, InternalAntenna,
                    new[]
                    {
                        "tap btn_down_list", "tap btn_select_from_list", "wait 500", "pick data_points_frag_point_table 0",
                        "type tolerence 10", "tap startStakeout", "wait 2000",
                        "tap endStakeoutAndSave", "dialog positive", "tap alert_dialog_custom_view_ok", "wait 500",
                    }));
                // Count - 5 is the live guidance screen. It labels the 3.1415 height difference
                // Down, while the stored OffsetUp keeps it positive.
                Assert.Contains("stakepointToUpText  TextView  \"Down\"\n  stakepointToUp  DistanceTextView  \"3.1415m\"", app.Screens[app.Screens.Count - 5]);
                string stored = string.Concat(System.Array.ConvertAll(Directory.GetFiles(Path.Combine(app.DeviceDir, "data"), "dataset-*.json"), File.ReadAllText));
                // Each offset is the antenna less S1: N 4419060.1185 − 4419058, E 449324.7914 −
                // 449322 and 58.1415 − 55. The values are stored as strings.
                Assert.Contains("\"OffsetNorth\":\"2.1185\",\"OffsetEast\":\"2.7914\",\"OffsetUp\":\"3.1415\"", stored);
            }
        }
    }
}
