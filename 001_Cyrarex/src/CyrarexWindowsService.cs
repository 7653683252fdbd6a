using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Discovery;
using System.ServiceProcess;
using System.Threading;
using System.Xml.Linq;

using BRANELOR.Analytics;
using BRANELOR.Cyrarex.AnalysisExecutionEngine;
using BRANELOR.Cyrarex.Util;

/// <summary>
/// Execution Engine service
/// </summary>
public sealed class CyrarexWindowsService : ServiceBase, ICrashReporter, IDebugReporter
{
    #region Static Fields

    /// <summary>
    /// The base address used for the communications of the service
    /// </summary>
    public static readonly string CommunicationsBaseAddress = CyrarexGlobalConfig.Default.GetCommunicationsBaseAddress(null, ServiceLauncher.GetAppPath());

    /// <summary>
    /// The format prefix of the remote binding address for the service
    /// </summary>
    private static readonly string BindingUriPrefix = CommunicationsBaseAddress + Resources.ServiceEndpointName;

    /// <summary>
    /// The mutex guarding the file used to record debugging information if debugging is enabled
    /// </summary>
    private static Mutex fixmutDebugFile;

    /// <summary>
    /// The name of the file used to record debugging information if debugging is enabled
    /// </summary>
    private static string fixsDebugFilePath;

    #endregion

    #region Fields

    /// <summary>
    /// The <see cref="ServiceHost"/> that the service is running in.
    /// </summary>
    private ServiceHost fixsrvcho;

    /// <summary>
    /// The URI identifying the endpoint, used for service discovery
    /// </summary>
    private string fixs;
    
    /// <summary>
    /// The analysis database
    /// </summary>
    private IRunnable fixiedm;

    /// <summary>
    /// The analysis manager
    /// </summary>
    private IRunnable fixiam;

    /// <summary>
    /// The execution manager
    /// </summary>
    private IRunnable fixiem;

    /// <summary>
    /// The callback manager
    /// </summary>
    private IRunnable fixicm;

    /// <summary>
    /// The components of the service
    /// </summary>
    private IContainer components;
    #endregion Fields

    #region Constructors and Destructors

