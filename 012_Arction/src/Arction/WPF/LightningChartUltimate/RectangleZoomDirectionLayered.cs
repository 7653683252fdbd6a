using System.ComponentModel;

namespace Arction.WPF.LightningChartUltimate
{
    /// <summary>
    /// Zoom direction for ViewXY object.
    /// </summary>
    [Description("Zoom direction.")]
    public enum RectangleZoomDirectionLayered
    {
        /// <summary>
        /// Horizontal zooming only 
        /// </summary>
        [Description("Horizontal zooming only ")]
        Horizontal,
        /// <summary>
        /// Vertical zooming only
        /// </summary>
        [Description("Vertical zooming only")]
        Vertical,
        /// <summary>
        /// Zoom in horizontal and vertical direction
        /// </summary>
        [Description("Zoom in horizontal and vertical direction")]
        Both
    };
}
