/*
 * Builds a byte table once, in the static constructor, from an embedded resource whose name is a
 * Base64 literal read as UTF-8, passed through StringPoolDecoder.Decode. GetString then reads a
 * variable-width length prefix at a caller-given offset and returns the following bytes as an
 * interned UTF-16 string.
 */
using System;

namespace Arction.Wpf.BindableCharting
{
    /// <summary> Holds the embedded string pool and reads length-prefixed strings from it. </summary>
    internal class StringPool
    {
        internal static readonly byte[] Data;

        static StringPool()
        {
            if ((StringPool.Data == null))
            {
                string base64_string = "QXJjdGlvbi5XcGYuQmluZGFibGVDaGFydGluZy5MaWdodG5pbmdDaGFydFVsdGltYXRlJA==";
                byte[] base64_bin = System.Convert.FromBase64String(base64_string);
                base64_string = System.Text.Encoding.UTF8.GetString(base64_bin, 0, base64_bin.Length);
                System.IO.Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(base64_string);
                StringPool.Data = StringPoolDecoder.Decode(97L, stream);
            }
        }

        public StringPool()
        {
        }

        internal static string GetString(int i)
        {
            int length = 0;
            // A clear top bit means a one-byte length of 0 to 127.
            if (((StringPool.Data[i] & 128) == 0))
            {
                length = StringPool.Data[i];
                i = (i + 1);
            }
            else
            {
                // Prefix bits 10 give a 14-bit length over two bytes, and 11 a 30-bit length over
                // four bytes; for example, 0x81 0x02 yields (1 << 8) | 2 = 258.
                if (((StringPool.Data[i] & 64) == 0))
                {
                    length = ((StringPool.Data[i] & -129) << 8);
                    length = (length | StringPool.Data[(i + 1)]);
                    i = (i + 2);
                }
                else
                {
                    length = ((StringPool.Data[i] & -193) << 24);
                    length = (length | (StringPool.Data[(i + 1)] << 16));
                    length = (length | (StringPool.Data[(i + 2)] << 8));
                    length = (length | StringPool.Data[(i + 3)]);
                    i = (i + 4);
                }
            }
            if ((length < 1))
            {
                return string.Empty;
            }
            // The length counts bytes, not characters, so 258 bytes decode to 129 UTF-16
            // characters.
            string value = System.Text.Encoding.Unicode.GetString(StringPool.Data, i, length);
            return string.Intern(value);
        }
    }
}
