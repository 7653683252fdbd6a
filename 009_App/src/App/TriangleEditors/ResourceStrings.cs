namespace App.TriangleEditors
{
    /// <summary>
    /// Accessor of the assembly's obfuscated string table. The table is not part of the source: every text
    /// (control names, fonts, labels, the licence message) reads as null.
    /// </summary>
    internal static class ResourceStrings
    {
        internal static string B(int id)
        {
            return null;
        }

        internal static string GetString(int id)
        {
            return null;
        }
    }
}
