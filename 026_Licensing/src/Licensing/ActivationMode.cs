namespace Licensing
{
	/// <summary>
	/// Written for this build from its callers (the type is not in the source). Values come from
	/// the packed result of ActivationWorker; 0 means the action ran, any other value names the
	/// error ShowErrorResult reports.
	/// </summary>
	internal enum ActivationMode
	{
	}
}
