// Written from its callers in the 3D classes (Camera3D, DataCursor3D, File737/File738 lights and materials,
// FrameBox): vector and colour conversions the 3D code calls as extension methods.
using System;
using SharpDX;
using RDPointFloat3D = Arction.RenderingDefinitions.PointFloat3D;
using GdiColor = System.Drawing.Color;
using MediaColor = System.Windows.Media.Color;

namespace Arction.Wpf.Charting
{
    internal static class Extensions3D
    {
        /// <summary>The vector as the engine's 3D point.</summary>
        internal static RDPointFloat3D ToPointFloat3D(this Vector3 v)
        {
            return new RDPointFloat3D(v.X, v.Y, v.Z);
        }

        /// <summary>The x, y and z of a 4-component vector (w dropped).</summary>
        internal static Vector3 OB(this Vector4 v)
        {
            return new Vector3(v.X, v.Y, v.Z);
        }

        /// <summary>The chart's 3D point as a vector.</summary>
        internal static Vector3 UC(this PointFloatXYZ p)
        {
            if (p == null)
                return Vector3.Zero;
            return new Vector3(p.m_fX, p.m_fY, p.m_fZ);
        }

        /// <summary>The vector scaled to unit length (a zero vector stays zero).</summary>
        internal static Vector3 NB(this Vector3 v)
        {
            float length = v.Length();
            if (length == 0f || float.IsNaN(length))
                return v;
            return v / length;
        }

        /// <summary>True when the two vectors are parallel or anti-parallel (or one of them is zero).</summary>
        internal static bool RB(this Vector3 v, Vector3 other)
        {
            float lengths = v.Length() * other.Length();
            if (lengths == 0f)
                return true;
            Vector3 cross = Vector3.Cross(v, other);
            return cross.Length() / lengths < 1e-5f;
        }

        internal static MediaColor FromGdiColorToWpfMediaColor(this GdiColor color)
        {
            return MediaColor.FromArgb(color.A, color.R, color.G, color.B);
        }

        internal static GdiColor FromWpfMediaColorToGdiColor(this MediaColor color)
        {
            return GdiColor.FromArgb(color.A, color.R, color.G, color.B);
        }

        internal static MediaColor FromArgbToWpfColor(this int argb)
        {
            return MediaColor.FromArgb((byte)((argb >> 24) & 0xFF), (byte)((argb >> 16) & 0xFF), (byte)((argb >> 8) & 0xFF), (byte)(argb & 0xFF));
        }

        internal static int FromWpfMediaColorToArgb(this MediaColor color)
        {
            return (color.A << 24) | (color.R << 16) | (color.G << 8) | color.B;
        }

        /// <summary>The colour as a 32-bit ARGB pixel.</summary>
        internal static int ToPixel(this GdiColor color)
        {
            return color.ToArgb();
        }

        internal static int ToPixel(this MediaColor color)
        {
            return (color.A << 24) | (color.R << 16) | (color.G << 8) | color.B;
        }
    }
}
