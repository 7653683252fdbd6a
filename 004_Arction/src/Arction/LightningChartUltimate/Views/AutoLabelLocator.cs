/*
 * Chooses on-screen positions for series titles in an XY view and draws them. Titles are
 * registered as entries in m_lrLocator. When a recalculation is flagged, CalculateLocations builds
 * candidate screen points for each entry from its series data or from the shape of its bars,
 * polygon, constant line or band, using worker threads. It then drops candidates that hit fixed
 * titles, series data or series crossings, converts the rest to axis values, can reorder them so
 * the one farthest from other entries comes first, and moves overlapping titles to the first free
 * candidate. DrawSeriesTitles or DrawSeriesTitles_GDI later turn each entry's chosen point into
 * text draw items. The entry list with its count, the non-movable list, the overlap dictionary and
 * the m_bRecalculate flag are shared by all these steps.
 */
using System;
using System.Runtime.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Collections.Generic;
using System.Threading;

using Arction.LightningChartUltimate.TypeConverters;
using Arction.LightningChartUltimate.SeriesXY;
using Arction.LightningChartUltimate.Titles;
using Arction.LightningChartUltimate.Views.ViewXY;
using Arction.LightningChartUltimate.Axes;

namespace Arction.LightningChartUltimate.Views
{
    /// <summary>
    /// Automatic title location by simulating annealing
    /// </summary>
    [Serializable]
    [Description("Automatic titles placement."), TypeConverter(typeof(GeneralTypeConverter))]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class AutoLabelLocator : IChartNode
    {
        /// <summary>
        /// Index range handed to one worker thread. StartIndex is the first entry of the slice and
        /// EndIndex is StartIndex plus the slice's count. The thread bodies clamp EndIndex to the
        /// last entry and then loop up to it inclusively.
        /// </summary>
        struct LC
        {
            public LC(int startIndex, int endIndex)
            {
                this.StartIndex = startIndex;
                this.EndIndex = endIndex;
            } public int StartIndex;
            public int EndIndex;
        }

        #region fields

        /// <summary>
        /// Entries being placed, one per title. It is not serialized, so SetSubNodeOwners recreates
        /// it through Init after deserialization. The list object also serves as the lock for
        /// CalculateLocations and for the add and clear methods.
        /// </summary>
        [NonSerialized]
        internal List<A.LD> m_lrLocator;
        /// <summary>
        /// Dirty flag that makes the next CalculateLocations rerun the placement steps. Only
        /// CalculateLocations clears it. It starts true, so the first call that has a chart
        /// computes locations.
        /// </summary>
        internal bool m_bRecalculate = true;
        /// <summary>
        /// Number of entries in m_lrLocator. Every loop uses this count rather than the list's
        /// Count, so any code that adds or removes entries must change both together.
        /// </summary>
        private int m_iCountListItems = 0;

        private bool m_bSearchCrossingPoint = true;
        private bool m_bCheckSeriesDataOverlapping = true;

        /// <summary>
        /// Upper bound used to thin each entry's candidate list in
        /// Preprocess_Thread_LocationDataPart. The setter refuses zero.
        /// </summary>
        private uint m_uMaxLocationCandidates = 50;
        private bool m_bCalculateMaxDistance = true;

        /// <summary>
        /// When true and the chart renders through GDI, CheckIfValuePointIsSuitable accepts stored
        /// locations without testing geometry, and DrawSeriesTitles_GDI maps the stored axis values
        /// back to the screen.
        /// </summary>
        internal bool m_bUseSeriesTitleLocationsFromForm = true;

        /// <summary>
        /// Fixed titles that candidates must not overlap, with their count kept separately. Neither
        /// is locked by the list lock.
        /// </summary>
        [NonSerialized] private List<BatchTextDrawItem> m_listNonMovableItems;
        private int m_iCountNonMovableItems = 0;

        /// <summary>
        /// Screen coordinates of point-line series data, keyed by series. They feed the
        /// data-overlap and crossing-point filters. Every reset clears this, and candidate
        /// generation for point-line series refills it from worker threads.
        /// </summary>
        [NonSerialized] private Dictionary<PointLineSeriesBase, PointFloat[]> m_dictionaryOverlap;

        /// <summary>
        /// When true, CalculateLocations rebuilds candidate points even if the current ones still
        /// fit.
        /// </summary>
        internal bool m_bXAxisScrolling = false;

        [NonSerialized]
        internal IChartNode m_ownerNode;
        [NonSerialized]
        internal LightningChartUltimate m_lcUltimate;
        internal bool m_bEnableSeriesTitleAutoPlacement = false;

        /// <summary>
        /// Render destination recorded at the end of the last CalculateLocations. A switch from
        /// A.TG.GDI to any other destination forces a full rebuild.
        /// </summary>
        internal A.TG m_prevGDIDestination;

        #endregion fields

        #region constructors

        public AutoLabelLocator()
        {
            Init();
        }//public AutoLabelLocator()
        /// <summary>
        /// Stores the view as owner and takes its chart reference, which placement and drawing
        /// need. The parameterless constructor leaves both null until SetSubNodeOwners supplies an
        /// owner.
        /// </summary>
        public AutoLabelLocator(ViewXY.ViewXY owner)
        {
            m_ownerNode = owner;
            m_lcUltimate = owner.m_lcUltimate;

            Init();
        }//public AutoLabelLocator(ViewXY owner)

        /// <summary>
        /// Creates the three non-serialized collections. It is called from both constructors and
        /// from SetSubNodeOwners when deserialization left them null.
        /// </summary>
        private void Init() 
        { 
            m_lrLocator = new List<A.LD>(50);
            m_listNonMovableItems = new List<BatchTextDrawItem>(0);
            m_dictionaryOverlap = new Dictionary<PointLineSeriesBase, PointFloat[]>(20);
        }//private void Init() 

        #endregion constructors

        #region properties

        /// <summary>
        /// Enable automatic title placement
        /// </summary>
        [Description("Enable automatic series title placement."), DefaultValue(false)]
        public bool Enabled
        {
            get
            {
                return m_bEnableSeriesTitleAutoPlacement;
            }
            set
            {
                m_bEnableSeriesTitleAutoPlacement = value;
                // Only notifies the owner chain. Unlike CalculateMaxDistance, this setter does not
                // set m_bRecalculate.
                ChildPropertyChanged(this, this, 0, "");
            }
        }//public bool Enabled

        /// <summary>
        /// Enable searching of crossing points from series data. Improves performance, but decreases quality.
        /// Can be disabled if not needed.
        /// </summary>
        [DefaultValue(true), Description("Enable crossing point search. Disabling this increases performance, but decreases quality, if data seems to overlap visually.")]
        public bool SearchCrossingPoint
        {
            get
            {
                return m_bSearchCrossingPoint;
            }
            set
            {
                m_bSearchCrossingPoint = value;
                ChildPropertyChanged(this, this, 0, "");
            }
        }//public bool SearchCrossingPoint

        /// <summary>
        /// Enable checking of label overlap with series data. Improves performance, but decreases quality.
        /// Can be disabled if not needed.
        /// </summary>
        [DefaultValue(true), Description("Enable checking of label overlap with series data. Disabling this increases performance, but decreases quality.")]
        public bool CheckSeriesDataOverlapping
        {
            get
            {
                return m_bCheckSeriesDataOverlapping;
            }
            set
            {
                m_bCheckSeriesDataOverlapping = value;
                ChildPropertyChanged(this, this, 0, "");
            }
        }//public bool CheckSeriesDataOverlapping

        /// <summary>
        /// Maximum number of screen locations examined as location candidates.
        /// Default is 50.
        /// Reducing this would result faster label location calculation.
        /// </summary>
        [DefaultValue(typeof(uint), "50"), Description("Maximum number of candidate locations for title. Reducing this would result faster location calculation.")]
        public uint MaxLocationCandidates
        {
            get
            {
                return m_uMaxLocationCandidates;
            }
            set
            {
                // A value of zero is ignored and the old maximum kept, but the owner is still
                // notified.
                if (0 < value)
                    m_uMaxLocationCandidates = value;

                ChildPropertyChanged(this, this, 0, "");
            }
        }//public uint MaxLocationCandidates

        /// <summary>
        /// Enable auto location with maximum distance calculation. If not applied, speeds things up a bit.
        /// </summary>
        [Description("Enable auto location with maximum distance calculation. If not applied, speeds things up a bit."), DefaultValue(true)]
        public bool CalculateMaxDistance 
        {
            get
            {
                return m_bCalculateMaxDistance;
            }

            set
            {
                m_bCalculateMaxDistance = value;
                // Whether candidates are reordered by distance changes the chosen locations, so
                // the next CalculateLocations reruns the placement.
                m_bRecalculate = true;
                ChildPropertyChanged(this, this, 0, "");
            }
        }//public bool CalculateMaxDistance 

        /// <summary>
        /// Use title locations as shown on the form. Improves performance by not doing any calculations.
        /// </summary>
        [Description("Use series title locations as shown on form. May cause minor overlapping."), DefaultValue(true)]
        public bool UseSeriesTitleLocationsFromForm 
        {
            get
            {
                return m_bUseSeriesTitleLocationsFromForm;
            }

            set
            {
                // This switch changes how CheckIfValuePointIsSuitable, FindLocationCandidates and
                // DrawSeriesTitles_GDI behave under GDI rendering. The setter does not flag a
                // recalculation.
                m_bUseSeriesTitleLocationsFromForm = value;
                ChildPropertyChanged(this, this, 0, "");
            }
        }//public bool UseSeriesTitleLocationsFromForm 

        #endregion public properties


        #region memberfunctions

        /// <summary>
        /// Set subnode owners.
        /// </summary>        
        [OnDeserialized()]
        protected void OnDeserialized(StreamingContext context) {SetSubNodeOwners(this);}

        /// <summary>
        /// Called when child node property has changed.
        /// </summary>
        [Description("Child property has changed.")]
        public virtual void ChildPropertyChanged(object relayer, object source, uint flags, string param)
        {
            // Relays the change upward with this locator as the relayer. With no owner, the
            // notification is dropped.
            if (m_ownerNode != null)
                m_ownerNode.ChildPropertyChanged(this, source, flags, param);
        }//public virtual void ChildPropertyChanged(object relayer, object source, uint flags, string param)

        /// <summary>
        /// Sets owner for child nodes. Reimplemented from IChartNode.
        /// </summary>
        [Description("Set subnode owners.")]
        public bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool bRet = false;
            // Non-serialized collections come back null after deserialization, so they are
            // recreated before anything else.
            if (m_lrLocator == null)
                Init();

            // When the locator itself is passed, as OnDeserialized does, only the recreation above
            // takes place.
            if (ownerNode != this)
            {
                // An owner is adopted only once. The return value is true only in that case.
                if (m_ownerNode==null)
                {
                    m_ownerNode = ownerNode;
                    bRet = true;
                }

                // The chart reference is refreshed whenever the owner is an XY view, even if an
                // owner had already been set.
                if (m_ownerNode is ViewXY.ViewXY)
                    m_lcUltimate = (m_ownerNode as ViewXY.ViewXY).m_lcUltimate;
            }

            return bRet;
        }//public bool SetSubNodeOwners(IChartNode ownerNode) 

        /// <summary>
        /// Empties all entries under the list lock. Because the count is zeroed first,
        /// ResetLocationForSeriesTitles has no entries to visit and in effect only clears the
        /// overlap dictionary. Reset then repeats that and flags recalculation.
        /// </summary>
        internal void ClearSeriesTitles() 
        {
            lock (m_lrLocator)
            {
                m_lrLocator.Clear();
                m_iCountListItems = 0;
                m_dictionaryOverlap.Clear();

                ResetLocationForSeriesTitles(true);

                m_bRecalculate = true;
                Reset();
            }//lock (m_lrLocator)
        }//internal void ClearSeriesTitles() 

        /// <summary>
        /// Empties the entries in the same way as ClearSeriesTitles, but without the trailing Reset
        /// call.
        /// </summary>
        internal void ClearSeriesTitlesLocation()
        {
            lock (m_lrLocator)
            {
                m_lrLocator.Clear();
                m_iCountListItems = 0;
                m_dictionaryOverlap.Clear();

                ResetLocationForSeriesTitles(false);

                m_bRecalculate = true;
            }//lock (m_lrLocator)
        }//internal void ClearSeriesTitlesLocation() 

        /// <summary>
        /// Forgets the fixed titles that candidates avoid, and flags recalculation so candidates
        /// are filtered again.
        /// </summary>
        internal void ClearNonMovables() 
        {
            m_listNonMovableItems.Clear();
            m_iCountNonMovableItems = 0;
            m_bRecalculate = true;
        }//internal void ClearNonMovables() 

        /// <summary>
        /// Entries are keyed by their related object. A match only takes the new screen location
        /// and leaves m_bRecalculate unchanged. An unmatched entry is appended and flags a rebuild.
        /// An entry whose related object is null never matches, so it is appended each time it is
        /// added.
        /// </summary>
        internal void AddSeriesTitle(A.LD locationData)
        {
            lock (m_lrLocator)
            {
                int foundind = -1;
                for (var index = 0; index < m_iCountListItems; index++)
                {
                    if (locationData.A.m_objectRelated != null)
                        if (locationData.A.m_objectRelated == m_lrLocator[index].A.m_objectRelated)
                        {
                            foundind = index;
                            break;
                        }
                }//for (int i = 0; i < m_iCountListItems; i++) 

                if (foundind < 0)
                {
                    m_lrLocator.Add(locationData);
                    m_iCountListItems++;
                    m_bRecalculate = true;
                }//if (foundind < 0)
                else
                {
                    // Only the location is copied. The existing entry keeps its text, font and
                    // measured size.
                    m_lrLocator[foundind].A.m_pnLocation = locationData.A.m_pnLocation;
                }//else
            }//lock (m_lrLocator)
        }//internal void AddSeriesTitle(A.LD locationData)

        internal void AddNonMovable(BatchTextDrawItem inItem)
        {
            m_listNonMovableItems.Add(inItem);
            m_iCountNonMovableItems++;
            m_bRecalculate = true;
        }//internal void AddNonMovable(BatchTextDrawItem title)

