// Written from its callers (the 3D view's parallel point conversion runs with these options).
using System.Threading.Tasks;

namespace Arction.Wpf.Charting
{
    internal static class ParallelismSettings
    {
        internal static ParallelOptions Options
        {
            get { return A.RL.I; }
        }
    }
}
