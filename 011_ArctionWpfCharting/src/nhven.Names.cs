// Written from its callers (011's XY frame): the legend box arranger's steps under the chart's names.
using Arction.Wpf.Charting;

internal partial class nhven
{
    internal void PrepareTitleOffsetFactors(Arction.Wpf.Charting.Views.ViewXY.ViewXY view, LightningChart.mvkdn measureText, double width, double height, int padding, float scale)
    {
        ksajt(view, measureText, width, height, padding, scale);
    }

    internal void tltgl(Arction.Wpf.Charting.Views.ViewXY.ViewXY view, LightningChart.mvkdn measureText, double width, double height, int padding, float scale)
    {
        ksajt(view, measureText, width, height, padding, scale);
    }

    internal void CreateAndOrderedApplyLegendBoxLayoutMargins()
    {
        ksajv();
    }
}
