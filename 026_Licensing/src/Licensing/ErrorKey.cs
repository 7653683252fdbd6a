using System;

namespace Licensing
{
	/// <summary>
	/// Written for this build from its callers (the type is not in the source). One bit per
	/// failure, so LastError can carry several; DescribeState walks the bits by doubling. None and
	/// NONE are the same empty value under the two names the callers use. The bit values of the
	/// original are not known; these are distinct powers of two in the order of first use.
	/// </summary>
	[Flags]
	internal enum ErrorKey
	{
		None = 0,
		NONE = 0,
		Activation = 1,
		VerificationFailed = 2,
		Offline = 4,
		Internet = 8,
		Validation = 16,
		Refresh = 32,
		Trial = 64,
		GET_LICENSING_VERSION = 128,
		GET_BOOL_VALUE = 256,
		GET_HUMANREADABLECONFIG = 512,
		GET_REGISTRY_PROTECTED = 1024,
		GET_REGISTRY = 2048,
		GET_TRIAL_FLAG = 4096,
		GET_ACTIVE_FLAG = 8192,
		LICENSING_INIT = 16384
	}
}
