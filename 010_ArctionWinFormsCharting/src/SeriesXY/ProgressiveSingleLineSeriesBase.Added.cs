using System;
using System.Collections.Generic;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.SeriesXY
{
    /// <summary>
    /// Written from its callers: the drawn point bundles the coordinate solve searches (filled while the series
    /// draws) and the drawing hooks PointLineSeries and SampleDataSeries override under their builds' names.
    /// </summary>
    public abstract partial class ProgressiveSingleLineSeriesBase
    {
        /// <summary>The chart's solve of the series' Y coordinate at an X coordinate (its event markers follow it).</summary>
        internal LineSeriesCoordinateSolveResult GYD(float x, int pageIndex, int resolvePage = -1)
        {
            return SolveYCoordAtXCoord(x, false);
        }

        /// <summary>Bundles of drawn points that run one way in X, and the temporary ones of the frame being drawn.</summary>
        [NonSerialized]
        internal List<UnidirectionalBundle<XDataCoordAndIndex>> listUnidirectionalBundles = new List<UnidirectionalBundle<XDataCoordAndIndex>>();
        [NonSerialized]
        internal List<UnidirectionalBundle<XDataCoordAndIndex>> listTemporaryBundles = new List<UnidirectionalBundle<XDataCoordAndIndex>>();

        /// <summary>The screen points of the series for the visible range.</summary>
        internal virtual PointFloat[] GetGraphPoints(double minXView, double maxXView, int graphWidth, int marginLeft, int marginRight, int drawPass, double minXValue, int lineThickness, double xOffset, out int[] colorTarget)
        {
            return GenerateDrawData(minXView, maxXView, graphWidth, marginLeft, marginRight, drawPass, minXValue, lineThickness, xOffset, out colorTarget);
        }

        internal virtual PointFloat[] GenerateDrawData(double minXView, double maxXView, int graphWidth, int marginLeft, int marginRight, int drawPass, double minXValue, int lineThickness, double xOffset, out int[] colorTarget)
        {
            colorTarget = new int[0];
            return new PointFloat[0];
        }

        /// <summary>
        /// Records the screen points a page's draw step made (pointIndices: each point's data index) as the bundles the
        /// coordinate solve searches: one entry per pixel column (its top and bottom Y, first index and point count), a
        /// new bundle where X turns against the axis direction the solve's search follows; page 1 goes to
        /// listUnidirectionalBundles, the others to listTemporaryBundles (the lists the solve selects with 1 and 0).
        /// </summary>
        internal void AddDrawnBundles(PointFloat[] points, int[] pointIndices, int page)
        {
            if (points == null)
                return;
            bool reversed = DP != null && DP.m_bReversed;
            List<XDataCoordAndIndex> columns = new List<XDataCoordAndIndex>();
            List<UnidirectionalBundle<XDataCoordAndIndex>> bundles = new List<UnidirectionalBundle<XDataCoordAndIndex>>();
            for (int i = 0; i <= points.Length; i++)
            {
                int last = columns.Count - 1;
                if (i < points.Length && 0 <= last && points[i].X == columns[last].fX)
                {
                    XDataCoordAndIndex column = columns[last];
                    column.fCoordTop = Math.Min(column.fCoordTop, points[i].Y);
                    column.fCoordBottom = Math.Max(column.fCoordBottom, points[i].Y);
                    column.ushPointCount++;
                    columns[last] = column;
                    continue;
                }
                if (0 <= last && (i == points.Length || (reversed ? columns[last].fX < points[i].X : points[i].X < columns[last].fX)))
                {
                    bundles.Add(new UnidirectionalBundle<XDataCoordAndIndex> { xDataArray = columns.ToArray(), xMin = Math.Min(columns[0].fX, columns[last].fX), xMax = Math.Max(columns[0].fX, columns[last].fX) });
                    columns.Clear();
                }
                if (i < points.Length)
                    columns.Add(new XDataCoordAndIndex { fX = points[i].X, fCoordTop = points[i].Y, fCoordBottom = points[i].Y, uiMinIndex = pointIndices[i], ushPointCount = 1 });
            }
            lock (m_lockCursorResolverData)
                (page == 1 ? listUnidirectionalBundles : listTemporaryBundles).AddRange(bundles);
        }

        /// <summary>Drops the drawn bundles and the draw data.</summary>
        internal virtual void ResetRenderingCache(bool fullReset = false)
        {
            lock (m_lockCursorResolverData)
            {
                listTemporaryBundles.Clear();
                if (fullReset)
                    listUnidirectionalBundles.Clear();
            }
            XGC();
        }
    }

    /// <summary>
    /// Written from its callers: drawn points of a series that run one way in X, with their X extent.
    /// </summary>
    internal class UnidirectionalBundle<T>
    {
        internal T[] xDataArray = new T[0];
        internal float xMin;
        internal float xMax;
    }

    /// <summary>
    /// Written from its callers: one drawn pixel column of a series: its X, the top and bottom Y coordinates of
    /// the points in it, the index of its first point and how many points it holds.
    /// </summary>
    internal struct XDataCoordAndIndex
    {
        internal float fX;
        internal float fCoordTop;
        internal float fCoordBottom;
        internal int uiMinIndex;
        internal int ushPointCount;
    }
}
