/*
 * Tracks the elements of one job as they move between waiting, queued and executing states, and
 * hands them out in priority order. EnqueueAll or EnqueueElements sorts each incomplete element
 * into a priority list, a stalled set that waits on predecessors, or a runs-last set. Dequeue, or
 * the element's own activation callback, then moves it into the executing set. Finishing and
 * finished callbacks from each element release stalled successors, skip the dependents of
 * cancelled or timed-out elements, and release runs-last elements once nothing else is pending.
 * One reader-writer lock guards all of this state, and progress and drain events are raised from
 * it.
 */
using Wintellect.Threading.ResourceLocks;

namespace BRANELOR.Cyrarex.AnalysisExecutionEngine
{
    using BRANELOR.Cyrarex.Util;
    using BRANELOR.Cyrarex.Util.IO;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;

    /// <summary>
    /// A container that manages <see cref="ExecutionElement"/> objects for queueing and {priority, status} updates.
    /// There may be inter-element dependencies that bias the actual execution order, depending upon their declaration.
    /// </summary>
    /// <remarks>Due to the complementary nature of <see cref="ExecutionJob"/> and this class, any modifications made or
    /// features implemented should be refactored appropriately - favoring the ExecutionJob for any misalignments between the two</remarks>
    internal sealed class ExecutionQueue
    {
        /// <summary>
        /// Static, so every queue instance in the process shares one debug log and the mutex that
        /// guards it; created lazily by ensureDebugReporting.
        /// </summary>
        private static Mutex g_Mutex = null;
        private static string g_MutexName = null;

        private ExecutionJob m_Job;
        /// <summary>
        /// One list per priority value, all created in the constructor. Elements are appended at
        /// the end and taken from the front, so order within a priority is first in, first out.
        /// </summary>
        private Dictionary<Priorities, List<ExecutionElement>> m_Queue;
        /// <summary>
        /// Elements that still wait on at least one unsucceeded predecessor;
        /// getReleasableSuccessors moves them to a priority list once those predecessors succeed.
        /// </summary>
        private HashSet<ExecutionElement> m_Stalled;
        /// <summary>
        /// Runs-last elements. They are held here until every other pending element has left, then
        /// releaseRunnableElements moves them into the priority lists.
        /// </summary>
        private HashSet<ExecutionElement> m_Runnable;
        private HashSet<ExecutionElement> m_Executing;
        /// <summary>
        /// Ids already handled by enqueueElement, so each element is sorted at most once until
        /// onRunningHandler or requeueElement removes its id.
        /// </summary>
        private HashSet<Guid> m_QueueProcessed;
        /// <summary>
        /// Success flag per recorded element id; its Count is the total that ComputeProgress
        /// measures against.
        /// </summary>
        private Dictionary<Guid, Boolean> m_StalledStates;
        /// <summary>
        /// Number of elements currently sitting in the priority lists; HasQueuedElements reads it.
        /// </summary>
        private Int32 m_RunnableCount;

        /// <summary>
        /// Counts pending elements: queued, stalled or runs-last ones not yet executing.
        /// enqueueElement increments it, and leaving those sets for execution or being requeued
        /// decrements it.
        /// </summary>
        private int m_ExecutingCount;
        private ResourceLock m_Lock;

        private EventHandler<IntPairEventArgs> m_QueueProgressUpdatedHandlers;
        private EventHandler m_ProcessingCompletedHandlers;


        #region Constructors

        internal ExecutionQueue(ExecutionJob job)
        {
            // Passing true resets the shared debug log, so each new queue starts a fresh report.
            this.initDebugReporting(true);

            this.m_Job = job;
            this.SetResourceLock(new ReaderWriterResourceLock());
            this.m_Queue = new Dictionary<Priorities, List<ExecutionElement>>();
            this.m_StalledStates = new Dictionary<Guid, Boolean>();
            this.m_QueueProcessed = new HashSet<Guid>();

            // Creates a list for every priority value, so m_Queue[priority] can be indexed later
            // without a key check.
            foreach (Priorities priority in typeof(Priorities).GetEnumValues())
            {
                this.m_Queue[priority] = new List<ExecutionElement>();
            }

            this.m_Stalled = new HashSet<ExecutionElement>();
            this.m_Runnable = new HashSet<ExecutionElement>();
            this.m_Executing = new HashSet<ExecutionElement>();

            this.SetRunningCount(0);
            this.m_RunnableCount = 0;
        }

