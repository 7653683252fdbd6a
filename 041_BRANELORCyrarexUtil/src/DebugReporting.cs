using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;

namespace BRANELOR.Cyrarex.Util
{
    /// <summary>
    /// Run-time debug logs. The switch and the log folder are global settings, so the
    /// DebugOutput tool turns logging on for every program. Each log is guarded by a mutex its
    /// caller holds; the Append methods return the path of a log that could not be written, else
    /// an empty string.
    /// </summary>
    public static class DebugReporting
    {
        private static string s_programName;
        private static string s_programVersion;

        public static bool IsEnabled
        {
            get { return CyrarexGlobalConfig.Default.DebugReportingEnabled; }
            set { CyrarexGlobalConfig.Default.DebugReportingEnabled = value; }
        }

        public static string LogDirectory
        {
            get { return CyrarexGlobalConfig.Default.DebugLogDirectory; }
            set { CyrarexGlobalConfig.Default.DebugLogDirectory = value; }
        }

        /// <summary>
        /// Sets the program name and version written at the top of each log.
        /// </summary>
        public static void OverrideVersionDetails(string name, string version)
        {
            s_programName = name;
            s_programVersion = version;
        }

        /// <summary>
        /// Path of the log for a name (a file path gives its file name), e.g. "run_console.log".
        /// </summary>
        public static string GenerateLogName(string name, string suffix)
        {
            string logName = Path.GetFileNameWithoutExtension(name ?? string.Empty);
            if (!string.IsNullOrEmpty(suffix))
                logName += "_" + suffix;
            return Path.Combine(LogDirectory, logName + ".log");
        }

        /// <summary>
        /// Creates the log's folder and starts the log with a header; returns null, or the error.
        /// </summary>
        public static string PrepareLogFile(Mutex mutex, string path)
        {
            return Write(mutex, path, FileMode.Append, Header()) ? null : string.Format("Cannot write debug log {0}", path);
        }

        /// <summary>
        /// Empties the log and starts it again with a header.
        /// </summary>
        public static string ResetLogFile(Mutex mutex, string path)
        {
            return Write(mutex, path, FileMode.Create, Header()) ? string.Empty : path;
        }

        public static string AppendToReport(Mutex mutex, string path, string format, params object[] args)
        {
            return AppendToReportNoTS(mutex, path, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + " " + format, args);
        }

        public static string AppendToReportNoTS(Mutex mutex, string path, string format, params object[] args)
        {
            if (!IsEnabled || path == null)
                return string.Empty;
            string text = (args == null || args.Length == 0) ? format : string.Format(format, args);
            return Write(mutex, path, FileMode.Append, text + Environment.NewLine) ? string.Empty : path;
        }

        public static string AppendExceptionToReport(Mutex mutex, string path, string message, Exception e, bool withStackTrace)
        {
            string text = string.Format("{0}{1}{2}: {3}", message, Environment.NewLine, e == null ? "" : e.GetType().FullName, e == null ? "" : e.Message);
            if (withStackTrace && e != null)
                text += Environment.NewLine + e.StackTrace;
            return AppendToReport(mutex, path, text, null);
        }

        private static string Header()
        {
            Assembly entry = Assembly.GetEntryAssembly();
            return string.Format("=== {0} {1}, process {2}, started {3:yyyy-MM-dd HH:mm:ss} ==={4}",
                s_programName ?? (entry != null ? entry.GetName().Name : "?"),
                s_programVersion ?? (entry != null ? entry.GetName().Version.ToString() : "?"),
                Process.GetCurrentProcess().Id, DateTime.Now, Environment.NewLine);
        }

        private static bool Write(Mutex mutex, string path, FileMode mode, string text)
        {
            bool owned = false;
            try
            {
                if (mutex != null)
                {
                    try { owned = mutex.WaitOne(5000); }
                    catch (AbandonedMutexException) { owned = true; }
                }
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                using (StreamWriter writer = new StreamWriter(new FileStream(path, mode, FileAccess.Write, FileShare.ReadWrite)))
                    writer.Write(text);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                if (owned)
                    mutex.ReleaseMutex();
            }
        }
    }
}
