/*
 * One light's direction, diffuse and specular colors, and position as four 16-byte fields, 64
 * bytes in total.
 */
using System.Runtime.InteropServices;
using SharpDX;
using SharpDX.Mathematics.Interop;

namespace Arction.RenderingEngine11
{
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct LightConstants
    {
        public Vector4 Direction;
        public RawColor4 DiffuseColor;
        public RawColor4 SpecularColor;
        public Vector4 Position;
    }
}
