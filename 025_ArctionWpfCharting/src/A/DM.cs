// The string table DM reads is not part of the source. This accessor holds only the members its callers
// use; each returns null.
namespace A
{
    /// <summary>
    /// Hidden string table by number. The table is not part of the source: returns null.
    /// </summary>
    internal static class DM
    {
        internal static string C(int id)
        {
            // Hidden-string reader: the table is not part of the source.
            return null;
        }

        internal static string GetString(int id)
        {
            // Hidden-string reader: the table is not part of the source.
            return null;
        }
    }
}
