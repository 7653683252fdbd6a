// Written from its callers (012's surface series): a point of the grid the contour lines are traced on: position
// (X, Y) and value.
namespace A
{
    internal class PJ
    {
        internal double X;
        internal double Y;
        internal double Value;

        internal PJ(double x, double y, double value)
        {
            X = x;
            Y = y;
            Value = value;
        }

        // 012's intensity series: a grid point from a data point.
        internal PJ(Arction.Wpf.Charting.IntensityPoint point)
            : this(point.X, point.Y, point.Value)
        {
        }
    }
}
