// Written from its caller (025's horizontal bar label drawing): the bar stacking value under that code's name; the
// bars of Default stacking overlap each other.
namespace Arction.Wpf.Charting
{
    internal static class StackMode
    {
        internal const BarsStacking Overlap = BarsStacking.Default;
    }
}
