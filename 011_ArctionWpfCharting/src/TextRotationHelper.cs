// Written from its callers (the overlay labels' drawing of 011 and 025): where a label's text starts in its box and the
// alignment the engine draws it with, through the chart's own Tools2D step (which takes the engine's points).
using RD = Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    internal static class TextRotationHelper
    {
        internal static void CalcRotatedTextStartPointAndRotationPoint(SizeFloat size, PointFloat position, PointFloat origin,
            AlignmentHorizontal horizontal, AlignmentVertical vertical, double angle, int margin,
            out PointFloat alignedPosition, out PointFloat alignment)
        {
            RD.PointFloat aligned, fractions;
            Tools2D.CalculateAlignedPosition(new RD.SizeFloat(size.Width, size.Height), new RD.PointFloat(position.X, position.Y),
                new RD.PointFloat(origin.X, origin.Y), horizontal, vertical, angle, margin, out aligned, out fractions);
            alignedPosition = new PointFloat(aligned.X, aligned.Y);
            alignment = new PointFloat(fractions.X, fractions.Y);
        }
    }
}
