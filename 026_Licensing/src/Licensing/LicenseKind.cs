namespace Licensing
{
	/// <summary>
	/// Written for this build from its callers (the type is not in the source). Where a LicenseManager2 keeps its key (file, registry, resource or isolated storage); 0 is none.
	/// All values are cast from the constant table; no member is named in the code.
	/// </summary>
	internal enum LicenseKind
	{
	}
}
