using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceProcess;
using System.Threading;
using BRANELOR.Cyrarex.AnalysisExecutionEngine;
using BRANELOR.Cyrarex.DataModels.AnalysisInteraction.CyrarexCallback;
using BRANELOR.Cyrarex.DataModels.FileModels;
using BRANELOR.Cyrarex.Util;
using Wintellect.Threading.ResourceLocks;

namespace BRANELOR.Cyrarex.DataModels.AnalysisInteraction
{
    /// <summary>
    /// A user interface's side of the execution engine (AnalysisExecutionEngine.exe, a service):
    /// it finds the engine through the service registry, asks it over WCF (net.tcp) to run files,
    /// and keeps the engine's job list from the notifications the engine sends to the callback
    /// service this program hosts ("ICyrarexCallback"). StartCyrarexWCFService starts both.
    /// </summary>
    public sealed class AnalysisManager : IDebugReporter
    {
        private const string LAUNCHER_EXE = "BRANELOR.Cyrarex.AnalysisLauncher.exe";
        private const string LAUNCHER_SERVICE = "AnalysisLauncherService";
        private const string CALLBACK_SERVICE = "CyrarexCallback/{0}";

        private static AnalysisManager _instance;
        private static Mutex _logMutex;
        private static string _logName;

        private readonly ResourceLock _jobsLock = new OneManyResourceLock();
        private readonly List<AnalysisJobDM> _jobs = new List<AnalysisJobDM>();
        private ServiceDiscoverer _discoverer;
        private ServiceHost _callbackHost;
        private string _callbackAddress;
        private volatile string _engineAddress;
        private volatile bool _cancelJobGeneration;

        public event NotifyCollectionChangedEventHandler JobCollectionChanged;
        public event EventHandler JobGenerationStarted;
        public event EventHandler JobGenerationFinished;

        private AnalysisManager()
        {
        }

        public static AnalysisManager GetInstance()
        {
            if (_instance == null)
                _instance = new AnalysisManager();
            return _instance;
        }

        #region State

        public bool IsExecutionEngineOnline
        {
            get { return _engineAddress != null; }
        }

        /// <summary>
        /// True when the engine found says it runs from a console (started in debug mode) rather
        /// than as a service.
        /// </summary>
        public bool IsExecutionEngineDebugMode { get; private set; }

        public bool JobGenerationInProgress { get; private set; }

        public bool HasRunning
        {
            get { return AnyJob(j => j.State == EEJobStates.Active); }
        }

        public bool HasQueued
        {
            get { return AnyJob(j => j.QueuedFiles.Count > 0); }
        }

        public bool HasPaused
        {
            get { return AnyJob(j => j.State == EEJobStates.Paused || j.PausedFiles.Count > 0); }
        }

        public bool HasInProgress
        {
            get { return AnyJob(j => j.State == EEJobStates.Active || j.State == EEJobStates.Pausing || j.State == EEJobStates.Stopping); }
        }

        #endregion

        #region Jobs

        /// <summary>
        /// Keeps the job list unchanged until the returned object is disposed.
        /// </summary>
        public IDisposable WaitToReadJobs()
        {
            return _jobsLock.WaitToRead();
        }

        public AnalysisJobDM FindJob(Guid jobID)
        {
            using (_jobsLock.WaitToRead())
            {
                return _jobs.FirstOrDefault(j => j.JobID == jobID);
            }
        }

        internal void AddJob(AnalysisJobDM job)
        {
            using (_jobsLock.WaitToWrite())
            {
                if (_jobs.Any(j => j.JobID == job.JobID))
                    return;
                _jobs.Add(job);
            }
            var handler = JobCollectionChanged;
            if (handler != null)
                handler(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, job));
        }

