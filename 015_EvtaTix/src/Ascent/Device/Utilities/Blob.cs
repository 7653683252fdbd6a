using System;
using System.Collections.Generic;
using System.Linq;

namespace EvtaTix.Ascent.Device.Utilities
{
    /// <summary>
    /// Packs and unpacks integers, dates, doubles and 7-bit data in device byte buffers. Indexes
    /// and lengths are not clamped, so a position past the end throws from the list or array
    /// indexer.
    /// </summary>
    public static class Blob
    {
        /// <summary>
        /// Joins a byte array into a byte list
        /// </summary>
        /// <param name="bytes">a byte array</param>
        /// <returns>a byte list</returns>
        public static List<byte> ArrayToList(byte[] bytes)
        {
            return ArrayToList(bytes, 0, bytes.Length);
        }

        public static List<byte> ArrayToList(byte[] bytes, int startingIdx)
        {
            return ArrayToList(bytes, startingIdx, bytes.Length - startingIdx);
        }

        /// <summary>
        /// Copies count bytes from startingIdx. A count of zero or less gives an empty list, and a
        /// range past the end of bytes throws IndexOutOfRangeException.
        /// </summary>
        public static List<byte> ArrayToList(byte[] bytes, int startingIdx, int count)
        {
            List<byte> data = new List<byte>();
            for (int i = startingIdx; i < startingIdx + count; i++)
            {
                data.Add(bytes[i]);
            }

            return data;
        }

        /// <summary>
        /// Add an integer value to a blob
        /// </summary>
        /// <param name="value">the value to add to the blob</param>
        /// <param name="data">a byte list blob</param>
        /// <param name="numBytes">the number of bytes needed in the blog to represent the value</param>
        /// <param name="bigEndian">whether to use big endian byte ordering 
        /// when writing the value to the blob</param>
        public static void AddValue(int value, List<byte> data, int numBytes, bool bigEndian)
        {
            // The bytes are written to a scratch array first, so data always grows by exactly
            // numBytes.
            byte[] bytes = new byte[numBytes];

            SetValue(value, ref bytes, numBytes, bigEndian);

            data.AddRange(bytes);
        }

        public static void SetValue(int value, ref byte[] data, 
            int numBytes, bool bigEndian)
        {
            SetValue(value, ref data, 0, numBytes, bigEndian);
        }

        public static void SetValue(int value, ref byte[] data, int byteOffset, 
            int numBytes, bool bigEndian)
        {
            // The int overloads accept 1 to 4 bytes. The long overloads below allow up to 8.
            if (numBytes <= 0 || numBytes > 4)
            {
                throw new ApplicationException(string.Format(
                    @"Number of bytes: {0} is invalid!", numBytes));
            }

            // Widening to long keeps the sign, so a negative value is written as two's complement,
            // e.g. -1 in 2 bytes is FF FF.
            SetValue((long)value, ref data, byteOffset, numBytes, bigEndian);
        }

        /// <summary>
        /// Get an integer value from a blob
        /// </summary>
        /// <param name="data">a byte list blob</param>
        /// <param name="dataIdx">an index in the blob for the byte buffer start position</param>
        /// <param name="numBytes">the number of bytes needed in the blog to represent the value</param>
        /// <param name="bigEndian">whether to use big endian byte ordering 
        /// when writing the value to the blob</param>
        /// <param name="signed">whether the resulting int value is signed</param>
        /// <returns>the integer value</returns>
        public static int GetValue(List<byte> data, int dataIdx,
            int numBytes, bool bigEndian, bool signed)
        {
            byte[] bytes = new byte[numBytes];
            // The copy throws ArgumentOutOfRangeException if the range runs past data.Count.
            for (int i = dataIdx; i < dataIdx + numBytes; i++)
            {
                bytes[i - dataIdx] = data[i];
            }

            return GetValue(bytes, numBytes, bigEndian, signed);
        }

        public static int GetValue(byte[] data, int numBytes, bool bigEndian, bool signed)
        {
            return GetValue(data, 0, numBytes, bigEndian, signed);
        }

