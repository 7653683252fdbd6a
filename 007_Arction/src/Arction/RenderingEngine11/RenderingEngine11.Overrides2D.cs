// The 2D members that 006's engine base declares abstract and the engine's files leave out, written on the engine's
// own builders and draw data: rectangles and lines drawn through MakeRectangle/MakeLineDrawData, textured quads,
// borders, high-low lines and areas, arrow tips, points, and the moves of 2D draw data.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using SharpDX;
using SharpDX.Direct3D;

namespace Arction.RenderingEngine11
{
    public partial class RenderingEngine11
    {
        #region Drawing

        /// <summary>Draws draw data made for one call and disposes it.</summary>
        private void DrawOnce(DrawData dd)
        {
            if (dd == null)
                return;
            DrawWithDrawData(dd);
            dd.Dispose();
        }

        public override void DrawRect(RectangleRD rectangle, ColorRD color)
        {
            DrawData dd = null;
            MakeRectangle(rectangle, 0, color, color, ref dd);
            DrawOnce(dd);
        }

        public override void DrawPolyLine(PointFloat[] polyLinePoints, float width, LinePattern linePattern, int patternScale, LineAntialias aa, int color, LineJointMitering jointMitering)
            => DrawOnce(MakeLineDrawData(polyLinePoints, false, width, linePattern, patternScale, aa, color, jointMitering, true, true));

        public override void DrawTexture(int texture, int left, int top, int width, int height) => DrawTexture(texture, left, top, width, height, false, false);

        /// <summary>Draws the container's texture over the rectangle, mirrored as asked (the quad is kept in kmkiw for the next call).</summary>
        public override void DrawTexture(int texture, int left, int top, int width, int height, bool mirrorX, bool mirrorY)
        {
            if (m_TextureUVContainer.GetItem(texture) == null)
                return;
            DrawData dd = kmkiw;
            MakeRectangleTextureDrawData(ref dd, texture, left, left + width, top, top + height, mirrorX, mirrorY);
            kmkiw = (DrawData11)dd;
            SetQuadTexture(kmkiw, texture);
            DrawWithDrawData(kmkiw);
        }

        /// <summary>The quad's texture: it holds a reference to it (the one it held before is given back).</summary>
        private void SetQuadTexture(DrawData11 dd, int texture)
        {
            if (dd.TextureIndex == texture)
                return;
            if (dd.TextureIndex >= 0)
                m_TextureUVContainer.DisposeItem(dd.TextureIndex);
            dd.TextureIndex = texture;
            m_TextureUVContainer.AddRef(texture, 1);
        }

        /// <summary>Draws a map tile's texture over the rectangle (kept in kmkix); the drawn rectangle goes out.</summary>
        public override bool DrawMapTexture(int texture, int left, int top, int width, int height, ref RectangleRD rectCopy)
        {
            if (m_TextureUVContainer.GetItem(texture) == null)
                return false;
            DrawData dd = kmkix;
            MakeRectangleTextureDrawData(ref dd, texture, left, left + width, top, top + height, false, false);
            kmkix = (DrawData11)dd;
            SetQuadTexture(kmkix, texture);
            DrawWithDrawData(kmkix);
            rectCopy = new RectangleRD(left, top, width, height);
            return true;
        }

        /// <summary>
        /// Draws the container's texture on a rectangle of the size whose anchor (fractions of the size) lies at the
        /// location, turned by the angle and inset by the border, tinted (kept in kmkiy).
        /// </summary>
        public override bool DrawRotatedTexturedRect(PointFloat anchor, PointFloat location, SizeFloat size, int texture, BitmapFillLayout layout,
            int srcImageWidth, int srcImageHeight, ColorRD bitmapTintColor, double angle, float borderInset)
        {
            if (m_TextureUVContainer.GetItem(texture) == null)
                return false;
            TriDD dd = kmkiy as TriDD ?? new TriDD(this);
            if (!ReferenceEquals(dd, kmkiy))
                kmkiy?.Dispose();
            Vector2 center = Turn(location, new Vector2((0.5f - anchor.X) * size.Width, (0.5f - anchor.Y) * size.Height), (float)angle);
            dd.arrTriTextured = FillRectangleTextured(new PointFloat(center.X, center.Y), size.Width - 2 * borderInset, size.Height - 2 * borderInset, 0, (float)angle, bitmapTintColor.ToArgb());
            dd.dd = PrimitiveTopology.TriangleList;
            dd.ShaderType = TriDD.ShaderTypes.TintChannel1BitmapWithAlpha;
            SetQuadTexture(dd, texture);
            dd.MarkVertexDataDirty();
            kmkiy = dd;
            DrawWithDrawData(dd);
            return true;
        }

