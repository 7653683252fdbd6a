// Written from its callers (the XY view's change handling, field m_viewState; the type's own name is not in the
// tree and is chosen here): what the view keeps between frames and the flags its changes set.
namespace Arction.Wpf.Charting.Views.ViewXY
{
    internal class ViewXYState
    {
        /// <summary>
        /// Lock of the counters below.
        /// </summary>
        internal readonly object SyncRoot = new object();

        /// <summary>
        /// Number of Y axis auto-fits going on.
        /// </summary>
        internal int AutoFitYAxisCountGoingOn;

        /// <summary>
        /// The line series cursors' titles of the last frame; null when they are to be made again.
        /// </summary>
        internal object CachedLineSeriesCursorTitles;

        /// <summary>
        /// The view is to be drawn again.
        /// </summary>
        internal bool RefreshNeeded;

        /// <summary>
        /// The Y segments computed for the last frame are to be computed again.
        /// </summary>
        internal bool YSegmentPrecalcValid;

        /// <summary>
        /// Whether the state can be used: not while a Y auto-fit is going on (the callers pass false).
        /// </summary>
        internal bool IsAvailable(bool whileFitting)
        {
            // The state's caches describe the axes' ranges; while a Y auto-fit changes them the state is not to be used
            // (unless the caller asks for it anyway).
            lock (SyncRoot)
            {
                return whileFitting || AutoFitYAxisCountGoingOn == 0;
            }
        }

        internal void InvalidateYSegmentPrecalc()
        {
            // The frame computes the Y segments again from the axis layout (GetGraphSegmentInfo); the flag records the change.
            YSegmentPrecalcValid = false;
            RefreshNeeded = true;
        }
    }
}