        public static int GetValue(byte[] data, int startingIdx, int numBytes, bool bigEndian, bool signed)
        {
            if (numBytes <= 0 || numBytes > 4 || data.Length < (startingIdx + numBytes))
            {
                throw new ArgumentException(string.Format(
                    @"Number of bytes: {0} is invalid!", numBytes));
            }

            // An unsigned 4-byte value above int.MaxValue wraps when cast in the default unchecked
            // context, e.g. FF FF FF FF becomes -1.
            return (int)GetLongValue(data, startingIdx, numBytes, bigEndian, signed);
        }
        /// <summary>
        /// Add a 64-bit integer value to a blob
        /// </summary>
        /// <param name="value">the value to add to the blob</param>
        /// <param name="data">a byte list blob</param>
        /// <param name="numBytes">the number of bytes needed in the blog to represent the value</param>
        /// <param name="bigEndian">whether to use big endian byte ordering 
        /// when writing the value to the blob</param>
        public static void AddValue(long value, List<byte> data, int numBytes, bool bigEndian)
        {
            byte[] bytes = new byte[numBytes];

            SetValue(value, ref bytes, numBytes, bigEndian);

            data.AddRange(bytes);
        }

        public static void SetValue(long value, ref byte[] data, 
            int numBytes, bool bigEndian)
        {
            SetValue(value, ref data, 0, numBytes, bigEndian);
        }

        public static void SetValue(long value, ref byte[] data, int byteOffset,
            int numBytes, bool bigEndian)
        {
            if (numBytes <= 0 || numBytes > 8)
            {
                throw new ApplicationException(string.Format(
                    @"Number of bytes: {0} is invalid!", numBytes));
            }

            // Each pass stores the low byte and shifts right, so bytes above numBytes are dropped.
            // For example, 0x12345 in 2 bytes writes 23 45 big-endian or 45 23 little-endian.
            if (bigEndian)
            {
                for (int i = byteOffset + numBytes - 1; i >= byteOffset; i--)
                {
                    data[i] = (byte)(value & 0xFF);
                    value >>= 8;
                }
            }
            else
            {
                for (int i = byteOffset; i < numBytes + byteOffset; i++)
                {
                    data[i] = (byte)(value & 0xFF);
                    value >>= 8;
                }
            }
        }

        /// <summary>
        /// Get a 64-bit integer value from a blob
        /// </summary>
        /// <param name="data">a byte list blob</param>
        /// <param name="dataIdx">an index in the blob for the byte buffer start position</param>
        /// <param name="numBytes">the number of bytes needed in the blog to represent the value</param>
        /// <param name="bigEndian">whether to use big endian byte ordering 
        /// when writing the value to the blob</param>
        /// <param name="signed">whether the resulting int value is signed</param>
        /// <returns>the integer value</returns>
        public static long GetLongValue(List<byte> data, int dataIdx,
            int numBytes, bool bigEndian, bool signed)
        {
            byte[] bytes = new byte[numBytes];
            for (int i = dataIdx; i < dataIdx + numBytes; i++)
            {
                bytes[i - dataIdx] = data[i];
            }

            return GetLongValue(bytes, numBytes, bigEndian, signed);
        }

        public static long GetLongValue(byte[] data, int numBytes, bool bigEndian, bool signed)
        {
            return GetLongValue(data, 0, numBytes, bigEndian, signed);
        }

