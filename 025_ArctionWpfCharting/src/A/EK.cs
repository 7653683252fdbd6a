// Written from its callers (View3D's zoom planes, the 3D axis drawing's label room): vector helpers.
using System;
using SharpDX;

namespace A
{
    internal static class EK
    {
        /// <summary>Angle in radians between two vectors (0 when either has zero length), as the zoom box's wall choice compares it with π/2.</summary>
        internal static double J(Vector3 a, Vector3 b)
        {
            double lengths = (double)a.Length() * b.Length();
            if (lengths == 0)
            {
                return 0;
            }
            double cosine = Vector3.Dot(a, b) / lengths;
            cosine = Math.Max(-1.0, Math.Min(1.0, cosine));
            return Math.Acos(cosine);
        }

        /// <summary>The room (pixels) a label of this size rotated by the angle (degrees) takes from the axis line
        /// (LabelGeometry.CalculateRotatedLabelHeight).</summary>
        internal static float H(System.Drawing.Rectangle textSize, double angle, Vector2 axisDirection)
        {
            return Arction.Wpf.Charting.LabelGeometry.CalculateRotatedLabelHeight(
                new Arction.RenderingDefinitions.RectangleRD(textSize.X, textSize.Y, textSize.Width, textSize.Height), angle, axisDirection);
        }
    }
}
