/// <summary>
/// Accessor of the program's obfuscated string table. The table is not part of the source, so
/// every text read through it is null.
/// </summary>
internal static class DecodeCache
{
    internal static string DecodeString(int id)
    {
        return null;
    }
}
