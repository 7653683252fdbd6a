namespace Arction.RenderingEngine9
{
    /// <summary>
    /// Accessor of the engine's encoded strings (shader macro names and values). The table is not part of the
    /// source, so every text read through it is null.
    /// </summary>
    internal static class EncodedStrings
    {
        internal static string Get(int id)
        {
            // Hidden string table: the table is not part of the source.
            return null;
        }
    }
}
