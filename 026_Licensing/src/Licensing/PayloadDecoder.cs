/*
 * Decodes a byte stream that may be encrypted, compressed, or both. An inverted option byte at the
 * start of the stream chooses the stages. Decryption and inflation write into shared static
 * MemoryStreams, which are reset for each call. DecodeSynchronized takes a lock so that concurrent
 * calls do not mix their contents in those buffers. The result is a new array, made with ToArray
 * or read from the stream after the header.
 */
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Security;
using System.Security.Cryptography;

namespace Licensing
{
    internal struct LocalizedText
    {
        /// <summary>
        /// Loaded once from StringTable when the struct's static members are first used.
        /// </summary>
        internal static readonly string Text = StringTable.GetString(4452);
    }

    internal class PayloadDecoder
    {
        /// <summary>
        /// Lock object that DecodeSynchronized uses to serialize access to the two shared buffers.
        /// </summary>
        private static readonly object syncRoot;
        private static readonly int decryptBufferSize;
        private static readonly int inflateBufferSize;
        private static readonly MemoryStream decryptBuffer;
        private static readonly MemoryStream inflateBuffer;
        private static readonly byte Reserved;

        static PayloadDecoder()
        {
            decryptBuffer = null;
            inflateBuffer = null;
            decryptBufferSize = int.MaxValue;
            inflateBufferSize = int.MinValue;
            decryptBuffer = new MemoryStream(0);
            inflateBuffer = new MemoryStream(0);
            syncRoot = new object();
        }

        public PayloadDecoder()
        {
        }

        private static string GetAssemblyName(Assembly assembly)
        {
            string name = assembly.FullName;
            // Keeps the simple name before the first comma of the full assembly name, or the whole
            // name if it has no comma.
            int commaIndex = name.IndexOf(',');
            if (commaIndex >= 0)
            {
                name = name.Substring(0, commaIndex);
            }
            return name;
        }

        private static byte[] GetPublicKeyToken(Assembly assembly)
        {
            try
            {
                string name = assembly.FullName;
                // Looks for the key in two letter cases, then takes the 16 hex digits after the
                // '=' sign. A value starting with n or N yields null, and any parse failure is
                // caught and also yields null.
                int index = name.IndexOf("PublicKeyToken=");
                if (index < 0)
                {
                    index = name.IndexOf("publickeytoken=");
                }
                if (index < 0)
                {
                    return null;
                }
                index += 15; // pass token '='
                if (name[index] == 'n' || name[index] == 'N')
                {
                    return null; // missing token value
                }
                string tokenText = name.Substring(index, 16);
                long token = long.Parse(tokenText, NumberStyles.HexNumber);
                byte[] tokenBytes = BitConverter.GetBytes(token);
                // BitConverter writes little-endian bytes on a little-endian host, so reversing
                // them restores the order of the hex text; for example, "0011223344556677" becomes
                // 00 11 22 33 44 55 66 77.
                Array.Reverse(tokenBytes);
                return tokenBytes;
            }
            catch { }
            return null;
        }

        #region Compress and decompress data
        internal static byte[] DecodeSynchronized(Stream input)
        {
            byte[] result;
            lock (syncRoot)
            {
                result = DecodeStream(97L, input);
            }
            return result;
        }

        internal static byte[] DecodeWithFallback(long reserved, Stream input)
        {
            try
            {
                // If acquiring the lock raises HostProtectionException, the stream is decoded
                // without the lock.
                return DecodeSynchronized(input);
            }
            catch (HostProtectionException)
            {
                return DecodeStream(97L, input);
            }
        }

