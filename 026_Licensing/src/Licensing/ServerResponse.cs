namespace Licensing
{
	/// <summary>
	/// Written for this build from its callers (the type is not in the source): the outcome of
	/// LicenseManager2.Fetch.
	/// </summary>
	internal enum ServerResponse
	{
		Success,
		Failed
	}
}
