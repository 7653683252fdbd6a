namespace Arction.WinForms.Charting
{
    /// <summary>
    /// The node-tree update of another build's nodes (written for this build from the polar and round
    /// annotations, which override it): the arguments of Update, which gives a node its owner, and the change flag
    /// that tells the chart not to draw the change.
    /// </summary>
    internal static class Events
    {
        internal class UpdateArgs
        {
            /// <summary>The node's new owner.</summary>
            internal IChartNode Owner;
        }

        internal enum ChartPropertyChanged : uint
        {
            /// <summary>The change is not to be drawn (a mouse handler cancelled the rendering).</summary>
            DisableRender = 1u << 30,
        }
    }
}
