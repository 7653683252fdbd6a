// Written from its callers (the chart's polygon drawing in 011 and 025, the automatic label placing): the polygon's
// geometry for the frame (a triangle fan from its centre as the fill stencil, its bounding rectangle for the fill,
// its outline), kept per page in 011's lists, and the highlight colour.
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;

namespace Arction.Wpf.Charting.SeriesXY
{
    public partial class PolygonSeries
    {
        /// <summary>The highlighted polygon's fill colour.</summary>
        internal ColorRD cjldg
        {
            get { return ColorRD.FromArgb(m_colorSimpleHighlight.ToArgb()); }
        }

        /// <summary>The rectangles the polygon is filled in (its bounding rectangles, 025's list).</summary>
        internal IEnumerable<RectangleF> FillRectangles
        {
            get { return JRB; }
        }

        /// <summary>
        /// The geometry is to be built again (011's cjkkz; 025's name K, which on a polygon series hides the mouse item's
        /// state K for polygon-typed readers: the mouse handling reads it through the base type).
        /// </summary>
        internal new bool K
        {
            get { return cjkkz; }
            set { cjkkz = value; }
        }

        /// <summary>The page the geometry is kept in.</summary>
        internal int yvwgi()
        {
            return m_iBufferIndex;
        }

        /// <summary>
        /// Builds the polygon's geometry for drawMode 0 (the X axis' primary page, kept in the lists at the series' buffer
        /// index: 025's BC, JRB, XB) or 1 (the sweeping axis' secondary page, kept in the single fields: CC, KRB, YB):
        /// the fill stencil, the bounding rectangle the fill is drawn in, and the outline when the border is shown, from the
        /// corner points on that page, of which the primary page's are kept in cjljm (the vector export and the hit test read them).
        /// Without the engine, the axes or three corners nothing is built.
        /// </summary>
        internal void yvwga(float segmentTop, float segmentHeight, double rangeMin, double rangeMax, int drawMode, RectangleRD clipRect)
        {
            cjljj = false;
            LightningChart chart = Chart;
            if (chart == null || chart.m_rd == null || m_axisX == null || m_axisY == null || m_points.Length < 3)
            {
                return;
            }
            // X in the page's range (a sweeping axis' second page is the next range over the same pixels), Y in the segment.
            Arction.RenderingDefinitions.PointFloat[] points = chart.m_viewXY.ZFC(m_points, segmentTop, segmentHeight, rangeMin, rangeMax, m_axisX, m_axisY);
            if (drawMode == 0)
            {
                cjljm = points;
            }
            float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue, sumX = 0, sumY = 0;
            Arction.RenderingDefinitions.PointFloat[] closed = new Arction.RenderingDefinitions.PointFloat[points.Length + 1];
            for (int i = 0; i < points.Length; i++)
            {
                closed[i] = points[i];
                minX = System.Math.Min(minX, points[i].X);
                maxX = System.Math.Max(maxX, points[i].X);
                minY = System.Math.Min(minY, points[i].Y);
                maxY = System.Math.Max(maxY, points[i].Y);
                sumX += points[i].X;
                sumY += points[i].Y;
            }
            closed[points.Length] = points[0];
            Arction.RenderingDefinitions.PointFloat center = new Arction.RenderingDefinitions.PointFloat(sumX / points.Length, sumY / points.Length);
            RectangleRD bounds = new RectangleRD(minX, minY, maxX - minX, maxY - minY);
            DrawData stencil = chart.m_rd.MakeCenteredTriangleDrawData(center, closed, new ColorRD(255, 255, 255, 255), true);
            DrawData outline = null;
            if (m_bBorderVisible && m_lineStyle != null)
            {
                outline = chart.m_rd.MakeLineDrawData(closed, false, (float)m_lineStyle.m_dWidth, m_lineStyle.m_enumPattern, m_lineStyle.m_iPatternScale,
                    m_lineStyle.m_enumAntiAliasing, m_lineStyle.cjkkv, m_lineStyle.cjkkw, false, false);
            }
            // The title's placing reads the list's rectangle before it takes KRB on the secondary page.
            int page = yvwgi();
            while (cjljh.Count <= page) cjljh.Add(new RectangleRD());
            if (drawMode == 0)
            {
                while (cjljb.Count <= page) cjljb.Add(new DrawDataGroup(new fxplx()));
                while (cjljd.Count <= page) cjljd.Add(new DrawDataGroup(new fxplx()));
                cjljb[page].ClearDrawData();
                cjljb[page].AddDrawData(stencil);
                cjljd[page].ClearDrawData();
                if (outline != null)
                {
                    cjljd[page].AddDrawData(outline);
                }
                cjljh[page] = bounds;
            }
            else
            {
                DrawData.DisposeAndNull(ref cjljc);
                DrawData.DisposeAndNull(ref cjlje);
                cjljc = stencil;
                cjlje = outline;
                cjlji = bounds;
            }
            cjljj = true;
        }

        /// <summary>
        /// The view's release of the series (zoom, pan, axis range, new points): the fill stencils, rectangles and outlines
        /// yvwga built for both pages are dropped, so the next frame builds them again at the axes' ranges (the drawing
        /// builds a page whose list is empty or whose second-page stencil is null), as 034's polygon series clears its
        /// stack draw data when it is released.
        /// </summary>
        internal override void ReleaseDrawData()
        {
            cjljb.GB();
            cjljd.GB();
            cjljh.Clear();
            DrawData.DisposeAndNull(ref cjljc);
            DrawData.DisposeAndNull(ref cjlje);
        }

        internal void DGC(float segmentTop, float segmentHeight, double rangeMin, double rangeMax, int drawMode, RectangleRD clipRect)
        {
            yvwga(segmentTop, segmentHeight, rangeMin, rangeMax, drawMode, clipRect);
        }
    }
}
