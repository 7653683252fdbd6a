/// <summary>
/// Accessor of the engine's obfuscated string table. The table is not part of the source, so every text read
/// through it is null.
/// </summary>
internal static class dyhxh
{
    internal static string xrjrf(int id)
    {
        // Hidden string table: the table is not part of the source.
        return null;
    }
}