        internal void AddNonMovable(List<BatchTextDrawItem> inItems)
        {
            // Null or empty lists are ignored and leave the flag untouched.
            if (inItems != null && 0 < inItems.Count)
            {
                m_listNonMovableItems.AddRange(inItems);
                m_iCountNonMovableItems += inItems.Count;
                m_bRecalculate = true;
            }//if (0 < items.Count) 
        }//internal void AddNonMovable(List<BatchTextDrawItem> items)

        internal void AddSeriesToOverlapCheck(PointLineSeriesBase series )
        {
            // If the series' screen coordinates cannot be computed (no chart, missing axes, or a Y
            // axis not listed in the view), the series is not registered.
            PointFloat[] aData = GetSeriesDataPointsMathematicalArray(series);
            if (aData == null)
                return;

            // Any earlier coordinate array for the same series is replaced, so each series appears
            // once.
            if (m_dictionaryOverlap.ContainsKey(series))
                m_dictionaryOverlap.Remove(series);
            m_dictionaryOverlap.Add(series, aData);

            m_bRecalculate = true;
        }//internal void AddSeriesToOverlapCheck(PointLineSeriesBase series)

        /// <summary>
        /// Calculate locations
        /// </summary>
        public void CalculateLocations()
        {
            // Placement needs the chart and its XY view for margins, axes and screen size, so
            // without them nothing is computed.
            if (m_lcUltimate == null || m_lcUltimate.m_viewXY == null)
                return;

            lock (m_lrLocator)
            {
                // Leaving GDI since the last call invalidates the locations. For example, a
                // previous destination of A.TG.GDI and any other destination now gives true.
                m_bRecalculate |= (m_prevGDIDestination == A.TG.GDI && m_lcUltimate.m_renderDestination != A.TG.GDI);

                if (m_lrLocator != null)
                {
                    // Counts entries without screen candidates. If every entry lacks them, a
                    // rebuild is forced. With zero entries the counts match as 0 equals 0, so the
                    // flag is set, though there is nothing to compute.
                    int lrInvalidLocationDataItems = 0;
                    for (int index = 0; index < m_iCountListItems; index++)
                    {
                        if (m_lrLocator[index].m_pointScreen1 == null)
                            lrInvalidLocationDataItems += 1;
                    }//for (int index = 0; index < m_iCountListItems; index++) 

                    if (lrInvalidLocationDataItems == m_iCountListItems)
                        m_bRecalculate = true;
                }

                if (m_bRecalculate)
                {
                    if (m_lrLocator != null && 0 < m_iCountListItems)
                    {
                        // Candidate points are rebuilt after scrolling or after leaving GDI.
                        // Otherwise they are rebuilt only if some entry's current candidates no
                        // longer fit.
                        bool bCalculatePointLocations = m_bXAxisScrolling || (m_prevGDIDestination == A.TG.GDI && m_lcUltimate.m_renderDestination != A.TG.GDI);
                        if (!bCalculatePointLocations)
                        {
                            // Every entry is checked, without stopping at the first failure,
                            // because CheckIfValuePointIsSuitable also stores the chosen axis
                            // location and candidate index of each entry that passes.
                            for (int index = 0; index < m_iCountListItems; index++)
                            {
                                bool bValuePointSet = CheckIfValuePointIsSuitable(m_lrLocator[index]);
                                if (!bValuePointSet)
                                    bCalculatePointLocations = true;
                            }//for (int index= 0; index < m_iCountListItems; index++) 
                        }

                        if (bCalculatePointLocations)
                        {
                            // Partial reset: candidates and chosen indices are cleared, while
                            // locked series titles keep their stored axis location. The candidates
                            // are then rebuilt in parallel.
                            ResetLocationForSeriesTitles(false);
                            ParallelPreprocess();
                        }

                        // Reordering by distance needs the fresh candidates, so it runs after
                        // ParallelPreprocess and only when they were rebuilt.
                        if (bCalculatePointLocations && m_bCalculateMaxDistance)
                        {
                            FindLocationCandidates();
                        }

                        if (bCalculatePointLocations)
                        {
                            // Takes the first axis-value candidate of each entry. After
                            // FindLocationCandidates has run, that is the candidate farthest from
                            // other entries' candidates.
                            SelectInitialLocation();
                        }

                        // The overlap resolution below runs on every recalculation, even when the
                        // candidate points were not rebuilt.
                        List<A.LD> lrPossibleEqualLocations = FindEqualLocations();
			            // if locations are equal, then just select first location candidate instead of search location of sleast intersection
			            for (int index = 0; 0 < lrPossibleEqualLocations.Count && index < lrPossibleEqualLocations.Count;)
			            {
				            // An entry that finds a free candidate is removed without advancing
				            // the index, so the next entry moves into the same slot. Otherwise the
				            // index advances. Each pass either removes or advances, so the loop
				            // ends.
				            if (SelectNewInitialLocation(lrPossibleEqualLocations[index]))
					            lrPossibleEqualLocations.RemoveAt(index);
				            else
					            index++;
			            }//for (int index = 0; 0 < lrPossibleEqualLocations.Count && index < lrPossibleEqualLocations.Count;)
                    }//if (m_lrLocator != null && 0 < m_iCountListItems) 

                    // Cleared even when there were no entries, so nothing is recomputed until
                    // something sets the flag again.
                    m_bRecalculate = false;
                }//if (m_bRecalculate)

                // Recorded on every call, so the GDI-switch tests compare against the destination
                // seen by the previous call.
                m_prevGDIDestination = m_lcUltimate.m_renderDestination;
            }//lock (m_lrLocator)
            return;
        }//public void CalculateLocations()

        /// <summary>
        /// Meant to be called only when axises are changed manually or something that would affect location measurements. 
        /// </summary>
        public void Reset()
        {
            // Zeroes every entry's location with ZeroLocation and flags recalculation. It takes no
            // lock itself.
            ResetLocationForSeriesTitles(true);
            m_bRecalculate = true;
        }

        internal void RecalculateLocationData(A.LD locationData)
        {
            // Rebuilds candidates and axis values for a single entry at once, outside
            // CalculateLocations and without the lock. UpdateTitle uses it when a title's text or
            // font changes.
            Preprocess_Thread_LocationDataPart(locationData);
        }//internal void RecalculateLocationData(A.LD locationData)

        /// <summary>
        /// Reset location properties
        /// </summary>
        /// <param name="bZeroPreviousLocation">Do zeroing for previous location</param>
        private void ResetLocationForSeriesTitles(bool bZeroPreviousLocation)
        {
            // The overlap dictionary is cleared in both modes. Candidate generation for point-line
            // series refills it.
            m_dictionaryOverlap.Clear();

            for (int index = 0; index < m_iCountListItems; index++)
            {
                A.LD locationData = m_lrLocator[index];
                // Full mode delegates to ZeroLocation. Partial mode, below, clears only the screen
                // candidates and the chosen index.
                if (bZeroPreviousLocation)
                    locationData.ZeroLocation();
                else
                {
                    locationData.m_pointScreen1 = null;
                    locationData.m_candidateLocationIndex = -1;
                    if (locationData.A.m_titleRelated is SeriesTitle)
                    {
                        SeriesTitle movableTitle = locationData.A.m_titleRelated as SeriesTitle;
                        // A series title with m_bLockAutoPosition keeps its axis location. Other
                        // titles get NaN, which CheckIfValuePointIsSuitable and
                        // FindLocationCandidates read as "no location stored".
                        if (movableTitle.m_bLockAutoPosition == false)
                            locationData.m_ptDLocation = new PointDouble2D(double.NaN, double.NaN);
                    }//if (locationData.A.m_titleRelated is SeriesTitle) 
                }//else
            }//for (int index = 0; index < m_iCountListItems; index++)
        }//private void ResetLocationForSeriesTitles(bool bZeroPreviousLocation)

        /// <summary>
        /// Find few location candidates and calculate closest points and closest point to those.
        /// </summary>
        private void FindLocationCandidates()
        {
            // Reordering is skipped only in GDI form-location mode while GDI rendering is
            // triggered or enabled and the first entry already has a location. For example,
            // UseSeriesTitleLocationsFromForm set to false is enough on its own to run it. Reading
            // m_lrLocator[0] relies on the caller having checked that entries exist.
            bool bParallelize = (m_bUseSeriesTitleLocationsFromForm == false || m_lcUltimate.m_renderDestination != A.TG.GDI
                || (m_lcUltimate.m_bTriggerGDIRender == false && !m_lcUltimate.m_renderOptions.m_renderOptionsViewXY.m_bGDIRendering)
                || double.IsNaN(m_lrLocator[0].m_ptDLocation.X))
                ? true : false;

            if (!bParallelize)
                return;

			// Entries are split into contiguous slices, one thread each, using the chart's thread
			// count. All threads are joined before returning, so SelectInitialLocation sees
			// finished arrays.
			ArrayProcessThreadInfo[] arrayThreadInfo = ChartTools.DivideArrayForThreads(m_iCountListItems, m_lcUltimate.GetThreadCount());
			ParameterizedThreadStart threadDelegate = new ParameterizedThreadStart(FindLocationCalculationCandidates_Thread);
            
            int threadCount = arrayThreadInfo.Length;
			Thread[] threads = new Thread[threadCount];

            for (int threadIndex = 0; threadIndex < threadCount; threadIndex++)
            {
                Thread thread = new Thread(threadDelegate);
                threads[threadIndex] = thread;
                thread.Start(new LC(arrayThreadInfo[threadIndex].StartIndex, arrayThreadInfo[threadIndex].StartIndex + arrayThreadInfo[threadIndex].Count));
            }//for (int threadIndex = 0; threadIndex < threadCount; threadIndex++)

            for (int threadIndex = 0; threadIndex < threadCount; threadIndex++)
            {
                threads[threadIndex].Join();
            }//for (int threadIndex = 0; threadIndex < threadCount; threadIndex++)
        }//FindLocationCandidates()

        /// <summary>
        /// Reorders one slice of entries' candidates so the candidate farthest from all other
        /// entries' candidates comes first. Each entry's screen and axis-value arrays are permuted
        /// together, which needs both to have equal length.
        /// </summary>
        private void FindLocationCalculationCandidates_Thread(object range)
        {
			LC loopParams = (LC)range;

            int loopEnd = loopParams.EndIndex;
            
            // EndIndex can equal the entry count, so it is clamped to the last valid index before
            // the inclusive loop.
            if (m_iCountListItems <= loopEnd)
                loopEnd = m_iCountListItems - 1;

            for (int index = loopParams.StartIndex; index <= loopEnd; index++)
            {
                A.LD candidate = m_lrLocator[index];
                if (candidate.m_pointScreen1 == null)
                    continue;
                PointFloat[] candidateTimedCoords = candidate.m_pointScreen1;
                PointDouble2D[] candidateMovablePoints = candidate.m_ptDimensionlessPoint;

                // The output arrays have the same length as the input. Slots are filled from the
                // back as candidates are picked.
                int cCoordsCount = candidateTimedCoords.Length;
                PointFloat[] cFarthestCoords = new PointFloat[cCoordsCount];
                PointDouble2D[] cFarthestMovables = new PointDouble2D[cCoordsCount];
                int[] cNext = new int[cCoordsCount];
                int[] cPrev = new int[cCoordsCount];

                // The candidate indices form a circular doubly linked ring. The next of the last
                // node and the previous of the first node wrap around, so a node is unlinked in
                // constant time and a walk from any node visits every remaining one.
                for (int a = 0; a < cCoordsCount; a++)
                {
                    cNext[a] = a + 1;
                    cPrev[a] = a - 1;
                }//for (int a = 0; a < cCoordsCount; a++)

                cNext[cCoordsCount - 1] = 0;
                cPrev[0] = cCoordsCount - 1;

                float closestDistSq = float.MaxValue, dx, dy;
                // Each pass finds the ring node nearest to any candidate of another entry and
                // stores it at slot foundcount, counting down from count-1 to 1. Example with
                // candidates p0, p1, p2: if pass one picks p1 and pass two picks p2, the result is
                // [p0, p2, p1].
                int foundcount = cCoordsCount - 1;
                int foundind = -1;
                int start = 0;
                for (; 0 < foundcount; foundcount--)
                {
                    // The minimum distance is reset for every pass. The search compares squared
                    // distances, so no square root is needed.
                    closestDistSq = float.MaxValue;
                    for (int from = 0; from < m_iCountListItems; from++)
                    {
                        // The entry's own candidates are not compared with themselves.
                        if (index == from)
                            continue;

                        A.LD fromCandidate = m_lrLocator[from];
                        if (fromCandidate.m_pointScreen1 == null)
                            continue;
                        PointFloat[] fromCoords = fromCandidate.m_pointScreen1;
                        for (int fromCoordCount = fromCoords.Length, fromIndex = 0; fromIndex < fromCoordCount; fromIndex++)
                        {
                            PointFloat fp = fromCoords[fromIndex];
                            float fpx = fp.X;
                            float fpy = fp.Y;
                            int beginind = start;
                            // One full lap of the ring, beginning where the previous lap stopped.
                            // start is back at beginind when each lap ends.
                            do
                            {
                                PointFloat cp = candidateTimedCoords[start];
                                dx = fpx - cp.X;
                                dy = fpy - cp.Y;
                                float r2 = dx * dx + dy * dy;

                                if (r2 < closestDistSq)
                                {
                                    foundind = start;
                                    closestDistSq = r2;
                                }//if (r2 < closestDistSq)

                                start = cNext[start];
                            } while (start != beginind);
                        }//for (int fromIndex= 0; fromIndex < fromCoordCount; fromIndex++)
                    }//for (int from = 0; from < m_iCountListItems; from++)

                    // foundind stays -1 only when no other entry has candidates. In that case the
                    // entry's arrays are left as they were.
                    if (foundind == -1)
                        break;

                    // The same index selects from the screen and axis-value arrays, so each output
                    // pair still describes one location.
                    cFarthestCoords[foundcount] = candidateTimedCoords[foundind];
                    cFarthestMovables[foundcount] = candidateMovablePoints[foundind];

                    int next = cNext[foundind];

                    // On the last pass the node is not unlinked, so two nodes remain in the ring
                    // and the survivor is chosen below.
                    if (1 < foundcount)
                    {
                        int prev = cPrev[foundind];
                        cNext[prev] = next;
                        cPrev[next] = prev;
                    }//if (1 < foundcount)

                    // The walk start advances one node so the next pass begins elsewhere in the
                    // ring.
                    start = cNext[start];
                }//for (; 0 < foundcount; foundcount--) 

                if (foundind != -1)
                {
                    // The final closest node stays in the ring, so the survivor is its neighbour
                    // when start landed on it.
                    if (start == foundind)
                        start = cNext[start];

                    cFarthestCoords[0] = candidateTimedCoords[start];
                    cFarthestMovables[0] = candidateMovablePoints[start];

                    // Both reordered arrays replace the entry's arrays. Later steps treat index 0
                    // as the preferred candidate.
                    m_lrLocator[index].m_pointScreen1 = cFarthestCoords;
                    m_lrLocator[index].m_ptDimensionlessPoint = cFarthestMovables;
                }//if (foundind != -1)
            }//for (int index = loopParams.StartIndex; index <= loopEnd; index++) //parallel loop
        }//private void FindLocationCalculationCandidates_Thread(object range)

