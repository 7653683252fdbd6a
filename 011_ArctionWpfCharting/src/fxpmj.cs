// Written from its callers (the chart's parallel loops over points and series): the options those loops run with.
using System;
using System.Threading.Tasks;

namespace Arction.Wpf.Charting
{
    internal static class fxpmj
    {
        /// <summary>At most one worker per processor.</summary>
        internal static readonly ParallelOptions akidr = new ParallelOptions { MaxDegreeOfParallelism = Environment.ProcessorCount };
    }
}