        #endregion


        #region Public [Class] Interface

        public Boolean IsBusy()
        {
            using (this.GetResourceLock().WaitToRead())
            {
                // Busy while anything is pending or executing; EnqueueAll refuses to run and
                // EnqueueWithChildren requires this to be true.
                return ((this.GetRunningCount() > 0) || (this.m_Executing.Count > 0));
            }
        }

        internal Int32 GetRunningCount()
        {
            using (this.GetResourceLock().WaitToRead())
            {
                return this.m_ExecutingCount;
            }
        }

        private void SetRunningCount(Int32 value)
        {
            this.m_ExecutingCount = value;
        }

        internal IEnumerable<ExecutionElement> GetActiveElements()
        {
            // Returns the live executing set itself, so callers see later changes and should not
            // enumerate it while other threads change the queue.
            return this.m_Executing;
        }

        internal ResourceLock GetResourceLock()
        {
            return this.m_Lock;
        }
        private void SetResourceLock(ResourceLock policy)
        {
            this.m_Lock = policy;
        }

        public Boolean HasQueuedElements()
        {
            return (this.m_RunnableCount > 0);
        }

        internal Int32 ComputeProgress()
        {
            using (this.GetResourceLock().WaitToRead())
            {
                // Example: 10 recorded elements, 3 pending and 2 executing give (10 - 5) * 100 /
                // 10 = 50 percent.
                float total = this.m_StalledStates.Count;
                float todo = (this.GetRunningCount() + this.m_Executing.Count());
                return (Int32)(((total - todo) * 100) / total);
            }
        }

        public void AddProgressChanged(EventHandler<IntPairEventArgs> handler)
        {
            EventHandler<IntPairEventArgs> originalHandler;
            EventHandler<IntPairEventArgs> desiredHandler;

            // Lock-free subscription: reads the current delegate, builds the combined one, and
            // swaps it in only if no other thread changed the field meanwhile; otherwise it
            // retries.
            do
            {
                originalHandler = this.m_QueueProgressUpdatedHandlers;
                desiredHandler = (EventHandler<IntPairEventArgs>)Delegate.Combine(originalHandler, handler);
            } while (Interlocked.CompareExchange(ref this.m_QueueProgressUpdatedHandlers, desiredHandler, originalHandler) != originalHandler);
        }
        public void RemoveProgressChanged(EventHandler<IntPairEventArgs> handler)
        {
            EventHandler<IntPairEventArgs> originalHandler;
            EventHandler<IntPairEventArgs> desiredHandler;

            // Same compare-and-swap retry as AddProgressChanged, but removing the handler.
            do
            {
                originalHandler = this.m_QueueProgressUpdatedHandlers;
                desiredHandler = (EventHandler<IntPairEventArgs>)Delegate.Remove(originalHandler, handler);
            } while (Interlocked.CompareExchange(ref this.m_QueueProgressUpdatedHandlers, desiredHandler, originalHandler) != originalHandler);
        }

        public void AddQueueDrained(EventHandler handler)
        {
            EventHandler originalHandler;
            EventHandler desiredHandler;

            // Same compare-and-swap retry loop, applied to the drained-event delegate.
            do
            {
                originalHandler = this.m_ProcessingCompletedHandlers;
                desiredHandler = (EventHandler)Delegate.Combine(originalHandler, handler);
            } while (Interlocked.CompareExchange(ref this.m_ProcessingCompletedHandlers, desiredHandler, originalHandler) != originalHandler);
        }
        public void RemoveQueueDrained(EventHandler handler)
        {
            EventHandler originalHandler;
            EventHandler desiredHandler;

            // Same compare-and-swap retry loop, removing a drained-event handler.
            do
            {
                originalHandler = this.m_ProcessingCompletedHandlers;
                desiredHandler = (EventHandler)Delegate.Remove(originalHandler, handler);
            } while (Interlocked.CompareExchange(ref this.m_ProcessingCompletedHandlers, desiredHandler, originalHandler) != originalHandler);
        }

