// 012's tile layer takes the name of its placeholder image resource from a string table (BLOB.EED.NFB) that is not
// part of the source. The accessor holds only the member its caller uses and returns null.
namespace Arction.Wpf.Charting
{
    internal static class BLOB
    {
        internal static class EED
        {
            internal static string NFB(int id)
            {
                // The string table is not part of the source.
                return null;
            }
        }
    }
}
