// Written for this build from its callers: the Y coordinates at an X coordinate under the name of the main
// control's cursor and marker solver (OC; LightningChartUltimate.ExportHighLowAndEventMarkers.cs, .EventMarkersAndLegendBoxes.cs).
namespace Arction.WinForms.Charting.SeriesXY
{
    public abstract partial class ProgressiveSingleLineSeriesBase
    {
    }
}
