/*
 * Loads one embedded resource into a shared byte buffer on first use, then returns strings stored
 * in it as a length prefix followed by UTF-16 text, read at a caller-given offset.
 */
using System;
using System.IO;
using System.Text;

namespace Arction.Wpf.BindableCharting
{
    class StringTable
    {
        internal static readonly byte[] Data;
        static StringTable()
        {
            if (StringTable.Data == null)
            {
                String target = "QXJjdGlvbi5XcGYuU2VtaWJpbmRhYmxlQ2hhcnRpbmcuTGlnaHRuaW5nQ2hhcnRVbHRpbWF0ZSQ=";
                byte[] bytes = Convert.FromBase64String(target);
                target = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
                // The decoded text is used as the manifest resource name, and the stream goes to
                // EN.O, whose result becomes Data.
                Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(target);
                StringTable.Data = EN.O(97L, stream);
            }
        }

        internal static String Get(int offset)
        {
            int num = 0;

            // High bit clear means a one-byte length, 0 to 127.
            if ((StringTable.Data[offset] & 128) == 0)
            {
                num = StringTable.Data[offset];
                offset++;
            }
            else if ((StringTable.Data[offset] & 64) == 0)
            {
                // Top bits 10 mean a 14-bit big-endian length over two bytes, so 0x81 0x02 gives
                // 258.
                num = (StringTable.Data[offset] & ~0x80) << 8;
                num = num | StringTable.Data[offset + 1];
                offset += 2;
            }
            else
            {
                // Top bits 11 mean a 30-bit length over four bytes.
                num = (StringTable.Data[offset] & ~0xC0) << 24;
                num = num | StringTable.Data[offset + 1] << 16;
                num = num | StringTable.Data[offset + 2] << 8;
                num = num | StringTable.Data[offset + 3];
                offset += 4;
            }

            // A zero length returns an empty string without reading any text.
            if (num < 1)
            {
                return String.Empty;
            }

            // num counts bytes, not characters, so a length of 258 yields 129 UTF-16 characters.
            String result = Encoding.Unicode.GetString(StringTable.Data, offset, num);
            return String.Intern(result);
        }
    }
}
