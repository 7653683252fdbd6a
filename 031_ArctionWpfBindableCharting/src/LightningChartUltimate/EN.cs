using System.IO;

namespace Arction.Wpf.BindableCharting
{
    /// <summary>
    /// The string table's data and its decoder are not part of the source: this holds only the member StringTable
    /// calls, and it decodes nothing (returns null).
    /// </summary>
    internal static class EN
    {
        internal static byte[] O(long key, Stream stream)
        {
            // The table is not in the source.
            return null;
        }
    }
}
