/*
 * Exposes a WCF service that turns remote calls into operations on the process-wide execution
 * manager, analysis database and callback manager singletons. Each operation first writes a debug
 * entry. Most operations then find a job by Guid or an element by file path and hand the work to
 * that object. When the job or element is not found, or an exception is thrown and caught, they
 * return false, an empty array or default out values instead of faulting. Logging uses a static
 * lock and file name that are created on the first report and shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BRANELOR.Cyrarex.Util;
using System.Threading;
using System.ServiceModel;

namespace BRANELOR.Cyrarex.AnalysisExecutionEngine
{
    // ConcurrencyMode.Multiple lets WCF run several calls on one instance at once.
    // IncludeExceptionDetailInFaults sends exception details to clients, but only for exceptions
    // that escape the methods below, such as those from SetMaxProcesses or a null files array.
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, IncludeExceptionDetailInFaults = true)]
    #region ExecutionEngineService
    class ExecutionEngineService : IExecutionEngineService
    {
        #region member variables
        /// <summary>
        /// These three fields only hold the singletons fetched in the constructor, so every service
        /// instance works on the same job, database and callback state.
        /// </summary>
        IExecutionEngine _executionManager;
        AnalysisDatabase _db;
        CyrarexCallbackManager _cyrarexCallbackManager;

        /// <summary>
        /// Static, so one log lock serves all instances. It stays null until InitDebugReport
        /// succeeds with logging enabled.
        /// </summary>
        static Mutex _logFileLock;
        /// <summary>
        /// Also static. Together with _logFileLock, it marks the log as initialised once both are
        /// non-null.
        /// </summary>
        static string _logFileName;
        #endregion

        public ExecutionEngineService()
        {
            _executionManager = ExecutionManager.GetInstance();
            _db = AnalysisDatabase.GetInstance();
            _cyrarexCallbackManager = CyrarexCallbackManager.GetInstance();
        }

        #region Configure Available Resources
        /// <summary>
        /// Passes the three limits straight through. There is no try/catch here, so any exception
        /// reaches the client as a fault.
        /// </summary>
        public void SetMaxProcesses(uint userSetting, uint numCPUCores, uint numLicencedCores)
        {
            DebugReport(Rsx.GetString("ee_mdPreSetMaxProc"), userSetting, numCPUCores, numLicencedCores);
            _executionManager.SetMaxProcesses(userSetting, numCPUCores, numLicencedCores);
        }

        /// <summary>
        /// Same pattern as SetMaxProcesses: it logs, then delegates, with no exception handling.
        /// </summary>
        public void SetMinDiskSpace(uint userSetting)
        {
            DebugReport(Rsx.GetString("ee_mdPreSetMinDS"), userSetting);
            _executionManager.SetMinDiskSpace(userSetting);
        }
        #endregion

        #region General Analysis Execution Engine Service
        /// <summary>
        /// The restart is handed to ThreadingUtil.QueueWorkItem instead of being called directly.
        /// This method therefore does not wait for it, and reports nothing about its outcome.
        /// </summary>
        public void Restart(bool resetDatabase)
        {
            DebugReport(Rsx.GetString("ee_Restart"), resetDatabase);
            ThreadingUtil.QueueWorkItem<bool>(ServiceLauncher.GetService().Restart, resetDatabase);
        }
        #endregion

        #region Job Info Services
        /// <summary>
        /// If the lookup throws, the result is an empty array, so a caller cannot tell a failure
        /// from having no jobs.
        /// </summary>
        public Guid[] GetAllJobs()
        {
            DebugReport(Rsx.GetString("ee_mdPreGetAllJobs"));
            try
            {
                return _executionManager.GetAllJobs();
            }
            catch (Exception e)
            {
                ExceptionReport(Rsx.GetString("ee_getAllJobsExc"), e);
            }
            return new Guid[0];
        }

        /// <summary>
        /// skip and take are passed unchanged to the job for paging. An unknown job gives the same
        /// empty array as an exception.
        /// </summary>
        public string[] GetJobElements(Guid jobID, int skip, int take)
        {
            DebugReport(Rsx.GetString("ee_mdPreGetJbElts"), jobID, skip, take);
            try
            {
                ExecutionJob j = _executionManager.FindJob(jobID);
                if (j != null)
                    return j.GetJobElements(skip, take);
            }
            catch (Exception e)
            {
                ExceptionReport(Rsx.GetString("ee_getJobElementsExc"), e);
            }
            return new string[0];
        }

        /// <summary>
        /// The file path is first resolved to an element id through the database, where Guid.Empty
        /// means not found. An unknown job, an unknown file or an exception all return Normal,
        /// which looks the same as a real Normal priority.
        /// </summary>
        public Priorities GetJobElementPriority(Guid jobID, string file)
        {
            DebugReport(Rsx.GetString("ee_mdPreGetJbEltPri"), jobID, file);
            try
            {
                Guid id = _db.FindElementId(file);
                ExecutionJob j = _executionManager.FindJob(jobID);
                if (j != null && id != Guid.Empty)
                    return j.GetJobElementPriority(id);
            }
            catch (Exception e)
            {
                ExceptionReport(Rsx.GetString("ee_getJobElementPriorityExc"), e);
            }
            return Priorities.Normal;
        }

        #endregion

        #region Job Access Services
        /// <summary>
        /// Every out parameter must be assigned on every path. The found case fills them from the
        /// job and returns true, and the block after the try covers every other case.
        /// </summary>
        public bool GetJobDetails(Guid jobID, out string jobName, out string projectFile,
            out JobTypes jobType, out string jobRoot, out Priorities jobPriority,
            out JobStates jobState, out AnalysisModes jobMode, out string jobStatus,
            out string jobOwnerDomain, out string jobOwnerName)
        {
            DebugReport(Rsx.GetString("ee_mdPreGetJbDtls"), jobID);
            try
            {
                ExecutionJob j = _executionManager.FindJob(jobID);
                if (j != null)
                {
                    jobName = j.Name;
                    jobPriority = j.Priority;
                    projectFile = j.ProjectFile;
                    jobType = j.JobType;
                    jobRoot = j.JobRoot;
                    jobState = j.State;
                    jobMode = j.Mode;
                    jobStatus = j.Status;
                    jobOwnerDomain = j.OwnerDomain;
                    jobOwnerName = j.OwnerName;
                    return true;
                }
            }
            catch (Exception e)
            {
                ExceptionReport(Rsx.GetString("ee_getJobDetailsExc"), e);
            }
            // Reached when FindJob returns null or anything in the try throws. All outputs are
            // then reset to fixed defaults, and the method returns false.
            jobName = null;
            projectFile = null;
            jobType = JobTypes.Selection;
            jobRoot = null;
            jobPriority = Priorities.Normal;
            jobState = JobStates.None;
            jobMode = AnalysisModes.Full;
            jobStatus = null;
            jobOwnerDomain = null;
            jobOwnerName = null;
            return false;
        }
        #endregion

        #region File Access Services
        /// <summary>
        /// Elements come back from the execution manager and are turned into file names with
        /// GetFileName. Any failure yields an empty array.
        /// </summary>
        public string[] GetProjectElements(string projectRoot, int skip, int take, bool looseElementsOnly)
        {
            DebugReport(Rsx.GetString("ee_mdPreGetPjElts"), projectRoot, skip, take, looseElementsOnly);
            try
            {
                return _executionManager.GetElements(projectRoot, skip, take, looseElementsOnly).Select(e => e.GetFileName()).ToArray();
            }
            catch (Exception e)
            {
                ExceptionReport(Rsx.GetString("ee_getProjectElementsExc"), e);
            }
            return new string[0];
        }

        /// <summary>
        /// Returns one message of an element by its index. The message fields are copied to the out
        /// parameters only after the read scope has closed.
        /// </summary>
        public bool GetElementMessage(string file, int msgIndex,
            out AnalysisMessageTypes msgType, out string msgText, out string msgSource, out int msgLine)
        {
            DebugReport(Rsx.GetString("ee_mdPreGetElMsg"), file, msgIndex);
            try
            {
                ExecutionElement e = _executionManager.FindElementByFile(file);
                AnalysisMessage message = null;
                if (e != null)
                {
                    // The count check and the indexed read both happen inside the WaitToRead
                    // scope, so the index is tested against the same Messages list it reads from.
                    using (e.GetMonitor().WaitToRead())
                    {
                        // An index at or past Count leaves message null, and the method returns
                        // false with the defaults below.
                        if (msgIndex < e.GetMonitor().Messages.Count)
                            message = e.GetMonitor().Messages[msgIndex];
                    }
                }
                if (message != null)
                {
                    msgType = message.Type;
                    msgText = message.Message;
                    msgSource = message.Location;
                    msgLine = message.LineNumber;
                    return true;
                }
            }
            catch (Exception e)
            {
                ExceptionReport(Rsx.GetString("ee_getElementMsgExc"), e);
            }
            // msgLine is -1 when no message is returned, for example when file is unknown or
            // msgIndex is 2 for an element with two messages.
            msgType = AnalysisMessageTypes.Info;
            msgText = null;
            msgSource = null;
            msgLine = -1;
            return false;
        }

        /// <summary>
        /// State and Status are read as two separate calls, without the WaitToRead scope that
        /// GetElementMessage uses.
        /// </summary>
        public bool GetElementDetails(string file, out MonitorStates elementState, out string elementStatus)
        {
            DebugReport(Rsx.GetString("ee_mdPreGetElDtls"), file);
            try
            {
                ExecutionElement e = _executionManager.FindElementByFile(file);
                if (e != null)
                {
                    elementState = e.GetMonitor().State;
                    elementStatus = e.GetMonitor().Status;
                    return true;
                }
            }
            catch (Exception e)
            {
                ExceptionReport(Rsx.GetString("ee_getElementDetailsExc"), e);
            }
            // An unknown file or an exception gives Unknown and an empty status string, not null.
            elementState = MonitorStates.Unknown;
            elementStatus = String.Empty;
            return false;
        }

        /// <summary>
        /// Files that match no element are skipped silently. The method still returns true even
        /// when none of them match.
        /// </summary>
        public bool ResetElements(string[] files)
        {
            // files.Length runs before the try, so a null array throws out of the method instead
            // of returning false.
            DebugReport(Rsx.GetString("ee_mdPreResetElts"), files.Length);
            try
            {
                foreach (string file in files)
                {
                    ExecutionElement e = _executionManager.FindElementByFile(file);
                    if (e != null)
                        e.ResetAnalysis();
                }


                // The notification comes after the loop and carries the whole input array, unknown
                // files included. If the loop throws part way, the earlier elements stay reset and
                // no notification is sent.
                _cyrarexCallbackManager.NotifyElementsReset(files);
                return true;
            }
            catch (Exception e)
            {
                ExceptionReport(Rsx.GetString("ee_resetElementsExc"), e);
            }
            return false;
        }

        /// <summary>
        /// Follows the same steps as ResetElements, but calls MarkOutOfDate and sends the
        /// out-of-date notification after the loop.
        /// </summary>
        public bool MarkElementsOutOfDate(string[] files)
        {
            DebugReport(Rsx.GetString("ee_mdPreOutDateElts"), files.Length);
            try
            {
                foreach (string file in files)
                {
                    ExecutionElement e = _executionManager.FindElementByFile(file);
                    if (e != null)
                        e.MarkOutOfDate();
                }

                _cyrarexCallbackManager.NotifyElementsOutOfDate(files);
                return true;
            }
            catch (Exception e)
            {
                ExceptionReport(Rsx.GetString("ee_markElementsOutOfDateExc"), e);
            }
            return false;
        }
        #endregion

        #region Manage Jobs
        /// <summary>
        /// Gets an existing job or creates a new one. For non-Selection types, a matching job in
        /// the database by name, project file, type and root is reused. Selection jobs, and lookups
        /// that find nothing, create a new job, register it and announce it. For example, two
        /// Selection calls with the same name yield two different job ids.
        /// </summary>
        public bool GetJob(string jobName, string projectFile, JobTypes jobType, string jobRoot, out Guid jobID, out string error)
        {
            DebugReport(Rsx.GetString("ee_mdPreAddJob"), jobName, projectFile, jobType, jobRoot);
            // Both outputs are set before validation, so the early return below leaves jobID as
            // Guid.Empty and error as the message.
            jobID = Guid.Empty;
            error = String.Empty;
            // Only a null projectFile is rejected; an empty one passes. jobName is rejected when
            // it is null, empty or whitespace.
            if (projectFile == null || string.IsNullOrWhiteSpace(jobName))
            {
                error = "No job created.  Please supply job name and project file parameters.";
                return false;
            }
            try
            {
                // Selection jobs skip the lookup, so jobID stays Guid.Empty and the creation
                // branch always runs for them.
                if (JobTypes.Selection != jobType)
                {
                    // get existing job
                    jobID = _db.FindJobId(jobName, projectFile, jobType, jobRoot);
                }
                // Guid.Empty here means either a Selection job or no match found in the database.
                if (Guid.Empty == jobID)
                {
                    // The database lookup above got the raw jobRoot, which may be null. The new
                    // job and the notification get an empty string instead.
                    jobRoot = jobRoot != null ? jobRoot : string.Empty;
                    // Create a new job
                    ExecutionJob job = new ExecutionJob(jobName, projectFile, jobType, jobRoot);
                    // The new job goes to the execution manager with the flag true before clients
                    // are notified of it.
                    _executionManager.UpdateJobFlag(job, true);

                    _cyrarexCallbackManager.NotifyJobAdded(job.JobID, job.Name, job.ProjectFile, jobType, jobRoot);

                    // jobID is set only after the notification, so on the exception path jobID is
                    // still Guid.Empty.
                    jobID = job.JobID;
                }
            }
            catch (Exception e)
            {
                // The exception message is returned to the caller through error, as well as being
                // logged.
                ExceptionReport(Rsx.GetString("ee_addJobExc"), e);
                error = e.Message;
                return false;
            }
            return true;
        }
        /// <summary>
        /// The whole id array goes to the execution manager in one call. False means only that an
        /// exception was thrown, not that some ids were unknown.
        /// </summary>
        public bool DeleteJobs(Guid[] jobIDs)
        {
            DebugReport(Rsx.GetString("ee_mdPreDelJb"), jobIDs.Length);
            try
            {
                _executionManager.DeleteJobs(jobIDs);
            }
            catch (Exception e)
            {
                ExceptionReport(Rsx.GetString("ee_delJobExc"), e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true only when the job exists and SetPriority does not throw.
        /// </summary>
        public bool SetJobPriority(Guid jobID, Priorities priority)
        {
            DebugReport(Rsx.GetString("ee_mdPreSetJbPri"), jobID, priority);
            try
            {
                ExecutionJob j = _executionManager.FindJob(jobID);
                if (j != null)
                {
                    j.SetPriority(priority);
                    return true;
                }
            }
            catch (Exception e)
            {
                ExceptionReport(Rsx.GetString("ee_setJobPriorityExc"), e);
            }
            return false;
        }
        #endregion

        #region Manage Job/File Relations
        /// <summary>
        /// The file list is handed to the job's UpdateJobElements. An unknown jobID returns false
        /// without touching anything.
        /// </summary>
        public bool AddFilesToJob(Guid jobID, string[] files)
        {
            DebugReport(Rsx.GetString("ee_mdPreAddFlToJb"), jobID, files.Length);
            try
            {
                ExecutionJob j = _executionManager.FindJob(jobID);
                if (j != null)
                {
                    j.UpdateJobElements(files);
                    return true;
                }
            }
            catch (Exception e)
            {
                ExceptionReport(Rsx.GetString("ee_addFilesToJobExc"), e);
            }
            return false;
        }
        /// <summary>
        /// Clears the job's elements. It returns false for an unknown job or on an exception.
        /// </summary>
        public bool RemoveAllFilesFromJob(Guid jobID)
        {
            DebugReport(Rsx.GetString("ee_mdPreRmFlFromJb"), jobID);
            try
            {
                ExecutionJob j = _executionManager.FindJob(jobID);
                if (j != null)
                {
                    j.RemoveAllJobElements();
                    return true;
                }
            }
            catch (Exception e)
            {
                ExceptionReport(Rsx.GetString("ee_removeAllFilesFromJobExc"), e);
            }
            return false;
        }
        /// <summary>
        /// The job's own SetJobElementPriority result is returned, so false can also come from
        /// inside the job.
        /// </summary>
        public bool SetJobElementPriority(Guid jobID, string file, Priorities priority)
        {
            DebugReport(Rsx.GetString("ee_mdPreSetJbEltPri"), jobID, file, priority);
            try
            {
                ExecutionJob j = _executionManager.FindJob(jobID);
                if (j != null)
                    return j.SetJobElementPriority(file, priority);
            }
            catch (Exception e)
            {
                ExceptionReport(Rsx.GetString("ee_setJobElementPriorityExc"), e);
            }
            return false;
        }

        #endregion

        #region Manage File Relations
        /// <summary>
        /// Calls ReplaceDependencies, whereas AddFileRelations below calls AddDependencies with the
        /// same arguments. Only the file itself is logged, not the parents or children.
        /// </summary>
        public bool SetFileRelations(string file, string[] parents, string[] children)
        {
            DebugReport(Rsx.GetString("ee_mdPreSetFlRel"), file);
            try
            {
                ExecutionElement e = _executionManager.FindElementByFile(file);
                if (e != null)
                {
                    e.ReplaceDependencies(parents,children);
                    return true;
                }
            }
            catch (Exception e)
            {
                ExceptionReport(Rsx.GetString("ee_setFileRelationsExc"), e);
            }
            return false;
        }

        /// <summary>
        /// Same lookup and result rules as SetFileRelations, but it calls AddDependencies.
        /// </summary>
        public bool AddFileRelations(string file, string[] parents, string[] children)
        {
            DebugReport(Rsx.GetString("ee_mdPreAddFlRel"), file);
            try
            {
                ExecutionElement e = _executionManager.FindElementByFile(file);
                if (e != null)
                {
                    e.AddDependencies(parents, children);
                    return true;
                }
            }
            catch (Exception e)
            {
                ExceptionReport(Rsx.GetString("ee_addFileRelationsExc"), e);
            }
            return false;
        }
        #endregion

        #region Process File Setting
        /// <summary>
        /// The log text is formatted here with String.Format, and no values are passed on to
        /// DebugReport.
        /// </summary>
        public bool SetFileRunsLast(string file, bool runsLast)
        {
            DebugReport(String.Format(Rsx.GetString("ee_mdPreSetRnsLst"), file, runsLast));
            try
            {
                ExecutionElement e = _executionManager.FindElementByFile(file);
                if (e != null)
                {
                    e.SetRunsLast(runsLast);
                    return true;
                }
            }
            catch (Exception e)
            {
                // Failures are logged through DebugReport with only the exception's type name and
                // message, not through ExceptionReport like the other methods.
                DebugReport(String.Format(Rsx.GetString("ee_mdExcSetRnsLst"), e.GetType().Name, e.Message));
            }
            return false;
        }
        #endregion

        #region Job Operations
        /// <summary>
        /// postProcessingOnly picks AnalysisModes.PostProcessing, otherwise Full. BeginJob's result
        /// decides the return value, and both outcomes are logged with the job's name and state.
        /// </summary>
        public bool StartJob(Guid jobID, bool postProcessingOnly, bool verbose, string userName, string userDomain)
        {
            DebugReport(Rsx.GetString("ee_mdPreStartJb"), jobID, postProcessingOnly, verbose);
            try
            {
                ExecutionJob j = _executionManager.FindJob(jobID);
                if (j != null)
                {
                    if (j.BeginJob((postProcessingOnly ? AnalysisModes.PostProcessing : AnalysisModes.Full), verbose, userName, userDomain))
                    {
                        DebugReport(Rsx.GetString("ee_mdSuccStartJb"), j.Name, j.State);
                        return true;
                    }
                    else
                        DebugReport(Rsx.GetString("ee_mdFailStartJb"), j.Name, j.State);
                }
                else
                    DebugReport(Rsx.GetString("ee_mdNoStartJb"), jobID);
            }
            catch (Exception e)
            {
                ExceptionReport(Rsx.GetString("ee_startJobExc"), e);
            }
            return false;
        }
        /// <summary>
        /// The stop reason handed to EndJob is built from the domain and user name. The method
        /// returns true whenever the job exists and EndJob does not throw.
        /// </summary>
        public bool StopJob(Guid jobID, string userName, string userDomain)
        {
            DebugReport(Rsx.GetString("ee_mdPreStopJb"), jobID);
            try
            {
                ExecutionJob j = _executionManager.FindJob(jobID);
                if (j != null)
                {
                    j.EndJob(String.Format(Rsx.GetString("ee_mdUserStopJb"), userDomain, userName));
                    return true;
                }
            }
            catch (Exception e)
            {
                ExceptionReport(Rsx.GetString("ee_stopJobExc"), e);
            }
            return false;
        }
        /// <summary>
        /// PauseJob gets String.Empty as its first argument, and the user details come separately.
        /// Success means only that the job was found and nothing threw.
        /// </summary>
        public bool PauseJob(Guid jobID, string userName, string userDomain)
        {
            DebugReport(Rsx.GetString("ee_mdPrePauseJb"), jobID);
            try
            {
                ExecutionJob j = _executionManager.FindJob(jobID);
                if (j != null)
                {
                    j.PauseJob(String.Empty, userName, userDomain);
                    return true;
                }
            }
            catch (Exception e)
            {
                ExceptionReport(Rsx.GetString("ee_pauseJobExc"), e);
            }
            return false;
        }
        /// <summary>
        /// True only when ResumeJob reports success. An unknown job is logged with the same
        /// ee_mdNoStartJb text that StartJob uses.
        /// </summary>
        public bool ResumeJob(Guid jobID, string userName, string userDomain)
        {
            DebugReport(Rsx.GetString("ee_mdPreResumeJb"), jobID);
            try
            {
                ExecutionJob j = _executionManager.FindJob(jobID);
                if (j != null)
                {
                    if (j.ResumeJob(userName, userDomain))
                    {
                        DebugReport(Rsx.GetString("ee_mdSuccResumeJb"), j.Name, j.State);
                        return true;
                    }
                    else
                        DebugReport(Rsx.GetString("ee_mdFailResumeJb"), j.Name, j.State);
                }
                else
                    DebugReport(Rsx.GetString("ee_mdNoStartJb"), jobID);
            }
            catch (Exception e)
            {
                ExceptionReport(Rsx.GetString("ee_resumeJobExc"), e);
            }
            return false;
        }
        #endregion

        #region File Operations
        /// <summary>
        /// files is enumerated once by Count() for the log line and again inside BeginFiles, so a
        /// lazy sequence is evaluated twice.
        /// </summary>
        public bool StartFiles(Guid jobID, IEnumerable<string> files,
            bool postProcessingOnly, bool runDependents, string userName, string userDomain)
        {
            DebugReport(Rsx.GetString("ee_mdPreStartFl"), jobID, files.Count());
            try
            {
                ExecutionJob j = _executionManager.FindJob(jobID);
                if (j == null)
                {
                    DebugReport(Rsx.GetString("ee_mdFailStartFl"));
                    return false;
                }
                else
                {
                    // Job may have been reloaded from database between jobs. If current console user not set, use who requested these files.
                    if (j.OwnerName == null || j.OwnerDomain == null)
                    {
                        // The owner is replaced when either the name or the domain is null, even
                        // if the other one is set.
                        j.SetOwner(userName, userDomain);
                    }
                    // The job's BeginFiles result is returned as is. The mode is chosen the same
                    // way as in StartJob.
                    return j.BeginFiles(files, runDependents, (postProcessingOnly ? AnalysisModes.PostProcessing : AnalysisModes.Full));
                }
            }
            catch (Exception e)
            {
                ExceptionReport(Rsx.GetString("ee_startFilesExc"), e);
            }
            return false;
        }
        /// <summary>
        /// Works per file and needs no job. Each found element's monitor is stopped, then gets an
        /// Info message naming the user, at the FILE location with line -1.
        /// </summary>
        public bool StopFiles(IEnumerable<string> files, string userName, string userDomain)
        {
            DebugReport(Rsx.GetString("ee_mdPreStopFl"), files.Count());
            try
            {
                foreach (string file in files)
                {
                    ExecutionElement element = _executionManager.FindElementByFile(file);
                    if (element != null)
                    {
                        element.GetMonitor().Stop();
                        element.GetMonitor().AddMessage(AnalysisCallback.PKAnalysisMessageTypes.Info,
                            String.Format(Rsx.GetString("ee_mdUserStopFl"), userDomain, userName), MessageLocations.FILE, -1);
                    }
                }
                // True even if no file matched an element. If the loop throws, files before the
                // failing one are already stopped.
                return true;
            }
            catch (Exception e)
            {
                ExceptionReport(Rsx.GetString("ee_stopFilesExc"), e);
            }
            return false;
        }
        /// <summary>
        /// Skipping goes through the job, with a reason text naming the user. An unknown job logs
        /// the same ee_mdFailStartFl text as StartFiles.
        /// </summary>
        public bool SkipFiles(Guid jobID, IEnumerable<string> files, string userName, string userDomain)
        {
            DebugReport(Rsx.GetString("ee_mdPreSkipFl"), jobID, files.Count());
            try
            {
                ExecutionJob j = _executionManager.FindJob(jobID);
                if (j == null)
                {
                    DebugReport(Rsx.GetString("ee_mdFailStartFl"));
                    return false;
                }
                else
                {
                    return j.SkipFiles(files, String.Format(Rsx.GetString("ee_mdUserSkipFl"), userDomain, userName));
                }
            }
            catch (Exception e)
            {
                ExceptionReport(Rsx.GetString("ee_skipFilesExc"), e);
            }
            return false;
        }
        /// <summary>
        /// Same per-file pattern as StopFiles, but it calls Pause on each found element's monitor
        /// and adds the pause message.
        /// </summary>
        public bool PauseFiles(IEnumerable<string> files, string userName, string userDomain)
        {
            DebugReport(Rsx.GetString("ee_mdPrePauseFl"), files.Count());
            try
            {
                foreach (string file in files)
                {
                    ExecutionElement element = _executionManager.FindElementByFile(file);
                    if (element != null)
                    {
                        element.GetMonitor().Pause();
                        element.GetMonitor().AddMessage(AnalysisCallback.PKAnalysisMessageTypes.Info,
                            String.Format(Rsx.GetString("ee_mdUserPauseFl"), userDomain, userName), MessageLocations.FILE, -1);
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                ExceptionReport(Rsx.GetString("ee_pauseFilesExc"), e);
            }
            return false;
        }
        /// <summary>
        /// Same per-file pattern again, calling Resume on each monitor and adding the resume
        /// message.
        /// </summary>
        public bool ResumeFiles(IEnumerable<string> files, string userName, string userDomain)
        {
            DebugReport(Rsx.GetString("ee_mdPreResumeFl"), files.Count());
            try
            {
                foreach (string file in files)
                {
                    ExecutionElement element = _executionManager.FindElementByFile(file);
                    if (element != null)
                    {
                        element.GetMonitor().Resume();
                        element.GetMonitor().AddMessage(AnalysisCallback.PKAnalysisMessageTypes.Info,
                            String.Format(Rsx.GetString("ee_mdUserResumeFl"), userDomain, userName), MessageLocations.FILE, -1);
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                ExceptionReport(Rsx.GetString("ee_resumeFilesExc"), e);
            }
            return false;
        }
        #endregion

        #region Debug Reporting
        /// <summary>
        /// Create a new logfile for current session.
        /// If debug logging is enabled, This needs to be called only one time, before all other reporting methods,
        /// because this is what sets the current logfile to use.
        /// </summary>
        void InitDebugReport()
        {
            // Runs before every report. Any exception during setup is swallowed, so logging
            // problems never change what a service call returns.
            try
            {
                // Returns at once when logging is disabled or both statics are already set. For
                // example, the first call with logging enabled creates the name, lock and file,
                // and each later call returns here.
                if (false == DebugReporting.IsEnabled || (_logFileLock != null && _logFileName != null))
                    return;

                // The name is based on the runtime type name, so every instance of this class logs
                // under the same generated name.
                _logFileName = DebugReporting.GenerateLogName(this.GetType().Name, null);
            
                // The lock is created under the log file name and then handed, with that name, to
                // PrepareLogFile and every later append.
                _logFileLock = MutexHelper.SafeCreateMutex(false, _logFileName, false);
                DebugReporting.PrepareLogFile(_logFileLock, _logFileName);
            }
            catch { }
        }

        /// <summary>
        /// If logging is disabled or setup failed, the lock and name are still null when passed on.
        /// The values array is handed to DebugReporting unformatted.
        /// </summary>
        public void DebugReport(string message, params object[] values)
        {
            InitDebugReport();
            DebugReporting.AppendToReport(_logFileLock, _logFileName, message, values);
        }

        /// <summary>
        /// Sets up the log the same way as DebugReport, then passes the exception itself together
        /// with a fixed true argument.
        /// </summary>
        public void ExceptionReport(string message, Exception exception)
        {
            InitDebugReport();
            DebugReporting.AppendExceptionToReport(_logFileLock, _logFileName, message, exception, true);
        }
        #endregion
    }
    #endregion
}
