using BRANELOR.Cyrarex.AnalysisExecutionEngine.DataBase;
using BRANELOR.Cyrarex.Util;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using Wintellect.Threading.ResourceLocks;

namespace BRANELOR.Cyrarex.AnalysisExecutionEngine
{
	/// <summary>
	/// Execution state for an individual execution element.
	/// </summary>
	internal sealed class ExecutionElement
	{
		#region Global variables
		/// <summary>
		/// For database operations.
		/// </summary>
		private AnalysisDatabase dbManager;

		/// <summary>
		/// Leases currently held on this execution element.
		/// </summary>
		private HashSet<Guid> leases;

		/// <summary>
		/// Object’s reference in database.
		/// </summary>
		private Guid databaseId;

		/// <summary>
		/// Elements which this execution element depends on.
		/// </summary>
		private HashSet<Guid> watchedElements;

		/// <summary>
		/// Elements which depend on this execution element.
		/// </summary>
		private HashSet<Guid> watchingElements;

		/// <summary>
		/// An instance of AnalysisMonitorService.
		/// </summary>
		private AnalysisMonitorService analysisMonitorService;

		/// <summary>
		/// Captures the last state.
		/// </summary>
		private ExecutionState writeState;

		//additional data
		/// <summary>
		/// XML file hash, used to determine if the attached analysis is outdated.
		/// </summary>
		private Int32 analysisHash;

		/// <summary>
		/// When the XML file hash was last evaluated.
		/// </summary>
		private DateTime lastEntryTime;

		/// <summary>
		/// Whether any lease is held on this execution element.
		/// </summary>
		private Boolean hasLeases;

		/// <summary>
		/// Thread safe access to the class members.
		/// </summary>
		private ResourceLock resourceLock;
		#endregion

		#region Events
		private event EventHandler<ValueChangedEventArgs<ExecutionState>>	StateChanged;
		private event EventHandler											Activated;
		private event EventHandler											Finishing;
		private event EventHandler											Finished;
		#endregion

		#region Events handlers installation
		/// <summary>
		/// Add a handler for execution state changes.
		/// </summary>
		public void AddStateChangedHandler(EventHandler<ValueChangedEventArgs<ExecutionState>> handler)
		{
			StateChanged+=handler;
		}//AddStateChangedHandler(EventHandler<ValueChangedEventArgs<ExecutionState>>)


		/// <summary>
		/// Remove a handler for execution state changes.
		/// </summary>
		public void RemoveStateChangedHandler(EventHandler<ValueChangedEventArgs<ExecutionState>> handler)
		{
			StateChanged-=handler;
		}//RemoveStateChangedHandler(EventHandler<ValueChangedEventArgs<ExecutionState>>)


		/// <summary>
		/// Add a handler for activation.
		/// </summary>
		public void AddActivatedHandler(EventHandler handler)
		{
			Activated+=handler;
		}//AddActivatedHandler(EventHandler)


		/// <summary>
		/// Remove a handler for activation.
		/// </summary>
		public void RemoveActivatedHandler(EventHandler handler)
		{
			Activated-=handler;
		}//RemoveActivatedHandler(EventHandler)


		/// <summary>
		/// Add a handler for finishing.
		/// </summary>
		public void AddFinishingHandler(EventHandler handler)
		{
			Finishing+=handler;
		}//AddFinishingHandler(EventHandler)


		/// <summary>
		/// Remove a handler for finishing.
		/// </summary>
		public void RemoveFinishingHandler(EventHandler handler)
		{
			Finishing-=handler;
		}//RemoveFinishingHandler(EventHandler)


		/// <summary>
		/// Add a handler for finished.
		/// </summary>
		public void AddFinishedHandler(EventHandler handler)
		{
			Finished+=handler;
		}//AddFinishedHandler(EventHandler)


		/// <summary>
		/// Remove a handler for finished.
		/// </summary>
		public void RemoveFinishedHandler(EventHandler handler)
		{
			Finished-=handler;
		}//RemoveFinishedHandler(EventHandler)
		#endregion

