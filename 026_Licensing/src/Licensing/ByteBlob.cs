using System;
using System.Numerics;

namespace Licensing
{
	/// <summary>
	/// Written for this build from its caller (the type is not in the source): an unsigned big
	/// number read from and written to big-endian bytes, so FromBytes(x).GetBytes() drops leading
	/// zero bytes.
	/// </summary>
	internal class ByteBlob
	{
		private readonly BigInteger value;

		private ByteBlob(BigInteger value)
		{
			this.value = value;
		}

		internal static ByteBlob FromBytes(byte[] bigEndian)
		{
			byte[] littleEndian = new byte[bigEndian.Length + 1];
			for (int i = 0; i < bigEndian.Length; i++)
			{
				littleEndian[i] = bigEndian[bigEndian.Length - 1 - i];
			}
			return new ByteBlob(new BigInteger(littleEndian));
		}

		internal byte[] GetBytes()
		{
			byte[] littleEndian = value.ToByteArray();
			int length = littleEndian.Length;
			while (length > 1 && littleEndian[length - 1] == 0)
			{
				length--;
			}
			byte[] bigEndian = new byte[length];
			for (int i = 0; i < length; i++)
			{
				bigEndian[i] = littleEndian[length - 1 - i];
			}
			return bigEndian;
		}
	}
}