        private bool SelectNewInitialLocation(A.LD locator)
        {
			// Entries without axis-value candidates are left unchanged, and false is returned.
			if (null != locator.m_ptDimensionlessPoint && 0 < locator.m_ptDimensionlessPoint.Length)
			{
				for (int i = locator.m_ptDimensionlessPoint.Length, index = 0; index < i; index++) 
				{
					// Each candidate in turn becomes the entry's current point before the overlap
					// test. The first candidate that overlaps nothing is kept with its index, and
					// true is returned.
					locator.m_ptDimensionlessPoint1 = locator.m_ptDimensionlessPoint[index];

					if (!IntersectsSomething(locator)) 
					{
						locator.m_candidateLocationIndex = index;
						return true;
					}
				}//for(int i = locator.m_ptDimensionlessPoint.Length, index = 0; index < i; index++) 

				// No free candidate: the first one is used again and false is returned, which
				// keeps the entry in the caller's list.
				locator.m_candidateLocationIndex = 0;
				locator.m_ptDimensionlessPoint1 = locator.m_ptDimensionlessPoint[0];
			}//if (null != locator.m_ptDimensionlessPoint && 0 < locator.m_ptDimensionlessPoint.Length) 

			return false;
		}//private bool SelectNewInitialLocation(A.LD locator) 

        /// <summary>
        /// Overlap check.
        /// </summary>
        private bool IntersectsSomething(A.LD candidate)
        {
            // Tests the entry against every other entry with OverlapsWith. Reference inequality
            // excludes the entry itself.
            for (int i = 0; i < m_iCountListItems; i++)
            {
                A.LD other = m_lrLocator[i];
                if (candidate != other)
                {
                    if (candidate.OverlapsWith(other))
                    {
                        return true;
                    }//if (candidate.OverlapsWith(other))
                }//if (candidate != other)
            }//for (int i = 0; i < m_iCountListItems; i++) 

            return false;
        }//private bool IntersectsSomething(A.LD candidate)

        private List<A.LD> FindEqualLocations()
        {    
            // Collects, once each, every entry involved in at least one overlap. Pairs are tested
            // in both orders, so the cost grows with the square of the entry count.
            List<A.LD> lrEqualLocations = new List<A.LD>(m_iCountListItems);
            for (int i = 0; i < m_iCountListItems; i++)
            {
                A.LD candidate = m_lrLocator[i];
                for (int index2 = 0; index2 < m_iCountListItems; index2++)
                {
                    if (i != index2 && candidate.OverlapsWith(m_lrLocator[index2]))
                    {
                        // IndexOf guards against duplicates, because an entry that overlaps
                        // several others is met repeatedly.
                        if(lrEqualLocations.IndexOf(candidate) < 0)
                            lrEqualLocations.Add(candidate);

                        if (lrEqualLocations.IndexOf(m_lrLocator[index2]) < 0)
                            lrEqualLocations.Add(m_lrLocator[index2]);
                    }//if (i != index2 && candidate.OverlapsWith(m_lrLocator[index2]))
                }//for (int index2= 0; index2 < m_iCountListItems; index2++) 
            }//for (int i = 0; i < m_iCountListItems; i++) 

            return lrEqualLocations;
        }//private List<A.LD> FindEqualLocations() 

        private void SelectInitialLocation()
        {
            for (int i = 0; i < m_iCountListItems; i++)
            {
                // Only entries with screen candidates are touched. Others keep their current
                // point.
                if(null != m_lrLocator[i].m_pointScreen1)
                    m_lrLocator[i].m_ptDimensionlessPoint1 = m_lrLocator[i].m_ptDimensionlessPoint[0];
            }//for (int i = 0; i < m_iCountListItems; i++) 
        }//private void SelectInitialLocation()

        private void ParallelPreprocess()
        {
			// Phase one runs on worker threads: entries whose current candidates do not fit get
			// new candidates and axis values.
			ParameterizedThreadStart threadDelegate = new ParameterizedThreadStart(ParallelPreprocess_Thread);

			ArrayProcessThreadInfo[] arrayThreadInfo = ChartTools.DivideArrayForThreads(m_iCountListItems, m_lcUltimate.GetThreadCount());
            int threadCount = arrayThreadInfo.Length;
            Thread[] threads = new Thread[threadCount];

            
            int threadIndex;
            Thread thread;
            for (threadIndex = 0; threadIndex < threadCount; threadIndex++)
            {
                thread = new Thread(threadDelegate);
                threads[threadIndex] = thread;
                thread.Start(new LC(arrayThreadInfo[threadIndex].StartIndex, arrayThreadInfo[threadIndex].StartIndex + arrayThreadInfo[threadIndex].Count));
            }//for (int threadIndex = 0; threadIndex < threadCount; threadIndex++)

            int index;
            for (index = 0; index < threadCount; index++)
            {
                threads[index].Join();
            }//for (int i = 0; i < threadCount; i++)

			// Crossing points of the registered series, gathered once with duplicates dropped.
			List<PointFloat> lpCrossingPoints = new List<PointFloat>(50);

            for (index = 0; index < m_iCountListItems; index++)
            {
                A.LD locationData = m_lrLocator[index];

                // CalculateLocations already holds this lock on the same thread. Monitor locks are
                // reentrant, so the nested lock does not block.
                lock (m_lrLocator)
                {
                    foreach (KeyValuePair<PointLineSeriesBase, PointFloat[]> pair in m_dictionaryOverlap)
                    {
                        // Data-overlap filtering needs at least two candidates. With one
                        // candidate, the filter would reinstate it as the default anyway.
                        if (m_bCheckSeriesDataOverlapping)
                            if (locationData.m_pointScreen1 != null && 1 < locationData.m_pointScreen1.Length)
                                CheckSeriesDataOverlap(pair.Key, locationData, pair.Value);

                        // Crossing points are computed for each ordered pair of distinct series,
                        // and again for each entry. Duplicates are dropped as they are added.
                        if (m_bSearchCrossingPoint)
                        {
                            foreach (KeyValuePair<PointLineSeriesBase, PointFloat[]> otherPair in m_dictionaryOverlap)
                            {
                                if (pair.Key != otherPair.Key)
                                {
                                    List<PointFloat> crossingPoints = GetCrossingPoints(pair.Value, otherPair.Value);
                                    foreach (PointFloat crossingPoint in crossingPoints)
                                    {
                                        if (lpCrossingPoints.IndexOf(crossingPoint) < 0)
                                            lpCrossingPoints.Add(crossingPoint);
                                    }//foreach(PointFloat crossingPoint in crossingPoints)
                                }//if (pair.Key != otherPair.Key)
                            }//foreach (KeyValuePair<PointLineSeriesBase, PointFloat[]> otherPair in m_dictionaryOverlap)
                        }//if (m_bSearchCrossingPoint)
                    }//foreach (KeyValuePair<PointLineSeriesBase, PointFloat[]> pair in m_dictionaryOverlap)
                }//lock (m_lrLocator)
            }//for (index = 0; index < m_iCountListItems; index++) 

            if (m_bSearchCrossingPoint)
            {
                // Candidates lying within twice the text size of any crossing point are removed,
                // but only when some crossing exists.
                if (0 < lpCrossingPoints.Count)
                {
                    for (index = 0; index < m_iCountListItems; index++)
                    {
                        A.LD locationData = m_lrLocator[index];
                        PerformCrossPointCheck(lpCrossingPoints, locationData);
                        // An entry left with an empty candidate array is zeroed.
                        if (locationData.m_pointScreen1 != null 
                            && locationData.m_pointScreen1.Length < 1)
                            locationData.ZeroLocation();
                    }//for (index = 0; index < m_iCountListItems; index++) 
                }//if (0 < lpCrossingPoints.Count) 
            }//if (m_bSearchCrossingPoint) 

            // The filters above replace m_pointScreen1 without touching the axis-value array, so
            // every entry is converted again to keep both arrays the same length.
            for (index = 0; index < m_iCountListItems; index++)
            {
                SetMathematicalCoordsForIterativeLocationData(m_lrLocator[index]);
            }//for (index = 0; index < m_iCountListItems; index++) 
        }//private void ParallelPreprocess()

        private void ParallelPreprocess_Thread(object range)
        {
			LC loopParams = (LC)range;

            // EndIndex can equal the entry count, so it is clamped to the last valid index before
            // the inclusive loop.
            int loopEnd = loopParams.EndIndex;
            if (m_iCountListItems <= loopEnd)
            loopEnd = m_iCountListItems - 1;

            for (int index = loopParams.StartIndex; index <= loopEnd; index++)
            {
                A.LD locationData = m_lrLocator[index];
                // Entries whose current candidates still fit are kept. The check also updates
                // their stored location and index.
                if (!CheckIfValuePointIsSuitable(locationData))
                {
                    Preprocess_Thread_LocationDataPart(locationData);
                }//if (!CheckIfValuePointIsSuitable(locationData))
            }//for (int index = loopParams.StartIndex; index <= loopEnd; index++)
        }//private void ParallelPreprocess_Thread(object range)

        private void Preprocess_Thread_LocationDataPart(A.LD locationData)
        {
            // The entry is zeroed first. If no generator matches the object type or the series
            // coordinates are unavailable, the method returns with the entry in that zeroed state.
            locationData.ZeroLocation();
            List<PointFloat> lpDirectionalVectors = null;

            // Dispatch by object type. The first four branches all reach the PointLineSeriesBase
            // overload, which samples series data. Bars, polygons, constant lines and bands use
            // their drawn geometry instead.
            if (locationData.A.m_objectRelated is PointLineSeries)                  // most common case first
                lpDirectionalVectors = CalculateVectors(locationData, locationData.A.m_objectRelated as PointLineSeries);
            else if (locationData.A.m_objectRelated is FreeformPointLineSeries)     // second most common case
                lpDirectionalVectors = CalculateVectors(locationData, locationData.A.m_objectRelated as FreeformPointLineSeries);
            else if (locationData.A.m_objectRelated is HighLowSeriesBase)
                lpDirectionalVectors = CalculateVectors(locationData, locationData.A.m_objectRelated as PointLineSeriesBase);
            else if (locationData.A.m_objectRelated is SampleDataSeries)
                lpDirectionalVectors = CalculateVectors(locationData, locationData.A.m_objectRelated as PointLineSeriesBase);
            else if (locationData.A.m_objectRelated is BarSeries)
                lpDirectionalVectors = CalculateVectors(locationData, locationData.A.m_objectRelated as BarSeries);
            else if (locationData.A.m_objectRelated is PolygonSeries)
                lpDirectionalVectors = CalculateVectors(locationData, locationData.A.m_objectRelated as PolygonSeries);
            else if (locationData.A.m_objectRelated is ConstantLine)
                lpDirectionalVectors = CalculateVectors(locationData, locationData.A.m_objectRelated as ConstantLine);
            else if (locationData.A.m_objectRelated is Band)
                lpDirectionalVectors = CalculateVectors(locationData, locationData.A.m_objectRelated as Band);

            if (lpDirectionalVectors == null)
                return;

            int nCount = lpDirectionalVectors.Count;
            // Thinning keeps every step-th candidate, using the integer step nCount / maximum with
            // a floor of 1. For example, 130 candidates with a maximum of 50 gives step 2 and
            // keeps indices 0, 2, ..., 128, which is 65 points.
            if (m_uMaxLocationCandidates < nCount) 
            {
                int nUsedCount = (int)m_uMaxLocationCandidates;
                int step = nCount / nUsedCount;
                if (step < 1)
                    step = 1;

                List<PointFloat> list = new List<PointFloat>(nUsedCount);
                for (int i = 0; i < nCount; i += step)
                {
                    list.Add(lpDirectionalVectors[i]);
                }
                lpDirectionalVectors = list;
            }//if (m_uMaxLocationCandidates < nCount) 

            float textWidth = locationData.A.m_rectFTextMeasured.Width;
            float textHeight = locationData.A.m_rectFTextMeasured.Height;
            nCount = lpDirectionalVectors.Count;
            // Candidates whose text-sized rectangle, centred on the point, meets any non-movable
            // title are removed. point1 remembers the first candidate before filtering.
            if (0 < nCount && 0 < m_iCountNonMovableItems) 
            {
                PointFloat point1 = new PointFloat(lpDirectionalVectors[0].X, lpDirectionalVectors[0].Y);
                for (int index = 0; index < nCount; index++) 
                {
                    Rectangle rectFromVector = new Rectangle(
                        (int)(lpDirectionalVectors[index].X - textWidth / 2),
                        (int)(lpDirectionalVectors[index].Y - textHeight / 2),
                        (int)textWidth,
                        (int)textHeight);

                    for (int titleIndex = 0; titleIndex < m_iCountNonMovableItems; titleIndex++) 
                    {
                        GetTitleRectangle(m_listNonMovableItems[titleIndex]);

                        if (IntersectsTitle(rectFromVector, m_listNonMovableItems[titleIndex])) 
                        {
                            // Removing shifts later items down, so index and nCount step back and
                            // the same slot is visited again.
                            lpDirectionalVectors.RemoveAt(index);
                            index--;
                            nCount--;
                            break;
                        }//if(IntersectsTitle(rectFromVector, m_listNonMovableItems[titleIndex])) 
                    }//for (int titleIndex = 0; titleIndex < m_iCountNonMovableItems; titleIndex++) 
                }//for (int index = 0; index < nCount; index++) 
            
                // If every candidate was removed, the first original candidate is restored so the
                // entry still has a position.
                if (nCount == 0) 
                    lpDirectionalVectors.Add(point1);
            }//if (0 < nCount && 0 < m_iCountNonMovableItems) 

            // The screen candidates are assigned whenever at least one is left; the filter above
            // always leaves one when it started with any.
            if (0 < lpDirectionalVectors.Count)
                locationData.m_pointScreen1 = lpDirectionalVectors.ToArray();

            // Converts the resulting screen candidates into axis values. The early return above
            // skips this step.
            SetMathematicalCoordsForIterativeLocationData(locationData);
        }//private void Preprocess_Thread_LocationDataPart(A.LD locationData)

