namespace Arction.WinForms.Charting
{
    /// <summary>
    /// The chart's DPI scale (written for this build from its callers): device pixels per device independent pixel
    /// horizontally and vertically (1 at 96 DPI), and the conversions between the two units.
    /// </summary>
    internal static class DpiHelper
    {
        internal static float DpiXFactor = 1f;
        internal static float DpiYFactor = 1f;

        /// <summary>True when the application is DPI aware, so the factors above follow the screen.</summary>
        internal static bool DpiAware;

        internal static float DipToPx(float dip, bool xDirection)
        {
            return dip * (xDirection ? DpiXFactor : DpiYFactor);
        }

        internal static float PxToDip(float px, bool xDirection)
        {
            return px / (xDirection ? DpiXFactor : DpiYFactor);
        }
    }
}
