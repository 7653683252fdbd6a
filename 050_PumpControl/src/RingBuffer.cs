using System.Text;

namespace PumpControl
{
    /// <summary>
    /// Fixed-capacity FIFO of text lines. Without AllowOverwriting, writes to a full buffer are
    /// dropped; with it, the oldest line is overwritten.
    /// </summary>
    public class RingBuffer
    {
        private string[] buffer;
        private long writeIndex = 0;

        public long Size { get; init; }

        /// <summary>
        /// Gets the amount of currently stored items. This number will never exceed Size.
        /// </summary>
        public long Count { get; private set; } = 0;
        public bool IsFull => Count == Size;
        public bool IsOverloaded { get; private set; } = false;
        public bool AllowOverwriting { get; set; }

        public RingBuffer(long size, bool allowOverwriting = false)
        {
            Size = size;
            AllowOverwriting = allowOverwriting;
            buffer = new string[size];
        }

        /// <summary>
        /// Write Line to Ringbuffer
        /// </summary>
        /// <param name="text">Line to write to ringbuffer</param>
        public void Write(string text)
        {
            if (!IsFull || (IsFull && AllowOverwriting))
            {
                // Set before the write, so it is true only when this write replaces an unread
                // line. Any successful ReadLine clears it.
                IsOverloaded = IsFull;
                buffer[writeIndex] = text;
                IncWriteIndexAndCounter();
            }
        }

        /// <summary>
        /// Increments the Index and Counter. If Count is greater than the size, count will not be incremented. And if Index is greater than the size, the index starts at 0 again.
        /// </summary>
        private void IncWriteIndexAndCounter()
        {
            // Count saturates at Size, so after an overwrite the oldest entry is the one just past
            // writeIndex.
            if (Count < Size)
                Count++;

            writeIndex++;
            if (!(writeIndex < Size))
                writeIndex = 0;
        }

        private long IncIndex(long previousIndex)
        {
            return previousIndex + 1 >= Size ? 0 : previousIndex + 1;
        }

        // Only decrement the counter because writeIndex points to the next line that will be written and then incremented
        private void DecCounter()
        {
            if (Count > 0)
                Count--;
        }

        /// <summary>
        /// Clears the whole buffer.
        /// </summary>
        public void Clear()
        {
            buffer = new string[Size];
            writeIndex = 0;
            Count = 0;
            IsOverloaded = false;
        }

        public long GetReadIndex()
        {
            // Walks back Count slots from writeIndex, wrapping. Example: Size 5, writeIndex 1,
            // Count 3 gives 5 - (3 - 1) = 3, so reading goes 3, 4, 0.
            return Count <= writeIndex ? writeIndex - Count : Size - (Count - writeIndex);
        }

        /// <summary>
        /// Read the "oldest" line.
        /// </summary>
        /// <returns>one line, or an empty string if ringbuffer was empty</returns>
        public string ReadLine()
        {
            if (Count > 0)
            {
                // The read position is derived from writeIndex and Count, so decrementing Count
                // alone advances it to the next line.
                string value = buffer[GetReadIndex()]; 
                DecCounter();
                IsOverloaded = false;
                return value;
            }
            else
                return "";
        }

        /// <summary>
        /// Read all lines.
        /// </summary>
        /// <returns>string with all lines, or an empty string if ringbuffer was empty</returns>
        public string ReadAllLines()
        {
            StringBuilder stringBuilder = new StringBuilder();

            while (Count > 0)
            {
                // Lines are concatenated without separators, so each stored line must carry its
                // own line break if one is wanted.
                stringBuilder.Append(ReadLine());
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Return the "oldest" line.
        /// </summary>
        /// <returns>the buffer entry at the read position</returns>
        public string ShowLine()
        {
            // On an empty buffer this returns whatever slot GetReadIndex points to, which may be a
            // stale or null entry, not "".
            return buffer[GetReadIndex()];
        }

        /// <summary>
        /// Deletes the "oldest" line.
        /// </summary>
        /// <remarks>
        /// Use with care. No check for any existing line is done before deleting it.
        /// </remarks>
        public void DeleteLine()
        {
            DecCounter();
        }

        /// <summary>
        /// Return all lines.
        /// </summary>
        /// <returns>string with all lines, or an empty string if ringbuffer was empty</returns>
        public string ShowAllLines()
        {
            StringBuilder stringBuilder = new StringBuilder();
            // Non-destructive counterpart of ReadAllLines: Count and IsOverloaded are left
            // unchanged.
            var index = GetReadIndex();

            for (long counter = 0; counter < Count; counter++)
            {
                stringBuilder.Append(buffer[index]);
                index = IncIndex(index);
            }

            return stringBuilder.ToString();
        }
    }
}
