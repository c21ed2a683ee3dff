/*
 * Drives the app through scripted command lists and checks the text of the screens it records:
 * receiver scan and connection, rover and base setups over radio, network, Bluetooth and RTX
 * links, a point survey and the total station bar. Every test opens an AppSession and starts its
 * commands from the shared AddReceiver steps, adding the fragments declared here through Then or
 * Join. It then asserts on app.Screen, the last screen, or on Screens entries picked by index. The
 * indices count one recorded screen per command, so the order of the commands is part of what each
 * test checks.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using Xunit;
using static App.Tests.Steps;

namespace App.Tests
{
    /// <summary>
    /// The instrument and GNSS survey jobs with the simulated receiver SIMGNSS-0001. Its name is of no series, so
    /// each test first switches off the setting that filters instrument names, as a user does in Settings.
    /// </summary>
    public class GnssJobTests
    {
        /// <summary>
        /// Creates and names job J1 from the job manager, then opens the receiver screen and
        /// connects. The closing 2000 ms wait gives the connection time to finish before later
        /// steps open tabs that need it.
        /// </summary>
        private static readonly string[] NewJobAndConnect =
        {
            "start JobManageActivity", "tap job_newJob", "type jobName J1", "tap ok", "tap action_receiver", "tap connect", "wait 2000",
        };

        /// <summary>
        /// Puts AddReceiver ahead of the given commands, so the receiver is added (and the name
        /// filter switched off) before anything else runs.
        /// </summary>
        private static string[] Then(params string[] commands)
        {
            return Join(AddReceiver, commands);
        }

        [Fact]
        public void ScanFindsTheReceiverAndTheDeviceListKeepsIt()
        {
            using (AppSession app = new AppSession())
            {
                // Starting ManageDeviceActivity is the only command after AddReceiver, so it
                // yields the final screen.
                app.Run(Then("start ManageDeviceActivity"));
                // AddReceiver.Length - 1 is the screen left by AddReceiver's last step, where the
                // scan result shows the name and address pair.
                Assert.Contains("SIMGNSS-0001\\n00:00:00:00:00:01", app.Screens[AddReceiver.Length - 1]);
                // AddReceiver.Length is the first screen after AddReceiver, from the
                // ManageDeviceActivity start. It shows the receiver as item 0, marked with an
                // asterisk.
                Assert.Contains("[0]* SIMGNSS-0001", app.Screens[AddReceiver.Length]);
                Assert.Contains("lst_manageDevices_device  ListView\n      [0] SIMGNSS-0001", app.Screen);
            }
        }

        [Fact]
        public void ConnectAndDisconnectTheReceiver()
        {
            using (AppSession app = new AppSession())
            {
                // The 2000 ms wait sits between connect and disconnect so the connected state has
                // settled before the disconnect tap.
                app.Run(Then("tap connect", "wait 2000", "tap disconnect"));
                // Counting back from the end, Count - 2 is the wait, Count - 3 is the connect tap
                // and the last screen is the disconnect.
                string connected = app.Screens[app.Screens.Count - 2];
                Assert.Contains("toast: Instrument connected", app.Screens[app.Screens.Count - 3]);
                // The trailing newline ends the match at the button text, so "Disconnect" is not
                // matched as part of a longer label.
                Assert.Contains("disconnect  Button  \"Disconnect\"\n", connected);
                Assert.Contains("toast: Instrument disconnected", app.Screen);
                Assert.Contains("connect  Button  \"Connect\"\n", app.Screen);
            }
        }

        [Fact]
        public void PropertyTabShowsTheConnectedReceiver()
        {
            using (AppSession app = new AppSession())
            {
                // Same steps as PropertyTabShowsTheReceiverIdAndChannels. Only the fields asserted
                // on the property tab differ.
                app.Run(Then("tap connect", "wait 2000", "tap \"Instrument property\""));
                Assert.Contains("serialNumberValue  TextView  \"5000000001\"", app.Screen);
                Assert.Contains("modelValue  TextView  \"SIMGNSS\"", app.Screen);
            }
        }

        /// <summary>
        /// Taps connect without a wait and goes straight to the Rover tab, unlike NewJobAndConnect.
        /// </summary>
        private static readonly string[] ConnectRover = { "tap connect", "tap \"Rover\"" };

        /// <summary>An internal-radio rover setup of the given name, saved on the Rover tab.</summary>
        private static string[] RadioRover(string name)
        {
            // Picks frequency index 2 for the internal radio, which
            // RadioChannelAndInternalRadioSettingsAreKept later reads back as "selected 2". The
            // name is typed just before saving, so each call adds one named setup.
            return new[]
            {
                "tap fragment_receiver_rover_rtkRadio_layout", "pick internal_radio_radio_frequency 2", "tap rtk_radio_ok",
                "type fragment_receiver_rover_configName " + name, "tap fragment_receiver_rover_save",
            };
        }

        [Fact]
        public void RoverSetupIsSavedStartedAndStopped()
        {
            using (AppSession app = new AppSession())
            {
                // The rover is started, stopped and started again. The 1500 ms wait lets the
                // second start produce a solution before the Status tab is read.
                app.Run(Join(AddReceiver, ConnectRover, RadioRover("R1"),
                    new[]
                    {
                        "tap fragment_receiver_rover_start", "tap fragment_receiver_rover_stop", "tap fragment_receiver_rover_start", "wait 1500",
                        "tap \"Status\"",
                    }));
                // With one screen per command, n - 6 is the save, n - 5 the first start, n - 4 the
                // stop, n - 3 the second start and n - 2 the wait.
                int n = app.Screens.Count;
                Assert.Contains("toast: Rover settings saved", app.Screens[n - 6]);
                Assert.Contains("toast: Rover started", app.Screens[n - 5]);
                Assert.Contains("toast: Rover stopped", app.Screens[n - 4]);
                // The radio link must still be ticked after the stop, on the same screen as the
                // "stopped" toast.
                Assert.Contains("fragment_receiver_rover_rtkRadio_check  CheckBox  [x]", app.Screens[n - 4]);
                Assert.Contains("toast: Rover started", app.Screens[n - 3]);
                Assert.Contains("receiver_status_SolutionType  TextView  \"RTK fixed\"", app.Screen);
            }
        }

        [Fact]
        public void BaseOnAMeasuredSiteIsSavedStartedAndStopped()
        {
            using (AppSession app = new AppSession())
            {
                // The base needs a job, so NewJobAndConnect comes first. Index 3 with the
                // down-list button picks the site, and measure fills its coordinates before the
                // setup is named B1.
                app.Run(Join(AddReceiver, NewJobAndConnect, new[]
                {
                    "tap \"Base\"", "tap receiver_base_rtk_radio_layout", "tap rtk_radio_ok", "type receiver_base_rtk_antenna_height 1.5",
                    "type receiver_base_index 3", "tap btn_down_list", "tap btn_measure", "type receiver_base_config_name B1",
                    "tap receiver_base_save", "tap receiver_base_start", "tap receiver_base_stop",
                }));
                // n - 4 is the screen after B1 is typed, which still shows the latitude filled in
                // by the measure step. n - 3 to n - 1 are save, start and stop.
                int n = app.Screens.Count;
                Assert.Contains("receiver_base_site_latitude  AngleTextView  \"039°54'15.120000\"\"", app.Screens[n - 4]);
                Assert.Contains("toast: Base settings saved", app.Screens[n - 3]);
                Assert.Contains("toast: Base started", app.Screens[n - 2]);
                Assert.Contains("toast: Base stopped", app.Screen);
            }
        }

        [Fact]
        public void RoverSetupsAreListedPickedAndDeleted()
        {
            using (AppSession app = new AppSession())
            {
                // Saves R1 and then R2, opens the selection list, long-taps R1 and takes the
                // dialog's first item. The last step picks what is then item 0.
                app.Run(Join(AddReceiver, ConnectRover, RadioRover("R1"), RadioRover("R2"), new[]
                {
                    "tap fragment_receiver_rover_select", "longtap \"R1\"", "dialog 0", "pick listview_s_content 0",
                }));
                // n - 4 is the list before the long tap, with R1 at 0 and R2 at 1. n - 2 is after
                // dialog item 0, where R1 is gone and R2 has moved up to 0.
                int n = app.Screens.Count;
                Assert.Contains("[0] R1 | ", app.Screens[n - 4]);
                Assert.Contains("[1] R2 | ", app.Screens[n - 4]);
                Assert.DoesNotContain("R1 | ", app.Screens[n - 2]);
                Assert.Contains("[0] R2 | ", app.Screens[n - 2]);
                // Picking item 0 after the deletion loads R2, which shows that the list indices
                // shifted.
                Assert.Contains("fragment_receiver_rover_configName  EditText  \"R2\"", app.Screen);
            }
        }

        [Fact]
        public void RadioChannelAndInternalRadioSettingsAreKept()
        {
            using (AppSession app = new AppSession())
            {
                // Sets protocol and scrambler in the internal radio dialog and confirms them. It
                // then leaves and reopens that dialog, and reopens the whole radio screen, so that
                // each value is read back from saved state.
                app.Run(Join(AddReceiver, ConnectRover, new[]
                {
                    "tap fragment_receiver_rover_rtkRadio_layout", "pick internal_radio_radio_frequency 2", "tap rtk_radio_internal_radio_config",
                    "pick protocolIndex 1", "pick scrambler 1", "tap ok", "back", "tap rtk_radio_internal_radio_config", "back",
                    "tap rtk_radio_ok", "tap fragment_receiver_rover_rtkRadio_layout",
                }));
                // n - 6 is the ok tap that stores protocol and scrambler, and n - 4 is the
                // reopened internal radio dialog. The last screen is the radio layout opened again
                // after rtk_radio_ok.
                int n = app.Screens.Count;
                Assert.Contains("toast: Success", app.Screens[n - 6]);
                Assert.Contains("protocolIndex  Spinner  selected 1", app.Screens[n - 4]);
                Assert.Contains("scrambler  Spinner  selected 1", app.Screens[n - 4]);
                Assert.Contains("internal_radio_radio_frequency  Spinner  selected 2", app.Screen);
            }
        }

        [Fact]
        public void NetworkSettingsKeepTheMountPointTheCasterLists()
        {
            TcpListener caster = Caster();
            using (AppSession app = new AppSession())
            {
                // The first refresh runs before any address is typed. Only the second refresh,
                // after IP, port and user are set, reaches the caster and fills the mount point
                // spinner, where index 1 is then picked.
                app.Run(Join(AddReceiver, ConnectRover, new[]
                {
                    "tap fragment_receiver_rover_rtkNetwork_layout", "pick settingRtkNetworkLinkTypeSpinner 1", "tap settingRtkNetworkRefreshImageButton", "dialog positive",
                    "type settingRtkNetworkIpEditText 127.0.0.1", "type settingRtkNetworkPortEditText " + ((IPEndPoint)caster.LocalEndpoint).Port,
                    "type settingRtkNetworkUserEditText surveyor", "tap settingRtkNetworkRefreshImageButton", "pick settingRtkNetworkMountPointSpinner 1",
                    "tap rtkNetworkOkButton", "type fragment_receiver_rover_configName N1", "tap fragment_receiver_rover_save",
                }));
                // The caster is only needed for the refreshes in the first Run. The reload below
                // reads the mount point back from the saved setup.
                caster.Stop();
                // Count - 10 is the first refresh tap, made with no address, which shows the
                // validation message. Link type 1 also hides the APN field.
                Assert.Contains("Enter a valid value", app.Screens[app.Screens.Count - 10]);
                Assert.DoesNotContain("settingRtkNetworkGprsApnEditText", app.Screens[app.Screens.Count - 10]);
                // Count - 5 is the second refresh, where the caster's list has arrived with MP1
                // selected by default.
                Assert.Contains("[0]* MP1\n      [1] MP2", app.Screens[app.Screens.Count - 5]);
                Assert.Contains("toast: Rover settings saved", app.Screen);
                // Leaves the rover screen and reconnects, then reloads saved setup 0 (N1) and
                // reopens its network settings to check what was stored.
                app.Run("back", "tap action_receiver", "tap connect", "tap \"Rover\"", "tap fragment_receiver_rover_select",
                    "pick listview_s_content 0", "tap fragment_receiver_rover_rtkNetwork_layout");
                // Count - 2 is the screen after picking the setup, where the network link is
                // ticked. The last screen is the reopened network dialog with the picked MP2
                // selected.
                Assert.Contains("fragment_receiver_rover_rtkNetwork_check  CheckBox  [x]", app.Screens[app.Screens.Count - 2]);
                Assert.Contains("settingRtkNetworkIpEditText  EditText  \"127.0.0.1\"", app.Screen);
                Assert.Contains("[1]* MP2", app.Screen);
            }
        }

        [Fact]
        public void RoverPicksTheBaseReceiverFoundOverBluetooth()
        {
            using (AppSession app = new AppSession())
            {
                // Scans for Bluetooth, adds the first device found, picks it as the base and
                // confirms. The rover is then started, and the Base tab's Bluetooth screen is
                // opened to see its own layout.
                app.Run(Join(AddReceiver, ConnectRover, new[]
                {
                    "tap fragment_receiver_rover_rtkBluetooth_layout", "tap buttonRoverScan", "pick select_device_bluetooth_device 0",
                    "tap select_device_ok", "pick listViewRover 0", "tap buttonRoverOk", "tap fragment_receiver_rover_start",
                    "tap \"Base\"", "tap receiver_base_rtk_bluetooth_layout",
                }));
                // n - 8 is the scan result with the device unselected, and n - 5 is after picking
                // it in listViewRover. n - 4 is the confirm, which ticks the link, and n - 3 is
                // the start.
                int n = app.Screens.Count;
                Assert.Contains("[0] SIMGNSS-0003\\n00:00:00:00:00:03 | [ ] Select", app.Screens[n - 8]);
                Assert.Contains("[0] SIMGNSS-0003\\n00:00:00:00:00:03 | [x] Name", app.Screens[n - 5]);
                Assert.Contains("fragment_receiver_rover_rtkBluetooth_check  CheckBox  [x]", app.Screens[n - 4]);
                Assert.Contains("toast: Rover started", app.Screens[n - 3]);
                Assert.Contains("spinnerRoverBroadcastFormat  Spinner", app.Screen);
                // On the Base side the Bluetooth screen offers the broadcast format instead of a
                // scan button.
                Assert.DoesNotContain("buttonRoverScan", app.Screen);
            }
        }

        [Fact]
        public void RtxSetupIsKeptAndItsStartFindsNoService()
        {
            using (AppSession app = new AppSession())
            {
                // The first OK is tapped with link type 1 and nothing else set, and is dismissed
                // with the positive button. The APN is then typed and OK tapped again. Starting
                // the rover raises a second alert, after which the RTX screen is reopened.
                app.Run(Join(AddReceiver, ConnectRover, new[]
                {
                    "tap fragment_receiver_rover_rtx_layout", "pick activityRTXSettingsLinkType 1", "tap activityRTXSettingsButtonOK", "dialog positive",
                    "type activityRTXSettingsInternalAPNText internet.sim", "tap activityRTXSettingsButtonOK",
                    "tap fragment_receiver_rover_start", "dialog positive", "tap fragment_receiver_rover_rtx_layout",
                }));
                // n - 7 is the first OK, where TCP/IP is selected, stream 0 is still chosen and
                // the alert reports nothing selected. n - 4 is the second OK, which ticks RTX, and
                // n - 3 is the start that fails to find the service.
                int n = app.Screens.Count;
                Assert.Contains("[1]* TCP/IP", app.Screens[n - 7]);
                Assert.Contains("activityRTXSettingsStream  Spinner  selected 0", app.Screens[n - 7]);
                Assert.Contains("alert_dialog_ok_text  TextView  \"Nothing is selected\"", app.Screens[n - 7]);
                Assert.Contains("fragment_receiver_rover_rtx_check  CheckBox  [x]", app.Screens[n - 4]);
                Assert.Contains("alert_dialog_ok_text  TextView  \"Could not start RTX\"", app.Screens[n - 3]);
                // The APN typed before the failed start is still there when the RTX screen is
                // reopened.
                Assert.Contains("activityRTXSettingsInternalAPNText  EditText  \"internet.sim\"", app.Screen);
            }
        }

        [Fact]
        public void SurveyAPointStoresItInTheJob()
        {
            using (AppSession app = new AppSession())
            {
                // InternalAntenna is inserted between opening the survey screen and naming the
                // point, so the antenna is set before P1 is measured. The 1000 ms wait follows the
                // measure confirmation.
                app.Run(Join(AddReceiver, NewJobAndConnect, new[] { "start SurveyManageActivity", "tap survey_point" }, InternalAntenna,
                    new[] { "type SurveyPointName P1", "tap SurveyMeasure", "tap alert_dialog_custom_view_ok", "wait 1000", "tap search" }));
                // Count - 2 is the wait after storing P1, by which time the name field has moved
                // on to P2.
                Assert.Contains("SurveyPointName  EditText  \"P2\"", app.Screens[app.Screens.Count - 2]);
                Assert.Contains("[0] P1 | ", app.Screen);
                Assert.Contains("| 039°54'15.120000\" | 116°24'26.640000\" |", app.Screen);
            }
        }

        [Fact]
        public void TheMainGridsInstrumentBarOpensTheReceiverAndTheTotalStationScreens()
        {
            using (AppSession app = new AppSession())
            {
                // Opens Status after connecting, waits, then goes back to MainActivity so the main
                // grid's bar can be compared with Status.
                app.Run(Then("tap connect", "wait 2000", "tap \"Status\"", "wait 1000", "back"));
                // Count - 2 is the Status screen after the wait. The satellite count of 30 read
                // there is the same figure the main grid shows below.
                Assert.Contains("receiver_status_SatelliteUsed  TextView  \"Satellites used:30\"", app.Screens[app.Screens.Count - 2]);
                Assert.Contains("== MainActivity", app.Screen);
                Assert.Contains("satelliteTextView  TextView  \"Satellites(30)\"", app.Screen);
                // Optical: the switch (behind the cancelable licence alert), then the bar's total station and target items.
                app.Run("back", "tap atom_action_switch", "tap switch_selection_switch_to", "back", "tap menu_totalStatuion", "tap newDevice",
                    "pick select_device_bluetooth_device 1", "tap select_device_ok", "tap connect", "wait 1000",
                    "tap menu_target", "type target_height_prism 1.75", "type prism_constant 0", "tap ok", "tap menu_target");
                // Screens[5] and Screens[9] only fit this second Run counted from its own first
                // command: 5 is newDevice after the total station item is opened, and 9 is the
                // wait after connect.
                Assert.Contains("== TotalStationActivity", app.Screens[5]);
                Assert.Contains("toast: Instrument connected", app.Screens[9]);
                // Count - 2 is the ok that sets the target. The final menu_target reopens
                // TargetActivity, showing the height typed as 1.75 with its metre unit.
                Assert.Contains("toast: Target set", app.Screens[app.Screens.Count - 2]);
                Assert.Contains("== TargetActivity", app.Screen);
                Assert.Contains("target_height_prism  DistanceEditText  \"1.75m\"", app.Screen);
            }
        }

        [Fact]
        public void PropertyTabShowsTheReceiverIdAndChannels()
        {
            using (AppSession app = new AppSession())
            {
                // Same steps as PropertyTabShowsTheConnectedReceiver, but checks the receiver id
                // and channel count.
                app.Run(Then("tap connect", "wait 2000", "tap \"Instrument property\""));
                Assert.Contains("receiverIdValue  TextView  \"1\"", app.Screen);
                Assert.Contains("numberOfChannelsValue  TextView  \"336\"", app.Screen);
            }
        }

        [Fact]
        public void BaseSetupIsSavedWithTheTickedLink()
        {
            using (AppSession app = new AppSession())
            {
                // Network is set up first, then radio, and the network check is tapped last. The
                // setup is saved as B1 and reloaded from item 0 of the selection list.
                app.Run(Join(AddReceiver, NewJobAndConnect, new[]
                {
                    "tap \"Base\"", "tap receiver_base_rtk_network_layout", "pick settingRtkNetworkLinkTypeSpinner 1",
                    "type settingRtkNetworkIpEditText 127.0.0.1", "type settingRtkNetworkPortEditText 2101", "tap rtkNetworkOkButton",
                    "tap receiver_base_rtk_radio_layout", "tap rtk_radio_ok", "tap receiver_base_rtk_network_check",
                    "type receiver_base_rtk_antenna_height 1.5", "type receiver_base_index 3", "tap btn_down_list", "tap btn_measure",
                    "type receiver_base_config_name B1", "tap receiver_base_save", "tap receiver_base_select", "pick listview_s_content 0",
                }));
                // Count - 3 is the save. The last screen is after picking the saved setup, where
                // network is ticked and radio is not.
                Assert.Contains("toast: Base settings saved", app.Screens[app.Screens.Count - 3]);
                Assert.Contains("receiver_base_rtk_network_check  CheckBox  [x]", app.Screen);
                Assert.Contains("receiver_base_rtk_radio_check  CheckBox  [ ]", app.Screen);
            }
        }
    }
}
