namespace A
{
    /// <summary>
    /// One zoom level of the tile server's metadata document (written for this build from QJ, which reads it): its
    /// number (A), pixel size (C), largest delta value (F) and cell size (H), as the document gives them.
    /// </summary>
    internal class NJ
    {
        internal string A;
        internal string C;
        internal string F;
        internal string H;
    }
}
