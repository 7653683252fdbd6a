/*
 * Reads and sets the x87 floating-point precision bits through the C runtime's _controlfp with
 * mask 0x30000: B writes an SE value into those bits, and C maps them back to 64, 53 or 24
 * mantissa bits, or -1.
 */
using System.Runtime.InteropServices;

namespace A
{
	internal class TE

	{
		[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int _controlfp(int newControl, int mask);

		internal static void B(SE precision)
		{
			int num = (int)precision;
            TE._controlfp(num, 196608);
		}


		internal static int C()
		{
			int num = 0;
            num = _controlfp(0, 0);
            if ((num & 0x30000) == 0)
			{
				return 64;
			}
            if ((num & 0x30000) == 65536)
			{
				return 53;
			}
            if ((num & 0x30000) == 131072)
			{
				return 24;
			}
			return -1;
        }

		public TE()
		{
		}

		internal enum SE
		{
			A = 0,
			B = 65536,
			C = 131072
		}
	}
}
