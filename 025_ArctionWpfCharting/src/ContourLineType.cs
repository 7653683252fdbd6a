using System;
using System.Windows.Controls;
using System.Windows;

namespace Arction.Wpf.Charting
{
    /// <summary>
	/// Surface/Color map series contour line type
	/// </summary>
    [System.ComponentModel.DescriptionAttribute("Surface/Color map series contour line type")]
    public enum ContourLineType : int
    {
        /// <summary>
        /// No contour line.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("No contour line.")]
        None = 0,
        /// <summary>
        /// Performance optimized thin zone at palette step edge.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Performance optimized thin zone at palette step edge.")]
        FastColorZones = 1,
        /// <summary>
        /// Performance optimized thin zone at palette step edge, various colors set by the palette.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Performance optimized thin zone at palette step edge, various colors set by the palette.")]
        FastPalettedZones = 2,
        /// <summary>
        /// Single color.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Single color.")]
        ColorLine = 3,
        /// <summary>
        /// Paletted, various colors set by the palette.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Paletted, various colors set by the palette.")]
        PalettedLine = 4,
    }
}
