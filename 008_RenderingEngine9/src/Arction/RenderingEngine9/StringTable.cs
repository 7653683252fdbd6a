namespace Arction.RenderingEngine9 {
    /// <summary>
    /// Values are fetched once, when the class is first used.
    /// </summary>
    static class StringTable {
        internal static string value1 = dyhxh.xrjrf(6220);
        internal static string value2 = dyhxh.xrjrf(6256);
        internal static string value3 = dyhxh.xrjrf(6289);
        internal static string value4 = dyhxh.xrjrf(6339);

        /// <summary>
        /// Reads the engine's obfuscated string table (effect names, parameter names, messages). The table is not
        /// part of the source, so every text read through it is null.
        /// </summary>
        internal static string Get(int id)
        {
            // Hidden string table: the table is not part of the source.
            return null;
        }
    }
}
