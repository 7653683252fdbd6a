using System;
using System.Collections.Generic;
using System.Linq;


namespace Arction.Wpf.Charting.Views.ViewXY
{
    //Event args
    //Range change
    /// <summary>
    /// Event args class for BeforeZoomingXY.
    /// </summary>
    public class BeforeZoomingXYEventArgs : ChartEventArgs
    {
        /// <summary>
        /// Is zooming done by mouse wheel
        /// </summary>
        public bool ByWheel;
        /// <summary>
        /// Flag that can cancel the event.
        /// If event is done with mouse drag it can be canceled only in view.PointerDown() event.
        /// </summary>
        public bool Cancel = false;
        /// <summary>
        /// Axis ranges to be changed.
        /// </summary>
        public List<RangeChangeInfo> XRanges;
        /// <summary>
        /// Axis ranges to be changed.
        /// </summary>
        public List<RangeChangeInfo> YRanges;

    }
    /// <summary>
    /// Event args class for ZoomedXY.
    /// </summary>
    public class ZoomedXYEventArgs : ChartEventArgs
    {
        /// <summary>
        /// Cancel or change the graphics rendering based on new properties(ranges etc.). 
        /// This must be set true only if ranges are changed.
        /// But one case when rendering might not be required is when chart is zoomed to very big range that has no data on so big scale.
        /// </summary>
        public bool CancelRendering;

        /// <summary>
        /// Contains the new ranges to be set for the axis.
        /// </summary>
        public List<RangeInfo> XRanges;
        /// <summary>
        /// Contains the new ranges to be set for the axis.
        /// </summary>
        public List<RangeInfo> YRanges;
    }

    /// <summary>
    /// Event args class for BeforePanningXY.
    /// </summary>
    public class BeforePanningXYEventArgs : ChartEventArgs
    {
        /// <summary>
        /// Flag that determines if range change should be canceled.
        /// This is possible only if panning is done with mouse and in pointerdown function invoked by LightningChart.
        /// </summary>
        public bool Cancel = false;
        /// <summary>
        /// Returns axis range change information.
        /// </summary>
        public List<RangeChangeInfo> XRanges;

        /// <summary>
        /// Returns axis range change information.
        /// </summary>
        public List<RangeChangeInfo> YRanges;
    }
    /// <summary>
    /// Event args class for Panned. 
    /// </summary>
    public class PannedXYEventArgs : ChartEventArgs
    {
        /// <summary>
        /// Returns axis range change information.
        /// </summary>
        public List<RangeInfo> XRanges;

        /// <summary>
        /// Returns axis range change information.
        /// </summary>
        public List<RangeInfo> YRanges;
    }

    /// <summary>
    /// Event args class for SeriesValueCursorPositionChangedLive
    /// </summary>
    public class PositionChangedEventArgs : ChartEventArgs
    {
        /// <summary>
        /// Prevent cursor from being rendered in new position.
        /// </summary>
        public bool CancelRendering;

        /// <summary>
        /// Cursor instance
        /// </summary>
        public LineSeriesCursor Cursor;

        /// <summary>
        /// New software locked value
        /// </summary>
        public double NewValue = double.NaN;
    }

    /// <summary>
    /// Event args class for SeriesTitleDeviceMoved.
    /// </summary>
    public class SeriesTitleDeviceMovedEventArgs : ChartEventArgs
    {
        /// <summary>
        /// Moved series.
        /// </summary>
        public SeriesXY.SeriesBaseXY Series;
    }

    /// <summary>
    /// Event args class for YAxisGapChanged.
    /// </summary>
    public class YAxisGapChangedEventArgs : ChartEventArgs
    {
        /// <summary>
        /// How big gaps can be based on Y-axis heights.
        /// </summary>
        public double AveragedHeight;
    }

}
