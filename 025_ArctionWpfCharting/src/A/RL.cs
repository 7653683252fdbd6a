// Written from its callers: the options the chart's parallel loops run with.
using System.Threading.Tasks;

namespace A
{
    internal static class RL
    {
        /// <summary>Options of the chart's Parallel.For loops (default scheduler, all processors).</summary>
        internal static readonly ParallelOptions I = new ParallelOptions();
    }
}
