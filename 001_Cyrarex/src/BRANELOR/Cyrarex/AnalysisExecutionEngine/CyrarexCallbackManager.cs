/*
 * Broadcasts job and element change notifications to every callback server that service discovery
 * has found. Discovery events add or dispose one communicator per server address in a shared
 * dictionary guarded by a reader/writer lock. Each Notify method takes the read lock and hands
 * every communicator a task that makes one client call and logs any exception it throws. For
 * shutdown, WaitForCommunicationsToFinish counts the communicators still communicating and waits
 * on an auto-reset event that their Finished or Error callbacks set at zero. Stop2 then disposes
 * and clears all communicators, and every report goes to a lazily created log shared through
 * static fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using BRANELOR.Cyrarex.DataModels.AnalysisInteraction.CyrarexCallback;
using BRANELOR.Cyrarex.Util;
using Wintellect.Threading.ResourceLocks;

namespace BRANELOR.Cyrarex.AnalysisExecutionEngine
{

  internal sealed class CyrarexCallbackManager : IDebugReporter, IRunnable, IDisposable
  {

    /// <summary>
    /// Single shared instance, created on the first GetInstance call.
    /// </summary>
    private static CyrarexCallbackManager instance;
    /// <summary>
    /// Null when communications are disabled in configuration; Start and Stop2 check the same flag
    /// before touching it.
    /// </summary>
    private ServiceDiscoverer discoverer;
    /// <summary>
    /// Keyed by the server's absolute URI, compared case-insensitively, so two discoveries of one
    /// address differing only in case map to one communicator.
    /// </summary>
    private Dictionary<string, Communicator<CyrarexCallbackClient>> communicators;
    /// <summary>
    /// Read lock for broadcasts, counting and waiting; write lock for discovery changes, finish
    /// callbacks and teardown.
    /// </summary>
    private ResourceLock resourceLock;
    /// <summary>
    /// Auto-reset, so a single successful WaitOne consumes the signal raised when the last pending
    /// communicator reports back.
    /// </summary>
    private EventWaitHandle allFinishedEvent;
    /// <summary>
    /// Incremented in WaitForCommunicationsToFinish for each busy communicator, decremented once
    /// per communicator in OnCommunicatorFinished.
    /// </summary>
    private int pendingCommunicators;
    /// <summary>
    /// Static, so every instance writes to the same log; EnsureLog creates the mutex and the name
    /// once.
    /// </summary>
    private static Mutex logMutex;
    private static string logName;

    /// <summary>
    /// Multicast delegate changed without locks by AddDiscoveryHandler and RemoveDiscoveryHandler,
    /// and invoked after each discovery.
    /// </summary>
    private EventHandler discoveryHandlers;

    // ----------------------------------------------------------------
    private CyrarexCallbackManager()
    {
      // Any failure below is logged and rethrown, so GetInstance never stores a half-built
      // instance and its next call tries construction again.
      try
      {
        // The lock, event and dictionary exist before the discoverer is created, because its event
        // handlers use all three.
        this.resourceLock = new ReaderWriterResourceLock();
        this.allFinishedEvent = new EventWaitHandle( false, EventResetMode.AutoReset );
        this.communicators = new Dictionary<string, Communicator<CyrarexCallbackClient>>( StringComparer.OrdinalIgnoreCase );
        if( CyrarexGlobalConfig.Default.IsEnabledCommunications )
        {
          // Watches for ICyrarexCallback endpoints; the factory builds each client with the
          // binding from global configuration.
          this.discoverer = new ServiceDiscoverer( ServiceLauncher.GetAppPath(), true, false,
                                            new ServiceDescriptor( typeof( ICyrarexCallback ),
                                              address => new CyrarexCallbackClient( CyrarexGlobalConfig.Default.GetCommunicationBinding(), address ) ) );

          // On discovery the dictionary is updated under the write lock: an address already
          // present keeps its communicator and gets its ServerAddress refreshed, a new address
          // gets a new communicator, so discovering the same URI twice still leaves one entry.
          this.discoverer.ServiceDiscovered += ( sender, args ) =>
          {
            using( resourceLock.WaitToWrite() )
            {
              string serverAddress = args.EndpointMetadata.Address.Uri.AbsoluteUri;
              this.DebugReport( "CyrarexCallbackManager is connected to CyrarexCallback Server at {0}", serverAddress );
              if( this.communicators.ContainsKey( serverAddress ) )
              {
                this.communicators[serverAddress].ServerAddress = serverAddress;
              }
              else
              {
                this.communicators[serverAddress] = new Communicator<CyrarexCallbackClient>( serverAddress, endpoint => new CyrarexCallbackClient( CyrarexGlobalConfig.Default.GetCommunicationBinding(), endpoint ), this );
              }
            }

            // The handlers run after the write lock is released, so a handler can itself take the
            // read lock, for example through GetCommunicatorCount.
            if( this.discoveryHandlers != null )
            {
              this.discoveryHandlers( this, EventArgs.Empty );
            }
          };

          // An address that goes offline has its communicator unsubscribed, disposed and removed;
          // an address never seen is ignored.
          this.discoverer.ServiceOffline += ( sender, args ) =>
          {
            using( resourceLock.WaitToWrite() )
            {
              string serverAddress = args.EndpointMetadata.Address.Uri.AbsoluteUri;
              this.DebugReport( "CyrarexCallbackManager is disconnected from CyrarexCallback Server at {0}", serverAddress );
              if( this.communicators.ContainsKey( serverAddress ) )
              {
                this.DisposeCommunicator( this.communicators[serverAddress] );
                this.communicators.Remove( serverAddress );
              }
            }
          };
        }
        else
        {
          this.DebugReport( "_debugPort not found: CyrarexCallbackManager will not broadcast communications." );
        }

        this.DebugReport( "CyrarexCallbackManager is created." );
      }
      catch( Exception ex )
      {
        // Logged here because the caller only sees the rethrown exception.
        this.ExceptionReport( "Error creating CyrarexCallbackManager instance.", ex );
        throw ex;
      }
    }

    // ----------------------------------------------------------------
    internal int GetCommunicatorCount()
    {
      // Read lock keeps the count consistent with a discovery event that is changing the
      // dictionary at the same time.
      using( this.resourceLock.WaitToRead() )
      {
        return this.communicators.Count;
      }
    }

    // ----------------------------------------------------------------
    internal void AddDiscoveryHandler( EventHandler handlerToAdd )
    {
      // Lock-free update: combine onto the value read, then swap only if the field still holds
      // that value; otherwise retry with the newer value. If two threads add A and B at once, one
      // swap fails and that thread loops, combining onto a delegate that already holds the other
      // handler, so neither is lost.
      EventHandler handler = this.discoveryHandlers;
      EventHandler current;
      do
      {
        current = handler;
        // Delegate.Combine keeps duplicates, so adding one handler twice makes it run twice per
        // discovery.
        EventHandler combined = ( EventHandler )Delegate.Combine( current, handlerToAdd );
        handler = Interlocked.CompareExchange( ref this.discoveryHandlers, combined, current );
      }
      while( handler != current );
    }

    // ----------------------------------------------------------------
    internal void RemoveDiscoveryHandler( EventHandler handlerToRemove )
    {
      // Same compare-and-swap loop as AddDiscoveryHandler, so a removal racing an addition is
      // retried instead of overwriting it.
      EventHandler handler = this.discoveryHandlers;
      EventHandler current;
      do
      {
        current = handler;
        // Delegate.Remove drops the last matching occurrence and returns the delegate unchanged
        // when the handler is absent; removing the only handler yields null, which the discovery
        // code checks before invoking.
        EventHandler remaining = ( EventHandler )Delegate.Remove( current, handlerToRemove );
        handler = Interlocked.CompareExchange( ref this.discoveryHandlers, remaining, current );
      }
      while( handler != current );
    }

    // ----------------------------------------------------------------
    public static CyrarexCallbackManager GetInstance()
    {
      // Lazy creation on first use; the constructor may throw, in which case instance stays null.
      if( CyrarexCallbackManager.instance == null )
      {
        CyrarexCallbackManager.instance = new CyrarexCallbackManager();
      }
      return CyrarexCallbackManager.instance;
    }

    // ----------------------------------------------------------------
    private void OnCommunicatorFinished( object sender, EventArgs args )
    {
      // Subscribed to both Finished and Error, so either outcome counts as finished; other senders
      // are ignored.
      Communicator<CyrarexCallbackClient> communicator = sender as Communicator<CyrarexCallbackClient>;
      if( communicator != null )
      {
        // Manager lock first, then the communicator's own lock, the same nesting order
        // WaitForCommunicationsToFinish uses.
        using( this.resourceLock.WaitToWrite() )
        {
          using( communicator.WaitToWrite() )
          {
            // Unsubscribing here makes each communicator decrement the count once even if it later
            // raises the other event too.
            communicator.Finished -= this.OnCommunicatorFinished;
            communicator.Error -= this.OnCommunicatorFinished;
            this.pendingCommunicators--;
            // Example: two busy communicators give a count of 2; the second callback brings it to
            // 0 and sets the event that releases the waiting thread.
            if( this.pendingCommunicators == 0 )
            {
              this.allFinishedEvent.Set();
            }
          }
        }
      }
    }

    // ----------------------------------------------------------------
    internal void NotifyJobAdded( Guid jobId, string title, string category, JobTypes type, string description )
    {
      // The read lock lets several broadcasts run together but holds them off while a discovery
      // event rewrites the dictionary; only servers present at this moment are notified.
      using( this.resourceLock.WaitToRead() )
      {
        foreach( var entry in this.communicators )
        {
          entry.Value.AddCommunicationTask( client =>
            {
              this.DebugReport( "Broadcasting job {0} added to client {1}", jobId, entry.Key );
              try
              {
                // The cast converts by numeric value, not by name, so the two enums need matching
                // underlying values.
                client.JobAdded( jobId, title, category, ( EEJobTypes )type, description );
              }
              catch( Exception ex )
              {
                this.ExceptionReport( String.Format( "Exception while telling client {0} about a new job.", entry.Key ), ex );
              }
            } );
        }
      }
    }

    // ----------------------------------------------------------------
    internal void NotifyJobsDeleted( IEnumerable<Guid> jobIds )
    {
      using( this.resourceLock.WaitToRead() )
      {
        // Enumerated once up front, so every server receives the same array and the source is not
        // enumerated again per server.
        Guid[] ids = jobIds.ToArray();
        foreach( var entry in this.communicators )
        {
          entry.Value.AddCommunicationTask( client =>
            {
              this.DebugReport( "Broadcasting jobs deleted to client {0}", entry.Key );
              try
              {
                client.JobsDeleted( ids );
              }
              catch( Exception ex )
              {
                this.ExceptionReport( String.Format( "Exception while telling client {0} that jobs have been deleted.", entry.Key ), ex );
              }
            } );
        }
      }
    }

    // ----------------------------------------------------------------
    internal void NotifyJobElementsAdded( Guid jobId, IEnumerable<String> elementIds )
    {
      Guid id = jobId;
      IEnumerable<String> elements = elementIds;
      using( this.resourceLock.WaitToRead() )
      {
        foreach( var entry in this.communicators )
        {
          entry.Value.AddCommunicationTask( client =>
            {
              this.DebugReport( "Broadcasting jobElementsAdded for job {0} to client {1}", id, entry.Key );
              try
              {
                // ToArray runs inside each task, so the source sequence is enumerated once per
                // server, at the time that server's task runs.
                client.JobElementsAdded( id, elements.ToArray() );
              }
              catch( Exception ex )
              {
                this.ExceptionReport( String.Format( "Exception while telling client {0} that elements have been added.", entry.Key ), ex );
              }
            } );
        }
      }
    }

    // ----------------------------------------------------------------
    internal void NotifyJobElementsRemoved( Guid jobId, IEnumerable<String> elementIds )
    {
      Guid id = jobId;
      IEnumerable<String> elements = elementIds;
      using( this.resourceLock.WaitToRead() )
      {
        foreach( var entry in this.communicators )
        {
          entry.Value.AddCommunicationTask( client =>
            {
              this.DebugReport( "Broadcasting jobElementsRemoved for job {0} to client {1}", id, entry.Key );
              try
              {
                // As in NotifyJobElementsAdded, the sequence is materialised separately for each
                // server.
                client.JobElementsRemoved( id, elements.ToArray() );
              }
              catch( Exception ex )
              {
                this.ExceptionReport( String.Format( "Exception while telling client {0} that elements have been removed.", entry.Key ), ex );
              }
            } );
        }
      }
    }

    // ----------------------------------------------------------------
    internal void NotifyJobElementsReset( Guid jobId )
    {
      using( this.resourceLock.WaitToRead() )
      {
        foreach( var entry in this.communicators )
        {
          entry.Value.AddCommunicationTask( client =>
            {
              this.DebugReport( "Broadcasting jobElementsRemoved for job {0} to client {1}", jobId, entry.Key );
              try
              {
                // Only the job id is sent; the server receives no element list for a reset.
                client.JobElementsReset( jobId );
              }
              catch( Exception ex )
              {
                this.ExceptionReport( String.Format( "Exception while telling client {0} that all elements have been removed.", entry.Key ), ex );
              }
            } );
        }
      }
    }

    // ----------------------------------------------------------------
    internal void NotifyJobAllElementsRemoved( Guid jobId )
    {
      Guid id = jobId;
      using( this.resourceLock.WaitToRead() )
      {
        foreach( var entry in this.communicators )
        {
          entry.Value.AddCommunicationTask( client =>
            {
              this.DebugReport( "Broadcasting jobElementsRemoved all for job {0} to client {1}", id, entry.Key );
              try
              {
                client.JobAllElementsRemoved( id );
              }
              catch( Exception ex )
              {
                this.ExceptionReport( String.Format( "Exception while telling client {0} that all elements have been removed.", entry.Key ), ex );
              }
            } );
        }
      }
    }

    // ----------------------------------------------------------------
    internal void NotifyJobPriorityChanged( Guid jobId, Priorities priority )
    {
      using( this.resourceLock.WaitToRead() )
      {
        foreach( var entry in this.communicators )
        {
          entry.Value.AddCommunicationTask( client =>
            {
              this.DebugReport( "Broadcasting job priority changed: {0} => {1}", jobId, entry.Key );
              try
              {
                // Numeric cast between the two priority enums, as for job types.
                client.JobPriorityChanged( jobId, ( EEPriorities )priority );
              }
              catch( Exception ex )
              {
                this.ExceptionReport( String.Format( "Exception while telling client {0} about job priority change.", entry.Key ), ex );
              }
            } );
        }
      }
    }

    // ----------------------------------------------------------------
    internal void NotifyJobModeChanged( Guid jobId, AnalysisModes mode )
    {
      using( this.resourceLock.WaitToRead() )
      {
        foreach( var entry in this.communicators )
        {
          entry.Value.AddCommunicationTask( client =>
            {
              this.DebugReport( "Broadcasting job mode changed: {0} => {1}", jobId, entry.Key );
              try
              {
                // Numeric cast between the two analysis mode enums.
                client.JobModeChanged( jobId, ( EEAnalysisModes )mode );
              }
              catch( Exception ex )
              {
                this.ExceptionReport( String.Format( "Exception while telling client {0} about job mode change.", entry.Key ), ex );
              }
            } );
        }
      }
    }

    // ----------------------------------------------------------------
    internal void NotifyJobElementPriorityChanged( Guid jobId, String label, Priorities priority )
    {
      Guid id = jobId;
      String elementLabel = label;
      Priorities elementPriority = priority;
      using( this.resourceLock.WaitToRead() )
      {
        foreach( var entry in this.communicators )
        {
          entry.Value.AddCommunicationTask(
            client => {
              this.DebugReport( "Broadcasting job element priority changed: {0} => {1}", id, entry.Key );
              try
              {
                // Numeric cast of the element priority, as in NotifyJobPriorityChanged.
                client.JobElementPriorityChanged( id, elementLabel, ( EEPriorities )elementPriority );
              }
              catch( Exception ex )
              {
                this.ExceptionReport( String.Format( "Exception while telling client {0} about job element priority change.", entry.Key ), ex );
              }
            } );
        }
      }
    }

    // ----------------------------------------------------------------
    internal void NotifyJobElementsQueueStateChanged( Guid jobId, IEnumerable<String> elementIds, EEElementQueueState state )
    {
      Guid id = jobId;
      IEnumerable<String> elements = elementIds;
      EEElementQueueState queueState = state;
      using( this.resourceLock.WaitToRead() )
      {
        foreach( var entry in this.communicators )
        {
          entry.Value.AddCommunicationTask(
            client => {
              this.DebugReport( "Broadcasting job element queue state change: {0} => {1}", id, entry.Key );
              try
              {
                // The queue state is passed on unconverted because it already has the client-side
                // type.
                client.JobElementsQueueStateChanged( id, elements.ToArray(), queueState );
              }
              catch( Exception ex )
              {
                this.ExceptionReport( String.Format( "Exception while telling client {0} about job element queue state change.", entry.Key ), ex );
              }
            } );
        }
      }
    }

    // ----------------------------------------------------------------
    internal void NotifyJobElementsSkipped( Guid jobId, IEnumerable<String> elementIds, String reason )
    {
      Guid id = jobId;
      IEnumerable<String> elements = elementIds;
      String skipReason = reason;
      using( this.resourceLock.WaitToRead() )
      {
        foreach( var entry in this.communicators )
        {
          entry.Value.AddCommunicationTask( client =>
            {
              this.DebugReport( "Broadcasting job elements skipped: {0} => {1}", id, entry.Key );
              try
              {
                // The same reason string goes to every server.
                client.JobElementsSkipped( id, elements.ToArray(), skipReason );
              }
              catch( Exception ex )
              {
                this.ExceptionReport( String.Format( "Exception while telling client {0} about job elements skipped.", entry.Key ), ex );
              }
            } );
        }
      }
    }

    // ----------------------------------------------------------------
    internal void NotifyJobStateChanged( Guid jobId, JobStates state )
    {
      using( this.resourceLock.WaitToRead() )
      {
        foreach( var entry in this.communicators )
        {
          entry.Value.AddCommunicationTask(
            client => {
              this.DebugReport( "Broadcasting job state changed: {0} => {1}", jobId, entry.Key );
              try
              {
                // Numeric cast between the two job state enums.
                client.JobStateChanged( jobId, ( EEJobStates )state );
              }
              catch( Exception ex )
              {
                this.ExceptionReport( String.Format( "Exception while telling client {0} about job state change.", entry.Key ), ex );
              }
            } );
        }
      }
    }

    // ----------------------------------------------------------------
    internal void NotifyJobStatusChanged( Guid jobId, string status )
    {
      Guid id = jobId;
      string jobStatus = status;
      using( this.resourceLock.WaitToRead() )
      {
        foreach( var entry in this.communicators )
        {
          entry.Value.AddCommunicationTask(
            client => {
              this.DebugReport( "Broadcasting job status changed: {0} => {1}", id, entry.Key );
              try
              {
                client.JobStatusChanged( id, jobStatus );
              }
              catch( Exception ex )
              {
                this.ExceptionReport( String.Format( "Exception while telling client {0} about job status change.", entry.Key ), ex );
              }
            } );
        }
      }
    }

    // ----------------------------------------------------------------
    internal void NotifyJobQueueSizeChanged( Guid jobId, int pendingCount, int capacity )
    {
      Guid id = jobId;
      int pending = pendingCount;
      int size = capacity;
      using( this.resourceLock.WaitToRead() )
      {
        foreach( var entry in this.communicators )
        {
          entry.Value.AddCommunicationTask( client =>
            {
              this.DebugReport( "Broadcasting job queue size changed: {0} => {1}", id, entry.Key );
              try
              {
                // Both counts are forwarded as given; no range is checked here.
                client.JobQueueSizeChanged( id, pending, size );
              }
              catch( Exception ex )
              {
                this.ExceptionReport( String.Format( "Exception while telling client {0} about job queue size change.", entry.Key ), ex );
              }
            } );
        }
      }
    }

    // ----------------------------------------------------------------
    internal void NotifyJobOwnerChanged( Guid jobId, string oldOwner, string newOwner )
    {
      Guid id = jobId;
      String previousOwner = oldOwner;
      String currentOwner = newOwner;
      using( this.resourceLock.WaitToRead() )
      {
        foreach( var entry in this.communicators )
        {
          entry.Value.AddCommunicationTask(
            client => {
              this.DebugReport( "Broadcasting job owner changed: {0} => {1}", id, entry.Key );
              try
              {
                // Both owner strings are forwarded as given, including null.
                client.JobOwnerChanged( id, previousOwner, currentOwner );
              }
              catch( Exception ex )
              {
                this.ExceptionReport( String.Format( "Exception while telling client {0} about job owner change.", entry.Key ), ex );
              }
            } );
        }
      }
    }

    // ----------------------------------------------------------------
    internal void NotifyElementsReset( string[] elementIds )
    {
      String[] elements = elementIds;
      using( this.resourceLock.WaitToRead() )
      {
        foreach( var entry in this.communicators )
        {
          entry.Value.AddCommunicationTask( client =>
            {
              this.DebugReport( "Broadcasting element reset to client {0}", entry.Key );
              try
              {
                // The same array instance is passed to every client call, without copying.
                client.ElementsReset( elements );
              }
              catch( Exception ex )
              {
                this.ExceptionReport( String.Format( "Exception while telling client {0} about reset elements.", entry.Key ), ex );
              }
            } );
        }
      }
    }

    // ----------------------------------------------------------------
    internal void NotifyElementsOutOfDate( string[] elementIds )
    {
      String[] elements = elementIds;
      using( this.resourceLock.WaitToRead() )
      {
        foreach( var entry in this.communicators )
        {
          entry.Value.AddCommunicationTask( client =>
            {
              this.DebugReport( "Broadcasting elements out of date to client {0}", entry.Key );
              try
              {
                // As in NotifyElementsReset, the caller's array goes to every server as is.
                client.ElementsOutOfDate( elements );
              }
              catch( Exception ex )
              {
                this.ExceptionReport( String.Format( "Exception while telling client {0} about out of date elements.", entry.Key ), ex );
              }
            } );
        }
      }
    }

    // ----------------------------------------------------------------
    public void Start()
    {
      // Without this flag the discoverer was never created, so it must not be started.
      if( CyrarexGlobalConfig.Default.IsEnabledCommunications )
      {
        this.discoverer.Start();
      }
      else
      {
        DebugReport( @"_debugPort not found: CyrarexCallbackManager will not broadcast communications." );
      }
    }

    // ----------------------------------------------------------------
    public void Stop2()
    {
      // Discovery is stopped before waiting, then in-flight communication gets up to 30000 ms (30
      // seconds).
      if( CyrarexGlobalConfig.Default.IsEnabledCommunications )
      {
        this.discoverer.Stop();
      }
      // A timed-out wait is only logged; teardown below continues either way.
      if( !WaitForCommunicationsToFinish( 30000 ) )
      {
        DebugReport( @"_debugPort not found: CyrarexCallbackManager will not broadcast communications." );
      }
      // Every communicator is unsubscribed and disposed under the write lock, then the dictionary
      // is emptied, so later broadcasts reach no one until a new discovery.
      using( resourceLock.WaitToWrite() )
      {
        foreach( var entry in communicators )
        {
          DisposeCommunicator( entry.Value );
        }
        this.communicators.Clear();
      }
      // Reset after disposal, so communicators that were still pending leave no stale count or
      // signal for a later wait; their callbacks were already removed.
      pendingCommunicators = 0;
      this.allFinishedEvent.Reset();
    }

    // ----------------------------------------------------------------
    public void Dispose()
    {
      // Communicators are disposed by Stop2, not here; Stop2 uses the lock and event released
      // here, so it has to run before Dispose.
      this.allFinishedEvent.Dispose();
      if( CyrarexCallbackManager.logMutex != null )
      {
        // The log mutex is static, so disposing it affects every instance's logging.
        CyrarexCallbackManager.logMutex.Dispose();
      }
      this.resourceLock.Dispose();
    }

    // ----------------------------------------------------------------
    public bool WaitForCommunicationsToFinish( int timeout )
    {
      // The dictionary is read-locked, and each communicator's own write lock is held while
      // checking IsCommunicating and subscribing; OnCommunicatorFinished takes that same lock
      // before decrementing.
      using( this.resourceLock.WaitToRead() )
      {
        foreach( var entry in this.communicators )
        {
          using( entry.Value.WaitToWrite() )
          {
            if( entry.Value.IsCommunicating )
            {
              this.DebugReport( "CyrarexCallbackManager is waiting for CyrarexCallback server at {0}", entry.Value.ServerAddress );
              // Both events go to one handler, so a communicator that errors still counts toward
              // completion.
              entry.Value.Finished += OnCommunicatorFinished;
              entry.Value.Error += OnCommunicatorFinished;
              this.pendingCommunicators++;
            }
          }
        }
      }
      // With nothing pending the method returns true at once without waiting.
      if( this.pendingCommunicators > 0 )
      {
        try
        {
          // Returns false if the timeout passes first; example: with timeout 30000 and two busy
          // communicators it waits until both have reported or 30 seconds elapse.
          return this.allFinishedEvent.WaitOne( timeout );
        }
        catch( Exception ex )
        {
          // An exception from the wait is logged and the method falls through to return true.
          this.ExceptionReport( "Caught exception while waiting for all communicators to finish.", ex );
        }
      }
      return true;
    }

    // ----------------------------------------------------------------
    private void DisposeCommunicator( Communicator<CyrarexCallbackClient> communicator )
    {
      // Null is ignored; the handlers are removed before disposal so a late Finished or Error
      // cannot decrement pendingCommunicators.
      if( communicator != null )
      {
        communicator.Finished -= OnCommunicatorFinished;
        communicator.Error -= OnCommunicatorFinished;
        communicator.Dispose();
      }
    }

    // ----------------------------------------------------------------
    private void EnsureLog()
    {
      // Errors while setting up the log are swallowed, so a logging failure never breaks the
      // operation that reported.
      try
      {
        // Make sure we don't open a new log file if we've already opened one:
        if( !DebugReporting.IsEnabled
          || CyrarexCallbackManager.logMutex != null && CyrarexCallbackManager.logName != null )
        {
          return;
        }
        // Name, mutex and file are prepared in that order; if a step throws, the early-return test
        // still fails next time, so the next report tries again.
        CyrarexCallbackManager.logName = DebugReporting.GenerateLogName( @"CyrarexCallbackManager", null);
        CyrarexCallbackManager.logMutex = MutexHelper.SafeCreateMutex( false, CyrarexCallbackManager.logName, true );
        DebugReporting.PrepareLogFile( CyrarexCallbackManager.logMutex, CyrarexCallbackManager.logName );
      }
      catch
      {
      }
    }

    // ----------------------------------------------------------------
    public void DebugReport( string format, params object[] args )
    {
      // The constructor's first reports come through here, so the shared log is created lazily by
      // whichever instance reports first.
      this.EnsureLog();
      DebugReporting.AppendToReport( CyrarexCallbackManager.logMutex, CyrarexCallbackManager.logName, format, args );
    }

    // ----------------------------------------------------------------
    public void ExceptionReport( string message, Exception exception )
    {
      this.EnsureLog();
      // Uses the same lazily prepared log and mutex as DebugReport.
      DebugReporting.AppendExceptionToReport( CyrarexCallbackManager.logMutex, CyrarexCallbackManager.logName, message, exception, true );
    }
  }
}
