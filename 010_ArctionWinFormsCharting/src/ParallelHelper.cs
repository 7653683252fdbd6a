// Written for this build from its callers (the 3D view's parallel loops): the chart's parallel options.
namespace Arction.WinForms.Charting
{
    internal static class ParallelHelper
    {
        internal static System.Threading.Tasks.ParallelOptions Options
        {
            get { return ChartInternals.ParallelSettings.Options; }
        }
    }
}
