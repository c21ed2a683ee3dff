/*
 * Drives the app through scripted user commands to check each import and export job end to end,
 * along with the background map and coordinate system screens. Each test opens an AppSession and
 * writes its input file with WriteImportFile into DeviceDir/import. It then runs a command list,
 * often built by InNewJob, InNewUtmJob or WithReceiver so that a job or receiver exists first.
 * Finally it asserts on the recorded screens and, for exports, on the text ExportFile reads back
 * from DeviceDir/export. Exports and adjustments need data from an earlier import, so several
 * tests chain the import and the later steps in one command list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// The import/export and coordinate-system jobs, done as a user does them on the stand-in device. Files to import
    /// are written into the folder the app's file picker lists (DEVICE_DIR/import); exports land in DEVICE_DIR/export.
    /// </summary>
    public class ImportExportJobTests
    {
        /// <summary>
        /// Two points with name, code, north, east and elevation first, then further fields and
        /// trailing empty ones; the export tests expect the same first five values back with four
        /// decimals, and the CASS file with east and north swapped.
        /// </summary>
        private const string PointsCsv =
            "P1,C1,1000.000,2000.000,10.000,40.6,9.0,55.0,,,,,\n" +
            "P2,C2,1010.000,2020.000,11.500,40.6001,9.0002,56.5,,,,,\n";

        /// <summary>
        /// A drawing with one POINT at X 2000, Y 1000 and one LINE from (2000,1000) to (2050,1050);
        /// group code 10 holds X (east) and 20 holds Y (north), so the line's end is listed as
        /// north 1050, east 2050.
        /// </summary>
        private const string Dxf =
            "  0\nSECTION\n  2\nENTITIES\n" +
            "  0\nPOINT\n  8\n0\n 10\n2000.0\n 20\n1000.0\n 30\n10.0\n" +
            "  0\nLINE\n  8\n0\n 10\n2000.0\n 20\n1000.0\n 30\n0.0\n 11\n2050.0\n 21\n1050.0\n 31\n0.0\n" +
            "  0\nENDSEC\n  0\nEOF\n";

        /// <summary>A drawing whose one insert, at (2000,1000) scaled 2, places block OUTER (base point (1,1)): a point at (3,1) and an
        /// insert at (2,1) of block INNER (base point (0,0)), whose point is at (0,1).</summary>
        private const string NestedBlockDxf =
            "  0\nSECTION\n  2\nBLOCKS\n" +
            "  0\nBLOCK\n  8\n0\n  2\nINNER\n 10\n0.0\n 20\n0.0\n 30\n0.0\n  0\nPOINT\n  8\n0\n 10\n0.0\n 20\n1.0\n 30\n0.0\n  0\nENDBLK\n" +
            "  0\nBLOCK\n  8\n0\n  2\nOUTER\n 10\n1.0\n 20\n1.0\n 30\n0.0\n  0\nPOINT\n  8\n0\n 10\n3.0\n 20\n1.0\n 30\n0.0\n" +
            "  0\nINSERT\n  8\n0\n  2\nINNER\n 10\n2.0\n 20\n1.0\n 30\n0.0\n  0\nENDBLK\n  0\nENDSEC\n" +
            "  0\nSECTION\n  2\nENTITIES\n" +
            "  0\nINSERT\n  8\n0\n  2\nOUTER\n 10\n2000.0\n 20\n1000.0\n 30\n0.0\n 41\n2.0\n 42\n2.0\n 43\n2.0\n" +
            "  0\nENDSEC\n  0\nEOF\n";

        /// <summary>
        /// One road, R1, made of a single straight from station 0 to 100 running due north from (N
        /// 1000, E 2000) to (N 1100, E 2000) with a station interval of 10; the road list shows
        /// these as 0+000.0000m, 0+100.0000m and 10.0000m.
        /// </summary>
        private const string RoadXml =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" +
            "<RXL>\n" +
            "  <Road Name=\"R1\" Type=\"TemplateOffsetMethod\">\n" +
            "    <StationInterval>10</StationInterval>\n" +
            "    <HorizontalAlignment spiralType=\"PeriodicSpiralSpeed\">\n" +
            "      <StartStation>0</StartStation><EndStation>100</EndStation>\n" +
            "      <Straight ElementType=\"Straight\" KeyinMethod=\"Coordinate\">\n" +
            "        <StartStation>0</StartStation><EndStation>100</EndStation>\n" +
            "        <StartCoordinate North=\"1000\" East=\"2000\" /><EndCoordinate North=\"1100\" East=\"2000\" />\n" +
            "        <StartAzimuth>0</StartAzimuth><EndAzimuth>0</EndAzimuth><Length>100</Length>\n" +
            "      </Straight>\n" +
            "    </HorizontalAlignment>\n" +
            "  </Road>\n" +
            "</RXL>\n";

        /// <summary>A coordinate system file as the export writes it: a 3-parameter datum on WGS 1984, transverse Mercator,
        /// central meridian 15°.</summary>
        private const string CoordinateSystemFile =
            "{\"SystemName\":\"Customized\",\"Name\":\"Site\",\"Datum\":{\"Name\":\"\",\"Ellipsoid\":{\"Name\":\"World Geodetic System 1984\"," +
            "\"SemiMajorA\":6378137.0,\"InverseFlat\":298.257223563},\"Type\":2,\"TranslationX\":1.0,\"TranslationY\":2.0,\"TranslationZ\":3.0}," +
            "\"Projection\":{\"Type\":1,\"ParamValues\":[0.0,15.0,0.0,500000.0,0.9996]}}";

        /// <summary>A JobXML file with one keyed-in point; its coordinate system is the one above, in the definition the export writes.</summary>
        private static readonly string JobXml =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" +
            "<JOBFile jobName=\"Site\" version=\"5.1\">\n" +
            "  <Environment><CoordinateSystem><Definition>" + Convert.ToBase64String(Encoding.UTF8.GetBytes(CoordinateSystemFile)) + "</Definition></CoordinateSystem></Environment>\n" +
            "  <Reductions>\n" +
            "    <Point><Name>K1</Name><Code>CP</Code><Grid><North>4500000</North><East>500000</East><Elevation>10</Elevation></Grid></Point>\n" +
            "  </Reductions>\n" +
            "</JOBFile>\n";

        /// <summary>A new job on a grid-scale coordinate system (Main > Job > New job), then the given commands.</summary>
        private static string[] InNewJob(params string[] next)
        {
            // The five opening commands make and confirm job J1 before any of the caller's
            // commands run, so the given steps always act inside an open job.
            List<string> commands = new List<string> { "start JobManageActivity", "tap job_newJob", "type jobName J1", "pick coordSys 1", "tap ok" };
            // With no arguments, params gives an empty array and the result holds only the job
            // commands, which WithReceiver relies on.
            commands.AddRange(next);
            return commands.ToArray();
        }

        /// <summary>A new job on a UTM zone (33N), as a DXF drawing needs a projection, then the given commands.</summary>
        private static string[] InNewUtmJob(params string[] next)
        {
            // Choosing the UTM system needs a zone pick and a second confirmation dialog after ok,
            // which the grid job does not.
            List<string> commands = new List<string>
            {
                "start JobManageActivity", "tap job_newJob", "type jobName J1", "pick coordSys 6", "pick zone 32", "tap ok", "tap alert_dialog_custom_view_ok",
            };
            commands.AddRange(next);
            return commands.ToArray();
        }

        /// <summary>
        /// Makes the folder first; CreateDirectory does nothing when it already exists and
        /// WriteAllText replaces a file of the same name, so a test may write several files in
        /// turn.
        /// </summary>
        private static void WriteImportFile(AppSession app, string name, string content)
        {
            string folder = Path.Combine(app.DeviceDir, "import");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, name), content);
        }

        /// <summary>
        /// A missing export makes File.ReadAllText throw, which fails the test.
        /// </summary>
        private static string ExportFile(AppSession app, string name)
        {
            return File.ReadAllText(Path.Combine(app.DeviceDir, "export", name));
        }

        /// <summary>
        /// Imports the CSV into a fresh grid job and then opens the point list, expecting both
        /// points with their codes and coordinates in four-decimal metres.
        /// </summary>
        [Fact]
        public void ImportPointsFromCsvAddsThemToTheJob()
        {
            using (AppSession app = new AppSession())
            {
                WriteImportFile(app, "pts.csv", PointsCsv);
                app.Run(InNewJob("start ToolsActivity", "tap rl_tools_import", "pick import_manage_list 0", "pick lvList 0", "tap start_import", "wait 1000",
                    "start DataPointsActivity NavToKey={}"));
                // The success message is read three entries back in app.Screens, because the later
                // commands move on to other screens.
                Assert.Contains("File imported successfully", app.Screens[app.Screens.Count - 3]);
                Assert.Matches("P1 \\|.*\\| C1 \\|.*\\| 1000.0000m \\| 2000.0000m \\| 10.0000m", app.Screen);
                Assert.Matches("P2 \\|.*\\| C2 \\|.*\\| 1010.0000m \\| 2020.0000m \\| 11.5000m", app.Screen);
            }
        }

        /// <summary>
        /// Importing the DXF under the label Plan into a UTM job should add a background map layer
        /// listed under the file name.
        /// </summary>
        [Fact]
        public void ImportDxfAddsABackgroundMapLayer()
        {
            using (AppSession app = new AppSession())
            {
                WriteImportFile(app, "plan.dxf", Dxf);
                // A UTM job is used because a DXF drawing needs a projection; the label is typed
                // before start_import.
                app.Run(InNewUtmJob("start ToolsActivity", "tap rl_tools_import", "pick import_manage_list 1", "pick lvList 0", "type label_name_edit_text Plan",
                    "tap start_import", "wait 1000", "start ManageActivity", "tap ll_backgroundmap"));
                Assert.Contains("File imported successfully", app.Screens[app.Screens.Count - 4]);
                Assert.Matches("\\[0\\] Plan.dxf \\| 2 ", app.Screen);
            }
        }

        /// <summary>
        /// Checks that nested block inserts are carried through both levels using the outer
        /// insert's scale and the blocks' base points.
        /// </summary>
        [Fact]
        public void ImportDxfPlacesAScaledInsertOfANestedBlockInDrawingCoordinates()
        {
            using (AppSession app = new AppSession())
            {
                WriteImportFile(app, "plan.dxf", NestedBlockDxf);
                app.Run(InNewUtmJob("start ToolsActivity", "tap rl_tools_import", "pick import_manage_list 1", "pick lvList 0", "type label_name_edit_text Plan",
                    "tap start_import", "wait 1000", "start ManageActivity", "tap ll_backgroundmap", "longtap \"Plan.dxf\"", "dialog 0", "tap btn_select_from_list#2"));
                // The drawing's points, north before east: OUTER's (3,1) and INNER's point, at (2,2) in OUTER, scaled 2 about (1,1).
                Assert.Contains("| 1000.0000m | 2004.0000m |", app.Screen);
                // Traced: OUTER's point (3,1) minus base (1,1) is (2,0), times 2 is (4,0), plus
                // (2000,1000) gives east 2004, north 1000; INNER's point (0,1) placed at the INNER
                // insert (2,1) is (2,2), minus (1,1) times 2 is (2,2), plus (2000,1000) gives east
                // 2002, north 1002.
                Assert.Contains("| 1002.0000m | 2002.0000m |", app.Screen);
            }
        }

        /// <summary>
        /// Importing a JobXML file makes a job named Site without one being opened first, and its
        /// keyed-in point K1 shows once that job is opened.
        /// </summary>
        [Fact]
        public void ImportJobXmlMakesANewJobWithItsPoints()
        {
            using (AppSession app = new AppSession())
            {
                // The file's Definition element holds the coordinate system JSON as base64 of its
                // UTF-8 bytes; that encoding runs at start-up, so JobXml is static readonly rather
                // than const.
                WriteImportFile(app, "site.jxl", JobXml);
                app.Run("start ToolsActivity", "tap rl_tools_import", "pick import_manage_list 2", "pick lvList 0", "type import_jxl_jobname_edittext Site",
                    "tap import_jxl_start_button", "wait 2000", "start JobManageActivity");
                Assert.Contains("Job imported from the file", app.Screens[app.Screens.Count - 3]);
                Assert.Contains("[0] Site |", app.Screen);
                // A second Run continues in the same session, opening the imported job at list
                // position 0 before reading its points.
                app.Run("start JobManageActivity", "pick main_listview_job 0", "tap open", "start DataPointsActivity NavToKey={}", "wait 1000");
                Assert.Matches("K1 \\|.*\\| CP \\|.*\\| 4500000.0000m \\| 500000.0000m \\| 10.0000m", app.Screen);
            }
        }

        /// <summary>
        /// Importing the RXL file adds road R1, with its start and end stations and interval shown
        /// in the road list.
        /// </summary>
        [Fact]
        public void ImportRoadDesignAddsTheRoad()
        {
            using (AppSession app = new AppSession())
            {
                WriteImportFile(app, "road.rxl", RoadXml);
                app.Run("start ToolsActivity", "tap rl_tools_import", "pick import_manage_list 3", "pick lvList 0", "tap start_import", "wait 1000",
                    "start ApplicationActivity", "tap rlRoadManage");
                Assert.Contains("File imported successfully", app.Screens[app.Screens.Count - 4]);
                Assert.Contains("[0] R1 | 0+000.0000m | 0+100.0000m | 10.0000m", app.Screen);
            }
        }

        /// <summary>
        /// Importing the coordinate system file under the label Imported adds an entry of that name
        /// to the customized systems list.
        /// </summary>
        [Fact]
        public void ImportCoordinateSystemFileAddsItToTheCustomizedSystems()
        {
            using (AppSession app = new AppSession())
            {
                WriteImportFile(app, "site.scs", CoordinateSystemFile);
                // No wait follows start_import here, unlike the other imports.
                app.Run("start ToolsActivity", "tap rl_tools_import", "pick import_manage_list 4", "pick lvList 0", "type label_name_edit_text Imported",
                    "tap start_import", "start ManageActivity", "tap ll_coordinatesystem");
                Assert.Contains("File imported successfully", app.Screens[app.Screens.Count - 3]);
                Assert.Contains("[0] Imported |", app.Screen);
            }
        }

        /// <summary>
        /// Imports the two points, then exports them three times from list positions 0, 1 and 2
        /// under the name out, checking the CSV, CASS (.dat) and DXF files.
        /// </summary>
        [Fact]
        public void ExportPointsWritesCsvCassAndDxfFiles()
        {
            using (AppSession app = new AppSession())
            {
                WriteImportFile(app, "pts.csv", PointsCsv);
                // The two backs after the import reach the tools screen before rl_tools_export;
                // each later back leaves the file screen so the next format can be chosen from
                // import_manage_list.
                app.Run(InNewJob("start ToolsActivity", "tap rl_tools_import", "pick import_manage_list 0", "pick lvList 0", "tap start_import", "wait 1000",
                    "back", "back", "tap rl_tools_export", "pick import_manage_list 0", "type exportFileNameInput out", "tap exportFileExportBtn", "wait 1000",
                    "back", "pick import_manage_list 1", "type exportFileNameInput out", "tap exportFileExportBtn", "wait 1000",
                    "back", "pick import_manage_list 2", "type exportFileNameInput out", "tap exportFileExportBtn", "wait 1000"));
                Assert.Contains("[0] out.dxf", app.Screen);
                // Trim strips a leading byte order mark and trailing line breaks so Split yields
                // exactly the two point lines; a CR left inside a line does not matter to
                // StartsWith.
                string[] lines = ExportFile(app, "out.csv").Trim('\uFEFF', '\r', '\n').Split('\n');
                Assert.Equal(2, lines.Length);
                Assert.StartsWith("P1,C1,1000.0000,2000.0000,10.0000,", lines[0]);
                Assert.StartsWith("P2,C2,1010.0000,2020.0000,11.5000,", lines[1]);
                // CASS lists east before north.
                Assert.Contains("P2,C2,2020.0000,1010.0000,11.5000", ExportFile(app, "out.dat"));
                // Removing every CR lets the LF-only expected text match either line ending; the
                // point is written as X east 2020, Y north 1010, Z 11.5.
                Assert.Contains("POINT\n  8\n0\n 10\n2020.0\n 20\n1010.0\n 30\n11.5\n", ExportFile(app, "out.dxf").Replace("\r", ""));
            }
        }

        /// <summary>
        /// Changing the delimiter in the export template before exporting makes the CSV use
        /// semicolons.
        /// </summary>
        [Fact]
        public void CustomizeTheExportTemplateChangesTheDelimiter()
        {
            using (AppSession app = new AppSession())
            {
                WriteImportFile(app, "pts.csv", PointsCsv);
                app.Run(InNewJob("start ToolsActivity", "tap rl_tools_import", "pick import_manage_list 0", "pick lvList 0", "tap start_import", "wait 1000",
                    "back", "back", "tap rl_tools_export", "pick import_manage_list 0", "tap export_point_template_go", "pick delimiter 3", "tap ok",
                    "type exportFileNameInput out", "tap exportFileExportBtn", "wait 1000"));
                // Six entries back is the customization screen opened by export_point_template_go.
                Assert.Contains("ImportExportCustomizationActivity: Custom export format", app.Screens[app.Screens.Count - 6]);
                Assert.Contains("[0] out.csv", app.Screen);
                Assert.StartsWith("P1;C1;1000.0000;2000.0000;10.0000;", ExportFile(app, "out.csv").Trim('\uFEFF'));
            }
        }

        /// <summary>
        /// Pairs job points with drawing points on the background map layer and applies an
        /// orientation adjustment to the layer.
        /// </summary>
        [Fact]
        public void AdjustDxfOrientationByTwoPointPairs()
        {
            using (AppSession app = new AppSession())
            {
                WriteImportFile(app, "pts.csv", PointsCsv);
                WriteImportFile(app, "plan.dxf", Dxf);
                // Pairs: job point P1 with the drawing's point, P2 with the line's end point (DXF_1).
                app.Run(InNewUtmJob("start ToolsActivity", "tap rl_tools_import", "pick import_manage_list 0", "pick lvList 0", "tap start_import", "wait 1000",
                    "back", "pick import_manage_list 1", "pick lvList 0", "type label_name_edit_text Plan", "tap start_import", "wait 1000",
                    "start ManageActivity", "tap ll_backgroundmap", "longtap \"Plan.dxf\"", "dialog 0",
                    "tap btn_select_from_list", "pick data_points_frag_point_table 0", "tap btn_select_from_list#2", "pick data_points_frag_point_table 0", "tap add",
                    "tap btn_select_from_list", "pick data_points_frag_point_table 1", "tap btn_select_from_list#2", "pick data_points_frag_point_table 2", "tap add",
                    "tap add", "dialog positive", "wait 1000", "pick background_map_table 0"));
                // The pair table, five entries back, shows P2 against DXF_1 at north 1050, east
                // 2050, the LINE's end from the drawing; the final screen lists an entry [1]*
                // Adjusted.
                Assert.Contains("[1] P2 | 1010.0000m | 2020.0000m | 11.5000m | DXF_1 | 1050.0000m | 2050.0000m", app.Screens[app.Screens.Count - 5]);
                Assert.Contains("Orientation adjusted", app.Screens[app.Screens.Count - 4]);
                Assert.Contains("[1]* Adjusted", app.Screen);
            }
        }

        /// <summary>
        /// Exporting from position 3 writes a JobXML file named after the job, J1.jxl, with no file
        /// name typed; it should hold the job name and the imported points.
        /// </summary>
        [Fact]
        public void ExportJobXmlWritesTheJobAndItsPoints()
        {
            using (AppSession app = new AppSession())
            {
                WriteImportFile(app, "pts.csv", PointsCsv);
                app.Run(InNewJob("start ToolsActivity", "tap rl_tools_import", "pick import_manage_list 0", "pick lvList 0", "tap start_import", "wait 1000",
                    "back", "back", "tap rl_tools_export", "pick import_manage_list 3", "tap exportFileExportBtn", "wait 2000"));
                Assert.Contains("[0] J1.jxl", app.Screen);
                string jobXml = ExportFile(app, "J1.jxl");
                Assert.Contains("jobName=\"J1\"", jobXml);
                Assert.Contains("<Name>P2</Name>", jobXml);
                // The north value is expected as plain 1010, without the four decimals the CSV
                // export uses.
                Assert.Contains("<North>1010</North>", jobXml);
            }
        }

        /// <summary>
        /// Imports R1, then exports the road chosen from listViewResult, expecting R1.rxl to keep
        /// the road name and the straight's end coordinate.
        /// </summary>
        [Fact]
        public void ExportRoadWritesTheChosenRoadAsRxl()
        {
            using (AppSession app = new AppSession())
            {
                WriteImportFile(app, "road.rxl", RoadXml);
                app.Run("start ToolsActivity", "tap rl_tools_import", "pick import_manage_list 3", "pick lvList 0", "tap start_import", "wait 1000",
                    "back", "back", "tap rl_tools_export", "pick import_manage_list 4", "pick listViewResult 0", "wait 1000");
                Assert.Contains("[0] R1 | 0+000.0000m | 0+100.0000m | 10.0000m", app.Screens[app.Screens.Count - 3]);
                Assert.Contains("toast: Saved", app.Screens[app.Screens.Count - 2]);
                string road = ExportFile(app, "R1.rxl");
                Assert.Contains("<Road Name=\"R1\"", road);
                Assert.Contains("<EndCoordinate North=\"1100\" East=\"2000\" />", road);
            }
        }

        /// <summary>The simulated receiver added and switched on (the instrument-name filter off), then a new job and the given commands.</summary>
        private static string[] WithReceiver(string job, params string[] next)
        {
            // Settings are changed before the receiver is added and picked from the device list at
            // position 0; the job is made only afterwards.
            List<string> commands = new List<string>
            {
                "start SettingActivity", "tap misc_instrumentName_row", "tap action_accept",
                "back", "tap action_receiver", "tap newDevice", "wait 1000", "pick select_device_bluetooth_device 0", "tap select_device_ok",
            };
            // Only the string "utm" chooses the UTM job; any other value, such as "grid", gives
            // the grid job.
            commands.AddRange(job == "utm" ? InNewUtmJob() : InNewJob());
            commands.AddRange(next);
            return commands.ToArray();
        }

        /// <summary>
        /// Starts a static session on point S2 with the receiver connected, then exports from
        /// position 6 and expects one report file whose name begins with S2.
        /// </summary>
        [Fact]
        public void ExportStaticReportWritesTheLastSessionReport()
        {
            using (AppSession app = new AppSession())
            {
                app.Run(WithReceiver("grid", "tap action_receiver", "tap connect", "start StaticActivity", "pick antennaType 0", "tap next", "wait 2000",
                    "type point_name S2", "tap start", "start ToolsActivity", "tap rl_tools_export", "pick import_manage_list 6"));
                Assert.Contains("toast: Saved", app.Screen);
                // The S2*.txt pattern must match exactly one file; its JSON names the point and a
                // log file whose name is the report's own base name with .dat.
                string[] reports = Directory.GetFiles(Path.Combine(app.DeviceDir, "export"), "S2*.txt");
                Assert.Single(reports);
                Assert.Contains("\"ptName\":\"S2\"", File.ReadAllText(reports[0]));
                Assert.Contains("\"logFile\":\"" + Path.GetFileNameWithoutExtension(reports[0]) + ".dat\"", File.ReadAllText(reports[0]));
            }
        }

        /// <summary>
        /// Surveys one cross-section point S1 on road R1 and exports the cross sections from
        /// position 7 to J1_CrossSection.csv.
        /// </summary>
        [Fact]
        public void ExportCrossSectionsWritesTheirPointsWithOffsets()
        {
            using (AppSession app = new AppSession())
            {
                // The receiver stands in UTM zone 33N, the job's zone.
                File.WriteAllText(Path.Combine(app.DeviceDir, "simulator.json"), "{\"antennaLatitude\": 40.6, \"antennaLongitude\": 15.0}");
                // The simulator file is written before Run, so it is present for the whole
                // session; longitude 15° is the central meridian of UTM zone 33.
                WriteImportFile(app, "road.rxl", RoadXml);
                app.Run(WithReceiver("utm", "start ToolsActivity", "tap rl_tools_import", "pick import_manage_list 3", "pick lvList 0", "tap start_import",
                    "tap action_receiver", "tap connect", "start ApplicationActivity", "tap rlCrossSectionSurvey", "pick antennaType 0", "tap next", "wait 2000",
                    "tap road_select", "pick listViewResult 0", "type pointName S1", "type epoches 1", "tap measure", "wait 1000", "tap alert_dialog_custom_view_ok",
                    "start ToolsActivity", "tap rl_tools_export", "pick import_manage_list 7"));
                Assert.Contains("toast: Saved", app.Screen);
                // After trimming, the anchored pattern needs the whole file to be one line: R1_0,
                // S1, Station point, 0.0000 and a last number with four decimals.
                Assert.Matches("^R1_0,S1,Station point,0.0000,\\d+\\.\\d{4}$", ExportFile(app, "J1_CrossSection.csv").Trim('\uFEFF', '\r', '\n'));
            }
        }

        /// <summary>
        /// Imports the coordinate system as Site and exports it from position 5 as site-out.scs,
        /// expecting the name and the 500000.0 projection value in the file.
        /// </summary>
        [Fact]
        public void ExportCoordinateSystemWritesTheScsFile()
        {
            using (AppSession app = new AppSession())
            {
                WriteImportFile(app, "site.scs", CoordinateSystemFile);
                app.Run("start ToolsActivity", "tap rl_tools_import", "pick import_manage_list 4", "pick lvList 0", "type label_name_edit_text Site", "tap start_import",
                    "back", "back", "tap rl_tools_export", "pick import_manage_list 5", "type export_FileName site-out", "tap export_OK");
                Assert.Contains("[0] site-out.scs", app.Screen);
                string file = ExportFile(app, "site-out.scs");
                Assert.Contains("\"Name\":\"Site\"", file);
                Assert.Contains("500000.0", file);
            }
        }

        /// <summary>
        /// Imports a DXF layer, then choosing option 2 in its long-press dialog removes it from the
        /// list.
        /// </summary>
        [Fact]
        public void DeleteABackgroundMapLayer()
        {
            using (AppSession app = new AppSession())
            {
                WriteImportFile(app, "plan.dxf", Dxf);
                app.Run(InNewUtmJob("start ToolsActivity", "tap rl_tools_import", "pick import_manage_list 1", "pick lvList 0", "type label_name_edit_text Plan",
                    "tap start_import", "wait 1000", "start ManageActivity", "tap ll_backgroundmap", "longtap \"Plan.dxf\"", "dialog 2"));
                // Three entries back the layer is still listed; the final screen has the deletion
                // toast and no Plan.dxf.
                Assert.Contains("[0] Plan.dxf", app.Screens[app.Screens.Count - 3]);
                Assert.Contains("toast: Deleted", app.Screen);
                Assert.DoesNotContain("Plan.dxf", app.Screen);
            }
        }

        /// <summary>
        /// Creates a system named Site with translations 1, 2 and 3, saves it, then reopens it from
        /// its long-press dialog to check the stored values.
        /// </summary>
        [Fact]
        public void CreateACoordinateSystemAndOpenItAgain()
        {
            using (AppSession app = new AppSession())
            {
                app.Run("start ManageActivity", "tap ll_coordinatesystem", "tap action_new", "type coorName Site", "pick spinner_ellipsoid 1",
                    "type edittext_datum_trans_x 1", "type edittext_datum_trans_y 2", "type edittext_datum_trans_z 3", "tap ic_action_check",
                    "longtap \"Site\"", "dialog 0");
                Assert.Contains("[0] Site |", app.Screens[app.Screens.Count - 3]);
                Assert.Contains("coorName  EditText  \"Site\"", app.Screen);
                // No axis is typed, so the 6378137m semi-major axis comes from the ellipsoid
                // picked at position 1.
                Assert.Contains("edittext_semi_major  DistanceEditText  \"6378137m\"", app.Screen);
                Assert.Contains("edittext_datum_trans_x  DistanceEditText  \"1m\"", app.Screen);
                Assert.Contains("edittext_datum_trans_z  DistanceEditText  \"3m\"", app.Screen);
            }
        }

        /// <summary>
        /// Opens the imported system Site, saves it under the name Copy, then deletes Site from its
        /// long-press dialog.
        /// </summary>
        [Fact]
        public void ManageCoordinateSystemsMakesANewOneFromAnExistingOneAndDeletesIt()
        {
            using (AppSession app = new AppSession())
            {
                WriteImportFile(app, "site.scs", CoordinateSystemFile);
                app.Run("start ToolsActivity", "tap rl_tools_import", "pick import_manage_list 4", "pick lvList 0", "type label_name_edit_text Site", "tap start_import",
                    "start ManageActivity", "tap ll_coordinatesystem", "tap \"Site\"", "type coorName Copy", "tap ic_action_check",
                    "longtap \"Site\"", "dialog 1");
                // While both are listed Copy is at position 1; once Site is gone it moves to
                // position 0.
                Assert.Contains("[1] Copy |", app.Screens[app.Screens.Count - 3]);
                Assert.Contains("[0] Copy |", app.Screen);
                Assert.DoesNotContain("Site |", app.Screen);
            }
        }
    }
}
