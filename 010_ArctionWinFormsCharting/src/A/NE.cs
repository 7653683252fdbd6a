using System;
using System.Threading.Tasks;

namespace A
{
    /// <summary>
    /// The options the chart's parallel loops run with (written for this build from their uses): as many workers as
    /// the machine has processors.
    /// </summary>
    internal static class NE
    {
        internal static readonly ParallelOptions I = new ParallelOptions { MaxDegreeOfParallelism = Environment.ProcessorCount };
    }
}
