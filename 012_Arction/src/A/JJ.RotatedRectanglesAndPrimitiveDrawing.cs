/*
 * Builds coloured vertex arrays on the CPU for rectangles and hands them to ZJ, which draws them
 * through SharpDX's Direct3D9 API. VJ draws an upright two-colour gradient quad as a triangle
 * strip. WJ draws only the border ring of a rotated rectangle. XJ draws a rotated rectangle with a
 * direction-dependent gradient fill and an optional border, and returns its bounds. YJ computes
 * those bounds without drawing. WJ, XJ and YJ share one layout: corners around a relative origin,
 * optional border offsets, then one rotate-and-translate matrix. ZJ and AK choose a vertex
 * declaration from the element type and split large arrays into draw calls capped by AD. BK thins
 * near-duplicate points.
 */
using Arction.WPF.LightningChartUltimate;
using Arction.WPF.LightningChartUltimate.DirectX;
using SharpDX;
using SharpDX.Direct3D9;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Controls;
using Color = System.Drawing.Color;
using Rectangle = System.Drawing.Rectangle;
using RectangleF = System.Drawing.RectangleF;

namespace A
{
    /// <summary> 
    /// Class containing everything for starting Direct3D device. 
    /// </summary> 
    internal partial class JJ : global::SharpDX.Component
    {
        /// <summary>
        /// Fills rect with a vertical two-colour gradient. The two vertices on rect.Y carry
        /// topColor and the two on rect.Bottom carry bottomColor, so the colours blend down the
        /// height. The vertices are ordered min-X/min-Y, max-X/min-Y, min-X/max-Y, max-X/max-Y.
        /// That zig-zag order lets a triangle strip cover the quad with two triangles, since ZJ
        /// draws 4 - 2 = 2 primitives.
        /// </summary>
        internal void VJ(RectangleF rect, Color bottomColor, Color topColor)
        {
            // Without TD the call does nothing: no vertices are built and nothing is drawn.
            if (TD == null)
                return;

            // ToArgb packs each colour into the 32-bit integer form that the vertex array stores.
            Int32 bottomArgb = bottomColor.ToArgb();
            Int32 topArgb = topColor.ToArgb();

            YI[] vertices = new YI[4] {
                                   new YI(rect.X, rect.Y, topArgb),
                                   new YI(rect.Right, rect.Y, topArgb),
                                   new YI(rect.X, rect.Bottom, bottomArgb),
                                   new YI(rect.Right, rect.Bottom, bottomArgb),
                               };

            // When M is true the YI array is drawn as it is. Otherwise LF.H's result is drawn as
            // AJ vertices. Either way, ZJ selects the vertex declaration from the element type it
            // receives.
            if (M)
            {
                ZJ<YI>(PrimitiveType.TriangleStrip, vertices);
            }
            else
            {
                ZJ<AJ>(PrimitiveType.TriangleStrip, LF.H(vertices));
            }
        }

