using System;
using System.Windows;

namespace Arction.Wpf.SemibindableCharting
{
    /// <summary>
    /// BeforeRenderingEventArgs
    /// </summary>
    public class BeforeRenderingEventArgs : ChartEventArgs
    {
        /// <summary>
        /// Gets the chart's LightningChartUltimate
        /// </summary>
        public LightningChartUltimate Chart;

        /// <summary>Gets the height</summary>
        public int Height;

        /// <summary>Gets the width</summary>
        public int Width;

    }

    /// <summary>
    /// AfterRenderingEventArgs
    /// </summary>
    public class AfterRenderingEventArgs : ChartEventArgs
    {
        /// <summary>
        /// Gets the chart's LightningChartUltimate
        /// </summary>
        public LightningChartUltimate Chart;

    }

    /// <summary>
    /// TotalChartCountChangedEventArgs
    /// </summary>
    public class TotalChartCountChangedEventArgs : ChartEventArgs
    {
        /// <summary> Gets the total number of LightningChartUltimate charts available. </summary>
        public int Count;
    }

    /// <summary>
    /// Defines the event arguments for System.Windows.Controls.Primitives.ScrollBar.Scroll events.
    /// </summary>
    public class ScrollEventArgs : ChartEventArgs
    {
        /// <summary>Gets the System.Windows.Controls.Primitives.ScrollBar.Value that the System.Windows.Controls.Primitives.ScrollBar.Scroll event leaves the System.Windows.Controls.Primitives.ScrollBar.Value property at.</summary>
        public ulong NewValue;

        /// <summary>Gets the System.Windows.Controls.Primitives.ScrollBar.Value that the previous System.Windows.Controls.Primitives.ScrollBar.Scroll event left the System.Windows.Controls.Primitives.ScrollBar.Value property at.</summary>
        public ulong OldValue;

        /// <summary> Gets the type of System.Windows.Controls.Primitives.ScrollBar scroll action that raised the event.</summary>
        public ScrollBarScrollType Type = ScrollBarScrollType.SmallIncrement;
    }
}
