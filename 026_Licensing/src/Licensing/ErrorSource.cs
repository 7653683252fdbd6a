namespace Licensing
{
	/// <summary>
	/// Written for this build from its callers (the type is not in the source). The default value
	/// means "not verified yet" (EnsureLoaded verifies only then), so LICENSING_VERIFIED is not 0.
	/// </summary>
	internal enum ErrorSource
	{
		LICENSING_VERIFIED = 1
	}
}
