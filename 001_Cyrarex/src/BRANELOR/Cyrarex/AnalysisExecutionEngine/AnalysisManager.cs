/*
 * Keeps one AnalysisMonitorService per analysed file, plus a set of the monitors that are actively
 * following an analysis. When communications are enabled, a service discoverer looks for IAnalysis
 * endpoints. Each endpoint's single scope path selects or creates that file's monitor, which is
 * attached when the endpoint arrives and detached when it goes offline. Monitors enter and leave
 * the active set through AttachMonitor and DetachMonitor, and Stop2 detaches and disposes all of
 * them. One reader-writer lock guards both collections, and debug output goes to a shared log that
 * is prepared on first use.
 */
namespace BRANELOR.Cyrarex.AnalysisExecutionEngine
{
	using BRANELOR.Cyrarex.DataModels.AnalysisInteraction.CyrarexCallback;
	using BRANELOR.Cyrarex.PreKey;
	using BRANELOR.Cyrarex.Util;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.ServiceModel;
	using System.ServiceModel.Discovery;
	using System.Threading;
    using Wintellect.Threading.ResourceLocks;

    /// <summary>
    /// A singleton reached through GetInstance. The private constructor builds the collections and,
    /// when communications are enabled at that moment, the discoverer.
    /// </summary>
    internal sealed class AnalysisManager : IRunnable, IMonitorHost
    {
        #region Member variables
        private static AnalysisManager s_instance;
        private ResourceLock m_lock;
        /// <summary>
        /// Keys compare case-insensitively, so "C:\A.c" and "c:\a.c" share one monitor. Entries are
        /// created on demand and removed only by Stop2.
        /// </summary>
        private Dictionary<string, AnalysisMonitorService> m_monitors;
        /// <summary>
        /// Holds monitors that were active when they attached. GetActiveMonitorCount and
        /// OnDetachedUpdated read it.
        /// </summary>
        private HashSet<AnalysisMonitorService> m_activeMonitors;
        /// <summary>
        /// Stays null when communications were disabled at construction, which is why Stop2 uses a
        /// null-conditional call.
        /// </summary>
        private ServiceDiscoverer m_ALAnalysisDiscoverer;
        /// <summary>
        /// Shared by all callers and set once by PrepareLog. It stays null until debug reporting is
        /// found enabled.
        /// </summary>
        private static Mutex s_logLock;
        private static string s_logName;
        private bool m_isRunning;
        #endregion

        #region Construction

        /// <summary>Constructor</summary>
        private AnalysisManager() : base()
        {
            try
            {
                m_monitors = new Dictionary<string, AnalysisMonitorService>(StringComparer.OrdinalIgnoreCase);
                m_lock = new ReaderWriterResourceLock();
                m_activeMonitors = new HashSet<AnalysisMonitorService>();

                // Discovery is wired up only in this branch. Each discovered IAnalysis endpoint
                // gets an AnalysisClient built from the configured communication binding.
                if (CyrarexGlobalConfig.Default.IsEnabledCommunications)
                {
                    // Discover the analysis launcher services...
                    m_ALAnalysisDiscoverer = new ServiceDiscoverer(ServiceLauncher.GetAppPath(), true, false, 
                        new ServiceDescriptor[] { new ServiceDescriptor(typeof(IAnalysis), (e) => new AnalysisClient(CyrarexGlobalConfig.Default.GetCommunicationBinding(), e)) });
                    m_ALAnalysisDiscoverer.ServiceDiscovered += Handle_AnalysisDiscovered;
                    m_ALAnalysisDiscoverer.ServiceOffline += (sender, e) =>
                    {
                        // Offline events for other service types are ignored. For IAnalysis, the
                        // monitor is found from the endpoint's scope and detached with false,
                        // whereas Stop2 passes true.
                        if (e.ServiceTypeNames.Contains(typeof(IAnalysis).Name))
                        {
                            var mon = GetAnalysisMonitor(e.EndpointMetadata);
                            LogDebug("AnalysisManager::IAnalysis at {0} -> {1} has gone offline.", new object[] { e.EndpointMetadata.Address.Uri.AbsoluteUri, mon != null ? mon.FileName : "[Could not parse service address]" });

							if (null != mon)
								mon.Detach(false);
                        }
                    };
                }
                else
                    LogDebug("AnalysisManager is NOT USING NETWORK DISCOVERY.", new object[0]);


                LogDebug("AnalysisManager is initialized.", new object[0]);
            }
            catch (Exception e)
            {
                LogException("Failed to create AnalysisManager.", e);
                // The exception propagates out of GetInstance before s_instance is assigned, so a
                // later GetInstance call attempts construction again.
                throw e;
            }
        }
        #endregion