        /// <summary>The texture on the target rectangle, turned about its center, when the visible rectangle shows any of it.</summary>
        public override bool DrawRotatedTexturedRect(RectangleRD rectVisible, RectangleRD rectTarget, int texture, BitmapFillLayout layout,
            int srcImageWidth, int srcImageHeight, ColorRD bitmapTintColor, double angle, float borderInset)
        {
            if (rectVisible.Right < rectTarget.Left || rectTarget.Right < rectVisible.Left || rectVisible.Bottom < rectTarget.Top || rectTarget.Bottom < rectVisible.Top)
                return false;
            return DrawRotatedTexturedRect(new PointFloat(0.5f, 0.5f), new PointFloat(rectTarget.Left + rectTarget.Width / 2, rectTarget.Top + rectTarget.Height / 2),
                new SizeFloat(rectTarget.Width, rectTarget.Height), texture, layout, srcImageWidth, srcImageHeight, bitmapTintColor, angle, borderInset);
        }

        /// <summary>
        /// Draws the rectangle's border (inside or outside its edges) turned by the angle about its anchor (fractions of
        /// its size), from colorBorderStart at the outer edge to colorBorderStop at the inner one; returns the turned
        /// outer rectangle's bounds.
        /// </summary>
        public override RectangleRD DrawRotatedBorder(RectangleRD rect, PointFloat anchor, double angle, BorderType borderStyle, float borderW,
            ColorRD colorBorderStart, ColorRD colorBorderStop)
        {
            float outset = borderStyle == BorderType.Outer ? borderW : 0, inset = borderStyle == BorderType.Inner ? borderW : 0;
            PointFloat pivot = new PointFloat(rect.Left + anchor.X * rect.Width, rect.Top + anchor.Y * rect.Height);
            Vector2[] outer = RectangleCorners(rect, pivot, -outset, (float)angle);
            if (borderStyle == BorderType.None || borderW <= 0)
                return CalcRectFromCorners(ref outer);
            Vector2[] inner = RectangleCorners(rect, pivot, inset, (float)angle);
            TriData[] vertices = new TriData[24];
            int[] quad = { 0, 1, 2, 1, 3, 2 };
            for (int side = 0; side < 4; side++)
            {
                Vector2[] corners = { outer[side], outer[(side + 1) % 4], inner[side], inner[(side + 1) % 4] };
                for (int i = 0; i < 6; i++)
                    vertices[side * 6 + i] = new TriData { X = corners[quad[i]].X, Y = corners[quad[i]].Y, Color = quad[i] < 2 ? colorBorderStart.ToArgb() : colorBorderStop.ToArgb() };
            }
            DrawOnce(new TriDD(this) { arrTri = vertices, dd = PrimitiveTopology.TriangleList, ShaderType = TriDD.ShaderTypes.ColorOnly, VertexStride = 12, DataVertexCount = 24 });
            return CalcRectFromCorners(ref outer);
        }

        /// <summary>Corners of the rectangle moved inward by the inset (outward when negative), turned about the pivot.</summary>
        private static Vector2[] RectangleCorners(RectangleRD rect, PointFloat pivot, float inset, float angle)
        {
            Vector2[] corners = { new Vector2(rect.Left + inset, rect.Top + inset), new Vector2(rect.Right - inset, rect.Top + inset),
                new Vector2(rect.Right - inset, rect.Bottom - inset), new Vector2(rect.Left + inset, rect.Bottom - inset) };
            for (int i = 0; i < corners.Length; i++)
                corners[i] = Turn(pivot, new Vector2(corners[i].X - pivot.X, corners[i].Y - pivot.Y), angle);
            return corners;
        }

