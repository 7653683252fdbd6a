// Written from its callers (011's parallel loops of the XY view and the chart): the options their Parallel.For
// calls share, the same as ParallelSettings.Options.
using System.Threading.Tasks;

namespace Arction.Wpf.Charting
{
    internal static class fxpmj
    {
        internal static readonly ParallelOptions akidr = ParallelSettings.Options;
    }
}
