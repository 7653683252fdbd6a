// Written for this build from its callers (the 3D view base's zoom to fit).
using System.Windows.Forms;
using Arction.RenderingDefinitions;
using SharpDX;
using RectangleF = System.Drawing.RectangleF;

namespace Arction.WinForms.Charting
{
    public static partial class ExtensionsClass
    {
        /// <summary>The vector's part along the axis.</summary>
        internal static Vector3 ProjectOnAxis(this Vector3 vector, Vector3 axis)
        {
            float lengthSquared = axis.LengthSquared();
            return lengthSquared > 0 ? axis * (Vector3.Dot(vector, axis) / lengthSquared) : Vector3.Zero;
        }

        /// <summary>The horizontal (left and right) and vertical (top and bottom) padding in total.</summary>
        internal static PointFloat GetPointFloat(this Padding padding)
        {
            return new PointFloat(padding.Left + padding.Right, padding.Top + padding.Bottom);
        }

        /// <summary>Width over height.</summary>
        internal static float GetAspectRatio(this RectangleF rect)
        {
            return rect.Width / rect.Height;
        }

        /// <summary>Width over height, or 0 for a rectangle without height.</summary>
        internal static float GetAspectRatioOrZero(this RectangleF rect)
        {
            return rect.Height == 0 ? 0 : rect.Width / rect.Height;
        }
    }
}