        /// <summary>
        /// Serves as the delegated callback from an <see cref="ExecutionElement"/> that is activated.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onExecutingHandler(Object sender, EventArgs e) // subscription from enqueueElement()
        {
            ExecutionElement element = sender as ExecutionElement;

            if (element != null)
            {
                using (this.GetResourceLock().WaitToWrite())
                {
                    // An element already in the executing set, for example one handed out by
                    // Dequeue, is not handled twice.
                    if (!this.m_Executing.Contains(element))
                    {
                        // removing from its appropriate [Priority] dictionary
                        // OR ...
                        // removing from stalled status
                        if (!this.dequeueFromPriority(element))
                        {
                            if (this.removeFromStalledQueue(element))
                            {
                                this.SetRunningCount(this.GetRunningCount() - 1);
                            }
                            else
                            {
                                // An element found in neither place, such as one still in the
                                // runs-last set, is left untouched and stays subscribed to
                                // activation.
                                return;
                            }
                        }

                        // Convert the element's status to "executing"
                        element.AddFinishingHandler(this.onRunningHandler);
                        element.AddFinishedHandler(this.onCompletedHandler);
                        element.RemoveActivatedHandler(this.onExecutingHandler);

                        this.addToExecutingQueue(element);
                        this.notifyOfQueueProgressUpdate();
                    }
                }
            }
        }

        /// <summary>
        /// Serves as the delegated callback from an <see cref="ExecutionElement"/> that is finishing its run.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onRunningHandler(Object sender, EventArgs e)
        {
            ExecutionElement element = sender as ExecutionElement;

            if (element == null)
                return;

            // Unsubscribes first, so each element's finishing callback is handled once per
            // enqueue.
            element.RemoveFinishingHandler(this.onRunningHandler);

            using (this.GetResourceLock().WaitToWrite())
            {
                // Frees the id so a later EnqueueAll or EnqueueElements can sort this element
                // again.
                m_QueueProcessed.Remove(element.GetId());

                Boolean queueProcessedCallbackRequired = false;
                String completionMessage = null;

                if (element.IsSucceeded())
                {
                    // Records success before successors are checked, so getReleasableSuccessors
                    // sees this predecessor as done.
                    this.m_StalledStates[element.GetId()] = true; // now a predecessor job completed

                    foreach (ExecutionElement successor in this.getReleasableSuccessors(element))
                    {
                        // The successor only moves from stalled to a priority list, so the pending
                        // count is left as it is.
                        this.removeFromStalledQueue(successor);

                        Priorities priority = this.m_Job.CalculateInitialPriority(successor.GetId());
                        this.enqueuePriority(successor, priority);
                    }
                }
                else if (element.GetState() == ExecutionState.Cancelled)
                {
                    queueProcessedCallbackRequired = true;
                    completionMessage = "cancellation";
                }
                else if (element.GetState() == ExecutionState.TimedOut)
                {
                    queueProcessedCallbackRequired = true;
                    completionMessage = "timeout";
                }

                if (queueProcessedCallbackRequired)
                {
                    // Walks all transitive dependents and pulls them out of the stalled, priority
                    // and runs-last sets, so they are reported as skipped instead of running.
                    // Other unsucceeded states leave their successors in place.
                    IEnumerable<ExecutionElement> skipped = this.getSuccessors(element, completionMessage);
                    CyrarexCallbackManager.GetInstance().NotifyJobElementsSkipped(this.m_Job.JobID, skipped.Select(m => m.GetFileName()), completionMessage);
                }

                this.notifyOfQueueProgressUpdate();
            }
        }

