using System.Runtime.InteropServices;

namespace A
{
    /// <summary>
    /// Floating point unit control class
    /// </summary>
    internal class FPUControl
    {
        // Mask of the precision control bits in the control word
        private const int PRECISION_MASK = 0x00030000;

        // DLLImport tells .NET CLR - called unmanaged method isn't belonging to managed code and is declared in a native DLL
        [DllImport("msvcrt.dll", EntryPoint = "_controlfp", CallingConvention = CallingConvention.Cdecl)]
        private static extern int ControlFp( int newcw, int cwMask );

        // Specified floating point precision control bits
        internal enum Precision : int
        {
            /// <summary>
            /// These values sit inside PRECISION_MASK and are passed unchanged as the new control
            /// bits.
            /// </summary>
            Bits64 = 0x00000000,     // 64 bits
            Bits53 = 0x00010000,     // 53 bits
            Bits24 = 0x00020000      // 24 bits
        };

        // Set FPU to specified precision mode
        internal static void SetPrecision( Precision mode )
        {
            // Only the precision bits selected by the mask change. The rest of the control word is
            // kept.
            ControlFp( (int)(mode), PRECISION_MASK);
        }
               
        /// <summary>
        /// A method for getting current precision mode.
        /// </summary>
        /// <returns> Current precision in bits, or -1 if unknown. </returns>
        internal static int GetPrecision()
        {
            int controlWord = 0;
            // Pass zero mask to read the control word without changing it
			controlWord = ControlFp(0, 0);

			// Only the two bits under PRECISION_MASK are examined. The other control settings do
			// not affect the result.
			if ((controlWord & PRECISION_MASK) == 0x00000000)
				return 64;
			else if ((controlWord & PRECISION_MASK) == 0x00010000)
				return 53;
			else if ((controlWord & PRECISION_MASK) == 0x00020000)
				return 24;
			else
				return -1;
        }
    }
}