		#region Main code
		/// <summary>
		/// Just initialize some variables.
		/// </summary>
		private ExecutionElement()
		{
			// Shared setup for both public constructors. Each constructor also sets the id,
			// dependency sets and monitor.
			SetSyncLock(new ReaderWriterResourceLock());

			dbManager=AnalysisDatabase.GetInstance();

			leases=new HashSet<Guid>();
		}//ExecutionElement()


		/// <summary>
		/// Constructor for using with system new analysis.
		/// </summary>
		/// <param name="analysisXMLPath">The path for analysis XML file.</param>
		public ExecutionElement(String analysisXMLPath):
		this()
		{
			SetId(Guid.NewGuid());

			SetFileHash(0);
			SetLastHashed(DateTime.MinValue);

			writeState=ExecutionState.Unknown;

			watchingElements=new HashSet<Guid>();
			watchedElements=new HashSet<Guid>();


			InitAnalysisMonitor(analysisXMLPath);

			// State and hash are written only when the monitor is active. The scope is begun with
			// false, so it counts only after Complete. When called from WatchURLs, it joins the
			// caller's open transaction.
			if(GetMonitor()!=null && GetMonitor().IsActive)
				using(dbManager.AcquireWriteLock())
				using(SQLiteTransactionEx transaction=dbManager.OpenTransaction(false))
				{
					HandleWriteState();
					UpdateAnalysisHash();

					transaction.Complete();
				}//using
		}//ExecutionElement(String)


		/// <summary>
		/// Initialize this object from database.
		/// </summary>
		public ExecutionElement(Guid databaseId,String analysisXMLPath,ExecutionState analyzerState,MonitorStates monitorState,String monitorStatus,Int32 analysisHash,DateTime lastEntryTime):
		this()
		{
			SetId(databaseId);
			SetFileHash(analysisHash);
			SetLastHashed(lastEntryTime);

			this.writeState=analyzerState;
			watchedElements=new HashSet<Guid>(dbManager.ListLinkedElements(GetId()));
			watchingElements=new HashSet<Guid>(dbManager.ListLinkedJobs(GetId()));

			InitAnalysisMonitor(analysisXMLPath);

			// When loading from the database with an inactive monitor, any stored "running" state
			// cannot still be true. It is therefore reset before the monitor is restored.
			if(GetMonitor()!=null && !GetMonitor().IsActive)
			{
				switch(monitorState)
				{
				case MonitorStates.Analysis_AwaitingResponce:
				case MonitorStates.Analysis_FailedToConnect:
				case MonitorStates.Paused:
				case MonitorStates.Running:
				case MonitorStates.RunningWarnings:
					// An in-progress state without a live run becomes Unknown. Other stored states
					// are kept.
					if(writeState==ExecutionState.ExecutionInProgress)
						writeState=ExecutionState.Unknown;
					monitorState=MonitorStates.Unknown;
					monitorStatus=String.Empty;

					// Messages are removed in the database first, so the ListMessages call below
					// returns the cleaned set.
					dbManager.DeleteMessages(GetId());
					dbManager.SetElementStatus(GetId(),monitorState,writeState);
					dbManager.SetStatusText(GetId(),monitorStatus);
					break;
				}

				// For states not listed above, the stored state, status text and messages are
				// restored unchanged.
				GetMonitor().Restore(monitorState,monitorStatus,dbManager.ListMessages(GetId()));
			}
		}//ExecutionElement(Guid,String,ExecutionState,MonitorStates,String,Int32,DateTime)
		#endregion

		#region Properties
		/// <summary>
		/// Get this object’s database reference.
		/// </summary>
		public Guid GetId()
		{
			return databaseId;
		}//GetId()


		/// <summary>
		/// Set this object’s database reference.
		/// </summary>
		private void SetId(Guid value)
		{
			databaseId=value;
		}//SetId(Guid)


		/// <summary>
		/// Get elements which this execution element depends on.
		/// </summary>
		internal IEnumerable<Guid> GetPrerequisiteIds()
		{
			return watchedElements;
		}//GetPrerequisiteIds()


