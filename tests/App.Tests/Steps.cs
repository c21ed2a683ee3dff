using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace App.Tests
{
    /// <summary>Command sequences that several job test classes share.</summary>
    internal static class Steps
    {
        /// <summary>The instrument-name filter turned off in Settings (it hides the simulated devices), then, on the main grid
        /// (its cancelable licence alert closed), the bar's receiver item and the simulated receiver added from a scan.</summary>
        public static readonly string[] AddReceiver =
        {
            "start SettingActivity", "tap misc_instrumentName_row", "tap action_accept",
            "back", "tap action_receiver", "tap newDevice", "wait 1000", "pick select_device_bluetooth_device 0", "tap select_device_ok",
        };

        /// <summary>The antenna dialog answered (internal antenna, height 1.8 m), then time for the opened GNSS screen's first positions.</summary>
        public static readonly string[] InternalAntenna = { "wait 500", "pick antennaType 0", "type antennaHeight 1.8", "tap next", "wait 2000" };

        /// <summary>
        /// An optical session: the instrument type is the total station (the main screen's switch sets it, and the
        /// licence alert covers that switch here).
        /// </summary>
        public static AppSession OpticalSession()
        {
            AppSession app = new AppSession();
            string configure = Path.Combine(app.DeviceDir, "settings", "configure.json");
            JObject settings = JObject.Parse(File.ReadAllText(configure));
            settings["atom_instrument_type"]["Value"] = "2";
            File.WriteAllText(configure, settings.ToString());
            return app;
        }

        /// <summary>Tools > Define > Point for each "NAME NORTH EAST ELEVATION", back on the tools screen.</summary>
        public static List<string> Points(params string[] points)
        {
            List<string> commands = new List<string> { "start ToolsActivity", "tap rl_tools_define", "dialog 0" };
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

        /// <summary>An NTRIP caster on this machine (stop it at the end): its source table lists MP1 and MP2; MP1 streams data, MP2 is refused.</summary>
        public static TcpListener Caster()
        {
            TcpListener caster = new TcpListener(IPAddress.Loopback, 0);
            caster.Start();
            Task.Run(() =>
            {
                try
                {
                    while (true)
                    {
                        using (TcpClient client = caster.AcceptTcpClient())
                        {
                            byte[] buffer = new byte[4096];
                            string request = Encoding.ASCII.GetString(buffer, 0, client.GetStream().Read(buffer, 0, buffer.Length));
                            string answer = request.StartsWith("GET / ") ? "SOURCETABLE 200 OK\r\n\r\nSTR;MP1;A;RTCM 3.2;\r\nSTR;MP2;B;CMR+;\r\nENDSOURCETABLE\r\n"
                                : request.StartsWith("GET /MP1 ") ? "ICY 200 OK\r\n\r\n\u00d3\u0000\u0013" : "HTTP/1.0 401 Unauthorized\r\n\r\n";
                            byte[] bytes = Encoding.Latin1.GetBytes(answer);
                            client.GetStream().Write(bytes, 0, bytes.Length);
                        }
                    }
                }
                catch (SocketException)
                {
                }
            });
            return caster;
        }

        public static string[] Join(params IEnumerable<string>[] parts)
        {
            List<string> all = new List<string>();
            foreach (IEnumerable<string> part in parts)
            {
                all.AddRange(part);
            }
            return all.ToArray();
        }
    }
}
