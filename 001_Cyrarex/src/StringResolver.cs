/// <summary>
/// Accessor of the program's obfuscated string table. The table itself is not part of the source,
/// so no text can be read from it: every call returns null.
/// </summary>
internal static class StringResolver
{
    public static string ResolveString(int id)
    {
        return null;
    }
}
