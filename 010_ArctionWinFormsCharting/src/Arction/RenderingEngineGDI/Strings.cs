namespace Arction.RenderingEngineGDI
{
    /// <summary>
    /// Accessor of the GDI engine's obfuscated string table. The table is not part of the source: every text
    /// (exception messages) reads as null.
    /// </summary>
    internal static class Strings
    {
        internal static string Get(int id)
        {
            // The string table is not part of the source.
            return null;
        }
    }
}
