// Written for this build from its callers (the 3D point line series and the 3D rectangle): their engine calls with the
// chart's colours, image and bitmap layout, handed to 006's engine in its types.
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using SharpDX;

namespace Arction.WinForms.Charting
{
    internal static partial class RenderingEngineExtensions
    {
        private static ColorRD[] ToColorsRD(System.Drawing.Color[] colors)
        {
            if (colors == null)
                return null;
            ColorRD[] result = new ColorRD[colors.Length];
            for (int i = 0; i < colors.Length; i++)
                result[i] = colors[i];
            return result;
        }

        internal static DrawData MakePointDrawData3D(this IRenderingEngine rd, PointFloat3DWithIndex[] coordsW, System.Drawing.Color[] colors, int count)
        {
            return rd.MakePointDrawData3D(coordsW, ToColorsRD(colors), count);
        }

        internal static void MakePointDrawData3D(this IRenderingEngine rd, ref object drawData, Vector3[] coordsW, int[] colors, Vector2[] sizes2D,
            Vector3[] sizes3D, PointShapeData psd, bool useGeometryShader)
        {
            DrawData data = drawData as DrawData;
            rd.MakePointDrawData3D(ref data, coordsW, colors, sizes2D, sizes3D, psd, useGeometryShader);
            drawData = data;
        }

        internal static void MakeRectangleDrawData3D(this IRenderingEngine rd, double width, double height, int imageAlpha, bool useImage,
            global::Arction.WinForms.Charting.BitmapFillLayout fillLayout, int imageWidth, int imageHeight, Image image, int tileCountWidth, int tileCountHeight,
            RenderingEngineBase.Material material, Vector3 cameraLocation, ref int texture, ref DrawData drawData)
        {
            IBitmapData bitmap = image != null ? new BitmapDataWinForms(image) : null;
            rd.MakeRectangleDrawData3D(width, height, imageAlpha, useImage, (global::Arction.RenderingDefinitions.BitmapFillLayout)(int)fillLayout, imageWidth,
                imageHeight, bitmap, tileCountWidth, tileCountHeight, material, cameraLocation, ref texture, ref drawData);
        }
    }
}
