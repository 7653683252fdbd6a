/*
 * Provides the byte-level steps for checking license keys. It has a stream wrapper that inverts
 * bytes as they pass, and it hashes one or more byte chunks with either SHA-1 or
 * DigestAccumulator. VerifyEncryptedPayload decodes manager.LicenseKey and splits it into data and
 * a trailing signature, using a length read from keyParameters. It then passes both to
 * VerifySignature, which decrypts the signature with Cipher and compares it to a hash of the data.
 * ApplyKeyStream builds the same hash and encrypts it, and the ConcatTo methods join data and
 * signature into text, so together they produce what the verifier reads back.
 */
namespace Licensing {

using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Forwards every member to inner, and only Read and Write change data, by replacing selected bytes
/// with their bitwise complement; inverting twice gives back the original byte.
/// </summary>
internal class ByteInvertingStream : Stream {
    private Stream inner;

    internal ByteInvertingStream(Stream inner) {
        this.inner = inner;
    }

    public override bool CanRead {
        get { return inner.CanRead; }
    }
    public override bool CanSeek {
        get { return inner.CanSeek; }
    }

    public override bool CanWrite {
        get { return inner.CanWrite; }
    }

    public override void Flush() {
        inner.Flush();
    }

    public override long Length {
        get { return inner.Length; }
    }

    public override long Position {
        get {
            return inner.Position;
        }
        set {
            inner.Position = value;
        }
    }

    /// <summary>
    /// The inversion happens in place in the caller's buffer after inner fills it, and the count
    /// returned is inner's, unchanged.
    /// </summary>
    public override int Read(byte[] buffer, int offset, int count) {
        int read = inner.Read(buffer, offset, count);
        for (int i = BlobReader.ReadInt32(17165); i < count; i += BlobReader.ReadInt32(17169)) {
            buffer[offset + i] = (byte)~buffer[offset + i];
        }
        return read;
    }

    public override long Seek(long offset, SeekOrigin origin) {
        return inner.Seek(offset, origin);
    }

    public override void SetLength(long value) {
        inner.SetLength(value);
    }

    /// <summary>
    /// Inverts the caller's buffer in place before forwarding, so the caller's array stays modified
    /// after the call returns.
    /// </summary>
    public override void Write(byte[] buffer, int offset, int count) {
        for (int i = BlobReader.ReadInt32(17173); i < count; i += BlobReader.ReadInt32(17177)) {
            buffer[offset + i] = (byte)~buffer[offset + i];
        }
        inner.Write(buffer, offset, count);
    }
}

internal class CryptoUtil {
    internal static byte[] HashString(string text, uint algorithm) {
        // Empty text gives null instead of a hash; otherwise the UTF-8 bytes are hashed.
        if (TextUtil.IsEmpty(text)) {
            return null;
        }
        byte[] bytes = Encoding.UTF8.GetBytes(text);
        return HashBytes(bytes, algorithm);
    }

    internal static byte[] HashBytes(byte[] data, uint algorithm) {
        // Wraps the single array as a chunk list so HashChunks is the one path for both single and
        // multiple inputs.
        byte[][] chunks = new byte[BlobReader.ReadInt32(17181)][];
        chunks[BlobReader.ReadInt32(17185)] = data;
        return HashChunks(chunks, algorithm);
    }

    internal static byte[] HashChunks(byte[][] chunks, uint algorithm) {
        byte[] result = null;
        // SHA-1 is chosen only when algorithm equals this BlobReader value; every other value
        // falls through to DigestAccumulator.
        if ((int)algorithm == BlobReader.ReadInt32(17189)) {
            HashAlgorithm hasher = SHA1.Create();
            for (int i = BlobReader.ReadInt32(17193); i < chunks.Length; i += BlobReader.ReadInt32(17205)) {
                byte[] chunk = chunks[i];
                // TransformBlock writes its output back over the same chunk; only the hasher's
                // internal state carries the result.
                hasher.TransformBlock(chunk, BlobReader.ReadInt32(17197), chunk.Length, chunk, BlobReader.ReadInt32(17201));
            }
            // hasher.Hash can only be read after TransformFinalBlock has closed the computation.
            hasher.TransformFinalBlock(chunks[BlobReader.ReadInt32(17209)], BlobReader.ReadInt32(17213), BlobReader.ReadInt32(17217));
            result = hasher.Hash;
        }
        else {
            DigestAccumulator accumulator = new DigestAccumulator();
            // The result buffer has a fixed size read from BlobReader, and Finish writes the
            // digest into it.
            result = new byte[BlobReader.ReadInt32(17221)];
            for (int i = BlobReader.ReadInt32(17225); i < chunks.Length; i += BlobReader.ReadInt32(17233)) {
                byte[] chunk = chunks[i];
                accumulator.Update(chunk, BlobReader.ReadInt32(17229), chunk.Length);
            }
            accumulator.Finish(result, BlobReader.ReadInt32(17237));
        }
        return result;
    }

