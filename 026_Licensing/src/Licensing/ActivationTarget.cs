namespace Licensing
{
	/// <summary>
	/// Written for this build from its callers (the type is not in the source). The other targets
	/// are cast from the constant table; only this one is named in the code.
	/// </summary>
	internal enum ActivationTarget
	{
		CustomLocation
	}
}
