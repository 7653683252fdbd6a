/*
 * Wraps a Vector4 array; the struct holds only the array reference.
 */
using System.Runtime.InteropServices;
using SharpDX;

namespace Arction.RenderingEngine11
{
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct VectorArrayData
    {
        public Vector4[] Vectors;
    }
}