        /// <summary>
        /// Draws a rectangle of the size whose anchor lies at the location, filled from colorStart to colorStop (across it),
        /// turned by the angle, with its border; returns the turned rectangle's bounds (with an outer border).
        /// </summary>
        public override RectangleRD DrawRotatedRectBordered(PointFloat anchor, PointFloat location, SizeFloat size, ColorRD colorStart, ColorRD colorStop,
            Direction fillDirection, double angle, BorderType borderStyle, float borderW, ColorRD colorBorderStart, ColorRD colorBorderStop)
        {
            DrawData dd = null;
            MakeRectangle(anchor, location, size.Width, size.Height, (float)angle, colorStart, colorStop, ref dd);
            DrawOnce(dd);
            RectangleRD rect = new RectangleRD(location.X - anchor.X * size.Width, location.Y - anchor.Y * size.Height, size.Width, size.Height);
            return DrawRotatedBorder(rect, anchor, angle, borderStyle, borderW, colorBorderStart, colorBorderStop);
        }

        #endregion

        #region Lines, areas and points

        public override void MakeLineDrawData(ref DrawData ddRef, PointFloat[] points, bool separateLines, float width, LinePattern linePattern,
            int patternScale, LineAntialias aa, int lineColor, LineJointMitering lineJointMetering, bool allowEndJoint, bool forceBeginJoint)
        {
            int[] colors = points == null ? null : new int[points.Length];
            for (int i = 0; colors != null && i < colors.Length; i++)
                colors[i] = lineColor;
            MakeLineDrawData(points, separateLines, width, linePattern, patternScale, aa, lineColor, lineJointMetering, allowEndJoint, forceBeginJoint, colors, ref ddRef);
        }

        /// <summary>
        /// The lines through the lows and the highs of the columns (each column adds its first value, its range when it spans
        /// two pixels or more, and its last value), from the skipped count on.
        /// </summary>
        public override List<DrawData> MakeLineDrawData(DrawColumnForArea[] aCoords, bool drawMin, bool drawMax, bool dataBreaking, float widthLow,
            LinePattern linePatternLow, int patternScaleLow, LineAntialias aaLow, LineJointMitering joinMiteringLow, int colorLow, float widthHigh,
            LinePattern linePatternHigh, int patternScaleHigh, LineAntialias aaHigh, LineJointMitering joinMiteringHigh, int colorHigh, int coordsSkipCountFromBeginning)
        {
            return this.MakeColumnLinesDrawData(aCoords, drawMin, drawMax, widthLow, linePatternLow, patternScaleLow, aaLow, joinMiteringLow, colorLow,
                widthHigh, linePatternHigh, patternScaleHigh, aaHigh, joinMiteringHigh, colorHigh, coordsSkipCountFromBeginning);
        }

