using System;
using System.Collections.Generic;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Views.ViewXY;

namespace Arction.WinForms.Charting.SeriesXY
{
    /// <summary>
    /// Written from its callers: the sample count, drawing and cursor state SampleDataSeries keeps, its cached
    /// rendering segments, and the other names under which the series' own members are called.
    /// </summary>
    public partial class SampleDataSeries
    {
        /// <summary>The chart (this series' code reads it by this name).</summary>
        internal LightningChartUltimate m_viewXY
        {
            get { return m_chart; }
        }

        /// <summary>Number of samples in use (the point count of the line series base, NZ).</summary>
        internal int m_iPointsCount
        {
            get { return NZ; }
            set { NZ = value; }
        }
        /// <summary>The last sample the solve consumed, -1 to seek the start, its X and the pixel it was drawn at: the
        /// line's YHB, SIB and TIB (the points' solve is given theirs, BIB, XHB and UIB, while it runs).</summary>
        internal int m_iCachedDrawDataIndex
        {
            get { return YHB; }
            set { YHB = value; }
        }
        internal double m_dVisibleRangeLastXValue
        {
            get { return SIB; }
            set { SIB = value; }
        }
        internal float m_fPreCalcedLastDrawPointDrawOffsetX
        {
            get { return TIB; }
            set { TIB = value; }
        }
        [NonSerialized]
        internal int m_iVisibleRangeStartIndex;
        [NonSerialized]
        internal int m_iVisibleRangePreCalcStartIndex;
        [NonSerialized]
        internal int m_iVisibleRangePreCalcStartIndexYDraw;
        [NonSerialized]
        internal int m_iCursorTrackPointIndex;
        [NonSerialized]
        internal int m_iCursorTrackPointIndexPrev;
        [NonSerialized]
        internal bool m_bHasPointsChanged;
        [NonSerialized]
        internal bool m_bViewPortAreaCalculationMinimized;

        /// <summary>Cached rendering segments of the line, the legend and the value marks.</summary>
        [NonSerialized]
        internal List<SeriesSegment> m_seriesSegments = new List<SeriesSegment>();
        [NonSerialized]
        internal List<SeriesSegment> m_legendSeriesSegments = new List<SeriesSegment>();
        [NonSerialized]
        internal List<object> m_crrpCachedRenderingRenderLinesForLegend = new List<object>();
        [NonSerialized]
        internal List<object> m_crrpCachedRenderingRenderPolygonAreasForValueMark = new List<object>();

        /// <summary>Reads the owner's settings (the axes are bound by the constructor).</summary>
        internal void SetupFields(ViewXY owner)
        {
            if (owner != null)
                UpdateAssignedAxisIndices(owner);
        }

        /// <summary>Reports a change of the series to its owner.</summary>
        internal void OnPropertyChange(object sender, object item, uint flags, string name)
        {
            ChildPropertyChanged(sender, item, flags, name);
        }

        /// <summary>The scrolled-out rendering data goes with the next drawing.</summary>
        internal void UpdateSurfaceScrollModeBackBuffer(bool keep)
        {
            if (!keep)
                ResetRenderingCache(false);
        }

        internal double ParseCsvDouble(string text)
        {
            return StringToDouble(text);
        }

        internal void InitVisibleMinMax(A.KI source, ref double min, ref double max, int index)
        {
            FAE(source, ref min, ref max, index);
        }

        internal bool IsDataBreakingEnabled()
        {
            return m_dataBreaking != null && m_dataBreaking.m_bEnabled;
        }

        /// <summary>Index of the sample nearest to the X value.</summary>
        internal int NAE(double xValue)
        {
            int index = (int)Math.Round((xValue - m_dFirstSampleTimeStamp) * m_dSamplingFrequency);
            if (index < 0)
                return 0;
            return index >= m_iPointsCount ? Math.Max(0, m_iPointsCount - 1) : index;
        }

        internal bool FirstDataPointCoordX(AxisX axisX, out float xCoord)
        {
            return GetFirstRenderingDataXCoord(axisX, out xCoord);
        }

        internal void PerformScrollModeOperations(AxisX axisX, double xLevel)
        {
            PrecalculatedStaticRenderingDataNotChange(axisX, xLevel);
        }

        /// <summary>After old samples are dropped, the frame keeps its line and draws on from it.</summary>
        internal void ConnectWithLine(double previousFirstX, double newFirstX)
        {
            // Nothing to drop: the frame's line buffer is kept, and the drop moved its cached index and the drawn bundles.
        }
    }

    /// <summary>
    /// Written from its callers: a cached rendering segment of a sample data series (its rendering objects).
    /// </summary>
    internal class SeriesSegment
    {
        internal List<object> m_objects = new List<object>();
    }
}
