// Written from its callers (011's block series loops, which name the options ChartParallelOptions.Default): the
// options with the engine's current cap, made new at each use as CreateOptions does.
namespace Arction.Wpf.Charting.Internal
{
    internal partial class ChartParallelOptions
    {
        internal static ChartParallelOptions Default
        {
            get { return new ChartParallelOptions(); }
        }
    }
}