        /// <summary>
        /// The area between the highs and the lows of neighbouring columns: where the high lies above the low (towards
        /// smaller Y) in the fill color (dd), elsewhere in the reverse fill color (reversedDrawData); white both as a stencil.
        /// </summary>
        public override void MakeHighLowAreaStencilDrawData(ref DrawData dd, DrawColumnForArea[] aCoords, float deceedCoordinate, float exceedCoordinate,
            bool xAxisReversed, bool makeStencil, ColorRD fillColor, ColorRD reverseFillColor, ref DrawData reversedDrawData)
        {
            DrawData.DisposeAndNull(ref dd);
            DrawData.DisposeAndNull(ref reversedDrawData);
            if (aCoords == null || aCoords.Length < 2)
                return;
            int fill = makeStencil ? ColorRD.White.ToArgb() : fillColor.ToArgb(), reverse = makeStencil ? ColorRD.White.ToArgb() : reverseFillColor.ToArgb();
            List<PointFloat> normal = new List<PointFloat>(), reversed = new List<PointFloat>();
            for (int i = 0; i + 1 < aCoords.Length; i++)
            {
                DrawColumnForArea a = aCoords[i], b = aCoords[i + 1];
                float highA = Math.Max(Math.Min(a.fLastHighY, deceedCoordinate), exceedCoordinate), highB = Math.Max(Math.Min(b.fFirstHighY, deceedCoordinate), exceedCoordinate);
                float lowA = Math.Max(Math.Min(a.fLastLowY, deceedCoordinate), exceedCoordinate), lowB = Math.Max(Math.Min(b.fFirstLowY, deceedCoordinate), exceedCoordinate);
                List<PointFloat> target = (highA + highB <= lowA + lowB) != xAxisReversed ? normal : reversed;
                target.AddRange(new[] { new PointFloat(a.iX, highA), new PointFloat(b.iX, highB), new PointFloat(a.iX, lowA), new PointFloat(b.iX, highB), new PointFloat(b.iX, lowB), new PointFloat(a.iX, lowA) });
            }
            if (normal.Count > 0)
                MakeTriangleDrawData(ref dd, normal.ToArray(), fill, true);
            if (reversed.Count > 0)
                MakeTriangleDrawData(ref reversedDrawData, reversed.ToArray(), reverse, true);
        }

        /// <summary>
        /// The line with tips at its ends: the arrows are triangles three line widths wide (their length the width times
        /// the aspect ratio), the line shortened to their base; squares and circles are point shapes of three widths.
        /// </summary>
        public override void MakeLineAndArrowTips(PointFloat[] coords, float width, LinePattern linePattern, int patternScale, LineAntialias aa,
            LineJointMitering joinMitering, int lineColor, ArrowStyle beginArrowTip, ArrowStyle endArrowTip, float endArrowAspectRatio,
            ref DrawData ddLineDrawData, ref DrawData ddBeginArrowTip, ref DrawData ddEndArrowTip)
        {
            if (coords == null || coords.Length < 2)
                return;
            PointFloat[] line = (PointFloat[])coords.Clone();
            int last = line.Length - 1;
            line[0] = MakeArrowTip(coords[0], coords[1], beginArrowTip, width, endArrowAspectRatio, lineColor, ref ddBeginArrowTip);
            line[last] = MakeArrowTip(coords[last], coords[last - 1], endArrowTip, width, endArrowAspectRatio, lineColor, ref ddEndArrowTip);
            MakeLineDrawData(ref ddLineDrawData, line, false, width, linePattern, patternScale, aa, lineColor, joinMitering, true, true);
        }

        /// <summary>The tip at the line's end pointing away from the next point; returns where the line then ends.</summary>
        private PointFloat MakeArrowTip(PointFloat tip, PointFloat next, ArrowStyle style, float width, float aspectRatio, int color, ref DrawData dd)
        {
            DrawData.DisposeAndNull(ref dd);
            float size = width * 3;
            if (style == ArrowStyle.Square || style == ArrowStyle.Circle || style == ArrowStyle.Caliper)
            {
                PointShapeData shape = new PointShapeData(style == ArrowStyle.Circle ? Shape.Circle : Shape.Rectangle, size, style == ArrowStyle.Caliper ? width : size, color, color, color, color, 0, 0);
                shape.gradientFillPoint = GradientFillPoint.None;
                MakeShapeListDrawData(ref dd, new[] { tip }, shape, false, false);
                return tip;
            }
            if (style == ArrowStyle.None)
                return tip;
            float length = size * (aspectRatio > 0 ? aspectRatio : 1);
            PointFloat lineEnd;
            if (!SolvePointBetweenPoints(tip, next, length, out lineEnd))
                return tip;
            Vector2 across = new Vector2(-(lineEnd.Y - tip.Y), lineEnd.X - tip.X);
            across.Normalize();
            across *= size / 2;
            PointFloat[] triangle = { tip, new PointFloat(lineEnd.X + across.X, lineEnd.Y + across.Y), new PointFloat(lineEnd.X - across.X, lineEnd.Y - across.Y) };
            MakeTriangleDrawData(ref dd, triangle, color, true);
            return style == ArrowStyle.ArrowOpen ? tip : lineEnd;
        }

