/*
 * Six consecutive Vector4 values with 4-byte packing, 96 bytes in all, a multiple of 16.
 */
using System.Runtime.InteropServices;
using SharpDX;

namespace Arction.RenderingEngine11
{
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct VectorBlockConstants
    {
        public Vector4 Vector0;

        public Vector4 Vector1;

        public Vector4 Vector2;

        public Vector4 Vector3;

        public Vector4 Vector4;

        public Vector4 Vector5;
    }
}
