// Written from its callers (the XY view's and series' parallel loops): the options their Parallel.For calls
// share.
using System.Threading.Tasks;

namespace Arction.Wpf.Charting
{
    internal static class ParallelSettings
    {
        internal static readonly ParallelOptions Options = new ParallelOptions();
    }
}
