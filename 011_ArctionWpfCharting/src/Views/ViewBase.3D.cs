// Written from its callers (the 3D zoom options ask the view to draw again).
namespace Arction.Wpf.Charting.Views
{
    public abstract partial class ViewBase
    {
        /// <summary>The view's drawing is out of date: the chart is drawn again.</summary>
        internal void XYD()
        {
            LightningChart chart = ChartNode.FindChart(this);
            if (chart != null)
                chart.InvalidateVisual();
        }
    }
}
