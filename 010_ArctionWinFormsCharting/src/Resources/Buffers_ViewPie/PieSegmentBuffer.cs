// Written for this build from its callers (the 3D pie slice, 004's PieSlice and ClassDrawData): the triangles of one
// slice, the slice's hit test walks them with the view's pick ray.
using Color = System.Drawing.Color;
using SharpDX;

namespace Arction.WinForms.Charting.Resources.Buffers_ViewPie
{
    /// <summary>A vertex of a slice: position and outward normal.</summary>
    internal struct PieSegmentVertex
    {
        internal Vector3 position;
        internal Vector3 normal;
    }

    /// <summary>The vertices of a slice and the triangles over them (three indices each).</summary>
    internal class PieSegmentBuffer
    {
        internal PieSegmentVertex[] vertex;
        internal int[] drawIndicesTri;
        internal int[] drawIndices;
        internal GraphicsType drawMode = GraphicsType.Triangles;
        internal Color color;
    }

    /// <summary>The slice's vertex arrays as the slice drops them before a rebuild (the slice keeps none otherwise).</summary>
    internal class PieArrayCollection
    {
    }
}
