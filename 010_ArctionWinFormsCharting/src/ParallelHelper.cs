// Written for this build from its callers: the 3D view's parallel loops name the chart's parallel options
// (ParallelTools.Options) ParallelHelper.Options.
using System.Threading.Tasks;

namespace Arction.WinForms.Charting
{
    internal static class ParallelHelper
    {
        internal static ParallelOptions Options
        {
            get { return ParallelTools.Options; }
        }
    }
}
