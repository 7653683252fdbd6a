using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;
using BRANELOR.Cyrarex.AnalysisExecutionEngine;
using BRANELOR.Cyrarex.DataModels.AnalysisInteraction;
using BRANELOR.Cyrarex.Util;
using Xunit;
using EEJobStates = BRANELOR.Cyrarex.DataModels.AnalysisInteraction.CyrarexCallback.EEJobStates;
using EEJobTypes = BRANELOR.Cyrarex.DataModels.AnalysisInteraction.CyrarexCallback.EEJobTypes;

namespace BRANELOR.Cyrarex.DataModels.Tests
{
    /// <summary>
    /// Plays the execution engine on its own contract: records what a user interface asks.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    internal class EngineRecorder : IExecutionEngineService
    {
        public readonly Guid JobID = Guid.NewGuid();
        public readonly List<string> Calls = new List<string>();

        public bool GetJob(string jobName, string projectFile, JobTypes jobType, string jobRoot, out Guid jobID, out string error)
        {
            Calls.Add(string.Format("GetJob {0} {1} {2}", jobName, jobType, jobRoot));
            jobID = JobID;
            error = string.Empty;
            return true;
        }

        public bool AddFilesToJob(Guid jobID, string[] files) { Calls.Add("AddFilesToJob " + string.Join(",", files)); return jobID == JobID; }

        public bool StartFiles(Guid jobID, IEnumerable<string> files, bool postProcessingOnly, bool runDependents, string userName, string userDomain)
        {
            Calls.Add(string.Format("StartFiles {0} {1} {2}", string.Join(",", files), postProcessingOnly, runDependents));
            return jobID == JobID;
        }

        public readonly ManualResetEvent JobsRead = new ManualResetEvent(false);
        public Guid[] GetAllJobs() { JobsRead.Set(); return new Guid[0]; }
        public void SetMaxProcesses(uint userSetting, uint numCPUCores, uint numLicencedCores) { Calls.Add(string.Format("SetMaxProcesses {0} {1} {2}", userSetting, numCPUCores, numLicencedCores)); }
        public void SetMinDiskSpace(uint userSetting) { throw new NotSupportedException(); }
        public void Restart(bool resetDatabase) { throw new NotSupportedException(); }
        public string[] GetJobElements(Guid jobID, int skip, int take) { throw new NotSupportedException(); }
        public bool GetJobDetails(Guid jobID, out string jobName, out string projectFile, out JobTypes jobType, out string jobRoot, out Priorities jobPriority, out JobStates jobState, out AnalysisModes jobMode, out string jobStatus, out string ownerDomain, out string ownerName) { throw new NotSupportedException(); }
        public Priorities GetJobElementPriority(Guid jobID, string file) { throw new NotSupportedException(); }
        public string[] GetProjectElements(string projectRoot, int skip, int take, bool looseElementsOnly) { throw new NotSupportedException(); }
        public bool GetElementDetails(string file, out MonitorStates elementState, out string elementStatus) { throw new NotSupportedException(); }
        public bool GetElementMessage(string file, int msgIndex, out AnalysisMessageTypes msgType, out string msgText, out string msgSource, out int msgLine) { throw new NotSupportedException(); }
        public bool ResetElements(string[] files) { throw new NotSupportedException(); }
        public bool MarkElementsOutOfDate(string[] files) { throw new NotSupportedException(); }
        public bool DeleteJobs(Guid[] jobID) { throw new NotSupportedException(); }
        public bool SetJobPriority(Guid jobID, Priorities priority) { throw new NotSupportedException(); }
        public bool RemoveAllFilesFromJob(Guid jobID) { throw new NotSupportedException(); }
        public bool SetJobElementPriority(Guid jobID, string file, Priorities priority) { throw new NotSupportedException(); }
        public bool SetFileRelations(string file, string[] parents, string[] children) { throw new NotSupportedException(); }
        public bool AddFileRelations(string file, string[] parents, string[] children) { throw new NotSupportedException(); }
        public bool SetFileRunsLast(string file, bool runsLast) { throw new NotSupportedException(); }
        public bool StartJob(Guid jobID, bool postProcessingOnly, bool verbose, string userName, string userDomain) { throw new NotSupportedException(); }
        public bool StopJob(Guid jobID, string userName, string userDomain) { throw new NotSupportedException(); }
        public bool PauseJob(Guid jobID, string userName, string userDomain) { throw new NotSupportedException(); }
        public bool ResumeJob(Guid jobID, string userName, string userDomain) { throw new NotSupportedException(); }
        public bool StopFiles(IEnumerable<string> files, string userName, string userDomain) { throw new NotSupportedException(); }
        public bool SkipFiles(Guid jobID, IEnumerable<string> files, string userName, string userDomain) { throw new NotSupportedException(); }
        public bool PauseFiles(IEnumerable<string> files, string userName, string userDomain) { throw new NotSupportedException(); }
        public bool ResumeFiles(IEnumerable<string> files, string userName, string userDomain) { throw new NotSupportedException(); }
    }

