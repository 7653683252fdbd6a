/*
 * Reads and sets the precision-control bits of the current thread's floating-point control word
 * through the C runtime's _controlfp. SetPrecision writes one mode, and GetPrecisionBits reports
 * the current mode as a mantissa bit count.
 */
using System.Runtime.InteropServices;

namespace Arction.Wpf.Charting.Internal
{
	internal class FloatingPointControl
	{
		[DllImport( "msvcrt.dll", EntryPoint = "_controlfp", CallingConvention = CallingConvention.Cdecl )]
		extern private static int ControlFp( int newControl, int mask );
		// int _controlfp( int newcontrol, int mask );
		internal enum PrecisionMode
		{
			Precision64 = 0,
			Precision53 = 0x00010000,
			Precision24 = 0x00020000,
		}
		internal static void SetPrecision( PrecisionMode mode)
		{
			var flags = (int)mode;
			// The mask is the OR of all three enum values, so only the precision field is changed.
			// Precision64 is zero and adds nothing to the mask.
			ControlFp( flags, (int)(PrecisionMode.Precision64 | PrecisionMode.Precision53 | PrecisionMode.Precision24) );
		}
		internal static int GetPrecisionBits()
		{
			// A zero mask changes no bits, so the call only returns the current control word.
			var control = ControlFp( 0, 0 );
			if ((control & (int)(PrecisionMode.Precision64 | PrecisionMode.Precision53 | PrecisionMode.Precision24)) == (int)PrecisionMode.Precision64)
				return 64;
			else if ((control & (int)(PrecisionMode.Precision64 | PrecisionMode.Precision53 | PrecisionMode.Precision24)) == (int)PrecisionMode.Precision53)
				return 53;
			else if ((control & (int)(PrecisionMode.Precision64 | PrecisionMode.Precision53 | PrecisionMode.Precision24)) == (int)PrecisionMode.Precision24)
				return 24;
			// Reached when the masked bits match none of the three modes, such as when both
			// precision bits are set.
			return -1;
		}
	}
}
