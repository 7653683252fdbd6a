// Written for this build from its callers: one grid node of an intensity series as its contour tracer (CB) reads
// it (the node's place and value).
using Arction.WinForms.Charting;

namespace A
{
    internal class T
    {
        internal double X;
        internal double Y;
        internal double Value;

        internal T(IntensityPoint point)
        {
            X = point.X;
            Y = point.Y;
            Value = point.Value;
        }
    }
}