        internal void SetMathematicalCoordsForIterativeLocationData(A.LD locationData)
        {
            if (m_ownerNode == null || locationData == null)
                return;

			// Cleared first, so a missing screen array or missing axes leave no axis values from
			// an earlier run.
			locationData.m_ptDimensionlessPoint = null;

            if (locationData.m_pointScreen1 == null)
                return;

            AxisY axisY = locationData.m_axisYRelated;
            AxisX axisX = locationData.m_axisXRelated;

            // The local axis references are read again after the axes are assigned, so this
            // recheck returns only when either axis is still missing.
            if (axisY == null || axisX == null)
            {
                // Assigns the entry's axes when either is missing. The check below returns if they
                // are still missing.
                locationData.SetBothDirectionalAxes();
                axisY = locationData.m_axisYRelated;
                axisX = locationData.m_axisXRelated;
            }

            if (axisY == null || axisX == null)
                return;
    
            PointFloat[] data = locationData.m_pointScreen1;

            int nCoordsCount = data.Length;
            PointDouble2D[] results = new PointDouble2D[nCoordsCount];

            double XCoordTime;
            float segntop0, seghght0;
            // The Y axis's graph segment top and height are read once and reused for every point.
            axisY.GetGraphSegmentTopAndHeight(out segntop0, out seghght0);
            for (int d_index = 0; d_index < nCoordsCount; d_index++)
            {
                PointFloat pf = data[d_index];

                PointDouble2D val;
                val = new PointDouble2D();
                // X is truncated to a whole pixel before conversion. For example, 120.7 converts
                // as 120.
                axisX.CoordToValue((int)pf.X, out XCoordTime, false);
                val.X = XCoordTime;
                results[d_index].X = XCoordTime;

                // Y is converted within the Y axis's own graph segment, so stacked segment layouts
                // map correctly.
                results[d_index].Y = axisY.GetGraphSegmentValue(pf.Y, segntop0, seghght0);
            }//for (int d_index = 0; d_index < nCoordsCount; d_index++)

            locationData.m_ptDimensionlessPoint = results;
        }//internal void SetMathematicalCoordsForIterativeLocationData(A.LD locationData)

        private bool IntersectsTitle(Rectangle textLocation, BatchTextDrawItem item)
        {
            // Rotated items, whose angle is not a multiple of 360, are tested edge against edge
            // with the rotated rectangle. Unrotated items use Rectangle.IntersectsWith on the
            // item's m_rectDraw.
            if (item.m_dAngle % 360 != 0)
            {
                Rectangle itemRectangle = item.m_titleRelated.m_rectDraw;
                // Corners are rotated about the centre of m_rectDraw. The half sizes use integer
                // division, so a width of 51 gives 25.
                float itemCentreRectX = ((itemRectangle.Left + itemRectangle.Right) / 2f);
                float itemCentreRectY = ((itemRectangle.Top + itemRectangle.Bottom) / 2f);
                float halfwidth = itemRectangle.Width / 2;
                float halfheight = itemRectangle.Height / 2;

                double radian = MathRoutines.DegreesAsRadians(item.m_dAngle);
                // The corner offsets are point1 (-w,-h), point2 (-w,+h), point3 (+w,+h) and point4
                // (+w,-h), so the pairs 1-4, 1-2, 2-3 and 4-3 trace the rotated perimeter.
                PointFloat pCorner = new PointFloat(-1 * halfwidth, -1 * halfheight);
                PointFloat pRotatedCorner = ChartTools.Rotate(pCorner, radian);
                PointFloat point1 = new PointFloat(pRotatedCorner.X + itemCentreRectX, pRotatedCorner.Y + itemCentreRectY);

                pCorner = new PointFloat(-1 * halfwidth, halfheight);
                pRotatedCorner = ChartTools.Rotate(pCorner, radian);
                PointFloat point2 = new PointFloat(pRotatedCorner.X + itemCentreRectX, pRotatedCorner.Y + itemCentreRectY);

                pCorner = new PointFloat(1 * halfwidth, -1 * halfheight);
                pRotatedCorner = ChartTools.Rotate(pCorner, radian);
                PointFloat point4 = new PointFloat(pRotatedCorner.X + itemCentreRectX, pRotatedCorner.Y + itemCentreRectY);

                pCorner = new PointFloat(1 * halfwidth, halfheight);
                pRotatedCorner = ChartTools.Rotate(pCorner, radian);
                PointFloat point3 = new PointFloat(pRotatedCorner.X + itemCentreRectX, pRotatedCorner.Y + itemCentreRectY);

                // The corner names are used as they stand. rightTopCorner is at Left,Top and
                // leftTopCorner at Right,Top. The four pairs used below still trace the text
                // rectangle's four edges.
                PointFloat rightTopCorner = new PointFloat(textLocation.Left, textLocation.Top);
                PointFloat leftTopCorner = new PointFloat(textLocation.Right, textLocation.Top);
                PointFloat rightBotCorner = new PointFloat(textLocation.Left, textLocation.Bottom);
                PointFloat leftBotCorner = new PointFloat(textLocation.Right, textLocation.Bottom);


                PointFloat crapArea;
                // Sixteen tests follow, one for each text edge against each rotated edge. The
                // first crossing found returns true.
                if (ChartTools.LineIntersection(rightTopCorner, leftTopCorner, point1, point4, out crapArea))
                    return true;
                if (ChartTools.LineIntersection(rightTopCorner, leftTopCorner, point1, point2, out crapArea))
                    return true;
                if (ChartTools.LineIntersection(rightTopCorner, leftTopCorner, point2, point3, out crapArea))
                    return true;
                if (ChartTools.LineIntersection(rightTopCorner, leftTopCorner, point4, point3, out crapArea))
                    return true;

                if (ChartTools.LineIntersection(rightTopCorner, rightBotCorner, point1, point4, out crapArea))
                    return true;
                if (ChartTools.LineIntersection(rightTopCorner, rightBotCorner, point1, point2, out crapArea))
                    return true;
                if (ChartTools.LineIntersection(rightTopCorner, rightBotCorner, point2, point3, out crapArea))
                    return true;
                if (ChartTools.LineIntersection(rightTopCorner, rightBotCorner, point4, point3, out crapArea))
                    return true;

                if (ChartTools.LineIntersection(rightBotCorner, leftBotCorner, point1, point4, out crapArea))
                    return true;
                if (ChartTools.LineIntersection(rightBotCorner, leftBotCorner, point1, point2, out crapArea))
                    return true;
                if (ChartTools.LineIntersection(rightBotCorner, leftBotCorner, point2, point3, out crapArea))
                    return true;
                if (ChartTools.LineIntersection(rightBotCorner, leftBotCorner, point4, point3, out crapArea))
                    return true;

                if (ChartTools.LineIntersection(leftTopCorner, leftBotCorner, point1, point4, out crapArea))
                    return true;
                if (ChartTools.LineIntersection(leftTopCorner, leftBotCorner, point1, point2, out crapArea))
                    return true;
                if (ChartTools.LineIntersection(leftTopCorner, leftBotCorner, point2, point3, out crapArea))
                    return true;
                if (ChartTools.LineIntersection(leftTopCorner, leftBotCorner, point4, point3, out crapArea))
                    return true;

                return false;
            }//if (item.m_dAngle % 360 != 0) 
            else
            {
                // Without a related title there is no rectangle to compare, so the item counts as
                // not intersecting.
                if (item.m_titleRelated != null && textLocation.IntersectsWith(item.m_titleRelated.m_rectDraw))
                    return true;
            }//else

            return false;
        }//private bool IntersectsTitle(Rectangle textLocation, BatchTextDrawItem item) 

        /// <summary>
        /// For each screen candidate, builds a text-sized rectangle centred on it and passes that
        /// rectangle with the colour to the chart's m_rd members GG and WG.
        /// </summary>
        private void UpdateAnnotationsAccordingToNewLocations(A.LD locationData, Color col)
        {
            for (int i = 0; i < locationData.m_pointScreen1.Length; i++)
            {
                float width, height;
                width = locationData.A.m_rectFTextMeasured.Width;
                height = locationData.A.m_rectFTextMeasured.Height;
                RectangleF rectnew = new RectangleF(locationData.m_pointScreen1[i].X - width / 2, locationData.m_pointScreen1[i].Y - height / 2, width, height);
                A.GG r = m_lcUltimate.m_rd.GG(rectnew, 0, col, col);
                m_lcUltimate.m_rd.WG(r);
            }//for (int i = 0; i < locationData.m_pointScreen1.Length; i++)
        }//private void UpdateAnnotationsAccordingToNewLocations(A.LD locationData, Color col)

        private void PerformCrossPointCheck(List<PointFloat> crossingPoints, A.LD locationData)
        {
            List<PointFloat> farthestAnnotationPoints;
            // An entry without candidates has nothing to filter.
            if (locationData.m_pointScreen1 == null || locationData.m_pointScreen1.Length < 1)
                return;
            else
                farthestAnnotationPoints = new List<PointFloat>(locationData.m_pointScreen1);

            int crossingCount = crossingPoints.Count;
            int farthestPointsCount = farthestAnnotationPoints.Count;
            for (int crossingPointIndex = 0; crossingPointIndex < crossingCount; crossingPointIndex++)
            {
                for (int farthestPointIndex = 0; farthestPointIndex < farthestPointsCount; farthestPointIndex++)
                {
                    // A candidate is dropped once it fails against any crossing point. Removal
                    // shifts the list, so the index and count step back.
                    if (!CheckIfAnnotationSparesPoint(locationData, farthestAnnotationPoints[farthestPointIndex], crossingPoints[crossingPointIndex]))
                    {
                        farthestAnnotationPoints.RemoveAt(farthestPointIndex);
                        farthestPointsCount--;
                        farthestPointIndex--;
                    }//if (!CheckIfAnnotationSparesPoint(locationData, farthestAnnotationPoints[farthestPointIndex], crossingPoints[crossingPointIndex])) 
                }//for (int farthestPointIndex= 0; farthestPointIndex < farthestPointsCount; farthestPointIndex++) 
            }//for (int crossingPointIndex= 0; crossingPointIndex < crossingCount; crossingPointIndex++) 

            // The array is replaced only when at least one candidate survives.
            if (0 < farthestAnnotationPoints.Count)
                locationData.m_pointScreen1 = farthestAnnotationPoints.ToArray();
        }//private void PerformCrossPointCheck(List<PointFloat> crossingPoints, A.LD locationData) 

        private bool CheckIfAnnotationSparesPoint(A.LD locationData, PointFloat graphDataPoint, PointFloat crossingPoint)
        {
            float width = locationData.A.m_rectFTextMeasured.Width;
            float height = locationData.A.m_rectFTextMeasured.Height;

            // The rejection box spans four text widths by four text heights centred on the
            // candidate, edges included. For example, with text 40x10 at (100,50), a crossing at
            // (180,70) lies within x 20..180 and y 30..70, so false is returned.
            if (graphDataPoint.X - 2 * width <= crossingPoint.X && crossingPoint.X <= graphDataPoint.X + 2 * width &&
                graphDataPoint.Y - 2 * height <= crossingPoint.Y && crossingPoint.Y <= graphDataPoint.Y + 2 * height)
                return false;
            return true;
        }//private bool CheckIfAnnotationSparesPoint(A.LD locationData, PointFloat graphDataPoint, PointFloat crossingPoint) 

        private List<PointFloat> GetCrossingPoints(PointFloat[] lines1, PointFloat[] lines2)
        {
            List<PointFloat> list = new List<PointFloat>(50);
            PointFloat ptIntersection;
			ptIntersection = new PointFloat();

            // Each array is a polyline, so n points give n-1 segments. An array with fewer than
            // two points gives none.
            int l1count = lines1.Length - 1;
            int l2count = lines2.Length - 1;
            for (int l1Index = 0; l1Index < l1count; l1Index++)
            {
				PointFloat element1 = lines1[l1Index];
                float x11 = element1.X;
                float y11 = element1.Y;
                PointFloat element2 = lines1[l1Index + 1];
                float x21 = element2.X;
                float y21 = element2.Y;

                for (int l2Index = 0; l2Index < l2count; l2Index++)
                {
                    PointFloat element3 = lines2[l2Index];
                    float x12 = element3.X;
                    float y12 = element3.Y;
                    PointFloat element4 = lines2[l2Index + 1];
                    float x22 = element4.X;
                    float y22 = element4.Y;

                    // Bounding-box rejection: a pair is skipped when one segment lies strictly to
                    // one side of the other in x or in y, which avoids most exact intersection
                    // calls.
                    if (x11 < x12 && x11 < x22 && x21 < x12 && x21 < x22)
                        continue;
                    if (y11 < y12 && y11 < y22 && y21 < y12 && y21 < y22)
                        continue;
                    if (x12 < x11 && x22 < x11 && x12 < x21 && x22 < x21)
                        continue;
                    if (y12 < y11 && y22 < y11 && y12 < y21 && y22 < y21)
                        continue;

                    if (ChartTools.LineIntersection(element1, element2, element3, element4, out ptIntersection))
                    {
                        // The same crossing point can come from adjacent segments sharing an
                        // endpoint, so duplicates are dropped.
                        if (list.IndexOf(ptIntersection) < 0)
                            list.Add(ptIntersection);
                    }//if (ChartTools.LineIntersection(element1, element2, element3, element4, out ptIntersection)) 
                }//for (int l2Index = 0; l2Index < l2count; l2Index++) 
            }//for (int l1Index = 0; l1Index < l1count; l1Index++) 

            return list;
        }//private List<PointFloat> GetCrossingPoints(PointFloat[] lines1, PointFloat[] lines2) 

