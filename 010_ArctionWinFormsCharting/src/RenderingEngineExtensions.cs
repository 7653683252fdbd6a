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
