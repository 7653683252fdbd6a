using System.IO;

namespace A
{
    /// <summary>
    /// Reader of the string table resource that StringTable unpacks. The table is not part of the source:
    /// there is no data to read, so it returns null.
    /// </summary>
    internal static class GM
    {
        internal static byte[] O(long key, Stream stream)
        {
            // The string table resource is not part of the source.
            return null;
        }
    }
}
