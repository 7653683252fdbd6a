// Written for this build from its callers: a series title's locked place in axis values (SeriesTitle), NaN when
// not locked.
namespace A
{
    internal struct HD
    {
        /// <summary>X value.</summary>
        internal double A;
        /// <summary>Y value.</summary>
        internal double C;

        internal HD(double x, double y)
        {
            A = x;
            C = y;
        }
    }
}
