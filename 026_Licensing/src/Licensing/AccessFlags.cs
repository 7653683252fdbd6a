namespace Licensing
{
	/// <summary>
	/// Written for this build from its callers (the type is not in the source). Checker mask of the licence record; 0 leaves it out of the record.
	/// All values are cast from the constant table; no member is named in the code.
	/// </summary>
	internal enum AccessFlags
	{
	}
}
