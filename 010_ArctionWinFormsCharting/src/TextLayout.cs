using System;
using System.Drawing;
using SharpDX;
using Rectangle = System.Drawing.Rectangle;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Extents of rotated text boxes, written for this build from the callers that lay out axis labels.
    /// </summary>
    internal static class TextLayout
    {
        /// <summary>
        /// The length of the text box, rotated by angleDegrees, projected on the direction: for direction (1, 0) and
        /// angle 0 it is the box's width, for angle 90 its height.
        /// </summary>
        internal static float GetExtentAlongDirection(Rectangle textBounds, double angleDegrees, Vector2 direction)
        {
            double radians = angleDegrees * Math.PI / 180.0;
            double cos = Math.Cos(radians), sin = Math.Sin(radians);
            double length = Math.Sqrt(direction.X * direction.X + direction.Y * direction.Y);
            if (length == 0)
                return 0f;
            double dx = direction.X / length, dy = direction.Y / length;
            // The projections of the box's two rotated edge vectors on the direction.
            double widthPart = Math.Abs(textBounds.Width * (cos * dx + sin * dy));
            double heightPart = Math.Abs(textBounds.Height * (-sin * dx + cos * dy));
            return (float)(widthPart + heightPart);
        }
    }
}
