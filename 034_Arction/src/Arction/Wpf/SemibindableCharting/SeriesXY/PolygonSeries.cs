using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using A;
using Arction.RenderingDefinitions;
using Arction.Wpf.BindableCharting.Axes;
using Arction.Wpf.BindableCharting.Maps;
using Arction.Wpf.BindableCharting.Titles;
using Arction.Wpf.BindableCharting.Views.ViewXY;
using RectangleF = System.Drawing.RectangleF;
using WinColor = System.Drawing.Color;
using WpfColor = System.Windows.Media.Color;

namespace Arction.Wpf.BindableCharting.SeriesXY
{
    /// <summary>
    ///   Polygon series.
    ///   Points must be in clockwise order.
    /// </summary>
    [Serializable]
    [Description("Polygon series. Points must be in clockwise order.")]
    public class PolygonSeries : SeriesBaseXY
    {
        #region fields

        internal bool m_bAntialias;
        internal PolygonSeriesTitle m_title;
        internal Fill m_fill;
        internal LineStyle m_lineStyle;
        internal bool m_bBehind;
        internal bool m_intersectionsAllowed;

        /// <summary>
        /// Fill triangle points, three per triangle, rebuilt by CalculateTriangles.
        /// </summary>
        [NonSerialized]
        internal PointDouble2D[] IRB;

        [NonSerialized]
        internal object CC;

        [NonSerialized]
        internal object YB;

        [NonSerialized]
        internal object KRB;

        [NonSerialized]
        internal object WQB;

        [NonSerialized]
        internal object XQB;

        [NonSerialized]
        internal int DJB;

        internal bool m_bPointsCreatedByDesignerRandomizer;

        [NonSerialized]
        internal PointFloat ORB;

        [NonSerialized]
        internal Arction.RenderingDefinitions.PointFloat[] PRB;

        /// <summary>
        /// Starts as an empty array so loops see a length of 0 before any points are set.
        /// </summary>
        internal PointDouble2D[] m_aPoints = new PointDouble2D[0];
        internal bool m_bBorderVisible = true;
        /// <summary>
        /// Matches the SimpleHighlightColor default, white at alpha 128.
        /// </summary>
        internal WinColor m_colorSimpleHighlight = WinColor.FromArgb(128, WinColor.White);

        [NonSerialized]
        internal LineSeriesStat HRB = new LineSeriesStat();

        /// <summary>
        /// Guards m_aPoints, DJB and HRB in SetDataPoints and IGC.
        /// </summary>
        internal object m_lockDataPoints = new object();

        [NonSerialized]
        internal List<HI> BC = new List<HI>();

        [NonSerialized]
        internal List<HI> XB = new List<HI>();

        [NonSerialized]
        internal List<HI> JRB = new List<HI>();

        [NonSerialized]
        internal List<RectangleF> LRB = new List<RectangleF>();

        [NonSerialized]
        internal RectangleF MRB = new RectangleF();

        [NonSerialized]
        internal bool NRB = true;

        private bool m_bTrianglesDirty = true;

        /// <summary>
        /// Minimum doubled signed area a vertex triple needs in IsEar before it can be clipped as
        /// an ear.
        /// </summary>
        private static float Epsilon = 1E-09f;

        #endregion

        #region public fields

        /// <summary>
        ///   Identifies the PolygonSeries.Antialias dependency property
        /// </summary>
        /// <returns>
        ///   The identifier for the PolygonSeries.Antialias dependency property.
        /// </returns>
        public static readonly DependencyProperty AntialiasProperty = DependencyProperty.Register(FN.C(62123),
                typeof(bool), typeof(PolygonSeries), new PropertyMetadata(false, AntialiasChanged));

        /// <summary>
        ///   Identifies the PolygonSeries.Title dependency property
        /// </summary>
        /// <returns>
        ///   The identifier for the PolygonSeries.Title dependency property.
        /// </returns>
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(FN.C(5274),
                typeof(PolygonSeriesTitle), typeof(PolygonSeries), new PropertyMetadata(null, TitleChanged));

        /// <summary>
        ///   Identifies the PolygonSeries.Fill dependency property
        /// </summary>
        /// <returns>
        ///   The identifier for the PolygonSeries.Fill dependency property.
        /// </returns>
        public static readonly DependencyProperty FillProperty = DependencyProperty.Register(FN.C(2099),
                typeof(Fill), typeof(PolygonSeries), new PropertyMetadata(null, FillChanged));

        /// <summary>
        ///   Identifies the PolygonSeries.Border dependency property
        /// </summary>
        /// <returns>
        ///   The identifier for the PolygonSeries.Border dependency property.
        /// </returns>
        public static readonly DependencyProperty BorderProperty = DependencyProperty.Register(FN.C(17095),
                typeof(LineStyle), typeof(PolygonSeries), new PropertyMetadata(null, BorderChanged));

        /// <summary>
        ///   Identifies the PolygonSeries.BorderVisible dependency property
        /// </summary>
        /// <returns>
        ///   The identifier for the PolygonSeries.BorderVisible dependency property.
        /// </returns>
        public static readonly DependencyProperty BorderVisibleProperty = DependencyProperty.Register(FN.C(2152),
                typeof(bool), typeof(PolygonSeries), new PropertyMetadata(true, BorderVisibleChanged));

        /// <summary>
        ///   Identifies the PolygonSeries.Points dependency property
        /// </summary>
        /// <returns>
        ///   The identifier for the PolygonSeries.Points dependency property.
        /// </returns>
        public static readonly DependencyProperty PointsProperty = DependencyProperty.Register(FN.C(60207),
                typeof(PointDouble2D[]), typeof(PolygonSeries), new PropertyMetadata(null, PointsChanged));

        /// <summary>
        ///   Identifies the PolygonSeries.SimpleHighlightColor dependency property
        /// </summary>
        /// <returns>
        ///   The identifier for the PolygonSeries.SimpleHighlightColor dependency property.
        /// </returns>
        public static readonly DependencyProperty SimpleHighlightColorProperty =
                DependencyProperty.Register(FN.C(50540), typeof(WpfColor), typeof(PolygonSeries),
                                            new PropertyMetadata(WpfColor.FromArgb(128, Colors.White.R, Colors.White.G, Colors.White.B),
                                                                 SimpleHighlightColorChanged));

        /// <summary>
        ///   Identifies the PolygonSeries.Behind dependency property
        /// </summary>
        /// <returns>
        ///   The identifier for the PolygonSeries.Behind dependency property.
        /// </returns>
        public static readonly DependencyProperty BehindProperty =
            DependencyProperty.Register(FN.C(3055), typeof(bool), typeof(PolygonSeries), new PropertyMetadata(false, BehindChanged));

