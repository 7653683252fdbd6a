// Written from the callers in the chart's GDI paint path (the field QAB): the names those files give TC's clip and
// drawing calls, and its Graphics (C) and vector recorder (F).
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting;
using Color = System.Drawing.Color;
using PointFloat = Arction.Wpf.Charting.PointFloat;
using RDPointFloat = Arction.RenderingDefinitions.PointFloat;
using SizeFloat = Arction.Wpf.Charting.SizeFloat;
using BorderType = Arction.RenderingDefinitions.BorderType;
using Direction = Arction.RenderingDefinitions.Direction;

namespace A
{
    internal partial class TC
    {
        /// <summary>Releases the renderer (the chart's name when it drops the GDI renderer on a backend change).</summary>
        internal void GB()
        {
            Dispose();
        }

        /// <summary>The GDI+ Graphics drawn to (null for the vector recorder).</summary>
        internal Graphics C
        {
            get { return myGraphics; }
        }

        /// <summary>The vector recorder (SVG target).</summary>
        internal HJ F
        {
            get { return directDrawing; }
        }

        /// <summary>Set while a frame is drawn in parts.</summary>
        internal bool Q
        {
            get { return m_bPending; }
            set { m_bPending = value; }
        }

        #region Clip

        internal void YB(RectangleF rect) { SetClippingBounds(rect); }
        internal void SetClip(RectangleF rect) { SetClippingBounds(rect); }
        internal void SetDrawingRegionRestriction(RectangleF rect) { SetClippingBounds(rect); }
        internal RectangleF XB() { return ClippingBoundsF(); }
        internal RectangleF GetDrawingRegionRestriction() { return ClippingBoundsF(); }
        internal void IB(Rectangle rect) { UpdateClippingRegion(rect); }
        internal void IB(List<PrimitivePaintObject> packets) { UpdateClippingRegion(packets); }
        internal void IB(PrimitivePaintObject packet) { UpdateClippingRegion(packet); }
        internal void JB(RectangleF rect) { AddClippingRegion(rect); }
        internal void JB(PrimitivePaintObject packet) { AddClippingRegion(packet); }
        internal void AddClipPath(PrimitivePaintObject packet) { AddClippingRegion(packet); }
        internal void SetClipPath(PrimitivePaintObject packet) { UpdateClippingRegion(packet); }
        internal void KB() { ResetClipping(); }
        internal void ResetClip() { ResetClipping(); }
        internal void LB() { UpdateClippingRegion(); }
        internal void ApplyClip() { UpdateClippingRegion(); }
        internal void MB(PrimitivePaintObject packet) { ExcludeFromClipping(packet); }
        internal void NB() { UpdateClipping(); }
        internal void EndClip() { UpdateClipping(); }

        #endregion

        #region Packets

        internal void HB(PrimitivePaintObject packet, bool dispose = true) { Draw(packet, dispose); }
        internal void HB(List<PrimitivePaintObject> packets) { Draw(packets); }
        internal void DrawPath(PrimitivePaintObject packet, bool dispose) { Draw(packet, dispose); }

        internal PrimitivePaintObject SB(PointFloat[] points, bool precise, LineStyle lineStyle, bool fillEnds) { return Lines(points, precise, lineStyle, fillEnds); }
        internal PrimitivePaintObject SB(RDPointFloat[] points, bool precise, LineStyle lineStyle, bool fillEnds) { return Lines(points, precise, lineStyle, fillEnds); }
        internal PrimitivePaintObject DrawLines(PointFloat[] points, bool precise, LineStyle lineStyle, bool fillEnds) { return Lines(points, precise, lineStyle, fillEnds); }

        internal PrimitivePaintObject SB(RDPointFloat[] points, bool precise, float lineWidth, LinePattern pattern, int scale, LineAntialias antiAlias, int argbColor, LineJointMitering jointMitering, bool isDashed, bool fillEnds)
        {
            return Lines(points, precise, lineWidth, pattern, scale, antiAlias, argbColor, jointMitering, isDashed, fillEnds);
        }

        internal PrimitivePaintObject SB(PointFloat[] points, bool precise, float lineWidth, LinePattern pattern, int scale, LineAntialias antiAlias, int argbColor, LineJointMitering jointMitering, bool isDashed, bool fillEnds)
        {
            return Lines(ToRendering(points), precise, lineWidth, pattern, scale, antiAlias, argbColor, jointMitering, isDashed, fillEnds);
        }

        internal void SB(RDPointFloat[] points, bool precise, float lineWidth, LinePattern pattern, int scale, LineAntialias antiAlias, int argbColor, LineJointMitering jointMitering, bool isDashed, bool fillEnds, int[] argbPointArray, ref PrimitivePaintObject packet)
        {
            Lines(points, precise, lineWidth, pattern, scale, antiAlias, argbColor, jointMitering, isDashed, fillEnds, argbPointArray, ref packet);
        }