        public static long GetLongValue(byte[] data, int startingIdx, int numBytes, bool bigEndian, bool signed)
        {
            if (numBytes <= 0 || numBytes > 8 || data.Length < (startingIdx + numBytes))
            {
                throw new ArgumentException(string.Format(
                    @"Number of bytes: {0} is invalid!", numBytes));
            }

            long value = 0;

            if (bigEndian)
            {
                for (int i = 0; i < numBytes; i++)
                {
                    // The first byte ends up most significant: 12 34 gives 0x1234.
                    value = (value << 8) | data[startingIdx + i];
                }
            }
            else
            {
                // Walking backwards leaves the last byte most significant: 12 34 gives 0x3412.
                for (int i = numBytes - 1; i >= 0; i--)
                {
                    value = (value << 8) | data[startingIdx + i];
                }
            }

            // If the top bit of the numBytes-wide field is set, the value becomes the negative of
            // its two's complement. For 2 bytes FF FE: value 0xFFFE, mask 0xFFFF, (~value & mask)
            // + 1 = 2, result -2. For 8 bytes the mask is all ones and the value stays as read.
            if (signed)
            {
                long msbMask = 1L << ((numBytes * 8) - 1);

                if ((value & msbMask) != 0)
                {
                    long doubleWallMask = 0;
                    for (int i = numBytes - 1; i >= 0; i--)
                    {
                        doubleWallMask = (doubleWallMask << 8) | 0xFF;
                    }

                    value = -((~value & doubleWallMask) + 1);
                }
            }

            return value;
        }

        /// <summary>
        /// For a specified blob, adds a list of integer values to the end of the blob buffer
        /// </summary>
        /// <param name="values">a list of values to add to the blob</param>
        /// <param name="data">a byte list blob</param>
        /// <param name="numBytesPerElement">the number of bytes needed in the blog to represent a value</param>
        /// <param name="bigEndian">whether to use big endian byte ordering 
        /// when writing the value to the blob</param>
        public static void AddValues(List<int> values, List<byte> data, int numBytesPerElement, bool bigEndian)
        {
            // One scratch buffer is reused. Each SetValue overwrites all of it and AddRange copies
            // it, so earlier elements are unaffected. An empty values list adds nothing and never
            // checks the byte count.
            byte[] bytes = new byte[numBytesPerElement];

            foreach (int value in values)
            {
                SetValue(value, ref bytes, numBytesPerElement, bigEndian);

                data.AddRange(bytes);
            }
        }

        /// <summary>
        /// Get a list of integer values from a blob
        /// </summary>
        /// <param name="blob">a byte list blob</param>
        /// <param name="dataIdx">an index in the blob for the byte buffer start position</param>
        /// <param name="numElementsToParse">the number of elements to retrieve;
        /// in the case that all of the elements are 
        /// contained entirely within the blob that is passed in,
        /// this is equivalent to (blob.Count / numBytesPerElement)</param>
        /// <param name="numBytesPerElement">the number of bytes needed in the blog to represent the value</param>
        /// <param name="bigEndian">whether to use big endian byte ordering 
        /// when writing the value to the blob</param>
        /// <param name="signed">whether the resulting int value is signed</param>
        /// <param name="values">a list of integer values</param>
        /// <returns>the number of bytes consumed by parsing the blob</returns>
        public static int GetValues(List<byte> blob, int dataIdx, int numElementsToParse,
            int numBytesPerElement, bool bigEndian, bool signed, out List<int> values)
        {
            values = new List<int>();
            int blobOffset = 0;

            // Reads fixed-width values back to back. The return is numElementsToParse *
            // numBytesPerElement, e.g. 3 elements of 2 bytes returns 6. A count of zero or less
            // returns 0 with an empty list.
            while (values.Count < numElementsToParse)
            {
                values.Add(GetValue(blob, dataIdx + blobOffset, numBytesPerElement, bigEndian, signed));

                blobOffset += numBytesPerElement;
            }

            return blobOffset;
        }
        /// <summary>
        /// Get a datetime value from a blob
        /// </summary>
        /// <param name="data">a byte list blob</param>
        /// <param name="dataIdx">an index in the blob for the byte buffer start position</param>
        /// <param name="numBytes">the number of bytes needed in the blog to represent 
        /// the datetime value</param>
        /// <returns>the datetime value</returns>
        public static DateTime GetDateTimeValue(List<byte> data, int dataIdx, int numBytes)
        {
            byte[] bytes = new byte[numBytes];

            for (int i = dataIdx; i < dataIdx + numBytes; i++)
            {
                bytes[i - dataIdx] = data[i];
            }

            return GetDateTimeValue(bytes, numBytes);
        }

