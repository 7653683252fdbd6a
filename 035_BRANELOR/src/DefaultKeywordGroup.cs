/// <summary>
/// Assembly header keyword created with a fixed decoded name and no other behaviour.
/// </summary>
sealed class DefaultKeywordGroup : AssemblyHeaderKeyword
{
    public DefaultKeywordGroup()
        : base(DecodeCache.DecodeString(-1542700832)) { }
}