        /// <summary>
        ///   Identifies the PolygonSeries.Statistics dependency property
        /// </summary>
        /// <returns>
        ///   The identifier for the PolygonSeries.Statistics dependency property.
        /// </returns>
        public static readonly DependencyProperty StatisticsProperty =
                DependencyProperty.Register(FN.C(62003), typeof(LineSeriesStat), typeof(PolygonSeries),
                                            new PropertyMetadata(new LineSeriesStat(), MouseItemBase.ReadOnlyChanged));

        /// <summary>
        ///   Identifies the PolygonSeries.IntersectionsAllowed dependency property
        /// </summary>
        /// <returns>
        ///   The identifier for the PolygonSeries.IntersectionsAllowed dependency property.
        /// </returns>
        public static readonly DependencyProperty IntersectionsAllowedProperty =
                DependencyProperty.Register(FN.C(64293), typeof(bool), typeof(PolygonSeries),
                                            new PropertyMetadata(false, IntersectionsAllowedChanged));

        /// <summary>
        ///   Identifies the PolygonSeries.PointCount dependency property
        /// </summary>
        /// <returns>
        ///   The identifier for the PolygonSeries.PointCount dependency property.
        /// </returns>
        public static readonly DependencyProperty PointCountProperty = DependencyProperty.Register(FN.C(60288),
                typeof(int), typeof(PolygonSeries), new PropertyMetadata(0, MouseItemBase.ReadOnlyChanged));

        #endregion

        #region construction and destruction

        /// <summary>
        ///   Default contructor.
        /// </summary>
        public PolygonSeries()
        {
            Construct();
        }

        /// <summary>
        ///   Contructor.
        /// </summary>
        /// <param name="owner">   Owner. </param>
        /// <param name="axisX">   X axis. </param>
        /// <param name="axisY">   Y axis. </param>
        public PolygonSeries(ViewXY owner, AxisX axisX, AxisY axisY)
            : base(owner)
        {
            // Axes are assigned before EWD and Construct run.
            NB = axisY;
            MB = axisX;
            EWD(owner);
            Construct();
        }

        /// <summary>
        ///   Apply initial values during initialization
        /// </summary>
        protected override void Construct()
        {
            base.Construct();
            CreateDefaultFill();
            CreateDefaultLineStyle();
            CreateDefaultTitle();
            HRB.StatDataValid = false;
            SetCurrentValue(StatisticsProperty, HRB);
        }