        public static DateTime GetDateTimeValue(byte[] data, int numBytes)
        {
            return GetDateTimeValue(data, 0, numBytes);
        }
        /// <summary>
        /// Layout is a 2-byte big-endian year, then month and day, then hour, minute and second as
        /// room allows. With 4 bytes there is no time part, and any missing time fields read as 0.
        /// </summary>
        public static DateTime GetDateTimeValue(byte[] data, int startingIdx, int numBytes)
        {
            if (numBytes < 4 || numBytes > 7 || data.Length < (startingIdx + numBytes))
            {
                throw new ArgumentException(string.Format(
                    @"Number of bytes: {0} is invalid!", numBytes));
            }

            int year = GetValue(data, startingIdx, 2, true, false);
            byte month = data[startingIdx + 2];
            byte day = data[startingIdx + 3];
            int hour = (numBytes <= 4) ? 0 : data[startingIdx + 4];
            int minute = (numBytes <= 5) ? 0 : data[startingIdx + 5];
            int second = (numBytes <= 6) ? 0 : data[startingIdx + 6];

            // A year of 0 yields default(DateTime) instead of throwing. With a positive year, an
            // out-of-range month, day or time makes the DateTime constructor throw
            // ArgumentOutOfRangeException.
            return year <= 0 ? new DateTime() : new DateTime(year, month, day, hour, minute, second);
        }

        /// <summary>
        /// Add a datetime value to a blob
        /// </summary>
        /// <param name="value">the datetimevalue to add to the blob</param>
        /// <param name="data">a byte list blob</param>
        /// <param name="numBytes">the number of bytes needed in the blog 
        /// to represent the datetime value</param>
        public static void AddDateTimeValue(DateTime value, List<byte> data, int numBytes)
        {
            byte[] bytes = new byte[numBytes];

            SetDateTimeValue(value, ref bytes, 0, numBytes);

            data.AddRange(bytes);
        }

        public static void SetDateTimeValue(DateTime value, ref byte[] data, 
            int byteOffset, int numBytes)
        {
            if (numBytes < 4 || numBytes > 7)
            {
                throw new ArgumentException(string.Format(
                    "Invalid num bytes {0}!", numBytes));
            }
            if (data.Length < (byteOffset + numBytes))
            {
                throw new ArgumentException(string.Format(
                    "Invalid data length {0} and byte offset {1} combination!", data.Length, byteOffset));
            }

            // Fields past numBytes are not written, and milliseconds are never stored. Each part
            // is cast to byte without a range check; Year always fits in 2 bytes.
            SetValue(value.Year, ref data, byteOffset, 2, true);
            data[byteOffset+2] = (byte)value.Month;
            data[byteOffset+3] = (byte)value.Day;
            if (numBytes > 4)
            {
                data[byteOffset+4] = (byte)value.Hour;
                if (numBytes > 5)
                {
                    data[byteOffset+5] = (byte)value.Minute;
                    if (numBytes > 6)
                    {
                        data[byteOffset+6] = (byte)value.Second;
                    }
                }
            }
        }

        /// <summary>
        /// Add a 64 bit float (double) to a blob
        /// </summary>
        /// <param name="value">the double to add to the blob</param>
        /// <param name="data">a byte list blob</param>
        public static void AddValue(double value, List<byte> data)
        {
            byte[] bytes = new byte[sizeof(double)];

            SetValue(value, ref bytes, 0);

            data.AddRange(bytes);
        }

