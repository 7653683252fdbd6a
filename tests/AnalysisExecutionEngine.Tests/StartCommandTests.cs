using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using BRANELOR.Cyrarex.AnalysisExecutionEngine;
using Xunit;

namespace AnalysisExecutionEngine.Tests
{
    /// <summary>
    /// The engine's start command, "AnalysisExecutionEngine.exe -u &lt;version&gt; [serviceName]",
    /// run from a copy of its files whose global settings keep its data in that folder.
    /// </summary>
    public sealed class StartCommandTests
    {
        static ConcurrentQueue<string> Run(string arguments, Func<ConcurrentQueue<string>, bool> until)
        {
            string folder = Path.Combine(Path.GetTempPath(), "engine-start-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            foreach (string file in new[] { "AnalysisExecutionEngine.exe", "BRANELOR.Cyrarex.Util.dll", "Wintellect.Threading.ResourceLocks.dll", "System.Data.SQLite.dll" })
                File.Copy(Path.Combine(bin, file), Path.Combine(folder, file));
            File.WriteAllText(Path.Combine(folder, "CyrarexGlobal.config"),
                "<configuration><appSettings>" +
                "<add key=\"IsEnabledCommunications\" value=\"true\" />" +
                "<add key=\"CommunicationsHost\" value=\"127.0.0.1\" />" +
                "<add key=\"ServiceName_AnalysisExecutionEngine\" value=\"Cyrarex Execution Engine\" />" +
                "<add key=\"DataDir\" value=\"Data\" />" +
                "</appSettings></configuration>");

            string exe = Path.Combine(folder, "AnalysisExecutionEngine.exe");
            bool mono = Type.GetType("Mono.Runtime") != null;
            ProcessStartInfo start = new ProcessStartInfo(mono ? "mono" : exe, (mono ? "\"" + exe + "\" " : "") + arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardInput = true,
            };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            ConcurrentQueue<string> output = new ConcurrentQueue<string>();
            using (Process process = Process.Start(start))
            {
                process.OutputDataReceived += (sender, e) => { if (e.Data != null) output.Enqueue(e.Data); };
                process.BeginOutputReadLine();
                try
                {
                    EngineFixture.WaitFor(() => until(output) || process.HasExited);
                }
                finally
                {
                    if (!process.HasExited)
                        process.Kill();
                    process.WaitForExit();
                }
            }
            Directory.Delete(folder, true);
            return output;
        }

        [Fact]
        public void RunsTheServiceInConsoleModeForTheGivenVersion()
        {
            string onStart = string.Format(Resources.OnStart, "8.10.4.19211");
            Assert.Contains(onStart, Run("-u 8.10.4.19211", o => o.Contains(onStart)));
        }

        [Fact]
        public void AVersionOfAnotherShapeIsIgnored()
        {
            string onStart = string.Format(Resources.OnStart, "None");
            ConcurrentQueue<string> output = Run("-u 8.10", o => o.Contains(onStart));
            Assert.Contains("invalid version 8.10 specified on command line, ignoring", output);
            Assert.Contains(onStart, output);
        }
    }
}