    /// <summary>
    /// Never returns false: a decoding failure is wrapped in an Exception with the FormatException
    /// as inner, and a signature mismatch also throws. SetLicenseData receives the data part only
    /// after the signature matches.
    /// </summary>
    internal static bool VerifyEncryptedPayload(LicenseManager2 manager, byte[] keyParameters) {
        int bitLength = ReadLengthPrefix(keyParameters);
        byte[] decoded = null;
        try {
            // The bit length from keyParameters selects the key text's encoding: one value means
            // Base32 through TextUtil.DecodeBase32, and any other value means Base64.
            if (bitLength == BlobReader.ReadInt32(17241)) {
                decoded = TextUtil.DecodeBase32(manager.LicenseKey);
            }
            else {
                // For keys ending in either suffix, the character before it is looked up in
                // TextUtil.StripChars. Its index must divide evenly by a BlobReader value, or a
                // FormatException is raised and wrapped below.
                if (manager.LicenseKey.EndsWith(StringTable.GetString(24302))) {
                    char last = manager.LicenseKey[manager.LicenseKey.Length - BlobReader.ReadInt32(17245)];
                    int index = TextUtil.StripChars.IndexOf(last);
                    if (index % BlobReader.ReadInt32(17249) != 0) {
                        throw new FormatException();
                    }
                }
                else if (manager.LicenseKey.EndsWith(StringTable.GetString(24017))) {
                    char last = manager.LicenseKey[manager.LicenseKey.Length - BlobReader.ReadInt32(17253)];
                    int index = TextUtil.StripChars.IndexOf(last);
                    if (index % BlobReader.ReadInt32(17257) != 0) {
                        throw new FormatException();
                    }
                }
                decoded = Convert.FromBase64String(manager.LicenseKey);
            }
        }
        catch (FormatException ex) {
            throw new Exception(StringTable.GetString(24307), ex);
        }
        // The signature is the tail of decoded, with bitLength divided by a BlobReader value
        // giving its byte count; everything before it is data.
        int dataLength = decoded.Length - bitLength / BlobReader.ReadInt32(17261);
        byte[] data = new byte[dataLength];
        Buffer.BlockCopy(decoded, BlobReader.ReadInt32(17265), data, BlobReader.ReadInt32(17269), dataLength);
        byte[] signature = new byte[decoded.Length - dataLength];
        Buffer.BlockCopy(decoded, dataLength, signature, BlobReader.ReadInt32(17273), signature.Length);
        bool valid = VerifySignature(data, signature, keyParameters);
        if (valid) {
            manager.SetLicenseData(data);
        }
        else {
            throw new Exception(StringTable.GetString(24521));
        }
        return valid;
    }

    /// <summary>
    /// Decrypts the signature with keyParameters and compares its start with a hash of data.
    /// Shorter keys use FoldHash output, and longer ones use HashBytes with a fixed algorithm.
    /// </summary>
    internal static bool VerifySignature(byte[] data, byte[] signature, byte[] keyParameters) {
        byte[] decrypted = Cipher.Decrypt(signature, keyParameters);
        byte[] hash = null;
        if (ReadLengthPrefix(keyParameters) <= BlobReader.ReadInt32(17277)) {
            hash = FoldHash(data);
        }
        else {
            hash = HashBytes(data, (uint)BlobReader.ReadInt32(17281));
        }
        // Replaces leading zero bytes of the hash with a value derived from their position,
        // stopping at the first nonzero byte; ApplyKeyStream does the same, so both sides agree.
        for (int i = BlobReader.ReadInt32(17285); i < hash.Length; i += BlobReader.ReadInt32(17293)) {
            if (hash[i] != 0) {
                break;
            }
            hash[i] = (byte)(i + BlobReader.ReadInt32(17289));
        }
        // Compares only hash.Length bytes, so extra bytes in the decrypted block are ignored.
        bool valid = TextUtil.RangesEqual(decrypted, BlobReader.ReadInt32(17297), hash, BlobReader.ReadInt32(17301), hash.Length);
        return valid;
    }