        public static double GetDblValue(byte[] data, int startingIdx)
        {
            if (data.Length < (startingIdx + sizeof(double)))
            {
                throw new ArgumentException(string.Format(
                    "Invalid data length {0} and starting index {1} combination!", data.Length, startingIdx));
            }

            // Doubles go through BitConverter, so they use the machine's byte order
            // (BitConverter.IsLittleEndian) rather than a bigEndian flag.
            return BitConverter.ToDouble(data, startingIdx);
        }
        /// <summary>
        /// Get a 64-bit float (double) from a blob
        /// </summary>
        /// <param name="data">a byte list blob</param>
        /// <param name="startingIdx">an index in the blob for the byte buffer start position</param>
        /// <returns>the double value</returns>
        public static double GetDblValue(List<byte> data, int startingIdx)
        {
            byte[] bytes = new byte[sizeof(double)];
            for (int i = 0; i < sizeof(double); i++)
            {
                bytes[i] = data[startingIdx + i];
            }

            return GetDblValue(bytes, 0);
        }

        public static void SetValue(double value, ref byte[] data, int byteOffset)
        {
            if (data.Length < (byteOffset + sizeof(double)))
            {
                throw new ArgumentException(string.Format(
                    "Invalid data length {0} and byte offset {1} combination!", data.Length, byteOffset));
            }

            byte[] bytes = BitConverter.GetBytes(value);
            for (int i = 0; i < sizeof(double); i++)
                data[byteOffset + i] = bytes[i];
        }

        /// <summary>
        /// Converts a double value to an integer value based on the desired
        /// number of decimal places
        /// </summary>
        /// <param name="value">the double value to convert</param>
        /// <param name="precision">the desired number of decimal places
        /// in the converted integer</param>
        /// <returns>the integer representation of the double value</returns>
        public static int DoubleToInt(double value, int precision)
        {
            // Scales by 10^precision and truncates toward zero: 1.239 at precision 2 gives 123,
            // and -1.239 gives -123. Binary rounding can cost one unit, e.g. 0.29 * 100 is
            // 28.999999999999996 and gives 28.
            return (int)(value * Math.Pow(10, precision));
        }

        /// <summary>
        /// Converts an integer value to a double value based on the given
        /// number of decimal places
        /// </summary>
        /// <param name="value">the integer value to convert</param>
        /// <param name="precision">the number of decimal places to represent</param>
        /// <returns>the double representation of the value</returns>
        public static double IntToDouble(int value, int precision)
        {
            // Inverse scaling: 123 at precision 2 gives 1.23.
            return value / Math.Pow(10, precision);
        }

        /// <summary>
        /// Converts a list of double values to a list of integer values 
        /// based on the given number of decimal places
        /// </summary>
        /// <param name="values">the list of double values to convert</param>
        /// <param name="precision">the desired number of decimal places
        /// in the converted integer</param>
        /// <returns>a list of integer values</returns>
        public static List<int> DoublesToInts(List<double> values, int precision)
        {
            return values.Select(value => DoubleToInt(value, precision)).ToList();
        }

        /// <summary>
        /// Converts a list of integer values to a list of double values 
        /// based on the given number of decimal places
        /// </summary>
        /// <param name="values">the list of integer values to convert</param>
        /// <param name="precision">the number of decimal places 
        /// to represent in each value</param>
        /// <returns>a list of double values</returns>
        public static List<double> IntsToDoubles(List<int> values, int precision)
        {
            return values.Select(value => IntToDouble(value, precision)).ToList();
        }

        /// <summary>
        /// Works on a copy, so the caller's list is never modified. Padding to the minimum runs
        /// before trimming to the maximum, so if minNumValues exceeds maxNumValues the result has
        /// maxNumValues items, e.g. [1, 2] with min 4, max 3 and pad 0 gives [1, 2, 0].
        /// </summary>
        public static List<int> TrimOrPadValues(List<int> values,
            int minNumValues, int maxNumValues, int pad)
        {
            List<int> paddedValues = new List<int>(values);

            while (paddedValues.Count < minNumValues)
            {
                paddedValues.Add(pad);
            }

            int excessValueCount = paddedValues.Count - maxNumValues;
            if (excessValueCount > 0)
            {
                paddedValues.RemoveRange(maxNumValues, excessValueCount);
            }

            return paddedValues;
        }

