 /*
  * Writes a sequence of strings into an in-memory UTF-8 stream, each followed by a shared end
  * marker, and hands the result out as a byte array. A null value writes the end marker alone, and
  * an empty string writes an empty marker before it. ToBytes snapshots the stream once and keeps
  * returning that snapshot, and SetCachedBytes replaces it directly.
  */
 using System;
 using System.Text;
 using System.IO;
 using System.Security;
 using System.Security.Cryptography;
 using System.Windows;
 using System.Xml.XPath;
 using System.Windows.Forms;

namespace Licensing {
    internal class RecordWriter
    {
        internal System.IO.MemoryStream buffer;
        internal byte[] cachedBytes;
        /// <summary>
        /// Scratch array reused across WriteString calls and grown when a value's UTF-8 size
        /// exceeds it.
        /// </summary>
        internal byte[] encodeBuffer = new byte[BlobReader.ReadInt32(16429)];
        internal RecordWriter()
        {
            this.buffer = new System.IO.MemoryStream();
        }
        private static byte[] endMarkerBytes = System.Text.Encoding.UTF8.GetBytes(TextUtil.LiteralToken);
        private static byte[] emptyMarkerBytes = System.Text.Encoding.UTF8.GetBytes(StringTable.GetString(6632));
        internal void WriteString(string value)
        {
            if (null == value)
            {
                // Null
                this.buffer.Write(endMarkerBytes, BlobReader.ReadInt32(16389), endMarkerBytes.Length);
                return;
            }
            if (value.Length == 0)
            {
                // Empty
                this.buffer.Write(emptyMarkerBytes, BlobReader.ReadInt32(16393), emptyMarkerBytes.Length);
                this.buffer.Write(endMarkerBytes, BlobReader.ReadInt32(16397), endMarkerBytes.Length);
                return;
            }
            // A non-empty value equal to the empty marker text is swapped for another string, so
            // it is never written the same way as an empty string.
            if (value.Length == BlobReader.ReadInt32(16401))
            {
                if (value == StringTable.GetString(6632))
                {
                    value = StringTable.GetString(23980);
                }
            }

            value = TextUtil.EncodeLiteralToken(value);
            int byteCount = System.Text.Encoding.UTF8.GetByteCount(value);
            if (byteCount > this.encodeBuffer.Length)
            {
                // The array grows to the larger of the exact need and a multiple of its current
                // size, which avoids reallocating for every slightly longer value.
                this.encodeBuffer = new byte[System.Math.Max(byteCount, this.encodeBuffer.Length * BlobReader.ReadInt32(16405))];
            }
            int written = System.Text.Encoding.UTF8.GetBytes(value, BlobReader.ReadInt32(16409), value.Length, encodeBuffer, BlobReader.ReadInt32(16413));
            this.buffer.Write(encodeBuffer, BlobReader.ReadInt32(16417), written);
            this.buffer.Write(endMarkerBytes, BlobReader.ReadInt32(16421), endMarkerBytes.Length);
        }
        internal byte[] ToBytes()
        {
            if (null != this.cachedBytes)
            {
                return this.cachedBytes;
            }
            // If nothing has been written, this returns null rather than an empty array, and
            // caches nothing.
            if (this.buffer.Position == BlobReader.ReadInt32(16425))
            {
                return null;
            }
            // After this caching, later writes still go to the stream, but ToBytes keeps returning
            // this array until SetCachedBytes replaces it.
            this.cachedBytes = this.buffer.ToArray();
            return this.cachedBytes;
        }
        internal void SetCachedBytes(byte[] bytes)
        {
            this.cachedBytes = bytes;
        }
    }
}
