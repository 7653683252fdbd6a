using System.Collections.Generic;
using System.Drawing.Drawing2D;

using Arction.WinForms.Charting.Views;
using Arction.WinForms.Charting.Views.ViewXY;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.SeriesXY;

namespace Arction.WinForms.Charting.Views.ViewXY
{
    /// <summary> Position changed event arguments. </summary>
    public class PositionChangedEventArgs : ChartEventArgs
    {
        /// <summary> The cursor. </summary>
        public LineSeriesCursor Cursor;
        /// <summary> The new value. </summary>
        public double NewValue = double.NaN;
        /// <summary> If set to true, rendering will be cancelled. </summary>
        public bool CancelRendering = false;
    }

    /// <summary> Before panning 2D event arguments. </summary>
    public class BeforePanningXYEventArgs : ChartEventArgs
    {
        /// <summary> List of X-axis ranges. </summary>
        public List<RangeChangeInfo> XRanges;
        /// <summary> List of Y-axis ranges. </summary>
        public List<RangeChangeInfo> YRanges;
        /// <summary> Set this value to true to cancel changes done for axis ranges. </summary>
        public bool Cancel;
    }

    /// <summary> Before zooming 2D event arguments. </summary>
    public class BeforeZoomingXYEventArgs : ChartEventArgs
    {
        /// <summary> List of X-axis ranges. </summary>
        public List<RangeChangeInfo> XRanges;
        /// <summary> List of Y-axis ranges. </summary>
        public List<RangeChangeInfo> YRanges;
        /// <summary> Set this value to true to cancel changes done for axis ranges. </summary>
        public bool Cancel;
        /// <summary> Indicates if zooming has been triggered with mouse wheel. </summary>
        public bool ByWheel;
    }

    /// <summary> Zoomed 2D event arguments. </summary>
    public class ZoomedXYEventArgs : ChartEventArgs
    {
        /// <summary> List of X-axis ranges. </summary>
        public List<RangeInfo> XRanges;
        /// <summary> List of Y-axis ranges. </summary>
        public List<RangeInfo> YRanges;
        /// <summary> Set to true if rendering should be cancelled. </summary>
        public bool CancelRendering;
    }

    /// <summary> Panned 2D event arguments. </summary>
    public class PannedXYEventArgs : ChartEventArgs
    {
        /// <summary> List of X-axis ranges. </summary>
        public List<RangeInfo> XRanges;
        /// <summary> List of Y-axis ranges. </summary>
        public List<RangeInfo> YRanges;
    }

    /// <summary> Series title mouse moved event arguments. </summary>
    public class SeriesTitleMouseMovedEventArgs : ChartEventArgs
    {
        /// <summary>
        /// The series whose title the mouse moved over.
        /// </summary>
        public Arction.WinForms.Charting.SeriesXY.SeriesBaseXY Series;
    }
}
