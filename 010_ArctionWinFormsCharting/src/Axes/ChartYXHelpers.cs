using System;
using System.Drawing;

namespace Arction.WinForms.Charting.Axes
{
    /// <summary>
    /// Written from its callers: text measuring for the axis layout (AxisX).
    /// </summary>
    internal static class ChartYXHelpers
    {
        /// <summary>Length of a text box rotated by the angle (degrees), along the direction.</summary>
        internal static float GetTextLengthByAngle(Rectangle box, double angle, SharpDX.Vector2 direction)
        {
            double a = angle * Math.PI / 180.0;
            double c = Math.Abs(Math.Cos(a)), s = Math.Abs(Math.Sin(a));
            double alongX = box.Width * c + box.Height * s;
            double alongY = box.Width * s + box.Height * c;
            return (float)(Math.Abs(direction.X) * alongX + Math.Abs(direction.Y) * alongY);
        }
    }
}
