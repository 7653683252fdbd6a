// Written from its callers (CityOptions' default city title fonts).
namespace Arction.Wpf.Charting
{
    internal static class WpfFontHelper
    {
        /// <summary>A chart font with the family, size and style of a GDI+ font.</summary>
        internal static WpfFont FromFont(System.Drawing.Font font)
        {
            return new WpfFont(font);
        }
    }
}
