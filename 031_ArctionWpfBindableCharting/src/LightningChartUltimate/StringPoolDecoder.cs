using System.IO;

namespace Arction.Wpf.BindableCharting
{
    /// <summary>
    /// The string pool's table and its decoder are not part of the source: this holds only the member StringPool
    /// calls, and it decodes nothing.
    /// </summary>
    internal static class StringPoolDecoder
    {
        internal static byte[] Decode(long key, Stream stream)
        {
            // The table is not in the source.
            return null;
        }
    }
}
