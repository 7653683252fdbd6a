using System.Linq;
using System.Runtime.InteropServices; // C++ comp. 

namespace Arction.RenderingEngine9
{
    class FloatingPointControl
    {
        [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int _controlfp(int value, int mask);

        internal enum PrecisionControl { // Copied from import file float.h
            Precision64 = 0x00000, // 64-bit mantissa (extended 80 bits)
            Precision53 = 0x10000,   // 53-bit mantissa (double) = 65536
            Precision24 = 0x20000 // 24-bit mantissa (float) = 131072
        };
        internal static void SetPrecision(PrecisionControl precision) {
            // Mask 0x30000 limits the change to the precision bits, leaving rounding and exception
            // bits unchanged.
            _controlfp((int)precision, 0x30000); // 196608
        }
        internal static int GetPrecision() {
            int controlWord = 0;
            // A mask of 0 changes nothing, so the call only returns the current control word.
            controlWord = _controlfp(0, 0); // Read the current value
                // Mask off the bits that we care about ( 0x30000 = 196608 = _MCW_PC), 
                // get precision control
            if ((controlWord & 0x30000) == 0x00000) return 64; // _PC_64 extended 80 bits
            if ((controlWord & 0x30000) == 0x10000) return 53; // double 64 bits
            if ((controlWord & 0x30000) == 0x20000) return 24; // float 32 bits
            // Reached when both precision bits are set, a combination the named values do not
            // cover.
            return -1;
        }
    }
}
