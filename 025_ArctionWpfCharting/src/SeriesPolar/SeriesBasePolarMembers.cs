// Members of the polar series written from their callers (the polar view and its legend box, and the chart's
// polar drawing in both of its versions), over the series' own state.
using System;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.Views.ViewPolar;
using PointFloatRD = Arction.RenderingDefinitions.PointFloat;

namespace Arction.Wpf.Charting.SeriesPolar
{
    public abstract partial class SeriesBasePolar
    {
        /// <summary>The series' mouse state (011's drawing's name).</summary>
        internal ObjectMouseState cjkkx
        {
            get { return m_mouseState; }
        }

        /// <summary>The polar axis the series is drawn on (012's name; the mouse item's m_axisPolar).</summary>
        internal AxisPolar KB
        {
            get { return m_axisPolar; }
            set { m_axisPolar = value; }
        }

        // Draw data of the series (the drawing code's names).
        [NonSerialized] internal DrawData DrawDataBackground;
        [NonSerialized] internal DrawData DrawDataSeriesFill;
        [NonSerialized] internal DrawData DrawDataSeriesStroke;

        // The same draw data under 011's names: background, line and point shapes.
        internal DrawData m_drawDataLine
        {
            get { return DrawDataBackground; }
        }

        internal DrawData m_dataPoints
        {
            get { return DrawDataSeriesFill; }
        }

        internal DrawData m_rectSteps
        {
            get { return DrawDataSeriesStroke; }
        }

        [NonSerialized] internal WpfFont m_font;
        [NonSerialized] internal SharedFont m_fontDX;

        // Drawing state; m_isDirty is the view's VG (set when a zoom, pan or resize moved the series).
        internal bool m_isDirty
        {
            get { return VG; }
            set { VG = value; }
        }
        [NonSerialized] internal bool m_isHighlighted;
        [NonSerialized] internal bool m_bModified;
        [NonSerialized] internal bool m_bClipForMouseHighlight;
        [NonSerialized] internal bool m_bMouseHighlightUpdateDD;

        /// <summary>The polar axis under the view's and the drawing code's names.</summary>
        /// <summary>The series' axis (the mouse drag code's name).</summary>
        internal AxisPolar axisPolar
        {
            get { return KB; }
        }

        internal AxisPolar OB
        {
            get { return KB; }
        }

        internal AxisPolar cjklt
        {
            get { return KB; }
        }

        /// <summary>The series' legend box entry (the drawing code's names).</summary>
        internal LegendBoxMouseObject GIB
        {
            get
            {
                if (m_legendBoxObject == null)
                    m_legendBoxObject = new LegendBoxMouseObject(this);
                return m_legendBoxObject;
            }
        }

        internal LegendBoxMouseObject cjktm
        {
            get { return GIB; }
        }

        /// <summary>
        /// Text of the series' legend box entry; false when the series is not shown in the legend box.
        /// </summary>
        internal bool EGC(out string text)
        {
            text = m_title != null ? m_title.m_strTitleText : "";
            return m_bShowInLegendBox && m_bVisible;
        }

        /// <summary>
        /// Frees the draw data; it is rebuilt on the next frame.
        /// </summary>
        internal void GEC(bool bPlayAnimations)
        {
            DrawDataBackground = DrawDataSeriesFill = DrawDataSeriesStroke = null;
            m_isDirty = true;
            InvalidateRendering();
        }

