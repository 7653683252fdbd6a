using System;
using System.Collections.Generic;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Views.ViewXY;

namespace Arction.WinForms.Charting.SeriesXY
{
    /// <summary>
    /// Written from its callers: the draw-data buffers and scrolling state the chart's line drawing keeps on a
    /// point-line series, the helpers it calls (point and line coordinates, data breaking, axis binding) and the
    /// other names of the series' axes; the line and point coordinates come from the series' own solvers.
    /// </summary>
    public partial class PointLineSeriesBase
    {
        /// <summary>Draw data of the line and the points, per buffer, and the ones being built.</summary>
        [NonSerialized]
        internal List<GeometryBuffer> m_geometryBuffers = new List<GeometryBuffer> { new GeometryBuffer() };
        [NonSerialized]
        internal List<GeometryBuffer> geometry_markers_data_points_x_drawData = new List<GeometryBuffer> { new GeometryBuffer() };
        [NonSerialized]
        internal List<DrawData> geometry_data_lines_y_drawData = new List<DrawData>();
        [NonSerialized]
        internal List<DrawData> geometry_data_points_y_drawData = new List<DrawData>();
        [NonSerialized]
        internal DrawData m_drawDataTemp;
        [NonSerialized]
        internal DrawData m_pointsDrawDataTemp;
        [NonSerialized]
        internal object m_lineVertexBuffer;
        [NonSerialized]
        internal int LineCountInVertexBuffer;
        [NonSerialized]
        internal bool[] m_rectPointBmp;
        /// <summary>The points' texture (LotsOfPixels), -1 while there is none: the first commit's XIB, which the chart
        /// draws and QEC releases.</summary>
        internal int pointsBmpMap
        {
            get { return XIB; }
            set { XIB = value; }
        }

        /// <summary>The last point the line's and the points' solve consumed, -1 before they solve (YHB, BIB): the line's
        /// solve leaves its index in YHB (its cursor), the points' solve in BIB (SolvePointsCoordinates).</summary>
        internal int m_iPreviousDataAxisIndex
        {
            get { return YHB; }
            set { YHB = value; }
        }
        internal int m_iPreviousPointsDataIndex
        {
            get { return BIB; }
            set { BIB = value; }
        }

        /// <summary>The X of the last point the line's and the points' solve consumed and the pixel it was drawn at
        /// (SIB, TIB; XHB, UIB; double.MinValue: none), which the solves leave and the frame moves with a scroll: the old
        /// draw data is shifted by where that X now stands less that pixel.</summary>
        internal double LineScrollStartValue
        {
            get { return SIB; }
            set { SIB = value; }
        }
        internal float LineScrollStartPixel
        {
            get { return TIB; }
            set { TIB = value; }
        }
        internal double PointsScrollStartValue
        {
            get { return XHB; }
            set { XHB = value; }
        }
        internal float PointsScrollStartPixel
        {
            get { return UIB; }
            set { UIB = value; }
        }

        /// <summary>Scrolling state of the line and the points.</summary>
        [NonSerialized]
        internal double LineLastXMax;
        [NonSerialized]
        internal double PointsLastXMax;
        [NonSerialized]
        internal float YAxisStart_PixelHeight;
        [NonSerialized]
        internal float m_patternShift;
        [NonSerialized]
        internal float m_fShftLeft;
        [NonSerialized]
        internal bool m_bInitializeScrollingAI;
        [NonSerialized]
        internal bool m_isHighLightingBlink;
        [NonSerialized]
        internal bool m_boolClearAxisChangeCache;
        [NonSerialized]
        internal bool m_bHasNonFiniteData;
        [NonSerialized]
        internal int AssociatedViewportWidth;
        [NonSerialized]
        internal int YLastHitPointIndex = -1;

        /// <summary>State the automatic label placement backs up while it solves a copy of the series.</summary>
        [NonSerialized]
        internal double m_dExclusiveXValueMin;
        [NonSerialized]
        internal double m_dExclusiveXValueMax;
        [NonSerialized]
        internal int m_iExclusivePointCount;
        [NonSerialized]
        internal int m_iSourcePointCount;
        [NonSerialized]
        internal int m_previousPointXCoordinateLeft;
        [NonSerialized]
        internal int m_previousPointXCoordinateRight;
        [NonSerialized]
        internal bool m_isClosed;

        internal AxisX m_xaxis
        {
            get { return m_axisX; }
        }

        /// <summary>The series when it holds points, else null (the triggering reads it).</summary>
        internal object m_data
        {
            get { return JHC() ? this : null; }
        }

