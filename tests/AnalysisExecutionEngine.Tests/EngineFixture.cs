using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using System.ServiceProcess;
using System.Threading;
using System.Xml.Linq;
using BRANELOR.Cyrarex.AnalysisExecutionEngine;
using BRANELOR.Cyrarex.DataModels.AnalysisInteraction.CyrarexCallback;
using BRANELOR.Cyrarex.Util;
using Xunit;

namespace AnalysisExecutionEngine.Tests
{
    /// <summary>
    /// The engine as its service starts it, in this process, with the tests as its user interface.
    /// OnStart stops at ExecutionManager.Start, which reads the job store whose SQL is in the hidden
    /// string table; the fixture starts the execution manager's worker directly behind that point
    /// and runs OnStart again, which then opens the engine's own WCF host and registers it. A
    /// stand-in launcher listens at the launcher's well-known address and a UI callback service is
    /// registered for the engine to find.
    /// </summary>
    public sealed class EngineFixture : IDisposable
    {
        static readonly MethodInfo OnStart = typeof(ServiceBase).GetMethod("OnStart", BindingFlags.NonPublic | BindingFlags.Instance);
        static readonly MethodInfo OnStop = typeof(ServiceBase).GetMethod("OnStop", BindingFlags.NonPublic | BindingFlags.Instance);

        readonly CyrarexWindowsService _service;
        readonly ServiceHost _launcherHost;
        readonly ServiceHost _uiHost;
        readonly ChannelFactory<IExecutionEngineService> _factory;

        public EngineFixture()
        {
            // The tests' own global settings: the launcher's port is a free one, and the shared data
            // (service registry, database folder) stays under this bin folder. MaxProcessesLimit 0
            // starts nothing until a test sets a limit.
            string data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TestData");
            if (Directory.Exists(data))
                Directory.Delete(data, true);
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, CyrarexGlobalConfig.FileName),
                "<configuration><appSettings>" +
                "<add key=\"IsEnabledCommunications\" value=\"true\" />" +
                "<add key=\"CommunicationsHost\" value=\"127.0.0.1\" />" +
                "<add key=\"CommunicationsPort\" value=\"" + FreePort() + "\" />" +
                "<add key=\"ProgramCommunicationsPort\" value=\"0\" />" +
                "<add key=\"ServiceName_AnalysisExecutionEngine\" value=\"Cyrarex Execution Engine\" />" +
                "<add key=\"DebuggingEnabled_AttributeName\" value=\"DebuggingEnabled\" />" +
                "<add key=\"MaxProcessesLimit\" value=\"0\" />" +
                "<add key=\"DataDir\" value=\"TestData\" />" +
                "</appSettings></configuration>");

            Launcher = new LauncherStandIn();
            _launcherHost = new ServiceHost(Launcher);
            _launcherHost.AddServiceEndpoint(typeof(IAnalysisLauncherService), CyrarexGlobalConfig.Default.GetCommunicationBinding(),
                CyrarexGlobalConfig.Default.GetCommunicationsBaseAddress() + "AnalysisLauncherService");
            _launcherHost.Open();

            Ui = new UiCallback();
            string uiAddress = CyrarexGlobalConfig.Default.GetCommunicationsBaseAddress(null, null) + "CyrarexCallback";
            _uiHost = new ServiceHost(Ui);
            _uiHost.AddServiceEndpoint(typeof(ICyrarexCallback), CyrarexGlobalConfig.Default.GetCommunicationBinding(), uiAddress);
            _uiHost.Open();
            ServiceDiscoverer.RegisterService(typeof(ICyrarexCallback).Name, "tests", uiAddress, null);

            _service = new CyrarexWindowsService();
            OnStart.Invoke(_service, new object[] { new string[0] });
            ExecutionManager manager = ExecutionManager.GetInstance();
            manager.SignalWorker();
            typeof(ExecutionManager).GetMethod("_run", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(manager, null);
            OnStart.Invoke(_service, new object[] { new string[0] });

            string address = Directory.GetFiles(Path.Combine(data, "Services"), "*.service").Select(f => XElement.Load(f))
                .Where(e => (string)e.Attribute("Name") == CyrarexGlobalConfig.Default.ServiceName_AnalysisExecutionEngine)
                .Select(e => (string)e.Attribute("Address")).Single();
            _factory = new ChannelFactory<IExecutionEngineService>(CyrarexGlobalConfig.Default.GetCommunicationBinding(), address);
            Engine = _factory.CreateChannel();

            Assert.True(WaitFor(() => CyrarexCallbackManager.GetInstance().GetCommunicatorCount() > 0), "the engine did not find the UI callback");
        }

        internal IExecutionEngineService Engine { get; private set; }

