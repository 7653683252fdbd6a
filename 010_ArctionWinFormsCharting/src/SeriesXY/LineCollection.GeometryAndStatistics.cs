// Written for this build from its callers (the line collection's own code, the chart's legend drawing, the X and
// Y axes' fits): the collection's legend icon draw data, its owner view and mouse state under the names its code
// reads, the statistics of its segments and their Y range within an X range, and the number parse of its CSV
// reading.
using System;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.SeriesXY
{
    public partial class LineCollection
    {
        /// <summary>The legend box icon's draw data (made by the chart).</summary>
        [NonSerialized]
        internal Arction.RenderingEngine.DrawData AHB;

        /// <summary>What the segments' geometry is made with (m_rd, m_areaRenderer) and the blink highlight colour
        /// (ZL, the chart's current blink colour); null without a chart.</summary>
        internal LineCollectionContext m_lvc
        {
            get { return m_chart != null ? new LineCollectionContext { ZL = m_chart.ad } : null; }
        }

        internal class LineCollectionContext
        {
            internal LineGeometryMaker m_rd = new LineGeometryMaker();
            internal LineGeometryMaker m_areaRenderer = new LineGeometryMaker();
            internal System.Drawing.Color ZL = DefaultColors.SimpleHighlightGradient;
        }

        /// <summary>Makes the segments' line geometry (BG, point pairs in screen pixels) and area geometry (IB) with
        /// the line style.</summary>
        internal class LineGeometryMaker
        {
            internal RenderGeometryLine BG(PointFloat[] points, bool pointPairs, LineStyle lineStyle, bool roundCaps, bool ignored)
            {
                return new RenderGeometryLine(points, lineStyle);
            }

            internal AreaGeometry IB(PointFloat[] points, bool pointPairs, LineStyle lineStyle, bool roundCaps)
            {
                return new AreaGeometry(points, lineStyle);
            }
        }

        /// <summary>Makes the segments' geometry of the page (tile) for the X range.</summary>
        internal void RZD(double limitMinX, double limitMaxX, int index)
        {
            UpdateLineGeometry(limitMinX, limitMaxX, index);
        }

        /// <summary>The segments of the first (YGB) and second (ZGB) page as the GDI renderer's line shape.</summary>
        internal A.CL YGB
        {
            get { return MakeShape(m_renderGeomLine); }
        }

        internal A.CL ZGB
        {
            get { return MakeShape(m_renderGeomLineSelected); }
        }

        private A.CL MakeShape(RenderGeometryLine geometry)
        {
            if (geometry == null || m_chart == null || m_chart.GN == null)
                return null;
            return m_chart.GN.SB(geometry.Points, true, geometry.Style, true);
        }

        internal object m_view
        {
            get { return m_owner; }
        }

        internal MouseItemBase.ObjectMouseState m_mouseOverState
        {
            get { return LO; }
        }

        internal bool m_bSelected
        {
            get { return LO == MouseItemBase.ObjectMouseState.Selected; }
        }

        /// <summary>The statistics of the segments' end points (X and Y extent, count).</summary>
        internal void MakeXYCStatistics()
        {
            SegmentLine[] lines = m_aLineSegments;
            LineSeriesStat stat = new LineSeriesStat();
            stat.XMin = stat.VisibleXMin = stat.VisibleYMin = double.MaxValue;
            stat.XMax = stat.VisibleXMax = stat.VisibleYMax = double.MinValue;
            if (lines != null)
            {
                foreach (SegmentLine line in lines)
                {
                    stat.XMin = Math.Min(stat.XMin, Math.Min(line.AX, line.BX));
                    stat.XMax = Math.Max(stat.XMax, Math.Max(line.AX, line.BX));
                    stat.VisibleYMin = Math.Min(stat.VisibleYMin, Math.Min(line.AY, line.BY));
                    stat.VisibleYMax = Math.Max(stat.VisibleYMax, Math.Max(line.AY, line.BY));
                }
                stat.PointCount = stat.VisiblePointCount = lines.Length * 2;
            }
            stat.VisibleXMin = stat.XMin;
            stat.VisibleXMax = stat.XMax;
            stat.StatDataValid = stat.PointCount > 0;
            m_stat = stat;
        }

        /// <summary>The Y range of the segment end points within minX..maxX (zeros left out when asked); false when
        /// no end point is there.</summary>
        internal bool PZD(out double minY, out double maxY, double minX, double maxX, bool skipZeroY)
        {
            minY = double.MaxValue;
            maxY = double.MinValue;
            bool found = false;
            SegmentLine[] lines = m_aLineSegments;
            if (lines != null)
            {
                foreach (SegmentLine line in lines)
                {
                    found |= AddPoint(line.AX, line.AY, minX, maxX, skipZeroY, ref minY, ref maxY);
                    found |= AddPoint(line.BX, line.BY, minX, maxX, skipZeroY, ref minY, ref maxY);
                }
            }
            return found;
        }

        private static bool AddPoint(double x, double y, double minX, double maxX, bool skipZeroY, ref double minY, ref double maxY)
        {
            if (x < minX || maxX < x || (skipZeroY && y == 0) || double.IsNaN(y))
                return false;
            minY = Math.Min(minY, y);
            maxY = Math.Max(maxY, y);
            return true;
        }

        /// <summary>A number of a CSV field, with a dot or a comma as the decimal separator.</summary>
        private static double ParseToDbl(string text)
        {
            return ChartTools.ParseDouble(text, '.');
        }
    }
}
