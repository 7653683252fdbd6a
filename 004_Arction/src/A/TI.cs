/*
 * Holds a byte table that the static constructor reads once from an embedded resource through
 * SI.L. B returns interned strings stored in that table behind length prefixes.
 */
using System;
using System.Text;
using System.IO;
using System.Reflection;

namespace A
{
	internal class TI
	{
		internal static readonly byte[] A;

		static TI()
		{
			if(A == null)
			{
				string assemblyName = "QXJjdGlvbi5MaWdodG5pbmdDaGFydFVsdGltYXRlJA==";
				byte[] namebytes = Convert.FromBase64String(assemblyName);
				assemblyName = Encoding.UTF8.GetString(namebytes, 0, namebytes.Length);
				Stream myStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(assemblyName);

				A = SI.L(97, myStream);
			}
		}
		
		internal static string B(int offset)
		{
			int length = 0;
			// Prefix: a clear high bit means a one-byte length (0–127); bits 10 mean a two-byte,
			// 14-bit length (0x81 0x02 gives 258); otherwise a four-byte, 30-bit length. The
			// length counts bytes of UTF-16, not characters.
			if ((TI.A[offset] & 0x80) == 0)
			{
				length = TI.A[offset];
				offset++;
			}
			else if ((TI.A[offset] & 0x40) == 0)
			{
				length = ((TI.A[offset] & ~0x80) << 8);
				length |= TI.A[offset + 1];
				offset += 2;
			}
			else
			{
				length = ((TI.A[offset] & ~0xC0) << 24);
				length |= TI.A[offset + 1] << 16;
				length |= TI.A[offset + 2] << 8;
				length |= TI.A[offset + 3];
				offset += 4;
			}
			if (length < 1)
			{
				return string.Empty;
			}
			string text = Encoding.Unicode.GetString(TI.A, offset, length);
			return string.Intern(text);
		}
	}
}