        private List<PointFloat> CalculateVectors(A.LD locationData, Band band)
        {
            // The label's extent is taken from the axis-aligned box around its four corners after
            // rotation by its angle. For example, a 40x10 label at 90 degrees gives a box of about
            // 10x40.
            double realAngle = MathRoutines.DegreesAsRadians(locationData.A.m_dAngle % 360);
            float width = locationData.A.m_rectFTextMeasured.Width;
            float height = locationData.A.m_rectFTextMeasured.Height;

            List<PointFloat> list = new List<PointFloat>(100);
            PointFloat[] rectCorners = new PointFloat[] {
                    ChartTools.Rotate(new PointFloat(-width / 2, -height / 2), realAngle),
                    ChartTools.Rotate(new PointFloat(width / 2, -height / 2), realAngle),
                    ChartTools.Rotate(new PointFloat(width/2, height/2), realAngle),
                    ChartTools.Rotate(new PointFloat(-width/2, height/2), realAngle)
            };
            float maxX = float.MinValue, minX = float.MaxValue;
            float maxY = float.MinValue, minY = float.MaxValue;

            for (int i = rectCorners.Length, j = 0; j < i; j++)
            {
                if (rectCorners[j].X > maxX)
                    maxX = rectCorners[j].X;
                if (rectCorners[j].X < minX)
                    minX = rectCorners[j].X;

                if (rectCorners[j].Y > maxY)
                    maxY = rectCorners[j].Y;
                if (rectCorners[j].Y < minY)
                    minY = rectCorners[j].Y;
            }

            // From here on, width and height hold the rotated extent, not the measured text size.
            width = maxX - minX;
            height = maxY - minY;
            // The border width is truncated to whole pixels and kept clear on each side of the
            // bound lines.
            int borderThickness = (int)band.m_fBorderWidth;

            // When the band is bound to top and bottom lines, each line's rectangle, shrunk by the
            // border, is filled with a grid of candidates. Empty rectangles are skipped.
            if (band.m_enumBinding == Band_HowToBind.TopAndBottomBoundLine)
            {
                if (0 < band.TopBoundLine.Width && 0 < band.TopBoundLine.Height)
                {
                    int left = (int)band.TopBoundLine.Left + borderThickness;
                    int top = (int)band.TopBoundLine.Top + borderThickness;
                    int right = (int)band.TopBoundLine.Right - borderThickness;
                    int bottom = (int)band.TopBoundLine.Bottom - borderThickness;
                    // The grid starts half a label in from the edges and steps a quarter label, so
                    // neighbouring candidates overlap. For example, left 0, right 100 and width 40
                    // give x = 20, 30, 40, 50, 60, 70.
                    for (float x = left + width / 2; x < right - width / 2; x += width / 4)
                    {
                        for (float y = top + height / 2; y < bottom - height / 2; y += height / 4)
                        {
                            list.Add(new PointFloat(x, y));
                        }//for (float y = top + height / 2; y < bottom - height / 2; y += height / 4)
                    }//for (float x = left + width / 2; x < right - width / 2; x += width / 4)
                }//if (0 < band.TopBoundLine.Width && 0 < band.TopBoundLine.Height) 

                if (0 < band.BottomBoundLine.Width && 0 < band.BottomBoundLine.Height)
                {
                    int left = (int)band.BottomBoundLine.Left + borderThickness;
                    int top = (int)band.BottomBoundLine.Top + borderThickness;
                    int right = (int)band.BottomBoundLine.Right - borderThickness;
                    int bottom = (int)band.BottomBoundLine.Bottom - borderThickness;
                    for (float x = left + width / 2; x < right - width / 2; x += width / 4)
                    {
                        for (float y = top + height / 2; y < bottom - height / 2; y += height / 4)
                        {
                            list.Add(new PointFloat(x, y));
                        }//for (float y = top + height / 2; y < bottom - height / 2; y += height / 4)
                    }//for (float x = left + width / 2; x < right - width / 2; x += width / 4)
                }//if (0 < band.BottomBoundLine.Width && 0 < band.BottomBoundLine.Height) 
            }//if(band.m_enumBinding == Band_HowToBind.TopAndBottomBoundLine) 
            else
            {
                // Otherwise the band's inner rectangle is gridded in the same way, with no border
                // shrink.
                if (0 < band.InnerRect.Width && 0 < band.InnerRect.Height)
                {
                    int left = (int)band.InnerRect.Left;
                    int top = (int)band.InnerRect.Top;
                    int right = (int)band.InnerRect.Right;
                    int bottom = (int)band.InnerRect.Bottom;
                    for (float x = left + width / 2; x < right - width / 2; x += width / 4)
                    {
                        for (float y = top + height / 2; y < bottom - height / 2; y += height / 4)
                        {
                            list.Add(new PointFloat(x, y));
                        }//for (float y = top + height / 2; y < bottom - height / 2; y += height / 4)
                    }//for (float x = left + width / 2; x < right - width / 2; x += width / 4)
                }//if (0 < band.InnerRect.Width && 0 < band.InnerRect.Height)
            }//else

            return list;
        }//private List<PointFloat> CalculateVectors(A.LD locationData, Band band)

        private List<PointFloat> CalculateVectors(A.LD locationData, ConstantLine line)
        {
            List<PointFloat> list = new List<PointFloat>(50);
            // The line's drawn rectangle gives the rows just above and below the line.
            Rectangle r = line.m_rectLine;

            int rectTextWidth = (int)locationData.A.m_rectFTextMeasured.Width;
            int rectTextHeight = (int)locationData.A.m_rectFTextMeasured.Height;
            // Candidate centres run along the line one label width apart. They start half a label
            // right of the left margin and stop before the right margin minus half a label.
            int ximax = m_lcUltimate.ScreenWidth - m_lcUltimate.m_viewXY.m_iMarginRight - rectTextWidth / 2;
            int yimin = m_lcUltimate.m_viewXY.m_iMarginTop + rectTextHeight;
            int yimax = m_lcUltimate.ScreenHeight - m_lcUltimate.m_viewXY.m_iMarginBottom - rectTextHeight;

            // The upper row is used only when the line's top lies between the top margin plus one
            // label height and the bottom limit. The lower row is tested in the same way for the
            // bottom. For example, top margin 20 and text height 10 give yimin 30, so a line top
            // at 25 gets no upper row.
            bool bFitsUpper = (yimin < r.Top && r.Top < yimax + rectTextHeight) ? true : false;
            bool bFitsLower = (yimin - rectTextHeight < r.Bottom && r.Bottom < yimax) ? true : false;
            
            int upperY = r.Top - rectTextHeight / 2;
            int lowerY = r.Bottom + rectTextHeight / 2;
            
            // The upper row centres sit half a label above the line's top.
            if (bFitsUpper) 
            {
                int ximin = m_lcUltimate.m_viewXY.m_iMarginLeft + rectTextWidth / 2;
                while (ximin < ximax) 
                {
                    list.Add(new PointFloat(ximin, upperY));
                    ximin += rectTextWidth;
                }
            }//if (bFitsUpper) 

            // The lower row centres sit half a label below the line's bottom.
            if (bFitsLower) 
            {
                int ximin = m_lcUltimate.m_viewXY.m_iMarginLeft + rectTextWidth / 2;
                while (ximin < ximax) 
                {
                    list.Add( new PointFloat(ximin, lowerY));
                    ximin += rectTextWidth;
                }
            }//if (bFitsLower) 

            return list;
        }//private List<PointFloat> CalculateVectors(A.LD locationData, ConstantLine line)

        private List<PointFloat> CalculateVectors(A.LD locationData, PolygonSeries polygonSeries)
        {
		    List<PointFloat> list = new List<PointFloat>((int) m_uMaxLocationCandidates);
		    
		    float width = locationData.A.m_rectFTextMeasured.Width;
		    float height = locationData.A.m_rectFTextMeasured.Height;

		    RectangleF r = polygonSeries.m_rectFPolygon;
		    float left = r.Left;
		    float right = r.Right;
		    float top = r.Top;
		    float bottom = r.Bottom;

            // Limits for the label's corner, keeping the whole label within the plot margins.
            float x0 = m_lcUltimate.m_viewXY.m_iMarginLeft;
            float x1 = m_lcUltimate.ScreenWidth - m_lcUltimate.m_viewXY.m_iMarginRight - width;
            float y0 = m_lcUltimate.m_viewXY.m_iMarginTop;
            float y1 = m_lcUltimate.ScreenHeight - m_lcUltimate.m_viewXY.m_iMarginBottom - height;
		    PointFloat p1; p1 = new PointFloat();
            // The grid steps by one label size over the polygon's bounding rectangle. For example,
            // with left 100 and width 40, the first column tests corners at x 120 and 160 and
            // yields centre x 140.
            for (float x = left + width / 2; x < right - width; x += width) 
            {
                if (x < x0 || x > x1)
                    continue;

			    for (float y = top + height / 2; y < bottom - height; y += height) 
                {
                    if (y < y0 || y > y1)
					    continue;

				    p1.X = x;
                    p1.Y = y;
				    // A cell is kept only when all four tested corners lie inside the polygon. The
				    // four tests reuse p1, changing one coordinate at a time.
				    if (ChartTools.PointInsidePolygon(p1, polygonSeries.m_aCoordsEdges) == false)
					    continue;                // text center bottom left
				    
                    p1.X = x + width;
				    if (ChartTools.PointInsidePolygon(p1, polygonSeries.m_aCoordsEdges) == false)
					    continue;                // text center bottom right
				    
                    p1.Y = y + height;
				    if (ChartTools.PointInsidePolygon(p1, polygonSeries.m_aCoordsEdges) == false)
					    continue;                // text center top right
				    
                    p1.X = x;
                    if (ChartTools.PointInsidePolygon(p1, polygonSeries.m_aCoordsEdges) == false)
                        continue;                // text center top left

				    // The stored candidate is the centre of the cell whose corners passed.
				    PointFloat ptCandidateLocation = new PointFloat(x + (width / 2), y + (height / 2));
                    list.Add(ptCandidateLocation);
			    }//for (float y = top; y < bottom - text height; y += text height) 
            }//for (float x = left; x < right - text width; x += text width) 

		    return list;
        }//private List<PointFloat> CalculateVectors(A.LD locationData, PolygonSeries polygonSeries)

        private List<PointFloat> CalculateVectors(A.LD locationData, BarSeries barSeries)
        {
            List<PointFloat> list = new List<PointFloat>(50);
            float textHeight = locationData.A.m_rectFTextMeasured.Height;
            // One column of candidates per bar, at the bar's horizontal centre.
            int barCount = barSeries.m_arectFBars.Count;
            for (int i = 0; i < barCount; i++)
            {
                RectangleF curBar = barSeries.m_arectFBars[i];
                float x = ((curBar.Left + curBar.Right) / 2f);
                // Bars whose centre lies outside the left or right plot margin give no candidates.
                if (x < m_lcUltimate.m_viewXY.m_iMarginLeft)
                    continue;
                if (m_lcUltimate.ScreenWidth - m_lcUltimate.m_viewXY.m_iMarginRight < x)
                    continue;

                // Starts half a label beyond the bar's bottom and moves one label height at a time
                // until just past its top. For example, bottom 300, top 200 and height 20 give y =
                // 310, 290, ..., 190.
                for (float y = curBar.Bottom + textHeight / 2; y > curBar.Top - textHeight; y -= textHeight)
                {
                    // Positions whose label would cross the top or bottom plot margin are skipped.
                    if (y < m_lcUltimate.m_viewXY.m_iMarginTop + textHeight / 2)
                        continue;

                    if (m_lcUltimate.ScreenHeight - m_lcUltimate.m_viewXY.m_iMarginBottom - textHeight / 2 < y)
                        continue;

                    list.Add(new PointFloat(x, y));
                }//for (float y = curBar.Bottom + textHeight / 2; y > curBar.Top - textHeight; y -= textHeight) 
            }//for (int i = 0; i < barCount; i++) 

            return list;
        }//private List<PointFloat> CalculateVectors(A.LD locationData, BarSeries barSeries)

        private List<PointFloat> CalculateVectors(A.LD locationData, PointLineSeriesBase pointLineSeries)
        {
            // Returns null when the screen coordinates cannot be computed, so the caller keeps the
            // zeroed entry.
            PointFloat[] coords = GetSeriesDataPointsMathematicalArray(pointLineSeries);
            if (coords == null)
                return null;

            List<PointFloat> list = new List<PointFloat>(2000);
            float textHeight = locationData.A.m_rectFTextMeasured.Height;
            float textWidth = locationData.A.m_rectFTextMeasured.Width;

            // Bounds for the label centre: the plot area shrunk by half the label on each side.
            float minX = m_lcUltimate.m_viewXY.m_iMarginLeft + textWidth / 2;
            float maxX = m_lcUltimate.ScreenWidth - m_lcUltimate.m_viewXY.m_iMarginRight - textWidth / 2;
            float minY = m_lcUltimate.m_viewXY.m_iMarginTop + textHeight / 2;
            float maxY = m_lcUltimate.ScreenHeight - m_lcUltimate.m_viewXY.m_iMarginBottom - textHeight / 2;

            if (coords != null && 0 < coords.Length)
            {
                // Series with more than 500 points use only offsets around each data point.
                // Smaller series also sample positions along each segment.
                bool bSkipEquals = 500 < coords.Length ? true : false;
                // The last point is not visited, so the neighbour reads at index+1 stay in range.
                int coordsCount = coords.Length - 1;

                float x0 = float.MaxValue, y0 = float.MaxValue;
                for (int coord = 0; coord < coordsCount; coord++)
                {
                    float x = coords[coord].X;
                    float y = coords[coord].Y;
                    // Points within 2 px in both x and y of the previously tested point are
                    // skipped. x0 and y0 start at float.MaxValue, so the first point is always
                    // tested.
                    if (Math.Abs(x0 - x) < 2 && Math.Abs(y0 - y) < 2)
                        continue;

                    TestPointAndTryToAdd(bSkipEquals, list, coords, textHeight, textWidth, minX, maxX, minY, maxY, coord);
                    x0 = x;
                    y0 = y;
                }//for (int coord = 0; coord < coordsCount; coord++) 
                // No candidate found: the first data point inside a stricter box is used as the
                // only candidate. The box keeps a full text width clear on the right and a full
                // text height at top and bottom.
                if (list.Count < 1) 
                {
                    for (int coord = 0, count = coords.Length; coord < count; coord++) 
                    {
                        float x = coords[coord].X;
                        float y = coords[coord].Y;
                        if (m_lcUltimate.m_viewXY.m_iMarginLeft < x && x < m_lcUltimate.ScreenWidth - m_lcUltimate.m_viewXY.m_iMarginRight - textWidth 
                            && m_lcUltimate.m_viewXY.m_iMarginTop + textHeight < y && y < m_lcUltimate.ScreenHeight - m_lcUltimate.m_viewXY.m_iMarginBottom - textHeight) 
                        {
                            list.Add(new PointFloat(x, y));
                            break;
                        }//if (point inside the margins) 
                    }//for (int coord = 0, count = coords.Length; coord < count; coord++) 
                }//if (list.Count < 1)

                // Worker threads reach this at the same time, so the dictionary update is locked
                // on the dictionary itself. The coordinates are kept for the overlap and crossing
                // filters.
                lock (m_dictionaryOverlap)
                {
                    if (m_dictionaryOverlap.ContainsKey(pointLineSeries))
                        m_dictionaryOverlap.Remove(pointLineSeries);

                    m_dictionaryOverlap.Add(pointLineSeries, coords);
                }//lock (m_dictionaryOverlap)
            }// if (coords != null && 0 < coords.Length) 

            return list;
        }//private List<PointFloat> CalculateVectors(A.LD locationData, PointLineSeriesBase pointLineSeries) 