		/// <summary>
		/// Get elements which depend on this execution element.
		/// </summary>
		internal IEnumerable<Guid> GetDependentIds()
		{
			return watchingElements;
		}//GetDependentIds()


		/// <summary>
		/// Get the analysis file name of the attached monitor.
		/// </summary>
		internal String GetFileName()
		{
			if(GetMonitor()==null)
				return null;

			return GetMonitor().FileName;
		}//GetFileName()


		/// <summary>
		/// Get selected Analysis Monitor.
		/// </summary>
		internal AnalysisMonitorService GetMonitor()
		{
			return analysisMonitorService;
		}//GetMonitor()


		/// <summary>
		/// Set selected Analysis Monitor.
		/// </summary>
		internal void SetMonitor(AnalysisMonitorService value)
		{
			analysisMonitorService=value;
		}//SetMonitor(AnalysisMonitorService)


		/// <summary>
		/// Get last analyzer write state.
		/// </summary>
		internal ExecutionState GetState()
		{
			return writeState;
		}//GetState()


		/// <summary>
		/// Set last analyzer write state, notify listeners if it changed.
		/// </summary>
		private void SetState(ExecutionState value)
		{
			// Listeners are notified only when the value actually changes.
			if(value!=writeState)
			{
				// The event arguments are built before the assignment, so the old value is still
				// captured.
				ValueChangedEventArgs<ExecutionState> valueChangedEventArgs=new ValueChangedEventArgs<ExecutionState>(writeState,value);
				writeState=value;

				StateChanged?.Invoke(this,valueChangedEventArgs);
			}
		}//SetState(ExecutionState)


		/// <summary>
		/// Get the analysis XML file hash.
		/// </summary>
		public Int32 GetFileHash()
		{
			return analysisHash;
		}//GetFileHash()


		/// <summary>
		/// Set the analysis XML file hash.
		/// </summary>
		private void SetFileHash(Int32 value)
		{
			analysisHash=value;
		}//SetFileHash(Int32)


		/// <summary>
		/// Get the time when the analysis XML file hash was last evaluated.
		/// </summary>
		public DateTime GetLastHashed()
		{
			return lastEntryTime;
		}//GetLastHashed()


		/// <summary>
		/// Set the time when the analysis XML file hash was last evaluated.
		/// </summary>
		private void SetLastHashed(DateTime value)
		{
			lastEntryTime=value;
		}//SetLastHashed(DateTime)


		/// <summary>
		/// Get value indicating whether the analysis succeeded.
		/// </summary>
		internal Boolean IsSucceeded()
		{
			return writeState==ExecutionState.Succeeded;
		}//IsSucceeded()


		/// <summary>
		/// Get value indicating whether the analysis neither succeeded nor failed.
		/// </summary>
		internal Boolean IsIncomplete()
		{
			// True for every state except FailedToExecute and Succeeded, so Stopped, Paused and
			// Unknown count as incomplete.
			return GetState()!=ExecutionState.FailedToExecute && !(GetState()==ExecutionState.Succeeded);
		}//IsIncomplete()


		/// <summary>
		/// Get value indicating whether the analysis was stopped or failed.
		/// </summary>
		internal Boolean IsStoppedOrFailed()
		{
			return writeState==ExecutionState.Stopped || writeState==ExecutionState.FailedToExecute;
		}//IsStoppedOrFailed()


		/// <summary>
		/// Get value indicating whether any lease is held on this execution element.
		/// </summary>
		public Boolean HasLeases()
		{
			return hasLeases;
		}//HasLeases()


		/// <summary>
		/// Set value indicating whether any lease is held on this execution element.
		/// </summary>
		private void SetHasLeases(Boolean value)
		{
			hasLeases=value;
		}//SetHasLeases(Boolean)


		/// <summary>
		/// Lock for thread safe access.
		/// </summary>
		internal ResourceLock GetSyncLock()
		{
			return resourceLock;
		}//GetSyncLock()


