// Written from its callers (the chart's XY drawing in 011 and 025, the automatic label placing, the event marker
// drawing): the series' screen points for the line and the points under the names that code uses (each forwards to
// CPB, which maps the data within the view to pixels), the extents of the last line points, and the state the
// drawing keeps on the series between frames.
using System.Collections.Generic;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Views.ViewXY;
using RD = Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.SeriesXY
{
    public partial class PointLineSeriesBase
    {
        /// <summary>Draw data of the points per palette (one set: the series is drawn with one point texture).</summary>
        internal class PaletteDrawData
        {
            internal List<DrawData> m_drawDataList = new List<DrawData>();
        }

        internal List<PaletteDrawData> m_instanceVerticalPalette = new List<PaletteDrawData> { new PaletteDrawData() };
        internal List<PaletteDrawData> m_vertexTextureData = new List<PaletteDrawData> { new PaletteDrawData() };

        internal int GetPaletteIndex()
        {
            // One palette draw data instance is kept per series (the lists hold one entry): always the first.
            return 0;
        }

        /// <summary>Where the line is broken into gaps.</summary>
        internal DataBreakingOptions m_dataBreaking = new DataBreakingOptions();

        /// <summary>One-shot request (025's drawing) to shift and rebuild the scrolled line once.</summary>
        internal bool RLB;

        /// <summary>The extents in pixels of the last line points worked out (left, right, top, bottom).</summary>
        internal float cjlhx;
        internal float cjlhy;
        internal float cjlhz;
        internal float cjlia;

        internal float SLB { get { return cjlhx; } }
        internal float TLB { get { return cjlhy; } }
        internal float ULB { get { return cjlhz; } }
        internal float VLB { get { return cjlia; } }

        /// <summary>The line points worked out per segment (011's list the drawing checks before the first segment).</summary>
        internal List<RD.PointFloat[]> cjlic = new List<RD.PointFloat[]>();

        /// <summary>The width of a point as drawn, in pixels.</summary>
        internal float m_fPointRenderWidth
        {
            get { return m_pointStyle != null ? (float)m_pointStyle.Width : 0f; }
        }

        internal object m_pointDataBuffer;
        internal object m_graphModel;
        internal ObjectTracker m_objectTracker = new ObjectTracker();

        internal bool HasDrawableData()
        {
            return m_iPointCount > 0;
        }

        internal bool IGC()
        {
            return HasDrawableData();
        }

        /// <summary>The series' axes are assigned in the view (else the drawing runs the automatic calculations).</summary>
        internal bool Validate(ViewXY view)
        {
            return IsPopulated(view);
        }

        /// <summary>The automatic calculations of the series' axis (none for the base series).</summary>
        internal virtual void HandleAutoCalculate(ViewXY view)
        {
            // The base series has no automatic calculation of its own (the series that have one override this).
        }

        internal int GetRenderingIndex()
        {
            return m_iBufferIndex;
        }

        /// <summary>The drawn data moved by the X translation: the left-most pixel follows it.</summary>
        internal void ApplyTranslation(int renderingIndex, float translationPixels)
        {
            m_lastXLeftMostPixels += translationPixels;
        }

        /// <summary>The whole draw data is rebuilt when the drawing asked for it.</summary>
        internal void CheckUpdateAllDrawData(ref bool updateAll)
        {
            if (m_forceLineDrawdataRecalculation)
            {
                updateAll = true;
                m_forceLineDrawdataRecalculation = false;
            }
        }

        internal bool IsOwnedBy(ViewXY view)
        {
            return GTD(view);
        }

        internal bool IsDashedLine()
        {
            return m_lineStyle != null && m_lineStyle.m_enumPattern != RD.LinePattern.Solid;
        }

        /// <summary>Error bars start with a gap (only series that keep error points).</summary>
        internal bool IsErrorBarNaNStartUsed()
        {
            FreeformPointLineSeries freeform = this as FreeformPointLineSeries;
            PointLineSeries pointLine = this as PointLineSeries;
            return (freeform != null && freeform.m_pointsType == PointsType.ErrorPoints)
                || (pointLine != null && pointLine.m_pointsType == PointsType.ErrorPoints);
        }

        /// <summary>The line's points go to the engine as separate segments (true) or as one strip (false).</summary>
        internal bool CSD()
        {
            // A point line series' line is one strip through its points.
            return false;
        }

        /// <summary>Line antialiasing uses levels (freeform series).</summary>
        internal bool QTD()
        {
            return m_lineStyle != null && m_lineStyle.m_enumAntiAliasing != RD.LineAntialias.None;
        }

        internal bool wcwls()
        {
            return CSD();
        }

        /// <summary>The line's screen points within the view, one array (no separate point colours).</summary>
        internal List<RD.PointFloat[]> CalculateLineData(double xMin, double xMax, int width, int marginLeft, int marginRight, int listIndex,
            double xStart, int pointsBefore, double offset, bool errorBarNaNStart, out List<int[]> colors, bool store)
        {
            colors = null;
            List<RD.PointFloat[]> list = new List<RD.PointFloat[]>();
            RD.PointFloat[] points = CalculatePointData(xMin, xMax, width, marginLeft, marginRight, listIndex, xStart, pointsBefore, offset, out int[] pointColors);
            if (points == null)
            {
                return list;
            }
            list.Add(points);
            if (store)
            {
                cjlic = list;
            }
            cjlhx = cjlhz = float.MaxValue;
            cjlhy = cjlia = float.MinValue;
            foreach (RD.PointFloat p in points)
            {
                cjlhx = System.Math.Min(cjlhx, p.X);
                cjlhy = System.Math.Max(cjlhy, p.X);
                cjlhz = System.Math.Min(cjlhz, p.Y);
                cjlia = System.Math.Max(cjlia, p.Y);
            }
            return list;
        }

        internal List<RD.PointFloat[]> wcwmp(double xMin, double xMax, int width, int marginLeft, int marginRight, int listIndex,
            double xStart, int pointsBefore, double offset, bool errorBarNaNStart, out List<int[]> colors, bool store)
        {
            return CalculateLineData(xMin, xMax, width, marginLeft, marginRight, listIndex, xStart, pointsBefore, offset, errorBarNaNStart, out colors, store);
        }

        internal List<RD.PointFloat[]> JGC(double xMin, double xMax, int width, int marginLeft, int marginRight, int listIndex,
            double xStart, int pointsBefore, double offset, bool errorBarNaNStart, out List<int[]> colors, bool store)
        {
            return CalculateLineData(xMin, xMax, width, marginLeft, marginRight, listIndex, xStart, pointsBefore, offset, errorBarNaNStart, out colors, store);
        }

        internal List<RD.PointFloat[]> GetScreenPoints(double xMin, double xMax, int width, int marginLeft, int marginRight, int listIndex,
            double xStart, int pointsBefore, double offset, bool errorBarNaNStart, out List<int[]> colors, bool store)
        {
            return CalculateLineData(xMin, xMax, width, marginLeft, marginRight, listIndex, xStart, pointsBefore, offset, errorBarNaNStart, out colors, store);
        }

        /// <summary>The points' screen coordinates within the view (CPB), no per-point colours.</summary>
        internal RD.PointFloat[] CalculatePointData(double xMin, double xMax, int width, int marginLeft, int marginRight, int listIndex,
            double xStart, int pointsBefore, double offset, out int[] colors)
        {
            // The points alone: the per-point colours come with CalculateLineData.
            colors = null;
            return CPB(xMin, xMax, width, marginLeft, marginRight, listIndex, xStart, pointsBefore, offset).ToRenderingEng();
        }

        internal RD.PointFloat[] wcwmr(double xMin, double xMax, int width, int marginLeft, int marginRight, int listIndex,
            double xStart, int pointsBefore, double offset, out int[] colors)
        {
            return CalculatePointData(xMin, xMax, width, marginLeft, marginRight, listIndex, xStart, pointsBefore, offset, out colors);
        }

        internal RD.PointFloat[] KGC(double xMin, double xMax, int width, int marginLeft, int marginRight, int listIndex,
            double xStart, int pointsBefore, double offset, out int[] colors)
        {
            // The points are mapped from their own last index, X and pixel (OLB, KLB, IMB); the mapping keeps the
            // line's (LLB, GMB, HMB), which are put back after.
            int lineIndex = LLB; double lineX = GMB; float linePixel = HMB;
            LLB = OLB; GMB = KLB; HMB = IMB;
            RD.PointFloat[] points = CalculatePointData(xMin, xMax, width, marginLeft, marginRight, listIndex, xStart, pointsBefore, offset, out colors);
            OLB = LLB; KLB = GMB; IMB = HMB;
            LLB = lineIndex; GMB = lineX; HMB = linePixel;
            return points;
        }

        /// <summary>
        /// The line points as they go to the engine, offered to the CustomLinePointColoringAndShaping handler (which may
        /// change them when dataReady, and the colours when createPointers); the point colours the engine draws are
        /// returned (null: no handler, the line has the line style's colour).
        /// </summary>
        internal int[] ProcessLinePoints(ref RD.PointFloat[] points, int listIndex, bool dataReady, bool createPointers, ref int[] indexes)
        {
            if (CustomLinePointColoringAndShaping == null)
                return null;
            PointFloat[] coords = points.ToChartPoints();
            int[] colors = Internal_CallColoringDelegate(ref coords, dataReady, createPointers);
            points = coords.ToRenderingEng();
            return colors;
        }

        internal int[] RTD(ref RD.PointFloat[] points, int listIndex, bool dataReady, bool createPointers, ref int[] indexes)
        {
            return ProcessLinePoints(ref points, listIndex, dataReady, createPointers, ref indexes);
        }

        /// <summary>The series' axes are looked up before the error bars are drawn.</summary>
        internal void OptimizeRendering(ViewXY view)
        {
            if (!IsPopulated(view))
            {
                SetReferences(view);
            }
        }

        /// <summary>025's cursor solve at an X coordinate (the second side of a two-sided series with secondSide).</summary>
        internal LineSeriesCoordinateSolveResult SolveYCoordAtXCoord(float x, bool secondSide)
        {
            return SolveYCoordAtXCoordSide((int)x, secondSide ? 1 : 0);
        }

        /// <summary>The series' Y coordinate at an X coordinate for the event markers (025's solver).</summary>
        internal LineSeriesCoordinateSolveResult LGC(float x, int pageIndex, int resolvePage)
        {
            return SolveYCoordAtXCoord((int)x);
        }

        /// <summary>
        /// The error points with X within [xMin, xMax] in screen pixels: X and Y as the axes place them, the four
        /// error amounts as pixel lengths (null without axes or points).
        /// </summary>
        internal SeriesErrorPoint[] ErrorPointsToScreen(SeriesErrorPoint[] points, double xMin, double xMax)
        {
            if (points == null || m_axisX == null || m_axisY == null)
            {
                return null;
            }
            int count = System.Math.Min(m_iPointCount, points.Length);
            List<SeriesErrorPoint> result = new List<SeriesErrorPoint>();
            for (int i = 0; i < count; i++)
            {
                SeriesErrorPoint p = points[i];
                if (p.X < xMin || xMax < p.X)
                {
                    continue;
                }
                float x = m_axisX.ValueToCoord(p.X);
                float y = m_axisY.ValueToCoord(p.Y);
                result.Add(new SeriesErrorPoint(x, y,
                    System.Math.Abs(x - m_axisX.ValueToCoord(p.X - p.ErrorXMinus)),
                    System.Math.Abs(m_axisX.ValueToCoord(p.X + p.ErrorXPlus) - x),
                    System.Math.Abs(m_axisY.ValueToCoord(p.Y - p.ErrorYMinus) - y),
                    System.Math.Abs(y - m_axisY.ValueToCoord(p.Y + p.ErrorYPlus))));
            }
            return result.ToArray();
        }

        // The points by index as the series event markers snap to them (SeriesData, as 010's A.KI on its point-line
        // base): a point-line series reads its Points or its error points as its PointsType says, a sample data series
        // its samples, other series NaN; the count is the points kept.
        double SeriesData.GetXValue(int index)
        {
            return SeriesDataValue(index, false);
        }

        double SeriesData.GetYValue(int index)
        {
            return SeriesDataValue(index, true);
        }

        private double SeriesDataValue(int index, bool y)
        {
            PointLineSeries line = this as PointLineSeries;
            if (line != null)
            {
                if (line.m_pointsType == PointsType.Points)
                    return line.m_aPoints == null || 0 > index || index >= line.m_aPoints.Length ? double.NaN : y ? line.m_aPoints[index].Y : line.m_aPoints[index].X;
                return line.m_aPointsWithErrors == null || 0 > index || index >= line.m_aPointsWithErrors.Length ? double.NaN : y ? line.m_aPointsWithErrors[index].Y : line.m_aPointsWithErrors[index].X;
            }
            SampleDataSeries samples = this as SampleDataSeries;
            if (samples != null)
                return y ? samples.GetYValue(index) : samples.GetXValue(index);
            return double.NaN;
        }

        int SeriesData.GetMaximumBufferSize()
        {
            return m_iPointsSize;
        }
    }
}