        /// <summary>
        /// Check whether to add a point to list and add it if coordinates are suitable.
        /// </summary>
        private static void TestPointAndTryToAdd(bool topLeftManaged, List<PointFloat> list, PointFloat[] coords, float textHeight, float textWidth, float minX, float maxX, float minY, float maxY, int notYetConsideredIndex)
        {
            // In dense mode each data point yields up to four candidates taken beside local
            // extremes. Otherwise the segment to the next point is sampled.
            if (topLeftManaged)
            {
                // Four candidate centres are placed diagonally off the data point by half the
                // label plus 1 px. For example, point (100,50) with a 40x10 label gives (79,44),
                // (79,56), (121,44) and (121,56).
                float pointOffset = 1;
                PointFloat[] offsetPoints = new PointFloat[4];
                float currentX = coords[notYetConsideredIndex].X;
                float currentY = coords[notYetConsideredIndex].Y;
                offsetPoints[0] = new PointFloat(currentX - textWidth / 2 - pointOffset, currentY - textHeight / 2 - pointOffset);
                offsetPoints[1] = new PointFloat(currentX - textWidth / 2 - pointOffset, currentY + textHeight / 2 + pointOffset);
                offsetPoints[2] = new PointFloat(currentX + textWidth / 2 + pointOffset, currentY - textHeight / 2 - pointOffset);
                offsetPoints[3] = new PointFloat(currentX + textWidth / 2 + pointOffset, currentY + textHeight / 2 + pointOffset);

                for (int offsetPointIndex = 0; offsetPointIndex < 4; offsetPointIndex++)
                {
                    float pointX = offsetPoints[offsetPointIndex].X;
                    float pointY = offsetPoints[offsetPointIndex].Y;

                    // Index 0 is skipped because the test reads the previous point.
                    if (minX <= pointX && pointX <= maxX &&
                         0 < notYetConsideredIndex)
                    {
                        bool bNotInTheMiddle = false;
                        // A candidate whose y is at most both neighbours' y is bounded using its y
                        // minus half a label. One at least both neighbours' y must lie inside the
                        // Y bounds itself. Candidates matching neither case are not added.
                        if (pointY <= coords[notYetConsideredIndex - 1].Y && pointY <= coords[notYetConsideredIndex + 1].Y)
                        {
                            if (minY < (pointY - textHeight / 2) && (pointY - textHeight / 2) < maxY)
                                bNotInTheMiddle = !IsPointInTheMiddle(coords, notYetConsideredIndex, pointX, pointY, textWidth, textHeight);
                        }//if (pointY <= coords[notYetConsidered - 1].Y && pointY <= coords[notYetConsidered + 1].Y) 
                        else if (coords[notYetConsideredIndex - 1].Y <= pointY && coords[notYetConsideredIndex + 1].Y <= pointY &&
                                    minY < pointY && pointY < maxY)
                            bNotInTheMiddle = !IsPointInTheMiddle(coords, notYetConsideredIndex, pointX, pointY, textWidth, textHeight);
                        // Added only after IsPointInTheMiddle finds no data under the label.
                        if (bNotInTheMiddle)
                            list.Add(offsetPoints[offsetPointIndex]);
                    }//if (minX <= pointX && pointX <= maxX && 0 < notYetConsideredIndex)
                }//for (int offsetPointIndex = 0; offsetPointIndex < 4; offsetPointIndex++) 
            }//if (topLeftManaged)
            else
            {
                AddPointsInBetweenAndTryToAddDistanced(list, coords, textHeight, textWidth, minX, maxX, minY, maxY, notYetConsideredIndex);
            }//else
        }//private static void TestPointAndTryToAdd(bool topLeftManaged, List<PointFloat> list, PointFloat[] coords, float textHeight, float textWidth, float minX, float maxX, float minY, float maxY, int notYetConsideredIndex)

        private static void AddPointsInBetweenAndTryToAddDistanced(List<PointFloat> list, PointFloat[] coords, float textHeight, float textWidth, float minX, float maxX, float minY, float maxY, int notYetConsideredIndex)
        {
            // The last point has no following segment to sample.
            if (coords.Length - 1 <= notYetConsideredIndex)
                return;

            // Samples per segment shrink as the point count grows, clamped to 2..100. For example,
            // 10 points give 50, 400 points give 1.25 raised to 2, and more than 500 give under 1
            // and return. With a float count of 2.5, the loop samples i = 0, 1, 2.
            float count = (500.0f / coords.Length);  // try 500 // interpolation points
            if (count < 1)
                return;

            if (count < 2)
                count = 2;
            else if (100 < count)
                count = 100;

            float currentX = coords[notYetConsideredIndex].X;
            float currentY = coords[notYetConsideredIndex].Y;

            float nextX = coords[notYetConsideredIndex + 1].X;
            float nextY = coords[notYetConsideredIndex + 1].Y;

            // Each step moves a fraction 1/count along the segment from the current point toward
            // the next one.
            float stepX = (nextX - currentX) / count;
            float stepY = (nextY - currentY) / count;

            for (float i = 0; i < count; i++)
            {
                float pointXBetween = currentX + i * stepX;
                float pointYBetween = currentY + i * stepY;

                float pointOffset = 1;
                PointFloat[] offsetPoints = new PointFloat[4];
                offsetPoints[0] = new PointFloat(pointXBetween - textWidth / 2 - pointOffset, pointYBetween - textHeight / 2 - pointOffset);
                offsetPoints[1] = new PointFloat(pointXBetween - textWidth / 2 - pointOffset, pointYBetween + textHeight / 2 + pointOffset);
                offsetPoints[2] = new PointFloat(pointXBetween + textWidth / 2 + pointOffset, pointYBetween - textHeight / 2 - pointOffset);
                offsetPoints[3] = new PointFloat(pointXBetween + textWidth / 2 + pointOffset, pointYBetween + textHeight / 2 + pointOffset);
                for (int offsetPointIndex = 0; offsetPointIndex < 4; offsetPointIndex++)
                {
                    float pointX = offsetPoints[offsetPointIndex].X;
                    float pointY = offsetPoints[offsetPointIndex].Y;

                    // The whole offset centre must lie within the shrunk plot bounds before the
                    // data test is made.
                    if (minX <= pointX && pointX <= maxX && minY <= pointY && pointY <= maxY)
                    {
                        if (!IsPointInTheMiddle(coords, notYetConsideredIndex, pointX, pointY, textWidth, textHeight))
                            list.Add(offsetPoints[offsetPointIndex]);
                    }//if (minX <= pointX && pointX <= maxX && minY <= pointY && pointY <= maxY) 
                }//for (int offsetPointIndex= 0; offsetPointIndex < 4; offsetPointIndex++)
            }//for (float i = 0; i < count; i++) 
        }//private static void AddPointsInBetweenAndTryToAddDistanced(List<PointFloat> list, PointFloat[] coords, float textHeight, float textWidth, float minX, float maxX, float minY, float maxY, int notYetConsideredIndex)

        /// <summary>
        /// Checks whether supplied point is in the middle of graph containing supplied coords, with respect to supplied text dimensions.
        /// </summary>
        private static bool IsPointInTheMiddle(PointFloat[] coords, int notYetConsidered, float pointX, float pointY, float textWidth, float textHeight)
        {
			float ylow_end = float.MaxValue;
			float yhigh_end = float.MinValue;
			// Scans data points whose x lies within the label's horizontal span, backward from
			// index-1 and forward from index+1. Each scan stops at the first point outside the
			// span, which relies on x increasing with index.
			float tx = pointX - textWidth / 2;
			float ty1 = pointY - textHeight / 2;
			float ty2 = pointY + textHeight / 2;
			int backindex = notYetConsidered - 1;
			float yvalplus;
            for (; 0 <= backindex && tx <= coords[backindex].X; backindex--)
            {
				yvalplus = coords[backindex].Y;
				// A data y inside the label's vertical span means the series is drawn under the
				// label.
				if (ty1 <= yvalplus && yvalplus <= ty2)
					return true;
				if (yvalplus < ylow_end)
					ylow_end = yvalplus;
				if (yhigh_end < yvalplus)
					yhigh_end = yvalplus;

				// Also true when the points seen so far reach from above the label to below it, so
				// the line passes behind it between samples. For example, span 40..50 with y
				// values 30 then 60 gives low 30 <= 40 and high 60 >= 50.
				if (ylow_end <= ty1 && ty2 <= yhigh_end)
					return true;
			}//for (int backindex = notYetConsidered - 1; 0 <= backindex && tx <= coords[backindex].X; backindex--) 

			// The forward scan starts with fresh extremes, so the two sides are judged separately.
			int forindex = notYetConsidered + 1;
            float tx2 = pointX + textWidth / 2;
            int coordsCount = coords.Length;
			ylow_end = float.MaxValue;
			yhigh_end = float.MinValue;
            for (; forindex < coordsCount && coords[forindex].X <= tx2; forindex++)
            {
                yvalplus = coords[forindex].Y;
				if (ty1 <= yvalplus && yvalplus <= ty2)
					return true;
				if (yvalplus < ylow_end)
					ylow_end = yvalplus;
				if (yhigh_end < yvalplus)
					yhigh_end = yvalplus;

				if (ylow_end <= ty1 && ty2 <= yhigh_end)
					return true;
			}//for (int forindex = notYetConsidered + 1; forindex < coords.Length && coords[forindex].X <= tx2; forindex++) 

			return false;
        }//private static bool IsPointInTheMiddle(PointFloat[] coords, int notYetConsidered, float pointX, float pointY, float textWidth, float textHeight)

        private void CheckSeriesDataOverlap(PointLineSeriesBase series, A.LD annotation, PointFloat[] aAllSeriesPoints)
        {
            float width = annotation.A.m_rectFTextMeasured.Width;
            float height = annotation.A.m_rectFTextMeasured.Height;

            // Works on a copy. The first candidate is kept as a default in case every candidate is
            // rejected.
            List<PointFloat> lsFarthestPoints = new List<PointFloat>(annotation.m_pointScreen1);
            PointFloat ptAnnotationDefaultPoint = new PointFloat(lsFarthestPoints[0].X, lsFarthestPoints[0].Y);

            for (int i = lsFarthestPoints.Count, index = 0; index < i; index++)
            {
                RectangleF rectAnnotation = new RectangleF(lsFarthestPoints[index].X - width / 2,
                    lsFarthestPoints[index].Y - height / 2,
                    width,
                    height);

                // IntersectsSomething(RectangleF) is true when the rectangle reaches into the plot
                // area, so candidates lying wholly outside it are removed here.
                if (IntersectsSomething(rectAnnotation) == false)
                {
                    lsFarthestPoints.RemoveAt(index);
                    i--;
                    index--;
                }//if (IntersectsSomething(rectAnnotation) == false)
                else
                {
                    bool bFound = false;
                    // With the line visible, any segment that touches the label rectangle rejects
                    // the candidate.
                    if (series.m_bLineVisible)
                    {
                        int coordCount = aAllSeriesPoints.Length - 1;
                        for (int coordIndex = 0; coordIndex < coordCount; coordIndex++)
                        {
                            if (RectangleIntersectsWithLine(rectAnnotation, aAllSeriesPoints[coordIndex], aAllSeriesPoints[coordIndex + 1]))
                            {
                                lsFarthestPoints.RemoveAt(index);
                                i--;
                                index--;
                                bFound = true;
                                break;
                            }//if (RectangleIntersectsWithLine(rectAnnotation, p1, p2))
                        }//for (int coordIndex = 0; coordIndex < coordCount; coordIndex++)
                    }//if (series.m_bLineVisible)

                    // With points visible, a data point inside the rectangle rejects the
                    // candidate. The loop bound leaves out the last point.
                    if ((bFound == false) && series.m_bPointsVisible)
                    {
                        int coordCount = aAllSeriesPoints.Length - 1;
                        for (int coordIndex = 0; coordIndex < coordCount; coordIndex++)
                        {
                            if (rectAnnotation.Contains(aAllSeriesPoints[coordIndex].X, aAllSeriesPoints[coordIndex].Y))
                            {
                                lsFarthestPoints.RemoveAt(index);
                                i--;
                                index--;
                                break;
                            }
                        }//for (int coordIndex = 0; coordIndex < coordCount; coordIndex++)
                    }//if ((bFound == false) && series.m_bPointsVisible)
                }//else
            }//for (int i = lsFarthestPoints.Count, index = 0; index < i; index++)

            // All rejected: the default first candidate is kept so the entry still has a position.
            if (lsFarthestPoints.Count < 1)
                lsFarthestPoints.Add(ptAnnotationDefaultPoint);

            // Replaced only when the count changed. For example, five candidates that were all
            // rejected become the single default point.
            if (lsFarthestPoints.Count != annotation.m_pointScreen1.Length)
                annotation.m_pointScreen1 = lsFarthestPoints.ToArray();
        }//private void CheckSeriesDataOverlap(PointLineSeriesBase series, A.LD annotation, PointFloat[] aAllSeriesPoints)

