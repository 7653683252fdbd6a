using System;
using System.Collections.Generic;
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Views.ViewXY;

namespace Arction.WinForms.Charting.SeriesXY
{
    /// <summary>
    /// Written from its callers: the point count, counters and caches that PointLineSeries and the chart read and
    /// set, the helpers its drawing and solving call, and the other names of its members used by the X axis
    /// taken from 004 and by the chart.
    /// </summary>
    public partial class PointLineSeries
    {
        /// <summary>The chart (this series' code reads its owner as the chart).</summary>
        internal new LightningChartUltimate m_owner
        {
            get { return m_chart; }
        }

        /// <summary>Number of points in use in the active point array (the point count of the line series base, NZ).</summary>
        internal int numPoints
        {
            get { return NZ; }
            set { NZ = value; }
        }
        /// <summary>Points added to each array (kept when the point type changes).</summary>
        [NonSerialized]
        internal int m_iNumPointsAddedPoints;
        [NonSerialized]
        internal int m_iNumPointsAddedPointsWithErrors;
        /// <summary>Head and tail offsets of the live points in the arrays.</summary>
        [NonSerialized]
        internal int m_iHeadOffset;
        [NonSerialized]
        internal int m_iTailOffset;

        /// <summary>The last point the solve consumed, -1 to seek the start, its X, from which the seek starts, and the
        /// pixel it was drawn at: the line's YHB, SIB and TIB (the points' solve is given theirs, BIB, XHB and UIB, while it
        /// runs).</summary>
        internal int m_iGridCursorLowEnd
        {
            get { return YHB; }
            set { YHB = value; }
        }
        internal double m_dLargestSolvedStartPos
        {
            get { return SIB; }
            set { SIB = value; }
        }
        internal float m_fLastPointCoordX
        {
            get { return TIB; }
            set { TIB = value; }
        }

        /// <summary>Drawing state kept between frames.</summary>
        [NonSerialized]
        internal int m_iPointIndexLowEnd;
        [NonSerialized]
        internal int m_iRangeStartPointIndex;
        [NonSerialized]
        internal int m_iRangeStartPointIndexTrigger;
        [NonSerialized]
        internal int m_iScaleTransitionPointIndex;
        [NonSerialized]
        internal int m_renderStartPointIndexPre = -1;
        [NonSerialized]
        internal PointFloat m_renderStartPointPre;
        [NonSerialized]
        internal int m_renderStartPointPreColor;
        [NonSerialized]
        internal bool m_isAdded;
        [NonSerialized]
        internal bool m_bRedrawLastSeriesImageFromBitmap;
        [NonSerialized]
        internal int m_sourcePointCount;
        [NonSerialized]
        internal int m_iCountOfPointsInInternalRangeXValue;
        /// <summary>X axis start of the last drawn line, and the skip settings the chart backs up around a draw.</summary>
        [NonSerialized]
        internal double LXAxisStart;
        [NonSerialized]
        internal int IHB;
        [NonSerialized]
        internal int KHB = -1;
        [NonSerialized]
        internal double JHB;
        [NonSerialized]
        internal double ErrorBarsScrollStartValue;

        /// <summary>Rendering handles of the data-breaking parts, and the column records of the drawn points.</summary>
        [NonSerialized]
        internal List<SBHandles> m_drawListBreakingValueXBack;
        [NonSerialized]
        internal List<SBHandles> m_drawListBreakingValueXFront;
        [NonSerialized]
        internal List<object> m_drawListBreakingValueYBack;
        [NonSerialized]
        internal List<object> m_drawListBreakingValueYFront;
        [NonSerialized]
        internal List<ColumnRecord<PointColumn>> m_drawListBackTraceXShadow = new List<ColumnRecord<PointColumn>>();
        [NonSerialized]
        internal List<ColumnRecord<PointColumn>> m_drawListBackTraceYShadow = new List<ColumnRecord<PointColumn>>();

        /// <summary>Draw data of the error bars and of their caps.</summary>
        [NonSerialized]
        internal List<object> ErrorBarDrawData = new List<object>();
        [NonSerialized]
        internal List<object> ErrorBarCapDrawData = new List<object>();
        [NonSerialized]
        internal List<object> ErrorBarDrawDataType1 = new List<object>();
        [NonSerialized]
        internal List<object> m_listXErrorBars = new List<object>();
        [NonSerialized]
        internal List<object> m_listYErrorBars = new List<object>();
        [NonSerialized]
        internal List<object> m_listY1ErrorBars = new List<object>();
        [NonSerialized]
        internal List<object> m_listY2ErrorBars = new List<object>();

        /// <summary>The points (the name the X axis taken from 004 reads them by).</summary>
        internal SeriesPoint[] m_aPoints
        {
            get { return m_points; }
        }

        internal SeriesErrorPoint[] m_aPointsWithErrors
        {
            get { return m_pointsWithErrors; }
        }

