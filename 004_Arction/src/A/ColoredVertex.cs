using System;
using System.Runtime.InteropServices;

namespace A
{
    /// <summary>
    /// Pack = 1 fixes this 28-byte layout with no padding, so field order and types must match the
    /// vertex declaration used by the renderer.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Pack = 1 )]
    internal struct ColoredVertex
    {
        internal Int32 Flags;
        internal Int32 ObjectId; //For shading to identify objects and corresponding edges.
        internal Single X;
        internal Single Y;
        internal Single Z;
        internal Single W;
        internal Int32 ColorIndex; //Color index.
    }
}
