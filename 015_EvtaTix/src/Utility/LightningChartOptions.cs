namespace EvtaTix.Utility
{
    /// <summary>
    /// Provided for compatibility with advanced scripting users
    /// </summary>
    public class LightningChartOptions
    {
        /// <summary>
        /// Every option defaults to null or off, so callers turn on only what they need.
        /// </summary>
        public string ChartTitle { get; set; } = null;

        /// <summary>
        /// Does not actually prevent scrolling, just disables the horizontal scrollbar so the user cannot click on it.
        /// </summary>
        public bool AllowUserHorizontalScroll { get; set; } = false;
        public bool AllowUserZoom { get; set; } = false;
        public bool Review { get; set; } = false;
    }

}
