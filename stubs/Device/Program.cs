// The start: does the Android host's part on a stand-in device. It installs the app (the App.Droid assembly),
// creates its [Application] class and starts its launcher activity, then reads commands, one a line, from
// standard input and prints the screen as text after each (see Android.App.DeviceDriver for the commands).
using System;
using System.Reflection;
using Android.App;

namespace Device
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Assembly app = LoadApp();
            DeviceDriver driver = new DeviceDriver(app);
            Console.Write(driver.Start());
            // Called from another program (a test host), the start reads no input it does not own.
            if (Assembly.GetEntryAssembly() != typeof(Program).Assembly)
            {
                return 0;
            }
            string line;
            while (!driver.Quit && (line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#", StringComparison.Ordinal))
                {
                    continue;
                }
                Console.WriteLine("> " + line.Trim());
                Console.Write(driver.Run(line));
            }
            return 0;
        }

        /// <summary>The app's assembly, App.Droid, which this program references.</summary>
        private static Assembly LoadApp()
        {
            try
            {
                return Assembly.Load(new AssemblyName("App.Droid"));
            }
            catch (Exception ex)
            {
                Console.WriteLine("device: the app (App.Droid) could not be loaded: " + ex.Message);
                return null;
            }
        }
    }
}
