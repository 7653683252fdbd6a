// Written from its callers (012's polar axis colour properties; 025's event marker drawing): the colour conversions
// under their names, and the engine's shape data of a marker symbol.
using MediaColor = System.Windows.Media.Color;

namespace Arction.Wpf.Charting
{
    internal static partial class ExtensionsClass
    {
        internal static MediaColor ToColorForWPF(this System.Drawing.Color color)
        {
            return ConversionRoutines.ToWPFColor(color);
        }

        internal static System.Drawing.Color ToColorForWinforms(this MediaColor color)
        {
            return ConversionRoutines.ToWinFormsColor(color);
        }

        /// <summary>The engine's shape data of a symbol (size, colours, gradient, border, angle) with the shape and
        /// texture given.</summary>
        internal static Arction.RenderingDefinitions.PointShapeData ConstructPointShapeData(global::A.YH symbol, Arction.RenderingDefinitions.Shape shape, int textureId)
        {
            Arction.RenderingDefinitions.PointShapeData data = new Arction.RenderingDefinitions.PointShapeData(shape, symbol.A, symbol.C);
            data.textureID = textureId;
            data.antialiasing = symbol.V;
            data.color1 = symbol.F.ToArgb();
            data.color2 = symbol.H.ToArgb();
            data.color3 = symbol.I.ToArgb();
            data.colorBorder = symbol.O.ToArgb();
            data.colorBitmapTint = symbol.U.ToArgb();
            data.gradientFillPoint = symbol.L;
            data.gradientDirection = symbol.K;
            data.borderWidth = symbol.M;
            data.angle = symbol.J;
            data.bodyThickness = symbol.BB;
            return data;
        }
    }
}
