namespace Licensing
{
	/// <summary>
	/// Written for this build from its caller (the type is not in the source): which out value of
	/// TextUtil.SplitOnChar gets the whole text when there is nothing to split.
	/// </summary>
	internal enum SplitSide
	{
		Key,
		Value
	}
}
