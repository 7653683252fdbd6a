namespace A
{
    /// <summary>
    /// One settlement entry of the tile server's metadata document (written for this build from QJ, which reads
    /// it): the cell it belongs to (A), its level ids (C) and the zoom levels F..H it applies to (the document's
    /// west and east attributes).
    /// </summary>
    internal class PJ
    {
        internal string A;
        internal string C;
        internal float F;
        internal float H;
    }
}
