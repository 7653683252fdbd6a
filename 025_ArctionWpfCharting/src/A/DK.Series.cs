// Written from its callers (025's point-line drawing, LightningChartUltimate.PointLineAndStockDrawData): the copies of a line's points and
// point colours handed to the engine for wide lines (the same class name as 012's string table accessor).
namespace A
{
    internal static partial class DK
    {
        internal static Arction.RenderingDefinitions.PointFloat[] M(Arction.RenderingDefinitions.PointFloat[] points)
        {
            return points == null ? null : (Arction.RenderingDefinitions.PointFloat[])points.Clone();
        }

        internal static int[] P(int[] indexes)
        {
            return indexes == null ? null : (int[])indexes.Clone();
        }
    }
}
