// Written from its callers (the XY path: series event markers, the XY view's layout): the chart's members under
// the names those classes use.
using System;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.SeriesXY;

namespace Arction.Wpf.Charting
{
    public sealed partial class LightningChart
    {
        /// <summary>
        /// Solves a trackable series' coordinates at an X coordinate (pixels) in a reference segment; the last
        /// argument is the point index to start from (-1: search).
        /// </summary>
        internal delegate LineSeriesCoordinateSolveResult SolveCoordinatesHandler(float xCoord, int segmentIndex, int startIndex);

        /// <summary>Chart height, pixels.</summary>
        internal int ChartHeight
        {
            get { return m_iChartHeight; }
        }

        /// <summary>
        /// The Y coordinates where a marker on a high-low series meets the series at the solved X: the low
        /// (bottom) one in markerPosY, the high (top) one in markerPosYT.
        /// </summary>
        internal void GetPositionYCoordForFollowIntersections(HighLowSeriesBase series, ref float xCoord, LineSeriesCoordinateSolveResult result, bool trackSeries, ref float markerPosY, ref float markerPosYT, double xMin, double xMax)
        {
            if (result.SolveStatus != LineSeriesSolveStatus.OK)
                return;
            markerPosY = result.CoordBottom;
            markerPosYT = result.CoordTop;
        }

        /// <summary>
        /// The Y coordinate where a marker on a line series meets the series at the solved X (the middle of the
        /// solved top and bottom).
        /// </summary>
        internal float GetPositionYCoordForFollowIntersections(PointLineSeriesBase series, ref float xCoord, LineSeriesCoordinateSolveResult result, bool trackSeries, double xMin, double xMax)
        {
            if (result.SolveStatus != LineSeriesSolveStatus.OK)
                return float.MinValue;
            return (result.CoordTop + result.CoordBottom) / 2f;
        }

        /// <summary>Reports a message of the chart to the chart's message handler.</summary>
        internal void CallErrorSystem(MessageSeverity severity, MessageType messageType, object source, string description, string details, bool throwException, Exception internalError)
        {
            RaiseChartMessage(severity, messageType, description, details, null, this, source, DateTime.Now, internalError);
        }
    
        /// <summary>Events may be raised (updates are not suspended).</summary>
        internal bool CanRaiseEvents(bool duringRender)
        {
            return m_iUpdateSuspended == 0;
        }

        /// <summary>Control width and height, pixels (the series' names).</summary>
        internal int ControlWidth
        {
            get { return m_iChartWidth; }
        }

        internal int ControlHeight
        {
            get { return m_iChartHeight; }
        }

        /// <summary>Reports an error of an object of the chart (the series' name).</summary>
        internal void OnError(ErrorType errorType, object source, string description, string details, bool showMessage)
        {
            RaiseChartError(errorType, source, description, details, showMessage);
        }
    }
}