        /// <summary>
        /// Serves as the delegated callback from an <see cref="ExecutionElement"/> that has completed running.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onCompletedHandler(Object sender, EventArgs e)
        {
            ExecutionElement element = sender as ExecutionElement;

            if (element == null)
                return;

            element.RemoveFinishedHandler(this.onCompletedHandler);

            using (this.GetResourceLock().WaitToWrite())
            {
                // The finished callback is where an element leaves the executing set;
                // onRunningHandler has already handled its successors.
                this.removeFromExecutingQueue(element);

                if (this.m_Executing.Count == 0)
                {
                    if (this.GetRunningCount() == 0)
                    {
                        // Copies the field once, so a concurrent unsubscribe cannot null it
                        // between the check and the call. The drained event fires synchronously
                        // while the write lock is held.
                        var completion = this.m_ProcessingCompletedHandlers;
                        if (completion == null)
                        {
                            return;
                        }
                        completion.Invoke(this, EventArgs.Empty);
                        return;
                    }

                    // When every pending element is a runs-last one, for example 2 pending and 2
                    // in m_Runnable, they are moved into the priority lists so a later Dequeue can
                    // return them.
                    if (this.GetRunningCount() == this.m_Runnable.Count())
                    {
                        releaseRunnableElements();
                    }
                }
            }
        }

        internal Boolean EnqueueAll()
        {
            this.initDebugReporting(false);

            if (this.IsBusy())
            {
                this.reportDebug("'{0}' :: Dequeueing failed - queue is being processed", this.m_Job.JobID);
                return (false);
            }

            this.reportDebug("'{0}' :: Dequeueing runnables (loops, manipulation, and restarting tasks)", this.m_Job.JobID);

            // Takes the job's read lock before this queue's write lock, so the job's element set
            // stays stable while it is sorted.
            using (this.m_Job.GetLockPolicy().WaitToRead())
            {
                using (this.GetResourceLock().WaitToWrite())
                {
                    // Only the success flags and the pending count are reset. Ids still in
                    // m_QueueProcessed are skipped by enqueueElement, so those elements are
                    // neither counted nor queued again.
                    m_StalledStates.Clear(); // discard states
                    this.SetRunningCount(0);

                    foreach (var element in this.m_Job.GetElements())
                    {
                        // Passing false keeps each element's current state, so succeeded elements
                        // stay done and only incomplete ones are queued.
                        this.enqueueElement(element.Value, false);
                    }

                    // Covers a job whose only pending elements are runs-last ones, including the
                    // case where nothing is pending (0 == 0), which releases nothing.
                    if (this.GetRunningCount() == this.m_Runnable.Count())
                    {
                        releaseRunnableElements();
                    }

                    this.notifyOfQueueProgressUpdate();
                }
            }

            this.reportDebug("DequeueRunnables process complete");

            // True when at least one element was recorded in this pass.
            return (this.m_StalledStates.Count > 0);
        }

        internal Boolean EnqueueElements(IEnumerable<ExecutionElement> canceled)
        {
            this.initDebugReporting(false);

            // When the canceled list is null, all job elements would be reset, so that case is
            // refused while busy; an explicit list may be added to a running queue.
            if (this.IsBusy() && canceled == null)
            {
                this.reportDebug("'{0}' :: Failed to requeue cancelled Jobs because the queue is being processed.", new object[] { this.m_Job.JobID });
                return (false);
            }

            this.reportDebug("'{0}' :: Requeueing cancelled element(s)", new object[] { this.m_Job.JobID });

            using (this.m_Job.GetLockPolicy().WaitToRead())
            {
                using (this.GetResourceLock().WaitToWrite())
                {
                    // Checked again under the write lock. Tracking is reset only when idle; while
                    // busy, the new elements are added to the existing counts and flags.
                    if (!this.IsBusy())
                    {
                        m_StalledStates.Clear(); // discard states
                        this.SetRunningCount(0);
                    }

                    if (canceled == null)
                    {
                        foreach (var element in this.m_Job.GetElements())
                        {
                            // Passing true resets each element's state before sorting, so
                            // previously finished elements become runnable again.
                            this.enqueueElement(element.Value, true);
                        }
                    }
                    else
                    {
                        foreach(var element in canceled)
                        {
                            // Null entries in the supplied list are skipped.
                            if (element != null)
                            {
                                this.enqueueElement(element, true);
                            }
                        }
                    }

                    if (this.GetRunningCount() == this.m_Runnable.Count())
                    {
                        releaseRunnableElements();
                    }

                    this.notifyOfQueueProgressUpdate();
                }
            }

            this.reportDebug("DequeueCancelled process complete");

            return (this.m_StalledStates.Count > 0);
        }

