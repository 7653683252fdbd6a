using System;
using System.Runtime.InteropServices;

namespace A
{
    /// <summary>
    /// Pack = 1 gives a 48-byte layout; reordering or retyping any field changes offsets the
    /// renderer reads.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Pack = 1 )]
    internal struct ColoredNormalVertex
    {
        internal Int32 Flags;
        /// <summary>
        /// Identifies the object for shading so its edges can be matched to it.
        /// </summary>
        internal Int32 ObjectId; //For shading to identify objects and corresponding edges.
        internal Single X;
        internal Single Y;
        internal Single Z;
        internal Single W;
        internal Single NormalX;
        internal Single NormalY;
        internal Single NormalZ;
        internal Single NormalW;
        internal Int32 ColorIndex; //Color index.
        internal Int32 VertexIndex; //Vertex index.
    }
}
