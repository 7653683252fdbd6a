using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using Xunit;

namespace BRANELOR.Cyrarex.AnalysisLauncher.Tests
{
    /// <summary>
    /// Starts the launcher program as its users do, from a copy of its files whose
    /// CyrarexGlobal.config names the analysis program and a free port on 127.0.0.1.
    /// </summary>
    sealed class RunningLauncher : IDisposable
    {
        readonly string _folder;
        readonly ChannelFactory<global::IAnalysisLauncherService> _factory;

        public RunningLauncher(string analysisProgram)
        {
            _folder = Path.Combine(Path.GetTempPath(), "launcher-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_folder);
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            foreach (string file in new[] { "BRANELOR.Cyrarex.AnalysisLauncher.exe", "BRANELOR.Cyrarex.Util.dll" })
                File.Copy(Path.Combine(bin, file), Path.Combine(_folder, file));

            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            File.WriteAllText(Path.Combine(_folder, "CyrarexGlobal.config"),
                "<configuration><appSettings>" +
                "<add key=\"IsEnabledCommunications\" value=\"true\" />" +
                "<add key=\"CommunicationsHost\" value=\"127.0.0.1\" />" +
                "<add key=\"CommunicationsPort\" value=\"" + port + "\" />" +
                "<add key=\"AnalysisEngineBinary\" value=\"" + analysisProgram + "\" />" +
                "<add key=\"DataDir\" value=\"Data\" />" +
                "</appSettings></configuration>");

            string exe = Path.Combine(_folder, "BRANELOR.Cyrarex.AnalysisLauncher.exe");
            bool mono = Type.GetType("Mono.Runtime") != null;
            ProcessStartInfo start = new ProcessStartInfo(mono ? "mono" : exe, mono ? "\"" + exe + "\"" : "") { UseShellExecute = false };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            Process = Process.Start(start);

            DateTime deadline = DateTime.Now.AddSeconds(30);
            while (true)
            {
                try
                {
                    using (TcpClient client = new TcpClient())
                    {
                        client.Connect(IPAddress.Loopback, port);
                        break;
                    }
                }
                catch (SocketException)
                {
                    Assert.False(Process.HasExited, "the launcher ended at start");
                    Assert.True(DateTime.Now < deadline, "the launcher did not start listening");
                    Thread.Sleep(200);
                }
            }

            _factory = new ChannelFactory<global::IAnalysisLauncherService>(new NetTcpBinding(SecurityMode.None),
                "net.tcp://127.0.0.1:" + port + "/AnalysisLauncherService");
            Launcher = _factory.CreateChannel();
        }

        public Process Process { get; private set; }

        public global::IAnalysisLauncherService Launcher { get; private set; }

        public void Dispose()
        {
            _factory.Abort();
            if (!Process.HasExited)
                Process.Kill();
            Process.WaitForExit();
            Directory.Delete(_folder, true);
        }
    }

    public class AnalysisLauncherTests
    {
        static string StandIn
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AnalysisProgram.exe"); }
        }

        [Fact]
        public void RunsTheAnalysisProgramReportsItsExitCodeAndStops()
        {
            using (RunningLauncher running = new RunningLauncher(StandIn))
            {
                Guid id;
                Assert.True(running.Launcher.RunAnalysis(out id, "\"model one.dat\" -d -exit 7 -seconds 1"));
                Assert.NotEqual(Guid.Empty, id);

                bool hasExited = false;
                string error = null;
                int exitCode = 0;
                DateTime deadline = DateTime.Now.AddSeconds(30);
                bool sawRunning = false;
                while (!hasExited)
                {
                    Assert.True(DateTime.Now < deadline, "the analysis never exited");
                    Assert.True(running.Launcher.GetAnalysisProcessStatus(out hasExited, out error, out exitCode, id));
                    sawRunning |= !hasExited;
                    Thread.Sleep(100);
                }
                Assert.True(sawRunning);
                Assert.Equal(7, exitCode);
                Assert.Equal("Analysis failed with exit code 7", error);

                running.Launcher.StopTrackingAnalysisProcess(id);
                Assert.False(running.Launcher.GetAnalysisProcessStatus(out hasExited, out error, out exitCode, id));

                running.Launcher.Stop();
                Assert.True(running.Process.WaitForExit(20000), "the launcher did not end on Stop");
            }
        }

        [Fact]
        public void ABadProgramPathComesBackAsAnError()
        {
            string missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "fl3.exe");
            using (RunningLauncher running = new RunningLauncher(missing))
            {
                Guid id;
                Assert.False(running.Launcher.RunAnalysis(out id, "\"model.dat\""));
                Assert.Equal(Guid.Empty, id);

                bool hasExited;
                string error;
                int exitCode;
                Assert.False(running.Launcher.GetAnalysisProcessStatus(out hasExited, out error, out exitCode, Guid.NewGuid()));
            }
        }
    }
}
