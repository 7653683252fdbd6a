// Written from its callers: the chart's polar drawing asks the sectors and annotations whether they have an
// area type to draw; only None is used.
namespace Arction.Wpf.Charting
{
    internal static class ViewXYZ
    {
        internal enum NoAreaTypeEnum
        {
            None
        }
    }
}
