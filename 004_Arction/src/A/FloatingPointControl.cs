/*
 * Reads and sets the precision-control bits of the floating-point control word through the C
 * runtime's _controlfp.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace A
{
	internal class FloatingPointControl
	{

		[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern int _controlfp(int newControl, int mask);
		internal enum PrecisionControl
		{
			Precision64 = 0x00000,
			Precision53 = 0x10000,
			Precision24 = 0x20000
		}
		internal static void SetPrecision(PrecisionControl precision)
		{
			int newcw = (int)precision;
			// Mask 0x30000 limits the change to the precision bits, leaving rounding and exception
			// settings as they were.
			_controlfp(newcw, 0x30000);
		}


		internal static int GetPrecision()
		{
			int controlFP;
			// Mask 0 reads the control word without changing it; the result is mantissa bits 64,
			// 53 or 24, or -1 when both precision bits are set.
			controlFP = _controlfp(0, 0);

			if ((controlFP & 0x30000) == 0)
			{
				return 64;
			}
			else if ((controlFP & 0x30000) == 0x10000)
			{
				return 53;
			}
			else if ((controlFP & 0x30000) == 0x20000)
			{
				return 24;
			}

			return -1;
		}
	}
}