		/// <summary>
		/// Set lock for thread safe access.
		/// </summary>
		private void SetSyncLock(ResourceLock value)
		{
			resourceLock=value;
		}//SetSyncLock(ResourceLock)
		#endregion

		#region Events that listens to Analysis Monitor events
		/// <summary>
		/// Copy Analysis Monitor event for activation.
		/// </summary>
		private void __EventCopyingForActivation(Object sender,EventArgs eventArgs)
		{
			ChangeAndTrigger(Activated);
		}//__EventCopyingForActivation(Object,EventArgs)


		/// <summary>
		/// Analysis Monitor starting event handler, re-evaluates the analysis XML hash.
		/// </summary>
		private void __EventMonitorStarting(Object sender,EventArgs eventArgs)
		{
			UpdateAnalysisHash();
		}//__EventMonitorStarting(Object,EventArgs)


		/// <summary>
		/// Copy Analysis Monitor event for finishing.
		/// </summary>
		private void __EventCopyingForFinishing(Object sender,EventArgs eventArgs)
		{
			ChangeAndTrigger(Finishing);
		}//__EventCopyingForFinishing(Object,EventArgs)


		/// <summary>
		/// Copy Analysis Monitor event for finished.
		/// </summary>
		private void __EventCopyingForFinished(Object sender,EventArgs eventArgs)
		{
			ChangeAndTrigger(Finished);
		}//__EventCopyingForFinished(Object,EventArgs)


		/// <summary>
		/// Analysis Monitor state change event handler.
		/// </summary>
		private void __EventMonitorState(Object sender,ValueChangedEventArgs<MonitorStates> valueChangedEventArgs)
		{
			// The execution state is updated first, so the status stored below pairs the new
			// monitor state with the matching execution state.
			HandleWriteState();

			dbManager.SetElementStatus(GetId(),valueChangedEventArgs.NewValue,GetState());
		}//__EventMonitorState(Object,ValueChangedEventArgs<MonitorStates>)


		/// <summary>
		/// Analysis Monitor status change event handler.
		/// </summary>
		private void __EventMonitorStatus(Object sender,ValueChangedEventArgs<String> valueChangedEventArgs)
		{
			dbManager.SetStatusText(GetId(),valueChangedEventArgs.NewValue);
		}//__EventMonitorStatus(Object,ValueChangedEventArgs<String>)


		/// <summary>
		/// Messages collection change event handler.
		/// </summary>
		private void __EventMessagesCollection(Object sender,NotifyCollectionChangedEventArgs eventArgs)
		{
			if(eventArgs.Action==NotifyCollectionChangedAction.Reset)
			{
				dbManager.DeleteMessages(GetId());
				return;
			}

			if(eventArgs.Action==NotifyCollectionChangedAction.Add)
			{
				using(SQLiteTransactionEx transaction=dbManager.OpenTransaction(false))
				{
					// Messages are stored at consecutive positions starting from the collection's
					// insertion index.
					Int32 i=eventArgs.NewStartingIndex;
					// Items that are not AnalysisMessage are skipped and do not advance the index.
					foreach(AnalysisMessage message in eventArgs.NewItems.OfType<AnalysisMessage>())
					{
						dbManager.AddMessage(GetId(),i,message);
						i++;
					}

					transaction.Complete();
				}
			}
		}//__EventMessagesCollection(Object,NotifyCollectionChangedEventArgs)


		/// <summary>
		/// We gotta handle the disposition.
		/// </summary>
		private void __EventMonitorDisposed(Object sender,EventArgs eventArgs)
		{
			// Handlers are unhooked so a disposed monitor no longer drives this element or its
			// database rows.
			DetachMonitor();
		}//__EventMonitorDisposed(Object,EventArgs)
		#endregion

