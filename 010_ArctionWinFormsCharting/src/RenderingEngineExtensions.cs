using Arction.RenderingDefinitions;
using Arction.RenderingEngine;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// The engine calls the chart makes with draw data it keeps as object (written for this build from those
    /// calls): the chart's files keep their draw data untyped, 006's IRenderingEngine takes DrawData; these pass the
    /// object on as DrawData (null when it is none).
    /// </summary>
    internal static partial class RenderingEngineExtensions
    {
        /// <summary>A render texture of the given size for a persistent layer (a device stand-in without texture,
        /// see Views/ViewXY/Direct3D9Init.cs).</summary>
        internal static Arction.WinForms.Charting.Views.ViewXY.RenderTexture CreateTextureParams(this IRenderingEngine rd, int width, int height)
        {
            // 006's engine makes no render textures for the chart: the layer's image holds none (see Direct3D9Init.cs).
            return new Arction.WinForms.Charting.Views.ViewXY.RenderTexture();
        }

        /// <summary>The intensity series' draw data call with its own argument list: the vertex columns and rows
        /// and the vertex and triangle counts go to 006's call (the cell counts are not needed there), the draw data
        /// come back untyped.</summary>
        internal static void MakeIntensityDrawData(this IRenderingEngine rd, double xAxisMin, double xAxisMax, bool xAxisReversed, int sweepPageIndex,
            float graphSegmentTop, float graphSegmentHeight, int vertexColumns, int vertexRows, out object intensity, out object cross, out object nodes,
            int cellColumns, int cellRows, int vertexCount, int triangleCount, out int vertexStrideSize, bool mouseInteraction,
            IntensitySeriesOptimization optimization, IntensityFillStyle fillStyle, ContourLineTypeXY contourLineType, SurfaceWireframeType wireframeType,
            bool columnFirst, bool useCrossTriangulating, bool showNodes, int toneColor, IntensityRenderingPoint[][] renderingPoints,
            ref object vbStaticSurface0, ref object ibStaticSurface0, ref object vbStaticSurface1, ref object ibStaticSurface1,
            ref object ibStaticSurfaceCross0, ref object ibStaticSurfaceCross1, ref int staticSurfaceDrawDataType, ref bool intensityGridIsTooBig)
        {
            DrawData ddIntensity, ddCross, ddNodes;
            rd.MakeIntensityDrawData(xAxisMin, xAxisMax, xAxisReversed, sweepPageIndex, graphSegmentTop, graphSegmentHeight, vertexColumns, vertexRows,
                out ddIntensity, out ddCross, out ddNodes, vertexCount, triangleCount, out vertexStrideSize, mouseInteraction, optimization, fillStyle,
                (Arction.RenderingDefinitions.ContourLineTypeXY)(int)contourLineType, wireframeType, columnFirst, useCrossTriangulating, showNodes, toneColor,
                renderingPoints, ref vbStaticSurface0, ref ibStaticSurface0, ref vbStaticSurface1, ref ibStaticSurface1, ref ibStaticSurfaceCross0,
                ref ibStaticSurfaceCross1, ref staticSurfaceDrawDataType, ref intensityGridIsTooBig);
            intensity = ddIntensity;
            cross = ddCross;
            nodes = ddNodes;
        }

        /// <summary>The automatically placed titles (and their shadow copies) drawn as a text batch at their centres.</summary>
        internal static void AppendRectData(this IRenderingEngine rd, System.Collections.Generic.List<Arction.WinForms.Charting.Views.ViewXY.SWINonMovableRectangleData> titles)
        {
            if (titles == null || titles.Count == 0)
                return;
            System.Collections.Generic.List<BatchTextDrawItem> items = new System.Collections.Generic.List<BatchTextDrawItem>(titles.Count);
            foreach (Arction.WinForms.Charting.Views.ViewXY.SWINonMovableRectangleData title in titles)
            {
                if (title == null || string.IsNullOrEmpty(title.m_titleText) || title.m_titleFont == null)
                    continue;
                RectangleRD measured = new RectangleRD(0, 0, title.m_size.Width, title.m_size.Height);
                items.Add(new BatchTextDrawItem(title.m_item, title.m_title, title.m_titleText, title.m_pointCenterCoords, title.m_titleFont,
                    title.m_titleColor, Alignment.Center, Alignment.Center, title.m_rotationAngleDegrees, ref measured));
            }
            if (items.Count > 0)
                rd.DrawRotatedStringBatch(items, false);
        }

        /// <summary>The outline of a rectangle in the border colour (the title placement's candidate places, CreateRectangle)
        /// and its drawing (DrawRectangle, the draw data released after it).</summary>
        internal static DrawData CreateRectangle(this IRenderingEngine rd, System.Drawing.RectangleF rect, double angle, System.Drawing.Color fillColor, System.Drawing.Color borderColor)
        {
            return rd.MakeBorderRectDrawData(rect, false, 1f, LinePattern.Solid, 1, LineAntialias.Normal, borderColor.ToArgb(), LineJointMitering.Miter);
        }

        internal static void DrawRectangle(this IRenderingEngine rd, DrawData rectangle)
        {
            rd.DrawWithDrawData(rectangle);
            DrawData.DisposeAndNull(ref rectangle);
        }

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

        /// <summary>Line draw data of a line style (the name the stock series taken from 004 calls it by).</summary>
        internal static DrawData BG(this IRenderingEngine rd, PointFloat[] points, bool separateLines, LineStyle style, bool allowEndJoint, bool forceBeginJoint)
        {
            return rd.MakeLineDrawData(points, separateLines, style.m_fWidth, style.m_enumPattern, style.m_iPatternScale, style.m_enumAntiAliasing, style.m_color.ToArgb(), (LineJointMitering)(int)style.KO, allowEndJoint, forceBeginJoint);
        }

        /// <summary>Candle body draw data (the stock series' name for MakeRectangleDrawData).</summary>
        internal static DrawData CG(this IRenderingEngine rd, StockSeriesPointCoordinates[] points, ColorRD fillUp, ColorRD fillUpGradient, ColorRD fillDown, ColorRD fillDownGradient, GradientFill gradientUp, GradientFill gradientDown)
        {
            return rd.MakeRectangleDrawData(points, fillUp, fillUpGradient, fillDown, fillDownGradient, gradientUp, gradientDown);
        }

        /// <summary>Draw data combined into one (the stock series' name).</summary>
        internal static DrawData WH(this IRenderingEngine rd, System.Collections.Generic.List<DrawData> items)
        {
            return rd.CombineDrawData(items, false, true);
        }

        /// <summary>Draw data combined and shifted in X (the stock series' name).</summary>
        internal static DrawData XH(this IRenderingEngine rd, System.Collections.Generic.List<DrawData> items, float shiftX)
        {
            return rd.ShiftDataX(items, shiftX);
        }
    }
}
