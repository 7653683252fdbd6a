namespace A
{
    /// <summary>
    /// A point in axis values (written for this build from its uses): X (A) and Y (C). A series title keeps its
    /// locked position in it, so that it follows the data when the axes scroll or zoom.
    /// </summary>
    internal struct HD
    {
        internal double A;
        internal double C;

        internal HD(double x, double y)
        {
            A = x;
            C = y;
        }
    }
}
