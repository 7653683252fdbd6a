// Written from its callers: the context argument of a round axis' mouse move; the callers pass it on only.
namespace Arction.Wpf.Charting
{
    internal class ChartMouseContext
    {
    }
}
