/*
 * Four floats laid out sequentially with 4-byte packing, exactly 16 bytes in total.
 */
using System.Runtime.InteropServices;

namespace Arction.RenderingEngine11
{
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct FourFloatConstants
    {
        public float X;
        public float Y;
        public float Z;
        public float W;
    }
}