        /// <summary>Points with one color each, as a point list.</summary>
        public override DrawData MakePointDrawData(PointFloat[] points, ColorRD[] color)
        {
            if (points == null || points.Length == 0)
                return null;
            ScreenColoredPointFiller filler = new ScreenColoredPointFiller { Points = points, Colors = color, Vertices = new tgkxs[points.Length] };
            System.Threading.Tasks.Parallel.For(0, points.Length, ParallelSettings.Options, filler.FillVertex);
            DrawData11 dd = new DrawData11(this) { m_planeVertices = filler.Vertices, m_topology = PrimitiveTopology.PointList };
            dd.UpdateDataInfo();
            return dd;
        }

        #endregion

        #region Moves of 2D draw data

        /// <summary>The first X of the draw data's 2D vertices (each vertex begins with its X).</summary>
        public override bool GetFirstXCoord(DrawData dd, out float fX)
        {
            fX = 0;
            DrawData11 data = dd as DrawData11;
            if (data == null)
                return false;
            data.GetGeometry(out Array vertices, out _, out _, out _);
            if (vertices == null || vertices.Length == 0)
                return false;
            GCHandle handle = GCHandle.Alloc(vertices, GCHandleType.Pinned);
            try
            {
                fX = Marshal.PtrToStructure<float>(handle.AddrOfPinnedObject());
            }
            finally
            {
                handle.Free();
            }
            return true;
        }

        /// <summary>The draw data moved by the shift (its vertices are moved; it is returned).</summary>
        public override DrawData ShiftDrawData2D(DrawData dd, float shiftX, float shiftY)
        {
            DrawData11 data = dd as DrawData11;
            if (data == null)
                return null;
            data.GetGeometry(out Array vertices, out _, out _, out _);
            if (vertices != null && (shiftX != 0 || shiftY != 0))
                ShiftVertices(vertices, shiftX, shiftY);
            data.MarkVertexDataDirty();
            return data;
        }

        /// <summary>Moves 2D vertices (each a struct beginning with its X and Y) by the shift.</summary>
        private static unsafe void ShiftVertices(Array vertices, float shiftX, float shiftY)
        {
            if (vertices.GetType().GetElementType().IsPrimitive)
                return;
            int size = Marshal.SizeOf(vertices.GetType().GetElementType());
            GCHandle handle = GCHandle.Alloc(vertices, GCHandleType.Pinned);
            try
            {
                byte* first = (byte*)handle.AddrOfPinnedObject();
                for (int i = 0; i < vertices.Length; i++)
                {
                    float* vertex = (float*)(first + i * size);
                    vertex[0] += shiftX;
                    vertex[1] += shiftY;
                }
            }
            finally
            {
                handle.Free();
            }
        }

        /// <summary>The list's first draw data moved in X by the shift it was made with; as 008's, the list is emptied and
        /// its other items disposed, so the caller holds the result alone (CombineDrawData adds it back to its list).</summary>
        public override DrawData ShiftDataX(List<DrawData> listDD, float oldShiftX)
        {
            DrawData first = Arction.RenderingEngine.Extensions.TakeFirstDrawData(listDD);
            return first == null ? null : ShiftDrawData2D(first, oldShiftX, 0);
        }

        /// <summary>Copies of the map's areas, to be drawn as stencil masks.</summary>
        public override void UpdateMapStencilAreaDrawData(ref DrawData[] aDDSource, ref DrawData[] aDD)
        {
            if (aDDSource == null || aDD == null)
                return;
            for (int i = 0; i < aDDSource.Length && i < aDD.Length; i++)
            {
                DrawData.Dispose(aDD[i]);
                aDD[i] = (aDDSource[i] as DrawData11)?.CloneDrawData();
            }
        }

        #endregion
    }
}
