// Written for this build from its caller: the screen coordinate of a value (a latitude of the map background) under
// the name the main control's map drawing (LightningChartUltimate.ExportMapsTitleAndIntensity.cs) uses.
namespace Arction.WinForms.Charting.Axes
{
    public partial class AxisY
    {
    }
}
