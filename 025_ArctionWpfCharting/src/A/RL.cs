// Written from its callers: the options the chart's parallel loops run with.
using System.Threading.Tasks;

namespace A
{
    internal static class RL
    {
        /// <summary>Options of the chart's Parallel.For loops (default scheduler, all processors).</summary>
        internal static readonly ParallelOptions I = new ParallelOptions();

        /// <summary>The same options under the intensity grid series' name.</summary>
        internal static ParallelOptions Outside
        {
            get { return I; }
        }
    }
}
