// Written from its callers in this assembly (the chart, its GDI painters and the Extensions): the screen's DPI and the
// scale between device-independent units (1/96 inch) and pixels. The DPI is read once from GDI+ (the screen's device
// context); while the chart is not DPI aware the scale is 1.
using System;
using System.Drawing;

namespace Arction.Wpf.Charting
{
    internal static class DpiHelper
    {
        private static readonly Lazy<PointF> s_systemDpi = new Lazy<PointF>(ReadSystemDpi);

        /// <summary>True when the chart scales with the screen DPI.</summary>
        internal static bool DpiAware = true;

        /// <summary>The screen's DPI (96 at 100 %).</summary>
        internal static PointF SystemDpi
        {
            get { return s_systemDpi.Value; }
        }

        internal static float DpiXFactor
        {
            get { return DpiAware ? SystemDpi.X / 96f : 1f; }
        }

        internal static float DpiYFactor
        {
            get { return DpiAware ? SystemDpi.Y / 96f : 1f; }
        }

        /// <summary>The scale factors (025's name).</summary>
        internal static PointF deviceDpi
        {
            get { return new PointF(DpiXFactor, DpiYFactor); }
        }

        /// <summary>The DPI the factors come from (025's name).</summary>
        internal static PointF physicalDpi
        {
            get { return new PointF(96f * DpiXFactor, 96f * DpiYFactor); }
        }

        /// <summary>011's names of deviceDpi and physicalDpi.</summary>
        internal static PointF iupxd
        {
            get { return deviceDpi; }
        }

        internal static PointF iupxg
        {
            get { return physicalDpi; }
        }

        /// <summary>The screen's horizontal DPI.</summary>
        internal static float T()
        {
            return SystemDpi.X;
        }

        internal static double DipToPx(double dip, bool useXDirection = true)
        {
            return dip * (useXDirection ? DpiXFactor : DpiYFactor);
        }

        internal static float DipToPx(float dip, bool useXDirection = true)
        {
            return dip * (useXDirection ? DpiXFactor : DpiYFactor);
        }

        internal static double PxToDip(double px, bool useXDirection = true)
        {
            return px / (useXDirection ? DpiXFactor : DpiYFactor);
        }

        private static PointF ReadSystemDpi()
        {
            try
            {
                using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
                    return new PointF(graphics.DpiX, graphics.DpiY);
            }
            catch (Exception)
            {
                return new PointF(96f, 96f);
            }
        }
    }
}
