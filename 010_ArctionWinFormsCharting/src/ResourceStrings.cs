namespace Arction
{
    /// <summary>
    /// Accessor of the assembly's obfuscated string table. The table is not part of the source: every text
    /// (exception messages) reads as null.
    /// </summary>
    internal static class ResourceStrings
    {
        internal static string Get(int id)
        {
            // The string table is not part of the source.
            return null;
        }
    }
}
