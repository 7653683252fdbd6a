using System;
using System.Security.Cryptography;

namespace Licensing
{
	/// <summary>
	/// Written for this build from its caller (the type is not in the source): the incremental
	/// digest CryptoUtil.HashChunks uses when the algorithm is not SHA-1. VerifyPayload compares 16
	/// bytes taken from every second byte of this digest, so it is a 32-byte SHA-256.
	/// </summary>
	internal class DigestAccumulator
	{
		private readonly SHA256 sha = SHA256.Create();

		internal void Update(byte[] data, int offset, int count)
		{
			sha.TransformBlock(data, offset, count, null, 0);
		}

		internal void Finish(byte[] result, int offset)
		{
			sha.TransformFinalBlock(new byte[0], 0, 0);
			byte[] hash = sha.Hash;
			Buffer.BlockCopy(hash, 0, result, offset, Math.Min(hash.Length, result.Length - offset));
		}
	}
}
