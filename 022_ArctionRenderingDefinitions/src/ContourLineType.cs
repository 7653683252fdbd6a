using System.ComponentModel;

namespace Arction.RenderingDefinitions
{
    /// <summary>
    /// Definition of different surface/color map contour line types.
    /// </summary>
    /// <seealso cref="ContourLineDefs"/>
    /// <seealso cref="ContourLineDefsPaletted"/>
    [Description("Surface/Color map series contour line type")]
    public enum ContourLineType
    {
        /// <summary>
        /// No contour lines.
        /// </summary>
        [Description("No contour line.")]
        None = 0,
        /// <summary>
        /// Thin color zone at palette step edges. Optimized for high performance only.
        /// </summary>
        [Description("Performance optimized thin zone at palette step edge.")]
        FastColorZones,
        /// <summary>
        /// Paletted thin color zone at palette step edges. Optimized for high performance only.
        /// </summary>
        [Description("Performance optimized thin zone at palette step edge, various colors set by the palette.")]
        FastPalettedZones,
        /// <summary>
        /// Color line at palette step edges. Single color.
        /// </summary>
        [Description("Single color.")]
        ColorLine,
        /// <summary>
        /// Color line at palette step edges. Colors are defined in the paletted contour line settings object array.
        /// </summary>
        [Description("Paletted, various colors set by the palette.")]
        PalettedLine,
    }
}
