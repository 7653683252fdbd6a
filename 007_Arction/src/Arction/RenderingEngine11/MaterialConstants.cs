/*
 * Holds four material colors and a shininess factor.
 */
using System.Runtime.InteropServices;
using SharpDX;
using SharpDX.Mathematics.Interop;

namespace Arction.RenderingEngine11
{
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct MaterialConstants
    {
        public RawColor4 AmbientColor;
        public RawColor4 DiffuseColor;
        public RawColor4 SpecularColor;
        public RawColor4 EmissiveColor;
        /// <summary>
        /// The 4-byte shininess plus twelve bytes of padding take the struct from 68 to 80 bytes, a
        /// multiple of 16.
        /// </summary>
        public float Shininess;

        // Padding
        private Vector3 padding;
    }
}
