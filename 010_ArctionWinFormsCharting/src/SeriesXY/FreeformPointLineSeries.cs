/*
 * Stores an XY series whose samples live either in a plain point array or in an error-point array,
 * and draws it as lines, point markers and error bars. PointsType chooses the active array, and
 * each type keeps its own saved count, so switching type swaps m_iPointCount instead of
 * recounting. Data arrives through the Points and PointsWithErrors setters, AddPoints and
 * LoadFromCSV, all under m_lockDataPoints. With the point count limit on, the active array is a
 * ring of m_iPointCountLimit slots whose oldest entry sits at m_iIndexOfFirstPointInArray, and
 * RemoveSkippedPoints reshapes the array whenever the limit is switched or resized. The Solve
 * methods turn stored values into pixel coordinates and remember per drawing path where the next
 * conversion starts; Clear and DisposeDrawData reset those indices. The remaining methods answer
 * nearest-point, Y-at-X, min/max and statistics queries over the same arrays.
 */
namespace Arction.WinForms.Charting.SeriesXY
{
    using Arction.RenderingDefinitions;
    using Arction.RenderingEngine;
    using Arction.WinForms.Charting.Axes;
    using Arction.WinForms.Charting.Views.ViewXY;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Threading.Tasks;

    /// <summary>
    /// Represents a point and line series whose other properties can be controlled independently.
    /// </summary>
    [Serializable]
    [Description("Freeform point-line series.")]
    public partial class FreeformPointLineSeries : PointLineSeriesBase, IResultSet, ICandlestickPointColoring
    {
        /// <summary>
        /// Chooses which of the two arrays is active: every add, read, draw and CSV branch tests
        /// it, and m_iPointCount describes the active array only. SetPointsType swaps in the saved
        /// count of the new type when this changes.
        /// </summary>
        internal PointsType m_pointsType;
        /// <summary>
        /// Error bar settings owned by this series. SetErrorBarSettings disposes the old object
        /// when a different one arrives, Dispose releases it, and a null assignment is replaced by
        /// fresh defaults, so after construction the property does not stay null.
        /// </summary>
        internal ErrorBarSettings m_errorBarSettings;
        /// <summary>
        /// When true, the active array is treated as a ring of m_iPointCountLimit slots.
        /// RemoveSkippedPoints reads this flag's old value to tell a limit being switched on from
        /// one already on, so SetPointCountLimitEnabled writes it only after that call.
        /// </summary>
        internal bool m_bPointCountLimitEnabled;
        /// <summary>
        /// Slot of the oldest point while the limit is on; the newest point is the slot just before
        /// it, or the last used slot when it is 0. Without a limit it stays 0 and the points are in
        /// plain order from slot 0.
        /// </summary>
        internal int m_iIndexOfFirstPointInArray;
        protected const int ciPointInitialSize = 0;

        /// <summary>
        /// Combined view and secondary path start indices, not serialized because they only
        /// describe draw data built in the current session; in this class they are only zeroed, by
        /// DisposeDrawData.
        /// </summary>
        [NonSerialized]
        internal int m_iViewPathStartIndex;
        [NonSerialized]
        internal int m_iSecondaryPathStartIndex;
        /// <summary>
        /// Where SolveLinePoints resumes on each path when no limit is set. After each call it is
        /// left on the last converted point, so the next call starts on that same point and the new
        /// piece of line joins the old one.
        /// </summary>
        [NonSerialized]
        internal int m_iLineViewPathStartIndex;
        [NonSerialized]
        internal int m_iLineSecondaryPathStartIndex;
        /// <summary>
        /// Start of the next marker conversion per path. SolvePointsCoordinates sets it back to 0
        /// unless the X axis has a range override, so without a limit markers are rebuilt from the
        /// first point on each call.
        /// </summary>
        [NonSerialized]
        internal int m_iPointsViewPathStartIndex;
        [NonSerialized]
        internal int m_iPointsSecondaryPathStartIndex;
        /// <summary>
        /// Start of the next error-bar conversion per path. SolveErrorBars moves it to
        /// m_iPointCount, so without a limit a later call only converts points added since then.
        /// </summary>
        [NonSerialized]
        internal int m_iErrorBarsViewPathStartIndex;
        [NonSerialized]
        internal int m_iErrorBarsSecondaryPathStartIndex;

        internal int m_iEBLastRangeSeekStartPointIndex0;
        [NonSerialized]
        internal int m_iAuxiliaryIndex;
        /// <summary>
        /// Which kind of per-point colouring is applied; Off makes SolvePointsCoordinates skip
        /// reading point colours. The public IndividualPointColoring property and both interface
        /// properties all read this one field.
        /// </summary>
        internal PointColoringTarget m_eColoringSource;
        /// <summary>
        /// Derived from the line style by SetDrawStyle and rebuilt in each session rather than
        /// serialized.
        /// </summary>
        [NonSerialized]
        internal LineDrawStyle m_lineDrawStyle;

        /// <summary>
        /// Storage for PointsType.Points. Its Length is the allocated capacity and can exceed
        /// m_iPointCount: without a limit it grows to half again the needed size when full, and
        /// with a limit it is normally sized to m_iPointCountLimit.
        /// </summary>
        internal SeriesPoint[] m_aPoints = new SeriesPoint[0];
        /// <summary>
        /// Storage for PointsType.ErrorPoints, managed the same way. Switching PointsType leaves
        /// the inactive array and its saved count untouched, so each type keeps its own data.
        /// </summary>
        internal SeriesErrorPoint[] m_aPointsWithErrors = new SeriesErrorPoint[0];
        /// <summary>
        /// Ring capacity while the limit is on. The public setter clamps it to at least 1, which
        /// keeps the modulo arithmetic in AddPoints from dividing by zero.
        /// </summary>
        internal int m_iPointCountLimit = 100;

        /// <summary>
        /// Error-bar draw data per path and per axis direction, held as object. These lists are not
        /// serialized, so OnDeserialized recreates them, and Clear and DisposeDrawData empty or
        /// dispose them.
        /// </summary>
        [NonSerialized]
        internal List<object> m_drawDataViewPathErrorPointsX = new List<object>();
        [NonSerialized]
        internal List<object> m_drawDataSecondaryPathErrorPointsX = new List<object>();
        [NonSerialized]
        internal List<object> m_drawDataViewPathErrorPointsY = new List<object>();
        [NonSerialized]
        internal List<object> m_drawDataSecondaryPathErrorPointsY = new List<object>();

