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
        /// The points step records none while the line is drawn (m_bPointsBesideLine): the line's record covers their
        /// columns. The page's list is cleared where the step draws anew (anew: its buffer was empty); otherwise
        /// the list goes on from its last column, and the points already recorded (the ones a draw step repeats to join
        /// the old line) are not recorded again. pixelsPerUnit: the draw step's pixels per X unit, with which a scroll
        /// moves the bundles (AlignDrawnBundles).
        /// </summary>
        internal void AddDrawnBundles(PointFloat[] points, int[] pointIndices, int page, double pixelsPerUnit, bool anew)
        {
            if (points == null || m_bPointsBesideLine)
                return;
            bool reversed = DP.m_bReversed;
            List<UnidirectionalBundle<XDataCoordAndIndex>> list = page == 1 ? listUnidirectionalBundles : listTemporaryBundles;
            lock (m_lockCursorResolverData)
            {
                AlignDrawnBundles();
                m_dBundlesPixelsPerUnit = pixelsPerUnit;
                if (anew)
                    list.Clear();
                List<XDataCoordAndIndex> columns = new List<XDataCoordAndIndex>(list.Count > 0 ? list[list.Count - 1].xDataArray : new XDataCoordAndIndex[0]);
                if (list.Count > 0)
                    list.RemoveAt(list.Count - 1);
                int lastRecordedIndex = columns.Count > 0 ? columns[columns.Count - 1].uiMinIndex + columns[columns.Count - 1].ushPointCount - 1 : -1;
                for (int i = 0; i <= points.Length; i++)
                {
                    if (i < points.Length && pointIndices[i] <= lastRecordedIndex)
                        continue;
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
                        list.Add(MakeBundle(columns));
                        columns.Clear();
                    }
                    if (i < points.Length)
                        columns.Add(new XDataCoordAndIndex { fX = points[i].X, fCoordTop = points[i].Y, fCoordBottom = points[i].Y, uiMinIndex = pointIndices[i], ushPointCount = 1 });
                }
            }
        }

        /// <summary>The X axis minimum and pixels per X unit of the bundles' screen X.</summary>
        [NonSerialized]
        internal double m_dBundlesXMin;
        [NonSerialized]
        internal double m_dBundlesPixelsPerUnit;

        /// <summary>
        /// Moves the bundles with the line when a scrolling X axis has moved since they were recorded, as the frame moves
        /// the old line by the pixels between the old and new range (DrawPointLineSeries), so they stand where it is shown,
        /// and leaves out the columns that have moved past the chart's edge (the axis minimum's X; a column in the edge's pixel
        /// stays) and the bundles left empty.
        /// </summary>
        internal void AlignDrawnBundles()
        {
            float shift = (float)((m_dBundlesXMin - DP.m_dMinimum) * m_dBundlesPixelsPerUnit * (DP.m_bReversed ? -1 : 1));
            m_dBundlesXMin = DP.m_dMinimum;
            if (DP.m_enumScrollMode != XAxisScrollMode.Scrolling || shift == 0)
                return;
            float edge = DP.ValueToCoord(DP.m_dMinimum, false);
            bool reversed = DP.m_bReversed;
            RebuildDrawnBundles(delegate (ref XDataCoordAndIndex column)
            {
                column.fX += shift;
                return reversed ? column.fX <= edge + 0.5f : edge - 0.5f <= column.fX;
            });
        }

        /// <summary>
        /// Moves the bundles' data indices down by the count of points dropped from the front of the data, whose line the
        /// frame keeps and goes on from, and leaves out what they held of the dropped points; the points' index (BIB) goes
        /// down with them (-1 when its point was dropped), as the drop moves the line's (the solve's cursor).
        /// </summary>
        internal void DropDrawnBundles(int count)
        {
            BIB = Math.Max(-1, BIB - count);
            lock (m_lockCursorResolverData)
                RebuildDrawnBundles(delegate (ref XDataCoordAndIndex column)
                {
                    int firstIndex = column.uiMinIndex;
                    column.uiMinIndex = Math.Max(0, firstIndex - count);
                    column.ushPointCount = firstIndex + column.ushPointCount - count - column.uiMinIndex;
                    return column.ushPointCount > 0;
                });
        }

        /// <summary>Changes a drawn column in place; false leaves it out.</summary>
        private delegate bool DrawnColumnChange(ref XDataCoordAndIndex column);

        /// <summary>Rebuilds each bundle of both lists from its columns as the change leaves them, and leaves out the bundles
        /// left empty (the scroll's and the drop's step).</summary>
        private void RebuildDrawnBundles(DrawnColumnChange change)
        {
            foreach (List<UnidirectionalBundle<XDataCoordAndIndex>> list in new[] { listUnidirectionalBundles, listTemporaryBundles })
                for (int b = list.Count - 1; b >= 0; b--)
                {
                    List<XDataCoordAndIndex> columns = new List<XDataCoordAndIndex>();
                    foreach (XDataCoordAndIndex drawn in list[b].xDataArray)
                    {
                        XDataCoordAndIndex column = drawn;
                        if (change(ref column))
                            columns.Add(column);
                    }
                    if (columns.Count == 0)
                        list.RemoveAt(b);
                    else
                        list[b] = MakeBundle(columns);
                }
        }

        /// <summary>A bundle of the columns, with their X extent.</summary>
        private static UnidirectionalBundle<XDataCoordAndIndex> MakeBundle(List<XDataCoordAndIndex> columns)
        {
            float first = columns[0].fX, last = columns[columns.Count - 1].fX;
            return new UnidirectionalBundle<XDataCoordAndIndex> { xDataArray = columns.ToArray(), xMin = Math.Min(first, last), xMax = Math.Max(first, last) };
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
