namespace A
{
    /// <summary>
    /// A point in pixels (written for this build from its uses: the series title's absolute point, which nothing in
    /// this build reads, and a title's text draw item handed to the automatic title placement with its place):
    /// X (A) and Y (C), and the draw item (J).
    /// </summary>
    internal struct DG
    {
        internal float A;
        internal float C;
        internal Arction.RenderingDefinitions.BatchTextDrawItem J;

        internal DG(Arction.RenderingDefinitions.BatchTextDrawItem item)
        {
            J = item;
            A = item != null ? item.m_pnLocation.X : 0f;
            C = item != null ? item.m_pnLocation.Y : 0f;
        }
    }
}
