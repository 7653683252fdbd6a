using Arction.RenderingDefinitions;
using Arction.RenderingEngine;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// The engine calls the chart makes with draw data it keeps as object (written for this build from those
    /// calls): the chart's files keep their draw data untyped, 006's IRenderingEngine takes DrawData; these pass the
    /// object on as DrawData (null when it is none).
    /// </summary>
    internal static class RenderingEngineExtensions
    {
        internal static void DrawWithDrawData(this IRenderingEngine rd, object drawData)
        {
            rd.DrawWithDrawData(drawData as DrawData);
        }

        internal static void DrawWith3DDrawData(this IRenderingEngine rd, object drawData)
        {
            rd.DrawWith3DDrawData(drawData as DrawData);
        }

        internal static void DrawDataAsStencil(this IRenderingEngine rd, object drawData)
        {
            rd.DrawDataAsStencil(drawData as DrawData);
        }

        internal static void ClearDataFromStencil(this IRenderingEngine rd, object drawData)
        {
            rd.ClearDataFromStencil(drawData as DrawData);
        }

        internal static DrawData MakeHighlightedTriangleDrawData(this IRenderingEngine rd, object source, ColorRD colorHighlight, double gradientPositionPercents)
        {
            return rd.MakeHighlightedTriangleDrawData(source as DrawData, colorHighlight, gradientPositionPercents);
        }

        internal static bool IsMouseOverDrawData(this IRenderingEngine rd, object drawData, float x, float y)
        {
            return rd.IsMouseOverDrawData(drawData as DrawData, x, y);
        }

        internal static bool IsMouseOverTriangleDrawData(this IRenderingEngine rd, object drawData, float x, float y, float tolerance, out int triangleHitIndex)
        {
            return rd.IsMouseOverTriangleDrawData(drawData as DrawData, x, y, tolerance, out triangleHitIndex);
        }

        internal static void UpdateIntensityGridPixelTexture(this IRenderingEngine rd, object drawData, out int texture, int cols, int rows)
        {
            rd.UpdateIntensityGridPixelTexture(drawData as DrawData, out texture, cols, rows);
        }

        internal static bool IsDrawDataTooBigForVertexBuffer(this IRenderingEngine rd, object drawData)
        {
            return rd.IsDrawDataTooBigForVertexBuffer(drawData as DrawData);
        }

        internal static bool IsDrawData3DIndexed(this IRenderingEngine rd, object drawData)
        {
            return rd.IsDrawData3DIndexed(drawData as DrawData);
        }

        internal static bool DrawData3DContainsPrimitiveVerticesWithNormals(this IRenderingEngine rd, object drawData)
        {
            return rd.DrawData3DContainsPrimitiveVerticesWithNormals(drawData as DrawData);
        }

        internal static void DeleteRenderingDataAfterX(this IRenderingEngine rd, object drawData, float xLimit)
        {
            rd.DeleteRenderingDataAfterX(drawData as DrawData, xLimit);
        }

        internal static void DeleteRenderingDataBeforeX(this IRenderingEngine rd, object drawData, float xLimit)
        {
            rd.DeleteRenderingDataBeforeX(drawData as DrawData, xLimit);
        }

        internal static bool GetFirstXCoord(this IRenderingEngine rd, object drawData, out float x)
        {
            return rd.GetFirstXCoord(drawData as DrawData, out x);
        }
    }
}
