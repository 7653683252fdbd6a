using System.Runtime.InteropServices;

namespace A
{
	class NativeMethods
	{
		internal enum enmFpControl
		{
			/// <summary>
			/// Values match the precision-control bits selected by mask 0x30000 below.
			/// </summary>
			Precision_64 = 0x00000,
			Precision_53 = 0x10000,
			Precision_24 = 0x20000
		}

		[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern int _controlfp(int newControl, int mask);


		public NativeMethods() { }

		/// <summary> Sets the precision for the floating point operations. </summary>
		internal static void SetRounding(enmFpControl control)
		{
			int ctrl = (int)control;
			// Mask 0x30000 limits the change to the precision-control bits, so rounding and
			// exception settings remain as they were.
			_controlfp(ctrl, 0x00030000);
		}


		/// <summary> Returns current floating point precision in bits. </summary>
		internal static int GetCurrentDecimalCount()
		{
			int precSetting = 0;
			// A zero mask changes nothing and only returns the current control word.
			precSetting = NativeMethods._controlfp(0, 0);
			if ((precSetting & 0x00030000) == 0)      // precision: 64-bit
				return 64;
			else if ((precSetting & 0x00030000) == 0x00010000)  // precision: 53-bit
				return 53;
			else if ((precSetting & 0x00030000) == 0x00020000)	  // precision: 24-bit
				return 24;
			else													// other not checked
				return -1;
		}
	}
}
