// Written from its callers (the XY view's and series' parallel loops): the options their Parallel.For calls
// share.
using System.Threading.Tasks;

namespace Arction.Wpf.Charting
{
    internal static class ParallelSettings
    {
        internal static readonly ParallelOptions Options = new ParallelOptions();

        /// <summary>The options of the per-point colour loop of the main control's highlight (the shared options).</summary>
        internal static ParallelOptions PointColorLoopOptions
        {
            get { return Options; }
        }
    }
}
