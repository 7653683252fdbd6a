using System;

namespace Licensing
{
	/// <summary>
	/// Written for this build from its callers (the type is not in the source). Bits of the
	/// licence record's Flags word; the callers test and set them one at a time. The bit positions
	/// of the original record format are not known; these are distinct powers of two.
	/// </summary>
	[Flags]
	internal enum ActivationFlags
	{
		Activated = 1,
		OnlineCheck = 2,
		SeatCheck = 4,
		DeviceCheck = 8,
		HasActivationCode = 16
	}
}
