namespace Licensing
{
	/// <summary>
	/// Written for this build (the type is not in the source). LicenseManager2 declares two
	/// fields of this type and never uses them, so the type has no members.
	/// </summary>
	internal class ExpiryInfo
	{
	}
}
