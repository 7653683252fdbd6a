/// <summary>
/// Applies a keyed XOR transform to a byte array in place.
/// </summary>
internal static class XorCipher
{
    /// <summary>
    /// Overwrites data and returns the same array. The key needs at least three bytes, and an empty
    /// data array comes back unchanged.
    /// </summary>
    public static byte[] Transform(byte[] key, byte[] data)
    {
        byte keyByte = key[1];
        int length = data.Length;
        // The starting value mixes the data length with key[1], so the same key produces a
        // different stream for a different length.
        byte previous = (byte)((length + 11) ^ (keyByte + 7));
        uint state = (key[0] | ((uint)key[2] << 8)) + ((uint)previous << 3);
        ushort stream = 0;

        for (int index = 0; index < length; index++)
        {
            // One linear congruential step every two bytes: the low byte of its upper 16 bits
            // serves the even index and the high byte the odd one.
            if ((index & 1) == 0)
            {
                state = state * 214013u + 2531011u;
                stream = (ushort)(state >> 16);
            }

            byte streamByte = (byte)stream;
            stream >>= 8;

            byte current = data[index];
            // Each output byte also depends on the previous input byte, which is read before it is
            // overwritten.
            data[index] = (byte)(current ^ keyByte ^ (previous + 3) ^ streamByte);
            previous = current;
        }

        return data;
    }
}