        internal LauncherStandIn Launcher { get; private set; }

        internal UiCallback Ui { get; private set; }

        public static bool WaitFor(Func<bool> condition)
        {
            DateTime deadline = DateTime.Now.AddSeconds(15);
            while (!condition())
            {
                if (DateTime.Now > deadline)
                    return false;
                Thread.Sleep(100);
            }
            return true;
        }

        static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            _factory.Abort();
            OnStop.Invoke(_service, null);
            _uiHost.Abort();
            _launcherHost.Abort();
        }
    }

    [CollectionDefinition("Engine")]
    public sealed class EngineCollection : ICollectionFixture<EngineFixture>
    {
    }

    /// <summary>
    /// Plays the analysis launcher: records each run it is asked for and reports every analysis as
    /// still running.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    internal sealed class LauncherStandIn : IAnalysisLauncherService
    {
        public readonly ConcurrentQueue<string> Runs = new ConcurrentQueue<string>();

        public bool RunAnalysis(out Guid processGuid, string args)
        {
            processGuid = Guid.NewGuid();
            Runs.Enqueue(args);
            return true;
        }

        public bool GetAnalysisProcessStatus(out bool hasExited, out string error, out int processExitCode, Guid processGuid)
        {
            hasExited = false;
            error = null;
            processExitCode = 0;
            return true;
        }

        public void StopTrackingAnalysisProcess(Guid processGuid)
        {
        }

        public void Stop()
        {
        }
    }

    /// <summary>
    /// Plays the user interface's callback service: records what the engine tells it.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    internal sealed class UiCallback : ICyrarexCallback
    {
        public readonly ConcurrentQueue<string> Events = new ConcurrentQueue<string>();

        public bool Received(string line)
        {
            return Events.Contains(line);
        }

        public void JobAdded(Guid jobID, string name, string projectFile, EEJobTypes type, string root) { Events.Enqueue(string.Join(" ", "JobAdded", jobID, name, projectFile, type, root)); }
        public void JobsDeleted(Guid[] jobIDs) { Events.Enqueue("JobsDeleted " + string.Join(" ", jobIDs)); }
        public void JobStateChanged(Guid jobID, EEJobStates state) { Events.Enqueue(string.Join(" ", "JobStateChanged", jobID, state)); }
        public void JobStatusChanged(Guid jobID, string status) { Events.Enqueue(string.Join(" ", "JobStatusChanged", jobID, status)); }
        public void JobPriorityChanged(Guid jobID, EEPriorities priority) { Events.Enqueue(string.Join(" ", "JobPriorityChanged", jobID, priority)); }
        public void JobModeChanged(Guid jobID, EEAnalysisModes mode) { Events.Enqueue(string.Join(" ", "JobModeChanged", jobID, mode)); }
        public void JobElementsAdded(Guid jobID, string[] files) { Events.Enqueue(string.Join(" ", "JobElementsAdded", jobID, string.Join(" ", files))); }
        public void JobElementsReset(Guid jobID) { Events.Enqueue(string.Join(" ", "JobElementsReset", jobID)); }
        public void JobElementsRemoved(Guid jobID, string[] files) { Events.Enqueue(string.Join(" ", "JobElementsRemoved", jobID, string.Join(" ", files))); }
        public void JobElementsQueueStateChanged(Guid jobID, string[] files, EEElementQueueState state) { Events.Enqueue(string.Join(" ", "JobElementsQueueStateChanged", jobID, state)); }
        public void JobElementsSkipped(Guid jobID, string[] files, string reason) { Events.Enqueue(string.Join(" ", "JobElementsSkipped", jobID, string.Join(" ", files), reason)); }
        public void JobAllElementsRemoved(Guid jobID) { Events.Enqueue(string.Join(" ", "JobAllElementsRemoved", jobID)); }
        public void JobElementPriorityChanged(Guid jobID, string file, EEPriorities priority) { Events.Enqueue(string.Join(" ", "JobElementPriorityChanged", jobID, file, priority)); }
        public void JobQueueSizeChanged(Guid jobID, int queueSize, int queueProgress) { Events.Enqueue(string.Join(" ", "JobQueueSizeChanged", jobID, queueSize, queueProgress)); }
        public void JobOwnerChanged(Guid jobID, string userDomain, string userName) { Events.Enqueue(string.Join(" ", "JobOwnerChanged", jobID, userDomain, userName)); }
        public void ElementsReset(string[] files) { Events.Enqueue("ElementsReset " + string.Join(" ", files)); }
        public void ElementsOutOfDate(string[] files) { Events.Enqueue("ElementsOutOfDate " + string.Join(" ", files)); }
    }
}
