using System;
using System.Globalization;
using System.IO;
using BRANELOR.Cyrarex.Util;

namespace BRANELOR.Analytics
{
    /// <summary>
    /// Run-time statistics (global setting RuntimePerformanceReportingEnabled): each analysis
    /// adds a line to Performance/AnalysisTimes.csv in the global data folder.
    /// </summary>
    public static class RuntimePerformanceReporting
    {
        private static readonly object s_lock = new object();

        public static bool IsEnabled
        {
            get { return CyrarexGlobalConfig.Default.RuntimePerformanceReportingEnabled; }
        }

        public static void LogAnalysisTime(string inputFile, long totalMilliseconds, long analysisMilliseconds)
        {
            if (!IsEnabled)
                return;
            try
            {
                string path = Path.Combine(CyrarexGlobalConfig.Default.DataDir, "Performance", "AnalysisTimes.csv");
                lock (s_lock)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    File.AppendAllText(path, string.Format(CultureInfo.InvariantCulture, "{0:s},\"{1}\",{2},{3}{4}",
                        DateTime.Now, inputFile, totalMilliseconds, analysisMilliseconds, Environment.NewLine));
                }
            }
            catch (Exception)
            {
                // Statistics never stop an analysis.
            }
        }
    }
}
