/*
 * Keeps an XY series whose data lives in one of two growable arrays, plain points or points with
 * error extents, chosen by PointsType; the other array is left as it is. Dependency-property
 * callbacks copy each new value into a plain field, and for data and fit settings they also set
 * m_bRegressionPropertyChanged. AddPoints, SetValues, DeletePointsBeforeX, Clear and LoadFromCSV
 * change the active array under m_lockDataPoints and keep XE and m_stat's X range in step with it.
 * CPB and CalculateErrorPointsScreenCoords turn the visible slice into pixel coordinates and leave
 * resume indices for the next frame, and ShiftDrawData and GetDrawDataEdgeCoord work on the cached
 * draw-data lists. Lookups read the same arrays and take index 0 and XE - 1 as the X extremes, so
 * the data is expected in ascending X.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;

using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Views.ViewXY;

namespace Arction.Wpf.Charting.SeriesXY
{
	/// <summary>
	/// Point line series.
	/// </summary>
    [Serializable()]
    [DescriptionAttribute("Point line series.")]
    public partial class PointLineSeries : PointLineSeriesBase, ITrackable, ILevelTriggable, IRealtimeShiftable
	{
        /// <summary>
        /// Part of a series hit by a mouse test (the round views' series report None when missed).
        /// </summary>
        internal enum ObjectType
        {
            None
        }

        /// <summary>
        /// Dependency property for RegressionFittingProperty.
        /// </summary>
        public static readonly DependencyProperty RegressionFittingProperty = DependencyProperty.Register(global::A.DK.B(35563), typeof(Regression), typeof(PointLineSeries),
            new PropertyMetadata(Regression.None, new PropertyChangedCallback(RegressionFittingChanged)));
        /// <summary>
        /// Gets or sets regression fitting to data points. This is a dependency property.
        /// </summary>
        [DefaultValue(Regression.None)]
        [DescriptionAttribute("Gets or sets regression fitting to data points. This is a dependency property.")]
        public Regression RegressionFitting
        {
            get { return (Regression)GetValue(RegressionFittingProperty); }
            set { SetValue(RegressionFittingProperty, value); }
        }
        /// <summary>
        /// Copy of RegressionFitting that CalculateRegression and GetRegressionFactors read instead
        /// of the dependency property. RegressionFittingChanged is the only writer in this file.
        /// </summary>
        internal Regression m_regressionFitting;
        /// <summary>
        /// Returns at once when the copy already holds the new value, so setting the same fitting
        /// again leaves the regression flag and FQB alone. Otherwise the copy is updated, and
        /// m_bRegressionPropertyChanged makes the next GetRegressionFactors call refit instead of
        /// returning the old factors.
        /// </summary>
        internal static void RegressionFittingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PointLineSeries series = (PointLineSeries)d;
            Regression regressionFitting = (Regression)e.NewValue;
            if (series.m_regressionFitting == regressionFitting) return;

            series.m_regressionFitting = regressionFitting;
            
            series.m_bRegressionPropertyChanged = true;
            series.FQB(32u);
        }

        /// <summary>
        /// Factors from the last CalculateRegression, handed out as they are by
        /// GetRegressionFactors. It stays null until a LineFit or PolynomialFit has run, and any
        /// refit with another fitting sets it back to null. Being NonSerialized, it is null again
        /// after binary deserialization until the next refit.
        /// </summary>
        [NonSerialized]
        private double[] m_aRegressionFactors;

        /// <summary>
        /// Fit object from the last CalculateRegression, whose J supplies m_aRegressionFactors. It
        /// is replaced on each LineFit or PolynomialFit refit and left as it was otherwise.
        /// </summary>
        [NonSerialized]
        internal global::A.LJ m_ppRegression;

        /// <summary>
        /// Dirty flag for the fit, true from construction. The fit-setting callbacks, the
        /// PointsType callback, both point-array callbacks, the array AddPoints overloads and XOB
        /// set it. Only the last line of CalculateRegression clears it, and GetRegressionFactors
        /// refits only while it is true and XE is above zero.
        /// </summary>
        [NonSerialized]
        internal bool m_bRegressionPropertyChanged = true;


        /// <summary>
        /// Dependency property for RegressionPolyOrderProperty.
        /// </summary>
        public static readonly DependencyProperty RegressionPolyOrderProperty = DependencyProperty.Register(global::A.DK.B(35598), typeof(int), typeof(PointLineSeries),
            new PropertyMetadata(3, new PropertyChangedCallback(RegressionPolyOrderChanged), new CoerceValueCallback(CoerceRegressionPolyOrder)));
        /// <summary>
        /// Gets or sets polynomial regression order. This is a dependency property.
        /// </summary>
        [DefaultValue(3)]
        [DescriptionAttribute("Gets or sets polynomial regression order. This is a dependency property.")]
        public int RegressionPolyOrder
        {
            get { return (int)GetValue(RegressionPolyOrderProperty); }
            set { SetValue(RegressionPolyOrderProperty, value); }
        }
        /// <summary>
        /// Copy of RegressionPolyOrder, starting at 3 to match the metadata default, so
        /// CalculateRegression sees that order before the property is ever set.
        /// </summary>
        internal int m_iRegressionPolyOrder = 3;
        /// <summary>
        /// Same pattern as the fitting callback: an equal value returns with no side effects, and a
        /// new order is stored and flags the fit for recomputation. The value arriving here has
        /// already passed CoerceRegressionPolyOrder, so it is -1 or more.
        /// </summary>
        internal static void RegressionPolyOrderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PointLineSeries series = (PointLineSeries)d;
            int regPolyOrder = (int)e.NewValue;
            if (series.m_iRegressionPolyOrder == regPolyOrder) return;

            series.m_iRegressionPolyOrder = regPolyOrder;

            series.m_bRegressionPropertyChanged = true;
            series.FQB(32u);
        }
        /// <summary>
        /// Raises anything below -1 to -1 and passes the rest through, so -5 becomes -1 while 0 or
        /// 7 stay as they are. CalculateRegression treats -1 as order XE - 1, for example order 9
        /// with 10 points.
        /// </summary>
        internal static object CoerceRegressionPolyOrder(DependencyObject d, object baseValue)
        {
            int val = (int)baseValue;
            if (val < -1) val = -1;
            return val;
        }



        /// <summary>
        /// Dependency property for PointsType.
        /// </summary>
        public static readonly DependencyProperty PointsTypeProperty =
            DependencyProperty.Register(
                global::A.DK.B(17220), typeof(PointsType), typeof(PointLineSeries), 
                new PropertyMetadata(PointsType.Points, new PropertyChangedCallback(PointsTypeChanged)));
        /// <summary>
        /// Gets or sets points type. This is a dependency property.
        /// </summary>
        [DefaultValue(PointsType.Points)]
        [DescriptionAttribute("Gets or sets points type. This is a dependency property.")]
        public PointsType PointsType
        {
            get { return (PointsType)GetValue(PointsTypeProperty); }
            set { SetValue(PointsTypeProperty, value); }
        }
        /// <summary>
        /// Copy of PointsType that most methods here use to choose their array: m_aPoints for
        /// PointsType.Points and m_aPointsWithErrors otherwise.
        /// </summary>
        internal PointsType m_pointsType;
        /// <summary>
        /// Switching the type changes only this copy and the fit flag. Neither array is converted
        /// or cleared, and XE is left as it was.
        /// </summary>
        internal static void PointsTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PointLineSeries series = (PointLineSeries)d;
            PointsType pointsType = (PointsType)e.NewValue;
            if (series.m_pointsType == pointsType) return;
            series.m_pointsType = pointsType;

            series.m_bRegressionPropertyChanged = true;
            series.FQB(32u);
        }


        /// <summary>
        /// Dependency property for PointsWithErrorsProperty.
        /// </summary>
        public static readonly DependencyProperty PointsWithErrorsProperty =
            DependencyProperty.Register(
                global::A.DK.B(17241), typeof(SeriesErrorPoint[]), typeof(PointLineSeries), 
                new PropertyMetadata(null, new PropertyChangedCallback(PointsWithErrorsChanged)));
        /// <summary>
        /// Gets or sets series points with error tolerance indicators. This is a dependency property.
        /// </summary>
        [DescriptionAttribute("Gets or sets series points with error tolerance indicators. This is a dependency property.")]
        public SeriesErrorPoint[] PointsWithErrors
        {
            get { return (SeriesErrorPoint[])GetValue(PointsWithErrorsProperty); }
            set { SetValue(PointsWithErrorsProperty, value); }
        }
        /// <summary>
        /// Backing array for PointsType.ErrorPoints. After AddPoints it can be longer than XE, and
        /// the slots from XE on are spare capacity, not data.
        /// </summary>
        internal SeriesErrorPoint[] m_aPointsWithErrors;
        /// <summary>
        /// Takes the whole assigned array as the data, so XE becomes its full Length and EG and FG
        /// restart at 0. m_stat's count and X range then follow the new array.
        /// </summary>
        internal static void PointsWithErrorsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PointLineSeries series = (PointLineSeries)d;
            SeriesErrorPoint[] aPointsWithErrors = (SeriesErrorPoint[])e.NewValue;
            // This return on the same non-null reference matters for AddPoints, which stores its
            // grown array first and then republishes it. Without the return, XE would jump to the
            // capacity, e.g. 165 instead of 110. A null value never returns here, so whenever the
            // callback runs with null, XE goes to 0.
            if (series.m_aPointsWithErrors == aPointsWithErrors && aPointsWithErrors != null)
                return;

            // Held while the array, XE and m_stat change together, so code that reads under the
            // same lock does not see the new array with the old count.
            lock (series.m_lockDataPoints)
            {
                series.m_aPointsWithErrors = aPointsWithErrors;
                if (series.m_aPointsWithErrors != null)
                    series.XE = series.m_aPointsWithErrors.Length;
                else
                    series.XE = 0;
                series.EG = 0;
                series.FG = 0;
                // Cleared so that OnDeserialized no longer treats these points as
                // designer-randomized data and does not Clear them.
                series.m_bPointsCreatedByDesignerRandomizer = false;
                series.m_stat.PointCount = series.XE;
                series.m_bRegressionPropertyChanged = true;
                // When the new array is empty, the previous XMin and XMax stay in m_stat. With
                // data, the first and last X are taken as the range, which holds only for
                // ascending X.
                if (series.XE > 0)
                {
                    series.m_stat.XMin = series.m_aPointsWithErrors[0].X;
                    series.m_stat.XMax = series.m_aPointsWithErrors[series.XE - 1].X;
                }
                // SetCurrentValue updates PointCount without replacing a binding or local value on
                // it. It runs inside the lock, so the published count matches XE.
                series.SetCurrentValue(PointLineSeriesBase.PointCountProperty, series.XE);
            }

            // Called after the lock is released, so FQB does not run while this thread holds
            // m_lockDataPoints.
            series.FQB(32u);
        }



        /// <summary>
        /// Dependency property for PointsProperty.
        /// </summary>
        public static readonly DependencyProperty PointsProperty =
            DependencyProperty.Register(global::A.DK.B(16360), typeof(SeriesPoint[]), typeof(PointLineSeries), 
                new PropertyMetadata(null, new PropertyChangedCallback(PointsChanged)));
        /// <summary>
        /// Gets or sets series points. This is a dependency property.
        /// </summary>
        [DescriptionAttribute("Gets or sets series points. This is a dependency property.")]
        public SeriesPoint[] Points
        {
            get { return (SeriesPoint[])GetValue(PointsProperty); }
            set { SetValue(PointsProperty, value); }
        }

        /// <summary>
        /// Starts as an empty array rather than null. Points-mode reads with XE 0 therefore have an
        /// array to look at, and the first AddPoints copies nothing and allocates (0 + n) * 6 / 4
        /// slots, e.g. 6 for 4 points.
        /// </summary>
        internal SeriesPoint[] m_aPoints = new SeriesPoint[0];
        /// <summary>
        /// Mirror image of PointsWithErrorsChanged for m_aPoints, with the same steps in the same
        /// order. It returns early for the reference already held, resets XE, EG, FG and the
        /// statistics, and updates PointCount inside the lock.
        /// </summary>
        internal static void PointsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PointLineSeries series = (PointLineSeries)d;
            SeriesPoint[] aPoints = (SeriesPoint[])e.NewValue;
            if (series.m_aPoints == aPoints && aPoints != null)
                return;

            lock (series.m_lockDataPoints)
            {
                series.m_aPoints = aPoints;
                if (series.m_aPoints != null)
                    series.XE = series.m_aPoints.Length;
                else
                    series.XE = 0;
                series.EG = 0;
                series.FG = 0;
                series.m_bPointsCreatedByDesignerRandomizer = false;
                series.m_stat.PointCount = series.XE;
                series.m_bRegressionPropertyChanged = true;
                if (series.XE > 0)
                {
                    series.m_stat.XMin = series.m_aPoints[0].X;
                    series.m_stat.XMax = series.m_aPoints[series.XE - 1].X;
                }
                series.SetCurrentValue(PointLineSeriesBase.PointCountProperty, series.XE);
            }

            series.FQB(32u);
        }



        /// <summary>
        /// Dependency property for ScrollingStabilizingProperty.
        /// </summary>
        public static readonly DependencyProperty ScrollingStabilizingProperty = DependencyProperty.Register(global::A.DK.B(16080), typeof(bool), typeof(PointLineSeries),
            new PropertyMetadata(false, new PropertyChangedCallback(ScrollingStabilizingChanged)));
        /// <summary>
        /// Gets or sets if stabilize scrolling mode by rounding shifting to nearest integer pixel position. This is a dependency property.
        /// </summary>
        [DefaultValue(false)]
        [DescriptionAttribute("Gets or sets if stabilize scrolling mode by rounding shifting to nearest integer pixel position. This is a dependency property.")]
        public bool ScrollingStabilizing
        {
            get { return (bool)GetValue(ScrollingStabilizingProperty); }
            set { SetValue(ScrollingStabilizingProperty, value); }
        }

        /// <summary>
        /// Stores the flag in m_bScrollModeShiftPixelRounding. Setting the value it already holds
        /// returns before FQB.
        /// </summary>
        internal static void ScrollingStabilizingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PointLineSeries series = (PointLineSeries)d;
            Boolean scrollingStabilizing = (bool)e.NewValue;
            if (series.m_bScrollModeShiftPixelRounding == scrollingStabilizing) return;
            series.m_bScrollModeShiftPixelRounding = scrollingStabilizing;

            series.FQB(32u);
        }


        /// <summary>
        /// Dependency property for ErrorBarsProperty.
        /// </summary>
        public static readonly DependencyProperty ErrorBarsProperty =
            DependencyProperty.Register(
                global::A.DK.B(17274), typeof(ErrorBarSettings), typeof(PointLineSeries), 
                new PropertyMetadata(null, new PropertyChangedCallback(ErrorBarsChanged)));
        /// <summary>
        /// Gets or sets error bars. This is a dependency property.
        /// </summary>
        [DescriptionAttribute("Gets or sets error bars. This is a dependency property.")]
        public ErrorBarSettings ErrorBars
        {
            get { return (ErrorBarSettings)GetValue(ErrorBarsProperty); }
            set { SetValue(ErrorBarsProperty, value); }
        }

        /// <summary>
        /// Current error-bar settings. SetErrorBarSettings keeps this field non-null once
        /// construction has run, and OnDeserialized recreates it if deserialization left it null.
        /// </summary>
        internal ErrorBarSettings m_errorBarSettings;
        /// <summary>
        /// Trace of a null assignment. The early return needs a non-null value, so
        /// SetErrorBarSettings(null) runs, builds new settings and calls SetCurrentValue. That
        /// re-enters this callback with the new object, which already equals m_errorBarSettings, so
        /// it returns. The outer call then reaches FQB once, and the property does not stay null.
        /// </summary>
        internal static void ErrorBarsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PointLineSeries series = (PointLineSeries)d;
            ErrorBarSettings errorBarSettings = (ErrorBarSettings)e.NewValue;
            if (series.m_errorBarSettings == errorBarSettings && errorBarSettings != null) return;
            series.SetErrorBarSettings(errorBarSettings);
            series.FQB(32u);
        }


        /// <summary>
        /// Dependency property for ScrollModePointsKeepLevelProperty.
        /// </summary>
        public static readonly DependencyProperty ScrollModePointsKeepLevelProperty = DependencyProperty.Register(global::A.DK.B(16232), typeof(byte), typeof(PointLineSeries),
            new PropertyMetadata((byte)5, new PropertyChangedCallback(ScrollModePointsKeepLevelChanged), new CoerceValueCallback(CoerceScrollModePointsKeepLevel)));
        /// <summary>
        /// Gets or sets how often the draw data is cleared when using X axis scroll mode. This is a dependency property.
        /// </summary>
        [DefaultValue(typeof(byte), "5")]
        [DescriptionAttribute("Gets or sets how often the draw data is cleared when using X axis scroll mode. This is a dependency property.")]
        public byte ScrollModePointsKeepLevel
        {
            get { return (byte)GetValue(ScrollModePointsKeepLevelProperty); }
            set { SetValue(ScrollModePointsKeepLevelProperty, value); }
        }
        /// <summary>
        /// Copy of ScrollModePointsKeepLevel, starting at 5 like the metadata default.
        /// </summary>
        internal byte m_btScrollModePointsKeepLevel = 5;
        /// <summary>
        /// Stores the coerced value with no equality test. Unlike the other callbacks here, it
        /// makes no FQB call.
        /// </summary>
        internal static void ScrollModePointsKeepLevelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PointLineSeries series = (PointLineSeries)d;
            series.m_btScrollModePointsKeepLevel = (byte)e.NewValue;
        }
        /// <summary>
        /// Clamps to 1..100: 0 becomes 1, 200 becomes 100, and 42 stays 42. A byte cannot go below
        /// 0, so the lower test only catches 0.
        /// </summary>
        internal static object CoerceScrollModePointsKeepLevel(DependencyObject d, object baseValue)
        {
            byte val = (byte)baseValue;
            if (val > 100) val = 100;
            else if (val < 1) val = 1;
            return val;
        }


        /// <summary>
        /// Dependency property for CursorTrackEnabledProperty.
        /// </summary>
        public static readonly DependencyProperty CursorTrackEnabledProperty = DependencyProperty.Register(global::A.DK.B(16283), typeof(bool), typeof(PointLineSeries),
            new PropertyMetadata(true, new PropertyChangedCallback(CursorTrackEnabledChanged)));
        /// <summary>
        /// Gets or sets if cursor tracking is enabled. This is a dependency property.
        /// </summary>
        [DefaultValue(true)]
        [DescriptionAttribute("Gets or sets if cursor tracking is enabled. This is a dependency property.")]
        public bool CursorTrackEnabled
        {
            get { return (bool)GetValue(CursorTrackEnabledProperty); }
            set { SetValue(CursorTrackEnabledProperty, value); }
        }

        /// <summary>
        /// Stores the flag in m_bEnableCursorTracking and returns early when it is unchanged. The
        /// FQB argument here is 0u, not the 32u that the data and fit callbacks pass.
        /// </summary>
        internal static void CursorTrackEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PointLineSeries series = (PointLineSeries)d;
            Boolean val = (bool)e.NewValue;
            if (series.m_bEnableCursorTracking == val) return;
            series.m_bEnableCursorTracking = val;
            series.FQB(0u);
        }


		protected const int ciPointInitialSize = 0;

        /// <summary>
        /// Start index found by the last error-point mapping. CalculateErrorPointsScreenCoords
        /// reuses it as its seek guess when iCurrentPosIsEndOrStart is not 1, and the next field
        /// plays that role when it is 1. Clear and XOB set both to 0.
        /// </summary>
        [NonSerialized]
        internal int m_iErrorRangeStartIndex;
        [NonSerialized]
        internal int m_iErrorRangeStartIndexAtEnd;
        /// <summary>
        /// X of the last error point mapped. While m_iErrorLastCalculatedIndex is -1, the next seek
        /// starts no earlier than this X. XOB resets it to 0.
        /// </summary>
        [NonSerialized]
        internal double m_dErrorCacheXMin;
        /// <summary>
        /// Index of the last error point mapped, or -1 when the next call must seek. When it is not
        /// -1, CalculateErrorPointsScreenCoords starts right after it. DeletePointsBeforeX shifts
        /// it down by the deleted count and stops it at -1.
        /// </summary>
        [NonSerialized]
        internal int m_iErrorLastCalculatedIndex = -1;
        [NonSerialized]
        internal double m_dErrorCacheXMax = double.MinValue;
        /// <summary>
        /// Four error-bar draw-data lists that ShiftDrawData shifts, GetDrawDataEdgeCoord scans,
        /// and Clear and XOB empty. They are NonSerialized, so binary deserialization leaves them
        /// null and OnDeserialized makes new ones.
        /// </summary>
        [NonSerialized]
        internal List<global::A.XI> m_errorBarDrawData1 = new List<global::A.XI>();
        [NonSerialized]
        internal List<global::A.XI> m_errorBarDrawData2 = new List<global::A.XI>();
        [NonSerialized]
        internal List<global::A.XI> m_errorBarDrawData3 = new List<global::A.XI>();
        [NonSerialized]
        internal List<global::A.XI> m_errorBarDrawData4 = new List<global::A.XI>();

        /// <summary>
        /// Republishes the active array and XE through SetCurrentValue. The array is the reference
        /// this class already holds, so PointsChanged or PointsWithErrorsChanged returns before
        /// touching XE, and spare capacity left by AddPoints is not counted as points.
        /// </summary>
        internal override void ZOB()
        {
            if (m_pointsType == PointsType.Points)
            {
                SetCurrentValue(PointsProperty, m_aPoints);
            }
            else
            {
                SetCurrentValue(PointsWithErrorsProperty, m_aPointsWithErrors);
            }

            SetCurrentValue(PointLineSeriesBase.PointCountProperty, XE);
        }

        /// <summary>
        /// Constructor.
        /// <para />
        /// Creates series of type <see cref="PointLineSeries"/>.
        /// </summary>
		public PointLineSeries()
		{
            // Only Construct runs here and no axes are assigned. CPB,
            // CalculateErrorPointsScreenCoords and SolveNearestDataPointByCoord return null or
            // false while IB, JB or B is null.
            Construct();            
		}

        /// <summary>
        /// Constructor.
        /// </summary>
		public PointLineSeries(Arction.Wpf.Charting.Views.ViewXY.ViewXY owner, AxisX axisX, AxisY axisY)
			: base(owner)
		{
			// Both axes are stored before PVB(owner) and Construct, so those calls already find IB
			// and JB set.
			this.JB = axisY;
			this.IB = axisX;

            PVB(owner);

            Construct();
		}

        /// <summary>
        /// Creates a new instance of the series.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            // Freezable needs this override so WPF can create new instances when cloning. The
            // parameterless constructor used here builds its own error-bar settings.
            return new PointLineSeries();
        }

        /// <summary>
        /// Runs on the finalizer thread. CG is disposed and dropped first. Clearing the Points
        /// property is queued through Dispatcher.BeginInvoke, because dependency-property changes
        /// have to run on the object's dispatcher thread.
        /// </summary>
        ~PointLineSeries()
        {
            if (CG != null)
            {
                CG.Dispose();
                CG = null;
            }
            Dispatcher.BeginInvoke(new System.Windows.Forms.MethodInvoker(ClearPointsValue), new object[0]);
        }

        /// <summary>
        /// Base setup runs first and the error-bar settings come after, so a new series starts with
        /// m_errorBarSettings set and the ErrorBars property holding it.
        /// </summary>
        protected override void Construct()
        {
            base.Construct();

            CreateErrorBarSettings();
        }
        #region Errorbars

        /// <summary>
        /// The field is set before SetCurrentValue. When ErrorBarsChanged runs for the new object,
        /// it finds an equal non-null field and returns without recursing.
        /// </summary>
        private void CreateErrorBarSettings()
        {
            m_errorBarSettings = new ErrorBarSettings(this);
            SetCurrentValue(ErrorBarsProperty, m_errorBarSettings);
        }
        /// <summary>
        /// A non-null value is adopted and given this series through SetSubNodeOwners. Null is
        /// replaced with freshly built settings, so the field is non-null when this returns.
        /// </summary>
        private void SetErrorBarSettings(ErrorBarSettings val)
        {
            m_errorBarSettings = val;

            if (m_errorBarSettings != null)
            {
                m_errorBarSettings.SetSubNodeOwners(this);
            }
            else
            {
                CreateErrorBarSettings();
            }
        }

        #endregion
		/// <summary>
		/// Add points.
		/// </summary>
		/// <param name="points">New points.</param>
        /// <param name="invalidateChart">If true, the changes are rendered immediately.</param>
		/// <returns>Number of data points after adding new ones.</returns>
		public int AddPoints(SeriesPoint[] points, Boolean invalidateChart)
		{
            // Appends to m_aPoints and returns the point count. While the series is in ErrorPoints
            // mode nothing is stored: it reports DataPointTypeMismatch through B when B is set and
            // returns XE unchanged.
            if(m_pointsType != PointsType.Points)
            {
                if(B != null)
                {
                    B.ZYC(ErrorType.DataPointTypeMismatch, this, global::A.DK.B(16992), "", false);
                }
                return XE;
            }

            // Null or empty input returns XE at once, with no republishing, no flag change and no
            // redraw.
            if (points == null || points.Length <= 0)
            {
                return XE;
            }

            SeriesPoint[] newPoints;

            lock(m_lockDataPoints)
            {
                // Grows the array only when the used part plus the new points does not fit. The
                // new capacity is (XE + n) * 6 / 4 in integer math: XE 100 plus 10 points gives
                // 165 slots, and a single first point gives 1 slot because 6 / 4 truncates.
                if (m_aPoints == null || XE + points.Length > m_aPoints.Length)
                {
                    int iNewSize = (XE + points.Length) * 6/4;
                    try
                    {
                        newPoints = new SeriesPoint[iNewSize];
                    }
                    catch (OutOfMemoryException)
                    {
                        // After a failed allocation the garbage collector runs once and the
                        // allocation is tried again. A second failure reports
                        // MemoryAllocationError through B and returns XE, with the old array and
                        // count left as they were.
                        GC.Collect();
                        try
                        {
                            newPoints = new SeriesPoint[iNewSize];
                        }
                        catch (OutOfMemoryException omex)
                        {
                            if (B != null)
                            {
                                B.ZYC(ErrorType.MemoryAllocationError, this, global::A.DK.B(12343), omex.StackTrace, false);
                            }
                            return XE;
                        }
                    }
                    // Only the first XE slots are copied; the spare tail of the old array holds no
                    // data and is dropped.
                    if (m_aPoints != null)
                    {
                        Array.Copy(m_aPoints, newPoints, XE);
                    }
                    m_aPoints = newPoints;
                }
                // New points land at index XE, right after the used part. X order across calls
                // therefore depends on the caller passing points whose X continues upward.
                Array.Copy(points, 0, m_aPoints, XE, points.Length);
                XE = XE + points.Length;
                m_stat.PointCount = XE;

                // Read from the first and last used slots, so m_stat's X range is right only while
                // appended X values keep ascending order.
                if (XE > 0)
                {
                    m_stat.XMin = m_aPoints[0].X;
                    m_stat.XMax = m_aPoints[XE - 1].X;                    
                }
            }

            // The grown or reused array is republished with m_bAddingPoints set, under
            // m_lockPointsChanged. When the array was grown, PointsChanged sees the reference it
            // already holds and returns, which keeps XE at the used count instead of the capacity.
            lock (m_lockPointsChanged)
            {
                m_bAddingPoints = true;
                SetCurrentValue(PointsProperty, m_aPoints);
            }
            // PointCount is set here because republishing the array does not update it: the
            // callback either returns early or does not run for an unchanged reference.
            SetCurrentValue(PointLineSeriesBase.PointCountProperty, XE);


            // bNowUpdate is true only when B and IB exist, the X axis is in Sweeping scroll mode,
            // and its scroll position is past its maximum. In that case index 0 of the change
            // flags stays false, while index 1 is set either way.
            bool bNowUpdate = false;
            if (B != null && IB != null)
            {
                bNowUpdate = IB.m_enumScrollMode == XAxisScrollMode.Sweeping && IB.m_dScrollPos > IB.m_dMaximum;
            }

            m_aHasPointsChangedSinceLastDrawdataUpdate[0] = !bNowUpdate;
            m_aHasPointsChangedSinceLastDrawdataUpdate[1] = true;

            // The fit flag makes the next GetRegressionFactors call refit with the appended
            // points.
            YF = true;
            m_bRegressionPropertyChanged = true;


            // With B present and its ACB equal to 0, GF records whether this call left the redraw
            // out, which is true when invalidateChart is false. With any other ACB, GF keeps its
            // earlier value.
            if (B != null && B.ACB == 0)
            {
                GF = !invalidateChart;
            }

            // The change is reported through ChildPropertyChanged only when invalidateChart is
            // true. Callers adding in batches can pass false on all but the last call.
            if (invalidateChart)
            {
                ChildPropertyChanged(this, this, 0u, "");
            }
            return XE;
        }
		/// <summary>
		/// Add points.
		/// </summary>
		/// <param name="points">New points.</param>
        /// <param name="invalidateChart">If true, the changes are rendered immediately.</param>
		/// <returns>Number of data points after adding new ones.</returns>
		public int AddPoints(SeriesErrorPoint[] points, Boolean invalidateChart)
		{
            // Same steps as the SeriesPoint overload, applied to m_aPointsWithErrors. It requires
            // PointsType.ErrorPoints and reports DataPointTypeMismatch otherwise.
            if (m_pointsType != PointsType.ErrorPoints)
            {
                if (B != null)
                {
                    B.ZYC(ErrorType.DataPointTypeMismatch, this, global::A.DK.B(16992), "", false);
                }
                return XE;
            }
            if (points == null || points.Length <= 0)
            {
                return XE;
            }
            SeriesErrorPoint[] newPoints;
            lock (m_lockDataPoints)
            {
                if (m_aPointsWithErrors == null || XE + points.Length > m_aPointsWithErrors.Length)
                {
                    int iNewSize = (XE + points.Length) * 6 / 4;
                    try
                    {
                        newPoints = new SeriesErrorPoint[iNewSize];
                    }
                    catch (OutOfMemoryException)
                    {
                        GC.Collect();
                        try
                        {
                            newPoints = new SeriesErrorPoint[iNewSize];
                        }
                        catch (OutOfMemoryException omex)
                        {
                            if (B != null)
                            {
                                B.ZYC(ErrorType.MemoryAllocationError, this, global::A.DK.B(12343), omex.StackTrace, false);
                            }
                            return XE;
                        }
                    }
                    if (m_aPointsWithErrors != null)
                    {
                        Array.Copy(m_aPointsWithErrors, newPoints, XE);
                    }
                    else
                    {
                        // With no array at all, XE is reset to 0 so the new points start at index
                        // 0 whatever XE held.
                        XE = 0;
                    }
                    m_aPointsWithErrors = newPoints;
                }
                // Appended after the used part, with the same capacity rule: XE 20 plus 4 points
                // that need more room gives 36 slots.
                Array.Copy(points, 0, m_aPointsWithErrors, XE, points.Length);
                XE = XE + points.Length;
                m_stat.PointCount = XE;
                if (XE > 0)
                {
                    m_stat.XMin = m_aPointsWithErrors[0].X;
                    m_stat.XMax = m_aPointsWithErrors[XE - 1].X;                    
                }
            }

            // Republished under m_lockPointsChanged as in the other overload. A grown array makes
            // PointsWithErrorsChanged return early because the field already holds it, which keeps
            // XE at the used count.
            lock (m_lockPointsChanged)
            {
                m_bAddingPoints = true;
                SetCurrentValue(PointsWithErrorsProperty, m_aPointsWithErrors);
            }
            SetCurrentValue(PointLineSeriesBase.PointCountProperty, XE);


            // Same sweeping test as the SeriesPoint overload: only Sweeping mode with a scroll
            // position past the axis maximum leaves change flag 0 false.
            bool bNowUpdate = false;
            if (B != null && IB != null)
            {
                bNowUpdate = IB.m_enumScrollMode == XAxisScrollMode.Sweeping && IB.m_dScrollPos > IB.m_dMaximum;
            }

            m_aHasPointsChangedSinceLastDrawdataUpdate[0] = !bNowUpdate;
            m_aHasPointsChangedSinceLastDrawdataUpdate[1] = true;

            YF = true;
            m_bRegressionPropertyChanged = true;


            if (B != null && B.ACB == 0)
            {
                GF = !invalidateChart;
            }

            if (invalidateChart)
            {
                ChildPropertyChanged(this, this, 0u, "");
            }
            return XE;
        }
		/// <summary>
		/// Add points.
		/// </summary>
		/// <param name="xValues">New points X values.</param>
		/// <param name="yValues">New points Y values.</param>
        /// <param name="invalidateChart">If true, the changes are rendered immediately.</param>
		/// <returns>Number of data points after adding new ones.</returns>
		public int AddPoints(double[] xValues, double[] yValues, Boolean invalidateChart)
		{
            // Builds SeriesPoint pairs from the two arrays and hands them to the SeriesPoint
            // overload, so growth, publishing and redraw follow its rules. The Points-type check
            // runs here before any array is built.
            if (m_pointsType != PointsType.Points)
            {
                if (B != null)
                {
                    B.ZYC(ErrorType.DataPointTypeMismatch, this, global::A.DK.B(16992), "", false);
                }
                return XE;
            }
            // Either array being null or empty returns XE with nothing added.
            if (xValues == null || xValues.Length <= 0 || yValues == null || yValues.Length <= 0)
            {
                return XE;
            }
            if (xValues == null || yValues == null)
            {
                return XE;
            }
            // Pairs are formed up to the shorter length: 5 X values with 3 Y values give 3 points,
            // and the last two X values are dropped.
            int iXLength = xValues.Length;
            int iYLength = yValues.Length;
            int iMinSize = iXLength;
            if (iYLength < iXLength)
                iMinSize = iYLength;


            // The temporary array uses the same collect-and-retry rule as the growth path. A
            // second failure reports MemoryAllocationError and returns XE.
            SeriesPoint[] points = null;
            try
            {
                points = new SeriesPoint[iMinSize];
            }
            catch (OutOfMemoryException)
            {
                GC.Collect();
                try
                {
                    points = new SeriesPoint[iMinSize];
                }
                catch (OutOfMemoryException omex)
                {
                    if (B != null)
                    {
                        B.ZYC(ErrorType.MemoryAllocationError, this, global::A.DK.B(12343), omex.StackTrace, false);
                    }
                    return XE;
                }
            }


            for (int i = 0; i < iMinSize; i++)
            {
                points[i].X = xValues[i];
                points[i].Y = yValues[i];
            }

            return AddPoints(points, invalidateChart);            
        }
        /// <summary>
        /// Returns a copy of the X values of the points.
        /// Use SeriesPoint Points instead of this method if you can use it, because this method will be inefficient concerning memory.
        /// </summary>
        public double[] GetXValues()
        {
            // Returns a new array of exactly XE values read from the active array, never from the
            // spare capacity. The lock keeps the count and array from changing mid-copy, and with
            // no points the result is an empty array.
            lock (m_lockDataPoints)
            {
                double[] xVals = new double[XE];
                for(int i = 0; i < XE; i++)
                {
                    xVals[i] = m_pointsType == PointsType.Points ? m_aPoints[i].X : m_aPointsWithErrors[i].X;
                }
                return xVals;               
            }
        }
        /// <summary>
        /// Returns a copy of the Y values of the points.
        /// Use SeriesPoint Points instead of this method if you can use it, because this method will be inefficient concerning memory.
        /// </summary>
        public double[] GetYValues()
        {
            lock (m_lockDataPoints)
            {
                double[] yVals = new double[XE];
                for (int i = 0; i < XE; i++)
                {
                    yVals[i] = m_pointsType == PointsType.Points ? m_aPoints[i].Y : m_aPointsWithErrors[i].Y;
                }
                return yVals;
            }
        }
        /// <summary>
        /// Sets single points X value by index.
        /// </summary>
        public void SetXValue(int index, double xValue)
        {
            // Indexes outside 0..XE-1 are ignored without an error. The value is written in place
            // with no redraw, no m_stat update and no fit flag. InvalidateData re-reads XMin and
            // XMax, and the seeks and binary search here expect X to stay ascending.
            if (index < XE && index >= 0)
            {
                lock (m_lockDataPoints)
                {
                    if (m_pointsType == PointsType.Points)
                        m_aPoints[index].X = xValue;
                    else
                        m_aPointsWithErrors[index].X = xValue;
                }
            }
        }
        /// <summary>
        /// Sets single points Y value by index.
        /// </summary>
        public void SetYValue(int index, double yValue)
        {
            // Same rules as SetXValue, applied to Y: out-of-range indexes are ignored, nothing is
            // republished, and the fit flag is not set.
            if (index < XE && index >= 0)
            {
                lock (m_lockDataPoints)
                {
                    if (m_pointsType == PointsType.Points)
                        m_aPoints[index].Y = yValue;
                    else
                        m_aPointsWithErrors[index].Y = yValue;
                }
            }
        }

        /// <summary>
        /// Set new point values using seperated arrays of values and one sequence of points as new Points values.
        /// </summary>
        /// <param name="xValues">X values.</param>
        /// <param name="yValues">Y values.</param>
        public void SetValues(double[] xValues, double[] yValues)
        {
            // Builds a fresh SeriesPoint array of the shorter length and assigns it through
            // Points, so PointsChanged runs and XE becomes that length. A null argument throws
            // when its Length is read.
            int xLength = xValues.Length;
            int yLength = yValues.Length;
            int minLength = xLength;
            if (yLength < xLength) minLength = yLength;
            SeriesPoint[] aPoints = new SeriesPoint[minLength];
            for (int i = 0; i < minLength; i++)
            {
                aPoints[i].X = xValues[i];
                aPoints[i].Y = yValues[i];
            }
            this.Points = aPoints;
        }

        /// <summary>
        /// Deletes all point from the beginning of array till xValue.
        /// </summary>
        /// <param name="xValue">All points before this X value are deleted.</param>
        public void DeletePointsBeforeX(double xValue)
        {
            // Counts the leading points with X below xValue and stops at the first X at or above
            // it, which relies on ascending X. The survivors are copied into a new array sized
            // remaining * 6 / 4. For X 1,2,3,4,5 and xValue 3, two points go, three stay, and the
            // new array has 4 slots.
            lock (m_lockDataPoints)
            {
                int deleteCount = 0;
                if (m_pointsType == PointsType.Points)
                {
                    for (int i = 0; i < XE; i++)
                    {
                        if (m_aPoints[i].X >= xValue) break;
                        deleteCount++;
                    }
                    // A new array is made even when nothing is deleted, and deleting every point
                    // gives a zero-length array.
                    int newSize = (XE - deleteCount) * 6 / 4;


                    SeriesPoint[] newPoints = null;
                    try
                    {
                        newPoints = new SeriesPoint[newSize];
                    }
                    catch (OutOfMemoryException)
                    {
                        GC.Collect();
                        try
                        {
                            newPoints = new SeriesPoint[newSize];
                        }
                        catch (OutOfMemoryException omex)
                        {
                            // A failed retry reports through B and returns before any state
                            // changes, so no points are removed.
                            if (B != null)
                            {
                                B.ZYC(ErrorType.MemoryAllocationError, this, global::A.DK.B(15962), omex.StackTrace, false);
                            }
                            return;
                        }
                    }
                    Array.Copy(m_aPoints, deleteCount, newPoints, 0, XE - deleteCount);
                    m_aPoints = newPoints;

                    // XE and m_stat follow the shorter data. When all points are deleted, the old
                    // XMin and XMax stay in m_stat.
                    XE = XE - deleteCount;
                    m_stat.PointCount = XE;
                    if (XE > 0)
                    {
                        m_stat.XMin = m_aPoints[0].X;
                        m_stat.XMax = m_aPoints[XE - 1].X;
                    }

                }
                else
                {
                    // The ErrorPoints branch repeats the same count, resize and copy on
                    // m_aPointsWithErrors.
                    for (int i = 0; i < XE; i++)
                    {
                        if (m_aPointsWithErrors[i].X >= xValue) break;
                        deleteCount++;
                    }
                    int newSize = (XE - deleteCount) * 6 / 4;


                    SeriesErrorPoint[] newPoints = null;
                    try
                    {
                        newPoints = new SeriesErrorPoint[newSize];
                    }
                    catch (OutOfMemoryException)
                    {
                        GC.Collect();
                        try
                        {
                            newPoints = new SeriesErrorPoint[newSize];
                        }
                        catch (OutOfMemoryException omex)
                        {
                            if (B != null)
                            {
                                B.ZYC(ErrorType.MemoryAllocationError, this, global::A.DK.B(15962), omex.StackTrace, false);
                            }
                            return;
                        }
                    }
                    Array.Copy(m_aPointsWithErrors, deleteCount, newPoints, 0, XE - deleteCount);
                    m_aPointsWithErrors = newPoints;

                    XE = XE - deleteCount;
                    m_stat.PointCount = XE;
                    if (XE > 0)
                    {
                        m_stat.XMin = m_aPointsWithErrors[0].X;
                        m_stat.XMax = m_aPointsWithErrors[XE - 1].X;
                    }
                }
                

                // Indexes into the old array are shifted down by deleteCount so they keep pointing
                // at the same points. Results below -1 are pinned: BF to -2, and EF and
                // m_iErrorLastCalculatedIndex to -1. For example, EF 1 with 3 deleted gives -2,
                // pinned to -1, so the next CPB seeks again instead of resuming.
                this.BF -= deleteCount;
                if (this.BF < -1) this.BF = -2;
                this.EF -= deleteCount;
                if (this.EF < -1) this.EF = -1;

                this.m_iErrorLastCalculatedIndex -= deleteCount;
                if (this.m_iErrorLastCalculatedIndex < -1) this.m_iErrorLastCalculatedIndex = -1;
            }
        }

        #region events
        /// <summary>
        /// Delegate for event OldDataDroppedHandler.
        /// </summary>
        [DescriptionAttribute("Delegate for event OldDataDroppedHandler.")]
        public delegate void OldDataDroppedHandler(PointLineSeries series, double existingDataPointMinX, double droppedBeforeX);
        /// <summary>
        /// Old data points have been dropped 
        /// </summary>
        [DescriptionAttribute("Old data points have been dropped")]
        [field: NonSerialized]
        public event OldDataDroppedHandler OldDataDropped;

        /// <summary>
        /// Raises OldDataDropped with this series and the two values when a handler is attached;
        /// with none attached it does nothing.
        /// </summary>
        internal void OnOldDataDropped(double existingDataPointMinX, double droppedBeforeX)
        {
            if (OldDataDropped != null)
            {
                OldDataDropped(this, existingDataPointMinX, droppedBeforeX);
            }
        }
        #endregion
        /// <summary>
        /// Converts xValue to one pixel coordinate and applies it to every item of OF, PF, SF, TF
        /// and the four error-bar lists. It uses LF.BB on a reversed axis and LF.AB otherwise, and
        /// skips lists that are null.
        /// </summary>
        internal void ShiftDrawData(AxisX xAxis, double xValue)
        {
            float ScaleSeriesCoord;

            ScaleSeriesCoord = (float)xAxis.ValueToCoord(xValue);

            if (OF != null)
            {
                foreach (global::A.XI temp in OF)
                {
                    if (xAxis.m_bReversed)
                        global::A.LF.BB(temp, ScaleSeriesCoord);
                    else
                        global::A.LF.AB(temp, ScaleSeriesCoord);
                }
            }
            if (PF != null)
            {
                foreach (global::A.XI temp in PF)
                {
                    if (xAxis.m_bReversed)
                        global::A.LF.BB(temp, ScaleSeriesCoord);
                    else
                        global::A.LF.AB(temp, ScaleSeriesCoord);
                }
            }
            if (SF != null)
            {
                foreach (global::A.XI temp in SF)
                {
                    if (xAxis.m_bReversed)
                        global::A.LF.BB(temp, ScaleSeriesCoord);
                    else
                        global::A.LF.AB(temp, ScaleSeriesCoord);
                }
            }
            if (TF != null)
            {
                foreach (global::A.XI temp in TF)
                {
                    if (xAxis.m_bReversed)
                        global::A.LF.BB(temp, ScaleSeriesCoord);
                    else
                        global::A.LF.AB(temp, ScaleSeriesCoord);
                }
            }
            if (m_errorBarDrawData1 != null)
            {
                foreach (global::A.XI temp in m_errorBarDrawData1)
                {
                    if (xAxis.m_bReversed)
                        global::A.LF.BB(temp, ScaleSeriesCoord);
                    else
                        global::A.LF.AB(temp, ScaleSeriesCoord);
                }
            }
            if (m_errorBarDrawData2 != null)
            {
                foreach (global::A.XI temp in m_errorBarDrawData2)
                {
                    if (xAxis.m_bReversed)
                        global::A.LF.BB(temp, ScaleSeriesCoord);
                    else
                        global::A.LF.AB(temp, ScaleSeriesCoord);
                }
            }
            if (m_errorBarDrawData3 != null)
            {
                foreach (global::A.XI temp in m_errorBarDrawData3)
                {
                    if (xAxis.m_bReversed)
                        global::A.LF.BB(temp, ScaleSeriesCoord);
                    else
                        global::A.LF.AB(temp, ScaleSeriesCoord);
                }
            }
            if (m_errorBarDrawData4 != null)
            {
                foreach (global::A.XI temp in m_errorBarDrawData4)
                {
                    if (xAxis.m_bReversed)
                        global::A.LF.BB(temp, ScaleSeriesCoord);
                    else
                        global::A.LF.AB(temp, ScaleSeriesCoord);
                }
            }
        }

        /// <summary>
        /// Refreshes m_stat's X range from the first and last stored points of the active array
        /// before the base runs. With no points, the previous range is kept.
        /// </summary>
        public override void InvalidateData()
        {
            if (XE > 0)
            {
                if (m_pointsType == PointsType.Points)
                {
                    m_stat.XMin = m_aPoints[0].X;
                    m_stat.XMax = m_aPoints[XE - 1].X;
                }
                else
                {
                    m_stat.XMin = m_aPointsWithErrors[0].X;
                    m_stat.XMax = m_aPointsWithErrors[XE - 1].X;
                }
            }


            base.InvalidateData();
        }
        /// <summary>
        /// Base clearing runs first, and only the active array is replaced with an empty one. When
        /// both properties are republished, the active callback finds the field already holding the
        /// new array and returns early, so XE, EG, FG and the statistics are reset here directly.
        /// The inactive array is kept.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            lock (m_lockDataPoints)
            {
                if (m_pointsType == PointsType.Points)
                {
                    m_aPoints = new SeriesPoint[0];
                }
                else
                {
                    m_aPointsWithErrors = new SeriesErrorPoint[0];
                }
                XE = 0;
                m_stat.PointCount = XE;
                // StatDataValid stays false until one of the mapping methods maps points again and
                // sets it back to true.
                m_stat.StatDataValid = false;
            }
            SetCurrentValue(PointsProperty, m_aPoints);
            SetCurrentValue(PointsWithErrorsProperty, m_aPointsWithErrors);
            // Both change flags are raised, and EG, FG, YE, ZE and the error start indexes go back
            // to 0, so the next mapping searches from the first point. The draw-data lists are
            // then emptied, and ChildPropertyChanged reports the change.
            m_aHasPointsChangedSinceLastDrawdataUpdate[0] = true;
            m_aHasPointsChangedSinceLastDrawdataUpdate[1] = true;
            this.EG = 0;
            this.FG = 0;
            this.YE = 0;
            this.ZE = 0;
            this.m_iErrorRangeStartIndex = 0;
            this.m_iErrorRangeStartIndexAtEnd = 0;
            OF.Clear();
            PF.Clear();
            SF.Clear();
            TF.Clear();
            m_errorBarDrawData1.Clear();
            m_errorBarDrawData2.Clear();
            m_errorBarDrawData3.Clear();
            m_errorBarDrawData4.Clear();
            ChildPropertyChanged(this, this, 0u, "");
        }

		/// <summary>
        /// Seeks and returns the start point index of provided X axis range.
		/// </summary>
        /// <param name="startXValue">Range X start value.</param>
        /// <param name="currentRangeStartPointIndex">Index to start the seek from.</param>
		protected int SeekVisibleRangeStartPointIndex(double startXValue, int currentRangeStartPointIndex)
		{
			// Returns -1 when there are no points or the last X is below startXValue. Otherwise it
			// starts at the guess, or at 0 if the guess is past XE. It walks backward to the first
			// point at or below the start when the guessed point lies right of it, and forward to
			// the first point at or above it otherwise. With X 0,10,20,30 and start 15, guess 3
			// gives 1 and guess 0 gives 2.
			int start = 0;
			int guessLastRangeStartPos = currentRangeStartPointIndex;
            if (XE == 0) return -1;

            bool bFound = false;
            if (m_pointsType == PointsType.Points)
            {
                if (m_aPoints[XE - 1].X < startXValue)
                {
                    return -1;
                }
                int guessPos = 0;
                if (guessLastRangeStartPos < XE)
                {
                    guessPos = guessLastRangeStartPos;
                }
                // The backward walk can end without a hit when every point from the guess down
                // lies right of the start; bFound then stays false and 0 is returned. The forward
                // walk always hits, because the last X was checked to be at or above the start.
                if (m_aPoints[guessPos].X > startXValue)
                {
                    for (int i = guessPos; i >= 0; i--)
                    {
                        if (m_aPoints[i].X <= startXValue)
                        {
                            start = i;
                            bFound = true;
                            break;
                        }
                    }
                }
                else
                {
                    for (int i = guessPos; i < XE; i++)
                    {
                        if (m_aPoints[i].X >= startXValue)
                        {
                            start = i;
                            bFound = true;
                            break;
                        }
                    }
                }
            }
            else
            {
                // The ErrorPoints branch is the same walk over m_aPointsWithErrors.
                if (m_aPointsWithErrors[XE - 1].X < startXValue)
                {
                    return -1;
                }
                int guessPos = 0;
                if (guessLastRangeStartPos < XE)
                {
                    guessPos = guessLastRangeStartPos;
                }
                if (m_aPointsWithErrors[guessPos].X > startXValue)
                {
                    for (int i = guessPos; i >= 0; i--)
                    {
                        if (m_aPointsWithErrors[i].X <= startXValue)
                        {
                            start = i;
                            bFound = true;
                            break;
                        }
                    }
                }
                else
                {
                    for (int i = guessPos; i < XE; i++)
                    {
                        if (m_aPointsWithErrors[i].X >= startXValue)
                        {
                            start = i;
                            bFound = true;
                            break;
                        }
                    }
                }
            }




			// If start value is smaller than first point in the list return 0.
			if (!bFound)
			{
				return 0;
			}

			return start;
		}
		/// <summary>
		/// Returns false with both outputs 0 when there are no points. Otherwise it returns the
		/// first and last X of the active array, which are the extremes only for ascending data.
		/// </summary>
		public override bool GetXMinMax(out double xMin, out double xMax)
		{
            xMin = 0;
            xMax = 0;

            if (XE <= 0) return false;
            if (m_pointsType == PointsType.Points)
            {
                xMin = m_aPoints[0].X;
                xMax = m_aPoints[XE - 1].X;
            }
            else
            {
                xMin = m_aPointsWithErrors[0].X;
                xMax = m_aPointsWithErrors[XE - 1].X;
            }
			return true;
		}

        #region ILevelTriggable Members

        /// <summary>
        /// Seeks first data point where data goes below or above the given trigger level.
        /// </summary>
        /// <param name="trigPosX">Triggering position is returned here. This is absolute series coordinate.</param>
        /// <param name="trigLevel">Absolute trigger level. </param>
        /// <param name="seekStartX">First X value to check from. Absolute axis units.</param>
        /// <param name="seekEndX">Last X value to check up to. Absolute axis units.</param>
        /// <param name="edge">Rising or falling edge.</param>
        /// <returns>Found succesfully or not</returns>
        public bool SeekTriggerPos(out double trigPosX, double trigLevel, double seekStartX, double seekEndX, TriggeringEdge edge)
        {
            // Scans from index 1 so each point can be compared with its predecessor. Only points
            // whose X lies within seekStartX..seekEndX can be the crossing, though the predecessor
            // may lie before seekStartX. Rising needs the predecessor below the level and the
            // current point at or above it, and any other edge value is tested as falling. The
            // point's own X is returned, not an interpolated one: Y 1,4,6 at level 5 rising yields
            // the X of the third point.
            trigPosX = 0;
            lock (m_lockDataPoints)
            {
                if (this.m_pointsType == PointsType.Points)
                {
                    for (int i = 1; i < XE; i++)
                    {
                        if (m_aPoints[i].X >= seekStartX)
                        {
                            // An X past seekEndX ends the scan, which relies on ascending X. Fewer
                            // than two points, or no crossing, give false with trigPosX 0.
                            if (m_aPoints[i].X > seekEndX)
                            {
                                break;
                            }
                            if (edge == TriggeringEdge.Rising)
                            {
                                if ((m_aPoints[i - 1].Y < trigLevel) && (m_aPoints[i].Y >= trigLevel))
                                {
                                    trigPosX = m_aPoints[i].X;
                                    return true;
                                }
                            }
                            else if ((m_aPoints[i - 1].Y > trigLevel) && (m_aPoints[i].Y <= trigLevel))
                            {
                                trigPosX = m_aPoints[i].X;
                                return true;
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 1; i < XE; i++)
                    {
                        if (m_aPointsWithErrors[i].X >= seekStartX)
                        {
                            if (m_aPointsWithErrors[i].X > seekEndX)
                            {
                                break;
                            }
                            if (edge == TriggeringEdge.Rising)
                            {
                                if ((m_aPointsWithErrors[i - 1].Y < trigLevel) && (m_aPointsWithErrors[i].Y >= trigLevel))
                                {
                                    trigPosX = m_aPointsWithErrors[i].X;
                                    return true;
                                }
                            }
                            else if ((m_aPointsWithErrors[i - 1].Y > trigLevel) && (m_aPointsWithErrors[i].Y <= trigLevel))
                            {
                                trigPosX = m_aPointsWithErrors[i].X;
                                return true;
                            }
                        }
                    }
                }

                return false;
            }
        }
        #endregion
        /// <summary>
        /// Copies the XE used X and Y values into fresh arrays and fits them. LineFit uses order 1;
        /// PolynomialFit uses m_iRegressionPolyOrder, with -1 meaning XE - 1. Any other fitting
        /// leaves the factors null. The caller holds m_lockDataPoints, and the flag is cleared at
        /// the end whichever fitting ran.
        /// </summary>
        private void CalculateRegression()
        {
            double[] xArray = new double[XE];
            double[] yArray = new double[XE];
            if (m_pointsType == PointsType.Points)
            {
                for (int i = 0; i < XE; i++)
                {
                    xArray[i] = m_aPoints[i].X;
                    yArray[i] = m_aPoints[i].Y;
                }
            }
            else
            {
                for (int i = 0; i < XE; i++)
                {
                    xArray[i] = m_aPointsWithErrors[i].X;
                    yArray[i] = m_aPointsWithErrors[i].Y;
                }
            }                        


            m_aRegressionFactors = null;
            if (m_regressionFitting == Regression.LineFit)
            {
                m_ppRegression = new global::A.LJ(xArray, yArray, 1);
                m_aRegressionFactors = m_ppRegression.J;
            }
            else if (m_regressionFitting == Regression.PolynomialFit)
            {
                int iRegression = m_iRegressionPolyOrder;
                if (m_iRegressionPolyOrder == -1)
                {
                    iRegression = XE - 1;
                }
                m_ppRegression = new global::A.LJ(xArray, yArray, iRegression);
                m_aRegressionFactors = m_ppRegression.J;
            }
            m_bRegressionPropertyChanged = false;
        }
        /// <summary>
        /// Returns regression factors.
        /// </summary>
        /// <returns>Regression factors, or null when no regression fitting is used.</returns>
        public double[] GetRegressionFactors()
        {
            // With fitting None, null comes back without any fit. Otherwise a fit runs under
            // m_lockDataPoints only while the flag is set and points exist. With XE 0, the factors
            // from the last fit, or null, are returned.
            if (m_regressionFitting == Regression.None)
            {
                return null;
            }
            if (m_bRegressionPropertyChanged && XE > 0)
            {
                lock (m_lockDataPoints)
                {
                    CalculateRegression();
                }
            }
            return m_aRegressionFactors;
        }


        /// <summary>
        /// Maps the active points into PointFloat pixel coordinates, from the visible start up to
        /// and including the first point at or past dRangeEnd. Along the way it fills m_stat's
        /// visible figures, leaves EF, AF and XF for the next call to resume from, and stores YE or
        /// ZE as the next seek guess. Null comes back when B or an axis is missing, when there are
        /// no points, or when all data lies left of the range start.
        /// </summary>
        internal override PointFloat[] CPB(double dPosX, double dRangeEnd, int iGraphSegmentWidth, int iGraphSegmentLeft, int iGraphSegmentRight, 
            int iCurrentPosIsEndOrStart, double pdblCacheXMin, int iLastCalculatedRangeStartPos, double dScreenOffset)
        {
            if (JB == null || IB == null || B == null)
            {
                return null;
            }

            if (XE < 1)
            {
                return null;
            }

            // The Y axis supplies the segment's top and height, which set the vertical pixel band.
            float fGraphSegmentTop, fGraphSegmentHeight;
            JB.GetGraphSegmentTopAndHeight(out fGraphSegmentTop, out fGraphSegmentHeight);


            double dYScalingMul = 1; //Default 1
            double dXScalingMul = 1; //Default 1

            bool bReversedX = IB.m_bReversed;
            bool bReversedY = JB.m_bReversed;

            // Horizontal pixel band: left is iGraphSegmentLeft, and right is iGraphSegmentWidth
            // minus iGraphSegmentRight, one less when X is reversed. For width 800, left 50 and
            // right 10 this gives 50, 790 (789 reversed) and a width of 740.
            double dXGraphSegmentLeft = iGraphSegmentLeft;						// In pixels
            double dXGraphSegmentRight = iGraphSegmentWidth - iGraphSegmentRight;					// In pixels
            if (bReversedX)
            {
                --dXGraphSegmentRight;
            }
            double dXGraphSegmentWidth = iGraphSegmentWidth - dXGraphSegmentLeft - iGraphSegmentRight;//In pixels

            double fMinYValue = JB.m_dMinimum;
            double fMaxYValue = JB.m_dMaximum;

            bool LogX = this.IB.m_scaleType == ScaleType.Logarithmic;
            bool LogY = this.JB.m_scaleType == ScaleType.Logarithmic;

            // ETB values of the two range ends. Only the logarithmic X branch uses them, as the
            // span that maps onto the segment width.
            double ppLogSeriesXMin = this.IB.ETB(dPosX);
            double ppLogSeriesXMax = this.IB.ETB(dRangeEnd);


            double dHeight = fGraphSegmentHeight - 1;
            // Pixels per X unit over the range: with the sizes above and X 0..100 it is 739 / 100
            // = 7.39. A zero-width range keeps the default 1 instead of dividing by zero.
            if (dRangeEnd - dPosX != 0)
            {
                dXScalingMul = (iGraphSegmentWidth - 1 - iGraphSegmentLeft - iGraphSegmentRight) / (dRangeEnd - dPosX);
            }
            // Pixels per Y unit: a 301-pixel segment over Y 0..100 gives 3. An axis whose minimum
            // equals its maximum keeps 1.
            if ((fMaxYValue - fMinYValue) != 0)
            {
                dYScalingMul = ((fGraphSegmentHeight - 1) / (fMaxYValue - fMinYValue));
            }


            int iStartAt = -1;
            PointFloat[] aPoints = null;
            #region Lock
            lock (m_lockDataPoints)
            {
                // X of the last point. The scan begins at the later of dPosX and pdblCacheXMin,
                // and if the last point lies left of that begin, nothing is visible and null is
                // returned.
                double xaxisUsed;
                if (m_pointsType == PointsType.Points)
                {
                    xaxisUsed = m_aPoints[XE - 1].X;
                }
                else
                {
                    xaxisUsed = m_aPointsWithErrors[XE - 1].X;
                }
                double hpdblGratingBegin = dPosX;
                if (pdblCacheXMin > hpdblGratingBegin)
                {
                    hpdblGratingBegin = pdblCacheXMin;
                }
                if (xaxisUsed < hpdblGratingBegin)
                {
                    return null;
                }
                // An EF of -1 means there is no resume point. A seek then runs from the later of
                // the begin and AF, guessed from ZE when iCurrentPosIsEndOrStart is 1 and from YE
                // otherwise. Any other EF resumes right after the last mapped point.
                if (EF == -1)
                {
                    if (AF > hpdblGratingBegin)
                    {
                        hpdblGratingBegin = AF;
                    }
                    int iGuessStartIndex = YE;
                    if (iCurrentPosIsEndOrStart == 1)
                    {
                        iGuessStartIndex = ZE;
                    }
                    iStartAt = SeekVisibleRangeStartPointIndex(hpdblGratingBegin, iGuessStartIndex);
                }
                else
                {
                    iStartAt = EF + 1;
                }


                //Possibility to see 1 point to left:
                iStartAt -= Math.Min(iStartAt, iLastCalculatedRangeStartPos);
                // The step back by iLastCalculatedRangeStartPos never passes index 0: a start of
                // 10 with 1 becomes 9, and a start of 0 with 1 stays 0. Only a start still
                // negative after the step ends the call with null.
                if (iStartAt < 0)
                {
                    return null;
                }
                // The start is saved as the seek guess for the same end of the range, so the next
                // seek begins near it.
                if (iCurrentPosIsEndOrStart == 1)
                {
                    ZE = iStartAt;
                }
                else
                {
                    YE = iStartAt;
                }
                m_stat.PointCount = XE;

                if (iStartAt <= XE - 1)
                {
                    if (m_pointsType == PointsType.Points)
                    {
                        m_stat.VisibleXMin = m_aPoints[iStartAt].X;
                    }
                    else
                    {
                        m_stat.VisibleXMin = m_aPointsWithErrors[iStartAt].X;
                    }
                }

                // One slot more than the points left from iStartAt is allocated, e.g. 11 for XE
                // 100 from index 90. Array.Resize at the end cuts the array to the number actually
                // mapped.
                int dataPointRangeCount = XE - iStartAt + 1;
                aPoints = new PointFloat[dataPointRangeCount];

                int iPointIndex = 0;

                // VisibleXMax starts as the last X and is lowered to the stopping point if the
                // loop breaks early.
                if (XE > 0)
                {
                    m_stat.VisibleXMax = xaxisUsed;
                    m_stat.StatDataValid = true;
                }
                else 
                {
                    m_stat.StatDataValid = false;
                }

                // These two collect the smallest and largest Y among the mapped points for
                // m_stat's visible Y range.
                double xaxisUsedMin = double.MaxValue;
                double xaxisUsedMax = double.MinValue;

                int localvispointcount = 0;
                bool bEndFound = false;
                float fScreenOffset = (float)dScreenOffset;
                double prevPointX = 0;
                float fRoundedX = 0;
                float PreviousScaleSeriesCoord = 0;

                // The stop test looks at the previous point, so the first point at or past
                // dRangeEnd is still mapped and the line can reach the right edge. With dRangeEnd
                // 50 and X ...48, 52, 55, the point at 52 is mapped and the loop stops at 55 with
                // EF on 52.
                for (int i = iStartAt; i < XE; i++)
                {
                    localvispointcount++;
                    double Y;
                    double dXValue;
                    if (m_pointsType == PointsType.Points)
                    {
                        Y = m_aPoints[i].Y;
                        dXValue = m_aPoints[i].X;
                        if (i > 0)
                            prevPointX = m_aPoints[i - 1].X;
                    }
                    else
                    {
                        Y = m_aPointsWithErrors[i].Y;
                        dXValue = m_aPointsWithErrors[i].X;
                        if (i > 0)
                            prevPointX = m_aPointsWithErrors[i - 1].X;
                    }

                    // On stopping, AF, XF and EF take the X, the unrounded coordinate and the
                    // index of the last mapped point, which form the resume state for the next
                    // call.
                    if (i > 0 && prevPointX >= dRangeEnd)
                    {
                        m_stat.VisibleXMax = prevPointX;
                        AF = prevPointX;
                        XF = PreviousScaleSeriesCoord;
                        EF = i - 1;
                        bEndFound = true;
                        break;
                    }

                    float dLogXScaleSeriesCoord;
                    // Logarithmic X: the point's ETB value is placed by its fraction between the
                    // ETB values of the range ends, spread over the segment width minus one. The
                    // distance is measured from the right edge when reversed.
                    if (LogX)
                    {
                        if (bReversedX)
                        {
                            dLogXScaleSeriesCoord = (float)(dXGraphSegmentRight - (this.IB.ETB(dXValue) - ppLogSeriesXMin) * (dXGraphSegmentWidth - 1) / (ppLogSeriesXMax - ppLogSeriesXMin));
                        }
                        else
                        {
                            dLogXScaleSeriesCoord = (float)(dXGraphSegmentLeft + (this.IB.ETB(dXValue) - ppLogSeriesXMin) * (dXGraphSegmentWidth - 1) / (ppLogSeriesXMax - ppLogSeriesXMin));
                        }
                    }
                    else if (bReversedX)
                    {
                        // Reversed linear X measures the offset from dPosX leftward from the right
                        // edge.
                        dLogXScaleSeriesCoord = (float)(dXGraphSegmentRight - (dXValue - dPosX) * dXScalingMul);
                    }
                    else
                    {
                        // Linear X: the offset from dPosX times the scale, measured from the left
                        // edge. With the figures above, X 50 lands at 50 + 50 × 7.39 = 419.5.
                        dLogXScaleSeriesCoord = (float)(dXGraphSegmentLeft + (dXValue - dPosX) * dXScalingMul);
                    }

                    // Logarithmic Y: the ETB value is placed between JB.UC and JB.TC over the
                    // height minus one. It is measured from the top when reversed and up from the
                    // bottom otherwise.
                    if (LogY)
                    {
                        if (bReversedY)
                        {
                            aPoints[iPointIndex].Y = fGraphSegmentTop + (float)((this.JB.ETB(Y) - JB.UC) * dHeight / (JB.TC - JB.UC));
                        }
                        else
                        {
                            aPoints[iPointIndex].Y = fGraphSegmentTop + fGraphSegmentHeight - 1f - (float)((this.JB.ETB(Y) - JB.UC) * dHeight / (JB.TC - JB.UC));
                        }
                    }
                    else if (bReversedY)
                    {
                        // Reversed linear Y: the double negation puts the minimum on the top row,
                        // with larger values further down.
                        aPoints[iPointIndex].Y = fGraphSegmentTop - (float)((Y - fMinYValue) * -dYScalingMul);
                    }
                    else
                    {
                        // Linear Y counts up from the bottom row, so the axis minimum sits at top
                        // + height - 1. With top 20, height 301 and scale 3, Y 25 lands at 20 +
                        // 300 - 75 = 245.
                        aPoints[iPointIndex].Y = fGraphSegmentTop + fGraphSegmentHeight - 1f - (float)((Y - fMinYValue) * dYScalingMul);
                    }

                    // Only X is rounded, after adding the screen offset, to the nearest integer
                    // with halves going away from zero: 419.5 becomes 420 and -2.5 becomes -3. Y
                    // keeps its fraction.
                    fRoundedX = dLogXScaleSeriesCoord + fScreenOffset;
                    if (fRoundedX < 0f)
                    {
                        fRoundedX = (int)(fRoundedX - 0.5);
                    }
                    else
                    {
                        fRoundedX = (int)(fRoundedX + 0.5);
                    }
                    aPoints[iPointIndex].X = fRoundedX;

                    iPointIndex++;
                    if (Y < xaxisUsedMin)
                    {
                        xaxisUsedMin = Y;
                    }
                    if (Y > xaxisUsedMax)
                    {
                        xaxisUsedMax = Y;
                    }
                    // XF later receives this unrounded coordinate, without the screen offset.
                    PreviousScaleSeriesCoord = dLogXScaleSeriesCoord;
                }
                // When the loop ran past the last point without meeting the range end, the resume
                // state points at the last point: AF gets its X and EF gets XE - 1.
                if ((XE > 0) && !bEndFound)
                {
                    AF = xaxisUsed;
                    EF = XE - 1;
                    XF = PreviousScaleSeriesCoord;
                }

                m_stat.VisibleYMax = xaxisUsedMax;
                m_stat.VisibleYMin = xaxisUsedMin;
                m_stat.VisiblePointCount = localvispointcount;
                // Cuts the array to the points written, dropping the spare slot and any unmapped
                // tail.
                Array.Resize<PointFloat>(ref aPoints, iPointIndex);
            }
            #endregion
            return aPoints;
        }
        
        
        /// <summary>
        /// Error-point counterpart of CPB with its own cache fields. It reads only
        /// m_aPointsWithErrors and applies no screen offset or rounding. Each error extent becomes
        /// a pixel length measured from the point's own coordinate.
        /// </summary>
        internal virtual SeriesErrorPoint[] CalculateErrorPointsScreenCoords(double dPosX, double dRangeEnd, int iGraphSegmentWidth, int iGraphSegmentLeft, int iGraphSegmentRight,
            int iCurrentPosIsEndOrStart, double pdblCacheXMin, int iLastCalculatedRangeStartPos)
        {
            if (JB == null || IB == null || B == null)
            {
                return null;
            }

            if (XE < 1)
            {
                return null;
            }

            float fGraphSegmentTop, fGraphSegmentHeight;
            JB.GetGraphSegmentTopAndHeight(out fGraphSegmentTop, out fGraphSegmentHeight);


            double dYScalingMul = 1; //Default 1
            double dXScalingMul = 1; //Default 1

            bool bReversedX = IB.m_bReversed;
            bool bReversedY = JB.m_bReversed;

            // Same pixel band as CPB: width 800, left 50 and right 10 again give 50, 790 and 740.
            double dXGraphSegmentRight = iGraphSegmentWidth - iGraphSegmentRight;					// In pixels
            if (bReversedX)
            {
                --dXGraphSegmentRight;
            }
            double dXGraphSegmentLeft = iGraphSegmentLeft;						// In pixels
            double dXGraphSegmentWidth = iGraphSegmentWidth - dXGraphSegmentLeft - iGraphSegmentRight;//In pixels

            double fMinYValue = JB.m_dMinimum;
            double fMaxYValue = JB.m_dMaximum;

            bool LogY = this.JB.m_scaleType == ScaleType.Logarithmic;
            bool LogX = this.IB.m_scaleType == ScaleType.Logarithmic;

            double ppLogSeriesXMin = this.IB.ETB(dPosX);
            double ppLogSeriesXMax = this.IB.ETB(dRangeEnd);

            if (dRangeEnd - dPosX != 0)
            {
                dXScalingMul = (iGraphSegmentWidth - 1 - iGraphSegmentLeft - iGraphSegmentRight) / (dRangeEnd - dPosX);
            }
            if ((fMaxYValue - fMinYValue) != 0)
            {
                dYScalingMul = ((fGraphSegmentHeight - 1) / (fMaxYValue - fMinYValue));
            }


            int iStartAt = -1;
            SeriesErrorPoint[] aPoints = null;
            #region Lock
            lock (m_lockDataPoints)
            {
                double hpdblGratingBegin = dPosX;
                if (pdblCacheXMin > hpdblGratingBegin)
                {
                    hpdblGratingBegin = pdblCacheXMin;
                }
                // Returns null when the last error point lies left of the later of dPosX and
                // pdblCacheXMin.
                if (m_aPointsWithErrors[XE - 1].X < hpdblGratingBegin)
                {
                    return null;
                }
                // An index of -1 forces a seek from the later of the begin and m_dErrorCacheXMin,
                // using the guess field that matches iCurrentPosIsEndOrStart. Any other value
                // resumes after the last mapped error point.
                if (m_iErrorLastCalculatedIndex == -1)
                {
                    if (m_dErrorCacheXMin > hpdblGratingBegin)
                    {
                        hpdblGratingBegin = m_dErrorCacheXMin;
                    }
                    int iGuessStartIndex = m_iErrorRangeStartIndex;
                    if (iCurrentPosIsEndOrStart == 1)
                    {
                        iGuessStartIndex = m_iErrorRangeStartIndexAtEnd;
                    }
                    iStartAt = SeekVisibleRangeStartPointIndex(hpdblGratingBegin, iGuessStartIndex);
                }
                else
                {
                    iStartAt = m_iErrorLastCalculatedIndex + 1;
                }


                //Possibility to see 1 point to left:
                iStartAt -= Math.Min(iStartAt, iLastCalculatedRangeStartPos);
                // Same step back as CPB, never past index 0; a start still negative ends the call
                // with null.
                if (iStartAt < 0)
                {
                    return null;
                }
                // The start becomes the next seek guess for whichever end of the range is being
                // drawn.
                if (iCurrentPosIsEndOrStart == 1)
                {
                    m_iErrorRangeStartIndexAtEnd = iStartAt;
                }
                else
                {
                    m_iErrorRangeStartIndex = iStartAt;
                }
                m_stat.PointCount = XE;

                if (iStartAt <= XE - 1)
                {
                    m_stat.VisibleXMin = m_aPointsWithErrors[iStartAt].X;
                }

                // One spare slot, as in CPB, trimmed by Array.Resize at the end.
                int dataPointRangeCount = XE - iStartAt + 1;
                aPoints = new SeriesErrorPoint[dataPointRangeCount];

                int iPointIndex = 0;

                if (XE > 0)
                {
                    m_stat.VisibleXMax = m_aPointsWithErrors[XE - 1].X;
                    m_stat.StatDataValid = true;
                }
                else
                {
                    m_stat.StatDataValid = false;
                }

                float dLogXScaleSeriesCoord = 0;
                double xaxisUsedMin = double.MaxValue;
                double xaxisUsedMax = double.MinValue;
                int localvispointcount = 0;
                bool bEndFound = false;

                // Unlike CPB, the stop test here is strict: a predecessor exactly at dRangeEnd
                // does not stop the loop, and the loop ends only after a point strictly beyond it
                // has been mapped.
                for (int i = iStartAt; i < XE; i++)
                {
                    localvispointcount++;
                    double Y = m_aPointsWithErrors[i].Y;

                    // On stopping, m_dErrorCacheXMin and m_iErrorLastCalculatedIndex take the X
                    // and the index of the last mapped point.
                    if (i > 0 && m_aPointsWithErrors[i - 1].X > dRangeEnd)
                    {
                        m_stat.VisibleXMax = m_aPointsWithErrors[i - 1].X;
                        m_dErrorCacheXMin = m_aPointsWithErrors[i - 1].X;
                        m_iErrorLastCalculatedIndex = i - 1;
                        bEndFound = true;
                        break;
                    }

                    if (LogX)
                    {
                        if (bReversedX)
                        {
                            dLogXScaleSeriesCoord = (float)(dXGraphSegmentRight - (IB.ETB(m_aPointsWithErrors[i].X) - ppLogSeriesXMin) * (dXGraphSegmentWidth - 1) / (ppLogSeriesXMax - ppLogSeriesXMin));
                            // ErrorXMinus becomes the pixel distance from the point to X minus its
                            // error, and ErrorXPlus the distance from the point to X plus its
                            // error, both on the log scale. On this reversed axis both come out
                            // negative for positive errors, while the non-reversed branch gives
                            // positive lengths.
                            aPoints[iPointIndex].ErrorXMinus = dLogXScaleSeriesCoord - (float)(dXGraphSegmentRight - (IB.ETB(m_aPointsWithErrors[i].X - m_aPointsWithErrors[i].ErrorXMinus) - ppLogSeriesXMin) * (dXGraphSegmentWidth - 1) / (ppLogSeriesXMax - ppLogSeriesXMin));
                            aPoints[iPointIndex].ErrorXPlus = (float)(dXGraphSegmentRight - (IB.ETB(m_aPointsWithErrors[i].X + m_aPointsWithErrors[i].ErrorXPlus) - ppLogSeriesXMin) * (dXGraphSegmentWidth - 1) / (ppLogSeriesXMax - ppLogSeriesXMin)) - dLogXScaleSeriesCoord;
                        }
                        else
                        {
                            dLogXScaleSeriesCoord = (float)(dXGraphSegmentLeft + (IB.ETB(m_aPointsWithErrors[i].X) - ppLogSeriesXMin) * (dXGraphSegmentWidth - 1) / (ppLogSeriesXMax - ppLogSeriesXMin));
                            aPoints[iPointIndex].ErrorXMinus = dLogXScaleSeriesCoord - (float)(dXGraphSegmentLeft + (IB.ETB(m_aPointsWithErrors[i].X - m_aPointsWithErrors[i].ErrorXMinus) - ppLogSeriesXMin) * (dXGraphSegmentWidth - 1) / (ppLogSeriesXMax - ppLogSeriesXMin));
                            aPoints[iPointIndex].ErrorXPlus = (float)(dXGraphSegmentLeft + (IB.ETB(m_aPointsWithErrors[i].X + m_aPointsWithErrors[i].ErrorXPlus) - ppLogSeriesXMin) * (dXGraphSegmentWidth - 1) / (ppLogSeriesXMax - ppLogSeriesXMin)) - dLogXScaleSeriesCoord;
                        }
                    }
                    else if (bReversedX)
                    {
                        dLogXScaleSeriesCoord = (float)(dXGraphSegmentRight - (m_aPointsWithErrors[i].X - dPosX) * dXScalingMul);
                        // Linear X errors are scaled lengths: an ErrorXMinus of 2 at 7.39 pixels
                        // per unit gives 14.78, or -14.78 on a reversed axis.
                        aPoints[iPointIndex].ErrorXMinus = (float)(m_aPointsWithErrors[i].ErrorXMinus * -dXScalingMul);
                        aPoints[iPointIndex].ErrorXPlus = (float)(m_aPointsWithErrors[i].ErrorXPlus * -dXScalingMul);
                    }
                    else
                    {
                        dLogXScaleSeriesCoord = (float)(dXGraphSegmentLeft + (m_aPointsWithErrors[i].X - dPosX) * dXScalingMul);
                        aPoints[iPointIndex].ErrorXMinus = (float)(m_aPointsWithErrors[i].ErrorXMinus * dXScalingMul);
                        aPoints[iPointIndex].ErrorXPlus = (float)(m_aPointsWithErrors[i].ErrorXPlus * dXScalingMul);
                    }

                    if (LogY)
                    {
                        if (bReversedY)
                        {
                            // Log Y: ErrorYMinus is the pixel of Y minus its error less the pixel
                            // of Y, and ErrorYPlus is the pixel of Y less that of Y plus its
                            // error. On this reversed axis both are negative for positive errors.
                            aPoints[iPointIndex].Y = fGraphSegmentTop + (float)((JB.ETB(Y) - JB.UC) * (fGraphSegmentHeight - 1d) / (JB.TC - JB.UC));
                            aPoints[iPointIndex].ErrorYMinus = fGraphSegmentTop + (float)((JB.ETB(Y - m_aPointsWithErrors[i].ErrorYMinus) - JB.UC) * (fGraphSegmentHeight - 1d) / (JB.TC - JB.UC)) - aPoints[iPointIndex].Y;
                            aPoints[iPointIndex].ErrorYPlus = aPoints[iPointIndex].Y - (fGraphSegmentTop + (float)((JB.ETB(Y + m_aPointsWithErrors[i].ErrorYPlus) - JB.UC) * (fGraphSegmentHeight - 1d) / (JB.TC - JB.UC)));
                        }
                        else
                        {
                            // With the bottom-up placement of the non-reversed axis, the same two
                            // differences come out positive for positive errors.
                            aPoints[iPointIndex].Y = fGraphSegmentTop + fGraphSegmentHeight - 1f - (float)((JB.ETB(Y) - JB.UC) * (fGraphSegmentHeight - 1d) / (JB.TC - JB.UC));
                            aPoints[iPointIndex].ErrorYMinus = fGraphSegmentTop + fGraphSegmentHeight - 1f - (float)((JB.ETB(Y - m_aPointsWithErrors[i].ErrorYMinus) - JB.UC) * (fGraphSegmentHeight - 1d) / (JB.TC - JB.UC)) - aPoints[iPointIndex].Y;
                            aPoints[iPointIndex].ErrorYPlus = aPoints[iPointIndex].Y - (fGraphSegmentTop + fGraphSegmentHeight - 1f - (float)((JB.ETB(Y + m_aPointsWithErrors[i].ErrorYPlus) - JB.UC) * (fGraphSegmentHeight - 1d) / (JB.TC - JB.UC)));
                        }
                    }
                    else if (bReversedY)
                    {
                        aPoints[iPointIndex].Y = fGraphSegmentTop - (float)((Y - fMinYValue) * -dYScalingMul);
                        // Linear Y errors use the same scale, negated on a reversed axis: an
                        // ErrorYPlus of 2 at 3 pixels per unit gives 6, or -6 reversed.
                        aPoints[iPointIndex].ErrorYMinus = m_aPointsWithErrors[i].ErrorYMinus * -dYScalingMul;
                        aPoints[iPointIndex].ErrorYPlus = m_aPointsWithErrors[i].ErrorYPlus * -dYScalingMul;
                    }
                    else
                    {
                        aPoints[iPointIndex].Y = fGraphSegmentTop + fGraphSegmentHeight - 1f - (float)((Y - fMinYValue) * dYScalingMul);
                        aPoints[iPointIndex].ErrorYMinus = m_aPointsWithErrors[i].ErrorYMinus * dYScalingMul;
                        aPoints[iPointIndex].ErrorYPlus = m_aPointsWithErrors[i].ErrorYPlus * dYScalingMul;
                    }
                    // X is stored without rounding or screen offset.
                    aPoints[iPointIndex].X = dLogXScaleSeriesCoord;

                    iPointIndex++;
                    if (Y < xaxisUsedMin)
                    {
                        xaxisUsedMin = Y;
                    }
                    if (Y > xaxisUsedMax)
                    {
                        xaxisUsedMax = Y;
                    }
                }
                // Reaching the end of the data leaves the cache on the last error point.
                if ((XE > 0) && !bEndFound)
                {
                    m_dErrorCacheXMin = m_aPointsWithErrors[XE - 1].X;
                    m_iErrorLastCalculatedIndex = XE - 1;
                }

                m_stat.VisibleYMax = xaxisUsedMax;
                m_stat.VisibleYMin = xaxisUsedMin;
                m_stat.VisiblePointCount = localvispointcount;
                Array.Resize<SeriesErrorPoint>(ref aPoints, iPointIndex);
            }
            #endregion
            return aPoints;
        }



        /// <summary>
        /// After the base reset, the error-point cache returns to its start state: start indexes 0,
        /// last index -1 and cache X 0. The error-bar lists are emptied and the fit is marked for
        /// recomputation.
        /// </summary>
        internal override void XOB()
        {
            base.XOB();
            m_iErrorRangeStartIndex = 0;
            m_iErrorRangeStartIndexAtEnd = 0;
            m_iErrorLastCalculatedIndex = -1;
            m_dErrorCacheXMin = 0;
            m_dErrorCacheXMax = double.MinValue;

            if (m_errorBarDrawData1 != null) m_errorBarDrawData1.Clear();
            if (m_errorBarDrawData2 != null) m_errorBarDrawData2.Clear();
            if (m_errorBarDrawData3 != null) m_errorBarDrawData3.Clear();
            if (m_errorBarDrawData4 != null) m_errorBarDrawData4.Clear();
            
            m_bRegressionPropertyChanged = true;
        }

        public override bool GetMinMaxFromXRange(out double yMin, out double yMax, double xRangeMin, double xRangeMax, bool ignoreZeros)
        {
            // A seek result of -1 (no data at or after xRangeMin) moves the scan start past the
            // last point, so nothing is scanned. With no qualifying point false is returned and the
            // outputs stay at double.MaxValue and double.MinValue.
            int seekIndex = SeekVisibleRangeStartPointIndex(xRangeMin, 0);
            if (seekIndex < 0) seekIndex = XE;
            double tmpYMin = double.MaxValue;
            double tmpYMax = double.MinValue;
            double tmpVal;
            // The loop stops at the first X above xRangeMax, and with ignoreZeros, Y values
            // exactly 0 are skipped. For X 0..4, Y 3,0,7,1,9 and range 1..3 with zeros ignored,
            // the scan starts at index 1, skips the 0, and returns min 1 and max 7.
            if (m_pointsType == PointsType.Points)
            {
                for (int p = seekIndex; p < XE; p++)
                {
                    if (m_aPoints[p].X > xRangeMax) break;
                    tmpVal = m_aPoints[p].Y;
                    if (ignoreZeros)
                    {
                        if (tmpVal == 0) continue;
                    }
                    if (tmpVal > tmpYMax)
                        tmpYMax = tmpVal;
                    if (tmpVal < tmpYMin)
                        tmpYMin = tmpVal;
                }				
            }
            else
            {
                for (int p = seekIndex; p < XE; p++)
                {
                    if (m_aPointsWithErrors[p].X > xRangeMax) break;
                    tmpVal = m_aPointsWithErrors[p].Y;
                    if (ignoreZeros)
                    {
                        if (tmpVal == 0) continue;
                    }
                    if (tmpVal > tmpYMax)
                        tmpYMax = tmpVal;
                    if (tmpVal < tmpYMin)
                        tmpYMin = tmpVal;
                }				
            }
            yMin = tmpYMin;
            yMax = tmpYMax;
            return tmpYMin <= tmpYMax;
        }

        /// <summary>
        /// Gathers every item of the non-null draw-data lists into one list and asks LF.CB for a
        /// coordinate from each. The smallest coordinate is kept for a normal axis and the largest
        /// for a reversed one. False is returned when no item gave a coordinate, with edgeCoord
        /// left at float.MaxValue or float.MinValue.
        /// </summary>
        internal bool GetDrawDataEdgeCoord(AxisX xAxis, out float edgeCoord)
        {
            bool bNotReversed = !(xAxis.m_bReversed);
            float fMin = float.MaxValue;
            float fMax = float.MinValue;
            float fCoord;
            List<global::A.XI> drawData = new List<global::A.XI>();
            if (OF != null) drawData.AddRange(OF);
            if (PF != null) drawData.AddRange(PF);
            if (SF != null) drawData.AddRange(SF);
            if (TF != null) drawData.AddRange(TF);
            if (m_errorBarDrawData1 != null) drawData.AddRange(m_errorBarDrawData1);
            if (m_errorBarDrawData2 != null) drawData.AddRange(m_errorBarDrawData2);
            if (m_errorBarDrawData3 != null) drawData.AddRange(m_errorBarDrawData3);
            if (m_errorBarDrawData4 != null) drawData.AddRange(m_errorBarDrawData4);
            foreach (global::A.XI item in drawData)
            {
                if (global::A.LF.CB(item, out fCoord))
                {
                    if (bNotReversed && fCoord < fMin) fMin = fCoord;
                    else if (!bNotReversed && fCoord > fMax) fMax = fCoord;
                }
            }
            if (bNotReversed)
            {
                edgeCoord = fMin;
                return edgeCoord < float.MaxValue;
            }
            else
            {
                edgeCoord = fMax;
                return edgeCoord > float.MinValue;
            }
        }
       
        /// <summary>
        /// Solves the nearest data point by screen coordinates.
        /// </summary>
        /// <param name="xCoordinate">X coordinate.</param>
        /// <param name="yCoordinate">Y coordinate.</param>
        /// <param name="nearestPointXValue">X value of the nearest point.</param>
        /// <param name="nearestPointYValue">Y value of the nearest point.</param>
        /// <param name="nearestIndex">Index of the nearest point.</param>
        /// <returns>True if a point was found.</returns>
        public bool SolveNearestDataPointByCoord(int xCoordinate, int yCoordinate,
         out double nearestPointXValue, out double nearestPointYValue, out int nearestIndex)
        {
            // The outputs start as index -1 and zeros, and they stay that way when either axis is
            // missing or a pixel cannot be converted to an axis value. Otherwise the converted
            // values go to CWB together with both arrays and the current PointsType.
            nearestIndex = -1;
            nearestPointXValue = 0;
            nearestPointYValue = 0;

            if (IB == null || JB == null) return false;

            double tmpX = 0;
            bool okX = IB.CoordToValue(xCoordinate, out tmpX, false);
            double tmpY = 0;
            bool okY = JB.CoordToValue(yCoordinate, out tmpY);
            if (!okX || !okY) return false;

            return CWB(tmpX, tmpY, out nearestPointXValue, out nearestPointYValue, out nearestIndex, this.m_pointsType, m_aPoints, m_aPointsWithErrors);
        }
        /// <summary>
        /// Solves the nearest data point by axis values.
        /// </summary>
        /// <param name="xValue">X value.</param>
        /// <param name="yValue">Y value.</param>
        /// <param name="nearestPointXValue">X value of the nearest point.</param>
        /// <param name="nearestPointYValue">Y value of the nearest point.</param>
        /// <param name="nearestIndex">Index of the nearest point.</param>
        /// <returns>True if a point was found.</returns>
        public bool SolveNearestDataPointByValue(double xValue, double yValue,
         out double nearestPointXValue, out double nearestPointYValue, out int nearestIndex)
        {
            // Skips the pixel conversion and passes the values straight to CWB, with both arrays
            // and the current PointsType.
            return CWB(xValue, yValue, out nearestPointXValue, out nearestPointYValue, out nearestIndex, this.m_pointsType, m_aPoints, m_aPointsWithErrors);
        }

        /// <summary>
        /// Calculates the line series value at a given X.
        /// </summary>
        /// <param name="x">pointX</param>
        /// <returns>Result</returns>
        public LineSeriesValueSolveResult SolveYValueAtXValue(double x)
        {
            // Binary search over the active array. An exact X hit reports the Y span of all points
            // sharing that X; otherwise the search narrows to two neighbours and Y is interpolated
            // on the segment around x. With X 0,10,20,30, Y 0,100,50,50 and x 14, it settles on
            // indexes 1 and 2, gives Y = 100 + 0.4 × (-50) = 80, and reports nearest index 1.
            LineSeriesValueSolveResult fResult = new LineSeriesValueSolveResult();

            // With no points, the status is NoPointsFound and no other field is filled.
            if (XE < 1)
            {
                fResult.SolveStatus = LineSeriesSolveStatus.NoPointsFound;
                return fResult;
            }

            fResult.SolveStatus = LineSeriesSolveStatus.OK;

            lock (m_lockDataPoints)
            {
                int iSegLeft = 0;
                int iSegRight = XE - 1;

                double fTmpX = 0;


                // Each pass narrows the range between iSegLeft and iSegRight; the loop ends only
                // through one of the returns below.
                while (true)
                {
                    int iSegMid = (iSegLeft + iSegRight) / 2;

                    if (m_pointsType == PointsType.ErrorPoints)
                    {
                        fTmpX = m_aPointsWithErrors[iSegMid].X;
                    }
                    else
                    {
                        fTmpX = m_aPoints[iSegMid].X;
                    }


                    // Exact match: NearestX is x itself, and SolveYRangeAtIndex widens YMin and
                    // YMax over the neighbours with the same X.
                    if (fTmpX == x)
                    {
                        fResult.NearestX = fTmpX;
                        fResult.NearestDataPointIndex = iSegMid;
                        SolveYRangeAtIndex(iSegMid, ref fResult);
                        return fResult;
                    }
                    else if (iSegMid == iSegLeft)
                    {
                        // Reached once the range is one or two points wide, which is when the
                        // middle equals the left bound.
                        double fX0 = 0;
                        double fY0 = 0;
                        double fX1 = 0;
                        double fY1 = 0;

                        // With two points left, an exact match on the right point returns its Y
                        // directly. Otherwise the closer of the two becomes iSegMid; for x 35 over
                        // X 20 and 30, that is the right one.
                        if (iSegLeft + 1 == iSegRight)
                        {
                            double fX00;
                            double fX11;

                            if (m_pointsType == PointsType.ErrorPoints)
                            {
                                fX00 = m_aPointsWithErrors[iSegRight].X;
                                fX11 = m_aPointsWithErrors[iSegMid].X;
                            }
                            else
                            {
                                fX00 = m_aPoints[iSegRight].X;
                                fX11 = m_aPoints[iSegMid].X;
                            }

                            if (fX00 == x)
                            {
                                fResult.NearestX = x;
                                fResult.NearestDataPointIndex = iSegRight;

                                if (m_pointsType == PointsType.ErrorPoints)
                                {
                                    fResult.YMin = fResult.YMax = m_aPointsWithErrors[iSegRight].Y;
                                }
                                else
                                {
                                    fResult.YMin = fResult.YMax = m_aPoints[iSegRight].Y;
                                }

                                return fResult;
                            }
                            
                            if (Math.Abs(fX00 - x) < Math.Abs(fX11 - x))
                            {
                                iSegMid = iSegRight;
                            }
                        }

                        // Interpolation uses iSegMid and the next point when iSegMid lies left of
                        // x, or the previous point and iSegMid otherwise. The nearest index is the
                        // closer point of the pair, with ties going to the right one.
                        int iLastSegIndex = XE - 1;
                        if (m_pointsType == PointsType.ErrorPoints)
                        {
                            // Find the two adjacent points iSegMid and iSegMid + 1
                            // and calculate the Y at X using the line formed by those two points.
                            if (m_aPointsWithErrors[iSegMid].X < x)
                            {
                                fX0 = m_aPointsWithErrors[iSegMid].X;
                                fY0 = m_aPointsWithErrors[iSegMid].Y;
                                if (iSegMid < iLastSegIndex)
                                {
                                    fX1 = m_aPointsWithErrors[iSegMid + 1].X;
                                    fY1 = m_aPointsWithErrors[iSegMid + 1].Y;
                                    fResult = InterpolateYAtX(x, fResult, fX0, fY0, fX1, fY1);

                                    if (Math.Abs(fX0 - x) < Math.Abs(fX1 - x))
                                    {
                                        fResult.NearestDataPointIndex = iSegMid;
                                    }
                                    else
                                    {
                                        fResult.NearestDataPointIndex = iSegMid + 1;
                                    }

                                    return fResult;
                                }
                                else
                                {
                                    // In ErrorPoints mode, an x beyond either end returns that end
                                    // point itself with its Y.
                                    fResult.NearestX = m_aPointsWithErrors[iLastSegIndex].X;
                                    fResult.YMin = fResult.YMax = m_aPointsWithErrors[iLastSegIndex].Y;
                                    fResult.NearestDataPointIndex = iLastSegIndex;
                                    return fResult;
                                }
                            }
                            else if (0 < iSegMid)
                            {
                                fX0 = m_aPointsWithErrors[iSegMid - 1].X;
                                fY0 = m_aPointsWithErrors[iSegMid - 1].Y;
                                fX1 = m_aPointsWithErrors[iSegMid].X;
                                fY1 = m_aPointsWithErrors[iSegMid].Y;
                                fResult = InterpolateYAtX(x, fResult, fX0, fY0, fX1, fY1);
                                if (Math.Abs(fX0 - x) < Math.Abs(fX1 - x))
                                {
                                    fResult.NearestDataPointIndex = iSegMid - 1;
                                }
                                else
                                {
                                    fResult.NearestDataPointIndex = iSegMid;
                                }

                                return fResult;
                            }
                            else
                            {
                                fResult.NearestX = m_aPointsWithErrors[0].X;
                                fResult.YMin = fResult.YMax = m_aPointsWithErrors[0].Y;
                                fResult.NearestDataPointIndex = 0;
                                return fResult;
                            }
                        }
                        else
                        {
                            // Find the two adjacent points iSegMid and iSegMid + 1
                            // and calculate the Y at X using the line formed by those two points.
                            if (m_aPoints[iSegMid].X < x)
                            {
                                fX0 = m_aPoints[iSegMid].X;
                                fY0 = m_aPoints[iSegMid].Y;
                                if (iSegMid < iLastSegIndex)
                                {
                                    fX1 = m_aPoints[iSegMid + 1].X;
                                    fY1 = m_aPoints[iSegMid + 1].Y;
                                    fResult = InterpolateYAtX(x, fResult, fX0, fY0, fX1, fY1);

                                    if (Math.Abs(fX0 - x) < Math.Abs(fX1 - x))
                                    {
                                        fResult.NearestDataPointIndex = iSegMid;
                                    }
                                    else
                                    {
                                        fResult.NearestDataPointIndex = iSegMid + 1;
                                    }

                                    return fResult;
                                }
                                else
                                {
                                    // In Points mode, the same out-of-range cases return NaN with
                                    // NoPointsFound instead, e.g. x 35 over X 0..30. Single-point
                                    // data whose X differs from x also ends up in one of these
                                    // branches.
                                    fResult.NearestX = double.NaN;
                                    fResult.SolveStatus = LineSeriesSolveStatus.NoPointsFound;
                                    return fResult;
                                }
                            }
                            else if (0 < iSegMid)
                            {
                                fX0 = m_aPoints[iSegMid - 1].X;
                                fY0 = m_aPoints[iSegMid - 1].Y;
                                fX1 = m_aPoints[iSegMid].X;
                                fY1 = m_aPoints[iSegMid].Y;
                                fResult = InterpolateYAtX(x, fResult, fX0, fY0, fX1, fY1);
                                if (Math.Abs(fX0 - x) < Math.Abs(fX1 - x))
                                {
                                    fResult.NearestDataPointIndex = iSegMid - 1;
                                }
                                else
                                {
                                    fResult.NearestDataPointIndex = iSegMid;
                                }

                                return fResult;
                            }
                            else
                            {
                                fResult.NearestX = double.NaN;
                                fResult.SolveStatus = LineSeriesSolveStatus.NoPointsFound;
                                return fResult;
                            }
                        }
                    }
                    else
                    {
                        // Moves whichever bound lies on the wrong side of x to the middle, which
                        // stays within the bounds.
                        if (fTmpX < x)
                        {
                            iSegLeft = iSegMid;

                        }
                        else if (x < fTmpX)
                        {
                            iSegRight = iSegMid;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Straight-line value at x between (x0, y0) and (x1, y1); YMin and YMax both get it, and
        /// NearestX is x. Equal X values give the average of the two Ys, e.g. 100 and 50 give 75.
        /// </summary>
        private static LineSeriesValueSolveResult InterpolateYAtX(double x, LineSeriesValueSolveResult result, double x0, double y0, double x1, double y1)
        {
            double dx = x1 - x0;
            double dy = y1 - y0;
            result.NearestX = x;
            if (dx != 0)
            {
                result.YMin = result.YMax = y0 + ((x - x0) / dx) * dy;
            }
            else
            {
                result.YMin = result.YMax = y0 + dy / 2;
            }
            return result;
        }

        /// <summary>
        /// Walks left from index, then right from index + 1, while X equals that of index, so YMin
        /// and YMax span the whole run of equal X. X 5,5,5 with Y 2,8,4 gives 2 and 8.
        /// </summary>
        private void SolveYRangeAtIndex(int index, ref LineSeriesValueSolveResult result)
        {
            if (m_pointsType == PointsType.ErrorPoints)
            {
                double x = m_aPointsWithErrors[index].X;
                result.YMax = double.MinValue;
                result.YMin = double.MaxValue;
                for (int i = index; 0 <= i && m_aPointsWithErrors[i].X == x; i--)
                {
                    if (result.YMax < m_aPointsWithErrors[i].Y) result.YMax = m_aPointsWithErrors[i].Y;
                    if (m_aPointsWithErrors[i].Y < result.YMin) result.YMin = m_aPointsWithErrors[i].Y;
                }
                for (int i = index + 1; i < XE && m_aPointsWithErrors[i].X == x; i++)
                {
                    if (result.YMax < m_aPointsWithErrors[i].Y) result.YMax = m_aPointsWithErrors[i].Y;
                    if (m_aPointsWithErrors[i].Y < result.YMin) result.YMin = m_aPointsWithErrors[i].Y;
                }
            }
            else
            {
                double x = m_aPoints[index].X;
                result.YMax = double.MinValue;
                result.YMin = double.MaxValue;
                for (int i = index; 0 <= i && m_aPoints[i].X == x; i--)
                {
                    if (result.YMax < m_aPoints[i].Y) result.YMax = m_aPoints[i].Y;
                    if (m_aPoints[i].Y < result.YMin) result.YMin = m_aPoints[i].Y;
                }
                for (int i = index + 1; i < XE && m_aPoints[i].X == x; i++)
                {
                    if (result.YMax < m_aPoints[i].Y) result.YMax = m_aPoints[i].Y;
                    if (m_aPoints[i].Y < result.YMin) result.YMin = m_aPoints[i].Y;
                }
            }
        }


        #region Serialization

        /// <summary>
        /// Method invoked by binary deserialization mechanism.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized()]
        protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            // Binary deserialization skips field initializers, so the NonSerialized lists are null
            // here and are rebuilt before anything uses them. Missing error-bar settings are
            // recreated the same way.
            if (m_errorBarDrawData1 == null) m_errorBarDrawData1 = new List<global::A.XI>();
            if (m_errorBarDrawData2 == null) m_errorBarDrawData2 = new List<global::A.XI>();
            if (m_errorBarDrawData3 == null) m_errorBarDrawData3 = new List<global::A.XI>();
            if (m_errorBarDrawData4 == null) m_errorBarDrawData4 = new List<global::A.XI>();

            if (m_errorBarSettings == null)
            {
                CreateErrorBarSettings();
            }


            // Points that came from the designer randomizer are cleared and the marker is reset,
            // so they do not return as data. base.OnDeserialized runs last, after these fields are
            // rebuilt.
            if(m_bPointsCreatedByDesignerRandomizer)
            {
                Clear();
                m_bPointsCreatedByDesignerRandomizer = false;
            }

            base.OnDeserialized(context);
        }
        #endregion

        #region Save / Load CSV

        /// <summary>
        /// Loads data points from CSV file.
        /// </summary>
        /// <param name="fileName">CSV file name</param>
        /// <param name="separator">Separator.</param>
        /// <returns>TRUE if succeeded; otherwise FALSE.</returns>
        public override bool LoadFromCSV(string fileName, SeparatorCSV separator)
        {
            // A missing file gives false at once. The first line is skipped as a header, and each
            // following line is split on the separator character from ChartTools.M. Each line must
            // give two fields, or two or six for ErrorPoints. The first line that does not fit
            // stops the load, nothing is assigned, and the old data stays.
            if (!File.Exists(fileName)) return false;
            bool succeeded = true;
            try
            {
                using (StreamReader file = new StreamReader(fileName))
                {
                    char charOne, charTwo;
                    ChartTools.M(separator, out charOne, out charTwo);


                    string line = file.ReadLine();
                    line = file.ReadLine();
                    if (m_pointsType == PointsType.Points)
                    {
                        // The full list is assigned through Points, which runs PointsChanged and
                        // replaces the data. A header-only or empty file yields an empty array and
                        // still returns true.
                        List<SeriesPoint> tmpList = new List<SeriesPoint>();
                        while (line != null)
                        {
                            string[] parts = line.Split(new char[] { charOne });
                            if (parts.Length != 2)
                            {
                                succeeded = false;
                                break;
                            }
                            SeriesPoint tmpPoint = new SeriesPoint();
                            tmpPoint.X = TVB(parts[0]);
                            tmpPoint.Y = TVB(parts[1]);
                            tmpList.Add(tmpPoint);

                            line = file.ReadLine();
                        }
                        if (succeeded)
                        {
                            this.Points = tmpList.ToArray();
                        }
                    }
                    else if (m_pointsType == PointsType.ErrorPoints)
                    {
                        List<SeriesErrorPoint> tmpList = new List<SeriesErrorPoint>();
                        while (line != null)
                        {
                            string[] parts = line.Split(new char[] { charOne });
                            if (parts.Length != 2 && parts.Length != 6)
                            {
                                succeeded = false;
                                break;
                            }
                            SeriesErrorPoint tmpPoint = new SeriesErrorPoint();
                            tmpPoint.X = TVB(parts[0]);
                            tmpPoint.Y = TVB(parts[1]);
                            // With only two fields, the four error values keep their defaults.
                            if (parts.Length == 6)
                            {
                                tmpPoint.ErrorXMinus = TVB(parts[2]);
                                tmpPoint.ErrorXPlus = TVB(parts[3]);
                                tmpPoint.ErrorYMinus = TVB(parts[4]);
                                tmpPoint.ErrorYPlus = TVB(parts[5]);
                            }
                            tmpList.Add(tmpPoint);

                            line = file.ReadLine();
                        }
                        if (succeeded)
                        {
                            this.PointsWithErrors = tmpList.ToArray();
                        }
                    }
                    else
                    {
                        succeeded = false;
                    }
                }
            }
            catch
            {
                // Any exception while reading, parsing or assigning makes the result false.
                succeeded = false;
            }

            return succeeded;
        }

        /// <summary>
		/// Saves data points to CSV file.
		/// </summary>
		/// <param name="fileName">CSV file name</param>
        /// <param name="separator">Separator.</param>
		/// <returns>TRUE if succeeded; otherwise FALSE.</returns>
        public override bool SaveToCSV(string fileName, SeparatorCSV separator)
		{
			// Any existing file is deleted first, so a later failure leaves no file or a partial
			// one. There is no catch here, so I/O errors reach the caller. One header line goes
			// out, then XE rows with two fields each for Points or six for ErrorPoints, with
			// numbers formatted by ChartTools.O using the second separator character.
			if (File.Exists(fileName)) File.Delete(fileName);
			bool succeeded = false;
			using (StreamWriter writer = File.CreateText(fileName))
			{
                if (m_aPoints != null && m_pointsType == PointsType.Points)
                {
                    SeriesPoint point;
                    char charOne, charTwo;
                    ChartTools.M(separator, out charOne, out charTwo);
                    writer.WriteLine(global::A.DK.B(1376) + charOne + global::A.DK.B(1379));
                    string s;
                    for (int i = 0; i < XE; i++)
                    {
                        point = m_aPoints[i];
                        s = String.Format(global::A.DK.B(5620) + charOne + global::A.DK.B(5627), ChartTools.O(point.X, charTwo), ChartTools.O(point.Y, charTwo));
                        writer.WriteLine(s);
                    }
                }
                else if (m_aPointsWithErrors != null && m_pointsType == PointsType.ErrorPoints)
                {
                    SeriesErrorPoint point;
                    char charOne, charTwo;
                    ChartTools.M(separator, out charOne, out charTwo);
                    writer.WriteLine(global::A.DK.B(1376) + charOne + global::A.DK.B(1379) + charOne + global::A.DK.B(17132) + charOne + global::A.DK.B(17155) + charOne + global::A.DK.B(17176) + charOne + global::A.DK.B(17199));
                    string s;
                    for (int i = 0; i < XE; i++)
                    {
                        point = m_aPointsWithErrors[i];
                        string format = global::A.DK.B(5620) + charOne + global::A.DK.B(5627) + charOne + global::A.DK.B(5634) + charOne + global::A.DK.B(5641) + charOne + global::A.DK.B(12465) + charOne + global::A.DK.B(12472);
                        s = String.Format(format, ChartTools.O(point.X, charTwo), ChartTools.O(point.Y, charTwo), ChartTools.O(point.ErrorXMinus, charTwo), ChartTools.O(point.ErrorXPlus, charTwo), ChartTools.O(point.ErrorYMinus, charTwo), ChartTools.O(point.ErrorYPlus, charTwo));
                        writer.WriteLine(s);
                    }
                }

                // The result becomes true once the writing block finishes without an exception,
                // whichever branch ran.
                succeeded = true;
			}
			return succeeded;
		}

        #endregion

        /// <summary>
        /// Target of the finalizer's Dispatcher call; it clears the local value of the Points
        /// property.
        /// </summary>
        private void ClearPointsValue()
        {
            ClearValue(PointsProperty);
        }
    
        #region Written from the callers
        // State of the drawing, kept between frames (012's letters): the draw data of the error bars and
        // regression (OF, PF, SF, TF), the drawn index range and where the next search starts (BF, EF, EG,
        // FG, YE, ZE), the last drawn X value and its coordinate (AF, XF), the regression cache (CG), and
        // whether points were added since the last frame and whether the chart was left unrefreshed then
        // (YF, GF).
        internal List<global::A.XI> OF = new List<global::A.XI>();
        internal List<global::A.XI> PF = new List<global::A.XI>();
        internal List<global::A.XI> SF = new List<global::A.XI>();
        internal List<global::A.XI> TF = new List<global::A.XI>();
        /// <summary>
        /// BF starts at -1, and DeletePointsBeforeX shifts it along with the other indexes.
        /// </summary>
        internal int BF = -1;
        // CPB maps from after EF, seeks from AF when EF is -1 and leaves the last X and pixel in AF and XF: the
        // frame's LLB, GMB and HMB for the line (KGC gives it the points' OLB, KLB and IMB while it maps the points).
        internal int EF { get { return LLB; } set { LLB = value; } }
        internal int EG;
        internal int FG;
        internal int YE;
        internal int ZE;
        /// <summary>
        /// AF and XF forward to GMB and HMB, so CPB's writes to them change those fields directly,
        /// and no separate copy is kept here.
        /// </summary>
        internal double AF { get { return GMB; } set { GMB = value; } }
        internal float XF { get { return HMB; } set { HMB = value; } }
        /// <summary>
        /// Disposed and set to null by the finalizer.
        /// </summary>
        internal IDisposable CG;
        internal bool YF;
        internal bool GF;
        #endregion
}
}
