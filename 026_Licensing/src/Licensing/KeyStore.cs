namespace Licensing
{
	/// <summary>
	/// Written for this build from its caller (the type is not in the source): handler of
	/// LicenseManager2.Processing, asked to verify one activation chain entry.
	/// </summary>
	internal delegate void KeyStore(object sender, DataReceivedEventArgs e);
}
