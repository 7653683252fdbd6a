namespace BRANELOR.Cyrarex.AnalysisExecutionEngine
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Wintellect.Threading.ResourceLocks;

    /// <summary>
    /// A job of the execution engine: a named set of analysis files (<see cref="ExecutionElement"/>
    /// objects, each with its own priority in the job) that is started, paused, resumed, stopped
    /// and skipped as a whole or file by file. The job feeds its <see cref="ExecutionQueue"/>, the
    /// <see cref="ExecutionManager"/> takes the next file from it, and every change is stored in
    /// the <see cref="AnalysisDatabase"/> and told to the user interfaces.
    /// </summary>
    internal sealed class ExecutionJob
    {
        #region Member variables
        private ResourceLock m_Lock;
        private Dictionary<Guid, ExecutionElement> m_Elements;
        private Dictionary<Guid, Priorities> m_ElementPriorities;
        private List<Guid> m_ElementOrder;
        private ExecutionQueue m_Queue;
        private string m_SubmitterHost;
        private string m_SubmitterUser;
        private AnalysisOptions m_Options;
        #endregion

        #region Construction
        /// <summary>
        /// A new job, ready to take files.
        /// </summary>
        public ExecutionJob(string name, string projectFile, JobTypes jobType, string jobRoot)
            : this(Guid.NewGuid(), name, projectFile, jobType, jobRoot, null, null, Priorities.Normal, AnalysisModes.Full, default(AnalysisOptions), JobStates.Ready, null, null)
        {
        }

        /// <summary>
        /// A job as stored in the database; its files and their priorities are read from the
        /// store's job links.
        /// </summary>
        public ExecutionJob(Guid jobId, string name, string projectFile, JobTypes jobType, string jobRoot, string submitterHost, string submitterUser,
            Priorities priority, AnalysisModes mode, AnalysisOptions options, JobStates state, string runnerHost, string runnerUser)
        {
            JobID = jobId;
            Name = name;
            ProjectFile = projectFile;
            JobType = jobType;
            JobRoot = jobRoot;
            Priority = priority;
            Mode = mode;
            State = state;
            Status = string.Empty;
            OwnerDomain = runnerHost;
            OwnerName = runnerUser;
            m_SubmitterHost = submitterHost;
            m_SubmitterUser = submitterUser;
            m_Options = options;

            m_Lock = new ReaderWriterResourceLock();
            m_Elements = new Dictionary<Guid, ExecutionElement>();
            m_ElementPriorities = new Dictionary<Guid, Priorities>();
            m_ElementOrder = new List<Guid>();

            m_Queue = new ExecutionQueue(this);
            m_Queue.AddQueueDrained(OnQueueDrained);
            m_Queue.AddProgressChanged(OnQueueProgressChanged);

            foreach (var link in AnalysisDatabase.GetInstance().ListDependencies(jobId))
            {
                ExecutionElement element = ExecutionManager.GetInstance().FindElement(link.Item1);
                if (element != null)
                    AddElement(element, link.Item2);
            }
        }
        #endregion

        #region Properties
        public Guid JobID { get; private set; }

        public string Name { get; private set; }

        public string ProjectFile { get; private set; }

        public JobTypes JobType { get; private set; }

        public string JobRoot { get; private set; }

        public Priorities Priority { get; private set; }

        public JobStates State { get; private set; }

        public AnalysisModes Mode { get; private set; }

        public string Status { get; private set; }

        /// <summary>Domain (host) of the user the job's analyses run for.</summary>
        public string OwnerDomain { get; private set; }

        /// <summary>Name of the user the job's analyses run for.</summary>
        public string OwnerName { get; private set; }

        public string GetSubmitterHost()
        {
            return m_SubmitterHost;
        }

        public string GetSubmitterUser()
        {
            return m_SubmitterUser;
        }

        public AnalysisOptions GetOptions()
        {
            return m_Options;
        }

        /// <summary>Lock over the job's files, taken by the queue while it walks them.</summary>
        internal ResourceLock GetLockPolicy()
        {
            return m_Lock;
        }

        /// <summary>The job's files by element id; read under <see cref="GetLockPolicy"/>.</summary>
        internal Dictionary<Guid, ExecutionElement> GetElements()
        {
            return m_Elements;
        }

        internal ExecutionElement GetElement(Guid elementId)
        {
            using (m_Lock.WaitToRead())
            {
                ExecutionElement element;
                return m_Elements.TryGetValue(elementId, out element) ? element : null;
            }
        }
        #endregion

        #region Files and priorities
        /// <summary>Names of the job's files, in the order they were added, one page at a time.</summary>
        public string[] GetJobElements(int skip, int take)
        {
            using (m_Lock.WaitToRead())
            {
                return m_ElementOrder.Skip(skip).Take(take).Select(id => m_Elements[id].GetFileName()).ToArray();
            }
        }

        /// <summary>Adds the files that the job does not hold yet.</summary>
        public void UpdateJobElements(string[] files)
        {
            List<string> added = new List<string>();
            foreach (string file in files)
            {
                if (string.IsNullOrWhiteSpace(file) || FindJobElement(file) != null)
                    continue;

                ExecutionElement element = ExecutionManager.GetInstance().FindElementByFile(file);
                if (element == null)
                {
                    element = new ExecutionElement(file);
                    ExecutionManager.GetInstance().UpdateElementFlag(element, true);
                }

                AddElement(element, Priorities.Normal);
                AnalysisDatabase.GetInstance().AddDependency(JobID, element.GetId(), Priorities.Normal);
                added.Add(element.GetFileName());
            }

            if (added.Count > 0)
                CyrarexCallbackManager.GetInstance().NotifyJobElementsAdded(JobID, added);
        }

        public void RemoveAllJobElements()
        {
            List<ExecutionElement> removed;
            using (m_Lock.WaitToWrite())
            {
                removed = m_Elements.Values.ToList();
                m_Elements.Clear();
                m_ElementPriorities.Clear();
                m_ElementOrder.Clear();
            }

            foreach (ExecutionElement element in removed)
                element.RemoveLease(JobID);
            m_Queue.Clear();
            AnalysisDatabase.GetInstance().ClearJobLinks(JobID);
            CyrarexCallbackManager.GetInstance().NotifyJobAllElementsRemoved(JobID);
        }

        public void SetPriority(Priorities priority)
        {
            Priority = priority;
            AnalysisDatabase.GetInstance().SetPriority(JobID, priority);
            CyrarexCallbackManager.GetInstance().NotifyJobPriorityChanged(JobID, priority);
        }

        public Priorities GetJobElementPriority(Guid elementId)
        {
            return CalculateInitialPriority(elementId);
        }

        /// <summary>Changes the priority of one of the job's files; false when the job does not hold the file.</summary>
        public bool SetJobElementPriority(string file, Priorities priority)
        {
            ExecutionElement element = FindJobElement(file);
            if (element == null)
                return false;

            Priorities current;
            using (m_Lock.WaitToWrite())
            {
                current = m_ElementPriorities[element.GetId()];
                m_ElementPriorities[element.GetId()] = priority;
            }

            // A file still waiting in the queue moves to the list of its new priority.
            m_Queue.ChangePriority(element, current, priority);
            AnalysisDatabase.GetInstance().UpdateDependencyPriority(JobID, element.GetId(), priority);
            CyrarexCallbackManager.GetInstance().NotifyJobElementPriorityChanged(JobID, element.GetFileName(), priority);
            return true;
        }

        /// <summary>The priority a file of the job is queued with.</summary>
        internal Priorities CalculateInitialPriority(Guid elementId)
        {
            using (m_Lock.WaitToRead())
            {
                Priorities priority;
                return m_ElementPriorities.TryGetValue(elementId, out priority) ? priority : Priorities.Normal;
            }
        }

        internal bool hasElement(ExecutionElement element)
        {
            using (m_Lock.WaitToRead())
            {
                return m_Elements.ContainsKey(element.GetId());
            }
        }

        public void SetOwner(string userName, string userDomain)
        {
            OwnerName = userName;
            OwnerDomain = userDomain;
            AnalysisDatabase.GetInstance().SetElementOwner(JobID, userDomain, userName);
            CyrarexCallbackManager.GetInstance().NotifyJobOwnerChanged(JobID, userDomain, userName);
        }
        #endregion

        #region Job operations
        /// <summary>
        /// Queues every file of the job again for a run in the given mode; false when the queue is
        /// still busy or the job holds no file.
        /// </summary>
        public bool BeginJob(AnalysisModes mode, bool verbose, string userName, string userDomain)
        {
            SetOwner(userName, userDomain);
            m_Options = verbose ? AnalysisOptions.Detailed : default(AnalysisOptions);
            AnalysisDatabase.GetInstance().SetJobRank(JobID, m_Options);
            SetMode(mode);

            if (!m_Queue.EnqueueElements(null))
                return false;

            SetStatus(string.Empty);
            SetState(JobStates.Active);
            return true;
        }

        /// <summary>
        /// Queues the given files of the job (and, if asked, the files that depend on them); false
        /// when the job holds none of them.
        /// </summary>
        public bool BeginFiles(IEnumerable<string> files, bool runDependents, AnalysisModes mode)
        {
            List<ExecutionElement> elements = FindJobElements(files);
            if (elements.Count == 0)
                return false;

            if (runDependents)
            {
                for (int i = 0; i < elements.Count; i++)
                {
                    foreach (Guid dependentId in elements[i].GetDependentIds())
                    {
                        ExecutionElement dependent = GetElement(dependentId);
                        if (dependent != null && !elements.Contains(dependent))
                            elements.Add(dependent);
                    }
                }
            }

            SetMode(mode);
            m_Queue.EnqueueElements(elements);
            SetStatus(string.Empty);
            SetState(JobStates.Active);
            return true;
        }

        /// <summary>
        /// Takes the given files and the files that depend on them out of the running job's queue;
        /// false when none was taken (unknown files, or a job that is not running).
        /// </summary>
        public bool SkipFiles(IEnumerable<string> files, string message)
        {
            List<ExecutionElement> elements = FindJobElements(files);
            if (elements.Count == 0)
                return false;

            return m_Queue.EnqueueWithChildren(elements, message).Any();
        }

        /// <summary>
        /// Stops the job: nothing more is started and the running analyses are told to stop; the job
        /// is Stopped once they have ended.
        /// </summary>
        public void EndJob(string message)
        {
            SetStatus(message);
            m_Queue.Clear();

            List<ExecutionElement> running = GetRunningElements();
            if (running.Count == 0)
            {
                SetState(JobStates.Stopped);
                return;
            }

            SetState(JobStates.Stopping);
            foreach (ExecutionElement element in running)
                element.GetMonitor().Stop();
        }

        /// <summary>Pauses a running job: nothing more is started and the running analyses pause.</summary>
        public void PauseJob(string message, string userName, string userDomain)
        {
            if (State != JobStates.Active)
                return;

            SetStatus(message);
            SetState(JobStates.Paused);
            foreach (ExecutionElement element in GetRunningElements())
                element.GetMonitor().Pause();
        }

        /// <summary>Resumes a paused job; false when the job is not paused.</summary>
        public bool ResumeJob(string userName, string userDomain)
        {
            if (State != JobStates.Paused)
                return false;

            foreach (ExecutionElement element in GetRunningElements())
                element.GetMonitor().Resume();

            SetStatus(string.Empty);
            SetState(JobStates.Active);
            // A job read back from the database in the paused state has an empty queue.
            if (!m_Queue.IsBusy())
                m_Queue.EnqueueAll();
            return true;
        }

        /// <summary>True while the job runs and has files waiting to be started.</summary>
        internal bool isActive()
        {
            return State == JobStates.Active && m_Queue.HasQueuedElements();
        }

        /// <summary>The next file to start, or null.</summary>
        internal ExecutionElement getNextAvailableElement()
        {
            return m_Queue.Dequeue();
        }
        #endregion

        #region Helpers
        private void AddElement(ExecutionElement element, Priorities priority)
        {
            using (m_Lock.WaitToWrite())
            {
                if (!m_Elements.ContainsKey(element.GetId()))
                    m_ElementOrder.Add(element.GetId());
                m_Elements[element.GetId()] = element;
                m_ElementPriorities[element.GetId()] = priority;
            }

            element.AddLease(JobID);
        }

        private ExecutionElement FindJobElement(string file)
        {
            using (m_Lock.WaitToRead())
            {
                return m_Elements.Values.FirstOrDefault(e => string.Equals(e.GetFileName(), file, StringComparison.OrdinalIgnoreCase));
            }
        }

        private List<ExecutionElement> FindJobElements(IEnumerable<string> files)
        {
            return files.Select(FindJobElement).Where(e => e != null).Distinct().ToList();
        }

        private List<ExecutionElement> GetRunningElements()
        {
            using (m_Queue.GetResourceLock().WaitToRead())
            {
                return m_Queue.GetActiveElements().ToList();
            }
        }

        private void SetState(JobStates state)
        {
            if (State == state)
                return;

            State = state;
            AnalysisDatabase.GetInstance().SetJobState(JobID, state);
            CyrarexCallbackManager.GetInstance().NotifyJobStateChanged(JobID, state);
        }

        private void SetStatus(string status)
        {
            if (Status == status)
                return;

            Status = status;
            CyrarexCallbackManager.GetInstance().NotifyJobStatusChanged(JobID, status);
        }

        private void SetMode(AnalysisModes mode)
        {
            if (Mode == mode)
                return;

            Mode = mode;
            AnalysisDatabase.GetInstance().SetAnalysisMode(JobID, mode);
            CyrarexCallbackManager.GetInstance().NotifyJobModeChanged(JobID, mode);
        }

        /// <summary>The queue has run empty: the job has finished, or a stopping job has stopped.</summary>
        private void OnQueueDrained(object sender, EventArgs e)
        {
            if (State == JobStates.Stopping)
                SetState(JobStates.Stopped);
            else if (State == JobStates.Active)
                SetState(JobStates.Finished);
        }

        private void OnQueueProgressChanged(object sender, IntPairEventArgs e)
        {
            CyrarexCallbackManager.GetInstance().NotifyJobQueueSizeChanged(JobID, e.GetStart(), e.GetEnd());
        }
        #endregion
    }
}
