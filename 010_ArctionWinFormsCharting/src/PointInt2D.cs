namespace Arction.WinForms.Charting
{
    /// <summary>
    /// A point in whole screen pixels, as the polygon series titles of another build keep their locked place (written
    /// for this build from that caller).
    /// </summary>
    internal struct PointInt2D
    {
        internal int X;
        internal int Y;

        internal PointInt2D(int x, int y)
        {
            X = x;
            Y = y;
        }
    }
}