        /// <summary>
        /// Draws only the border ring of a rotated rectangle and leaves its inside unfilled. The
        /// rectangle is laid out around the point at relativeOrigin, given as fractions of width
        /// and height, so (0.5, 0.5) is the middle. It is rotated by angle degrees about that
        /// point, and the point is then placed at the centre of rect. With no border, or a border
        /// width of zero or less, no triangles are built and nothing is drawn.
        /// </summary>
        internal Rectangle WJ(RectangleF rect, PointFloat relativeOrigin, double angle, BorderType borderType, float borderWidth, Color borderColor1, Color borderColor2)
        {
            Rectangle result = Rectangle.Empty;
            // With no TD the method draws nothing and returns Rectangle.Empty.
            if (TD == null)
                return result;

            // Rotate rectangle.
            float width = rect.Width;
            float height = rect.Height;
            // center is where the relativeOrigin point lands after rotation, and it is always the
            // middle of rect, whatever relativeOrigin is.
            var center = new PointFloat(rect.X + width / 2, rect.Y + height / 2);
            // Converts degrees to radians and negates the result, so the sign handed to RotationZ
            // is reversed; for example, angle 90 gives about -1.5708.
            var radians = -(float)(Math.PI / 180 * angle);
            var centerVector = new Vector2(center.X, center.Y);

            // Calculate corners.
            int cornerCount = 4;
            var corners = new Vector2[cornerCount];
            // The first branch places corners relative to the origin point. The else branch is the
            // centred case, and its values equal the general formula with relativeOrigin (0.5,
            // 0.5); for example, width 100 gives X of -50 and 50 either way. Corner 0 has the
            // smallest X and Y, and the rest go round the rectangle: 1 is max-X/min-Y, 2 is
            // max-X/max-Y, 3 is min-X/max-Y. The border mesh below depends on this order.
            if (relativeOrigin.X != 0.5f || relativeOrigin.Y != 0.5f || angle % 90 != 0)
            {
                corners[0].X = -relativeOrigin.X * width;
                corners[0].Y = -relativeOrigin.Y * height;
                corners[1].X = (1.0f - relativeOrigin.X) * width;
                corners[1].Y = -relativeOrigin.Y * height;
                corners[2].X = (1.0f - relativeOrigin.X) * width;
                corners[2].Y = (1.0f - relativeOrigin.Y) * height;
                corners[3].X = -relativeOrigin.X * width;
                corners[3].Y = (1.0f - relativeOrigin.Y) * height;
            }
            else
            {
                corners[0].X = -width / 2;
                corners[0].Y = -height / 2;
                corners[1].X = width / 2;
                corners[1].Y = -height / 2;
                corners[2].X = width / 2;
                corners[2].Y = height / 2;
                corners[3].X = -width / 2;
                corners[3].Y = height / 2;
            }

            // Border.
            Vector2[] outerBorder = null;
            Vector2[] innerBorder = null;
            // An inner border moves each corner toward the middle by borderWidth on both axes, and
            // an outer border moves each corner out by the same amount. At most one of innerBorder
            // and outerBorder is built, and neither is built when borderWidth is zero or less. The
            // offsets are applied before rotation, so the border stays parallel to the rotated
            // sides. Example: size 100x50 with origin (0.5, 0.5) and borderWidth 4 puts inner
            // corner 0 at (-46, -21).
            if (borderType == BorderType.Inner && borderWidth > 0)
            {
                innerBorder = new Vector2[cornerCount];
                innerBorder[0].X = corners[0].X + borderWidth;
                innerBorder[0].Y = corners[0].Y + borderWidth;
                innerBorder[1].X = corners[1].X - borderWidth;
                innerBorder[1].Y = corners[1].Y + borderWidth;
                innerBorder[2].X = corners[2].X - borderWidth;
                innerBorder[2].Y = corners[2].Y - borderWidth;
                innerBorder[3].X = corners[3].X + borderWidth;
                innerBorder[3].Y = corners[3].Y - borderWidth;
            }
            else if (borderType == BorderType.Outer && borderWidth > 0)
            {
                outerBorder = new Vector2[cornerCount];
                outerBorder[0].X = corners[0].X - borderWidth;
                outerBorder[0].Y = corners[0].Y - borderWidth;
                outerBorder[1].X = corners[1].X + borderWidth;
                outerBorder[1].Y = corners[1].Y - borderWidth;
                outerBorder[2].X = corners[2].X + borderWidth;
                outerBorder[2].Y = corners[2].Y + borderWidth;
                outerBorder[3].X = corners[3].X - borderWidth;
                outerBorder[3].Y = corners[3].Y + borderWidth;
            }

            // Calculate transformation matrix.
            Matrix mtx = Matrix.RotationZ(radians) * Matrix.Translation(centerVector.X, centerVector.Y, 0);

            // Transform with the matrix.
            corners = Vector2.TransformCoordinate(corners, ref mtx);
            // All built outlines go through the same matrix, which rotates first and then moves to
            // center, so they stay aligned. A set left null was never built and is skipped.
            if (outerBorder != null)
                outerBorder = Vector2.TransformCoordinate(outerBorder, ref mtx);
            if (innerBorder != null)
                innerBorder = Vector2.TransformCoordinate(innerBorder, ref mtx);

            // Create mesh.
            int triangleCount = 0;
            // Each border side becomes a quad of two triangles, so a border adds 2 * 4 = 8
            // triangles. Only one of the two border sets can exist, so triangleCount is 0 or 8 and
            // vertexCount is 0 or 24.
            if (outerBorder != null)
                triangleCount += 2 * 4;
            if (innerBorder != null)
                triangleCount += 2 * 4;
            int vertexCount = triangleCount * 3;
            // polygon holds exactly vertexCount vertices, and index is the next slot to write.
            var polygon = new YI[vertexCount];
            int index = 0;

            // Create mesh.
            Vector2[] innerEdge = null;
            Vector2[] outerEdge = null;

            // innerEdge and outerEdge are the two outlines the ring is stretched between. For an
            // inner border the ring runs from the shrunken outline out to the rectangle's own
            // corners. For an outer border it runs from the corners out to the enlarged outline.
            // outerEdge stays null in the last branch, and also for an outer border whose width is
            // zero or less, so no ring is built in those cases.
            if (borderType == BorderType.Inner && borderWidth > 0)
            {
                innerEdge = innerBorder;
                outerEdge = corners;
            }
            else if (borderType == BorderType.Outer)
            {
                innerEdge = corners;
                outerEdge = outerBorder;
            }
            else
            {
                innerEdge = corners;
            }

            // Writes 24 vertices, three per triangle and two triangles per side, in side order
            // 0–1, 1–2, 2–3, 3–0. Each vertex gets its colour in F and its X and Y position in B
            // and C. Colours alternate between argb1 and argb2 as listed, so the colour blends
            // across the border's width. index finishes at 24, which is the array length set
            // above.
            if (outerEdge != null)
            {
                // Border - start.
                Int32 argb1 = borderColor1.ToArgb();
                Int32 argb2 = borderColor2.ToArgb();

                polygon[index].F = argb1;
                polygon[index].B = outerEdge[0].X;
                polygon[index].C = outerEdge[0].Y;
                index++;
                polygon[index].F = argb2;
                polygon[index].B = innerEdge[1].X;
                polygon[index].C = innerEdge[1].Y;
                index++;
                polygon[index].F = argb2;
                polygon[index].B = innerEdge[0].X;
                polygon[index].C = innerEdge[0].Y;
                index++;
                polygon[index].F = argb1;
                polygon[index].B = outerEdge[0].X;
                polygon[index].C = outerEdge[0].Y;
                index++;
                polygon[index].F = argb1;
                polygon[index].B = outerEdge[1].X;
                polygon[index].C = outerEdge[1].Y;
                index++;
                polygon[index].F = argb2;
                polygon[index].B = innerEdge[1].X;
                polygon[index].C = innerEdge[1].Y;
                index++;
                polygon[index].F = argb1;
                polygon[index].B = innerEdge[1].X;
                polygon[index].C = innerEdge[1].Y;
                index++;
                polygon[index].F = argb2;
                polygon[index].B = outerEdge[1].X;
                polygon[index].C = outerEdge[1].Y;
                index++;
                polygon[index].F = argb1;
                polygon[index].B = innerEdge[2].X;
                polygon[index].C = innerEdge[2].Y;
                index++;
                polygon[index].F = argb2;
                polygon[index].B = outerEdge[1].X;
                polygon[index].C = outerEdge[1].Y;
                index++;
                polygon[index].F = argb2;
                polygon[index].B = outerEdge[2].X;
                polygon[index].C = outerEdge[2].Y;
                index++;
                polygon[index].F = argb1;
                polygon[index].B = innerEdge[2].X;
                polygon[index].C = innerEdge[2].Y;
                index++;
                polygon[index].F = argb2;
                polygon[index].B = outerEdge[2].X;
                polygon[index].C = outerEdge[2].Y;
                index++;
                polygon[index].F = argb1;
                polygon[index].B = innerEdge[3].X;
                polygon[index].C = innerEdge[3].Y;
                index++;
                polygon[index].F = argb1;
                polygon[index].B = innerEdge[2].X;
                polygon[index].C = innerEdge[2].Y;
                index++;
                polygon[index].F = argb2;
                polygon[index].B = outerEdge[2].X;
                polygon[index].C = outerEdge[2].Y;
                index++;
                polygon[index].F = argb2;
                polygon[index].B = outerEdge[3].X;
                polygon[index].C = outerEdge[3].Y;
                index++;
                polygon[index].F = argb1;
                polygon[index].B = innerEdge[3].X;
                polygon[index].C = innerEdge[3].Y;
                index++;
                polygon[index].F = argb1;
                polygon[index].B = outerEdge[0].X;
                polygon[index].C = outerEdge[0].Y;
                index++;
                polygon[index].F = argb2;
                polygon[index].B = innerEdge[0].X;
                polygon[index].C = innerEdge[0].Y;
                index++;
                polygon[index].F = argb1;
                polygon[index].B = outerEdge[3].X;
                polygon[index].C = outerEdge[3].Y;
                index++;
                polygon[index].F = argb2;
                polygon[index].B = innerEdge[0].X;
                polygon[index].C = innerEdge[0].Y;
                index++;
                polygon[index].F = argb2;
                polygon[index].B = innerEdge[3].X;
                polygon[index].C = innerEdge[3].Y;
                index++;
                polygon[index].F = argb1;
                polygon[index].B = outerEdge[3].X;
                polygon[index].C = outerEdge[3].Y;
                index++;
                // Border - end.
            }

            // With no border the array is empty, and the method returns before touching DG or
            // issuing a draw call.
            if (polygon.Length == 0)
                return result;

            // Set fill mode.
            bool previousFillMode = this.FC;
            // DG(true) is applied only for angles that are not whole multiples of 90, such as 45
            // or 30.5; angles like 0, 90 or -180 leave it untouched. FC's earlier value is
            // restored after drawing, so later draws see the setting unchanged.
            if (angle % 90 != 0)
            {
                this.DG(true);
            }

            // Draw.
            if (M)
            {
                // In a triangle list every three consecutive vertices form one independent
                // triangle, so 24 vertices give 8 triangles.
                ZJ<YI>(PrimitiveType.TriangleList, polygon);
            }
            else
            {
                ZJ<AJ>(PrimitiveType.TriangleList, LF.H(polygon));
            }

            if (angle % 90 != 0)
            {
                this.DG(previousFillMode);
            }

            return result;
        }

