namespace Licensing
{
	/// <summary>
	/// Written for this build from its callers (the type is not in the source). The state LicenseManager2 hands its polling thread.
	/// All values are cast from the constant table; no member is named in the code.
	/// </summary>
	internal enum PollState
	{
	}
}