        internal void RemoveJob(Guid jobID)
        {
            AnalysisJobDM job;
            int index;
            using (_jobsLock.WaitToWrite())
            {
                index = _jobs.FindIndex(j => j.JobID == jobID);
                if (index < 0)
                    return;
                job = _jobs[index];
                _jobs.RemoveAt(index);
            }
            var handler = JobCollectionChanged;
            if (handler != null)
                handler(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, job, index));
        }

        internal void UpdateJob(Guid jobID, Action<AnalysisJobDM> update)
        {
            using (_jobsLock.WaitToWrite())
            {
                var job = _jobs.FirstOrDefault(j => j.JobID == jobID);
                if (job != null)
                    update(job);
            }
        }

        private bool AnyJob(Func<AnalysisJobDM, bool> predicate)
        {
            using (_jobsLock.WaitToRead())
            {
                return _jobs.Any(predicate);
            }
        }

        #endregion

        #region Communications

        /// <summary>
        /// Hosts the callback service, registers it for the engine to find, and starts looking for
        /// the engine. Called once, when communications are enabled.
        /// </summary>
        public void StartCyrarexWCFService()
        {
            if (_callbackHost != null)
                return;

            string appPath = AppDomain.CurrentDomain.BaseDirectory;
            _callbackAddress = CyrarexGlobalConfig.Default.GetCommunicationsBaseAddress(null, appPath) + string.Format(CALLBACK_SERVICE, Guid.NewGuid());
            _callbackHost = new ServiceHost(new CyrarexCallbackService(this));
            _callbackHost.AddServiceEndpoint(typeof(ICyrarexCallback), CyrarexGlobalConfig.Default.GetCommunicationBinding(), _callbackAddress);
            _callbackHost.Open();
            ServiceDiscoverer.RegisterService(typeof(ICyrarexCallback).Name, appPath, _callbackAddress, this);

            _discoverer = new ServiceDiscoverer(appPath, true, false,
                new ServiceDescriptor(typeof(IAnalysisExecutionEngine), address => new ExecutionEngineClient(CyrarexGlobalConfig.Default.GetCommunicationBinding(), address)));
            _discoverer.ServiceDiscovered += OnEngineDiscovered;
            _discoverer.ServiceOffline += OnEngineOffline;
            _discoverer.Start();
        }

        private void OnEngineDiscovered(object sender, ServiceDiscoveryEventArgs args)
        {
            string debugAttribute = CyrarexGlobalConfig.Default.DebuggingEnabled_AttributeName;
            IsExecutionEngineDebugMode = args.EndpointMetadata.Extensions.Any(x => CyrarexGlobalConfig.BooleanString_True.Equals((string)x.Attribute(debugAttribute), StringComparison.OrdinalIgnoreCase));
            _engineAddress = args.EndpointMetadata.Address.Uri.AbsoluteUri;
            DebugReport("Execution engine found at {0}", _engineAddress);
            LoadJobs();
        }

        private void OnEngineOffline(object sender, ServiceDiscoveryEventArgs args)
        {
            if (args.EndpointMetadata.Address.Uri.AbsoluteUri != _engineAddress)
                return;
            DebugReport("Execution engine at {0} is offline", _engineAddress);
            _engineAddress = null;
            List<Guid> jobIDs;
            using (_jobsLock.WaitToRead())
            {
                jobIDs = _jobs.Select(j => j.JobID).ToList();
            }
            foreach (var jobID in jobIDs)
                RemoveJob(jobID);
        }

        /// <summary>
        /// Reads the engine's jobs into the list.
        /// </summary>
        private void LoadJobs()
        {
            CallEngine(engine =>
            {
                foreach (var jobID in engine.GetAllJobs())
                {
                    string name, projectFile, root, status, ownerDomain, ownerName;
                    AnalysisExecutionEngine.JobTypes type;
                    Priorities priority;
                    JobStates state;
                    AnalysisModes mode;
                    if (!engine.GetJobDetails(jobID, out name, out projectFile, out type, out root, out priority, out state, out mode, out status, out ownerDomain, out ownerName))
                        continue;
                    AddJob(new AnalysisJobDM(jobID, name, projectFile, root));
                    UpdateJob(jobID, job => { job.State = (EEJobStates)state; job.Status = status; });
                }
            });
        }

        /// <summary>
        /// Runs the call on a connection to the engine; false when the engine is not online or the
        /// call failed (the failure is logged).
        /// </summary>
        private bool CallEngine(Action<IAnalysisExecutionEngine> call)
        {
            string address = _engineAddress;
            if (address == null)
                return false;
            var client = new ExecutionEngineClient(CyrarexGlobalConfig.Default.GetCommunicationBinding(), new EndpointAddress(address));
            try
            {
                call(client.Engine);
                client.Close();
                return true;
            }
            catch (Exception ex)
            {
                // Under Mono, aborting a client whose connection was refused throws that error again.
                try { client.Abort(); } catch (Exception) { }
                ExceptionReport(string.Format("Call to the execution engine at {0} failed.", address), ex);
                return false;
            }
        }

        #endregion

        #region Running

        /// <summary>
        /// Makes the engine a job of the files and starts them in their order, on a worker
        /// thread. jobStarted gets the job's id and name, or an empty id when no job could be made
        /// or started; a generation cancelled meanwhile calls nothing.
        /// </summary>
        public void StartFiles(string jobName, bool postProcessingOnly, IEnumerable<string> files, JobTypes jobType, string jobRoot, bool runDependents, Action<Guid, string> jobStarted)
        {
            var fileList = files.ToArray();
            _cancelJobGeneration = false;
            JobGenerationInProgress = true;
            SendEvent(JobGenerationStarted);

            ThreadingUtil.QueueWorkItem(() =>
            {
                Guid jobID = Guid.Empty;
                bool started = false;
                try
                {
                    CallEngine(engine =>
                    {
                        string error;
                        if (!engine.GetJob(jobName, ProjectManager.ProjectFile ?? string.Empty, AnalysisExecutionEngine.JobTypes.Selection, jobRoot, out jobID, out error))
                        {
                            DebugReport("No job for {0}: {1}", jobName, error);
                            return;
                        }
                        if (_cancelJobGeneration || !engine.AddFilesToJob(jobID, fileList) || _cancelJobGeneration)
                            return;
                        started = engine.StartFiles(jobID, fileList, postProcessingOnly, runDependents, Environment.UserName, Environment.UserDomainName);
                    });
                }
                finally
                {
                    JobGenerationInProgress = false;
                    SendEvent(JobGenerationFinished);
                }

                if (_cancelJobGeneration)
                    return;
                if (jobStarted != null)
                    jobStarted(started ? jobID : Guid.Empty, jobName);
            });
        }

        public void CancelJobGeneration()
        {
            _cancelJobGeneration = true;
        }

        public void PauseAll()
        {
            ForEachJob(j => j.State == EEJobStates.Active || j.QueuedFiles.Count > 0, (engine, job) => engine.PauseJob(job.JobID, Environment.UserName, Environment.UserDomainName));
        }

        public void ResumeAll()
        {
            ForEachJob(j => j.State == EEJobStates.Paused || j.State == EEJobStates.Pausing || j.PausedFiles.Count > 0, (engine, job) => engine.ResumeJob(job.JobID, Environment.UserName, Environment.UserDomainName));
        }

        public void StopAll()
        {
            ForEachJob(j => j.State == EEJobStates.Active || j.State == EEJobStates.Pausing || j.State == EEJobStates.Paused || j.QueuedFiles.Count > 0 || j.PausedFiles.Count > 0,
                (engine, job) => engine.StopJob(job.JobID, Environment.UserName, Environment.UserDomainName));
        }

        private void ForEachJob(Func<AnalysisJobDM, bool> predicate, Action<IAnalysisExecutionEngine, AnalysisJobDM> call)
        {
            List<AnalysisJobDM> jobs;
            using (_jobsLock.WaitToRead())
            {
                jobs = _jobs.Where(predicate).ToList();
            }
            ThreadingUtil.QueueWorkItem(() => CallEngine(engine =>
            {
                foreach (var job in jobs)
                    call(engine, job);
            }));
        }

        /// <summary>
        /// Tells the engine the user's limit of analyses at a time, the processors of this machine
        /// and the number the licence grants; the engine runs no more than the least of them.
        /// </summary>
        public void SetMaxAnalysisProcesses(int userSetting, int logicalProcessors, int licensedProcessors)
        {
            CallEngine(engine => engine.SetMaxProcesses((uint)userSetting, (uint)logicalProcessors, (uint)licensedProcessors));
        }

        #endregion

        #region Services

        /// <summary>
        /// Starts the engine's Windows service (named in the global settings) when it is stopped.
        /// </summary>
        public static void StartCyrarexService(bool waitUntilRunning)
        {
            try
            {
                using (var service = new ServiceController(CyrarexGlobalConfig.Default.ServiceName_AnalysisExecutionEngine))
                {
                    if (service.Status == ServiceControllerStatus.Stopped)
                        service.Start();
                    if (waitUntilRunning)
                        service.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
                }
            }
            catch (Exception ex)
            {
                GetInstance().ExceptionReport("Starting the execution engine service failed.", ex);
            }
        }

        /// <summary>
        /// Asks the engine to restart; with resetDatabase it starts with no jobs.
        /// </summary>
        public static void RestartCyrarexService(bool resetDatabase)
        {
            GetInstance().CallEngine(engine => engine.Restart(resetDatabase));
        }

        /// <summary>
        /// Starts the analysis launcher from this program's folder.
        /// </summary>
        public static void StartAnalysisLauncher()
        {
            string launcher = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, LAUNCHER_EXE);
            try
            {
                if (File.Exists(launcher))
                    Process.Start(launcher);
            }
            catch (Exception ex)
            {
                GetInstance().ExceptionReport("Starting the analysis launcher failed.", ex);
            }
        }

        /// <summary>
        /// Asks the running launcher to end, then starts it again.
        /// </summary>
        public static void RestartAnalysisLauncher()
        {
            var factory = new ChannelFactory<IAnalysisLauncherService>(CyrarexGlobalConfig.Default.GetCommunicationBinding(),
                new EndpointAddress(CyrarexGlobalConfig.Default.GetCommunicationsBaseAddress() + LAUNCHER_SERVICE));
            try
            {
                factory.CreateChannel().Stop();
                factory.Close();
            }
            catch (Exception ex)
            {
                factory.Abort();
                GetInstance().ExceptionReport("Stopping the analysis launcher failed.", ex);
            }
            StartAnalysisLauncher();
        }

        #endregion

        #region IDebugReporter

        private void SendEvent(EventHandler @event)
        {
            if (@event != null)
                @event(this, EventArgs.Empty);
        }

        private static void EnsureLog()
        {
            try
            {
                if (!DebugReporting.IsEnabled || _logMutex != null)
                    return;
                _logName = DebugReporting.GenerateLogName("AnalysisManager", null);
                _logMutex = MutexHelper.SafeCreateMutex(false, _logName, true);
                DebugReporting.PrepareLogFile(_logMutex, _logName);
            }
            catch
            {
            }
        }

        public void DebugReport(string format, params object[] args)
        {
            EnsureLog();
            DebugReporting.AppendToReport(_logMutex, _logName, format, args);
        }

        public void ExceptionReport(string message, Exception exception)
        {
            EnsureLog();
            DebugReporting.AppendExceptionToReport(_logMutex, _logName, message, exception, true);
        }

        #endregion
    }
}
