using System.Collections.Generic;
using System.IO;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// The import/export and coordinate-system jobs, done as a user does them on the stand-in device. Files to import
    /// are written into the folder the app's file picker lists (DEVICE_DIR/import); exports land in DEVICE_DIR/export.
    /// </summary>
    public class ImportExportJobTests
    {
        private const string PointsCsv =
            "P1,C1,1000.000,2000.000,10.000,40.6,9.0,55.0,,,,,\n" +
            "P2,C2,1010.000,2020.000,11.500,40.6001,9.0002,56.5,,,,,\n";

        /// <summary>A new job on a grid-scale coordinate system (Main > Job > New job), then the given commands.</summary>
        private static string[] InNewJob(params string[] next)
        {
            List<string> commands = new List<string> { "start JobManageActivity", "tap job_newJob", "type jobName J1", "pick coordSys 1", "tap ok" };
            commands.AddRange(next);
            return commands.ToArray();
        }

        private static void WriteImportFile(AppSession app, string name, string content)
        {
            string folder = Path.Combine(app.DeviceDir, "import");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, name), content);
        }

        private static string ExportFile(AppSession app, string name)
        {
            return File.ReadAllText(Path.Combine(app.DeviceDir, "export", name));
        }

        [Fact]
        public void ImportPointsFromCsvAddsThemToTheJob()
        {
            using (AppSession app = new AppSession())
            {
                WriteImportFile(app, "pts.csv", PointsCsv);
                app.Run(InNewJob("start ToolsActivity", "tap rl_tools_import", "pick import_manage_list 0", "pick lvList 0", "tap start_import", "wait 1000",
                    "start DataPointsActivity NavToKey={}"));
                Assert.Contains("File imported successfully", app.Screens[app.Screens.Count - 3]);
                Assert.Matches("P1 \\|.*\\| C1 \\|.*\\| 1000.0000m \\| 2000.0000m \\| 10.0000m", app.Screen);
                Assert.Matches("P2 \\|.*\\| C2 \\|.*\\| 1010.0000m \\| 2020.0000m \\| 11.5000m", app.Screen);
            }
        }
    }
}
