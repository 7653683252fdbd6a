/// <summary>
/// Assembly header keyword created with a fixed decoded name and no other behaviour.
/// </summary>
sealed class OptionalKeywordGroup : AssemblyHeaderKeyword
{
    public OptionalKeywordGroup()
        : base(DecodeCache.DecodeString(-1542695409)) { }
}
