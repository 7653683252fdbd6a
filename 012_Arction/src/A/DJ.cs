// Written from its callers (012's 3D series and pie slices; the pie slice calls it PrimitiveContainer): the
// geometry of one primitive set before it is handed to the renderer.
using Arction.Wpf.Charting;
using SharpDX;

namespace A
{
    internal class DJ
    {
        /// <summary>Kind of primitives.</summary>
        internal EI A;
        /// <summary>Coloured triangle vertices.</summary>
        internal EE[] B;
        /// <summary>Line vertices.</summary>
        internal BE[] C;
        /// <summary>Textured triangle vertices.</summary>
        internal TexturedVertex[] F;
        /// <summary>Triangle indices, 16-bit (G) or 32-bit (H).</summary>
        internal ushort[] G;
        internal uint[] H;
        /// <summary>Line style of line primitives.</summary>
        internal LineStyle I;
        /// <summary>Normals of the vertices.</summary>
        internal Vector3[] J;

        /// <summary>The pie slice's vertices (position and model position), their indices and the vertex stride.</summary>
        internal PrimitivePoint[] datapoints;
        internal uint[] indices;
        internal ushort[] shortIndices;
        internal int stride;

        internal struct PrimitivePoint
        {
            /// <summary>Position in the slice's own space.</summary>
            internal Vector3 point;
            /// <summary>Position after the slice's model transform.</summary>
            internal Vector3 model;
        }
    }
}
