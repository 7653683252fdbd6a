// Written from its caller (025's overlay label drawing): 025's name of the text placement step (aligned start and alignment).
namespace A
{
    internal static partial class DK
    {
        internal static void F(Arction.Wpf.Charting.SizeFloat size, Arction.Wpf.Charting.PointFloat location, Arction.Wpf.Charting.PointFloat rotationPoint,
            Arction.Wpf.Charting.AlignmentHorizontal horizontal, Arction.Wpf.Charting.AlignmentVertical vertical, double angle, int distance,
            out Arction.Wpf.Charting.PointFloat alignedPosition, out Arction.Wpf.Charting.PointFloat alignment)
        {
            Arction.Wpf.Charting.TextRotationHelper.CalcRotatedTextStartPointAndRotationPoint(size, location, rotationPoint, horizontal, vertical, angle, distance, out alignedPosition, out alignment);
        }
    }
}
