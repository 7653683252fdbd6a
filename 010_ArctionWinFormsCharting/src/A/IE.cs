using System.Drawing;
using Arction.WinForms.Charting;

namespace A
{
    /// <summary>
    /// The look of a point shape as the drawing code takes it from a PointShapeStyle (written for this build from
    /// its uses; ExtensionsClass.FillShapeInfo fills it): width (A) and height (C), colours 1 to 3 (F, H, I), the
    /// border colour (O) and width (M), the angle (J), the body thickness (BB), the gradient (K, L), the shape
    /// (P), the bitmap (Q), its alpha level (T), tint (U) and size (CB, DB), whether the image's own size is used
    /// (V) and antialiasing (AB).
    /// </summary>
    internal class IE
    {
        internal float A;
        internal float C;
        internal Color F;
        internal Color H;
        internal Color I;
        internal float J;
        internal Direction K;
        internal Arction.RenderingDefinitions.GradientFillPoint L;
        internal float M;
        internal Color O;
        internal Arction.RenderingDefinitions.Shape P;
        internal Image Q;
        internal byte T;
        internal Color U;
        internal bool V;
        internal bool AB;
        internal float BB;
        internal int CB;
        internal int DB;

        /// <summary>The shape data for the engine, with the given shape and texture.</summary>
        internal Arction.RenderingDefinitions.PointShapeData XC(Arction.RenderingDefinitions.Shape shape, int textureId)
        {
            return this.ToPointShapeData(shape, textureId);
        }
    }
}
