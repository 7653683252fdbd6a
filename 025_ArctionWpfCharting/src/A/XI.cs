// Written from its callers (012's annotations, polar axis and polar series): a 2D primitive of the chart's
// geometry, held as its screen points, for drawing and for mouse hit tests (LF.P).
namespace A
{
    internal partial class XI
    {
        /// <summary>Kind of primitive.</summary>
        internal DI A;

        /// <summary>Points, when the primitive was built from colored vertices.</summary>
        internal AJ[] B;

        /// <summary>Points.</summary>
        internal YI[] C;

        /// <summary>Line width or point size in pixels, for the hit test.</summary>
        internal float D = 1f;

        /// <summary>Points, when the primitive was built from plain screen points (intensity wireframes, stencils).</summary>
        internal SharpDX.Vector2[] F;

        /// <summary>Polygon vertices with colours and values (intensity series, stencils).</summary>
        internal LE[] H;
    }
}
