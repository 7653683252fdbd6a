// Written from its callers (025's XY legend layout and ViewXY's legend update): the series' legend box text under that
// layout's name, its legend item bounds and their refresh.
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

        /// <summary>The series' legend item bounds (its check box and text rectangles, kept by its legend mouse object).</summary>
        internal Arction.Wpf.Charting.Views.LegendBoxMouseObject m_legendItemBounds
        {
            get { return LBmouse; }
        }

        /// <summary>The series' legend entry changed: its old hit rectangles go until the legend box lays it out again.</summary>
        internal void Refresh_Legend()
        {
            CalculateBoundsForMouseObjects();
        }
    }
}
