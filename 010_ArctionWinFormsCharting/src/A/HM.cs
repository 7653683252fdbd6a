namespace A
{
    /// <summary>
    /// Accessor of the assembly's obfuscated string table. The table is not part of the source: every text
    /// (messages, property-bag keys, XML element names, file patterns, label formats, resource names) reads as null.
    /// </summary>
    internal static class HM
    {
        internal static string C(int id)
        {
            // The string table is not part of the source.
            return null;
        }
    }
}
