/// <summary>
/// Assembly header keyword created with a fixed decoded name and no other behaviour.
/// </summary>
sealed class ExtraKeywordGroup : AssemblyHeaderKeyword
{
    public ExtraKeywordGroup()
        : base(DecodeCache.DecodeString(-1542699025)) { }
}
