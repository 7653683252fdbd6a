// Written from its callers (011's XY legend layout moves boxes past the chart title by its height).
namespace Arction.Wpf.Charting.Titles
{
    public partial class ChartTitle
    {
        internal float vigwa
        {
            get { return UDB; }
        }
    }
}
