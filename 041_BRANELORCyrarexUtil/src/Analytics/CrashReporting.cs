using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using BRANELOR.Cyrarex.Util;

namespace BRANELOR.Analytics
{
    /// <summary>
    /// Writes a crash report when the program ends on an unhandled exception: the exception, the
    /// program's state and the path of its attachment, as a file in the CrashReports folder of the
    /// global data folder. Outside silent mode the report's path is also shown on the console.
    /// </summary>
    public static class CrashReporting
    {
        private static ICrashReporter s_reporter;

        public static bool GenerateCrashReports { get; set; }

        public static bool SilentMode { get; set; }

        public static ICrashReporter CrashReporter
        {
            get { return s_reporter; }
            set
            {
                if (s_reporter == null && value != null)
                    AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
                else if (s_reporter != null && value == null)
                    AppDomain.CurrentDomain.UnhandledException -= OnUnhandledException;
                s_reporter = value;
            }
        }

        private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            ICrashReporter reporter = s_reporter;
            if (!GenerateCrashReports || reporter == null)
                return;

            try
            {
                string folder = Path.Combine(CyrarexGlobalConfig.Default.DataDir, "CrashReports");
                Directory.CreateDirectory(folder);
                string path = Path.Combine(folder, string.Format(CultureInfo.InvariantCulture, "{0}_{1:yyyyMMdd_HHmmss}_{2}.txt",
                    AssemblyInfo.ApplicationName, DateTime.Now, Process.GetCurrentProcess().Id));
                File.WriteAllText(path, string.Format("Program: {0}{5}State: {1}{5}Attachment: {2}{5}Exception: {3}{5}{4}{5}",
                    AssemblyInfo.ApplicationName, reporter.GetApplicationState(false), reporter.GetCrashReportAttachment(false),
                    e.ExceptionObject is Exception ? ((Exception)e.ExceptionObject).Message : Convert.ToString(e.ExceptionObject),
                    e.ExceptionObject, Environment.NewLine));
                if (!SilentMode)
                    Console.Error.WriteLine("Crash report written to {0}", path);
            }
            catch (Exception)
            {
                // A crash report must not hide the crash itself.
            }
        }
    }
}
