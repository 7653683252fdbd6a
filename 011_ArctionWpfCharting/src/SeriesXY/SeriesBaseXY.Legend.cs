// Written from its callers (025's XY legend layout): the series' legend box text under that layout's name.
namespace Arction.Wpf.Charting.SeriesXY
{
    public partial class SeriesBaseXY
    {
        internal bool EGC(out string legendBoxText)
        {
            return VOB(out legendBoxText);
        }

        internal bool ybndz(out string legendBoxText)
        {
            return VOB(out legendBoxText);
        }
    }
}
