// Written from its callers (the XY series base, which names it A): the draw flags of a series change.
using System;

namespace Arction.Wpf.Charting.SeriesXY
{
    internal static class Abstract
    {
        /// <summary>
        /// What a series change asks the chart to draw again.
        /// </summary>
        [Flags]
        internal enum DrawFlags : uint
        {
            None = 0,
            AutoScale = 1,
            SeriesAppearance = 2,
            LegendUpdate = 4,
            MouseAppearance = 8,
        }

        /// <summary>
        /// What the series' mouse handling is handed with an event (MouseEventInner; nothing reads it).
        /// </summary>
        internal sealed class HitInfo
        {
        }
    }
}
