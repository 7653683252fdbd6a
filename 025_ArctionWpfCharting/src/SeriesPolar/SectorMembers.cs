// Members of the polar sector written from their callers (012's sector code itself, the polar view, its
// legend box, the half-donut gauge and the chart's polar drawing in both of its versions), over the sector's
// own state.
using System;
using System.ComponentModel;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.Views.ViewPolar;

namespace Arction.Wpf.Charting.SeriesPolar
{
    public partial class Sector
    {
        private bool m_bClipInsideGraph = true;
        private CenterClipping m_centerClipping = CenterClipping.Center;
        private bool m_bAllowDragging = true;

        [NonSerialized] internal MouseItemBase.ObjectMouseState m_objectMouseStateNew;
        [NonSerialized] internal bool m_bComplexPropertyChange;
        [NonSerialized] internal bool m_bLegendHighlight;

        /// <summary>Set when the sector's geometry has to be rebuilt (the view's name of m_isDirty).</summary>
        internal bool VG
        {
            get { return m_isDirty; }
            set { m_isDirty = value; }
        }

        /// <summary>Part of the sector hit by the last mouse test.</summary>
        [NonSerialized] internal eEvaluationAreaType I = eEvaluationAreaType.TypeOutside;

        // Drawing state and draw data (the drawing code's names).
        [NonSerialized] internal bool m_isDirty = true;
        [NonSerialized] internal bool m_isHighlighted;
        [NonSerialized] internal bool m_bIsMouseOver;
        [NonSerialized] internal ViewXYZ.NoAreaTypeEnum m_areaType = ViewXYZ.NoAreaTypeEnum.None;
        [NonSerialized] internal DrawData m_lineDataStencilDD;
        [NonSerialized] internal DrawData m_lineDataStroke;
        [NonSerialized] internal System.Drawing.RectangleF m_rectFill;

        /// <summary>The sector's fill bounds (011's name).</summary>
        internal System.Drawing.RectangleF cjllm
        {
            get { return m_rectFill; }
            set { m_rectFill = value; }
        }

        /// <summary>The sector's axis (the mouse drag code's name).</summary>
        internal AxisPolar axisPolar
        {
            get { return m_axisPolar; }
        }
        [NonSerialized] internal WpfFont m_font;
        [NonSerialized] internal SharedFont m_fontDX;
        [NonSerialized] internal AxisPositionPolar cjkkx = AxisPositionPolar.Default;
        [NonSerialized] internal bool cjkks;
        [NonSerialized] internal bool cjkwk;

        /// <summary>The sector's fill and border draw data (011's names).</summary>
        internal DrawData cjllt
        {
            get { return m_lineDataStencilDD; }
        }

        internal DrawData cjllu
        {
            get { return m_lineDataStroke; }
        }

        [NonSerialized] internal Arction.RenderingDefinitions.PointFloat cjlln;

        #region Axis under its other names

        internal AxisPolar OB
        {
            get { return m_axisPolar; }
        }

        internal AxisPolar cjklt
        {
            get { return m_axisPolar; }
            set { m_axisPolar = value; }
        }

        internal AxisPolar m_polarAxis
        {
            get { return m_axisPolar; }
            set { m_axisPolar = value; }
        }

        internal AxisPolar m_axis
        {
            get { return m_axisPolar; }
        }

        #endregion

        #region Owner and mouse state under 012's sector's names

        internal ChartNode m_nodeOwner
        {
            get { return owner as ChartNode; }
        }

