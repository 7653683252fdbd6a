// Written from its callers (012's X axis label measuring): the length a rectangle (a measured text) covers along a
// direction when it is rotated by an angle.
using System;
using System.Drawing;

namespace Arction.Wpf.Charting
{
    internal static class LineRotationRoutines
    {
        /// <summary>
        /// Extent of the rectangle rotated by angle degrees, measured along direction (a unit vector): the sum of
        /// its rotated sides' projections. Example: 100 x 20 at 90 degrees along (1, 0) covers 20.
        /// </summary>
        internal static float FindLineLength(Rectangle rect, double angle, SharpDX.Vector2 direction)
        {
            double radians = angle * Math.PI / 180.0;
            double cos = Math.Cos(radians);
            double sin = Math.Sin(radians);
            double widthAlong = rect.Width * (cos * direction.X + sin * direction.Y);
            double heightAlong = rect.Height * (-sin * direction.X + cos * direction.Y);
            return (float)(Math.Abs(widthAlong) + Math.Abs(heightAlong));
        }
    }
}
