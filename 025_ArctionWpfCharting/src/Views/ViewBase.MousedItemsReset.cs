// Written from its callers (the chart's mouse leave, LightningChartUltimate.ExportKeyboardAndMouse): the view forgets its moused items.
namespace Arction.Wpf.Charting.Views
{
    public abstract partial class ViewBase
    {
        internal void ResetInternal()
        {
            SetAllMousedItemsToIdle();
        }
    }
}
