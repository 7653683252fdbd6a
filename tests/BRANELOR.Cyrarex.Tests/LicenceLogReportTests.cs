using System;
using System.IO;
using System.Windows.Threading;
using BRANELOR.Cyrarex.Util;
using Xunit;

namespace BRANELOR.Cyrarex.Tests
{
    public class LicenceLogReportTests
    {
        private const string Header = "Time, Machine, User, Product, Module, Action";

        [Fact]
        public void TheReportListsPerMachineTheLicencesWhoseLastActionIsGet()
        {
            string folder = CyrarexGlobalConfig.Default.LicenceClientLoggingFolder;
            Directory.CreateDirectory(folder);
            string log = Path.Combine(folder, "licencing.fclog");
            File.WriteAllLines(log, new[]
            {
                Header,
                "09:00, PC1, ann, Cyrarex, Solver, Get",
                "09:01, PC1, ann, Cyrarex, Wind, Get",
                "09:02, PC2, bob, Cyrarex, Solver, Get",
                "09:05, PC1, ann, Cyrarex, Wind, Return",
                "09:06, PC2, bob, Cyrarex, Solver, Return",
            });

            var report = LicenceLogReport.Instance;
            Process(report);

            Assert.Equal(LicenceLogReport.ReportState.complete, report.State);
            Assert.Contains("Machine: PC1\n  Cyrarex - Solver\n\n", report.ReportText);
            Assert.DoesNotContain("Wind", report.ReportText);
            Assert.DoesNotContain("PC2", report.ReportText);

            // Nothing in use; then a line too short to read ends the report with an error.
            File.WriteAllLines(log, new[] { Header, "09:00, PC1, ann, Cyrarex, Solver, Return" });
            Process(report);
            Assert.Contains("No licences were currenly found to be in use", report.ReportText);

            File.WriteAllLines(log, new[] { Header, "09:00, PC1, ann" });
            Process(report);
            Assert.Equal(LicenceLogReport.ReportState.completeWithErrors, report.State);
            Assert.Equal("There was an error when reading the log file \"" + log + "\"", report.ReportText);
        }

        /// <summary>
        /// Parses the log on the worker thread and runs this thread's dispatcher until the result
        /// has been applied.
        /// </summary>
        private static void Process(LicenceLogReport report)
        {
            report.StartProcessing();
            var deadline = DateTime.Now.AddSeconds(10);
            while (report.State == LicenceLogReport.ReportState.processing && DateTime.Now < deadline)
            {
                var frame = new DispatcherFrame();
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => frame.Continue = false));
                Dispatcher.PushFrame(frame);
            }
        }
    }
}
