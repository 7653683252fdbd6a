/*
 * Static helpers for the licensing code: splitting and joining strings, turning wildcard patterns
 * into regular expressions, packing bytes into 5-bit characters and back through CodeAlphabet,
 * escaping text to ASCII with '~', hex conversion, and small byte-array tools. ToAsciiText passes
 * text to GetEncodedBytes, which calls EscapeUnsafeBytes; that method uses IsSafeChar and
 * NibbleToChar. SplitByStrings calls FindSeparatorIndices to fill parallel start and length
 * arrays, and BuildSplitParts then cuts the text at those positions. The only shared state is the
 * static strings, which StringTable fills when the type initializes. Beyond those strings, no
 * method keeps state between calls.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

namespace Licensing
{
    internal class TextUtil
    {
        #region Internal Static Fields
        internal const String ExceptionPrefix = "##exception:";
        internal const Char ZeroRunChar = 'Z';
        internal const String ZeroRunString = "Z";
        internal const Char BacktickChar = '`';
        internal  const Char TildeChar = '~';
        internal  const String BangString = "!";
        internal  const String TildeBangString = "~!";
        /// <summary>
        /// The characters StripIgnoredChars tests against: space, carriage return, line feed, tab,
        /// NUL, backspace and several other ASCII control codes.
        /// </summary>
        internal static readonly String StripChars = Convert.ToChar(0x20).ToString() + Convert.ToChar(0x0D).ToString() + Convert.ToChar(0x0A).ToString() + Convert.ToChar(0x09).ToString() + Convert.ToChar(0x0F).ToString() + Convert.ToChar(0x0C).ToString() + Convert.ToChar(0x0B).ToString() + Convert.ToChar(0x00).ToString() + Convert.ToChar(0x08).ToString() + Convert.ToChar(0x11).ToString() + Convert.ToChar(0x12).ToString() + Convert.ToChar(0x13).ToString() + Convert.ToChar(0x14).ToString() + Convert.ToChar(0x16).ToString() + Convert.ToChar(0x17).ToString() + Convert.ToChar(0x18).ToString() + Convert.ToChar(0x19).ToString() + Convert.ToChar(0x1A).ToString() + Convert.ToChar(0x1B).ToString() + Convert.ToChar(0x1C).ToString() + Convert.ToChar(0x1E).ToString() + Convert.ToChar(0x1F).ToString();
        /// <summary>
        /// EncodeBase32 and DecodeBase32 map each 5-bit value to and from its position in this
        /// string, so it needs at least 32 distinct characters.
        /// </summary>
        internal static String CodeAlphabet = StringTable.GetString(24229);
        internal static String LiteralToken = StringTable.GetString(24294);
        internal static String SubstituteToken = StringTable.GetString(24297);
        #endregion Internal Static Fields

        /// <summary>
        /// Splits at the first occurrence of separator. If no split happens, side decides whether
        /// the whole text is returned as key or as value; the other output is null. A separator at
        /// index 0 does not count, so "a=b" gives key "a" and value "b", but "=b" is not split.
        /// </summary>
        internal static void SplitOnChar(String text, Char separator, out String key, out String value, SplitSide side)
        {
            if (side == SplitSide.Key)
            {
                key = text;
                value = null;
            }
            else
            {
                key = null;
                value = text;
            }

            if (text == null)
            {
                return;
            }

            Int32 index = text.IndexOf(separator);
            if (index >= 1)
            {
                key = text.Substring(0, index);
                value = text.Substring(index + 1);
            }
        }
        /// <summary>
        /// GDI+ needs the stream to stay open for as long as a Bitmap built from it exists. Copying
        /// into a second Bitmap lets both the stream and the temporary bitmap be disposed, and the
        /// copy is still usable.
        /// </summary>
        internal static Bitmap LoadEmbeddedBitmap(String resourceName)
        {
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
            {
                using (Bitmap source = new Bitmap(stream))
                {
                    return new Bitmap(source);
                }
            }
        }
        /// <summary>
        /// Builds an anchored regex from a wildcard pattern: '*' becomes a lazy group, '?' becomes
        /// a single-character group, and a backslash makes the next character literal. Every other
        /// character is escaped. For example, "a*.txt" becomes "^a(.*?)\.txt$".
        /// </summary>
        internal static String EscapePattern(String pattern)
        {
            StringBuilder builder = new StringBuilder(pattern.Length + 2);
            builder.Append("^");
            for (int i = 0; i < pattern.Length; i += 1)
            {
                Char current = pattern[i];
                switch (current)
                {
                    case '*':
                        builder.Append("(.*?)");
                        break;

                    case '?':
                        builder.Append("(.)");
                        break;

                    case '\\':
                        // A backslash at the very end of the pattern has no character to escape,
                        // so it is dropped.
                        if (i < pattern.Length - 1)
                        {
                            i += 1;
                            builder.Append(Regex.Escape(pattern[i].ToString()));
                        }
                        break;

                    default:
                        builder.Append(Regex.Escape(current.ToString()));
                        break;
                }
            }
            builder.Append("$");

            return builder.ToString();
        }
        internal static Boolean IsEmpty(String text)
        {
            if (text == null)
            {
                return true;
            }

            return text.Length == 0;
        }
        internal static Byte[] CloneBytes(Byte[] source)
        {
            if (source == null)
            {
                return null;
            }

            Byte[] copy = new Byte[source.Length];

            source.CopyTo(copy,0);

            return copy;
        }
        internal static Boolean ContainsNonZero(Byte[] data)
        {
            if (data == null)
            {
                return false;
            }

            foreach (Byte value in data)
            {
                if (value != 0)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns a copy without its trailing zero bytes, so {1,0,2,0,0} gives {1,0,2}. Inner
        /// zeros are kept. Returns null for null input, for an empty array, and for an array that
        /// is all zeros.
        /// </summary>
        internal static Byte[] TrimTrailingZeros(Byte[] source)
        {
            if (source == null)
            {
                return null;
            }

            Int32 index = source.Length - 1;
            for (; index >= 0; --index)
            {
                if (source[index] != 0)
                {
                    break;
                }
            }
            // An index of -1 means the scan found no non-zero byte.
            if (index == -1)
            {
                return null;
            }

            Byte[] trimmed = new Byte[index + 1];

            for (index = 0;
                index < trimmed.Length;
                ++index)
            {
                trimmed[index] = source[index];
            }

            return trimmed;
        }
        /// <summary>
        /// Builds an integer from up to the first four bytes, least significant byte first, so
        /// {0x01,0x02} gives 0x0201. The top two bits are then cleared, which keeps the value
        /// non-negative when it is cast to Int32. A null array throws.
        /// </summary>
        internal static BitFlags ReadByteFlags(Byte[] bytes)
        {
            UInt32 flags = 0;
            for (int i = 0;
                i < 4 && i < bytes.Length;
                ++i)
            {
                flags |= (UInt32)(bytes[i] << (8 * i & 0x1F));
            }
            flags &= 0x3FFFFFFF;

            return (BitFlags)(Int32)flags;
        }
        /// <summary>
        /// Starts the file through the shell, so Windows chooses the handler for the path. The verb
        /// comes from StringTable.
        /// </summary>
        internal static void OpenFile(String path)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(path, String.Empty);

            startInfo.UseShellExecute = true;
            startInfo.Verb = StringTable.GetString(23999);
            startInfo.WindowStyle = ProcessWindowStyle.Hidden;

            Process process = Process.Start(startInfo);
        }
        internal static Boolean IsEmpty(System.Array array)
        {
            if (array == null)
            {
                return true;
            }

            return array.Length == 0;
        }
        internal static String ParseGuid(String text)
        {
            return ParseGuid(text, false);
        }
        /// <summary>
        /// The hash of the text must be exactly 16 bytes for the Guid constructor. Any other
        /// length, or any exception from hashing, is caught, and the method returns String.Empty.
        /// Null text also gives String.Empty, while an empty hash gives null. If reverse is set,
        /// the hash bytes are reversed before the Guid is built. Format "N" writes 32 hex digits
        /// with no hyphens.
        /// </summary>
        internal static String ParseGuid(String text, Boolean reverse)
        {
            try
            {
                if (text == null)
                {
                    return String.Empty;
                }

                Byte[] hash = CryptoUtil.HashString(text, 32u);

                if (IsEmpty(hash))
                {
                    return null;
                }

                if (reverse)
                {
                    Array.Reverse(hash);
                }

                Guid guid = new Guid(hash);

                String result = guid.ToString("N");

                result = result.Replace("-", (hash[1] % 10).ToString() + "-");

                return result;
            }
            catch
            { }

            return String.Empty;
        }
        /// <summary>
        /// Joins each key with its escaped value, using the separators from StringTable. Pairs with
        /// a null or empty key are skipped. A null array, or a values array shorter than keys,
        /// throws inside the try, and the method then returns String.Empty.
        /// </summary>
        internal static String JoinEscapedPairs(String[] keys, String[] values)
        {
            String result = String.Empty;

            StringBuilder builder = new StringBuilder();

            try
            {
                for (int i = 0; i < keys.Length; ++i)
                {
                    if (!IsEmpty(keys[i]))
                    {
                        if (builder.Length > 0)
                        {
                            builder.Append(StringTable.GetString(24014));
                        }

                        builder.Append(keys[i]);
                        builder.Append(StringTable.GetString(24017));
                        builder.Append(ToAsciiText(values[i]));
                    }
                }
                result = builder.ToString();
            }
            catch
            {
                result = String.Empty;
            }

            return result;
        }
        /// <summary>
        /// Adds the separator only when path does not already end with it, so exactly one separator
        /// lies between path and segment. A null path throws.
        /// </summary>
        internal static String AppendPathSegment(String path, String segment)
        {
            String result = path;

            if (result.EndsWith(StringTable.GetString(24020)))
            {
                result = result + segment;
            }
            else
            {
                result = result + StringTable.GetString(24020) + segment;
            }

            return result;
        }
        /// <summary>
        /// Keeps only those characters of the input that appear in StripChars. Null or empty input
        /// is returned as it is.
        /// </summary>
        internal static String StripIgnoredChars(String text)
        {
            if (text == null || text.Length == 0)
            {
                return text;
            }

            StringBuilder builder = new StringBuilder(text.Length);

            foreach (Char current in text)
            {
                if (StripChars.IndexOf(current) != -1)
                {
                    builder.Append(current);
                }
            }

            return builder.ToString();
        }
        /// <summary>
        /// Reverses EncodeBase32. Each character's position in CodeAlphabet adds five bits above
        /// the bits already held. Every time eight bits are available, the low byte is written and
        /// shifted out. For example, two characters give 10 bits: one byte is written and 2 bits
        /// are left over. A character missing from CodeAlphabet throws, which is caught, so the
        /// method returns null.
        /// </summary>
        internal static Byte[] DecodeBase32(String text)
        {
            if (text == null || text.Length == 0)
            {
                return null;
            }
            try
            {
                // removing tabs and spaces separating number groups
                text = text.Replace(" ", String.Empty);
                text = text.Replace("\t", String.Empty);

                UInt32 accumulator = 0; // 5-bit aggregator
                Int32 bitCount = 0;  // aggregator fill level in bits
                // Sized at four fifths of the character count, while only about five eighths of
                // that count in bytes are written. Bytes that were never written stay zero in the
                // returned array.
                Byte[] buffer = new Byte[text.Length * 4 / 5]; // resulting binary buffer
                Int32 length = 0; // resulting buffer length

                foreach (Char current in text)
                {
                    Int32 code = CodeAlphabet.IndexOf(current);
                    if (code == -1)
                    {
                        throw new System.ArgumentException("Char mapping not found");
                    }

                    accumulator |= (UInt32)(code << (bitCount & 0x1F));

                    bitCount += 5;
                    if (bitCount >= 8)
                    {
                        bitCount -= 8;
                        buffer[length++] = (Byte)(accumulator & 0xFF);
                        accumulator >>= 8;
                    }
                }

                return buffer;
            }
            catch
            {
            }

            return null;
        }
        /// <summary>
        /// Flips every bit in place, so calling it twice restores the data. A null array throws.
        /// </summary>
        internal static void InvertBytes(Byte[] blob)
        {
            for (int i = 0; i < blob.Length; ++i)
            {
                blob[i] = (Byte)~blob[i];
            }
        }
        [ComVisible(false)]
        internal static String[] SplitByStrings(String text, String[] separators)
        {
            if (separators == null || separators.Length == 0)
            {
                return text.Split((Char[])null);
            }

            Int32[] starts = new Int32[text.Length];
            Int32[] lengths = new Int32[text.Length];
            Int32 count = FindSeparatorIndices(text, separators, ref starts, ref lengths);
            if (count == 0)
            {
                String[] single = { text };
                return single;
            }

            return BuildSplitParts(text, starts, lengths, count, Int32.MaxValue);
        }
        /// <summary>
        /// Scans left to right. At each position it tries the separators in array order, and the
        /// first match wins. It then jumps past the match so matches never overlap. Empty
        /// separators are ignored, and the scan stops once the arrays are full. For "a,,b" with
        /// {","}, starts are {1,2}, lengths are {1,1}, and it returns 2.
        /// </summary>
        internal static Int32 FindSeparatorIndices(String text, String[] separators, ref Int32[] starts, ref Int32[] lengths)
        {
            Int32 count = 0;
            Int32 capacity = starts.Length;

            for (int i = 0; i < text.Length && count < capacity; ++i)
            {
                for (Int32 j = 0; j < separators.Length; j++)
                {
                    String separator = separators[j];

                    if (!IsEmpty(separator))
                    {
                        Int32 separatorLength = separator.Length;

                        if (text[i] == separator[0])
                        {
                            if (separatorLength <= text.Length - i)
                            {
                                if (separatorLength == 1)
                                {
                                    // Single Char
                                    starts[count] = i;
                                    lengths[count] = separatorLength;
                                    ++count;
                                    // The loop's ++i adds the final step. Together they move i to
                                    // the first character after the separator.
                                    i += separatorLength - 1;
                                    break;
                                }
                                else
                                {
                                    // Multi Char
                                    if (String.CompareOrdinal(text, i, separator, 0, separatorLength) == 0)
                                    {
                                        starts[count] = i;
                                        lengths[count] = separatorLength;
                                        ++count;
                                        i += separatorLength - 1;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// Cuts the text into count + 1 pieces at most, capped at maxParts. A null lengths array
        /// means every separator is one character long. For "a,,b" with starts {1,2}, the pieces
        /// are "a", "" and "b".
        /// </summary>
        internal static String[] BuildSplitParts(String text, Int32[] starts, Int32[] lengths, int count, Int32 maxParts)
        {
            int position = 0;
            int partIndex = 0;

            maxParts -= 1;
            int limit = count < maxParts ? count : maxParts;
            String[] parts = new String[limit + 1];

            int i;
            for (i = 0;
                i < limit && position < text.Length;
                ++i)
            {
                parts[partIndex++] = text.Substring(
                    position,
                    starts[i] - position);
                position = starts[i] +
                           (lengths == null
                               ? 1
                               : lengths[i]);
            }

            // Any text after the last separator becomes the final piece.
            if (position < text.Length &&
                limit >= 1)
            {
                parts[partIndex] = text.Substring(position);
                return parts;
            }
            // When the text ends with a separator, the last piece is an empty string instead of
            // null. For example, "a," gives "a" and "".
            if (partIndex == limit)
            {
                parts[partIndex] = String.Empty;
            }
            return parts;
        }
        /// <summary>
        /// Packs bytes into 5-bit values, least significant bits first, and writes each value as a
        /// CodeAlphabet character. When more than three bits of the current byte are already used,
        /// the remaining high bits are joined with the low bits of the next byte. At offset 5, for
        /// example, 3 bits come from this byte and 2 from the next. The last byte uses zero in
        /// place of a next byte. One byte gives two characters.
        /// </summary>
        internal static String EncodeBase32(Byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                return String.Empty;
            }

            String result = String.Empty;

            UInt32 low = 0;
            UInt32 high = 0;
            UInt32 value = 0;

            Int32 bitOffset = 0;

            for (Int32 i = 0; i < data.Length; )
            {
                low = data[i];
                low = low >> (bitOffset & 0x1F);
                low = low & 0x1F;

                high = 0;

                if (bitOffset - 3 > 0)
                {
                    high = (i == data.Length - 1) ? 0 : (UInt32)data[i + 1];
                    high = high & (UInt32)((2 << (bitOffset - 4 & 0x1F)) - 1);
                    high = high << (8 - bitOffset & 0x1F);
                }

                value = low + high;

                result = result + CodeAlphabet[(Int32)value];

                bitOffset = bitOffset + 5;
                if (bitOffset >= 8)
                {
                    i += 1;
                    bitOffset -= 8;
                }
            }
            return result;
        }
        /// <summary>
        /// Encodes as UTF-8 and escapes the bytes. The result is ASCII only, so "é" (UTF-8 C3 A9)
        /// becomes "~c3~a9".
        /// </summary>
        internal static String ToAsciiText(String text)
        {
            if (text == null)
            {
                return null;
            }

            return ToAsciiText(text, Encoding.UTF8);
        }
        internal static String ToAsciiText(String text, Encoding encoding)
        {
            if (text == null)
            {
                return null;
            }

            Byte[] bytes = GetEncodedBytes(text, encoding);

            // Every escaped byte is an ASCII letter, digit, symbol or '~', so ASCII decoding loses
            // nothing.
            return Encoding.ASCII.GetString(bytes, 0, bytes.Length);
        }
        internal static Byte[] GetEncodedBytes(String text, Encoding encoding)
        {
            if (text == null)
            {
                return null;
            }
            Byte[] bytes = encoding.GetBytes(text);

            return EscapeUnsafeBytes(bytes, 0, bytes.Length, false);
        }
        /// <summary>
        /// A byte that IsSafeChar rejects becomes '~' followed by two lowercase hex digits, so 0x20
        /// becomes "~20". A '~' stays as one byte, so the result grows by two bytes for each unsafe
        /// byte only. If there is nothing to escape and alwaysCreateNewArray is false, the same
        /// array is returned, not a copy.
        /// </summary>
        private static Byte[] EscapeUnsafeBytes(Byte[] bytes, Int32 offset, Int32 count, Boolean alwaysCreateNewArray)
        {
            Int32 tildeCount = 0;
            Int32 unsafeCount = 0;

            for (Int32 i = 0; i < count; i += 1)
            {
                Char current = (Char)bytes[offset + i];

                if (current == '~')
                {
                    ++tildeCount;
                }
                else
                {
                    if (!IsSafeChar(current))
                    {
                        ++unsafeCount;
                    }
                }
            }

            if (!alwaysCreateNewArray && tildeCount == 0 && unsafeCount == 0)
            {
                return bytes;
            }

            Byte[] result = new Byte[count + unsafeCount * 2];

            Int32 position = 0;
            for (Int32 i = 0; i < count; i += 1)
            {
                Byte value = bytes[offset + i];
                Char current = (Char)value;
                if (IsSafeChar(current))
                {
                    result[position++] = value;
                }
                else if (current == '~')
                {
                    result[position++] = 0x7E;
                }
                else
                {
                    result[position++] = 0x7E;
                    result[position++] = (Byte)NibbleToChar(value >> 4 & 0xF);
                    result[position++] = (Byte)NibbleToChar(value & 0xF);
                }
            }

            return result;
        }
        /// <summary>
        /// Maps 0-9 to '0'-'9' and 10-15 to 'a'-'f'. For example, 11 gives 0x61 - 10 + 11, which is
        /// 'b'.
        /// </summary>
        internal static Char NibbleToChar(Int32 nibble)
        {
            if (nibble <= 9)
            {
                return (Char)(0x30 + nibble);
            }

            return (Char)(0x61 - 10 + nibble);
        }
        /// <summary>
        /// Only ASCII letters and digits plus the symbols below pass. Everything else, including
        /// space and any byte of 0x80 or above, gets escaped.
        /// </summary>
        internal static Boolean IsSafeChar(Char value)
        {
            if ((value >= 'a'
                    && value <= 'z') ||
                (value >= 'A'
                    && value <= 'Z') ||
                (value >= '0'
                    && value <= '9'))
            {
                return true;
            }

            switch (value)
            {
                case '!':
                case '\'':
                case '(':
                case ')':
                case '-':
                case '.':
                case '_':
                case '*':
                    return true;
                default:
                    return false;
            }

        }
        /// <summary>
        /// Two uppercase hex digits per byte. A null array gives String.Empty.
        /// </summary>
        internal static String BytesToHex(Byte[] bytes)
        {
            if (bytes != null)
            {
                StringBuilder builder = new StringBuilder();
                for (Int32 i = 0; i < bytes.Length; ++i)
                {
                    builder.Append(bytes[i].ToString("X2"));
                }
                return builder.ToString();
            }

            return String.Empty;
        }
        /// <summary>
        /// Reads pairs of hex digits in either case. A trailing odd digit is ignored. A non-hex
        /// pair throws a FormatException, and a null string throws.
        /// </summary>
        internal static Byte[] HexToBytes(String hex)
        {
            Byte[] result = new Byte[hex.Length / 2];

            for (Int32 i = 0; i < result.Length; ++i)
            {
                result[i] = Byte.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber);
            }

            return result;
        }
        /// <summary>
        /// Compares count bytes from each offset. If either array is null or a range goes past an
        /// array's end, the exception is caught and the method returns false. A count of zero
        /// returns true.
        /// </summary>
        internal static Boolean RangesEqual(Byte[] first, Int32 firstOffset, Byte[] second, Int32 secondOffset, Int32 count)
        {
            try
            {
                for (Int32 i = 0; i < count; i += 1)
                {
                    if (first[firstOffset + i] != second[secondOffset + i])
                    {
                        return false;
                    }
                }
                return true;
            }
            catch
            { }

            return false;
        }

        /// <summary>
        /// The first pass adds up the lengths to size the result, and the second copies each array
        /// in order. A null array or a null element throws.
        /// </summary>
        internal static Byte[] ConcatArrays(Byte[][] arrays)
        {
            Int32 length = 0;
            foreach (Byte[] array in arrays)
            {
                length = length + array.Length;
            }

            Byte[] result = new Byte[length];

            length = 0;
            foreach (Byte[] array in arrays)
            {
                array.CopyTo(result, length);
                length += array.Length;
            }

            return result;
        }
        /// <summary>
        /// Keeps the bytes at even indexes, so {1,0,2,0} gives {1,2}. A trailing odd byte is
        /// dropped.
        /// </summary>
        internal static Byte[] TakeEverySecondByte(Byte[] data)
        {
            Byte[] result = new Byte[data.Length / 2];
            for (Int32 i = 0; i < result.Length; ++i)
            {
                result[i] = data[i * 2];
            }

            return result;
        }

        /// <summary>
        /// Cuts text into pieces of chunkLength characters, joins them with separator, and removes
        /// the last separator. chunkLength must be positive for the loop to advance. For example,
        /// "ABCDEFG" with "-" and 3 gives "ABC-DEF-G".
        /// </summary>
        internal static String ChunkWithSeparator(String text, String separator, Int32 chunkLength, Boolean pad)
        {
            Int32 position = 0;
            String result = String.Empty;
            while (position < text.Length)
            {
                result = result + text.Substring(position, Math.Min(chunkLength, text.Length - position)) + separator;
                position += chunkLength;
            }

            if (result.EndsWith(separator))
            {
                result = result.Substring(0, result.Length - separator.Length);
            }

            if (pad)
            {
                // pad the line to make it a nice size
                if (text.Length % chunkLength > 0)
                {
                    String padding = new String('\t', chunkLength - text.Length % chunkLength);
                    result = result + padding;
                }
            }
            return result;
        }
        /// <summary>
        /// head gets the first offset bytes and tail gets the rest. offset must be between 0 and
        /// source.Length, or Array.Copy throws.
        /// </summary>
        internal static void SplitBytesAt(Byte[] source, out Byte[] head, out Byte[] tail, Int32 offset)
        {
            head = new Byte[offset];
            Array.Copy(source, 0, head, 0, offset);
            tail = new Byte[source.Length - offset];
            Array.Copy(source, offset, tail, 0, tail.Length);
        }
        /// <summary>
        /// Replaces every LiteralToken with SubstituteToken. DecodeLiteralToken gives back the
        /// original text only if that text did not already contain SubstituteToken.
        /// </summary>
        internal static String EncodeLiteralToken(String text)
        {
            if (text.IndexOf(LiteralToken) != -1)
            {
                return text.Replace(LiteralToken, SubstituteToken);
            }
            return text;
        }
        internal static String DecodeLiteralToken(String text)
        {
            return text.Replace(SubstituteToken, LiteralToken);
        }
        /// <summary>
        /// Flips every bit in place, the same as InvertBytes. A null array throws.
        /// </summary>
        internal static void InvertBytesInPlace(Byte[] data)
        {
            for (Int32 i = 0; i < data.Length; ++i)
            {
                data[i] = (Byte)~data[i];
            }
        }
    }
}
