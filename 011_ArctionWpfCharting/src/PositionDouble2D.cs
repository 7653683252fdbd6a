// Written from its callers (AxisX's sweep slices, SeriesEventMarker's drag): a pair of double values held by
// reference (null: none).
namespace Arction.Wpf.Charting
{
    internal class PositionDouble2D
    {
        internal double X;
        internal double Y;

        internal PositionDouble2D(double x, double y)
        {
            X = x;
            Y = y;
        }
    }
}
