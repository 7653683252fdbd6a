namespace Licensing
{
	/// <summary>
	/// Written for this build from its callers (the type is not in the source): handler of
	/// LicenseManager2.StatusChanged, raised for each web request before it is sent.
	/// </summary>
	internal delegate void ProtectedData(object sender, WebRequestEventArgs e);
}
