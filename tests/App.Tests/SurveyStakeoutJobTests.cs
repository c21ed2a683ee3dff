using System.Collections.Generic;
using Xunit;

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
            List<string> commands = new List<string>
            {
                "start JobManageActivity", "tap job_newJob", "type jobName J1", "pick coordSys 1", "tap ok",
                "start ToolsActivity", "tap rl_tools_define", "pick alert_dialog_select_list 0",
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
            commands.Add("tap rl_tools_cogo");
            return commands.ToArray();
        }

        private static string[] Then(string[] first, params string[] next)
        {
            List<string> commands = new List<string>(first);
            commands.AddRange(next);
            return commands.ToArray();
        }

        [Fact]
        public void CogoComputesAndStoresAPointByDistanceAndAzimuth()
        {
            using (AppSession app = new AppSession())
            {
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
                Assert.Contains("targetPointNorth  DistanceTextView  \"1100.0000m\"", app.Screens[app.Screens.Count - 5]);
                Assert.Matches("C1 \\|.*\\| 1100.0000m \\| 2000.0000m \\| 11.0000m", app.Screen);
            }
        }

        [Fact]
        public void CogoInversesPointToPoint()
        {
            using (AppSession app = new AppSession())
            {
                app.Run(Then(JobWithPoints("P1 1000 2000 10", "P2 1100 2000 11"),
                    "tap point2Point",
                    "tap btn_down_list",
                    "tap btn_select_from_list",
                    "pick data_points_frag_point_table 0",
                    "tap btn_down_list#2",
                    "tap btn_select_from_list",
                    "pick data_points_frag_point_table 1",
                    "tap btn_calculate"));
                Assert.Contains("dtv_horizontalDistance  DistanceTextView  \"100.0000m\"", app.Screen);
                Assert.Contains("dtv_slopDistance  DistanceTextView  \"100.0050m\"", app.Screen);
            }
        }

        [Fact]
        public void CogoComputesAreaAndPerimeter()
        {
            using (AppSession app = new AppSession())
            {
                app.Run(Then(JobWithPoints("P1 1000 2000 10", "P2 1100 2000 10", "P3 1000 2100 10"),
                    "tap areaPerimeter2D",
                    "check data_points_frag_select_all_check",
                    "tap calculate"));
                Assert.Contains("area2d  AreaTextView  \"5000sq m\"", app.Screen);
                Assert.Contains("perimeter2d  DistanceTextView  \"341.4214m\"", app.Screen);
            }
        }

        [Fact]
        public void OpticalSettingsAreKept()
        {
            using (AppSession app = new AppSession())
            {
                app.Run(
                    "start OpticalSurveySettingsActivity NavToKey={isStakeout:true}",
                    "pick FaceOrder 1",
                    "pick StakeoutPerspective 1",
                    "tap OK",
                    "start OpticalSurveySettingsActivity NavToKey={isStakeout:true}");
                Assert.Contains("[1]* Face 2 first", app.Screen);
                Assert.Contains("[1]* From the instrument", app.Screen);
            }
        }

        [Fact]
        public void StakeoutGuideTypeIsKept()
        {
            using (AppSession app = new AppSession())
            {
                app.Run(
                    "start StakeoutSettingsActivity NavToKey={}",
                    "pick guideType 1",
                    "tap ok",
                    "start StakeoutSettingsActivity NavToKey={}");
                Assert.Contains("guideType  Spinner  selected 1", app.Screen);
            }
        }
    }
}
