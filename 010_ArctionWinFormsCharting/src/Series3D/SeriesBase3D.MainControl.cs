// Written for this build from its callers: the mouse hit tests the 3D view (View3D.MouseDownAndMove.cs) asks of a series under its names.
using SharpDX;

namespace Arction.WinForms.Charting.Series3D
{
    public abstract partial class SeriesBase3D
    {
        /// <summary>The view's mouse hit test: the series' own (NGC); the depth found is kept for the point test.</summary>
        internal bool HittestBoundingBox(int x, int y, Ray ray, out float depth)
        {
            bool hit = NGC(x, y, ray, out depth);
            m_fHitDepth = hit ? depth : -1f;
            return hit;
        }

        /// <summary>The point test after the hit test: the series' hit test already tests its points.</summary>
        internal bool HittestDiscretePoints(Ray ray, out float depth)
        {
            depth = m_fHitDepth;
            return depth >= 0f;
        }

        private float m_fHitDepth = -1f;
    }
}