    /// <summary>
    /// Initializes a new instance of the <see cref="CyrarexWindowsService"/> class
    /// </summary>
    [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "The service host is referenced as a member variable of the class for lifetime control")]
    internal CyrarexWindowsService()
    {
        this.fixsrvcho = null;
        try
        {
            // Crash reporting is routed to this instance in silent mode, so a service with no
            // desktop never waits on a dialog.
            CrashReporting.CrashReporter = this;
            CrashReporting.GenerateCrashReports = true;
            CrashReporting.SilentMode = true;
        }
        catch (Exception exThrown)
        {
            // Construction continues even if crash reporting cannot be set up. The failure is only
            // logged as a warning.
            this.WriteEventLog(EventLogEntryType.Warning, string.Format(Resources.SetCrashReporterFailed, exThrown.GetType().Name, exThrown.Message), new object[0]);
            BuildExceptionReport(Resources.SetCrashReporterException, exThrown);
        }

        // ServiceName must be set in the constructor, because the event log source and the SCM
        // both depend on it.
        this.FinishInit();
    }
    #endregion Constructors and Destructors

    #region Methods

    /// <summary>
    /// Restart the service
    /// </summary>
    /// <param name="purgeLocalData">True to rebuild the local persisted data, false to not</param>
    internal void Restart(bool purgeLocalData)
    {
        // Stopping first shuts down the managers and closes the host. This has to happen before
        // the database is rebuilt, so nothing is using the local data while it is purged.
        this.OnStop();
        if (purgeLocalData)
        {
            // The rebuild runs on the caller's thread before the restart is queued, so the restart
            // never starts before the purge has finished.
            AnalysisDatabase.Rebuild();
        }

        // The restart is queued to a worker thread rather than run inline, so the caller returns
        // at once and the delay below does not block it.
        ThreadingUtil.QueueWorkItem(this.DelayedRestart);
    }

    /// <summary>
    /// Called when the callback channel is started
    /// </summary>
    /// <param name="sender">The event source</param>
    /// <param name="e">The event args</param>
    private void ACMng_CallbackChannelStarted(object sender, EventArgs e)
    {
        this.LogReport(Resources.ReportCategory, Resources.CallbackChannelStarted, new object[] { this.fixs });
        // The same address is registered again when the callback channel starts. This keeps the
        // discovery record current after the channel comes up.
        ServiceDiscoverer.RegisterService(CyrarexGlobalConfig.Default.ServiceName_AnalysisExecutionEngine, "IAnalysisExecutionEngine", this.fixs, this);
    }

    /// <summary>
    /// When implemented in a derived class, executes when a Start command is sent to the service by the Service Control Manager (SCM) or when the operating system starts (for a service that starts automatically). Specifies actions to take when the service starts.
    /// </summary>
    /// <param name="args">Data passed by the start command.</param>
    /// <exception cref="T:System.Exception">An exception indicating the startup failure.</exception>
    protected override void OnStart(string[] args)
    {
        this.LogReport(Resources.ReportCategory, Resources.OnStart, new object[] { ServiceLauncher.GetAppPath() });

        // Time the load of the service
        var dtmStart = DateTime.Now;
        // Every early return sets this flag, so the finally block reports a failure instead of a
        // successful start time.
        var fError = false;
        try
        {
            try
            {
                fixiam = AnalysisManager.GetInstance();
                fixiem = ExecutionManager.GetInstance();
                fixiedm = AnalysisDatabase.GetInstance();
                fixicm = CyrarexCallbackManager.GetInstance();
                // The discovery handler is attached here and detached in OnStop. A restart
                // therefore does not leave two handlers registered against the same manager.
                CyrarexCallbackManager.GetInstance().AddDiscoveryHandler(this.ACMng_CallbackChannelStarted);
            }
            catch (Exception e)
            {
                this.ExceptionReport(Resources.ManagersCreateFailed, e);
                fError = true;
                return;
            }
            
            this.LogReport(Resources.ReportCategory, Resources.ServiceStateBeginLoad, new object[] { ServiceLauncher.GetAppPath() });
            if (!this.DoBeginLoad())
            {
                fError = true;
                return;
            }

            try
            {
                // A host left over from an earlier start, for example after Restart, is closed
                // before a new one is created. Failures are ignored because the old host is
                // discarded either way.
                if (this.fixsrvcho != null)
                {
                    this.fixsrvcho.Close();
                }
            }
            catch
            {
            }

            // When communications are disabled, the start is reported as an error, but the
            // managers stay loaded. Only the network endpoint is skipped.
            if (!CyrarexGlobalConfig.Default.IsEnabledCommunications)
            {
                this.LogReport(Resources.ReportCategory_Disabled, Resources.OnStart_LayerDisabled, new object[] { ServiceLauncher.GetAppPath() });
                fError = true;
                return;
            }

            try
            {
                // A fresh GUID is appended on every start, so each run publishes a distinct
                // endpoint URI. Clients must find the service through discovery rather than a
                // fixed address.
                this.fixs = string.Format(Resources.InterfaceUriFormat, BindingUriPrefix, Guid.NewGuid());

                this.LogReport(Resources.ReportCategory, Resources.CreatingServiceHost, new object[] { this.fixs });
                this.fixsrvcho = new ServiceHost(typeof(ExecutionEngineService));
                this.fixsrvcho.AddServiceEndpoint(typeof(IExecutionEngineService), CyrarexGlobalConfig.Default.GetCommunicationBinding(), this.fixs);
                var discoveryBehavior = new ServiceDiscoveryBehavior();
                // Announcements go out over UDP so listening clients learn when this host comes
                // online or goes offline. Mono has no UDP discovery: there the registration with
                // the ServiceDiscoverer below is how clients find the host.
                if (!ServiceLauncher.IsMono())
                    discoveryBehavior.AnnouncementEndpoints.Add(new UdpAnnouncementEndpoint());
                this.fixsrvcho.Description.Behaviors.Add(discoveryBehavior);

                // The UDP discovery endpoint lets clients probe for the service. It is added
                // before the loop below, so it also receives the endpoint extension.
                if (!ServiceLauncher.IsMono())
                    this.fixsrvcho.AddServiceEndpoint(new UdpDiscoveryEndpoint());

                var endopointBehavior = new EndpointDiscoveryBehavior();
                // The extension tells discovering clients whether the service runs interactively,
                // which is treated as debugging. It is true for a console run and false when the
                // SCM starts it.
                endopointBehavior.Extensions.Add(new XElement(Resources.ServiceEndpointName, new XAttribute(CyrarexGlobalConfig.Default.DebuggingEnabled_AttributeName, Environment.UserInteractive ? CyrarexGlobalConfig.BooleanString_True : CyrarexGlobalConfig.BooleanString_False)));
                // One behavior instance is shared by every endpoint, including the discovery
                // endpoint. It must be added before Open, because the description cannot change
                // once the host is open.
                foreach (var endpoint in this.fixsrvcho.Description.Endpoints)
                {
                    endpoint.Behaviors.Add(endopointBehavior);
                }

                this.fixsrvcho.Open();
                // Registration happens only after Open succeeds, so an address is never published
                // for a host that failed to open.
                ServiceDiscoverer.RegisterService(CyrarexGlobalConfig.Default.ServiceName_AnalysisExecutionEngine, "IAnalysisExecutionEngine", this.fixs, this);
            }
            catch (Exception e)
            {
                this.ExceptionReport(Resources.ServiceHostBeginOpenFailed, e);
                fError = true;
                // Abort is used instead of Close because the host may be half-opened. Clearing the
                // fields afterwards lets the next start and OnStop treat the host as absent.
                try
                {
                    if (this.fixsrvcho != null)
                    {
                        this.fixsrvcho.Abort();
                    }
                }
                catch
                {
                }
                finally
                {
                    this.fixsrvcho = null;
                    this.fixs = string.Empty;
                }

                return;
            }
        }
        finally
        {
            // Abort intialization if an error occurred that would be indicated by the fError flag
            if (fError)
            {
                var sMessage = string.Format(Resources.ServiceStartComplete_Error, this.ServiceName);
                this.WriteEventLog(EventLogEntryType.Error, sMessage, new object[0]);
                this.LogReport(Resources.ServiceStateEndLoad_Error, sMessage, new object[0]);
            }
            else
            {
                // The duration is measured from just before the managers are created. For example,
                // a start at 10:00:00.0 that finishes at 10:00:02.5 reports 2.5 seconds.
                var tsDuration = DateTime.Now - dtmStart;
                var sMessage = string.Format(Resources.ServiceStartComplete_Sucessfully, this.ServiceName, tsDuration.TotalSeconds.ToString(CyrarexGlobalConfig.NumericDisplayFormat));
                this.WriteEventLog(EventLogEntryType.Information, sMessage, new object[0]);
                this.LogReport(Resources.ReportCategory, sMessage, new object[0]);
            }
        }
    }

    /// <summary>
    /// When implemented in a derived class, executes when a Stop command is sent to the service by the Service Control Manager (SCM). Specifies actions to take when a service stops running.
    /// </summary>
    protected override void OnStop()
    {
        this.LogReport(Resources.ReportCategory, Resources.OnStop, new object[] { ServiceLauncher.GetAppPath() });

        // The handler is removed before shutdown, so a late callback-channel start cannot
        // re-register an endpoint that is about to close.
        CyrarexCallbackManager.GetInstance().RemoveDiscoveryHandler(this.ACMng_CallbackChannelStarted);

        var dtmStart = DateTime.Now;

        // The managers are stopped before the host closes, and the elapsed time below includes
        // both steps.
        this.DoShutdown();

        try
        {
            if (this.fixsrvcho != null)
            {
                this.LogReport(Resources.ReportCategory, Resources.ServiceHostCloseStarted, new object[0]);
                this.fixsrvcho.Close();
                // The service is unregistered only after Close succeeds. If Close throws, the host
                // is aborted and no unregister call is made.
                ServiceDiscoverer.UnregisterService(CyrarexGlobalConfig.Default.ServiceName_AnalysisExecutionEngine, "IAnalysisExecutionEngine", this.fixs, this);
            }
        }
        catch (Exception e)
        {
            this.ExceptionReport(Resources.ServiceHostCloseFailed, e);
            try
            {
                // Close failed here, so Abort forces the channels down. Any exception from Abort
                // is discarded because the fields are cleared in the finally block regardless.
                this.fixsrvcho.Abort();
            }
            catch
            {
            }
        }
        finally
        {
            this.fixsrvcho = null;
            this.fixs = string.Empty;
        }

        var tsDuration = DateTime.Now - dtmStart;
        var sMessage = string.Format(Resources.ServiceStopComplete_Sucessfully, this.ServiceName, tsDuration.TotalSeconds.ToString(CyrarexGlobalConfig.NumericDisplayFormat));
        this.WriteEventLog(EventLogEntryType.Information, sMessage, new object[0]);
        this.LogReport(Resources.ReportCategory, sMessage, new object[0]);
        ServiceLauncher.Log(Resources.ServiceStateEndStop, new object[] { tsDuration.TotalSeconds.ToString(CyrarexGlobalConfig.NumericDisplayFormat) });
    }

    /// <summary>
    /// Starts the analysis database and the managers
    /// </summary>
    /// <returns>True if all started ok, false otherwise</returns>
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "AppFabric calls will throw random exceptions")]
    private bool DoBeginLoad()
    {
       // The components start in a fixed order: database, analysis manager, execution manager,
       // callback manager. The first failure stops the sequence, and the remaining components are
       // not started.
       try
       {
           var dtmStart = DateTime.Now;
           this.fixiedm.Start();
           var tsDuration = DateTime.Now - dtmStart;
           this.LogReport(Resources.ReportCategory, Resources.ServiceStateBeginLoadComplete, new object[] { tsDuration.TotalSeconds.ToString(CyrarexGlobalConfig.NumericDisplayFormat) });
       }
       catch (Exception e)
       {
            this.ExceptionReport(Resources.ServiceStateBeginLoadFailed, e);
            return false;
        }

       try
       {
           var dtmStart = DateTime.Now;
           this.fixiam.Start();
           var tsDuration = DateTime.Now - dtmStart;
           this.LogReport(Resources.ReportCategory, Resources.AnalysisManagerBeginLoadComplete, new object[] { tsDuration.TotalSeconds.ToString(CyrarexGlobalConfig.NumericDisplayFormat) });
       }
       catch (Exception e)
       {
           this.ExceptionReport(Resources.AnalysisManagerBeginLoadFailed, e);
           return false;
       }

       try
       {
           var dtmStart = DateTime.Now;
           this.fixiem.Start();
           var tsDuration = DateTime.Now - dtmStart;
           this.LogReport(Resources.ReportCategory, Resources.ExecutionManagerBeginLoadComplete, new object[] { tsDuration.TotalSeconds.ToString(CyrarexGlobalConfig.NumericDisplayFormat) });
       }
       catch (Exception e)
       {
           this.ExceptionReport(Resources.ExecutionManagerBeginLoadFailed, e);
           return false;
        }

       try
       {
           var dtmStart = DateTime.Now;
           this.fixicm.Start();
           var tsDuration = DateTime.Now - dtmStart;
           this.LogReport(Resources.ReportCategory, Resources.CallbackManagerBeginLoadComplete, new object[] { tsDuration.TotalSeconds.ToString(CyrarexGlobalConfig.NumericDisplayFormat) });
       }
       catch (Exception e)
       {
           this.ExceptionReport(Resources.CallbackManagerBeginLoadFailed, e);
           return false;
        }

        return true;
    }

    /// <summary>
    /// Stops the managers and the analysis database
    /// </summary>
    private void DoShutdown()
    {
        // Shutdown runs in nearly the reverse order, with the database stopped last. Each stop has
        // its own try, so one failure does not prevent the remaining components from stopping.
        try
        {
            var dtmStart = DateTime.Now;
            this.fixiam.Stop2();
            var tsDuration = DateTime.Now - dtmStart;
            this.LogReport(Resources.ReportCategory, Resources.AnalysisManagerEndLoadComplete, new object[] { tsDuration.TotalSeconds.ToString(CyrarexGlobalConfig.NumericDisplayFormat) });
        }
        catch (Exception e)
        {
            this.ExceptionReport(Resources.AnalysisManagerEndLoadFailed, e);
        }

        try
        {
            var dtmStart = DateTime.Now;
            this.fixiem.Stop2();
            var tsDuration = DateTime.Now - dtmStart;
            this.LogReport(Resources.ReportCategory, Resources.ExecutionManagerEndLoadComplete, new object[] { tsDuration.TotalSeconds.ToString(CyrarexGlobalConfig.NumericDisplayFormat) });
        }
        catch (Exception e)
        {
            this.ExceptionReport(Resources.ExecutionManagerEndLoadFailed, e);
        }


        try
        {
            var dtmStart = DateTime.Now;
            this.fixicm.Stop2();
            var tsDuration = DateTime.Now - dtmStart;
            this.LogReport(Resources.ReportCategory, Resources.CallbackManagerEndLoadComplete, new object[] { tsDuration.TotalSeconds.ToString(CyrarexGlobalConfig.NumericDisplayFormat) });
        }
        catch (Exception e)
        {
            this.ExceptionReport(Resources.CallbackManagerEndLoadFailed, e);
        }


        try
        {
            var dtmStart = DateTime.Now;
            this.fixiedm.Stop2();
            var tsDuration = DateTime.Now - dtmStart;
            this.LogReport(Resources.ReportCategory, Resources.AnalysisExecutionEngineStateManagerEndLoadComplete, new object[] { tsDuration.TotalSeconds.ToString(CyrarexGlobalConfig.NumericDisplayFormat) });
        }
        catch (Exception e)
        {
            this.ExceptionReport(Resources.AnalysisExecutionEngineStateManagerEndLoadFailed, e);
        }
    }

    /// <summary>
    /// Returns the Application state
    /// </summary>
    /// <param name="includeAllData">False to only include state data that is likely the culprit to the crash, true to include everything.</param>
    /// <returns>A <see langword="string" /> containing the state data.</returns>
    public string GetApplicationState(bool includeAllData)
    {
        return null;
    }

    /// <summary>
    /// Returns an attachment to be sent with a crash report
    /// </summary>
    /// <param name="includeAllData">False to omit including lots of data (e.g., RAM dumps).</param>
    /// <returns>The attachment to be sent as a <see langword="string" /></returns>
    public string GetCrashReportAttachment(bool includeAllData)
    {
        return null;
    }

    /// <summary>
    /// Starts the debugging file.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "This method throws no exceptions under any circumstances")]
    private static void StartDebuggingFile()
    {
        try
        {
            // The file and mutex are created once, on first use. Later calls skip this block, and
            // when debug reporting is disabled nothing is created.
            if (DebugReporting.IsEnabled && ((fixmutDebugFile == null) || (fixsDebugFilePath == null)))
            {
                fixsDebugFilePath = DebugReporting.GenerateLogName(CyrarexGlobalConfig.Default.ServiceName_AnalysisExecutionEngine, null);
                // The mutex is named after the log file path, so every writer using the same path
                // shares one lock.
                fixmutDebugFile = MutexHelper.SafeCreateMutex(false, fixsDebugFilePath, false);
                var errorMessage = DebugReporting.PrepareLogFile(fixmutDebugFile, fixsDebugFilePath);
                if (errorMessage == null)
                {
                    ServiceLauncher.Log(Resources.DebugingEnabled, new object[] { Path.GetDirectoryName(fixsDebugFilePath) });
                }
                else
                {
                    ServiceLauncher.Log(Resources.StartupDebugFileError, new object[] { errorMessage });
                }
            }
        }
        catch (Exception e)
        {
            // All exceptions are caught, because every logging path calls this method and it must
            // never throw into its caller.
            ServiceLauncher.Log(Resources.DebugingLogEnabledFailure, new object[] { e.GetType().Name, e.Message });
        }
    }

    /// <summary>
    /// Logs a message and reports it under the given category
    /// </summary>
    /// <param name="category">The category of the message</param>
    /// <param name="format">The format of the message to report</param>
    /// <param name="args">The arguments to embed within the format specifier(s)</param>
    public void LogReport(string category, string format, object[] args)
    {
        ServiceLauncher.Log(format, args);
        // The category is folded into the format string before the arguments are applied. The
        // category text therefore becomes part of the pattern, while args still fill the original
        // placeholders.
        this.DebugReport(string.Format(Resources.ReportCategoryFormat, category, format), args);
    }

    /// <summary>
    /// Reports information that may be useful in debugging or performance tuning
    /// </summary>
    /// <param name="format">The format of the message to report</param>
    /// <param name="args">The arguments to embed within the format specifier(s)</param>
    public void DebugReport(string format, params object[] args)
    {
        StartDebuggingFile();
        var erroredLogFilePath = DebugReporting.AppendToReport(fixmutDebugFile, fixsDebugFilePath, format, args);
        // A non-empty result is the path of a log file that could not be written. It is raised to
        // the event log so the failure stays visible.
        if (!string.IsNullOrWhiteSpace(erroredLogFilePath))
        {
            this.WriteEventLog(EventLogEntryType.Warning, erroredLogFilePath, new object[0]);
        }
    }

    /// <summary>
    /// Records an exception that occurred during the execution that may be critical to debugging or performance tuning
    /// </summary>
    /// <param name="message">The message to record at the same time as the exception</param>
    /// <param name="e">The exception being recorded</param>
    public void ExceptionReport(string message, Exception e)
    {
        var erroredLogFilePath = BuildExceptionReport(message, e);
        if (!string.IsNullOrWhiteSpace(erroredLogFilePath))
        {
            this.WriteEventLog(EventLogEntryType.Warning, erroredLogFilePath, new object[0]);
        }
    }

    /// <summary>
    /// Logs a message and appends it to the debugging file (if debugging is enabled)
    /// </summary>
    /// <param name="format">The format of the message to report</param>
    /// <param name="args">The arguments to embed within the format specifier(s)</param>
    /// <returns>The path to the log file if an error occurred, or an empty string if no error occurred.</returns>
    public static string AppendReport(string format, object[] args)
    {
        ServiceLauncher.Log(format, args);
        StartDebuggingFile();
        return DebugReporting.AppendToReport(fixmutDebugFile, fixsDebugFilePath, format, args);
    }

    /// <summary>
    /// Logs an exception and appends it to the debugging file (if debugging is enabled)
    /// </summary>
    /// <param name="message">The message to record at the same time as the exception</param>
    /// <param name="e">The exception that occurred</param>
    /// <returns>The path to the log file if an error occurred, or an empty string if no error occurred.</returns>
    public static string BuildExceptionReport(string message, Exception e)
    {
        ServiceLauncher.LogException(message, e);

        // Handle making a log file
        StartDebuggingFile();

        // The exception is written to both the launcher log and the debug file. The returned path
        // is non-empty only when the append fails.
        return DebugReporting.AppendExceptionToReport(fixmutDebugFile, fixsDebugFilePath, message, e, true);
    }

    /// <summary>
    /// Write an event log entry
    /// </summary>
    /// <param name="type">The type of event log entry</param>
    /// <param name="format">The format to use to write the value into the event log</param>
    /// <param name="args">The format arguments to use to write the value into the event log</param>
    public void WriteEventLog(EventLogEntryType type, string format, object[] args)
    {
        try
        {
            // The format is always applied with string.Format, even when args is empty. Literal
            // braces in a message would make the format fail, and that failure ends up in the
            // catch.
            EventLog.WriteEntry(string.Format(format, args), type);
        }
        catch (Exception e)
        {
            // An event log failure falls back to the launcher log and is never rethrown.
            ServiceLauncher.LogException(Resources.EventLogEntryFailure, e);
        }
    }

    /// <summary>
    /// Releases the unmanaged resources used by the <see cref="CyrarexWindowsService"/> and optionally releases the managed resources.
    /// </summary>
    /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// The initialize component.
    /// </summary>
    private void FinishInit()
    {
        this.ServiceName = CyrarexGlobalConfig.Default.ServiceName_AnalysisExecutionEngine;
    }

    /// <summary>
    /// Delay start run
    /// </summary>
    private void DelayedRestart()
    {
        // The delay gives the stopped host and its discovery announcements time to settle before
        // the service starts again.
        Thread.Sleep(CyrarexGlobalConfig.Default.ServiceRestartDelay);
        // OnStart is called directly with null arguments. The service host and managers are
        // rebuilt from scratch, and the endpoint gets a new address.
        this.OnStart(null);
    }

    #endregion Methods
}
