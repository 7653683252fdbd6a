// Written from its callers (View3D's zoom planes): vector helpers.
using System;
using SharpDX;

namespace A
{
    internal static class EK
    {
        /// <summary>Angle in degrees between two vectors (0 when either has zero length).</summary>
        internal static double J(Vector3 a, Vector3 b)
        {
            double lengths = (double)a.Length() * b.Length();
            if (lengths == 0)
            {
                return 0;
            }
            double cosine = Vector3.Dot(a, b) / lengths;
            cosine = Math.Max(-1.0, Math.Min(1.0, cosine));
            return Math.Acos(cosine) * 180.0 / Math.PI;
        }
    }
}
