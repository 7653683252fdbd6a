namespace Licensing
{
	/// <summary>
	/// Written for this build from its callers (the type is not in the source). Success is 0:
	/// the license manager treats a zero status as success and any other as a failure to show.
	/// </summary>
	internal enum ActivationStatus
	{
		Success = 0,
		Unknown,
		ConnectionFailed,
		InvalidKey,
		KeyNotFound,
		ServerError,
		ResponseError,
		ActivationLimitReached,
		NotLicensed,
		Expired,
		Outdated,
		VersionTooNew
	}
}
