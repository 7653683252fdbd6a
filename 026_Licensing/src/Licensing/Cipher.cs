using System;
using System.Numerics;
using System.Security.Cryptography;

namespace Licensing
{
	/// <summary>
	/// Written for this build from its callers (the type is not in the source): the RSA public-key
	/// operation with the licence's key parameters. CryptoUtil reads the key size as a 16-bit
	/// value inside those bytes, which is the bit length field of a CryptoAPI public key blob, so
	/// the key is read as one. Encrypt splits the data into blocks one byte shorter than the
	/// modulus; Decrypt reads modulus-sized blocks back. Signatures made with the private key come
	/// out of Decrypt as the signed bytes; nothing here can make a signature.
	/// </summary>
	internal static class Cipher
	{
		internal static byte[] Encrypt(byte[] data, byte[] keyParameters)
		{
			return Transform(data, keyParameters, true);
		}

		internal static byte[] Decrypt(byte[] data, byte[] keyParameters)
		{
			return Transform(data, keyParameters, false);
		}

		private static byte[] Transform(byte[] data, byte[] keyParameters, bool encrypt)
		{
			RSAParameters key;
			using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
			{
				rsa.ImportCspBlob(keyParameters);
				key = rsa.ExportParameters(false);
			}
			BigInteger modulus = ToNumber(key.Modulus, 0, key.Modulus.Length);
			BigInteger exponent = ToNumber(key.Exponent, 0, key.Exponent.Length);
			int size = key.Modulus.Length;
			int inBlock = encrypt ? size - 1 : size;
			int outBlock = encrypt ? size : size - 1;
			int blocks = (data.Length + inBlock - 1) / inBlock;
			byte[] result = new byte[blocks * outBlock];
			for (int i = 0; i < blocks; i++)
			{
				int count = Math.Min(inBlock, data.Length - i * inBlock);
				BigInteger block = BigInteger.ModPow(ToNumber(data, i * inBlock, count), exponent, modulus);
				byte[] bytes = block.ToByteArray();
				// Little-endian bytes of the block go right-aligned into the big-endian output.
				for (int j = 0; j < bytes.Length && j < outBlock; j++)
				{
					result[(i + 1) * outBlock - 1 - j] = bytes[j];
				}
			}
			return result;
		}

		private static BigInteger ToNumber(byte[] bigEndian, int offset, int count)
		{
			byte[] littleEndian = new byte[count + 1];
			for (int i = 0; i < count; i++)
			{
				littleEndian[i] = bigEndian[offset + count - 1 - i];
			}
			return new BigInteger(littleEndian);
		}
	}
}
