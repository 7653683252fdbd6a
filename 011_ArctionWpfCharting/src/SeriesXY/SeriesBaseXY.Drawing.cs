// Written from its callers (the chart's XY drawing in 011 and 025): what the drawing keeps on the series between
// frames (draw data, vertex buffers, cached indexes, offsets and flags), under the names that code uses.
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Axes;

namespace Arction.Wpf.Charting.SeriesXY
{
    public partial class SeriesBaseXY
    {
        internal bool BOB;
        internal DrawData cjlch;
        internal float cjlad;
        /// <summary>The point count the drawing checks before drawing (a line series' points, a polygon's corners).</summary>
        internal int CJB
        {
            get
            {
                PointLineSeriesBase line = this as PointLineSeriesBase;
                PolygonSeries polygon = this as PolygonSeries;
                return line != null ? line.m_iPointsSize : polygon != null && polygon.Points != null ? polygon.Points.Length : 0;
            }
        }
        internal bool WLB;
        internal DrawData UIB;
        internal bool cjlac;
        internal double MLB;
        internal float KMB;
        /// <summary>The series' mouse state (011's name).</summary>
        internal ObjectMouseState cjkkx
        {
            get { return m_mouseState; }
        }
        internal bool m_shouldUpdateAllDrawDataInAddFilter;
        internal int m_drawMode;
        internal object m_vertexBufferData;
        internal float m_fMovingOffY;
        internal bool m_bMouseIsOverSeries;
        internal DrawData m_staticAreaDrawData;
        internal ObjectMouseState m_resolvedMouseState;
        internal bool m_bBoundsChanged;
        internal DrawData m_staticDataAreaDrawData;
        internal bool cjlck;
        internal bool m_bNeedsRender;

        // The axes and the chart under the names the drawing gives them.
        internal AxisX AxisX { get { return m_axisX; } }
        internal AxisX AxisXRef { get { return m_axisX; } }
        internal AxisX RelatedAxisX { get { return m_axisX; } }
        internal AxisX m_AxisX { get { return m_axisX; } }
        internal AxisX m_axisx { get { return m_axisX; } }
        internal AxisY RelatedAxisY { get { return m_axisY; } }
        internal AxisY m_AxisY { get { return m_axisY; } }
        internal AxisY m_axisYRelated { get { return m_axisY; } }
        internal AxisY AssignedAxisY { get { return m_axisY; } }
        internal AxisY m_axisYReference { get { return m_axisY; } set { m_axisY = value; } }
        internal LightningChart Chart { get { return B; } }
        internal ClipArea[] m_clipAreas { get { return ClipAreas; } set { ClipAreas = value; } }
        internal int cjkws { get { return CJB; } }
        internal double cjlhs { get { return MLB; } set { MLB = value; } }

        /// <summary>The series' legend box entry (011: cjktm, 025: GIB).</summary>
        internal Arction.Wpf.Charting.Views.LegendBoxMouseObject cjktm
        {
            get { return LBmouse; }
        }

        internal Arction.Wpf.Charting.Views.LegendBoxMouseObject GIB
        {
            get { return LBmouse; }
        }

        internal AxisY AxisY
        {
            get { return m_axisY; }
        }

        /// <summary>The series is linked to the view (else the drawing links it: Bind).</summary>
        internal bool GTD(Arction.Wpf.Charting.Views.ViewXY.ViewXY view)
        {
            return _owner == view;
        }

        internal bool ompaj(Arction.Wpf.Charting.Views.ViewXY.ViewXY view)
        {
            return GTD(view);
        }

        internal void Bind(Arction.Wpf.Charting.Views.ViewXY.ViewXY view)
        {
            TDC(view);
        }

        /// <summary>The drawing's check of the series before it is drawn: BeforeSeriesRendering's handlers may set the flag.</summary>
        internal virtual void ITD(ref bool flag)
        {
            // BeforeSeriesRendering: a handler sets the flag to cancel the series' rendering. The
            // flag starts false for each series, so one cancelled series leaves the next drawn.
            flag = false;
            BeforeSeriesRenderingHandler handler = _beforeSeriesRendering;
            if (handler != null)
            {
                handler(this, ref flag);
            }
        }

        internal void ompas(ref bool flag)
        {
            ITD(ref flag);
        }

        /// <summary>The legend text and its colour under 011's names (012's VOB and WOB).</summary>
        internal bool yvwgm(out string text)
        {
            return VOB(out text);
        }

        internal ColorRD yvwgn()
        {
            return WOB();
        }

        /// <summary>Index of the draw data buffer (page) the drawing fills.</summary>
        [System.NonSerialized]
        internal int m_iBufferIndex;

        internal int MGC()
        {
            return m_iBufferIndex;
        }

        /// <summary>The mouse is over the series' legend entry: the series is highlighted while it is.</summary>
        internal void HighLightSeriesN(bool mouseOver)
        {
            m_bMouseIsOverSeries = mouseOver;
            m_bMouseHighlighted = mouseOver;
        }

        /// <summary>Moves the series to another view (the chart manager's step).</summary>
        internal void SetOwnerView(Arction.Wpf.Charting.Views.ViewXY.ViewXY view)
        {
            TDC(view);
        }

        internal void ResetRenderData()
        {
            ReleaseDrawData();
        }

        /// <summary>
        /// The series' region on screen is to be worked out again (after a change of its data or its axes): its
        /// draw data is freed and built again on the next frame.
        /// </summary>
        internal void SetSeriesRegionOfInterest(bool immediate)
        {
            ReleaseDrawData();
        }

        /// <summary>The series' axes under the series title's names.</summary>
        internal AxisX AssignedXAxis
        {
            get { return m_axisX; }
        }

        internal AxisY AssignedYAxis
        {
            get { return m_axisY; }
        }
    }
}
