// Written from its callers (025's legend icon drawing): the band a line style is drawn in; the legend icons set it to
// Undefined while their line is made and put the series' own band back after.
namespace Arction.Wpf.Charting
{
    internal enum LineBand
    {
        Undefined = 0,
    }

    public partial class LineStyle
    {
        internal LineBand m_bandLocal1;
    }
}
