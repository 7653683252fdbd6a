namespace A
{
    /// <summary>
    /// Accessor of the obfuscated string table that the classes taken from 004 read. The table is not part of the
    /// source: every text reads as null.
    /// </summary>
    internal static class TI
    {
        internal static string B(int id)
        {
            // The string table is not part of the source.
            return null;
        }
    }
}
