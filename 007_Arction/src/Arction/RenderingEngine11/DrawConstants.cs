/*
 * Lays out a transform matrix, six colors, twelve floats and six ints in fixed sequential order
 * with 4-byte packing, so every field sits at a predictable byte offset.
 */
using System.Runtime.InteropServices;
using SharpDX;
using SharpDX.Mathematics.Interop;

namespace Arction.RenderingEngine11
{
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct DrawConstants
    {
        public Matrix Transform;

        // 64
        public RawColor4 Color1;
        public RawColor4 Color2;
        public RawColor4 Color3;
        public RawColor4 Color4;
        public RawColor4 Color5;
        public RawColor4 Color6;

        // 160
        public float Value1;
        public float Value2;
        public float Value3;
        public float Value4;
        public float Value5;
        public float Value6;
        public float Value7;
        public float Value8;
        public float Value9;
        public float Value10;
        public float Value11;
        public float Value12;

        // 208
        public int Setting1;
        public int Setting2;
        public int Setting3;
        public int Setting4;
        public int Setting5;
        public int Setting6;

        // Padding
        private Vector3 padding;
        /// <summary>
        /// With the padding field above, this adds 24 bytes and takes the struct from 232 to 256
        /// bytes, a multiple of 16 as Direct3D 11 constant buffers require.
        /// </summary>
        private Vector3 padding2;
    }
}