        /// <summary>
        /// Draws a rotated rectangle filled with a two-colour gradient whose direction follows
        /// direction, plus an optional inner or outer border. Unlike WJ, the point at
        /// relativeOrigin (fractions of size) is placed at position, and the rectangle rotates
        /// about it. The method returns the integer bounding box of the filled outline only. Any
        /// border ring, inner or outer, lies outside that box.
        /// </summary>
        internal Rectangle XJ(PointFloat relativeOrigin, PointInt position, SizeInt size, Color arrowFillColor, Color backgroundFillColor, Direction direction, double angle, BorderType borderType, float borderWidth, Color borderColor1, Color borderColor2)
        {
            Rectangle result = Rectangle.Empty;
            // With no TD the method draws nothing and returns Rectangle.Empty.
            if (TD == null)
                return result;

            // Rotate rectangle.
            float width = size.Width, height = size.Height;
            float radians = -(float)(Math.PI / 180 * angle);
            // position is both the rotation centre and the place where the relativeOrigin point
            // lands.
            Vector2 center = new Vector2(position.X, position.Y);

            // Calculate corners.
            int cornerCount = 4;
            // Uses the same corner order as WJ, and the fill colours below are assigned by these
            // indices. Example: size 80x40 with relativeOrigin (0, 1) gives corners (0, -40), (80,
            // -40), (80, 0) and (0, 0), so the min-X/max-Y corner lands on position.
            Vector2[] corners = new Vector2[cornerCount];
            corners[0].X = -relativeOrigin.X * width;
            corners[0].Y = -relativeOrigin.Y * height;
            corners[1].X = (1.0f - relativeOrigin.X) * width;
            corners[1].Y = -relativeOrigin.Y * height;
            corners[2].X = (1.0f - relativeOrigin.X) * width;
            corners[2].Y = (1.0f - relativeOrigin.Y) * height;
            corners[3].X = -relativeOrigin.X * width;
            corners[3].Y = (1.0f - relativeOrigin.Y) * height;

            // Border.
            Vector2[] border1 = null;
            Vector2[] border2 = null;
            // Applies the same border offsets as WJ: border2 is the outline shrunk by borderWidth
            // and border1 is the outline grown by it. At most one of them is built.
            if (borderType == BorderType.Inner && borderWidth > 0)
            {
                border2 = new Vector2[cornerCount];
                border2[0].X = corners[0].X + borderWidth;
                border2[0].Y = corners[0].Y + borderWidth;
                border2[1].X = corners[1].X - borderWidth;
                border2[1].Y = corners[1].Y + borderWidth;
                border2[2].X = corners[2].X - borderWidth;
                border2[2].Y = corners[2].Y - borderWidth;
                border2[3].X = corners[3].X + borderWidth;
                border2[3].Y = corners[3].Y - borderWidth;
            }
            else if (borderType == BorderType.Outer && borderWidth > 0)
            {
                border1 = new Vector2[cornerCount];
                border1[0].X = corners[0].X - borderWidth;
                border1[0].Y = corners[0].Y - borderWidth;
                border1[1].X = corners[1].X + borderWidth;
                border1[1].Y = corners[1].Y - borderWidth;
                border1[2].X = corners[2].X + borderWidth;
                border1[2].Y = corners[2].Y + borderWidth;
                border1[3].X = corners[3].X - borderWidth;
                border1[3].Y = corners[3].Y + borderWidth;
            }

            // Calculate transformation matrix.
            Matrix mtx = Matrix.RotationZ(radians) * Matrix.Translation(center.X, center.Y, 0);

            // Transform with the matrix.
            corners = Vector2.TransformCoordinate(corners, ref mtx);
            // Rotates first, then translates to position, and does this for every outline that was
            // built, so the fill and border stay aligned.
            if (border1 != null)
                border1 = Vector2.TransformCoordinate(border1, ref mtx);
            if (border2 != null)
                border2 = Vector2.TransformCoordinate(border2, ref mtx);

            // Create polygon.
            int cornerCount2 = 2;
            // Holds a triangle count: two for the fill quad, plus eight when a border ring exists.
            // That gives an array of 6 or 30 vertices.
            if (border1 != null)
                cornerCount2 += 8;  // 1*4 + 1*4
            if (border2 != null)
                cornerCount2 += 8;  // 1*4 + 1*4
            int indexCount = cornerCount2 * 3;
            YI[] polygon = new YI[indexCount];

            // Calculate arrow direction. 
            int arrowColor, bgColor, c1, c2, c3, c4;
            arrowColor = arrowFillColor.ToArgb();
            bgColor = backgroundFillColor.ToArgb();
            // A direction whose numeric value is 0 makes both fill colours arrowFillColor, so the
            // fill is one flat colour.
            if ((int)direction == 0)
                bgColor = arrowColor;
            // c1, c2, c3 and c4 are the colours for fill corners 0, 3, 1 and 2 respectively, as
            // the vertex writes below show. These defaults match the Down case, so any direction
            // not listed is shaded like Down.
            c1 = arrowColor;
            c2 = bgColor;
            c3 = arrowColor;
            c4 = bgColor;
            // Down and Vertical put arrowColor on corners 0 and 1 (the min-Y edge) and bgColor on
            // corners 2 and 3, while Up swaps them. Right and Horizontal put arrowColor on corners
            // 0 and 3 (the min-X edge), while Left swaps those. The blend runs along the unrotated
            // axis and turns with the rectangle.
            if (direction == Direction.Down || direction == Direction.Vertical)
            {
                c1 = arrowColor;
                c2 = bgColor;
                c3 = arrowColor;
                c4 = bgColor;
            }
            else if (direction == Direction.Up)
            {
                c1 = bgColor;
                c2 = arrowColor;
                c3 = bgColor;
                c4 = arrowColor;
            }
            else if (direction == Direction.Right || direction == Direction.Horizontal)
            {
                c1 = arrowColor;
                c2 = arrowColor;
                c3 = bgColor;
                c4 = bgColor;
            }
            else if (direction == Direction.Left)
            {
                c1 = bgColor;
                c2 = bgColor;
                c3 = arrowColor;
                c4 = arrowColor;
            }

            // Create polygon.
            int Index = 0;

            // Arrow.
            Vector2[] border3 = null;
            Vector2[] border4 = null;

            // border3 is the outline that gets filled, and border4 is the outer edge of the ring.
            // With an inner border the fill shrinks to border2 and the ring runs out to the
            // corners. With an outer border the fill is the full rectangle and the ring runs out
            // to border1. border4 stays null without a border, and also for an outer type whose
            // borderWidth is zero or less.
            if (borderType == BorderType.Inner && borderWidth > 0)
            {
                border3 = border2;
                border4 = corners;
            }
            else if (borderType == BorderType.Outer)
            {
                border3 = corners;
                border4 = border1;
            }
            else
            {
                border3 = corners;
            }

            // Calculate bounds.
            float xmin = float.MaxValue;
            float xmax = float.MinValue;
            float ymin = float.MaxValue;
            float ymax = float.MinValue;
            // Finds the axis-aligned bounds of the rotated fill outline by scanning its four
            // corners.
            for (int i = 0; i < cornerCount; i++)
            {
                if (border3[i].X < xmin)
                    xmin = border3[i].X;
                if (border3[i].X > xmax)
                    xmax = border3[i].X;
                if (border3[i].Y < ymin)
                    ymin = border3[i].Y;
                if (border3[i].Y > ymax)
                    ymax = border3[i].Y;
            }
            // The int casts truncate the position and the width and height separately. For
            // example, xmin 10.7 and xmax 50.2 give X 10 and width 39.
            result = new Rectangle((int)xmin, (int)ymin, (int)(xmax - xmin), (int)(ymax - ymin));

            // Two fill triangles, corners (0, 1, 2) and (2, 3, 0), cover the quad. Corners 0 and 2
            // appear twice and carry the same colour each time, so the shared diagonal blends
            // evenly.
            polygon[Index].F = c1;
            polygon[Index].B = border3[0].X;
            polygon[Index++].C = border3[0].Y;
            polygon[Index].F = c3;
            polygon[Index].B = border3[1].X;
            polygon[Index++].C = border3[1].Y;
            polygon[Index].F = c4;
            polygon[Index].B = border3[2].X;
            polygon[Index++].C = border3[2].Y;
            polygon[Index].F = c4;
            polygon[Index].B = border3[2].X;
            polygon[Index++].C = border3[2].Y;
            polygon[Index].F = c2;
            polygon[Index].B = border3[3].X;
            polygon[Index++].C = border3[3].Y;
            polygon[Index].F = c1;
            polygon[Index].B = border3[0].X;
            polygon[Index++].C = border3[0].Y;

            // Border.
            if (border4 != null)
            {
                // Border - start.
                int borderArgb1 = borderColor1.ToArgb();
                int borderArgb2 = borderColor2.ToArgb();

                // Uses the same 24-vertex ring layout as WJ, two triangles per side in side order
                // 0–1, 1–2, 2–3, 3–0, here stretched between border3 and border4. Index finishes
                // at 6 + 24 = 30, which is the array length.
                polygon[Index].F = borderArgb1;
                polygon[Index].B = border4[0].X;
                polygon[Index++].C = border4[0].Y;
                polygon[Index].F = borderArgb2;
                polygon[Index].B = border3[1].X;
                polygon[Index++].C = border3[1].Y;
                polygon[Index].F = borderArgb2;
                polygon[Index].B = border3[0].X;
                polygon[Index++].C = border3[0].Y;
                polygon[Index].F = borderArgb1;
                polygon[Index].B = border4[0].X;
                polygon[Index++].C = border4[0].Y;
                polygon[Index].F = borderArgb1;
                polygon[Index].B = border4[1].X;
                polygon[Index++].C = border4[1].Y;
                polygon[Index].F = borderArgb2;
                polygon[Index].B = border3[1].X;
                polygon[Index++].C = border3[1].Y;
                polygon[Index].F = borderArgb1;
                polygon[Index].B = border3[1].X;
                polygon[Index++].C = border3[1].Y;
                polygon[Index].F = borderArgb2;
                polygon[Index].B = border4[1].X;
                polygon[Index++].C = border4[1].Y;
                polygon[Index].F = borderArgb1;
                polygon[Index].B = border3[2].X;
                polygon[Index++].C = border3[2].Y;
                polygon[Index].F = borderArgb2;
                polygon[Index].B = border4[1].X;
                polygon[Index++].C = border4[1].Y;
                polygon[Index].F = borderArgb2;
                polygon[Index].B = border4[2].X;
                polygon[Index++].C = border4[2].Y;
                polygon[Index].F = borderArgb1;
                polygon[Index].B = border3[2].X;
                polygon[Index++].C = border3[2].Y;
                polygon[Index].F = borderArgb2;
                polygon[Index].B = border4[2].X;
                polygon[Index++].C = border4[2].Y;
                polygon[Index].F = borderArgb1;
                polygon[Index].B = border3[3].X;
                polygon[Index++].C = border3[3].Y;
                polygon[Index].F = borderArgb1;
                polygon[Index].B = border3[2].X;
                polygon[Index++].C = border3[2].Y;
                polygon[Index].F = borderArgb2;
                polygon[Index].B = border4[2].X;
                polygon[Index++].C = border4[2].Y;
                polygon[Index].F = borderArgb2;
                polygon[Index].B = border4[3].X;
                polygon[Index++].C = border4[3].Y;
                polygon[Index].F = borderArgb1;
                polygon[Index].B = border3[3].X;
                polygon[Index++].C = border3[3].Y;
                polygon[Index].F = borderArgb1;
                polygon[Index].B = border4[0].X;
                polygon[Index++].C = border4[0].Y;
                polygon[Index].F = borderArgb2;
                polygon[Index].B = border3[0].X;
                polygon[Index++].C = border3[0].Y;
                polygon[Index].F = borderArgb1;
                polygon[Index].B = border4[3].X;
                polygon[Index++].C = border4[3].Y;
                polygon[Index].F = borderArgb2;
                polygon[Index].B = border3[0].X;
                polygon[Index++].C = border3[0].Y;
                polygon[Index].F = borderArgb2;
                polygon[Index].B = border3[3].X;
                polygon[Index++].C = border3[3].Y;
                polygon[Index].F = borderArgb1;
                polygon[Index].B = border4[3].X;
                polygon[Index++].C = border4[3].Y;
                // Border - end.
            }

            // Set fill mode.
            bool previousFillMode = this.FC;
            // Applies the same conditional DG toggle as WJ, and FC's earlier value is restored
            // after the draw.
            if (angle % 90 != 0)
            {
                this.DG(true);
            }

            // Draw.
            if (this.M)
                ZJ<YI>(PrimitiveType.TriangleList, polygon);
            else
                ZJ<AJ>(PrimitiveType.TriangleList, LF.H(polygon));

            if (angle % 90 != 0)
            {
                this.DG(previousFillMode);
            }

            return result;
        }

