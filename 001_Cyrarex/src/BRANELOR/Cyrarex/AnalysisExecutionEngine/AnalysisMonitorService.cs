using BRANELOR.Cyrarex.Util;
using BRANELOR.Cyrarex.AnalysisExecutionEngine.AnalysisCallback;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Discovery;
using System.Threading;
using Wintellect.Threading.ResourceLocks;

namespace BRANELOR.Cyrarex.AnalysisExecutionEngine
{
    /// <summary>
	/// Provides controlled access to PreKey operational data
	/// </summary>
	[DebuggerDisplay("File name: {System.IO.Path.GetFileName(FileName)}, {IsActive ? \"Active\" : \"Inactive\"}")]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    internal class AnalysisMonitorService : IDebugReporter, AnalysisCallback.IAnalysisCallbackService, IDisposable, IMonitorService
    {
        /// <summary>
		/// Time-out for ensuring client connection to the service after launching an analysis process.
		/// </summary>
		private const int CLIENT_CONNECTION_WAIT_TIMEOUT = 10000;

        /// <summary>
        /// Time-out for analysis client awaiting the server before disconnecting.
        /// </summary>
        private const int CLIENT_DISCONNECT_WAIT_TIMEOUT = 60000;

        /// <summary>
		/// Defines the component's service address.
		/// </summary>
		private static string SERVICE_ADDRESS => CyrarexGlobalConfig.Default.GetCommunicationsBaseAddress(null, null) + "/AnalysisMonitorService/";

        /// <summary>
        /// Defines the component's callback service address.
        /// </summary>
        private static string CALLBACK_ADDRESS => CyrarexGlobalConfig.Default.GetCommunicationsBaseAddress(null, null) + "/AnalysisMonitorCallbackService/";

        /// <summary>
        /// A flag that indicates that the object has been disposed.
        /// </summary>
        public bool IsDisposed { get; private set; }

        /// <summary>
		/// Main PreKey file's name
		/// </summary>
		public string FileName { get; private set; }

        /// <summary>
        /// Indicates that analysis should be run last
        /// </summary>
        internal bool IsRunsLast { get { return _isRunsLast; } set { if (!IsActive) { _isRunsLast = value; } } }

        /// <summary>
        /// Provides access to PreKey states via locking (thread-safe access):
        /// </summary>
        public MonitorStates State { get { using (_resourceLock.WaitToRead()) {  return _state; } } private set { using (_resourceLock.WaitToWrite()) { if (_state == value) return; _state = value; DebugReport("State updated:{0}", value); UpdateFlags(); } _analysisMonitorCallbackManager.SetMonitorState(_state, null); StateChanged?.Invoke(this, new ValueChangedEventArgs<MonitorStates>(_state)); } }

        /// <summary>
        /// Provides a status of PreKey at monitoring (thread-safe access)
        /// </summary>
        public string Status { get { using (_resourceLock.WaitToRead()) { return _status; } } private set { using (_resourceLock.WaitToWrite()) { if (_status == value) return; _status = value; DebugReport("Status updated:{0}", value); } StatusChanged?.Invoke(this, new ValueChangedEventArgs<string>(_status)); _analysisMonitorCallbackManager.SetStatus(_status, null); } }

        /// <summary>
        /// Provides a progress value of PreKey (thread-safe access)
        /// </summary>
        public int Progress { get { using (_resourceLock.WaitToRead()) { return _progress; } } private set { using (_resourceLock.WaitToWrite()) { if (_progress == value) return; _progress = value; DebugReport("Progress updated:{0}", value); } _analysisMonitorCallbackManager.SetProgress(_progress, null); } }

        /// <summary>
        /// Provides ability to check if the monitoring is active (thread-safe access)
        /// </summary>
        public bool IsActive { get { using (_resourceLock.WaitToRead()) { return _isActive; } } private set { using (_resourceLock.WaitToWrite()) { if (value == _isActive) return; _isActive = value; } if (_isActive) { AnalysisManager.GetInstance().AttachMonitor(this); SendEvent(Activated); } else AnalysisManager.GetInstance().DetachMonitor(this); } }

        /// <summary>
        /// Provides ability to check whether the monitor is attached to a PreKey process (thread-safe access)
        /// </summary>
        private bool IsAttached { get { using (_attachedFlagLock.WaitToRead()) { return _isAttached; } } set { using (_attachedFlagLock.WaitToWrite()) { _isAttached = value; } } }

        /// <summary>
		/// Provides an ability to determine that this instance is publishing its interfaces.
		/// </summary>
		private bool IsServing { get { return _serviceHost != null && (_serviceHost.State == CommunicationState.Opened || _serviceHost.State == CommunicationState.Opening); } }

        /// <summary>
        /// Provides the list of PreKey analysis messages (info, warning, error). Use thread synchronization or copy the reference in order to iterate this collection safely.
        /// </summary>
        public List<AnalysisMessage> Messages { get; }

        /// <summary>
        /// Indicates that PreKey analysis has succeeded.
        /// </summary>
        public bool IsSucceeded { get { using (_resourceLock.WaitToRead()) { return _isSucceeded; } } private set { _isSucceeded = value; } }

        /// <summary>
        /// Indicates that PreKey analysis is running or paused.
        /// </summary>
        public bool InProgress { get { using (_resourceLock.WaitToRead()) { return _inProgress; } } private set { _inProgress = value; } }

        /// <summary>
        /// All events start with an empty delegate so raising them never needs a null check for an
        /// empty subscriber list.
        /// </summary>
        public event EventHandler<ValueChangedEventArgs<MonitorStates>> StateChanged = delegate { };
        public event EventHandler<ValueChangedEventArgs<string>> StatusChanged = delegate { };
        public event EventHandler Updated = delegate { };
        public event EventHandler Activated = delegate { };
        public event EventHandler Starting = delegate { };
        public event EventHandler Finishing = delegate { };
        public event EventHandler Finished = delegate { };
        public event EventHandler Disposed = delegate { };
        public event NotifyCollectionChangedEventHandler MessagesCollectionChanged = delegate { };

        /// <summary>
		/// Provides a lock implementation for thread-safe base data access
		/// </summary>
		private ResourceLock _resourceLock;

        /// <summary>
        /// Used when analysis process didn't start at all.
        /// </summary>
        private string _analysisDidNotStartMessage;

        /// <summary>
		/// Holds the value of the IsRunsLast property.
		/// </summary>
		private bool _isRunsLast;

        /// <summary>
        /// Communicates to PreKey service.
        /// </summary>
        private Communicator<AnalysisClient> _preKeyCommunicator;

        /// <summary>
        /// Designates analysis process id.
        /// </summary>
        private Guid _analysisProcessGuid;

        /// <summary>
        /// Marks analysis process as successfully started.
        /// </summary>
        private bool _isActive;

        /// <summary>
        /// Provides lock mechanism for the IsAttached property.
        /// </summary>
        private ResourceLock _attachedFlagLock = new ReaderWriterResourceLock();

        /// <summary>
        /// Used to prevent an attempt to start multiple identical attachment procedures in multiple threads.
        /// </summary>
        private Mutex _attachProcedureMutex = new Mutex();

        /// <summary>
        /// Used to prevent an attempt to start multiple identical detachment procedures in multiple workItems.
        /// </summary>
        private Mutex _detachProcedureMutex = new Mutex();

        /// <summary>
        /// Synchronizes access to the debug log file.
        /// </summary>
        private Mutex _logFileLock = new Mutex();

        /// <summary>
        /// Endpoint to listen for updates from PreKey service.
        /// </summary>
        private ServiceHost _serviceHost;
        
        /// <summary>
        /// Endpoint to listen for updates from PreKey service (service's address).
        /// </summary>
        private string _serviceAddress;

        /// <summary>
        /// Endpoint to receive callbacks from PreKey service.
        /// </summary>
        private ServiceHost _callbackServiceHost;

        /// <summary>
        /// Endpoint to listen for updates from PreKey service.
        /// </summary>
        private string _callbackServiceAddress;

        /// <summary>
        /// The time at which the service host was opened.
        /// </summary>
        private DateTime _servingStartTimestamp;

        /// <summary>
        /// Provides an event to coordinate termination of service hosts.
        /// </summary>
        private EventWaitHandle _commsEvent;

        /// <summary>
        /// Provides monitor's remote client functionality.
        /// </summary>
        private AnalysisMonitorCallbackManager _analysisMonitorCallbackManager;

        /// <summary>
        /// Watches the analysis process for termination.
        /// </summary>
        private AnalysisProcessWatcher _processWatcher;

        /// <summary>
        /// Holds the value of the State property.
        /// </summary>
        private MonitorStates _state;

        /// <summary>
        /// Holds the value of the Status property.
        /// </summary>
        private string _status;

        /// <summary>
        /// Holds the value of the Progress property.
        /// </summary>
        private int _progress;

        /// <summary>
        /// Holds the value of IsAttached property.
        /// </summary>
        private bool _isAttached;

        /// <summary>
        /// A flag indicating that the PreKey is in the succeeded status
        /// </summary>
        private bool _isSucceeded;

        /// <summary>
        /// Contains logical evaluation of in-progress state.
        /// </summary>
        private bool _inProgress;

        /// <summary>
        /// A path to the generated log file.
        /// </summary>
        private string _logFileName;

        /// <summary>
        /// Constructs the monitor and sets up the PreKey file name to monitor.
        /// </summary>
        public AnalysisMonitorService(string fileName)
        {
            // Only the file name, lock, callback manager, state, message list and comms event are
            // set here; hosts, communicator and watcher are created later by Start or Attach and
            // can be null until then.
            FileName = fileName;
            _resourceLock = new ReaderWriterResourceLock();
            _analysisMonitorCallbackManager = new AnalysisMonitorCallbackManager(this);
            _state = MonitorStates.Unknown;
            _isAttached = false;
            Messages = new List<AnalysisMessage>();
            // Auto-reset, so one StartReporting call releases exactly one FinalizeUICommunications
            // wait and the signal is consumed by that wait.
            _commsEvent = new EventWaitHandle(false, EventResetMode.AutoReset);
        }

        /// <summary>
        /// Starts new analysis process for the current PreKey file.
        /// </summary>
        /// <param name="mode">Defines whether the analysis is pre or post process.</param>
        /// <param name="outputLevel">Defines output level mode for PreKey.</param>
        /// <param name="userName">User name under which the analysis will be performed.</param>
        /// <param name="userDomain">Domain name under which the user credentials are attempted for authentication.</param>
        /// <returns>True, if operation was completed successfully</returns>
        internal bool Start(AnalysisModes mode, AnalysisOptions outputLevel, string userName, string userDomain)
        {
            // Check if this monitor is active.
            if (IsActive)
            {
                DebugReport("Instance is already active for:\"{0}\"", FileName);
                return false;
            }

            AnalysisLauncherServiceClient launcherClient = null;
            var isCompleted = true;
            try
            {
                _analysisDidNotStartMessage = null;

                ResetDebugReport();

                // Clear all previous data and start new analysis
                ClearAll();

                // Ensure that the previous process watcher is disposed
                ReleaseAnalysisProcessWatcher();

                // Do nothing, if communications are disabled:
                if (!CyrarexGlobalConfig.Default.IsEnabledCommunications) 
                    return false;

                // Prepare a service host and specify the way we're going to listen for events from PreKey service.
                EnsureServiceHostOpen();

                // Create and send a message to UI's launcher to run PreKey.
                SendEvent(Starting);
                // The file name is quoted so paths with spaces stay one argument; unused switches
                // become empty strings, leaving extra spaces between arguments.
                string param = string.Format("\"{0}\" {1} {2}", FileName,
                                             mode == AnalysisModes.PostProcessing ? "-post" : string.Empty,
                                             outputLevel == AnalysisOptions.Detailed ? "-d" : string.Empty);
                launcherClient = ClientFactory.CreateClient(userDomain, userName);
				DebugReport("Requested PreKey analysis process with args: {0}", param);
                // Set before RunAnalysis so that a process that exits before reporting is
                // recognised by OnProcessExited as a failed start.
                State = MonitorStates.Analysis_AwaitingResponce;
                
                // On success the monitor stays active and ownership of final reporting moves to
                // the callbacks and the process watcher, so isCompleted is cleared to skip the
                // finally block's finishing path.
                if (launcherClient.RunAnalysis(out _analysisProcessGuid, param))
                {
                    IsActive = true;
                    // Only a successful launch clears this; every early return or exception leaves
                    // it true and makes the finally block finish the run.
                    isCompleted = false;
                    _processWatcher = new AnalysisProcessWatcher(_analysisProcessGuid, userName, userDomain, this);
                    _processWatcher.AddProcessExited(OnProcessExited);
                    _processWatcher.StartWatching();
                    return true;
                }
                AddAnalysisMessage(AnalysisMessageTypes.Error, -1, AnalysisExecutionEngineResources.Messages_Start_Error_Title, AnalysisExecutionEngineResources.Messages_Start_Failed_Launch);
                State = MonitorStates.FailedToExecute;
                _analysisDidNotStartMessage = AnalysisExecutionEngineResources.Messages_Start_Error_Message;
                return false;
            }
            catch (Exception ex)
            {
                AddAnalysisMessage(AnalysisMessageTypes.Error, -1, AnalysisExecutionEngineResources.Messages_Start_Error_Title, string.Format(AnalysisExecutionEngineResources.Messages_Start_Exception_Message, ex.Message));
                _analysisDidNotStartMessage = ex.Message;
                State = MonitorStates.FailedToExecute;
                ExceptionReport("Analysis Failed to start", ex);
                return false;
            }
            finally
            {
                try
                {
                    // Close can throw on a faulted channel; Abort is then used so the proxy is
                    // still torn down.
                    launcherClient?.Close();
                }
                catch
                {
                    try { launcherClient?.Abort(); } catch (Exception) { }
                }

                // Runs for every failure path and for the communications-disabled return, so UI
                // subscribers always get a Finishing event after Starting.
                if (isCompleted)
                {
                    SendEvent(Finishing);
                    SetFinalStatus();
                    ThreadingUtil.QueueWorkItem(FinalizeUICommunications, false);
                }
            }
        }

        /// <summary>
        /// Provides generic mechanism to stop a PreKey analysis process for the current PreKey file.
        /// </summary>
        internal void Stop()
        {
            if (IsActive)
            {
                try
                {
                    // Commands are queued on the communicator, so a failure to reach the server is
                    // not seen here; only errors while queuing are reported.
                    _preKeyCommunicator?.AddCommunicationTask(client => client.SetCommand(PreKey.AnalysisCommands.Stop));
                }
                catch (Exception ex)
                {
                    ExceptionReport("Analysis Failed to Stop", ex);
                }
            }
        }

        /// <summary>
        /// Provides LOCAL generic mechanism to pause a PreKey analysis process for the current PreKey file.
        /// </summary>
        internal void Pause()
        {
            if (IsActive)
            {
                try
                {
                    _preKeyCommunicator?.AddCommunicationTask(client => client.SetCommand(PreKey.AnalysisCommands.Pause));
                }
                catch (Exception ex)
                {
                    ExceptionReport("Analysis Failed to Pause", ex);
                }
            }
        }

        /// <summary>
        /// Provides LOCAL generic mechanism to resume a PreKey analysis process for the current PreKey file.
        /// </summary>
        internal void Resume()
        {
            if (IsActive)
            {
                try
                {
                    _preKeyCommunicator?.AddCommunicationTask(client => client.SetCommand(PreKey.AnalysisCommands.Resume));
                }
                catch (Exception ex)
                {
                    ExceptionReport("Analysis Failed to Resume", ex);
                }
            }
        }

        /// <summary>
        /// Starts monitoring the PreKey process for the current PreKey file.
        /// </summary>
        /// <param name="address">Provides communication point in time to evaluate the initial PreKey status.</param>
        internal void Attach(EndpointAddress address)
        {
            if (null == address)
                return;
            try
            {
                // Skip attachment for duplicate calling threads.
                if (!_attachProcedureMutex.WaitOne()) 
                    return;
                
                try
                {
                    // Skip attachment for duplicate sessions.
                    if (_preKeyCommunicator != null && _preKeyCommunicator.ServerAddress == address.Uri.AbsoluteUri)
                        return;

                    DebugReport("Attaching to App.Service at:\"{0}\"", address);

                    ClearAll();

                    // Setup named event callback service:
                    EnsureCallbackHostOpen();

                    // Prepare a service host and specify the way we're going to listen for events from PreKey service.
                    EnsureServiceHostOpen();

                    try
                    {
                        // Create a PreKey service channel factory:
                        EnsurePreKeyCommunicator(address.Uri.AbsoluteUri);

                        // Immediately obtain initial analysis status:
                        IsActive = true;
                        State = MonitorStates.Analysis_AwaitingResponce;
                        // The callback host must already be open because its address is passed to
                        // the server as the destination for reports.
                        _preKeyCommunicator.AddCommunicationTask(client => client.StartReporting(_callbackServiceAddress));
                    }
                    catch (Exception ex)
                    {
                        ExceptionReport(string.Format("Failed to connect to App.Service on <{0}>", address), ex);
                        IsActive = false;
                        SendEvent(Finishing);
                        State = MonitorStates.Analysis_FailedToConnect;
                    }
                    // Set even when connection failed, so a later Detach still runs and releases
                    // the hosts opened above.
                    IsAttached = true;
                }
                catch { }
                finally
                {
                    _attachProcedureMutex.ReleaseMutex();
                }
            }
            catch { }
        }

        /// <summary>
        /// Performs periodical announcing the monitor for UI entities (e.g. Dashboard, etc.) in order to let the UI know about its state.
        /// </summary>
        internal void AnnounceToUI()
        {
            if (IsServing)
            {
                DebugReport("Announce the monitor as \"{0}\" at:{1}", FileName, _serviceAddress);
                // Registration happens only while the host is open or opening, so a closed monitor
                // is never announced.
                ServiceDiscoverer.RegisterService(DiscoverableContracts.UI_AND_APP.ToString(), ServiceLauncher.GetAppPath(), _serviceAddress, FileName, this);
            }
        }

        /// <summary>
        /// Stops monitoring the PreKey process for the current PreKey file.
        /// </summary>
        /// <param name="isForced">Determines whether detaching is requested as forced termination procedure.</param>
        internal void Detach(bool isForced = false)
        {
            // Detach does nothing unless Attach ran, so monitors started only via Start are not
            // torn down here.
            if (!IsAttached)
                return;

            try
            {
                // Skip detachment for duplicate calling threads.
                if (!_detachProcedureMutex.WaitOne(0)) 
                    return;

                try
                {
                    if (isForced)
                        DebugReport("Detaching Forced...");
                    else
                        DebugReport("Detaching...");

                    // Detach from App.Service
                    if (_preKeyCommunicator != null)
                    {
                        DebugReport("i>Send StopReporting to App.Service");

                        // A normal detach only records disconnection locally; only a forced detach
                        // asks the server to stop reporting and waits up to 5000 ms for that
                        // request to go out.
                        if (!isForced)
                        {
                            State = MonitorStates.Analysis_Disconnected;
                            SetFinalStatus();
                        }
                        else
                        {
                            _preKeyCommunicator.AddCommunicationTask(client => client.StopReporting());
                            _preKeyCommunicator.WaitForAllCommunicationsToFinish(5000);
                        }

                        ClosePreKeyCommunicator();
                    }

                    // Ensure that the preceding process watcher is disposed
                    ReleaseAnalysisProcessWatcher();

                    CloseCallbackHost();

                    // Queued so the caller is not blocked by the client wait in
                    // FinalizeUICommunications.
                    ThreadingUtil.QueueWorkItem(FinalizeUICommunications, isForced);

                    // Cleared after the hosts are released; setting it false detaches the monitor
                    // from AnalysisManager.
                    IsActive = false;

                    if (!isForced)
                        SendEvent(Finishing);
                }
                catch (Exception ex)
                {
                    ExceptionReport("Analysis Failed to Detach", ex);
                }
                finally
                {
                    // Cleared in finally so a failed detach does not leave the monitor marked
                    // attached forever.
                    IsAttached = false;
                    _detachProcedureMutex.ReleaseMutex();
                }
            }
            catch { }
        }

        /// <summary>
        /// Gets read lock to access monitor's properties safely.
        /// </summary>
        public IDisposable WaitToRead()
        {
            return _resourceLock.WaitToRead();
        }

        /// <summary>
        /// Restores some of previous monitored information from the database.
        /// </summary>
        internal void Restore(MonitorStates state, string status, IEnumerable<AnalysisMessage> messages)
        {
            if (IsActive)
                return;

            // Fields are written directly under the lock, so no change events or callbacks fire
            // for restored values.
            using (_resourceLock.WaitToWrite())
            {
                // Running, paused or awaiting states stored earlier cannot still hold after a
                // reload, so they are restored as Unknown with an empty status.
                if (state == MonitorStates.Analysis_AwaitingResponce 
                    || state == MonitorStates.Analysis_FailedToConnect 
                    || state == MonitorStates.Paused
                    || state == MonitorStates.Running
                    || state == MonitorStates.RunningWarnings)
                {
                    state = MonitorStates.Unknown;
                    status = string.Empty;
                }

                _state = state;
                _status = status;

                // Restored messages are added only when none exist, so data received in this
                // session is not overwritten or duplicated.
                if (Messages.Count == 0)
                    Messages.AddRange(messages);
            }
        }

        /// <summary>
        /// Resets analysis monitor to the so-called "pre-launch" state.
        /// </summary>
        internal void Reset()
        {
            if (IsActive)
                return;

            State = MonitorStates.Unknown;
            Status = string.Empty;
            ResetMessagesCollection();
        }

        /// <summary>
        /// Marks the analysis status as out-dated.
        /// </summary>
        internal void MarkAsOutOfDate()
        {
            if (IsActive)
                return;

            State = MonitorStates.RerunRequired;
        }

        /// <summary>
        /// Provides mechanism for monitor cleanup when it is no longer needed.
        /// </summary>
        void IDisposable.Dispose()
        {
            DebugReport("Disposing...");
            // Detach returns at once unless the monitor was attached.
            Detach(false);
            ReleaseAnalysisProcessWatcher();
            try { SendEvent(Disposed); }
            catch (Exception ex) { ExceptionReport("Error notifying monitor disposal", ex); }
            IsDisposed = true;
        }

        /// <summary>
        /// Invokes the <see cref="IDisposable.Dispose"/> of this instance.
        /// </summary>
        public void Dispose()
        {
            ((IDisposable)this).Dispose();
        }

        public void AnalysisFinished()
        {
            try
            {
                DebugReport("PreKey callback<- Analysis finished");
                // Clearing IsActive here detaches the monitor from AnalysisManager before the
                // final status is computed.
                IsActive = false;
                SendEvent(Finishing);
                SetFinalStatus();

                // Only the communicator is closed; hosts are left to FinalizeUICommunications,
                // which this path does not queue.
                ClosePreKeyCommunicator();
            }
            catch (Exception ex)
            {
                ExceptionReport("Fail: callback", ex);
            }
        }

        public void SetState(PKAnalysisStates state)
        {
            try
            {
                DebugReport("PreKey callback<- statesChanged to {0}", state);
                // The callback state is cast directly, so the two enums must keep matching numeric
                // values.
                State = (MonitorStates) state;
            }
            catch (Exception ex)
            {
                ExceptionReport("Fail: callback", ex);
            }
        }

        public void SetProgress(int progress)
        {
            try
            {
                DebugReport("PreKey callback<- progressChangedTo {0}", progress);
                // Progress updates are deduplicated by the setter, but Updated is raised for every
                // callback.
                Progress = progress;
                SendEvent(Updated);
            }
            catch (Exception ex)
            {
                ExceptionReport("Fail:  n", ex);
            }
        }

        public void SetStatus(string status)
        {
            try
            {
                DebugReport("PreKey callback<- statusChanged to {0}", status);
                Status = status;
                SendEvent(Updated);
            }
            catch (Exception ex)
            {
                ExceptionReport("Fail: callback", ex);
            }
        }

        public void AddMessage(PKAnalysisMessageTypes type, string message, string source, int line)
        {
            try
            {
                DebugReport("PreKey callback<- messageReceived \"{0}:{1}\":{2} at \"{3}\"", type, message, source, line);
                // The callback message type is cast directly, so both enums must keep matching
                // numeric values.
                AddAnalysisMessage((AnalysisMessageTypes)type, line, source, message);
            }
            catch (Exception ex)
            {
                ExceptionReport("Fail: callback", ex);
            }
        }

        public void ClearMessages()
        {
            try
            {
                DebugReport("PreKey callback<- clearMessages");
                ResetMessagesCollection();
            }
            catch (Exception ex)
            {
                ExceptionReport("Fail: callback", ex);
            }
        }

        /// <summary>
        /// The procedure prepares local PreKey analysis monitor and initializes its state and history for the incoming client connection.
        /// </summary>
        /// <param name="callbackEndpointAddress">A local PreKey address at which report must be started, so a client can receive analysis monitor behaviors.</param>
        public void StartReporting(string callbackEndpointAddress)
        {
            try
            {
                // check for duplicate calls
                if (_analysisMonitorCallbackManager.IsRegistered(callbackEndpointAddress)) 
                    return;

                DebugReport("StartReporting on:{0}", callbackEndpointAddress);

                // Stricktly ordered execution flow
                using (_resourceLock.WaitToWrite())
                {
                    DebugReport("PreKey callback<- StartReporting");

                    // Notify the comms event about new client connection and possible termination and free client closure routine.
                    _commsEvent.Set();

                    // Add the callback channel to the list of reported objects.
                    _analysisMonitorCallbackManager.RegisterClient(callbackEndpointAddress); 

                    // Communicate to the client the actual monitoring elements:
                    try
                    {
                        DebugReport("PreKey callback<- communicating element (State, Status, Messages, Progress) to: {0}", callbackEndpointAddress);
                        _analysisMonitorCallbackManager.SetMonitorState(_state, callbackEndpointAddress);     // monitoring - STATE
                        _analysisMonitorCallbackManager.ClearMessages(callbackEndpointAddress);               // monitoring - CLEAR MESSAGES
                        // While awaiting a response there is no meaningful status, progress or
                        // messages yet, so only state and a clear are sent.
                        if (_state != MonitorStates.Analysis_AwaitingResponce)
                        {
                            _analysisMonitorCallbackManager.SetStatus(_status, callbackEndpointAddress);         // monitoring - STATUS
                            _analysisMonitorCallbackManager.SetProgress(_progress, callbackEndpointAddress);     // monitoring - PROGRESS
                            // Enumerated under the write lock, so no message can be added while
                            // this client receives the history.
                            foreach (var item in Messages)                                                       // monitoring - PREKEY MESSAGES
                                _analysisMonitorCallbackManager.AddMessage(item.Type, item.Message, item.Location,
                                                                           item.LineNumber, callbackEndpointAddress);
                        }
                    }
                    catch (Exception ex)
                    {
                        ExceptionReport("Failed communicating PreKey history to the client.", ex);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionReport(string.Format("PreKey callback<- Bad report channel {0}", callbackEndpointAddress), ex);
            }
        }
                
        /// <summary>
        /// Handler of analysis host process death.
        /// </summary>
        /// <param name="sender">Instance of a AnalysisProcessWatcher class, that reported process termination.</param>
        /// <param name="args">Process termination arguments.</param>
        private void OnProcessExited(object sender, MessageEventArgs args)
        {
            // Do not watch anymore:
            ReleaseAnalysisProcessWatcher();

            // Look up error code for well-known error logic
            if (IsKnownAnalysisProcessExitCode(args.GetCode()))
            {
                // A known exit code while still awaiting a response means the process ended before
                // reporting, so it is treated as a failed start.
                if (MonitorStates.Analysis_AwaitingResponce == State)
                {
                    AddAnalysisMessage(AnalysisMessageTypes.Error, -1, AnalysisExecutionEngineResources.Messages_Start_Error_Title, string.Format(AnalysisExecutionEngineResources.Messages_Exit_Failed_Start, GetAnalysisExitCodeMessage(args.GetCode())));
                    State = MonitorStates.Analysis_FailedToConnect;
                    _analysisDidNotStartMessage = GetAnalysisExitCodeMessage(args.GetCode());
                }
                else if (IsAttached)
                    return;
            }
            else
            {
                // Any code outside PreKey.ExitCodes is treated as an abnormal termination, and the
                // raw code is shown to the user.
                AddAnalysisMessage(AnalysisMessageTypes.Error, -1, AnalysisExecutionEngineResources.Messages_Start_Error_Title, string.Format(AnalysisExecutionEngineResources.Messages_Exit_Terminated, args.GetCode()));
                State = MonitorStates.FailedToExecute;
                _analysisDidNotStartMessage = AnalysisExecutionEngineResources.Messages_Exit_Failure;
                if (args.HasMessage())
                    _analysisDidNotStartMessage += string.Format(AnalysisExecutionEngineResources.Messages_Exit_Failure_Info, args.GetMessage());
            }

            // The final status is set before Finishing is raised so handlers of Finishing read the
            // final text.
            SetFinalStatus();
            SendEvent(Finishing);
            // Queued because FinalizeUICommunications can block for up to 70 s (10 s connection
            // wait plus 60 s disconnect wait).
            ThreadingUtil.QueueWorkItem(FinalizeUICommunications, false);
        }

        /// <summary>
        /// Called when the callback service host is faulted.
        /// </summary>
        private void OnCallbackServiceHostFaulted(object o, EventArgs eventArgs)
        {
            DebugReport("WARNING: CALLBACK SERVICEHOST has become FAULTED, going to abort and reopen");
            // The faulted host is dropped first so EnsureCallbackHostOpen creates a new one with a
            // new address.
            AbortCallbackHost();

            // Without a communicator there is no server to send the new address to, so the host
            // stays closed until the next attach.
            if (_preKeyCommunicator == null)
            {
                DebugReport("Callback Host FAULT was NOT recovered because the communicator is not online at this moment.");
                return;
            }

            try
            {
                DebugReport("PreKey Report: DISCONNECTED, attempting to recover");
                EnsureCallbackHostOpen();
                // The new callback address must be re-sent because the server still holds the
                // address of the aborted host.
                _preKeyCommunicator.AddCommunicationTask(client => client.StartReporting(_callbackServiceAddress));
                DebugReport("PreKey Callback Host FAULT RECOVERED");
            }
            catch (Exception ex)
            {
                ExceptionReport("Failure: PreKey Callback Host Faulted Recovery", ex);
            }
        }

        /// <summary>
        /// This method is executed when the service host is opened.
        /// </summary>
        private void OnServiceHostOpened(object sender, EventArgs e)
        {
            AnnounceToUI();
        }

        /// <summary>
        /// Called when the service host is faulted.
        /// </summary>
        private void OnServiceHostFaulted(object o, EventArgs eventArgs)
        {
            DebugReport("WARNING: Service Host has become FAULTED, going to abort and reopen");
            AbortServiceHost();

            try
            {
                DebugReport("Dashboard Discovery Service: DISCONNECTED, attempting to recover");
                EnsureServiceHostOpen();
                DebugReport("Dashboard Discovery Service: RECOVERED");
            }
            catch (Exception ex)
            {
                ExceptionReport("Failure: DashboardDiscoveryServiceFaulted", ex);
            }
        }

        /// <summary>
        /// Provides PreKey application's exited codes messages.
        /// </summary>
        /// <param name="exitCode">An exit code, returned from PreKey</param>
        /// <returns>Human readable error message, which explains error as thoroughly as it can.</returns>
        private string GetAnalysisExitCodeMessage(int exitCode)
        {
            // The cast never fails; a value without a case falls through to the unknown-code
            // message that shows the raw number.
            PreKey.ExitCodes er = (PreKey.ExitCodes)exitCode;

	        switch (er)
            {
                case PreKey.ExitCodes.PreKeyArgumentExpected: 
	                return AnalysisExecutionEngineResources.FailingExitCode_Command_Line_NULL;
                    
				case PreKey.ExitCodes.PreKeyInvalidCMDLineArg: 
                    return AnalysisExecutionEngineResources.FailingExitCode_InvalidCMDLineParam;
		        
				case PreKey.ExitCodes.PreKeyInvalidCMDLineMCOption: 
                    return AnalysisExecutionEngineResources.FailingExitCode_InvOption ;


				case PreKey.ExitCodes.PreKeyInvalidCMDLineMCOptionCombination: 
                    return AnalysisExecutionEngineResources.FailingExitCode_InvOptionCombination;
            
				case PreKey.ExitCodes.PreKeyInvalidControlFileORSystemsFile: 
                    return AnalysisExecutionEngineResources.FailingExitCode_InvControlFileORSysFile ;
            
				case PreKey.ExitCodes.PreKeyNoFile: 
                    return AnalysisExecutionEngineResources.FailingExitCode_FileDoesNotExist ;
            
		        case PreKey.ExitCodes.PreKeyCouldNotOpenFile: 
                    return AnalysisExecutionEngineResources.FailingExitCode_CouldNotOpen;
            
		        case PreKey.ExitCodes.PreKeyCorruptedErrorFile: 
                    return AnalysisExecutionEngineResources.FailingExitCode_CorruptedError;
            
		        case PreKey.ExitCodes.PreKeyProblemsCreatingGeometryFile: 
                    return AnalysisExecutionEngineResources.FailingExitCode_ProblemwithCreatingGeoFile;

		        case PreKey.ExitCodes.PreKeyCorruptedDataforRegenerationOfInitialVelocity: 
                    return AnalysisExecutionEngineResources.FailingExitCode_CorruptedInitVelocity ;

		        case PreKey.ExitCodes.PreKeyArrayStructureEmpty: 
                    return AnalysisExecutionEngineResources.FailingExitCode_ArrayStructEmpty ;

		        case PreKey.ExitCodes.PreKeyInsufficientMemoryForMeshing: 
                    return AnalysisExecutionEngineResources.FailingExitCode_satufing_problem ;
    
                case PreKey.ExitCodes.PreKeyLessThanMinimumNumberOfElements: 
	                return AnalysisExecutionEngineResources.FailingExitCode_LessNoOfElements ;

		        case PreKey.ExitCodes.PreKeyInvalidSurfaceParametersForAnalysisType: 
                    return AnalysisExecutionEngineResources.FailingExitCode_Invalid_Surface_Param_Analysis_Type;
    
		        case PreKey.ExitCodes.PreKeyDatabaseContainsNoPipelines: 
                    return AnalysisExecutionEngineResources.FailingExitCode_DBContainNoPipelines;

		        case PreKey.ExitCodes.PreKeyDatabaseContainsNoElements: 
                    return AnalysisExecutionEngineResources.FailingExitCode_DBContainsNoElements;

		        case PreKey.ExitCodes.PreKeyNotEnoughMemory: 
                    return AnalysisExecutionEngineResources.FailingExitCode_NotEnoughMemory ;

		        case PreKey.ExitCodes.PreKeyCorruptedPreKeyFile: 
                    return AnalysisExecutionEngineResources.FailingExitCode_CorruptedPreKeyFile ;

		        case PreKey.ExitCodes.PreKeyFailureToAccessTheInternalDatabaseOfAProject: 
                    return AnalysisExecutionEngineResources.FailingExitCode_FailureToAccessDatabaseOfProject;

		        case PreKey.ExitCodes.PreKeyFailureToConnectToTheSQLiteDB: 
                    return AnalysisExecutionEngineResources.FailingExitCode_FailureToConnectToSQLDB ;
                    
		        case PreKey.ExitCodes.PreKeyFailureToDisconnectFromTheSQLiteDB: 
            	    return AnalysisExecutionEngineResources.FailingExitCode_FailureToDisconnectToSQLDB ;
                    
		        case PreKey.ExitCodes.PreKeyErrorDuringReadingFromAModelDatabase: 
                    return AnalysisExecutionEngineResources.FailingExitCode_ErrorDuringReadingFromModelDB;
                    
		        case PreKey.ExitCodes.PreKeyErrorDuringWritingToAModelDatabase: 
                    return AnalysisExecutionEngineResources.FailingExitCode_ErrorDuringWritingToModelDB;

		        case PreKey.ExitCodes.PreKeyFailedToDisconnectFromTheDBBeforeRebuild: 
                    return AnalysisExecutionEngineResources.FailingExitCode_FailedToDisConnectDBBeforeRebuild ;

		        case PreKey.ExitCodes.PreKeyFailedToConnectToTheDBAfterRebuild: 
                    return AnalysisExecutionEngineResources.FailingExitCode_FailedToConnectDBAfterRebuild;
                    
            	case PreKey.ExitCodes.PreKeyFailedToConnectToTheDB: 
		            return AnalysisExecutionEngineResources.FailingExitCode_FailureToConnectToDB ;
            												
            	case PreKey.ExitCodes.PreKeyFailedToCreateDir: 
		            return AnalysisExecutionEngineResources.FailingExitCode_FailedToCreateDir;
            
	            case PreKey.ExitCodes.PreKeyFailedToDisConnectToTheDB: 
		            return AnalysisExecutionEngineResources.FailingExitCode_FailureToDisconnectToDB ;

	            case PreKey.ExitCodes.PreKeyFailedToReconnectForTheDB: 
                    return AnalysisExecutionEngineResources.FailingExitCode_FailedToReconnectToDB ;
                    
            	case PreKey.ExitCodes.PreKeyTheModelDoesNotContainRDEFLid: 
		            return AnalysisExecutionEngineResources.FailingExitCode_ModelNotContainRDEFLid;
                    
	            case PreKey.ExitCodes.PreKeyDuplicatedID: 
		            return AnalysisExecutionEngineResources.FailingExitCode_DuplicatedID ;
            
            	case PreKey.ExitCodes.PreKeyCorruptedXTFFile: 
		            return AnalysisExecutionEngineResources.FailingExitCode_CorruptedXTFFile ;
            
	            case PreKey.ExitCodes.PreKeyXTFContainsNoNodes: 
		            return AnalysisExecutionEngineResources.FailingExitCode_XTFContainsNoNodes;

	            case PreKey.ExitCodes.PreKeyXTFContainsNoElements: 
		            return AnalysisExecutionEngineResources.FailingExitCode_XTFContainsNoElements;
            
            	case PreKey.ExitCodes.PreKeyIncompleteXTF: 
		            return AnalysisExecutionEngineResources.FailingExitCode_IncompleteXTF ;

	            case PreKey.ExitCodes.PreKeyFailedToGenerateRestartFile: 
		            return AnalysisExecutionEngineResources.FailingExitCode_FailToGenerateRestartFile;
            
            	case PreKey.ExitCodes.PreKeyFailedToUpdateMCI: 
		            return AnalysisExecutionEngineResources.FailingExitCode_FailedToUpdateMCI ;
            
	            case PreKey.ExitCodes.PreKeyFailedToGenerateXTFFile: 
		            return AnalysisExecutionEngineResources.FailingExitCode_FailedOnGeneratingXTF;
            
            	case PreKey.ExitCodes.PreKeyFailedToGenerateRPTFile: 
		            return AnalysisExecutionEngineResources.FailingExitCode_FailedOnGeneratingRPT;

	            case PreKey.ExitCodes.PreKeyFailedToConnectToTheInputXTFDB: 
                    return AnalysisExecutionEngineResources.FailingExitCode_FailedToConnectInputXTFDB;
            
            	case PreKey.ExitCodes.PreKeyFailedToDisconnectFromTheInputXTFDB: 
                    return AnalysisExecutionEngineResources.FailingExitCode_FailedToDisConnectInputXTFDB;
            
	            case PreKey.ExitCodes.PreKeyNoDataInQualFile: 
		            return AnalysisExecutionEngineResources.FailingExitCode_NoDataInQualFile ;
            
            	case PreKey.ExitCodes.PreKeyCriticalErrorInPreLCCalcV2: 
                    return AnalysisExecutionEngineResources.FailingExitCode_CriticalErrorInPreLCCalcV2 ;
    
	            case PreKey.ExitCodes.PreKeyViolationOfExtentRanges: 
		            return AnalysisExecutionEngineResources.FailingExitCode_ViolationOfExtentRanges;
            
            	case PreKey.ExitCodes.PreKeyNotEnoughEnergyForAnalysis: 
                    return AnalysisExecutionEngineResources.FailingExitCode_NotEnoughEnergyForAnalysis;
            
	            case PreKey.ExitCodes.PreKeyFailedToGenerateGeneratorOutputData: 
		            return AnalysisExecutionEngineResources.FailingExitCode_FailedToGenerateGeneratorData;
            
            	case PreKey.ExitCodes.PreKeyTheModelContainsNoNodes: 
		            return AnalysisExecutionEngineResources.FailingExitCode_ModelContainsNoNodes ;
        }

            // Reached for any value not matched above, including values defined in the enum but
            // without a case.
            return string.Format(AnalysisExecutionEngineResources.FailingExitCode_UnknownCode, exitCode);
        }

        /// <summary>
        /// Discriminates known exit codes from unknown codes.
        /// </summary>
        /// <param name="exitCode">An <see cref="Int32"/> value representing process exit code.</param>
        /// <returns>Returns "true" if <paramref name="exitCode"/> is among all known codes.</returns>
        private bool IsKnownAnalysisProcessExitCode(int exitCode)
        {
            // Compares against every defined enum value, so adding a value to PreKey.ExitCodes
            // changes which codes take the known-code path.
            if (EnumHelper.GetEnumValues<PreKey.ExitCodes>().Cast<int>().Contains(exitCode))
                return true;
            return false;
        }

        /// <summary>
        /// Checks the state of the service host opening service host if it is required.
        /// </summary>
        private void EnsureServiceHostOpen()
        {
            try
            {
                if(!IsServing)
                {
                    CreateServiceHost();
                    // The timestamp starts the 10000 ms client connection window measured in
                    // FinalizeUICommunications; it only changes when a new host is created.
                    this._servingStartTimestamp = DateTime.Now;
                }
            }
            catch (Exception ex)
            {
                ExceptionReport("Failure: EnsureServiceHostOpen", ex);
            }
        }

        /// <summary>
        /// Opening service host if it is required.
        /// </summary>
        private void CreateServiceHost()
        {
            if (!CyrarexGlobalConfig.Default.IsEnabledCommunications)
                return;

            // 1. Create and open service host:
            _serviceHost = new ServiceHost(this);
            _serviceHost.Faulted += OnServiceHostFaulted;
            _serviceHost.Opened += OnServiceHostOpened;

            // A new GUID per host keeps each monitor, and each reopened host, at a distinct
            // address.
            _serviceAddress = String.Format( SERVICE_ADDRESS + "{0}", Guid.NewGuid());

            _serviceHost.AddServiceEndpoint(typeof(IMonitorService), CyrarexGlobalConfig.Default.GetCommunicationBinding(), _serviceAddress);
            
            var serviceDiscoveryBehavior = new ServiceDiscoveryBehavior();
            _serviceHost.Description.Behaviors.Add(serviceDiscoveryBehavior);
            // Mono has no UDP discovery; there AnnounceToUI's registration is how UIs find the monitor.
            if (!ServiceLauncher.IsMono())
            {
                _serviceHost.AddServiceEndpoint(new UdpDiscoveryEndpoint());
                serviceDiscoveryBehavior.AnnouncementEndpoints.Add(new UdpAnnouncementEndpoint());
            }

            var edb = new EndpointDiscoveryBehavior();
            // The model file path is the discovery scope, so UI clients can look up the monitor
            // for a given file.
            edb.Scopes.Add(new System.Uri(FileName));
            // The behaviour is added to all endpoints present at this point, including the UDP
            // discovery endpoint.
            foreach (var se in _serviceHost.Description.Endpoints)
                se.Behaviors.Add(edb);

            DebugReport("Opening Analysis monitor service at <{0}>...", _serviceAddress);

            _serviceHost.Open();
            if (IsServing)
            {
                DebugReport("Analysis monitor service SUCCESSFULLY opened.");
            }
            else
            {
                DebugReport(">> Skipping service announce because host state is not 'Opened'.");
            }
        }

        /// <summary>
        /// Closing service host if it is banged.
        /// </summary>
        private void CloseServiceHost()
        {
            if (_serviceHost != null)
            {
                // Handlers are removed before closing so a fault during close does not trigger the
                // reopen logic.
                _serviceHost.Opened -= OnServiceHostOpened;
                _serviceHost.Faulted -= OnServiceHostFaulted;
                try
                {
                    DebugReport("Closing Service Host...");
                    _serviceHost.Close();
                    ServiceDiscoverer.UnregisterService(DiscoverableContracts.UI_AND_APP.ToString(), ServiceLauncher.GetAppPath(), _serviceAddress, FileName, this);
                }
                catch (Exception ex)
                {
                    ExceptionReport("Closing Service Host...Error", ex);
                    AbortServiceHost();
                }
                finally
                {
                    // Reset in finally so IsServing reports false and the next ensure call builds
                    // a new host.
                    _serviceHost = null;
                    _serviceAddress = String.Empty;
                }
            }
        }

        /// <summary>
        /// Aborting service host if it is banged.
        /// </summary>
        private void AbortServiceHost()
        {
            if (_serviceHost != null)
            {
                // This logs the callback address, not the service address of the host being
                // aborted.
                DebugReport("Aborting Service Host ({0})...", _callbackServiceAddress);
                _serviceHost.Opened -= OnServiceHostOpened;
                _serviceHost.Faulted -= OnServiceHostFaulted;
                try
                {
                    _serviceHost.Abort();
                    ServiceDiscoverer.UnregisterService(DiscoverableContracts.UI_AND_APP.ToString(), ServiceLauncher.GetAppPath(), _serviceAddress, FileName, this);
                }
                catch
                {
                }
                finally
                {
                    _serviceHost = null;
                    _serviceAddress = String.Empty;
                }
            }
        }

        /// <summary>
        /// Checks the state of the service host and opening service host if it is required.
        /// </summary>
        private void EnsureCallbackHostOpen()
        {
            try
            {
                // A host that is closing, closed or faulted is replaced, not reopened, since a
                // closed communication object cannot be opened again.
                if (_callbackServiceHost == null || (CommunicationState.Opening != _callbackServiceHost.State && CommunicationState.Opened != _callbackServiceHost.State))
                {
                    CreateCallbackHost();
                }
            }
            catch (Exception ex)
            {
                ExceptionReport("Failure: EnsureCallbackHostOpen", ex);
            }
        }

        /// <summary>
        /// Opening service host if it is required.
        /// </summary>
        private void CreateCallbackHost()
        {
            if (!CyrarexGlobalConfig.Default.IsEnabledCommunications)
                return;

            _callbackServiceHost = new ServiceHost(this);
            _callbackServiceHost.Faulted += OnCallbackServiceHostFaulted;

            _callbackServiceAddress = String.Format(CALLBACK_ADDRESS + "{0}", Guid.NewGuid());
            _callbackServiceHost.AddServiceEndpoint(typeof(IAnalysisCallbackService), CyrarexGlobalConfig.Default.GetCommunicationBinding(), _callbackServiceAddress);

            DebugReport("PreKey callback host <- Opening at \"{0}\"...", _callbackServiceAddress);
            _callbackServiceHost.Open();

            if (_callbackServiceHost.State == CommunicationState.Opened || _callbackServiceHost.State == CommunicationState.Opening)
            {
                DebugReport("PreKey callback host <- OPENED.");
            }
            else
                DebugReport("PreKey callback host <- SKIPPING the open, as it's in not a valid state.");
        }

        /// <summary>
        /// Closing service host if it is banged.
        /// </summary>
        private void CloseCallbackHost()
        {
            if (_callbackServiceHost != null)
            {
                DebugReport("PreKey callback host <- CLOSING at {0}...", _callbackServiceAddress);
                _callbackServiceHost.Faulted -= OnCallbackServiceHostFaulted;
                try
                {
                    _callbackServiceHost.Close();
                }
                catch (Exception ex)
                {
                    ExceptionReport("PreKey callback host <- CLOSING ERROR", ex);
                    AbortCallbackHost();
                }
                finally
                {
                    _callbackServiceHost = null;
                    // Clearing the address means any later StartReporting request must come after
                    // a new host is created.
                    _callbackServiceAddress = null;
                }
            }
        }

        /// <summary>
        /// Aborting service host if it is banged.
        /// </summary>
        private void AbortCallbackHost()
        {
            if (_callbackServiceHost != null)
            {
                DebugReport("PreKey callback host <- ABORTING at {0}...", _callbackServiceAddress);
                _callbackServiceHost.Faulted -= OnCallbackServiceHostFaulted;
                try
                {
                    _callbackServiceHost.Abort();
                }
                catch
                {
                }
                finally
                {
                    _callbackServiceHost = null;
                    _callbackServiceAddress = null;
                }
            }
        }
        
        /// <summary>
        /// Ensures that all required parameters are set for <see cref="_preKeyCommunicator"/> field and "<paramref name="preKeyAddress"/>" is respected as target endpoint address.
        /// </summary>
        /// <param name="preKeyAddress">Specifies the target endpoint address.</param>
        private void EnsurePreKeyCommunicator(string preKeyAddress)
        {
            // An existing communicator is retargeted instead of recreated; with communications
            // disabled none is created and the later call on it throws, which Attach reports as a
            // failed connection.
            if (null == _preKeyCommunicator)
            {
                if (CyrarexGlobalConfig.Default.IsEnabledCommunications)
                    _preKeyCommunicator = new Communicator<AnalysisClient>(preKeyAddress, address => new AnalysisClient(CyrarexGlobalConfig.Default.GetCommunicationBinding(), address), this);
            }
            else
                _preKeyCommunicator.ServerAddress = preKeyAddress;
        }

        /// <summary>
        /// Closes the PreKey service proxy if it is still opened and "lazy" and rids the <see cref="_preKeyCommunicator"/> field.
        /// </summary>
        private void ClosePreKeyCommunicator()
        {
            try
            {
                if (_preKeyCommunicator != null)
                {
                    DebugReport("Closing: {0}", _preKeyCommunicator.ServerAddress);
                    _preKeyCommunicator.Dispose();
                }
            }
            catch (Exception ex)
            {
                ExceptionReport("Failure: ClosePreKeyCommunicator", ex);
            }
            finally
            {
                // Set to null even when Dispose throws, so Stop, Pause and Resume become no-ops
                // afterwards.
                _preKeyCommunicator = null;
            }
        }

        /// <summary>
        /// Coordinates termination of service hosts and waits a predetermined amount of time or until all clients are terminated or confirm their termination.
        /// </summary>
        /// <param name="isForced">The flag indicates termination type.</param>
        /// <remarks>
        /// If <paramref name="isForced"/> is true than the host are counted on that the monitor already sent command to terminate and stop monitoring.
        /// </remarks>
        internal void FinalizeUICommunications(bool isForced)
        {
            // Establish remaining time until service host timeout expires
            var remain = TimeSpan.FromMilliseconds(CLIENT_CONNECTION_WAIT_TIMEOUT) - (DateTime.Now - _servingStartTimestamp);
            // Clamped at zero so a host opened more than 10000 ms ago makes WaitOne return at once
            // instead of receiving a negative span. Example: opened 4000 ms ago leaves 6000 ms;
            // opened 12000 ms ago leaves 0.
            if (remain.TotalMilliseconds <= 0)
                remain = TimeSpan.FromMilliseconds(0d);

            DebugReport("Closing the service hosts only when LC shows up, or after LC connection timeout...");
            // Returns true only if a client called StartReporting within the remaining window;
            // otherwise the hosts are closed without notifying any client.
            if (_commsEvent.WaitOne(remain))
            {
                if (_analysisMonitorCallbackManager.HasClients())
                {
                    // Before terminating client in soft manner notify it about future termination
                    _analysisMonitorCallbackManager.NotifyAnalysisFinished(null);
                    // Waits up to CLIENT_DISCONNECT_WAIT_TIMEOUT (60000 ms) for clients to finish;
                    // on timeout the clients are unregistered and the host closed regardless.
                    if (!_analysisMonitorCallbackManager.WaitForCompletion(CLIENT_DISCONNECT_WAIT_TIMEOUT)) // Wait the specific amount of time for client to be terminated and then...
                        DebugReport("LC timeout, got to abort the service hosts anyway.");
                    _analysisMonitorCallbackManager.UnregisterAll();
                }
            }
            else
                DebugReport("Closing the service hosts due to LC connection timeout.");

            // ...Now close the service host.
            CloseServiceHost();
            // A forced detach does not raise Finished, matching Detach, which also skips Finishing
            // when forced.
            if (!isForced)
                SendEvent(Finished);
        }

        /// <summary>
        /// Sends the specific event.
        /// </summary>
        /// <param name="event">An event handler to invoke.</param>
        private void SendEvent(EventHandler @event)
        {
            // Every event is initialised with an empty delegate, so this check only guards against
            // a handler list being emptied by removal.
            if (null != @event) @event(this, EventArgs.Empty);
        }

        /// <summary>
        /// Generates a summary message for successful or unsuccessful analysis depending on error or warning counts and amends the base status with it..
        /// </summary>
        private void SetFinalStatus()
        {
            int errorCounter = 0,
                warningCounter = 0;
            var message = string.Empty;

            using (_resourceLock.WaitToRead())
            {
                // Counted under the read lock because callbacks can add messages from other
                // threads while the status is being built.
                errorCounter = Messages.Count(e => e.Type == AnalysisMessageTypes.Error);
                warningCounter = Messages.Count(e => e.Type == AnalysisMessageTypes.Warning);
            }

            // Read through the State property, which takes its own read lock, so this happens
            // after the counting lock has been released rather than nested inside it.
            switch (State)
            {
                case MonitorStates.Analysis_FailedToConnect:
                case MonitorStates.Analysis_AwaitingResponce:
                    // AwaitingResponce at finish means the process never reported back, so it is
                    // folded into FailedToConnect before the status text is built.
                    State = MonitorStates.Analysis_FailedToConnect;
                    message = "Application communications have failed";
                    if (!string.IsNullOrWhiteSpace(_analysisDidNotStartMessage))
                        message += string.Format(" - {0}", _analysisDidNotStartMessage);
                    break;
                case MonitorStates.Analysis_Disconnected:
                    message = "Stopped monitoring Analysis";
                    break;
                case MonitorStates.Failed:
                    message = "Analysis failed";
                    break;
                case MonitorStates.FailedToExecute:
                    message = AnalysisExecutionEngineResources.MonitorStates_FailedToExecute;
                    if (!string.IsNullOrWhiteSpace(_analysisDidNotStartMessage))
                        message += string.Format(" - {0}", _analysisDidNotStartMessage);
                    break;
                case MonitorStates.NoLicense:
                    message = " - no license";
                    break;
                case MonitorStates.Stopped:
                    message = "Analysis has been stopped manually";
                    break;
                case MonitorStates.Succeeded:
                case MonitorStates.SucceededWarnings:
                    message = AnalysisExecutionEngineResources.MonitorStates_Succeeded;
                    break;
                case MonitorStates.Terminated:
                    message = " - terminated";
                    break;
                default:
                    break;
            }

            // States not listed in the switch (Running, Unknown, Initialised and so on) leave the
            // message empty, and the status is cleared rather than formatted.
            if (string.IsNullOrWhiteSpace(message))
            {
                Status = string.Empty;
                return;
            }

            // Trailing dots are trimmed so the resource format does not end up with doubled
            // punctuation.
            Status = string.Format(AnalysisExecutionEngineResources.Monitor_StatusMessageFormat, message.TrimEnd('.'));
            // Counts are appended only when at least one error or warning exists. Example: 2
            // errors and 0 warnings gives the suffix filled with 2, the plural mark for 2, 0 and
            // the plural mark for 0.
            if (errorCounter != 0 || warningCounter != 0)
                Status += string.Format(AnalysisExecutionEngineResources.Monitor_StatusAdditions, errorCounter, errorCounter.GetPluralS(), warningCounter, warningCounter.GetPluralS());   

            // Cleared after use so a reason recorded for one run is not appended to the status of
            // a later one; on the empty-message path it is kept.
            _analysisDidNotStartMessage = null;
        }

        /// <summary>
        /// Evaluates and stores logical conditions of current monitor's status.
        /// </summary>
        private void UpdateFlags()
        {
            // Called inside the State setter's write lock, so these flags change atomically with
            // the state.
            IsSucceeded = _state == MonitorStates.Succeeded || _state == MonitorStates.SucceededWarnings;
            InProgress = _state == MonitorStates.Running || _state == MonitorStates.RunningWarnings ||
                         _state == MonitorStates.Paused;
        }

        /// <summary>
        /// Clears active monitoring state.
        /// </summary>
        private void ClearAll()
        {
            // While active nothing is cleared, so Attach on an active monitor keeps its current
            // state and messages.
            if (IsActive)
                return;

            DebugReport("Monitor is reset.");
            Status = string.Empty;
            State = MonitorStates.Initialised;
            Progress = 0;
            ResetMessagesCollection();
        }

        /// <summary>
        /// Clears the PreKey messages collection and notifies all UI subscribers about it.
        /// </summary>
        private void ResetMessagesCollection()
        {
            using (_resourceLock.WaitToWrite())
            {
                Messages.Clear();
            }
            MessagesCollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            _analysisMonitorCallbackManager.ClearMessages(null);
        }

        /// <summary>
        /// Adds an <see cref="AnalysisMessage"/> to PreKey messages collection.
        /// </summary>
        /// <param name="type">Type of the message</param>
        /// <param name="line">PreKey file line at which the message occured</param>
        /// <param name="source">Data source to which <paramref name="line"/> refers or error-specific file name</param>
        /// <param name="message">Actual message</param>
        private AnalysisMessage AddAnalysisMessage(AnalysisMessageTypes type, int line, string source, string message)
        {
            NotifyCollectionChangedEventArgs args = null;
            var item = new AnalysisMessage(type, line, source, message);
            using (_resourceLock.WaitToWrite())
            {
                // The index is taken under the same lock as the add, so it always equals the new
                // item's position.
                args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, Messages.Count);
                Messages.Add(item);
            }
            // Subscribers and remote clients are notified outside the lock, so their handlers
            // cannot deadlock against readers.
            MessagesCollectionChanged?.Invoke(this, args);
            _analysisMonitorCallbackManager.AddMessage(item.Type, item.Message, item.Location, item.LineNumber, null);
            return item;
        }

        /// <summary>
        /// Stops and disposes the analysis process watcher.
        /// </summary>
        private void ReleaseAnalysisProcessWatcher()
        {
            if(null != _processWatcher)
            {
                // Stopped and unsubscribed before disposal so no exit notification fires on a
                // released watcher.
                _processWatcher.StopWatching(true);
                _processWatcher.RemoveProcessExited(OnProcessExited);
                _processWatcher.Dispose();
                _processWatcher = null;
            }
        }

        private void InitDebugReport()
        {
            try
            {
                // The log name is created once per monitor; later calls keep it even if the file
                // name or settings change.
                if (!DebugReporting.IsEnabled || string.IsNullOrWhiteSpace(FileName) || _logFileName != null)
                    return;

                _logFileName = DebugReporting.GenerateLogName(FileName, "PreKeyMonitor");
            }
            catch { }
        }

        private void ResetDebugReport()
        {
            try
            {
                // Because the log name is already set after the first debug report, this reset
                // only takes effect when no report has been written yet.
                if (!DebugReporting.IsEnabled || string.IsNullOrWhiteSpace(FileName) || _logFileName != null)
                    return;
                
                InitDebugReport();
                DebugReporting.ResetLogFile(_logFileLock, _logFileName);
            }
            catch { }
        }

        public void DebugReport(string message, params object[] values)
        {
            InitDebugReport();
            DebugReporting.AppendToReport(_logFileLock, _logFileName, message, values);
        }

        public void ExceptionReport(string message, Exception exception)
        {
            InitDebugReport();
            DebugReporting.AppendExceptionToReport(_logFileLock, _logFileName, message, exception, true);
        }
    }
}