		#region Watched elements table manipulations
		/// <summary>
		/// Replace entire list of watched elements.
		/// </summary>
		/// <param name="updateLabels">New list for updateLabels elements.</param>
		/// <param name="restartLabels">New list for restartLabels elements.</param>
		internal void ReplaceDependencies(String[] updateLabels,String[] restartLabels)
		{
			using(GetSyncLock().WaitToWrite())
			using(dbManager.AcquireWriteLock())
			using(SQLiteTransactionEx transaction=dbManager.OpenTransaction(false))
			{
				// WatchURLs only adds entries, so the set is cleared first to make this a
				// replacement.
				watchedElements.Clear();
				WatchURLs(updateLabels);

				watchingElements.Clear();
				WatchUpstreamURLs(restartLabels);


				// The nested transactions in WatchURLs and WatchUpstreamURLs join this one. The
				// links, together with any elements created for unknown URLs, commit or roll back
				// as one unit.
				dbManager.SetElementLinks(GetId(),watchingElements,watchedElements);
				transaction.Complete();
			}//lock
		}//ReplaceDependencies(String[],String[])


		/// <summary>
		/// Replace entire list of watched elements.
		/// </summary>
		/// <param name="updateLabels">New list for updateLabels elements.</param>
		/// <param name="restartLabels">New list for restartLabels elements.</param>
		internal void SetDependencies(IEnumerable<Guid> updateLabels,IEnumerable<Guid> restartLabels)
		{
			using(GetSyncLock().WaitToWrite())
			{
				// The given sequences are copied, so later changes by the caller do not affect
				// this element.
				watchedElements=new HashSet<Guid>(updateLabels);
				watchingElements=new HashSet<Guid>(restartLabels);
			}//lock

			// The links are written after the element lock has been released.
			dbManager.SetElementLinks(GetId(),watchingElements,watchedElements);
		}//SetDependencies(IEnumerable<Guid>,IEnumerable<Guid>)


		/// <summary>
		/// Extend the list of watched elements.
		/// </summary>
		/// <param name="updateLabels">Additional list for updateLabels elements.</param>
		/// <param name="restartLabels">Additional list for restartLabels elements.</param>
		internal void AddDependencies(String[] updateLabels,String[] restartLabels)
		{
			using(GetSyncLock().WaitToWrite())
			using(dbManager.AcquireWriteLock())
			using(SQLiteTransactionEx transaction=dbManager.OpenTransaction(false))
			{
				WatchURLs(updateLabels);
				WatchUpstreamURLs(restartLabels);

				dbManager.SetElementLinks(GetId(),watchingElements,watchedElements);
				transaction.Complete();
			}//lock
		}//AddDependencies(String[],String[])
		#endregion

		#region Leases
		/// <summary>
		/// Add a lease on this execution element.
		/// </summary>
		public void AddLease(Guid lease)
		{
			using(GetSyncLock().WaitToWrite())
			{
				// Adding a lease that is already held changes nothing, because the set ignores
				// duplicates.
				leases.Add(lease);
				SetHasLeases(true);
			}//lock
		}//AddLease(Guid)


		/// <summary>
		/// Remove a lease from this execution element.
		/// </summary>
		public void RemoveLease(Guid lease)
		{
			using(GetSyncLock().WaitToWrite())
			{
				leases.Remove(lease);
				// The flag is cleared only when the last lease is removed. Removing an unknown
				// lease keeps the flag in line with the set.
				SetHasLeases(leases.Count>0);
			}//lock
		}//RemoveLease(Guid)


		/// <summary>
		/// Check whether the given lease is held on this execution element.
		/// </summary>
		public Boolean HasLease(Guid lease)
		{
			using(GetSyncLock().WaitToRead())
				return leases.Contains(lease);
		}//HasLease(Guid)
		#endregion

		#region Analysis Monitor routine
		/// <summary>
		/// Reset Analysis Monitor. Can’t do it while the monitor is active.
		/// </summary>
		internal void ResetAnalysis()
		{
			// While the monitor is active, the run is controlled externally and this element
			// leaves it alone.
			if(GetMonitor()==null || GetMonitor().IsActive)//in controlled externally
				return;

			using(GetSyncLock().WaitToWrite())
				GetMonitor().Reset();
		}//ResetAnalysis()