        /// <summary>
        /// Computes, without drawing, the axis-aligned bounds of a rectangle of the given size
        /// rotated by angle degrees about its relativeOrigin point, with that point placed at
        /// position. It uses the same corner layout and matrix as XJ, so it matches the outline XJ
        /// fills when there is no inner border, without the int truncation. Example: size 100x50,
        /// origin (0.5, 0.5), angle 90 and position (200, 100) give about (175, 50, 50, 100).
        /// </summary>
        internal RectangleF YJ(SizeFloat size, double angle, PointFloat relativeOrigin, PointFloat position)
        {
            // Rectangle.Empty converts implicitly to an empty RectangleF. This value is returned
            // when TD is null, even though nothing is drawn here.
            RectangleF result = Rectangle.Empty;
            if (TD == null)
                return result;

            // Rotate rectangle.
            float width = size.Width, height = size.Height;
            float radians = -(float)(Math.PI / 180 * angle);
            Vector2 center = new Vector2(position.X, position.Y);

            // Calculate corners.
            int cornerCount = 4;
            Vector2[] corners = new Vector2[cornerCount];
            corners[0].X = -relativeOrigin.X * width;
            corners[0].Y = -relativeOrigin.Y * height;
            corners[1].X = (1.0f - relativeOrigin.X) * width;
            corners[1].Y = -relativeOrigin.Y * height;
            corners[2].X = (1.0f - relativeOrigin.X) * width;
            corners[2].Y = (1.0f - relativeOrigin.Y) * height;
            corners[3].X = -relativeOrigin.X * width;
            corners[3].Y = (1.0f - relativeOrigin.Y) * height;

            // Calculate transformation matrix.
            Matrix mtx = Matrix.RotationZ(radians) * Matrix.Translation(center.X, center.Y, 0);

            // Transform with the matrix.
            corners = Vector2.TransformCoordinate(corners, ref mtx);

            // Calculate bounds.
            float xmin = float.MaxValue;
            float xmax = float.MinValue;
            float ymin = float.MaxValue;
            float ymax = float.MinValue;
            // The min and max over the four rotated corners give the tightest upright box around
            // them.
            for (int i = 0; i < cornerCount; i++)
            {
                if (corners[i].X < xmin)
                    xmin = corners[i].X;
                if (corners[i].X > xmax)
                    xmax = corners[i].X;
                if (corners[i].Y < ymin)
                    ymin = corners[i].Y;
                if (corners[i].Y > ymax)
                    ymax = corners[i].Y;
            }
            result = new RectangleF(xmin, ymin, xmax - xmin, ymax - ymin);

            return result;
        }

