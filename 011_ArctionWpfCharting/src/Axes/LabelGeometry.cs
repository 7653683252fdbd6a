// Written from its callers (the chart's 3D axis drawing measures how much room the rotated tick labels take from the
// axis line).
using System;
using Arction.RenderingDefinitions;
using SharpDX;

namespace Arction.Wpf.Charting
{
    /// <summary>Geometry of an axis' tick labels on the screen.</summary>
    internal static class LabelGeometry
    {
        /// <summary>
        /// The label's extent (pixels) across the axis line: a text of the size, turned by the angle (degrees) from the
        /// screen's horizontal, on an axis running along the direction. A label lying along the axis takes its height,
        /// one across it its width.
        /// </summary>
        internal static float CalculateRotatedLabelHeight(RectangleRD textSize, double angle, Vector2 axisDirection)
        {
            double axisAngle = axisDirection.LengthSquared() > 0 ? Math.Atan2(axisDirection.Y, axisDirection.X) : 0;
            double relative = angle * Math.PI / 180.0 - axisAngle;
            return (float)(Math.Abs(textSize.Width * Math.Sin(relative)) + Math.Abs(textSize.Height * Math.Cos(relative)));
        }
    }
}
