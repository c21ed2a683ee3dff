/*
 * Drives the app's optical survey, stakeout, traverse, resection and COGO screens with command
 * strings (start, tap, type, pick, check, wait, dialog, back, simulator) handed to AppSession.Run,
 * then checks the dumped text of the screens the run passed through. Sequences are built by
 * composition: JobWithPoints wraps Steps.Points in a new job, the static arrays chain a connected
 * total station, a station setup, a traverse or a resection, and Then appends a test's own
 * commands to a copy. Optical tests start from Steps.OpticalSession, which writes the
 * total-station instrument type into configure.json before any command runs, while COGO and
 * settings tests use a plain AppSession. Each session is disposed by its using block, and
 * assertions read app.Screen or an earlier entry of app.Screens counted back from the end.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;
using static App.Tests.Steps;

namespace App.Tests
{
    /// <summary>
    /// The optical survey, stakeout, COGO and map jobs, done as a user does them on the stand-in device.
    /// </summary>
    public class SurveyStakeoutJobTests
    {
        /// <summary>A new job on a grid-scale coordinate system, with points keyed in by Tools > Define > Point.</summary>
        private static string[] JobWithPoints(params string[] points)
        {
            // Creating J1 comes first so the points that follow are keyed into a fresh job;
            // coordSys 1 is the second entry of the coordinate-system picker.
            List<string> commands = new List<string> { "start JobManageActivity", "tap job_newJob", "type jobName J1", "pick coordSys 1", "tap ok" };
            // Points ends with "back" onto the tools screen, where rl_tools_cogo is tapped next; a
            // string such as "P1 1000 2000 10" becomes name P1, north 1000, east 2000, elevation
            // 10.
            commands.AddRange(Points(points));
            commands.Add("tap rl_tools_cogo");
            // Returned as an array so the result can be passed straight to Then as its first
            // argument.
            return commands.ToArray();
        }

        /// <summary>
        /// Rebuilds job J1 inline, defines S1 at N 1000, E 1000, elevation 100 and B1 at N 1040, E
        /// 1030, elevation 102.3 (50 m apart in plan, since 40² + 30² = 50²), turns off the
        /// instrument-name filter, then picks the second scanned device under the total-station
        /// menu and connects. Later steps index the point table by this order: row 0 is S1 and row
        /// 1 is B1.
        /// </summary>
        private static readonly string[] ConnectedTotalStation =
        {
            "start JobManageActivity", "tap job_newJob", "type jobName J1", "pick coordSys 1", "tap ok",
            "start ToolsActivity", "tap rl_tools_define", "pick alert_dialog_select_list 0",
            "type atom_define_point_name S1", "type atom_define_point_coor_north 1000", "type atom_define_point_coor_east 1000",
            "type atom_define_point_coor_elevation 100", "tap atom_define_point_add",
            "type atom_define_point_name B1", "type atom_define_point_coor_north 1040", "type atom_define_point_coor_east 1030",
            "type atom_define_point_coor_elevation 102.3", "tap atom_define_point_add",
            "start SettingActivity", "tap misc_instrumentName_row", "tap action_accept",
            "tap menu_totalStatuion", "tap newDevice", "pick select_device_bluetooth_device 1", "tap select_device_ok",
            "tap connect", "wait 1000",
        };

        /// <summary>Station setup at the known point S1 with backsight B1, prism target, measured and accepted.</summary>
        private static readonly string[] StationSetUp =
        {
            "start SurveyManageActivity", "tap station_setup", "pick alert_dialog_select_list 0",
            "type target_height_prism 1.5", "type prism_constant 0", "tap next",
            "tap btn_down_list", "tap btn_select_from_list", "pick data_points_frag_point_table 0",
            "tap btn_down_list#2", "tap btn_select_from_list", "pick data_points_frag_point_table 1",
            "type temperature 20", "type pressure 1013", "type instrumentHeight 1.5", "type targetHeight 1.5",
            "tap measure", "wait 1000", "tap Accept",
        };

        /// <summary>
        /// Copies first into a new list before appending, so the shared static readonly arrays
        /// passed in stay unchanged from test to test; nested calls such as Then(Then(a, b), c)
        /// concatenate in the order a, b, c.
        /// </summary>
        private static string[] Then(string[] first, params string[] next)
        {
            List<string> commands = new List<string>(first);
            commands.AddRange(next);
            return commands.ToArray();
        }

        /// <summary>A new open traverse TR1 from S1 with backsight B1, keyed corrections; measured on face 1 only.</summary>
        private static readonly string[] TraverseCreated =
        {
            "start SurveyManageActivity", "tap traverse_survey", "pick alert_dialog_select_list 0",
            "type traverseName TR1", "type temperature 20", "type pressure 1013",
            "tap btn_down_list", "tap btn_select_from_list", "pick data_points_frag_point_table 0",
            "tap btn_down_list#2", "tap btn_select_from_list", "pick data_points_frag_point_table 1",
            "tap ok",
        };

        /// <summary>At station S1 of TR1: backsight B1, foresight T1 (the simulated prism), averaged and accepted.</summary>
        private static readonly string[] TraverseStationMeasured =
        {
            "tap ic_action_setting", "pick FaceOrder 0", "tap ok",
            "type edtiSurveyInstrumentHeight 1.5", "type edtiSurveyTargetHeight 1.5",
            "tap btnSurveyMeasure", "wait 1000", "type edtiSurveyPointName T1", "tap btnSurveyMeasure", "wait 1000",
            "tap btMeasureRoundsResultOk", "dialog positive",
        };

        [Fact]
        public void CogoComputesAndStoresAPointByDistanceAndAzimuth()
        {
            using (AppSession app = new AppSession())
            {
                // No azimuth is typed; the asserted result N 1100, E 2000 is P1 moved 100 m due
                // north, so the form's azimuth is zero, and elevation 11 is 10 plus the vertical
                // distance 1.
                app.Run(Then(JobWithPoints("P1 1000 2000 10"),
                    "tap distanceAzimuth",
                    "tap btn_down_list",
                    "tap btn_select_from_list",
                    "pick data_points_frag_point_table 0",
                    "type horizontalDistance 100",
                    "type verticalDistance 1",
                    "tap calculate",
                    "tap save",
                    "type et_popupPointName C1",
                    "tap alert_dialog_custom_view_ok",
                    "start DataPointsActivity NavToKey={}"));
                // The offset of five matches the four commands after tap calculate (save, name,
                // OK, point list), so this reads the computed north on the COGO form; each dump
                // line holds id, widget type and quoted text.
                Assert.Contains("targetPointNorth  DistanceTextView  \"1100.0000m\"", app.Screens[app.Screens.Count - 5]);
                // The point list separates columns with " | "; ".*" passes over the columns
                // between the name and the north, east and elevation of the stored C1.
                Assert.Matches("C1 \\|.*\\| 1100.0000m \\| 2000.0000m \\| 11.0000m", app.Screen);
            }
        }

        [Fact]
        public void CogoTakesAnAzimuthTypedInTheDefaultDmsUnit()
        {
            using (AppSession app = new AppSession())
            {
                // The azimuth is typed as degrees, minutes and seconds with six decimal places,
                // the form's default angle unit.
                app.Run(Then(JobWithPoints("P1 1000 2000 10"),
                    "tap distanceAzimuth",
                    "tap btn_down_list",
                    "tap btn_select_from_list",
                    "pick data_points_frag_point_table 0",
                    "type azimuth 030°15'20.000000\"",
                    "type horizontalDistance 100",
                    "type verticalDistance 1",
                    "tap calculate"));
                // 30.2555556 degrees: N 1000 + 100 cos, E 2000 + 100 sin.
                Assert.Contains("azimuth  AngleEditText  \"030°15'20.000000\"\"", app.Screen);
                // cos 30.2555556° ≈ 0.863787, so 100 m adds 86.3787 to north 1000.
                Assert.Contains("targetPointNorth  DistanceTextView  \"1086.3787m\"", app.Screen);
                // sin 30.2555556° ≈ 0.503858, giving east 2000 + 50.3858.
                Assert.Contains("targetPointEast  DistanceTextView  \"2050.3858m\"", app.Screen);
            }
        }

        [Fact]
        public void CogoInversesPointToPoint()
        {
            using (AppSession app = new AppSession())
            {
                // P2 lies 100 m due north of P1 and 1 m higher; rows 0 and 1 of the point table
                // fill the first and second point fields.
                app.Run(Then(JobWithPoints("P1 1000 2000 10", "P2 1100 2000 11"),
                    "tap point2Point",
                    "tap btn_down_list",
                    "tap btn_select_from_list",
                    "pick data_points_frag_point_table 0",
                    "tap btn_down_list#2",
                    "tap btn_select_from_list",
                    "pick data_points_frag_point_table 1",
                    "tap btn_calculate"));
                // The horizontal distance is the 100 m north difference alone, since the east
                // values match.
                Assert.Contains("dtv_horizontalDistance  DistanceTextView  \"100.0000m\"", app.Screen);
                // Slope distance is √(100² + 1²) = 100.004999, which rounds to 100.0050 at four
                // decimals.
                Assert.Contains("dtv_slopDistance  DistanceTextView  \"100.0050m\"", app.Screen);
            }
        }

        [Fact]
        public void CogoComputesAreaAndPerimeter()
        {
            using (AppSession app = new AppSession())
            {
                // The three points form a right triangle with 100 m legs running north and east
                // from P1; the select-all check puts every job point into the polygon.
                app.Run(Then(JobWithPoints("P1 1000 2000 10", "P2 1100 2000 10", "P3 1000 2100 10"),
                    "tap areaPerimeter2D",
                    "check data_points_frag_select_all_check",
                    "tap calculate"));
                // Area is 100 × 100 / 2 = 5000 square metres.
                Assert.Contains("area2d  AreaTextView  \"5000sq m\"", app.Screen);
                // Perimeter is 100 + 100 + 100√2 = 200 + 141.4214.
                Assert.Contains("perimeter2d  DistanceTextView  \"341.4214m\"", app.Screen);
            }
        }

        [Fact]
        public void StationSetupAtAKnownPointIsStored()
        {
            using (AppSession app = OpticalSession())
            {
                // StationSetUp takes S1 and B1 from rows 0 and 1 as station and backsight, then
                // the topo survey entry is tapped so the screen it opens can be checked.
                app.Run(Then(Then(ConnectedTotalStation, StationSetUp), "tap topo_point_survey"));
                // The toast is on the screen one entry before the last, the one that follows
                // Accept.
                Assert.Contains("toast: Station setup saved", app.Screens[app.Screens.Count - 2]);
                // With a setup stored, tapping topo survey leads to a screen with the prism-height
                // field and without the set-up-instrument text.
                Assert.Contains("target_height_prism", app.Screen);
                Assert.DoesNotContain("Main stake out set up instrument", app.Screen);
            }
        }

        [Fact]
        public void OpticalTopoPointIsMeasuredAndStored()
        {
            using (AppSession app = OpticalSession())
            {
                // The simulated prism answers the measurement; method 0 is the first entry of the
                // method picker.
                app.Run(Then(Then(ConnectedTotalStation, StationSetUp),
                    "tap topo_point_survey",
                    "tap next",
                    "type optical_survey_ptName T1",
                    "pick optical_survey_method 0",
                    "tap optical_survey_measure",
                    "wait 1000",
                    "start DataPointsActivity NavToKey={}"));
                // T1 comes out at B1's plan position to within 0.3 mm north and 0.2 mm east, with
                // elevation asserted as 100.8000.
                Assert.Matches("T1 \\|.*\\| 1040.0003m \\| 1030.0002m \\| 100.8000m", app.Screen);
            }
        }

        [Fact]
        public void OpticalLocationOffsetPointIsStored()
        {
            using (AppSession app = OpticalSession())
            {
                // Offset type 3 is the fourth entry; offsets of 1 (left-right), 2 (back-forward)
                // and 0.5 (down-up) are keyed before measuring.
                app.Run(Then(Then(ConnectedTotalStation, StationSetUp),
                    "tap survey_offset_optical",
                    "tap next",
                    "pick optical_offset_type 3",
                    "type optical_survey_ptName O1",
                    "type optical_lr_offset 1",
                    "type optical_bf_offset 2",
                    "type optical_du_offset 0.5",
                    "tap optical_survey_measure",
                    "wait 1000",
                    "start DataPointsActivity NavToKey={}"));
                // Against T1's result in the topo test (1040.0003, 1030.0002, 100.8000), O1 is
                // shifted by exactly +1 north, +2 east and +0.5 elevation.
                Assert.Matches("O1 \\|.*\\| 1041.0003m \\| 1032.0002m \\| 101.3000m", app.Screen);
            }
        }

        [Fact]
        public void MeasureRoundsAreAveragedAndStored()
        {
            using (AppSession app = OpticalSession())
            {
                // Face order and two rounds are set in the settings dialog before R1 is named; the
                // two measure taps are split by the end-face tap, then the averaged result is
                // accepted and confirmed.
                app.Run(Then(Then(ConnectedTotalStation, StationSetUp),
                    "tap measure_rounds",
                    "tap next",
                    "tap Setting",
                    "pick FaceOrder 0",
                    "type NumberOfRounds 2",
                    "tap OK",
                    "type optical_survey_ptName R1",
                    "pick optical_survey_method 0",
                    "tap optical_survey_measure",
                    "wait 1000",
                    "tap optical_survey_end_face",
                    "tap optical_survey_measure",
                    "wait 1000",
                    "tap btMeasureRoundsResultOk",
                    "dialog positive",
                    "start DataPointsActivity NavToKey={}"));
                // Four back, before the result OK, its confirmation and the point list, the round
                // result shows R1's mean readings; HA 036°52'11.63" equals the azimuth from S1 to
                // B1, atan(30 / 40) = 36.8699°.
                Assert.Contains("R1 | Target point | HA | 036°52'11.631525\" | VA | 089°05'00.159481\" | SD | 50.0068m", app.Screens[app.Screens.Count - 4]);
                // The averaged rounds give the same coordinates as the single topo measurement of
                // T1.
                Assert.Matches("R1 \\|.*\\| 1040.0003m \\| 1030.0002m \\| 100.8000m", app.Screen);
            }
        }

        /// <summary>
        /// The target moves 0.011 m west between the faces, so face 2 brought to face 1 reads 36" less: a 2C of -36",
        /// past the 20" tolerance, opens the tolerance dialog with the 2C row.
        /// </summary>
        [Fact]
        public void ANegative2CPastTheToleranceOpensTheDialog()
        {
            using (AppSession app = OpticalSession())
            {
                // The first measure is on face 1 with the target at B1; the simulator command then
                // moves the target east to 1029.989 and switches to face 2 before the second
                // measure.
                app.Run(Then(Then(ConnectedTotalStation, StationSetUp),
                    "tap measure_rounds",
                    "tap next",
                    "type optical_survey_ptName R1",
                    "tap optical_survey_measure",
                    "wait 1000",
                    "simulator {\"targetEast\": 1029.989, \"stationFace\": 2}",
                    "tap optical_survey_end_face",
                    "tap optical_survey_measure",
                    "wait 1000"));
                // An east shift of 0.011 m seen along a 50 m sight at azimuth 36.87° is 0.011 ×
                // cos 36.87° = 0.0088 m sideways, and 0.0088 / 50 rad ≈ 36"; only degrees, minutes
                // and whole seconds are matched, so the fraction may vary.
                Assert.Contains("measure_TwoC  AngleTextView  \"-000°00'36.", app.Screen);
                // The Continue button belongs to the tolerance dialog and shows it is open.
                Assert.Contains("alert_dialog_custom_view_ok  Button  \"Continue\"", app.Screen);
            }
        }

        [Fact]
        public void TraverseIsCreated()
        {
            using (AppSession app = OpticalSession())
            {
                // After TraverseCreated, the traverse entry is opened again and option 1 of the
                // select dialog is picked to list existing traverses.
                app.Run(Then(Then(ConnectedTotalStation, TraverseCreated),
                    "start SurveyManageActivity", "tap traverse_survey", "pick alert_dialog_select_list 1"));
                // Four back is the screen after TraverseCreated's final OK, where the new
                // traverse's name is shown.
                Assert.Contains("tvTraverseName  TextView  \"TR1\"", app.Screens[app.Screens.Count - 4]);
                // The reopened list carries TR1 as an open traverse.
                Assert.Contains("TR1 | Open | 0", app.Screen);
            }
        }

        [Fact]
        public void TraverseStationIsMeasured()
        {
            using (AppSession app = OpticalSession())
            {
                // TraverseStationMeasured sets the face order, keys 1.5 m heights, measures B1
                // then T1 and accepts the averaged result.
                app.Run(Then(Then(ConnectedTotalStation, TraverseCreated), TraverseStationMeasured));
                // Three back, before the result OK and its confirmation, B1 is listed with the
                // backsight role.
                Assert.Contains("B1 | Backsight", app.Screens[app.Screens.Count - 3]);
                // The stored row names station, backsight and foresight in the order S1, B1, T1.
                Assert.Contains("S1 | B1 | T1 | 000°00'00.000000\"", app.Screen);
            }
        }

        [Fact]
        public void TraverseResultIsComputedAndStored()
        {
            using (AppSession app = OpticalSession())
            {
                // After the station is measured, finish, OK and the confirmation compute the
                // traverse, then the point list is opened.
                app.Run(Then(Then(Then(ConnectedTotalStation, TraverseCreated), TraverseStationMeasured),
                    "tap btn_finish_traverse_points",
                    "tap ok",
                    "dialog positive",
                    "start DataPointsActivity NavToKey={}"));
                // Four back is the screen after finishing the traverse points, where T1's computed
                // coordinates already show and match the topo test's T1.
                Assert.Contains("T1 | 1040.0003m | 1030.0002m | 100.8000m", app.Screens[app.Screens.Count - 4]);
                Assert.Matches("T1 \\|.*\\| 1040.0003m \\| 1030.0002m \\| 100.8000m", app.Screen);
            }
        }

        [Fact]
        public void OpticalPointIsStakedOutAndStored()
        {
            using (AppSession app = OpticalSession())
            {
                // P1 is defined at N 1050, E 1030, elevation 101 after the setup, making it row 2
                // behind S1 and B1; the prism remains at B1 while P1 is staked out with tolerance
                // 0.05.
                app.Run(Then(Then(ConnectedTotalStation, StationSetUp),
                    "start ToolsActivity", "tap rl_tools_define", "pick alert_dialog_select_list 0",
                    "type atom_define_point_name P1", "type atom_define_point_coor_north 1050", "type atom_define_point_coor_east 1030",
                    "type atom_define_point_coor_elevation 101", "tap atom_define_point_add",
                    "start SurveyManageActivity",
                    "tap survey_stakeout_point_optical",
                    "tap next",
                    "tap btn_down_list",
                    "tap btn_select_from_list",
                    "pick data_points_frag_point_table 2",
                    "type tolerance 0.05",
                    "tap start",
                    "wait 1000",
                    "tap endAndSave",
                    "dialog positive",
                    "tap alert_dialog_custom_view_ok",
                    "start DataPointsActivity NavToKey={}"));
                // Five back, before the save, confirm, OK and point-list commands, is the guidance
                // screen right after the measurement.
                string staked = app.Screens[app.Screens.Count - 5];
                // The expected horizontal angle is the azimuth from S1 to P1, atan(30 / 50) =
                // 30.9638° = 030°57'49.52".
                Assert.Contains("haExpected  AngleTextView  \"030°57'49.523516\"\"", staked);
                // The sight to the prism runs along (0.8, 0.6) in north and east; the prism-to-P1
                // vector (9.9997, -0.0002) has a cross component of 0.6 × 9.9997 + 0.8 × 0.0002 ≈
                // 6.0000.
                Assert.Contains("leftRight  DistanceTextView  \"6.0000m\"", staked);
                // Its component along the sight is 0.8 × 9.9997 + 0.6 × (−0.0002) = 7.9996.
                Assert.Contains("forwardBackward  DistanceTextView  \"7.9996m\"", staked);
                // The saved point takes P1's name with a stakeout suffix and the prism's measured
                // position, not P1's design coordinates.
                Assert.Matches("P1_stakeout \\|.*\\| 1040.0003m \\| 1030.0002m \\| 100.8000m", app.Screen);
            }
        }

        [Fact]
        public void OpticalSettingsAreKept()
        {
            using (AppSession app = new AppSession())
            {
                // The settings screen is opened twice with the stakeout flag; the second opening
                // shows what OK stored.
                app.Run(
                    "start OpticalSurveySettingsActivity NavToKey={isStakeout:true}",
                    "pick FaceOrder 1",
                    "pick StakeoutPerspective 1",
                    "tap OK",
                    "start OpticalSurveySettingsActivity NavToKey={isStakeout:true}");
                // "[1]*" marks entry 1 as the selected one, matching FaceOrder 1 picked before.
                Assert.Contains("[1]* Face 1 then face 2", app.Screen);
                // The stakeout perspective keeps entry 1 the same way.
                Assert.Contains("[1]* From the instrument", app.Screen);
            }
        }

        [Fact]
        public void StakeoutGuideTypeIsKept()
        {
            using (AppSession app = new AppSession())
            {
                // The guide type chosen before ok must come back when the screen is opened again.
                app.Run(
                    "start StakeoutSettingsActivity NavToKey={}",
                    "pick guideType 1",
                    "tap ok",
                    "start StakeoutSettingsActivity NavToKey={}");
                // Spinners are dumped with their selected index, here the 1 picked earlier.
                Assert.Contains("guideType  Spinner  selected 1", app.Screen);
            }
        }

        /// <summary>At station S1 of TR1: two rounds on face 1 of backsight B1 and foresight T1, averaged.</summary>
        private static readonly string[] TraverseTwoRoundsMeasured =
        {
            "tap ic_action_setting", "pick FaceOrder 0", "type NumberOfRounds 2", "tap ok",
            "type edtiSurveyInstrumentHeight 1.5", "type edtiSurveyTargetHeight 1.5",
            "tap btnSurveyMeasure", "wait 1000", "type edtiSurveyPointName T1", "tap btnSurveyMeasure", "wait 1000",
            "tap btnSurveyMeasure", "wait 1000", "tap btnSurveyMeasure", "wait 1000",
        };

        /// <summary>The foresight is placed from the mean backsight reading of the two rounds, not from their sum.</summary>
        [Fact]
        public void TraverseOfTwoRoundsIsComputedAndStored()
        {
            using (AppSession app = OpticalSession())
            {
                // Two rounds of B1 and T1 are measured on face 1, then the result is accepted and
                // the traverse finished and confirmed.
                app.Run(Then(Then(Then(ConnectedTotalStation, TraverseCreated), TraverseTwoRoundsMeasured),
                    "tap btMeasureRoundsResultOk",
                    "dialog positive",
                    "tap btn_finish_traverse_points",
                    "tap ok",
                    "dialog positive",
                    "start DataPointsActivity NavToKey={}"));
                // Two identical rounds averaged give one round's reading, so T1 must match the
                // single-round traverse.
                Assert.Matches("T1 \\|.*\\| 1040.0003m \\| 1030.0002m \\| 100.8000m", app.Screen);
            }
        }

        /// <summary>With every round deleted there is nothing to compute: OK leaves the result screen open.</summary>
        [Fact]
        public void TraverseResultWithEveryRoundDeletedStaysOpenOnOk()
        {
            using (AppSession app = OpticalSession())
            {
                // Entry 1 of the round picker is selected and deleted with confirmation twice,
                // once per measured round, before OK is tapped.
                app.Run(Then(Then(Then(ConnectedTotalStation, TraverseCreated), TraverseTwoRoundsMeasured),
                    "pick sMeasureRoundsResultRound 1",
                    "tap btMeasureRoundsResultDeleteRound",
                    "dialog positive",
                    "pick sMeasureRoundsResultRound 1",
                    "tap btMeasureRoundsResultDeleteRound",
                    "dialog positive",
                    "tap btMeasureRoundsResultOk",
                    "dialog positive"));
                // After OK and its confirmation the dump still belongs to the rounds-result
                // activity.
                Assert.Contains("== MeasureRoundsResultActivity:", app.Screen);
                // The Add round button stays available for measuring again.
                Assert.Contains("btMeasureRoundsAddRound  Button  \"Add round\"", app.Screen);
            }
        }

        /// <summary>
        /// Back from the connected total station's screen, B2 is defined east of the simulated station and a new
        /// resection R1 is opened with keyed corrections and heights; the point list holds S1, B1, B2.
        /// </summary>
        private static readonly string[] ResectionOpened =
        {
            "back", "start ToolsActivity", "tap rl_tools_define", "pick alert_dialog_select_list 0",
            "type atom_define_point_name B2", "type atom_define_point_coor_north 1000", "type atom_define_point_coor_east 1050",
            "type atom_define_point_coor_elevation 101", "tap atom_define_point_add",
            "start SurveyManageActivity", "tap station_setup", "pick alert_dialog_select_list 0",
            "type target_height_prism 1.5", "type prism_constant 0", "tap next",
            "pick setupType 2", "type stationPointNameEditable R1",
            "type temperature 20", "type pressure 1013", "type instrumentHeight 1.5", "type targetHeight 1.5",
        };

        /// <summary>
        /// Backsight B2 and then B1 measured with the prism on each (a re-measure, where asked, is confirmed),
        /// calculated and accepted.
        /// </summary>
        private static readonly string[] ResectionMeasuredAndAccepted =
        {
            "tap btn_down_list#2", "tap btn_select_from_list", "pick data_points_frag_point_table 2",
            "simulator {\"targetNorth\": 1000, \"targetEast\": 1050, \"targetElevation\": 101}", "tap measure", "wait 1000",
            "tap btn_down_list#2", "tap btn_select_from_list", "pick data_points_frag_point_table 1",
            "simulator {\"targetNorth\": 1040, \"targetEast\": 1030, \"targetElevation\": 102.3}", "tap measure", "wait 1000",
            "dialog positive", "wait 1000", "tap calc", "tap Accept",
        };

        /// <summary>
        /// A measurement of B1 fails with the total station disconnected; B2 and then B1 are measured. The setup's
        /// backsight is B1 with its own reading, so a topo point measured on the prism at B1 lands on B1.
        /// </summary>
        [Fact]
        public void ResectionAfterAFailedMeasurementOrientsOnTheRightBacksight()
        {
            using (AppSession app = OpticalSession())
            {
                // B1 (row 1) is chosen as backsight, the total station is disconnected from its
                // menu, a measure tap fails and its dialog is answered, then the station
                // reconnects before ResectionMeasuredAndAccepted measures B2 (row 2) and B1 with
                // the simulated target set on each; the topo point T1 is measured with the target
                // left at B1.
                app.Run(Then(Then(Then(Then(ConnectedTotalStation, ResectionOpened),
                    "tap btn_down_list#2", "tap btn_select_from_list", "pick data_points_frag_point_table 1",
                    "tap menu_totalStatuion", "tap disconnect", "back", "tap measure", "dialog positive",
                    "tap menu_totalStatuion", "tap connect", "wait 1000", "back"), ResectionMeasuredAndAccepted),
                    "tap topo_point_survey", "tap next", "type optical_survey_ptName T1", "pick optical_survey_method 0",
                    "tap optical_survey_measure", "wait 1000",
                    "start DataPointsActivity NavToKey={}"));
                // \d lets the last digit of north and east vary, while the elevation must equal
                // B1's 102.3 exactly.
                Assert.Matches("T1 \\|.*\\| 1040.000\\dm \\| 1030.000\\dm \\| 102.3000m", app.Screen);
            }
        }

        /// <summary>
        /// A resection setup opened again shows its type, and Accept without a new calculation saves it as it is and
        /// closes the screen.
        /// </summary>
        [Fact]
        public void ALoadedResectionKeepsItsSetupTypeAndIsSavedAgainWithoutANewCalculation()
        {
            using (AppSession app = OpticalSession())
            {
                // Option 1 of the setup list reopens the stored setup; next and Accept go straight
                // to saving with no calc tap, and the positive answer confirms.
                app.Run(Then(Then(Then(ConnectedTotalStation, ResectionOpened), ResectionMeasuredAndAccepted),
                    "tap station_setup", "pick alert_dialog_select_list 1", "tap next", "tap Accept", "dialog positive"));
                // Three back, on the screen after next, the setup-type picker shows entry 2,
                // Resection, the type chosen in ResectionOpened.
                Assert.Contains("[2]* Resection", app.Screens[app.Screens.Count - 3]);
                Assert.Contains("toast: Station setup saved", app.Screen);
                // The final dump is the survey menu, so the setup screen closed after saving.
                Assert.Contains("== SurveyManageActivity:", app.Screen);
            }
        }

        [Fact]
        public void CogoSavesTheSingleResultAfterItsLabelRowIsTapped()
        {
            using (AppSession app = new AppSession())
            {
                // The same distance-azimuth calculation as the first COGO test, except the target
                // point's label row is tapped before save.
                app.Run(Then(JobWithPoints("P1 1000 2000 10"),
                    "tap distanceAzimuth",
                    "tap btn_down_list",
                    "tap btn_select_from_list",
                    "pick data_points_frag_point_table 0",
                    "type horizontalDistance 100",
                    "type verticalDistance 1",
                    "tap calculate",
                    "tap targetPointTextRow",
                    "tap save",
                    "type et_popupPointName C1",
                    "tap alert_dialog_custom_view_ok",
                    "start DataPointsActivity NavToKey={}"));
                // C1 is stored with the single computed result, N 1100, E 2000, elevation 11, as
                // in the first test.
                Assert.Matches("C1 \\|.*\\| 1100.0000m \\| 2000.0000m \\| 11.0000m", app.Screen);
            }
        }
    }
}