        /// <summary> 
        /// Draws given vertex array containing parts of lines, joints. 
        /// </summary> 
        /// <param name="type">Type of primitive data.</param> 
        /// <param name="points">Array containing vertices to be drawn.</param> 
        private void ZJ<T>(PrimitiveType type, T[] points) where T : struct
        {
            // Nothing is drawn for a null or empty array, or when AD is zero. AD also caps how
            // many vertices go into one draw call in the chunked branches below.
            if (points == null || points.Length == 0)
                return;
            if (this.AD == 0)
                return;

            // Set vertex declaration.
            if (points[0] is AJ)
                TD.VertexDeclaration = KC;
            else if (points[0] is ZI)
                TD.VertexDeclaration = MC;
            else if (points[0] is BJ)
                TD.VertexDeclaration = NC;
            else if (points[0] is BE)
                TD.VertexDeclaration = PC;
            else if (points[0] is EE)
                TD.VertexDeclaration = OC;
            else if (points[0] is FE)
                TD.VertexDeclaration = RC;
            else if (points[0] is LE)
                TD.VertexDeclaration = QC;
            else if (M)
                TD.VertexDeclaration = LC;
            else
            {
                // The vertex declaration is chosen from the runtime type of the first element,
                // checked in order AJ, ZI, BJ, BE, EE, FE, LE. Any other type uses LC when M is
                // true. This branch is reached otherwise: it reports
                // FastVertexFormatIsNotSupported through ak and draws nothing.
                ak.Invoke(global::Arction.WPF.LightningChartUltimate.ErrorType.FastVertexFormatIsNotSupported, global::Arction.WPF.LightningChartUltimate.ChartTools.ErrorTypeToString(global::Arction.WPF.LightningChartUltimate.ErrorType.FastVertexFormatIsNotSupported),
                DK.B(62581), this, this, DateTime.Now);
                return;
            }

            if (type == PrimitiveType.TriangleList)
            {
                int count = points.Length;
                int verticesPerPrimitive = 3;
                // A triangle list longer than AD vertices is drawn in several calls over the same
                // array, with start marking each chunk's first vertex. Each chunk holds at most AD
                // vertices, trimmed to whole triangles. Example: AD 1000 with 2400 vertices gives
                // chunks of 999, 999 and 402 vertices, which is 333, 333 and 134 triangles.
                if (count > this.AD)
                {
                    int start = 0;
                    int chunk = 0;
                    while (start < count)
                    {
                        chunk = count - start;
                        if (chunk > this.AD)
                            chunk = this.AD;
                        // Trimming to a multiple of three keeps every chunk starting on a triangle
                        // boundary, so no triangle is split across calls.
                        chunk -= chunk % verticesPerPrimitive;
                        TD.DrawUserPrimitives<T>(type, start, chunk / verticesPerPrimitive, points);
                        start += chunk;
                    }
                }
                else
                {
                    // Integer division drops any trailing vertices that do not complete a
                    // triangle.
                    TD.DrawUserPrimitives<T>(type, count / verticesPerPrimitive, points);
                }
            }
            else if (type == PrimitiveType.TriangleStrip)
            {
                // Calculate primitive count = vertex count - 2.
                int primitiveCount = points.Length - 2;
                // A strip of n vertices forms n - 2 triangles, so VJ's four vertices give two.
                // Strips are not split by AD.
                TD.DrawUserPrimitives<T>(type, primitiveCount, points);
            }
            else if (type == PrimitiveType.TriangleFan)
            { }
            else if (type == PrimitiveType.LineList)
            {
                int count = points.Length;
                int verticesPerPrimitive = 2;
                // Line lists are chunked the same way as triangle lists, but trimmed to pairs, so
                // no segment is split between calls.
                if (count > this.AD)
                {
                    int start = 0;
                    int chunk = 0;
                    while (start < count)
                    {
                        chunk = count - start;
                        if (chunk > this.AD)
                            chunk = this.AD;
                        chunk -= chunk % verticesPerPrimitive;
                        TD.DrawUserPrimitives<T>(type, start, chunk / verticesPerPrimitive, points);
                        start += chunk;
                    }
                }
                else
                {
                    TD.DrawUserPrimitives<T>(type, count / verticesPerPrimitive, points);
                }
            }
            else if (type == PrimitiveType.LineStrip)
            {
                int count = points.Length;
                // A full chunk of AD vertices draws AD - 1 connected segments. start then advances
                // by only AD - 1, so the last vertex of one chunk is the first of the next and the
                // strip stays unbroken. Example: AD 100 with 250 vertices draws 99 + 99 + 51 = 249
                // segments, starting at vertices 0, 99 and 198.
                if (count > this.AD)
                {
                    int start = 0;
                    int chunk = 0;
                    while (start < count)
                    {
                        chunk = count - start;
                        if (chunk > this.AD)
                        {
                            chunk = this.AD;
                            TD.DrawUserPrimitives<T>(type, start, chunk - 1, points);
                            start += chunk - 1;
                        }
                        else
                        {
                            TD.DrawUserPrimitives<T>(type, start, chunk - 1, points);
                            start += chunk;
                        }
                    }
                }
                else
                {
                    // A strip of n vertices has n - 1 segments.
                    TD.DrawUserPrimitives<T>(type, count - 1, points);
                }
            }
            else if (type == PrimitiveType.PointList)
            {
                int count = points.Length;
                // Each point is its own primitive, so chunks need no trimming and the primitive
                // count equals the vertex count.
                if (count > this.AD)
                {
                    int start = 0;
                    int chunk = 0;
                    while (start < count)
                    {
                        chunk = count - start;
                        if (chunk > this.AD)
                            chunk = this.AD;
                        TD.DrawUserPrimitives<T>(type, start, chunk, points);
                        start += chunk;
                    }
                }
                else
                {
                    TD.DrawUserPrimitives<T>(type, count, points);
                }
            }
        }

