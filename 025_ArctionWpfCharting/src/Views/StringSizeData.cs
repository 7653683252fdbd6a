// Written from its callers (ViewBase's legend measuring): the fonts a legend's texts are measured in (by index)
// and the largest size found so far.
namespace Arction.Wpf.Charting.Views
{
    internal class StringSizeData
    {
        internal int FontIndex;
        internal int TitleFontIndex;
        /// <summary>Largest text width met among the vertical scroll bar items, pixels.</summary>
        internal int MaxVerHeight;
        /// <summary>Largest item width met among the horizontal items (icon and text), pixels.</summary>
        internal int MaxHorWidth;
    }
}
