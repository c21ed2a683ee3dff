/*
 * These tests drive an AppSession through command scripts assembled by helpers, then assert on
 * screens counted back from the end of app.Screens. The index arithmetic assumes one recorded
 * screen per command. JobWithPoints starts the script with a job and keyed-in points, and
 * PickPoint fills a point picker by row or by name. WithIntersectionPoints, AlignmentA1 and RoadR1
 * append alignment and road definitions. OpenData ends with a Manage > Data list. The List helpers
 * append to the list they are given and return it, so calls chain. OpenData returns an array
 * snapshot, so callers copy it into a new List before adding more commands.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using static App.Tests.Steps;

namespace App.Tests
{
    /// <summary>
    /// The data jobs (points, lines, arcs, transitions, keyed-in geometry), done as a user does them on the stand-in device.
    /// </summary>
    public class DataJobTests
    {
        /// <summary>A new job on a grid-scale coordinate system, with points keyed in by Tools > Define > Point ("NAME NORTH EAST ELEVATION").</summary>
        private static List<string> JobWithPoints(params string[] points)
        {
            // The job and its points come first in every script that uses this helper, so later
            // picks and lists refer to J1's points.
            List<string> commands = new List<string> { "start JobManageActivity", "tap job_newJob", "type jobName J1", "pick coordSys 1", "tap ok" };
            commands.AddRange(Points(points));
            return commands;
        }

        /// <summary>Picks the point at ROW of the job's point list in the point picker number PICKER of the screen.</summary>
        private static IEnumerable<string> PickPoint(int picker, int row)
        {
            // The #picker suffix selects which btn_down_list on the screen is tapped. Rows are
            // zero-based in keying order, so PickPoint(1, 0) and PickPoint(2, 1) put P1 and P2
            // into the two line pickers.
            return new[] { "tap btn_down_list#" + picker, "tap btn_select_from_list", "pick data_points_frag_point_table " + row };
        }

        /// <summary>Picks the point named NAME from the job's point list in the point picker number PICKER of the screen.</summary>
        private static IEnumerable<string> PickPoint(int picker, string name)
        {
            // The quoted name selects the list row by its visible text, so this overload does not
            // depend on row order.
            return new[] { "tap btn_down_list#" + picker, "tap btn_select_from_list", "tap \"" + name + "\"" };
        }

        /// <summary>
        /// Within this file, the kind picks the Data dialog row: 0 points, 1 lines, 2 arcs, 3
        /// transitions, 4 alignments and 5 traverses. The trailing wait lets the list load before
        /// its screen is recorded.
        /// </summary>
        private static string[] OpenData(List<string> commands, int kind)
        {
            commands.AddRange(new[] { "start ManageActivity", "tap ll_data", "dialog " + kind, "wait 1000" });
            return commands.ToArray();
        }

        /// <summary>Points P1, P2, P3 at a right-angle corner with the intersection points P1 (start), P2 (simple curve R 50) and P3 (end) entered.</summary>
        private static List<string> WithIntersectionPoints(List<string> commands)
        {
            // P1 is added with the fragment's preselected type. P2 is added as type 1, the simple
            // curve with radius 50 and ls1 and ls2 set to 0. P3 is added as type 2.
            commands.AddRange(PickPoint(1, "P1"));
            commands.Add("tap AlignmentHorizontalIntersectionFragment_add");
            commands.Add("pick AlignmentHorizontalIntersectionFragment_type 1");
            commands.AddRange(PickPoint(1, "P2"));
            commands.AddRange(new[]
            {
                "type AlignmentHorizontalIntersectionFragment_radius 50", "type AlignmentHorizontalIntersectionFragment_ls1 0",
                "type AlignmentHorizontalIntersectionFragment_ls2 0", "tap AlignmentHorizontalIntersectionFragment_add",
                "pick AlignmentHorizontalIntersectionFragment_type 2",
            });
            commands.AddRange(PickPoint(1, "P3"));
            commands.Add("tap AlignmentHorizontalIntersectionFragment_add");
            return commands;
        }

        /// <summary>Tools > Define > Alignment > by intersection points: A1 with interval 10, saved; then Data > Alignments.</summary>
        private static List<string> AlignmentA1()
        {
            // P1 to P2 runs 100 m north and P2 to P3 runs 100 m east, a 90° turn. A radius-50
            // curve needs a tangent length of 50·tan 45° = 50, leaving 50 m of straight each side
            // plus a 78.5398 m arc, which gives AlignmentRow's 178.5398.
            List<string> commands = JobWithPoints("P1 1000 2000 50", "P2 1100 2000 50", "P3 1100 2100 50");
            commands.AddRange(new[] { "tap rl_tools_define", "dialog 4", "dialog 0" });
            // WithIntersectionPoints returns the same list, so the name, interval and save are
            // appended after the intersection points.
            WithIntersectionPoints(commands).AddRange(new[] { "type et_alignment_name A1", "type et_alignment_horizontal_interval 10", "tap ic_done" });
            // The array from OpenData is copied into a new List so tests can append their own
            // steps.
            return new List<string>(OpenData(commands, 4));
        }

        /// <summary>Application > Road define: (the VERTICAL commands), horizontal by intersection points, then name R1 and interval 10, created; then Road manage.</summary>
        private static List<string> RoadR1(List<string> commands, params string[] vertical)
        {
            commands.AddRange(new[] { "start ApplicationActivity", "tap rlRoadDefine" });
            // The vertical commands run on the road screen before the horizontal editor opens. An
            // empty array leaves the road with only the default vertical.
            commands.AddRange(vertical);
            commands.AddRange(new[] { "tap main_road_horizontal_alignment", "dialog 1" });
            // The back returns from the horizontal intersection editor to the road screen, where
            // name and interval are typed before creating.
            WithIntersectionPoints(commands).AddRange(new[] { "back", "type main_road_name R1", "type main_road_interval 10", "tap main_road_create", "tap rlRoadManage" });
            return commands;
        }

        /// <summary>A quarter circle of radius 50 between two 50 m tangents: 50 + 78.5398 + 50.</summary>
        private const string AlignmentRow = "| 0+000.0000m | 0+178.5398m | 178.5398m | ";

        [Fact]
        public void AlignmentIsViewedEditedAndDeleted()
        {
            using (AppSession app = new AppSession())
            {
                List<string> commands = AlignmentA1();
                commands.AddRange(new[]
                {
                    "pick v_alignment_data_horizontal_listView 0", "back",
                    "longtap \"A1\"", "dialog 0", "type et_alignment_horizontal_interval 20", "tap ic_done",
                    "longtap \"A1\"", "dialog 1", "dialog positive",
                });
                app.Run(commands.ToArray());
                // Nine commands back from the end is the pick that opened A1's view: pick, back,
                // longtap, dialog 0, type, tap ic_done, longtap, dialog 1, dialog positive.
                string view = app.Screens[app.Screens.Count - 9];
                Assert.Contains("et_alignment_name  EditText  \"A1\"  (disabled)", view);
                Assert.Contains("[1] 2 | Simple curve | P2 | 50.0000m", view);
                // Four from the end is the list after saving the edit. The stations and length are
                // unchanged and only the interval reads 20.
                Assert.Contains("[0] A1 | Theoretical arc, radius downstream " + AlignmentRow + "20.0000m", app.Screens[app.Screens.Count - 4]);
                // In the alignment list, dialog row 0 edits and row 1 deletes; the deletion asks
                // for confirmation first.
                Assert.Contains("Delete this alignment?", app.Screens[app.Screens.Count - 2]);
                Assert.DoesNotContain("A1 |", app.Screen);
            }
        }

        [Fact]
        public void RoadIsViewedEditedAndDeleted()
        {
            using (AppSession app = new AppSession())
            {
                List<string> commands = RoadR1(JobWithPoints("P1 1000 2000 50", "P2 1100 2000 50", "P3 1100 2100 50"));
                commands.AddRange(new[]
                {
                    "pick listViewResult 0", "back",
                    "longtap \"R1\"", "dialog 0", "type main_road_interval 20", "tap main_road_create",
                    "longtap \"R1\"", "dialog 1", "dialog positive",
                });
                app.Run(commands.ToArray());
                // The view opened from the road list shows the interval disabled and no create
                // button, so the road cannot be changed from it.
                Assert.Contains("main_road_interval  DistanceEditText  \"10m\"  (disabled)", app.Screens[app.Screens.Count - 9]);
                Assert.DoesNotContain("main_road_create", app.Screens[app.Screens.Count - 9]);
                // The edit keeps the 178.5398 m horizontal geometry and only the interval changes
                // to 20.
                Assert.Contains("[0] R1 | 0+000.0000m | 0+178.5398m | 20.0000m", app.Screens[app.Screens.Count - 4]);
                Assert.Contains("Delete this road?", app.Screens[app.Screens.Count - 2]);
                Assert.DoesNotContain("R1 |", app.Screen);
            }
        }

        [Fact]
        public void CrossSectionSurveyedOnARoadIsListedAndDeleted()
        {
            using (AppSession app = new AppSession())
            {
                List<string> commands = new List<string>
                {
                    "start SettingActivity", "tap misc_instrumentName_row", "tap action_accept",
                    "back", "tap action_receiver", "tap newDevice", "wait 1000", "pick select_device_bluetooth_device 0", "tap select_device_ok",
                };
                // The device commands are placed before the job's commands, then the whole list
                // goes through RoadR1, which needs a List.
                commands = RoadR1(new List<string>(commands.Concat(JobWithPoints("P1 1000 2000 50", "P2 1100 2000 50", "P3 1100 2100 50"))));
                commands.AddRange(new[]
                {
                    "back", "tap action_receiver", "tap connect", "start ApplicationActivity", "tap rlCrossSectionSurvey", "pick antennaType 0", "type antennaHeight 1.8", "tap next", "wait 2000",
                    "tap road_select", "pick listViewResult 0", "type pointName S1", "type epoches 1", "tap measure", "wait 2000", "tap alert_dialog_custom_view_ok",
                    "back", "tap rlCrossSectionManage", "longtap \"R1_0\"", "dialog 0", "dialog positive",
                });
                app.Run(commands.ToArray());
                // Four from the end is the cross-section manage list, shown before the long tap,
                // the dialog and the confirmation.
                Assert.Contains("[0] R1_0 | R1 | 0+000.0000m | S1 | 0 | 0", app.Screens[app.Screens.Count - 4]);
                Assert.Contains("Delete this cross section?", app.Screens[app.Screens.Count - 2]);
                Assert.DoesNotContain("R1_0 |", app.Screen);
            }
        }

        [Fact]
        public void TraverseIsListedViewedAndDeleted()
        {
            using (AppSession app = new AppSession())
            {
                // The main screen's switch (behind the cancelable licence alert) goes to optical; a traverse T1 from
                // station S1 with backsight B1 is created; in optical mode, Manage > Data lists the traverses.
                List<string> commands = new List<string> { "back", "tap atom_action_switch", "tap switch_selection_switch_to", "back" };
                commands.AddRange(JobWithPoints("S1 1000 1000 100", "B1 1040 1030 102.3"));
                commands.AddRange(new[]
                {
                    "start SettingActivity", "tap misc_instrumentName_row", "tap action_accept",
                    "tap menu_totalStatuion", "tap newDevice", "pick select_device_bluetooth_device 1", "tap select_device_ok", "tap connect",
                    "start SurveyManageActivity", "tap traverse_survey", "dialog 0", "type traverseName T1",
                });
                commands.AddRange(PickPoint(1, "S1"));
                commands.AddRange(PickPoint(2, "B1"));
                commands.AddRange(new[]
                {
                    "type temperature 20", "type pressure 1013", "tap ok",
                    "start ManageActivity", "tap ll_data", "dialog 5", "pick traverseTable 0", "back", "longtap \"T1\"", "dialog 0", "dialog positive",
                });
                app.Run(commands.ToArray());
                // Counting back nine lands on the traverse form's tap ok, which leaves the
                // creation toast.
                Assert.Contains("toast: Traverse created", app.Screens[app.Screens.Count - 9]);
                // Six back is the traverse list opened by Data dialog row 5. Five back is the view
                // picked from it, which names B1 as backsight.
                Assert.Contains("[0] T1 | Open | 0", app.Screens[app.Screens.Count - 6]);
                Assert.Contains("startPointBacksightName  TextView  \"B1\"", app.Screens[app.Screens.Count - 5]);
                Assert.Contains("Delete this traverse?", app.Screens[app.Screens.Count - 2]);
                Assert.DoesNotContain("T1 |", app.Screen);
            }
        }

        [Fact]
        public void DefineAlignmentByIntersectionPointsSavesItWithItsLength()
        {
            using (AppSession app = new AppSession())
            {
                app.Run(AlignmentA1().ToArray());
                // Six back is the define screen after typing the interval, with the intersection
                // table still showing P2's curve. Five back is the screen after tap ic_done.
                Assert.Contains("[1] 2 | Simple curve | P2 | 50.0000m | 0.0000m | 0.0000m", app.Screens[app.Screens.Count - 6]);
                Assert.Contains("toast: Saved", app.Screens[app.Screens.Count - 5]);
                Assert.Contains("[0] A1 | Theoretical arc, radius downstream " + AlignmentRow + "10.0000m", app.Screen);
            }
        }

        [Fact]
        public void DefineAlignmentByElementsKeepsEachElementsType()
        {
            using (AppSession app = new AppSession())
            {
                List<string> commands = JobWithPoints("P1 1000 2000 50");
                // Elements chain from P1. The first element is length 50 with the preselected
                // type. Type 1 is length 30, from an infinite start radius to 100. Type 2 is
                // length 20 at radius 100. The stations run 0-50, 50-80 and 80-100.
                commands.AddRange(new[] { "tap rl_tools_define", "dialog 4", "dialog 1", "tap btn_down_list", "tap btn_select_from_list", "tap \"P1\"", "tap Row#2",
                    "type length 50", "tap add", "pick elementType 1", "type length 30", "check startRadiusMax", "type endRadius 100", "tap add",
                    "pick elementType 2", "type length 20", "type startRadius 100", "tap add",
                    "type et_alignment_name A1", "type et_alignment_horizontal_interval 10", "tap ic_done" });
                commands = new List<string>(OpenData(commands, 4));
                commands.Add("pick v_alignment_data_horizontal_listView 0");
                app.Run(commands.ToArray());
                // Two back is the alignment list before the pick. Its length 50 + 30 + 20 = 100
                // matches the end station 0+100.
                Assert.Contains("[0] A1 | Theoretical arc, radius downstream | P1 | 0+000.0000m | 0+100.0000m | 100.0000m | 10.0000m", app.Screens[app.Screens.Count - 2]);
                Assert.Contains("[1] 2 | Theoretical transition | 0+050.0000m | 30.0000m | 0+080.0000m | Start radius | Infinite | 100.0000m", app.Screen);
                Assert.Contains("[2] 3 | Theoretical arc | 0+080.0000m | 20.0000m | 0+100.0000m | Radius | 100.0000m", app.Screen);
            }
        }

        [Fact]
        public void DefineRoadByIntersectionPointsCreatesIt()
        {
            using (AppSession app = new AppSession())
            {
                // Vertical: start at 0 (the screen's "Curve"), a parabola of radius 1000 at 80, the end at 170 ("Grade").
                app.Run(RoadR1(JobWithPoints("P1 1000 2000 50", "P2 1100 2000 50", "P3 1100 2100 50"),
                    "tap main_road_vertical_alignment", "type verticalElevationEdit 50", "tap verticalButtonOk",
                    "pick verticalTypeSpinner 1", "tap verticalStationEdit", "type \"0\" 80", "dialog positive",
                    "type verticalElevationEdit 52", "type verticalRadiusEdit 1000", "tap verticalButtonOk",
                    "pick verticalTypeSpinner 2", "tap verticalStationEdit", "type \"0\" 170", "dialog positive",
                    "type verticalElevationEdit 51", "tap verticalButtonOk", "back").ToArray());
                // Find returns the first screen whose vertical table already has the third row, so
                // all three vertical elements can be checked on it.
                string vertical = app.Screens.Find(screen => screen.Contains("[2] 3 | Grade"));
                Assert.Contains("[1] 2 | Vertical parabola | 0+080.0000m | 52.0000m | 1000.0000m", vertical);
                Assert.Contains("[2] 3 | Grade | 0+170.0000m | 51.0000m", vertical);
                // Two back is the screen after main_road_create, showing the Done toast. The last
                // screen, after rlRoadManage, is the road list.
                Assert.Contains("toast: Done", app.Screens[app.Screens.Count - 2]);
                Assert.Contains("== DataRoadsActivity", app.Screen);
                // The horizontal geometry equals AlignmentA1's, so the road also ends at
                // 0+178.5398.
                Assert.Contains("[0] R1 | 0+000.0000m | 0+178.5398m | 10.0000m", app.Screen);
            }
        }

        [Fact]
        public void DefinePointSavesItAndTheReviewListsIt()
        {
            using (AppSession app = new AppSession())
            {
                List<string> commands = JobWithPoints("P1 1000 2000 50");
                // List.Remove deletes only the first "back" in the script, if there is one.
                // atom_review is then tapped on the screen that back would have left.
                commands.Remove("back");
                commands.Add("tap atom_review");
                app.Run(commands.ToArray());
                Assert.Contains("== DefinePointReviewActivity", app.Screen);
                Assert.Contains("[0] P1 |", app.Screen);
            }
        }

        [Fact]
        public void BrowsePointsListsThePointsOfTheActiveJob()
        {
            using (AppSession app = new AppSession())
            {
                app.Run(OpenData(JobWithPoints("P1 1000 2000 50", "P2 1010 2010 51"), 0));
                Assert.Contains("== DataPointsActivity", app.Screen);
                Assert.Contains("P1 |", app.Screen);
                // P2's row shows its keyed values in metres to four decimals; the "[1] " check
                // confirms that a second row exists.
                Assert.Contains("| 1010.0000m | 2010.0000m | 51.0000m", app.Screen);
                Assert.Contains("[1] ", app.Screen);
            }
        }

        [Fact]
        public void ViewAndEditPointRenamesIt()
        {
            using (AppSession app = new AppSession())
            {
                List<string> commands = new List<string>(OpenData(JobWithPoints("P1 1000 2000 50"), 0));
                commands.AddRange(new[] { "pick data_points_frag_point_table 0", "tap menu_edit", "tap txt_point_name", "type \"P1\" Q1", "dialog positive", "tap btn_update", "back", "wait 1000" });
                app.Run(commands.ToArray());
                // Eight back is the point's view after the pick, before the edit menu, and it
                // still shows the original north.
                Assert.Contains("txt_north  DistanceTextView  \"1000.0000m\"", app.Screens[app.Screens.Count - 8]);
                Assert.Contains("[0] Q1 |", app.Screen);
                Assert.DoesNotContain("P1 |", app.Screen);
            }
        }

        [Fact]
        public void DeletePointRemovesItFromTheList()
        {
            using (AppSession app = new AppSession())
            {
                List<string> commands = new List<string>(OpenData(JobWithPoints("P1 1000 2000 50", "P2 1010 2010 51"), 0));
                // In the point list, dialog row 0 after a long tap leads to the delete
                // confirmation. In the alignment and road lists, row 0 edits instead.
                commands.AddRange(new[] { "longtap \"P2\"", "dialog 0", "dialog positive", "wait 1000" });
                app.Run(commands.ToArray());
                Assert.Contains("P1 |", app.Screen);
                Assert.DoesNotContain("P2 |", app.Screen);
            }
        }

        [Fact]
        public void FilterPointsByControlFlagKeepsTheControlPoints()
        {
            using (AppSession app = new AppSession())
            {
                List<string> commands = JobWithPoints("P1 1000 2000 50");
                // CP1's define steps are inserted before the script's last command, so they run on
                // the same define-point screen as P1.
                commands.InsertRange(commands.Count - 1, new[]
                {
                    "type atom_define_point_name CP1", "check atom_define_point_ctrl", "type atom_define_point_coor_north 1030",
                    "type atom_define_point_coor_east 2030", "type atom_define_point_coor_elevation 53", "tap atom_define_point_add",
                });
                commands = new List<string>(OpenData(commands, 0));
                commands.AddRange(new[] { "tap filterImage", "pick filterFeatureFlagList 1", "tap ok", "wait 1000" });
                app.Run(commands.ToArray());
                Assert.Contains("CP1 |", app.Screen);
                // "CP1 |" contains "P1 |", so CP1's label is removed before checking that P1 is
                // filtered out.
                Assert.DoesNotContain("P1 |", app.Screen.Replace("CP1 |", ""));
            }
        }

        [Fact]
        public void LinesListShowsADefinedLineAndDeleteRemovesIt()
        {
            using (AppSession app = new AppSession())
            {
                List<string> commands = JobWithPoints("P1 1000 2000 50", "P2 1030 2040 50");
                commands.AddRange(new[] { "tap rl_tools_define", "dialog 1", "type editTextName L1" });
                commands.AddRange(PickPoint(1, 0));
                commands.AddRange(PickPoint(2, 1));
                commands.AddRange(new[] { "type distanceEditInterval 5", "tap buttonAdd" });
                commands = new List<string>(OpenData(commands, 1));
                commands.AddRange(new[] { "longtap \"L1\"", "dialog 0", "dialog positive", "wait 1000" });
                app.Run(commands.ToArray());
                // P1 (N 1000, E 2000) to P2 (N 1030, E 2040) gives dN 30 and dE 40. The length is
                // sqrt(900+1600) = 50, and the azimuth atan2(40, 30) = 53.1301° is 053°07'48.368".
                Assert.Contains("[0] L1 | P1 | P2 | 5.0000m | 0+000.0000m | 50.0000m | 053°07'48.368", app.Screens[app.Screens.Count - 5]);
                Assert.DoesNotContain("L1 |", app.Screen);
            }
        }

        [Fact]
        public void DefineArcAndTransitionSavesThemWithTheirComputedGeometry()
        {
            using (AppSession app = new AppSession())
            {
                List<string> commands = JobWithPoints("C 1000 2000 50", "S 1010 2000 50", "E 1000 2010 50");
                commands.AddRange(new[] { "tap rl_tools_define", "dialog 2", "type editTextName A1" });
                // Picker 1 gets S (row 1), picker 2 gets E (row 2) and picker 3 gets the centre C
                // (row 0). The length 15.7080 is π/2 × 10.
                commands.AddRange(PickPoint(1, 1));
                commands.AddRange(PickPoint(2, 2));
                commands.AddRange(PickPoint(3, 0));
                commands.AddRange(new[] { "type distanceEditInterval 5", "tap buttonAdd", "back", "tap rl_tools_define", "dialog 3", "type editTextName T1" });
                commands.AddRange(PickPoint(1, 0));
                commands.AddRange(new[]
                {
                    "type distanceEditLength 50", "check checkBoxStartRadiusMax", "type distanceEditEndRadius 200",
                    "type distanceEditInterval 10", "tap buttonAdd",
                });
                commands = new List<string>(OpenData(commands, 2));
                commands.AddRange(new[] { "back", "tap ll_data", "dialog 3", "wait 1000" });
                app.Run(commands.ToArray());
                // A quarter arc of radius 10 clockwise from north of the centre to east of it.
                Assert.Contains("[0] A1 | ", app.Screens[app.Screens.Count - 5]);
                // Five back is the arc list left by OpenData's wait, before back, ll_data, dialog
                // 3 and the wait that lead to the transition list.
                Assert.Contains("| S | E | 5.0000m | 15.7080m | 0+000.0000m | C | 10.0000m | 000°00'00.000000\" | 090°00'00.000000\"", app.Screens[app.Screens.Count - 5]);
                Assert.Contains("[0] T1 | ", app.Screen);
                Assert.Contains("| 50.0000m | ", app.Screen);
                Assert.Contains("| 200.0000m | 10.0000m |", app.Screen);
            }
        }

        [Fact]
        public void DefinePointReviewShowsAGridPointsNorthEastElevation()
        {
            using (AppSession app = new AppSession())
            {
                List<string> commands = JobWithPoints("P1 1000 2000 50");
                commands.Remove("back");
                commands.Add("tap atom_review");
                app.Run(commands.ToArray());
                // A point keyed through Define > Point without the control box shows Data entry
                // and Not a control point, with its grid values unchanged.
                Assert.Contains("[0] P1 | Data entry | Not a control point | 1000.0000m | 2000.0000m | 50.0000m", app.Screen);
            }
        }

        [Fact]
        public void CrossSectionWithOnlyALeftPointIsDeletedWithItsPoint()
        {
            using (AppSession app = new AppSession())
            {
                List<string> commands = new List<string>
                {
                    "start SettingActivity", "tap misc_instrumentName_row", "tap action_accept",
                    "back", "tap action_receiver", "tap newDevice", "wait 1000", "pick select_device_bluetooth_device 0", "tap select_device_ok",
                };
                commands = RoadR1(new List<string>(commands.Concat(JobWithPoints("P1 1000 2000 50", "P2 1100 2000 50", "P3 1100 2100 50"))));
                commands.AddRange(new[]
                {
                    "back", "tap action_receiver", "tap connect", "start ApplicationActivity", "tap rlCrossSectionSurvey", "pick antennaType 0", "type antennaHeight 1.8", "tap next", "wait 2000",
                    "tap road_select", "pick listViewResult 0", "pick crossSectionType 1", "type pointName L1", "type epoches 1", "tap measure", "wait 2000", "tap alert_dialog_custom_view_ok",
                    "back", "tap rlCrossSectionManage", "longtap \"R1_0\"", "dialog 0", "dialog positive", "wait 1000", "start DataPointsActivity NavToKey={}",
                });
                app.Run(commands.ToArray());
                // Six back is the manage list after rlCrossSectionManage. Two back is the same
                // list after the deletion and its wait.
                Assert.Contains("[0] R1_0 | R1 | 0+000.0000m | 1 | 0", app.Screens[app.Screens.Count - 6]);
                Assert.DoesNotContain("R1_0 |", app.Screens[app.Screens.Count - 2]);
                // Only P1, P2 and P3 are left in the job, so L1 went with the deleted section.
                Assert.Contains("Total:3 ", app.Screen);
            }
        }
    }
}
