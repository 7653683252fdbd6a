/*
 * Sets and reads the x87 floating-point precision field through the C runtime's _controlfp,
 * masking 196608 so only that field changes; GetPrecisionBits maps it to mantissa bits.
 */
using System.Runtime.InteropServices;

internal class FixFastMathExecutionFunctions
{
	[DllImport("msvcrt.dll", EntryPoint = "_controlfp", CallingConvention = CallingConvention.Cdecl)]
	private static extern int ControlFp(int newValue, int mask);

	internal static void SetPrecision(FixFastMathExecutionFunctions.PrecisionControl newValue)
	{
		ControlFp((int)newValue, 196608);
	}

	internal static int GetPrecisionBits()
	{
		int a = 0;
		// A zero mask changes nothing, so this only returns the current control word.
		a = ControlFp(0, 0);
		if ((a & 196608L) == 0L)
		{
			return 64;
		}
		if ((a & 196608L) == 65536L)
		{
			return 53;
		}
		if ((a & 196608L) == 131072L)
		{
			return 24;
		}
		// Reached only for the fourth field value, which no enum member sets.
		return -1;
	}

	internal enum PrecisionControl : int
	{
		Precision64 = 0,
		Precision53 = 65536,
		Precision24 = 131072,
	}
}
