// Written from its callers (the chart's legend, title and rendering code, and the programs that fill a
// polygon area under a trace): no source of this class is in the tree.
using System.ComponentModel;
using System.Windows;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.Views.ViewXY;

namespace Arction.Wpf.Charting.SeriesXY
{
    /// <summary>
    /// Polygon series: a closed area given by its corner points, filled and bordered.
    /// </summary>
    [Description("Polygon series: a closed area given by its corner points, filled and bordered.")]
    public partial class PolygonSeries : SeriesBaseXY
    {
        internal PointDouble2D[] m_points = new PointDouble2D[0];
        internal Fill m_fill;
        internal LineStyle m_lineStyle;
        internal PolygonSeriesTitle m_title;
        internal bool m_bBehind;
        internal bool m_bBorderVisible = true;
        internal bool m_bCursorTrackEnabled = true;

        public PolygonSeries()
        {
            Construct();
        }

        public PolygonSeries(ViewXY owner, AxisX axisX, AxisY axisY)
            : base(owner)
        {
            m_axisX = axisX;
            m_axisY = axisY;
            if (owner != null)
            {
                // The index is -1 when the axis is not in the owner's list.
                if (axisX != null)
                    m_iAssignXAxisIndex = owner.m_listXAxes.IndexOf(axisX);
                if (axisY != null)
                    m_iAssignYAxisIndex = owner.m_listYAxes.IndexOf(axisY);
            }
            Construct();
        }

        protected override void Construct()
        {
            base.Construct();
            m_fill = new Fill(this);
            m_lineStyle = new LineStyle(this);
            m_title = new PolygonSeriesTitle(this);
        }

        protected override Freezable CreateInstanceCore()
        {
            // The Freezable's new instance of this kind (its clones start from it).
            return new PolygonSeries();
        }

        /// <summary>
        /// Corner points of the polygon, in axis values. The last point joins the first.
        /// </summary>
        public PointDouble2D[] Points
        {
            get { return m_points; }
            set
            {
                m_points = value ?? new PointDouble2D[0];
                m_polygonStat.StatDataValid = false;
                InvalidateData();
            }
        }

        public Fill Fill
        {
            get { return m_fill; }
            set
            {
                m_fill = value;
                InvalidateData();
            }
        }

        /// <summary>
        /// Border line style.
        /// </summary>
        public LineStyle Border
        {
            get { return m_lineStyle; }
            set
            {
                m_lineStyle = value;
                InvalidateData();
            }
        }

        public PolygonSeriesTitle Title
        {
            get { return m_title; }
            set
            {
                m_title = value;
                InvalidateData();
            }
        }

        /// <summary>
        /// Drawn behind the other series when set.
        /// </summary>
        public bool Behind
        {
            get { return m_bBehind; }
            set
            {
                m_bBehind = value;
                InvalidateData();
            }
        }

        public bool BorderVisible
        {
            get { return m_bBorderVisible; }
            set
            {
                m_bBorderVisible = value;
                InvalidateData();
            }
        }

        /// <summary>
        /// Tracked by the line series cursors when set.
        /// </summary>
        public bool CursorTrackEnabled
        {
            get { return m_bCursorTrackEnabled; }
            set
            {
                m_bCursorTrackEnabled = value;
                InvalidateData();
            }
        }

        /// <summary>
        /// Statistics of the points (ranges valid while StatDataValid is set; a change of the points clears it).
        /// 012's axes call it NS.
        /// </summary>
        internal LineSeriesStat m_polygonStat;

        /// <summary>
        /// Draw data of the series' legend box icon (011's name).
        /// </summary>
        internal Arction.RenderingEngine.DrawData cjlgw;

        internal LineSeriesStat NS
        {
            get { return m_polygonStat; }
        }

        /// <summary>
        /// X and Y ranges of the points. False when there are none.
        /// </summary>
        internal bool GetMinMaxValues(out double minX, out double maxX, out double minY, out double maxY)
        {
            minX = maxX = minY = maxY = 0;
            PointDouble2D[] points = m_points;
            if (points == null || points.Length == 0)
                return false;
            minX = maxX = points[0].X;
            minY = maxY = points[0].Y;
            for (int i = 1; i < points.Length; i++)
            {
                if (points[i].X < minX) minX = points[i].X;
                if (points[i].X > maxX) maxX = points[i].X;
                if (points[i].Y < minY) minY = points[i].Y;
                if (points[i].Y > maxY) maxY = points[i].Y;
            }
            m_polygonStat.XMin = minX;
            m_polygonStat.XMax = maxX;
            m_polygonStat.VisibleYMin = minY;
            m_polygonStat.VisibleYMax = maxY;
            m_polygonStat.PointCount = points.Length;
            m_polygonStat.StatDataValid = true;
            return true;
        }

        /// <summary>
        /// Y range of the points whose X lies within xMin..xMax (zero Y values left out with ignoreZeros). False
        /// when no point lies there.
        /// </summary>
        internal bool OGC(out double minY, out double maxY, double xMin, double xMax, bool ignoreZeros)
        {
            minY = double.MaxValue;
            maxY = double.MinValue;
            bool found = false;
            PointDouble2D[] points = m_points;
            for (int i = 0; points != null && i < points.Length; i++)
            {
                if (points[i].X < xMin || points[i].X > xMax)
                    continue;
                if (ignoreZeros && points[i].Y == 0)
                    continue;
                if (points[i].Y < minY) minY = points[i].Y;
                if (points[i].Y > maxY) maxY = points[i].Y;
                found = true;
            }
            if (!found)
                minY = maxY = 0;
            return found;
        }

        /// <summary>
        /// The corner points in screen coordinates, through the series' axes (empty without axes).
        /// </summary>
        internal Arction.Wpf.Charting.PointFloat[] ScreenPoints
        {
            get
            {
                PointDouble2D[] points = m_points;
                if (points == null || m_axisX == null || m_axisY == null)
                    return new Arction.Wpf.Charting.PointFloat[0];
                Arction.Wpf.Charting.PointFloat[] screen = new Arction.Wpf.Charting.PointFloat[points.Length];
                for (int i = 0; i < points.Length; i++)
                    screen[i] = new Arction.Wpf.Charting.PointFloat(m_axisX.ValueToCoord(points[i].X), m_axisY.ValueToCoord(points[i].Y));
                return screen;
            }
        }

        /// <summary>
        /// Whether the point is over the polygon where the last frame drew it (034's polygon hit test, on what this
        /// build's frame keeps): inside the graph and, when limited, the Y axis segment (the base test); then inside the
        /// fill or on the border, from the corner points yvwga made the fill stencil and the outline of (cjljm).
        /// </summary>
        public override bool IsMouseOver(int x, int y)
        {
            Arction.RenderingDefinitions.PointFloat[] points = cjljm;
            if (!cjljj || points == null || !base.IsMouseOver(x, y))
                return false;
            // Fill first, then the border outline.
            if (MathRoutines.IsPointInPolygon(new Arction.Wpf.Charting.PointFloat(x, y), points.ToWpf()))
                return true;
            if (!m_bBorderVisible)
                return false;
            HitTestShape border = new HitTestShape();
            foreach (Arction.RenderingDefinitions.PointFloat point in points)
                border.Points.Add(new System.Drawing.PointF(point.X, point.Y));
            border.Points.Add(border.Points[0]);
            return border.IsMouseOver(x, y);
        }

        public override void Clear()
        {
            Points = new PointDouble2D[0];
        }

        internal override void _InvalidateCachedData()
        {
            // The polygon's geometry is built again on the next frame.
            cjkkz = true;
        }
    }
}