        /// <summary>
        /// Same rules as the int overload.
        /// </summary>
        public static List<double> TrimOrPadValues(List<double> values,
            int minNumValues, int maxNumValues, double pad)
        {
            List<double> paddedValues = new List<double>(values);

            while (paddedValues.Count < minNumValues)
            {
                paddedValues.Add(pad);
            }

            int excessValueCount = paddedValues.Count - maxNumValues;
            if (excessValueCount > 0)
            {
                paddedValues.RemoveRange(maxNumValues, excessValueCount);
            }

            return paddedValues;
        }

        public static List<byte> DoublesToBlob(List<double> values)
        {
            List<byte> blob = new List<byte>();

            foreach (double value in values)
            {
                // Each double adds 8 bytes in machine byte order.
                blob.AddRange(BitConverter.GetBytes(value));
            }

            return blob;
        }

        public static List<double> BlobToDoubles(List<byte> blob)
        {
            List<double> values = new List<double>();
            byte[] bytes = blob.ToArray();
            for (int i = 0; i < blob.Count; i += sizeof(double))
            {
                values.Add(BitConverter.ToDouble(bytes, i));
            }

            return values;
        }

        /// <summary>
        /// Compares two blobs and returns whether they are completely identical
        /// </summary>
        /// <param name="blob1">the first blob to compare</param>
        /// <param name="blob2">the second blob to compare with the first</param>
        /// <returns>whether the blobs are equal to one another</returns>
        public static bool BlobsAreEqual(List<byte> blob1, List<byte> blob2)
        {
            // Lists of different length are unequal; two empty lists are equal.
            if (blob1.Count != blob2.Count)
            {
                return false;
            }

            return !blob1.Where((t, blobIdx) => t != blob2[blobIdx]).Any();
        }

        /// <summary>
        /// Pads a byte blob up to a total size using a given pad byte
        /// </summary>
        /// <param name="data">a byte list blob</param>
        /// <param name="size">the total desired size of the blob</param>
        /// <param name="pad">the byte to use as padding to reach the total size</param>
        public static void Pad(List<byte> data, int size, byte pad)
        {
            // Only grows the list; a list already at or over size is left unchanged.
            while (data.Count < size)
            {
                data.Add(pad);
            }
        }

        /// <summary>
        /// Inverts the bits in the blob
        /// </summary>
        /// <param name="data">the blob</param>
        public static void Invert(List<byte> data)
        {
            for (int i = 0; i < data.Count; i++)
            {
                data[i] = (byte)~data[i];
            }
        }

        /// <summary>
        /// Sums the bytes in the blob
        /// </summary>
        /// <param name="data">the blob</param>
        /// <param name="startIdx">the start index to being summing from</param>
        /// <param name="numBytes">the number of bytes over which to perform the sum</param>
        /// <returns>the total sum</returns>
        public static long Sum(List<byte> data, int startIdx, int numBytes)
        {
            // Each byte adds at most 255, so a long total cannot overflow for any list length.
            long sum = 0;
            for (int i = startIdx; i < startIdx + numBytes; i++)
            {
                sum += data[i];
            }

            return sum;
        }

        /// <summary>
        /// Sums all of the bytes in the blob
        /// </summary>
        /// <param name="data">the blob</param>
        /// <returns>the sum of all of the bytes</returns>
        public static long Sum(List<byte> data) { return Sum(data, 0, data.Count); }

