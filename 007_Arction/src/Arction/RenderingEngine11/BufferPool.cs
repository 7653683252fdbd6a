namespace Arction.RenderingEngine11
{
    using SharpDX.Direct3D11;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Threading;
    using SharpDX;
    using SharpDX.DXGI;
    using SharpDX.D3DCompiler;
    using Arction.RenderingDefinitions;

    /// <summary>
    /// Pool of GPU buffer descriptors, reused by size and stride. Every access to the descriptor
    /// list goes through descriptorsLock; a failed lock makes most methods return early without
    /// doing their work.
    /// </summary>
    internal class BufferPool: IDisposable, IWeakEventListener
    {
        // The interval checking and reusing buffers from the buffer pool.
        private static readonly int CheckIntervalMs = 500;
        /// <summary>
        /// Set whenever a descriptor is removed or the list is cleared, and reset only by
        /// CollectGarbageWorker. While it is set, indices handed out by GetBuffer are recorded in
        /// dirtyIndices.
        /// </summary>
        private bool poolChanged;

        /// <summary>
        /// The strategy flag.
        /// </summary>
        [Flags]
        internal enum SpecialStrategies
        {
            /// <summary>
            /// No flags.
            /// </summary>
            None = 0,

            /// <summary>
            /// Automatic garbage collection.
            /// </summary>
            AutomaticGarbageCollection = 1,

            /// <summary>
            /// Immediate garbage collection on cleanup.
            /// </summary>
            ImmediateGarbageCollection = 2,

            /// <summary>
            /// Both automatic garbage collection and immediate garbage collection on cleanup.
            /// </summary>
            AutomaticAndImmediateGarbageCollection = 3
        }

        /// <summary>
        /// The policy type.
        /// </summary>
        internal enum PolicyType
        {
            /// <summary>
            /// Free.
            /// </summary>
            Free = 0,

            /// <summary>
            /// Area based.
            /// </summary>
            AreaBased = 1,

            /// <summary>
            /// Constant buffer policy, one buffer for all content..
            /// </summary>
            ConstantBuffer = 2,
        }

        /// <summary>
        /// Comparer for 2 descriptors. This comparer is not full equality comparer and serves only sorting purposes.
        /// </summary>
        private class DescriptorComparer: System.Collections.Generic.Comparer<gwuhy>
        {
            /// <summary>
            /// Orders by buffer size alone, ascending, so descriptors of equal size compare as 0
            /// whatever their stride or state. This ordering is what the search in GetBuffer relies
            /// on.
            /// </summary>
            public override int Compare(gwuhy first, gwuhy second)
            {
                int result;
                if (first.biwtz < second.biwtz)
                {
                    return -1;
                }
                else if (first.biwtz == second.biwtz)
                {
                    result = 0;
                }
                else
                {
                    result = 1;
                }
                return result;
            }
        }

        /// <summary>
        /// Never assigned here, so it keeps its default value Free unless set elsewhere.
        /// </summary>
        private BufferPool.PolicyType policyType;
        private bool isDisposed = false;
        private bool isDisposing;

        /// <summary>
        /// The buffer refresh timer. This is a .NET timer.
        /// </summary>
        [NonSerialized]
        private DispatcherTimer refreshTimer;

        [NonSerialized]
        private TypedWeakRef<Arction.RenderingEngine11.RenderingEngine11> engineRef = new TypedWeakRef<Arction.RenderingEngine11.RenderingEngine11>(null);

        /// <summary>
        /// The frame id when the garbage frees memory. Special value 0 indicates unknown frame id.
        /// </summary>
        private uint garbageFrameId;

        /// <summary>
        /// The buffer statistics to specify performance counters.
        /// </summary>
        [NonSerialized]
        private Arction.RenderingDefinitions.BufferStatistics statistics;

        /// <summary>
        /// The buffer statistics to specify performance counters for current frame.
        /// </summary>
        [NonSerialized]
        private Arction.RenderingDefinitions.BufferStatistics frameStatistics;

        /// <summary>
        /// The current passed number of frames, since freeing of a descriptor.
        /// </summary>
        private uint garbageFrameCount = 5;

        /// <summary>
        /// The buffers list with descriptors.
        /// </summary>
        [NonSerialized]
        private List<gwuhy> descriptors = new List<gwuhy>();

        /// <summary>
        /// Buffers sync object.
        /// </summary>
        private SpinLock descriptorsLock = new SpinLock(true);

        /// <summary>
        /// The special strategy indicator.
        /// </summary>
        private SpecialStrategies specialStrategies = SpecialStrategies.AutomaticGarbageCollection;

        /// <summary>
        /// The descriptor comparer.
        /// </summary>
        private DescriptorComparer descriptorComparer;

        /// <summary>
        /// The buffer count for optimizing search.
        /// </summary>
        private int sortedCount;

        /// <summary>
        /// List with dirty indices.
        /// </summary>
        private List<int> dirtyIndices = new List<int>();

        // The current frame id.
        private uint currentFrameId;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="engine">The parent rendering engine.</param>
        internal BufferPool(Arction.RenderingEngine11.RenderingEngine11 engine)
        {
            engineRef.Target = engine;
            // The timer runs on the engine's dispatcher, so its ticks arrive on that thread.
            this.refreshTimer = new DispatcherTimer(System.Windows.Threading.DispatcherPriority.Normal, engine.bjikj);
            // 500 ms times 10,000 ticks per millisecond gives 5,000,000 ticks.
            this.refreshTimer.Interval = new TimeSpan(CheckIntervalMs * TimeSpan.TicksPerMillisecond);
            // The pool subscribes to timer ticks through the weak-event listener, so the timer
            // does not hold a strong reference to the pool.
            gwuji.qybtv(refreshTimer, this);
        }

        public void Dispose()
        {
            // Finalization is suppressed before disposal runs, so the finalizer is skipped even if
            // Dispose(true) throws.
            GC.SuppressFinalize(this);
            this.Dispose(true);
        }

        /// <summary>
        /// Disposer.
        /// </summary>
        /// <param name="synchronous">If <b>true</b>, then synchronous disposing is used.</param>
        protected virtual void Dispose(bool synchronous)
        {
            // Set first so that timer ticks and queued garbage-collection work that arrive during
            // disposal return without touching the list.
            isDisposing = true;
            bool releaseAll = true;
            if (synchronous)
            {
                gwuji.qybtw(refreshTimer, this);
                this.refreshTimer.Stop();

                engineRef.Target = null;
                dirtyIndices.Clear();

                bool lockTaken = false;
                // Probes the lock for up to two seconds and releases it at once. If the lock
                // cannot be taken in time, the descriptor list is dropped here and the remaining
                // fields are left as they are.
                descriptorsLock.TryEnter(TimeSpan.FromSeconds(2), ref lockTaken);
                if (lockTaken)
                {
                    descriptorsLock.Exit(false);
                }
                else
                {
                    // Perhaps dispatcher deadlock.
                    this.DisposeDescriptors(false);
                    releaseAll = false;
                }
            }

            if (releaseAll)
            {
                this.DisposeDescriptors(synchronous);
                refreshTimer = null;
                descriptors = null;
                engineRef = null;
                isDisposed = true;
                dirtyIndices = null;
            }
        }

        /// <summary>
        /// Worker for disposing.
        /// </summary>
        /// <param name="synchronous">If true, then synchronous disposing is used.</param>
        private void DisposeDescriptors(bool synchronous)
        {
            if (synchronous)
            {
                bool lockTaken = false;
                descriptorsLock.Enter(ref lockTaken);
                // Checks that the lock was taken; the message text comes from gwujw.fmayd.
                gwujr.unlht(lockTaken, gwujw.fmayd(16043));

                if (!lockTaken)
                {
                    return;
                }

                try
                {
                    if (descriptors != null)
                    {
                        foreach (var descriptor in descriptors)
                        {
                            // Clears the in-pool flag before disposal, so no later release can
                            // return this descriptor to the pool.
                            descriptor.pkila = false;
                            descriptor.exubr(true);

                            frameStatistics.BufferDisposes += 1;
                            statistics.BufferDisposes += 1;
                        }

                        descriptors.Clear();
                        poolChanged = true;
                        descriptors = null;
                    }
                }
                finally
                {
                    descriptorsLock.Exit(false);
                }
            }

            // Runs even when synchronous is false, so an asynchronous dispose drops the list
            // without disposing the buffers in it.
            descriptors = null;
        }

        /// <summary>
        /// If buffer pool is already disposed, returns true.
        /// </summary>
        internal bool IsDisposed
        {
            get
            {
                return isDisposed;
            }
        }

        /// <summary>
        /// Gets the buffer statistics. Note! Use this to assist in developement only.
        /// </summary>
        /// <returns>The buffer statistics.</returns>
        internal Arction.RenderingDefinitions.BufferStatistics Statistics
        {
            get
            {
                return statistics;
            }
        }

        /// <summary>
        /// Gets the buffer statistics for current frame. Note! Use this to assist in developement only.
        /// </summary>
        /// <returns>The buffer statistics.</returns>
        internal Arction.RenderingDefinitions.BufferStatistics FrameStatistics
        {
            get
            {
                return frameStatistics;
            }
        }

        internal Arction.RenderingDefinitions.BufferStatistics BufferStatsForFrame => FrameStatistics;
        internal Arction.RenderingDefinitions.BufferStatistics BufferStatsTotal => Statistics;
        internal Arction.RenderingDefinitions.BufferCountStats GetBufferPoolStatusStrPublic(long oldFrameCount) => GetBufferCountStats(oldFrameCount);

        /// <summary>
        /// Gets the buffers count statistics.
        /// </summary>
        /// <param name="oldFrameCount">The number of frames, since freeing is an old descriptor.</param>
        /// <returns>The buffer count statistics.</returns>
        internal Arction.RenderingDefinitions.BufferCountStats GetBufferCountStats(long oldFrameCount = 40)
        {
            bool lockTaken = false;
            var stats = new Arction.RenderingDefinitions.BufferCountStats();

            descriptorsLock.Enter(ref lockTaken);
            if (!lockTaken)
            {
                return stats;
            }

            try
            {
                foreach (var descriptor in descriptors)
                {
                    if (descriptor.biwty)
                    {
                        stats.InUse += 1;
                    }

                    if ((descriptor.biwuf <= currentFrameId - oldFrameCount))
                    {
                        stats.Old += 1;
                    }
                }

                stats.Total += descriptors.Count;
            }
            finally
            {
                descriptorsLock.Exit(false);
            }

            lockTaken = false;

            // Free is derived after the lock has been released, as Total minus InUse.
            stats.Free = stats.Total - stats.InUse;

            return stats;
        }

        /// <summary>
        /// Gets the current frame id. This is the count of frames passed since the application startup.
        /// </summary>
        internal long CurrentFrameId
        {
            get
            {
                return currentFrameId;
            }
        }

        /// <summary>
        /// A descriptor is reusable when it is not busy, was not taken this frame and has the same
        /// stride. A descriptor whose biwua is false always qualifies, whatever its stride, because
        /// GetBuffer rebuilds its buffer.
        /// </summary>
        private bool IsReusable(gwuhy descriptor, int stride)
        {
            return (!descriptor.biwty && descriptor.biwui != currentFrameId && descriptor.biwuj == stride) || !descriptor.biwua;
        }

        /// <summary>
        /// Gets a buffer from a buffer pool.
        /// </summary>
        /// <param name="bufferType">The buffer type. Note that buffer types will not be mixed in the buffer pool.</param>
        /// <param name="size">The required buffer size.</param>
        /// <param name="stride">The buffer stride.</param>
        /// <returns>The usable buffer descriptor.</returns>
        internal gwuhy GetBuffer(gwuhx bufferType, int size, int stride, bool option = false)
        {
            gwuhy result = null;

            if (size <= 0 || stride <= 0)
            {
                return null;
            }
            // Nothing is ever enqueued in this method, so the drain further down processes
            // nothing.
            System.Collections.Generic.Queue<int> dirtyQueue = null; // The array of dirty buffers, older than grabage frame count user-specified.
            // garbageFrameCount is unsigned, so the comparison with 0 is always true.
            if ((this.specialStrategies.HasFlag(SpecialStrategies.ImmediateGarbageCollection)) && this.garbageFrameCount >= 0)
            {
                // Init arrays from dirty descriptors if immediate buffer disposing.
                dirtyQueue = new System.Collections.Generic.Queue<int>();
            }

            bool lockTaken = false;
            if (this.policyType == BufferPool.PolicyType.Free)
            {
                lockTaken = false;
                descriptorsLock.Enter(ref lockTaken);

                if (lockTaken)
                {
                    try
                    {
                        int found = -1;

                        // Check and sort the buffers if not sorted.
                        if (descriptors.Count != sortedCount)
                        {
                            SortDescriptors();
                        }

                        // Binary search. This isn't full binary search.
                        int low = 0;
                        int high = sortedCount - 1;
                        // The search looks for the smallest reusable buffer of at least the
                        // requested size among the first sortedCount entries. For sizes [64, 128,
                        // 256] and a request of 100, it settles on 128 when that entry is
                        // reusable.
                        while (0 < sortedCount)
                        {
                            // The shift halves the range without overflowing the sum of low and
                            // high.
                            int middle = low + ((high - low) >> 1);
                            var candidate = descriptors[middle];
                            if (candidate.biwtz < size)
                            {
                                // low never moves past middle, so the two-element cases below are
                                // needed to end the loop.
                                low = middle;
                                if (high == low)
                                {
                                    break;
                                }

                                if (low + 1 == high)
                                {
                                    candidate = descriptors[high];
                                    if (size > candidate.biwtz || !IsReusable(candidate, stride))
                                    {
                                        break;
                                    }

                                    found = high;
                                    break;
                                }

                                continue;
                            }

                            if (size < candidate.biwtz)
                            {
                                high = middle;
                                if (IsReusable(candidate, stride))
                                {
                                    found = high;
                                }

                                if (high == low)
                                {
                                    break;
                                }

                                if (low + 1 == high)
                                {
                                    break;
                                }

                                continue;
                            }

                            if (IsReusable(candidate, stride))
                            {
                                found = middle;
                            }
                            // On an exact size match, it scans left through equal sizes for the
                            // lowest reusable index.
                            for (int index = middle - 1; 0 <= index; index--)
                            {
                                candidate = descriptors[index];
                                if (size > candidate.biwtz)
                                {
                                    break;
                                }

                                if (IsReusable(candidate, stride))
                                {
                                    found = index;
                                }
                            }
                            if (found >= 0)
                            {
                                break;
                            }
                            // If no entry of equal size is reusable, it takes the first reusable
                            // entry to the right of the match, which is as large or larger.
                            while ((middle = middle + 1) < sortedCount)
                            {
                                candidate = descriptors[middle];
                                if (IsReusable(candidate, stride))
                                {
                                    found = middle;
                                    break;
                                }
                            }

                            break;
                        }

                        if (0 <= found)
                        {
                            result = descriptors[found];
                        }

                        if (result != null)
                        {
                            // Marks the descriptor as taken in this frame, so IsReusable rejects
                            // it again until the frame changes.
                            result.exubu(currentFrameId);
                            if (poolChanged)
                            {
                                // The index is recorded only while poolChanged is set, so
                                // CollectGarbageWorker can later drop it from the list.
                                dirtyIndices.Add(found);
                            }
                        }

                        if (dirtyQueue != null && dirtyQueue.Count > 0)
                        {
                            while (dirtyQueue.Count > 0)
                            {
                                var dirtyIndex = dirtyQueue.Dequeue();
                                
                                RemoveAndDisposeDescriptor(dirtyIndex);
                            }
                        }
                    }
                    finally
                    {
                        descriptorsLock.Exit(false);
                    }
                }
            }

            // A pooled descriptor with biwua false gets a newly created buffer of the exact
            // requested size, together with its existing stride.
            if (result != null && !result.biwua)
            {
                // The buffer from the pool is with different size.

                var buffer = CreateBuffer(bufferType, size, stride);
                result.exubs(buffer, size, currentFrameId);

                statistics.DescriptorReuses += 1;
                frameStatistics.DescriptorReuses += 1;
            }
            else if (result == null)
            {
                // No suitable buffer exists in the buffer pool.

                var buffer = CreateBuffer(bufferType, size, stride);

                result = new gwuhy(this, buffer, stride);

                statistics.CreatedDescriptors += 1;
                frameStatistics.CreatedDescriptors += 1;
            }
            else
            {
                // The buffer descriptor from the pool has compatible buffer for reuse.
                statistics.BufferReuseReAssign += 1;
                statistics.DescriptorReuses += 1;
                frameStatistics.BufferReuseReAssign += 1;
                frameStatistics.DescriptorReuses += 1;
            }

            return result;
        }

        /// <summary>
        /// The main buffer send method. Buffer is synchronized with the data object.
        /// </summary>
        /// <param name="dataObject">The GPU data object.</param>
        /// <param name="isStatic">True, if vertex data is static and should not change.</param>
        /// <returns>False, if some major error occurs and data cannot be sent to the GPU.</returns>
        internal bool SendBuffer(gwuie dataObject, bool isStatic = false)
        {
            if (dataObject == null || !engineRef.IsAlive)
            {
                return false;
            }

            // Byte size is srnuk times srnun, with srnun also used as the stride. For example, 100
            // times 12 gives 1200 bytes with a stride of 12.
            int size = dataObject.srnuk * dataObject.srnun;

            if (size <= 0)
            {
                return false;
            }

            var descriptor = dataObject.srnud;

            if (this.policyType == BufferPool.PolicyType.ConstantBuffer)
            {
                // Optimize constant strategy.

                if (descriptor != null)
                {
                    // Under the constant-buffer policy, the previous descriptor is always removed
                    // and disposed, so every send gets a fresh buffer.
                    RemoveDescriptor(descriptor);

                    descriptor.exubr(true);

                    this.frameStatistics.BufferDisposes += 1;
                    this.statistics.BufferDisposes += 1;
                }

                descriptor = null;
            }

            if (descriptor != null)
            {
                // Make sure the buffer descriptor is valid.

                if (descriptor.biwtz < size || !descriptor.biwua)
                {
                    if (gwuhy.pkikr && !descriptor.biwue)
                    {
                        descriptor.biwtx = null;
                    }

                    if (!descriptor.biwua)
                    {
                        descriptor = null;
                    }
                    else
                    {
                        ReleaseDescriptor(descriptor);
                    }

                    dataObject.srnud = null;
                    descriptor = null;
                }
                else
                {
                    // Reuse the old buffer.

                    statistics.BufferReuseOld += 1;
                    frameStatistics.BufferReuseOld += 1;

                    statistics.DescriptorReuses += 1;
                    frameStatistics.DescriptorReuses += 1;
                }
            }

            if (descriptor == null)
            {
                // Buffer must be created.

                descriptor = dataObject.srnud = GetBuffer(gwuhx.bddts, size, dataObject.srnun);
                // If GetBuffer returned null, this line throws a NullReferenceException.
                if (gwuhy.pkikr)
                {
                    descriptor.biwtx = dataObject;
                }
            }

            var update = true;

            // A second upload within the same frame is only counted in the statistics; the update
            // still happens.
            if (descriptor.biwuf == currentFrameId)
            {
                frameStatistics.BufferUnnecessaryUpdates += 1;
                statistics.BufferUnnecessaryUpdates += 1;
            }

            if (update)
            {
                var engine = engineRef.Target;
                // Note: new D3D11 copying strategies.
                if (Arction.RenderingEngine11.RenderingEngine11.GpuUpdateType == Arction.RenderingEngine11.RenderingEngine11.RenderingEngine11GpuUpdateType.Map)
                {
                    // Converts the data to the runtime type named by ogdgh, so the dynamic binder
                    // picks the UpdateCpuWritableBuffer overload at run time.
                    dynamic data = Convert.ChangeType(dataObject.ogdgi, dataObject.ogdgh);
                    Arction.RenderingEngine11.RenderingEngine11.UpdateCpuWritableBuffer(engine.nfspa, descriptor.biwub, data);
                }
                else if (Arction.RenderingEngine11.RenderingEngine11.GpuUpdateType == Arction.RenderingEngine11.RenderingEngine11.RenderingEngine11GpuUpdateType.UpdateSubresource)
                {
                    Arction.RenderingEngine11.RenderingEngine11.UpdateCpuWritableBuffer(engine.nfspa, descriptor.biwub, dataObject.ogdgg);
                }
                else
                {
                    Arction.RenderingEngine11.RenderingEngine11.UpdateCpuWritableBuffer(engine.nfspa, descriptor.biwub, dataObject);
                }

                engine = null;
                descriptor.exubv(currentFrameId);

                statistics.BufferUpdates += 1;
                frameStatistics.BufferUpdates += 1;

                dataObject.VertexDataDirty = false;
            }

            if (descriptor != null)
            {
                descriptor.pkikm = size;
            }

            return true;
        }

        /// <summary>
        /// Creates a current buffer with a specified size.
        /// </summary>
        /// <param name="bufferType">The buffer type.</param>
        /// <param name="size">The buffer size.</param>
        /// <param name="stride">The buffer stride/element size.</param>
        /// <returns>The created buffer.</returns>
        private SharpDX.Direct3D11.Buffer CreateBuffer(gwuhx bufferType, int size, int stride)
        {
            // Only zero is rejected here; negative values reach the buffer constructor.
            if (size == 0 || stride == 0)
            {
                return null;
            }

            statistics.CreatedBuffers += 1;
            frameStatistics.CreatedBuffers += 1;

            return new SharpDX.Direct3D11.Buffer(engineRef.Target.nfsqc, size, bufferType.bddtw, bufferType.bddtu, bufferType.bddtv, bufferType.bddtx, stride);
        }

        /// <summary>
        /// From interface IWeakEventListener
        /// </summary>
        bool System.Windows.IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Ignores events from any other sender. Ticks that arrive during disposal are consumed
            // without work.
            if (sender == this.refreshTimer)
            {
                if (isDisposing)
                {
                    return true;
                }
                Update();
                return true;
            }

            return false;
        }

        #region Buffer Pool Maintaining Methods

        /// <summary>
        /// The main buffer pool update method.
        /// </summary>
        internal void Update()
        {
            if (gwuhy.pkikr)
            {
                DebugUpdate();
            }

            if (((this.specialStrategies.HasFlag(SpecialStrategies.AutomaticGarbageCollection))))
            {
                FreeOldBuffers();
            }
        }

        private void DebugUpdate()
        {
            // Reached only when gwuhy.pkikr is set, and breaks into an attached debugger on every
            // timer tick.
            Debugger.Break();
        }

        /// <summary>
        /// Updates the pool and frees buffers, which are older than some specified amount of time.
        /// </summary>
        private void FreeOldBuffers()
        {
            bool lockTaken = false;
            // Waits at most 50 ms for the lock so the dispatcher tick does not stall, and skips
            // this round if the lock is busy.
            descriptorsLock.TryEnter(50, ref lockTaken);

            if (!lockTaken)
            {
                return;
            }

            gwuhy descriptor;
            try
            {
                // Walks backward so that removals do not shift the indices still to be visited.
                for (int index = descriptors.Count - 1; index >= 0; index--)
                {
                    descriptor = descriptors[index];
                    if (descriptor.biwui != currentFrameId && (descriptor.exubx(currentFrameId) > garbageFrameCount))
                    {
                        // A busy descriptor is only removed from the list, because its buffer is
                        // still in use. An idle one is removed and disposed.
                        if (descriptor.biwty)
                        {
                            RemoveDescriptorAt(index);
                        }
                        else
                        {
                            RemoveAndDisposeDescriptor(index);
                        }
                    }
                }
            }
            finally
            {
                descriptorsLock.Exit(false);
            }
        }

        private void CollectGarbage(bool useDispatcher)
        {
            if (!engineRef.IsAlive)
            {
                return;
            }

            // Queues the work on the engine's dispatcher when one is available; otherwise the work
            // runs on the calling thread.
            if (useDispatcher && engineRef.Target != null && engineRef.Target.bjikj != null)
            {
                System.Threading.ThreadStart worker = CollectGarbageWorker;
                engineRef.Target.bjikj.BeginInvoke(worker);
            }
            else
            {
                CollectGarbageWorker();
            }
        }

        /// <summary>
        /// This method is executed at the right thread.
        /// </summary>
        private void CollectGarbageWorker()
        {
            if (isDisposing)
            {
                return;
            }

            bool lockTaken = false;
            descriptorsLock.Enter(ref lockTaken);

            if (!lockTaken)
            {
                return;
            }

            try
            {
                // Dirty indices are acted on only if no removal has happened since they were
                // recorded, because a removal would make the stored positions stale.
                if (!poolChanged)
                {
                    // No buffer defragmenting done since this method was executed last time.
                    var count = descriptors.Count;

                    // Sorted and walked from the highest index down, so each RemoveAt leaves the
                    // lower indices still valid.
                    dirtyIndices.Sort();
                    for (int index = dirtyIndices.Count - 1; index >= 0; index--)
                    {
                        var dirtyIndex = dirtyIndices[index];
                        if (dirtyIndex >= count)
                        {
                            break;
                        }

                        if (descriptors[dirtyIndex].biwty)
                        {
                            RemoveDescriptorAt(dirtyIndex);
                        }
                    }
                }

                // HasFlag with the combined value 3 requires both the automatic and the immediate
                // flags to be set.
                if (this.specialStrategies.HasFlag(SpecialStrategies.AutomaticAndImmediateGarbageCollection))
                {
                    for (int index = descriptors.Count - 1; index >= 0; index--)
                    {
                        if (descriptors[index].exubx(currentFrameId) > garbageFrameCount)
                        {
                            RemoveAndDisposeDescriptor(index);
                        }
                    }
                }

                dirtyIndices.Clear();
                poolChanged = false;
            }
            finally
            {
                descriptorsLock.Exit(false);
            }
        }

        #endregion Buffer Pool Maintaining Methods

        /// <summary>
        /// Sorts buffer descriptors by buffer size.
        /// </summary>
        internal void SortDescriptors()
        {
            if (this.descriptorComparer == null)
            {
                this.descriptorComparer = new BufferPool.DescriptorComparer();
            }
            if (this.descriptors != null)
            {
                this.descriptors.Sort(this.descriptorComparer);

                this.sortedCount = this.descriptors.Count;
            }
        }

        /// <summary>
        /// Removes the specified descriptor.
        /// </summary>
        /// <param name="index">The index.</param>
        private void RemoveAndDisposeDescriptor(int index)
        {
            var descriptor = this.descriptors[index];
            // The descriptor is disposed even when RemoveDescriptorAt left it in the list because
            // its in-pool flag was already clear.
            RemoveDescriptorAt(index);

            descriptor.exubr(true);

            frameStatistics.BufferDisposes += 1;
            statistics.BufferDisposes += 1;
        }

        /// <summary>
        /// Reuses the specified descriptor.
        /// </summary>
        /// <param name="descriptor">The descriptor.</param>
        internal void ReleaseDescriptor(gwuhy descriptor)
        {
            // In the Free policy, descriptors not already in the pool are appended to it. Under
            // any other policy the descriptor is disposed immediately.
            descriptor.exubt(this.currentFrameId);

            if (this.policyType == BufferPool.PolicyType.Free)
            {
                if (!descriptor.pkila)
                {
                    ReturnDescriptor(descriptor);
                }
            }
            else
            {
                descriptor.exubr(true);

                frameStatistics.BufferDisposes += 1;
                statistics.BufferDisposes += 1;
            }
        }

        /// <summary>
        /// Removes the descriptor from the buffer pool.
        /// </summary>
        /// <param name="descriptor">The buffer descriptor.</param>
        private void RemoveDescriptor(gwuhy descriptor)
        {
            bool lockTaken = false;
            descriptorsLock.Enter(ref lockTaken);

            if (!lockTaken)
            {
                return;
            }

            try
            {
                if (descriptor.pkila)
                {
                    descriptors.Remove(descriptor);
                    poolChanged = true;

                    descriptor.pkila = false;
                }
            }
            finally
            {
                descriptorsLock.Exit(false);
            }
        }

        /// <summary>
        /// Removes the descriptor with the specified index from the buffer pool.
        /// </summary>
        /// <param name="index">The index of buffer.</param>
        private void RemoveDescriptorAt(int index)
        {
            var descriptor = descriptors[index];

            if (descriptor.pkila)
            {
                descriptor.pkila = false;
                poolChanged = true;
                descriptors.RemoveAt(index);
            }
        }

        /// <summary>
        /// Frees the buffer.
        /// </summary>
        /// <param name="descriptor">The descriptor which buffer should be freed.</param>
        private void ReturnDescriptor(gwuhy descriptor)
        {
            bool lockTaken = false;
            descriptorsLock.Enter(ref lockTaken);
            if (!lockTaken)
            {
                return;
            }

            try
            {
                // The flag guard keeps a descriptor from being added twice. The freeing counters
                // increase even when nothing was added.
                if (!descriptor.pkila && !descriptor.pkila)
                {
                    descriptors.Add(descriptor);
                    descriptor.pkila = true;
                }
            }
            finally
            {
                descriptorsLock.Exit(false);
            }

            statistics.BufferFreeings += 1;
            frameStatistics.BufferFreeings += 1;
        }

        /// <summary>
        /// Garbage collection.
        /// </summary>
        /// <param name="frameId">The frame id.</param>
        internal void GarbageCollect(uint frameId)
        {
            garbageFrameId = frameId;
            CollectGarbage(true);
        }

        /// <summary>
        /// Updates buffer statistics for new frame.
        /// </summary>
        internal void BeginFrame(uint frameId)
        {
            // Pending work is collected synchronously before the frame id advances, unless a
            // GarbageCollect call has already been made for the current frame.
            if (garbageFrameId != currentFrameId)
            {
                this.CollectGarbage(false);
            }

            this.currentFrameId = frameId;
            this.frameStatistics.Clear();
        }
    }
}