        internal void SB(PointFloat[] points, bool precise, float lineWidth, LinePattern pattern, int scale, LineAntialias antiAlias, int argbColor, LineJointMitering jointMitering, bool isDashed, bool fillEnds, int[] argbPointArray, ref PrimitivePaintObject packet)
        {
            Lines(ToRendering(points), precise, lineWidth, pattern, scale, antiAlias, argbColor, jointMitering, isDashed, fillEnds, argbPointArray, ref packet);
        }

        internal List<PrimitivePaintObject> SB(DrawColumnForArea[] columns, bool drawLow, bool drawHigh, LineStyle lowLineStyle, LineStyle highLineStyle)
        {
            return ColumnAreaLines(columns, drawLow, drawHigh, lowLineStyle, highLineStyle);
        }

        internal PrimitivePaintObject TB(PointFloat[] points, bool precise, LineStyle lineStyle, bool fillEnds, int[] argbPointArray) { return Lines(points, precise, lineStyle, fillEnds, argbPointArray); }
        internal PrimitivePaintObject TB(RDPointFloat[] points, bool precise, LineStyle lineStyle, bool fillEnds, int[] argbPointArray) { return Lines(points, precise, lineStyle, fillEnds, argbPointArray); }

        internal PrimitivePaintObject VB(RectangleF rect, double angle, Color colorA, Color colorB, double gradientDistance) { return Draw1RectangleGradient(rect, angle, colorA, colorB, gradientDistance); }
        internal PrimitivePaintObject CreateRectangle(RectangleF rect, double angle, Color colorA, Color colorB, double gradientDistance) { return Draw1RectangleGradient(rect, angle, colorA, colorB, gradientDistance); }
        internal PrimitivePaintObject VB(PointFloat alignment, PointFloat location, float width, float height, float angle, Color colorStart, Color colorEnd) { return Draw1RectangleGradient(alignment, location, width, height, angle, colorStart, colorEnd); }

        internal PrimitivePaintObject BC(RDPointFloat[] points, YH style, PointColoringTarget target = default(PointColoringTarget), int[] argbColors = null) { return PointShapes(points, style, target, argbColors); }
        internal PrimitivePaintObject BC(PointFloat[] points, YH style, PointColoringTarget target = default(PointColoringTarget), int[] argbColors = null) { return PointShapes(ToRendering(points), style, target, argbColors); }

        internal PrimitivePaintObject DC(RectangleF[] rectangles, Color colorUp, Color colorDown, Direction direction, float rotateDegree, Color borderColor) { return TriangleRectangleGradient(rectangles, colorUp, colorDown, direction, rotateDegree, borderColor); }

        internal List<PrimitivePaintObject> FC(DrawColumnForArea[] columns, float xMin, float xMax, bool reversed, bool useWhite, Color colorAbove, Color colorBelow, out List<PrimitivePaintObject> packetsBelow)
        {
            return ColumnAreaTriangles(columns, xMin, xMax, reversed, useWhite, colorAbove, colorBelow, out packetsBelow);
        }

        internal PrimitivePaintObject OC(PointFloat[] points, Color[] fillColors) { return DrawPointOfShape(points, fillColors); }

        #endregion

        #region Direct drawing

        internal void WB(IEnumerable<BatchTextDrawItem> items) { Draw2DText(items); }
        internal void DrawBatchListText(IEnumerable<BatchTextDrawItem> items) { Draw2DText(items); }
        internal void AddDrawItems(IEnumerable<BatchTextDrawItem> items) { Draw2DText(items); }
        internal void ZB(RectangleF rect, Color color) { FillRectangle(rect, color); }

        internal Rectangle AC(RectangleF rect, PointFloat cornerAdjustment, double rotation, BorderType borderType, float borderThickness, Color colorPhase0, Color colorPhase1)
        {
            return RoundedRectangle(rect, cornerAdjustment, rotation, borderType, borderThickness, colorPhase0, colorPhase1);
        }

        internal void EC(string text, RDPointFloat location, RDPointFloat alignment, Font font, Color color, double angle, ref RectangleF bounds) { DrawText(text, location, alignment, font, color, angle, ref bounds); }

        internal void EC(string text, RDPointFloat location, RDPointFloat alignment, SharedFont font, ColorRD color, double angle, ref RectangleRD bounds)
        {
            RectangleF boundsF = bounds;
            using (Font gdiFont = font.qiqwy())
                DrawText(text, location, alignment, gdiFont, color, angle, ref boundsF);
            bounds = boundsF;
        }

        internal void HC(int x, int y, int width, int height, bool platformLowEndCase, Color sideA, Color sideB) { Hollow3DRectangle(x, y, width, height, platformLowEndCase, sideA, sideB); }
        internal Rectangle IC(string text, Font font) { return MeasureStringExtent(text, font); }
        internal void KC(YH style, int x, int y) { DrawPoint(style, x, y); }
        internal void MC(PointFloat left, PointFloat right, SizeFloat size, BitmapFill fill, double angle, float borderThickness) { imageDrawing(left, right, size, fill, angle, borderThickness); }
        internal void UB(int fillColor) { ClearPixels(fillColor); }

        #endregion

        private static RDPointFloat[] ToRendering(PointFloat[] points)
        {
            return points == null ? null : System.Array.ConvertAll(points, p => (RDPointFloat)p);
        }
    }
}