        internal void Clear()
        {
            this.reportDebug("'{0}' :: Attempting to clear queue...", this.m_Job.JobID);

            // Empties every waiting set, the ids and the counters. The executing set and the
            // elements' subscriptions are left as they are.
            using (this.GetResourceLock().WaitToWrite())
            {
                this.m_Stalled.Clear();
                this.m_StalledStates.Clear();
                this.m_Runnable.Clear();
                this.m_QueueProcessed.Clear();

                foreach (var element in this.m_Queue)
                {
                    element.Value.Clear();
                }

                this.SetRunningCount(0);
                this.m_RunnableCount = 0;
            }
        }

        internal void ChangePriority(ExecutionElement element, Priorities currentPriority, Priorities replacementPriority)
        {
            using (this.GetResourceLock().WaitToWrite())
            {
                // Moves the element only if it is found at currentPriority; both counters stay the
                // same because it is still queued.
                if (this.m_Queue[currentPriority].Remove(element))
                {
                    this.m_Queue[replacementPriority].Add(element);
                }
            }
        }

        internal ExecutionElement Dequeue()
        {
            using (this.GetResourceLock().WaitToWrite())
            {
                // Tries the priority lists from Critical down to Low and takes the first element
                // of the first list that is not empty; null means all four lists are empty.
                var element = this.dequeuePriority(Priorities.Critical) ??
                    this.dequeuePriority(Priorities.High) ??
                    this.dequeuePriority(Priorities.Normal) ??
                    this.dequeuePriority(Priorities.Low);

                if (element != null)
                {
                    // Wires the same callbacks as onExecutingHandler and drops the activation one,
                    // so the element's activation does not move it a second time.
                    element.AddFinishingHandler(this.onRunningHandler);
                    element.AddFinishedHandler(this.onCompletedHandler);
                    element.RemoveActivatedHandler(this.onExecutingHandler);

                    this.addToExecutingQueue(element);

                    this.notifyOfQueueProgressUpdate();
                }
                else
                {
                    if (this.m_Executing.Count > 0)
                    {
                        this.reportDebug("'{0}' :: No runnable element was found - either the 'ExecutingCount' is full or runnables are missing.", this.m_Job.JobID);
                    }
                }

                return (element);
            }
        }

        internal IEnumerable<ExecutionElement> EnqueueWithChildren(IEnumerable<ExecutionElement> elements, String callbackMessage)
        {
            List<ExecutionElement> execution = new List<ExecutionElement>();

            // Null or empty input returns an empty list without logging or locking.
            if (elements == null || elements.Count() == 0)
            {
                return (execution);
            }

            this.initDebugReporting(false);

            // Only allowed while the queue is busy; otherwise nothing is changed and an empty list
            // is returned.
            if (this.IsBusy() == false)
            {
                this.reportDebug("'{0}' :: Failed to Requeue Failed/Missing/Stale/Cancelled Jobs.  The queue MUST be processing for forced execution.", this.m_Job.JobID);
                return (execution);
            }

            this.reportDebug("'{0}' :: Requeueing element", this.m_Job.JobID);

            using (this.m_Job.GetLockPolicy().WaitToRead())
            {
                using (this.GetResourceLock().WaitToWrite())
                {
                    foreach (var element in elements)
                    {
                        execution.Add(element);
                        // Removes the element from every waiting set and frees its id, so a later
                        // enqueue call can sort it again; the element is not put back into a
                        // priority list here.
                        this.requeueElement(element, callbackMessage);

                        // foreach element there may be successors that require the requeuing as well.
                        IEnumerable<ExecutionElement> successors = this.getSuccessors(element, callbackMessage);
                        // The result is a list, so an element reached through more than one path
                        // appears more than once.
                        execution.AddRange(successors);
                    }

                    this.notifyOfQueueProgressUpdate();
                }
            }

            // Reported after both locks are released, with the file names of every element in the
            // result.
            CyrarexCallbackManager.GetInstance().NotifyJobElementsSkipped(this.m_Job.JobID, execution.Select(m => m.GetFileName()), callbackMessage);

            this.reportDebug("ForceRunElement process complete, with {0} element(s) to be requeued", execution.Count);

            return (execution);
        }

