// Written from its callers (the Smith grid's spokes, A.EL, test their points against a GDI rectangle).
namespace A
{
    internal static class PointFloatGdi
    {
        internal static System.Drawing.PointF ToPointF(this Arction.RenderingDefinitions.PointFloat point)
        {
            return new System.Drawing.PointF(point.X, point.Y);
        }
    }
}
