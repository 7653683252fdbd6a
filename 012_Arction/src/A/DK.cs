// The string table DK reads is not part of the source. This accessor holds only the member its callers
// use; it returns null.
namespace A
{
    /// <summary>
    /// Hidden string table by number. The table is not part of the source: returns null.
    /// </summary>
    internal static partial class DK
    {
        internal static string B(int id)
        {
            // Hidden-string reader: the table is not part of the source.
            return null;
        }
    }
}