		/// <summary>
		/// Reset the execution state to unknown and store it.
		/// </summary>
		internal void ResetState()
		{
			if(GetMonitor()!=null && GetMonitor().IsActive)//in controlled externally
				return;

			using(GetSyncLock().WaitToWrite())
			{
				SetState(ExecutionState.Unknown);
				// The monitor's current state is stored together with the reset execution state.
				dbManager.SetElementStatus(GetId(),GetMonitor().State,GetState());
			}//lock
		}//ResetState()


		/// <summary>
		/// Mark this execution element analysis as outdated.
		/// </summary>
		internal void MarkOutOfDate()
		{
			if(GetMonitor()!=null && GetMonitor().IsActive)//in controlled externally
				return;

			using(GetSyncLock().WaitToWrite())
				GetMonitor().MarkAsOutOfDate();
		}//MarkOutOfDate()


		/// <summary>
		/// Externally request if analysis runs last in its execution group.
		/// </summary>
		/// <param name="isRunsLast">Indicate whether analysis runs last in its execution group.</param>
		internal void SetRunsLast(Boolean isRunsLast)
		{
			if(GetMonitor()!=null && GetMonitor().IsActive)//in controlled externally
				return;

			using(GetSyncLock().WaitToWrite())
				GetMonitor().IsRunsLast=isRunsLast;
		}//SetRunsLast(Boolean)


		/// <summary>
		/// Mark this execution element as completed.
		/// </summary>
		internal void MarkWithStatus(String status)
		{
			if(GetMonitor()==null)
				return;

			using(GetSyncLock().WaitToWrite())
				SetState(ExecutionState.Completed);
		}//MarkWithStatus(String)
		#endregion

		#region Analysis Monitor handling
		/// <summary>
		/// Handle Analysis Monitor write state.
		/// </summary>
		private void HandleWriteState()
		{
			// Each monitor state maps to one execution state. A monitor state not listed here
			// leaves the execution state unchanged.
			switch(GetMonitor().State)
			{
			case MonitorStates.Analysis_Disconnected:
			case MonitorStates.Analysis_FailedToConnect:
			case MonitorStates.FailedToExecute:
			case MonitorStates.Terminated:
			case MonitorStates.Failed:
			case MonitorStates.NoLicense:
				SetState(ExecutionState.FailedToExecute);
				break;

			case MonitorStates.Stopped:
				SetState(ExecutionState.Stopped);
				break;

			case MonitorStates.Paused:
				SetState(ExecutionState.Paused);
				break;

			case MonitorStates.Analysis_AwaitingResponce:
			case MonitorStates.Running:
			case MonitorStates.RunningWarnings:
				SetState(ExecutionState.ExecutionInProgress);
				break;

			case MonitorStates.Succeeded:
			case MonitorStates.SucceededWarnings:
				SetState(ExecutionState.Succeeded);
				break;

			case MonitorStates.Unknown:
			case MonitorStates.Initialised:
			case MonitorStates.RerunRequired:
				SetState(ExecutionState.Unknown);
				break;
			}//switch
		}//HandleWriteState()


		/// <summary>
		/// Bind to Analysis Monitor.
		/// </summary>
		/// <param name="analysisXMLPath">An optional path which will be used to find a monitor.</param>
		private void InitAnalysisMonitor(String analysisXMLPath)
		{
			// The monitor is looked up through the path. Any value returned, including null, is
			// stored.
			SetMonitor(AnalysisManager.GetInstance().GetMonitorService(analysisXMLPath));

			if(GetMonitor()!=null)
			{
				// Every handler added here is removed in DetachMonitor. Keep the two lists in
				// step.
				GetMonitor().Finishing+=__EventCopyingForFinishing;
				GetMonitor().Finished+=__EventCopyingForFinished;
				GetMonitor().StateChanged+=__EventMonitorState;
				GetMonitor().StatusChanged+=__EventMonitorStatus;
				GetMonitor().Starting+=__EventMonitorStarting;
				GetMonitor().Activated+=__EventCopyingForActivation;
				GetMonitor().Disposed+=__EventMonitorDisposed;
				GetMonitor().MessagesCollectionChanged+=__EventMessagesCollection;
			}//if
		}//InitAnalysisMonitor(String)


