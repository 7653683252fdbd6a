// Written for this build from its callers (the 3D view base's zoom to fit).
using System.Windows.Forms;
using Arction.RenderingDefinitions;
using SharpDX;
using RectangleF = System.Drawing.RectangleF;

namespace Arction.WinForms.Charting
{
    public static partial class ExtensionsClass
    {
        /// <summary>The X, Y and Z of the vector scaled to unit length (a zero vector stays zero).</summary>
        internal static Vector3 NormalizedSafe(this Vector4 vector)
        {
            Vector3 xyz = new Vector3(vector.X, vector.Y, vector.Z);
            float length = xyz.Length();
            return length > 0 ? xyz / length : xyz;
        }

        /// <summary>The angle between the two vectors in degrees (0 when one has no length).</summary>
        internal static double AngleBetween(this Vector3 first, Vector3 second)
        {
            double lengths = first.Length() * second.Length();
            if (lengths == 0)
                return 0;
            double cos = System.Math.Max(-1.0, System.Math.Min(1.0, Vector3.Dot(first, second) / lengths));
            return System.Math.Acos(cos) * 180.0 / System.Math.PI;
        }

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
