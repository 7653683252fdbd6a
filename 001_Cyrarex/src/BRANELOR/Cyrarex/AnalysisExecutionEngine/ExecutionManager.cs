/*
 * Schedules analysis runs. It keeps in-memory maps of execution jobs and elements, mirrored in the
 * analysis database, all guarded by one reader-writer lock. A single background worker repeatedly
 * picks the active job with the lowest State and highest Priority, takes that job's next element,
 * checks free space on the element's drive, and asks the monitor host to start the analysis. Start
 * loads the database into the maps and queues the worker, and Stop2 asks the worker to exit and
 * empties the maps. The worker resets its own flags when it ends, so Start can queue it again.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Collections.Generic;
using System.Data;
using System.IO;
using BRANELOR.Analytics;
using BRANELOR.Cyrarex.Util;
using BRANELOR.Cyrarex.Util.IO;
using BRANELOR.Cyrarex.AnalysisExecutionEngine;
using BRANELOR.Cyrarex.AnalysisExecutionEngine.DataBase;
using Wintellect.Threading.ResourceLocks;

namespace BRANELOR.Cyrarex.AnalysisExecutionEngine
{
  internal sealed class ExecutionManager : IRunnable, IExecutionEngine, IDisposable
  {
    /// <summary>
    /// Monitor host that counts running analyses and launches new ones; set once in the
    /// constructor.
    /// </summary>
    private IMonitorHost _amgr;
    /// <summary>
    /// Database holding jobs and elements; reassigned by Start.
    /// </summary>
    private AnalysisDatabase _edb;

    private CyrarexCallbackManager _cbmg;

    private static ExecutionManager _Instance = null;

    /// <summary>
    /// Loop condition for the worker thread: set by Stop2, cleared by Start.
    /// </summary>
    private bool _stop = false;
    /// <summary>
    /// True from the moment Start queues _run until the worker thread finishes, so repeated Start
    /// calls queue only one worker.
    /// </summary>
    private bool _workerQueued = false;
    /// <summary>
    /// Created in _run after its initial wait and set back to null by the worker itself when its
    /// loop ends.
    /// </summary>
    private Thread _thread = null;

    /// <summary>
    /// Execution Job 集合
    /// </summary>
    private Dictionary<Guid, ExecutionJob> _ExecutionJobs;

    /// <summary>
    /// Execution Element 集合
    /// </summary>
    private Dictionary<Guid, ExecutionElement> _ExecutionElements;

    /// <summary>
    /// Same elements keyed by file path, compared case-insensitively, so two paths differing only
    /// in case share one entry.
    /// </summary>
    private Dictionary<string, ExecutionElement> _ExecutionElements_ByPath;

    /// <summary>
    /// Cached result of GetElements: the parent directory it was built for and every element whose
    /// path starts with it.
    /// </summary>
    private Tuple<string, IEnumerable<ExecutionElement>> _ExecutionElements_LastQueried;

    /// <summary>
    /// DriveInfo objects cached per upper-case drive letter; filled by _checkDriveStatus and
    /// cleared when the worker ends.
    /// </summary>
    private Dictionary<char, DriveInfo> _DriveInfos;
    
    /// <summary>
    /// Available process count last passed to SetMaxProcesses; stays 0 until then, which keeps
    /// _get_RemoteAdmission at 0.
    /// </summary>
    private uint _maxRunning = 0;

    /// <summary>
    /// Effective cap on concurrently active monitors used by _checkDispatchable; starts at the
    /// configured limit.
    /// </summary>
    private uint _activeMaxRunning = 0;

    /// <summary>
    /// Threshold compared against DriveInfo.AvailableFreeSpace, which is in bytes.
    /// </summary>
    private uint _MinimumFreeDiskSpace = 0;

    /// <summary>
    /// Auto-reset event that _run waits on before creating the worker; SignalWorker sets it to cut
    /// that wait short.
    /// </summary>
    private EventWaitHandle _WatchHandle;

    /// <summary>
    /// Log mutex and log name are static and created lazily by _prepareDebugInfo on the first log
    /// call.
    /// </summary>
    private static Mutex _LogMutex = null;
    private static string _LogName = null;

    /// <summary>
    /// One lock guards every map, the query cache and the thread reference.
    /// </summary>
    private ResourceLock _lock;

    #region Constructors and Injectors

    private ExecutionManager()
    {
      try
      {
        _amgr = AnalysisManager.GetInstance();
        _cbmg = CyrarexCallbackManager.GetInstance();
        _edb = AnalysisDatabase.GetInstance();

        // The lock must exist before anything below that may log or be read by other members.
        _SetLock(new ReaderWriterResourceLock());

        _ExecutionElements = new Dictionary<Guid, ExecutionElement>();
        _ExecutionElements_ByPath = new Dictionary<string, ExecutionElement>(StringComparer.OrdinalIgnoreCase);
        _ExecutionJobs = new Dictionary<Guid, ExecutionJob>();
        _DriveInfos = new Dictionary<char, DriveInfo>();
        _WatchHandle = new EventWaitHandle(false, EventResetMode.AutoReset);

        // Until SetMaxProcesses is called, the configured limit alone caps running analyses.
        _activeMaxRunning = CyrarexGlobalConfig.Default.MaxProcessesLimit;
        _MinimumFreeDiskSpace = CyrarexGlobalConfig.Default.MinFreeDiskSpace;

        LogMessage("Constructor for [ExecutionManager]", new object[0]);
      }
      catch (Exception _ex)
      {
        LogException("ExecutionManager construction failed", _ex);
        // Can't safely continue without those objects
        throw _ex;
      }
    }

    public static string GetAnalysisEngineBinary()
    {
      return CyrarexGlobalConfig.Default.AnalysisEngineBinary;
    }

    public static void SetAnalysisEngineBinary(string _path)
    {
      // An invalid path throws ArgumentException and leaves the configured binary unchanged.
      if (!CommonOperations.IsValidPath(_path, false))
      {
        throw new ArgumentException(@"Invalid analysis execution engine exexutable path");
      }

      CyrarexGlobalConfig.Default.AnalysisEngineBinary = _path;
    }

    internal ResourceLock GetLock()
    {
      return _lock;
    }

    private void _SetLock(ResourceLock _newlock)
    {
      _lock = _newlock;
    }

    internal bool IsWorkerRunning()
    {
      using (GetLock().WaitToRead())
      {
        return (_thread != null);
      }
    }

    /// <summary>
    /// Lazily created on the first call and returned on every call after that.
    /// </summary>
    public static ExecutionManager GetInstance()
    {
      if (_Instance == null)
      {
        _Instance = new ExecutionManager();
      }

      return _Instance;
    }

    /// <summary>
    /// The event is set only while no worker thread exists, that is, during _run's initial wait;
    /// once the worker runs, this does nothing.
    /// </summary>
    public void SignalWorker()
    {
      using (GetLock().WaitToRead())
      {
        if (_thread == null)
        {
          _WatchHandle.Set();
        }
      }
    }

    public Guid[] GetAllJobs()
    {
      using (GetLock().WaitToRead())
      {
        return _ExecutionJobs.Keys.ToArray();
      }
    }

    /// <summary>
    /// Adds the job under its JobID and optionally writes it to the database; Dictionary.Add throws
    /// ArgumentException for an ID already present, before any save happens.
    /// </summary>
    public void UpdateJobFlag(ExecutionJob _job, bool _shouldSerialize = true)
    {
      if (_job == null)
      {
        return;
      }

      using (GetLock().WaitToWrite())
      {
        _ExecutionJobs.Add(_job.JobID, _job);
      }

      if (_shouldSerialize)
      {
        _edb.SaveJob(_job);
      }
    }

    /// <summary>
    /// Works in two phases: under the memory lock, it drops each job's lease on its elements and
    /// collects the elements left with no lease; under the database lock and one transaction, it
    /// deletes the job rows and the freed elements.
    /// </summary>
    public void DeleteJobs(IEnumerable<Guid> _jobIDs)
    {
      List<Guid> _cleanupIDs = null;

      using (GetLock().WaitToWrite())
      {
        List<ExecutionElement> _freedElements = new List<ExecutionElement>();

        foreach (var _id in _jobIDs)
        {
          if (_ExecutionJobs.ContainsKey(_id))
          {
            // Missing IDs are skipped in memory, but they are still passed to DeleteJob and to the
            // deletion notice below.
            List<ExecutionElement> _groupElements = _ExecutionJobs[_id].GetElements().Values.ToList();
            _freedElements.AddRange(_groupElements);
            _groupElements.AsParallel().ForAll((e) => e.RemoveLease(_id));
            _ExecutionJobs.Remove(_id);
          }
        }

        // Distinct is needed because two deleted jobs can share an element.
        _cleanupIDs = _freedElements.Where((e) => !e.HasLeases()).Select((e) => e.GetId()).Distinct().ToList();
      }

      using (_edb.AcquireWriteLock())
      using (SQLiteTransactionEx _transaction = _edb.OpenTransaction(false))
      {
        // remove from database
        foreach (var _id in _jobIDs)
        {
          _edb.DeleteJob(_id);
        }

        // clear garbages
        foreach (var _id in _cleanupIDs)
        {
          ExecutionElement _element = _ExecutionElements[_id];

          // An element is deleted only when all its prerequisites and dependents are being freed
          // too. Example: if A and B are freed and B is A's only prerequisite, both go; if B still
          // has a lease, A stays.
          if (_element.GetPrerequisiteIds().Except(_cleanupIDs).Count() == 0 &&
              _element.GetDependentIds().Except(_cleanupIDs).Count() == 0)
          {
            _edb.DeleteEntity(_element.GetId());    // remove from database
            ClearJobElements(_element.GetId());     // remove from memory cache
          }
        }

        // Nothing is committed unless every deletion above has run.
        _transaction.Complete();
      }

      // Listeners are told after the transaction, using the IDs as passed in.
      _cbmg.NotifyJobsDeleted(_jobIDs);
    }

    /// <summary>
    /// Returns null for an unknown ID; jobs are never loaded from the database here.
    /// </summary>
    public ExecutionJob FindJob(Guid _jobID)
    {
      using (GetLock().WaitToWrite())
      {
        if (_ExecutionJobs.ContainsKey(_jobID))
        {
          return _ExecutionJobs[_jobID];
        }

        return null;
      }
    }

    /// <summary>
    /// Registers the element in both the ID map and the path map; the database write is skipped
    /// when the element was just loaded from it.
    /// </summary>
    public void UpdateElementFlag(ExecutionElement _element, bool _shouldSerialize = true)
    {
      using (GetLock().WaitToWrite())
      {
        _ExecutionElements.Add(_element.GetId(), _element);
        _ExecutionElements_ByPath.Add(_element.GetFileName(), _element);
      }

      if (_shouldSerialize)
      {
        _edb.SaveElement(_element);
      }
    }

    /// <summary>
    /// Removes the element from both maps and drops the GetElements cache when that cache holds it,
    /// so the next page is rebuilt.
    /// </summary>
    public void ClearJobElements(Guid _elementID)
    {
      using (GetLock().WaitToWrite())
      {
        ExecutionElement _result = null;

        if (_ExecutionElements.ContainsKey(_elementID))
        {
          _result = _ExecutionElements[_elementID];
          _ExecutionElements.Remove(_elementID);
        }

        if (_result != null)
        {
          _ExecutionElements_ByPath.Remove(_result.GetFileName());

          if (_ExecutionElements_LastQueried != null)
          {
            if (_result.GetFileName().StartsWith(_ExecutionElements_LastQueried.Item1, StringComparison.OrdinalIgnoreCase))
            {
              if (_ExecutionElements_LastQueried.Item2.Contains(_result))
              {
                _ExecutionElements_LastQueried = null;
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Returns the cached element or loads it from the database and caches it without saving it
    /// back; an empty ID returns null without taking the lock.
    /// </summary>
    public ExecutionElement FindElement(Guid _elementID)
    {
      if (_elementID == Guid.Empty)
      {
        return null;
      }

      ExecutionElement _result = null;

      using (GetLock().WaitToWrite())
      {
        if (_ExecutionElements.ContainsKey(_elementID))
        {
          _result = _ExecutionElements[_elementID];
        }
        else
        {
          _result = _edb.LoadElement(_elementID);

          if (_result != null)
          {
            UpdateElementFlag(_result, false);
          }
          else
          {
            // A null result is logged and returned to the caller.
            LogMessage("[FATAL ERROR] executed element {0} has been released before the querier.", new object[] { _elementID });
          }
        }
      }

      return _result;
    }

    /// <summary>
    /// Gets the element that is created from one analysis setup by its full path
    /// </summary>
    /// <param name="_path"></param>
    /// <returns></returns>
    public ExecutionElement FindElementByFile(string _path)
    {
      if (string.IsNullOrEmpty(_path))
      {
        return null;
      }

      // The path is resolved to an ID through the database, not through the in-memory path map.
      return FindElement(_edb.FindElementId(_path));
    }

    /// <summary>
    /// Gets the elements that are created from analysis setups by their parent directory
    /// </summary>
    /// <param name="_parentDir"></param>
    /// <returns></returns>
    public ExecutionElement[] GetElements(string _parentDir, int _skip, int _take, bool _notClear)
    {
      string _innerParent = _parentDir;

      using (GetLock().WaitToWrite())
      {
        // The cache keeps one result per parent directory; asking for another directory, or asking
        // from the start, rebuilds it.
        if ((_ExecutionElements_LastQueried != null) && ((_skip == 0) || !_ExecutionElements_LastQueried.Item1.Equals(_innerParent, StringComparison.OrdinalIgnoreCase)))
        {
          _ExecutionElements_LastQueried = null;
        }

        if (_ExecutionElements_LastQueried == null)
        {
          List<ExecutionElement> _allElement = _ExecutionElements_ByPath.Where((_where) => _where.Key.StartsWith(_innerParent, StringComparison.OrdinalIgnoreCase)).Select((_value) => _value.Value).ToList();
          _ExecutionElements_LastQueried = new Tuple<string, IEnumerable<ExecutionElement>>(_innerParent, _allElement);
        }

        // Leased elements are filtered at page time, so _skip counts only elements unleased at
        // that moment. Example: with 30 matching elements and 5 leased, skip 20 and take 10 return
        // the last 5.
        return _ExecutionElements_LastQueried.Item2.Where((_single) => !_single.HasLeases()).Skip(_skip).Take(_take).ToArray();
      }
    }

    /// <summary>
    /// Returns true when any job other than _job already holds the element; it adds nothing itself.
    /// </summary>
    public bool AddElementToJob(ExecutionJob _job, ExecutionElement _element)
    {
      using (GetLock().WaitToRead())
      {
        foreach (var _kvp in _ExecutionJobs)
        {
          if ((_kvp.Value != _job) && _kvp.Value.hasElement(_element))
          {
            return true;
          }
        }
      }

      return false;
    }

    /// <summary>
    /// Starts from _available and lowers the cap by each limit that applies; zero for _preferred or
    /// _activeRemote means no limit. Example: preferred 2, available 8, activeRemote 0 gives 2, or
    /// 1 while performance reporting is on.
    /// </summary>
    public void SetMaxProcesses(uint _preferred, uint _available, uint _activeRemote)
    {
      _maxRunning = _available;
      _activeMaxRunning = _available;

      if (RuntimePerformanceReporting.IsEnabled)
        _activeMaxRunning = Math.Min(_activeMaxRunning, 1u);

      if (_activeRemote > 0)
        _activeMaxRunning = Math.Min(_activeMaxRunning, _activeRemote);

      if (_preferred > 0)
        _activeMaxRunning = Math.Min(_activeMaxRunning, _preferred);

      LogMessage("Settings changed: preferred={0}, available={1}, activeRemote={2}, activeMaxRunning={3}", new object[] { _preferred, _available, _activeRemote, _activeMaxRunning });
    }

    public void SetMinDiskSpace(uint _value)
    {
      _MinimumFreeDiskSpace = _value;
    }

    ////////////////////////////////////////////////////////////////////////////////////////////
    // Universal Start
    ////////////////////////////////////////////////////////////////////////////////////////////

    public void Start()
    {
      using (GetLock().WaitToWrite())
      {
        if (IsWorkerRunning())
        {
          // nop
          return;
        }

        // The database instance is fetched again so a restart uses the current one.
        _edb = AnalysisDatabase.GetInstance();

        using (_edb.OpenTransaction(true))
        {
          // Load all ExecutionElements first
          foreach (var _eid in _edb.ListElementIds())
          {
            if (!_ExecutionElements.ContainsKey(_eid))
            {
              UpdateElementFlag(_edb.LoadElement(_eid), false);
            }
          }

          // Then load all ExecutionJobs
          foreach (var _jid in _edb.ListJobIds())
          {
            if (!_ExecutionJobs.ContainsKey(_jid))
            {
              UpdateJobFlag(_edb.LoadJob(_jid), false);
            }
          }
        }

        _stop = false;

        // The worker thread is created later in _run, so IsWorkerRunning stays false until then;
        // a Start within that wait leaves the worker already queued to run.
        if (!_workerQueued)
        {
          _workerQueued = true;
          ThreadingUtil.QueueWorkItem(_run);
        }
      }
    }

    public void Stop2()
    {
      using (GetLock().WaitToWrite())
      {
        // Only asks the loop to exit, also while _run still waits to make the worker thread; the
        // worker sets _thread to null itself when it ends.
        _stop = true;

        // Monitors are detached before the maps are cleared, because afterwards the elements can
        // no longer be reached from here.
        foreach (var _kvp in _ExecutionElements)
        {
          if (_kvp.Value != null)
          {
            _kvp.Value.DetachMonitor();
          }
        }

        _ExecutionJobs.Clear();
        _ExecutionElements.Clear();
        _ExecutionElements_ByPath.Clear();

        // cleanup the last querried result
        if (_ExecutionElements_LastQueried != null)
        {
          _ExecutionElements_LastQueried.Item2.AsParallel().ForAll((e) =>
              {
                if (e != null)
                    e.DetachMonitor();
              });
          _ExecutionElements_LastQueried = null;
        }

      }
    }

    /// <summary>
    /// Releases the static log mutex shared by every log call, and the wait handle.
    /// </summary>
    public void Dispose()
    {
      if (_LogMutex != null)
      {
        _LogMutex.Dispose();
      }
      _WatchHandle.Dispose();
    }

    ////////////////////////////////////////////////////////////////////////////////////////////
    // Key Logics
    ////////////////////////////////////////////////////////////////////////////////////////////

    /// <summary>
    /// getAvailableJob
    /// </summary>
    /// <returns></returns>
    private ExecutionJob _getAvailableJob()
    {
      // Active jobs only, lowest State first, then highest Priority; null when none is active.
      return _ExecutionJobs.Where((e) => e.Value.isActive()).OrderBy((e) => e.Value.State).ThenByDescending((e) => e.Value.Priority).Select((e) => e.Value).FirstOrDefault();
    }

    /// <summary>
    /// _checkDriveStatus
    /// </summary>
    /// <param name="_outputDir"></param>
    /// <param name="_driveLetter"></param>
    /// <returns>true is the disk has enough free space</returns>
    private bool _checkDriveStatus(string _outputDir, out string _driveLetter)
    {
      // Reports true (enough space) when the path is empty, does not start with a letter (for
      // example a UNC path), or any exception occurs; only a measured shortage returns false.
      _driveLetter = null;

      try
      {
        if (!String.IsNullOrWhiteSpace(_outputDir))
        {
          // Example: "d:\runs\a.cfg" gives 'D', reported as "D:".
          char _drive = _outputDir.ToUpperInvariant().FirstOrDefault();

          if (_drive >= 'A' && _drive <= 'Z')
          {
            _driveLetter = string.Format(@"{0}:", _drive);

            using (GetLock().WaitToRead())
            {
              if (!_DriveInfos.ContainsKey(_drive))
              {
                _DriveInfos[_drive] = new DriveInfo(_driveLetter.ToString());
              }

              return _DriveInfos[_drive].AvailableFreeSpace > _MinimumFreeDiskSpace;
            }
          }
        }
      }
      catch
      {
      }

      return true;
    }

    /// <summary>
    /// _checkDispatchable
    /// </summary>
    /// <returns></returns>
    private bool _checkDispatchable()
    {
      // The subtraction mixes uint and int, which C# evaluates as long, so it cannot wrap.
      // Example: cap 4 with one slot held back allows a start while fewer than 3 monitors are
      // active.
      return _amgr.GetActiveMonitorCount() < _activeMaxRunning - _get_RemoteAdmission();
    }

    /// <summary>
    /// Holds back one slot for remote communicators only when no lower cap was applied, more than
    /// one process is available and at least one communicator exists.
    /// </summary>
    private int _get_RemoteAdmission()
    {
      if (_activeMaxRunning == _maxRunning && _maxRunning > 1 && CyrarexCallbackManager.GetInstance().GetCommunicatorCount() > 0)
      {
        return 1;
      }

      return 0;
    }

    #region Logger and Debug Helper

    /// <summary>
    /// Sets up the log once when debug reporting is enabled; failures are swallowed so logging
    /// never breaks a caller.
    /// </summary>
    private void _prepareDebugInfo()
    {
      try
      {
        // Reads as: return when reporting is off, or when the mutex and the name both already
        // exist.
        if (!DebugReporting.IsEnabled || _LogMutex != null && _LogName != null)
        {
          return;
        }

        _LogName = DebugReporting.GenerateLogName("ExecutionManager", null);
        _LogMutex = MutexHelper.SafeCreateMutex(false, _LogName, false);
        DebugReporting.PrepareLogFile(_LogMutex, _LogName);
      }
      catch
      {
      }
    }

    public void LogMessage(string _format, object[] _args)
    {
      _prepareDebugInfo();
      DebugReporting.AppendToReport(_LogMutex, _LogName, _format, _args);
    }

    public void LogException(string _message, Exception _ex)
    {
      _prepareDebugInfo();
      DebugReporting.AppendExceptionToReport(_LogMutex, _LogName, _message, _ex, true);
    }

    #endregion

    #region Main Processing Logic

    private void _run()
    {
      try
      {
        // Waits up to 30 seconds, or less if SignalWorker fires first; a failed wait is ignored
        // and startup goes on.
        _WatchHandle.WaitOne(30000);
      }
      catch
      {
      }

      LogMessage("AnalysisExecutionEngine working at version {0}", new object[] { Assembly.GetExecutingAssembly().GetName().Version.ToString() });

      // Logs the capacity figures once when no slot is free at startup.
      if (!_checkDispatchable())
      {
        LogMessage("Current Available: {0}, MaximumInUse: {1}, RemoteAdmission: {2}", new object[] { _amgr.GetActiveMonitorCount(), _activeMaxRunning, _get_RemoteAdmission() });
      }

      _thread = new Thread(() =>
      {
        ExecutionJob _job = null;
        ExecutionElement _element = null;
        bool _isValid;

        while (!_stop)
        {
          try
          {
            // Reset on every pass so that a pass that finds nothing valid sleeps instead of
            // starting an analysis.
            _isValid = false;

            if (_checkDispatchable())
            {
              _job = _getAvailableJob();

              if (_job != null)
              {
                _element = _job.getNextAvailableElement();

                if (_element != null)
                {
                  string _driveLetter;

                  if (_checkDriveStatus(_element.GetFileName(), out _driveLetter))
                  {
                    _isValid = true;
                  }
                  else
                  {
                    // A full drive ends the whole job, not just this element.
                    _job.EndJob(string.Format(@"no enough space on drive {0}", _driveLetter));
                  }
                }
              }
            }

            if (_isValid)
            {
              // Whether the start succeeds or fails, the loop goes round again at once without
              // sleeping.
              if (_amgr.StartAnalysis(_element.GetFileName(), _job.Mode, _job.GetOptions(), _job.OwnerName, _job.OwnerDomain))
              {
                LogMessage("Start execution: {0}, priority: {1}, queue: {2}", new object[] { _element.GetFileName(), _job.Priority, _job.Name });
              }
              else
              {
                LogMessage("Staring execution FAILED: {0}, priority: {1}, queue: {2}", new object[] { _element.GetFileName(), _job.Priority, _job.Name });
              }
            }
            else
            {
              // Idle back-off when there is no capacity, job, element or disk space.
              Thread.Sleep(250);
            }
          }
          catch (Exception _ex)
          {
            // Exceptions are logged and the loop continues, so one failing job does not stop the
            // worker.
            LogException("_run failed.", _ex);
          }
        }

        LogMessage("_run terminated", new object[0]);

        // Reset at exit so a later Start queues a fresh worker and re-reads drive information.
        _DriveInfos.Clear();
        _workerQueued = false;
        _thread = null;
      });

      _thread.Name = string.Format(@"{0}", AssemblyInfo.ApplicationName);
      _thread.Start();
    }

    #endregion
    #endregion
  }
}