        double A.KI.DHC(int index)
        {
            if (this is IComputableLineXY)
                return ((IComputableLineXY)this).DPointX(index);
            if (this is ISampleValueProvider)
                return ((ISampleValueProvider)this).GetSampleXValue(index);
            return double.NaN;
        }

        double A.KI.EHC(int index)
        {
            if (this is IComputableLineXY)
                return ((IComputableLineXY)this).DPointY(index);
            if (this is ISampleValueProvider)
                return ((ISampleValueProvider)this).GetSampleYValue(index);
            FreeformPointLineSeries freeform = this as FreeformPointLineSeries;
            if (freeform != null)
                return freeform.m_pointsType == PointsType.Points ? freeform.m_aPoints[index].Y : freeform.m_aPointsWithErrors[index].Y;
            return double.NaN;
        }

        internal bool IsDataExisting()
        {
            return JHC();
        }

        internal bool IsStepBetweenPointsEnabled()
        {
            // No setting of this build's line series steps the line between points.
            return false;
        }

        internal bool MinimumMaximumDecimationEnabled()
        {
            // No setting of this build's line series turns min-max decimation on.
            return false;
        }

        internal int GetCurrentUsedShiftOfDrawDataBuffersF()
        {
            // m_geometryBuffers and the point buffers hold one buffer each in this build.
            return 0;
        }

        /// <summary>Whether some Y value is NaN or infinite.</summary>
        internal void EvaluateHasNonFiniteData(ref bool hasNonFinite)
        {
            A.KI line = this;
            int count = line.FHC();
            hasNonFinite = false;
            for (int i = 0; i < count && !hasNonFinite; i++)
            {
                double y = line.EHC(i);
                hasNonFinite = double.IsNaN(y) || double.IsInfinity(y);
            }
        }

        internal bool AxisAssigned(ViewXY view)
        {
            return m_axisX != null && m_axisY != null && view != null
                && view.m_listXAxes != null && view.m_listXAxes.Contains(m_axisX)
                && view.m_listYAxes != null && view.m_listYAxes.Contains(m_axisY);
        }

        internal void AssignAxes(ViewXY view)
        {
            SetDefaultsForUninitializedFields(view);
        }

        internal void CalculateAxisInformation(ViewXY view)
        {
            if (view != null)
                UpdateAssignedAxisIndices(view);
        }

        internal void UpdateOwnerView(ViewXY view)
        {
            if (view != null && m_owner != view)
                YEC(view);
        }

        /// <summary>The line's screen points, as the series solves them.</summary>
        internal virtual List<PointFloat[]> SolveLinePoints(double x1, double x2, int width, int offsetLeft, int offsetRight, int drawingPath, double beginExtra, int endExtra, double margin, out int[] indices, bool calculateSegmentIndices, out List<int[]> segmentIndices, bool makeCopyForDrawdata = true)
        {
            indices = new int[0];
            segmentIndices = null;
            ProgressiveSingleLineSeriesBase progressive = this as ProgressiveSingleLineSeriesBase;
            if (progressive == null)
                return new List<PointFloat[]>();
            PointFloat[] points = progressive.GetGraphPoints(x1, x2, width, offsetLeft, offsetRight, drawingPath, beginExtra, endExtra, 0, out indices);
            return new List<PointFloat[]> { points ?? new PointFloat[0] };
        }

        /// <summary>Set while the points step solves the points beside the drawn line, whose record already covers their columns (AddDrawnBundles records none then).</summary>
        [NonSerialized]
        internal bool m_bPointsBesideLine;

        /// <summary>The step back of the line's solve before its first new point: a line that goes on from its last point
        /// (YHB, the solve's cursor) steps back at least to it, so the new piece joins the line drawn before; the points'
        /// solve, beside the line or without it, goes on after its last point.</summary>
        internal int LineJoinStepBack(int stepBack)
        {
            return YHB != -1 && m_bLineVisible && !m_bPointsBesideLine ? Math.Max(1, stepBack) : stepBack;
        }

        /// <summary>The points' screen coordinates, as the series solves them: from the points' own index and X (BIB, XHB),
        /// which the solve leaves at the last point it consumed, with its pixel (UIB); the line's (YHB, SIB, TIB: the
        /// solve's cursor, its X and pixel) are put back after.</summary>
        internal virtual PointFloat[] SolvePointsCoordinates(double x1, double x2, int width, int offsetLeft, int offsetRight, int drawingPath, double beginExtra, int endExtra, double margin, out int[] pointColors)
        {
            pointColors = new int[0];
            ProgressiveSingleLineSeriesBase progressive = this as ProgressiveSingleLineSeriesBase;
            if (progressive == null)
                return new PointFloat[0];
            m_bPointsBesideLine = m_bLineVisible;
            int lineIndex = YHB; double lineX = SIB; float linePixel = TIB;
            YHB = BIB; SIB = XHB; TIB = UIB;
            PointFloat[] points = progressive.GetGraphPoints(x1, x2, width, offsetLeft, offsetRight, drawingPath, beginExtra, endExtra, 0, out pointColors);
            BIB = YHB; XHB = SIB; UIB = TIB;
            YHB = lineIndex; SIB = lineX; TIB = linePixel;
            m_bPointsBesideLine = false;
            return points;
        }

