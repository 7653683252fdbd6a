using BRANELOR.Cyrarex.PreKey;

/// <summary>
/// The plain section keyword.
/// </summary>
internal sealed class PlainSection : AssemblyHeaderKeyword
{
    /// <summary>
    /// Initialisation.
    /// </summary>
    public PlainSection()
        : base(DecodeCache.DecodeString(-1542695258))
    {
    }

}
