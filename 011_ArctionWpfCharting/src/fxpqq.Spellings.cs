// Written from the callers in the chart's GDI paint path: the names those files give fxpqq's clip, stencil and drawing
// calls (the renderer's own methods are the qpn* ones in fxpqq.cs).
using System.Collections.Generic;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using PFL = Arction.RenderingDefinitions.PointFloat;
using RCT = Arction.RenderingDefinitions.RectangleRD;

namespace Arction.Wpf.Charting
{
    partial class fxpqq
    {
        /// <summary>What this renderer draws to (the chart reads it as wtenw).</summary>
        internal fxpqm Settings
        {
            get { return m_settings; }
        }

        #region Clip rectangle

        internal void SetClip(RCT rect) { qpnif(rect); }
        internal void SetClipRect(RCT rect) { qpnif(rect); }
        internal void SetClipRectangle(RCT rect) { qpnif(rect); }
        internal void SetClipping(RCT rect) { qpnif(rect); }
        internal RCT GetClip() { return qpnie(); }
        internal RCT GetClipRectangle() { return qpnie(); }

        /// <summary>Back to the clip rectangle alone (the path clips end).</summary>
        internal void SetClippingIdentity() { qpnho(); }

        #endregion

        #region Clip paths (the engine's stencil)

        internal void BeginClipPath() { qpnhl(); }
        internal void BeginMask() { qpnhl(); }
        internal void ResetClipRegion() { qpnhl(); }
        internal void AddClipPath(fxpqn item) { qpnhk(item); }
        internal void AddClipGeometry(fxpqn item) { qpnhk(item); }
        internal void DrawDataAsStencil(fxpqn item) { qpnhi(item); }
        internal void DrawFillRect(RCT rect) { qpnhj(rect); }
        internal void ExcludeClipPath(fxpqn item) { qpnhn(item); }
        internal void ExcludeClipGeometry(fxpqn item) { qpnhn(item); }
        internal void SubtractFromMask(fxpqn item) { qpnhn(item); }
        internal void ClearDataFromStencil(fxpqn item) { qpnhn(item); }
        internal void ClearStencil(ColorRD clearColor) { qpnjd(clearColor); }
        internal void ApplyClipRegion() { qpnhm(); }
        internal void EndClipPath() { qpnhm(); }
        internal void BeginStencilTest() { qpnhm(); }
        internal void EndMask() { qpnho(); }
        internal void DisableStencil() { qpnho(); }

        #endregion

        #region Items

        internal fxpqn CreateLinePath(PFL[] points, bool lineList, LineStyle lineStyle, bool roundCaps) { return qpnhv(points, lineList, lineStyle, roundCaps); }
        internal fxpqn CreateLineGeometry(PFL[] points, bool lineList, LineStyle lineStyle, bool roundCaps) { return qpnhv(points, lineList, lineStyle, roundCaps); }

        internal fxpqn CreateLineGeometry(PointFloat[] points, bool lineList, LineStyle lineStyle, bool roundCaps)
        {
            return qpnhv(System.Array.ConvertAll(points, p => (PFL)p), lineList, lineStyle, roundCaps);
        }

        internal fxpqn CreateStrokePath(PFL[] points, bool lineList, float width, LinePattern pattern, int patternScale, LineAntialias antialias, int argb, LineJointMitering mitering, bool rounded, bool roundedEnds)
        {
            return qpnhw(points, lineList, width, pattern, patternScale, antialias, argb, mitering, rounded, roundedEnds);
        }

        internal void CreateSegmentedStrokePath(PFL[] points, bool lineList, float width, LinePattern pattern, int patternScale, LineAntialias antialias, int argb, LineJointMitering mitering, bool rounded, bool roundedEnds, int[] argbColors, ref fxpqn line)
        {
            qpnhx(points, lineList, width, pattern, patternScale, antialias, argb, mitering, rounded, roundedEnds, argbColors, ref line);
        }