        #region Public properties

		public bool IsRunning()
		{
			return m_isRunning;
		}
		private void SetRunning(bool value)
		{
			m_isRunning = value;
		}

		#endregion
		/// <summary>Gets the static singleton instance of this class</summary>
		public static AnalysisManager GetInstance()
        {
            // Creates the instance on the first call; every later call returns that same object.
            if (null == s_instance)
                s_instance = new AnalysisManager();
            return s_instance;
        }

        private void OnDetachedUpdated(object sender, EventArgs e)
        {
            using (m_lock.WaitToRead())
            {
                LogDebug("OnDetachedUpdated() called.", new object[0]);
                // Holding the read lock stops AttachMonitor and DetachMonitor from changing the
                // set while it is enumerated in parallel.
                m_activeMonitors.AsParallel().ForAll(mon => mon.AnnounceToUI());
            }
        }
        #region Event handlers

        /// <summary>Analysis server discovered</summary>
        private void Handle_AnalysisDiscovered(object sender, ServiceDiscoveryEventArgs e)
        {
            if (e.ServiceTypeNames.Contains(typeof(IAnalysis).Name))
            {
                var mon = GetAnalysisMonitor(e.EndpointMetadata);
                LogDebug("AnalysisManager::IAnalysis at {0} -> {1} has arrived.", new object[] { e.EndpointMetadata.Address.Uri.AbsoluteUri, mon != null ? mon.FileName : "[Could not parse service address]" });

                if (mon != null)
                {
                    mon.Attach(e.EndpointMetadata.Address);
					// If the execution manager has no element for this file yet, one is created
					// and flagged, so a discovered analysis always has an element.
					if (ExecutionManager.GetInstance().FindElementByFile(mon.FileName) == null)
						ExecutionManager.GetInstance().UpdateElementFlag(new ExecutionElement(mon.FileName), true);
                }
            }
        }

        #endregion
        #region Public API

        /// <summary>Counts all active analysis monitors</summary>
        public int GetActiveMonitorCount()
        {
            // Paused monitors are excluded, so three active monitors with one paused give 2.
            using (m_lock.WaitToRead())
                return m_activeMonitors.Count(e => e.State != MonitorStates.Paused);
        }

        /// <summary>Gets (or Creates) an analysis monitor</summary>
        /// <param name="file">Filename to obtain the AL monitor for</param>
        /// <returns>An AnalysisMonitor object</returns>
        public AnalysisMonitorService GetMonitorService(string file)
        {
            // A null, empty or whitespace-only name yields null, which StartAnalysis treats as
            // failure.
            if (string.IsNullOrWhiteSpace(file))
                return null;

            // The write lock is taken even for a lookup because a missing entry is inserted in the
            // same step, which keeps the check and the insert together.
            using (m_lock.WaitToWrite())
            {
                if (!m_monitors.ContainsKey(file))
                    m_monitors[file] = new AnalysisMonitorService(file);

                return m_monitors[file];
            }
        }

		/// <summary>Starts an analysis monitor</summary>
		/// <param name="file">Filename to start analyzing</param>
		/// <param name="mode">Running mode of the analysis</param>
		/// <param name="options">The options of the analysis</param>
		/// <returns></returns>
		public bool StartAnalysis(string file, AnalysisModes mode, AnalysisOptions options
			, string userName, string userDomain)
        {
            var mon = GetMonitorService(file);
            // Returns false when the name is blank or when the monitor's own Start returns false.
            return ((null != mon) && mon.Start(mode, options, userName, userDomain));
        }

        /// <summary>Notification that we should start monitoring for Analysis endpoints</summary>
        public void Start()
        {
            // The running flag and the discovery handler are set only when communications are
            // enabled; otherwise IsRunning stays false.
            if (CyrarexGlobalConfig.Default.IsEnabledCommunications)
            {
				SetRunning(true);
				CyrarexCallbackManager.GetInstance().AddDiscoveryHandler(new EventHandler(OnDetachedUpdated));
                m_ALAnalysisDiscoverer.Start();
            }
            else
                LogDebug("AnalysisManager is not starting network discovery.", new object[0]);
        }

