// Written from its callers (the chart's XY drawing in 011 and 025): what the drawing keeps on the series between
// frames (draw data, vertex buffers, cached indexes, offsets and flags), under the names that code uses.
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Axes;

namespace Arction.Wpf.Charting.SeriesXY
{
    public partial class PointLineSeriesBase
    {
        // Error bar lines and points the drawing built, shifted with the data when the X axis scrolls.
        internal List<DrawData> m_errorbarLineDrawData = new List<DrawData>();
        internal List<DrawData> m_errorbarPointCombinedDrawData = new List<DrawData>();
        internal List<DrawData> m_errorbarPointDrawData = new List<DrawData>();

        /// <summary>The error bar lines under 025's name.</summary>
        internal List<DrawData> UOB
        {
            get { return m_errorbarLineDrawData; }
        }
        internal bool m_bContinuousOverScaleBreak;
        internal bool m_bUserInteraction;
        // The X of the last line point mapped, double.MinValue for none (the frame's "no earlier value").
        internal double GMB = double.MinValue;
        internal DrawData CMB;
        internal int OLB = -1;
        internal float HMB;
        internal object NMB;
        internal bool VMB;
        internal bool m_mouseHovered;
        internal double KLB = double.MinValue;
        internal DrawData cjlii;
        internal DrawData VIB;
        internal double m_lastAxisVisibleXAtUpdate;
        internal double m_lastXLeftMostValue;
        internal float m_lastXLeftMostPixels;
        internal bool m_alwaysUpdateTranslationX;
        internal object m_lineVertexBuffer;
        internal bool m_bHighlightDrawn;
        internal int cjlhu;
        internal float IMB;
        internal int m_iPointTextureNdx;
        internal double m_lastAxisVisibleXAtUpdatePoints;
        internal double NLB;
        internal bool cjlib;
        internal double cjlik;
        internal double cjlhr;
        internal int m_pointCount;
        internal int m_lastDataCursorIndexPoints;
        internal float m_lastXTopYValue;
        internal float m_lastLineCombinedDataXValue;
        internal float m_lastValueXPixelsInAdd;
        internal int m_pointTextureId;
        internal float FMB;
        internal double m_dPrevMinX;
        internal int m_iPrevStartIndex;
        internal double m_dPrevDrawMinX;
        internal int m_iPrevDrawStartIndex;
        internal bool m_forceLineDrawdataRecalculation;
        internal double m_lastXLeftMostValuePoints;
        internal bool[] m_pointTextureData;
        internal ObjectMouseState m_enumMouseState;
        internal int OMB;
        // The point pixel mask, its row width and where it is drawn (025's names) are 012's, which the hit test reads.
        internal bool[] SMB { get { return m_lineImagePixelsMask; } set { m_lineImagePixelsMask = value; } }
        internal PointFloat MMB { get { return m_ptfRenderOffset; } set { m_ptfRenderOffset = value; } }
        internal int m_iPrevFirstIndex;
        internal int m_iPrevLastIndex;
        internal float cjlim;
        internal int m_uiMarkerEventsCount;
        internal bool m_allPointsMissing;
        internal PointFloat m_pointTextureOffset;
        internal int[] backupPointlineOutIndecies;
        internal int[] pointLinesOutIndecies;
        internal int m_lineVertexBufferPrimitiveCount;
        internal int m_textureWidth;
        internal bool m_bNoRepetition;
        internal int TMB { get { return m_iPixelBufferIterateWidth; } set { m_iPixelBufferIterateWidth = value; } }
        internal bool m_bOnlyShowMarkersWhenNotFull;
        internal int m_iEventMarkerCount;
        internal bool JMB;

        internal int cjlce { get { return LLB; } set { LLB = value; } }
        internal AxisY m_assignedAxisY { get { return m_axisY; } }

        // Draw data lists the drawing keeps per segment or page.
        internal List<DrawDataGroup> ZLB = new List<DrawDataGroup> { new DrawDataGroup(null) };
        internal List<DrawDataGroup> m_sampleValuesForLine = new List<DrawDataGroup>();
        internal List<DrawData> AMB = new List<DrawData>();
        internal List<DrawData> m_sampleDrawDataListLine = new List<DrawData>();
        internal List<DrawDataGroup> m_sampleValuesForPoints = new List<DrawDataGroup>();
        internal List<DrawDataGroup> DMB = new List<DrawDataGroup> { new DrawDataGroup(null) };
        internal List<DrawData> EMB = new List<DrawData>();
        internal List<DrawData> m_sampleDrawDataListPoints = new List<DrawData>();
        internal List<DrawData> m_lineDrawDataRotated = new List<DrawData>();
        internal List<DrawData> m_vertexTextureDataRotated = new List<DrawData>();

        /// <summary>
        /// The data point nearest to the axis values (x, y) among the series' points (the error points when the series
        /// keeps those), distances taken relative to the axes' ranges; false when the series has no points.
        /// </summary>
        internal bool SolveNearestDataPoint(double x, double y, out double nearestX, out double nearestY, out int nearestIndex,
            PointsType pointsType, SeriesPoint[] points, SeriesErrorPoint[] pointsWithErrors)
        {
            nearestX = 0;
            nearestY = 0;
            nearestIndex = -1;
            bool errorPoints = pointsType == PointsType.ErrorPoints && pointsWithErrors != null;
            int count = System.Math.Min(m_iPointCount, errorPoints ? pointsWithErrors.Length : (points != null ? points.Length : 0));
            double xRange = m_axisX != null ? System.Math.Abs(m_axisX.m_dMaximum - m_axisX.m_dMinimum) : 1;
            double yRange = m_axisY != null ? System.Math.Abs(m_axisY.m_dMaximum - m_axisY.m_dMinimum) : 1;
            if (xRange == 0) xRange = 1;
            if (yRange == 0) yRange = 1;
            double best = double.MaxValue;
            for (int i = 0; i < count; i++)
            {
                double px = errorPoints ? pointsWithErrors[i].X : points[i].X;
                double py = errorPoints ? pointsWithErrors[i].Y : points[i].Y;
                double dx = (px - x) / xRange;
                double dy = (py - y) / yRange;
                double distance = dx * dx + dy * dy;
                if (distance < best)
                {
                    best = distance;
                    nearestX = px;
                    nearestY = py;
                    nearestIndex = i;
                }
            }
            return nearestIndex >= 0;
        }

        internal bool CWB(double x, double y, out double nearestX, out double nearestY, out int nearestIndex,
            PointsType pointsType, SeriesPoint[] points, SeriesErrorPoint[] pointsWithErrors)
        {
            return SolveNearestDataPoint(x, y, out nearestX, out nearestY, out nearestIndex, pointsType, points, pointsWithErrors);
        }
    }
}
