namespace Licensing
{
	/// <summary>
	/// Written for this build from its callers (the type is not in the source). Which page ActivationForm starts on; the default value starts on the main menu.
	/// All values are cast from the constant table; no member is named in the code.
	/// </summary>
	internal enum ValidationOptions
	{
	}
}
