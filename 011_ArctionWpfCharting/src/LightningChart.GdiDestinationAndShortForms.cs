// Written from its callers (025's GDI frame set-up, 025's error reports, 011's high-low series fills): where the GDI
// engine draws for each rendering source, and the shorter forms of the message and fill steps.
namespace Arction.Wpf.Charting
{
    public sealed partial class LightningChart
    {
        /// <summary>
        /// The GDI engine's destination for a rendering source: off-screen rendering draws to the engine's own
        /// surface (TM), the screen and the GDI painter to the chart (LC).
        /// </summary>
        private static Arction.RenderingEngineGDI.RenderDestination GdiDestinationOf(RenderingSource destination)
        {
            return destination == RenderingSource.Offline ? Arction.RenderingEngineGDI.RenderDestination.TM : Arction.RenderingEngineGDI.RenderDestination.LC;
        }

        /// <summary>025's name of the chart's message report (severity and message type).</summary>
        internal void HandleError(Arction.RenderingDefinitions.MessageSeverity severity, MessageType type, object source, string details, string stackTrace, bool throwException, System.Exception internalError)
        {
            HandleChartMessage(severity, type, source, details, stackTrace, throwException, internalError);
        }

        /// <summary>A rectangle filled with a fill, with no clip rectangle of its own.</summary>
        internal void DrawFill(Arction.RenderingDefinitions.RectangleRD rect, Fill fill, bool clip)
        {
            DrawFill(rect, fill, clip, rect);
        }

        /// <summary>How the axes share the graph in the levelling steps (the Y axes' layouts).</summary>
        internal enum AxesLayoutMode
        {
            Layered = 0,
            Stacked = 1,
            Segmented = 2,
        }

        /// <summary>The lock the drawing holds while the views' ranges change (the chart's frame lock).</summary>
        internal object DrawingLock
        {
            get { return NU; }
        }

        // The chart's DPI factors (its device scale).
        float IChartNode.DpiFactorX
        {
            get { return m_fDeviceScaleCoeffX; }
        }

        float IChartNode.DpiFactorY
        {
            get { return m_fDeviceScaleCoeffY; }
        }

        // A frame drawn now (the print captures it).
        internal void Draw(bool immediate)
        {
            DrawChart_Internal();
        }

        // 011's axis step of the point line series (025: IGD): the visible line series of the X axis are drawn for
        // the segment's value range.
        internal void DrawPointLineSeries(Arction.Wpf.Charting.Axes.AxisX axisX, double minPlotROI, double maxPlotROI, int renderingLoop,
            double graphSegmentMinScanValue, int loopPath)
        {
            IGD(axisX, minPlotROI, maxPlotROI, renderingLoop, graphSegmentMinScanValue, loopPath);
        }

        // 011's axis step of the series event markers: each series of the X axis draws its markers in the range.
        internal void DrawSeriesEventMarkers(Arction.Wpf.Charting.Axes.AxisX axisX, double minPlotROI, double maxPlotROI, int renderingLoop,
            GraphSegment_Common segment)
        {
            foreach (Arction.Wpf.Charting.SeriesXY.SeriesBaseXY series in m_viewXY.GetSeriesOfAxisX(axisX))
            {
                DrawSeriesEventMarkers(minPlotROI, maxPlotROI, series, renderingLoop);
            }
        }

        // 025's GDI frame's name of the legend box layouter (LX).
        internal global::A.HK m_marginLayout
        {
            get { return LX; }
        }
    }
}
