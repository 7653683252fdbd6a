namespace Licensing
{
	/// <summary>
	/// Written for this build from its callers (the type is not in the source). Mask of the assembly identity parts LicenseManager2 records and compares.
	/// All values are cast from the constant table; no member is named in the code.
	/// </summary>
	internal enum ClientKey
	{
	}
}
