// Written from their callers (the chart asks a view to drop its axes' drawing data (YGC) and to mark its series for
// rebuilding (AHC); the 3D, XY, polar and Smith views override them).
namespace Arction.Wpf.Charting.Views
{
    public abstract partial class ViewBase
    {
        /// <summary>Drops the drawing data of the view's axes (a plain view has none).</summary>
        internal virtual void YGC()
        {
        }

        /// <summary>Marks the view's series for rebuilding (a plain view has none).</summary>
        internal virtual void AHC()
        {
        }

        /// <summary>The view's drawing is out of date: the chart is drawn again.</summary>
        internal void XYD()
        {
            LightningChart chart = ChartNode.FindChart(this);
            if (chart != null)
                chart.InvalidateVisual();
        }
    }
}
