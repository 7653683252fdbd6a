/*
 * Six four-component plane values packed back to back with 4-byte packing, 96 bytes in all, a
 * multiple of 16.
 */
using System.Runtime.InteropServices;
using SharpDX;

namespace Arction.RenderingEngine11
{
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct ClipPlaneConstants
    {
        public Vector4 Plane0;

        public Vector4 Plane1;

        public Vector4 Plane2;

        public Vector4 Plane3;

        public Vector4 Plane4;

        public Vector4 Plane5;
    }
}
