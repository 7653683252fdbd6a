// Written from its callers (the chart's high-low and area drawing in 011 and 025, the automatic label placing, the
// line series cursors): the high and low screen points under the names that code uses (each forwards to
// ComputePointCoordinates), the area columns built from them, the axis look-ups, and the draw data lists the
// drawing fills.
using System.Collections.Generic;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Views.ViewXY;
using RD = Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.SeriesXY
{
    public partial class HighLowSeriesBase : IPerPointColoredSeries, ISingleLineSeriesSolveResultReturningSeries
    {
        /// <summary>One run of area columns (011's name: fkfub the columns, fkfuc the run starts a new line).</summary>
        internal class eqqrm
        {
            internal RD.DrawColumnForArea[] fkfub;
            internal bool fkfuc;
        }

        /// <summary>025's name of eqqrm (A the columns, C the run starts a new line).</summary>
        internal class MG
        {
            internal RD.DrawColumnForArea[] A;
            internal bool C;
        }

        /// <summary>The area columns of one band for the GDI drawing.</summary>
        internal class YPreComputeItem
        {
            internal RD.DrawColumnForArea[] SingleBand;
        }

        /// <summary>The points are coloured per point on this part of their shape.</summary>
        internal RD.PointColoringTarget PointColoringTaget
        {
            get { return RD.PointColoringTarget.Fill; }
        }

        RD.PointColoringTarget IPerPointColoredSeries.PointColoringTaget
        {
            get { return PointColoringTaget; }
        }

        /// <summary>011's name of the clip areas where the drawing tests them (the cut is built from them).</summary>
        internal object m_lowValueModificators { get { return ClipAreas; } }
        internal DrawData m_drawdataLowValueModifiers;
        internal object m_vertexesMaskHigh;
        internal object m_axisCuttOffStyle;
        internal bool m_dataRepetitionState;

        internal bool xaysx
        {
            get { return m_dataRepetitionState; }
        }

        // Draw data lists the drawing fills per intensity layer (011) and per data set (025).
        internal List<DrawData> cjldq = new List<DrawData>();
        internal List<DrawData> cjldm = new List<DrawData>();
        internal List<DrawData> cjldo = new List<DrawData>();
        internal List<DrawData> cjldy = new List<DrawData>();
        internal List<DrawData> cjlea = new List<DrawData>();
        internal List<DrawData> cjlds = new List<DrawData>();
        internal List<DrawData> cjlih = new List<DrawData>();
        internal List<DrawData> BNB = new List<DrawData>();
        internal List<DrawData> JNB = new List<DrawData>();
        internal List<DrawData> LNB = new List<DrawData>();
        internal List<DrawData> DNB = new List<DrawData>();
        internal List<DrawData> XMB = new List<DrawData>();
        internal List<DrawData> ZMB = new List<DrawData>();

        /// <summary>The series' axes are looked up in the view when they are not resolved yet.</summary>
        internal void FitAxisReferencesIfneed(ViewXY view)
        {
            if (!IsPopulated(view))
            {
                SetReferences(view);
            }
        }

        internal void CheckYAxisAssignment(ViewXY view)
        {
            FitAxisReferencesIfneed(view);
        }

        internal void _AssertAxis(ViewXY view)
        {
            FitAxisReferencesIfneed(view);
        }

        internal bool IsAxisYOk(ViewXY view)
        {
            return IsYAxisIndexSet(view);
        }

        internal bool IsYAxisAssigned(ViewXY view)
        {
            return IsYAxisIndexSet(view);
        }

        internal bool GetMapFromView(ViewXY view)
        {
            return IsPopulated(view);
        }

        internal int getSegmentListIndex()
        {
            return m_iBufferIndex;
        }

        internal int xayte()
        {
            return m_iBufferIndex;
        }

        internal int _GetSeriesPageEnumerationIndex()
        {
            return m_iBufferIndex;
        }

        /// <summary>The high points' screen coordinates (the low ones through lowPoints), no per-point colours.</summary>
        internal RD.PointFloat[] GetHighLowScreenPoints(double xMin, double xMax, int width, int marginLeft, int marginRight, int range,
            double dropBefore, int rangeStartShift, out RD.PointFloat[] lowPoints, double offset, out int[] colors)
        {
            colors = null;
            PointFloat[] low;
            PointFloat[] high = ComputePointCoordinates(xMin, xMax, width, marginLeft, marginRight, range, dropBefore, rangeStartShift, out low, offset);
            lowPoints = low.ToRenderingEng();
            return high.ToRenderingEng();
        }

        internal RD.PointFloat[] xaysu(double xMin, double xMax, int width, int marginLeft, int marginRight, int range,
            double dropBefore, int rangeStartShift, out RD.PointFloat[] lowPoints, double offset, out int[] colors)
        {
            return GetHighLowScreenPoints(xMin, xMax, width, marginLeft, marginRight, range, dropBefore, rangeStartShift, out lowPoints, offset, out colors);
        }

        internal RD.PointFloat[] KGC(double xMin, double xMax, int width, int marginLeft, int marginRight, int range,
            double dropBefore, int rangeStartShift, out RD.PointFloat[] lowPoints, double offset, out int[] colors)
        {
            return GetHighLowScreenPoints(xMin, xMax, width, marginLeft, marginRight, range, dropBefore, rangeStartShift, out lowPoints, offset, out colors);
        }

        internal RD.PointFloat[] CreatePointArray(double xMin, double xMax, int width, int marginLeft, int marginRight, int range,
            double dropBefore, int rangeStartShift, out RD.PointFloat[] lowPoints, double offset, out int[] colors)
        {
            return GetHighLowScreenPoints(xMin, xMax, width, marginLeft, marginRight, range, dropBefore, rangeStartShift, out lowPoints, offset, out colors);
        }

        /// <summary>
        /// The area columns within the view: one column per point, from the high and low screen points (null when
        /// the series has no points in view).
        /// </summary>
        internal RD.DrawColumnForArea[] ComputeAreaColumns(double xMin, double xMax, int width, int marginLeft, int marginRight, int range,
            double dropBefore, int rangeStartShift, double offset)
        {
            RD.PointFloat[] low;
            int[] colors;
            RD.PointFloat[] high = GetHighLowScreenPoints(xMin, xMax, width, marginLeft, marginRight, range, dropBefore, rangeStartShift, out low, offset, out colors);
            if (high == null || low == null)
            {
                return null;
            }
            int count = System.Math.Min(high.Length, low.Length);
            RD.DrawColumnForArea[] columns = new RD.DrawColumnForArea[count];
            for (int i = 0; i < count; i++)
            {
                columns[i].iX = (int)high[i].X;
                columns[i].iPointsInColumn = 1;
                columns[i].fHighMaxY = columns[i].fHighMinY = columns[i].fFirstHighY = columns[i].fLastHighY = high[i].Y;
                columns[i].fLowMaxY = columns[i].fLowMinY = columns[i].fFirstLowY = columns[i].fLastLowY = low[i].Y;
                columns[i].iMinIndex = i;
            }
            return columns;
        }

        internal List<eqqrm> xayss(double xMin, double xMax, int width, int marginLeft, int marginRight, int range,
            double dropBefore, int rangeStartShift, double offset)
        {
            List<eqqrm> list = new List<eqqrm>();
            RD.DrawColumnForArea[] columns = ComputeAreaColumns(xMin, xMax, width, marginLeft, marginRight, range, dropBefore, rangeStartShift, offset);
            if (columns != null)
            {
                list.Add(new eqqrm { fkfub = columns, fkfuc = true });
            }
            return list;
        }

        internal List<MG> WTD(double xMin, double xMax, int width, int marginLeft, int marginRight, int range,
            double dropBefore, int rangeStartShift, double offset)
        {
            List<MG> list = new List<MG>();
            RD.DrawColumnForArea[] columns = ComputeAreaColumns(xMin, xMax, width, marginLeft, marginRight, range, dropBefore, rangeStartShift, offset);
            if (columns != null)
            {
                list.Add(new MG { A = columns, C = true });
            }
            return list;
        }

        internal List<YPreComputeItem> PreCompute(double xMin, double xMax, int width, int marginLeft, int marginRight, int range,
            double dropBefore, int rangeStartShift, int offset)
        {
            List<YPreComputeItem> list = new List<YPreComputeItem>();
            RD.DrawColumnForArea[] columns = ComputeAreaColumns(xMin, xMax, width, marginLeft, marginRight, range, dropBefore, rangeStartShift, offset);
            if (columns != null)
            {
                list.Add(new YPreComputeItem { SingleBand = columns });
            }
            return list;
        }

        /// <summary>The cursor tracking's solve at an X coordinate (the second set of resolver points with secondSide).</summary>
        LineSeriesCoordinateSolveResult ISingleLineSeriesSolveResultReturningSeries.SolveYCoordAtXCoord(float x, bool secondSide)
        {
            return SolveYCoordAtXCoordSide((int)x, secondSide ? 1 : 0);
        }

        /// <summary>The cursor's crossing points on the high (posA) and low (posB) lines.</summary>
        internal void GetCursorPositionsAspecific(ref float x, LineSeriesCoordinateSolveResult result, bool hasOnePoint, ref float posA, ref float posB,
            double xFirst, double xLast)
        {
            posA = result.CoordTop;
            posB = result.CoordBottom;
        }

        internal void xayso(ref float x, LineSeriesCoordinateSolveResult result, bool hasOnePoint, ref float posA, ref float posB,
            double xFirst, double xLast)
        {
            GetCursorPositionsAspecific(ref x, result, hasOnePoint, ref posA, ref posB, xFirst, xLast);
        }

        // 025's per-series scroll steps (before the mode step, at a position, to a maximum): the draw data is
        // built again on the next frame.
        internal void BFB(int mode)
        {
            // Before YFB/ZFB release the draw data: both data sets are marked changed, so the frame's build makes them again.
            m_aHasPointsChangedSinceLastDrawdataUpdate[0] = true;
            m_aHasPointsChangedSinceLastDrawdataUpdate[1] = true;
        }

        internal void YFB(double position, int viewIndex)
        {
            ReleaseDrawData();
        }

        internal void ZFB(double valueMax, int viewIndex)
        {
            ReleaseDrawData();
        }
    }

    /// <summary>Written from its callers: a series whose points are coloured one by one, and on which part of their shape.</summary>
    internal interface IPerPointColoredSeries
    {
        RD.PointColoringTarget PointColoringTaget { get; }
    }
}