		/// <summary>
		/// Detach the event handlers from Analysis Monitor.
		/// </summary>
		internal void DetachMonitor()
		{
			if(GetMonitor()!=null)
			{
				GetMonitor().Finishing-=__EventCopyingForFinishing;
				GetMonitor().Finished-=__EventCopyingForFinished;
				GetMonitor().StateChanged-=__EventMonitorState;
				GetMonitor().StatusChanged-=__EventMonitorStatus;
				GetMonitor().Starting-=__EventMonitorStarting;
				GetMonitor().Activated-=__EventCopyingForActivation;
				GetMonitor().Disposed-=__EventMonitorDisposed;
				GetMonitor().MessagesCollectionChanged-=__EventMessagesCollection;
			}//if
		}//DetachMonitor()


		/// <summary>
		/// Evaluate the analysis XML hash code to know whether we are looking at an outdated analysis.
		/// </summary>
		private void UpdateAnalysisHash()
		{
			try
			{
				// Any failure, such as a missing file or a null file name, is swallowed. The
				// previous hash and time are kept, and nothing is written to the database.
				SetFileHash(File.ReadAllText(GetFileName()).GetHashCode());
				SetLastHashed(DateTime.Now);

				dbManager.SetLastUpdate(GetId(),GetLastHashed(),GetFileHash());
			}catch
			{}
		}//UpdateAnalysisHash()
		#endregion

		#region Additional functions
		/// <summary>
		/// Fire an event if there are valid listeners.
		/// </summary>
		/// <param name="eventHandler">An event which will be fired if there are valid listeners.</param>
		private void ChangeAndTrigger(EventHandler eventHandler)
		{
			// The event is received as a copied delegate value, so the null check and the call act
			// on the same delegate.
			if(eventHandler!=null)
				eventHandler(this,EventArgs.Empty);
		}//ChangeAndTrigger(EventHandler)


		/// <summary>
		/// Add URLs to the watched list.
		/// </summary>
		private void WatchURLs(String[] URLs)
		{
			using(dbManager.AcquireWriteLock())
			using(SQLiteTransactionEx transaction=dbManager.OpenTransaction(false))
			{
				if(URLs!=null)
					foreach(String URL in URLs)
					{
						// Guid.Empty means no element is registered for this URL yet. A new
						// element is created and registered.
						Guid id=dbManager.FindElementId(URL);

						if(id==Guid.Empty)
						{
							// This new element's constructor may write inside the transaction
							// opened here.
							ExecutionElement execution=new ExecutionElement(URL);
							ExecutionManager.GetInstance().UpdateElementFlag(execution,true);

							id=execution.GetId();
						}

						// Duplicate ids collapse in the set, so each prerequisite is listed once.
						watchedElements.Add(id);
					}//foreach URL

				transaction.Complete();
			}//using
		}//WatchURLs(String[])


		/// <summary>
		/// Add URLs to the watching list.
		/// </summary>
		private void WatchUpstreamURLs(String[] URLs)
		{
			using(dbManager.AcquireWriteLock())
			using(SQLiteTransactionEx transaction=dbManager.OpenTransaction(false))
			{
				if(URLs!=null)
					foreach(String URL in URLs)
					{
						// The lookup and creation rules are the same as in WatchURLs, but the
						// results fill the dependent set instead.
						Guid id=dbManager.FindElementId(URL);

						if(id==Guid.Empty)
						{
							ExecutionElement execution=new ExecutionElement(URL);
							ExecutionManager.GetInstance().UpdateElementFlag(execution,true);

							id=execution.GetId();
						}

						watchingElements.Add(id);
					}//foreach URL

				transaction.Complete();
			}//using
		}//WatchUpstreamURLs(String[])
		#endregion
	}//class ExecutionElement
}//namespace BRANELOR.Cyrarex.AnalysisExecutionEngine