    internal static byte[] GenerateRandomBytes(int length) {
        byte[] data = new byte[length];
        RNGCryptoServiceProvider random = new RNGCryptoServiceProvider();
        // GetNonZeroBytes guarantees no byte of the result is zero.
        random.GetNonZeroBytes(data);
        return data;
    }

    /// <summary>
    /// Reads a 16-bit value from keyParameters at a BlobReader offset and scales it; callers use
    /// the result as the key's bit length.
    /// </summary>
    internal static int ReadLengthPrefix(byte[] keyParameters) {
        return BitConverter.ToInt16(keyParameters, BlobReader.ReadInt32(17305)) * BlobReader.ReadInt32(17309);
    }

    internal static string ConcatToBase64(byte[] data, byte[] signature) {
        byte[] combined = new byte[data.Length + signature.Length];
        data.CopyTo(combined, BlobReader.ReadInt32(17313));
        signature.CopyTo(combined, data.Length);
        return Convert.ToBase64String(combined);
    }

    /// <summary>
    /// Joins data and signature the same way as ConcatToBase64, then Base32-encodes the result. It
    /// splits the text into chunks of chunkLength separated by a StringTable string, with
    /// padLastChunk passed through to TextUtil.ChunkWithSeparator.
    /// </summary>
    internal static string ConcatToEncodedString(byte[] data, byte[] signature, int chunkLength, bool padLastChunk) {
        byte[] combined = new byte[data.Length + signature.Length];
        data.CopyTo(combined, BlobReader.ReadInt32(17317));
        signature.CopyTo(combined, data.Length);
        string text = TextUtil.EncodeBase32(combined);
        text = TextUtil.ChunkWithSeparator(text, StringTable.GetString(417), chunkLength, padLastChunk);
        return text;
    }

    /// <summary>
    /// Copies hash bytes at a stride into consecutive positions of a fixed-size array, giving a
    /// shorter hash for keys at or below the length threshold.
    /// </summary>
    private static byte[] FoldHash(byte[] data) {
        byte[] hash = HashBytes(data, (uint)BlobReader.ReadInt32(17321));
        byte[] folded = new byte[BlobReader.ReadInt32(17325)];
        int target = BlobReader.ReadInt32(17329);
        for (int i = BlobReader.ReadInt32(17333); i < hash.Length - BlobReader.ReadInt32(17345); i += BlobReader.ReadInt32(17341)) {
            folded[target] = hash[i];
            target += BlobReader.ReadInt32(17337);
        }
        return folded;
    }

    /// <summary>
    /// Acts as the signing counterpart of VerifySignature: it makes the same hash choice and the
    /// same zero-byte rewrite, then applies Cipher.Encrypt. Decrypting the output is meant to give
    /// back this hash.
    /// </summary>
    internal static byte[] ApplyKeyStream(byte[] keyParameters, byte[] data) {
        byte[] hash = null;
        if (ReadLengthPrefix(keyParameters) <= BlobReader.ReadInt32(17349)) {
            hash = FoldHash(data);
        }
        else {
            hash = HashBytes(data, (uint)BlobReader.ReadInt32(17353));
        }
        for (int i = BlobReader.ReadInt32(17357); i < hash.Length; i += BlobReader.ReadInt32(17365)) {
            if (hash[i] != 0) {
                break;
            }
            hash[i] = (byte)(i + BlobReader.ReadInt32(17361));
        }
        byte[] encrypted = Cipher.Encrypt(hash, keyParameters);
        return encrypted;
    }

    /// <summary>
    /// Passes keyParameters through ByteBlob and returns the bytes it yields.
    /// </summary>
    internal static byte[] NormalizeBytes(byte[] keyParameters) {
        ByteBlob blob = ByteBlob.FromBytes(keyParameters);
        return blob.GetBytes();
    }
}
}