        internal static byte[] DecodeStream(long reserved, Stream input)
        {
            Stream source = input;
            MemoryStream output = null;

            // parse options flags
            ushort options = (ushort)input.ReadByte();
            // The first byte is inverted before its bits are tested. For example, 0xF5 inverts to
            // 0x0A, which sets bit 2 (decrypt) and bit 8 (inflate). The next three header bytes
            // are skipped.
            options = (ushort)~options;
            for (int i = 1; i < 4; i++)
            {
                input.ReadByte();
            }
            #region Read encypted flag
            // The DES header after the four option bytes holds an 8-byte IV followed by an 8-byte
            // key.
            if ((options & 2) != 0)
            {
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();

                // read IV (inital vector)
                byte[] iv = new byte[8];
                input.Read(iv, 0, 8);
                des.IV = iv;

                // read key
                byte[] key = new byte[8];
                input.Read(key, 0, 8);
                bool keyIsEmpty = true;
                foreach (byte keyByte in key)
                {
                    if (keyByte != 0)
                    {
                        keyIsEmpty = false;
                        break;
                    }
                }
                // When every key byte is zero, the executing assembly's public key token is used
                // as the key instead.
                if (keyIsEmpty)
                {
                    key = GetPublicKeyToken(Assembly.GetExecutingAssembly());
                }

                des.Key = key;

                #region Uses previously allocated MemoryStream if possible
                if (decryptBuffer == null)
                {
                    if (decryptBufferSize == int.MaxValue)
                    {
                        decryptBuffer.Capacity = (int)input.Length;
                    }
                    else
                    {
                        decryptBuffer.Capacity = decryptBufferSize;
                    }
                }
                // The shared buffer is emptied before each decode, so output from an earlier call
                // is never carried over.
                decryptBuffer.Position = 0;
                decryptBuffer.SetLength(0);
                #endregion Uses previously allocated MemoryStream if possible

                ICryptoTransform decryptor = des.CreateDecryptor();
                int inputBlockSize = decryptor.InputBlockSize;
                byte[] outputBlock = new byte[decryptor.OutputBlockSize];
                byte[] inputBlock = new byte[decryptor.InputBlockSize];

                // decrypt all data
                int position = (int)input.Position;
                // Full blocks are decrypted only while more than one block remains, so the last
                // block always goes through TransformFinalBlock to handle padding. For example,
                // with data from position 20 to length 60, four blocks are processed and the final
                // 8 bytes are passed to TransformFinalBlock.
                while (position + inputBlockSize < input.Length)
                {
                    input.Read(inputBlock, 0, inputBlockSize);
                    int written = decryptor.TransformBlock(inputBlock, 0, inputBlockSize, outputBlock, 0);
                    decryptBuffer.Write(outputBlock, 0, written);
                    position += inputBlockSize;
                }
                input.Read(inputBlock, 0, (int)(input.Length - position));
                byte[] finalBlock = decryptor.TransformFinalBlock(inputBlock, 0, (int)(input.Length - position));
                decryptBuffer.Write(finalBlock, 0, finalBlock.Length);
                source = decryptBuffer;
                source.Position = 0;
                output = decryptBuffer;
            }
            #endregion Read encypted flag

            #region If the stream has been compressed
            // Inflation reads from the decrypted buffer when the decrypt stage ran, and otherwise
            // from the input just after the header.
            if ((options & 8) != 0)
            {

                #region Uses previously allocated MemoryStream if possible
                if (inflateBuffer == null)
                {
                    if (inflateBufferSize == int.MinValue)
                    {
                        inflateBuffer.Capacity = (int)source.Length * 2;
                    }
                    else
                    {
                        inflateBuffer.Capacity = inflateBufferSize;
                    }
                }
                inflateBuffer.Position = 0;
                inflateBuffer.SetLength(0);
                #endregion Uses previously allocated MemoryStream if possible

                DeflateStream inflater;
                int chunkSize, read;
                byte[] chunk;
                inflater = new DeflateStream(source, CompressionMode.Decompress);
                chunkSize = 1000;
                chunk = new byte[chunkSize];
                do
                {
                    read = inflater.Read(chunk, 0, chunkSize);
                    if (read > 0)
                    {
                        inflateBuffer.Write(chunk, 0, read);
                    }
                }
                while (read >= chunkSize);
                output = inflateBuffer;
            }
            #endregion If the stream has been compressed
            // If neither stage ran, the rest of the input after the four-byte header is returned
            // unchanged.
            if (output != null)
            {
                return output.ToArray();
            }
            else
            {
                byte[] remaining = new byte[input.Length - input.Position];
                input.Read(remaining, 0, remaining.Length);
                return remaining;
            }
        }
        #endregion Compress and decompress data
    }
}
