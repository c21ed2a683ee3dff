using System.Collections.Generic;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// The instrument and GNSS survey jobs with the simulated receiver SIMGNSS-0001. Its name is of no series, so
    /// each test first switches off the setting that filters instrument names, as a user does in Settings.
    /// </summary>
    public class GnssJobTests
    {
        private static readonly string[] AddReceiver =
        {
            "start SettingActivity", "tap misc_instrumentName_row", "tap action_accept",
            "start ReceiverActivity", "tap newDevice", "wait 1000", "pick select_device_bluetooth_device 0", "tap select_device_ok",
        };

        private static readonly string[] NewJobAndConnect =
        {
            "start JobManageActivity", "tap job_newJob", "type jobName J1", "tap ok", "start ReceiverActivity", "tap connect", "wait 2000",
        };

        private static readonly string[] InternalAntenna = { "wait 500", "pick antennaType 0", "type antennaHeight 1.8", "tap next", "wait 1000" };

        private static string[] Then(params string[] commands)
        {
            return Join(AddReceiver, commands);
        }

        private static string[] Join(params string[][] parts)
        {
            List<string> all = new List<string>();
            foreach (string[] part in parts)
            {
                all.AddRange(part);
            }
            return all.ToArray();
        }

        [Fact]
        public void J46ScanFindsTheReceiverAndTheDeviceListKeepsIt()
        {
            using (AppSession app = new AppSession())
            {
                app.Run(Then("start ManageDeviceActivity"));
                Assert.Contains("SIMGNSS-0001\\n00:00:00:00:00:01", app.Screens[AddReceiver.Length - 1]);
                Assert.Contains("[0]* SIMGNSS-0001", app.Screens[AddReceiver.Length]);
                Assert.Contains("lst_manageDevices_device  ListView\n      [0] SIMGNSS-0001", app.Screen);
            }
        }

        [Fact]
        public void J47ConnectAndDisconnectTheReceiver()
        {
            using (AppSession app = new AppSession())
            {
                app.Run(Then("tap connect", "wait 2000", "tap disconnect"));
                string connected = app.Screens[app.Screens.Count - 2];
                Assert.Contains("toast: Instrument connected", app.Screens[app.Screens.Count - 3]);
                Assert.Contains("disconnect  Button  \"Disconnect\"\n", connected);
                Assert.Contains("toast: Instrument disconnected", app.Screen);
                Assert.Contains("connect  Button  \"Connect\"\n", app.Screen);
            }
        }

        [Fact]
        public void J48PropertyTabShowsTheConnectedReceiver()
        {
            using (AppSession app = new AppSession())
            {
                app.Run(Then("tap connect", "wait 2000", "tap \"Instrument property\""));
                Assert.Contains("serialNumberValue  TextView  \"5000000001\"", app.Screen);
                Assert.Contains("numberOfChannelsValue  TextView  \"336\"", app.Screen);
            }
        }

        [Fact]
        public void J65SurveyAPointStoresItInTheJob()
        {
            using (AppSession app = new AppSession())
            {
                app.Run(Join(AddReceiver, NewJobAndConnect, new[] { "start SurveyManageActivity", "tap survey_point" }, InternalAntenna,
                    new[] { "type SurveyPointName P1", "tap SurveyMeasure", "tap alert_dialog_custom_view_ok", "wait 1000", "tap search" }));
                Assert.Contains("SurveyPointName  EditText  \"P2\"", app.Screens[app.Screens.Count - 2]);
                Assert.Contains("[0] P1 | ", app.Screen);
                Assert.Contains("| 39.9042000000° | 116.4074000000° |", app.Screen);
            }
        }
    }
}
