// Written for this build from its callers (the 3D view base's parallel loops): the chart's parallel options.
namespace Arction.WinForms.Charting
{
    internal static class ParallelProcessorManager
    {
        internal static System.Threading.Tasks.ParallelOptions SystemOptionsCores
        {
            get { return ChartInternals.ParallelSettings.Options; }
        }
    }
}