        /// <summary>Notification that we should stop monitoring for Analysis endpoints</summary>
        public void Stop2()
        {
			// Removing a newly built delegate works because delegates compare equal by target and
			// method, so it matches the one added in Start.
			CyrarexCallbackManager.GetInstance().RemoveDiscoveryHandler(new EventHandler(OnDetachedUpdated));
            m_ALAnalysisDiscoverer?.Stop();
			SetRunning(false);

            // Any failure here is logged rather than thrown, after discovery and the running flag
            // have already been stopped.
            try
            {
                using (m_lock.WaitToWrite())
                {
                    // Iterates a copy so the set is not enumerated while Detach runs. The set is
                    // then cleared whatever Detach did.
                    foreach (var mon in m_activeMonitors.ToList())
                        mon.Detach(true);
                    m_activeMonitors.Clear();

                    // Every monitor, active or not, is disposed and the dictionary emptied, so a
                    // later GetMonitorService builds fresh monitors.
                    m_monitors.AsParallel().ForAll(e => e.Value.Dispose());
                    m_monitors.Clear();
                }
            }
            catch (Exception e)
            {
                LogException("Caught exception while trying to stop all monitors.", e);
            }
		}
		#endregion

		#region Internal API

		/// <summary>Internal method to announce a new monitor has just become actively monitoring an analysis</summary>
		internal void AttachMonitor(AnalysisMonitorService service)
        {
            if (null == service)
                return;

            // The service's read lock is held while IsActive is checked and the manager's write
            // lock is taken, giving a lock order of service first, then manager.
            using (service.WaitToRead())
            {
                if (service.IsActive)
                {
                    using (m_lock.WaitToWrite())
                        m_activeMonitors.Add(service);
                }
            }
        }

        /// <summary>Internal method to announce a new monitor has just stopped monitoring an analysis</summary>
        internal void DetachMonitor(AnalysisMonitorService service)
        {
            if (null == service)
                return;

            using (service.WaitToRead())
            {
                // The service is removed only once it reports inactive; an active service passed
                // here stays in the set.
                if (!service.IsActive)
                {
                    using (m_lock.WaitToWrite())
                        m_activeMonitors.Remove(service);
                }
            }
        }
        #endregion
        #region Internal API

        /// <summary>Gets the Analysis monitor associated with a discovered endpoint metadata address</summary>
        /// <param name="metadata">The discovered endpoints metadata</param>
        /// <returns>An Analysis monitor from the locally hosted objects or NULL</returns>
        private AnalysisMonitorService GetAnalysisMonitor(EndpointDiscoveryMetadata metadata)
        {
            if (metadata.Scopes.Count == 1)
                return GetMonitorService(metadata.Scopes[0].LocalPath);
            return null;
        }

        /// <summary>Prepares the log file once, if debug reporting is enabled</summary>
        private void PrepareLog()
        {
            try
            {
                // Returns early when reporting is off or the log is already prepared. With
                // reporting off, the log name and mutex stay null and are passed on as null by
                // LogDebug and LogException.
                if (!DebugReporting.IsEnabled || (s_logLock != null && s_logName != null))
                    return;

                s_logName = DebugReporting.GenerateLogName("AnalysisManager", null);
                // The mutex name comes from the string resolver. Any failure in these steps is
                // swallowed, so PrepareLog itself never throws.
                s_logLock = new Mutex(false, StringResolver.ResolveString(-1018587301));
                DebugReporting.PrepareLogFile(s_logLock, s_logName);
            }
            catch
            {
            }
        }

        /// <summary>Writes a debug message to the log</summary>
        public void LogDebug(string format, object[] args)
        {
            // Runs on every call but does its work only the first time reporting is enabled.
            PrepareLog();
            DebugReporting.AppendToReport(s_logLock, s_logName, format, args);
        }

        /// <summary>Writes an exception to the log</summary>
        public void LogException(string format, Exception e)
        {
            PrepareLog();
            DebugReporting.AppendExceptionToReport(s_logLock, s_logName, format, e, true);
        }
        #endregion
    }
}
