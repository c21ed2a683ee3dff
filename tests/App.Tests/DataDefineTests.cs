/*
 * Three trial-limit checks, each in its own AppSession. A second line is refused, and the line
 * defined after deleting the first exports to DXF with only its own two points. A 21st point is
 * refused. Keyed-in and CSV-imported points carry source types that the list filter tells apart.
 * Scripts are joined from NewJob, Steps.Points and Line and run in one call.
 */
using System.IO;
using System.Linq;
using Xunit;
using static App.Tests.Steps;

namespace App.Tests
{
    /// <summary>
    /// Defined lines keep their own vertices, the trial limits on points and lines trip, and a point's source is known,
    /// done as a user does them on the stand-in device.
    /// </summary>
    public class DataDefineTests
    {
        /// <summary>
        /// Every test puts this script first, so the points and lines that follow land in job J1,
        /// made on coordSys row 1.
        /// </summary>
        private static readonly string[] NewJob = { "start JobManageActivity", "tap job_newJob", "type jobName J1", "pick coordSys 1", "tap ok" };

        /// <summary>Tools > Define > Line NAME from the point at row START to the one at row END of the job's point list.</summary>
        private static string[] Line(string name, int start, int end)
        {
            // Point rows are zero-based in the order the points were keyed, so Line("L2", 2, 3) in
            // the first test runs from C to D.
            return new[]
            {
                "tap rl_tools_define", "dialog 1", "type editTextName " + name,
                "tap btn_down_list#1", "tap btn_select_from_list", "pick data_points_frag_point_table " + start,
                "tap btn_down_list#2", "tap btn_select_from_list", "pick data_points_frag_point_table " + end,
                "type distanceEditInterval 5", "tap buttonAdd",
            };
        }

        [Fact]
        public void ASecondLineIsRefusedInTrialAndTheLineDefinedAfterDeletingTheFirstHoldsOnlyItsOwnVertices()
        {
            using (AppSession app = new AppSession())
            {
                // L2 is first tried while L1 exists and is refused. The script then deletes L1
                // through Manage > Data, defines L2 from C to D, and exports through export row 2
                // as out.dxf.
                app.Run(Join(NewJob, Points("A 1000 2000 50", "B 1030 2040 50", "C 1100 2100 50", "D 1130 2140 50"), Line("L1", 0, 1),
                    new[] { "type editTextName L2", "tap buttonAdd", "dialog positive", "start ManageActivity", "tap ll_data", "dialog 1", "wait 1000",
                        "longtap \"L1\"", "dialog 0", "dialog positive", "wait 1000", "start ToolsActivity" },
                    Line("L2", 2, 3),
                    new[] { "back", "tap rl_tools_export", "pick import_manage_list 2", "type exportFileNameInput out", "tap exportFileExportBtn", "wait 1000" }));
                // The refusal is looked for on every recorded screen, because later steps move on
                // from it.
                Assert.Contains(app.Screens, screen => screen.Contains("No more than 1 lines"));
                // Stripping \r lets the \n-only expected text match. DXF codes 10, 20 and 30 are
                // X, Y and Z, so C (N 1100, E 2100, elevation 50) appears as 2100.0, 1100.0, 50.0;
                // codes 11 and 21 hold D's E 2140 and N 1130.
                string dxf = File.ReadAllText(Path.Combine(app.DeviceDir, "export", "out.dxf")).Replace("\r", "");
                // L2 is one LINE from C to D, not a polyline through A, B, C and D.
                Assert.Contains("LINE\n  8\n0\n 10\n2100.0\n 20\n1100.0\n 30\n50.0\n 11\n2140.0\n 21\n1130.0\n", dxf);
                Assert.DoesNotContain("POLYLINE", dxf);
            }
        }

        [Fact]
        public void The21stPointIsRefusedInTrial()
        {
            using (AppSession app = new AppSession())
            {
                // Point i is keyed as P<i> at N 1000+i, E 2000, elevation 50; for example, P21
                // sits at N 1021.
                string[] points = Enumerable.Range(1, 21).Select(i => "P" + i + " " + (1000 + i) + " 2000 50").ToArray();
                app.Run(Join(NewJob, Points(points), new[] { "start DataPointsActivity NavToKey={}", "wait 1000" }));
                // Assert.Single requires the message on exactly one screen, so only the 21st point
                // trips it.
                Assert.Single(app.Screens.FindAll(screen => screen.Contains("No more than 20 points")));
                Assert.Contains("Points (Total:20 Listed:20 Hidden:0)", app.Screen);
                Assert.DoesNotContain("P21 |", app.Screen);
            }
        }

        [Fact]
        public void PointsAreSavedByTheirSourceSoTheTypeShowsAndTheSourceFilterMatches()
        {
            using (AppSession app = new AppSession())
            {
                string folder = Path.Combine(app.DeviceDir, "import");
                Directory.CreateDirectory(folder);
                // The one-row CSV is written before the script reaches the import screen; its
                // first field, P1, is the name asserted below.
                File.WriteAllText(Path.Combine(folder, "pts.csv"), "P1,C1,1000.000,2000.000,10.000,40.6,9.0,55.0,,,,,\n");
                app.Run(Join(NewJob, Points("K1 1010 2010 50"), new[]
                {
                    "tap rl_tools_import", "pick import_manage_list 0", "pick lvList 0", "tap start_import", "wait 1000",
                    "start DataPointsActivity NavToKey={}", "wait 1000", "tap filterImage", "pick filterFeatureSourceTypeList 2", "tap ok", "wait 1000",
                }));
                // Five screens from the end is the one left by the wait after opening the point
                // list, before the filter is applied, so both points and their source types show.
                string all = app.Screens[app.Screens.Count - 5];
                Assert.Matches("K1 \\|.*\\| Data entry \\|", all);
                Assert.Matches("P1 \\|.*\\| File imported \\|", all);
                // After filtering on source-type row 2, only the imported P1 remains.
                Assert.Contains("P1 |", app.Screen);
                Assert.DoesNotContain("K1 |", app.Screen);
            }
        }
    }
}
