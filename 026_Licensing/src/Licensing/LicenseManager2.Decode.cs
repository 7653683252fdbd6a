/*
 * Turns the loaded state into a code string with temporarily adjusted flags and the hash bytes, or
 * returns the stored activation code or an empty string.
 */
using System;

namespace Licensing
{
	internal partial class LicenseManager2
	{
		public string Decode()
		{
			bool q = EnsureLoaded();
			try
			{
				if (((int)Flags & BlobReader.ReadInt32(13344)) != BlobReader.ReadInt32(13348))
					return ActivationCodeValue;

				ActivationFlags o = Flags;
				// The finally restores the original flags, so the masked value never outlives this
				// call.
				try
				{
					if (HashBytes != null)
					{
						Flags = (ActivationFlags)((int)Flags & BlobReader.ReadInt32(13352));
						Flags = (ActivationFlags)((int)Flags | BlobReader.ReadInt32(13356));

						byte[] d = ToBlob();
						byte[] m = BitConverter.GetBytes((int)Flags);
						// Overwrites four bytes of the serialized blob with the adjusted flags.
						m.CopyTo(d, BlobReader.ReadInt32(13360));

						return CryptoUtil.ReadLengthPrefix(KeyData) == BlobReader.ReadInt32(13364) ? CryptoUtil.ConcatToEncodedString(d, HashBytes, BlobReader.ReadInt32(13368), BlobReader.ReadInt32(13372) != 0) : CryptoUtil.ConcatToBase64(d, HashBytes);
					}
				}
				finally
				{
					Flags = o;
				}
			}
			catch { }

			// Reached when HashBytes is null or any step throws, because the catch discards every
			// exception.
			return string.Empty;
		}
	}
}