        private bool RectangleIntersectsWithLine(RectangleF rect, PointFloat p1, PointFloat p2)
        {
            // Tests whether the segment p1-p2 touches the rectangle, by trivial rejection, then an
            // endpoint-inside test, then an edge-crossing test.
            float left = rect.Left;
            float top = rect.Top;
            float right = rect.Right;
            float bottom = rect.Bottom;

            float p1x = p1.X;
            float p1y = p1.Y;
            float p2x = p2.X;
            float p2y = p2.Y;

            // Both endpoints beyond the same side means no contact.
            if (p1x < left && p2x < left)
                return false;

            if (right < p1x && right < p2x)
                return false;

            if (p1y < top && p2y < top)
                return false;

            if (bottom < p1y && bottom < p2y)
                return false;

            // An endpoint inside the rectangle, edges included, means contact.
            if (left <= p1x && p1x <= right && top <= p1y && p1y <= bottom)
                return true;

            if (left <= p2x && p2x <= right && top <= p2y && p2y <= bottom)
                return true;

            PointFloat point1 = new PointFloat(left, top);
            PointFloat point2 = new PointFloat(right, top);
            PointFloat point3 = new PointFloat(left, bottom);
            PointFloat point4 = new PointFloat(right, bottom);
            PointFloat crapArea;
			crapArea = new PointFloat();
            
            // Otherwise the segment must cross one of the four edges: top, right, bottom or left.
            if (ChartTools.LineIntersection(point1, point2, p1, p2, out crapArea))
                return true;
            if (ChartTools.LineIntersection(point2, point4, p1, p2, out crapArea))
                return true;
            if (ChartTools.LineIntersection(point3, point4, p1, p2, out crapArea))
                return true;
            if (ChartTools.LineIntersection(point1, point3, p1, p2, out crapArea))
                return true;

            return false;
        }//private bool RectangleIntersectsWithLine(RectangleF rect, PointFloat p1, PointFloat p2)

        private bool IntersectsSomething(RectangleF textLocation)
        {
            // Returns true when the rectangle reaches into the plot area bounded by the view
            // margins. It returns false when the rectangle lies wholly left of, above, below or
            // right of that area.
            if (textLocation.Right < m_lcUltimate.m_viewXY.m_iMarginLeft)
                return false;
            if (textLocation.Bottom < m_lcUltimate.m_viewXY.m_iMarginTop)
                return false;
            if (m_lcUltimate.ScreenHeight - m_lcUltimate.m_viewXY.m_iMarginBottom < textLocation.Top)
                return false;
            if (m_lcUltimate.ScreenWidth - m_lcUltimate.m_viewXY.m_iMarginRight < textLocation.Left)
                return false;
            return true;
        }//private bool IntersectsSomething(RectangleF textLocation)

        private bool IntersectsSomething(PointFloat p1)
        {
            // Returns true when the point lies inside the plot area, with margin edges included.
            if (p1.X < m_lcUltimate.m_viewXY.m_iMarginLeft)
                return false;
            if (p1.Y < m_lcUltimate.m_viewXY.m_iMarginTop)
                return false;
            if (m_lcUltimate.ScreenHeight - m_lcUltimate.m_viewXY.m_iMarginBottom < p1.Y)
                return false;
            if (m_lcUltimate.ScreenWidth - m_lcUltimate.m_viewXY.m_iMarginRight < p1.X)
                return false;
            return true;
        }//private bool IntersectsSomething(PointFloat p1)

        private Rectangle GetTitleRectangle(BatchTextDrawItem annotation)
        {
            // Rectangle of the measured text size centred on the item's location, truncated to
            // whole pixels.
            Rectangle rectText = new Rectangle((int)(annotation.m_pnLocation.X - annotation.m_rectFTextMeasured.Width / 2), (int)(annotation.m_pnLocation.Y - annotation.m_rectFTextMeasured.Height / 2), (int)annotation.m_rectFTextMeasured.Width, (int)annotation.m_rectFTextMeasured.Height);
            return rectText;
        }//private Rectangle GetTitleRectangle(BatchTextDrawItem annotation)

        private static Rectangle GetTitleRectangle(TitleBase title)
        {
            return title.m_rectDraw;
        }

        private Rectangle GetTitleRectangle(A.LD annotation)
        {
            // Rectangle of the measured text size centred on the entry's current location.
            PointFloat loc = annotation.CurrentLocation();
            int x = (int)(loc.X - annotation.A.m_rectFTextMeasured.Width / 2f);
            int y = (int)(loc.Y - annotation.A.m_rectFTextMeasured.Height / 2);
            Rectangle rectText = new Rectangle(x, y, (int)annotation.A.m_rectFTextMeasured.Width, (int)annotation.A.m_rectFTextMeasured.Height);
            return rectText;
        }//private Rectangle GetTitleRectangle(A.LD annotation) 

        private Rectangle GetTitleRectangle(A.LD annotation, int index)
        {
            // Rectangle of the measured text size centred on the candidate at the given index.
            PointFloat loc = annotation.CurrentLocation(index);
            int x = (int)(loc.X - annotation.A.m_rectFTextMeasured.Width / 2);
            int y = (int)(loc.Y - annotation.A.m_rectFTextMeasured.Height / 2);
            Rectangle rectText = new Rectangle(x, y, (int)annotation.A.m_rectFTextMeasured.Width, (int)annotation.A.m_rectFTextMeasured.Height);
            return rectText;
        }//private Rectangle GetTitleRectangle(A.LD annotation, int index) 

        private bool CheckIfValuePointIsSuitable(A.LD locData)
        {
            SeriesTitle movableTitle;
            // In GDI form-location mode, or when chart parts are missing, no geometry is tested. A
            // series title is suitable only if its position is locked and an X value is stored.
            // Other titles need only a stored X that is not NaN.
            if (m_lcUltimate == null ||
                m_lcUltimate.m_viewXY == null ||
                m_lcUltimate.m_renderOptions == null ||
                (m_bUseSeriesTitleLocationsFromForm && m_lcUltimate.m_renderDestination == A.TG.GDI 
                                             && (m_lcUltimate.m_bTriggerGDIRender || m_lcUltimate.m_renderOptions.m_renderOptionsViewXY.m_bGDIRendering)))
            {
                movableTitle = locData.A.m_titleRelated as SeriesTitle;
                if (movableTitle != null)
                    return movableTitle.m_bLockAutoPosition && !double.IsNaN(locData.m_ptDLocation.X);
                else
                    return !double.IsNaN(locData.m_ptDLocation.X);
            }//if (m_bUseSeriesTitleLocationsFromForm && m_lcUltimate.m_renderDestination == A.TG.GDI) 

            // An entry with no candidates is unsuitable, which makes the caller rebuild.
            if (locData.m_pointScreen1 == null)
                return false;

            // A change of render destination since the last CalculateLocations makes every entry
            // unsuitable.
            if (m_lcUltimate.m_renderDestination != m_prevGDIDestination)
                return false;

            Rectangle rect = GetTitleRectangle(locData);

            bool unSuitables = true;
            if (unSuitables)
            {
                int coordsCount = locData.m_pointScreen1.Length;
                // The first candidate whose rectangle reaches into the plot area is adopted: its
                // axis values become the stored location and its index becomes the chosen one.
                // This reads the axis-value array at the same index.
                for (int index = 0; index < coordsCount; index++)
                {
                    rect = GetTitleRectangle(locData, index);
                    if (IntersectsSomething(rect))
                    {
                        locData.m_ptDLocation.X = locData.m_ptDimensionlessPoint[index].X;
                        locData.m_ptDLocation.Y = locData.m_ptDimensionlessPoint[index].Y;
                        locData.m_candidateLocationIndex = index;
                        return true;
                    }
                }//for (int index = 0; index < coordsCount; index++)
            }//if (unSuitables)

            // No candidate reached the plot area, so false is returned.
            return !unSuitables;
        }//private bool CheckIfValuePointIsSuitable(A.LD locData)        

        internal void DrawSeriesTitles()
        {
            if (m_lcUltimate == null || m_lcUltimate.m_viewXY == null || m_lcUltimate.m_rd == null)
                return;

            // Shadow items and text items are gathered for one batched draw at the end.
            List<BatchTextDrawItem> auxTempList = new List<BatchTextDrawItem>(m_iCountListItems);

            RectangleF tempRectFloat;
			tempRectFloat = new RectangleF();
            AxisX DefaultXAxis = null;
            AxisY DefaultYAxis = null;

            // The first X and Y axes serve titles whose placement is not a series.
            if (m_lcUltimate.m_viewXY.m_listXAxes != null && m_lcUltimate.m_viewXY.m_listXAxes.Count > 0) 
                DefaultXAxis = m_lcUltimate.m_viewXY.m_listXAxes[0];

            if (m_lcUltimate.m_viewXY.m_listYAxes != null && m_lcUltimate.m_viewXY.m_listYAxes.Count > 0) 
                DefaultYAxis = m_lcUltimate.m_viewXY.m_listYAxes[0];

            for (int i = 0; i < m_iCountListItems; i++)
            {
                A.LD locationData = m_lrLocator[i];
                if (locationData.m_pointScreen1 == null || locationData.m_pointScreen1.Length < 1)
                    continue;

                BatchTextDrawItem rawItem = locationData.A;
                BorderedFilledTitle title = null;
                // Finds the title object for the entry's series type. PointLineSeriesBase is
                // tested first.
                if (rawItem.m_objectRelated is PointLineSeriesBase)
                    title = (rawItem.m_objectRelated as PointLineSeriesBase).m_title;
                else if (rawItem.m_objectRelated is FreeformPointLineSeries)
                    title = (rawItem.m_objectRelated as FreeformPointLineSeries).m_title;
                else if (rawItem.m_objectRelated is BarSeries)
                    title = (rawItem.m_objectRelated as BarSeries).m_title;
                else if (rawItem.m_objectRelated is PolygonSeries)
                    title = (rawItem.m_objectRelated as PolygonSeries).m_title;
                else if (rawItem.m_objectRelated is ConstantLine)
                    title = (rawItem.m_objectRelated as ConstantLine).m_title;
                else if (rawItem.m_objectRelated is Band)
                    title = (rawItem.m_objectRelated as Band).m_title;

                AxisX AssignedXAxis;
                AxisY AssignedYAxis;

                // A title placed by a series uses that series' axes. Any other placement uses the
                // default axes.
                if (title.m_placementRelated is SeriesBaseXY) 
                {
                    SeriesBaseXY ser = title.m_placementRelated as SeriesBaseXY;
                    AssignedXAxis = ser.m_axisXRelated;
                    AssignedYAxis = ser.m_axisYRelated;
                }
                else 
                {
                    AssignedXAxis = DefaultXAxis;
                    AssignedYAxis = DefaultYAxis;
                }

                PointFloat location;
				// A manually dragged title sits at its drag start plus the mouse offset.
				if(title.m_bMovedManually)
					location = new PointFloat(title.m_iDragStartItemPositionX + title.m_iMouseMoveOffsetFromDownX, title.m_iDragStartItemPositionY + title.m_iMouseMoveOffsetFromDownY);
				else
				{
					location = locationData.CurrentLocation();
					// Starting from the current location, steps through the candidates until one
					// lies in the plot area. If none does, the last candidate remains and is
					// skipped by the check below.
					for (int index = 0, i2 = locationData.m_pointScreen1.Length; IntersectsSomething(location) == false && index < i2; index++)
					{
						location = locationData.CurrentLocation(index);
					}//for (index = 0; IntersectsSomething(location) == false && index < locationData.m_pointScreen1.Length; index++) 
				}

                // The drawn location is stored back as axis values, raised to the axis minimum
                // when below it. For example, with a minimum of 0, a value of -3 becomes 0.
                if (AssignedYAxis != null && AssignedXAxis != null)
                {
                    double val;
                    AssignedXAxis.CoordToValue((int)location.X, out val, false);
                    if (val < AssignedXAxis.m_dMinimum)
                        val = AssignedXAxis.m_dMinimum;
                    double valY;
                    AssignedYAxis.CoordToValue(location.Y, out valY);
                    if (valY < AssignedYAxis.m_dMinimum)
                        valY = AssignedYAxis.m_dMinimum;
                    locationData.m_ptDLocation = new PointDouble2D(val, valY);
                }

                // A location outside the plot area is not drawn.
                if (IntersectsSomething(location))
                {
                    BatchTextDrawItem teDrawItem = new BatchTextDrawItem(
                            rawItem.m_objectRelated,
                            rawItem.m_titleRelated,
                            rawItem.m_strText,
                            location,
                            rawItem.m_font,
                            rawItem.m_color,
                            Alignment.Center,
                            Alignment.Center,
                            rawItem.m_dAngle,
                            ref tempRectFloat);

                    // Text rectangle centred on the location, used for the plot-area test, the
                    // title's draw rectangle and the fill.
                    RectangleF textRect = new RectangleF(location.X - rawItem.m_rectFTextMeasured.Width / 2,
                        location.Y - rawItem.m_rectFTextMeasured.Height / 2,
                        rawItem.m_rectFTextMeasured.Width,
                        rawItem.m_rectFTextMeasured.Height);
                    if (IntersectsSomething(textRect))
                    {
                        // Shadow items come before the text item in the batch.
                        auxTempList.AddRange(title.m_shadow.GetShadowDrawingItems(teDrawItem));
                        auxTempList.Add(teDrawItem);

                        //INFO: Updates the rectangle so that next possible movable annotation label won't
                        //be drawn on top of it. It's bit sloppy solution though.
                        rawItem.m_titleRelated.m_rectDraw = new Rectangle((int)textRect.Left, (int)textRect.Top, (int)textRect.Width, (int)textRect.Height);

                        // The title last clicked in the view gets the chart's highlight colour.
                        if (m_lcUltimate.m_viewXY.m_lastClickedItem.Item == title)
                            teDrawItem.m_color = m_lcUltimate.GetHighlightColor(title);

                        // The fill and border are drawn only when a fill style other than NoFill
                        // is set.
                        if (title.m_fill != null && title.m_fill.m_enumStyle != FillStyle.NoFill)
                            m_lcUltimate.DrawFilledRectangle(textRect, new PointFloat((float)0.5, (float)0.5), title.m_fill, true, m_lcUltimate.m_viewXY.m_drawRoundGraphRectInside, title.m_dAngle, title.m_border.m_style, title.m_border.m_fWidth, title.m_border.m_color1, title.m_border.m_color2, false);
                    }//if (IntersectsSomething(textRect))
                }//if (IntersectsSomething(location)) 
            }//for (int i = 0; i < m_iCountListItems; i++)

            // All titles are drawn in one batch and also appended to the view's series-title list.
            m_lcUltimate.m_rd.DrawBatch(auxTempList);
            m_lcUltimate.m_viewXY.m_listSeriesTitles.AddRange(auxTempList);
        }//internal void DrawSeriesTitles()

