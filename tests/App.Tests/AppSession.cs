using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace App.Tests
{
    /// <summary>
    /// The app on the stand-in device, with a device folder of its own. Each <see cref="Run"/> starts the app as a
    /// user does (the start program, stubs/Device, in a process of its own), waits out the splash screen, types the
    /// commands and keeps the screens printed after each. By default the first start accepts the agreement, so later
    /// starts open the main screen with the driver-licence alert open (the licence server refuses), as a user finds it.
    /// A command "simulator JSON" moves the simulated instruments (simulator.json) once the commands before it have run.
    /// </summary>
    public sealed class AppSession : IDisposable
    {
        public AppSession(bool acceptAgreement = true)
        {
            DeviceDir = Path.Combine(Path.GetTempPath(), "app-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DeviceDir);
            if (acceptAgreement)
            {
                Run("tap agreementCheckLayout", "tap agreementContinue");
            }
        }

        public string DeviceDir { get; private set; }

        /// <summary>The screens of the last run: [0] after the splash screen, then one after each command.</summary>
        public List<string> Screens { get; private set; }

        /// <summary>The screen after the last command.</summary>
        public string Screen
        {
            get { return Screens[Screens.Count - 1]; }
        }

        public string Run(params string[] commands)
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Device.dll") + "\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
                WorkingDirectory = DeviceDir,
            };
            start.Environment["DEVICE_DIR"] = DeviceDir;
            using (Process device = Process.Start(start))
            {
                StringBuilder output = new StringBuilder();
                int echoed = 0;
                device.OutputDataReceived += (sender, e) =>
                {
                    lock (output)
                    {
                        if (e.Data != null)
                        {
                            output.Append(e.Data).Append('\n');
                            echoed += e.Data.StartsWith("> ") ? 1 : 0;
                        }
                    }
                };
                device.BeginOutputReadLine();
                int sent = 1;
                device.StandardInput.WriteLine("wait 2000");
                foreach (string command in commands)
                {
                    if (command.StartsWith("simulator "))
                    {
                        // The instruments are moved once the commands before have run: a "screen" is echoed after them.
                        device.StandardInput.WriteLine("screen");
                        sent++;
                        SpinWait.SpinUntil(() => { lock (output) { return echoed >= sent || device.HasExited; } });
                        File.WriteAllText(Path.Combine(DeviceDir, "simulator.json"), command.Substring("simulator ".Length));
                        continue;
                    }
                    device.StandardInput.WriteLine(command);
                    sent++;
                }
                device.StandardInput.Close();
                device.WaitForExit();
                Screens = new List<string>(Regex.Split(output.ToString(), @"^> .*\n", RegexOptions.Multiline));
                Screens.RemoveAt(0);
            }
            return Screen;
        }

        public void Dispose()
        {
            try
            {
                Directory.Delete(DeviceDir, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
