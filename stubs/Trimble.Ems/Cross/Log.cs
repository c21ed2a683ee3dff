// Stand-in of the vendor SDK: logging (Trimble.Ems.Cross.Log). Lines go to a log file in the device folder.
using System;
using System.Collections.Generic;
using System.IO;

namespace Trimble.Ems.Cross
{
    public static class Log
    {
        private static readonly object fileLock = new object();

        /// <summary>Further receivers of log lines (each gets the lines at or above its level).</summary>
        public static readonly List<ILogTracer> Tracers = new List<ILogTracer>();

        public static ILogger Logger(this object owner)
        {
            return new LogWriter(owner is string name ? name : owner?.GetType().Name ?? "Log");
        }

        public static ILogger Logger<T>(this object owner)
        {
            return new LogWriter(typeof(T).Name);
        }

        public static ILogger Logger<T>()
        {
            return new LogWriter(typeof(T).Name);
        }

        /// <summary>The logger of an owner, also when called by its simple name (through using static): a string owner names the logger itself.</summary>
        public static ILogger Logger<T>(T owner)
        {
            return new LogWriter(owner is string name ? name : typeof(T).Name);
        }

        /// <summary>Writes an error line on behalf of an owner.</summary>
        public static void Error(this string message, object owner)
        {
            Logger(owner).Error(message);
        }

        public static string LogFilePath
        {
            get { return Path.Combine(DeviceFolder.Path, "log", "app.log"); }
        }

        internal static void Write(LogLevel level, string source, string message)
        {
            ILogTracer[] tracers;
            lock (Tracers)
            {
                tracers = Tracers.ToArray();
            }
            foreach (var tracer in tracers)
            {
                if (level >= tracer.Level)
                {
                    tracer.Trace(level, source, message);
                }
            }
            try
            {
                lock (fileLock)
                {
                    var path = LogFilePath;
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    File.AppendAllText(path, string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1} {2}: {3}{4}", DateTime.Now, level.ToString().ToUpperInvariant(), source, message, Environment.NewLine));
                }
            }
            catch (IOException)
            {
            }
        }
    }

    public enum LogLevel
    {
        Debug = 0,
        Info,
        Warn,
        Error,
        Fatal
    }

    public interface ILogTracer
    {
        LogLevel Level { get; }
        void Trace(LogLevel level, string tag, string message);
        void Flush();
    }

    public interface ILogger
    {
        void Info(string message);
        void Error(string message);
        void Error(string message, string detail);
        void Fatal(string message);
        void ErrorException(string message, Exception exception);
    }

    internal class LogWriter : ILogger
    {
        private readonly string source;

        public LogWriter(string source)
        {
            this.source = source;
        }

        public void Info(string message) { Log.Write(LogLevel.Info, source, message); }
        public void Error(string message) { Log.Write(LogLevel.Error, source, message); }
        public void Error(string message, string detail) { Log.Write(LogLevel.Error, source, message + detail); }
        public void Fatal(string message) { Log.Write(LogLevel.Fatal, source, message); }
        public void ErrorException(string message, Exception exception) { Log.Write(LogLevel.Error, source, message + " " + exception); }
    }

    /// <summary>The device folder: env DEVICE_DIR, or device/ under the working directory.</summary>
    public static class DeviceFolder
    {
        public static string Path
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("DEVICE_DIR");
                if (string.IsNullOrEmpty(dir))
                {
                    dir = System.IO.Path.Combine(Directory.GetCurrentDirectory(), "device");
                }
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
    }
}
