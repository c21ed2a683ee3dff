using System.Collections.Generic;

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
