/*
 * Places automatically positioned titles of XY chart objects so that they avoid each other, fixed
 * texts and plotted data. It handles point-line, bar, polygon, band, constant-line and
 * line-collection titles. Titles arrive as TitleToIntervalUnion entries through
 * AddTitleToOptimizer, fixed texts through AddNonMovableTextDrawItem, and series screen points
 * through AddGDIpointData or while candidates are built. CalculateLocations generates screen-space
 * candidate positions for each title, filters them against fixed texts, data lines and line
 * crossings, converts them to axis values, optionally reorders them by distance to other titles,
 * and finally walks overlapping titles through their candidates. DrawTitlesGDIPlus or
 * DrawTitlesD2DRenderer then draws each title at its chosen location. The title list, its separate
 * counter m_iCountListItems and the point dictionary are shared by all these steps; the list and
 * each union serve as Monitor locks, and m_bRecalculate marks when a new pass is needed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting;
using Arction.Wpf.Charting.TypeConverters;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.Views.ViewXY
{

	//AutoLabelLocator --> An optimizer for series titles.
	[Description("Automatic titles placement.")]
	[Serializable]
	[TypeConverter(typeof(GeneralTypeConverter))]
	public partial class AutoLabelLocator : ChartNode
	{
		#region Fields
        /// <summary>
        /// The union list is also the lock object for whole-list operations, so the clearing
        /// methods empty it in place rather than replacing it. Being non-serialized, it is null
        /// after deserialization until TDC runs Init.
        /// </summary>
        [NonSerialized]
        internal List<TitleToIntervalUnion> m_listTitleUnions;	
		/// <summary>
		/// Number of entries in m_listTitleUnions. Every loop over titles is bounded by this
		/// counter rather than the list's Count, so each add or remove of a union must change both
		/// together.
		/// </summary>
		private int m_iCountListItems;

        /// <summary>
        /// Text items that stay where they are drawn. Candidate rectangles that hit any of them are
        /// dropped in CalculateLocationCandidates(titleunion).
        /// </summary>
        [NonSerialized]
        private List<BatchTextDrawItem> m_listNonMovable;
        /// <summary>
        /// Raised by the two non-movable add methods and set back to zero by ClearNonMovableList.
        /// The filtering loops read m_listNonMovable.Count instead.
        /// </summary>
        private int m_iCountNonMovableItems;

        /// <summary>
        /// Screen points of each series, keyed by series. AddGDIpointData and
        /// GetLocationCandidatesAlongData fill it; it is read when candidates are tested against
        /// data lines and when line crossings are searched. ClearIntervals empties it unless form
        /// locations are in use.
        /// </summary>
        [NonSerialized]
        private Dictionary<SeriesBaseXY, PointFloat[]> m_dictSegLineInGDIPXdata;

        /// <summary>
        /// While true, every recalculating CalculateLocations call rebuilds candidates for all
        /// titles instead of keeping still-valid ones.
        /// </summary>
        internal bool m_bXAxisScrolling;
        /// <summary>
        /// Backs Enabled. NoNeedForLocationsList honours locked auto positions only while this is
        /// set.
        /// </summary>
        internal bool m_bEnableSeriesTitleAutoPlacement;
        /// <summary>
        /// Render destination seen by the last CalculateLocations call. A change away from GDI_PLUS
        /// forces new candidates, and any difference makes NoNeedForLocationsList reject the stored
        /// ones.
        /// </summary>
        internal GDI_DESTINATION m_prevGDIDestination;
		/// <summary>
		/// Dirty flag. It is set by adding or removing titles, by Reset, by the clear methods and
		/// by some property setters, and is cleared only after CalculateLocations finishes a pass.
		/// It starts true, so the first call always computes.
		/// </summary>
		internal bool m_bRecalculate = true;
        /// <summary>
        /// Backs SearchCrossingPoint. When false, no crossing points are collected and no candidate
        /// is removed for lying near one.
        /// </summary>
        private bool m_bSearchCrossingPoint = true;
        /// <summary>
        /// Backs CheckSeriesDataOverlapping. When false, candidates are not tested against the
        /// stored series points.
        /// </summary>
        private bool m_bCheckSeriesDataOverlapping = true;
        /// <summary>
        /// Upper bound on the candidates kept per title; larger lists are thinned by taking every
        /// n-th point. The MaxLocationCandidates setter refuses zero, so the divisor used in
        /// thinning is at least one.
        /// </summary>
        private UInt32 m_uMaxLocationCandidates = 50;
        /// <summary>
        /// Backs CalculateMaxDistance. When false, candidates keep the order in which they were
        /// generated and thinned.
        /// </summary>
        private bool m_bCalculateMaxDistance = true;
        /// <summary>
        /// While true, ClearIntervals leaves everything untouched and CalculateMaximumDistance may
        /// skip its work in GDI+ mode. In that state the Direct2D path also draws at the union's
        /// stored axis point whenever it has one.
        /// </summary>
        internal bool m_bUseSeriesTitleLocationsFromForm = true;
		#endregion Fields
		#region Constructors
		/// <summary>
		/// Parameterless construction for the serializer. Init still runs, so the collections exist
		/// before TDC is reached.
		/// </summary>
		public AutoLabelLocator()
		{
            //Only here for serialization.
            Init();
		}
        public AutoLabelLocator(ViewXY owner)
            : base(owner)
        {
            // The collections are created here, so titles and texts can be added before the first
            // layout pass.
            Init();
        }
		#endregion Constructors
		#region Destructors
        /// <summary>
        /// On explicit disposal the non-movable text items are released. The list reference is
        /// dropped in both cases, so no non-movable items can be added after disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {

            if (disposing)
            {
                if (m_listNonMovable != null)
                    ExtensionsClass.ClearResourcesAndDisposeList<BatchTextDrawItem>(m_listNonMovable);
            }
            m_listNonMovable = null;


            base.Dispose(disposing);
        }
		#endregion Destructors
        /// <summary>
        /// Capacities are only starting sizes; all three collections grow as titles, texts and
        /// series are added.
        /// </summary>
        private void Init()
        {
            m_listTitleUnions = new List<TitleToIntervalUnion>(50);
            m_listNonMovable = new List<BatchTextDrawItem>(0);
            m_dictSegLineInGDIPXdata = new Dictionary<SeriesBaseXY, PointFloat[]>(20);
        }
        /// <summary>
        /// Non-serialized collections come back null. TDC notices the null title list and rebuilds
        /// all three through Init.
        /// </summary>
        [OnDeserialized()]
        protected void OnDeserialized(StreamingContext context)
        {
            TDC(this);
        }
        [Description("Set subnode owners.")]
        internal override bool TDC(INodeOwner owner)
        {
            bool bResult = base.TDC(owner);

            // Only the title list is checked, but Init replaces all three collections, so they are
            // recreated together.
            if (m_listTitleUnions == null) Init();

            return bResult;
        }
        /// <summary>
        /// Full reset under the list lock. Titles are disposed and dropped, the counter and the
        /// point dictionary are cleared, and Reset marks the locator dirty. Non-movable texts stay
        /// registered.
        /// </summary>
        internal void ClearListAndAllocateNew()
        {
            bool b = false;
            try
            {
                // With the lock-taken flag, finally releases the monitor only when Enter actually
                // succeeded.
                Monitor.Enter(m_listTitleUnions, ref b);
                {//--
                    // RemoveTitles leaves m_iCountListItems alone, so the counter is zeroed right
                    // after to keep the two in step.
                    RemoveTitles();
                    m_iCountListItems = 0;

                    m_dictSegLineInGDIPXdata.Clear();

                    ClearIntervals(true);

                    m_bRecalculate = true;

                    // Reset sets the dirty flag again, so the next CalculateLocations call starts
                    // from scratch.
                    Reset();
                }//--
            }
            finally
            {
                if (b) Monitor.Exit(m_listTitleUnions);
            }
        }
        /// <summary>
        /// Like ClearListAndAllocateNew, but the fixed texts are released too, intervals are
        /// cleared in value mode, and Reset is not called.
        /// </summary>
        internal void ClearListByRelatedObjAndAllocateNew()
        {
            bool b = false;
            try
            {
                Monitor.Enter(m_listTitleUnions, ref b);
                {//--
                    RemoveTitles();
                    // The fixed texts go together with the titles, so later titles are filtered
                    // only against texts registered afterwards.
                    ExtensionsClass.ClearResourcesAndDisposeList<BatchTextDrawItem>(m_listNonMovable);


                    m_iCountListItems = 0;

                    m_dictSegLineInGDIPXdata.Clear();

                    ClearIntervals(false);

                    m_bRecalculate = true;
                }//--
            }
            finally
            {
                if (b) Monitor.Exit(m_listTitleUnions);
            }
        }
        /// <summary>
        /// Remove all titles but not series.
        /// </summary>
        private void RemoveTitles()
        {
            // Each union owns its Title draw item, which is disposed before the union is dropped;
            // a union whose Title is null is skipped.
            foreach (TitleToIntervalUnion titleunion in m_listTitleUnions)
            {
                if (titleunion.Title != null)
                    titleunion.Title.Dispose();
            }
            // The list object itself is kept because it is the lock. Callers reset
            // m_iCountListItems.
            m_listTitleUnions.Clear();
            
        }
        
        /// <summary>
        /// Releases the fixed texts and restarts their counter; the title list is untouched.
        /// </summary>
        internal void ClearNonMovableList()
        {
            ExtensionsClass.ClearResourcesAndDisposeList<BatchTextDrawItem>(m_listNonMovable);
            m_iCountNonMovableItems = 0;
        }
        /// <summary>
        /// Registers a title, or refreshes one already known. Two unions count as the same title
        /// when their Title.m_objectRelated is the same non-null object; then only the stored
        /// title's pixel location is overwritten and no recalculation is requested. For example,
        /// adding a union for series S twice keeps one entry and moves it to the second location. A
        /// union whose related object is null is never matched and is always appended.
        /// </summary>
        internal void AddTitleToOptimizer(TitleToIntervalUnion titleunion)
        {
            int iFoundIndex;
            int iInnerLoopI;
            bool b = false;
            try
            {
                Monitor.Enter(m_listTitleUnions, ref b);
                {//--
                    //Check, if we are adding series again, when 'client paint' event is raised.
                    iFoundIndex = -1;
                    // The linear search runs under the list lock, so two adds for the same series
                    // cannot both append.
                    for (iInnerLoopI = 0; iInnerLoopI < m_iCountListItems; iInnerLoopI++)
                    {
                        if (titleunion.Title.m_objectRelated != null && titleunion.Title.m_objectRelated == m_listTitleUnions[iInnerLoopI].Title.m_objectRelated)
                        {//We have found the same title again. Update it's location only.
                            iFoundIndex = iInnerLoopI;
                            break;
                        }
                    }//for (iInnerLoopI = 0; iInnerLoopI < m_iCountListItems; iInnerLoopI++)
                    if (iFoundIndex < 0)
                    {
                        m_listTitleUnions.Add(titleunion);
                        m_iCountListItems++;
                        // A new title invalidates the current layout, so the next
                        // CalculateLocations pass reruns every step.
                        m_bRecalculate = true;
                    }
                    else
                    {
                        m_listTitleUnions[iFoundIndex].Title.m_pnLocation = titleunion.Title.m_pnLocation;
                    }


                }//--
            }
            finally
            {
                if (b) Monitor.Exit(m_listTitleUnions);
            }
        }


        /// <summary>
        /// Neither add method takes the list lock. Both keep m_iCountNonMovableItems in step with
        /// the items added.
        /// </summary>
        internal void AddNonMovableTextDrawItem(BatchTextDrawItem item)
        {
            m_listNonMovable.Add(item);
            m_iCountNonMovableItems++;
        }
        internal void AddNonMovableTextDrawItems(List<BatchTextDrawItem> items)
        {
            // A null or empty list adds nothing and leaves the counter unchanged.
            if (items != null && 0 < items.Count)
            {
                m_listNonMovable.AddRange(items);
                m_iCountNonMovableItems += items.Count;
            }
        }
        /// <summary>
        /// Converts the series to screen points and stores them under that series, replacing any
        /// earlier array. If the conversion yields null, the old entry is kept. This overload does
        /// not set the dirty flag.
        /// </summary>
        internal void AddGDIpointData(PointLineSeriesBase series)
        {
            PointFloat[] aPointfdata = GetPointsAsFloats(series);
            if (aPointfdata == null) return;
            if (m_dictSegLineInGDIPXdata.ContainsKey(series))
                m_dictSegLineInGDIPXdata.Remove(series);
            m_dictSegLineInGDIPXdata.Add(series, aPointfdata);
        }
        /// <summary>
        /// Same storage for a line collection, whose points come out as consecutive segment start
        /// and end pairs. This overload also requests a recalculation.
        /// </summary>
        internal void AddGDIpointData(LineCollection series)
        {
            PointFloat[] aPointfdata = GetPointsAsFloats(series);
            if (aPointfdata == null) return;
            if (m_dictSegLineInGDIPXdata.ContainsKey(series))
                m_dictSegLineInGDIPXdata.Remove(series);
            m_dictSegLineInGDIPXdata.Add(series, aPointfdata);

            m_bRecalculate = true;
        }
        /// <summary>
        /// Calculates the locations.
        /// </summary>
        public void CalculateLocations()
        {
            // Without the owning chart's XY view nothing can be placed, so the call returns.
            if (OwnerChart == null || OwnerChart.m_viewXY == null) return;

            int iInnerLoopI;

            bool b = false;
            try
            {
                // The whole pass holds the list lock, so adds and clears through the locking
                // methods wait until it finishes. The per-union locks taken inside are separate
                // objects.
                Monitor.Enter(m_listTitleUnions, ref b);

                // if destination changes then recalculate
                m_bRecalculate |= (m_prevGDIDestination == GDI_DESTINATION.GDI_PLUS && OwnerChart.GDIDestination != GDI_DESTINATION.GDI_PLUS);

                #region Check, if you need new interval.
                // When no union has either pixel or value candidates, a recalculation is forced.
                // With no titles at all, the count of 0 equals m_iCountListItems, so the flag is
                // set and later cleared without further work.
                if (m_listTitleUnions != null)
                {
                    int iCount = 0;
                    for (iInnerLoopI = 0; iInnerLoopI < m_iCountListItems; iInnerLoopI++)
                    {
                        if (m_listTitleUnions[iInnerLoopI].Intervals == null && m_listTitleUnions[iInnerLoopI].ValueIntervals == null)
                        {
                            iCount++;
                        }
                    }
                    if (iCount == m_iCountListItems)
                        m_bRecalculate = true;
                }
                #endregion

                // Later steps run only on a dirty pass; otherwise only the destination is
                // recorded.
                if (m_bRecalculate)
                {
                    if (m_listTitleUnions != null && 0 < m_iCountListItems)
                    {
                        #region Check, if you need new location range.
                        //Always recalculate, if the x-axis is currently scrolling.
                        bool bGetLocations = m_bXAxisScrolling || (m_prevGDIDestination == GDI_DESTINATION.GDI_PLUS && OwnerChart.GDIDestination != GDI_DESTINATION.GDI_PLUS);
                        // Stored candidates survive only if every title passes
                        // NoNeedForLocationsList; one failing title rebuilds candidates for all
                        // titles. The check also moves each passing title to its first candidate
                        // that reaches into the plot.
                        if (!bGetLocations)
                        {
                            for (iInnerLoopI = 0; iInnerLoopI < m_iCountListItems; iInnerLoopI++)
                            {
                                if (!NoNeedForLocationsList(m_listTitleUnions[iInnerLoopI]))
                                    bGetLocations = true;
                            }
                        }
                        #endregion

                        if (bGetLocations)
                        {//if (bGetLocations)
                            // Value-mode clearing first nulls the old pixel candidates and
                            // unlocked points. CalculateLocationCandidates then regenerates and
                            // filters them for every title.
                            ClearIntervals(false);
                            CalculateLocationCandidates();
                        }//if (bGetLocations)


                        // Distance ordering compares the freshly built candidates of all titles,
                        // so it runs only after they exist.
                        if (bGetLocations && m_bCalculateMaxDistance)
                        {
                            CalculateMaximumDistance();
                        }

                        #region Choose locations with maximum distance.
                        // Index 0 becomes each title's location, so whatever ordering ran above
                        // decides the first choice.
                        if (bGetLocations)
                        {
                            ChooseTitleLocationsWithMaximumDistance();
                        }
                        #endregion

                        // Overlap resolution runs on every dirty pass, even when candidates were
                        // kept. Each overlapping title gets one try. A resolved title leaves the
                        // list and the index stays; an unresolved title falls back to its first
                        // candidate and the index moves on. The loop therefore ends after as many
                        // tries as the list first held. Titles resolve in list order, so a later
                        // title sees the locations already chosen for earlier ones.
                        List<TitleToIntervalUnion> list = GetOverlaps();

                        int iInnerLoopY = 0;
                        while (0 < list.Count && iInnerLoopY < list.Count)
                        {
                            if (TryFindFreeLocation(list[iInnerLoopY]))
                            {
                                list.RemoveAt(iInnerLoopY);
                            }
                            else
                            {
                                iInnerLoopY++;
                            }
                        }
                    }//if (m_listTitleUnions != null && 0 < m_iCountListItems)

                    // Cleared only at the end, so an exception earlier in the pass leaves the
                    // locator dirty for the next call.
                    m_bRecalculate = false;
                }//if (m_bRecalculate)
                // Recorded on every call, dirty or not, so the GDI_PLUS switch check compares
                // against the immediately preceding call.
                m_prevGDIDestination = OwnerChart.GDIDestination; // mark gdi destination for this check
            }
            finally
            {
                if (b) Monitor.Exit(m_listTitleUnions);
            }
        }
        /// <summary>
        /// Tells layer optimizer to recalculate locations.
        /// </summary>
        public void Reset()
        {
            // With m_bUseSeriesTitleLocationsFromForm true, ClearIntervals returns at once, so
            // Reset then only marks the locator dirty.
            ClearIntervals(true);
            m_bRecalculate = true;
        }
        /// <summary>
        /// Rebuilds candidates for one title alone. The list lock, the distance ordering and the
        /// overlap pass are not involved.
        /// </summary>
        internal void OverlapOptimizedSingleLocation(TitleToIntervalUnion item)
        {
            CalculateLocationCandidates(item);
        }
        #region Private methods
        /// <summary>
        /// Clears ALL intervals of existing titles. New title invalidates every interval.
        /// </summary>
        private void ClearIntervals(bool clear)
        {
            // When titles keep their form locations, nothing is cleared, not even the point
            // dictionary.
            if (m_bUseSeriesTitleLocationsFromForm) return;

            // Stored screen points are dropped, so candidate generation collects them again from
            // the current axes.
            m_dictSegLineInGDIPXdata.Clear();


            TitleToIntervalUnion titleunion;
            PolygonSeriesTitle pst;
            bool bDivempty;
            for (int i = 0; i < m_iCountListItems; i++)
            {
                titleunion = m_listTitleUnions[i];
                // In destructive mode each union resets itself through Clear. Value mode drops
                // only pixel candidates, selection and unlocked points, and leaves value
                // candidates in place.
                if (clear)
                {
                    titleunion.Clear();
                }
                else
                {//---
                    bDivempty = false;
                    try
                    {
                        // Intervals is replaced under the union's own lock, the same lock the
                        // candidate builders and the distance worker hold while they read or write
                        // it.
                        Monitor.Enter(titleunion, ref bDivempty);
                        {//--
                            titleunion.Intervals = null;
                        }//--
                    }
                    finally
                    {
                        if (bDivempty) Monitor.Exit(titleunion);
                    }
                    // Selected -1 means that no candidate is chosen.
                    titleunion.Selected = -1;
                    // A NaN point marks a title as not yet placed. Titles whose auto position is
                    // locked keep their point, which later lets CalculateLocationCandidates and
                    // NoNeedForLocationsList leave them alone.
                    SeriesTitle seriestitle = titleunion.Title.m_titleRelated as SeriesTitle;
                    if (seriestitle != null)
                    {
                        if (!seriestitle.m_bLockAutoPosition)
                            titleunion.Point = new PointDouble2D(Double.NaN, Double.NaN);
                    }
                    else if (titleunion.Title.m_titleRelated is PolygonSeriesTitle)
                    {
                        pst = titleunion.Title.m_titleRelated as PolygonSeriesTitle;
                        if (!pst.m_bLockAutoPosition)
                            titleunion.Point = new PointDouble2D(Double.NaN, Double.NaN);
                    }
                }//---
            }
        }
        private void CalculateMaximumDistance()
        {
            // In form-location mode with GDI+ output, while a GDI render is pending or active,
            // ordering is skipped once the first title already has a point. Only the first union
            // is inspected; the caller runs this only with at least one title, so index 0 exists.
            if (m_bUseSeriesTitleLocationsFromForm && OwnerChart.GDIDestination == GDI_DESTINATION.GDI_PLUS)
            {
                if (OwnerChart.m_bTriggerGDIRender || OwnerChart.m_renderOptions.m_renderOptionsViewXY.m_bGDIRendering)
                {
                    if (!Double.IsNaN(m_listTitleUnions[0].Point.X))
                        return;
                }
            }

            // One worker per title runs in parallel. Each worker locks only its own union and
            // reads the other titles' pixel candidates as they stand.
            Parallel.For(0, m_iCountListItems, ParallelSettings.Options, RecalculateMaxDistanceWorker);
        }
        /// <summary>
        /// Tries the title's candidate locations in order and keeps the first one that overlaps no other title.
        /// Returns true, if such a location was found.
        /// </summary>
        private bool TryFindFreeLocation(TitleToIntervalUnion titleunion)
        {
            // Without value candidates the method returns false and leaves the location unchanged.
            if (titleunion.ValueIntervals != null && 0 < titleunion.ValueIntervals.Length)
            {
                for (int iCount = titleunion.ValueIntervals.Length, j = 0; j < iCount; j++)
                {
                    // Location is assigned before each test, so the overlap check sees the
                    // candidate being tried. For three candidates where the first two collide and
                    // the third is free, Selected ends at 2.
                    titleunion.Location = titleunion.ValueIntervals[j];
                    if (!OverlapsWithOtherTitles(titleunion))
                    {
                        titleunion.Selected = j;
                        return true;
                    }
                }
                // When every candidate collides, the title falls back to its first candidate, the
                // one any ordering put first.
                titleunion.Selected = 0;
                titleunion.Location = titleunion.ValueIntervals[0];
            }
            return false;
        }
        private bool OverlapsWithOtherTitles(TitleToIntervalUnion titleunion)
        {
            for (int i = 0; i < m_iCountListItems; i++)
            {
                TitleToIntervalUnion other = m_listTitleUnions[i];
                // The reference comparison skips the title itself. Every other union, placed or
                // not, is tested.
                if (titleunion != other && titleunion.Overlaps(other))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Get overlaps.
        /// </summary>
        /// <returns></returns>
        private List<TitleToIntervalUnion> GetOverlaps()
        {
            // Collects every title involved in at least one overlapping pair. Every ordered pair
            // is tested and IndexOf keeps each title once. For A overlapping C, the list becomes
            // [A, C] at i = 0 and stays that way when i reaches C. Titles appear in the order
            // their first overlap is found. The cost grows with the square of the title count,
            // plus the linear IndexOf lookups.
            List<TitleToIntervalUnion> list = new List<TitleToIntervalUnion>(m_iCountListItems);
            for (int i = 0; i < m_iCountListItems; i++)
            {
                TitleToIntervalUnion right = m_listTitleUnions[i];
                for (int j = 0; j < m_iCountListItems; j++)
                {
                    if (i != j && right.Overlaps(m_listTitleUnions[j]))
                    {
                        if (list.IndexOf(right) < 0)
                        {
                            list.Add(right);
                        }
                        if (list.IndexOf(m_listTitleUnions[j]) < 0)
                        {
                            list.Add(m_listTitleUnions[j]);
                        }
                    }
                }
            }
            return list;
        }
        /// <summary>
        /// Applies the first value candidate of each title as its location. Titles that lack pixel
        /// or value candidates keep the location they had.
        /// </summary>
        private void ChooseTitleLocationsWithMaximumDistance()
        {
            bool bLockTaken;
            TitleToIntervalUnion titleunionToBeLocked = null;
            for (int i = 0; i < m_iCountListItems; i++)
            {
                bLockTaken = false;
                try
                {
                    // The union is stored in a local inside Enter, so finally releases exactly the
                    // object that was locked.
                    Monitor.Enter(titleunionToBeLocked = m_listTitleUnions[i], ref bLockTaken);
                    if (m_listTitleUnions[i].Intervals != null && m_listTitleUnions[i].ValueIntervals != null && 0 < m_listTitleUnions[i].ValueIntervals.Length)
                    {
                        m_listTitleUnions[i].Location = m_listTitleUnions[i].ValueIntervals[0];
                    }
                }
                finally
                {
                    if (bLockTaken) Monitor.Exit(titleunionToBeLocked);
                }
            }
        }
        /// <summary>
        /// Calculates location candidates for all titles and removes candidates that overlap series data or crossing points.
        /// </summary>
        private void CalculateLocationCandidates()
        {
            // Phase one rebuilds candidates, through the per-title overload, only for titles whose
            // stored candidates no longer fit.
            for (int i = 0; i < m_iCountListItems; i++)
            {
                TitleToIntervalUnion titleunion = m_listTitleUnions[i];
                if (!NoNeedForLocationsList(titleunion))
                    CalculateLocationCandidates(titleunion);
            }

            // Stays true when every title is auto-placed with a locked position and already has a
            // point. Such titles are neither filtered nor converted again.
            bool bAllLocked = true;
            List<PointFloat> listCrossingPoints = new List<PointFloat>(50);
            for (int i = 0; i < m_iCountListItems; i++)
            {
                TitleToIntervalUnion item = m_listTitleUnions[i];
                // A title counts as locked when its series title has both auto placement and
                // locked position on and its union already holds a point with a real X.
                SeriesBaseXY series = item.Title.m_objectRelated as SeriesBaseXY;
                if (series is PointLineSeriesBase)
                {
                    SeriesTitle st = (series as PointLineSeriesBase).m_title;
                    if (st != null && st.m_bAutoPlacement && st.m_bLockAutoPosition && st.TitleUnion != null && !Double.IsNaN(st.TitleUnion.Point.X))
                        continue;
                }
                else if (series is PolygonSeries)
                {
                    PolygonSeriesTitle pst = (series as PolygonSeries).m_title;
                    if (pst != null && pst.m_bAutoPlacement && pst.m_bLockAutoPosition && pst.TitleUnion != null && !Double.IsNaN(pst.TitleUnion.Point.X))
                        continue;
                }

                bAllLocked = false;
                bool bListLockTaken = false;
                try
                {
                    // The list lock is normally already held by CalculateLocations. Monitor is
                    // re-entrant, so this nested Enter succeeds and the matching Exit undoes one
                    // level only.
                    Monitor.Enter(m_listTitleUnions, ref bListLockTaken);
                    bool bItemLockTaken = false;
                    try
                    {
                        Monitor.Enter(item, ref bItemLockTaken);
                        foreach (KeyValuePair<SeriesBaseXY, PointFloat[]> pair in m_dictSegLineInGDIPXdata)
                        {
                            // Every stored series' points are tested against this title, not only
                            // its own series' points, so a title avoids all registered data.
                            // Titles with a single candidate are left as they are.
                            if (m_bCheckSeriesDataOverlapping && item.Intervals != null && 1 < item.Intervals.Length)
                            {
                                RemoveLocationsOverlappingData(pair.Key, item, pair.Value);
                            }
                            // Crossing points are gathered over every ordered pair of different
                            // series, so both (A, B) and (B, A) are computed. The gathering is
                            // also repeated for each unlocked title.
                            if (m_bSearchCrossingPoint)
                            {
                                foreach (KeyValuePair<SeriesBaseXY, PointFloat[]> other in m_dictSegLineInGDIPXdata)
                                {
                                    if (pair.Key != other.Key)
                                    {
                                        List<PointFloat> listCrossings = FindCrossingPoints(pair.Value, other.Value);
                                        foreach (PointFloat pnCrossing in listCrossings)
                                        {
                                            PointFloat pn = new PointFloat(pnCrossing.X, pnCrossing.Y);
                                            // A crossing already collected is not added again.
                                            if (listCrossingPoints.IndexOf(pn) < 0)
                                                listCrossingPoints.Add(pn);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    finally
                    {
                        if (bItemLockTaken) Monitor.Exit(item);
                    }
                }
                finally
                {
                    if (bListLockTaken) Monitor.Exit(m_listTitleUnions);
                }
            }
            // When all titles were locked, crossing filtering and the value conversion below are
            // skipped.
            if (bAllLocked) return;

            // Crossing filtering applies to every title, locked or not.
            if (m_bSearchCrossingPoint && 0 < listCrossingPoints.Count)
            {
                for (int i = 0; i < m_iCountListItems; i++)
                {
                    TitleToIntervalUnion item = m_listTitleUnions[i];
                    bool bLockTaken = false;
                    try
                    {
                        Monitor.Enter(item, ref bLockTaken);
                        RemoveLocationsNearCrossingPoints(listCrossingPoints, item);
                        // A union left with an empty candidate array is reset through Clear.
                        if (item.Intervals != null && item.Intervals.Length < 1)
                            item.Clear();
                    }
                    finally
                    {
                        if (bLockTaken) Monitor.Exit(item);
                    }
                }
            }
            // Pixel candidates may have changed in any earlier step, so every title's value
            // candidates are recomputed from them.
            for (int i = 0; i < m_iCountListItems; i++)
            {
                UpdateDataIntervals(m_listTitleUnions[i]);
            }
        }
        /// <summary>
        /// Calculates location candidates for one title.
        /// </summary>
        private void CalculateLocationCandidates(TitleToIntervalUnion titleunion)
        {
            // Old candidates are discarded first, so a related object of an unhandled type leaves
            // the union empty.
            titleunion.Clear();
            List<PointFloat> list = null;
            object related = titleunion.Title.m_objectRelated;
            // These series types are all handled as PointLineSeriesBase and get candidates along
            // their screen points; each other type has its own generator.
            if (related is PointLineSeries || related is FreeformPointLineSeries || related is HighLowSeriesBase || related is SampleDataSeries)
                list = GetLocationCandidates(titleunion, (PointLineSeriesBase)related);
            else if (related is BarSeries)
                list = GetLocationCandidates(titleunion, related as BarSeries);
            else if (related is PolygonSeries)
                list = GetLocationCandidates(titleunion, related as PolygonSeries);
            else if (related is ConstantLine)
                list = GetLocationCandidates(titleunion, related as ConstantLine);
            else if (related is Band)
                list = GetLocationCandidates(titleunion, related as Band);
            else if (related is LineCollection)
                list = GetLocationCandidates(titleunion, related as LineCollection);
            // A null list, meaning no screen points for the series, ends here with the union
            // already cleared.
            if (list == null) return;

            #region Reduce to the maximum number of candidates.
            // Thinning keeps every n-th candidate, where n is the count divided by the maximum and
            // rounded down. For example, 200 candidates with a maximum of 50 give a step of 4 and
            // keep indices 0, 4, …, 196, which is 50 candidates.
            int iCount = list.Count;
            if ((int)m_uMaxLocationCandidates < iCount)
            {
                int iMaxCount = (int)m_uMaxLocationCandidates;
                int iStep = iCount / iMaxCount;
                if (iStep < 1) iStep = 1;
                List<PointFloat> listReduced = new List<PointFloat>(iMaxCount);
                for (int i = 0; i < iCount; i += iStep)
                    listReduced.Add(list[i]);
                list = listReduced;
            }
            #endregion

            #region Remove candidates overlapping non-movable texts.
            // Each candidate rectangle is the measured text size centred on the candidate,
            // truncated to whole pixels.
            float fWidth = titleunion.Title.m_rectFTextMeasured.Width;
            float fHeight = titleunion.Title.m_rectFTextMeasured.Height;
            iCount = list.Count;
            if (0 < iCount && 0 < m_listNonMovable.Count)
            {
                // The first candidate is remembered, so a title whose candidates all hit fixed
                // texts still keeps one location.
                PointFloat pnFirst = new PointFloat(list[0].X, list[0].Y);
                for (int i = 0; i < iCount; i++)
                {
                    Rectangle rect = new Rectangle((int)(list[i].X - fWidth / 2f), (int)(list[i].Y - fHeight / 2f), (int)fWidth, (int)fHeight);
                    for (int j = 0; j < m_listNonMovable.Count; j++)
                    {
                        if (IntersectsWithTextItem(rect, m_listNonMovable[j]))
                        {
                            // Removal shifts later elements left, so i and the bound are both
                            // decremented to test the element now at index i.
                            list.RemoveAt(i);
                            i--;
                            iCount--;
                            break;
                        }
                    }
                }
                // Keeps the title placeable even when it must overlap a fixed text.
                if (iCount == 0)
                    list.Add(pnFirst);
            }
            #endregion

            bool bLockTaken = false;
            try
            {
                Monitor.Enter(titleunion, ref bLockTaken);
                // The array is swapped under the union lock, and value candidates are then rebuilt
                // from it so that both arrays stay index-aligned.
                titleunion.Intervals = list.ToArray();
            }
            finally
            {
                if (bLockTaken) Monitor.Exit(titleunion);
            }
            UpdateDataIntervals(titleunion);
        }
        /// <summary>
        /// Converts the title's candidate locations from screen coordinates to axis values.
        /// </summary>
        internal void UpdateDataIntervals(TitleToIntervalUnion titleunion)
        {
            // Without a parent node or a union nothing changes, not even the old value candidates.
            if (ParentNode == null || titleunion == null) return;

            // Cleared before the lock is taken, so any early return below leaves the union without
            // value candidates.
            titleunion.ValueIntervals = null;
            bool bLockTaken = false;
            try
            {
                Monitor.Enter(titleunion, ref bLockTaken);
                // A union without pixel candidates keeps ValueIntervals null.
                if (titleunion.Intervals == null) return;

                AxisY yAxis = titleunion.YAxis;
                AxisX xAxis = titleunion.XAxis;
                // Missing axes are resolved for the next pass; this pass ends with ValueIntervals
                // still null.
                if (yAxis == null || xAxis == null)
                {
                    titleunion.UpdateAxes();
                    return;
                }

                PointFloat[] aPixels = titleunion.Intervals;
                int iCount = aPixels.Length;
                PointDouble2D[] aValues = new PointDouble2D[iCount];
                float fSegmentTop, fSegmentHeight;
                // The Y conversion uses the segment top and height reported by the Y axis rather
                // than the whole graph height.
                yAxis.GetGraphSegmentTopAndHeight(out fSegmentTop, out fSegmentHeight);
                for (int i = 0; i < iCount; i++)
                {
                    double dX;
                    // X pixels are truncated to int before conversion.
                    xAxis.CoordToValue((int)aPixels[i].X, out dX, false, true);
                    aValues[i].X = dX;
                    aValues[i].Y = yAxis.CoordToValueInSegment(aPixels[i].Y, fSegmentTop, fSegmentHeight);
                }
                // The value array has the same index order as Intervals; the distance ordering and
                // NoNeedForLocationsList rely on this alignment.
                titleunion.ValueIntervals = aValues;
            }
            finally
            {
                if (bLockTaken) Monitor.Exit(titleunion);
            }
        }
        /// <summary>
        /// Checks, if a rectangle intersects the area of a text item, taking its rotation into account.
        /// </summary>
        private bool IntersectsWithTextItem(Rectangle rect, BatchTextDrawItem item)
        {
            // Angles that are whole multiples of 360 degrees, such as 0, 360 or -720, take the
            // plain rectangle test at the end.
            if (item.m_dAngle % 360d != 0d)
            {
                TitleBase title = item.m_titleRelated as TitleBase;
                if (title == null) return false;

                // The rotated box is built from the related title's drawn rectangle and rotated
                // about its centre by the item's angle.
                Rectangle rectDraw = title.m_rectDraw;
                float fCenterX = (rectDraw.Left + rectDraw.Right) / 2f;
                float fCenterY = (rectDraw.Top + rectDraw.Bottom) / 2f;
                float fHalfWidth = rectDraw.Width / 2;
                float fHalfHeight = rectDraw.Height / 2;
                double dAngle = MathRoutines.DegreesAsRadians(item.m_dAngle);

                // Corners are ordered (-w,-h), (-w,+h), (+w,-h), (+w,+h). The edge pairs below
                // join 0-2, 0-1, 2-3 and 1-3, which are the box's four sides with no diagonals.
                PointFloat[] aCorners = new PointFloat[4];
                float[] aCornerX = { -fHalfWidth, -fHalfWidth, fHalfWidth, fHalfWidth };
                float[] aCornerY = { -fHalfHeight, fHalfHeight, -fHalfHeight, fHalfHeight };
                for (int i = 0; i < 4; i++)
                {
                    PointFloat pnRotated = MathRoutines.RotatePoint(new PointFloat(aCornerX[i], aCornerY[i]), dAngle);
                    aCorners[i] = new PointFloat(pnRotated.X + fCenterX, pnRotated.Y + fCenterY);
                }
                //Edges of the rotated text: corner index pairs.
                int[,] aTextEdges = { { 0, 2 }, { 0, 1 }, { 2, 3 }, { 1, 3 } };

                PointFloat pnTopLeft = new PointFloat(rect.Left, rect.Top);
                PointFloat pnTopRight = new PointFloat(rect.Right, rect.Top);
                PointFloat pnBottomLeft = new PointFloat(rect.Left, rect.Bottom);
                PointFloat pnBottomRight = new PointFloat(rect.Right, rect.Bottom);
                PointFloat[,] aRectEdges = {
                    { pnTopLeft, pnTopRight },
                    { pnTopLeft, pnBottomLeft },
                    { pnBottomLeft, pnBottomRight },
                    { pnTopRight, pnBottomRight } };

                PointFloat pnIntersection;
                // A hit requires one of the candidate rectangle's four sides to cross one of the
                // rotated box's four sides, so at most sixteen segment tests are made.
                for (int iRectEdge = 0; iRectEdge < 4; iRectEdge++)
                {
                    for (int iTextEdge = 0; iTextEdge < 4; iTextEdge++)
                    {
                        if (MathRoutines.LineSegmentsIntersect(aRectEdges[iRectEdge, 0], aRectEdges[iRectEdge, 1],
                            aCorners[aTextEdges[iTextEdge, 0]], aCorners[aTextEdges[iTextEdge, 1]], out pnIntersection))
                            return true;
                    }
                }
                return false;
            }
            // An unrotated text is compared with the axis-aligned drawn rectangle of its related
            // title. An item with no related title never collides.
            if (item.m_titleRelated != null && rect.IntersectsWith((item.m_titleRelated as TitleBase).m_rectDraw))
                return true;
            return false;
        }
        /// <summary>
        /// Removes candidate locations that are close to data line crossing points.
        /// </summary>
        private void RemoveLocationsNearCrossingPoints(List<PointFloat> listCrossingPoints, TitleToIntervalUnion titleunion)
        {
            // There is nothing to filter for a title without candidates.
            if (titleunion.Intervals == null || titleunion.Intervals.Length < 1) return;

            List<PointFloat> list = new List<PointFloat>(titleunion.Intervals);
            int iCrossingCount = listCrossingPoints.Count;
            int iCount = list.Count;
            // Each crossing point removes the candidates near it. After RemoveAt, the inner loop
            // adjusts both its index and its bound, so no candidate is skipped.
            for (int i = 0; i < iCrossingCount; i++)
            {
                for (int j = 0; j < iCount; j++)
                {
                    if (!IsFarFromCrossingPoint(titleunion, list[j], listCrossingPoints[i]))
                    {
                        list.RemoveAt(j);
                        iCount--;
                        j--;
                    }
                }
            }
            // If every candidate lies near a crossing, the original array is kept unchanged.
            if (0 < list.Count)
                titleunion.Intervals = list.ToArray();
        }
        private bool IsFarFromCrossingPoint(TitleToIntervalUnion titleunion, PointFloat pnCandidate, PointFloat pnCrossing)
        {
            float fWidth = titleunion.Title.m_rectFTextMeasured.Width;
            float fHeight = titleunion.Title.m_rectFTextMeasured.Height;
            // Near means inside a box reaching twice the text width to each side and twice the
            // text height above and below, bounds included. For a 40×10 text at (100, 50), a
            // crossing at (170, 60) gives dx 70 ≤ 80 and dy 10 ≤ 20, so the candidate is near.
            if (pnCandidate.X - 2f * fWidth <= pnCrossing.X && pnCrossing.X <= pnCandidate.X + 2f * fWidth &&
                pnCandidate.Y - 2f * fHeight <= pnCrossing.Y && pnCrossing.Y <= pnCandidate.Y + 2f * fHeight)
                return false;
            return true;
        }
        /// <summary>
        /// Finds points where two polylines cross each other.
        /// </summary>
        private List<PointFloat> FindCrossingPoints(PointFloat[] aPointsA, PointFloat[] aPointsB)
        {
            List<PointFloat> list = new List<PointFloat>(50);
            PointFloat pnCrossing = default(PointFloat);
            // An array with fewer than two points has no segments and yields no crossings.
            int iSegmentsA = aPointsA.Length - 1;
            int iSegmentsB = aPointsB.Length - 1;
            for (int i = 0; i < iSegmentsA; i++)
            {
                PointFloat pnA1 = aPointsA[i];
                PointFloat pnA2 = aPointsA[i + 1];
                for (int j = 0; j < iSegmentsB; j++)
                {
                    PointFloat pnB1 = aPointsB[j];
                    PointFloat pnB2 = aPointsB[j + 1];

                    //Skip segment pairs whose bounding boxes are separated.
                    if (pnA1.X < pnB1.X && pnA1.X < pnB2.X && pnA2.X < pnB1.X && pnA2.X < pnB2.X) continue;
                    if (pnA1.Y < pnB1.Y && pnA1.Y < pnB2.Y && pnA2.Y < pnB1.Y && pnA2.Y < pnB2.Y) continue;
                    if (pnB1.X < pnA1.X && pnB2.X < pnA1.X && pnB1.X < pnA2.X && pnB2.X < pnA2.X) continue;
                    if (pnB1.Y < pnA1.Y && pnB2.Y < pnA1.Y && pnB1.Y < pnA2.Y && pnB2.Y < pnA2.Y) continue;

                    // Pairs reaching this line have passed the four bounding-box rejections above,
                    // which skip pairs where one segment lies wholly at smaller X or smaller Y
                    // than the other.
                    if (MathRoutines.LineSegmentsIntersect(pnA1, pnA2, pnB1, pnB2, out pnCrossing))
                    {
                        PointFloat pn = new PointFloat(pnCrossing.X, pnCrossing.Y);
                        // An intersection already found for this pair of polylines is not added
                        // twice.
                        if (list.IndexOf(pn) < 0)
                            list.Add(pn);
                    }
                }
            }
            return list;
        }
        private List<PointFloat> GetLocationCandidates(TitleToIntervalUnion titleunion, Band band)
        {
            // The angle is reduced modulo 360 before conversion to radians.
            double dAngle = MathRoutines.DegreesAsRadians(titleunion.Title.m_dAngle % 360d);
            float fWidth = titleunion.Title.m_rectFTextMeasured.Width;
            float fHeight = titleunion.Title.m_rectFTextMeasured.Height;
            List<PointFloat> list = new List<PointFloat>(100);

            #region Bounding box of the rotated title.
            // The four text corners are rotated about the text centre, and their axis-aligned
            // bounds replace the width and height. A rotated title therefore gets a grid sized to
            // the space it actually covers.
            PointFloat[] aCorners = new PointFloat[4];
            aCorners[0] = MathRoutines.Rotate(new PointFloat(-fWidth / 2f, -fHeight / 2f), dAngle);
            aCorners[1] = MathRoutines.Rotate(new PointFloat(fWidth / 2f, -fHeight / 2f), dAngle);
            aCorners[2] = MathRoutines.Rotate(new PointFloat(fWidth / 2f, fHeight / 2f), dAngle);
            aCorners[3] = MathRoutines.Rotate(new PointFloat(-fWidth / 2f, fHeight / 2f), dAngle);
            float fMaxX = float.MinValue;
            float fMinX = float.MaxValue;
            float fMaxY = float.MinValue;
            float fMinY = float.MaxValue;
            for (int iCount = aCorners.Length, i = 0; i < iCount; i++)
            {
                if (aCorners[i].X > fMaxX) fMaxX = aCorners[i].X;
                if (aCorners[i].X < fMinX) fMinX = aCorners[i].X;
                if (aCorners[i].Y > fMaxY) fMaxY = aCorners[i].Y;
                if (aCorners[i].Y < fMinY) fMinY = aCorners[i].Y;
            }
            fWidth = fMaxX - fMinX;
            fHeight = fMaxY - fMinY;
            #endregion

            // The band's border width is subtracted from each side of its rectangles, in the
            // X-bound case only.
            int iBorder = (int)band.m_fBorderWidth;
            // X-bound bands may consist of primary and secondary rectangles; each non-empty one
            // gets its own grid.
            if (band.m_enumBinding == AxisBinding.XAxis)
            {
                List<RectangleF> listRects = new List<RectangleF>();
                listRects.AddRange(band.PrimaryRectangles);
                listRects.AddRange(band.SecondaryRectangles);
                foreach (RectangleF rect in listRects)
                {
                    if (0f < rect.Width && 0f < rect.Height)
                    {
                        int iLeft = (int)rect.Left + iBorder;
                        int iTop = (int)rect.Top + iBorder;
                        int iRight = (int)rect.Right - iBorder;
                        int iBottom = (int)rect.Bottom - iBorder;
                        // Centres run a quarter text size apart and stay half a text size inside
                        // the inset rectangle. A rectangle from x 100 to 200 with a 40-pixel-wide
                        // title gives centres 120, 130, …, 170, which is six columns.
                        for (float fX = iLeft + fWidth / 2f; fX < iRight - fWidth / 2f; fX += fWidth / 4f)
                        {
                            for (float fY = iTop + fHeight / 2f; fY < iBottom - fHeight / 2f; fY += fHeight / 4f)
                            {
                                list.Add(new PointFloat(fX, fY));
                            }
                        }
                    }
                }
            }
            else if (0f < band.DrawRectangle.Width && 0f < band.DrawRectangle.Height)
            {
                // Other bands use their single draw rectangle, without the border inset.
                int iLeft = (int)band.DrawRectangle.Left;
                int iTop = (int)band.DrawRectangle.Top;
                int iRight = (int)band.DrawRectangle.Right;
                int iBottom = (int)band.DrawRectangle.Bottom;
                for (float fX = iLeft + fWidth / 2f; fX < iRight - fWidth / 2f; fX += fWidth / 4f)
                {
                    for (float fY = iTop + fHeight / 2f; fY < iBottom - fHeight / 2f; fY += fHeight / 4f)
                    {
                        list.Add(new PointFloat(fX, fY));
                    }
                }
            }
            return list;
        }
        private List<PointFloat> GetLocationCandidates(TitleToIntervalUnion titleunion, ConstantLine line)
        {
            List<PointFloat> list = new List<PointFloat>(50);
            // Candidates lie on one row just above and one row just below the constant line's
            // rectangle, spaced one title width apart across the plot.
            Rectangle rectLine = line.LineRectangle;
            int iWidth = (int)titleunion.Title.m_rectFTextMeasured.Width;
            int iHeight = (int)titleunion.Title.m_rectFTextMeasured.Height;
            ViewXY view = OwnerChart.m_viewXY;
            // The right limit keeps half a title inside the right margin; the top and bottom
            // limits leave one title height of room.
            int iRight = OwnerChart.ControlWidth - view.m_iMarginRight - iWidth / 2;
            int iTop = view.m_iMarginTop + iHeight;
            int iBottom = OwnerChart.ControlHeight - view.m_iMarginBottom - iHeight;
            // A row is produced only when the line lies far enough from the plot edge to fit a
            // title on that side.
            bool bAbove = iTop < rectLine.Top && rectLine.Top < iBottom + iHeight;
            bool bBelow = iTop - iHeight < rectLine.Bottom && rectLine.Bottom < iBottom;
            int iYAbove = rectLine.Top - iHeight / 2;
            int iYBelow = rectLine.Bottom + iHeight / 2;
            if (bAbove)
            {
                // With a control width of 800, margins of 50 left and 30 right and a 60-pixel
                // title, iRight is 740 and the centres are 80, 140, …, 680, which is eleven per
                // row.
                for (int iX = view.m_iMarginLeft + iWidth / 2; iX < iRight; iX += iWidth)
                    list.Add(new PointFloat(iX, iYAbove));
            }
            if (bBelow)
            {
                for (int iX = view.m_iMarginLeft + iWidth / 2; iX < iRight; iX += iWidth)
                    list.Add(new PointFloat(iX, iYBelow));
            }
            return list;
        }
        private List<PointFloat> GetLocationCandidates(TitleToIntervalUnion titleunion, PolygonSeries polygon)
        {
            // The list starts with room for the maximum candidate count;
            // CalculateLocationCandidates(titleunion) trims any excess afterwards.
            List<PointFloat> list = new List<PointFloat>((int)m_uMaxLocationCandidates);
            float fWidth = titleunion.Title.m_rectFTextMeasured.Width;
            float fHeight = titleunion.Title.m_rectFTextMeasured.Height;
            ViewXY view = OwnerChart.m_viewXY;
            float fLeft = view.m_iMarginLeft;
            // The right and bottom limits keep a whole title width or height from the plot edge,
            // because (fX, fY) is tested as the title's top-left corner.
            float fRight = OwnerChart.ControlWidth - view.m_iMarginRight - fWidth;
            float fTop = view.m_iMarginTop;
            float fBottom = OwnerChart.ControlHeight - view.m_iMarginBottom - fHeight;
            // Each fill rectangle is clipped to the graph rectangle of the polygon's X axis, and
            // slivers under one pixel are skipped.
            RectangleF rectClip = polygon.XAxis.LayoutInfo.GraphRect;
            foreach (RectangleF rectFill in polygon.FillRectangles)
            {
                RectangleF rect = rectFill;
                rect.Intersect(rectClip);
                if (rect.Width < 1f || rect.Height < 1f) continue;

                // Grid steps are a whole title size, and positions beyond the plot limits are
                // skipped.
                for (float fX = rect.Left + fWidth / 2f; fX < rect.Right - fWidth; fX += fWidth)
                {
                    if (fX < fLeft || fRight < fX) continue;
                    for (float fY = rect.Top + fHeight / 2f; fY < rect.Bottom - fHeight; fY += fHeight)
                    {
                        if (fY < fTop || fBottom < fY) continue;
                        //All four corners of the title must be inside the polygon.
                        if (MathRoutines.IsPointInPolygon(new PointFloat(fX, fY), polygon.ScreenPoints) &&
                            MathRoutines.IsPointInPolygon(new PointFloat(fX + fWidth, fY), polygon.ScreenPoints) &&
                            MathRoutines.IsPointInPolygon(new PointFloat(fX + fWidth, fY + fHeight), polygon.ScreenPoints) &&
                            MathRoutines.IsPointInPolygon(new PointFloat(fX, fY + fHeight), polygon.ScreenPoints))
                        {
                            // The stored candidate is the box centre, half a title size right of
                            // and below the tested corner.
                            list.Add(new PointFloat(fX + fWidth / 2f, fY + fHeight / 2f));
                        }
                    }
                }
            }
            return list;
        }
        private List<PointFloat> GetLocationCandidates(TitleToIntervalUnion titleunion, BarSeries bars)
        {
            List<PointFloat> list = new List<PointFloat>(50);
            float fHeight = titleunion.Title.m_rectFTextMeasured.Height;
            ViewXY view = OwnerChart.m_viewXY;
            // Each bar gets one column of candidates at its horizontal centre; bars whose centre
            // is outside the plot margins are skipped.
            for (int iCount = bars.BarGeometry.Rectangles.Count, i = 0; i < iCount; i++)
            {
                RectangleF rectBar = bars.BarGeometry.Rectangles[i];
                float fX = (rectBar.Left + rectBar.Right) / 2f;
                if (fX < view.m_iMarginLeft || OwnerChart.ControlWidth - view.m_iMarginRight < fX) continue;
                // Candidates climb from half a title height below the bar's bottom edge, one title
                // height at a time, until they are more than a title height above its top edge.
                // With bottom 300, top 240 and a 20-pixel title, the centres are 310, 290, 270,
                // 250 and 230.
                for (float fY = rectBar.Bottom + fHeight / 2f; rectBar.Top - fHeight < fY; fY -= fHeight)
                {
                    // Only centres that keep the title vertically inside the plot margins are
                    // kept.
                    if (!(fY < view.m_iMarginTop + fHeight / 2f) && !(OwnerChart.ControlHeight - view.m_iMarginBottom - fHeight / 2f < fY))
                        list.Add(new PointFloat(fX, fY));
                }
            }
            return list;
        }
        /// <summary>
        /// Step 1 visits every screen point of the series.
        /// </summary>
        private List<PointFloat> GetLocationCandidates(TitleToIntervalUnion titleunion, PointLineSeriesBase series)
        {
            return GetLocationCandidatesAlongData(titleunion, series, 1);
        }
        private List<PointFloat> GetLocationCandidates(TitleToIntervalUnion titleunion, LineCollection lines)
        {
            // Step 2 lands on the start point of each segment, because line-collection points come
            // in start and end pairs.
            return GetLocationCandidatesAlongData(titleunion, lines, 2);
        }
        /// <summary>
        /// Collects candidate locations around the series' screen points and stores the points for overlap checking.
        /// </summary>
        private List<PointFloat> GetLocationCandidatesAlongData(TitleToIntervalUnion titleunion, SeriesBaseXY series, int iStep)
        {
            // A null point array, from a missing chart or axis, makes the caller skip this title;
            // an empty array returns an empty list.
            PointFloat[] aPoints = GetPointsAsFloats(series);
            if (aPoints == null) return null;

            List<PointFloat> list = new List<PointFloat>(2000);
            float fHeight = titleunion.Title.m_rectFTextMeasured.Height;
            float fWidth = titleunion.Title.m_rectFTextMeasured.Width;
            ViewXY view = OwnerChart.m_viewXY;
            // The limits are shrunk by half a title, so a candidate centre keeps the whole title
            // inside the plot.
            float fLeft = view.m_iMarginLeft + fWidth / 2f;
            float fRight = OwnerChart.ControlWidth - view.m_iMarginRight - fWidth / 2f;
            float fTop = view.m_iMarginTop + fHeight / 2f;
            float fBottom = OwnerChart.ControlHeight - view.m_iMarginBottom - fHeight / 2f;
            if (0 < aPoints.Length)
            {
                // Above 500 points, candidates are placed only around the points themselves; at or
                // below that, they are also placed along each segment.
                bool bDense = 500 < aPoints.Length;
                int iLast = aPoints.Length - 1;
                float fPrevX = float.MaxValue;
                float fPrevY = float.MaxValue;
                // The last point is not visited, because both candidate helpers read the point
                // after iIndex.
                for (int i = 0; i < iLast; i += iStep)
                {
                    float fX = aPoints[i].X;
                    float fY = aPoints[i].Y;
                    // A point is processed when it has moved at least 2 pixels in X or in Y from
                    // the previously processed point. The first point always qualifies, since the
                    // previous values start at float.MaxValue.
                    if (!(Math.Abs(fPrevX - fX) < 2f) || !(Math.Abs(fPrevY - fY) < 2f))
                    {
                        AddCandidatesAroundPoint(bDense, ref list, aPoints, fHeight, fWidth, fLeft, fRight, fTop, fBottom, i);
                        fPrevX = fX;
                        fPrevY = fY;
                    }
                }
                // Fallback when no point produced a candidate: the first point strictly inside the
                // plot, with a whole title size of room to the right, top and bottom, becomes the
                // only candidate. If there is none, the list stays empty.
                if (list.Count < 1)
                {
                    for (int iCount = aPoints.Length, i = 0; i < iCount; i++)
                    {
                        float fX = aPoints[i].X;
                        float fY = aPoints[i].Y;
                        if (view.m_iMarginLeft < fX && fX < OwnerChart.ControlWidth - view.m_iMarginRight - fWidth &&
                            view.m_iMarginTop + fHeight < fY && fY < OwnerChart.ControlHeight - view.m_iMarginBottom - fHeight)
                        {
                            list.Add(new PointFloat(fX, fY));
                            break;
                        }
                    }
                }
                bool bLockTaken = false;
                try
                {
                    // The points are stored for the later overlap and crossing checks under the
                    // dictionary's own lock, replacing any earlier entry for the series.
                    Monitor.Enter(m_dictSegLineInGDIPXdata, ref bLockTaken);
                    if (m_dictSegLineInGDIPXdata.ContainsKey(series))
                        m_dictSegLineInGDIPXdata.Remove(series);
                    m_dictSegLineInGDIPXdata.Add(series, aPoints);
                }
                finally
                {
                    if (bLockTaken) Monitor.Exit(m_dictSegLineInGDIPXdata);
                }
            }
            return list;
        }
        /// <summary>
        /// Gets the series data as screen points.
        /// </summary>
        private PointFloat[] GetPointsAsFloats(SeriesBaseXY series)
        {
            // Null is returned when the chart, the view, its Y-axis list or either axis of the
            // series is missing.
            if (OwnerChart == null || OwnerChart.m_viewXY == null || OwnerChart.m_viewXY.m_listYAxes == null || series.XAxis == null || series.YAxis == null)
                return null;

            // Line collections are converted from their segment values directly: segment i gives
            // its start point at index 2i and its end point at 2i + 1.
            if (series is LineCollection)
            {
                LineCollection lines = series as LineCollection;
                IList<SegmentLine> segments = lines.m_aLineSegments;
                int iCount = segments.Count;
                PointDouble2D[] aValues = new PointDouble2D[iCount * 2];
                for (int i = 0; i < iCount; i++)
                {
                    aValues[i * 2].X = segments[i].AX;
                    aValues[i * 2].Y = segments[i].AY;
                    aValues[i * 2 + 1].X = segments[i].BX;
                    aValues[i * 2 + 1].Y = segments[i].BY;
                }
                float fSegmentTop, fSegmentHeight;
                lines.YAxis.GetGraphSegmentTopAndHeight(out fSegmentTop, out fSegmentHeight);
                // The mapping uses the X axis's current minimum and maximum and the Y axis's graph
                // segment.
                return OwnerChart.ViewXY.MapPointsToScreen(0, aValues, fSegmentTop, fSegmentHeight, lines.XAxis.m_dMinimum, lines.XAxis.m_dMaximum, lines.XAxis, lines.YAxis).ToChartPoints();
            }

            // Other series must use a Y axis that belongs to this view.
            if (OwnerChart.m_viewXY.m_listYAxes.IndexOf(series.YAxis) < 0)
                return null;

            FreeformPointLineSeries freeform = null;
            PointLineSeries pointLine = null;
            if (series is PointLineSeries)
                pointLine = series as PointLineSeries;
            else if (series is FreeformPointLineSeries)
                freeform = series as FreeformPointLineSeries;
            // Everything past here treats the series as PointLineSeriesBase.
            PointLineSeriesBase pls = series as PointLineSeriesBase;

            #region Save render state.
            // The series' cached render indices are saved and then reset, so the screen point
            // calculation below covers the whole visible X range from the axis minimum instead of
            // continuing from the last render.
            double dPrevMinX = pls.m_dPrevMinX;
            int iPrevStartIndex = pls.m_iPrevStartIndex;
            int iRenderedPointCount = 0;
            int iRenderStartIndex = 0;
            int iRenderEndIndex = 0;
            double dPrevDrawMinX = pls.m_dPrevDrawMinX;
            int iPrevFirstIndex = pls.m_iPrevFirstIndex;
            int iPrevLastIndex = pls.m_iPrevLastIndex;
            int iPrevDrawStartIndex = pls.m_iPrevDrawStartIndex;
            if (freeform != null)
            {
                iRenderedPointCount = freeform.m_iRenderedPointCount;
                freeform.m_iRenderedPointCount = 0;
            }
            if (pointLine != null)
            {
                iRenderStartIndex = pointLine.m_iRenderStartIndex;
                iRenderEndIndex = pointLine.m_iRenderEndIndex;
                pointLine.m_iRenderStartIndex = 0;
                pointLine.m_iRenderEndIndex = 0;
            }
            pls.m_iPrevStartIndex = -1;
            pls.m_dPrevMinX = pls.XAxis.m_dMinimum;
            pls.m_iPrevDrawStartIndex = -1;
            pls.m_dPrevDrawMinX = pls.XAxis.m_dMinimum;
            #endregion

            PointFloat[] aResult = null;
            ViewXY view = OwnerChart.m_viewXY;
            // A high-low series gives its high points first, with its low points appended after
            // them in one array.
            if (pls is HighLowSeriesBase)
            {
                Arction.RenderingDefinitions.PointFloat[] aLowPoints = null;
                int[] aIndices = null;
                aResult = (pls as HighLowSeriesBase).GetHighLowScreenPoints(pls.XAxis.m_dMinimum, pls.XAxis.m_dMaximum, OwnerChart.ControlWidth, view.m_iMarginLeft, view.m_iMarginRight, 0, pls.XAxis.m_dMinimum, 1, out aLowPoints, 0d, out aIndices).ToChartPoints();
                if (aLowPoints != null)
                {
                    PointFloat[] aAll = new PointFloat[aResult.Length + aLowPoints.Length];
                    Array.Copy(aResult, aAll, aResult.Length);
                    Array.Copy(aLowPoints.ToChartPoints(), 0, aAll, aResult.Length, aLowPoints.Length);
                    aResult = aAll;
                }
            }
            else
            {
                List<int[]> listIndices = null;
                // Other series return screen points in parts, which are concatenated in order; a
                // null result gives an empty array.
                List<PointFloat[]> listPoints = pls.GetScreenPoints(pls.XAxis.m_dMinimum, pls.XAxis.m_dMaximum, OwnerChart.ControlWidth, view.m_iMarginLeft, view.m_iMarginRight, 0, pls.XAxis.m_dMinimum, 1, (double)pls.m_fPointRenderWidth, false, out listIndices, false)?.ConvertAll(part => part.ToChartPoints());
                List<PointFloat> listAll = new List<PointFloat>();
                if (listPoints != null)
                {
                    foreach (PointFloat[] aPart in listPoints)
                        listAll.AddRange(aPart);
                }
                aResult = listAll.ToArray();
            }

            #region Restore render state.
            // The saved values are written back before returning, so the series' next render
            // continues from the state it had before this call.
            if (freeform != null)
                freeform.m_iRenderedPointCount = iRenderedPointCount;
            if (pointLine != null)
            {
                pointLine.m_iRenderStartIndex = iRenderStartIndex;
                pointLine.m_iRenderEndIndex = iRenderEndIndex;
            }
            pls.m_dPrevMinX = dPrevMinX;
            pls.m_iPrevStartIndex = iPrevStartIndex;
            pls.m_iPrevFirstIndex = iPrevFirstIndex;
            pls.m_iPrevLastIndex = iPrevLastIndex;
            pls.m_iPrevDrawStartIndex = iPrevDrawStartIndex;
            pls.m_dPrevDrawMinX = dPrevDrawMinX;
            #endregion
            return aResult;
        }
        /// <summary>
        /// For dense series, tries the four positions where a title corner touches the point
        /// diagonally; sparse series are passed to the segment sampler.
        /// </summary>
        private static void AddCandidatesAroundPoint(bool bDense, ref List<PointFloat> list, PointFloat[] aPoints, float fHeight, float fWidth,
            float fLeft, float fRight, float fTop, float fBottom, int iIndex)
        {
            if (!bDense)
            {
                AddCandidatesAlongSegment(ref list, aPoints, fHeight, fWidth, fLeft, fRight, fTop, fBottom, iIndex);
                return;
            }

            float fMargin = 1f;
            float fX = aPoints[iIndex].X;
            float fY = aPoints[iIndex].Y;
            PointFloat[] aCorners = new PointFloat[4];
            // For point (100, 50) and a 40×10 title, the centres are (79, 44), (79, 56), (121, 44)
            // and (121, 56): half a title plus a 1-pixel margin in each direction.
            aCorners[0] = new PointFloat(fX - fWidth / 2f - fMargin, fY - fHeight / 2f - fMargin);
            aCorners[1] = new PointFloat(fX - fWidth / 2f - fMargin, fY + fHeight / 2f + fMargin);
            aCorners[2] = new PointFloat(fX + fWidth / 2f + fMargin, fY - fHeight / 2f - fMargin);
            aCorners[3] = new PointFloat(fX + fWidth / 2f + fMargin, fY + fHeight / 2f + fMargin);
            for (int i = 0; i < 4; i++)
            {
                float fCornerX = aCorners[i].X;
                float fCornerY = aCorners[i].Y;
                // The first point is skipped because the test below compares with both neighbours.
                if (fLeft <= fCornerX && fCornerX <= fRight && 0 < iIndex)
                {
                    bool bAdd = false;
                    // A centre at or above both neighbours (smaller Y) must keep the title's top
                    // below the plot top; a centre at or below both neighbours must lie inside the
                    // vertical limits. Centres between the neighbours' heights are never added.
                    if (fCornerY <= aPoints[iIndex - 1].Y && fCornerY <= aPoints[iIndex + 1].Y)
                    {
                        if (fTop < fCornerY - fHeight / 2f && fCornerY - fHeight / 2f < fBottom)
                            bAdd = !OverlapsWithData(aPoints, iIndex, fCornerX, fCornerY, fWidth, fHeight);
                    }
                    else if (aPoints[iIndex - 1].Y <= fCornerY && aPoints[iIndex + 1].Y <= fCornerY && fTop < fCornerY && fCornerY < fBottom)
                    {
                        bAdd = !OverlapsWithData(aPoints, iIndex, fCornerX, fCornerY, fWidth, fHeight);
                    }
                    // A position that passes the vertical test is still dropped when the title
                    // would cover nearby data points.
                    if (bAdd)
                        list.Add(aCorners[i]);
                }
            }
        }
        /// <summary>
        /// Samples evenly along the segment from point iIndex to the next one and tries four
        /// diagonal title positions at each sample.
        /// </summary>
        private static void AddCandidatesAlongSegment(ref List<PointFloat> list, PointFloat[] aPoints, float fHeight, float fWidth,
            float fLeft, float fRight, float fTop, float fBottom, int iIndex)
        {
            // The last point has no following segment.
            if (aPoints.Length - 1 <= iIndex) return;

            // The sample count shrinks as the series grows. For example, 100 points give 5 samples
            // per segment, 300 points give 1.67, which is raised to 2, and 3 points give 166,
            // which is capped at 100.
            float fSteps = 500f / aPoints.Length;
            // Above 500 points the count is under one. Such series are dense and are handled by
            // AddCandidatesAroundPoint instead.
            if (fSteps < 1f) return;
            if (fSteps < 2f)
                fSteps = 2f;
            else if (100f < fSteps)
                fSteps = 100f;

            float fX1 = aPoints[iIndex].X;
            float fY1 = aPoints[iIndex].Y;
            float fX2 = aPoints[iIndex + 1].X;
            float fY2 = aPoints[iIndex + 1].Y;
            float fStepX = (fX2 - fX1) / fSteps;
            float fStepY = (fY2 - fY1) / fSteps;
            // Samples run from the segment start up to, but not including, its end, at fractions
            // fStep / fSteps; with 5 samples they sit at 0, 0.2, 0.4, 0.6 and 0.8.
            for (float fStep = 0f; fStep < fSteps; fStep++)
            {
                float fX = fX1 + fStep * fStepX;
                float fY = fY1 + fStep * fStepY;
                float fMargin = 1f;
                PointFloat[] aCorners = new PointFloat[4];
                aCorners[0] = new PointFloat(fX - fWidth / 2f - fMargin, fY - fHeight / 2f - fMargin);
                aCorners[1] = new PointFloat(fX - fWidth / 2f - fMargin, fY + fHeight / 2f + fMargin);
                aCorners[2] = new PointFloat(fX + fWidth / 2f + fMargin, fY - fHeight / 2f - fMargin);
                aCorners[3] = new PointFloat(fX + fWidth / 2f + fMargin, fY + fHeight / 2f + fMargin);
                for (int i = 0; i < 4; i++)
                {
                    float fCornerX = aCorners[i].X;
                    float fCornerY = aCorners[i].Y;
                    // Bounds are inclusive here, and a position must also avoid the data near the
                    // segment start.
                    if (fLeft <= fCornerX && fCornerX <= fRight && fTop <= fCornerY && fCornerY <= fBottom &&
                        !OverlapsWithData(aPoints, iIndex, fCornerX, fCornerY, fWidth, fHeight))
                    {
                        list.Add(aCorners[i]);
                    }
                }
            }
        }
        /// <summary>
        /// Checks, if a title at the given center overlaps the data near the given point index.
        /// </summary>
        private static bool OverlapsWithData(PointFloat[] aPoints, int iIndex, float fX, float fY, float fWidth, float fHeight)
        {
            // Scans outward from iIndex in both directions while points fall within the title's
            // horizontal extent. Each scan stops at the first point outside, so it relies on X
            // increasing along the array. Point iIndex itself is not tested.
            float fMin = float.MaxValue;
            float fMax = float.MinValue;
            float fLeft = fX - fWidth / 2f;
            float fTop = fY - fHeight / 2f;
            float fBottom = fY + fHeight / 2f;
            float fDataY;
            int i;
            for (i = iIndex - 1; 0 <= i && fLeft <= aPoints[i].X; i--)
            {
                fDataY = aPoints[i].Y;
                // A point inside the title's vertical range is an overlap.
                if (fTop <= fDataY && fDataY <= fBottom) return true;
                if (fDataY < fMin) fMin = fDataY;
                if (fMax < fDataY) fMax = fDataY;
                // Points that jump over the title also count. With the title spanning y 40 to 50,
                // points at 30 and then 60 give min 30 ≤ 40 and max 60 ≥ 50, so the line between
                // them crosses the title.
                if (fMin <= fTop && fBottom <= fMax) return true;
            }
            float fRight = fX + fWidth / 2f;
            int iCount = aPoints.Length;
            fMin = float.MaxValue;
            fMax = float.MinValue;
            // The running extremes restart for the right-hand scan.
            for (i = iIndex + 1; i < iCount && aPoints[i].X <= fRight; i++)
            {
                fDataY = aPoints[i].Y;
                if (fTop <= fDataY && fDataY <= fBottom) return true;
                if (fDataY < fMin) fMin = fDataY;
                if (fMax < fDataY) fMax = fDataY;
                if (fMin <= fTop && fBottom <= fMax) return true;
            }
            return false;
        }
        /// <summary>
        /// Removes candidate locations that are outside the graph area or overlap the series lines or points.
        /// </summary>
        private void RemoveLocationsOverlappingData(SeriesBaseXY series, TitleToIntervalUnion titleunion, PointFloat[] aPoints)
        {
            float fWidth = titleunion.Title.m_rectFTextMeasured.Width;
            float fHeight = titleunion.Title.m_rectFTextMeasured.Height;
            // Works on a copy and writes back only when something was removed. The caller
            // guarantees more than one candidate.
            List<PointFloat> list = new List<PointFloat>(titleunion.Intervals);
            // Remembered so that at least one candidate survives.
            PointFloat pnFirst = new PointFloat(list[0].X, list[0].Y);
            for (int iCount = list.Count, i = 0; i < iCount; i++)
            {
                RectangleF rect = new RectangleF(list[i].X - fWidth / 2f, list[i].Y - fHeight / 2f, fWidth, fHeight);
                // Candidates whose title rectangle lies wholly beyond a plot margin are removed
                // first.
                if (!IsBoundContainsRect(rect))
                {
                    list.RemoveAt(i);
                    iCount--;
                    i--;
                }
                else if (series is PointLineSeriesBase)
                {
                    PointLineSeriesBase pls = series as PointLineSeriesBase;
                    bool bRemoved = false;
                    // With the line visible, any segment that crosses or touches the rectangle
                    // removes the candidate.
                    if (pls.m_bLineVisible)
                    {
                        for (int iLast = aPoints.Length - 1, j = 0; j < iLast; j++)
                        {
                            if (LineIntersectsRectangle(rect, aPoints[j], aPoints[j + 1]))
                            {
                                list.RemoveAt(i);
                                iCount--;
                                i--;
                                bRemoved = true;
                                break;
                            }
                        }
                    }
                    // With point markers visible, a screen point inside the rectangle removes the
                    // candidate. The loop bound stops before the array's last point.
                    if (!bRemoved && pls.m_bPointsVisible)
                    {
                        for (int iLast = aPoints.Length - 1, j = 0; j < iLast; j++)
                        {
                            if (rect.Contains(aPoints[j].X, aPoints[j].Y))
                            {
                                list.RemoveAt(i);
                                iCount--;
                                i--;
                                break;
                            }
                        }
                    }
                }
                else if (series is LineCollection)
                {
                    LineCollection lines = series as LineCollection;
                    if (lines.m_bVisible)
                    {
                        // Line collections are tested segment by segment, over the start and end
                        // pairs at indices j and j + 1.
                        for (int iLast = aPoints.Length - 1, j = 0; j < iLast; j += 2)
                        {
                            if (LineIntersectsRectangle(rect, aPoints[j], aPoints[j + 1]))
                            {
                                list.RemoveAt(i);
                                iCount--;
                                i--;
                                break;
                            }
                        }
                    }
                }
            }
            // If every candidate was removed, the first is put back so the title still has a
            // location.
            if (list.Count < 1)
                list.Add(pnFirst);

            bool bLockTaken = false;
            try
            {
                Monitor.Enter(titleunion, ref bLockTaken);
                // The union's array is replaced under its lock only when the count changed; an
                // equal count means nothing was removed.
                if (list.Count != titleunion.Intervals.Length)
                    titleunion.Intervals = list.ToArray();
            }
            finally
            {
                if (bLockTaken) Monitor.Exit(titleunion);
            }
        }
        /// <summary>
        /// Tests a segment against a rectangle in screen space, with the rectangle's edges counting
        /// as inside.
        /// </summary>
        private bool LineIntersectsRectangle(RectangleF rect, PointFloat pn1, PointFloat pn2)
        {
            float fLeft = rect.Left;
            float fTop = rect.Top;
            float fRight = rect.Right;
            float fBottom = rect.Bottom;
            // Quick rejections apply when both endpoints lie beyond the same side.
            if (pn1.X < fLeft && pn2.X < fLeft) return false;
            if (fRight < pn1.X && fRight < pn2.X) return false;
            if (pn1.Y < fTop && pn2.Y < fTop) return false;
            if (fBottom < pn1.Y && fBottom < pn2.Y) return false;
            // An endpoint inside the rectangle is an intersection without further tests.
            if (fLeft <= pn1.X && pn1.X <= fRight && fTop <= pn1.Y && pn1.Y <= fBottom) return true;
            if (fLeft <= pn2.X && pn2.X <= fRight && fTop <= pn2.Y && pn2.Y <= fBottom) return true;

            PointFloat pnTopLeft = new PointFloat(fLeft, fTop);
            PointFloat pnTopRight = new PointFloat(fRight, fTop);
            PointFloat pnBottomLeft = new PointFloat(fLeft, fBottom);
            PointFloat pnBottomRight = new PointFloat(fRight, fBottom);
            PointFloat pnIntersection = default(PointFloat);
            PointFloat pnStart = new PointFloat(pn1.X, pn1.Y);
            PointFloat pnEnd = new PointFloat(pn2.X, pn2.Y);
            // Otherwise the segment must cross one of the four sides. A segment from (0, 5) to
            // (100, 5) against the rectangle x 40..60, y 0..10 has no endpoint inside but crosses
            // the left side, so it intersects.
            if (MathRoutines.LineSegmentsIntersect(pnTopLeft, pnTopRight, pnStart, pnEnd, out pnIntersection)) return true;
            if (MathRoutines.LineSegmentsIntersect(pnTopRight, pnBottomRight, pnStart, pnEnd, out pnIntersection)) return true;
            if (MathRoutines.LineSegmentsIntersect(pnBottomRight, pnBottomLeft, pnStart, pnEnd, out pnIntersection)) return true;
            if (MathRoutines.LineSegmentsIntersect(pnBottomLeft, pnTopLeft, pnStart, pnEnd, out pnIntersection)) return true;
            return false;
        }
        /// <summary>
        /// Returns false only when the rectangle lies wholly beyond one of the plot margins; a
        /// rectangle that is partly outside still passes.
        /// </summary>
        private bool IsBoundContainsRect(RectangleF rect)
        {
            ViewXY view = OwnerChart.m_viewXY;
            if (rect.Right < view.m_iMarginLeft) return false;
            if (rect.Bottom < view.m_iMarginTop) return false;
            if (OwnerChart.ControlHeight - view.m_iMarginBottom < rect.Top) return false;
            if (OwnerChart.ControlWidth - view.m_iMarginRight < rect.Left) return false;
            return true;
        }
        /// <summary>
        /// Plot bounds are inclusive on all four sides.
        /// </summary>
        private bool IsPointInBound(PointFloat pn)
        {
            ViewXY view = OwnerChart.m_viewXY;
            if (pn.X < view.m_iMarginLeft) return false;
            if (pn.Y < view.m_iMarginTop) return false;
            if (OwnerChart.ControlHeight - view.m_iMarginBottom < pn.Y) return false;
            if (OwnerChart.ControlWidth - view.m_iMarginRight < pn.X) return false;
            return true;
        }
        /// <summary>
        /// Builds the rectangle of candidate iIndex from the union's pixel location minus half the
        /// measured text size, truncated to whole pixels.
        /// </summary>
        private Rectangle GetTitleRectangle(TitleToIntervalUnion titleunion, int iIndex)
        {
            PointFloat pnLocation = titleunion.GetLocationInPixels(iIndex);
            int iLeft = (int)(pnLocation.X - titleunion.Title.m_rectFTextMeasured.Width / 2f);
            int iTop = (int)(pnLocation.Y - titleunion.Title.m_rectFTextMeasured.Height / 2f);
            return new Rectangle(iLeft, iTop, (int)titleunion.Title.m_rectFTextMeasured.Width, (int)titleunion.Title.m_rectFTextMeasured.Height);
        }
        /// <summary>
        /// Returns true, if we can leave locations as visible.
        /// </summary>
        /// <returns></returns>
        private bool NoNeedForLocationsList(TitleToIntervalUnion item)
        {
            #region Safe from locked titles
            // Auto-placed titles with a locked position are exempt once they have a point, but
            // only while automatic placement is enabled.
            bool bLockAutoPosition = false;

            SeriesTitle st = item.Title.m_titleRelated as SeriesTitle;
            PolygonSeriesTitle pst;
            if (st != null)
            {
                bLockAutoPosition = st.m_bAutoPlacement && st.m_bLockAutoPosition;
            }
            else if (item.Title.m_titleRelated is PolygonSeriesTitle)
            {
                pst = item.Title.m_titleRelated as PolygonSeriesTitle;
                bLockAutoPosition = pst.m_bAutoPlacement && pst.m_bLockAutoPosition;

            }
            if (m_bEnableSeriesTitleAutoPlacement)
            {
                if (bLockAutoPosition && !Double.IsNaN(item.Point.X))
                {
                    return true;
                }
            }
            #endregion

            // No stored candidates, or a changed render destination, means new candidates are
            // needed.
            if (item.Intervals == null) return false;
            if (OwnerChart.GDIDestination != m_prevGDIDestination) return false;
            bool bDivempty = false;
            try
            {
                Monitor.Enter(item, ref bDivempty);
                // The first candidate whose rectangle reaches into the plot becomes the location
                // and the selection. ValueIntervals is read at the same index, so it must be as
                // long as Intervals here.
                for (int i = item.Intervals.Length, j = 0; j < i; j++)
                {
                    Rectangle r = GetTitleRectangle(item, j);
                    if (IsBoundContainsRect(r))
                    {
                        item.Location = new PointDouble2D(item.ValueIntervals[j].X, item.ValueIntervals[j].Y);
                        item.Selected = j;
                        return true;
                    }
                }//for (int j=0; j<i; j++)
            }
            finally
            {
                if (bDivempty) Monitor.Exit(item);
            }
            return false;

        }
        /// <summary>
        /// Remove one title from optimization. You must refresh AutoLabelLocator manually.
        /// </summary>
        /// <param name="border"></param>
        internal void RemoveTitleFromOptimizer(BorderedFilledTitle border)
        {            
            // Removes the first union whose related title is the given one, disposing its draw
            // item and keeping the counter in step. This method takes no list lock.
            for (int i = 0; i < m_iCountListItems; i++)
            {
                if (m_listTitleUnions[i].Title.m_titleRelated == border)
                {
                    m_listTitleUnions[i].Title.Dispose();
                    m_listTitleUnions.RemoveAt(i);
                    m_iCountListItems--;
                    m_bRecalculate = true;
                    break;
                }
            }//for (int i = 0; i < m_iCountListItems; i++)
        }
        /// <summary>
        /// Updates color, font and text of a title and recalculates its locations, if font or text changed.
        /// </summary>
        /// <param name="seriestitle"></param>
        internal void UpdateTitleToOptimizer(SeriesTitle seriestitle)
        {
            //Search for the title information.
            for (int i = 0; i < m_iCountListItems; i++)
            {
                // Titles are matched by their related title. Colour is always copied; a font or
                // text change also rebuilds that title's candidates.
                if (m_listTitleUnions[i].Title.m_titleRelated == seriestitle)
                {
                    m_listTitleUnions[i].Title.m_color = seriestitle.m_color;
                    // The WinForms font is created on demand, so there is a font object to compare
                    // and copy.
                    if (seriestitle.m_font.m_fontWinforms == null) seriestitle.m_font.CreateWinformsFont();
                    // Fonts are compared by reference, so a new font object with the same settings
                    // still counts as a change.
                    bool bDataChanged = m_listTitleUnions[i].Title.m_font != seriestitle.m_font.m_fontWinforms || m_listTitleUnions[i].Title.m_strText != seriestitle.m_strTitleText;
                    m_listTitleUnions[i].Title.m_font = seriestitle.m_font.m_fontWinforms;
                    m_listTitleUnions[i].Title.m_strText = seriestitle.m_strTitleText;
                    // When only the colour changed, the candidates stay valid.
                    if (!bDataChanged) break;
                    // Rebuilds this title alone; the dirty flag is not set here.
                    OverlapOptimizedSingleLocation(m_listTitleUnions[i]);
                    break;
                }
            }//for (int i = 0; i < m_iCountListItems; i++)
        }
        #endregion
		#region Public methods
        public override string ToString()
        {
            // Returns an empty string for every instance.
            return "";
        }
		#endregion Public methods
		#region Public Properties
        /// <summary>
		/// Get/set automatic title placement.
		/// </summary>
        [DefaultValue(false)]
        [Description("Enable automatic series title placement.")]
		public bool Enabled
		{
			get
			{
                return m_bEnableSeriesTitleAutoPlacement;
			}
			set
			{
                // Each setter below stores the value and calls InvalidateParentProperty; only
                // CalculateMaxDistance also sets the dirty flag itself.
                m_bEnableSeriesTitleAutoPlacement = value;
                InvalidateParentProperty(this, this, 0, "");
            }
		}
        /// <summary>
        /// Get/set crossing point search.
        /// </summary>
        [DefaultValue(true)]
        [Description("Enable crossing point search. Disabling this increases performance, but decreases quality, if data seems to overlap visually.")]
        public bool SearchCrossingPoint
        {
            get
            {
                return m_bSearchCrossingPoint;
            }
            set
            {
                m_bSearchCrossingPoint = value;
                InvalidateParentProperty(this, this, 0, "");
            }
        }
        /// <summary>
        /// Get/set series data overlapping check.
        /// </summary>
        [DefaultValue(true)]
        [Description("Enable checking of label overlap with series data. Disabling this increases performance, but decreases quality.")]
        public bool CheckSeriesDataOverlapping
        {
            get
            {
                return m_bCheckSeriesDataOverlapping;
            }
            set
            {
                m_bCheckSeriesDataOverlapping = value;
                InvalidateParentProperty(this, this, 0, "");
            }
        }
        /// <summary>
        /// Get/set maximum number of location candidates for each individual title.
        /// </summary>
        [DefaultValue(typeof(uint), "50")]
        [Description("Maximum number of candidate locations for title. Reducing this would result faster location calculation.")]
        public uint MaxLocationCandidates
        {
            get
            {
                return m_uMaxLocationCandidates;
            }
            set
            {
                // Zero is ignored and the previous maximum is kept, though the parent is still
                // invalidated. A maximum of zero would make the thinning step divide by zero.
                if (0 < value) m_uMaxLocationCandidates = value;
                InvalidateParentProperty(this, this, 0, "");
            }
        }
        /// <summary>
        /// Get/set maximum distance calculation.
        /// </summary>
        [DefaultValue(true)]
        [Description("Enable auto location with maximum distance calculation. If not applied, speeds things up a bit.")]
        public bool CalculateMaxDistance
        {
            get
            {
                return m_bCalculateMaxDistance;
            }
            set
            {
                m_bCalculateMaxDistance = value;
                // Changing the ordering option needs a new pass, so the locator is marked dirty
                // directly.
                m_bRecalculate = true;
                InvalidateParentProperty(this, this, 0, "");
            }
        }
        
        /// <summary>
        /// Get/set use series title locations as shown on form.
        /// </summary>
        [DefaultValue(true)]
        [Description("Use series title locations as shown on form. May cause minor overlapping.")]
        public bool UseSeriesTitleLocationsFromForm
        {
            get
            {
                return m_bUseSeriesTitleLocationsFromForm;
            }
            set
            {
                m_bUseSeriesTitleLocationsFromForm = value;
                InvalidateParentProperty(this, this, 0, "");
            }
        }
        /// <summary>
        /// Reorders the candidate locations of one title so that the candidate farthest from other titles' candidates comes first.
        /// </summary>
        private void RecalculateMaxDistanceWorker(int i)
        {
            bool bDivempty = false;
            TitleToIntervalUnion titleunionToBeLocked = null;
            try
            {
                // Only this title's union is locked, and the other titles' candidate arrays are
                // read as they stand.
                Monitor.Enter(titleunionToBeLocked = m_listTitleUnions[i], ref bDivempty);
                TitleToIntervalUnion item = m_listTitleUnions[i];
                // Both arrays are needed, and they are reordered together so that their indices
                // stay aligned.
                if (item.Intervals != null && 0 < item.Intervals.Length && item.ValueIntervals != null)
                {
                    PointFloat[] aPixels = item.Intervals;
                    PointDouble2D[] aValues = item.ValueIntervals;
                    int iCount = aPixels.Length;
                    PointFloat[] aSortedPixels = new PointFloat[iCount];
                    PointDouble2D[] aSortedValues = new PointDouble2D[iCount];

                    //Remaining candidates as a circular linked list.
                    int[] aNext = new int[iCount];
                    // Back links let a chosen candidate be unlinked in constant time.
                    int[] aPrev = new int[iCount];
                    for (int j = 0; j < iCount; j++)
                    {
                        aNext[j] = j + 1;
                        aPrev[j] = j - 1;
                    }
                    // Closes the ring: the last candidate links forward to the first, and the
                    // first links back to the last.
                    aNext[iCount - 1] = 0;
                    aPrev[0] = iCount - 1;

                    // Stays -1 until a distance is measured; a single candidate skips the loop and
                    // keeps its order.
                    int iClosest = -1;
                    int iCurrent = 0;
                    // Slots fill from the back. Each round picks, among the remaining candidates,
                    // the one with the smallest squared distance to any candidate of another title
                    // and puts it in the current slot, so candidates close to other titles end up
                    // last.
                    for (int iSlot = iCount - 1; 0 < iSlot; iSlot--)
                    {
                        float fMinDistance = float.MaxValue;
                        // Every remaining candidate is compared with every candidate of every
                        // other title that has candidates.
                        for (int k = 0; k < m_iCountListItems; k++)
                        {
                            if (i != k && m_listTitleUnions[k].Intervals != null)
                            {
                                foreach (PointFloat pnOther in m_listTitleUnions[k].Intervals)
                                {
                                    int iStart = iCurrent;
                                    // One full lap of the ring from iCurrent returns to it,
                                    // visiting each remaining candidate once.
                                    do
                                    {
                                        float fDx = pnOther.X - aPixels[iCurrent].X;
                                        float fDy = pnOther.Y - aPixels[iCurrent].Y;
                                        float fDistance = fDx * fDx + fDy * fDy;
                                        if (fDistance < fMinDistance)
                                        {
                                            iClosest = iCurrent;
                                            fMinDistance = fDistance;
                                        }
                                        iCurrent = aNext[iCurrent];
                                    } while (iCurrent != iStart);
                                }
                            }
                        }
                        // When no other title has candidates, nothing is found in the first round
                        // and the order stays as it was.
                        if (iClosest == -1) break;

                        aSortedPixels[iSlot] = aPixels[iClosest];
                        aSortedValues[iSlot] = aValues[iClosest];
                        // In the last round the choice is not unlinked; slot 0 is filled after the
                        // loop.
                        if (1 < iSlot)
                        {
                            int iNext = aNext[iClosest];
                            int iPrev = aPrev[iClosest];
                            aNext[iPrev] = iNext;
                            aPrev[iNext] = iPrev;
                        }
                        // The next lap starts from the successor, which is still in the ring even
                        // when the candidate just unlinked was iCurrent.
                        iCurrent = aNext[iCurrent];
                    }
                    if (iClosest != -1)
                    {
                        // Example: this title has candidates at X 0, 50 and 100, and another title
                        // has one at 110. Round one puts 100 in slot 2, round two puts 50 in slot
                        // 1, and slot 0 receives 0, giving 0, 50, 100.
                        aSortedPixels[0] = aPixels[iCurrent];
                        aSortedValues[0] = aValues[iCurrent];
                        item.Intervals = aSortedPixels;
                        item.ValueIntervals = aSortedValues;
                    }
                }
            }
            finally
            {
                if (bDivempty) Monitor.Exit(titleunionToBeLocked);
            }
        }
        #endregion Public Properties
        #region Private static methods

        /// <summary>
        /// Write title information to output parameters.
        /// </summary>
        /// <param name="bordered"></param>
        /// <param name="titleBordered"></param>
        /// <param name="bLockAutoPosition"></param>
        /// <param name="xgOffsetInPixels"></param>
        private static void GetTitleInformation(BatchTextDrawItem bordered, out BorderedFilledTitle titleBordered,
			out bool bLockAutoPosition, out TitleOffset xgOffsetInPixels)
        {
            // The outputs default to null, false and a default offset when the related object is
            // none of the listed types.
            titleBordered = null;
            bLockAutoPosition = false;
            xgOffsetInPixels = default(TitleOffset);
            // Types are tested in this order, so a related object that is a PointLineSeriesBase
            // takes the first branch.
            if (bordered.m_objectRelated is PointLineSeriesBase)
            {
                SeriesTitle st = (bordered.m_objectRelated as PointLineSeriesBase).m_title;
                titleBordered = st;
                xgOffsetInPixels = st.OffsetInPixels;
                bLockAutoPosition = st.m_bLockAutoPosition;
            }
            else if (bordered.m_objectRelated is FreeformPointLineSeries)
            {
                SeriesTitle st = (bordered.m_objectRelated as FreeformPointLineSeries).m_title;
                titleBordered = st;
                bLockAutoPosition = st.m_bLockAutoPosition;
                xgOffsetInPixels = st.OffsetInPixels;

                titleBordered = (bordered.m_objectRelated as FreeformPointLineSeries).m_title;
            }
            else if (bordered.m_objectRelated is BarSeries)
            {
                SeriesTitle st = (bordered.m_objectRelated as BarSeries).m_title;
                titleBordered = st;
                bLockAutoPosition = st.m_bLockAutoPosition;
                xgOffsetInPixels = st.OffsetInPixels;
                titleBordered = (bordered.m_objectRelated as BarSeries).m_title;
            }
            else if (bordered.m_objectRelated is PolygonSeries)
            {
                PolygonSeriesTitle pst = (bordered.m_objectRelated as PolygonSeries).m_title;
                titleBordered = pst;
                bLockAutoPosition = pst.m_bLockAutoPosition;
                xgOffsetInPixels = pst.OffsetInPixels;
                titleBordered = (bordered.m_objectRelated as PolygonSeries).m_title;
            }
            else if (bordered.m_objectRelated is ConstantLine)
            {
                SeriesTitle st = (bordered.m_objectRelated as ConstantLine).m_title;
                titleBordered = st;
                bLockAutoPosition = st.m_bLockAutoPosition;
                xgOffsetInPixels = st.OffsetInPixels;
                titleBordered = (bordered.m_objectRelated as ConstantLine).m_title;
            }
            else if (bordered.m_objectRelated is Band)
            {
                SeriesTitle st = (bordered.m_objectRelated as Band).m_title;
                titleBordered = st;
                bLockAutoPosition = st.m_bLockAutoPosition;
                xgOffsetInPixels = st.OffsetInPixels;
                titleBordered = (bordered.m_objectRelated as Band).m_title;
            }
            else if (bordered.m_objectRelated is LineCollection)
            {
                SeriesTitle st = (bordered.m_objectRelated as LineCollection).m_title;
                titleBordered = st;
                bLockAutoPosition = (bordered.m_objectRelated as LineCollection).m_title.m_bLockAutoPosition;
                xgOffsetInPixels = st.OffsetInPixels;
                titleBordered = (bordered.m_objectRelated as LineCollection).m_title;
            }
        }
        #region Optimizer titles.
        /// <summary>
        /// Draws locator titles with GDI+.
        /// </summary>
        internal void DrawTitlesGDIPlus()
        {
            // Nothing is drawn without the chart, its XY view and its renderer.
            if (OwnerChart == null || OwnerChart.m_viewXY == null || OwnerChart.m_rd == null) return;

            // Shadows and texts are collected for one batch draw after the loop. Fills are drawn
            // immediately inside the loop, so all fills are issued before any text.
            List<BatchTextDrawItem> list = new List<BatchTextDrawItem>(m_iCountListItems);
            RectangleF rectTemp = default(RectangleF);

            // The view's first X and Y axes serve for titles whose related object has no axes.
            AxisX XAxisTempDef = null;
            AxisY YAxisTempDef = null;
            if (OwnerChart.m_viewXY.m_listXAxes != null && 0 < OwnerChart.m_viewXY.m_listXAxes.Count)
                XAxisTempDef = OwnerChart.m_viewXY.m_listXAxes[0];
            if (OwnerChart.m_viewXY.m_listYAxes != null && 0 < OwnerChart.m_viewXY.m_listYAxes.Count)
                YAxisTempDef = OwnerChart.m_viewXY.m_listYAxes[0];

            // These working axes carry over from title to title; each title below sets them again.
            AxisX XAxisTempDefFIRST = XAxisTempDef;
            AxisY YAxisTempDefFIRST = YAxisTempDef;

            for (int i = 0; i < m_iCountListItems; i++)
            {
                TitleToIntervalUnion item = m_listTitleUnions[i];
                // A title with neither pixel nor value candidates is not drawn.
                if (((item.Intervals != null) && (1 <= item.Intervals.Length)) ||
                    ((item.ValueIntervals != null) && (1 <= item.ValueIntervals.Length)))
                {
                    BatchTextDrawItem textdrawitem = item.Title;
                    BorderedFilledTitle titleBordered;
                    bool bLockAutoPosition;
                    TitleOffset xgOffset;
                    GetTitleInformation(textdrawitem, out titleBordered, out bLockAutoPosition, out xgOffset);
                    // A title whose position is locked is not drawn by this method.
                    if (bLockAutoPosition) continue;

                    // The axes of the related series or line collection are used to convert the
                    // drawn location back to values; other objects fall back to the first axes.
                    if (titleBordered.m_relatedObject is SeriesBaseXY)
                    {
                        SeriesBaseXY seriesTemp = titleBordered.m_relatedObject as SeriesBaseXY;
                        XAxisTempDefFIRST = seriesTemp.XAxis;
                        YAxisTempDefFIRST = seriesTemp.YAxis;
                    }
                    else if (titleBordered.m_relatedObject is LineCollection)
                    {
                        LineCollection seriesTemp = titleBordered.m_relatedObject as LineCollection;
                        XAxisTempDefFIRST = seriesTemp.XAxis;
                        YAxisTempDefFIRST = seriesTemp.YAxis;
                    }
                    else
                    {
                        XAxisTempDefFIRST = XAxisTempDef;
                        YAxisTempDefFIRST = YAxisTempDef;
                    }

                    PointFloat pntCurrentLocationInControlCoordTEMP;
                    // A fixed-location title uses its stored location plus offset; any other title
                    // takes the union's current pixel location.
                    if (titleBordered.UsesFixedLocation)
                    {
                        pntCurrentLocationInControlCoordTEMP = new PointFloat((float)(titleBordered.m_dLocationX + titleBordered.m_dOffsetX), (float)(titleBordered.m_dLocationY + titleBordered.m_dOffsetY));
                    }
                    else
                    {
                        bool bLockTaken = false;
                        try
                        {
                            Monitor.Enter(item, ref bLockTaken);
                            // Read under the union lock, so the candidate arrays cannot be swapped
                            // while the fallback search walks them.
                            pntCurrentLocationInControlCoordTEMP = item.GetLocationInPixels();
                            int j = 0;
                            if (item.ValueIntervals != null)
                            {
                                // If the current location is outside the plot, candidates are
                                // tried in order until one lies inside. If none does, the last one
                                // tried is used.
                                for (int iCount = item.ValueIntervals.Length; !IsPointInBound(pntCurrentLocationInControlCoordTEMP) && j < iCount; j++)
                                    pntCurrentLocationInControlCoordTEMP = item.GetLocationInPixels(j);
                            }
                        }
                        finally
                        {
                            if (bLockTaken) Monitor.Exit(item);
                        }
                    }

                    // The drawn location is written back to the union as axis values, clamped at
                    // each axis minimum. Form-location mode and the NaN checks read this point on
                    // later passes.
                    if (YAxisTempDefFIRST != null && XAxisTempDefFIRST != null)
                    {//Update Title's absolute location.
                        double dx, dy;
                        XAxisTempDefFIRST.CoordToValue((int)pntCurrentLocationInControlCoordTEMP.X, out dx, false, true);
                        if (dx < XAxisTempDefFIRST.m_dMinimum) dx = XAxisTempDefFIRST.m_dMinimum;
                        YAxisTempDefFIRST.CoordToValue(pntCurrentLocationInControlCoordTEMP.Y, out dy, true);
                        if (dy < YAxisTempDefFIRST.m_dMinimum) dy = YAxisTempDefFIRST.m_dMinimum;
                        item.Point = new PointDouble2D(dx, dy);
                    }

                    // Outside the plot nothing is drawn for the title, though its point has
                    // already been written back.
                    if (IsPointInBound(pntCurrentLocationInControlCoordTEMP))
                    {
                        // The draw item is centred on the location and uses the title's related
                        // objects, text, font, colour and angle.
                        BatchTextDrawItem tempdrawitemTEMP = new BatchTextDrawItem(
                            textdrawitem.m_objectRelated,
                            textdrawitem.m_titleRelated,
                            textdrawitem.m_strText,

                            pntCurrentLocationInControlCoordTEMP,
                            textdrawitem.m_font,
                            textdrawitem.m_color,
                            Alignment.AlignCenter,
                            Alignment.AlignCenter,
                            textdrawitem.m_dAngle,
                            ref rectTemp);

                        // Only a title whose rectangle reaches into the plot is drawn and gets its
                        // draw and border rectangles updated; IntersectsWithTextItem reads
                        // m_rectDraw of related titles.
                        RectangleF rTEMP = new RectangleF((pntCurrentLocationInControlCoordTEMP.X - textdrawitem.m_rectFTextMeasured.Width / 2.0f), (pntCurrentLocationInControlCoordTEMP.Y - textdrawitem.m_rectFTextMeasured.Height / 2.0f), textdrawitem.m_rectFTextMeasured.Width, textdrawitem.m_rectFTextMeasured.Height);
                        if (IsBoundContainsRect(rTEMP))
                        {
                            // Shadow items are added to the batch before the text item.
                            list.AddRange(titleBordered.m_shadow.GetShadowArray(tempdrawitemTEMP));
                            list.Add(tempdrawitemTEMP);

                            titleBordered.m_rectDraw = new System.Drawing.Rectangle((int)rTEMP.Left, (int)rTEMP.Top, (int)rTEMP.Width, (int)rTEMP.Height);
                            titleBordered.m_rectBorder = titleBordered.m_rectDraw;

                            // The title under the mouse gets the colour the chart returns for it.
                            if (OwnerChart.m_viewXY.MouseInteraction.Item == titleBordered)
                            {
                                tempdrawitemTEMP.m_color = OwnerChart.FindColor(titleBordered);
                            }

                            // A fill is drawn only when the title has a fill style other than
                            // None, clipped to the view's graph area and rotated with the title.
                            if (titleBordered.m_fill != null && titleBordered.m_fill.m_enumStyle != RectFillStyle.None)
                            {
                                OwnerChart.DrawFillRect(rTEMP, new PointFloat(0.5f, 0.5f), titleBordered.m_fill, true, (RectangleF)OwnerChart.m_viewXY.GraphArea, titleBordered.m_dAngle,
                                    titleBordered.m_border.m_style, titleBordered.m_border.m_fWidth, titleBordered.m_border.m_color1, titleBordered.m_border.m_color2, false);
                            }
                        }
                    }
                }
            }//for (int i = 0; i < m_iCountListItems; i++)
            // All collected texts are drawn in one batch and appended to the view's string list;
            // the local list is then passed to ClearResourcesAndDisposeList.
            OwnerChart.m_rd.DrawRotatedStringBatch(list, false);

            OwnerChart.m_viewXY.m_listStrings.AddRange(list);

            //clear out items
            ExtensionsClass.ClearResourcesAndDisposeList<BatchTextDrawItem>(list);
        }

        /// <summary>
        /// Draws locator titles with the Direct2D renderer.
        /// </summary>
        internal void DrawTitlesD2DRenderer()
        {
            // Direct2D counterpart. Texts are handed to the renderer as string preparations, no
            // location is written back, and the draw rectangles are not updated.
            List<BatchTextDrawItem> list = new List<BatchTextDrawItem>(m_iCountListItems);
            RectangleF rectTemp = default(RectangleF);

            // The view's first axes are the defaults for titles whose related object brings no
            // axes.
            AxisX x = null;
            AxisY y = null;
            if (OwnerChart.m_viewXY.m_listXAxes != null && 0 < OwnerChart.m_viewXY.m_listXAxes.Count)
                x = OwnerChart.m_viewXY.m_listXAxes[0];
            if (OwnerChart.m_viewXY.m_listYAxes != null && 0 < OwnerChart.m_viewXY.m_listYAxes.Count)
                y = OwnerChart.m_viewXY.m_listYAxes[0];
            AxisX XAxisTempDefFIRST = x;
            AxisY YAxisTempDefFIRST = y;

            for (int i = 0; i < m_iCountListItems; i++)
            {
                TitleToIntervalUnion item = m_listTitleUnions[i];
                // Only titles with pixel candidates are drawn here.
                if ((item.Intervals != null) && (1 <= item.Intervals.Length))
                {
                    // The union's current pixel location is the default; the branches below may
                    // replace it.
                    PointFloat pntCurrentLocationInControlCoordTEMP = item.GetLocationInPixels();
                    BatchTextDrawItem textdrawitem = item.Title;
                    BorderedFilledTitle titleBordered = null;
                    bool bLockAutoPosition;
                    TitleOffset xgOffset;
                    GetTitleInformation(textdrawitem, out titleBordered, out bLockAutoPosition, out xgOffset);
                    if (bLockAutoPosition) continue;

                    if (titleBordered.m_relatedObject is SeriesBaseXY)
                    {
                        SeriesBaseXY seriesTemp = titleBordered.m_relatedObject as SeriesBaseXY;
                        XAxisTempDefFIRST = seriesTemp.XAxis;
                        YAxisTempDefFIRST = seriesTemp.YAxis;
                    }
                    else if (titleBordered.m_relatedObject is LineCollection)
                    {
                        LineCollection seriesTemp = titleBordered.m_relatedObject as LineCollection;
                        XAxisTempDefFIRST = seriesTemp.XAxis;
                        YAxisTempDefFIRST = seriesTemp.YAxis;
                    }
                    else if (titleBordered.m_relatedObject is AxisY)
                    {
                        // An axis-related title replaces only the matching axis and keeps the
                        // other one from the previous title or from the defaults.
                        YAxisTempDefFIRST = titleBordered.m_relatedObject as AxisY;
                    }
                    else if (titleBordered.m_relatedObject is AxisX)
                    {
                        XAxisTempDefFIRST = titleBordered.m_relatedObject as AxisX;
                    }
                    else
                    {
                        XAxisTempDefFIRST = x;
                        YAxisTempDefFIRST = y;
                    }

                    if (XAxisTempDefFIRST != null && YAxisTempDefFIRST != null)
                    {
                        // In form-location mode, a stored point with real X and Y is converted to
                        // pixels through the chosen axes; otherwise a fixed-location title uses
                        // its location coordinate.
                        if (m_bUseSeriesTitleLocationsFromForm && !double.IsNaN(item.Point.X) && !double.IsNaN(item.Point.Y))
                        {
                            pntCurrentLocationInControlCoordTEMP = new PointFloat(XAxisTempDefFIRST.ValueToCoord(item.Point.X, true), YAxisTempDefFIRST.InverseTransformValueFromIndependentAxisSegments(item.Point.Y));
                        }
                        else if (titleBordered.UsesFixedLocation)
                        {
                            pntCurrentLocationInControlCoordTEMP = new PointFloat(
                                XAxisTempDefFIRST.ValueToCoord(titleBordered.LocationCoord.X, true),
                                YAxisTempDefFIRST.InverseTransformValueFromIndependentAxisSegments(titleBordered.LocationCoord.Y));
                        }
                    }

                    // A title is drawn only when its centre is inside the plot; unlike the GDI+
                    // path, its rectangle is not tested.
                    if (IsPointInBound(pntCurrentLocationInControlCoordTEMP))
                    {
                        BatchTextDrawItem tempdrawitemTEMP = new BatchTextDrawItem(
                            textdrawitem.m_objectRelated,
                            textdrawitem.m_titleRelated,
                            textdrawitem.m_strText,

                            pntCurrentLocationInControlCoordTEMP,
                            textdrawitem.m_font,
                            textdrawitem.m_color,
                            Alignment.AlignCenter,
                            Alignment.AlignCenter,
                            textdrawitem.m_dAngle,
                            ref rectTemp);
                        // Shadow items go into the list ahead of the text item.
                        list.AddRange(titleBordered.m_shadow.GetShadowArray(tempdrawitemTEMP));
                        list.Add(tempdrawitemTEMP);

                        RectangleF rTEMP = new RectangleF((pntCurrentLocationInControlCoordTEMP.X - textdrawitem.m_rectFTextMeasured.Width / 2.0f), (pntCurrentLocationInControlCoordTEMP.Y - textdrawitem.m_rectFTextMeasured.Height / 2.0f), textdrawitem.m_rectFTextMeasured.Width, textdrawitem.m_rectFTextMeasured.Height);
                        // Fills go straight to the Direct2D fill call, while texts are collected.
                        if (titleBordered.m_fill != null && titleBordered.m_fill.m_enumStyle != RectFillStyle.None)
                        {
                            OwnerChart.FillRectD2D(rTEMP, new PointFloat(0.5f, 0.5f), titleBordered.m_fill, true, (RectangleF)OwnerChart.m_viewXY.GraphArea, titleBordered.m_dAngle,
                                titleBordered.m_border.m_style, titleBordered.m_border.m_fWidth, titleBordered.m_border.m_color1, titleBordered.m_border.m_color2);
                        }
                    }
                }
            }//for (int i = 0; i < m_iCountListItems; i++)
            // Texts are queued with the renderer, and the local list is then passed to
            // ClearResourcesAndDisposeList.
            OwnerChart.D2DRenderer.AddStringPreparations(list);

            ExtensionsClass.ClearResourcesAndDisposeList<BatchTextDrawItem>(list);
        }
        #endregion
        #endregion

        #region The view's names
        // The XY view (011 and 025 partials) calls the locator under these names; each is one of the steps above.

        /// <summary>Label positions are to be worked out again (at the next drawing).</summary>
        internal void PIE()
        {
            // Calls Reset: candidates are cleared only when form locations are off, and the
            // locator is marked dirty in either case.
            Reset();
        }

        internal void UpdateLabels()
        {
            // Same effect as PIE.
            Reset();
        }

        internal void obqjg()
        {
            // Another route to Reset with the same effect.
            Reset();
        }

        internal void SetHintsDirty()
        {
            // Marks the locator dirty through Reset.
            Reset();
        }

        internal void ResetState()
        {
            // Marks the locator dirty through Reset.
            Reset();
        }

        internal void RestoreDefaultsLazy()
        {
            // Marks the locator dirty through Reset.
            Reset();
        }

        /// <summary>The titles are dropped and placed again from their defaults (draw data freed, series count changed).</summary>
        internal void QIE()
        {
            // Disposes all titles and starts again from an empty list; fixed texts stay
            // registered.
            ClearListAndAllocateNew();
        }

        internal void TitleProperties_Restore()
        {
            // The same full reset as QIE.
            ClearListAndAllocateNew();
        }

        /// <summary>A series title is placed by the locator again.</summary>
        internal void ConstructTitles(SeriesTitle title)
        {
            // Colour, font and text are copied from the series title, and a font or text change
            // rebuilds that title's candidates at once.
            UpdateTitleToOptimizer(title);
        }

        /// <summary>A title leaves the locator (hidden series, or before it is placed again).</summary>
        internal void YJE(BorderedFilledTitle title)
        {
            // Removes without taking the list lock, and marks the locator dirty only when a
            // matching title was found.
            RemoveTitleFromOptimizer(title);
        }

        /// <summary>A line series' points are kept for the title placement (titles avoid them).</summary>
        internal void VIE(PointLineSeriesBase series)
        {
            // Stores the series' screen points without marking the locator dirty.
            AddGDIpointData(series);
        }

        /// <summary>A series title the user places is no longer moved by the locator.</summary>
        internal void DisableSeriesTitle(SeriesTitle title)
        {
            // The same removal as YJE; nothing happens when the title is not registered.
            RemoveTitleFromOptimizer(title);
        }

        /// <summary>A title is placed by the locator (its union is kept on the title between frames).</summary>
        internal void TIE(TitleToIntervalUnion titleunion)
        {
            // A union whose related object is already registered only updates that title's
            // location.
            AddTitleToOptimizer(titleunion);
        }

        internal void AddTitleV3(TitleToIntervalUnion titleunion)
        {
            // Same registration as TIE.
            AddTitleToOptimizer(titleunion);
        }

        internal void AddAutomaticTitle(TitleToIntervalUnion titleunion)
        {
            // Same registration as TIE.
            AddTitleToOptimizer(titleunion);
        }

        /// <summary>A title drawn where it is: the placed titles avoid it.</summary>
        internal void UIE(BatchTextDrawItem item)
        {
            // Appends without the list lock. The item is released later by ClearNonMovableList,
            // ClearListByRelatedObjAndAllocateNew or Dispose.
            AddNonMovableTextDrawItem(item);
        }

        internal void UIE(List<BatchTextDrawItem> items)
        {
            // A null or empty list is ignored.
            AddNonMovableTextDrawItems(items);
        }

        internal void AddTitle(BatchTextDrawItem item)
        {
            // Same as UIE for a single item.
            AddNonMovableTextDrawItem(item);
        }

        internal void AddItem(BatchTextDrawItem item)
        {
            // Same as UIE for a single item.
            AddNonMovableTextDrawItem(item);
        }

        /// <summary>A hidden series' title leaves the locator.</summary>
        internal void FreeTitleSpace(BorderedFilledTitle title)
        {
            // The same removal as YJE.
            RemoveTitleFromOptimizer(title);
        }
        #endregion
    }
}
