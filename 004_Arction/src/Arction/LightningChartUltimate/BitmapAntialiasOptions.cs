using System.ComponentModel;

namespace Arction.LightningChartUltimate
{
    /// <summary>
    /// Bitmap anti-aliasing options.
    /// </summary>
    [Description("Bitmap anti-aliasing options.")]
    public class BitmapAntialiasOptions
    {
        /// <summary>
        /// Use 1 to get high blur effect.
        /// </summary>
        [Description("Use 1 to get high blur effect")]
        public int ActualPixelWeight = 1;
        /// <summary>
        /// Divides the output bitmap size.
        /// </summary>
        [Description("Use resolutionDivider to divide the output bitmap size.")]
        public int ResolutionDivider = 1;
        /// <summary>
        /// Blur radius, >= 1.
        /// </summary>
        [Description("Use blur radius >= 1. With 1, blur takes current pixel and one pixel from all directions.")]
        public int BlurRadius = 1;

        /// <summary>
        /// Constructor.
        /// </summary>
        public BitmapAntialiasOptions()
        {
        }

        public override string ToString()
        {
            return "";
        }
    }
}
