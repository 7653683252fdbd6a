using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace BRANELOR.Cyrarex.Util
{
    /// <summary>
    /// The log of a tool's run: while enabled, each line goes to a log file in the Logs folder of
    /// the global data folder; LastLog is the path of the last log written.
    /// </summary>
    public static class LogManager
    {
        private static readonly object s_lock = new object();
        private static string s_current;

        public static bool LogEnabled { get; set; }

        public static string LastLog { get; private set; } = string.Empty;

        public static void Write(string line)
        {
            if (!LogEnabled)
                return;
            lock (s_lock)
            {
                if (s_current == null)
                {
                    string name = string.Format(CultureInfo.InvariantCulture, "{0}_{1:yyyyMMdd_HHmmss}.log", AssemblyInfo.ApplicationName, DateTime.Now);
                    s_current = Path.Combine(CyrarexGlobalConfig.Default.DataDir, "Logs", name);
                    Directory.CreateDirectory(Path.GetDirectoryName(s_current));
                    LastLog = s_current;
                }
                File.AppendAllText(s_current, line + Environment.NewLine);
            }
        }

        internal static void Close()
        {
            lock (s_lock)
                s_current = null;
        }

        /// <summary>
        /// Opens the last log with the program the system uses for it.
        /// </summary>
        public static void ViewLog()
        {
            if (File.Exists(LastLog))
                Process.Start(LastLog);
        }
    }
}
