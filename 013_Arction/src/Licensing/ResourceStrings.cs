namespace Licensing
{
    /// <summary>
    /// Accessors of the assembly's obfuscated string tables (ResourceStrings and OB). The tables are not part of
    /// the source: every text (dependency-property names, file extensions, thread names, the licence resource name)
    /// reads as null.
    /// </summary>
    internal static class ResourceStrings
    {
        internal static string B(int id)
        {
            return null;
        }
    }

    internal static class OB
    {
        internal static string B(int id)
        {
            return null;
        }
    }
}
