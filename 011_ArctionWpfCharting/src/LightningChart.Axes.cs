// Written from its callers (012's Y axis label measuring): the chart's delegate that measures a text in a WinForms font.
namespace Arction.Wpf.Charting
{
    public sealed partial class LightningChart
    {
        internal delegate System.Drawing.Rectangle YC(string text, System.Drawing.Font font);
    }
}
