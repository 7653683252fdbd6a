// Written from its callers (the map background of the main control): an engine bitmap as a WPF bitmap.
using System.Windows.Media.Imaging;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    internal static class fxpjk
    {
        internal static BitmapSource fplmw(IBitmapData bitmapData)
        {
            return WpfBitmapData.ToBitmapSource(bitmapData);
        }
    }
}
