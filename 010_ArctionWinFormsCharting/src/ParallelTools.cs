using System;
using System.Threading.Tasks;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Written from its callers: the options of the chart's parallel loops (the series' and the 3D view's).
    /// </summary>
    internal static class ParallelTools
    {
        internal static readonly ParallelOptions Options = new ParallelOptions { MaxDegreeOfParallelism = Environment.ProcessorCount };

        internal static readonly ParallelOptions FastestOptions = new ParallelOptions { MaxDegreeOfParallelism = Environment.ProcessorCount };
    }
}
