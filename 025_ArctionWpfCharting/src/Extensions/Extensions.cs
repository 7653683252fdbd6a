namespace Arction.Wpf.Charting.Extensions
{
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;

    /// <summary>
    /// Extensions for points and sizes and dips and pixels.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Converts given pixel coordinates into dip coordinates.
        /// </summary>
        /// <param name="px">Pixel coordinates.</param>
        /// <returns>Converted pixel coordinates from device independent units.</returns>
        public static PointFloat PxToDip(this PointFloat px)
        {
            // X uses the horizontal DPI factor and Y uses the vertical one, so non-square DPI is
            // handled.
            return new PointFloat(px.X.PxToDip(true), px.Y.PxToDip(false));
        }

        /// <summary>
        /// Converts given dip coordinates into pixel coordinates.
        /// </summary>
        /// <param name="dip">Device independent coordinates.</param>
        /// <returns>Converted dip coordinates from pixel units.</returns>
        public static PointFloat DipToPx(this PointFloat dip)
        {
            return new PointFloat(dip.X.DipToPx(true), dip.Y.DipToPx(false));
        }

        /// <summary>
        /// Converts given pixel coordinates into dip coordinates.
        /// </summary>
        /// <param name="PX">Pixel representation.</param>
        /// <returns>Rectangle converted to device independent units.</returns>
        public static RectangleF PxToDip(this RectangleF PX)
        {
            // Position and size are both divided by the factors; a factor of zero would give
            // infinite values.
            return new RectangleF(
                PX.Left / DpiHelper.DpiXFactor,
                PX.Top / DpiHelper.DpiYFactor,
                PX.Width / DpiHelper.DpiXFactor,
                PX.Height / DpiHelper.DpiYFactor);
        }

        /// <summary>
        /// Converts given dip coordinates into pixel coordinates.
        /// </summary>
        /// <param name="Dip">Device independent representation.</param>
        /// <returns>Rectangle converted to pixel units from device independent units.</returns>
        public static RectangleF DipToPx(this RectangleF Dip)
        {
            return new RectangleF(
                Dip.Left * DpiHelper.DpiXFactor,
                Dip.Top * DpiHelper.DpiYFactor,
                Dip.Width * DpiHelper.DpiXFactor,
                Dip.Height * DpiHelper.DpiYFactor);
        }

        /// <summary>
        /// Converts pixel units to dip.
        /// <remarks>Assumes that the pixel is in horizontal direction.</remarks>
        /// </summary>
        /// <param name="PX">Pixels.</param>
        /// <param name="UseXDirection">When XDirection is used devide dpi in x direction.</param>
        /// <returns>Converted dip depending on the direction set.</returns>
        public static float PxToDip(this int PX, bool UseXDirection = true)
        {
            // Integer division is avoided because the factor is float, so for example 3 px at a
            // factor of 1.5 gives 2 dip.
            return PX / (UseXDirection ? DpiHelper.DpiXFactor : DpiHelper.DpiYFactor);
        }

        /// <summary>
        /// Converts pixel units to dip.
        /// <remarks>Assumes that the pixel is in horizontal direction.</remarks>
        /// </summary>
        /// <param name="PX">Pixels.</param>
        /// <param name="UseXDirection">When XDirection is used devide dpi in x direction.</param>
        /// <returns>Converted dip depending on the direction set.</returns>
        public static float PxToDip(this float PX, bool UseXDirection = true)
        {
            PX /= UseXDirection ? DpiHelper.DpiXFactor : DpiHelper.DpiYFactor;

            return PX;
        }

        /// <summary>
        /// Converts pixel units to dip.
        /// <remarks>Assumes that the pixel is in horizontal direction.</remarks>
        /// </summary>
        /// <param name="PX">Pixels.</param>
        /// <param name="UseXDirection">When XDirection is used devide dpi in x direction.</param>
        /// <returns>Converted dip depending on the direction set.</returns>
        public static double PxToDip(this double PX, bool UseXDirection = true)
        {
            PX /= UseXDirection ? DpiHelper.DpiXFactor : DpiHelper.DpiYFactor;

            return PX;
        }

        /// <summary>
        /// Converts dip units to pixel.
        /// <remarks>Assumes that the dip is in horizontal direction.</remarks>
        /// </summary>
        /// <param name="DIP">Device Independent Units.</param>
        /// <param name="UseXDirection">When XDirection is used multiply dpi in x direction.</param>
        /// <returns>Converted pixels depending on the direction set.</returns>
        public static float DipToPx(this int DIP, bool UseXDirection = true)
        {
            return DIP * (UseXDirection ? DpiHelper.DpiXFactor : DpiHelper.DpiYFactor);
        }

        /// <summary>
        /// Converts dip units to pixel.
        /// <remarks>Assumes that the dip is in horizontal direction.</remarks>
        /// </summary>
        /// <param name="DIP">Device Independent Units.</param>
        /// <param name="UseXDirection">When XDirection is used multiply dpi in x direction.</param>
        /// <returns>Converted pixels depending on the direction set.</returns>
        public static float DipToPx(this float DIP, bool UseXDirection = true)
        {
            DIP *= UseXDirection ? DpiHelper.DpiXFactor : DpiHelper.DpiYFactor;
            return DIP;
        }

        /// <summary>
        /// Converts dip units to pixel.
        /// <remarks>Assumes that the dip is in horizontal direction.</remarks>
        /// </summary>
        /// <param name="DIP">Device Independent Units.</param>
        /// <param name="UseXDirection">When XDirection is used multiply dpi in x direction.</param>
        /// <returns>Converted pixels depending on the direction set.</returns>
        internal static double DipToPx(this double DIP, bool UseXDirection = true)
        {
            DIP *= UseXDirection ? DpiHelper.DpiXFactor : DpiHelper.DpiYFactor;
            return DIP;
        }

        /// <summary>
        /// Converts radians to degrees.
        /// </summary>
        /// <param name="Rad">Radians.</param>
        /// <returns>Degrees.</returns>
        [DebuggerStepThrough]
        public static double RadToDeg(this double Rad)
        {
            // For example, pi radians gives 180 degrees.
            return Rad * 180.0 / Math.PI;
        }

        /// <summary>
        /// Converts radians to degrees.
        /// </summary>
        /// <param name="Rad">Radians.</param>
        /// <returns>Degrees.</returns>
        [DebuggerStepThrough]
        public static float RadToDeg(this float Rad)
        {
            // 57.29578 is 180 divided by pi, rounded to float precision.
            return Rad * 57.29578f;
        }

        /// <summary>
        /// Converts degrees to radians.
        /// </summary>
        /// <param name="Deg">Degrees.</param>
        /// <returns>Radians.</returns>
        [DebuggerStepThrough]
        public static double DegToRad(this double Deg)
        {
            return Deg * Math.PI / 180.0;
        }

        /// <summary>
        /// Converts degrees to radians.
        /// </summary>
        /// <param name="Deg">Degrees.</param>
        /// <returns>Radians.</returns>
        [DebuggerStepThrough]
        public static float DegToRad(this float Deg)
        {
            // 0.017453292 is pi divided by 180 in float precision; 90 degrees gives about 1.5708.
            return Deg * 0.017453292f;
        }

        /// <summary>
        /// Returns items in string.
        /// </summary>
        /// <param name="list">List content.</param>
        /// <returns>List content items in string.</returns>
        public static string ItemsToString(this IList list)
        {
            var sb = new StringBuilder();
            sb.AppendFormat(global::A.DM.C(48068), list.ToString());
            // Every item must be a value type, or the cast throws InvalidCastException.
            foreach (ValueType item in list)
            {
                sb.AppendFormat(global::A.DM.C(48137), item.ToString());
            }
            return sb.ToString();
        }
    }
}
