using System;
using System.Drawing;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// The screen's DPI scale as the chart uses it, written for this build from its callers: the scale factor (K,
    /// DpiXFactor, DpiYFactor; 1 at 96 DPI), the DPI itself (M, O), and conversions between device-independent
    /// units and pixels. The DPI is read once from the screen; where it cannot be read, 96 DPI is taken.
    /// </summary>
    internal static class DpiHelper
    {
        private static PointFloat s_dpi = ReadScreenDpi();

        internal static bool DpiAware;

        private static PointFloat ReadScreenDpi()
        {
            try
            {
                using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
                    return new PointFloat(graphics.DpiX, graphics.DpiY);
            }
            catch (Exception)
            {
                return new PointFloat(96f, 96f);
            }
        }

        /// <summary>The screen's DPI.</summary>
        internal static PointFloat M
        {
            get { return s_dpi; }
        }

        internal static PointFloat O
        {
            get { return s_dpi; }
        }

        /// <summary>The scale factor (DPI / 96).</summary>
        internal static PointFloat K
        {
            get { return new PointFloat(DpiXFactor, DpiYFactor); }
        }

        internal static float DpiXFactor
        {
            get { return s_dpi.X / 96f; }
        }

        internal static float DpiYFactor
        {
            get { return s_dpi.Y / 96f; }
        }

        internal static float GetDpiScaleWin7()
        {
            return DpiYFactor;
        }

        /// <summary>Whether the program is DPI aware.</summary>
        internal static bool T()
        {
            return DpiAware;
        }

        internal static float DipToPx(float value, bool horizontal)
        {
            return value * (horizontal ? DpiXFactor : DpiYFactor);
        }

        internal static double DipToPx(double value, bool horizontal)
        {
            return value * (horizontal ? DpiXFactor : DpiYFactor);
        }

        internal static float PxToDip(float value, bool horizontal)
        {
            return value / (horizontal ? DpiXFactor : DpiYFactor);
        }

        internal static double PxToDip(double value, bool horizontal)
        {
            return value / (horizontal ? DpiXFactor : DpiYFactor);
        }
    }
}
