// The start: does the Android host's part (stand-in device) and reads commands from standard input.
using System;

namespace Device
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.WriteLine("device: not yet joined");
            return 0;
        }
    }
}
