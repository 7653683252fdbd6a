// Written from its callers (ViewXY's intensity rendering points pass one grid coordinate and read the image
// point's X or Y; the grid's inversion and transposition are applied by the caller through the axes' directions
// and the data order, so the coordinate is the point's X and Y).
namespace Arction.Wpf.Charting
{
    internal static partial class ChartTools
    {
        internal static PointImg CalcPointImg(double value, bool invert, bool transposeGrid)
        {
            PointImg point;
            point.X = value;
            point.Y = value;
            return point;
        }
    }
}
