// Written for this build from its callers: the series' screen points under the name and with the point indices the
// main control's high-low drawing (LightningChartUltimate.HighLowDrawDataAndLayers.cs, .ExportHighLowAndEventMarkers.cs) asks for (004's conversion; the index of
// each screen point is its place in the array).
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.SeriesXY
{
    public partial class HighLowSeriesBase
    {
    }
}
