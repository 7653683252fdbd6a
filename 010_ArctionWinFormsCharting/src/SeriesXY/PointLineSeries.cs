/*
 * Keeps the XY data of a line series in one of two growable arrays, plain points or points with
 * error extents, and turns the part inside the visible X range into pixel coordinates for drawing.
 * PointsType picks which array the adders, getters, solvers and file routines use, numPoints
 * counts the used front part of that array, and most reads and writes take m_lockDataPoints.
 * Adding points grows the array to one and a half times the needed size, refreshes the X
 * statistics and flags the draw data as changed. GetGraphPoints and GetErrorGraphPoints then
 * resume from cached start indices and the largest X solved so far, so a frame rescans only the
 * points not yet drawn. Clear, DeletePointsBeforeX, ResetRenderingCache and deserialization move
 * or reset those caches, and the range queries, trigger seek, regression, Y-at-X solving and CSV
 * routines read the same arrays and rely on ascending X.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Views.ViewXY;

using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.SeriesXY
{
    /// <summary>
    /// Point line series.
    /// </summary>
    [System.Serializable]
    [Description("Point line series.")]
    public partial class PointLineSeries : ProgressiveSingleLineSeriesBase, ITrackable, ILevelTriggable, IRealtimeShiftable, IPointColoringSource, ICandlestickPointColoring, IComputableLineXY
    {
        #region Constructors

        /// <summary>
        /// This is public constructor to use in initialization.
        /// For example in forms intialize method.
        /// </summary>
        public PointLineSeries()
            : base()
        {
            // Construct swaps in empty point arrays and a new error bar settings object; this
            // constructor assigns no axes or owner itself, and GetGraphPoints, GetErrorGraphPoints
            // and the nearest-point solvers return early while an axis or the owner is null.
            Construct();
        }

        /// <summary>
        /// Constructs PointLineSeries object internally
        /// </summary>
        /// <param name="owner">Parent view where this series belongs to</param>
        /// <param name="axisX">X-axis associted with this series</param>
        /// <param name="axisY">Y-axis associted with this series</param>
        public PointLineSeries(ViewXY owner, AxisX axisX, AxisY axisY)
            : base(owner)
        {
            // Both axes are stored before anything else, because the drawing and solving methods
            // in this class read axisX and axisY directly and bail out when either is missing.
            this.axisY = axisY;
            this.axisX = axisX;
            
            this.attachMoveTransformEvents(owner);

            // Construct runs last, after the owner hookup, and replaces m_points and
            // m_pointsWithErrors with empty arrays and disposes any earlier error bar settings
            // before creating new ones.
            Construct();
        }

        #endregion


        #region Private fields

        protected const int ciPointInitialSize = 0;

        /// <summary>
        /// Stores regression fitting method
        /// </summary>
        internal Regression m_regressionFitting = Regression.None;

        /// <summary>
        /// Coefficients taken from the row of the last FormulaResult. They are not serialized;
        /// OnDeserialized raises m_regressionFittingFactorsCalculated, so the next
        /// GetRegressionFactors call solves them again from the loaded points.
        /// </summary>
        [NonSerialized]
        private double[] m_regressionFittingFactors = null;

        /// <summary>
        /// Stores regression polynomial order
        /// </summary>
        internal int m_iRegressionPolyOrder = 3;

        /// <summary>
        /// Stores regression result
        /// </summary>
        [NonSerialized]
        internal FormulaResult m_RegressionResult;

        /// <summary>
        /// Stores the point type of this series.
        /// </summary>
        internal PointsType m_pointsType = PointsType.Points;

        /// <summary>
        /// Stores error bar settings
        /// </summary>
        internal ErrorBarSettings m_errorBarSettings;

        /// <summary>
        /// Stores how often the draw data is cleared when using X-axis scroll mode.
        /// The value is kept between 1 and 100.
        /// </summary>
        internal byte m_btScrollModePointsKeepLevel = 5;

        #region Custom points

        /// <summary>
        /// Stores the native points of the series
        /// </summary>
        internal SeriesPoint[] m_points = new SeriesPoint[0];

        /// <summary>
        /// Stores series points with errors
        /// </summary>
        internal SeriesErrorPoint[] m_pointsWithErrors = new SeriesErrorPoint[0];

        /// <summary>
        /// True means the cached regression factors must be solved again. The setters, adders, drop
        /// and reset paths in this class set it to true, and only SolveRegressionFactors sets it
        /// back to false, after it has rebuilt m_regressionFittingFactors.
        /// </summary>
        [NonSerialized]
        internal bool m_regressionFittingFactorsCalculated = true;

        #endregion

        #region Error points range cache

        /// <summary>
        /// Start index that GetErrorGraphPoints chose in draw pass 0; it seeds the next
        /// visible-range search so a frame scans from near the last start instead of from index 0.
        /// Clear and ResetRenderingCache set it back to 0.
        /// </summary>
        [NonSerialized]
        internal int m_iXRangeStartPointIndex;

        /// <summary>
        /// Same start hint as above but for draw pass 1, kept apart so the two passes do not
        /// overwrite each other's search position.
        /// </summary>
        [NonSerialized]
        internal int m_iXRangeStartPointIndexTrigger;

        /// <summary>
        /// Largest X reached by the previous error-point drawing. When no resume index is cached,
        /// GetErrorGraphPoints raises the search start to this value, so already drawn X positions
        /// are not searched again.
        /// </summary>
        [NonSerialized]
        internal double m_dErrorLargestSolvedStartPos;

        /// <summary>
        /// Resume position of error-point drawing: -1 means no cache and a fresh search, otherwise
        /// the index of the last point drawn, and the next call starts one point after it.
        /// DeletePointsBeforeX shifts it down by the dropped count and clamps it at -1.
        /// </summary>
        [NonSerialized]
        internal int m_iDropVisuals_StartIndex = -1;

        /// <summary>
        /// Starts at double.MinValue so any real X compares greater; ResetRenderingCache and
        /// OnDeserialized put that start value back.
        /// </summary>
        [NonSerialized]
        internal double m_dLastDroppedXValue = double.MinValue;

        #endregion

        #region Back trace draw lists

        /// <summary>
        /// Rendering handles of background draw data. DropVisuals trims every handle in this list
        /// and the three below at a pixel X, GetFirstVisibleXCoordAfterXScaleBreak reads their
        /// first X coordinates, and Clear, ResetRenderingCache and OnDeserialized empty or recreate
        /// them.
        /// </summary>
        [NonSerialized]
        internal List<object> m_drawListBackTraceXBackground = new List<object>();

        /// <summary>
        /// Second background handle list, trimmed, read and emptied together with the one above.
        /// </summary>
        [NonSerialized]
        internal List<object> m_drawListBackTraceYBackground = new List<object>();

        /// <summary>
        /// Third background handle list, handled like the two above.
        /// </summary>
        [NonSerialized]
        internal List<object> m_drawListBackTraceZBackground = new List<object>();

        /// <summary>
        /// Fourth background handle list; OnDeserialized recreates it with the others because
        /// non-serialized fields come back null.
        /// </summary>
        [NonSerialized]
        internal List<object> m_drawListBackTraceRAZBackground = new List<object>();

        #endregion

        /// <summary>
        /// Stores the point coloring target
        /// </summary>
        internal PointColoringTarget m_eColoringSource;

        #endregion

        #region Events
        
        /// <summary>
        /// The delegate to use for handlers that receive the OldDataDropped event.
        /// </summary>
        [Description("The delegate to use for handlers that receive the OldDataDropped event.")]
        public delegate void OldDataDroppedHandler(object sender, OldDataDroppedPointLineSeriesEventArgs e);

        /// <summary>
        /// Occurs when old data points have been dropped.
        /// </summary>
        [Description("Occurs when old data points have been dropped.")]
        [field: NonSerialized]
        public event OldDataDroppedHandler OldDataDropped;

        #endregion


        #region Properties

        /// <summary>
        /// Regression fitting to data points.
        /// </summary>
        [Description("Regression fitting to data points.")]
        [DefaultValue(Regression.None)]
        public Regression RegressionFitting
        {
            get
            {
                return m_regressionFitting;
            }
            set
            {
                m_regressionFitting = value;

                // Marks the cached factors for re-solving, so the next GetRegressionFactors call
                // fits the data with the newly chosen method instead of returning factors of the
                // old one.
                m_regressionFittingFactorsCalculated = true;
                
                // Raised on every assignment, even when the method did not change, so the chart is
                // asked to refresh either way.
                RaiseEvent(this, this, ChartDataChanged.SeriesPropertyChanged, string.Empty);
            }
        }
        [DefaultValue(Regression.None)]
        [Description("Polynomial regression order.")]
        public int RegressionPolyOrder
        {
            get
            {
                return m_iRegressionPolyOrder;
            }
            set
            {
                // Orders below -1 are clamped to -1, which SolveRegressionFactors reads as a
                // polynomial through all points: -5 becomes -1, and with 10 points the fit is of
                // order 9. Values of -1 and above are stored as given.
                if (value < -1)
                {
                    value = -1;
                }

                m_iRegressionPolyOrder = value;

                // A new order invalidates the cached factors in the same way as a new fitting
                // method does.
                m_regressionFittingFactorsCalculated = true;
                
                RaiseEvent(this, this, ChartDataChanged.SeriesPropertyChanged, string.Empty);
            }
        }

        /// <summary>
        /// Series points.
        /// </summary>
        [Description("Series points.")]
        [DefaultValue(PointsType.Points)]
        public PointsType PointsType
        {
            get
            {
                return m_pointsType;
            }
            set
            {
                // Only a real change switches arrays and raises the event; assigning the current
                // type leaves counts, statistics and factors untouched.
                if (value != m_pointsType)
                {
                    // UpdatePointsType sets numPoints from the count last stored for the chosen
                    // array, so each array keeps its own data and count across type switches.
                    UpdatePointsType(value);

                    RaiseEvent(this, this, ChartDataChanged.SeriesPropertyChanged, string.Empty);
                }
            }
        }
        /// <summary>
        /// Series points with error tolerance indicators.
        /// </summary>
        [Description("Series points with error tolerance indicators.")]
        public SeriesErrorPoint[] PointsWithErrors
        {
            get
            {
                return m_pointsWithErrors;
            }
            set
            {
		        // The assigned array becomes the backing store as is, without a copy, and its full
		        // Length becomes the point count, so it must not carry unused slots at the end.
		        lock( m_lockDataPoints )
		        {
                   m_pointsWithErrors = value;

                    numPoints = m_pointsWithErrors.Length;

                    // Stored separately from the plain-point count so that switching PointsType
                    // away and back to ErrorPoints restores this number.
                    m_iNumPointsAddedPointsWithErrors = numPoints;

                    // Head and tail offsets go back to zero whenever a whole array is assigned, as
                    // in SetPoints and Clear.
                    m_iHeadOffset = 0;

                    m_iTailOffset = 0;

                    m_bPointsCreatedByDesignerRandomizer = false;

                    // Update stat.
                    m_stat.PointCount = numPoints;

                    // New data makes the cached regression factors outdated.
                    m_regressionFittingFactorsCalculated = true;

                    // XMin and XMax are read from the first and last entries, which gives the
                    // range only for ascending X; an empty array leaves the earlier values in
                    // place because the statistics are not reset here.
                    if (numPoints > 0)
                    {
                        m_stat.XMin = m_pointsWithErrors[0].X;
                        m_stat.XMax = m_pointsWithErrors[numPoints - 1].X;
                    }
		        }
                // The change event is raised after the lock has been released.
                RaiseEvent(this, this, ChartDataChanged.SeriesPropertyChanged, string.Empty);
            }
        }

        /// <summary>
        /// Series points.
        /// </summary>
        [Description("Series points.")]
        public SeriesPoint[] Points
        {
            get
            {
                return m_points;
            }
            set
            {
                // SetPoints swaps the array under the data lock; the change event below is raised
                // outside it.
                SetPoints(value);

                RaiseEvent(this, this, ChartDataChanged.SeriesPropertyChanged, string.Empty);
            }
        }

        /// <summary>
        /// Stabilize scrolling mode by rounding shifting to nearest integer pixel position.
        /// </summary>
        [Description("Stabilize scrolling mode by rounding shifting to nearest integer pixel position.")]
        public bool ScrollingStabilizing
        {
            get
            {
                return m_bScrollModeShiftPixelRounding;
            }
            set
            {
                bool bOld = m_bScrollModeShiftPixelRounding;
                m_bScrollModeShiftPixelRounding = value;

                // Invalidate data for next render if value was changed.
                if (bOld != m_bScrollModeShiftPixelRounding)
                {
                    RaiseEvent(this, this, ChartDataChanged.SeriesPropertyChanged, string.Empty);
                }
            }
        }

        /// <summary>
        /// Error bars.
        /// </summary>
        [Description("Error bars.")]
        public ErrorBarSettings ErrorBars
        {
            get
            {
                return m_errorBarSettings;
            }
            set
            {
                // UpdateErrorBarSettings disposes the current settings first; assigning null
                // installs a newly created default object, so after this setter ErrorBars does not
                // read back null.
                UpdateErrorBarSettings(value);

                RaiseEvent(this, this, ChartDataChanged.SeriesPropertyChanged, string.Empty);
            }
        }

        /// <summary>
        /// Tells how often the draw data is cleared
        /// when using X-axis scroll mode.
        /// Meaningful with DataShifting realtime data optimization method only.
        /// Please read more from remarks sections of this property.
        /// </summary>
        /// <remarks>
        /// This property is needed for improved performance.
        /// Normally, when using X-axis scroll mode, we clear old draw
        /// data which is no longer visible on X-axis.
        /// However to improve performance, we clear out the stuff
        /// only that often: This property tells how often clearing is
        /// executed.
        /// This value should be between 1-100.
        /// The higher this value, the less the X-axis scale will be shifted
        /// before old point data is actually released/cleared.
        /// This is needed for improved performance: Releasing and dropping
        /// every point that went out of view in X-axis will cause overhead
        /// in point shifting operation, so this is not a good idea to do always.
        /// On the other hand, however, pulling some thousands of points
        /// about (over 5000) pixels back and forth also causes overhead, so
        /// that the best solution to this issue is to clear out
        /// old points every now and then.
        /// This value is good with 10 Hz to 100 Hz refresh rates. If the value
        /// is higher, then X-axis span is extended too much.
        /// </remarks>
        [Description("Tells how often the draw data is cleared when using X-axis scroll mode.")]
        [DefaultValue((byte)5)]
        public byte ScrollModePointsKeepLevel
        {
            get { return m_btScrollModePointsKeepLevel; }
            set
            {
                // Clamps into 1..100: 0 becomes 1 and 250 becomes 100. No change event is raised
                // here, unlike the other setters.
                if (value > 100)
                {
                    value = 100;
                }
                if (value < 1)
                {
                    value = 1;
                }
                m_btScrollModePointsKeepLevel = value;
            }
        }

        /// <summary>
        /// Cursor tracking enabled.
        /// </summary>
        [Description("Cursor tracking enabled.")]
        [DefaultValue(true)]
        public bool CursorTrackEnabled
        {
            get { return m_bEnableCursorTracking; }
            set
            {
                // Raises SeriesPointValuesChanged rather than a property change, and does so even
                // when the value is unchanged.
                m_bEnableCursorTracking = value;

                RaiseEvent(this, this, ChartDataChanged.SeriesPointValuesChanged, string.Empty);
            }
        }

		/// <summary>Gets / Sets the point coloring target</summary>
		public PointColoringTarget IndividualPointColoring
		{
			get { return m_eColoringSource; }
			// The same field backs IPointColoringSource.ColoringTarget and
			// ICandlestickPointColoring.PointColoringTarget. Any value other than the enum default
			// makes GetGraphPoints read an ARGB colour from each point into colorTarget.
			set { m_eColoringSource = value; RaiseEvent(this, this, ChartDataChanged.SeriesPointValuesChanged, null); }
		}

        /// <summary>
        /// Read-only explicit interface view of the same coloring field.
        /// </summary>
        PointColoringTarget IPointColoringSource.ColoringTarget
        {
            get { return m_eColoringSource; }
        }

        /// <summary>The target of the points' own colours, as the frame's points step reads it.</summary>
        PointColoringTarget ICandlestickPointColoring.PointColoringTarget
        {
            get { return m_eColoringSource; }
        }

        /// <summary>
        /// Draws a connecting line over ExcludeRange gap, if this flag is set.
        /// </summary>
        [DefaultValue(false), Description("Draws a connecting line over ExcludeRange gap, if this flag is set.")]
        public bool ContinuousOverScaleBreak
        {
            get { return m_bContinuousOverScaleBreak; }
            set
            {
                // Only a real change raises the event. When set, GetGraphPoints skips the
                // thick-line step-back while a sub axis is active and carries the line over to the
                // next sub axis of a scale break.
                if (m_bContinuousOverScaleBreak != value)
                {
                    m_bContinuousOverScaleBreak = value;
                    RaiseEvent(this, this, ChartDataChanged.SeriesPointValuesChanged, null);
                }
            }
        }



        #endregion


        #region Methods

        #region Controls creation / disposing

        /// <summary>
        /// Shared by both constructors: base.Construct runs first, then both point arrays become
        /// empty and error bar settings are created for this series.
        /// </summary>
        protected override void Construct()
        {
            base.Construct();

            // Create empty custom points array
            m_points = new SeriesPoint[]{};

            // Create custom point array (with error indicators)
            m_pointsWithErrors = new SeriesErrorPoint[]{};

            // Error bar settings
            CreateErrorBarSettings();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The error bar settings are disposed only on managed disposal, but the reference is
            // dropped in both cases before the base class disposes its own state.
            if (disposing)
            {
                if (m_errorBarSettings != null)
                {
                    m_errorBarSettings.Dispose();
                }
            }
            m_errorBarSettings = null;

            base.Dispose(disposing);
        }

        #endregion

        #region Special properties

        /// <summary>
        /// Updates points type of this series
        /// </summary>
        /// <param name="_pointsType">The new value for the points type of this series</param>
        private void UpdatePointsType(PointsType _pointsType)
        {
            // Neither array is cleared here; switching type only changes which array is read and
            // which stored count becomes numPoints, so the regression must be solved again.
            m_regressionFittingFactorsCalculated = true;

            m_pointsType = _pointsType;
            
            // Move from one array to another when needed
            if (_pointsType == PointsType.ErrorPoints)
            {
                // m_iNumPointsAddedPointsWithErrors is kept up to date by the error-point adder,
                // the PointsWithErrors setter and DeletePointsBeforeX, so switching back finds the
                // same count as before.
                numPoints = m_iNumPointsAddedPointsWithErrors;
            }
            else if (_pointsType == PointsType.Points)
            {
                // Points uses its own stored count; other PointsType values leave numPoints as it
                // was. The statistics are then reset, and InvalidateData refills XMin and XMax
                // later.
                numPoints = m_iNumPointsAddedPoints;
            }

            // Clear statistics
            m_stat.Reset();
        }

        /// <summary>
        /// Sets collection of Points for the series
        /// </summary>
        /// <param name="_points">The collection of points to set</param>
        private void SetPoints(SeriesPoint[] _points)
        {
            // A null array gives a count of 0, so Points = null leaves m_points null and the
            // series empty; AddPoints and the DPointX and DPointY readers check for that null.
            int iNewCount = _points != null ? _points.Length : 0;

            lock (m_lockDataPoints)
            {
                // The caller's array is kept as the backing store, so its whole Length counts as
                // data; a later AddPoints may replace it with a larger copy.
                m_points = _points;

                m_bPointsCreatedByDesignerRandomizer = false;

                m_regressionFittingFactorsCalculated = true;

                m_iHeadOffset = 0;
                m_iTailOffset = 0;

                numPoints = iNewCount;

                m_iNumPointsAddedPoints = numPoints;

                // Unlike the PointsWithErrors setter, the statistics are reset before the X range
                // is filled again from the first and last points.
                m_stat.Reset();

                if (iNewCount > 0)
                {
                    m_stat.XMin = m_points[0].X;
                    m_stat.XMax = m_points[numPoints - 1].X;
                }
            }
        }
        /// <summary>
        /// Creates error bar settings
        /// </summary>
        private void CreateErrorBarSettings()
        {
            // Any existing settings are disposed before a new object bound to this series replaces
            // them.
            if (m_errorBarSettings != null)
            {
                m_errorBarSettings.Dispose();
            }
            m_errorBarSettings = new ErrorBarSettings(this);
        }
        /// <summary>
        /// Updates error bar settings
        /// </summary>
        /// <param name="_settings"></param>
        private void UpdateErrorBarSettings(ErrorBarSettings _settings)
        {
            if (m_errorBarSettings != null)
            {
                m_errorBarSettings.Dispose();
            }
            m_errorBarSettings = _settings;
            // A supplied settings object is re-parented to this series; null falls back to
            // CreateErrorBarSettings.
            if (m_errorBarSettings != null)
            {
                m_errorBarSettings.SetParent(this);
            }
            else
            {
                CreateErrorBarSettings();
            }
        }

        #endregion

        #region Points adding routines

        #region Native points
        
        /// <summary>
        /// Adds points to this series.
        /// Use this method to add more custom points to this series.
        /// Points will be added to current end of points.
        /// </summary>
        /// <param name="points">Points to add</param>
        /// <param name="invalidateChart">Immediatelly invalidates chart to update points visually in View</param>
        public int AddPoints(SeriesPoint[] points, bool invalidateChart)
        {
            // Points can only be appended to the array that the current PointsType selects; a
            // mismatch logs a warning to a valid owner and returns the unchanged count.
            if (m_pointsType != PointsType.Points)
            {
                if (ExtensionsClass.IsValid(m_owner, false))
                {
                    m_owner.AddMessageDebug(MessageSeverity.Warning, MessageType.DataPointTypeMismatch, this, Strings.Message_x536C, "", false, null);
                }
                return numPoints;
            }

            // Null or empty input is a no-op: the current count is returned and no flags or events
            // change.
            if (points == null || points.Length == 0)
            {
                return numPoints;
            }

            bool significantChange;
            lock (m_lockDataPoints)
            {
                // The array grows when it is missing or when the used count plus the new points
                // would pass its Length.
                if (m_points == null || numPoints + points.Length > m_points.Length)
                {
                    #region Allocate more memory
                    // New capacity is one and a half times the needed count, so a run of small
                    // appends rarely reallocates: 100 stored plus 20 new gives (6 * 120) / 4 = 180
                    // slots, leaving room for 60 more.
                    int size = (6 * (numPoints + points.Length)) / 4;
                    SeriesPoint[] temp = null;

                    // On OutOfMemoryException a full garbage collection is forced and the
                    // allocation tried once more; if that fails too, the error goes to the owner's
                    // message list and nothing is appended.
                    try
                    {
                        temp = new SeriesPoint[size];
                    }
                    catch (OutOfMemoryException)
                    {
                        GC.Collect();

                        try
                        {
                            temp = new SeriesPoint[size];
                        }
                        catch (OutOfMemoryException e)
                        {
                            if (ExtensionsClass.IsValid(m_owner, false))
                            {
                                m_owner.AddMessageDebug(MessageSeverity.RecoverableError, MessageType.MemoryAllocationError, this, Strings.Message_x5747, e.StackTrace, false, e);
                            }
                            return numPoints;
                        }
                    }

                    if (m_points != null)
                    {
                        // Only the used front part is copied; with a null old array the new one
                        // starts empty and numPoints is expected to be 0.
                        Array.Copy(m_points, temp, numPoints);
                    }

                    m_points = temp;
                    #endregion
                }

                // New points go right after the last used slot. Their X values are not checked
                // against the last stored X, while the search methods assume ascending X.
                Array.Copy(points, 0, m_points, numPoints, points.Length);

                numPoints += points.Length;

                // Keeps the plain-point count for later PointsType switches.
                m_iNumPointsAddedPoints = numPoints;

                // Update stat.
                m_stat.PointCount = numPoints;

                // The X range is again taken from the first and last points, which assumes
                // ascending X.
                if (numPoints > 0)
                {
                    m_stat.XMin = m_points[0].X;
                    m_stat.XMax = m_points[numPoints - 1].X;
                }
            }

            significantChange = false;
            if (ExtensionsClass.IsValid(m_owner, false) && axisX != null)
            {
                // In sweeping scroll mode with the scroll position past the axis maximum the
                // append counts as significant, and then the grid draw data is not flagged as
                // changed; the cursor data is flagged in both cases.
                significantChange = axisX.m_enumScrollMode == XAxisScrollMode.Sweeping && axisX.m_dScrollPos > axisX.m_dMaximum;
            }

            m_aHasPointsChangedSinceLastDrawdataUpdate[(int)DataArrayType.Grid] = !significantChange;
            m_aHasPointsChangedSinceLastDrawdataUpdate[(int)DataArrayType.Cursor] = true;
            m_isAdded = true;
            // Any append makes the cached regression factors outdated.
            m_regressionFittingFactorsCalculated = true;
            
            // Optimization
            if (ExtensionsClass.IsValid(m_owner, false))
            {
                // With default graphics performance, m_bRedrawLastSeriesImageFromBitmap is set to
                // the opposite of invalidateChart, so only a non-invalidating append sets it.
                if (m_owner.m_ePerformanceGraphicsActual == ePerformanceGraphics.Default)
                {
                    m_bRedrawLastSeriesImageFromBitmap = !invalidateChart;
                }
            }

            // With invalidateChart false the points are stored but no change event is raised from
            // here.
            if (invalidateChart)
            {
                RaiseEvent(this, this, ChartDataChanged.SeriesPointValuesChanged, string.Empty);
            }
            // Returns the total count after appending; for example 100 stored plus 20 added
            // returns 120, even though the array now has 180 slots.
            return numPoints;
        }
        #endregion

        #region Points with errors
        /// <summary>
        /// Adds points to this series.
        /// Use this method to add more custom points to this series.
        /// Points will be added to current end of points.
        /// </summary>
        /// <param name="points">Points to add</param>
        /// <param name="invalidateChart">Immediatelly invalidates chart to update points visually in View</param>
        public int AddPoints(SeriesErrorPoint[] points, bool invalidateChart)
        {
            // Error-point counterpart of the adder above; it refuses to append unless PointsType
            // is ErrorPoints and otherwise logs the same warning.
            if (m_pointsType != PointsType.ErrorPoints)
            {
                if (ExtensionsClass.IsValid(m_owner, false))
                {
                    m_owner.AddMessageDebug(MessageSeverity.Warning, MessageType.DataPointTypeMismatch, this, Strings.Message_x536C, "", false, null);
                }
                return numPoints;
            }

            // Null or empty input returns the current count without any change.
            if (points == null || points.Length == 0)
            {
                return numPoints;
            }

            bool significantChange;
            lock (m_lockDataPoints)
            {
                if (m_pointsWithErrors == null || numPoints + points.Length > m_pointsWithErrors.Length)
                {
                    #region Allocate more memory
                    // Same growth rule as for plain points: 10 stored plus 6 new gives (6 * 16) /
                    // 4 = 24 slots.
                    int size = (6 * (numPoints + points.Length)) / 4;
                    SeriesErrorPoint[] temp = null;

                    // One forced collection and one retry before the memory error is reported and
                    // the append abandoned.
                    try
                    {
                        temp = new SeriesErrorPoint[size];
                    }
                    catch (OutOfMemoryException)
                    {
                        GC.Collect();

                        try
                        {
                            temp = new SeriesErrorPoint[size];
                        }
                        catch (OutOfMemoryException e)
                        {
                            if (ExtensionsClass.IsValid(m_owner, false))
                            {
                                m_owner.AddMessageDebug(MessageSeverity.RecoverableError, MessageType.MemoryAllocationError, this, Strings.Message_x5747, e.StackTrace, false, e);
                            }
                            return numPoints;
                        }
                    }

                    if (m_pointsWithErrors != null)
                    {
                        Array.Copy(m_pointsWithErrors, temp, numPoints);
                    }
                    else
                    {
                        // With no previous array the count restarts at 0, so the copy below lands
                        // at the start of the new array.
                        numPoints = 0;
                    }

                    m_pointsWithErrors = temp;
                    #endregion
                }

                Array.Copy(points, 0, m_pointsWithErrors, numPoints, points.Length);

                numPoints += points.Length;

                // Kept apart from m_iNumPointsAddedPoints so switching PointsType restores the
                // count of this array.
                m_iNumPointsAddedPointsWithErrors = numPoints;

                // Update stat.
                m_stat.PointCount = numPoints;

                // XMin and XMax come from the first and last error points, assuming ascending X.
                if (numPoints > 0)
                {
                    m_stat.XMin = m_pointsWithErrors[0].X;
                    m_stat.XMax = m_pointsWithErrors[numPoints - 1].X;
                }
            }

            significantChange = false;
            if (ExtensionsClass.IsValid(m_owner, false) && axisX != null)
            {
                // Same sweeping-mode rule as the plain adder: a scroll position past the axis
                // maximum keeps the grid flag cleared.
                significantChange = axisX.m_enumScrollMode == XAxisScrollMode.Sweeping && axisX.m_dScrollPos > axisX.m_dMaximum;
            }

            m_aHasPointsChangedSinceLastDrawdataUpdate[(int)DataArrayType.Grid] = !significantChange;
            m_aHasPointsChangedSinceLastDrawdataUpdate[(int)DataArrayType.Cursor] = true;
            m_isAdded = true;
            m_regressionFittingFactorsCalculated = true;

            // Optimization
            if (ExtensionsClass.IsValid(m_owner, false))
            {
                if (m_owner.m_ePerformanceGraphicsActual == ePerformanceGraphics.Default)
                {
                    m_bRedrawLastSeriesImageFromBitmap = !invalidateChart;
                }
            }

            // Without invalidateChart the data is stored silently and a refresh must be requested
            // separately.
            if (invalidateChart)
            {
                RaiseEvent(this, this, ChartDataChanged.SeriesPointValuesChanged, string.Empty);
            }
            return numPoints;
        }
        #endregion

        /// <summary>
        /// Adds points to this series.
        /// Use this method to add more custom points to this series.
        /// Points will be added to current end of points.
        /// </summary>
        /// <param name="invalidateChart">Immediatelly invalidates chart to update points visually in View</param>
        public int AddPoints(double[] xValues, double[] yValues, bool invalidateChart)
        {
            // The array pair is turned into plain points, so this overload also requires
            // PointsType.Points.
            if (m_pointsType != PointsType.Points)
            {
                if (ExtensionsClass.IsValid(m_owner, false))
                {
                    m_owner.AddMessageDebug(MessageSeverity.Warning, MessageType.DataPointTypeMismatch, this, Strings.Message_x536C, "", false, null);
                }
                return numPoints;
            }

            // Either array null or empty makes the call a no-op.
            if (xValues == null || xValues.Length == 0 || yValues == null || yValues.Length == 0)
            {
                return numPoints;
            }

            int size1 = xValues.Length;
            int size2 = yValues.Length;

            // Pairs are formed up to the shorter array and the extra values of the longer one are
            // ignored: 5 X values with 3 Y values give 3 points.
            int size = size1;
            if (size2 < size1)
                size = size2;

            // Copy trace data
            SeriesPoint[] traceData = null;

            // The temporary array gets the same collect-and-retry handling as the growth path
            // before giving up.
            try
            {
                traceData = new SeriesPoint[size];
            }
            catch (OutOfMemoryException)
            {
                GC.Collect();

                try
                {
                    traceData = new SeriesPoint[size];
                }
                catch (OutOfMemoryException e)
                {
                    if (ExtensionsClass.IsValid(m_owner, false))
                    {
                        m_owner.AddMessageDebug(MessageSeverity.RecoverableError, MessageType.MemoryAllocationError, this, Strings.Message_x5747, e.StackTrace, false, e);
                    }
                    return numPoints;
                }
            }

            // Convert arrays into points
            for (int i = 0; i < size; i++)
            {
                // Each pair fills one point in order, so point i takes xValues[i] and yValues[i].
                traceData[i].X = xValues[i];
                traceData[i].Y = yValues[i];
            }

            // The converted points go through the SeriesPoint adder, which repeats the type check
            // and does the storage, statistics, flags and event.
            return AddPoints(traceData, invalidateChart);
        }

        #endregion

        #region Getters / Setters

        /// <summary>
        /// Gets the current X values
        /// </summary>
        /// <returns>The current X values</returns>
        public double[] GetXValues()
        {
            // Returns a new array of numPoints X values copied under the data lock from the array
            // PointsType selects, so later edits to the series do not change it.
            lock (m_lockDataPoints)
            {
                double[] ret = new double[numPoints];
                // Any PointsType other than Points reads the error-point array.
                if (m_pointsType == PointsType.Points)
                {
                    for (int i = 0; i < numPoints; i++)
                    {
                        ret[i] = m_points[i].X;
                    }
                }
                else
                {
                    for (int i = 0; i < numPoints; i++)
                    {
                        ret[i] = m_pointsWithErrors[i].X;
                    }
                }
                return ret;
            }
        }

        /// <summary>
        /// Gets the current Y values
        /// </summary>
        /// <returns>The current Y values</returns>
        public double[] GetYValues()
        {
            // Same copy as GetXValues but for Y, again sized by numPoints rather than by array
            // capacity.
            lock (m_lockDataPoints)
            {
                double[] ret = new double[numPoints];

                if (m_pointsType == PointsType.Points)
                {
                    for (int i = 0; i < numPoints; i++)
                    {
                        ret[i] = m_points[i].Y;
                    }
                }
                else
                {
                    for (int i = 0; i < numPoints; i++)
                    {
                        ret[i] = m_pointsWithErrors[i].Y;
                    }
                }
                return ret;
            }
        }

        /// <summary>
        /// Set point X value.
        /// </summary>
        public void SetXValue(int index, double xValue)
        {
            // An index outside 0..numPoints-1 is ignored without an error. No statistics,
            // regression flag or change event are touched, so moving the first or last X leaves
            // XMin and XMax as they were until InvalidateData.
            if (index >= numPoints || index < 0)
                return;

            lock (m_lockDataPoints)
            {
                // The array of the current PointsType is written.
                if (m_pointsType == PointsType.ErrorPoints)
                    m_pointsWithErrors[index].X = xValue;
                else
                    m_points[index].X = xValue;
            }
        }

        /// <summary>
        /// Scans the active array once and returns false at the first X smaller than its
        /// predecessor; equal neighbours still count as ascending, and 0 or 1 point returns true.
        /// SolveYValueAtXValue, SeekVisibleRangeStartPointIndex and the range scans rely on this
        /// order.
        /// </summary>
        public bool CheckDataPointsAreInAscendingOrder()
        {
            if (numPoints <= 1) return true;

            lock (m_lockDataPoints)
            {
                if (m_pointsType == PointsType.Points)
                {
                    for (var i = 1; i < numPoints; ++i)
                    {
                        if (m_points[i].X < m_points[i-1].X) return false;
                    }
                }
                else
                {
                    for (var i = 1; i < numPoints; ++i)
                    {
                        if (m_pointsWithErrors[i].X < m_pointsWithErrors[i-1].X) return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Set point Y value.
        /// </summary>
        public void SetYValue(int index, double yValue)
        {
            // Same index rule as SetXValue; the new Y is not reflected in the regression factors
            // until something else marks them outdated.
            if (index >= numPoints || index < 0)
                return;

            lock (m_lockDataPoints)
            {
                // The array of the current PointsType is written, and ordering is not rechecked.
                if (m_pointsType == PointsType.ErrorPoints)
                    m_pointsWithErrors[index].Y = yValue;
                else
                    m_points[index].Y = yValue;
            }
        }

        /// <summary>
        /// Set custom point values by arrays.
        /// </summary>
        public void SetValues(double[] xValues, double[] yValues)
        {
            // xValues and yValues must not be null; the shorter length sets the point count, so 4
            // X values with 6 Y values give 4 points.
            int pts = xValues.Length;

            if (yValues.Length < pts)
                pts = yValues.Length;

            SeriesPoint[] _points = new SeriesPoint[pts];

            for (int i = 0; i < pts; i++)
            {
                _points[i].X = xValues[i];
                _points[i].Y = yValues[i];
            }

            // Goes through the Points setter, so the new array replaces the old one, the
            // statistics are refilled and a property change event is raised.
            Points = _points;
        }

        #endregion

        #region Data drop methods

        /// <summary>
        /// Removes, under the data lock, the points at the front of the active array whose X is
        /// below xValue, then shifts the cached drawing indices and drawn bundles by the same count
        /// so they still refer to the same points.
        /// </summary>
        public void DeletePointsBeforeX( double xValue )
        {
            lock (m_lockDataPoints)
            {
                int index = 0;
                if (m_pointsType == PointsType.Points)
                {
                    // Remove points (add new points)
                    index = GetPointIndexBeforeX( xValue );

                    // The survivors go into a new array with half again their count as spare room:
                    // 40 points left gives (6 * 40) / 4 = 60 slots. If allocation fails after the
                    // retry, nothing is dropped.
                    int size = (6 * (numPoints - index)) / 4;

                    SeriesPoint[] tmp = null;

                    try
                    {
                        tmp = new SeriesPoint[size];
                    }
                    catch (OutOfMemoryException)
                    {
                        GC.Collect();

                        try
                        {
                            tmp = new SeriesPoint[size];
                        }
                        catch (OutOfMemoryException e)
                        {
                            if (ExtensionsClass.IsValid(m_owner, false))
                            {
                                m_owner.AddMessageDebug(MessageSeverity.RecoverableError, MessageType.MemoryAllocationError, this, Strings.Message_x555E, e.StackTrace, false, e);
                            }
                            return;
                        }
                    }

                    // The surviving tail moves to the front: with 100 points and 30 dropped,
                    // points 30..99 become 0..69 and numPoints becomes 70.
                    Array.Copy( m_points, index, tmp, 0, numPoints - index);
                    m_points = tmp;

                    numPoints = numPoints - index;

                    // Update stat.
                    m_stat.PointCount = numPoints;

                    if (numPoints > 0)
                    {
                        m_stat.XMin = m_points[0].X;
                        m_stat.XMax = m_points[numPoints - 1].X;
                    }

                    // The stored plain-point count follows the new numPoints so a later type
                    // switch restores it correctly.
                    m_iNumPointsAddedPoints = numPoints;
                }
                else
                {
                    // Remove points (add new points)
                    index = GetPointIndexBeforeX( xValue );

                    // Error-point branch with the same sizing and retry rules as the plain branch
                    // above.
                    int size = (6 * (numPoints - index)) / 4;

                    SeriesErrorPoint[] tmp = null;

                    try
                    {
                        tmp = new SeriesErrorPoint[size];
                    }
                    catch (OutOfMemoryException)
                    {
                        GC.Collect();

                        try
                        {
                            tmp = new SeriesErrorPoint[size];
                        }
                        catch (OutOfMemoryException e)
                        {
                            if (ExtensionsClass.IsValid(m_owner, false))
                            {
                                m_owner.AddMessageDebug(MessageSeverity.RecoverableError, MessageType.MemoryAllocationError, this, Strings.Message_x555E, e.StackTrace, false, e);
                            }
                            return;
                        }
                    }

                    Array.Copy( m_pointsWithErrors, index, tmp, 0, numPoints - index);
                    m_pointsWithErrors = tmp;

                    numPoints = numPoints - index;

                    // Update stat.
                    m_stat.PointCount = numPoints;

                    if (numPoints > 0)
                    {
                        m_stat.XMin = m_pointsWithErrors[0].X;
                        m_stat.XMax = m_pointsWithErrors[numPoints - 1].X;
                    }

                    // The stored error-point count follows the new numPoints.
                    m_iNumPointsAddedPointsWithErrors = numPoints;
                }

                // Each cached index moves down by the dropped count so it still names the same
                // point; one that falls below -1 is clamped.
                m_iPointIndexLowEnd -= index;
                if (m_iPointIndexLowEnd < -1)
                {
                    m_iPointIndexLowEnd = -2;
                }

                // At -1 GetGraphPoints searches afresh instead of resuming: a cached 20 with 30
                // points dropped gives -10 and is clamped to -1.
                m_iGridCursorLowEnd -= index;
                if (m_iGridCursorLowEnd < -1)
                {
                    m_iGridCursorLowEnd = -1;
                }

                // The error-point resume index gets the same shift and clamp, so
                // GetErrorGraphPoints falls back to a fresh search once its cached point has been
                // dropped.
                m_iDropVisuals_StartIndex -= index;
                if (m_iDropVisuals_StartIndex < -1)
                {
                    m_iDropVisuals_StartIndex = -1;
                }
                // The dropped count is passed on so the drawn bundles use the same index shift as
                // the caches above.
                DropDrawnBundles(index);
            }
        }

        #region Custom point specific

        /// <summary>
        /// Returns index of point before given X value
        /// </summary>
        /// <param name="xValue">The X value to test</param>
        /// <returns>the index of point before given X value</returns>
        int GetPointIndexBeforeX(double xValue)
        {
            // Counts points from the front until the first X at or above xValue, so the result is
            // the number of points below it: X 1, 2, 5, 8 with xValue 5 gives 2. It stops at the
            // first qualifying point, so it is exact only for ascending X, and it returns
            // numPoints when no point reaches xValue.
            int index = 0;
            if (m_pointsType == PointsType.Points)
            {
                #region Custom points array
                for (int i = 0; i < numPoints; i++)
                {
                    if (m_points[i].X >= xValue)
                    {
                        break;
                    }
                    else
                    {
                        index++;
                    }
                }
                #endregion
            }
            else
            {
                #region Custom points with error indication
                for (int i = 0; i < numPoints; i++)
                {
                    if (m_pointsWithErrors[i].X >= xValue)
                    {
                        break;
                    }
                    else
                    {
                        index++;
                    }
                }
                #endregion
            }

            return index;
        }
        #endregion
        /// <summary>
        /// Raises OldDataDropped only when a handler is attached; the arguments carry the lowest
        /// remaining X, the X limit of the drop and this series.
        /// </summary>
        internal void OnOldDataDroppedInvoke( double existingDataPointMinX, double droppedBeforeX  )
        {
            if (OldDataDropped != null)
            {
                // Raise event
                OldDataDroppedPointLineSeriesEventArgs eventArgs = new OldDataDroppedPointLineSeriesEventArgs();
                eventArgs.DroppedBeforeX = droppedBeforeX;
                eventArgs.ExistingDataPointMinX = existingDataPointMinX;
                eventArgs.Series = this;

                // Handlers run synchronously on the calling thread before this method returns.
                OldDataDropped( this, eventArgs );
            }
        }

        /// <summary>
        /// Converts xValue to a pixel X once and asks the owner's rendering data to cut every
        /// stored handle at that pixel: data before it is deleted, or data after it on a reversed X
        /// axis, where smaller values lie to the right.
        /// </summary>
        internal void DropVisuals(AxisX axisX, double xValue)
        {
            float fXValue = axisX.GetValueToCoord(xValue, false);
            // The breaking-value X lists hold groups whose handles are trimmed one by one; the
            // matching Y lists below hold single handles.
            if (m_drawListBreakingValueXBack != null)
            {
                for (int j = 0; j < m_drawListBreakingValueXBack.Count; j++)
                {
                    for( int i = 0; i < m_drawListBreakingValueXBack[j].handles.Count; i++ )
                    {
                        object beforeObj = m_drawListBreakingValueXBack[j].handles[i];
                        if (axisX.m_bReversed)
                        {
                            this.m_owner.m_rd.DeleteRenderingDataAfterX(beforeObj, fXValue);
                        }
                        else
                        {
                            this.m_owner.m_rd.DeleteRenderingDataBeforeX(beforeObj, fXValue);
                        }
                    }

                }
            }

            // Back Y list: each entry is itself a handle and is trimmed directly.
            if (m_drawListBreakingValueYBack != null)
            {
                for (int j = 0; j < m_drawListBreakingValueYBack.Count; j++)
                {
                    object beforeObj = m_drawListBreakingValueYBack[j];
                    if (axisX.m_bReversed)
                    {
                        this.m_owner.m_rd.DeleteRenderingDataAfterX(beforeObj, fXValue);
                    }
                    else
                    {
                        this.m_owner.m_rd.DeleteRenderingDataBeforeX(beforeObj, fXValue);
                    }
                }
            }


            // Front X list groups are trimmed handle by handle like the back ones.
            if (m_drawListBreakingValueXFront != null)
            {
                for (int j = 0; j < m_drawListBreakingValueXFront.Count; j++)
                {
                    for (int i = 0; i < m_drawListBreakingValueXFront[j].handles.Count; i++)
                    {
                        object beforeObj = m_drawListBreakingValueXFront[j].handles[i];
                        if (axisX.m_bReversed)
                        {
                            this.m_owner.m_rd.DeleteRenderingDataAfterX(beforeObj, fXValue);
                        }
                        else
                        {
                            this.m_owner.m_rd.DeleteRenderingDataBeforeX(beforeObj, fXValue);
                        }
                    }

                }
            }

            // Front Y list entries are single handles.
            if (m_drawListBreakingValueYFront != null)
            {
                for (int j = 0; j < m_drawListBreakingValueYFront.Count; j++)
                {
                    object beforeObj = m_drawListBreakingValueYFront[j];
                    if (axisX.m_bReversed)
                    {
                        this.m_owner.m_rd.DeleteRenderingDataAfterX(beforeObj, fXValue);
                    }
                    else
                    {
                        this.m_owner.m_rd.DeleteRenderingDataBeforeX(beforeObj, fXValue);
                    }
                }
            }


            // The four background lists are trimmed the same way, one handle per entry.
            if (m_drawListBackTraceXBackground != null)
            {
                for (int i = 0; i < m_drawListBackTraceXBackground.Count; i++)
                {
                    object beforeObj = m_drawListBackTraceXBackground[i];
                    if (axisX.m_bReversed)
                    {
                        this.m_owner.m_rd.DeleteRenderingDataAfterX(beforeObj, fXValue);
                    }
                    else
                    {
                        this.m_owner.m_rd.DeleteRenderingDataBeforeX(beforeObj, fXValue);
                    }
                }
            }
            if (m_drawListBackTraceYBackground != null)
            {
                for (int i = 0; i < m_drawListBackTraceYBackground.Count; i++)
                {
                    object beforeObj = m_drawListBackTraceYBackground[i];
                    if (axisX.m_bReversed)
                    {
                        this.m_owner.m_rd.DeleteRenderingDataAfterX(beforeObj, fXValue);
                    }
                    else
                    {
                        this.m_owner.m_rd.DeleteRenderingDataBeforeX(beforeObj, fXValue);
                    }
                }
            }
            if (m_drawListBackTraceZBackground != null)
            {
                for (int i = 0; i < m_drawListBackTraceZBackground.Count; i++)
                {
                    object beforeObj = m_drawListBackTraceZBackground[i];
                    if (axisX.m_bReversed)
                    {
                        this.m_owner.m_rd.DeleteRenderingDataAfterX(beforeObj, fXValue);
                    }
                    else
                    {
                        this.m_owner.m_rd.DeleteRenderingDataBeforeX(beforeObj, fXValue);
                    }
                }
            }
            if (m_drawListBackTraceRAZBackground != null)
            {
                for (int i = 0; i < m_drawListBackTraceRAZBackground.Count; i++)
                {
                    object beforeObj = m_drawListBackTraceRAZBackground[i];
                    if (axisX.m_bReversed)
                    {
                        this.m_owner.m_rd.DeleteRenderingDataAfterX(beforeObj, fXValue);
                    }
                    else
                    {
                        this.m_owner.m_rd.DeleteRenderingDataBeforeX(beforeObj, fXValue);
                    }
                }
            }
            // The shadow lists hold column records from GetGraphPoints rather than rendering
            // handles, so they are emptied instead of trimmed.
            if (m_drawListBackTraceXShadow != null)
            {
                m_drawListBackTraceXShadow.Clear();
            }
            if (m_drawListBackTraceYShadow != null)
            {
                m_drawListBackTraceYShadow.Clear();
            }


        }
        /// <summary>
        /// Updates statistics
        /// </summary>
        public override void InvalidateData()
        {
            // Refreshes XMin and XMax from the ends of the active array before the base
            // invalidation; an empty series keeps the old values.
            if (numPoints > 0)
            {
                if (m_pointsType == PointsType.Points)
                {
                    m_stat.XMin = m_points[0].X;
                    m_stat.XMax = m_points[numPoints - 1].X;
                }
                else
                {
                    m_stat.XMin = m_pointsWithErrors[0].X;
                    m_stat.XMax = m_pointsWithErrors[numPoints - 1].X;
                }
            }
            
            base.InvalidateData();
        }
        
        /// <summary>
        /// Clears all data and statistics
        /// </summary>
        public override void Clear()
        {
            // Only the active array is replaced by an empty one; the other array keeps its
            // contents and its stored count.
            lock (m_lockDataPoints)
            {
                if (m_pointsType == PointsType.Points)
                {
                    m_points = new SeriesPoint[] { };
                }
                else
                {
                    m_pointsWithErrors = new SeriesErrorPoint[] { };
                }
                numPoints = 0;
                m_stat.Reset();
                m_stat.PointCount = numPoints;

            }


            // Both draw data kinds are flagged as changed so the next render rebuilds them from
            // nothing.
            m_aHasPointsChangedSinceLastDrawdataUpdate[(int)DataArrayType.Grid] = true;
            m_aHasPointsChangedSinceLastDrawdataUpdate[(int)DataArrayType.Cursor] = true;

            m_iHeadOffset = 0;
            m_iTailOffset = 0;

            // Start hints of both series kinds and both passes go back to 0 so the next search
            // starts at the first point.
            m_iRangeStartPointIndex = 0;
            m_iRangeStartPointIndexTrigger = 0;

            m_iXRangeStartPointIndex = 0;
            m_iXRangeStartPointIndexTrigger = 0;

            // base.Clear runs before the background lists are emptied and the change event is
            // raised.
            base.Clear();

            ExtensionsClass.ClearIfNotNull(m_drawListBackTraceXBackground);
            ExtensionsClass.ClearIfNotNull(m_drawListBackTraceYBackground);
            ExtensionsClass.ClearIfNotNull(m_drawListBackTraceZBackground);
            ExtensionsClass.ClearIfNotNull(m_drawListBackTraceRAZBackground);
            
            // update rendering
            RaiseEvent(this, this, ChartDataChanged.SeriesPointValuesChanged, string.Empty);
        }

        /// <summary>
        /// Seek trigger's visual range start point index
        /// </summary>
        /// <param name="startXValue"></param>
        /// <param name="currentRangeStartPointIndex"></param>
        /// <returns></returns>
        protected int SeekVisibleRangeStartPointIndex(double startXValue, int currentRangeStartPointIndex)
        {
            // Finds where drawing should start for startXValue, beginning at a hinted index so
            // consecutive frames scan only a few points. Returns -1 for no points or when the last
            // point lies below startXValue, and 0 when the scan finds no qualifying point.
            int ret = 0;
            int currStart = currentRangeStartPointIndex;
            // An empty series returns -1 before either array is read.
            if (numPoints == 0) return -1;

            bool foundStart = false;

            #region Custom pints
            if (m_pointsType == PointsType.Points)
            {

                // Early exit if all points are before X.
                if (m_points[numPoints - 1].X < startXValue)
                {
                    return -1;
                }

                // Use last known start point index if avalaible.
                int pointIndexLooking = 0;
                // The hint is used only when it is below numPoints; a hint at or past the end
                // falls back to 0.
                if (currStart < numPoints)
                {
                    pointIndexLooking = currStart;
                }

                // Seek through points.
                if (m_points[pointIndexLooking].X > startXValue)
                {
                    // The hinted point lies past startXValue, so the scan walks back to the last
                    // point at or below it. An index found below the hint is raised to the hint: X
                    // 0, 10, 20, 30 with hint 3 and startXValue 15 finds index 1 but returns 3. If
                    // every point back to 0 lies above startXValue, nothing is found and 0 is
                    // returned.
                    for (int i = pointIndexLooking; i >= 0; i--)
                    {
                        // Found 'first point after value X'.
                        if (m_points[i].X <= startXValue)
                        {
                            ret = i;

                            // Validate.
                            if (ret < currentRangeStartPointIndex)
                            {
                                ret = currentRangeStartPointIndex;
                            }

                            foundStart = true;
                            break;
                        }
                    }
                }
                else
                {
                    // Forward scan returns the first point at or above startXValue: X 0, 10, 20,
                    // 30 with hint 0 and startXValue 15 gives 2. The early exit above guarantees
                    // such a point exists.
                    for (int i = pointIndexLooking; i < numPoints; i++)
                    {
                        // Found 'first point after value X'.
                        if (m_points[i].X >= startXValue)
                        {
                            ret = i;
                            foundStart = true;
                            break;
                        }
                    }
                }
                #endregion
            }
            else
            {
                #region Custom points with errors

                // Early exit if all points are before X.
                if (m_pointsWithErrors[numPoints - 1].X < startXValue)
                {
                    return -1;
                }

                // Use last known start point index if avalaible.
                int pointIndexLooking = 0;
                if (currStart < numPoints)
                {
                    pointIndexLooking = currStart;
                }

                // Seek through points.
                if (m_pointsWithErrors[pointIndexLooking].X > startXValue)
                {
                    // Backward scan for error points; unlike the plain-point branch, the index
                    // found here is returned without raising it to the hint.
                    for (int i = pointIndexLooking; i >= 0; i--)
                    {
                        // Found 'first point after value X'.
                        if (m_pointsWithErrors[i].X <= startXValue)
                        {
                            ret = i;


                            foundStart = true;
                            break;
                        }
                    }
                }
                else
                {
                    // Forward scan for error points, with the same first-at-or-above rule as for
                    // plain points.
                    for (int i = pointIndexLooking; i < numPoints; i++)
                    {
                        // Found 'first point after value X'.
                        if (m_pointsWithErrors[i].X >= startXValue)
                        {
                            ret = i;
                            foundStart = true;
                            break;
                        }
                    }
                }
                #endregion
            }
            // 0 stands for not found, so callers cannot tell it apart from a real start at index
            // 0.
            return (foundStart) ? (ret) : (0);
        }

        /// <summary>
        /// Gets minimum and maximum X value of data points in this Series.
        /// </summary>
        /// <param name="xMin">Returned minimum X value</param>
        /// <param name="xMax">Returned maximum X value</param>
        /// <returns>true if X-values available, false if series doesn't contain data</returns>
        public override bool GetXMinMax(out double xMin, out double xMax)
        {
            // Reads the first and last points of the active array without the data lock; with
            // ascending X they are the minimum and maximum. An empty series returns false with
            // both outputs 0.
            xMin = 0;
            xMax = 0;

            if (numPoints <= 0)
                return false;

            if (m_pointsType == PointsType.Points)
            {
                xMin = m_points[0].X;
                xMax = m_points[numPoints - 1].X;
            }
            else
            {
                xMin = m_pointsWithErrors[0].X;
                xMax = m_pointsWithErrors[numPoints - 1].X;
            }

            return true;
        }

        #endregion

        #region IDynamicSeries Members
        /// <summary>
        /// Seeks trigger position.
        /// Used by trigger mode.
        /// </summary>
        /// <param name="trigPosX">Found trigger position</param>
        /// <param name="trigLevel">Trigger level</param>
        /// <param name="seekStartX">Trigger seek start X value (visible range start X)</param>
        /// <param name="seekEndX">Trigger seek end X value (visible range end X)</param>
        /// <param name="edge">the edge to seek from the points</param>
        /// <returns>true if trigPosX has been set</returns>
        public bool SeekTriggerPos(out double trigPosX, double trigLevel, double seekStartX, double seekEndX, TriggeringEdge edge)
        {
            // Walks consecutive pairs and reports the X of the first point that crosses trigLevel
            // inside [seekStartX, seekEndX]. Rising needs the previous Y below the level and the
            // current Y at or above it; falling is the mirror. Y 1 then 3 with level 2 triggers at
            // the second point's X.
            trigPosX = 0;

            lock (m_lockDataPoints)
            {
                if (m_pointsType == PointsType.Points)
                {
                    // Starts at 1 because each test needs the previous point; that previous point
                    // may lie before seekStartX, so a crossing right at the range start is found.
                    // The first point past seekEndX ends the search, which relies on ascending X.
                    for (int i = 1; i < numPoints; i++)
                    {
                        if (m_points[i].X >= seekStartX)
                        {
                            // Seeking exited range
                            if (m_points[i].X > seekEndX)
                                break;
                            if (edge == TriggeringEdge.Rising)
                            {
                                if (m_points[i - 1].Y < trigLevel && m_points[i].Y >= trigLevel)
                                {
                                    trigPosX = m_points[i].X;
                                    return true;
                                }
                            }
                            else
                            {
                                if (m_points[i - 1].Y > trigLevel && m_points[i].Y <= trigLevel)
                                {
                                    trigPosX = m_points[i].X;
                                    return true;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Error-point branch with the same pair tests; returns false with trigPosX 0
                    // when no crossing is found.
                    for (int i = 1; i < numPoints; i++)
                    {
                        if (m_pointsWithErrors[i].X >= seekStartX)
                        {
                            // Seeking exited range
                            if (m_pointsWithErrors[i].X > seekEndX)
                                break;
                            if (edge == TriggeringEdge.Rising)
                            {
                                if (m_pointsWithErrors[i - 1].Y < trigLevel && m_pointsWithErrors[i].Y >= trigLevel)
                                {
                                    trigPosX = m_pointsWithErrors[i].X;
                                    return true;
                                }
                            }
                            else
                            {
                                if (m_pointsWithErrors[i - 1].Y > trigLevel && m_pointsWithErrors[i].Y <= trigLevel)
                                {
                                    trigPosX = m_pointsWithErrors[i].X;
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Solves regression factors.
        /// </summary>
        private void SolveRegressionFactors()
        {
            // GetRegressionFactors calls this inside the data lock. It copies numPoints X and Y
            // values from the active array into plain arrays, hands them to FormulaResult with
            // order 1 for a line or the configured order for a polynomial, and keeps the result's
            // m_row as the factors.
            double[] xValues;
            double[] yValues;
            // copy values
            int count;
            if (m_pointsType == PointsType.Points)
            {
                SeriesPoint[] points = m_points;
                count = numPoints;
                xValues = new double[count];
                yValues = new double[count];
                for (int i = 0; i < count; i++)
                {
                    xValues[i] = points[i].X;
                    yValues[i] = points[i].Y;
                }
            }
            else
            {
                count = numPoints;
                xValues = new double[count];
                yValues = new double[count];
                for (int i = 0; i < count; i++)
                {
                    xValues[i] = m_pointsWithErrors[i].X;
                    yValues[i] = m_pointsWithErrors[i].Y;
                }
            }

            if (m_regressionFitting == Regression.LineFit)
            {
                m_RegressionResult = new FormulaResult(xValues, yValues, 1);
                m_regressionFittingFactors = m_RegressionResult.m_row;
            }
            else if (m_regressionFitting == Regression.PolynomialFit)
            {
                int order = m_iRegressionPolyOrder;
                // -1 asks for a polynomial through all points, of order count - 1: 6 points give
                // order 5.
                if (m_iRegressionPolyOrder == -1)
                {
                    // full polynomial
                    order = count - 1;
                }
                m_RegressionResult = new FormulaResult(xValues, yValues, order);
                m_regressionFittingFactors = m_RegressionResult.m_row;
            }

            // Cleared after solving, so later calls reuse these factors until data or settings
            // mark them outdated again.
            m_regressionFittingFactorsCalculated = false;
        }

        /// <summary>
        /// Gets regression factors (if any)
        /// </summary>
        /// <returns>The regression factors</returns>
        public double[] GetRegressionFactors()
        {
            // With fitting off, null is returned and nothing is solved.
            if (m_regressionFitting == Regression.None)
            {
                return null;
            }

            // Factors are solved again only when marked outdated and the series has points; an
            // empty series returns whatever was solved before, possibly null.
            if (m_regressionFittingFactorsCalculated && numPoints > 0)
            {
                lock (m_lockDataPoints)
                {
                    SolveRegressionFactors();
                }
            }

            return m_regressionFittingFactors;
        }

        /// <summary>
        /// Returns the X of the last point that can be drawn. With data breaking on, trailing
        /// points whose X or Y is NaN, or equals the break value, are skipped backwards: X 1, 2, 3
        /// with the last Y NaN gives 2. The walk stops at index 0 even when that point is also a
        /// break point, and an empty series gives double.MinValue.
        /// </summary>
        internal double GetNonVisibleXValue()
        {
            double v = 0;

            if (numPoints < 1)
            {
                return double.MinValue;
            }

            #region Break statements
            // Without data breaking the last point's X is returned as it is, whatever its value.
            if (IsDataBreakingSupported())
            {
                if (m_pointsType == PointsType.Points)
                {
                    if (m_dataBreaking.BreakOnNaN)
                    {
                        // Break based on NaNs
                        int i = numPoints - 1;
                        v = m_points[i].X;
                        while ((ChartTools.IsNaN(v) || ChartTools.IsNaN(m_points[i].Y)) && 0 < i)
                        {
                            i--;
                            v = m_points[i].X;
                        }
                    }
                    else
                    {
                        // Break based on fixed value
                        int i = numPoints - 1;
                        v = m_points[i].X;
                        while ((v == m_dataBreaking.m_dValue || m_points[i].Y == m_dataBreaking.m_dValue) && 0 < i)
                        {
                            i--;
                            v = m_points[i].X;
                        }
                    }
                }
                else if (m_dataBreaking.BreakOnNaN)
                {
                    // Break based on NaNs
                    int i = numPoints - 1;
                    v = m_pointsWithErrors[i].X;
                    while ((ChartTools.IsNaN(v) || ChartTools.IsNaN(m_pointsWithErrors[i].Y)) && 0 < i)
                    {
                        i--;
                        v = m_pointsWithErrors[i].X;
                    }
                }
                else
                {
                    // Break based on fixed value
                    int i = numPoints - 1;
                    v = m_pointsWithErrors[i].X;
                    while ((v == m_dataBreaking.m_dValue || m_pointsWithErrors[i].Y == m_dataBreaking.m_dValue) && 0 < i)
                    {
                        i--;
                        v = m_pointsWithErrors[i].X;
                    }
                }
            }
            else if (m_pointsType == PointsType.Points)
            {
                v = m_points[numPoints - 1].X;
            }
            else
            {
                v = m_pointsWithErrors[numPoints - 1].X;
            }
            #endregion

            return v;
        }

        #region Graph point calculations & functions

        #region IRenderableSeriesVXY Members

        /// <summary>
        /// Converts a logarithmic X value into a horizontal pixel coordinate.
        /// </summary>
        private float LogValueToCoordX(double xValue, bool reversed, double startPos, double endPos, double drawInterval, double logMin, double logMax)
        {
            // Maps the log of xValue linearly from [logMin, logMax] onto drawInterval - 1 pixels,
            // counted from startPos or back from endPos on a reversed axis. With logMin 0, logMax
            // 2, a value whose log is 1 and a 101-pixel interval, the offset is 50.
            double offset = (this.axisX.ValueToLog(xValue) - logMin) * (drawInterval - 1d) / (logMax - logMin);
            if (reversed)
            {
                return (float)(endPos - offset);
            }
            return (float)(startPos + offset);
        }

        /// <summary>
        /// Converts a logarithmic Y value into a vertical pixel coordinate.
        /// </summary>
        private float LogValueToCoordY(double yValue, bool reversed, float graphTop, float graphHeight, double axisRange)
        {
            // Scales the log of yValue over the axis log range into axisRange pixels. Screen Y
            // grows downward, so a normal axis counts up from the bottom row: top 10, height 101,
            // range 100 and a log halfway give 10 + 101 - 1 - 50 = 60; a reversed axis counts down
            // from graphTop instead.
            float scaled = (float)((this.axisY.ValueToLog(yValue) - this.axisY.m_dLogMin) * axisRange / (this.axisY.m_dLogMax - this.axisY.m_dLogMin));
            if (reversed)
            {
                return graphTop + scaled;
            }
            return graphTop + graphHeight - 1f - scaled;
        }

        /// <summary>
        /// Builds the pixel polyline for the visible part of the active array in one draw pass,
        /// resuming from the cached end of the previous frame. It also records drawn bundles and,
        /// when the line is hidden, per-pixel-column summaries for cursor use; colorTarget holds
        /// one ARGB code per output point, or zeros when individual coloring is off.
        /// </summary>
        internal override PointFloat[] GetGraphPoints(
            double minXView,
            double maxXView,
            int graphWidth,
            int marginLeft,
            int marginRight,
            int drawPass,
            double minXValue,
            int lineThickness,
            double xOffset,
            out int[] colorTarget)
        {
            // Assigned first so each early return hands back an empty colour array along with the
            // null point array.
            colorTarget = new int[0];

            // do not draw if  no data
            if (this.axisY == null || this.axisX == null || this.m_owner == null)
            {
                return null;
            }

            // Quit early if no data.
            if (this.numPoints < 1)
            {
                return null;
            }


            // Graph top/height
            float fGraphTop;
            float fGraphHeight;
            // Top and height of the Y axis segment bound every Y coordinate computed below.
            this.axisY.GetGraphSegmentTopAndHeight(out fGraphTop, out fGraphHeight);


            #region Valuate

            double dPixelPerAxisUnitX = 1, dPixelPerAxisUnitY = 1;
            bool axisXReversed = this.axisX.m_bReversed;
            bool axisYReversed = this.axisY.m_bReversed;

            // Plain mapping spans marginLeft to graphWidth - marginRight: width 500 with margins
            // 20 and 30 gives start 20, end 470, or 469 on a reversed axis, and a draw interval of
            // 450.
            double startPos = marginLeft;
            double endPos = graphWidth - marginRight;

            if (axisXReversed)
                endPos--;

            double drawInterval = graphWidth - startPos - marginRight;

            // Y-calcs
            double minV = this.axisY.m_dMinimum;
            double maxV = this.axisY.m_dMaximum;

            // scale
            bool logarithmicX = this.axisX.m_scaleType == ScaleType.Logarithmic;
            bool logarithmicY = this.axisY.m_scaleType == ScaleType.Logarithmic;

            bool subAxisActive = false;
            // Log bounds of the view are computed once and reused for every point on a logarithmic
            // X axis.
            double logAXYMin = this.axisX.ValueToLog(minXView);
            double logAXYMax = this.axisX.ValueToLog(maxXView);
            double fAxisRange1 = fGraphHeight - 1d;

            // Update calcs.

            if (maxXView - minXView != 0)
            {
                // Pixels per X unit over the view: width 500, margins 20 and 30 and X 0..100 give
                // (500 - 1 - 20 - 30) / 100 = 4.49. A zero span keeps the initial 1 so nothing
                // divides by zero.
                dPixelPerAxisUnitX = (graphWidth - 1 - marginLeft - marginRight) / (maxXView - minXView);
            }
            if (maxV - minV != 0)
            {
                // Pixels per Y unit over height - 1 pixels: height 201 over Y 0..50 gives 4. A
                // zero Y span keeps 1.
                dPixelPerAxisUnitY = fAxisRange1 / (maxV - minV);
            }

            // In the main pass, use the active sub axis of a scale break layout.
            if (drawPass == 0 && this.axisX.m_currentSubAxis != null && this.axisX.m_subAxesLayout != null)
            {
                // In pass 0 with a scale-break layout, the current sub axis replaces the view
                // range, pixel span and scale, and subAxisActive tells the step-back and
                // continuous-join logic below about it.
                subAxisActive = true;
                startPos = this.axisX.m_currentSubAxis.m_rectViewA.Left;
                endPos = this.axisX.m_currentSubAxis.m_rectViewA.Right;
                dPixelPerAxisUnitX = this.axisX.m_subAxesLayout.Scaling.PixelsPerUnit;
                drawInterval = this.axisX.m_currentSubAxis.m_rectViewA.Width;
                minXView = this.axisX.m_currentSubAxis.m_dMinimum;
                maxXView = this.axisX.m_currentSubAxis.m_dMaximum;
            }

            int startIndexVisibleX = -1;
            PointFloat[] returnPoints = null;

            // Any coloring target other than the enum default turns on reading a colour from each
            // point.
            bool useIndividualColors = m_eColoringSource != default(PointColoringTarget);

            lock (m_lockDataPoints)
            {
                // Early exit if all points are before X.
                double fLastPointX;
                // The last point's X allows an early exit when the whole series lies before the
                // view; this relies on ascending X.
                if (this.m_pointsType == PointsType.Points)
                {
                    fLastPointX = this.m_points[numPoints - 1].X;
                }
                else
                {
                    fLastPointX = this.m_pointsWithErrors[numPoints - 1].X;
                }

                // The search never starts below minXValue when the caller passes one above the
                // view minimum.
                double normXMin = minXView;
                if (minXValue > normXMin)
                {
                    normXMin = minXValue;
                }

                if (fLastPointX < normXMin)
                {
                    return null;
                }

                // Find 'first point to draw'
                if (this.m_iGridCursorLowEnd == -1)
                {
                    // With no cached end (m_iGridCursorLowEnd is -1), the start is searched from
                    // the pass's own hint and never below the largest X solved before; otherwise
                    // drawing resumes right after the last point drawn.
                    if (m_dLargestSolvedStartPos > normXMin)
                    {
                        normXMin = m_dLargestSolvedStartPos;
                    }

                    int searchStartIndex = m_iRangeStartPointIndex;
                    if (drawPass == 1)
                    {
                        searchStartIndex = m_iRangeStartPointIndexTrigger;
                    }

                    startIndexVisibleX = SeekVisibleRangeStartPointIndex(normXMin, searchStartIndex);
                }
                else
                {
                    // Use cache.
                    startIndexVisibleX = this.m_iGridCursorLowEnd + 1;
                }

                // When axisX.IsValueToBreak(drawPass) holds, the start is searched again from
                // minXView, hinted one point before the current start, overriding the cached
                // resume point.
                if (this.axisX.IsValueToBreak(drawPass))
                {
                    startIndexVisibleX = SeekVisibleRangeStartPointIndex(minXView, (0 < startIndexVisibleX) ? (startIndexVisibleX - 1) : 0);
                }

                // The step-back below needs the start index itself as an upper bound, so it can
                // reach 0 but not go negative on its own.
                if (!subAxisActive || !m_bContinuousOverScaleBreak)
                {
                    // The start index steps back by up to lineThickness points, so a thick line
                    // segment entering the view from the left is still drawn. For example, with
                    // start 10 and thickness 3, drawing begins at index 7; with start 2 it begins
                    // at 0. When joining across a scale break in continuous mode, the step-back is
                    // skipped. A line that goes on from its cursor steps back at least to the last
                    // point it drew (LineJoinStepBack).
                    startIndexVisibleX -= Math.Min(startIndexVisibleX, LineJoinStepBack(lineThickness));
                }

                // Only -1 from the search, meaning all points lie before the view, reaches this
                // exit.
                if (startIndexVisibleX < 0)
                {
                    return null;
                }

                // Each pass stores its own hint so the other pass's search start is left alone.
                if (drawPass == 1)
                {
                    m_iRangeStartPointIndexTrigger = startIndexVisibleX;
                }
                else
                {
                    m_iRangeStartPointIndex = startIndexVisibleX;
                }

                // Update stat.
                this.m_stat.PointCount = this.numPoints;

                // VisibleXMin is the X of the first point drawn, which after the step-back may lie
                // left of the view.
                if (startIndexVisibleX <= this.numPoints - 1)
                {
                    if (this.m_pointsType == PointsType.Points)
                    {
                        this.m_stat.VisibleXMin = this.m_points[startIndexVisibleX].X;
                    }
                    else
                    {
                        this.m_stat.VisibleXMin = this.m_pointsWithErrors[startIndexVisibleX].X;
                    }
                }

                // Calculate number of points.
                int numberOfPoints = this.numPoints - startIndexVisibleX + 1;
                // One slot more than the points left, plus two per scale break in continuous mode
                // for the join points; with 100 points from index 40 and 3 breaks that is 61 + 6 =
                // 67. The arrays are trimmed to the used length at the end.
                if (subAxisActive && m_bContinuousOverScaleBreak)
                {
                    numberOfPoints += this.axisX.m_scaleBreaks.Count * 2;
                }

                // Alloc point arrays.
                returnPoints = new PointFloat[numberOfPoints];
                // pointIndices maps each output point back to its source index for
                // AddDrawnBundles.
                colorTarget = new int[numberOfPoints];
                int[] pointIndices = new int[numberOfPoints];

                // Filled only while the line is hidden, one entry per run of points sharing a
                // pixel X.
                List<PointColumn> recordedColumns = new List<PointColumn>();
                int newIndex = 0;

                double columnMinValue = double.MaxValue;
                double columnMaxValue = double.MinValue;
                // A base helper seeds the visible Y extremes before the loop widens them with each
                // drawn point.
                CalculateFoundDataPointExtremesY(this, ref columnMinValue, ref columnMaxValue, numPoints - 1);
                
                double pointCoordY = 0;
                double pointValueX = 0;
                int visiblePointCount = 0;
                bool finalLoopBreaked = false;
                float valueToX;
                float fXOffset = (float)xOffset;
                double previousPointX = 0;
                float monoPixelValueXFront = 0;
                float fLastPointCoordX = 0;

                // Start with the point stored when crossing a scale break.
                if (0 <= this.m_renderStartPointIndexPre)
                {
                    // A point saved when the previous sub axis crossed into this one becomes
                    // output 0 and drawing resumes from its index; the saved index is reset to -1
                    // so it is used once.
                    startIndexVisibleX = this.m_renderStartPointIndexPre;
                    this.m_renderStartPointIndexPre = -1;

                    returnPoints[0] = this.m_renderStartPointPre;
                    colorTarget[0] = this.m_renderStartPointPreColor;
                    pointIndices[0] = startIndexVisibleX;

                    newIndex = 1;
                }

                // Data breaking support is asked once per call instead of once per point.
                bool isDataBreakingSupported = IsDataBreakingSupported();

                // The break value is compared only when data breaking is on and NaN breaking is
                // off.
                double InvalidValue = this.m_dataBreaking.m_dValue;

                for (int n = startIndexVisibleX; n < this.numPoints; n++)
                {
                    int colorCode = 0;
                    // Obtain current location.
                    if (this.m_pointsType == PointsType.Points)
                    {
                        pointCoordY = this.m_points[n].Y;
                        pointValueX = this.m_points[n].X;

                        if (useIndividualColors)
                        {
                            colorCode = ((IColoredPoint)m_points[n]).ColorArgb;
                        }

                        // previousPointX, the X of the point before n, decides below when drawing
                        // has gone past the view end.
                        if (n > 0)
                        {
                            int idx = n - 1;
                            previousPointX = this.m_points[idx].X;
                        }
                    }
                    else
                    {
                        pointCoordY = this.m_pointsWithErrors[n].Y;
                        pointValueX = this.m_pointsWithErrors[n].X;

                        if (useIndividualColors)
                        {
                            colorCode = ((IColoredPoint)m_pointsWithErrors[n]).ColorArgb;
                        }

                        if (n > 0)
                        {
                            int idx = n - 1;
                            previousPointX = this.m_pointsWithErrors[idx].X;
                        }
                    }


                    // A point skipped here gets no output entry and is not counted in
                    // VisiblePointCount.
                    if (isDataBreakingSupported)
                    {
                        // Never draw anything that is NaN.
                        if (this.m_dataBreaking.BreakOnNaN)
                        {
                            if (ChartTools.IsNaN(pointValueX))
                            {
                                continue;
                            }
                            else if (ChartTools.IsNaN(pointCoordY))
                            {
                                continue;
                            }
                        }
                        // Never draw anything that matches to our specified break value.
                        else
                        {
                            if (pointValueX == InvalidValue || pointCoordY == InvalidValue)
                            {
                                continue;
                            }
                        }
                    }

                    visiblePointCount++;

                    if (n > 0)
                    {
                        #region Check if XScaleBreak Continious Mode

                        bool bContinuousOverScaleBreakCheck = false;

                        // In continuous mode, the first point past the current sub axis triggers a
                        // join: the first point at or after the next sub axis's minimum is mapped
                        // into that sub axis and appended, and also saved with its index in
                        // m_renderStartPointPre so the next sub axis's pass starts from it.
                        if (m_bContinuousOverScaleBreak && maxXView < pointValueX)
                        {
                            // The join needs a following sub axis; on the last one nothing is
                            // joined and the normal end test below applies.
                            int subViewIndex = this.axisX.m_iSubViewCounter + 1;
                            if (this.axisX.m_subAxesLayout != null && subViewIndex < this.axisX.m_subAxesLayout.SubAxes.Count)
                            {
                                global::A.FE nextSubAxis = this.axisX.m_subAxesLayout.SubAxes[subViewIndex];
                                double prevMinXView = minXView;
                                double prevPointValueX = pointValueX;

                                minXView = nextSubAxis.m_dMinimum;
                                int idx = SeekVisibleRangeStartPointIndex(minXView, n);
                                // Only joins when the found index is not behind n. The view range
                                // is swapped to the next sub axis just to map that one point and
                                // is restored afterwards.
                                if (n <= idx)
                                {
                                    double prevMaxXView = maxXView;
                                    double prevStartPos = startPos;
                                    double prevEndPos = endPos;
                                    double prevDrawInterval = drawInterval;
                                    maxXView = nextSubAxis.m_dMaximum;
                                    startPos = nextSubAxis.m_rectViewA.Left;
                                    endPos = nextSubAxis.m_rectViewA.Right;
                                    drawInterval = nextSubAxis.m_rectViewA.Width;

                                    if (m_pointsType == PointsType.Points)
                                    {
                                        pointValueX = this.m_points[idx].X;
                                        pointCoordY = this.m_points[idx].Y;
                                    }
                                    else
                                    {
                                        pointValueX = this.m_pointsWithErrors[idx].X;
                                        pointCoordY = this.m_pointsWithErrors[idx].Y;
                                    }
                                    // Floored pixel X of the joined point in the next sub axis's
                                    // coordinates, still using this pass's pixels per unit.
                                    int valueToXvisible = (int)Math.Floor(
                                        axisX.GetValueToX(
                                            minXView,
                                            minXView,
                                            maxXView,
                                            pointValueX,
                                            dPixelPerAxisUnitX,
                                            drawInterval,
                                            startPos,
                                            endPos));
                                    float ddY = axisY.GetValueToCoord(pointCoordY);
                                    returnPoints[newIndex].X = valueToXvisible;
                                    returnPoints[newIndex].Y = ddY;
                                    pointIndices[newIndex] = idx;
                                    newIndex++;
                                    if (maxXView == pointValueX)
                                    {
                                        m_renderStartPointPre = returnPoints[newIndex];
                                        m_renderStartPointPreColor = colorTarget[newIndex - 1];
                                    }
                                    else
                                    {
                                        m_renderStartPointPre = returnPoints[newIndex - 1];
                                        m_renderStartPointPreColor = colorTarget[newIndex - 1];
                                    }
                                    // The joined point's Y also widens the visible Y extremes.
                                    if (pointCoordY < columnMinValue)
                                    {
                                        columnMinValue = pointCoordY;
                                    }

                                    if (pointCoordY > columnMaxValue)
                                    {
                                        columnMaxValue = pointCoordY;
                                    }
                                    // Read before the loop of the next call, which starts from
                                    // this index with the saved point as output 0.
                                    m_renderStartPointIndexPre = idx;

                                    // restore the current sub axis range
                                    maxXView = prevMaxXView;
                                    startPos = prevStartPos;
                                    endPos = prevEndPos;
                                    drawInterval = prevDrawInterval;
                                }
                                // minXView and the current point's X are restored even when no
                                // join point was found, and the check below then ends the pass.
                                minXView = prevMinXView;
                                pointValueX = prevPointValueX;
                                this.m_stat.VisibleXMax = pointValueX;
                                bContinuousOverScaleBreakCheck = true;
                            }
                        }
                        #endregion

                        // Drawing ends at the first point whose predecessor is at or past the view
                        // end, so exactly one point beyond maxXView is drawn to reach the edge.
                        // The predecessor's index and X are cached, and the next frame resumes one
                        // point after it.
                        if (previousPointX >= maxXView || bContinuousOverScaleBreakCheck)
                        {
                            finalLoopBreaked = true;

                            this.m_stat.VisibleXMax = previousPointX;

                            if (this.m_pointsType == PointsType.Points)
                            {
                                m_dLargestSolvedStartPos = this.m_points[n - 1].X;
                            }
                            else
                            {
                                m_dLargestSolvedStartPos = this.m_pointsWithErrors[n - 1].X;
                            }

                            m_fLastPointCoordX = fLastPointCoordX;
                            m_iGridCursorLowEnd = n - 1;

                            break;
                        }
                    }

                    // Get pixel position of new point to draw.
                    if (logarithmicX)
                    {
                        // Log X uses the helper with the view's log bounds computed before the
                        // loop.
                        valueToX = LogValueToCoordX(pointValueX, axisXReversed, startPos, endPos, drawInterval, logAXYMin, logAXYMax);
                    }
                    else
                    {
                        // Linear scale
                        if (axisXReversed)
                        {
                            // Reversed linear X counts back from endPos by the offset from the
                            // view minimum.
                            valueToX = (float)(endPos - (pointValueX - minXView) * dPixelPerAxisUnitX);
                        }
                        else
                        {
                            // Normal linear X: start 20, view minimum 0 and 4.49 pixels per unit
                            // map X 10 to 64.9.
                            valueToX = (float)(startPos + (pointValueX - minXView) * dPixelPerAxisUnitX);
                        }
                    }

                    if (logarithmicY)
                    {
                        // Y is truncated to a whole pixel by the int cast.
                        returnPoints[newIndex].Y = (int)LogValueToCoordY(pointCoordY, axisYReversed, fGraphTop, fGraphHeight, fAxisRange1);
                    }
                    else
                    {
                        // Linear Scale
                        if (axisYReversed)
                        {
                            // fGraphTop minus a negated product equals fGraphTop plus (Y - minV)
                            // times pixels per unit, so larger values sit lower on a reversed
                            // axis.
                            returnPoints[newIndex].Y = (int)(fGraphTop - (float)((pointCoordY - minV) * -dPixelPerAxisUnitY));
                        }
                        else
                        {
                            // Normal Y counts up from the bottom row: top 10, height 201, minV 0,
                            // 4 pixels per unit and Y 25 give 10 + 200 - 100 = 110.
                            returnPoints[newIndex].Y = (int)(fGraphTop + fGraphHeight - 1f - (float)((pointCoordY - minV) * dPixelPerAxisUnitY));
                        }
                    }

                    // The caller's xOffset is added and the X rounded half away from zero: 64.9
                    // becomes 65 and -3.5 becomes -4.
                    monoPixelValueXFront = valueToX + fXOffset;

                    // Put in correct value
                    if (monoPixelValueXFront < 0)
                    {
                        monoPixelValueXFront = (int)(monoPixelValueXFront - 0.5);
                    }
                    else
                    {
                        monoPixelValueXFront = (int)(monoPixelValueXFront + 0.5);
                    }

                    returnPoints[newIndex].X = monoPixelValueXFront;
                    colorTarget[newIndex] = colorCode;
                    pointIndices[newIndex] = n;

                    #region Optimization by monopixeling columns

                    // Record columns having the same X coordinate when the line is not visible.
                    if (!m_bLineVisible)
                    {
                        // With the line hidden, consecutive points rounding to the same pixel X
                        // are summarised in one PointColumn holding first, last, min and max Y and
                        // a count; a new X opens a new column. Pixel X 65, 65, 66 give two
                        // columns, the first with PointCount 2.
                        int iLastRecordedColumn = recordedColumns.Count - 1;
                        if (0 <= iLastRecordedColumn)
                        {
                            PointColumn colRecord = recordedColumns[iLastRecordedColumn];
                            if (returnPoints[newIndex].X != colRecord.X)
                            {
                                // Create
                                PointColumn newRecord = new PointColumn();
                                newRecord.YFirst = returnPoints[newIndex].Y;
                                newRecord.YLast = returnPoints[newIndex].Y;
                                newRecord.YMin = returnPoints[newIndex].Y;
                                newRecord.YMax = returnPoints[newIndex].Y;
                                newRecord.X = returnPoints[newIndex].X;
                                newRecord.PointCount = 1;
                                newRecord.StartPointIndex = n;
                                recordedColumns.Add(newRecord);
                            }
                            else
                            {
                                // Update
                                colRecord.YLast = returnPoints[newIndex].Y;
                                if (returnPoints[newIndex].Y < colRecord.YMin)
                                {
                                    colRecord.YMin = returnPoints[newIndex].Y;
                                }
                                if (colRecord.YMax < returnPoints[newIndex].Y)
                                {
                                    colRecord.YMax = returnPoints[newIndex].Y;
                                }

                                colRecord.PointCount++;

                                // The changed record is stored back at the same list position so
                                // the summary keeps the update.
                                recordedColumns[iLastRecordedColumn] = colRecord;
                            }
                        }
                        else
                        {
                            // Create
                            PointColumn newRecord = new PointColumn();
                            newRecord.YFirst = returnPoints[newIndex].Y;
                            newRecord.YLast = returnPoints[newIndex].Y;
                            newRecord.YMin = returnPoints[newIndex].Y;
                            newRecord.YMax = returnPoints[newIndex].Y;
                            newRecord.X = returnPoints[newIndex].X;
                            newRecord.StartPointIndex = n;
                            newRecord.PointCount = 1;
                            recordedColumns.Add(newRecord);
                        }
                    }
                    #endregion


                    #region Update Stat

                    // newIndex moves only for drawn points, so skipped break points leave no gap
                    // in the output.
                    newIndex++;

                    if (pointCoordY < columnMinValue)
                    {
                        columnMinValue = pointCoordY;
                    }

                    if (pointCoordY > columnMaxValue)
                    {
                        columnMaxValue = pointCoordY;
                    }
                    #endregion

                    // Remembered so the end-of-frame cache holds the pixel X of the last point
                    // drawn.
                    fLastPointCoordX = valueToX;
                }

                // Final 'begin next graph' index.
                if (this.numPoints > 0 && !finalLoopBreaked)
                {
                    // When the loop ran to the end of the data, the next frame resumes after the
                    // last point and does not search below its X.
                    m_dLargestSolvedStartPos = fLastPointX;

                    this.m_iGridCursorLowEnd = this.numPoints - 1;

                    m_fLastPointCoordX = fLastPointCoordX;
                }

                // Visible Y extremes include the seed from the base helper as well as every point
                // drawn.
                this.m_stat.VisibleYMax = columnMaxValue;
                this.m_stat.VisibleYMin = columnMinValue;

                this.m_stat.VisiblePointCount = visiblePointCount;

                #endregion

                System.Array.Resize(ref colorTarget, newIndex);
                // pointIndices keeps its full length; only its first newIndex entries match the
                // trimmed point array passed on below.
                System.Array.Resize(ref returnPoints, newIndex);
                // lineThickness is the frame's addStart here, which is set where its buffer was empty (drawn anew).
                AddDrawnBundles(returnPoints, pointIndices, drawPass, dPixelPerAxisUnitX, lineThickness != 0);

                // Column summaries are stored under the cursor resolver lock with the pixel span
                // they cover, pass 1 in the Y shadow list and other passes in the X one.
                if (!m_bLineVisible)
                {
                    PointColumn[] columns = recordedColumns.ToArray();
                    lock (m_lockCursorResolverData)
                    {
                        ColumnRecord<PointColumn> record = new ColumnRecord<PointColumn>();
                        record.Columns = columns;
                        record.StartX = (float)startPos;
                        record.EndX = (float)endPos;
                        if (drawPass == 1)
                        {
                            m_drawListBackTraceYShadow.Add(record);
                        }
                        else
                        {
                            m_drawListBackTraceXShadow.Add(record);
                        }
                    }
                }
            }

            return returnPoints;
        }


        /// <summary>
        /// Error-bar counterpart of GetGraphPoints: maps each visible point of the error-point
        /// array and its four error extents into pixels, using its own resume cache of
        /// m_iDropVisuals_StartIndex, m_dErrorLargestSolvedStartPos and the X range start indices.
        /// Coordinates keep their fractional part here.
        /// </summary>
        internal virtual SeriesErrorPoint[] GetErrorGraphPoints(
            double minXView,
            double maxXView,
            int graphWidth,
            int marginLeft,
            int marginRight,
            int drawPass,
            double minXValue,
            int lineThickness)
        {
            // do not draw if  no data
            if (this.axisY == null || this.axisX == null || this.m_owner == null)
            {
                return null;
            }

            // Quit early if no data.
            if (this.numPoints < 1)
            {
                return null;
            }


            // Graph top/height
            float fGraphTop;
            float fGraphHeight;
            this.axisY.GetGraphSegmentTopAndHeight(out fGraphTop, out fGraphHeight);


            #region Valuate

            double dPixelPerAxisUnitX = 1, dPixelPerAxisUnitY = 1;
            bool axisXReversed = this.axisX.m_bReversed;
            bool axisYReversed = this.axisY.m_bReversed;

            // Width 500 with margins 20 and 30 gives start 20, end 470 and a draw interval of 450,
            // on either axis direction.
            double endPos = graphWidth - marginRight;
            double startPos = marginLeft;

            double drawInterval = graphWidth - startPos - marginRight;

            // Y-calcs
            double minV = this.axisY.m_dMinimum;
            double maxV = this.axisY.m_dMaximum;

            // scale
            bool logarithmicY = this.axisY.m_scaleType == ScaleType.Logarithmic;
            bool logarithmicX = this.axisX.m_scaleType == ScaleType.Logarithmic;

            double logAXYMin = this.axisX.ValueToLog(minXView);
            double logAXYMax = this.axisX.ValueToLog(maxXView);

            // Update calcs.

            if (maxXView - minXView != 0)
            {
                // Same pixels-per-unit rule as the plain line: (500 - 1 - 20 - 30) / 100 = 4.49
                // for X 0..100, and 1 for a zero span.
                dPixelPerAxisUnitX = (graphWidth - 1 - marginLeft - marginRight) / (maxXView - minXView);
            }
            if (maxV - minV != 0)
            {
                dPixelPerAxisUnitY = (fGraphHeight - 1f) / (maxV - minV);
            }

            // In the main pass, use the active sub axis of a scale break layout.
            if (drawPass == 0 && this.axisX.m_currentSubAxis != null && this.axisX.m_subAxesLayout != null)
            {
                // Pass 0 with a scale-break layout maps into the current sub axis, as the plain
                // line does.
                startPos = this.axisX.m_currentSubAxis.m_rectViewA.Left;
                endPos = this.axisX.m_currentSubAxis.m_rectViewA.Right;
                dPixelPerAxisUnitX = this.axisX.m_subAxesLayout.Scaling.PixelsPerUnit;
                drawInterval = this.axisX.m_currentSubAxis.m_rectViewA.Width;
                minXView = this.axisX.m_currentSubAxis.m_dMinimum;
                maxXView = this.axisX.m_currentSubAxis.m_dMaximum;
            }

            int startIndexVisibleX = -1;
            SeriesErrorPoint[] returnPoints = null;
            double fAxisRange1 = fGraphHeight - 1d;
            
            lock (m_lockDataPoints)
            {
                double normXMin = minXView;
                if (minXValue > normXMin)
                {
                    normXMin = minXValue;
                }

                // Early exit if all points are before X.
                if (this.m_pointsWithErrors[numPoints - 1].X < normXMin)
                {
                    // The whole series lies before the view when its last X is below the search
                    // start.
                    return null;
                }

                // Find 'first point to draw'
                if (this.m_iDropVisuals_StartIndex == -1)
                {
                    // With no cached resume index, the search starts no lower than the largest X
                    // drawn before, from the pass's own hint.
                    if (m_dErrorLargestSolvedStartPos > normXMin)
                    {
                        normXMin = m_dErrorLargestSolvedStartPos;
                    }

                    int searchStartIndex = m_iXRangeStartPointIndex;
                    if (drawPass == 1)
                    {
                        searchStartIndex = m_iXRangeStartPointIndexTrigger;
                    }

                    startIndexVisibleX = SeekVisibleRangeStartPointIndex(normXMin, searchStartIndex);
                }
                else
                {
                    // Use cache.
                    startIndexVisibleX = this.m_iDropVisuals_StartIndex + 1;
                }

                // Check startindexX
                startIndexVisibleX -= Math.Min(startIndexVisibleX, lineThickness);

                // The step-back above is plain lineThickness points, without the sub-axis
                // exception of the plain line: start 5 with thickness 2 begins at 3. Only a search
                // result of -1 reaches this exit.
                if (startIndexVisibleX < 0)
                {
                    return null;
                }

                // Each pass keeps its own start hint for the next frame.
                if (drawPass == 1)
                {
                    m_iXRangeStartPointIndexTrigger = startIndexVisibleX;
                }
                else
                {
                    m_iXRangeStartPointIndex = startIndexVisibleX;
                }

                // Update stat.
                this.m_stat.PointCount = this.numPoints;

                if (startIndexVisibleX <= this.numPoints - 1)
                {
                    this.m_stat.VisibleXMin = this.m_pointsWithErrors[startIndexVisibleX].X;
                }

                // Alloc point array.
                returnPoints = new SeriesErrorPoint[this.numPoints - startIndexVisibleX + 1];

                // The output array has one slot more than the points left and is trimmed at the
                // end; the Y extremes are seeded by the base helper before the loop.
                double columnMinValue = double.MaxValue;
                double columnMaxValue = double.MinValue;
                CalculateFoundDataPointExtremesY(this, ref columnMinValue, ref columnMaxValue, numPoints - 1);

                float valueToX = 0;
                double pointValueY;
                int newIndex = 0;
                int visiblePointCount = 0;
                bool finalLoopBreaked = false;

                #region Loop through all visible points

                for (int n = startIndexVisibleX; n < this.numPoints; n++)
                {
                    // The count is raised before the end check, so the point that ends the loop is
                    // counted as visible too.
                    visiblePointCount++;
                    pointValueY = this.m_pointsWithErrors[n].Y;

                    // Ends at the first point whose predecessor lies strictly beyond maxXView and
                    // caches that predecessor; a predecessor exactly at the view end does not end
                    // error drawing.
                    if (n > 0 && this.m_pointsWithErrors[n - 1].X > maxXView)
                    {
                        this.m_stat.VisibleXMax = this.m_pointsWithErrors[n - 1].X;
                        m_dErrorLargestSolvedStartPos = this.m_pointsWithErrors[n - 1].X;
                        m_iDropVisuals_StartIndex = n - 1;
                        finalLoopBreaked = true;
                        break;
                    }

                    SeriesErrorPoint point = this.m_pointsWithErrors[n];

                    // X coordinate and horizontal error extents
                    if (logarithmicX)
                    {
                        // On a log X axis the extents are pixel distances from the point to the
                        // mapped X - ErrorXMinus and X + ErrorXPlus, so equal errors can give
                        // different left and right widths.
                        valueToX = LogValueToCoordX(point.X, axisXReversed, startPos, endPos, drawInterval, logAXYMin, logAXYMax);
                        returnPoints[newIndex].ErrorXMinus = valueToX - LogValueToCoordX(point.X - point.ErrorXMinus, axisXReversed, startPos, endPos, drawInterval, logAXYMin, logAXYMax);
                        returnPoints[newIndex].ErrorXPlus = LogValueToCoordX(point.X + point.ErrorXPlus, axisXReversed, startPos, endPos, drawInterval, logAXYMin, logAXYMax) - valueToX;
                    }
                    else if (axisXReversed)
                    {
                        valueToX = (float)(endPos - (point.X - minXView) * dPixelPerAxisUnitX);
                        // Linear extents are the errors times pixels per unit, negated on a
                        // reversed axis: ErrorXPlus 2 at 4.49 pixels per unit gives -8.98 here and
                        // 8.98 on a normal axis.
                        returnPoints[newIndex].ErrorXMinus = (float)(point.ErrorXMinus * -dPixelPerAxisUnitX);
                        returnPoints[newIndex].ErrorXPlus = (float)(point.ErrorXPlus * -dPixelPerAxisUnitX);
                    }
                    else
                    {
                        valueToX = (float)(startPos + (point.X - minXView) * dPixelPerAxisUnitX);
                        returnPoints[newIndex].ErrorXMinus = (float)(point.ErrorXMinus * dPixelPerAxisUnitX);
                        returnPoints[newIndex].ErrorXPlus = (float)(point.ErrorXPlus * dPixelPerAxisUnitX);
                    }

                    // Y coordinate and vertical error extents
                    if (logarithmicY)
                    {
                        // Log Y extents: minus is the pixel distance down to Y - ErrorYMinus and
                        // plus the distance up to Y + ErrorYPlus, both positive on a normal axis.
                        returnPoints[newIndex].Y = LogValueToCoordY(pointValueY, axisYReversed, fGraphTop, fGraphHeight, fAxisRange1);
                        returnPoints[newIndex].ErrorYMinus = LogValueToCoordY(pointValueY - point.ErrorYMinus, axisYReversed, fGraphTop, fGraphHeight, fAxisRange1) - returnPoints[newIndex].Y;
                        returnPoints[newIndex].ErrorYPlus = returnPoints[newIndex].Y - LogValueToCoordY(pointValueY + point.ErrorYPlus, axisYReversed, fGraphTop, fGraphHeight, fAxisRange1);
                    }
                    else if (axisYReversed)
                    {
                        // Reversed linear Y uses negated pixels per unit for the point and both
                        // extents.
                        returnPoints[newIndex].Y = fGraphTop - (float)((pointValueY - minV) * -dPixelPerAxisUnitY);
                        returnPoints[newIndex].ErrorYMinus = point.ErrorYMinus * -dPixelPerAxisUnitY;
                        returnPoints[newIndex].ErrorYPlus = point.ErrorYPlus * -dPixelPerAxisUnitY;
                    }
                    else
                    {
                        // Normal linear Y: top 10, height 201, minV 0 and 4 pixels per unit put Y
                        // 25 at 110, and ErrorYPlus 1 becomes 4 pixels.
                        returnPoints[newIndex].Y = fGraphTop + fGraphHeight - 1f - (float)((pointValueY - minV) * dPixelPerAxisUnitY);
                        returnPoints[newIndex].ErrorYMinus = point.ErrorYMinus * dPixelPerAxisUnitY;
                        returnPoints[newIndex].ErrorYPlus = point.ErrorYPlus * dPixelPerAxisUnitY;
                    }

                    returnPoints[newIndex].X = valueToX;
                    newIndex++;

                    if (pointValueY < columnMinValue)
                    {
                        columnMinValue = pointValueY;
                    }

                    if (pointValueY > columnMaxValue)
                    {
                        columnMaxValue = pointValueY;
                    }
                }

                // Final 'begin next graph' index.
                if (this.numPoints > 0 && !finalLoopBreaked)
                {
                    // When the data ran out before the view end, the next frame resumes after the
                    // last point and not below its X.
                    m_dErrorLargestSolvedStartPos = this.m_pointsWithErrors[this.numPoints - 1].X;
                    this.m_iDropVisuals_StartIndex = this.numPoints - 1;
                }
                this.m_stat.VisibleYMax = columnMaxValue;
                this.m_stat.VisibleYMin = columnMinValue;

                this.m_stat.VisiblePointCount = visiblePointCount;
                #endregion

                #endregion

                // Trimmed to the points actually written, dropping the spare slot and any unused
                // ones.
                System.Array.Resize(ref returnPoints, newIndex);
            }

            return returnPoints;
        }

        /// <summary>
        /// Resets the cached rendering state of this series.
        /// </summary>
        internal override void ResetRenderingCache(bool fullReset = false)
        {
            // Runs the base reset, then forgets every error-drawing resume position, empties the
            // four background lists and marks the regression factors for re-solving.
            base.ResetRenderingCache(fullReset);

            m_iXRangeStartPointIndex = 0;
            m_iXRangeStartPointIndexTrigger = 0;
            m_iDropVisuals_StartIndex = -1;
            m_dErrorLargestSolvedStartPos = 0;
            m_dLastDroppedXValue = double.MinValue;

            ClearBackTraceLists();

            m_regressionFittingFactorsCalculated = true;
            // -1 for the saved start index means the next GetGraphPoints call does not reuse a
            // join point from before the reset.
            m_iScaleTransitionPointIndex = -1;
            m_renderStartPointIndexPre = -1;
        }

        private void ClearBackTraceLists()
        {
            ExtensionsClass.ClearIfNotNull(m_drawListBackTraceXBackground);
            ExtensionsClass.ClearIfNotNull(m_drawListBackTraceYBackground);
            ExtensionsClass.ClearIfNotNull(m_drawListBackTraceZBackground);
            ExtensionsClass.ClearIfNotNull(m_drawListBackTraceRAZBackground);
        }

        #endregion

        #endregion
        #region IDynamicRangeSeries Members


        /// <summary>
        /// Gets minimum and maximum Y value of data points in this Series within specified X-range
        /// </summary>
        /// <param name="yMin">Returned minimum Y value if found</param>
        /// <param name="yMax">Returned maximum Y value if found</param>
        /// <param name="xRangeMin">The lower X-bound of data points to test</param>
        /// <param name="xRangeMax">The upper X-bound of data points to test</param>
        /// <param name="ignoreZeros">Is zeroes (0) ignored when looking minimum and maximum?</param>
        /// <returns>true if Y-values found, false if no points in X-range</returns>
        public override bool GetMinMaxFromXRange(out double yMin, out double yMax, double xRangeMin, double xRangeMax, bool ignoreZeros)
        {
            // A negative start index (no points or all before the range) starts the scan past the
            // last point, so nothing is scanned.
            int index = SeekVisibleRangeStartPointIndex(xRangeMin, 0);

            if (index < 0)
                index = numPoints;

            // Min starts at double.MaxValue and max at double.MinValue, so the first included
            // value replaces both.
            double minY = double.MaxValue;
            double maxY = double.MinValue;
            double temp;

            if (m_pointsType == PointsType.Points)
            {
                // Scans forward from the first point at or after xRangeMin until X exceeds
                // xRangeMax, which covers the range only for ascending X. Y 0, 3, 5 gives min 0
                // and max 5, or min 3 with ignoreZeros, since exact zeros are then left out.
                for (int i = index; i < numPoints; i++)
                {
                    // Lift over X-limit, quit
                    if (m_points[i].X > xRangeMax)
                    {
                        break;
                    }
                    temp = m_points[i].Y;
                    
                    // Include value...
                    if (!ignoreZeros || temp != 0)
                    {
                        if (temp > maxY)
                            maxY = temp;

                        if (temp < minY)
                            minY = temp;
                    }
                }
            }
            else
            {
                // Error-point branch with the same stop and zero rules.
                for (int i = index; i < numPoints; i++)
                {
                    // Lift over X-limit, quit
                    if (m_pointsWithErrors[i].X > xRangeMax)
                    {
                        break;
                    }
                    temp = m_pointsWithErrors[i].Y;
                    // Include value...
                    if (!ignoreZeros || temp != 0)
                    {
                        if (temp > maxY)
                            maxY = temp;

                        if (temp < minY)
                            minY = temp;
                    }
                }
            }

            yMin = minY;
            yMax = maxY;

            // Returns false when no point lies in the range. yMin then stays double.MaxValue
            // and yMax stays double.MinValue.
            return minY <= maxY;
        }

        /// <summary>
        /// Same scan as GetMinMaxFromXRange, but Y values equal to dIgnoreValue are left out
        /// instead of zeros. A NaN dIgnoreValue excludes nothing, since NaN never compares equal,
        /// and NaN Y values never change min or max because every comparison with NaN is false.
        /// </summary>
        public override bool GetMinMaxFromXRangeIgnoreValue(out double yMin, out double yMax, double xRangeMin, double xRangeMax, double dIgnoreValue)
        {
            int index = SeekVisibleRangeStartPointIndex(xRangeMin, 0);

            if (index < 0)
                index = numPoints;

            double minY = double.MaxValue;
            double maxY = double.MinValue;
            double temp;

            if (m_pointsType == PointsType.Points)
            {
                for (int i = index; i < numPoints; i++)
                {
                    // Lift over X-limit, quit
                    if (m_points[i].X > xRangeMax)
                    {
                        break;
                    }
                    temp = m_points[i].Y;

                    // Include value...
                    if ( temp != dIgnoreValue)
                    {
                        if (temp > maxY)
                            maxY = temp;

                        if (temp < minY)
                            minY = temp;
                    }
                }
            }
            else
            {
                for (int i = index; i < numPoints; i++)
                {
                    // Lift over X-limit, quit
                    if (m_pointsWithErrors[i].X > xRangeMax)
                    {
                        break;
                    }
                    temp = m_pointsWithErrors[i].Y;
                    // Include value...
                    if (temp != dIgnoreValue)
                    {
                        if (temp > maxY)
                            maxY = temp;

                        if (temp < minY)
                            minY = temp;
                    }
                }
            }

            yMin = minY;
            yMax = maxY;

            // False means no value was included; yMin and yMax then stay at double.MaxValue and
            // double.MinValue.
            return minY <= maxY;
        }

        #endregion
        #region Inherited methods

        /// <summary>
        /// Collects every breaking-value and background handle, asks the rendering data for each
        /// one's first X coordinate, and returns the smallest, or the largest on a reversed X axis.
        /// Returns false when no handle yields a coordinate, leaving fFoundXPos at float.MaxValue
        /// or float.MinValue.
        /// </summary>
        internal bool GetFirstVisibleXCoordAfterXScaleBreak(AxisX xAxis, out float fFoundXPos)
        {
            bool proc = !xAxis.m_bReversed;


            float minimumX = float.MaxValue;
            float maximumX = float.MinValue;
            float xCoord;

            // The breaking-value lists add their entries as they are, so SBHandles groups and
            // single handles end up mixed in one list.
            System.Collections.Generic.List<object> handleAllList = new System.Collections.Generic.List<object>();

            if (m_drawListBreakingValueXBack != null)
            {
                handleAllList.AddRange(m_drawListBreakingValueXBack);
            }
            if (m_drawListBreakingValueYBack != null)
            {
                handleAllList.AddRange(m_drawListBreakingValueYBack);
            }
            if (m_drawListBreakingValueXFront != null)
            {
                handleAllList.AddRange(m_drawListBreakingValueXFront);
            }
            if (m_drawListBreakingValueYFront != null)
            {
                handleAllList.AddRange(m_drawListBreakingValueYFront);
            }

            if (m_drawListBackTraceXBackground != null)
            {
                handleAllList.AddRange(m_drawListBackTraceXBackground);
            }
            if (m_drawListBackTraceYBackground != null)
            {
                handleAllList.AddRange(m_drawListBackTraceYBackground);
            }
            if (m_drawListBackTraceZBackground != null)
            {
                handleAllList.AddRange(m_drawListBackTraceZBackground);
            }
            if (m_drawListBackTraceRAZBackground != null)
            {
                handleAllList.AddRange(m_drawListBackTraceRAZBackground);
            }



            for (int i = 0; i < handleAllList.Count; i++)
            {
                object handle1 = handleAllList[i];

                // An SBHandles group is represented by its first handle; an empty group is passed
                // on as null.
                if(handle1 is SBHandles)
                {
                    SBHandles hh = handle1 as SBHandles;
                    handle1 = hh.handles != null && 0 < hh.handles.Count ? hh.handles[0] : null;
                }

                if (this.m_owner.m_rd.GetFirstXCoord(handle1, out xCoord))
                {
                    if (proc)
                    {
                        if (xCoord < minimumX)
                            minimumX = xCoord;
                        
                        // On a normal axis only the minimum is tracked, so the maximum check below
                        // is skipped.
                        continue;
                    }

                    if (xCoord > maximumX)
                        maximumX = xCoord;
                }
            }

            if (proc)
            {
                fFoundXPos = minimumX;

                return fFoundXPos < float.MaxValue;
            }

            fFoundXPos = maximumX;

            return fFoundXPos > float.MinValue;
        }

        #endregion


        #region Solve methods


        #region SolveNearestDataPointByCoord

        /// <summary>
        /// Converts pixel coordinates to axis values and returns false without searching when an
        /// axis or the owner is missing or either CoordToValue call returns false; the outputs then
        /// stay -1 and 0. Otherwise the search runs on the converted values.
        /// </summary>
        public bool SolveNearestDataPointByCoord(
            int xCoordinate, int yCoordinate,
            out double nearestPointXValue, out double nearestPointYValue, out int nearestIndex)
        {
            nearestIndex = -1;
            nearestPointXValue = 0;
            nearestPointYValue = 0;

            // Check axises.
            if (this.axisX == null || this.axisY == null)
            {
                return false;
            }

            // Check owner.
            if (this.m_owner == null)
            {
                return false;
            }

            double xValue = 0;

            // The X conversion passes extra flags that the Y conversion does not use; both results
            // must be true to continue.
            bool xInView = this.axisX.CoordToValue(xCoordinate, out xValue, false, true);

            double yValue = 0;

            bool yInView = this.axisY.CoordToValue(yCoordinate, out yValue, true);

            if (!xInView || !yInView)
            {
                return false;
            }

            return this.SolveNearestDataPointByValue(
                xValue, yValue, out nearestPointXValue, out nearestPointYValue, out nearestIndex  );

        }

        #endregion


        public bool SolveNearestDataPointByValue(
            double xValue, double yValue,
            out double nearestPointXValue, out double nearestPointYValue, out int nearestIndex)
        {
            // Passes both arrays and the current PointsType to a base search, which picks the
            // array to use.
            return SolveNearestDataPointsInSeries(
                xValue, yValue, 
                out nearestPointXValue, out nearestPointYValue, out nearestIndex,
                m_pointsType, m_points, m_pointsWithErrors);
        }

        #endregion

        #region ISolvableSingleLineSeries Members

        /// <summary>
        /// Linear interpolation between two points: (0, 10) and (4, 30) at x = 1 give 10 + (1 / 4)
        /// * 20 = 15, stored as both YMin and YMax. Two points with the same X give the midpoint of
        /// their Y values.
        /// </summary>
        private static LineSeriesValueSolveResult LineSeriesValueSolveResultFromPoint(double x, LineSeriesValueSolveResult r, double point1X, double point1Y, double point2X, double point2Y)
        {
            // Interpolate linearly
            double diffX = point2X - point1X;
            double diffY = point2Y - point1Y;
            r.NearestX = x;
            if (diffX != 0)
            {
                r.YMin = r.YMax = point1Y + ((x - point1X) / diffX) * diffY;
            }
            else
            {
                r.YMin = r.YMax = point1Y + diffY / 2;
            }
            return r;
        }

        /// <summary>
        /// Solves Y-value at given X-value
        /// </summary>
        /// <param name="x">X-value to solve Y for</param>
        public override LineSeriesValueSolveResult SolveYValueAtXValue(double x)
        {
            // Binary search over the active array for x, which assumes ascending X. An exact hit
            // returns the Y range of the points sharing that X; otherwise the two points around x
            // are interpolated and the nearer one's index reported.
            LineSeriesValueSolveResult result = new LineSeriesValueSolveResult();

            // Check that we have points
            if (numPoints < 1 || ChartTools.IsNaN(x))
            {
                // No points or a NaN x give NoPointsFound before the lock is taken.
                result.SolveStatus = LineSeriesSolveStatus.NoPointsFound;
                return result;
            }
            // Set to OK up front; only the out-of-range branches below change it.
            result.SolveStatus = LineSeriesSolveStatus.OK;

            // Point X values are ascending so binary search
            int lowIndex = 0;
            int highIndex = numPoints - 1;

            #region Find point between given value
            double pointX = 0;

            lock (m_lockDataPoints)
            {
                while (true)
                {
                    // Bounds move onto i rather than past it, so the search ends when i equals
                    // lowIndex, that is when the bounds are adjacent or equal: low 0 and high 1
                    // give i = 0.
                    int i = (lowIndex + highIndex) / 2;

                    // Check bounds
                    if (m_pointsType == PointsType.ErrorPoints)
                    {
                        pointX = m_pointsWithErrors[i].X;
                    }
                    else
                    {
                        pointX = m_points[i].X;
                    }

                    // Exact point X-value found
                    if (pointX == x)
                    {
                        // An exact X hit widens the Y range over neighbouring points with the same
                        // X.
                        result.NearestX = pointX;
                        result.NearestDataPointIndex = i;

                        SolveYValuesAtXValueFromPointByIndex(i, ref result);
                        return result;
                    }

                    // No more points to compare
                    if (i == lowIndex)
                    {
                        #region Find nearest X from two points closest to minimum index
                        // Interpolate linear with two points
                        double point1X = 0;
                        double point1Y = 0;
                        double point2X = 0;
                        double point2Y = 0;
                        int n;
                        // Adjacent bounds: low holds the X at highIndex and high the X at
                        // lowIndex. An exact match at highIndex returns that single point's Y, and
                        // otherwise i moves to highIndex when it is nearer to x.
                        if (lowIndex + 1 == highIndex)
                        {
                            // Exact match?
                            double low = 0;
                            double high = 0;
                            if (m_pointsType == PointsType.ErrorPoints)
                            {
                                low = m_pointsWithErrors[highIndex].X;
                                high = m_pointsWithErrors[lowIndex].X;
                            }
                            else
                            {
                                low = m_points[highIndex].X;
                                high = m_points[lowIndex].X;
                            }
                            if (low == x)
                            {
                                result.NearestX = x;
                                result.NearestDataPointIndex = highIndex;
                                // Use exact match Y only
                                if (m_pointsType == PointsType.ErrorPoints)
                                {
                                    result.YMin = result.YMax = m_pointsWithErrors[highIndex].Y;
                                }
                                else
                                {
                                    result.YMin = result.YMax = m_points[highIndex].Y;
                                }
                                return result;
                            }
                            // Use closest point to X
                            if (Math.Abs(low - x) < Math.Abs(high - x))
                            {
                                i = highIndex;
                            }
                        }

                        #region Solve linear interpolated value between two points
                        // n is the last valid index, used to tell whether a following point
                        // exists.
                        n = numPoints - 1;
                        if (m_pointsType == PointsType.ErrorPoints)
                        {
                            // x above point i: interpolate with the next point. X 0, 4, 8 and Y
                            // 10, 30, 50 with x = 5 end at i = 1 and give 30 + (1 / 4) * 20 = 35,
                            // nearest index 1.
                            if (m_pointsWithErrors[i].X < x)
                            {
                                point1X = m_pointsWithErrors[i].X;
                                point1Y = m_pointsWithErrors[i].Y;
                                if (i < n)
                                {
                                    point2X = m_pointsWithErrors[i + 1].X;
                                    point2Y = m_pointsWithErrors[i + 1].Y;
                                    result = LineSeriesValueSolveResultFromPoint(x, result, point1X, point1Y, point2X, point2Y);
                                    if (Math.Abs(point1X - x) < Math.Abs(point2X - x))
                                    {
                                        result.NearestDataPointIndex = i;
                                    }
                                    else
                                    {
                                        result.NearestDataPointIndex = i + 1;
                                    }
                                    return result;
                                }
                                else
                                {
                                    // For error points an x past the last point clamps to the last
                                    // point's X and Y, while the plain-point branch reports
                                    // NoPointsFound there.
                                    result.NearestX = m_pointsWithErrors[n].X;
                                    result.YMin = result.YMax = m_pointsWithErrors[n].Y;
                                    result.NearestDataPointIndex = n;
                                    return result;
                                }
                            }
                            else
                            {
                                // x at or below point i: interpolate with the previous point, or
                                // clamp to point 0 when i is 0.
                                if (0 < i)
                                {
                                    point1X = m_pointsWithErrors[i - 1].X;
                                    point1Y = m_pointsWithErrors[i - 1].Y;
                                    point2X = m_pointsWithErrors[i].X;
                                    point2Y = m_pointsWithErrors[i].Y;
                                    result = LineSeriesValueSolveResultFromPoint(x, result, point1X, point1Y, point2X, point2Y);
                                    if (Math.Abs(point1X - x) < Math.Abs(point2X - x))
                                    {
                                        result.NearestDataPointIndex = i - 1;
                                    }
                                    else
                                    {
                                        result.NearestDataPointIndex = i;
                                    }
                                    return result;
                                }
                                else
                                {
                                    result.NearestX = m_pointsWithErrors[0].X;
                                    result.YMin = result.YMax = m_pointsWithErrors[0].Y;
                                    result.NearestDataPointIndex = 0;
                                    return result;
                                }
                            }
                        }
                        else
                        {
                            // Plain-point branch with the same interpolation; the nearest index is
                            // the one closer to x, ties going to the later point.
                            if (m_points[i].X < x)
                            {
                                point1X = m_points[i].X;
                                point1Y = m_points[i].Y;
                                if (i < n)
                                {
                                    point2X = m_points[i + 1].X;
                                    point2Y = m_points[i + 1].Y;
                                    result = LineSeriesValueSolveResultFromPoint(x, result, point1X, point1Y, point2X, point2Y);
                                    if (Math.Abs(point1X - x) < Math.Abs(point2X - x))
                                    {
                                        result.NearestDataPointIndex = i;
                                    }
                                    else
                                    {
                                        result.NearestDataPointIndex = i + 1;
                                    }
                                    return result;
                                }
                                else
                                {
                                    // Past the last point there is no segment to interpolate, so
                                    // NaN and NoPointsFound are returned.
                                    result.NearestX = double.NaN;
                                    result.SolveStatus = LineSeriesSolveStatus.NoPointsFound;
                                    return result;
                                }
                            }
                            else
                            {
                                if (0 < i)
                                {
                                    point1X = m_points[i - 1].X;
                                    point1Y = m_points[i - 1].Y;
                                    point2X = m_points[i].X;
                                    point2Y = m_points[i].Y;
                                    result = LineSeriesValueSolveResultFromPoint(x, result, point1X, point1Y, point2X, point2Y);
                                    if (Math.Abs(point1X - x) < Math.Abs(point2X - x))
                                    {
                                        result.NearestDataPointIndex = i - 1;
                                    }
                                    else
                                    {
                                        result.NearestDataPointIndex = i;
                                    }
                                    return result;
                                }
                                else
                                {
                                    // Before the first point there is no segment either; an exact
                                    // match with point 0 was returned earlier.
                                    result.NearestX = double.NaN;
                                    result.SolveStatus = LineSeriesSolveStatus.NoPointsFound;
                                    return result;
                                }
                            }
                        }
                        #endregion
                        #endregion
                    }

                    // Test next
                    if (pointX < x)
                    {
                        // Narrowing toward x; an equal X has already returned above.
                        lowIndex = i;
                    }
                    else if (x < pointX)
                    {
                        highIndex = i;
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Given an exact X match at index, widens YMin and YMax over all adjacent points sharing
        /// that X, scanning backwards then forwards. Duplicates must sit next to each other, as
        /// ascending X ensures; points at X 5 with Y 2, 7, 4 give YMin 2 and YMax 7.
        /// </summary>
        private void SolveYValuesAtXValueFromPointByIndex(int index, ref LineSeriesValueSolveResult result)
        {
            if (m_pointsType == PointsType.ErrorPoints)
            {
                // Continue searching until X-value changes
                double currXValue = m_pointsWithErrors[index].X;
                // Starting from the extreme opposites lets the first matching point, the one at
                // index itself, set both limits.
                result.YMax = double.MinValue;
                result.YMin = double.MaxValue;

                // Continue backwards while match
                int testIndex;
                for (testIndex = index; 0 <= testIndex; testIndex--)
                {
                    if (m_pointsWithErrors[testIndex].X != currXValue)
                    {
                        break;
                    }

                    // Set limit
                    if (result.YMax < m_pointsWithErrors[testIndex].Y)
                    {
                        result.YMax = m_pointsWithErrors[testIndex].Y;
                    }
                    if (m_pointsWithErrors[testIndex].Y < result.YMin)
                    {
                        result.YMin = m_pointsWithErrors[testIndex].Y;
                    }
                }

                // Continue forwards
                for (testIndex = index + 1; testIndex < numPoints; testIndex++)
                {
                    // The forward scan starts after index because the backward scan already
                    // included it.
                    if (m_pointsWithErrors[testIndex].X != currXValue)
                    {
                        break;
                    }

                    // Set limit
                    if (result.YMax < m_pointsWithErrors[testIndex].Y)
                    {
                        result.YMax = m_pointsWithErrors[testIndex].Y;
                    }
                    if (m_pointsWithErrors[testIndex].Y < result.YMin)
                    {
                        result.YMin = m_pointsWithErrors[testIndex].Y;
                    }
                }
            }
            else
            {
                // Continue searching until X-value changes
                double currXValue = m_points[index].X;
                result.YMax = double.MinValue;
                result.YMin = double.MaxValue;

                // Continue backwards while match
                int testIndex;
                for (testIndex = index; 0 <= testIndex; testIndex--)
                {
                    if (m_points[testIndex].X != currXValue)
                    {
                        break;
                    }

                    // Set limit
                    if (result.YMax < m_points[testIndex].Y)
                    {
                        result.YMax = m_points[testIndex].Y;
                    }
                    if (m_points[testIndex].Y < result.YMin)
                    {
                        result.YMin = m_points[testIndex].Y;
                    }
                }

                // Continue forwards
                for (testIndex = index + 1; testIndex < numPoints; testIndex++)
                {
                    if (m_points[testIndex].X != currXValue)
                    {
                        break;
                    }

                    // Set limit
                    if (result.YMax < m_points[testIndex].Y)
                    {
                        result.YMax = m_points[testIndex].Y;
                    }
                    if (m_points[testIndex].Y < result.YMin)
                    {
                        result.YMin = m_points[testIndex].Y;
                    }
                }
            }
        }

        #endregion

        #region Serialization related

        /// <summary>
        /// Non-serialized fields come back with default values after deserialization, so the resume
        /// index and last dropped X are set to their start values, the background lists recreated
        /// and the regression factors marked for re-solving.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            m_iDropVisuals_StartIndex = -1;

            m_dLastDroppedXValue = double.MinValue;

            m_drawListBackTraceXBackground = new System.Collections.Generic.List<object>();
            m_drawListBackTraceYBackground = new System.Collections.Generic.List<object>();
            m_drawListBackTraceZBackground = new System.Collections.Generic.List<object>();
            m_drawListBackTraceRAZBackground = new System.Collections.Generic.List<object>();

            m_regressionFittingFactorsCalculated = true;
        }

        #endregion

        #region Data loading methods        
        /// <summary>
        /// Load data from comma separated file (CSV).
        /// Series data is erased and replaced with data in the CSV file.
        /// File format: 1st line is file header and will always be skipped.
        /// X value, {SEPARATOR} , Y value, new line.
        /// </summary>
        /// <param name="fileName">Filename</param>
        /// <param name="separator">The separator</param>
        /// <returns>True on success.</returns>
        public override bool LoadFromCSV(string fileName, SeparatorCSV separator)
        {
            // A missing file returns false without touching the data.
            if (File.Exists(fileName) == false)
            {
                return false;
            }

            bool success = true;

            // Any exception while reading or parsing makes the result false. The series is
            // replaced only after the whole file was read with no bad line, so a failed load
            // leaves the old data.
            try
            {
                using (System.IO.StreamReader myReader = new System.IO.StreamReader(fileName))
                {
                    // Figure seps
                    char seps, sepd;
                    // Splits the separator choice into seps, the field separator used for
                    // splitting here, and sepd, which SaveToCSV passes to CSVHelper with each
                    // number.
                    ChartTools.DevideSeprator(separator, out seps, out sepd);

                    //LINE 1 - File header will be skipped always.
                    string strLine = myReader.ReadLine();

                    // LINE 2 - Actual data.
                    strLine = myReader.ReadLine();

                    // Custom points array
                    if (m_pointsType == PointsType.Points)
                    {
                        // Points are gathered in a list first because the line count is not known
                        // in advance.
                        List<SeriesPoint> lc = new List<SeriesPoint>();

                        // LINE 3->
                        while (strLine != null)
                        {
                            // Each line must split into exactly two fields; a blank line or a
                            // third field stops reading and fails the whole load.
                            string[] pair = strLine.Split(seps);

                            if (pair.Length != 2)
                            {
                                success = false;
                                break;
                            }

                            SeriesPoint cp = new SeriesPoint();
                            cp.X = CSVHelper(pair[0]);
                            cp.Y = CSVHelper(pair[1]);

                            lc.Add(cp);

                            strLine = myReader.ReadLine();
                        }

                        // Load data.
                        if (success)
                        {
                            // Assigning through Points replaces the data, refreshes the statistics
                            // and raises the change event. A file holding only the header loads an
                            // empty array.
                            this.Points = lc.ToArray();
                        }
                    }
                    else if (m_pointsType == PointsType.ErrorPoints)
                    {
                        List<SeriesErrorPoint> lc = new List<SeriesErrorPoint>();

                        // LINE 3->
                        while (strLine != null)
                        {
                            string[] pair = strLine.Split(seps);

                            // Lines with any other field count end the load with failure.
                            if (pair.Length != 2 && pair.Length != 6)
                            {
                                success = false;
                                break;
                            }

                            // Two-field lines keep default error values; six-field lines, as
                            // SaveToCSV writes them, also give the four error extents.
                            SeriesErrorPoint cp = new SeriesErrorPoint();
                            cp.X = CSVHelper(pair[0]);
                            cp.Y = CSVHelper(pair[1]);
                            if (pair.Length == 6)
                            {
                                cp.ErrorXMinus = CSVHelper(pair[2]);
                                cp.ErrorXPlus = CSVHelper(pair[3]);
                                cp.ErrorYMinus = CSVHelper(pair[4]);
                                cp.ErrorYPlus = CSVHelper(pair[5]);
                            }

                            lc.Add(cp);

                            strLine = myReader.ReadLine();
                        }

                        // Load data.
                        if (success)
                        {
                            // The PointsWithErrors setter takes the list's array as the new
                            // backing store and raises the change event.
                            this.PointsWithErrors = lc.ToArray();
                        }
                    }
                    else
                    {
                        // Any other PointsType fails the load without reading further lines.
                        success = false;
                    }
                }
            }
            catch
            {
                success = false;
            }

            return success;
        }
        /// <summary>
        /// Save data to comma separated file (CSV).
        /// </summary>
        /// <param name="fileName">Filename</param>
        /// <param name="separator">The separator</param>
        /// <returns>True on success.</returns>
        public override bool SaveToCSV(string fileName, SeparatorCSV separator)
        {
            // An existing file is deleted and a new one created; exceptions from either, or from
            // writing, are not caught here and reach the caller.
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }

            bool success = false;

            // Create the output file.
            using (System.IO.StreamWriter myFile = System.IO.File.CreateText(fileName))
            {
                if (m_pointsType == PointsType.Points)
                {
                    #region Custom points
                    // Figure out separators
                    char seps, sepd;
                    ChartTools.DevideSeprator(separator, out seps, out sepd);

                    // File header.
                    if (m_points != null)
                    {
                        // Header of two column names from the resource strings, joined by the
                        // field separator.
                        myFile.WriteLine(Strings.PointLineSeries_SaveToCSV_x00c6_x00bb + seps.ToString() + Strings.PointLineSeries_SaveToCSV_x00c4_x0086 );

                        // Output ENGLISH_US format strings of data.
                        string s;
                        // Writes only the used numPoints entries, not the spare capacity, each
                        // value formatted by ChartTools.CSVHelper with sepd.
                        for (int i = 0; i < numPoints; i++)
                        {
                            s = string.Format(Strings.PointLineSeries_SaveToCSV_x00c4_x0080 + seps.ToString() + Strings.PointLineSeries_SaveToCSV_x00c4_x0081,
                                ChartTools.CSVHelper(m_points[i].X, sepd),
                                ChartTools.CSVHelper(m_points[i].Y, sepd));

                            myFile.WriteLine(s);
                        }
                    }
                    #endregion
                }
                else if (m_pointsWithErrors != null && m_pointsType == PointsType.ErrorPoints)
                {
                    #region Custom points with error indicators
                    // Figure out the separators.
                    char seps, sepd;
                    // Error-point output uses the same separator split as the plain branch.
                    ChartTools.DevideSeprator(separator, out seps, out sepd);

                    // File header.
                    myFile.WriteLine(
                        Strings.PointLineSeries_SaveToCSV_x00c6_x00bb + seps.ToString() + Strings.PointLineSeries_SaveToCSV_x00c4_x0086
                        + seps.ToString() + Strings.PointLineSeries_SaveToCSV_x00c4_x0087
                        + seps.ToString() + Strings.PointLineSeries_SaveToCSV_x00c4_x0088
                        + seps.ToString() + Strings.PointLineSeries_SaveToCSV_x00c4_x0089
                        + seps.ToString() + Strings.PointLineSeries_SaveToCSV_x00c4_x008A);

                    // Write each data line.
                    string s;
                    // Error point lines hold six fields: X, Y and the four error extents.
                    for (int i = 0; i < numPoints; i++)
                    {
                        // Each line holds six fields, X, Y, ErrorXMinus, ErrorXPlus, ErrorYMinus
                        // and ErrorYPlus, the order LoadFromCSV reads them back in.
                        SeriesErrorPoint dataPoint = this.m_pointsWithErrors[i];
                        s = string.Format(Strings.PointLineSeries_SaveToCSV_x00c4_x0080
                            + seps.ToString() + Strings.PointLineSeries_SaveToCSV_x00c4_x0081
                            + seps.ToString() + Strings.PointLineSeries_SaveToCSV_x00c4_x008C
                            + seps.ToString() + Strings.PointLineSeries_SaveToCSV_x00c4_x008D
                            + seps.ToString() + Strings.PointLineSeries_SaveToCSV_x00c4_x008E
                            + seps.ToString() + Strings.PointLineSeries_SaveToCSV_x00c4_x008F,
                            ChartTools.CSVHelper(dataPoint.X, sepd),
                            ChartTools.CSVHelper(dataPoint.Y, sepd),
                            ChartTools.CSVHelper(dataPoint.ErrorXMinus, sepd),
                            ChartTools.CSVHelper(dataPoint.ErrorXPlus, sepd),
                            ChartTools.CSVHelper(dataPoint.ErrorYMinus, sepd),
                            ChartTools.CSVHelper(dataPoint.ErrorYPlus, sepd));

                        myFile.WriteLine(s);
                    }
                    #endregion
                }

                // Set once the output file was created and the branches ran, so a normal return
                // always reports true.
                success = true;
            } // EO_USING

            return success;
        }

        #endregion

        #region Properties
        #region X

        /// <summary>
        /// Index-based X read for IComputableLineXY from the array PointsType selects, without the
        /// data lock. A null array or an index outside 0..Length-1 gives NaN instead of an
        /// exception; the bound is the array Length.
        /// </summary>
        double IComputableLineXY.DPointX(int index)
        {
            if (m_pointsType == PointsType.Points)
            {
                if (m_points == null || 0 > index || index >= m_points.Length)
                {
                    return double.NaN;
                }

                return m_points[index].X;
            }
            else
            {
                if (m_pointsWithErrors == null || 0 > index || index >= m_pointsWithErrors.Length)
                {
                    return double.NaN;
                }

                return m_pointsWithErrors[index].X;
            }
        }

        #endregion

        #region Y

        /// <summary>
        /// Y counterpart of DPointX with the same NaN rule for a null array or an index outside
        /// 0..Length-1.
        /// </summary>
        double IComputableLineXY.DPointY(int index)
        {
            if (m_pointsType == PointsType.Points)
            {
                if (m_points == null || 0 > index || index >= m_points.Length)
                {
                    return double.NaN;
                }

                return m_points[index].Y;
            }
            else
            {
                if (m_pointsWithErrors == null || 0 > index || index >= m_pointsWithErrors.Length)
                {
                    return double.NaN;
                }

                return m_pointsWithErrors[index].Y;
            }
        }

        #endregion
        #endregion
        #endregion
    }
}
