namespace Arction.WPF.LightningChartUltimate
{
    /// <summary>
    /// Bitmap anti-aliasing options.
    /// </summary>
    [System.ComponentModel.Description("Bitmap anti-aliasing options.")]
    public class BitmapAntialiasOptions
    {
        /// <summary>
        /// Use 1 to get high blur effect
        /// </summary>
        [System.ComponentModel.Description("Use 1 to get high blur effect")]
        public int ActualPixelWeight = 1;
        /// <summary>
        /// Use resolutionDivider to divide the output bitmap size.
        /// </summary>
        [System.ComponentModel.Description("Use resolutionDivider to divide the output bitmap size.")]
        public int ResolutionDivider = 1;
        /// <summary>
        /// Use blur radius >= 1. With 1, blur takes current pixel and one pixel from all directions.
        /// </summary>
        [System.ComponentModel.Description("Use blur radius >= 1. With 1, blur takes current pixel and one pixel from all directions.")]
        public int BlurRadius = 1;

        /// <summary>
        /// Always returns an empty string, so the fields never show up in text output.
        /// </summary>
        public override string ToString() {
            return "";
        }

    }

}
