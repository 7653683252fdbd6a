// Written from its callers (the chart, its views, mouse items, the GDI text painters and the DIP extensions): the
// system's DPI and the scale between device-independent units (1/96 inch) and pixels.
using System;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    internal static class DpiHelper
    {
        /// <summary>Logical DPI of a display at 100 % scaling.</summary>
        internal const float StandardDpi = 96f;

        private static PointFloat s_systemDpi = ReadSystemDpi();

        /// <summary>The chart follows the display's DPI (when false, DIPs are pixels).</summary>
        internal static bool DpiAware = true;

        /// <summary>The system DPI (dots per inch) along X and Y.</summary>
        internal static PointFloat SystemDpi
        {
            get { return s_systemDpi; }
        }

        /// <summary>Pixels per device-independent unit along X (1 at 96 DPI or when not DPI aware).</summary>
        internal static float DpiXFactor
        {
            get { return DpiAware ? s_systemDpi.X / StandardDpi : 1f; }
        }

        internal static float DpiYFactor
        {
            get { return DpiAware ? s_systemDpi.Y / StandardDpi : 1f; }
        }

        /// <summary>The device scale (DpiXFactor, DpiYFactor); fonts are scaled with its Y.</summary>
        internal static PointFloat deviceDpi
        {
            get { return new PointFloat(DpiXFactor, DpiYFactor); }
        }

        /// <summary>The DPI (dots per inch) text is measured at.</summary>
        internal static PointFloat physicalDpi
        {
            get { return DpiAware ? s_systemDpi : new PointFloat(StandardDpi, StandardDpi); }
        }

        /// <summary>011's names of deviceDpi and physicalDpi.</summary>
        internal static PointFloat iupxd
        {
            get { return deviceDpi; }
        }

        internal static PointFloat iupxg
        {
            get { return physicalDpi; }
        }

        /// <summary>The X factor (the chart keeps it when it is created).</summary>
        internal static float T()
        {
            return DpiXFactor;
        }

        /// <summary>Pixels of a length in device-independent units, along X (or Y).</summary>
        internal static float DipToPx(float dip, bool useXDirection)
        {
            return dip * (useXDirection ? DpiXFactor : DpiYFactor);
        }

        internal static float DipToPx(double dip, bool useXDirection)
        {
            return (float)dip * (useXDirection ? DpiXFactor : DpiYFactor);
        }

        /// <summary>Device-independent units of a length in pixels, along X (or Y).</summary>
        internal static float PxToDip(float px, bool useXDirection)
        {
            return px / (useXDirection ? DpiXFactor : DpiYFactor);
        }

        internal static float PxToDip(double px, bool useXDirection)
        {
            return (float)px / (useXDirection ? DpiXFactor : DpiYFactor);
        }

        /// <summary>Takes the DPI of the screen the chart is shown on (from the chart's presentation source).</summary>
        internal static void SetSystemDpi(float dpiX, float dpiY)
        {
            if (dpiX > 0 && dpiY > 0)
                s_systemDpi = new PointFloat(dpiX, dpiY);
        }

        private static PointFloat ReadSystemDpi()
        {
            try
            {
                using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
                {
                    return new PointFloat(graphics.DpiX, graphics.DpiY);
                }
            }
            catch (Exception)
            {
                return new PointFloat(StandardDpi, StandardDpi);
            }
        }
    }
}
