namespace Licensing
{
	/// <summary>
	/// Written for this build from its callers (the type is not in the source). How SystemProfile.RecordEntry records an entry; 0 records an instant entry.
	/// All values are cast from the constant table; no member is named in the code.
	/// </summary>
	internal enum EntryMode
	{
	}
}
