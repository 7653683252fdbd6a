/*
 * Loads a byte table once from an embedded resource, then decodes strings by offset: Get reads a
 * big-endian length prefix of one, two or four bytes, chosen by the top two bits of its first
 * byte, and returns that many bytes as interned UTF-16 text.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace A
{
	#region TYPE StringTable
	/// <summary>Reads strings from the embedded string table resource</summary>
	internal class StringTable
	{
		/// <summary>String table data</summary>
		internal static readonly byte[] s_data;

		static StringTable()
		{
			if (s_data == null)
			{
				string resourceName = "QXJjdGlvbi5XaW5Gb3Jtcy5DaGFydGluZy5MaWdodG5pbmdDaGFydFVsdGltYXRlJA==";
				// The resource name is stored as Base64 and decoded through UTF-8 before the
				// lookup.
				byte[] nameBytes = Convert.FromBase64String(resourceName);
				resourceName = Encoding.UTF8.GetString(nameBytes, 0, nameBytes.Length);
				Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
				s_data = GM.O(97L, stream);
			}
		}

		/// <summary>Gets the string stored at the given offset</summary>
		/// <param name="offset">Offset of the length prefix in the table</param>
		internal static string Get(int offset)
		{
			int length = 0;
			if ((s_data[offset] & 0x80) == 0)
			{
				length = s_data[offset];
				offset++;
			}
			else if ((s_data[offset] & 0x40) == 0)
			{
				// Example: prefix bytes 0x81 0x20 give (0x01 << 8) | 0x20 = 288 bytes, which is
				// 144 characters.
				length = (s_data[offset] & ~0x80) << 8;
				length |= s_data[offset + 1];
				offset += 2;
			}
			else
			{
				length = (s_data[offset] & ~0xC0) << 24;
				length |= s_data[offset + 1] << 16;
				length |= s_data[offset + 2] << 8;
				length |= s_data[offset + 3];
				offset += 4;
			}
			if (length < 1)
				return string.Empty;
			string text = Encoding.Unicode.GetString(s_data, offset, length);
			return string.Intern(text);
		}
	}
	#endregion // END TYPE StringTable
}