        /// <summary> 
        /// Draws given indexed vertex array and index array. 
        /// </summary> 
        /// <typeparam name="TVertex">Type of structure array containing vertex data.</typeparam> 
        /// <typeparam name="TIndex">Type of uint or ushort array containing index data.</typeparam> 
        /// <param name="type">Type of primitive data.</param> 
        /// <param name="points">Array containing vertices to be drawn.</param> 
        /// <param name="indices">Array containing indices.</param> 
        private void AK<TVertex, TIndex>(PrimitiveType type, TVertex[] points, TIndex[] indices) where TVertex : struct where TIndex : struct
        {
            // Drawing is skipped when either the vertex array or the index array is null or empty.
            if (points == null || points.Length == 0)
                return;
            if (indices == null || indices.Length == 0)
                return;
            // Set vertex declaration.
            if (points[0] is AJ)
                TD.VertexDeclaration = KC;
            else if (points[0] is BE)
                TD.VertexDeclaration = PC;
            else if (points[0] is ZI)
                TD.VertexDeclaration = MC;
            else if (points[0] is BJ)
                TD.VertexDeclaration = NC;
            else if (points[0] is EE)
                TD.VertexDeclaration = OC;
            else if (points[0] is LE)
                TD.VertexDeclaration = QC;
            else if (M)
                TD.VertexDeclaration = LC;
            else
            {
                // The vertex declaration is chosen from the first element's type, checked in order
                // AJ, BE, ZI, BJ, EE, LE, with LC used when M is true. Any other case reports
                // FastVertexFormatIsNotSupported through ak and draws nothing.
                ak.Invoke(global::Arction.WPF.LightningChartUltimate.ErrorType.FastVertexFormatIsNotSupported, global::Arction.WPF.LightningChartUltimate.ChartTools.ErrorTypeToString(global::Arction.WPF.LightningChartUltimate.ErrorType.FastVertexFormatIsNotSupported),
                DK.B(62581), this, this, DateTime.Now);
                return;
            }

            // Set index format.
            Format format = Format.Index16;
            // The index width comes from the first element: uint selects 32-bit indices, and any
            // other TIndex is sent as 16-bit.
            if (indices[0] is uint)
                format = Format.Index32;

            // Call DirectX.
            if (type == PrimitiveType.TriangleList)
            {
                int count = points.Length;
                int verticesPerPrimitive = 3;
                // Only triangle lists are drawn here. When there are more vertices than AD, the
                // index array is walked in slices of at most AD indices, trimmed to whole
                // triangles. Every call still gets the full vertex array, with minimum index 0 and
                // all count vertices. The loop stops if a slice would hold no triangle. Example:
                // AD 600 with 1500 indices gives slices of 600, 600 and 300, which is 200, 200 and
                // 100 triangles.
                if (count > this.AD)
                {
                    int start = 0;
                    int chunk = 0;
                    while (start < indices.Length)
                    {
                        chunk = indices.Length - start;
                        if (chunk > this.AD) chunk = this.AD;
                        chunk -= chunk % verticesPerPrimitive;
                        if (chunk == 0)
                            break;
                        TD.DrawIndexedUserPrimitives<TIndex, TVertex>(type, start, 0, count, chunk / verticesPerPrimitive, indices, format, points);
                        start += chunk;
                    }
                }
                else
                {
                    // With AD vertices or fewer, one call draws indices.Length / 3 triangles, and
                    // any trailing indices that do not complete a triangle are ignored.
                    TD.DrawIndexedUserPrimitives<TIndex, TVertex>(PrimitiveType.TriangleList, 0, count, indices.Length / verticesPerPrimitive, indices, format, points);
                }
            }
        }

