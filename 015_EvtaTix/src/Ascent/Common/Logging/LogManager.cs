using System;
using System.Diagnostics;

namespace EvtaTix.Ascent.Common.Logging
{
    /// <summary>
    /// Writes log entries to the trace listeners configured for the application.
    /// </summary>
    public static class LogManager
    {
        /// <summary>
        /// When true, device comm traffic is written to Comm.log (see CommLog.Open).
        /// </summary>
        public static bool AscentDeviceDebuggingEnabled { get; set; }

        public static ILogger GetLogger(Type type)
        {
            return new Logger(type.Name);
        }

        public static void Debug(string message)
        {
            Write("DEBUG", null, message);
        }

        public static void Info(string message)
        {
            Write("INFO", null, message);
        }

        public static void Error(Exception exception)
        {
            Write("ERROR", null, exception.ToString());
        }

        public static void Fatal(Exception exception)
        {
            Write("FATAL", null, exception.ToString());
        }

        private static void Write(string level, string source, string message)
        {
            Trace.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {level} {source}{(source == null ? "" : ": ")}{message}");
        }

        private class Logger : ILogger
        {
            private readonly string _name;

            public Logger(string name)
            {
                _name = name;
            }

            public void Debug(string message)
            {
                Write("DEBUG", _name, message);
            }

            public void Error(string message, Exception exception)
            {
                Write("ERROR", _name, message + Environment.NewLine + exception);
            }
        }
    }
}
