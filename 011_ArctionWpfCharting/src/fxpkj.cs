// Written from its caller (the chart's release of rendering resources): how much is released.
namespace Arction.Wpf.Charting
{
    internal enum fxpkj
    {
        /// <summary>Only the engine's draw data.</summary>
        ukfmr = 0,
        /// <summary>The draw data and the series data caches.</summary>
        ukfms = 1,
        /// <summary>Everything, the chart is being disposed.</summary>
        ukfmt = 2,
    }
}