    public class AnalysisManagerTests
    {
        [Fact]
        public void StartFilesMakesTheEngineAJobAndTheEnginesNotificationsFillTheJobList()
        {
            var engine = new EngineRecorder();
            string engineAddress = CyrarexGlobalConfig.Default.GetCommunicationsBaseAddress(null, null) + "ExecutionEngine/" + Guid.NewGuid();
            var host = new ServiceHost(engine);
            host.AddServiceEndpoint(typeof(IExecutionEngineService), CyrarexGlobalConfig.Default.GetCommunicationBinding(), engineAddress);
            // The host serves one session at a time: Mono's service host opens its single instance context at the first
            // request without a lock, and its TCP listener drops a connection it takes while another session closes, so
            // the manager's job list read when it finds the engine and the job it is then asked to start, side by side,
            // could lose a call.
            host.Description.Behaviors.Add(new ServiceThrottlingBehavior { MaxConcurrentSessions = 1 });
            host.Open();
            ServiceDiscoverer.RegisterService("IAnalysisExecutionEngine", "engine", engineAddress, null);
            try
            {
                var manager = AnalysisManager.GetInstance();
                manager.StartCyrarexWCFService();
                Assert.True(WaitFor(() => manager.IsExecutionEngineOnline), "the engine was not found");

                Guid startedJob = Guid.Empty;
                string startedName = null;
                var started = new ManualResetEvent(false);
                var files = new[] { "/p/wt_model.keyxm", "/p/wt_quasi_static.keyxm", "/p/Sim 1/wt_Sim 1_dynamic.keyxm" };
                manager.StartFiles("Sim 1", false, files, AnalysisInteraction.JobTypes.CyrarexSolver, "/p", false,
                    (id, name) => { startedJob = id; startedName = name; started.Set(); });

                Assert.True(started.WaitOne(15000), "the job was not started");
                Assert.Equal(engine.JobID, startedJob);
                Assert.Equal("Sim 1", startedName);
                Assert.False(manager.JobGenerationInProgress);
                Assert.Equal(new[]
                {
                    "GetJob Sim 1 Selection /p",
                    "AddFilesToJob " + string.Join(",", files),
                    "StartFiles " + string.Join(",", files) + " False False",
                }, engine.Calls);

                // The engine tells the user interfaces it found about the job.
                var added = new List<NotifyCollectionChangedEventArgs>();
                manager.JobCollectionChanged += (s, e) => added.Add(e);
                var callbackFound = new ManualResetEvent(false);
                string callbackAddress = null;
                using (var discoverer = new ServiceDiscoverer(null, true, true, new ServiceDescriptor(typeof(global::ICyrarexCallback),
                    address => new CyrarexCallbackClient(CyrarexGlobalConfig.Default.GetCommunicationBinding(), address))))
                {
                    discoverer.ServiceDiscovered += (s, e) => { callbackAddress = e.EndpointMetadata.Address.Uri.AbsoluteUri; callbackFound.Set(); };
                    discoverer.Start();
                    Assert.True(callbackFound.WaitOne(15000), "the callback service was not found");
                }
                var client = new CyrarexCallbackClient(CyrarexGlobalConfig.Default.GetCommunicationBinding(), new EndpointAddress(callbackAddress));
                client.JobAdded(engine.JobID, "Sim 1", string.Empty, EEJobTypes.Selection, "/p");
                client.JobStateChanged(engine.JobID, EEJobStates.Active);
                client.Close();

                Assert.True(WaitFor(() => manager.HasRunning), "the job did not become active");
                Assert.Equal("Sim 1", manager.FindJob(engine.JobID).Name);
                Assert.Equal(NotifyCollectionChangedAction.Add, added.Single().Action);

                manager.SetMaxAnalysisProcesses(2, 8, 0);
                Assert.Contains("SetMaxProcesses 2 8 0", engine.Calls);
            }
            finally
            {
                ServiceDiscoverer.UnregisterService("IAnalysisExecutionEngine", "engine", engineAddress, null);
                host.Close();
            }
        }

        [Fact]
        public void ACallToAnEngineClosedSinceItWasFoundFailsAndIsLogged()
        {
            var engine = new EngineRecorder();
            var host = new ServiceHost(engine);
            string engineAddress = CyrarexGlobalConfig.Default.GetCommunicationsBaseAddress(null, null) + "ExecutionEngine/" + Guid.NewGuid();
            host.AddServiceEndpoint(typeof(IExecutionEngineService), CyrarexGlobalConfig.Default.GetCommunicationBinding(), engineAddress);
            host.Description.Behaviors.Add(new ServiceThrottlingBehavior { MaxConcurrentSessions = 1 });
            host.Open();
            var manager = AnalysisManager.GetInstance();
            // Another test's engine, unregistered, goes offline on the next discovery pass.
            Assert.True(WaitFor(() => !manager.IsExecutionEngineOnline), "another engine stayed online");
            ServiceDiscoverer.RegisterService("IAnalysisExecutionEngine", "engine", engineAddress, null);
            try
            {
                manager.StartCyrarexWCFService();
                Assert.True(WaitFor(() => manager.IsExecutionEngineOnline), "the engine was not found");
                // The job list read started when the engine was found has reached it; the host serves one session at a time,
                // so a call it serves next has waited for that read to end.
                Assert.True(engine.JobsRead.WaitOne(15000), "the job list was not read");
                manager.SetMaxAnalysisProcesses(1, 8, 0);
                Assert.Contains("SetMaxProcesses 1 8 0", engine.Calls);
                // Its registration stays, so the discoverer still reports it online.
                host.Close();
                manager.SetMaxAnalysisProcesses(2, 8, 0);
                Assert.Contains("Call to the execution engine at " + engineAddress + " failed.", File.ReadAllText(DebugReporting.GenerateLogName("AnalysisManager", null)));
            }
            finally
            {
                ServiceDiscoverer.UnregisterService("IAnalysisExecutionEngine", "engine", engineAddress, null);
                WaitFor(() => !manager.IsExecutionEngineOnline);
            }
        }

        private static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 300 && !condition(); i++)
                Thread.Sleep(50);
            return condition();
        }
    }
}