        #endregion

        #region Non-Public [Class] Interface

        /// <summary>
        /// Performs the enqueueing process on a single element
        /// </summary>
        /// <param name="element"></param>
        /// <param name="releasable"></param>
        private void enqueueElement(ExecutionElement element, Boolean releasable)
        {
            // The at-most-once guard means calling it again for the same element does nothing
            // until its id is freed.
            if (this.m_QueueProcessed.Contains(element.GetId())) // process a given element at-most once
                return;

            this.m_QueueProcessed.Add(element.GetId());

            // An element that is already running goes straight into the executing set. It is not
            // counted as pending and gets no success flag.
            if (element.GetMonitor().IsActive)
            {
                this.addToExecutingQueue(element);

                element.AddFinishingHandler(this.onRunningHandler);
                element.AddFinishedHandler(this.onCompletedHandler);
                return;
            }

            if (releasable)
            {
                element.ResetState();
            }

            // The success flag is recorded for every element that is not running, complete or not,
            // so succeeded ones count as done toward progress.
            m_StalledStates[element.GetId()] = element.IsSucceeded();

            if (element.IsIncomplete())
            {
                // Collects prerequisites that exist in the job and have not succeeded; ids missing
                // from the job are ignored.
                var stalledPredecessors = (from predecessor in element.GetPrerequisiteIds()
                                           where m_Job.GetElements().ContainsKey(predecessor)
                                           where this.m_Job.GetElement(predecessor).IsSucceeded() == false
                                           select this.m_Job.GetElements()[predecessor]).ToList();

                // If any unsucceeded prerequisite is stopped or failed, the element is not queued
                // or counted at all. Example: prerequisites A succeeded and B pending give [B],
                // which is neither stopped nor failed, so the element is stalled and counted.
                if (stalledPredecessors.FirstOrDefault(m => m.IsStoppedOrFailed()) == null)
                {
                    // The runs-last check comes first, so such an element waits in m_Runnable even
                    // when all its prerequisites have succeeded.
                    if (element.GetMonitor().IsRunsLast)
                    {
                        this.addToRunnableQueue(element);
                    }
                    else if (stalledPredecessors.Count == 0)
                    {
                        this.enqueuePriority(element, this.m_Job.CalculateInitialPriority(element.GetId()));
                    }
                    else
                    {
                        this.addToStalledQueue(element);
                    }

                    // Lets the element's activation move it into the executing set even when it
                    // was not handed out by Dequeue.
                    element.AddActivatedHandler(this.onExecutingHandler);

                    var runnableCount = this.GetRunningCount();

                    this.SetRunningCount(runnableCount + 1);
                }
            }
        }

        private IEnumerable<ExecutionElement> getSuccessors(ExecutionElement element, String suffix)
        {
            List<ExecutionElement> queued = new List<ExecutionElement>();

            // Takes the job's read lock at each level of the recursion while walking dependents
            // depth-first.
            using (this.m_Job.GetLockPolicy().WaitToRead())
            {
                foreach (var successor in element.GetDependentIds())
                {
                    var successorElement = this.m_Job.GetElement(successor);

                    if (successorElement != null)
                    {
                        queued.Add(successorElement);

                        // Each reached dependent is marked and removed from the waiting sets, and
                        // a shared dependent is processed once for each path that reaches it.
                        this.requeueElement(successorElement, suffix);

                        var subsequents = getSuccessors(successorElement, suffix);
                        queued.AddRange(subsequents);
                    }
                }
            }

            return (queued);
        }

