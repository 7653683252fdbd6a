namespace Arction
{
    /// <summary>
    /// Accessor of an obfuscated string table (the names of the intensity shader's technique and parameters that
    /// the chart sets). The table is not part of the source: S reads every entry as null; the members are the
    /// entries' keys as the chart uses them.
    /// </summary>
    internal static class SH
    {
        internal const int BT = 1;
        internal const int BU = 2;
        internal const int BW = 3;
        internal const int BX = 4;
        internal const int CV = 5;
        internal const int DK = 6;

        internal static string S(int key)
        {
            // The string table is not part of the source.
            return null;
        }
    }
}