        internal double CSVHelper(string text)
        {
            return StringToDouble(text);
        }

        internal bool IsDataBreakingSupported()
        {
            return m_pointsType == PointsType.Points;
        }

        /// <summary>The view's move and transform reach the series through the view's change reports.</summary>
        internal void attachMoveTransformEvents(ViewXY owner)
        {
            // The view has no move or transform events in this build: the series hears of its changes through the owner's change reports.
        }

        /// <summary>Widens min and max by the Y value of the point at the index.</summary>
        internal void CalculateFoundDataPointExtremesY(PointLineSeries series, ref double min, ref double max, int index)
        {
            if (index < 0 || index >= series.numPoints)
                return;
            double y = series.m_pointsType == PointsType.ErrorPoints ? series.m_pointsWithErrors[index].Y : series.m_points[index].Y;
            if (y < min)
                min = y;
            if (y > max)
                max = y;
        }

        /// <summary>The point nearest to the given values (distance in values); false when there are no points.</summary>
        internal bool SolveNearestDataPointsInSeries(double xValue, double yValue, out double nearestX, out double nearestY, out int nearestIndex,
            PointsType pointsType, SeriesPoint[] points, SeriesErrorPoint[] errorPoints)
        {
            nearestX = nearestY = 0;
            nearestIndex = -1;
            double best = double.MaxValue;
            lock (m_lockDataPoints)
            {
                for (int i = 0; i < numPoints; i++)
                {
                    double x = pointsType == PointsType.ErrorPoints ? errorPoints[i].X : points[i].X;
                    double y = pointsType == PointsType.ErrorPoints ? errorPoints[i].Y : points[i].Y;
                    double d = (x - xValue) * (x - xValue) + (y - yValue) * (y - yValue);
                    if (d < best)
                    {
                        best = d;
                        nearestX = x;
                        nearestY = y;
                        nearestIndex = i;
                    }
                }
            }
            return nearestIndex >= 0;
        }

        internal bool FirstDataPointCoordX(AxisX axisX, out float xCoord)
        {
            return GetFirstVisibleXCoordAfterXScaleBreak(axisX, out xCoord);
        }

        internal void PerformScrollModeOperations(AxisX axisX, double xValue)
        {
            DropVisuals(axisX, xValue);
        }

        /// <summary>
        /// After old points are dropped, the frame keeps its line and draws on from it: the series' own draw state is reset,
        /// and the drawn bundles, which the drop moved with the line (DropDrawnBundles), are kept.
        /// </summary>
        internal void ConnectWithLine(double previousFirstX, double newFirstX)
        {
            lock (m_lockCursorResolverData)
            {
                List<UnidirectionalBundle<XDataCoordAndIndex>> drawn = listTemporaryBundles;
                listTemporaryBundles = new List<UnidirectionalBundle<XDataCoordAndIndex>>();
                ResetRenderingCache(false);
                listTemporaryBundles = drawn;
            }
        }

        internal SeriesErrorPoint[] AHC(double minXView, double maxXView, int graphWidth, int marginLeft, int marginRight, int drawPass, double minXValue, int lineThickness)
        {
            return GetErrorGraphPoints(minXView, maxXView, graphWidth, marginLeft, marginRight, drawPass, minXValue, lineThickness);
        }

        internal SeriesErrorPoint[] GetErrorPointsInformation(double minXView, double maxXView, int graphWidth, int marginLeft, int marginRight, int drawPass, double minXValue, int lineThickness)
        {
            return GetErrorGraphPoints(minXView, maxXView, graphWidth, marginLeft, marginRight, drawPass, minXValue, lineThickness);
        }

        internal override PointFloat[] GenerateDrawData(double minXView, double maxXView, int graphWidth, int marginLeft, int marginRight, int drawPass, double minXValue, int lineThickness, double xOffset, out int[] colorTarget)
        {
            return GetGraphPoints(minXView, maxXView, graphWidth, marginLeft, marginRight, drawPass, minXValue, lineThickness, xOffset, out colorTarget);
        }
    }

    /// <summary>
    /// Written from its callers: the rendering handles of one data-breaking part of a series.
    /// </summary>
    internal class SBHandles
    {
        internal List<object> handles = new List<object>();
    }

    /// <summary>
    /// Written from its callers: the points of a series that fall on one pixel column (their first, last, smallest
    /// and largest Y, the column's X, how many and from which index).
    /// </summary>
    internal struct PointColumn
    {
        internal float X;
        internal float YFirst;
        internal float YLast;
        internal float YMin;
        internal float YMax;
        internal int PointCount;
        internal int StartPointIndex;
    }

    /// <summary>
    /// Written from its callers: the column records of one drawn stretch and its X extent in pixels.
    /// </summary>
    internal class ColumnRecord<T>
    {
        internal T[] Columns;
        internal float StartX;
        internal float EndX;
    }
}
