/*
 * Scripted runs of the instrument screens against the simulated receiver, reading the recorded
 * screens back by index after each Run. The network rover test also opens a local TCP listener
 * from Caster as the correction source and types its port into the steps.
 */
using System.Net;
using System.Net.Sockets;
using Xunit;
using static App.Tests.Steps;

namespace App.Tests
{
    /// <summary>The instrument screens with the simulated receiver SIMGNSS-0001: properties, network RTK and stop and go.</summary>
    public class InstrumentTests
    {
        [Fact]
        public void PropertyTabFillsOnConnectAndClearsOnDisconnect()
        {
            using (AppSession app = new AppSession())
            {
                app.Run(Join(AddReceiver, new[]
                {
                    "tap \"Instrument property\"", "tap \"Instrument connect\"", "tap connect", "wait 2000", "tap \"Instrument property\"",
                    "tap \"Instrument connect\"", "tap disconnect", "tap \"Instrument property\"",
                }));
                // AddReceiver.Length + 1 is the screen after the first property tap, before any
                // connect.
                Assert.Contains("serialNumberValue  TextView  \"\"", app.Screens[AddReceiver.Length + 1]);
                // Four from the end is the property tab opened while connected.
                Assert.Contains("serialNumberValue  TextView  \"5000000001\"", app.Screens[app.Screens.Count - 4]);
                Assert.Contains("serialNumberValue  TextView  \"\"", app.Screen);
                Assert.Contains("modelValue  TextView  \"\"", app.Screen);
            }
        }

        [Fact]
        public void NetworkRoverFixesOnceTheCasterSendsData()
        {
            // Created before the session so its port can be typed into the network settings.
            TcpListener caster = Caster();
            // Entered twice; the second pass shows the APN kept from the first.
            string[] network = { "tap fragment_receiver_rover_rtkNetwork_layout", "type settingRtkNetworkGprsApnEditText internet.sim",
                "type settingRtkNetworkIpEditText 127.0.0.1", "type settingRtkNetworkPortEditText " + ((IPEndPoint)caster.LocalEndpoint).Port,
                "tap settingRtkNetworkRefreshImageButton" };
            using (AppSession app = new AppSession())
            {
                // The first start, with mount point 1, fails and its error dialog is dismissed;
                // the second, with mount point 0, starts the rover.
                app.Run(Join(AddReceiver, new[] { "tap connect", "tap \"Rover\"" }, network, new[]
                {
                    "pick settingRtkNetworkMountPointSpinner 1", "tap rtkNetworkOkButton", "tap fragment_receiver_rover_start", "dialog positive",
                }, network, new[]
                {
                    "pick settingRtkNetworkMountPointSpinner 0", "tap rtkNetworkOkButton", "tap fragment_receiver_rover_start", "tap \"Status\"", "wait 1500",
                }));
                caster.Stop();
                int n = app.Screens.Count;
                // n - 19 is the screen after the network layout is first opened, with mobile data
                // selected.
                Assert.Contains("[0]* Mobile data (GPRS/CDMA)", app.Screens[n - 19]);
                Assert.Contains("alert_dialog_ok_text  TextView  \"Could not start the rover\"", app.Screens[n - 12]);
                // n - 10 is the layout reopened for the second attempt, still holding the typed
                // APN.
                Assert.Contains("settingRtkNetworkGprsApnEditText  EditText  \"internet.sim\"", app.Screens[n - 10]);
                Assert.Contains("toast: Rover started", app.Screens[n - 3]);
                // After the status tab and 1500 ms the rover reports RTK fixed and a base
                // latitude.
                Assert.Contains("receiver_status_SolutionType  TextView  \"RTK fixed\"", app.Screen);
                Assert.Contains("receiver_status_BaseLatitude  AngleTextView  \"039°54'31.320000\"\"", app.Screen);
            }
        }

        [Fact]
        public void StopAndGoKeepsItsOwnReport()
        {
            using (AppSession app = new AppSession())
            {
                app.Run(Join(AddReceiver, new[]
                {
                    "start JobManageActivity", "tap job_newJob", "type jobName J1", "tap ok", "tap action_receiver", "tap connect", "wait 2000",
                    "start SurveyManageActivity", "tap survey_stop_and_go",
                }, InternalAntenna, new[]
                {
                    "tap btn_stopandgo_start", "type et_stopandgo_pointname_value SG1", "type et_stopandgo_occupationtime_value 1",
                    "tap btn_stopandgo_log", "wait 2000", "tap btn_stopandgo_stop", "dialog positive", "back", "tap survey_static",
                }, InternalAntenna));
                Assert.Contains("et_stopandgo_pointname_value  EditText  \"SG2\"", app.Screens[app.Screens.Count - 10]);
                Assert.Contains("== StaticActivity", app.Screen);
                // The static screen starts with an empty point name although stop and go had moved
                // on to SG2.
                Assert.Contains("point_name  EditText  \"\"", app.Screen);
            }
        }
    }
}
