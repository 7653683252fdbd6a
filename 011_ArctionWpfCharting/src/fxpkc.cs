// Written from its callers (the chart's XY drawing passes): which pass of an axis segment is drawn.
namespace Arction.Wpf.Charting
{
    internal enum fxpkc
    {
        /// <summary>Everything of the segment.</summary>
        cajoa = 0,
        /// <summary>Items drawn behind the series.</summary>
        cajod = 1,
        /// <summary>Items drawn over the series.</summary>
        cajoe = 2,
        /// <summary>The static (cached) grid.</summary>
        Cs = 3,
        /// <summary>The callers' other names of the pass behind the series.</summary>
        cajox = cajod,
        wayqn = cajod,
    }
}
