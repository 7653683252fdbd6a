using Arction.RenderingDefinitions;
using SharpDX;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Where a ray meets a plane, and a point stretched to an aspect ratio (the 3D view's zoom to fit), written for
    /// this build from those callers.
    /// </summary>
    public partial class MathRoutines
    {
        /// <summary>
        /// The point where the ray (from rayOrigin along rayDirection) meets the plane through planePoint with the
        /// normal planeNormal; distance is the ray parameter there (NaN, and the ray's origin, when they are parallel).
        /// </summary>
        internal static Vector3 IntersectRays(Vector3 rayDirection, Vector3 rayOrigin, Vector3 planeNormal, Vector3 planePoint, out float distance)
        {
            float denominator = Vector3.Dot(planeNormal, rayDirection);
            if (System.Math.Abs(denominator) < 1e-12f)
            {
                distance = float.NaN;
                return rayOrigin;
            }
            distance = Vector3.Dot(planePoint - rayOrigin, planeNormal) / denominator;
            return rayOrigin + rayDirection * distance;
        }

        /// <summary>The point's X made its Y times the aspect ratio (width over height).</summary>
        internal static void ScalePointToAspectRatio(ref PointFloat point, float aspectRatio)
        {
            point.X = point.Y * aspectRatio;
        }
    }
}