        #region Constructors and Destructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public FreeformPointLineSeries()
        {
            // Construct runs the base setup and then creates the error bar settings, so ErrorBars
            // is already set when the constructor returns.
            this.Construct();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">Owner (<see cref="ViewXY"/>) where the series belongs.</param>
        /// <param name="axisX">X-axis.</param>
        /// <param name="axisY">Y-axis.</param>
        public FreeformPointLineSeries(ViewXY owner, AxisX axisX, AxisY axisY)
            : base(owner)
        {
            // The axes are stored first; SolveYAxis then receives the owner view, and Construct
            // runs last, the same final step as the parameterless constructor.
            this.yAxis = axisY;
            this.xAxis = axisX;

            this.SolveYAxis(owner);

            this.Construct();
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        /// <param name="disposing">
        /// When true - all .NET references held are dropped; When False - (un)managed resources owned are freed.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Only the disposing path disposes the settings object; on the other path the
            // reference is just dropped before the base class runs.
            if (disposing && (this.m_errorBarSettings != null))
            {
                this.m_errorBarSettings.Dispose();
            }

            this.m_errorBarSettings = null;

            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Initializes the series.
        /// </summary>
        protected override void Construct()
        {
            // Base setup runs first and the error bar settings are created after it, in that
            // order.
            base.Construct();

            this.SetErrorBarSettings_Construct();
        }

        /// <summary>
        /// Creates the error bar settings.
        /// </summary>
        private void SetErrorBarSettings_Construct()
        {
            // The settings are created with this series as owner; SetErrorBarSettings also calls
            // this to restore defaults when given null.
            this.m_errorBarSettings = new ErrorBarSettings(this);
        }

        /// <summary>
        /// Set Points.
        /// </summary>
        /// <param name="points">Points.</param>
        private void SetPoints(SeriesPoint[] points)
        {
            // A null array gives a count of zero.
            int newPointCount = points != null ? points.Length : 0;
            // Array and count are replaced together under the data lock, so readers holding the
            // lock see both change at once.
            lock (this.m_lockDataPoints)
            {
                // The caller's array itself is stored, not a copy, unless the limit step below
                // replaces it with a trimmed array; until then edits to the caller's array show
                // through Points.
                this.m_aPoints = points;
                // A newly assigned array is in plain order, so the ring head returns to 0, and the
                // count is set before RemoveSkippedPoints because that method reads it.
                this.m_iIndexOfFirstPointInArray = 0;
                this.m_iPointCount = newPointCount;

                // If limit on, remove skipped points.
                if (this.m_bPointCountLimitEnabled && (newPointCount > this.m_iPointCountLimit))
                {
                    // The limit is already on, so RemoveSkippedPoints keeps the newest
                    // m_iPointCountLimit points. Example: 8 points and limit 5 with head 0: the
                    // count equals the array length, so its wrapped branch runs with 0 retained
                    // points and a tail of 5 copied from slot 3, keeping points 3 to 7.
                    this.RemoveSkippedPoints(true);
                    newPointCount = this.m_iPointCountLimit;
                }

                // Resetting OldDrawingStart, OldDrawingEnd and the statistics makes the next draw
                // treat the data as entirely new; m_iPointCountBackup keeps this count for when
                // PointsType is switched back to Points.
                this.m_bPointsCreatedByDesignerRandomizer = false;
                this.OldDrawingStart = 0;
                this.OldDrawingEnd = 0;
                this.m_iPointCount = newPointCount;
                this.m_iPointCountBackup = newPointCount;
                this.m_stat.Reset();
            }
        }

        /// <summary>
        /// Set point type.
        /// </summary>
        /// <param name="pointsType">Points type.</param>
        private void SetPointsType(PointsType pointsType)
        {
            // Each type remembers its own count, so switching restores the saved count of the new
            // type rather than counting array entries; the data of the other type is not touched.
            this.m_pointsType = pointsType;

            if (pointsType == PointsType.ErrorPoints)
                this.m_iPointCount = this.m_iPointCountWithErrors;
            else if (pointsType == PointsType.Points)
                this.m_iPointCount = this.m_iPointCountBackup;

            // The statistics described the previously active array, so they are reset.
            this.m_stat.Reset();
        }

        /// <summary>
        /// Set points with errors.
        /// </summary>
        /// <param name="points">Points.</param>
        private void SetPointsWithErrors(SeriesErrorPoint[] points)
        {
            // Mirrors SetPoints for the error-point array; the final count is saved in
            // m_iPointCountWithErrors instead of m_iPointCountBackup.
            int newPointCount = points != null ? points.Length : 0;
            lock (this.m_lockDataPoints)
            {
                // As in SetPoints, the caller's array is stored directly unless the limit trims
                // it.
                this.m_aPointsWithErrors = points;
                this.m_iIndexOfFirstPointInArray = 0;
                this.m_iPointCount = newPointCount;

                // If limit on, remove skipped points.
                if (this.m_bPointCountLimitEnabled && (newPointCount > this.m_iPointCountLimit))
                {
                    this.RemoveSkippedPoints(true);
                    newPointCount = this.m_iPointCountLimit;
                }

                this.OldDrawingStart = 0;
                this.OldDrawingEnd = 0;
                this.m_bPointsCreatedByDesignerRandomizer = false;
                this.m_iPointCount = newPointCount;
                // Saving the trimmed count here lets SetPointsType restore it after a switch to
                // Points and back.
                this.m_iPointCountWithErrors = newPointCount;
                this.m_stat.Reset();
            }
        }

        /// <summary>
        /// Set error bar settings.
        /// </summary>
        /// <param name="errorBarSettings">Error bar settings.</param>
        private void SetErrorBarSettings(ErrorBarSettings errorBarSettings)
        {
            // The old settings are disposed only when a different object arrives; assigning the
            // same instance again keeps it alive and just re-owns it.
            if (this.m_errorBarSettings != null)
                if (m_errorBarSettings != errorBarSettings)
                    this.m_errorBarSettings.Dispose();
            this.m_errorBarSettings = errorBarSettings;
            // A non-null value is re-owned by this series; null is replaced by fresh default
            // settings.
            if (this.m_errorBarSettings != null)
                this.m_errorBarSettings.SetOwner(this);
            else
                this.SetErrorBarSettings_Construct();
        }

        /// <summary>
        /// Set Point Count Limit Enabled.
        /// </summary>
        /// <param name="pointCountLimitEnabled">Point Count Limit Enabled.</param>
        private void SetPointCountLimitEnabled(bool pointCountLimitEnabled)
        {
            // RemoveSkippedPoints runs before the flag is written because it compares the
            // requested state with the current one: enabling while off trims to the newest points,
            // disabling while on unrolls the ring into a larger plain array.
            this.RemoveSkippedPoints(pointCountLimitEnabled);
            this.m_bPointCountLimitEnabled = pointCountLimitEnabled;
        }

        /// <summary>
        /// Set Point Count limit.
        /// </summary>
        /// <param name="pointCountLimit">Point Count limit.</param>
        private void SetPointCountLimit(int pointCountLimit)
        {
            // The new limit is stored first so RemoveSkippedPoints sizes the ring to it; with the
            // limit off only the value changes, and it takes effect when the limit is next
            // enabled.
            this.m_iPointCountLimit = pointCountLimit;
            if (this.m_bPointCountLimitEnabled)
                this.RemoveSkippedPoints(this.m_bPointCountLimitEnabled);
        }

        /// <summary>Series coloring type if individual point coloring has been enabled.</summary>
        public PointColoringTarget IndividualPointColoring
        {
            get
            {
                return this.m_eColoringSource;
            }
            set
            {
                // Every assignment raises DataUpdated, even when the value is unchanged, unlike
                // PointsType, which notifies only on change.
                this.m_eColoringSource = value;
                this.OnDataUpdated(this, this, ViewEventIDs.DataUpdated, string.Empty);
            }
        }

        /// <summary>
        /// Coloring source.
        /// </summary>
        PointColoringTarget IResultSet.ColoringSource
        {
            get { return this.m_eColoringSource; }
        }

        /// <summary>The target of the points' own colours, as the frame's points step reads it.</summary>
        PointColoringTarget ICandlestickPointColoring.PointColoringTarget
        {
            get { return this.m_eColoringSource; }
        }

        /// <summary>
        /// Series points.
        /// </summary>
        [Description("Series points.")]
        public SeriesPoint[] Points
        {
            get
            {
                // The stored array itself is returned; its Length may exceed the point count, and
                // with the limit on its order is ring order starting at OldestPointIndex.
                return this.m_aPoints;
            }
            set
            {
                // SetPoints replaces the data and trims it to the limit, then listeners are told
                // with PropertyChanged.
                this.SetPoints(value);
                this.OnDataUpdated(this, this, ViewEventIDs.PropertyChanged, "");
            }
        }

        /// <summary>
        /// Type of the points used by the series.
        /// </summary>
        [DefaultValue(Arction.WinForms.Charting.PointsType.Points)]
        [Description("Series points.")]
        public PointsType PointsType
        {
            get
            {
                return this.m_pointsType;
            }
            set
            {
                // Only a real change swaps counts and notifies, so setting the current type again
                // does nothing.
                if (value != this.m_pointsType)
                {
                    this.SetPointsType(value);
                    this.OnDataUpdated(this, this, ViewEventIDs.PropertyChanged, "");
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
                return this.m_aPointsWithErrors;
            }
            set
            {
                // SetPointsWithErrors replaces the error-point data and trims it to the limit
                // before PropertyChanged is raised.
                this.SetPointsWithErrors(value);
                this.OnDataUpdated(this, this, ViewEventIDs.PropertyChanged, "");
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
                return this.m_errorBarSettings;
            }
            set
            {
                // Null is accepted here and turned into new default settings by
                // SetErrorBarSettings.
                this.SetErrorBarSettings(value);
                this.OnDataUpdated(this, this, ViewEventIDs.PropertyChanged, "");
            }
        }

        /// <summary>
        /// Limit point count by dropping oldest points.
        /// </summary>
        [Description("Limit point count by dropping oldest points.")]
        [DefaultValue(false)]
        public bool PointCountLimitEnabled
        {
            get
            {
                return this.m_bPointCountLimitEnabled;
            }
            set
            {
                // Assigning the current value still calls RemoveSkippedPoints with it; with the
                // limit already on, that call can reallocate the ring when the array length
                // differs from the limit.
                this.SetPointCountLimitEnabled(value);
                this.OnDataUpdated(this, this, ViewEventIDs.PropertyChanged, "");
            }
        }

        /// <summary>
        /// Point count limit.
        /// </summary>
        [Description("Point count limit.")]
        [DefaultValue(100)]
        public int PointCountLimit
        {
            get
            {
                return this.m_iPointCountLimit;
            }
            set
            {
                // Values below 1 are raised to 1 because the ring arithmetic divides by the limit;
                // 0 or -5 both become 1, which keeps only the newest point.
                if (value < 1)
                    value = 1;
                this.SetPointCountLimit(value);
                this.OnDataUpdated(this, this, ViewEventIDs.PropertyChanged, "");
            }
        }

        /// <summary>
        /// Index of oldest point in Points array.
        /// </summary>
        [Description("Index of oldest point in Points array.")]
        public int OldestPointIndex
        {
            get
            {
                // The ring head; it is 0 without a limit and after any operation that rebuilds the
                // array in plain order.
                return this.m_iIndexOfFirstPointInArray;
            }
        }

        /// <summary>
        /// Get Last Point.
        /// </summary>
        /// <returns>SeriesPoint.</returns>
        public SeriesPoint GetLastPoint()
        {
            // An empty series returns the default point.
            SeriesPoint p = new SeriesPoint();
            if (this.m_iPointCount > 0)
            {
                // The newest point is the last used slot when the head is 0, otherwise the slot
                // just before the head. Example: limit 5, full ring, head 2: the newest point is
                // slot 1; head 0 with count 3 gives slot 2.
                int iLast = this.m_iIndexOfFirstPointInArray == 0 ? this.m_iPointCount - 1 : this.m_iIndexOfFirstPointInArray - 1;
                // Only X and Y are copied, from whichever array is active; error values are not
                // part of the result.
                p.X = this.m_pointsType == PointsType.Points ? this.m_aPoints[iLast].X : this.m_aPointsWithErrors[iLast].X;
                p.Y = this.m_pointsType == PointsType.Points ? this.m_aPoints[iLast].Y : this.m_aPointsWithErrors[iLast].Y;
            }

            return p;
        }

        /// <summary>Get min/max X values of all loaded data. Ignores data breaking values.</summary>
        /// <param name="xMin">Min X value.</param>
        /// <param name="xMax">Max X value.</param>
        /// <returns>Bool value if succeeded</returns>
        public override bool GetXMinMax(out double xMin, out double xMax)
        {
            // With no points the outputs stay 0 and the result is false.
            xMin = 0;
            xMax = 0;

            if (this.m_iPointCount <= 0)
                return false;

            // The extremes start at the opposite ends of the double range, so the first examined
            // value sets both.
            double dMin = double.MaxValue;
            double dMax = double.MinValue;
            double x;

            // The scan covers slots 0 to count-1 in array order; ring order does not affect a
            // minimum and maximum because those slots hold exactly the stored points. In the
            // Points branch an X equal to the enabled data-breaking value is skipped; the
            // error-point branch compares every X.
            if (this.m_pointsType == PointsType.Points)
            {
                for (int i = 0; i < this.m_iPointCount; i++)
                {
                    x = this.m_aPoints[i].X;
                    if (this.DataBreaking.m_bEnabled && (x == this.DataBreaking.m_dValue))
                        continue;
                    if (x > dMax)
                        dMax = x;
                    if (x < dMin)
                        dMin = x;
                }
            }
            else        //PointsType.ErrorPoints
            {
                for (int i = 0; i < m_iPointCount; i++)
                {
                    x = this.m_aPointsWithErrors[i].X;
                    if (x > dMax)
                        dMax = x;
                    if (x < dMin)
                        dMin = x;
                }
            }

            // If every X was skipped as a break value, the outputs are double.MaxValue and
            // double.MinValue while the result is still true.
            xMin = dMin;
            xMax = dMax;

            return true;
        }

        /// <summary>
        /// Limit Data Count.
        /// </summary>
        /// <param name="enabled">Enabled.</param>
        private void RemoveSkippedPoints(bool enabled)
        {
            // The whole reshaping runs under the data lock; the lock is re-entrant, so calls from
            // SetPoints, which already holds it, proceed.
            lock (this.m_lockDataPoints)
            {
                // Enabled means the limit is on or being turned on: an array longer than the limit
                // shrinks to the newest points, a shorter one grows, and one of exactly the limit
                // is left as it is. Disabling while the limit is already off changes nothing.
                if (enabled)
                {
                    // Only the active array is measured and reshaped; the inactive array keeps
                    // whatever size it has.
                    int iAllocatedPointCount = 0;
                    if (this.m_pointsType == PointsType.Points)
                        iAllocatedPointCount = this.m_aPoints.Length;
                    else
                        iAllocatedPointCount = this.m_aPointsWithErrors.Length;
                    bool bUseExtraArray = true;
                    // Shrinking path: a new array of exactly the limit receives the newest points
                    // in plain order, oldest first.
                    if (iAllocatedPointCount > this.m_iPointCountLimit)
                    {
                        //Remove skipped points
                        SeriesPoint[] aTempArray = null;
                        SeriesErrorPoint[] aTempArray3 = null;
                        // The allocation is retried once after a full garbage collection; a second
                        // failure logs a recoverable error when diagnostics are available and
                        // returns with the data unchanged.
                        try
                        {
                            if (this.m_pointsType == PointsType.Points)
                                aTempArray = new SeriesPoint[this.m_iPointCountLimit];
                            else
                                aTempArray3 = new SeriesErrorPoint[this.m_iPointCountLimit];
                        }
                        catch (OutOfMemoryException)
                        {
                            GC.Collect();
                            try
                            {
                                if (this.m_pointsType == PointsType.Points)
                                    aTempArray = new SeriesPoint[this.m_iPointCountLimit];
                                else
                                    aTempArray3 = new SeriesErrorPoint[this.m_iPointCountLimit];
                            }
                            catch (OutOfMemoryException aoee)
                            {
                                if (this.chartAccessor.IsDiagnosticsInformationAvailable())
                                {
                                    this.chartAccessor.AddMessage(MessageSeverity.RecoverableError,
                                                                  MessageType.MemoryAllocationError, this,
                                                                  "Out of memory. Cannot enforce the point count limit.",
                                                                  aoee.StackTrace, false, aoee);
                                }
                                return;
                            }
                        }

                        // When the limit is being turned on, the array is still plain order, so
                        // the newest stored points, up to m_iPointCountLimit, are taken.
                        if (!this.m_bPointCountLimitEnabled)
                        {
                            // Example: count 8 and limit 5 copy from slot 8 - 5 = 3 and take 5
                            // points; count 3 in a 10-slot array with limit 5 copies from slot 0
                            // and takes 3.
                            if (this.m_pointsType == PointsType.Points)
                            {
                                Array.Copy(this.m_aPoints, Math.Max(this.m_iPointCount - this.m_iPointCountLimit, 0), aTempArray, 0,
                                           Math.Min(this.m_iPointCount, this.m_iPointCountLimit));
                            }
                            else
                            {
                                Array.Copy(this.m_aPointsWithErrors, Math.Max(this.m_iPointCount - this.m_iPointCountLimit, 0),
                                           aTempArray3, 0, Math.Min(this.m_iPointCount, this.m_iPointCountLimit));
                            }
                        }
                        else
                        {
                            // Limit already on, data not wrapped and spare slots present, so the
                            // newest points are a single plain run.
                            if ((this.m_iIndexOfFirstPointInArray == 0) && (this.m_iPointCount < iAllocatedPointCount))
                            {  // We can just copy the necessary data
                                if (this.m_pointsType == PointsType.Points)
                                {
                                    if (this.m_iPointCount > 0)
                                    {
                                        // With no more points than the limit everything is copied
                                        // from the start; otherwise the last limit points are
                                        // taken, e.g. count 7 and limit 5 copy slots 2 to 6.
                                        if (this.m_iPointCount <= this.m_iPointCountLimit)
                                            Array.Copy(this.m_aPoints, 0, aTempArray, 0, this.m_iPointCount);
                                        else
                                            Array.Copy(this.m_aPoints, this.m_iPointCount - this.m_iPointCountLimit, aTempArray, 0, this.m_iPointCountLimit);
                                    }
                                }
                                else
                                {
                                    if (this.m_iPointCount > 0)
                                    {
                                        if (this.m_iPointCount <= this.m_iPointCountLimit)
                                            Array.Copy(this.m_aPointsWithErrors, 0, aTempArray3, 0, this.m_iPointCount);
                                        else
                                            Array.Copy(this.m_aPointsWithErrors, this.m_iPointCount - this.m_iPointCountLimit, aTempArray3, 0, this.m_iPointCountLimit);
                                    }
                                }
                            }
                            else
                            {
                                // here, the first index may be at random position and points into the end of array
                                // go through the array in two parts
                                int beginIndex = this.m_iIndexOfFirstPointInArray;
                                // Wrapped case: the newest points are the retainedPoints slots
                                // just before the head and go to the end of the new array; any
                                // room left is filled from the end of the used slots. Example: old
                                // limit 5, new limit 3, head 2, count 5: slots 0-1 go to new 1-2
                                // and slot 4 to new 0, giving 4, 0, 1 oldest first.
                                int retainedPoints = 0;
                                // A head at or past the new limit supplies all kept points from
                                // before it; a smaller head supplies only as many as it has.
                                if (beginIndex >= this.m_iPointCountLimit)
                                {
                                    retainedPoints = m_iPointCountLimit;
                                }
                                else
                                {
                                    retainedPoints = beginIndex;
                                }

                                if (this.m_pointsType == PointsType.Points)
                                {
                                    // This copy is zero-length when the head is 0, as after
                                    // SetPoints, leaving the whole job to the tail step below.
                                    Array.Copy(this.m_aPoints, m_iIndexOfFirstPointInArray - retainedPoints, aTempArray, this.m_iPointCountLimit - retainedPoints, retainedPoints);
                                }
                                else
                                {
                                    Array.Copy(this.m_aPointsWithErrors, m_iIndexOfFirstPointInArray - retainedPoints, aTempArray3, this.m_iPointCountLimit - retainedPoints, retainedPoints);
                                }

                                // and/or copy the rest to the end
                                if (retainedPoints < this.m_iPointCountLimit)
                                {
                                    // The tail is counted back from m_iPointCount, the end of the
                                    // used slots, and lands at the front of the new array.
                                    int tailLength = this.m_iPointCountLimit - retainedPoints;
                                    if (this.m_pointsType == PointsType.Points)
                                    {
                                        Array.Copy(this.m_aPoints, this.m_iPointCount - tailLength, aTempArray, 0, tailLength);
                                    }
                                    else
                                    {
                                        Array.Copy(this.m_aPointsWithErrors, this.m_iPointCount - tailLength, aTempArray3, 0, tailLength);
                                    }
                                }
                            }
                        }

                        // The new array is in plain order, so the head is 0 and the count is
                        // capped at the limit.
                        this.m_iIndexOfFirstPointInArray = 0;
                        this.m_iPointCount = Math.Min(this.m_iPointCount, this.m_iPointCountLimit);

                        if (bUseExtraArray)
                        {
                            // Only the array of the active point type is replaced, because only
                            // one temp array was allocated.
                            if (this.m_pointsType == PointsType.Points)
                                this.m_aPoints = aTempArray;
                            else
                                this.m_aPointsWithErrors = aTempArray3;
                        }
                    }
                    else if (iAllocatedPointCount < this.m_iPointCountLimit)
                    {
                        //The array size is smaller than point count limit value, resize
                        //Array to enforce the point count limit. As the point count limit 
                        //value has changed, a new drawdata handle will be created, so the complexity
                        //of the operation does not depend on the points currently displayed.
                        if ((this.m_iIndexOfFirstPointInArray == 0) && (this.m_iPointCount < iAllocatedPointCount))
                        {
                            if (this.m_pointsType == PointsType.Points)
                                Array.Resize(ref this.m_aPoints, this.m_iPointCountLimit);
                            else
                                Array.Resize(ref this.m_aPointsWithErrors, this.m_iPointCountLimit);
                        }
                        else
                        {
                            //Allocate memory for the rearrange of the data
                            SeriesPoint[] aTempArray2 = null;
                            SeriesErrorPoint[] aTempArray4 = null;
                            try
                            {
                                if (this.m_pointsType == PointsType.Points)
                                    aTempArray2 = new SeriesPoint[this.m_iPointCountLimit];
                                else
                                    aTempArray4 = new SeriesErrorPoint[this.m_iPointCountLimit];
                            }
                            catch (OutOfMemoryException)
                            {
                                GC.Collect();
                                try
                                {
                                    if (this.m_pointsType == PointsType.Points)
                                        aTempArray2 = new SeriesPoint[this.m_iPointCountLimit];
                                    else
                                        aTempArray4 = new SeriesErrorPoint[this.m_iPointCountLimit];
                                }
                                catch (OutOfMemoryException aoee)
                                {
                                    if (this.chartAccessor.IsDiagnosticsInformationAvailable())
                                    {
                                        this.chartAccessor.AddMessage(MessageSeverity.RecoverableError,
                                                                      MessageType.MemoryAllocationError, this,
                                                                      "Out of memory. Cannot enforce the point count limit.",
                                                                      aoee.StackTrace, false, aoee);
                                    }
                                    return;
                                }
                            }

                            //Copy the first part of the data
                            int iCopyLenght = this.m_iPointCount - this.m_iIndexOfFirstPointInArray;
                            if (this.m_pointsType == PointsType.Points)
                            {
                                Array.Copy(this.m_aPoints, this.m_iIndexOfFirstPointInArray, aTempArray2, 0,
                                           iCopyLenght);

                                //Copy the second part of the data
                                Array.Copy(this.m_aPoints, 0, aTempArray2, iCopyLenght, this.m_iPointCount - iCopyLenght);
                                this.m_aPoints = aTempArray2;
                            }
                            else
                            {
                                Array.Copy(this.m_aPointsWithErrors, this.m_iIndexOfFirstPointInArray, aTempArray4, 0,
                                           iCopyLenght);

                                //Copy the second part of the data
                                Array.Copy(this.m_aPointsWithErrors, 0, aTempArray4, iCopyLenght,
                                           this.m_iPointCount - iCopyLenght);
                                this.m_aPointsWithErrors = aTempArray4;
                            }
                        }

                        //All the points are now rearranged
                        this.m_iIndexOfFirstPointInArray = 0;
                    }
                }
                else
                {
                    //Limit is being disabled while it is currently enabled
                    if (this.m_bPointCountLimitEnabled)
                    {
                        //Create New Arrays to allow more data
                        SeriesPoint[] aTempArray = null;
                        SeriesErrorPoint[] aTempArray3 = null;
                        try
                        {
                            // The new array is half again the current length, computed in
                            // integers: 100 slots become 100 * 6 / 4 = 150, leaving room for later
                            // adds without an immediate regrow.
                            if (this.m_pointsType == PointsType.Points)
                                aTempArray = new SeriesPoint[this.m_aPoints.Length * 6 / 4];
                            else
                                aTempArray3 = new SeriesErrorPoint[this.m_aPointsWithErrors.Length * 6 / 4];
                        }
                        catch (OutOfMemoryException)
                        {
                            GC.Collect();
                            try
                            {
                                if (this.m_pointsType == PointsType.Points)
                                    aTempArray = new SeriesPoint[this.m_aPoints.Length * 6 / 4];
                                else
                                    aTempArray3 = new SeriesErrorPoint[this.m_aPointsWithErrors.Length * 6 / 4];
                            }
                            catch (OutOfMemoryException aoee)
                            {
                                if (this.chartAccessor.IsDiagnosticsInformationAvailable())
                                {
                                    this.chartAccessor.AddMessage(MessageSeverity.RecoverableError,
                                                                  MessageType.MemoryAllocationError, this,
                                                                  "Out of memory. Cannot enforce the point count limit.",
                                                                  aoee.StackTrace, false, aoee);
                                }
                                return;
                            }
                        }

                        //Points restructuring
                        //Copy all the used values, with half more room for next points
                        int iCopyLenght = this.m_iPointCount - this.m_iIndexOfFirstPointInArray;
                        // The ring is unrolled head first as in the growing path, so the data ends
                        // in plain order with the head at 0, which the unlimited AddPoints path
                        // relies on because it appends at slot m_iPointCount.
                        if (this.m_pointsType == PointsType.Points)
                        {
                            Array.Copy(this.m_aPoints, this.m_iIndexOfFirstPointInArray, aTempArray, 0, iCopyLenght);
                            Array.Copy(this.m_aPoints, 0, aTempArray, iCopyLenght, this.m_iPointCount - iCopyLenght);
                            this.m_aPoints = aTempArray;
                        }
                        else
                        {
                            Array.Copy(this.m_aPointsWithErrors, this.m_iIndexOfFirstPointInArray, aTempArray3, 0, 
                                       iCopyLenght);
                            Array.Copy(this.m_aPointsWithErrors, 0, aTempArray3, iCopyLenght, 
                                       this.m_iPointCount - iCopyLenght);
                            this.m_aPointsWithErrors = aTempArray3;
                        }
                        this.m_iIndexOfFirstPointInArray = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Add Points.
        /// </summary>
        /// <param name="xValues">X Values.</param>
        /// <param name="yValues">Y Values.</param>
        /// <param name="invalidateChart">Invalidate chart.</param>
        /// <returns>See AddPoints(SeriesPoint[] points, bool invalidateChart) method.</returns>
        public int AddPoints(double[] xValues, double[] yValues, bool invalidateChart)
        {
            // Raw arrays are accepted only in Points mode; otherwise a warning is logged when
            // diagnostics are available and the current count is returned unchanged.
            if (this.m_pointsType != PointsType.Points)
            {
                if (this.chartAccessor.IsDiagnosticsInformationAvailable())
                {
                    this.chartAccessor.AddMessage(MessageSeverity.Warning, MessageType.DataPointTypeMismatch,
                                                  this,
                                                  "Input type is not matching requested points type.", "");
                }
                return this.m_iPointCount;
            }

            // A null or empty array on either side adds nothing and returns the current count.
            if ((xValues == null) || (xValues.Length == 0) || (yValues == null) || (yValues.Length == 0))
                return this.m_iPointCount;

            if ((xValues == null) || (yValues == null))
                return this.m_iPointCount;

            // Unequal lengths are paired up to the shorter one: 5 X values and 3 Y values give 3
            // points and the extra X values are ignored.
            int iLenOfX = xValues.Length;
            int iLenOfY = yValues.Length;
            int countOfPoints = xValues.Length;

            if (iLenOfY < iLenOfX)
                countOfPoints = iLenOfY;

            // Same single retry after a garbage collection as elsewhere; a second failure logs an
            // error and returns the count without adding.
            SeriesPoint[] points = null;
            try
            {
                points = new SeriesPoint[countOfPoints];
            }
            catch (OutOfMemoryException)
            {
                GC.Collect();
                try
                {
                    points = new SeriesPoint[countOfPoints];
                }
                catch (OutOfMemoryException aoee)
                {
                    if (this.chartAccessor.IsDiagnosticsInformationAvailable())
                    {
                        this.chartAccessor.AddMessage(MessageSeverity.RecoverableError, MessageType.MemoryAllocationError, this, "Out of memory. Cannot add points.", aoee.StackTrace, false, aoee);
                    }
                    return this.m_iPointCount;
                }
            }

            for (int i = 0; i < countOfPoints; i++)
            {
                points[i].X = xValues[i];
                points[i].Y = yValues[i];
            }

            // The pairs then go through the SeriesPoint overload, which applies the limit, growth,
            // change flags and invalidation.
            return this.AddPoints(points, invalidateChart);
        }

        /// <summary>
        /// Add Points.
        /// </summary>
        /// <param name="points">Points.</param>
        /// <param name="invalidateChart">Invalidate chart.</param>
        /// <returns>The <see cref="int"/>.</returns>
        public int AddPoints(SeriesErrorPoint[] points, bool invalidateChart)
        {
            // Error points are accepted only in ErrorPoints mode. Every exit of this method
            // returns the resulting m_iPointCount, including rejection and failure.
            if (this.m_pointsType != PointsType.ErrorPoints)
            {
                if (this.chartAccessor.IsDiagnosticsInformationAvailable())
                {
                    this.chartAccessor.AddMessage(MessageSeverity.Warning, MessageType.DataPointTypeMismatch, this,
                                                  "Input type is not matching requested points type.", "");
                }
                return this.m_iPointCount;
            }

            // A null or empty batch returns at once and does not set the change flags.
            if (points == null || points.Length == 0)
            {
                return this.m_iPointCount;
            }

            lock (this.m_lockDataPoints)
            {
                if (this.m_bPointCountLimitEnabled)
                {
                    int inLen = points.Length;
                    
                    // A batch at least as long as the limit replaces the whole window: only its
                    // last m_iPointCountLimit entries are kept, in plain order from slot 0.
                    // Example: limit 5 and 8 new points keep new entries 3 to 7.
                    if (this.m_iPointCountLimit <= inLen)
                    {   // Just copy the new data and ignore the rest.
                        // The array is created or grown to the limit if needed, so the copy has
                        // limit slots to write into.
                        if (this.m_aPointsWithErrors == null)
                            this.m_aPointsWithErrors = new SeriesErrorPoint[this.m_iPointCountLimit];
                        else if (this.m_aPointsWithErrors.Length < this.m_iPointCountLimit)
                            Array.Resize(ref this.m_aPointsWithErrors, this.m_iPointCountLimit);
                        Array.Copy(points, inLen - this.m_iPointCountLimit, this.m_aPointsWithErrors, 0, this.m_iPointCountLimit);
                        this.m_iPointCount = this.m_iPointCountLimit;
                        this.m_iIndexOfFirstPointInArray = 0;
                    }
                    else
                    {
                        // Smaller batch: the points are written in at most two copies, one up to
                        // the end of the ring and a follow-up that wraps to slot 0.
                        int dstStart;
                        int copyLen = inLen;
                        bool bOneMovementNeeded = true;
                        if (this.m_iPointCount == this.m_iPointCountLimit)
                        {
                            // Window is full.
                            // Copy as much as there is vacant data to the window start
                            // and directly from new values to the beginning again.
                            // Calculate copy lenghts.
                            int fillCount = this.m_iPointCountLimit - this.m_iIndexOfFirstPointInArray;
                            if (fillCount < copyLen)
                            {
                                copyLen = fillCount;
                                bOneMovementNeeded = false;
                            }

                            dstStart = this.m_iIndexOfFirstPointInArray;
                            this.m_iIndexOfFirstPointInArray = (this.m_iIndexOfFirstPointInArray + copyLen) % this.m_iPointCountLimit;
                        }
                        else
                        {
                            // Window not full.
                            // Just copy the data until window is full, and the rest directly from the
                            // new data set. Calculate copy lenghts.
                            int remainingRoom = this.m_iPointCountLimit - this.m_iPointCount;
                            if (remainingRoom < copyLen)
                            {
                                copyLen = remainingRoom;
                                bOneMovementNeeded = false;
                            }

                            dstStart = this.m_iPointCount;
                        }

                        // The array may still be shorter than the limit, for instance after the
                        // limit was raised while off; it is grown before writing.
                        if (this.m_aPointsWithErrors == null)
                            this.m_aPointsWithErrors = new SeriesErrorPoint[this.m_iPointCountLimit];
                        else if (this.m_aPointsWithErrors.Length < this.m_iPointCountLimit)
                            Array.Resize(ref this.m_aPointsWithErrors, this.m_iPointCountLimit);

                        // Copy as much as can be copied.
                        Array.Copy(points, 0, this.m_aPointsWithErrors, dstStart, copyLen);
                        
                        // the number of points is:
                        this.m_iPointCount += copyLen;
                        // The count can only pass the limit in the full-window case, where it
                        // already equalled the limit, so it is clamped back.
                        if (this.m_iPointCount > this.m_iPointCountLimit)
                        {
                            this.m_iPointCount = this.m_iPointCountLimit;
                        }

                        // If copying caused window overflow, need to perform follow-up movement.
                        if (!bOneMovementNeeded)
                        {
                            // The remainder wraps to slot 0 and the head advances by its length,
                            // modulo the limit.
                            int followUpCopyLenght = inLen - copyLen;
                            Array.Copy(points, copyLen, this.m_aPointsWithErrors, 0, followUpCopyLenght);
                            this.m_iIndexOfFirstPointInArray = (this.m_iIndexOfFirstPointInArray + followUpCopyLenght) % this.m_iPointCountLimit;
                        }
                    }
                }
                else
                {   // No point count limit enabled
                    // Without a limit the array grows in plain order; a null array is first
                    // replaced by an empty one so the length test works.
                    if (this.m_aPointsWithErrors == null)
                        this.m_aPointsWithErrors = new SeriesErrorPoint[0];
                    
                    if ((this.m_iPointCount + points.Length) > m_aPointsWithErrors.Length)
                    {   // Array.Resize() kind of method (less peformance penalty if extended by few points only)
                        
                        // The array is reallocated at one and a half times the needed total, in
                        // integer arithmetic. Example: 10 stored, 5 new, 12 slots: 15 > 12, so 6 *
                        // 15 / 4 = 22 slots are allocated and only the 10 used entries are copied
                        // over.
                        int newPointCount = 6 * (this.m_iPointCount + points.Length) / 4;
                        SeriesErrorPoint[] aTempArray = null;
                        try
                        {
                            aTempArray = new SeriesErrorPoint[newPointCount];
                        }
                        catch (OutOfMemoryException)
                        {
                            GC.Collect();
                            try
                            {
                                aTempArray = new SeriesErrorPoint[newPointCount];
                            }
                            catch (OutOfMemoryException aoee)
                            {
                                if (chartAccessor.IsDiagnosticsInformationAvailable())
                                {
                                    chartAccessor.AddMessage(MessageSeverity.RecoverableError, MessageType.MemoryAllocationError, this, "Out of memory. Cannot add points.", aoee.StackTrace, false, aoee);
                                }
                                return this.m_iPointCount;
                            }
                        }
                        Array.Copy(m_aPointsWithErrors, aTempArray, this.m_iPointCount);
                        this.m_aPointsWithErrors = aTempArray;
                    }

                    // Append to end.
                    Array.Copy(points, 0, this.m_aPointsWithErrors, this.m_iPointCount, points.Length);
                    // The count and the statistics' point count follow the append.
                    this.m_iPointCount += points.Length;
                    m_stat.PointCount = this.m_iPointCount;
                }

                // The saved error-point count is kept in step so a later switch away from and back
                // to ErrorPoints restores it.
                this.m_iPointCountWithErrors = this.m_iPointCount;
            }

            // The sweeping test is only evaluated when diagnostics information is available; it is
            // true for a sweeping X axis whose scroll position is past its maximum.
            bool bSweepingScrollingEnabled = false;
            if (chartAccessor.IsDiagnosticsInformationAvailable())
            {
                if (this.xAxis != null)
                    bSweepingScrollingEnabled = this.xAxis.m_enumScrollMode == XAxisScrollMode.Sweeping && this.xAxis.m_dScrollPos > this.xAxis.m_dMaximum;
            }

            // After "safety layer", only set to false if X may effect to the points.
            m_aHasPointsChangedSinceLastDrawdataUpdate[(int)DrawingPath.ViewPath] = !bSweepingScrollingEnabled;
            // The view-path change flag stays false in that sweeping case, while the secondary
            // path is marked changed on every successful add.
            m_aHasPointsChangedSinceLastDrawdataUpdate[(int)DrawingPath.SecondaryPath] = true;

            this.m_bLastInvalidationDiscontinuousArea = true;

            // The chart is notified only when invalidateChart is true, so several batches can be
            // added with false and invalidated once at the end.
            if (invalidateChart)
                this.OnDataUpdated(this, this, ViewEventIDs.DataUpdated, "");

            return this.m_iPointCount;
        }

        /// <summary>
        /// Add Points.
        /// </summary>
        /// <param name="points">Points.</param>
        /// <param name="invalidateChart">Invalidate chart.</param>
        /// <returns>The <see cref="int"/>.</returns>
        public int AddPoints(SeriesPoint[] points, bool invalidateChart)
        {
            // Same algorithm as the error-point overload applied to m_aPoints, ending with
            // m_iPointCountBackup instead of m_iPointCountWithErrors.
            if (this.m_pointsType != PointsType.Points)
            {
                if (this.chartAccessor.IsDiagnosticsInformationAvailable())
                {
                    this.chartAccessor.AddMessage(MessageSeverity.Warning, MessageType.DataPointTypeMismatch, this,
                                                  "Input type is not matching requested points type.", "");
                }
                return this.m_iPointCount;
            }

            // An empty batch writes nothing, since every copy length is then 0, but still sets the
            // change flags and, if asked, invalidates the chart.
            lock (m_lockDataPoints)
            {
                if (m_bPointCountLimitEnabled)
                {
                    int inLen = points.Length;
                    // As in the error-point overload, a batch at least as long as the limit keeps
                    // only its last limit entries, starting at slot 0.
                    if (this.m_iPointCountLimit <= inLen)
                    {   // Just copy the new data and ignore the rest.
                        if (this.m_aPoints == null)
                            this.m_aPoints = new SeriesPoint[this.m_iPointCountLimit];
                        else if (this.m_aPoints.Length < this.m_iPointCountLimit)
                            Array.Resize(ref this.m_aPoints, this.m_iPointCountLimit);
                        Array.Copy(points, inLen - this.m_iPointCountLimit, m_aPoints, 0, this.m_iPointCountLimit);
                        this.m_iPointCount = this.m_iPointCountLimit;
                        this.m_iIndexOfFirstPointInArray = 0;
                    }
                    else
                    {
                        int dstStart;
                        int copyLen = inLen;
                        bool bOneMovementNeeded = true;
                        // Full ring: overwrite from the head. Example: limit 4, head 1, 2 new
                        // points: fillCount 3 covers both, so they go to slots 1-2, the head
                        // becomes 3, and no follow-up copy is needed.
                        if (this.m_iPointCount == this.m_iPointCountLimit)
                        {
                            // Window is full.
                            // Copy as much as there is vacant data to the window start
                            // and directly from new values to the beginning again.
                            // Calculate copy lenghts.
                            int iFillCount = this.m_iPointCountLimit - this.m_iIndexOfFirstPointInArray;
                            if (iFillCount < copyLen)
                            {
                                copyLen = iFillCount;
                                bOneMovementNeeded = false;
                            }

                            dstStart = this.m_iIndexOfFirstPointInArray;
                            this.m_iIndexOfFirstPointInArray = (this.m_iIndexOfFirstPointInArray + copyLen) % this.m_iPointCountLimit;
                        }
                        else
                        {
                            // Window not full.
                            // Just copy the data until window is full, and the rest directly from the
                            // new data set. Calculate copy lenghts.
                            int iRemainingRoom = this.m_iPointCountLimit - this.m_iPointCount;
                            if (iRemainingRoom < copyLen)
                            {
                                copyLen = iRemainingRoom;
                                bOneMovementNeeded = false;
                            }
                            // Set no offset.
                            dstStart = this.m_iPointCount;
                        }

                        if (this.m_aPoints == null)
                            this.m_aPoints = new SeriesPoint[this.m_iPointCountLimit];
                        else if (this.m_aPoints.Length < this.m_iPointCountLimit)
                            Array.Resize(ref this.m_aPoints, this.m_iPointCountLimit);

                        // Copy as much as can be copied.
                        Array.Copy(points, 0, this.m_aPoints, dstStart, copyLen);
                        
                        //The number of points is:
                        this.m_iPointCount += copyLen;
                        // Only the full-ring case can overshoot, and it is clamped back to the
                        // limit.
                        if (this.m_iPointCount > this.m_iPointCountLimit)
                        {
                            this.m_iPointCount = this.m_iPointCountLimit;
                        }

                        // If copying caused window overflow, need to perform follow-up movement.
                        if (!bOneMovementNeeded)
                        {
                            // The wrapped remainder goes to slot 0 onward and advances the head by
                            // its length, modulo the limit.
                            int iFollowUpCopyLenght = inLen - copyLen;
                            Array.Copy(points, copyLen, this.m_aPoints, 0, iFollowUpCopyLenght);
                            this.m_iIndexOfFirstPointInArray = (this.m_iIndexOfFirstPointInArray + iFollowUpCopyLenght) % this.m_iPointCountLimit;
                        }
                    }
                }
                else
                {
                    // Unlimited growth to one and a half times the needed total. Example: 8 stored
                    // plus 4 new in 10 slots gives 6 * 12 / 4 = 18 slots, so several later small
                    // adds fit without reallocating.
                    if ((this.m_iPointCount + points.Length) > m_aPoints.Length)
                    {
                        int newPointCount = 6 * (this.m_iPointCount + points.Length) / 4;
                        SeriesPoint[] aTempArray = null;
                        try
                        {
                            aTempArray = new SeriesPoint[newPointCount];
                        }
                        catch (OutOfMemoryException)
                        {
                            GC.Collect();
                            try
                            {
                                aTempArray = new SeriesPoint[newPointCount];
                            }
                            catch (OutOfMemoryException soee)
                            {
                                if (this.chartAccessor.IsDiagnosticsInformationAvailable())
                                {
                                    this.chartAccessor.AddMessage(MessageSeverity.RecoverableError,
                                                                  MessageType.MemoryAllocationError, this,
                                                                  "Out of memory. Cannot add points.", soee.StackTrace, false, soee);
                                }
                                return this.m_iPointCount;
                            }
                        }
                        Array.Copy(this.m_aPoints, aTempArray, this.m_iPointCount);
                        this.m_aPoints = aTempArray;
                    }

                    Array.Copy(points, 0, this.m_aPoints, this.m_iPointCount, points.Length);
                    this.m_iPointCount += points.Length;
                    this.m_stat.PointCount = this.m_iPointCount;
                }

                // Keeps the Points-mode count saved for PointsType switches.
                this.m_iPointCountBackup = this.m_iPointCount;
            }

            bool bSweepingScrollingEnabled = false;
            // Same sweeping test as in the error-point overload, again only evaluated with
            // diagnostics information available.
            if (this.chartAccessor.IsDiagnosticsInformationAvailable())
            {
                if (this.xAxis != null)
                    bSweepingScrollingEnabled = this.xAxis.m_enumScrollMode == XAxisScrollMode.Sweeping && this.xAxis.m_dScrollPos > this.xAxis.m_dMaximum;
            }

            // After "safety layer", only set to false if X may effect to the points.
            m_aHasPointsChangedSinceLastDrawdataUpdate[(int)DrawingPath.ViewPath] = !bSweepingScrollingEnabled;
            // As above: the secondary path is marked changed, the view path unless sweeping past
            // the maximum.
            m_aHasPointsChangedSinceLastDrawdataUpdate[(int)DrawingPath.SecondaryPath] = true;

            this.m_bLastInvalidationDiscontinuousArea = true;

            if (invalidateChart)
                this.OnDataUpdated(this, this, ViewEventIDs.DataUpdated, "");

            return this.m_iPointCount;
        }

        /// <summary>
        /// Invalidate Data.
        /// </summary>
        public override void InvalidateData()
        {
            // Statistics are rebuilt from scratch: reset, then both counts set to the whole point
            // count before the extremes are scanned.
            this.m_stat.Reset();
            this.m_stat.PointCount = this.m_iPointCount;
            this.m_stat.VisiblePointCount = this.m_iPointCount;
            // The modulo base below is the allocated length of the active array.
            int allocatedPointCount = m_aPoints.Length;
            if (this.m_pointsType == PointsType.ErrorPoints)
                allocatedPointCount = m_aPointsWithErrors.Length;
            if (this.m_iPointCount > 0)
            {
                if (this.m_pointsType == PointsType.Points)
                {
                    SeriesPoint p;
                    double ymin = double.MaxValue;
                    double ymax = double.MinValue;
                    double xmin = double.MaxValue;
                    double xmax = double.MinValue;

                    // Points are visited oldest first by stepping from the ring head modulo the
                    // array length, e.g. head 3, count 5, 5 slots reads 3, 4, 0, 1, 2. No
                    // data-breaking check is made, and the visible ranges are set equal to the
                    // full ranges.
                    for (int i = 0; i < this.m_iPointCount; i++)
                    {
                        p = m_aPoints[(this.m_iIndexOfFirstPointInArray + i) % allocatedPointCount];
                        if (p.X > xmax)
                            xmax = p.X;
                        if (p.X < xmin)
                            xmin = p.X;
                        if (p.Y > ymax)
                            ymax = p.Y;
                        if (p.Y < ymin)
                            ymin = p.Y;
                    }

                    this.m_stat.XMin = xmin;
                    this.m_stat.XMax = xmax;
                    this.m_stat.VisibleXMax = xmax;
                    this.m_stat.VisibleXMin = xmin;
                    this.m_stat.VisibleYMax = ymax;
                    this.m_stat.VisibleYMin = ymin;
                    // StatDataValid is set only when points exist; an empty series keeps the reset
                    // statistics.
                    this.m_stat.StatDataValid = true;
                }
                else
                {
                    SeriesErrorPoint p;
                    double ymin = double.MaxValue;
                    double ymax = double.MinValue;
                    double xmin = double.MaxValue;
                    double xmax = double.MinValue;

                    for (int i = 0; i < this.m_iPointCount; i++)
                    {
                        p = m_aPointsWithErrors[(this.m_iIndexOfFirstPointInArray + i) % allocatedPointCount];
                        if (p.X > xmax)
                            xmax = p.X;
                        if (p.X < xmin)
                            xmin = p.X;
                        if (p.Y > ymax)
                            ymax = p.Y;
                        if (p.Y < ymin)
                            ymin = p.Y;
                    }

                    this.m_stat.XMin = xmin;
                    this.m_stat.XMax = xmax;
                    this.m_stat.VisibleXMax = xmax;
                    this.m_stat.VisibleXMin = xmin;
                    this.m_stat.VisibleYMax = ymax;
                    this.m_stat.VisibleYMin = ymin;
                    this.m_stat.StatDataValid = true;
                }
            }

            // The base implementation runs last, after these statistics are in place.
            base.InvalidateData();
        }

        /// <summary>
        /// Get X Values.
        /// </summary>
        /// <returns>X Values.</returns>
        public double[] GetXValues()
        {
            // X values of the first m_iPointCount slots of m_aPoints are copied in slot order
            // under the lock, so the returned array belongs to the caller; after the ring has
            // wrapped, OldestPointIndex tells which slot holds the oldest point.
            lock (m_lockDataPoints)
            {
                double[] xValues = new double[this.m_iPointCount];
                for (int i = 0; i < this.m_iPointCount; i++)
                    xValues[i] = this.m_aPoints[i].X;
                return xValues;
            }
        }

        /// <summary>
        /// Get Y Values.
        /// </summary>
        /// <returns>Y Values.</returns>
        public double[] GetYValues()
        {
            // Same as GetXValues for Y, so the two arrays pair index by index when no points are
            // added between the calls.
            lock (m_lockDataPoints)
            {
                double[] yValues = new double[this.m_iPointCount];
                for (int i = 0; i < this.m_iPointCount; i++)
                    yValues[i] = this.m_aPoints[i].Y;
                return yValues;
            }
        }
        
        /// <summary>
        /// Set X value.
        /// </summary>
        /// <param name="index">Index.</param>
        /// <param name="xValue">X value.</param>
        public void SetXValue(int index, double xValue)
        {
            // Indices outside 0 to count-1 are ignored silently. The index is a raw slot of
            // m_aPoints, not a position counted from the oldest point, and no change flag or event
            // is raised.
            if (index >= this.m_iPointCount || index < 0)
                return;

            lock (m_lockDataPoints)
            {
                this.m_aPoints[index].X = xValue;
            }
        }

        /// <summary>
        /// Set Y value.
        /// </summary>
        /// <param name="index">Index.</param>
        /// <param name="yValue">Y value.</param>
        public void SetYValue(int index, double yValue)
        {
            // Same bounds rule and raw-slot meaning as SetXValue, writing Y instead.
            if (index >= this.m_iPointCount || index < 0)
                return;
            
            lock (m_lockDataPoints)
            {
                this.m_aPoints[index].Y = yValue;
            }
        }

        /// <summary>
        /// Clear.
        /// </summary>
        public override void Clear()
        {
            // Base clearing runs first, outside this series' data lock.
            base.Clear();

            lock (m_lockDataPoints)
            {
                // With the limit on, an empty ring of exactly the limit is allocated so AddPoints
                // can write without regrowing; without it the array becomes empty. Only the active
                // array is replaced; the other type's array and saved count stay as they were.
                if (this.m_bPointCountLimitEnabled)
                {
                    if (m_pointsType == PointsType.Points)
                        this.m_aPoints = new SeriesPoint[this.m_iPointCountLimit];
                    else
                        this.m_aPointsWithErrors = new SeriesErrorPoint[this.m_iPointCountLimit];
                    this.m_iIndexOfFirstPointInArray = 0;
                }
                else
                {
                    if (m_pointsType == PointsType.Points)
                        this.m_aPoints = new SeriesPoint[0];
                    else
                        this.m_aPointsWithErrors = new SeriesErrorPoint[0];
                }
                this.m_iPointCount = 0;
            }

            // Both paths are marked changed and every drawing start index is zeroed, so the next
            // draw converts from the first point.
            this.m_aHasPointsChangedSinceLastDrawdataUpdate[(int)DrawingPath.ViewPath] = true;
            this.m_aHasPointsChangedSinceLastDrawdataUpdate[(int)DrawingPath.SecondaryPath] = true;

            this.OldDrawingStart = 0;
            this.OldDrawingEnd = 0;
            this.OldDrawingStartWithErrors = 0;
            this.OldDrawingEndWithErrors = 0;

            this.m_iLineViewPathStartIndex = 0;
            this.m_iLineSecondaryPathStartIndex = 0;
            this.m_iPointsViewPathStartIndex = 0;
            this.m_iPointsSecondaryPathStartIndex = 0;
            this.m_iErrorBarsViewPathStartIndex = 0;
            this.m_iErrorBarsSecondaryPathStartIndex = 0;

            // DisposeDrawData(false) also zeroes the start indices and disposes error-bar draw
            // data; view-path line and marker draw data are then disposed, while the
            // secondary-path lists are only emptied.
            this.DisposeDrawData(false);

            ExtensionsClass.DisposeAll<SeriesDrawData>(this.m_drawDataViewPathLine);
            this.m_drawDataSecondaryPathLine.Clear();
            ExtensionsClass.DisposeAll<SeriesDrawData>(this.m_drawDataViewPathPoints);
            this.m_drawDataSecondaryPathPoints.Clear();

            // The null checks guard the error-bar lists, which are not serialized.
            if (this.m_drawDataViewPathErrorPointsX != null)
                this.m_drawDataViewPathErrorPointsX.Clear();
            if (this.m_drawDataSecondaryPathErrorPointsX != null)
                this.m_drawDataSecondaryPathErrorPointsX.Clear();
            if (this.m_drawDataViewPathErrorPointsY != null)
                this.m_drawDataViewPathErrorPointsY.Clear();
            if (this.m_drawDataSecondaryPathErrorPointsY != null)
                this.m_drawDataSecondaryPathErrorPointsY.Clear();

            // The X extremes are reset to inverted sentinels so the next update sets them from
            // real values.
            this.m_stat.XMax = double.MinValue;
            this.m_stat.XMin = double.MaxValue;

            this.OnDataUpdated(this, this, ViewEventIDs.DataUpdated, "");
        }

        /// <summary>
        /// Solve nearest data point by graph position.
        /// </summary>
        /// <param name="xCoordinate">Coord to determine X value.</param>
        /// <param name="yCoordinate">Coord to determine Y value.</param>
        /// <param name="nearestPointXValue">Nearest point X value.</param>
        /// <param name="nearestPointYValue">Nearest point Y value.</param>
        /// <param name="nearestIndex">Nearest point index.</param>
        /// <returns>True if succeeded.</returns>
        public bool SolveNearestDataPointByCoord(int xCoordinate, int yCoordinate, out double nearestPointXValue, out double nearestPointYValue, out int nearestIndex)
        {
            // Public entry: coordinates are taken as device independent pixels and the nearest
            // stored point, not a line position, is searched.
            return this.SolveNearestDataPointByCoordinates(xCoordinate, yCoordinate, out nearestPointXValue, out nearestPointYValue, out nearestIndex, true, false);
        }

        /// <summary>
        /// Solve nearest data point by graph position.
        /// </summary>
        /// <param name="x">Coord to determine X value.</param>
        /// <param name="y">Coord to determine Y value.</param>
        /// <param name="nearestPointXValue">Nearest point X value.</param>
        /// <param name="nearestPointYValue">Nearest point Y value.</param>
        /// <param name="nearestIndex">Nearest point index.</param>
        /// <param name="bUseDIP">use Device Independent Pixel or Pixel.</param>
        /// <param name="bDefineViewBegin">Define View Begin.</param>
        /// <returns>True if succeeded.</returns>
        internal bool SolveNearestDataPointByCoordinates(int x, int y, out double nearestPointXValue, out double nearestPointYValue, out int nearestIndex, bool bUseDIP, bool bDefineViewBegin)
        {
            // The outputs are reset first, so every false return leaves index -1 and zero values.
            nearestIndex = -1;
            nearestPointXValue = 0;
            nearestPointYValue = 0;

            if (this.xAxis == null || this.yAxis == null)
                return false;

            if (this.chartAccessor == null)
                return false;

            double fValueX = 0;
            // Both pixel positions are converted to axis values first; if either conversion
            // reports failure the search ends with false.
            bool bValidXCoord = this.xAxis.CoordToValue(x, out fValueX, false, bUseDIP);
            double fValueY = 0;
            bool bValidYCoord = this.yAxis.CoordToValue(y, out fValueY, bUseDIP);
            if (!bValidXCoord || !bValidYCoord)
                return false;

            // bDefineViewBegin switches to segment search: bSeriesLevel becomes false with no
            // coordinate list, so FindNearestDataPoint interpolates on the line segment crossing
            // the X value instead of picking the closest stored point.
            if (bDefineViewBegin)
            {
                return this.FindNearestDataPoint(fValueX, fValueY, out nearestPointXValue, out nearestPointYValue, out nearestIndex, m_pointsType, m_aPoints, m_aPointsWithErrors, !bDefineViewBegin, null);
            }
            return this.FindNearestDataPoint(fValueX, fValueY, out nearestPointXValue, out nearestPointYValue, out nearestIndex, m_pointsType, m_aPoints, m_aPointsWithErrors);
        }

        /// <summary>
        /// Solve the nearest data point by value.
        /// </summary>
        /// <param name="xValue">X value to look for.</param>
        /// <param name="yValue">Y value to look for.</param>
        /// <param name="nearestPointXValue">X value of nearest point.</param>
        /// <param name="nearestPointYValue">Y value of nearest point.</param>
        /// <param name="nearestIndex">Index of nearest point.</param>
        /// <returns>True if succeeded.</returns>
        public bool SolveNearestDataPointByValue(double xValue, double yValue, out double nearestPointXValue, out double nearestPointYValue, out int nearestIndex)
        {
            // Value-space entry with default arguments, so the nearest stored point is searched.
            return this.FindNearestDataPoint(xValue, yValue, out nearestPointXValue, out nearestPointYValue, out nearestIndex, m_pointsType, m_aPoints, m_aPointsWithErrors);
        }

        /// <summary>
        /// Find nearest point.
        /// </summary>
        /// <param name="xInValue">X value.</param>
        /// <param name="yInValue">Y value.</param>
        /// <param name="xOutValue">X value of nearest point.</param>
        /// <param name="yOutValue">Y value of nearest point.</param>
        /// <param name="iIndex">Index of nearest point.</param>
        /// <param name="pointsType">Points type.</param>
        /// <param name="points">Points.</param>
        /// <param name="errorPoints">Points with error.</param>
        /// <param name="bSeriesLevel">When true, nearest point is searched; when false, line segments crossing the X value are searched.</param>
        /// <param name="nearestCoords">List to be filled with coordinates of found points.</param>
        /// <returns>True if succeeded.</returns>
        internal bool FindNearestDataPoint(double xInValue, double yInValue, out double xOutValue, out double yOutValue, out int iIndex, PointsType pointsType, SeriesPoint[] points, SeriesErrorPoint[] errorPoints, bool bSeriesLevel = true, List<PointInt> nearestCoords = null)
        {
            iIndex = -1;
            xOutValue = 0;
            yOutValue = 0;

            // The count is this series' active count, so the arrays passed in are read up to
            // m_iPointCount in slot order.
            int count = this.m_iPointCount;

            if (this.xAxis == null || this.yAxis == null || this.chartAccessor == null || this.chartAccessor.m_viewXY == null)
                return false;

            // On two linear axes the search runs in value space; any logarithmic axis switches to
            // the pixel-space search in the final else branch.
            if ((xAxis.m_scaleType == ScaleType.Linear) && (yAxis.m_scaleType == ScaleType.Linear))
            {
                double fDistanceSquared = 0;
                double fMinDistanceSquared = double.MaxValue;
                double fMinPointDistanceSquared = double.MaxValue;

                // Segment mode: each consecutive pair whose X span contains the input X is a
                // candidate, the line's Y at that X is interpolated, and the segment whose
                // interpolated Y lies closest vertically wins.
                if (bSeriesLevel == false || nearestCoords != null)
                {
                    for (int i = 0; i < (count - 1); i++)
                    {
                        double fP1XValue;
                        double fP2XValue;
                        if (pointsType == PointsType.Points)
                        {
                            fP1XValue = points[i].X;
                            fP2XValue = points[i + 1].X;
                        }
                        else
                        {
                            fP1XValue = errorPoints[i].X;
                            fP2XValue = errorPoints[i + 1].X;
                        }

                        // Pairs with a NaN X are skipped; the Y values are checked for NaN only
                        // after the span test.
                        if (ChartTools.IsValueNaN(fP1XValue) || ChartTools.IsValueNaN(fP2XValue))
                            continue;

                        // Either direction of X span counts, so descending data matches too, and a
                        // span touching the input X at an end point also qualifies.
                        if ((fP1XValue <= xInValue && xInValue <= fP2XValue) || (fP2XValue <= xInValue && xInValue <= fP1XValue))
                        {
                            double fP1YValue;
                            double fP2YValue;
                            if (pointsType == PointsType.Points)
                            {
                                fP1YValue = points[i].Y;
                                fP2YValue = points[i + 1].Y;
                            }
                            else
                            {
                                fP1YValue = errorPoints[i].Y;
                                fP2YValue = errorPoints[i + 1].Y;
                            }

                            if (ChartTools.IsValueNaN(fP1YValue) || ChartTools.IsValueNaN(fP2YValue))
                                continue;

                            double fYDistanceSquared = 0;
                            double y = fP1YValue;
                            if (fP2YValue != fP1YValue)
                            {
                                //Find out a Y value that intersects with value given and value segment in between P1 and P2
                                y += (xInValue - fP1XValue) / ((fP2XValue - fP1XValue) / (fP2YValue - fP1YValue));
                                fYDistanceSquared = yInValue - y;
                            }
                            else
                                fYDistanceSquared = yInValue - fP1YValue;

                            fYDistanceSquared *= fYDistanceSquared;

                            // The winning index is whichever end lies nearer in X, ties going to
                            // the second end; the outputs are the input X and the interpolated Y,
                            // and segment mode returns right after the loop, so these stay the
                            // final outputs.
                            if (fYDistanceSquared < fMinDistanceSquared)
                            {
                                fMinDistanceSquared = fYDistanceSquared;
                                xOutValue = xInValue;
                                yOutValue = y;
                                if ((fP1XValue - xInValue) * (fP1XValue - xInValue) < (fP2XValue - xInValue) * (fP2XValue - xInValue))
                                {
                                    iIndex = i;
                                }
                                else
                                {
                                    iIndex = i + 1;
                                }
                            }

                            // With a coordinate list and bSeriesLevel false, the pixel position of
                            // the interpolated point is recorded for every crossing segment.
                            if (nearestCoords != null)
                            {
                                if (bSeriesLevel == false)
                                {
                                    nearestCoords.Add(new PointInt(this.xAxis.ValueToCoordInt(xInValue, false), this.yAxis.ValueToCoordInt(y)));
                                }
                                else
                                {
                                    // With bSeriesLevel true and a list, the stored end points
                                    // nearest in X across all crossing segments are kept: a
                                    // strictly nearer point clears the list, an equal distance
                                    // adds to it, and equal distances to both ends add both unless
                                    // they coincide.
                                    double fXDistanceSquared = (fP1XValue - xInValue) * (fP1XValue - xInValue);
                                    fDistanceSquared = (fP2XValue - xInValue) * (fP2XValue - xInValue);
                                    if (fXDistanceSquared < fDistanceSquared)
                                    {
                                        if (fXDistanceSquared <= fMinPointDistanceSquared)
                                        {
                                            if (fXDistanceSquared < fMinPointDistanceSquared)
                                            {
                                                nearestCoords.Clear();
                                                fMinPointDistanceSquared = fXDistanceSquared;
                                            }
                                            nearestCoords.Add(new PointInt(this.xAxis.ValueToCoordInt(fP1XValue, false), this.yAxis.ValueToCoordInt(fP1YValue)));
                                        }
                                    }
                                    else if (fDistanceSquared < fXDistanceSquared)
                                    {
                                        if (fDistanceSquared <= fMinPointDistanceSquared)
                                        {
                                            if (fDistanceSquared < fMinPointDistanceSquared)
                                            {
                                                fMinPointDistanceSquared = fDistanceSquared;
                                                nearestCoords.Clear();
                                            }
                                            nearestCoords.Add(new PointInt(this.xAxis.ValueToCoordInt(fP2XValue, false), this.yAxis.ValueToCoordInt(fP2YValue)));
                                        }
                                    }
                                    else
                                    {
                                        if (fXDistanceSquared <= fMinPointDistanceSquared)
                                        {
                                            if (fXDistanceSquared < fMinPointDistanceSquared)
                                            {
                                                fMinPointDistanceSquared = fXDistanceSquared;
                                                nearestCoords.Clear();
                                            }
                                            if (fP1XValue == fP2XValue && fP1YValue == fP2YValue)
                                            {
                                                nearestCoords.Add(new PointInt(this.xAxis.ValueToCoordInt(fP1XValue, false), this.yAxis.ValueToCoordInt(fP1YValue)));
                                            }
                                            else
                                            {
                                                nearestCoords.Add(new PointInt(this.xAxis.ValueToCoordInt(fP1XValue, false), this.yAxis.ValueToCoordInt(fP1YValue)));
                                                nearestCoords.Add(new PointInt(this.xAxis.ValueToCoordInt(fP2XValue, false), this.yAxis.ValueToCoordInt(fP2YValue)));
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Segment mode returns true as soon as any segment matched; with no match it
                    // falls through to the false result at the end.
                    if (0 <= iIndex)
                        return true;
                }
                else  // bSeriesLevel == true && nearestCoords == null
                {
                    // Point mode on linear axes: value differences are scaled to pixels per axis
                    // before squaring, so X and Y distances weigh as their on-screen lengths.
                    double fDistanceX;
                    double fDistanceY;
                    // Pixels per X unit are the chart width minus the view margins over the axis
                    // range. Example: width 800, margins 60 and 40, range 0 to 100 gives 700 / 100
                    // = 7 pixels per unit.
                    double ppXValueToEu = (this.chartAccessor.Width - this.chartAccessor.m_viewXY.m_margins.Left - this.chartAccessor.m_viewXY.m_margins.Right) / (this.xAxis.m_dMaximum - this.xAxis.m_dMinimum);
                    float topCoordinate, heightCoordinate;
                    this.yAxis.GetGraphSegmentTopAndHeight(out topCoordinate, out heightCoordinate);
                    // The Y scale uses this axis' own graph segment height. Example: height 300,
                    // range 0 to 50 gives 6 pixels per unit.
                    double ppYValueToEu = heightCoordinate / (this.yAxis.m_dMaximum - this.yAxis.m_dMinimum);

                    // Calculate all the distances and pick the smallest
                    for (int i = 0; i < count; i++)
                    {
                        if (pointsType == PointsType.Points)
                        {
                            fDistanceX = (points[i].X - xInValue) * ppXValueToEu;
                            fDistanceY = (points[i].Y - yInValue) * ppYValueToEu;
                        }
                        else
                        {
                            fDistanceX = (errorPoints[i].X - xInValue) * ppXValueToEu;
                            fDistanceY = (errorPoints[i].Y - yInValue) * ppYValueToEu;
                        }

                        fDistanceSquared = fDistanceX * fDistanceX + fDistanceY * fDistanceY;

                        // Strict less-than keeps the first of equally near points.
                        if (fDistanceSquared < fMinDistanceSquared)
                        {
                            fMinDistanceSquared = fDistanceSquared;
                            iIndex = i;
                        }
                    }
                }
            }
            else
            {   // Search the nearest point in coordinate units
                // Non-linear axes: every point is converted through the axes into pixels and
                // compared there, so logarithmic scales use their on-screen distances.
                float viewCoordx = this.xAxis.ValueToCoord(xInValue, true);
                float viewCoordy = this.yAxis.ValueToCoordInt(yInValue);

                float distance;
                float minDistance = float.MaxValue;
                float distanceY;

                float pxX = 0;
                float pxY = 0;

                // Calculate all the distances and pick the smallest
                for (int i = 0; i < count; i++)
                {
                    if (pointsType == PointsType.Points)
                    {
                        pxX = this.xAxis.ValueToCoord(points[i].X, true);
                        pxY = this.yAxis.ValueToCoordInt(points[i].Y);
                    }
                    else
                    {
                        pxX = this.xAxis.ValueToCoord(errorPoints[i].X, true);
                        pxY = this.yAxis.ValueToCoordInt(errorPoints[i].Y);
                    }
                    float distanceX = pxX - viewCoordx;
                    distanceY = pxY - viewCoordy;
                    distance = distanceX * distanceX + distanceY * distanceY;

                    if (distance < minDistance)
                    {
                        minDistance = distance;
                        iIndex = i;
                    }
                }
            }

            // A found index is mapped back to the stored values, so in point mode the outputs are
            // the actual point rather than the query.
            if (iIndex >= 0)
            {
                if (pointsType == PointsType.Points)
                {
                    xOutValue = points[iIndex].X;
                    yOutValue = points[iIndex].Y;
                }
                else
                {
                    xOutValue = errorPoints[iIndex].X;
                    yOutValue = errorPoints[iIndex].Y;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks whether a segment is broken by the data breaking value or by NaN values.
        /// </summary>
        /// <param name="previousX">X value of segment start.</param>
        /// <param name="previousY">Y value of segment start.</param>
        /// <param name="currentX">X value of segment end.</param>
        /// <param name="currentY">Y value of segment end.</param>
        /// <param name="value">X value being solved.</param>
        /// <param name="removedValue">Data breaking value.</param>
        /// <returns>True if the segment is broken.</returns>
        private static bool IsAtRemovedValue(double previousX, double previousY, double currentX, double currentY, double value, double removedValue)
        {
            // A segment starting exactly on the break value at the solved X, or whose start Y is
            // the break value, counts as broken outright.
            bool bRemoved = false;
            if (removedValue == value && value == previousX)
                bRemoved = true;
            if (removedValue == previousY)
                bRemoved = true;

            // Otherwise the segment is broken when it spans the solved X strictly or has a NaN
            // end, and also has an end on the break value or NaN. Example: break value 0, segment
            // (1, 5) to (3, 0), X 2: it spans 2 and its end Y is 0, so it is broken.
            bool bAscendingOverValue = previousX < value && value < currentX;
            bool bDescendingOverValue = previousX > value && value > currentX;
            bool bPreviousIsNaN = ChartTools.IsValueNaN(previousX) || ChartTools.IsValueNaN(previousY);
            bool bCurrentIsNaN = ChartTools.IsValueNaN(currentX) || ChartTools.IsValueNaN(currentY);
            bool bPreviousIsRemoved = previousX == removedValue || previousY == removedValue;
            bool bCurrentIsRemoved = currentX == removedValue || currentY == removedValue;
            bool bAscendingOverRemoved = previousX < removedValue && removedValue < currentX;
            bool bDescendingOverRemoved = previousX > removedValue && removedValue > currentX;

            if ((bAscendingOverValue || bDescendingOverValue || bPreviousIsNaN || bCurrentIsNaN)
                && (bPreviousIsRemoved || bCurrentIsRemoved || bPreviousIsNaN || bCurrentIsNaN
                    || (bAscendingOverRemoved && bCurrentIsRemoved) || (bDescendingOverRemoved && bPreviousIsRemoved)))
            {
                bRemoved = true;
            }

            return bRemoved;
        }

        /// <summary>
        /// This method returns begin and end pixel coordinates of each line segment intersecting the x-coordinate given in pixel units.
        /// Method can solve multiple Y-values in one call, if there are many
        /// line segments intersecting the x coordinate given. This method is thread safe.
        /// </summary>
        /// <param name="x">X-axis coordinate position in pixel units where to solve Y-pixel coordinates.</param>
        /// <param name="useDIP">Specify if input value is in DIP or in Pixels.</param>
        /// <returns>List of results.</returns>
        public IList<LineSeriesCoordinateSolveResult> SolveYCoordsAtXCoord(float x, bool useDIP = false)
        {
            // An empty list means nothing was found; no exception is thrown for the precondition
            // failures below.
            IList<LineSeriesCoordinateSolveResult> list = new List<LineSeriesCoordinateSolveResult>();

            LineSeriesCoordinateSolveResult result = new LineSeriesCoordinateSolveResult();
            result.SolveStatus = LineSeriesSolveStatus.NoPointsFound;

            // A NaN X, an unbound series and an empty series each return an empty list, with a
            // diagnostics message when a chart accessor exists.
            if (ChartTools.IsValueNaN(x))
            {
                if (this.chartAccessor != null)
                    this.chartAccessor.AddMessage(MessageSeverity.Warning, MessageType.RequirementsNotMet, this, "Cannot solve Y-value(s), x-value is NaN.", "");
                return list;
            }

            if (this.chartAccessor == null)
            {
                return list;
            }

            if (this.xAxis == null || this.yAxis == null)
            {
                this.chartAccessor.AddMessage(MessageSeverity.Warning, MessageType.NullReference, this, "Cannot solve Y-value(s), series is not bound to both x and y axes.", "");
                return list;
            }

            if (this.m_iPointCount < 1)
            {
                this.chartAccessor.AddMessage(MessageSeverity.Information, MessageType.RequirementsNotMet, this, "Cannot solve Y-value(s), series don't have any data points.", "");
                return list;
            }

            // Use view coordinates.
            if (useDIP)
            {
                // DIP input is converted to pixels once, so all comparisons below work on pixel
                // positions.
                x = DpiHelper.DipToPx(x, true);
            }

            // With scale breaks, an X inside a break that does not itself contain the
            // data-breaking value returns an empty list unless the series is drawn continuously
            // over scale breaks.
            if (this.xAxis.HasScaleBreaks())
            {   // Scale break check;
                // It is possible here to break out earlier, if coordinate belongs to a scale break.
                double coordValue = this.xAxis.SolveValueAtCoord((int)x);
                ScaleBreak sc = this.xAxis.FindScaleBreakAtValue(coordValue);

                bool bInsideSB = true;
                if (sc != null)
                {
                    bInsideSB = (sc.m_dBegin < this.m_dataBreaking.m_dValue && this.m_dataBreaking.m_dValue < sc.m_dEnd);
                }

                if (sc != null && !bInsideSB && !this.m_bContinuousOverScaleBreak)
                {
                    return list;
                }
            }

            // Create an array of pixel points.
            PointFloat[] pixelPoints = null;
            int index = 0;

            // Pixel positions are built over the first m_iPointCount entries, the used part of
            // the array, in array order rather than ring order.
            if ((this.m_aPoints.Length != 0) && (this.m_pointsType == PointsType.Points))
            {
                // Each stored point becomes an unrounded float pixel position through the axes.
                pixelPoints = new PointFloat[this.m_iPointCount];
                for (int k = 0; k < this.m_iPointCount; k++)
                {
                    var p = this.m_aPoints[k];
                    float posx = this.xAxis.ValueToCoord(p.X, false);
                    float posy = this.yAxis.ValueToCoord(p.Y, false);
                    PointFloat pixelPoint = new PointFloat(posx, posy);
                    pixelPoints[index] = pixelPoint;
                    index++;
                }
            }
            else if (this.m_aPointsWithErrors.Length != 0 && this.m_pointsType == PointsType.ErrorPoints)
            {
                pixelPoints = new PointFloat[this.m_iPointCount];
                for (int k = 0; k < this.m_iPointCount; k++)
                {
                    var p = this.m_aPointsWithErrors[k];
                    float posx = this.xAxis.ValueToCoord(p.X, false);
                    float posy = this.yAxis.ValueToCoord(p.Y, false);
                    PointFloat pixelPoint = new PointFloat(posx, posy);
                    pixelPoints[index] = pixelPoint;
                    index++;
                }
            }

            float nearestX = 0;
            int resultCount = 0;
            bool bHorizontalSegment = false;
            bool bSegmentFound = false;
            bool bBeforeRemovedValue = false;
            int horizontalAtSamePositionCounter = 0;

            // lastPointRef is the start of the segment under test; it normally advances one point
            // per step but jumps past a run of points lying on the query X.
            PointFloat lastPointRef = pixelPoints[0];

            for (int i = 1; i < pixelPoints.Length; i++)
            {
                bBeforeRemovedValue = false;
                bSegmentFound = false;

                // With data breaking on, the segment is tested in value space against the pixel X
                // converted back to a value; a broken segment suppresses every hit on this step.
                if (this.m_dataBreaking.m_bEnabled)
                {
                    double dataBreakingValue = this.m_dataBreaking.Value;
                    double coordValue;
                    if (this.m_pointsType == PointsType.Points)
                    {
                        this.xAxis.CoordToValue((int)x, out coordValue, true, false);
                        bBeforeRemovedValue = IsAtRemovedValue(this.m_aPoints[i - 1].X, this.m_aPoints[i - 1].Y,
                                                               this.m_aPoints[i].X, this.m_aPoints[i].Y,
                                                               coordValue, dataBreakingValue);
                    }
                    else if (this.m_pointsType == PointsType.ErrorPoints)
                    {
                        this.xAxis.CoordToValue((int)x, out coordValue, true, false);
                        bBeforeRemovedValue = IsAtRemovedValue(this.m_aPointsWithErrors[i - 1].X, this.m_aPointsWithErrors[i - 1].Y,
                                                               this.m_aPointsWithErrors[i].X, this.m_aPointsWithErrors[i].Y,
                                                               coordValue, dataBreakingValue);
                    }
                }

                double gapStartX = 0;
                double gapEndX = 0;
                double gapEdgeValue = 0;
                double xValue = 0;
                bool bGapSegmentFound = false;

                this.xAxis.CoordToValue((int)x, out xValue, true, false);

                // A NaN pixel X at one end marks a gap; with scale breaks, an X falling between
                // the gap edge and the other end's value still counts as crossing.
                bool bPreviousIsNaN = ChartTools.IsValueNaN((double)lastPointRef.X);
                bool bCurrentIsNaN = ChartTools.IsValueNaN((double)pixelPoints[i].X);

                if (bPreviousIsNaN && !bCurrentIsNaN)
                {
                    if (this.m_pointsType == PointsType.Points)
                    {
                        gapStartX = this.m_aPoints[i - 1].X;
                    }
                    else if (this.m_pointsType == PointsType.ErrorPoints)
                    {
                        gapStartX = this.m_aPointsWithErrors[i - 1].X;
                    }
                    this.xAxis.CoordToValue((int)pixelPoints[i].X, out gapEdgeValue, true, false);

                    bool bAscendingGap = gapStartX < xValue && xValue < gapEdgeValue && this.xAxis.HasScaleBreaks() && !bBeforeRemovedValue;
                    bool bDescendingGap = gapStartX > xValue && xValue > gapEdgeValue && this.xAxis.HasScaleBreaks() && !bBeforeRemovedValue;
                    if (bAscendingGap || bDescendingGap)
                    {
                        bGapSegmentFound = true;
                    }
                }

                if (bCurrentIsNaN && !bPreviousIsNaN)
                {
                    if (this.m_pointsType == PointsType.Points)
                    {
                        gapEndX = this.m_aPoints[i].X;
                    }
                    else if (this.m_pointsType == PointsType.ErrorPoints)
                    {
                        gapEndX = this.m_aPointsWithErrors[i].X;
                    }
                    this.xAxis.CoordToValue((int)lastPointRef.X, out gapEdgeValue, true, false);

                    bool bAscendingGap = gapEndX < xValue && xValue < gapEdgeValue && this.xAxis.HasScaleBreaks() && !bBeforeRemovedValue;
                    bool bDescendingGap = gapEndX > xValue && xValue > gapEdgeValue && this.xAxis.HasScaleBreaks() && !bBeforeRemovedValue;
                    if (bAscendingGap || bDescendingGap)
                    {
                        bGapSegmentFound = true;
                    }
                }

                // Strict crossing in pixels: a segment from 100 to 140 matches x 120 but not x
                // 100, which the exact-match branch below handles.
                bool bAscendingOverCoord = lastPointRef.X < x && x < pixelPoints[i].X && !bBeforeRemovedValue;
                bool bDescendingOverCoord = lastPointRef.X > x && x > pixelPoints[i].X && !bBeforeRemovedValue;
                bool bAscendingOverGap = gapStartX < xValue && xValue < gapEndX && this.xAxis.HasScaleBreaks() && !bBeforeRemovedValue;
                bool bDescendingOverGap = gapStartX > xValue && xValue > gapEndX && this.xAxis.HasScaleBreaks() && !bBeforeRemovedValue;

                if (bAscendingOverCoord || bDescendingOverCoord
                    || (bPreviousIsNaN && bCurrentIsNaN && bAscendingOverGap)
                    || (bPreviousIsNaN && bCurrentIsNaN && bDescendingOverGap)
                    || bGapSegmentFound)
                {
                    bHorizontalSegment = false;
                    bSegmentFound = false;
                    // A crossing reports two points: the index of its first point, the nearer
                    // end's pixel X and a Y span whose CoordTop is the smaller pixel Y. Example:
                    // ends at x 100 and 140 with x 130 report NearestX 140.
                    resultCount = 2;
                    double distanceToPrevious = Math.Abs(x - lastPointRef.X);
                    double distanceToCurrent = Math.Abs(x - pixelPoints[i].X);
                    if (distanceToPrevious < distanceToCurrent)
                    {
                        result.NearestX = lastPointRef.X;
                    }
                    else
                    {
                        result.NearestX = pixelPoints[i].X;
                    }

                    if (lastPointRef.Y < pixelPoints[i].Y)
                    {
                        result.CoordBottom = pixelPoints[i].Y;
                        result.CoordTop = lastPointRef.Y;
                    }
                    else
                    {
                        result.CoordBottom = lastPointRef.Y;
                        result.CoordTop = pixelPoints[i].Y;
                    }
                    result.MinIndex = i - 1;
                    result.PointCount = resultCount;
                    result.SolveStatus = LineSeriesSolveStatus.OK;
                    list.Add(result);
                }

                // Exact hit on the segment start: a single point gives a zero-height result; if
                // the next point shares this X, the run of such points is walked and CoordTop ends
                // at the last run point's Y.
                if (lastPointRef.X == x && !bBeforeRemovedValue)
                {
                    nearestX = x;
                    if (lastPointRef.X == x && x == pixelPoints[i].X)
                    {
                        bHorizontalSegment = true;
                    }
                    if (!bHorizontalSegment)
                    {
                        bSegmentFound = false;
                        ++resultCount;
                        result.CoordBottom = lastPointRef.Y;
                        result.CoordTop = lastPointRef.Y;
                        result.MinIndex = i - 1;
                        result.NearestX = nearestX;
                        result.PointCount = resultCount;
                        result.SolveStatus = LineSeriesSolveStatus.OK;
                        list.Add(result);
                    }
                    else if (bHorizontalSegment)
                    {
                        horizontalAtSamePositionCounter = 0;
                        ++resultCount;
                        result.CoordBottom = lastPointRef.Y;
                        result.MinIndex = i - 1;
                        result.NearestX = nearestX;
                        result.SolveStatus = LineSeriesSolveStatus.OK;
                        int j = i;
                        // The run loop starts at the current point, counts each consecutive point
                        // on x and stops at the last point. Example: points at x 50, 50, 50, 60
                        // with x 50: counter 2, PointCount 3, and the outer loop then jumps to the
                        // point at 60.
                        while (bHorizontalSegment)
                        {
                            if (j == pixelPoints.Length - 1)
                            {
                                bHorizontalSegment = false;
                            }
                            float value1 = pixelPoints[j].X;
                            float value2 = pixelPoints[j].Y;
                            if (value1 == x)
                            {
                                ++horizontalAtSamePositionCounter;
                                result.CoordTop = value2;
                                ++resultCount;
                            }
                            else
                            {
                                bHorizontalSegment = false;
                            }
                            ++j;
                        }

                        result.PointCount = resultCount;
                        bSegmentFound = true;
                        list.Add(result);
                    }
                }
                // After a run the loop skips past it so the same run is not reported again; if the
                // run reaches the end the list is returned at once.
                if (bSegmentFound)
                {
                    if (!(i + horizontalAtSamePositionCounter < pixelPoints.Length))
                    {
                        return list;
                    }
                    else
                    {
                        lastPointRef.X = pixelPoints[i + horizontalAtSamePositionCounter].X;
                        lastPointRef.Y = pixelPoints[i + horizontalAtSamePositionCounter].Y;
                        i = i + horizontalAtSamePositionCounter;
                    }
                }
                else
                {
                    // Without a run, the segment start simply moves to the current point.
                    lastPointRef.X = pixelPoints[i].X;
                    lastPointRef.Y = pixelPoints[i].Y;
                }
                // resultCount restarts at 0 for the next segment.
                resultCount = 0;
            }

            return list;
        }

        /// <summary>
        /// This method returns values of the Y-value for each line segment intersecting x-coordinate given in value units.
        /// Method can solve multiple Y-values in one call, if there are many
        /// line segments intersecting the x-coordinate given. This method is thread safe.
        /// </summary>
        /// <param name="x">X-value where to solve Y-values.</param>
        /// <returns>List of results.</returns>
        public IList<LineSeriesValueSolveResult> SolveYValuesAtXValue(double x)
        {
            // Value-space counterpart of SolveYCoordsAtXCoord with the same preconditions,
            // messages and run handling; results hold value ranges instead of pixel positions.
            IList<LineSeriesValueSolveResult> list = new List<LineSeriesValueSolveResult>();

            LineSeriesValueSolveResult valueResult = new LineSeriesValueSolveResult();
            valueResult.SolveStatus = LineSeriesSolveStatus.NoPointsFound;

            if (ChartTools.IsValueNaN(x))
            {
                if (this.chartAccessor != null)
                    this.chartAccessor.AddMessage(MessageSeverity.Warning, MessageType.RequirementsNotMet, this, "Cannot solve Y-value(s), x-value is NaN.", "");
                return list;
            }

            if (this.chartAccessor == null)
            {
                return list;
            }

            if (this.xAxis == null || this.yAxis == null)
            {
                this.chartAccessor.AddMessage(MessageSeverity.Warning, MessageType.NullReference, this, "Cannot solve Y-value(s), series is not bound to both x and y axes.", "");
                return list;
            }

            if (this.m_iPointCount < 1)
            {
                this.chartAccessor.AddMessage(MessageSeverity.Information, MessageType.RequirementsNotMet, this, "Cannot solve Y-value(s), series don't have any data points.", "");
                return list;
            }

            // Same scale-break early exit as the pixel version, tested directly with the value.
            if (this.xAxis.HasScaleBreaks())
            {   // Scale break check;
                // It is possible here to break out earlier, if value belongs to a scale break.
                ScaleBreak sc = this.xAxis.FindScaleBreakAtValue(x);

                bool bInsideSB = true;
                if (sc != null)
                {
                    bInsideSB = (sc.m_dBegin < this.m_dataBreaking.m_dValue && this.m_dataBreaking.m_dValue < sc.m_dEnd);
                }

                if ((sc != null && !bInsideSB) || ChartTools.IsValueNaN(x))
                {
                    if (!this.m_bContinuousOverScaleBreak)
                        return list;
                }
            }

            // srcX is the query in pixels, used only to decide which end of a crossing segment is
            // nearer on screen.
            double srcX = this.xAxis.ValueToCoord(x, false);

            // Create an array of data points.
            Double2[] dataPoints = null;
            int index = 0;
            // The value copy has one entry per element of the active array, its full Length, which
            // may exceed m_iPointCount.
            if ((this.m_aPoints.Length != 0) && (this.m_pointsType == PointsType.Points))
            {
                dataPoints = new Double2[this.m_aPoints.Length];
                foreach (var p in this.m_aPoints)
                {
                    dataPoints[index] = new Double2(p.X, p.Y);
                    index++;
                }
            }
            else if (this.m_aPointsWithErrors.Length != 0 && this.m_pointsType == PointsType.ErrorPoints)
            {
                dataPoints = new Double2[this.m_aPointsWithErrors.Length];
                foreach (var p in this.m_aPointsWithErrors)
                {
                    dataPoints[index] = new Double2(p.X, p.Y);
                    index++;
                }
            }

            double previousY = 0;
            double currentY = 0;
            double previousX = 0;
            double currentX = 0;

            bool bHorizontalSegment = false;
            bool bSegmentFound = false;
            bool bBeforeRemovedValue = false;
            int sameValueCounter = 0;

            Double2 lastPointRef = dataPoints[0];

            for (int i = 1; i < dataPoints.Length; i++)
            {
                bBeforeRemovedValue = false;
                bSegmentFound = false;
                previousX = lastPointRef.X;
                currentX = dataPoints[i].X;
                previousY = lastPointRef.Y;
                currentY = dataPoints[i].Y;

                if (this.m_dataBreaking.m_bEnabled)
                {
                    // The break test runs directly on the segment's values and the query X.
                    bBeforeRemovedValue = IsAtRemovedValue(previousX, previousY, currentX, currentY, x, this.m_dataBreaking.Value);
                }

                // No Y is interpolated: a crossing reports the segment's two end Y values as YMin
                // and YMax, and the nearer end is picked by pixel distance. Example: ends at X 2
                // and 8, query 3, linear axis: the start is nearer, giving NearestDataPointIndex i
                // - 1 and NearestX 2.
                bool bAscending = previousX < x && x < currentX && !bBeforeRemovedValue;
                bool bDescending = previousX > x && x > currentX && !bBeforeRemovedValue;
                if (bAscending || bDescending)
                {
                    bHorizontalSegment = false;
                    bSegmentFound = false;
                    if (previousY < currentY)
                    {
                        valueResult.YMin = previousY;
                        valueResult.YMax = currentY;
                    }
                    else
                    {
                        valueResult.YMin = currentY;
                        valueResult.YMax = previousY;
                    }
                    float previousCoord = this.xAxis.ValueToCoord(lastPointRef.X, false);
                    float currentCoord = this.xAxis.ValueToCoord(dataPoints[i].X, false);
                    double distanceToPrevious = Math.Abs(srcX - previousCoord);
                    double distanceToCurrent = Math.Abs(srcX - currentCoord);
                    if (distanceToPrevious < distanceToCurrent)
                    {
                        valueResult.NearestX = previousX;
                        valueResult.NearestDataPointIndex = i - 1;
                    }
                    else
                    {
                        valueResult.NearestX = currentX;
                        valueResult.NearestDataPointIndex = i;
                    }

                    valueResult.SolveStatus = LineSeriesSolveStatus.OK;
                    list.Add(valueResult);
                }

                // Exact hit on the segment start: YMin and YMax are that point's Y, or, for a run
                // of points on the query X, YMax becomes the last run point's Y.
                if (previousX == x && !bBeforeRemovedValue)
                {
                    if (previousX == x && x == currentX)
                    {
                        bHorizontalSegment = true;
                    }
                    if (!bHorizontalSegment)
                    {
                        bSegmentFound = false;
                        valueResult.YMin = previousY;
                        valueResult.YMax = previousY;
                        valueResult.NearestX = previousX;
                        valueResult.NearestDataPointIndex = i - 1;
                        valueResult.SolveStatus = LineSeriesSolveStatus.OK;
                        list.Add(valueResult);
                    }
                    else
                    {
                        sameValueCounter = 0;
                        valueResult.YMin = previousY;
                        valueResult.NearestX = previousX;
                        valueResult.NearestDataPointIndex = i - 1;
                        valueResult.SolveStatus = LineSeriesSolveStatus.OK;

                        int j = i;
                        // The run loop counts consecutive points on x and stops at the last point;
                        // sameValueCounter then lets the outer loop jump past the run.
                        while (bHorizontalSegment)
                        {
                            if (j == dataPoints.Length - 1)
                            {
                                bHorizontalSegment = false;
                            }
                            double pointX = dataPoints[j].X;
                            double pointY = dataPoints[j].Y;
                            if (pointX == x)
                            {
                                ++sameValueCounter;
                                valueResult.YMax = pointY;
                            }
                            else
                            {
                                bHorizontalSegment = false;
                            }
                            ++j;
                        }
                        list.Add(valueResult);
                        bSegmentFound = true;
                    }
                }
                // After a run the loop continues after it, or returns when the run reaches the
                // end.
                if (bSegmentFound)
                {
                    if (!(i + sameValueCounter < dataPoints.Length))
                    {
                        return list;
                    }
                    else
                    {
                        lastPointRef.X = dataPoints[i + sameValueCounter].X;
                        lastPointRef.Y = dataPoints[i + sameValueCounter].Y;
                        i = i + sameValueCounter;
                    }
                }
                else
                {
                    lastPointRef.X = dataPoints[i].X;
                    lastPointRef.Y = dataPoints[i].Y;
                }
            }

            return list;
        }

        /// <summary>
        /// Updates the visible value ranges of the statistics.
        /// </summary>
        /// <param name="xValue">X value.</param>
        /// <param name="yValue">Y value.</param>
        private void UpdateStatRanges(double xValue, double yValue)
        {
            // Only widens: values outside the current X range or visible Y range extend them, so
            // callers reset the extremes to inverted sentinels before a full rebuild.
            if (xValue < m_stat.XMin)
                m_stat.XMin = xValue;
            if (xValue > m_stat.XMax)
                m_stat.XMax = xValue;
            if (yValue < m_stat.VisibleYMin)
                m_stat.VisibleYMin = yValue;
            if (yValue > m_stat.VisibleYMax)
                m_stat.VisibleYMax = yValue;
        }

        /// <summary>
        /// Solve line points for new drawdata.
        /// </summary>
        /// <param name="x1">Minimum X range.</param>
        /// <param name="x2">Maximum X range.</param>
        /// <param name="width">Width of drawing area.</param>
        /// <param name="offsetLeft">Left offset of graph area.</param>
        /// <param name="offsetRight">Right offset of graph area.</param>
        /// <param name="drawingPath">Drawing path.</param>
        /// <param name="beginExtra">Begin extra.</param>
        /// <param name="endExtra">End extra.</param>
        /// <param name="margin">Margin added to X coordinates.</param>
        /// <param name="indices">Indices.</param>
        /// <param name="calculateSegmentIndices">Calculate segment indices.</param>
        /// <param name="segmentIndices">Segment indices.</param>
        /// <param name="makeCopyForDrawdata">Make copy for drawdata.</param>
        /// <returns>List of point arrays which may be directly passed to drawdata.</returns>
        internal override List<PointFloat[]> SolveLinePoints(double x1, double x2, int width, int offsetLeft, int offsetRight, int drawingPath, double beginExtra, int endExtra, double margin, out int[] indices, bool calculateSegmentIndices, out List<int[]> segmentIndices, bool makeCopyForDrawdata = true)
        {
            // Null is returned, with empty indices, when an axis or the chart accessor is missing
            // or there are no points.
            indices = new int[0];
            segmentIndices = null;
            if (this.yAxis == null || this.xAxis == null || this.chartAccessor == null)
                return null;
            if (this.m_iPointCount == 0)
                return null;

            float viewRectangleTop;
            float viewRectangleHeight;
            this.yAxis.GetGraphSegmentTopAndHeight(out viewRectangleTop, out viewRectangleHeight);

            double ppXvalue = 1;
            double ppYvalue = 1;

            bool bReversedX = this.xAxis.m_bReversed;
            bool bReversedY = this.yAxis.m_bReversed;

            double dMinYValue = this.yAxis.m_dMinimum;
            double dMaxYValue = this.yAxis.m_dMaximum;

            // The drawable X span runs from offsetLeft to width - offsetRight; a reversed X axis
            // ends one pixel earlier.
            double ViewXBegin = offsetLeft;
            double ViewXEnd = width - offsetRight;
            if (bReversedX)
                ViewXEnd--;
            double ViewXWidth = width - ViewXBegin - offsetRight;
            double ViewYHeight = viewRectangleHeight - 1d;
            bool bFromRangeCalculation = false;

            // A zero-width X or Y range keeps that scale at 1 instead of dividing by zero.
            if ((x2 - x1) != 0)
            {
                // Pixels per X unit span the drawable width minus one pixel. Example: width 500,
                // offsets 50 and 30, range 0 to 10: (500 - 1 - 50 - 30) / 10 = 41.9, so X 5 lands
                // at 50 + 209.5 = 259.5 before rounding.
                ppXvalue = (width - 1 - offsetLeft - offsetRight) / (x2 - x1);
            }

            if ((dMaxYValue - dMinYValue) != 0)
            {
                // Example: graph height 301, range 0 to 100: 300 / 100 = 3 pixels per unit.
                ppYvalue = ViewYHeight / (dMaxYValue - dMinYValue);
            }

            // A view-path range override replaces the span, scale and X range with the axis range
            // layout and, further down, forces conversion of all points from slot 0.
            if (drawingPath == (int)DrawingPath.ViewPath && this.xAxis.HasRangeOverride(drawingPath) && this.xAxis.RangeSolver != null && this.xAxis.RangeLayout != null)
            {
                //Solve new X values
                bFromRangeCalculation = true;
                ViewXBegin = this.xAxis.RangeLayout.Bounds.Left;
                ViewXEnd = this.xAxis.RangeLayout.Bounds.Right;
                ppXvalue = this.xAxis.RangeSolver.Scale.PixelsPerValue;
                ViewXWidth = this.xAxis.RangeLayout.Bounds.Width;
                x1 = this.xAxis.RangeLayout.Minimum;
                x2 = this.xAxis.RangeLayout.Maximum;
            }

            bool bLogarithmicY = this.yAxis.m_scaleType == ScaleType.Logarithmic;
            bool bLogarithmic = this.xAxis.m_scaleType == ScaleType.Logarithmic;

            double xmin = 0;
            double xmax = 1;
            // For a logarithmic X axis positions are linear in the log of the value between
            // log(x1) and log(x2).
            if (bLogarithmic)
            {
                xmin = this.xAxis.GetLogValue(x1);
                xmax = this.xAxis.GetLogValue(x2);
            }

            int iCount = 0;
            int iDrawBegin = 0;

            // With the limit on, every call converts the whole ring from its head, so the old
            // view-path line draw data is disposed and the X range and visible Y range restart
            // from sentinels.
            if (this.m_bPointCountLimitEnabled)
            {
                iCount = this.m_iPointCount;
                iDrawBegin = this.m_iIndexOfFirstPointInArray;

                if (drawingPath == (int)DrawingPath.ViewPath)
                {
                    foreach (SeriesDrawData d in this.m_drawDataViewPathLine)
                        d.Dispose();
                }
                else
                {
                    DrawData.Dispose(m_drawDataSecondaryPathLine);
                }
                this.m_stat.XMax = double.MinValue;
                this.m_stat.XMin = double.MaxValue;
                this.m_stat.VisibleYMin = double.MaxValue;
                this.m_stat.VisibleYMax = double.MinValue;
            }
            else if (drawingPath == (int)DrawingPath.ViewPath)
            {
                // Without a limit only points from the stored start index onward are converted.
                // Example: 10 points drawn leave the index at 9; after 5 more, the next call
                // converts 6 points, slots 9 to 14, and the new piece joins the old line at slot
                // 9.
                iCount = this.m_iPointCount - this.m_iLineViewPathStartIndex;
                iDrawBegin = this.m_iLineViewPathStartIndex;
            }
            else
            {
                iCount = this.m_iPointCount - this.m_iLineSecondaryPathStartIndex;
                iDrawBegin = this.m_iLineSecondaryPathStartIndex;
            }

            if (bFromRangeCalculation == true)
            {
                iDrawBegin = 0;
                iCount = this.m_iPointCount;
            }

            List<PointFloat[]> pRetPoints = new List<PointFloat[]>(1);
            segmentIndices = new List<int[]>(1);
            // With data breaking each kept point may be written twice, so both arrays are sized at
            // double the count.
            bool bDataBreaking = this.DataBreakingEnabled();
            PointFloat[] points = null;
            int[] aIndices = null;
            try
            {
                if (bDataBreaking == true)
                {
                    points = new PointFloat[iCount * 2];
                    if (calculateSegmentIndices)
                        aIndices = new int[iCount * 2];
                }
                else
                {
                    points = new PointFloat[iCount];
                    if (calculateSegmentIndices)
                        aIndices = new int[iCount];
                }
            }
            catch (OutOfMemoryException)
            {
                GC.Collect();
                try
                {
                    if (bDataBreaking == true)
                    {
                        points = new PointFloat[iCount * 2];
                        if (calculateSegmentIndices)
                            aIndices = new int[iCount * 2];
                    }
                    else
                    {
                        points = new PointFloat[iCount];
                        if (calculateSegmentIndices)
                            aIndices = new int[iCount];
                    }
                }
                catch (OutOfMemoryException aoee)
                {
                    if (chartAccessor.IsDiagnosticsInformationAvailable())
                    {
                        chartAccessor.AddMessage(MessageSeverity.RecoverableError, MessageType.MemoryAllocationError, this, "Out of memory. Cannot draw new data.", aoee.StackTrace, false, aoee);
                    }
                    return null;
                }
            }

            int index = 0;
            int iFillIndex = 0;
            double xValue = 0;
            double yValue = 0;
            float fMargin = (float)margin;
            double previousXValue = 0;
            double previousYValue = 0;
            // The read below is guarded by the array length: an index at or past it leaves xValue
            // and yValue from the previous step.
            int allocatedPointCount = 0;
            if (this.m_pointsType == PointsType.Points)
                allocatedPointCount = this.m_aPoints.Length;
            else
                allocatedPointCount = this.m_aPointsWithErrors.Length;
            int iStopIndex = iDrawBegin;

            for (int iDrawIndex = 0; iDrawIndex < iCount; iDrawIndex++)
            {
                // Data is drawn in sequence using circular buffer
                index = (iDrawIndex + iDrawBegin) % this.m_iPointCount;
                // m_iLastDrawnIndex ends as the slot of the last point visited. The modulo is by
                // the point count, which for a full ring equals the limit: head 3, count 5 visits
                // 3, 4, 0, 1, 2.
                this.m_iLastDrawnIndex = index;

                if (0 < iDrawIndex && iStopIndex == iDrawIndex + iDrawBegin)
                    break;

                if (index < allocatedPointCount)
                {
                    if (this.m_pointsType == PointsType.Points)
                    {
                        xValue = m_aPoints[index].X;
                        yValue = m_aPoints[index].Y;
                    }
                    else
                    {
                        xValue = m_aPointsWithErrors[index].X;
                        yValue = m_aPointsWithErrors[index].Y;
                    }
                }

                //DataBreaking
                if (bDataBreaking == true)
                {
                    // A point is a break when its X or Y equals the configured value or, for a NaN
                    // break value, when either is NaN.
                    bool bSkipDueDataBreaking = false;
                    if (this.m_dataBreaking.IsValueNaN == true)
                    {
                        if (ChartTools.IsValueNaN(xValue) == true ||
                            ChartTools.IsValueNaN(yValue) == true)
                        {
                            bSkipDueDataBreaking = true;
                        }
                    }
                    else
                    {
                        if (xValue == this.m_dataBreaking.m_dValue || yValue == this.m_dataBreaking.m_dValue)
                        {
                            bSkipDueDataBreaking = true;
                        }
                    }

                    // At a break the run so far is closed: with at least two points it is cut to
                    // an even length and stored as its own array, a fresh array is allocated, and
                    // the fill position restarts at 0.
                    if (bSkipDueDataBreaking == true)
                    {
                        if (1 < iFillIndex)
                        {
                            // Always truncate down to even number of points.
                            if (iFillIndex % 2 != 0)
                            {
                                Array.Resize(ref points, iFillIndex - 1);
                                if (calculateSegmentIndices)
                                    Array.Resize(ref aIndices, iFillIndex - 1);
                            }
                            else
                            {
                                Array.Resize(ref points, iFillIndex);
                                if (calculateSegmentIndices)
                                    Array.Resize(ref aIndices, iFillIndex);
                            }

                            pRetPoints.Add(points);
                            segmentIndices.Add(aIndices);

                            try
                            {
                                points = new PointFloat[iCount * 2];
                                if (calculateSegmentIndices)
                                    aIndices = new int[iCount * 2];
                            }
                            catch (OutOfMemoryException)
                            {
                                GC.Collect();
                                try
                                {
                                    points = new PointFloat[iCount * 2];
                                    if (calculateSegmentIndices)
                                        aIndices = new int[iCount * 2];
                                }
                                catch (OutOfMemoryException aoee)
                                {
                                    if (chartAccessor.IsDiagnosticsInformationAvailable())
                                    {
                                        chartAccessor.AddMessage(MessageSeverity.RecoverableError, MessageType.MemoryAllocationError, this, "Out of memory. Cannot draw new data.", aoee.StackTrace, false, aoee);
                                    }
                                    return null;
                                }
                            }
                        }
                        iFillIndex = 0;
                        continue;
                    }
                }

                // Skip repeated equal values.
                if (iDrawIndex > 0 && xValue == previousXValue && yValue == previousYValue)
                    continue;

                // Consecutive identical samples are skipped before conversion, and only kept
                // samples update these previous values.
                previousXValue = xValue;
                previousYValue = yValue;

                float xCoord;
                float yCoord;

                if (bLogarithmic == true)
                {
                    if (bReversedX)
                        xCoord = (float)(ViewXEnd - (this.xAxis.GetLogValue(xValue) - xmin) * (ViewXWidth - 1d) / (xmax - xmin));
                    else
                        xCoord = (float)(ViewXBegin + (this.xAxis.GetLogValue(xValue) - xmin) * (ViewXWidth - 1d) / (xmax - xmin));
                }
                else
                {
                    // Linear X: offset from x1 times the scale, measured back from the end when
                    // the axis is reversed.
                    if (bReversedX)
                        xCoord = (float)(ViewXEnd - (xValue - x1) * ppXvalue);
                    else
                        xCoord = (float)(ViewXBegin + (xValue - x1) * ppXvalue);
                }

                // The margin shifts X before rounding to whole pixels, so nearby samples can round
                // to the same pixel and be merged below.
                xCoord += fMargin;
                xCoord = MathRoutines.RoundToInt(xCoord);

                // Non-reversed Y counts up from the bottom row, top + height - 1. Example: top 20,
                // height 301, range 0 to 100, Y 25: 20 + 301 - 1 - 75 = 245; a reversed axis
                // counts down from the top and gives 20 + 75 = 95.
                if (bLogarithmicY == true)
                {
                    if (bReversedY)
                        yCoord = viewRectangleTop + (float)((this.yAxis.GetLogValue(yValue) - this.yAxis.LogMinimum) * ViewYHeight / (this.yAxis.LogMaximum - this.yAxis.LogMinimum));
                    else
                        yCoord = viewRectangleTop + viewRectangleHeight - 1f - (float)((this.yAxis.GetLogValue(yValue) - this.yAxis.LogMinimum) * ViewYHeight / (this.yAxis.LogMaximum - this.yAxis.LogMinimum));
                }
                else
                {
                    if (bReversedY)
                        yCoord = viewRectangleTop - (float)((yValue - dMinYValue) * -ppYvalue);
                    else
                        yCoord = viewRectangleTop + viewRectangleHeight - 1f - (float)((yValue - dMinYValue) * ppYvalue);
                }
                yCoord = MathRoutines.RoundToInt(yCoord);

                // These coordinate bounds are series fields kept across calls and only widen here.
                if (xCoord < this.m_fMinXCoord)
                    this.m_fMinXCoord = xCoord;
                if (this.m_fMaxXCoord < xCoord)
                    this.m_fMaxXCoord = xCoord;
                if (yCoord < this.m_fMinYCoord)
                    this.m_fMinYCoord = yCoord;
                if (this.m_fMaxYCoord < yCoord)
                    this.m_fMaxYCoord = yCoord;

                // Truncate multiple equal coordinates.
                if (0 == iFillIndex)
                {
                    // The first point of a run is written once.
                    points[iFillIndex].X = xCoord;
                    points[iFillIndex].Y = yCoord;

                    if (calculateSegmentIndices)
                        aIndices[iFillIndex] = index;

                    ++iFillIndex;
                }
                else if (0 < iFillIndex)
                {
                    // Later points are kept only when their rounded pixel differs from the last
                    // kept one. With data breaking each kept point is written twice, so the array
                    // reads p0, p1, p1, p2, p2 and so on, which trimmed to an even length is the
                    // segment list (p0, p1), (p1, p2).
                    if (xCoord != points[iFillIndex - 1].X || yCoord != points[iFillIndex - 1].Y)
                    {
                        points[iFillIndex].X = xCoord;
                        points[iFillIndex].Y = yCoord;
                        if (calculateSegmentIndices)
                            aIndices[iFillIndex] = index;

                        ++iFillIndex;
                        if (bDataBreaking && iFillIndex < points.Length)
                        {   // Add extra point for segment pairs.
                            points[iFillIndex].X = xCoord;
                            points[iFillIndex].Y = yCoord;
                            if (calculateSegmentIndices)
                                aIndices[iFillIndex] = index;

                            ++iFillIndex;
                        }
                    }
                }

                // Statistics use the raw values of every point that reached conversion, including
                // ones merged into the same pixel.
                this.UpdateStatRanges(xValue, yValue);
            }

            if (this.m_iPointCount > 0)
                m_stat.StatDataValid = true;
            else
                m_stat.StatDataValid = false;

            // m_fLastXCoord is the pixel position of the range end x2 by the same formula, without
            // the margin and without rounding.
            this.m_dLastXValue = x2;
            if (bLogarithmic == true)
            {
                if (bReversedX)
                    this.m_fLastXCoord = (float)(ViewXEnd - (this.xAxis.GetLogValue(x2) - xmin) * (ViewXWidth - 1d) / (xmax - xmin));
                else
                    this.m_fLastXCoord = (float)(ViewXBegin + (this.xAxis.GetLogValue(x2) - xmin) * (ViewXWidth - 1d) / (xmax - xmin));
            }
            else
            {
                if (bReversedX)
                    this.m_fLastXCoord = (float)(ViewXEnd - (x2 - x1) * ppXvalue);
                else
                    this.m_fLastXCoord = (float)(ViewXBegin + (x2 - x1) * ppXvalue);
            }

            // VisiblePointCount is added to, not set, so each call on each path adds the number of
            // slots it examined.
            m_stat.VisiblePointCount += iCount;
            m_stat.PointCount = this.m_iPointCount;
            // Without a limit the start index becomes the last point, also when a range override
            // made this call start from slot 0.
            if (!this.m_bPointCountLimitEnabled)
            {
                if (drawingPath == (int)DrawingPath.ViewPath)
                    this.m_iLineViewPathStartIndex = this.m_iPointCount - 1;
                else
                    this.m_iLineSecondaryPathStartIndex = this.m_iPointCount - 1;
            }

            //Truncate to correct length
            if (1 < iFillIndex)
            {
                // A final run of fewer than two points yields no array; with data breaking an odd
                // run is shortened by one so every pair is a segment, e.g. p0, p1, p1, p2, p2
                // becomes four entries.
                if (bDataBreaking == true)
                {
                    // Always truncate down to even number of points.
                    if (iFillIndex % 2 != 0)
                    {
                        Array.Resize(ref points, iFillIndex - 1);
                        if (calculateSegmentIndices)
                            Array.Resize(ref aIndices, iFillIndex - 1);
                    }
                    else if (iFillIndex != points.Length)
                    {
                        Array.Resize(ref points, iFillIndex);
                        if (calculateSegmentIndices)
                            Array.Resize(ref aIndices, iFillIndex);
                    }
                }
                else if (iFillIndex != points.Length)
                {
                    Array.Resize(ref points, iFillIndex);
                    if (calculateSegmentIndices)
                        Array.Resize(ref aIndices, iFillIndex);
                }
                if (1 < points.Length)
                    pRetPoints.Add(points);
                if (calculateSegmentIndices && 1 < aIndices.Length)
                    segmentIndices.Add(aIndices);
            }

            // The list can be empty when every run was too short; with data breaking it holds one
            // array per unbroken run.
            return pRetPoints;
        }

        /// <summary>
        /// Solve point coordinates for new drawdata.
        /// </summary>
        /// <param name="x1">Minimum X range.</param>
        /// <param name="x2">Maximum X range.</param>
        /// <param name="width">Width of drawing area.</param>
        /// <param name="offsetLeft">Left offset of graph area.</param>
        /// <param name="offsetRight">Right offset of graph area.</param>
        /// <param name="drawingPath">Drawing path.</param>
        /// <param name="beginExtra">Begin extra.</param>
        /// <param name="endExtra">End extra.</param>
        /// <param name="margin">Margin.</param>
        /// <param name="pointColors">Colors of the points, when individual point coloring is used.</param>
        /// <returns>Point coordinates.</returns>
        internal override PointFloat[] SolvePointsCoordinates(double x1, double x2, int width, int offsetLeft, int offsetRight, int drawingPath, double beginExtra, int endExtra, double margin, out int[] pointColors)
        {
            // Null is returned, with empty colours, when an axis or the chart accessor is missing
            // or there are no points.
            pointColors = new int[0];
            if (this.yAxis == null || this.xAxis == null || this.chartAccessor == null)
                return null;
            if (this.m_iPointCount == 0)
                return null;

            // The whole conversion runs under the data lock, so AddPoints cannot move the ring
            // while the loop below reads it.
            lock (m_lockDataPoints)
            {
                float viewRectangleTop;
                float viewRectangleHeight;
                this.yAxis.GetGraphSegmentTopAndHeight(out viewRectangleTop, out viewRectangleHeight);

                double ppXvalue = 1;
                double ppYvalue = 1;

                double dMinYValue = this.yAxis.m_dMinimum;
                double dMaxYValue = this.yAxis.m_dMaximum;

                double ViewXBegin = offsetLeft;
                double ViewXEnd = width - offsetRight;
                double ViewXWidth = (double)(width - offsetLeft) - offsetRight;

                if ((x2 - x1) != 0)
                {
                    ppXvalue = (width - 1 - offsetLeft - offsetRight) / (x2 - x1);
                }

                if ((dMaxYValue - dMinYValue) != 0)
                {
                    // Pixels per Y unit use the height minus one, as in SolveLinePoints.
                    ppYvalue = (viewRectangleHeight - 1f) / (dMaxYValue - dMinYValue);
                }

                // bRangeOverride only decides later whether the start index is reset; the layout
                // switch below tests the range segments directly.
                bool bRangeOverride = this.xAxis.HasRangeOverride(drawingPath);
                if (drawingPath == (int)DrawingPath.ViewPath && this.xAxis.RangeSegments != null && 0 < this.xAxis.RangeSegments.Count && this.xAxis.RangeLayout != null && this.xAxis.RangeSolver != null)
                {
                    ViewXBegin = this.xAxis.RangeLayout.Bounds.Left;
                    ViewXEnd = this.xAxis.RangeLayout.Bounds.Right;
                    ppXvalue = this.xAxis.RangeSolver.Scale.PixelsPerValue;
                    ViewXWidth = this.xAxis.RangeLayout.Bounds.Width;
                    x1 = this.xAxis.RangeLayout.Minimum;
                    x2 = this.xAxis.RangeLayout.Maximum;
                }

                bool bReversedX = this.xAxis.m_bReversed;
                bool bReversedY = this.yAxis.m_bReversed;
                // Point colours are read only when individual point coloring is not Off.
                bool bColoring = this.m_eColoringSource != PointColoringTarget.Off;

                int iCount = 0;
                int iDrawBegin = 0;

                // With the limit on, all points are converted from the ring head and old marker
                // draw data is disposed; the statistics restart here only while the line is
                // hidden.
                if (this.m_bPointCountLimitEnabled)
                {
                    iCount = this.m_iPointCount;
                    iDrawBegin = this.m_iIndexOfFirstPointInArray;
                    if (drawingPath == (int)DrawingPath.ViewPath)
                        ExtensionsClass.DisposeAll<SeriesDrawData>(this.m_drawDataViewPathPoints);
                    else
                        DrawData.Dispose(m_drawDataSecondaryPathPoints);

                    if (!this.m_bLineVisible)
                    {
                        m_stat.XMax = double.MinValue;
                        m_stat.XMin = double.MaxValue;
                        m_stat.VisibleYMin = double.MaxValue;
                        m_stat.VisibleYMax = double.MinValue;
                    }
                }
                else if (drawingPath == (int)DrawingPath.ViewPath)
                {
                    iCount = this.m_iPointCount - this.m_iPointsViewPathStartIndex;
                    iDrawBegin = this.m_iPointsViewPathStartIndex;
                }
                else
                {
                    iCount = this.m_iPointCount - this.m_iPointsSecondaryPathStartIndex;
                    iDrawBegin = this.m_iPointsSecondaryPathStartIndex;
                }

                // No points to convert returns null.
                if (iCount < 1)
                    return null;

                PointFloat[] points = null;
                int[] colors = null;
                try
                {
                    points = new PointFloat[iCount];
                    colors = new int[iCount];
                }
                catch (OutOfMemoryException)
                {
                    GC.Collect();
                    try
                    {
                        points = new PointFloat[iCount];
                        colors = new int[iCount];
                    }
                    catch (OutOfMemoryException aoee)
                    {
                        if (chartAccessor.IsDiagnosticsInformationAvailable())
                        {
                            chartAccessor.AddMessage(MessageSeverity.RecoverableError, MessageType.MemoryAllocationError, this, "Out of memory. Cannot draw new data.", aoee.StackTrace, false, aoee);
                        }
                        return null;
                    }
                }

                bool bLogarithmicY = this.yAxis.m_scaleType == ScaleType.Logarithmic;
                bool bLogarithmic = this.xAxis.m_scaleType == ScaleType.Logarithmic;
                // Log bounds are computed for any axis but read only by the logarithmic branch of
                // solveXCoord. Unlike SolveLinePoints, marker coordinates are neither rounded nor
                // shifted by a margin.
                double xmin = this.xAxis.GetLogValue(x1);
                double xmax = this.xAxis.GetLogValue(x2);
                float fViewXBegin = (float)ViewXBegin;
                float fViewXEnd = (float)ViewXEnd;
                double ViewYHeight = viewRectangleHeight - 1d;

                Func<double, float> solveXCoord = xValue =>
                {
                    if (bLogarithmic)
                    {
                        if (bReversedX)
                            return (float)(fViewXEnd - (this.xAxis.GetLogValue(xValue) - xmin) * (ViewXWidth - 1d) / (xmax - xmin));
                        return (float)(fViewXBegin + (this.xAxis.GetLogValue(xValue) - xmin) * (ViewXWidth - 1d) / (xmax - xmin));
                    }
                    if (bReversedX)
                        return fViewXEnd - (float)((xValue - x1) * ppXvalue);
                    return fViewXBegin + (float)((xValue - x1) * ppXvalue);
                };

                Func<double, float> solveYCoord = yValue =>
                {
                    if (bLogarithmicY)
                    {
                        if (bReversedY)
                            return viewRectangleTop + (float)((this.yAxis.GetLogValue(yValue) - this.yAxis.LogMinimum) * ViewYHeight / (this.yAxis.LogMaximum - this.yAxis.LogMinimum));
                        return viewRectangleTop + viewRectangleHeight - 1f - (float)((this.yAxis.GetLogValue(yValue) - this.yAxis.LogMinimum) * ViewYHeight / (this.yAxis.LogMaximum - this.yAxis.LogMinimum));
                    }
                    if (bReversedY)
                        return viewRectangleTop - (float)((yValue - dMinYValue) * -ppYvalue);
                    return viewRectangleTop + viewRectangleHeight - 1f - (float)((yValue - dMinYValue) * ppYvalue);
                };

                // Without data breaking every point maps to its own slot, so Parallel.For writes
                // points and colours without locking; only the shared statistics update goes
                // through statLock.
                if (!this.DataBreakingEnabled())
                {
                    object statLock = new object();
                    Parallel.For(0, iCount, ParallelTools.Options, iDrawIndex =>
                    {
                        int index = (iDrawIndex + iDrawBegin) % this.m_iPointCount;
                        double xValue;
                        double yValue;
                        if (this.m_pointsType == PointsType.Points)
                        {
                            xValue = this.m_aPoints[index].X;
                            yValue = this.m_aPoints[index].Y;
                            if (bColoring)
                                colors[iDrawIndex] = ((IColoredPoint)this.m_aPoints[index]).ColorArgb;
                        }
                        else
                        {
                            xValue = this.m_aPointsWithErrors[index].X;
                            yValue = this.m_aPointsWithErrors[index].Y;
                            if (bColoring)
                                colors[iDrawIndex] = ((IColoredPoint)this.m_aPointsWithErrors[index]).ColorArgb;
                        }

                        float xCoord = solveXCoord(xValue);
                        float yCoord = solveYCoord(yValue);
                        points[iDrawIndex].X = xCoord;
                        points[iDrawIndex].Y = yCoord;

                        lock (statLock)
                        {
                            this.UpdateStatRanges(xValue, yValue);
                        }
                    });
                }
                else
                {
                    // With data breaking the loop runs in order and packs kept points to the
                    // front. The colour is written at the fill position before the break test, so
                    // a skipped point's colour is overwritten by the next kept point.
                    int iFillIndex = 0;
                    for (int iDrawIndex = 0; iDrawIndex < iCount; iDrawIndex++)
                    {
                        int index = (iDrawIndex + iDrawBegin) % this.m_iPointCount;
                        double xValue;
                        double yValue;
                        if (this.m_pointsType == PointsType.Points)
                        {
                            xValue = this.m_aPoints[index].X;
                            yValue = this.m_aPoints[index].Y;
                            if (bColoring)
                                colors[iFillIndex] = ((IColoredPoint)this.m_aPoints[index]).ColorArgb;
                        }
                        else
                        {
                            xValue = this.m_aPointsWithErrors[index].X;
                            yValue = this.m_aPointsWithErrors[index].Y;
                            if (bColoring)
                                colors[iFillIndex] = ((IColoredPoint)this.m_aPointsWithErrors[index]).ColorArgb;
                        }

                        //Test for data breaking value removal
                        if (this.m_dataBreaking.IsValueNaN)
                        {
                            if (ChartTools.IsValueNaN(xValue) || ChartTools.IsValueNaN(yValue))
                                continue;
                        }
                        else if (xValue == this.m_dataBreaking.m_dValue || yValue == this.m_dataBreaking.m_dValue)
                        {
                            continue;
                        }

                        float xCoord = solveXCoord(xValue);
                        float yCoord = solveYCoord(yValue);
                        points[iFillIndex].X = xCoord;
                        points[iFillIndex].Y = yCoord;
                        iFillIndex++;

                        this.UpdateStatRanges(xValue, yValue);
                    }

                    // Both arrays are cut to the kept count so points and colours stay
                    // index-aligned.
                    if (points.Length != iFillIndex)
                    {
                        Array.Resize(ref points, iFillIndex);
                        Array.Resize(ref colors, iFillIndex);
                    }
                }

                if (this.m_iPointCount > 0)
                    m_stat.StatDataValid = true;
                else
                    m_stat.StatDataValid = false;

                // VisiblePointCount grows by the examined count, including skipped break points.
                m_stat.VisiblePointCount += iCount;
                m_stat.PointCount = this.m_iPointCount;
                // Unless a range override is active the start index returns to 0, so without a
                // limit the next call converts every point again.
                if (!bRangeOverride)
                {
                    if (drawingPath == (int)DrawingPath.ViewPath)
                        this.m_iPointsViewPathStartIndex = 0;
                    else
                        this.m_iPointsSecondaryPathStartIndex = 0;
                }

                pointColors = colors;
                return points;
            }
        }

        /// <summary>
        /// Solve error bars for new drawdata.
        /// </summary>
        /// <param name="x1">Minimum X range.</param>
        /// <param name="x2">Maximum X range.</param>
        /// <param name="width">Width of drawing area.</param>
        /// <param name="offsetLeft">Left offset of graph area.</param>
        /// <param name="offsetRight">Right offset of graph area.</param>
        /// <param name="drawingPath">Drawing path.</param>
        /// <param name="beginExtra">Begin extra.</param>
        /// <param name="endExtra">End extra.</param>
        /// <returns>Error points in coordinate units.</returns>
        internal virtual SeriesErrorPoint[] SolveErrorBars(double x1, double x2, int width, int offsetLeft, int offsetRight, int drawingPath, double beginExtra, int endExtra)
        {
            // Null is returned when an axis or the chart accessor is missing or there are no
            // points.
            if (this.yAxis == null || this.xAxis == null || this.chartAccessor == null)
                return null;
            if (this.m_iPointCount == 0)
                return null;

            float viewRectangleTop;
            float viewRectangleHeight;
            this.yAxis.GetGraphSegmentTopAndHeight(out viewRectangleTop, out viewRectangleHeight);

            double ppXvalue = 1;
            double ppYvalue = 1;

            double dMinYValue = this.yAxis.m_dMinimum;
            double dMaxYValue = this.yAxis.m_dMaximum;

            double ViewXEnd = width - offsetRight;
            double ViewXBegin = offsetLeft;
            double ViewXWidth = width - ViewXBegin - offsetRight;

            if ((x2 - x1) != 0)
            {
                ppXvalue = (width - 1 - offsetLeft - offsetRight) / (x2 - x1);
            }

            if ((dMaxYValue - dMinYValue) != 0)
            {
                ppYvalue = (viewRectangleHeight - 1f) / (dMaxYValue - dMinYValue);
            }

            this.xAxis.HasRangeOverride(drawingPath);
            if (drawingPath == (int)DrawingPath.ViewPath && this.xAxis.RangeSegments != null && 0 < this.xAxis.RangeSegments.Count && this.xAxis.RangeLayout != null && this.xAxis.RangeSolver != null)
            {
                ViewXBegin = this.xAxis.RangeLayout.Bounds.Left;
                ViewXEnd = this.xAxis.RangeLayout.Bounds.Right;
                ppXvalue = this.xAxis.RangeSolver.Scale.PixelsPerValue;
                ViewXWidth = this.xAxis.RangeLayout.Bounds.Width;
                x1 = this.xAxis.RangeLayout.Minimum;
                x2 = this.xAxis.RangeLayout.Maximum;
            }

            bool bReversedX = this.xAxis.m_bReversed;
            bool bReversedY = this.yAxis.m_bReversed;

            int iCount = 0;
            int iDrawBegin = 0;

            // With the limit on, all points are converted from the ring head, old error-bar draw
            // data of this path is disposed, and the statistics restart only while the line is
            // hidden.
            if (this.m_bPointCountLimitEnabled)
            {
                iCount = this.m_iPointCount;
                iDrawBegin = this.m_iIndexOfFirstPointInArray;

                if (drawingPath == (int)DrawingPath.ViewPath)
                {
                    ExtensionsClass.DisposeAll(this.m_drawDataViewPathErrorPointsX);
                    ExtensionsClass.DisposeAll(this.m_drawDataViewPathErrorPointsY);
                }
                else
                {
                    ExtensionsClass.DisposeAll(this.m_drawDataSecondaryPathErrorPointsX);
                    ExtensionsClass.DisposeAll(this.m_drawDataSecondaryPathErrorPointsY);
                }
                if (!this.m_bLineVisible)
                {
                    this.m_stat.XMax = double.MinValue;
                    this.m_stat.XMin = double.MaxValue;
                    this.m_stat.VisibleYMin = double.MaxValue;
                    this.m_stat.VisibleYMax = double.MinValue;
                }
            }
            else if (drawingPath == (int)DrawingPath.ViewPath)
            {
                iCount = this.m_iPointCount - this.m_iErrorBarsViewPathStartIndex;
                iDrawBegin = this.m_iErrorBarsViewPathStartIndex;
            }
            else
            {
                iCount = this.m_iPointCount - this.m_iErrorBarsSecondaryPathStartIndex;
                iDrawBegin = this.m_iErrorBarsSecondaryPathStartIndex;
            }

            // The array holds one entry per examined point; unlike the line and marker methods
            // nothing is skipped for data breaking.
            SeriesErrorPoint[] errorBars = null;
            try
            {
                errorBars = new SeriesErrorPoint[iCount];
            }
            catch (OutOfMemoryException)
            {
                GC.Collect();
                try
                {
                    errorBars = new SeriesErrorPoint[iCount];
                }
                catch (OutOfMemoryException aoee)
                {
                    if (chartAccessor.IsDiagnosticsInformationAvailable())
                    {
                        chartAccessor.AddMessage(MessageSeverity.RecoverableError, MessageType.MemoryAllocationError, this, "Out of memory. Cannot draw new data.", aoee.StackTrace, false, aoee);
                    }
                    return null;
                }
            }

            int iFillIndex = 0;
            bool bLogarithmicY = this.yAxis.m_scaleType == ScaleType.Logarithmic;
            bool bLogarithmic = this.xAxis.m_scaleType == ScaleType.Logarithmic;
            double xmin = this.xAxis.GetLogValue(x1);
            double xmax = this.xAxis.GetLogValue(x2);
            double ViewYHeight = viewRectangleHeight - 1d;

            for (int iDrawIndex = 0; iDrawIndex < iCount; iDrawIndex++)
            {
                // Data is drawn in sequence using circular buffer
                int index = (iDrawIndex + iDrawBegin) % this.m_iPointCount;
                // Reads the error-point array; each returned entry holds pixel X and Y plus the
                // four error lengths converted to pixels.
                double xValue = m_aPointsWithErrors[index].X;
                double errorXMinus = m_aPointsWithErrors[index].ErrorXMinus;
                double errorXPlus = m_aPointsWithErrors[index].ErrorXPlus;
                float xCoord;

                // Logarithmic X: error lengths are pixel distances between the point and the
                // positions of X - ErrorXMinus and X + ErrorXPlus, because the scale is not
                // uniform.
                if (bLogarithmic == true)
                {
                    if (bReversedX)
                    {
                        xCoord = (float)(ViewXEnd - (this.xAxis.GetLogValue(xValue) - xmin) * (ViewXWidth - 1d) / (xmax - xmin));
                        errorBars[iFillIndex].ErrorXMinus = xCoord - (float)(ViewXEnd - (this.xAxis.GetLogValue(xValue - errorXMinus) - xmin) * (ViewXWidth - 1d) / (xmax - xmin));
                        errorBars[iFillIndex].ErrorXPlus = (float)(ViewXEnd - (this.xAxis.GetLogValue(xValue + errorXPlus) - xmin) * (ViewXWidth - 1d) / (xmax - xmin)) - xCoord;
                    }
                    else
                    {
                        xCoord = (float)(ViewXBegin + (this.xAxis.GetLogValue(xValue) - xmin) * (ViewXWidth - 1d) / (xmax - xmin));
                        errorBars[iFillIndex].ErrorXMinus = xCoord - (float)(ViewXBegin + (this.xAxis.GetLogValue(xValue - errorXMinus) - xmin) * (ViewXWidth - 1d) / (xmax - xmin));
                        errorBars[iFillIndex].ErrorXPlus = (float)(ViewXBegin + (this.xAxis.GetLogValue(xValue + errorXPlus) - xmin) * (ViewXWidth - 1d) / (xmax - xmin)) - xCoord;
                    }
                }
                else if (bReversedX)
                {
                    // Linear X: error lengths are value lengths times the scale, negated on a
                    // reversed axis. Example: 41.9 pixels per unit and ErrorXMinus 0.5 give 20.95
                    // pixels.
                    xCoord = (float)(ViewXEnd - (xValue - x1) * ppXvalue);
                    errorBars[iFillIndex].ErrorXMinus = (float)(errorXMinus * -ppXvalue);
                    errorBars[iFillIndex].ErrorXPlus = (float)(errorXPlus * -ppXvalue);
                }
                else
                {
                    xCoord = (float)(ViewXBegin + (xValue - x1) * ppXvalue);
                    errorBars[iFillIndex].ErrorXMinus = (float)(errorXMinus * ppXvalue);
                    errorBars[iFillIndex].ErrorXPlus = (float)(errorXPlus * ppXvalue);
                }

                double yValue = m_aPointsWithErrors[index].Y;
                float yCoord;

                // Logarithmic Y: as for X, the lengths are differences between converted positions
                // of Y - ErrorYMinus and Y + ErrorYPlus and the point's own position.
                if (bLogarithmicY == true)
                {
                    if (bReversedY)
                    {
                        yCoord = viewRectangleTop + (float)((this.yAxis.GetLogValue(yValue) - this.yAxis.LogMinimum) * ViewYHeight / (this.yAxis.LogMaximum - this.yAxis.LogMinimum));
                        errorBars[iFillIndex].ErrorYMinus = viewRectangleTop + (float)((this.yAxis.GetLogValue(yValue - m_aPointsWithErrors[index].ErrorYMinus) - this.yAxis.LogMinimum) * ViewYHeight / (this.yAxis.LogMaximum - this.yAxis.LogMinimum)) - yCoord;
                        errorBars[iFillIndex].ErrorYPlus = yCoord - (viewRectangleTop + (float)((this.yAxis.GetLogValue(yValue + m_aPointsWithErrors[index].ErrorYPlus) - this.yAxis.LogMinimum) * ViewYHeight / (this.yAxis.LogMaximum - this.yAxis.LogMinimum)));
                    }
                    else
                    {
                        yCoord = viewRectangleTop + viewRectangleHeight - 1f - (float)((this.yAxis.GetLogValue(yValue) - this.yAxis.LogMinimum) * ViewYHeight / (this.yAxis.LogMaximum - this.yAxis.LogMinimum));
                        errorBars[iFillIndex].ErrorYMinus = viewRectangleTop + viewRectangleHeight - 1f - (float)((this.yAxis.GetLogValue(yValue - m_aPointsWithErrors[index].ErrorYMinus) - this.yAxis.LogMinimum) * ViewYHeight / (this.yAxis.LogMaximum - this.yAxis.LogMinimum)) - yCoord;
                        errorBars[iFillIndex].ErrorYPlus = yCoord - (viewRectangleTop + viewRectangleHeight - 1f - (float)((this.yAxis.GetLogValue(yValue + m_aPointsWithErrors[index].ErrorYPlus) - this.yAxis.LogMinimum) * ViewYHeight / (this.yAxis.LogMaximum - this.yAxis.LogMinimum)));
                    }
                }
                else if (bReversedY)
                {
                    yCoord = viewRectangleTop - (float)((yValue - dMinYValue) * -ppYvalue);
                    errorBars[iFillIndex].ErrorYMinus = m_aPointsWithErrors[index].ErrorYMinus * -ppYvalue;
                    errorBars[iFillIndex].ErrorYPlus = m_aPointsWithErrors[index].ErrorYPlus * -ppYvalue;
                }
                else
                {
                    // Linear Y: ErrorYMinus 2 at 3 pixels per unit becomes 6 pixels; the sign
                    // flips on a reversed axis.
                    yCoord = viewRectangleTop + viewRectangleHeight - 1f - (float)((yValue - dMinYValue) * ppYvalue);
                    errorBars[iFillIndex].ErrorYMinus = m_aPointsWithErrors[index].ErrorYMinus * ppYvalue;
                    errorBars[iFillIndex].ErrorYPlus = m_aPointsWithErrors[index].ErrorYPlus * ppYvalue;
                }

                errorBars[iFillIndex].X = xCoord;
                errorBars[iFillIndex].Y = yCoord;
                ++iFillIndex;

                this.UpdateStatRanges(xValue, yValue);
            }

            if (this.m_iPointCount > 0)
                m_stat.StatDataValid = true;
            else
                m_stat.StatDataValid = false;

            m_stat.VisiblePointCount += iCount;
            m_stat.PointCount = this.m_iPointCount;
            // The start index moves to the count, so without a limit the next call only converts
            // points added after this one.
            if (drawingPath == (int)DrawingPath.ViewPath)
                this.m_iErrorBarsViewPathStartIndex = this.m_iPointCount;
            else
                this.m_iErrorBarsSecondaryPathStartIndex = this.m_iPointCount;
            return errorBars;
        }

        /// <summary>
        /// Calculate line draw style.
        /// </summary>
        internal void SetDrawStyle()
        {
            // Recomputed from the current line style whenever this is called; nothing else in this
            // class sets the field.
            this.m_lineDrawStyle = ChartTools.CalcLineDrawStyle(m_lineStyle);
        }

        /// <summary>
        /// Reset drawing start indices and dispose error bar draw data.
        /// </summary>
        /// <param name="disposeAll">Passed to the base class.</param>
        internal override void DisposeDrawData(bool disposeAll = false)
        {
            // Every start index goes back to 0 so each Solve method next converts from the first
            // point; the error-bar draw data of both paths is disposed before the base
            // implementation runs.
            this.m_iLineViewPathStartIndex = 0;
            this.m_iLineSecondaryPathStartIndex = 0;
            this.m_iErrorBarsViewPathStartIndex = 0;
            this.m_iErrorBarsSecondaryPathStartIndex = 0;
            this.m_iPointsViewPathStartIndex = 0;
            this.m_iPointsSecondaryPathStartIndex = 0;
            this.m_iViewPathStartIndex = 0;
            this.m_iSecondaryPathStartIndex = 0;

            DrawData.Dispose(m_drawDataViewPathErrorPointsX);
            DrawData.Dispose(m_drawDataSecondaryPathErrorPointsX);
            DrawData.Dispose(m_drawDataViewPathErrorPointsY);
            DrawData.Dispose(m_drawDataSecondaryPathErrorPointsY);

            base.DisposeDrawData(disposeAll);
        }

        /// <summary>
        /// Load from CSV.
        /// </summary>
        /// <param name="fileName">File name.</param>
        /// <param name="separator">Separator.</param>
        /// <returns>True if succeeded.</returns>
        public override bool LoadFromCSV(string fileName, SeparatorCSV separator)
        {
            // A missing file returns false without touching the data.
            if (!File.Exists(fileName))
            {
                return false;
            }

            bool bResult = true;
            try
            {
                using (StreamReader sr = new StreamReader(fileName))
                {
                    char charValue;
                    char decimalSeparator;
                    ChartTools.GetCSVSeparators(separator, out charValue, out decimalSeparator);

                    //Skip the header line
                    String line = sr.ReadLine();
                    // The first line is discarded as a header; an empty or header-only file
                    // replaces the data with an empty array.
                    line = sr.ReadLine();
                    if (m_pointsType == PointsType.Points)
                    {
                        List<SeriesPoint> ptList = new List<SeriesPoint>();
                        while (line != null)
                        {
                            // Each row must split into exactly two fields; the first bad row stops
                            // reading, and the current points are left unchanged.
                            string[] segment = line.Split(new[] { charValue });
                            if (segment.Length != 2)
                            {
                                bResult = false;
                                break;
                            }

                            SeriesPoint p = new SeriesPoint();
                            p.X = this.ParseDouble(segment[0]);
                            p.Y = this.ParseDouble(segment[1]);
                            ptList.Add(p);

                            line = sr.ReadLine();
                        }
                        // The parsed points go through the Points setter, so the limit and the
                        // update notification apply.
                        if (bResult)
                            this.Points = ptList.ToArray();
                    }
                    else if (m_pointsType == PointsType.ErrorPoints)
                    {
                        List<SeriesErrorPoint> ptList = new List<SeriesErrorPoint>();
                        while (line != null)
                        {
                            string[] segment = line.Split(new[] { charValue });
                            // Error rows need six fields in the order X, Y, error X minus, X plus,
                            // Y minus, Y plus, the same order SaveToCSV writes.
                            if (segment.Length != 6)
                            {
                                bResult = false;
                                break;
                            }

                            SeriesErrorPoint p = new SeriesErrorPoint();
                            p.X = this.ParseDouble(segment[0]);
                            p.Y = this.ParseDouble(segment[1]);
                            p.ErrorXMinus = this.ParseDouble(segment[2]);
                            p.ErrorXPlus = this.ParseDouble(segment[3]);
                            p.ErrorYMinus = this.ParseDouble(segment[4]);
                            p.ErrorYPlus = this.ParseDouble(segment[5]);
                            ptList.Add(p);

                            line = sr.ReadLine();
                        }
                        if (bResult)
                            this.PointsWithErrors = ptList.ToArray();
                    }
                    else
                    {
                        // A points type other than the two handled gives false.
                        bResult = false;
                    }
                }
            }
            catch
            {
                // Any exception while reading or parsing gives false.
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Save to CSV.
        /// </summary>
        /// <param name="fileName">File name.</param>
        /// <param name="separator">Separator.</param>
        /// <returns>True if succeeded.</returns>
        public override bool SaveToCSV(string fileName, SeparatorCSV separator)
        {
            // An existing file is deleted first, so a failure later leaves no file or a partial
            // one.
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }

            bool bResult = false;

            // This length is the modulo base for the Points branch; the error branch replaces it
            // with its own array's length.
            int allocatedPointCount = m_aPoints.Length;

            // A using block is used to ensure that the object is disposed after the file is wrote to
            using (StreamWriter sw = File.CreateText(fileName))
            {
                // Rows are written oldest first by stepping from the ring head modulo the array
                // length, with values formatted for the chosen decimal separator.
                if (m_aPoints != null && m_pointsType == PointsType.Points)
                {
                    SeriesPoint point;

                    char charValue;
                    char decimalSeparator;
                    ChartTools.GetCSVSeparators(separator, out charValue, out decimalSeparator);
                    sw.WriteLine("X value" + charValue + "Y value");

                    string line;
                    for (int i = 0; i < this.m_iPointCount; i++)
                    {
                        point = m_aPoints[(this.m_iIndexOfFirstPointInArray + i) % allocatedPointCount];
                        line = String.Format("{0}" + charValue + "{1}", ChartTools.FormatCSVValue(point.X, decimalSeparator), ChartTools.FormatCSVValue(point.Y, decimalSeparator));
                        sw.WriteLine(line);
                    }
                }
                else if (m_aPointsWithErrors != null && m_pointsType == PointsType.ErrorPoints)
                {
                    SeriesErrorPoint point;

                    char charValue;
                    char decimalSeparator;
                    ChartTools.GetCSVSeparators(separator, out charValue, out decimalSeparator);
                    // The header names the six columns in the order the rows below use.
                    sw.WriteLine("X value" + charValue + "Y value" + charValue + "Error X Minus" + charValue + "Error X Plus" + charValue + "Error Y Minus" + charValue + "Error Y Plus");

                    allocatedPointCount = m_aPointsWithErrors.Length;
                    string line;
                    for (int i = 0; i < this.m_iPointCount; i++)
                    {
                        point = m_aPointsWithErrors[(this.m_iIndexOfFirstPointInArray + i) % allocatedPointCount];
                        line = String.Format("{0}" + charValue + "{1}" + charValue + "{2}" + charValue + "{3}" + charValue + "{4}" + charValue + "{5}", ChartTools.FormatCSVValue(point.X, decimalSeparator), ChartTools.FormatCSVValue(point.Y, decimalSeparator), ChartTools.FormatCSVValue(point.ErrorXMinus, decimalSeparator), ChartTools.FormatCSVValue(point.ErrorXPlus, decimalSeparator), ChartTools.FormatCSVValue(point.ErrorYMinus, decimalSeparator), ChartTools.FormatCSVValue(point.ErrorYPlus, decimalSeparator));
                        sw.WriteLine(line);
                    }
                }
                // The result becomes true once the writer block completes; exceptions from the
                // file calls are not caught here and reach the caller.
                bResult = true;
            }
            return bResult;
        }

        /// <summary>
        /// Called when deserialized.
        /// </summary>
        /// <param name="context">Streaming context.</param>
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            // The error-bar draw-data lists are not serialized, so they come back null and are
            // recreated here.
            if (this.m_drawDataViewPathErrorPointsX == null)
                this.m_drawDataViewPathErrorPointsX = new List<object>();
            if (this.m_drawDataSecondaryPathErrorPointsX == null)
                this.m_drawDataSecondaryPathErrorPointsX = new List<object>();
            if (this.m_drawDataViewPathErrorPointsY == null)
                this.m_drawDataViewPathErrorPointsY = new List<object>();
            if (this.m_drawDataSecondaryPathErrorPointsY == null)
                this.m_drawDataSecondaryPathErrorPointsY = new List<object>();

            // Drop points generated by the designer.
            if (this.m_bPointsCreatedByDesignerRandomizer)
            {
                // Points flagged as designer-generated are removed through Clear, which also
                // raises DataUpdated; the flag is then cleared.
                this.Clear();
                this.m_bPointsCreatedByDesignerRandomizer = false;
            }
        }

        /// <summary>Get min/max Y values in the X range given.</summary>
        /// <param name="yMin">yMin.</param>
        /// <param name="yMax">yMax.</param>
        /// <param name="xRangeMin">xRangeMin.</param>
        /// <param name="xRangeMax">xRangeMax.</param>
        /// <param name="ignoreZeros">Ignore zero values.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        public override bool GetMinMaxFromXRange(out double yMin, out double yMax, double xRangeMin, double xRangeMax, bool ignoreZeros)
        {
            // Scans the first m_iPointCount slots of the active array for points whose X lies in
            // the inclusive range; slot order does not matter for the extremes.
            double dYMin = double.MaxValue;
            double dYMax = double.MinValue;
            double tempX;
            double tempY;
            if (this.m_pointsType == PointsType.Points)
            {
                if (m_aPoints == null)
                {
                    yMin = dYMin;
                    yMax = dYMax;
                    return false;
                }

                for (int i = 0; i < this.m_iPointCount; i++)
                {
                    tempX = m_aPoints[i].X;
                    if (xRangeMin <= tempX && tempX <= xRangeMax)
                    {
                        tempY = m_aPoints[i].Y;
                        // With ignoreZeros, Y values of exactly 0 are skipped. Example: range 1 to
                        // 3 over (1, 0), (2, 5), (4, 9) gives 0 and 5, or 5 and 5 when zeros are
                        // ignored.
                        if (!ignoreZeros || tempY != 0)
                        {
                            if (tempY > dYMax)
                                dYMax = tempY;
                            if (tempY < dYMin)
                                dYMin = tempY;
                        }
                    }
                }
            }
            else if (this.m_pointsType == PointsType.ErrorPoints)
            {
                if (m_aPointsWithErrors == null)
                {
                    yMin = dYMin;
                    yMax = dYMax;
                    return false;
                }
                for (int i = 0; i < this.m_iPointCount; i++)
                {
                    tempX = m_aPointsWithErrors[i].X;
                    if (xRangeMin <= tempX && tempX <= xRangeMax)
                    {
                        tempY = m_aPointsWithErrors[i].Y;
                        if (!ignoreZeros || tempY != 0)
                        {
                            if (tempY > dYMax)
                                dYMax = tempY;
                            if (tempY < dYMin)
                                dYMin = tempY;
                        }
                    }
                }
            }
            // If no point lies in the range, the result is false, with yMin =
            // double.MaxValue and yMax = double.MinValue.
            yMin = dYMin;
            yMax = dYMax;
            return dYMin <= dYMax;
        }

        /// <summary>Just get min max from range. Ignore the value.</summary>
        /// <param name="yMin">yMin.</param>
        /// <param name="yMax">yMax.</param>
        /// <param name="xRangeMin">xRangeMin.</param>
        /// <param name="xRangeMax">xRangeMax.</param>
        /// <param name="dIgnoreValue">dIgnoreValue.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        public override bool GetMinMaxFromXRangeIgnoreValue(out double yMin, out double yMax, double xRangeMin, double xRangeMax, double dIgnoreValue)
        {
            // Same scan as GetMinMaxFromXRange with the same empty-range result, but the skipped Y
            // is the given value.
            double dYMin = double.MaxValue;
            double dYMax = double.MinValue;
            double tempX;
            double tempY;
            if (this.m_pointsType == PointsType.Points)
            {
                if (m_aPoints == null)
                {
                    yMin = dYMin;
                    yMax = dYMax;
                    return false;
                }

                for (int i = 0; i < this.m_iPointCount; i++)
                {
                    tempX = m_aPoints[i].X;
                    if (xRangeMin <= tempX && tempX <= xRangeMax)
                    {
                        tempY = m_aPoints[i].Y;
                        // The comparison uses !=, so a NaN ignore value matches nothing and every
                        // Y in range counts.
                        if (tempY != dIgnoreValue)
                        {
                            if (tempY > dYMax)
                                dYMax = tempY;
                            if (tempY < dYMin)
                                dYMin = tempY;
                        }
                    }
                }
            }
            else if (m_pointsType == PointsType.ErrorPoints)
            {
                if (m_aPointsWithErrors == null)
                {
                    yMin = dYMin;
                    yMax = dYMax;
                    return false;
                }
                for (int i = 0; i < this.m_iPointCount; i++)
                {
                    tempX = m_aPointsWithErrors[i].X;
                    if (xRangeMin <= tempX && tempX <= xRangeMax)
                    {
                        tempY = m_aPointsWithErrors[i].Y;
                        if (tempY != dIgnoreValue)
                        {
                            if (tempY > dYMax)
                                dYMax = tempY;
                            if (tempY < dYMin)
                                dYMin = tempY;
                        }
                    }
                }
            }
            // As above, an empty range leaves the sentinel extremes in place and returns
            // false.
            yMin = dYMin;
            yMax = dYMax;
            return dYMin <= dYMax;
        }
    }
}