        internal ObjectMouseState m_objectMouseState
        {
            get { return m_mouseState; }
            set { m_mouseState = value; }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Only the part of the sector inside the graph circle is drawn.
        /// </summary>
        [DefaultValue(true)]
        [Description("Only the part of the sector inside the graph circle is drawn.")]
        public bool ClipInsideGraph
        {
            get { return m_bClipInsideGraph; }
            set
            {
                m_bClipInsideGraph = value;
                GEC();
            }
        }

        /// <summary>
        /// Whether the sector is clipped at the center or at the axis' inner circle.
        /// </summary>
        [Description("Whether the sector is clipped at the center or at the axis' inner circle.")]
        public CenterClipping CenterClipping
        {
            get { return m_centerClipping; }
            set
            {
                m_centerClipping = value;
                GEC();
            }
        }

        /// <summary>
        /// The sector can be turned with the mouse.
        /// </summary>
        [DefaultValue(true)]
        [Description("The sector can be turned with the mouse.")]
        public bool AllowDragging
        {
            get { return m_bAllowDragging; }
            set { m_bAllowDragging = value; }
        }

        /// <summary>
        /// The sector reacts to the mouse.
        /// </summary>
        [DefaultValue(true)]
        [Description("The sector reacts to the mouse.")]
        public bool AllowUserInteraction
        {
            get { return m_bMouseInteraction; }
            set { m_bMouseInteraction = value; }
        }

        /// <summary>
        /// Highlighting of the sector under the mouse.
        /// </summary>
        [Description("Highlighting of the sector under the mouse.")]
        public MouseOverHighlight Highlight
        {
            get { return m_mouseHighlight; }
            set { m_mouseHighlight = value; }
        }

        #endregion

        /// <summary>
        /// Change notice with the flags of 012's sector code.
        /// </summary>
        internal void NotifyPropertyChanged(int flags)
        {
            ChildPropertyChanged(this, this, (uint)flags, "");
        }

        /// <summary>
        /// Asks for a frame after a change.
        /// </summary>
        public void Invalidate(uint flags, string param)
        {
            ChildPropertyChanged(this, this, flags, param ?? "");
        }

        /// <summary>
        /// True when the screen point is on the sector.
        /// </summary>
        public bool IsPositionOver(int x, int y, bool bUseDip)
        {
            return IsMouseOver(x, y);
        }

        /// <summary>
        /// Frees the geometry; it is rebuilt on the next frame.
        /// </summary>
        internal override void GEC()
        {
            m_lineDataStencilDD = null;
            m_lineDataStroke = null;
            m_vrdGeometry = null;
            m_vrdGeometryBorder = null;
            m_isDirty = true;
        }

        /// <summary>
        /// Updates the sector after its axis changed (center, diameter or range).
        /// </summary>
        internal void QFC()
        {
            GEC();
        }

        /// <summary>Rebuilds the geometry for the frame (011's name).</summary>
        internal void qfhdx()
        {
            PreCalculatePointPositions();
        }

        internal bool cjkkz
        {
            get { return VG; }
        }

        /// <summary>
        /// The title and legend box entry are drawn again.
        /// </summary>
        internal void SetTitleAndLegendDirty()
        {
            if (m_title != null)
                m_title.m_rectDraw = System.Drawing.Rectangle.Empty;
        }

        /// <summary>
        /// Prepares the title font for a frame of the given view.
        /// </summary>
        internal void InitForThisRender(ViewPolar view)
        {
            if (m_title != null)
            {
                m_font = m_title.m_font;
                if (m_font != null)
                    m_fontDX = new SharedFont(m_font.Family.Source, (float)m_font.Size);
            }
        }

        /// <summary>
        /// Builds the sector's draw data for the frame from its axis: the filled ring sector between the pixel radii of
        /// its amplitudes and the screen angles of its begin and end angles (the stencil and 011's fill, m_lineDataStencilDD
        /// and cjllt), its bounds (m_rectFill), its border line over the outline (m_lineDataStroke, 011's cjllu; the
        /// border's edge style moves the ring in or out by half the line width) and its title's place. The layout offset
        /// (0 for the sector's own layer, the only one its callers give) does not move the sector.
        /// </summary>
        internal void PreCalculatePointPositions(double dLayoutOffset)
        {
            LightningChart chart = m_chart;
            if (m_axisPolar == null || chart == null || chart.m_rd == null)
                return;
            Arction.RenderingDefinitions.PointFloat center = m_axisPolar.m_drawCenter;
            double r1 = RadiusOf(center, m_dMinAmplitude);
            double r2 = RadiusOf(center, m_dMaxAmplitude);
            double inner = Math.Max(0, Math.Min(r1, r2));
            double outer = Math.Max(r1, r2);
            double deltaInner = 0;
            double deltaOuter = 0;
            float width = m_lineStyleBorder != null ? m_lineStyleBorder.m_fWidth : 0f;
            if (width > 0f && (m_edgeStyle == BorderStyle.Inner || m_edgeStyle == BorderStyle.Outer))
            {
                double half = m_edgeStyle == BorderStyle.Inner ? width / 2.0 : -width / 2.0;
                inner = Math.Max(0, inner + half);
                outer -= half;
                deltaInner = inner > 0 ? Math.Atan(half / inner) : 0;
                deltaOuter = outer > 0 ? Math.Atan(half / outer) : 0;
            }
            double origin = m_axisPolar.m_dAngleOrigin_rads;
            double begin = m_axisPolar.m_bReversed ? -m_dBeginAngle - origin : m_dBeginAngle + origin;
            double end = m_axisPolar.m_bReversed ? -m_dEndAngle - origin : m_dEndAngle + origin;
            if (end < begin)
            {
                double swap = begin;
                begin = end;
                end = swap;
            }
            Arction.RenderingDefinitions.PointFloat[] outline = null;
            RectangleRD bounds = new RectangleRD();
            DrawData.DisposeAndNull(ref m_lineDataStencilDD);
            System.Drawing.Color color = m_fill != null ? m_fill.m_color : System.Drawing.Color.White;
            chart.m_rd.MakeCircleSectorDrawData(center, begin, end, deltaInner, deltaOuter, outer, color, color, outer - inner, ref outline, ref bounds, ref m_lineDataStencilDD);
            m_rectFill = new System.Drawing.RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
            DrawData.DisposeAndNull(ref m_lineDataStroke);
            if (outline != null && width > 0f && m_edgeStyle != BorderStyle.None)
                m_lineDataStroke = chart.m_rd.MakeLineDrawData(outline, false, width, m_lineStyleBorder.m_enumPattern, m_lineStyleBorder.m_iPatternScale, m_lineStyleBorder.m_enumAntiAliasing, m_lineStyleBorder.m_color.ToArgb(), m_lineStyleBorder.KBB, true, false);
            if (m_title != null)
            {
                m_pointTitle = m_axisPolar.PolarCoordinateToWindowCoordinate(m_title);
                cjlln = m_pointTitle;
            }
            m_isDirty = false;
        }

        /// <summary>Distance from the axis centre, in pixels, at which the axis draws the amplitude.</summary>
        private double RadiusOf(Arction.RenderingDefinitions.PointFloat center, double dAmplitude)
        {
            return AxisRoundBase.Distance(m_axisPolar.m_ValueToCoord(0, dAmplitude), center);
        }

        /// <summary>The sector's own layer (025's polar drawing): no radial offset.</summary>
        internal void PreCalculatePointPositions()
        {
            PreCalculatePointPositions(0.0);
        }
    }
}