        /// <summary>
        ///   Dispose all subnodes and null pointers.
        /// </summary>
        /// <param name="disposing">   Dispose subnodes. </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_title != null)
                    m_title.Dispose();
                if (m_fill != null)
                    m_fill.Dispose();
                if (m_lineStyle != null)
                    m_lineStyle.Dispose();
            }
            // After disposal m_aPoints is null, not empty. GetMinMaxValues, CalculateTriangles,
            // SaveToCSV and HZD check for null.
            m_bTrianglesDirty = true;
            m_title = null;
            m_fill = null;
            m_lineStyle = null;
            m_aPoints = null;
            base.Dispose(disposing);
        }

        #endregion

        #region methods

        void CreateDefaultTitle()
        {
            if (m_title != null)
            {
                m_title.Dispose();
            }
            m_title = new PolygonSeriesTitle(this);
            m_title.m_shadow.XDC(m_title);
            m_title.m_bLimitInsideGraphMargins = true;
            // The field and the dependency property are set together so both report the same
            // value. SetCurrentValue leaves any binding in place.
            m_title.SetCurrentValue(PolygonSeriesTitle.LimitInsideGraphMarginsProperty, m_title.m_bLimitInsideGraphMargins);
            SetCurrentValue(TitleProperty, m_title);
        }

        void CreateDefaultFill()
        {
            if (m_fill != null)
                m_fill.Dispose();
            m_fill = new Fill(this);
            SetCurrentValue(FillProperty, m_fill);
        }

        void CreateDefaultLineStyle()
        {
            if (m_lineStyle != null)
                m_lineStyle.Dispose();
            m_lineStyle = new LineStyle(this);
            // The defaults are a black border, 2 pixels wide with Normal antialiasing. Each field
            // is mirrored into its dependency property so the field and the property agree.
            m_lineStyle.m_color = WinColor.Black;
            m_lineStyle.m_fWidth = 2.0f;
            m_lineStyle.m_enumAntiAliasing = LineAntialias.Normal;
            m_lineStyle.SetCurrentValue(LineStyle.ColorProperty, ConversionRoutines.A(m_lineStyle.m_color));
            m_lineStyle.SetCurrentValue(LineStyle.WidthProperty, m_lineStyle.m_fWidth);
            m_lineStyle.SetCurrentValue(LineStyle.AntiAliasingProperty, m_lineStyle.m_enumAntiAliasing);
            SetCurrentValue(BorderProperty, m_lineStyle);
        }

        internal override bool JGC(out string sText)
        {
            sText = m_title.m_strTitleText;
            return m_bShowInLegendBox;
        }

        internal override WinColor TFC()
        {
            return m_title.m_color;
        }

        /// <summary>
        /// The old title is disposed only when a different instance replaces it. A null value is
        /// replaced by a new default title, so m_title is not null after this returns.
        /// </summary>
        void ReplaceTitle(PolygonSeriesTitle title)
        {
            if (m_title != null && m_title != title)
                m_title.Dispose();
            m_title = title;
            if (m_title != null)
                m_title.XDC(this);
            else
                CreateDefaultTitle();
        }

        /// <summary>
        /// Same rule as ReplaceTitle: a null fill is replaced by a new default one.
        /// </summary>
        void ReplaceFill(Fill title)
        {
            if (m_fill != null && m_fill != title)
                m_fill.Dispose();
            m_fill = title;
            if (m_fill != null)
                m_fill.XDC(this);
            else
                CreateDefaultFill();
        }

        /// <summary>
        /// Same rule as ReplaceTitle: a null border is replaced by a new default line style.
        /// </summary>
        void ReplaceLineStyle(LineStyle title)
        {
            if (m_lineStyle != null && m_lineStyle != title)
                m_lineStyle.Dispose();
            m_lineStyle = title;
            if (m_lineStyle != null)
                m_lineStyle.XDC(this);
            else
                CreateDefaultLineStyle();
        }

        /// <summary>
        /// The array is stored by reference and not copied. Editing its elements afterwards is seen
        /// only after InvalidateData. A null array gives a count of 0. The triangulation is marked
        /// dirty, and the designer flag is cleared because these points came from outside.
        /// </summary>
        void SetDataPoints(PointDouble2D[] points)
        {
            int dataPointCount = points != null ? points.Length : 0;
            lock (m_lockDataPoints)
            {
                m_aPoints = points;
                m_bTrianglesDirty = true;
                DJB = dataPointCount;
                m_bPointsCreatedByDesignerRandomizer = false;
                HRB.PointCount = DJB;
            }
        }

        /// <summary>
        /// Builds the draw data for one stack index. Stack index 0 is stored in the per-axis lists
        /// at the slot given by SGC. Any other index goes into the single fields YB, KRB, CC and
        /// MRB. Statistics, border, bounding rectangle, title position and fill triangles are all
        /// produced under m_lockDataPoints, so SetDataPoints cannot swap the array midway.
        /// </summary>
        internal void IGC(float iPlotAreaTop, float iPlotAreaHeight, double dGraphMinX, double dGraphMaxX,
                                 int iStackIndex, RectangleF plotArea)
        {
            double xMin;
            double xMax;
            double yMin;
            double yMax;
            // Returns with nothing built when an axis is missing, the view is missing, there are
            // no points or the series is hidden.
            if (NB == null || MB == null
                || H.m_viewXY == null
                || DJB < 1
                || !m_bVisible
                || H == null) return;
            double dGraphMinY = NB.m_dMinimum;
            double dGraphMaxY = NB.m_dMaximum;
            lock (m_lockDataPoints)
            {
                HRB.StatDataValid = false;

                xMin = double.MaxValue;
                xMax = double.MinValue;
                yMin = double.MaxValue;
                yMax = double.MinValue;
                // DJB is the point count set together with m_aPoints in SetDataPoints, and both
                // are read under the same lock.
                int iDataPoints = DJB;
                if (iDataPoints < 1) return;
                HRB.PointCount = iDataPoints;
                for (int i = 0; i < iDataPoints; i++)
                {
                    double x = m_aPoints[i].X; // Retrieve the X point from the array
                    double y = m_aPoints[i].Y; // Retrieve the Y point from the array
                    if (y < yMin)
                        yMin = y;
                    if (y > yMax)
                        yMax = y;
                    if (x < xMin)
                        xMin = x;
                    if (x > xMax)
                        xMax = x;

                }
                HRB.XMin = xMin;
                HRB.XMax = xMax;
                HRB.VisibleYMax = yMax;
                HRB.VisibleYMin = yMin;
                HRB.VisibleXMin = xMin;
                HRB.VisibleXMax = xMax;
                HRB.StatDataValid = true;

                // NRB stays false only when limiting to the stack segment and the point bounds lie
                // fully outside the graph range. In that case the method returns before any new
                // draw data is built.
                NRB = false;
                if (m_bLimitYToStackSegment)
                {
                    if (xMax < dGraphMinX || dGraphMaxX < xMin || yMax < dGraphMinY || dGraphMaxY < yMin)
                        return;
                }
                NRB = true;

                //make temporary array to draw closed line
                PointDouble2D[] ptds;
                // The border needs a closed outline. When the last point differs from the first, a
                // copy with the first point appended is made; 4 points become 5. When the contour
                // is already closed, m_aPoints itself is passed on.
                if (m_aPoints[0].X != m_aPoints[iDataPoints - 1].X || m_aPoints[0].Y != m_aPoints[iDataPoints - 1].Y)
                {
                    ptds = new PointDouble2D[iDataPoints + 1];
                    Array.Copy(m_aPoints, ptds, iDataPoints);
                    ptds[iDataPoints].X = m_aPoints[0].X;
                    ptds[iDataPoints].Y = m_aPoints[0].Y;
                }
                else
                {
                    ptds = m_aPoints;
                }
                PRB = H.m_viewXY.HRC(iStackIndex, ptds, iPlotAreaTop, iPlotAreaHeight,
                                                dGraphMinX, dGraphMaxX, MB, NB);

                //make line drawdata
                int iDePt = SGC();

                if (m_bBorderVisible)
                {
                    int c = m_lineStyle.m_color.ToArgb();
                    // While highlighted, the border color is blended 50 toward DefaultColors.K in
                    // Simple mode and toward H.UR in every other mode.
                    if (m_mouseHighlight != 0 && I != 0)
                    {
                        if (m_mouseHighlight == MouseOverHighlight.Simple)
                        {
                            WinColor clrHightlight = ExtensionsClass.CalculateGradient(m_lineStyle.m_color, DefaultColors.K, 50d);
                            c = clrHightlight.ToArgb();
                        }
                        else
                        {
                            H.IS++;
                            WinColor clrHightlight = ExtensionsClass.CalculateGradient(m_lineStyle.m_color, H.UR, 50d);
                            c = clrHightlight.ToArgb();
                        }
                    }

                    if (iStackIndex == 0)
                    {
                        object drawdata = H.m_rd.MakeLineDrawData(PRB, false, m_lineStyle.m_fWidth,
                                            m_lineStyle.m_enumPattern, m_lineStyle.m_iPatternScale,
                                            m_lineStyle.m_enumAntiAliasing,
                                            c, m_lineStyle.KBB, true,  false);
                        XB[iDePt].H(drawdata);
                        // The second outline is always 1 pixel wide, with the pattern value cast
                        // from -1, and shares the first outline's color and antialiasing.
                        drawdata = H.m_rd.MakeLineDrawData(PRB, false, 1.0f,
                                        unchecked((LinePattern)(-1)),
                                        m_lineStyle.m_iPatternScale,
                                        m_lineStyle.m_enumAntiAliasing,
                                        c, m_lineStyle.KBB, true,  false);
                        JRB[iDePt].H(drawdata);
                    }
                    else
                    {
                        YB = H.m_rd.MakeLineDrawData(PRB, false, m_lineStyle.m_fWidth,
                                            m_lineStyle.m_enumPattern, m_lineStyle.m_iPatternScale,
                                            m_lineStyle.m_enumAntiAliasing,
                                            c, m_lineStyle.KBB, true,  false);
                        KRB = H.m_rd.MakeLineDrawData(PRB, false, 1.0f,
                                        unchecked((LinePattern)(-1)),
                                        m_lineStyle.m_iPatternScale,
                                        m_lineStyle.m_enumAntiAliasing,
                                        c, m_lineStyle.KBB, true,  false);
                    }
                }

                // The bounding box corners are converted to screen space. Min and Abs are used
                // because a reversed axis or the downward screen Y can swap the corners. The box
                // is clipped to plotArea and later used by IsMouseOver as a quick rejection test.
                PointDouble2D[] ptd = {
                    new PointDouble2D(xMin, yMin),
                    new PointDouble2D(xMax, yMax)
                };
                Arction.RenderingDefinitions.PointFloat[] pt = H.m_viewXY.HRC(iStackIndex, ptd, iPlotAreaTop, iPlotAreaHeight, dGraphMinX, dGraphMaxX, MB, NB);
                if (iStackIndex == 0)
                {
                    RectangleF rect = new RectangleF(System.Math.Min(pt[0].X, pt[1].X), System.Math.Min(pt[0].Y, pt[1].Y),
                                    System.Math.Abs(pt[1].X - pt[0].X), System.Math.Abs(pt[1].Y - pt[0].Y));
                    rect.Intersect(plotArea);
                    LRB[iDePt] = rect;
                }
                else
                {
                    MRB = new RectangleF(System.Math.Min(pt[0].X, pt[1].X), System.Math.Min(pt[0].Y, pt[1].Y),
                                    System.Math.Abs(pt[1].X - pt[0].X), System.Math.Abs(pt[1].Y - pt[0].Y));
                    MRB.Intersect(plotArea);
                }
                // This must run before IRB is converted below, because it fills IRB from
                // m_aPoints.
                CalculateTriangles();

                Arction.RenderingDefinitions.PointFloat[] pnta = H.m_viewXY.HRC(iStackIndex, IRB, iPlotAreaTop, iPlotAreaHeight, dGraphMinX, dGraphMaxX, MB, NB);

                if (m_title.m_enumHorizAlign == PolygonTitleAlignmentHorizontal.CenterOfGravity)
                {
                    // IRB is copied with its first point appended so the center of gravity is
                    // computed over a closed list. ORB is only updated for CenterOfGravity
                    // alignment and otherwise keeps its last value.
                    PointDouble2D[] ptdWithExtraPt = new PointDouble2D[IRB.Length + 1];
                    System.Array.Copy(IRB, ptdWithExtraPt, IRB.Length);
                    ptdWithExtraPt[IRB.Length] = ptdWithExtraPt[0];
                    PointDouble2D centerOfGravity = ChartTools.CalcPolygonCenterOfGravity(ptdWithExtraPt);
                    ORB = H.m_viewXY.DRC(centerOfGravity.X, centerOfGravity.Y, iPlotAreaTop, iPlotAreaHeight, dGraphMinX, dGraphMaxX, MB, NB);
                }

                if (iStackIndex == 0)
                {
                    // !a ^ !b equals a ^ b, so the flag is true when exactly one axis is reversed,
                    // which mirrors the screen-space winding of the triangles. With both axes
                    // reversed, or neither, it is false.
                    object drawdata = H.m_rd.MakeTriangleDrawData(pnta, WinColor.White, (!NB.m_bReversed ^ !MB.m_bReversed));
                    BC[iDePt].H(drawdata);
                }
                else
                {
                    CC = H.m_rd.MakeTriangleDrawData(pnta, WinColor.White, (!NB.m_bReversed ^ !MB.m_bReversed));
                }
            }

        }

        /// <summary>
        /// Y range of the points whose X lies within [dGraphMinX, dGraphMaxX], bounds included.
        /// With bIgnoreZero, points whose Y is exactly zero are skipped. It always returns true;
        /// when no point qualifies, iMinimum stays double.MaxValue and iMaximum stays
        /// double.MinValue.
        /// </summary>
        internal bool HZD(out double iMinimum, out double iMaximum, double dGraphMinX, double dGraphMaxX, bool bIgnoreZero)
        {
            int pointCount = m_aPoints != null ? m_aPoints.Length : 0;
            iMinimum = double.MaxValue;
            iMaximum = double.MinValue;
            for (int i = 0; i < pointCount; i++)
            {
                if (dGraphMinX <= m_aPoints[i].X && m_aPoints[i].X <= dGraphMaxX)
                {
                    if (bIgnoreZero && m_aPoints[i].Y == 0f) continue;
                    if (m_aPoints[i].Y < iMinimum)
                        iMinimum = m_aPoints[i].Y;
                    if (iMaximum < m_aPoints[i].Y)
                        iMaximum = m_aPoints[i].Y;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns false and all four values as 0 when there are no points or m_aPoints is null.
        /// Otherwise it gives the extent of all points, ignoring axis ranges.
        /// </summary>
        public bool GetMinMaxValues(out double xMin, out double xMax, out double yMin, out double yMax)
        {
            xMin = 0;
            xMax = 0;
            yMin = 0;
            yMax = 0;
            int pointCount = m_aPoints != null ? m_aPoints.Length : 0;
            if (pointCount < 1) return false;
            xMin = double.MaxValue;
            xMax = double.MinValue;
            yMin = double.MaxValue;
            yMax = double.MinValue;
            for (int i = 0; i < pointCount; i++)
            {
                if (m_aPoints[i].X < xMin)
                    xMin = m_aPoints[i].X;
                if (m_aPoints[i].X > xMax)
                    xMax = m_aPoints[i].X;
                if (m_aPoints[i].Y < yMin)
                    yMin = m_aPoints[i].Y;
                if (m_aPoints[i].Y > yMax)
                    yMax = m_aPoints[i].Y;
            }
            return true;
        }

        /// <summary>
        ///   Clears polygon data points.
        /// </summary>
        public override void Clear()
        {
            // Points are cleared directly, not through the Points property, so PointsProperty and
            // HRB.PointCount keep their previous values. DJB = 0 makes IGC return early until new
            // points arrive.
            lock (m_lockDataPoints)
            {
                m_aPoints = new PointDouble2D[0];
                DJB = 0;
            }
            KEC(false);
        }

        /// <summary>
        /// Stack index 0 disposes the per-axis lists and empties LRB. Any other index disposes the
        /// single draw data fields and empties MRB.
        /// </summary>
        void ClearStackDrawData(int iStackIndex)
        {
            if (iStackIndex == 0)
            {
                ExtensionsClass.GB<HI>(XB);
                ExtensionsClass.GB<HI>(JRB);
                ExtensionsClass.GB<HI>(BC);
                LRB.Clear();
            }
            else
            {
                Arction.RenderingEngine.DrawData.DisposeAndNull(ref YB);
                Arction.RenderingEngine.DrawData.DisposeAndNull(ref KRB);
                Arction.RenderingEngine.DrawData.DisposeAndNull(ref CC);
                MRB = RectangleF.Empty;
            }
            if (m_fill != null)
            {
                m_fill.KEC();
            }
        }

        /// <summary>
        ///   Clears graph 2D drawdata and invalidates this part of screen. If <paramref name="fortexMapDataOnly" />  is true
        ///   then only texture map data is cleared. Texture generation routine disables update.
        /// </summary>
        /// <param name="fortexMapDataOnly">   </param>
        internal override void KEC(bool fortexMapDataOnly = false)
        {
            // Both stack slots are cleared, whichever one is in use.
            base.KEC(fortexMapDataOnly);
            if (m_title != null)
                m_title.KEC();
            ClearStackDrawData(0);
            ClearStackDrawData(1);

            if (m_fill != null)
                m_fill.KEC();
        }

        /// <summary>
        ///   Clears data that will be used to draw polygon
        /// </summary>
        internal override void VFC()
        {
            base.VFC();
            Arction.RenderingEngine.DrawData.DisposeAndNull(ref WQB);
            Arction.RenderingEngine.DrawData.DisposeAndNull(ref XQB);
        }

        internal void WWD()
        {
            // Only a non-negative RM is handed to ExtensionsClass.CC.
            if (0 <= m_fill.m_bitmapFill.RM)
            {
                ExtensionsClass.CC(H, ref m_fill.m_bitmapFill.RM);
            }
        }

        /// <summary>
        ///   Child chart object has been modified. Pass the information to parent.
        /// </summary>
        /// <param name="sender">   Method caller. </param>
        /// <param name="o">        Sender object. </param>
        /// <param name="iFlags">   Flags. </param>
        /// <param name="text">     Text passed to the parent. </param>
        [Description("Child object property has changed.")]
        internal override void WDC(object sender, object o, uint iFlags, string text)
        {
            // Changes coming from the border style or the title add flag 32, the same flag
            // InvalidateData sends, before being passed to the parent F.
            if (o == m_lineStyle)
                iFlags |= 32;
            if (sender == m_title)
                iFlags |= 32;
            if (F != null)
                F.WDC(this, o, iFlags, text);
        }

        /// <summary>
        ///   Set all subnodes owner. Used in initialization.
        /// </summary>
        /// <param name="owner">   Owner. </param>
        /// <returns>
        ///   Conformation that somethig has changed.
        /// </returns>
        [Description("Set subnode owners.")]
        internal override bool XDC(A.A owner)
        {
            // When m_title is null all defaults are rebuilt and the result counts as modified.
            // Otherwise fill and border are assumed to be present alongside the title.
            bool bModified = base.XDC(owner);
            if (m_title == null)
            {
                Construct();
                bModified = true;
            }
            else
            {
                bModified |= m_title.XDC(this);
                bModified |= m_fill.XDC(this);
                bModified |= m_lineStyle.XDC(this);
            }
            return bModified;
        }

        /// <summary>
        ///   Invalidates data. All data points have been modified drom outside. Graph 2D will reload all datapoints.
        /// </summary>
        public override void InvalidateData()
        {
            // Needed after editing the Points array in place, because PointsChanged ignores
            // reassignment of the same reference.
            m_bTrianglesDirty = true;
            WDC(this, this, 32, "");
        }

        /// <summary>
        ///   Mouse event.
        /// </summary>
        /// <param name="e">       Mouse event argument. </param>
        /// <param name="type">    Mouse event type. </param>
        /// <param name="point">   Hit point. </param>
        /// <param name="repaint"> Flag to repaint. </param>
        /// <param name="bMouse">  Flag that mouse have been captured. </param>
        /// <param name="bHasCaptured">  
        ///   Flag that some other series has captured the mouse event.
        /// </param>
        /// <returns>
        ///   Conformation that some event has been captured here.
        /// </returns>
        internal override bool EEC(MouseEventArgs e, MouseEventType type, A.GC point, bool repaint, bool bMouse,
                                   bool bHasCaptured)
        {
            bool rt = base.EEC(e, type, point, repaint, bMouse, bHasCaptured);
            if (J != I)
                KEC(false);
            return rt;
        }

        /// <summary>
        ///   Check if mouse is over this series.
        /// </summary>
        /// <param name="x">       Mouse X position. </param>
        /// <param name="y">       Mouse Y position. </param>
        /// <param name="useDIP">  Use independed pixel position. Ure when WPF scaling is in use. </param>
        /// <returns>
        ///   Confirmation if mouse position is over this series.
        /// </returns>
        public override bool IsMouseOver(int x, int y, bool useDIP = false)
        {
            if (H == null || H.m_rd == null)
                return false;

            // x and y are converted in place before any comparison against the screen-space
            // rectangles.
            if (useDIP)
                MouseItemBase.QIC(ref x, ref y);
            // With the Y limit active, positions outside the Y axis graph segment never count as
            // over the series.
            if (m_bLimitYToStackSegment && NB != null)
            {
                float iStackIndexZeroTop;
                float iStackIndexZeroHeight;
                NB.GetGraphSegmentTopAndHeight(out iStackIndexZeroTop, out iStackIndexZeroHeight);
                if (y < iStackIndexZeroTop || iStackIndexZeroTop + iStackIndexZeroHeight < y)
                    return false;
            }

            // Quick rejection. A hit inside any LRB rectangle (stack index 0) skips the MRB test.
            // Otherwise the point must lie inside MRB. An empty MRB, as left by
            // ClearStackDrawData, rejects every point that missed LRB.
            bool drawZero = true;
            if (LRB != null)
            {
                foreach (RectangleF rectangle in LRB)
                {
                    if (rectangle.X <= x && x <= rectangle.Right &&
                        rectangle.Y <= y && y <= rectangle.Bottom)
                    {
                        drawZero = false;
                        break;
                    }
                }
            }
            if (drawZero)
            {
                if (x < MRB.Left || MRB.Right < x || y < MRB.Top || MRB.Bottom < y)
                    return false;
            }
            // Fill triangles are tested before the border outline. Only BC, CC, XB and YB are
            // hit-tested; the 1-pixel outlines in JRB and KRB are not.
            foreach (HI drawData in BC)
            {
                if (drawData.J(x, y, H.m_rd))
                    return true;
            }
            if (H.m_rd.IsMouseOverDrawData(CC, x, y))
                return true;
            foreach (HI drawData in XB)
            {
                if (drawData.J(x, y, H.m_rd))
                    return true;
            }
            if (H.m_rd.IsMouseOverDrawData(YB, x, y))
                return true;
            return false;
        }

        /// <summary>
        ///   Loads data points from CSV file.
        /// </summary>
        /// <param name="fileName">  CSV file name. </param>
        /// <param name="separator"> CSV separator character. </param>
        /// <returns>true if file was loaded successfully.</returns>
        public override bool LoadFromCSV(string fileName, SeparatorCSV separator)
        {
            if (!File.Exists(fileName))
                return false;

            bool retVal = true;
            List<PointDouble2D> points = new List<PointDouble2D>();
            try
            {
                using (StreamReader streamReader = new StreamReader(fileName))
                {
                    char cSeparator;
                    char cDecimalSeparator;
                    ChartTools.P(separator, out cSeparator, out cDecimalSeparator);

                    // The first line is read and discarded as the header that SaveToCSV writes.
                    string line = streamReader.ReadLine();
                    line = streamReader.ReadLine();
                    while (line != null)
                    {
                        string[] separated = line.Split(cSeparator);
                        // Any line without exactly two fields stops loading and returns false, and
                        // Points is left unchanged. A trailing blank line is one such line.
                        if (separated.Length != 2)
                        {
                            retVal = false;
                            break;
                        }
                        PointDouble2D pt = new PointDouble2D();
                        pt.X = CUD(separated[0]);
                        pt.Y = CUD(separated[1]);
                        points.Add(pt);
                        line = streamReader.ReadLine();
                    }
                }
            }
            catch
            {
                retVal = false;
            }
            if (retVal)
            {
                // Assigned through the Points property so PointsChanged updates m_aPoints, DJB,
                // PointCount and the triangulation.
                Points = points.ToArray();
            }
            return retVal;
        }

        /// <summary>
        ///   Saveds data points into CSV file.
        /// </summary>
        /// <param name="fileName">  CSV file name. </param>
        /// <param name="separator"> CSV separator character. </param>
        /// <returns>true if file was saved successfully.</returns>
        public override bool SaveToCSV(string fileName, SeparatorCSV separator)
        {
            // An existing file is replaced. Exceptions from deleting or creating it are not caught
            // here and reach the caller.
            if (File.Exists(fileName))
                File.Delete(fileName);
            bool retVal = false;
            using (StreamWriter streamWriter = File.CreateText(fileName))
            {
                // With null points, only an empty file is created, and the method still returns
                // true.
                if (m_aPoints != null)
                {
                    char cSeparator;
                    char cDecimalSeparator;
                    ChartTools.P(separator, out cSeparator, out cDecimalSeparator);

                    // The header has a separator after each of its two names. LoadFromCSV skips
                    // this line, so its field count does not matter there.
                    streamWriter.WriteLine(FN.C(23767) + cSeparator + FN.C(23764) + cSeparator);
                    int pointCount = m_aPoints.Length;
                    for (int i = 0; i < pointCount; i++)
                    {
                        PointDouble2D pt = m_aPoints[i];
                        string line = string.Format(FN.C(59540) + cSeparator + FN.C(59547),
                                                    ChartTools.Q(pt.X, cDecimalSeparator), ChartTools.Q(pt.Y, cDecimalSeparator));
                        streamWriter.WriteLine(line);
                    }
                }
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        ///   Calculate convex polygons that are needed to render polygon shape.
        /// </summary>
        private void CalculateTriangles()
        {
            // IRB is rebuilt from m_aPoints only while m_bTrianglesDirty is set. It is left as it
            // was when m_aPoints is null.
            if (m_bTrianglesDirty == false)
                return;
            if (m_aPoints == null)
                return;
            List<PointDouble2D> ptsConvexTriangles = new List<PointDouble2D>();
            bool bRes = false;

            MapConverter polyConv = new MapConverter(true);
            // The result list is replaced whole, and IRB holds three points per triangle.
            polyConv.NB(m_aPoints, ptsConvexTriangles, out bRes, m_intersectionsAllowed);
            // Change the points for polygon fill
            IRB = ptsConvexTriangles.ToArray();
        }

        /// <summary>
        /// True when P lies inside ABC or on one of its edges. Each value is a cross product of one
        /// edge with the vector to P, and all three must be &gt;= 0 for the winding that IsEar
        /// accepts. Example: A(0,0), B(1,0), C(0,1), P(0.25,0.25) gives v = 0.5, v1 = 0.25, v2 =
        /// 0.25, so P is inside. Because points on an edge count as inside, they also reject the
        /// ear.
        /// </summary>
        static bool IsInsideTriangle(double xA, double yA, double xB, double yB, double xC, double yC, double xP, double yP)
        {
            double ax = xC - xB;
            double ay = yC - yB;
            double bx = xA - xC;
            double by = yA - yC;
            double cx = xB - xA;
            double cy = yB - yA;
            double apx = xP - xA;
            double apy = yP - yA;
            double bpx = xP - xB;
            double bpy = yP - yB;
            double cpx = xP - xC;
            double cpy = yP - yC;
            double v = ax * bpy - ay * bpx;
            double v1 = cx * apy - cy * apx;
            double v2 = bx * cpy - by * cpx;
            return (v >= 0 && v2 >= 0 && v1 >= 0);
        }

        /// <summary>
        /// A vertex triple is an ear when it turns the expected way by more than Epsilon and no
        /// other remaining vertex lies inside or on it. Example: A(0,0), B(1,0), C(0,1) gives area
        /// 1, which passes the Epsilon test.
        /// </summary>
        private static bool IsEar(PointDouble2D[] contour, int u, int v, int w, int n, int[] V)
        {
            double xA = contour[V[u]].X;
            double yA = contour[V[u]].Y;
            double xB = contour[V[v]].X;
            double yB = contour[V[v]].Y;
            double xC = contour[V[w]].X;
            double yC = contour[V[w]].Y;
            // Twice the signed area of ABC. A value below Epsilon (zero, negative or tiny) means a
            // collinear or reflex corner for the walk order set up in UZD.
            double area = (xB - xA) * (yC - yA) - (yB - yA) * (xC - xA);
            if (Epsilon > area)
                return false;
            for (int p = 0; p < n; p++)
            {
                double xP = contour[V[p]].X;
                double yP = contour[V[p]].Y;
                // Points equal to one of the corners are skipped, so duplicates of a corner, such
                // as a closing point that repeats the first, do not block the ear.
                if (xP == xA && yP == yA
                    || xP == xB && yP == yB
                    || xP == xC && yP == yC)
                    continue;
                if (IsInsideTriangle(xA, yA, xB, yB, xC, yC, xP, yP))
                    return false;
            }
            return true;
        }

        #endregion

        #region public static methods
        /// <summary>
        /// Ear-clipping triangulation. It returns false at once for fewer than three points. Each
        /// ear found adds three points to rsltTriangles, so a simple contour of n points gives n -
        /// 2 triangles; a square of 4 points adds 6 points. rsltTriangles is only appended to and
        /// never cleared here.
        /// </summary>
        internal static bool UZD(PointDouble2D[] contour, List<PointDouble2D> rsltTriangles,
                          ref bool bAreaClockWise)
        {
            int nv = contour.Length;
            if (3 > nv)
                return false;
            int[] V = new int[nv];
            // V holds the order in which contour indexes are walked. When the signed area is not
            // positive the order is reversed, so IsEar always sees the same winding whichever way
            // the caller listed the points. bAreaClockWise reports which branch was taken.
            if (0 < ChartTools.CalcPolygonArea(contour))
            {
                bAreaClockWise = true;
                for (int i = 0; i < nv; i++)
                    V[i] = i;
            }
            else
            {
                bAreaClockWise = false;
                for (int i = 0; i < nv; i++)
                    V[i] = (nv - 1) - i;
            }
            int n = nv;
            // count is the number of tries left before giving up. It is reset to 2 * n after every
            // ear, so a full pass twice around the remaining vertices without finding an ear ends
            // the loop instead of spinning forever.
            int count = 2 * n;
            int v = n - 1;
            while (n > 2)
            {
                // Out of tries. This counts as success only when three vertices remain and the
                // first and third coincide, which is the degenerate leftover of a closed contour
                // whose last point repeats the first. Any other stall returns false, and the
                // triangles already added stay in rsltTriangles.
                if (0 >= count--)
                {
                    int first = V[0];
                    int third = V[2];
                    if (n == 3 && contour[first].X == contour[third].X && contour[first].Y == contour[third].Y)
                        return true;
                    return false;
                }
                // u, v and w are three consecutive slots in V and wrap around to 0 at n, so the
                // walk keeps circling the shrinking ring.
                int u = v;
                if (n <= u) u = 0;
                v = u + 1;
                if (n <= v) v = 0;
                int w = v + 1;
                if (n <= w) w = 0;
                if (IsEar(contour, u, v, w, n, V))
                {
                    rsltTriangles.Add(contour[V[u]]);
                    rsltTriangles.Add(contour[V[v]]);
                    rsltTriangles.Add(contour[V[w]]);
                    // Removes the clipped middle vertex by shifting the later slots of V one step
                    // left. Only the first n entries of V are valid after this.
                    for (int s = v, t = v + 1; t < n; s++, t++) V[s] = V[t];
                    n--;
                    count = 2 * n;
                }
            }
            return true;
        }

        #endregion

        #region public methods

        /// <summary>
        /// Returns the slot index for the current X axis DL. BC, then XB, then JRB are searched.
        /// When no slot matches, a new slot is appended to all four lists at once. This keeps BC,
        /// JRB, XB and LRB the same length with matching indexes, which IGC and ClearStackDrawData
        /// rely on.
        /// </summary>
        internal int SGC()
        {
            int iStackIndex = -1;
            if (0 < BC.Count)
            {
                for (int i = 0; i < BC.Count; i++)
                {
                    HI drawData = BC[i];
                    if (drawData.I(MB.DL))
                    {
                        iStackIndex = i;
                        break;
                    }
                }
            }
            if (iStackIndex < 0)
            {
                for (int i = 0; i < XB.Count; i++)
                {
                    HI drawData = XB[i];
                    if (drawData.I(MB.DL))
                    {
                        iStackIndex = i;
                        break;
                    }
                }
            }
            if (iStackIndex < 0)
            {
                for (int i = 0; i < JRB.Count; i++)
                {
                    HI drawData = JRB[i];
                    if (drawData.I(MB.DL))
                    {
                        iStackIndex = i;
                        break;
                    }
                }
            }
            if (iStackIndex < 0)
            {
                BC.Add(new HI(MB.DL));
                JRB.Add(new HI(MB.DL));
                XB.Add(new HI(MB.DL));
                LRB.Add(new RectangleF());
                iStackIndex = BC.Count - 1;
            }
            return iStackIndex;
        }

        /// <summary>
        ///   Returns a  System.String that represents this instance.
        /// </summary>
        /// <returns>
        ///   A  System.String that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return FN.C(47517);
        }

        #endregion

        #region OnDependencyPropertyChanged routines

        /// <summary>
        ///   Invoked when the Antialias DP has changed.
        /// </summary>
        /// <param name="d">
        ///   The  System.Windows.DependencyObject whose Antialias property was changed.
        /// </param>
        /// <param name="e">
        ///   Events data for the event.
        /// </param>
        internal static void AntialiasChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PolygonSeries series = (PolygonSeries)d;
            bool antialias = (bool)e.NewValue;
            // Setting the same value is ignored, so no redraw is requested. The other change
            // callbacks follow the same rule.
            if (series.m_bAntialias == antialias)
                return;
            series.m_bAntialias = antialias;
            series.CEC(32U, null);
        }

        /// <summary>
        ///   Invoked when the Title DP has changed.
        /// </summary>
        /// <param name="d">
        ///   The  System.Windows.DependencyObject whose Title property was changed.
        /// </param>
        /// <param name="e">
        ///   Events data for the event.
        /// </param>
        internal static void TitleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PolygonSeries series = (PolygonSeries)d;
            PolygonSeriesTitle value = (PolygonSeriesTitle)e.NewValue;
            if (series.m_title == value)
                return;
            series.ReplaceTitle(value);
            series.CEC(0U, null);
        }

        /// <summary>
        ///   Invoked when the Fill DP has changed.
        /// </summary>
        /// <param name="d">
        ///   The  System.Windows.DependencyObject whose Fill property was changed.
        /// </param>
        /// <param name="e">
        ///   Events data for the event.
        /// </param>
        internal static void FillChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PolygonSeries series = (PolygonSeries)d;
            Fill value = (Fill)e.NewValue;
            if (series.m_fill == value)
                return;
            series.ReplaceFill(value);
            series.CEC(0U, null);
        }

        /// <summary>
        ///   Invoked when the Border DP has changed.
        /// </summary>
        /// <param name="d">
        ///   The  System.Windows.DependencyObject whose Border property was changed.
        /// </param>
        /// <param name="e">
        ///   Events data for the event.
        /// </param>
        internal static void BorderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PolygonSeries series = (PolygonSeries)d;
            LineStyle value = (LineStyle)e.NewValue;
            if (series.m_lineStyle == value)
                return;
            series.ReplaceLineStyle(value);
            series.CEC(0U, null);
        }

        /// <summary>
        ///   Invoked when the BorderVisible DP has changed.
        /// </summary>
        /// <param name="d">
        ///   The  System.Windows.DependencyObject whose BorderVisible property was changed.
        /// </param>
        /// <param name="e">
        ///   Events data for the event.
        /// </param>
        internal static void BorderVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PolygonSeries series = (PolygonSeries)d;
            bool antialias = (bool)e.NewValue;
            if (series.m_bBorderVisible == antialias)
                return;
            series.m_bBorderVisible = antialias;
            series.CEC(32U, null);
        }

        /// <summary>
        ///   Invoked when the IntersectionsAllowed DP has changed.
        /// </summary>
        /// <param name="d">
        ///   The  System.Windows.DependencyObject whose IntersectionsAllowed property was changed.
        /// </param>
        /// <param name="e">
        ///   Events data for the event.
        /// </param>
        internal static void IntersectionsAllowedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PolygonSeries series = (PolygonSeries)d;
            bool allowed = (bool)e.NewValue;
            if (series.m_intersectionsAllowed == allowed)
                return;
            series.m_intersectionsAllowed = allowed;
            series.CEC(32U, null);
        }

        /// <summary>
        ///   Invoked when the Points DP has changed.
        /// </summary>
        /// <param name="d">
        ///   The  System.Windows.DependencyObject whose Points property was changed.
        /// </param>
        /// <param name="e">
        ///   Events data for the event.
        /// </param>
        internal static void PointsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PolygonSeries series = (PolygonSeries)d;
            PointDouble2D[] points = (PointDouble2D[])e.NewValue;
            // Only the reference is compared, so assigning the same array again is a no-op.
            // In-place edits need InvalidateData instead.
            if (series.m_aPoints == points)
                return;
            series.SetDataPoints(points);
            // Keeps the read-only PointCount property equal to DJB after every points change.
            series.SetCurrentValue(PointCountProperty, series.DJB);
            series.CEC(32U, null);
        }

        /// <summary>
        ///   Invoked when the SimpleHighlightColor DP has changed.
        /// </summary>
        /// <param name="d">
        ///   The  System.Windows.DependencyObject whose SimpleHighlightColor property was changed.
        /// </param>
        /// <param name="e">
        ///   Events data for the event.
        /// </param>
        internal static void SimpleHighlightColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PolygonSeries series = (PolygonSeries)d;
            WinColor color = ConversionRoutines.C((WpfColor)e.NewValue);
            if (series.m_colorSimpleHighlight == color)
                return;
            series.m_colorSimpleHighlight = color;
            series.CEC(32U, null);
        }

        /// <summary>
        ///   Invoked when the Behind DP has changed.
        /// </summary>
        /// <param name="d">
        ///   The  System.Windows.DependencyObject whose Behind property was changed.
        /// </param>
        /// <param name="e">
        ///   Events data for the event.
        /// </param>
        internal static void BehindChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PolygonSeries series = (PolygonSeries)d;
            bool b = (bool)e.NewValue;
            if (series.m_bBehind == b)
                return;
            series.m_bBehind = b;
            series.CEC(0U, null);
        }

        #endregion

        #region public properties

        /// <summary>
        ///   CLR accessor for the dependency property PolygonSeries.Antialias.
        /// </summary>
        [DefaultValue(false)]
        [Description("Gets or sets if antialias area is drawn. This is a dependency property.")]
        public bool Antialias
        {
            get { return (bool)GetValue(AntialiasProperty); }
            set { SetValue(AntialiasProperty, value); }
        }

        /// <summary>
        ///   CLR accessor for the dependency property PolygonSeries.Title.
        /// </summary>
        [Description("Gets or sets series title. This is a dependency property.")]
        public PolygonSeriesTitle Title
        {
            get { return (PolygonSeriesTitle)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>
        ///   CLR accessor for the dependency property PolygonSeries.Fill.
        /// </summary>
        [Description("Gets or sets polygon fill. This is a dependency property.")]
        public Fill Fill
        {
            get { return (Fill)GetValue(FillProperty); }
            set { SetValue(FillProperty, value); }
        }

        /// <summary>
        ///   CLR accessor for the dependency property PolygonSeries.Border.
        /// </summary>
        [Description("Gets or sets border style. This is a dependency property.")]
        public LineStyle Border
        {
            get { return (LineStyle)GetValue(BorderProperty); }
            set { SetValue(BorderProperty, value); }
        }

        /// <summary>
        ///   CLR accessor for the dependency property PolygonSeries.BorderVisible.
        /// </summary>
        [DefaultValue(true)]
        [Description("Gets or sets if show border. This is a dependency property.")]
        public bool BorderVisible
        {
            get { return (bool)GetValue(BorderVisibleProperty); }
            set { SetValue(BorderVisibleProperty, value); }
        }

        /// <summary>
        ///   CLR accessor for the dependency property PolygonSeries.Points.
        /// </summary>
        [Description("Gets or sets series points. This is a dependency property.")]
        public PointDouble2D[] Points
        {
            get { return GetValue(PointsProperty) as PointDouble2D[]; }
            set { SetValue(PointsProperty, value); }
        }

        /// <summary>
        ///   CLR accessor for the dependency property PolygonSeries.SimpleHighlightColor.
        /// </summary>
        [Description("Gets or sets simple highlight color when mouse over. This is a dependency property.")]
        public WpfColor SimpleHighlightColor
        {
            get { return (WpfColor)GetValue(SimpleHighlightColorProperty); }
            set { SetValue(SimpleHighlightColorProperty, value); }
        }

        /// <summary>
        ///   CLR accessor for the dependency property PolygonSeries.Behind.
        /// </summary>
        [Description("Gets or sets if draw behind series. This is a dependency property.")]
        [DefaultValue(false)]
        public bool Behind
        {
            get { return (bool)GetValue(BehindProperty); }
            set { SetValue(BehindProperty, value); }
        }

        /// <summary>
        ///   CLR accessor for the dependency property PolygonSeries.Statistics.
        /// </summary>
        [Description("Gets statistics of the series. This is a dependency property.")]
        public LineSeriesStat Statistics
        {
            get { return (LineSeriesStat)GetValue(StatisticsProperty); }
        }

        /// <summary>
        ///   CLR accessor for the dependency property PolygonSeries.IntersectionsAllowed.
        /// </summary>
        [Description("Intersections of poligon lines is allowed.")]
        public bool IntersectionsAllowed
        {
            get { return (bool)GetValue(IntersectionsAllowedProperty); }
            set { SetValue(IntersectionsAllowedProperty, value); }
        }

        #endregion

        #region protected methods

        /// <summary>
        ///   Create a new instance of the System.Windows.Freezable derived class.
        /// </summary>
        /// <returns>
        ///   The new instance.
        /// </returns>
        protected override Freezable CreateInstanceCore()
        {
            // Freezable cloning goes through this, so each clone starts from the defaults set by
            // the parameterless constructor.
            return new PolygonSeries();
        }

        #endregion

        #region nested types

        /// <summary>
        ///   Triangulation conversion progress indication.
        /// </summary>
        [Description("Triangulation conversion progress indication.")]
        public enum ConversionProgress
        {
            /// <summary>
            ///   Conversion is running.
            /// </summary>
            [Description("Conversion is running.")]
            Running = 0,

            /// <summary>
            ///   Conversion is done.
            /// </summary>
            [Description("Conversion is done.")]
            Done = 1
        }

        #endregion
    }
}