        private IEnumerable<ExecutionElement> getReleasableSuccessors(ExecutionElement element)
        {
            // A set, so a dependent listed more than once is released only once.
            HashSet<ExecutionElement> queued = new HashSet<ExecutionElement>();

            using (this.m_Job.GetLockPolicy().WaitToRead())
            {
                foreach (var successor in element.GetDependentIds())
                {
                    Boolean allSuccessful = true;
                    var adjacent = this.m_Job.GetElement(successor);

                    // Only dependents currently in the stalled set are considered; queued,
                    // runs-last and running ones are left alone.
                    if (adjacent != null && this.m_Stalled.Contains(adjacent)) // <--- Stalled does not mean not-started.
                    {
                        foreach (var adjacentPredecessor in adjacent.GetPrerequisiteIds())
                        {
                            // Only prerequisites with a recorded false flag block the release.
                            // Prerequisites without a flag do not, so X true and Y unrecorded
                            // still release the successor.
                            if (this.m_StalledStates.ContainsKey(adjacentPredecessor) &&
                                this.m_StalledStates[adjacentPredecessor] == false)
                            {
                                allSuccessful = false;
                                break;
                            }
                        }

                        if (allSuccessful)
                        {
                            queued.Add(adjacent);
                        }
                    }
                }
            }

            return (queued);
        }

        private void requeueElement(ExecutionElement element, String suffix)
        {
            // Tags the element with the caller's message, such as the cancellation or timeout text
            // from onRunningHandler.
            element.MarkWithStatus(suffix);

            m_QueueProcessed.Remove(element.GetId()); // in case of an element being restarted after a manual [re]run request.

            // A stalled element is counted as pending, so the count is lowered here;
            // dequeueFromPriority lowers it itself.
            if (this.removeFromStalledQueue(element))
            {
                element.RemoveActivatedHandler(this.onExecutingHandler);
                this.SetRunningCount(this.GetRunningCount() - 1);
            }
            else
            {
                this.dequeueFromPriority(element);
            }

            removeFromStalledQueue(element);
            // Runs-last elements are counted as pending too, so removing one lowers the count.
            if (removeFromRunnableQueue(element))
            {
                this.SetRunningCount(this.GetRunningCount() - 1);
            }
        }

        private void addToStalledQueue(ExecutionElement item)
        {
            this.reportDebug(item, "added to 'Stalled' queue");

            this.m_Stalled.Add(item);
        }

        private Boolean removeFromStalledQueue(ExecutionElement item)
        {
            if (this.m_Stalled.Remove(item))
            {
                this.reportDebug(item, "removed from 'Stalled' queue");
                return (true);
            }

            return (false);
        }

        private void addToRunnableQueue(ExecutionElement item)
        {
            this.reportDebug(item, "added to 'Runnable' queue");

            this.m_Runnable.Add(item);
        }

        private Boolean removeFromRunnableQueue(ExecutionElement item)
        {
            if (this.m_Runnable.Remove(item))
            {
                this.reportDebug(item, "removed from 'Runnable' queue");
                return (true);
            }

            return (false);
        }

        private void enqueuePriority(ExecutionElement item, Priorities priority)
        {
            this.reportDebug(item, "added to {0} queue", priority);

            this.m_Queue[priority].Add(item);
            // Only the priority-list count changes here; callers decide whether the pending count
            // changes.
            this.m_RunnableCount++;
        }

        private ExecutionElement dequeuePriority(Priorities priority)
        {
            // Takes the oldest element, since enqueuePriority appends at the end.
            var element = this.m_Queue[priority].FirstOrDefault<ExecutionElement>();

            if (element != null)
            {
                this.reportDebug(element, "dequeued from its {0} queue", priority);

                this.m_Queue[priority].Remove(element);

                var runnableCount = this.GetRunningCount();
                // An element leaving a priority list to run is no longer pending, so both counters
                // drop.
                this.SetRunningCount(runnableCount - 1);
                this.m_RunnableCount--;
            }

            return (element);
        }

