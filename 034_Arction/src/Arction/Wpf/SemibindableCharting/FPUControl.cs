/*
 * Reads and sets the x87 floating-point precision-control bits through the C runtime's _controlfp,
 * using 0x30000 as the precision mask.
 */
using System.Runtime.InteropServices;

namespace Arction.Wpf.SemibindableCharting
{
    internal class FPUControl
    {
        /// <summary>
        /// Values of the precision field inside mask 0x30000, for 64-, 53- and 24-bit mantissas.
        /// </summary>
        internal enum FPUPrecision
        {
            Mantissa64 = 0x00000,
            Mantissa53 = 0X10000,
            Mantissa24 = 0x20000
        }

        [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int _controlfp(int newControl, int newMask);

        internal static void SetFPUPrecision(FPUPrecision precision)
        {
            int nPrecision = (int)precision;
            _controlfp(nPrecision, 0x30000);
        }

        internal static int GetFPUPrecision()
        {
            int fpuWord = 0;

            // A zero mask changes nothing, so this call only returns the current control word.
            fpuWord = _controlfp(0, 0);

            if ((fpuWord & 0x30000) == 0)
                return 64;
            if ((fpuWord & 0x30000) == (int)FPUPrecision.Mantissa53)
                return 53;
            if ((fpuWord & 0x30000) == (int)FPUPrecision.Mantissa24)
                return 24;

            // Reached only when both mask bits are set (0x30000), a value that no enum member
            // names.
            return -1;
        }
    }
}
