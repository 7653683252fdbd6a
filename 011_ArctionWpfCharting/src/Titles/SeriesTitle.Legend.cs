// Written from its callers (the XY frame keeps the title's item for the automatic label placement on the title).
namespace Arction.Wpf.Charting.Titles
{
    public partial class SeriesTitle
    {
        [System.NonSerialized]
        internal LegendBoxes.LegendBoxBuilderItemTitle m_lbitiLegendBoxItem;
    }
}
