namespace A
{
    using Arction.Wpf.Charting;

    /// <summary>
    /// Internal side of a chart node: change notification up the tree and the owner link.
    /// </summary>
    internal interface A
    {
        /// <summary>
        /// A node below (or the node itself) changed: passed on towards the chart.
        /// </summary>
        void SDC(object sender, object value, uint flags, string name);

        /// <summary>
        /// Sets the owner node; true when it changed.
        /// </summary>
        bool TDC(A node);

        /// <summary>
        /// The chart at the top of the tree, or null.
        /// </summary>
        LightningChart RDC { get; }

        /// <summary>
        /// The owner node.
        /// </summary>
        A QDC { get; }
    }
}