        internal List<fxpqn> CreateLinePolylines2d(DrawColumnForArea[] columns, bool drawLow, bool drawHigh, LineStyle lowStyle, LineStyle highStyle)
        {
            return qpnip(columns, drawLow, drawHigh, lowStyle, highStyle);
        }

        internal List<fxpqn> CreateOpenGlPolyline2DVaryingBrushForSeriesRenderingHighLow(DrawColumnForArea[] columns, float top, float bottom, bool reversed, bool monochrome, ColorRD colorA, ColorRD colorB, out List<fxpqn> listB)
        {
            return qpnim(columns, top, bottom, reversed, monochrome, colorA, colorB, out listB);
        }

        internal fxpqn CreatePoints(PFL[] positions, fxpma style, PointColoringTarget target = PointColoringTarget.None, int[] argbColors = null) { return qpnii(positions, style, target, argbColors); }
        internal fxpqn CreatePointsGeometry(PFL[] positions, fxpma style, PointColoringTarget target = PointColoringTarget.None, int[] argbColors = null) { return qpnii(positions, style, target, argbColors); }

        internal fxpqn CreatePoints(PointFloat[] positions, fxpma style, PointColoringTarget target = PointColoringTarget.None, int[] argbColors = null)
        {
            return qpnii(System.Array.ConvertAll(positions, p => (PFL)p), style, target, argbColors);
        }

        internal fxpqn CreateRectangleGeometry(RCT rect, double angle, ColorRD color1, ColorRD color2, double gradientAngle) { return qpnib(rect, angle, color1, color2, gradientAngle); }
        internal fxpqn CreateRectanglePath(RCT rect, double angle, ColorRD color1, ColorRD color2, double gradientAngle) { return qpnib(rect, angle, color1, color2, gradientAngle); }
        internal fxpqn CreateFillRect(RCT rect, double angle, ColorRD color1, ColorRD color2, double gradientAngle) { return qpnib(rect, angle, color1, color2, gradientAngle); }

        #endregion

        #region Drawing

        internal void DrawGeometry(fxpqn item, bool disposeAfter) { qpnhr(item, disposeAfter); }
        internal void DrawPath(fxpqn item, bool disposeAfter) { qpnhr(item, disposeAfter); }
        internal void DrawPolylineAs2DPolyWithQuads(fxpqn item) { qpnhr(item); }
        internal void DrawGraphics(List<fxpqn> items) { qpnhf(items); }
        internal void DrawPolylinesAs2DPolyWithQuads(List<fxpqn> items) { qpnhf(items); }
        internal void DrawTexts(IEnumerable<BatchTextDrawItem> items) { qpnid(items); }
        internal void DrawTextBatch(IEnumerable<BatchTextDrawItem> items) { qpnid(items); }
        internal void DrawShape(fxpma style, int x, int y) { qpnis(style, x, y); }
        internal void FillRect(RCT rect, ColorRD color) { qpnig(rect, color); }
        internal void EnableAntiAlias(bool enabled) { qpnja(enabled); }

        internal void DrawImage(PFL anchor, PFL location, Arction.RenderingDefinitions.SizeFloat size, BitmapFill fill, double angle, float edgeOffset) { qpniu(anchor, location, size, fill, angle, edgeOffset); }

        internal void DrawBitmapFill(PointFloat anchor, PointFloat location, Arction.Wpf.Charting.SizeFloat size, BitmapFill fill, double angle, float edgeOffset)
        {
            qpniu(anchor, location, new Arction.RenderingDefinitions.SizeFloat(size.Width, size.Height), fill, angle, edgeOffset);
        }

        internal void RenderRectangles(List<double[,]> rectData, List<ColorRD> colors, List<double[]> transforms, List<RectType[]> rectTypes, List<RCT> clipRects, List<DrawData> clipAreas, ColorRD clearColor, DrawData fill, ref DrawData result, bool clipFirst, int seriesIndex)
        {
            qpnjh(rectData, colors, transforms, rectTypes, clipRects, clipAreas, clearColor, fill, ref result, clipFirst, seriesIndex);
        }

        #endregion
    }
}