        private Boolean dequeueFromPriority(ExecutionElement item)
        {
            // Searches every priority list because the caller does not know the element's
            // priority; an element is expected in at most one list.
            foreach (var prioritization in this.m_Queue)
            {
                if (prioritization.Value.Remove(item))
                {
                    this.reportDebug(item, "dequeued from its {0} queue", prioritization.Key);

                    var runnableCount = this.GetRunningCount();
                    this.SetRunningCount(runnableCount - 1);
                    this.m_RunnableCount--;

                    return (true);
                }
            }

            return (false);
        }

        private void addToExecutingQueue(ExecutionElement item)
        {
            // HashSet.Add returns false for an element already present, so repeated adds are
            // harmless and logged only once.
            if (this.m_Executing.Add(item))
            {
                this.reportDebug(item, "added to 'Executing' queue");
            }
        }

        private Boolean removeFromExecutingQueue(ExecutionElement item)
        {
            if (this.m_Executing.Remove(item))
            {
                this.reportDebug(item, "removed from 'Executing' queue");
                return (true);
            }

            return (false);
        }

        private void notifyOfQueueProgressUpdate()
        {
            // The arguments are computed now, under the caller's lock, so they show the state at
            // the time of the change.
            var arguments = new IntPairEventArgs(this.GetRunningCount(), this.ComputeProgress());
            // Handlers run later on a work item, outside the queue's lock, and the delegate field
            // is read when that item runs.
            BRANELOR.Cyrarex.Util.ThreadingUtil.QueueWorkItem(() => this.m_QueueProgressUpdatedHandlers?.Invoke(this, arguments));
        }

        private void releaseRunnableElements()
        {
            // Copies the set to a list first, because removing entries while enumerating the
            // HashSet would throw.
            foreach (var element in this.m_Runnable.ToList())
            {
                this.removeFromRunnableQueue(element);

                // Moved elements stay counted as pending, so only the priority-list count grows.
                var prioritization = this.m_Job.CalculateInitialPriority(element.GetId());
                this.enqueuePriority(element, prioritization);
            }
        }

        #endregion

        #region Debug Reporting

        private void ensureDebugReporting()
        {
            try
            {
                // Setup runs once per process and only when debug reporting is enabled.
                if (!DebugReporting.IsEnabled || (ExecutionQueue.g_Mutex != null && ExecutionQueue.g_MutexName != null))
                    return;

                ExecutionQueue.g_MutexName = DebugReporting.GenerateLogName("ExecutionQueue_DebugReport.txt", null);
                ExecutionQueue.g_Mutex = BRANELOR.Cyrarex.Util.MutexHelper.SafeCreateMutex(false, ExecutionQueue.g_MutexName, false);
                DebugReporting.PrepareLogFile(ExecutionQueue.g_Mutex, ExecutionQueue.g_MutexName);
            }
            catch
            { }
        }

        private void initDebugReporting(Boolean shouldReset)
        {
            this.ensureDebugReporting();

            if (shouldReset)
            {
                // The reset path is used only by the constructor; other callers append a blank
                // separator line to the existing report.
                DebugReporting.ResetLogFile(ExecutionQueue.g_Mutex, ExecutionQueue.g_MutexName);
                return;
            }

            DebugReporting.AppendToReportNoTS(ExecutionQueue.g_Mutex, ExecutionQueue.g_MutexName, "\n{0}", Environment.NewLine);
        }

        private void reportDebug(ExecutionElement item, String line, params object[] args)
        {
            this.ensureDebugReporting();

            // Paths are shown relative to the project file's directory, or against an empty base
            // when the job has no project file.
            String currentLogName = String.IsNullOrWhiteSpace(this.m_Job.ProjectFile)
                      ? String.Empty
                      : Path.GetDirectoryName(this.m_Job.ProjectFile);

            // The caller's line is inserted as an argument, so placeholders such as {0} in it are
            // kept as text here and filled from args later.
            line = String.Format("\t'{0}' :: {1}", line, CommonOperations.GetRelativePath(item.GetFileName(), currentLogName, true));

            this.reportDebug(line, args);
        }

        private void reportDebug(String line, params object[] args)
        {
            this.ensureDebugReporting();

            DebugReporting.AppendToReport(ExecutionQueue.g_Mutex, ExecutionQueue.g_MutexName, line, args);
        }
        #endregion
    }
}