        internal void DrawSeriesTitles_GDI()
        {
            // GDI counterpart of DrawSeriesTitles. It also resolves axes for titles placed by an
            // axis, and it takes positions from stored axis values.
            List<BatchTextDrawItem> auxTempList = new List<BatchTextDrawItem>(m_iCountListItems);

            RectangleF tempRectFloat;
			tempRectFloat = new RectangleF();
            AxisX DefaultXAxis = null;
            AxisY DefaultYAxis = null;

            if (m_lcUltimate.m_viewXY.m_listXAxes != null && m_lcUltimate.m_viewXY.m_listXAxes.Count > 0) 
                DefaultXAxis = m_lcUltimate.m_viewXY.m_listXAxes[0];

            if (m_lcUltimate.m_viewXY.m_listYAxes != null && m_lcUltimate.m_viewXY.m_listYAxes.Count > 0) 
                DefaultYAxis = m_lcUltimate.m_viewXY.m_listYAxes[0];


            for (int i = 0; i < m_iCountListItems; i++)
            {
                A.LD locationData = m_lrLocator[i];
                if (locationData.m_pointScreen1 == null || locationData.m_pointScreen1.Length < 1)
                    continue;

                // Starts from the entry's current candidate. This may be replaced below when both
                // axes are known.
                PointFloat loc = locationData.CurrentLocation();
                BatchTextDrawItem rawItem = locationData.A;
                BorderedFilledTitle title = null;
                if (rawItem.m_objectRelated is PointLineSeriesBase)
                    title = (rawItem.m_objectRelated as PointLineSeriesBase).m_title;
                else if (rawItem.m_objectRelated is FreeformPointLineSeries)
                    title = (rawItem.m_objectRelated as FreeformPointLineSeries).m_title;
                else if (rawItem.m_objectRelated is BarSeries)
                    title = (rawItem.m_objectRelated as BarSeries).m_title;
                else if (rawItem.m_objectRelated is PolygonSeries)
                    title = (rawItem.m_objectRelated as PolygonSeries).m_title;
                else if (rawItem.m_objectRelated is ConstantLine)
                    title = (rawItem.m_objectRelated as ConstantLine).m_title;
                else if (rawItem.m_objectRelated is Band)
                    title = (rawItem.m_objectRelated as Band).m_title;

                AxisX AssignedXAxis;
                AxisY AssignedYAxis;

                // A series placement uses the series' axes. An axis placement uses that axis with
                // the default axis of the other direction. Anything else uses both default axes.
                if (title.m_placementRelated is SeriesBaseXY) 
                {
                    SeriesBaseXY ser = title.m_placementRelated as SeriesBaseXY;
                    AssignedXAxis = ser.m_axisXRelated;
                    AssignedYAxis = ser.m_axisYRelated;
                }
                else if (title.m_placementRelated is AxisY) 
                {
                    AssignedXAxis = DefaultXAxis;
                    AssignedYAxis = title.m_placementRelated as AxisY;
                }
                else if (title.m_placementRelated is AxisX) 
                {
                    AssignedXAxis = title.m_placementRelated as AxisX;
                    AssignedYAxis = DefaultYAxis;
                }//else if (title.m_placementRelated is AxisX) 
                else 
                {
                    AssignedXAxis = DefaultXAxis;
                    AssignedYAxis = DefaultYAxis;
                }

				if (AssignedXAxis != null && AssignedYAxis != null)
				{
					// With form locations, the stored axis values are mapped back to the screen.
					if (this.m_bUseSeriesTitleLocationsFromForm)
					{
						loc = new PointFloat(AssignedXAxis.ValueToCoord(locationData.m_ptDLocation.X), AssignedYAxis.ValueToCoord(locationData.m_ptDLocation.Y));
					}
					else
					{
						// Otherwise only a manually moved title is mapped from its mouse-move
						// value position. Other titles keep the current candidate.
						if(title.m_bMovedManually)
							loc = new PointFloat(AssignedXAxis.ValueToCoord(title.m_pointMouseMoveValuePosition.X), AssignedYAxis.ValueToCoord(title.m_pointMouseMoveValuePosition.Y));                    
					}
				}//if (AssignedXAxis != null && AssignedYAxis != null)

                
                // A location outside the plot area is not drawn.
                if (IntersectsSomething(loc))
                {
                    BatchTextDrawItem teDrawItem = new BatchTextDrawItem(
                        rawItem.m_objectRelated,
                        rawItem.m_titleRelated,
                        rawItem.m_strText,
                        loc,
                        rawItem.m_font,
                        rawItem.m_color,
                        Alignment.Center,
                        Alignment.Center,
                        rawItem.m_dAngle,
                        ref tempRectFloat);

                    auxTempList.AddRange(title.m_shadow.GetShadowDrawingItems(teDrawItem));
                    auxTempList.Add(teDrawItem);

                    RectangleF textRect = new RectangleF(loc.X - rawItem.m_rectFTextMeasured.Width / 2,
                        loc.Y - rawItem.m_rectFTextMeasured.Height / 2,
                        rawItem.m_rectFTextMeasured.Width,
                        rawItem.m_rectFTextMeasured.Height);

                    // The fill is drawn through the GDI routine, and only when a fill style other
                    // than NoFill is set.
                    if (title.m_fill != null && title.m_fill.m_enumStyle != FillStyle.NoFill)
                        m_lcUltimate.DrawFilledRectangle_GDI(textRect, new PointFloat((float)0.5, (float)0.5), title.m_fill, true,
                            m_lcUltimate.m_viewXY.m_drawRoundGraphRectInside, title.m_dAngle, title.m_border.m_style, title.m_border.m_fWidth,
                            title.m_border.m_color1, title.m_border.m_color2);
                }//if (IntersectsSomething(loc)) 
            }//for (int i = 0; i < m_iCountListItems; i++)

			// All collected items are drawn in one batch through m_gu.
			m_lcUltimate.m_gu.DrawBatch(auxTempList);

            return;
        }//internal void DrawSeriesTitles_GDI() 

        internal void UpdateTitle(BorderedFilledTitle titleRelated)
        {
            // Removes the first entry belonging to the title and flags recalculation. The list
            // lock is not taken.
            for (int i = 0; i < m_iCountListItems; i++)
            {
                if (m_lrLocator[i].A.m_titleRelated == titleRelated)
                {
                    m_lrLocator.RemoveAt(i);
                    m_iCountListItems--;
                    m_bRecalculate = true;
                    return;
                }//if (m_lrLocator[i].A.m_titleRelated == titleRelated) 
            }//for (int i = 0; i < m_iCountListItems; i++) 
        }//internal void UpdateTitle(BorderedFilledTitle titleRelated) 

        internal void UpdateTitle(SeriesTitle titleRelated)
        {
            for (int i = 0; i < m_iCountListItems; i++)
            {
                if (m_lrLocator[i].A.m_titleRelated == titleRelated)
                {
                    m_lrLocator[i].A.m_color = titleRelated.m_color;
                    // The colour is copied in every case. Candidates for this entry alone are
                    // rebuilt only when the font or the text changed.
                    bool bUpdate = (m_lrLocator[i].A.m_font != titleRelated.m_font) || (m_lrLocator[i].A.m_strText != titleRelated.m_strTitleText);
                    m_lrLocator[i].A.m_font = titleRelated.m_font;
                    m_lrLocator[i].A.m_strText = titleRelated.m_strTitleText;

                    if (bUpdate)
                    {
                        RecalculateLocationData(m_lrLocator[i]);
                        return;
                    }//if(bUpdate) 
                    break;
                }//if (m_lrLocator[i].A.m_titleRelated == titleRelated) 
            }//for (int i = 0; i < m_iCountListItems; i++) 
        }//internal void UpdateTitle(SeriesTitle titleRelated) 

        public override string ToString()
        {
            return "";
        }//public override string ToString()

        #endregion memberfunctions


        #region helper_methods

        /// <summary>
        /// Computes the series' screen coordinates over the full X axis range without disturbing
        /// the series' incremental drawing state. It returns null when the chart, the axes or the Y
        /// axis index are unavailable.
        /// </summary>
        private PointFloat[] GetSeriesDataPointsMathematicalArray(PointLineSeriesBase series)
        {
            if (m_lcUltimate == null || m_lcUltimate.m_viewXY == null || m_lcUltimate.m_viewXY.m_listYAxes == null
                || series.m_axisXRelated == null || series.m_axisYRelated == null)
                return null;

            // The Y axis must be one of the view's axes. Its index selects the graph segment.
            int axisIndex = m_lcUltimate.m_viewXY.m_listYAxes.IndexOf(series.m_axisYRelated);
            if (axisIndex < 0)
                return null;

            // In the layered layout all Y axes share one segment, so index 0 is used.
            if (m_lcUltimate.m_viewXY.m_YAxesLayout == YAxesLayout.Layered)
                axisIndex = 0;

            FreeformPointLineSeries c = null;
            PointLineSeries d = null;

            // Only these two series types carry extra range-seek fields that must be saved.
            if (series is PointLineSeries)
                d = series as PointLineSeries;
            else if (series is FreeformPointLineSeries)
                c = series as FreeformPointLineSeries;

            // The series keeps bookkeeping for incremental updates: last sample indices, last X
            // values and range-seek starts. These are saved here, reset so the calculation covers
            // the whole axis range from its minimum, and restored afterwards.
            double prevLineTime = series.m_dLinePreviousUpdateLastPointX;
            int prevLineIndex = series.m_iLinePreviousUpdateLastSampleIndex;
            int cTemp = 0;
            int dTemp0 = 0, dTemp1 = 0;
            double prevPointTime = series.m_dPointsPreviousUpdateLastPointX;
            int prevPointStart0 = series.m_iPointsLastRangeSeekStartPointIndex0;
            int prevPointStart1 = series.m_iPointsLastRangeSeekStartPointIndex1;
            int prevPointIndex = series.m_iPointsPreviousUpdateLastSampleIndex;

            if (c != null) 
            {
                cTemp = c.m_iLineLastNonPointCountLimitedUpdateIndex0;
                c.m_iLineLastNonPointCountLimitedUpdateIndex0 = 0;
            }//if (c != null) 

            if (d != null) 
            {
                dTemp0 = d.m_iLineLastRangeSeekStartPointIndex0;
                dTemp1 = d.m_iLineLastRangeSeekStartPointIndex1;

                d.m_iLineLastRangeSeekStartPointIndex0 = 0;
                d.m_iLineLastRangeSeekStartPointIndex1 = 0;
            }//if (d != null) 

            // Reset to "nothing drawn yet", starting at the X axis minimum.
            series.m_iLinePreviousUpdateLastSampleIndex = -1;
            series.m_dLinePreviousUpdateLastPointX = series.m_axisXRelated.m_dMinimum;
            series.m_iPointsPreviousUpdateLastSampleIndex = -1;
            series.m_dPointsPreviousUpdateLastPointX = series.m_axisXRelated.m_dMinimum;

            PointFloat[] coords = null;
            // High-low series return a second coordinate array through the out parameter.
            if (series is HighLowSeriesBase)
            {
                PointFloat[] temp = null;
                coords = (series as HighLowSeriesBase).CalculateMathematicalInternalCoordsWrapped(m_lcUltimate.m_viewXY.GetGraphSegmentInfo(), axisIndex, series.m_axisXRelated.m_dMinimum, series.m_axisXRelated.m_dMaximum,
                    m_lcUltimate.ScreenWidth, m_lcUltimate.m_viewXY.m_iMarginLeft, m_lcUltimate.m_viewXY.m_iMarginRight, 0, series.m_axisXRelated.m_dMinimum,
                    1, out temp,
                    0);

                // When present, the second array is appended after the first. For example, 100 and
                // 100 points give one array of 200.
                if (temp != null) 
                {
                    PointFloat[] temp2 = new PointFloat[coords.Length + temp.Length];
                    System.Array.Copy(coords, temp2, coords.Length);
                    System.Array.Copy(temp, 0, temp2, coords.Length, temp.Length);
                    coords = temp2;
                }
            }//if (series is HighLowSeriesBase) 
            else
            {
                // Other series compute a single coordinate array, using their scroll-mode shift
                // error.
                coords = series.CalculateMathematicalInternalCoordsWrapped(m_lcUltimate.m_viewXY.GetGraphSegmentInfo(), axisIndex, series.m_axisXRelated.m_dMinimum, series.m_axisXRelated.m_dMaximum,
                    m_lcUltimate.ScreenWidth, m_lcUltimate.m_viewXY.m_iMarginLeft, m_lcUltimate.m_viewXY.m_iMarginRight, 0, series.m_axisXRelated.m_dMinimum,
                    1, series.m_fScrollModeShiftError);
            }//else

            // The saved values are put back, so the series' next incremental update continues
            // where it left off.
            if (c != null) 
            {
                c.m_iLineLastNonPointCountLimitedUpdateIndex0 = cTemp;
            }//if (c != null)

            if (d != null) 
            {
                d.m_iLineLastRangeSeekStartPointIndex0 = dTemp0;
                d.m_iLineLastRangeSeekStartPointIndex1 = dTemp1;
            }//if (d != null) 

            series.m_dLinePreviousUpdateLastPointX = prevLineTime;
            series.m_iLinePreviousUpdateLastSampleIndex = prevLineIndex;

            series.m_iPointsLastRangeSeekStartPointIndex0 = prevPointStart0;
            series.m_iPointsLastRangeSeekStartPointIndex1 = prevPointStart1;
            series.m_iPointsPreviousUpdateLastSampleIndex = prevPointIndex;
            series.m_dPointsPreviousUpdateLastPointX = prevPointTime;

            // Returns the screen coordinates, which may be null if the calculation produced none.
            return coords;
        }//private PointFloat[] GetSeriesDataPointsMathematicalArray(PointLineSeriesBase series) 
        #endregion helper_methods
    }//public class AutoLabelLocator
}//namespace Arction.LightningChartUltimate.Views
