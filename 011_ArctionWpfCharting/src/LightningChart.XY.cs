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

        /// <summary>Lock of the XY view's update counting.</summary>
        internal readonly object _monitor = new object();

        /// <summary>Measures a text in one of the legend's fonts (by index), pixels.</summary>
        internal delegate System.Drawing.Rectangle DelegateMeasureString(string text, int fontIndex);

        /// <summary>Locks of the views' run-time data and of the XY view's touch zoom.</summary>
        internal readonly object m_runtimeDataLock = new object();
        internal readonly object m_objSyncRoot = new object();

        // The XY view's names of the update nesting around its zooming.
        internal void RUC()
        {
            BeginUpdate();
        }

        internal void SUC()
        {
            EndUpdate();
        }
    
    }
}
