namespace Arction.Wpf.Charting
{
    using System.ComponentModel;



    /// <summary>
    /// FenteTo LegendBox layout.
    /// </summary>
    [Description("FenteTo LegendBox layout.")]
    public enum FenteToLegendBoxLayout
    {
        /// <summary>
        /// Legend box entries are arranged horizontally.
        /// </summary>
        Horizontal,

        /// <summary>
        /// Legend box entries are arranged vertically.
        /// </summary>
        Vertical,
    }
}
