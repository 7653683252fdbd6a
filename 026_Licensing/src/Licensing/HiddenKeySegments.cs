using System;

namespace Licensing
{
	// Hidden data: LicenseDecoder builds its decryption password from these two hash-named
	// classes. The key material they hold is not part of the source; the accessors return null.

	internal class c95939dcf862ce948b42a7519fcaa2119
	{
		internal static readonly object cacf75c842aee52d911ae8cc55792ae82 = null;

		internal object cc4fdc4c3bca388cb01ef47d7d4de5f8d(IntPtr handle, object selector)
		{
			return null;
		}
	}

	internal class cd1b295e58e1cb6c83bc56f921d087212
	{
		internal static readonly object c45e9a3d2aca437915def4fde055c815f = null;
	}
}