        /// <summary>
        /// Packs values of 0 to 0x7F into a dense bit stream, low bits first, so 8 inputs become 7
        /// bytes. Output length is floor(7 * (n + 1) / 8), e.g. 8 inputs give 7 bytes and 2 give 2.
        /// A list of fewer than 2 bytes is returned as the same instance, not a copy.
        /// </summary>
        public static List<byte> Pack7Bit(List<byte> data)
        {
            if (data.Count < 2) return data;
            int blobSize = (int)(((data.Count * 7.0) + 7.0) / 8.0);
            List<byte> packedData = new List<byte>(blobSize);

            int dataIdx = 0;

            // Each iteration of this loop will pack 8 bytes of data into 7
            // Bits 0 - 6 come from the first byte
            // Bit 7 comes from the next byte
            // the process repeats unless the next input byte is the last one
            // in which case there will be padding bits '0' appended to the end
            // as needed to build a full 7-bit byte.
            // Each time a 7-bit byte of output is built the next input byte is copied (or passed)
            // to the output. So the final output of the packing is copy/pack/copy/pack ... copy/pack

            int bitWindowShift = 0;
            for (int count = 0; count < blobSize; count++)
            {
                // An input byte with the top bit set aborts the whole pack with
                // ApplicationException.
                if ((data[dataIdx] & 0x80) != 0) throw new ApplicationException(string.Format(
                    @"Data is not 7-bit!"));

                // copy lower 'n' bits from index i
                int bitWindowBase = 0x0000007F;

                byte inByte;
                inByte = data[dataIdx++];
                if (bitWindowShift > 0)
                {
                    bitWindowBase = bitWindowBase >> bitWindowShift;
                    inByte = (byte)(inByte >> bitWindowShift);
                }
                // The low bits of the output byte are the rest of the current input shifted down
                // by bitWindowShift. Its top bitWindowShift + 1 bits come from the low bits of the
                // next input, which counts as 0 past the end. Example: [0x01, 0x01] packs to
                // [0x81, 0x00].
                byte outByte = (byte)(inByte & bitWindowBase);

                // append upper '7-n' bits from index i+1
                byte nextByte = 0x00;
                if (dataIdx < data.Count) nextByte = data[dataIdx];
                int tempShift = 7 - bitWindowShift;
                nextByte = (byte)((nextByte << tempShift) & ~bitWindowBase);

                packedData.Add((byte)(outByte | nextByte));

                // After 7 output bytes, the eighth input has been fully moved into the tops of
                // earlier bytes, so it is skipped and the shift restarts at 0.
                if (++bitWindowShift >= 7)
                {
                    bitWindowShift = 0;
                    dataIdx += 1;
                }
            }

            return packedData;
        }

        public static List<byte> Unpack7Bit(List<byte> packedData)
        {
            // Yields floor(8 * count / 7) values, e.g. 7 bytes give 8. Packing 7 inputs also makes
            // 7 bytes, so the result can end with an extra 0 that was never packed, and the caller
            // must know the original count.
            int packedDataSize = (int)(packedData.Count * 8.0 / 7.0);
            List<byte> unpackedData = new List<byte>(packedDataSize);
            int packedDataIdx = 0;

            // The window runs 0, 7, 6, ... 1. At 0 the value is the low 7 bits of the current
            // byte. Otherwise its low bits come from the top of the current byte, which is then
            // consumed, and its high bits from the bottom of the next byte. [0x81, 0x00] unpacks
            // to [0x01, 0x01].
            int bitWindow = 0;
            for (int count = 0; count < packedDataSize; count++)
            {
                // copy "bitWindow" bits from the packedData byte to the unpackedData
                byte start = 0;
                if (bitWindow > 0)
                {
                    // copy upper "bitWindow" bits to start
                    int mask = 0x7F << bitWindow;
                    start = (byte)((packedData[packedDataIdx++] & mask) >> bitWindow);
                }

                // copy lower "8 - bitWindow" bits to end
                byte end = 0x00;
                if (packedDataIdx < packedData.Count)
                {
                    end = packedData[packedDataIdx];
                    if (bitWindow > 0)
                    {
                        // copy lower "8 - bitWindow" bits to end
                        int shiftCount = 8 - bitWindow;
                        end <<= shiftCount;
                    }
                    end &= 0x7F;           // mask off the 8th bit
                }

                // shift the bit window over to the next bit
                if (--bitWindow < 0)
                    bitWindow = 7;

                unpackedData.Add((byte)(end | start));
            }

            return unpackedData;
        }
    }
}
