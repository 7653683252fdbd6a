namespace Licensing
{
	/// <summary>
	/// Written for this build from its caller (the type is not in the source): handler of
	/// LicenseManager2.Generating, which may supply the machine id bytes.
	/// </summary>
	internal delegate void LicenseClient(object sender, LicenseDataEventArgs e);
}
