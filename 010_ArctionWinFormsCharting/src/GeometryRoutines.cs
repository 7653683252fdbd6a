using System.Drawing;
using SharpDX;
using Rectangle = System.Drawing.Rectangle;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Geometry of rotated rectangles, written for this build from its caller (the 3D axes' label layout).
    /// </summary>
    internal static class GeometryRoutines
    {
        /// <summary>
        /// The length a rectangle rotated by angleDegrees takes along the given direction (see
        /// TextLayout.GetExtentAlongDirection).
        /// </summary>
        internal static float RectangleRotatedBoundsLength(Rectangle rect, double angleDegrees, Vector2 direction)
        {
            return TextLayout.GetExtentAlongDirection(rect, angleDegrees, direction);
        }
    }
}
