/*
 * Wraps a color array; the struct holds only a managed array reference, not inline colors.
 */
using System.Runtime.InteropServices;
using SharpDX.Mathematics.Interop;

namespace Arction.RenderingEngine11
{
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct ColorArrayData
    {
        public RawColor4[] Colors;
    }
}
