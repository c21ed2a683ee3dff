using System.Collections.Generic;
using Xunit;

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
            List<string> commands = new List<string>
            {
                "start JobManageActivity", "tap job_newJob", "type jobName J1", "pick coordSys 1", "tap ok",
                "start ToolsActivity", "tap rl_tools_define", "dialog 0",
            };
            foreach (string point in points)
            {
                string[] values = point.Split(' ');
                commands.Add("type atom_define_point_name " + values[0]);
                commands.Add("type atom_define_point_coor_north " + values[1]);
                commands.Add("type atom_define_point_coor_east " + values[2]);
                commands.Add("type atom_define_point_coor_elevation " + values[3]);
                commands.Add("tap atom_define_point_add");
            }
            commands.Add("back");
            return commands;
        }

        /// <summary>Picks the point at ROW of the job's point list in the point picker number PICKER of the screen.</summary>
        private static IEnumerable<string> PickPoint(int picker, int row)
        {
            return new[] { "tap btn_down_list#" + picker, "tap btn_select_from_list", "pick data_points_frag_point_table " + row };
        }

        private static string[] OpenData(List<string> commands, int kind)
        {
            commands.AddRange(new[] { "start ManageActivity", "tap ll_data", "dialog " + kind, "wait 1000" });
            return commands.ToArray();
        }

        [Fact]
        public void DefinePointSavesItAndTheReviewListsIt()
        {
            using (AppSession app = new AppSession())
            {
                List<string> commands = JobWithPoints("P1 1000 2000 50");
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
                commands.InsertRange(commands.Count - 1, new[]
                {
                    "type atom_define_point_name CP1", "check atom_define_point_ctrl", "type atom_define_point_coor_north 1030",
                    "type atom_define_point_coor_east 2030", "type atom_define_point_coor_elevation 53", "tap atom_define_point_add",
                });
                commands = new List<string>(OpenData(commands, 0));
                commands.AddRange(new[] { "tap filterImage", "pick filterFeatureFlagList 1", "tap ok", "wait 1000" });
                app.Run(commands.ToArray());
                Assert.Contains("CP1 |", app.Screen);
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
                Assert.Contains("| S | E | 5.0000m | 15.7080m | 0+000.0000m | C | 10.0000m | 000°00'00.000000\" | 090°00'00.000000\"", app.Screens[app.Screens.Count - 5]);
                Assert.Contains("[0] T1 | ", app.Screen);
                Assert.Contains("| 50.0000m | ", app.Screen);
                Assert.Contains("| 200.0000m | 10.0000m |", app.Screen);
            }
        }
    }
}
