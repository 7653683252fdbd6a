using System.Windows.Controls;
using System.Windows;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Polar grid mark location in relation to circle.
    /// </summary>
    [System.ComponentModel.DescriptionAttribute("Polar grid mark location in relation to circle.")]
    public enum PolarGridTickmarkLocation : int
    {
        /// <summary>
        /// Tick mark is outside circle
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Tick mark is outside circle")]
        Outside = 0,
        /// <summary>
        /// Tick mark is inside circle
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Tick mark is inside circle")]
        Inside = 1,
    }
}