        /// <summary>
        /// Prepares the fonts of the series for a frame of the given view.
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
        /// Builds the series' draw data for the frame from its points on its axis: an area series' fill between the centre
        /// and its closed outline (DrawDataBackground, drawn first), the line through the points (DrawDataSeriesFill, its
        /// vertices carrying the amplitude, or the angle, for the palette), the point shapes (DrawDataSeriesStroke, drawn
        /// last), and the middle of the points for the title. The layout offset (the chart's running offset of the axes'
        /// layers) does not move a series, which lies on its axis' own scale.
        /// </summary>
        internal void PreCalculatePointPositions(double dLayoutOffset)
        {
            DrawData.DisposeAndNull(ref DrawDataBackground);
            DrawData.DisposeAndNull(ref DrawDataSeriesFill);
            DrawData.DisposeAndNull(ref DrawDataSeriesStroke);
            m_titleCenter = new PointFloat(float.NaN, float.NaN);
            m_isDirty = false;
            LightningChart chart = m_chart;
            int count = m_aPoints != null ? Math.Min(m_iPointCount, m_aPoints.Length) : 0;
            if (KB == null || chart == null || chart.m_rd == null || count < 1)
                return;
            bool bArea = this is AreaSeriesPolar;
            bool bClosed = bArea || (this is PointLineSeriesPolar && ((PointLineSeriesPolar)this).m_bClosedLine);
            int vertexCount = bClosed && count > 2 ? count + 1 : count;
            PointFloatRD[] vertices = new PointFloatRD[vertexCount];
            float[] values = new float[vertexCount];
            float sumX = 0f;
            float sumY = 0f;
            for (int i = 0; i < count; i++)
            {
                PolarSeriesPoint point = m_aPoints[i];
                vertices[i] = KB.YFC(point.Angle * Math.PI / 180.0, point.Amplitude);
                values[i] = (float)(m_ColorStyle == PolarColorStyle.PalettedByAngle ? point.Angle : point.Amplitude);
                sumX += vertices[i].X;
                sumY += vertices[i].Y;
            }
            if (vertexCount > count)
            {
                vertices[count] = vertices[0];
                values[count] = values[0];
            }
            m_titleCenter = new PointFloat(sumX / count, sumY / count);
            if (bArea && count > 2)
            {
                PointFloatRD[] triangles = new PointFloatRD[(vertexCount - 1) * 3];
                for (int i = 0; i + 1 < vertexCount; i++)
                {
                    triangles[i * 3] = KB.m_drawCenter;
                    triangles[i * 3 + 1] = vertices[i];
                    triangles[i * 3 + 2] = vertices[i + 1];
                }
                chart.m_rd.MakeTriangleListDrawData(ref DrawDataBackground, triangles, ((AreaSeriesPolar)this).m_fillColor.ToArgb());
            }
            if (m_bLineVisible && m_lineStyle != null && vertexCount > 1)
                chart.m_rd.MakeLineDrawData(ref DrawDataSeriesFill, vertices, false, m_lineStyle.m_fWidth, m_lineStyle.m_enumPattern, m_lineStyle.m_iPatternScale, m_lineStyle.m_enumAntiAliasing, m_lineStyle.m_color.ToArgb(), m_lineStyle.KBB, true, false, values);
            if (m_bPointsVisible && m_pointStyle != null)
            {
                PointFloatRD[] centers = new PointFloatRD[count];
                Array.Copy(vertices, centers, count);
                chart.m_rd.MakeShapeListDrawData(ref DrawDataSeriesStroke, centers, ExtensionsClass.ToShapeData(m_pointStyle), !m_bMouseInteraction, false, null, default(PointColoringTarget));
            }
            m_bRenderDataDirty = false;
        }

        /// <summary>Builds the draw data of the series for the frame (011's name; 011's drawing reads m_drawDataLine,
        /// m_dataPoints and m_rectSteps).</summary>
        internal void wyorf(int iOption)
        {
            PreCalculatePointPositions(0);
            m_bModified = true;
        }

        /// <summary>
        /// Change notice with the flags of 012's area series.
        /// </summary>
        internal void OnInternalPropertyChanged(int flags)
        {
            ChildPropertyChanged(this, this, (uint)flags, "");
        }

        /// <summary>
        /// Amplitude range of the points whose angle is within the range.
        /// </summary>
        public bool GetMinMaxFromAngleRange(out double dMin, out double dMax, double dAngleMin, double dAngleMax)
        {
            return GetMinMaxFromXRange(out dMin, out dMax, dAngleMin, dAngleMax);
        }
    }
}
