namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Accessor of the assembly's obfuscated string table. The table is not part of the source: every text
    /// (exception messages, effect technique and parameter names) reads as null.
    /// </summary>
    internal static class StringResources
    {
        internal static string Get(int id)
        {
            // The string table is not part of the source.
            return null;
        }
    }
}