        /// <summary> 
        /// Removes duplicate coordinates. 
        /// </summary> 
        /// <param name="coords">Coordinate array.</param> 
        /// <returns>Cleaned coordinate array.</returns> 
        internal PointFloat[] BK(PointFloat[] coords)
        {
            // A null array gives null, and an array of zero or one element is returned as the same
            // instance. Any longer input produces a new array.
            if (coords == null)
                return null;
            int coordArrayLength = coords.Length;
            if (coordArrayLength < 2)
                return coords;

            // Remove duplicates.
            PointFloat[] coords2 = new PointFloat[coordArrayLength];

            PointFloat coord1 = new PointFloat();
            // range is the minimum step, in coordinate units, on at least one axis for a point to
            // count as new.
            float range = 1;
            int index = 0;
            // The first point is always kept, and coord1 tracks the last kept point.
            coord1 = coords[0];
            coords2[index++] = coord1;
            for (int i = 1; i < coordArrayLength; i++)
            {
                // A point is kept only if it differs from the last kept point by at least 1 on X
                // or on Y. Comparing with the last kept point, not the previous input point, also
                // thins slow drift. Example: (0,0), (0.5,0.2), (0.9,0.9), (1.0,0) keeps only (0,0)
                // and (1.0,0). Only near-duplicates that follow each other are dropped, so a later
                // return to an earlier spot is kept.
                if (coords[i].X <= coord1.X - range ||
                    coords[i].X >= coord1.X + range ||
                    coords[i].Y <= coord1.Y - range ||
                    coords[i].Y >= coord1.Y + range)
                {
                    coord1 = coords[i];
                    coords2[index++] = coord1;
                }
            }
            // Shrinks the result to the number of points kept; when nothing was dropped, the
            // full-length copy is returned as it is.
            if (index < coordArrayLength)
            {
                Array.Resize(ref coords2, index);
            }

            return coords2;
        }
    }
}
