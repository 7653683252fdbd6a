using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using BRANELOR.Cyrarex.AnalysisExecutionEngine.AnalysisCallback;
using BRANELOR.Cyrarex.PreKey;
using BRANELOR.Cyrarex.Util;
using Xunit;

namespace fl3.Tests
{
    /// <summary>Plays the execution engine: its callback service records what the analysis reporter sends.</summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    internal sealed class EngineCallback : IAnalysisCallback
    {
        public readonly List<string> Calls = new List<string>();
        public readonly System.Threading.ManualResetEvent Finished = new System.Threading.ManualResetEvent(false);

        public void AnalysisFinished() { lock (Calls) Calls.Add("Finished"); Finished.Set(); }
        public void SetState(PKAnalysisStates state) { lock (Calls) Calls.Add("State " + state); }
        public void SetProgress(int progress) { lock (Calls) Calls.Add("Progress " + progress); }
        public void SetStatus(string status) { lock (Calls) Calls.Add("Status " + status); }
        public void AddMessage(PKAnalysisMessageTypes type, string message, string source, int line) { lock (Calls) Calls.Add(string.Format("Message {0} {1} {2} {3}", type, message, source, line)); }
        public void ClearMessages() { lock (Calls) Calls.Add("Clear"); }
    }

    public class ReportingTests
    {
        private static string FreeAddress(string path)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return string.Format("net.tcp://127.0.0.1:{0}/{1}", port, path);
        }

        [Fact]
        public void EngineConnectingToTheAnalysisServiceGetsStateMessagesAndFinish()
        {
            var binding = CyrarexGlobalConfig.Default.GetCommunicationBinding();
            var reporter = new AnalysisReporter { FileName = "/models/riser.dat", State = AnalysisStates.Running };
            reporter.AddMessage(AnalysisMessageTypes.Warning, "Line has required entries left blank.", "*TOWER", 7);
            var engine = new EngineCallback();
            string serviceAddress = FreeAddress("AnalysisService"), callbackAddress = FreeAddress("AnalysisCallback");
            var service = new ServiceHost(reporter);
            service.AddServiceEndpoint(typeof(IAnalysisService), binding, serviceAddress);
            var callback = new ServiceHost(engine);
            callback.AddServiceEndpoint(typeof(IAnalysisCallback), binding, callbackAddress);
            service.Open();
            callback.Open();
            try
            {
                var client = new ChannelFactory<IAnalysisService>(binding, serviceAddress).CreateChannel();
                Assert.Equal("/models/riser.dat", client.GetFileName());
                reporter.ExpectClientConnection();
                client.StartReporting(callbackAddress);
                // The state sent on connection is read when it is sent, so the next change waits for it.
                var deadline = DateTime.Now.AddSeconds(10);
                while (engine.Calls.Count < 5 && DateTime.Now < deadline) { System.Threading.Thread.Sleep(20); }
                reporter.Progress = 40;
                reporter.FinalizeCommunications();

                Assert.True(engine.Finished.WaitOne(TimeSpan.FromSeconds(10)));
                Assert.Equal(new[]
                {
                    "State Running", "Status ", "Progress 0", "Clear",
                    "Message Warning Line has required entries left blank. *TOWER 7", "Progress 40", "Finished",
                }, engine.Calls);
                ((IClientChannel)client).Close();
            }
            finally
            {
                callback.Close();
                service.Close();
            }
        }
    }
}
