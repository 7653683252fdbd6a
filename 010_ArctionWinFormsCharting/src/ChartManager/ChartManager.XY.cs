// Written for this build from its callers: the XY view hands a series selected with the mouse to the chart manager
// (the start of a drag, ViewXY) and the mouse moves while it is dragged (ViewXY_2d).
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Views;

namespace Arction.WinForms.Charting.ChartManager
{
    public sealed partial class ChartManager
    {
        internal void SeriesSelected(LightningChartUltimate sourceChart, ViewBase viewXY, SeriesBaseXY series)
        {
            Internal_SeriesBeingDragged(sourceChart, viewXY, series);
        }

        internal void DoHandleSeriesMouseMove(LightningChartUltimate sourceChart, ViewBase viewXY, SeriesBaseXY series, PointInt p)
        {
            Internal_SeriesBeingDragOver(sourceChart, viewXY, series, p);
        }
    }
}