        internal List<PointFloat[]> CreateLineDrawData(double xMin, double xMax, int width, int marginLeft, int marginRight, int drawDataType, double yMin, int addStart, float height, bool stepBetweenPoints, out List<int[]> segmentSplitIndices, bool makeCopy)
        {
            int[] indices;
            return SolveLinePoints(xMin, xMax, width, marginLeft, marginRight, drawDataType, yMin, addStart, height, out indices, stepBetweenPoints, out segmentSplitIndices, makeCopy);
        }

        internal PointFloat[] CreatePointsDrawData(double xMin, double xMax, int width, int marginLeft, int marginRight, int drawDataType, double yMin, int addStart, float height, out int[] pointColors)
        {
            return SolvePointsCoordinates(xMin, xMax, width, marginLeft, marginRight, drawDataType, yMin, addStart, height, out pointColors);
        }

        internal PointFloat[] GetSeriesPolylinePointsFromLeftToRight(double xMin, double xMax, int width, int marginLeft, int marginRight, int drawPass, double minXValue, int lineThickness, bool closed)
        {
            int[] colors;
            return SolvePointsCoordinates(xMin, xMax, width, marginLeft, marginRight, drawPass, minXValue, lineThickness, 0, out colors);
        }

        /// <summary>Indices of the points where the line breaks (points whose Y is NaN).</summary>
        internal int[] ApplyDataBreaking(ref PointFloat[] points, int drawDataType, bool joinLinesAtBase, bool joinFirstAndLast, ref int[] segmentSplitIndices)
        {
            var breaks = new List<int>();
            if (points != null)
                for (int i = 0; i < points.Length; i++)
                    if (float.IsNaN(points[i].Y))
                        breaks.Add(i);
            return breaks.ToArray();
        }

        /// <summary>The Y coordinates of the series at the X coordinate (the single-line series solve it).</summary>
        public virtual LineSeriesCoordinateSolveResult SolveYCoordAtXCoord(int x)
        {
            ISingleLineSeriesSolveResultReturningSeries line = this as ISingleLineSeriesSolveResultReturningSeries;
            if (line != null && !(this is HighLowSeriesBase))
                return line.SolveYCoordAtXCoord(x, false);
            return new LineSeriesCoordinateSolveResult() { SolveStatus = LineSeriesSolveStatus.NoPointsFound };
        }

        /// <summary>The drawn column nearest the X coordinate; the high-low series override it.</summary>
        internal virtual LineSeriesCoordinateSolveResult SeekX(int x, int coordIndex)
        {
            return SolveYCoordAtXCoord(x);
        }

        /// <summary>Releases the draw data; the series override it to reset their drawing state too.</summary>
        internal virtual void DisposeDrawData(bool disposeAll = false)
        {
            DrawData.DisposeAndNull(ref m_drawDataTemp);
            DrawData.DisposeAndNull(ref m_pointsDrawDataTemp);
            foreach (GeometryBuffer buffer in m_geometryBuffers)
                buffer.Clear();
            foreach (GeometryBuffer buffer in geometry_markers_data_points_x_drawData)
                buffer.Clear();
            geometry_data_lines_y_drawData.Clear();
            geometry_data_points_y_drawData.Clear();
            XGC();
        }

        internal virtual void ReleaseDrawStrips()
        {
            DisposeDrawData();
        }
    }

    /// <summary>
    /// Written from its callers: the draw data a series built for one buffer of its line or points.
    /// </summary>
    internal class GeometryBuffer
    {
        internal List<DrawData> xyDrawDatas = new List<DrawData>();

        internal void AddDrawData(DrawData drawData)
        {
            if (drawData != null)
                xyDrawDatas.Add(drawData);
        }

        internal void Clear()
        {
            for (int i = 0; i < xyDrawDatas.Count; i++)
            {
                DrawData drawData = xyDrawDatas[i];
                DrawData.DisposeAndNull(ref drawData);
            }
            xyDrawDatas.Clear();
        }
    }
}
