/*
 * Builds the vertex lists for 2D rectangle fills, batches of gradient rectangles and point
 * markers, and picks a builder for 3D point shapes. Every quad is written as two triangles of six
 * YI vertices, each with a position in B and C and a packed ARGB colour in F. After writing, the
 * array is trimmed to the count actually filled. When M is set, the YI array goes into XI.C;
 * otherwise the result of LF.H on it goes into XI.B. YH passes its XI straight to WI, while ZH and
 * AI return theirs to the caller, and BI returns whatever CI or HI builds.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SharpDX;
using SharpDX.Direct3D9;
using A;
using Arction.WPF.LightningChartUltimate;
using Arction.WPF.LightningChartUltimate.Views.View3D;

namespace A
{
    internal partial class JJ : SharpDX.Component
    {
        #region Private methods

        /// <summary>
        /// Draws a rectangular fill. A bitmap fill is drawn through the texture cache,
        /// and a positive corner size adds a frame of that thickness in the given color.
        /// </summary>
        private void YH(float cornerSize, ref System.Drawing.Color color, ref System.Drawing.Rectangle bounds, Arction.WPF.LightningChartUltimate.Fill fill, ref System.Drawing.RectangleF fillRect)
        {
            YI[] vertices = null;
            // colorCount is fixed at 1, so the buffer holds 6 slots for the fill plus 24 for the
            // frame when cornerSize is positive. That makes 30 at most and 6 at least.
            int colorCount = 1;
            //Standard rectangle with sharp corners (2 triangles = 6 vertices).
            int vertexCount = colorCount * 2 * 3;
            bool drawFrame = false;
            //Frame around the rectangle (4 strips of 2 triangles = 24 vertices)
            if (cornerSize > 0)
            {
                drawFrame = true;
                vertexCount += colorCount * 4 * 2 * 3;
            }

            //Create array of correct size
            vertices = new YI[vertexCount];
            //Index to vertex array
            int index = 0;

            // The XI starts with G cleared and A set to the DI.G format. Its vertex data is
            // attached only at the end, and only if at least one vertex was written.
            XI primitive = new XI();
            primitive.G = null;
            primitive.A = global::A.DI.G;

            // The bitmap branch writes no vertices, so index stays 0. Any frame vertices then
            // start at slot 0 and the six fill slots at the end are trimmed away.
            if (fill.m_enumStyle == RectFillStyle.Bitmap)
            {
                //Create new texture cache
                if (fill.m_bitmapFill.TT == null || fill.m_bitmapFill.TT.I)
                {
                    fill.m_bitmapFill.TT = this.JH(fill.m_bitmapFill.m_image, fill.m_bitmapFill.m_btImageAlpha, false);
                }

                // VH gets both the integer bounds and the float fillRect, plus the bitmap layout
                // settings and tint colour. The last two arguments are passed as zero.
                VH(bounds, fillRect, fill.m_bitmapFill.TT, fill.m_bitmapFill.m_enumLayout, fill.m_bitmapFill.NDB, fill.m_bitmapFill.ODB, fill.m_bitmapFill.m_imageTintColor, 0, 0);
            }
            else if (fill.m_enumStyle != RectFillStyle.None)
            {
                // A colour fill takes the first 6 vertices of the buffer sized above, in the
                // fill's colour; a bitmap fill is drawn by the texture call instead.
                int fillArgb = fill.m_color.ToArgb();
                // The loop bound of 6 matches exactly the six fill slots written below. Colours
                // are set first and positions after, so the two passes must cover the same slots.
                for (int i = 0; i < 6; i++)
                {
                    vertices[i].F = fillArgb;
                }

                // The two triangles are (top-left, top-right, bottom-left) and (top-right,
                // bottom-right, bottom-left). For example, fillRect (10, 20, 100, 50) gives
                // (10,20), (110,20), (10,70), then (110,20), (110,70), (10,70).
                vertices[index].B = fillRect.X;
                vertices[index].C = fillRect.Y;
                index++;
                vertices[index].B = fillRect.X + fillRect.Width;
                vertices[index].C = fillRect.Y;
                index++;
                vertices[index].B = fillRect.X;
                vertices[index].C = fillRect.Y + fillRect.Height;
                index++;
                vertices[index].B = fillRect.X + fillRect.Width;
                vertices[index].C = fillRect.Y;
                index++;
                vertices[index].B = fillRect.X + fillRect.Width;
                vertices[index].C = fillRect.Y + fillRect.Height;
                index++;
                vertices[index].B = fillRect.X;
                vertices[index].C = fillRect.Y + fillRect.Height;
                index++;
            }

            // The frame is four strips inside fillRect, cornerSize thick. The top and bottom
            // strips run the full width, and the left and right strips fit between them, so no
            // corner is covered twice. With fillRect (10, 20, 100, 50) and cornerSize 2, the top
            // strip spans y 20 to 22, the bottom strip y 68 to 70, the left strip x 10 to 12 and
            // the right strip x 108 to 110, both of the side strips spanning y 22 to 68.
            if (drawFrame)
            {
                // The 24 frame vertices follow the fill's, so the frame lies on top of it.
                //Set vertex colors
                int argb = color.ToArgb();
                // The 24 frame slots start at the current index: 6 after a colour fill, or 0 when
                // the fill was a bitmap or None.
                for (int i = index; i < index + 24; i++)
                {
                    vertices[i].F = argb;
                }

                //Top edge
                vertices[index].B = fillRect.X;
                vertices[index].C = fillRect.Y;
                index++;
                vertices[index].B = fillRect.X + fillRect.Width;
                vertices[index].C = fillRect.Y;
                index++;
                vertices[index].B = fillRect.X;
                vertices[index].C = fillRect.Y + cornerSize;
                index++;
                vertices[index].B = fillRect.X + fillRect.Width;
                vertices[index].C = fillRect.Y;
                index++;
                vertices[index].B = fillRect.X + fillRect.Width;
                vertices[index].C = fillRect.Y + cornerSize;
                index++;
                vertices[index].B = fillRect.X;
                vertices[index].C = fillRect.Y + cornerSize;
                index++;

                //Bottom edge
                vertices[index].B = fillRect.X;
                // The bottom strip mirrors the top one, from Y + Height − cornerSize down to Y +
                // Height, using the same triangle order as the fill.
                vertices[index].C = fillRect.Y + fillRect.Height - cornerSize;
                index++;
                vertices[index].B = fillRect.X + fillRect.Width;
                vertices[index].C = fillRect.Y + fillRect.Height - cornerSize;
                index++;
                vertices[index].B = fillRect.X;
                vertices[index].C = fillRect.Y + fillRect.Height;
                index++;
                vertices[index].B = fillRect.X + fillRect.Width;
                vertices[index].C = fillRect.Y + fillRect.Height - cornerSize;
                index++;
                vertices[index].B = fillRect.X + fillRect.Width;
                vertices[index].C = fillRect.Y + fillRect.Height;
                index++;
                vertices[index].B = fillRect.X;
                vertices[index].C = fillRect.Y + fillRect.Height;
                index++;

                //Left edge
                vertices[index].B = fillRect.X;
                // The left strip spans x from X to X + cornerSize. Vertically it runs only between
                // the inner edges of the top and bottom strips.
                vertices[index].C = fillRect.Y + cornerSize;
                index++;
                vertices[index].B = fillRect.X + cornerSize;
                vertices[index].C = fillRect.Y + cornerSize;
                index++;
                vertices[index].B = fillRect.X;
                vertices[index].C = fillRect.Y + fillRect.Height - cornerSize;
                index++;
                vertices[index].B = fillRect.X + cornerSize;
                vertices[index].C = fillRect.Y + cornerSize;
                index++;
                vertices[index].B = fillRect.X + cornerSize;
                vertices[index].C = fillRect.Y + fillRect.Height - cornerSize;
                index++;
                vertices[index].B = fillRect.X;
                vertices[index].C = fillRect.Y + fillRect.Height - cornerSize;
                index++;

                //Right edge
                vertices[index].B = fillRect.X + fillRect.Width - cornerSize;
                // The right strip spans x from X + Width − cornerSize to X + Width, over the same
                // vertical range as the left strip.
                vertices[index].C = fillRect.Y + cornerSize;
                index++;
                vertices[index].B = fillRect.X + fillRect.Width;
                vertices[index].C = fillRect.Y + cornerSize;
                index++;
                vertices[index].B = fillRect.X + fillRect.Width - cornerSize;
                vertices[index].C = fillRect.Y + fillRect.Height - cornerSize;
                index++;
                vertices[index].B = fillRect.X + fillRect.Width;
                vertices[index].C = fillRect.Y + cornerSize;
                index++;
                vertices[index].B = fillRect.X + fillRect.Width;
                vertices[index].C = fillRect.Y + fillRect.Height - cornerSize;
                index++;
                vertices[index].B = fillRect.X + fillRect.Width - cornerSize;
                vertices[index].C = fillRect.Y + fillRect.Height - cornerSize;
                index++;
            }

            // Nothing is submitted when there is neither a colour fill nor a frame; otherwise
            // the buffer is trimmed to the vertices written (a bitmap fill leaves 6 unused).
            if (index > 0)
            {
                // A colour fill with a frame uses all 30 slots and needs no resize. A bitmap with
                // a frame writes 24, so the array is shrunk from 30 to 24.
                if (vertices.Length != index) Array.Resize(ref vertices, index);

                // M decides how the vertices are stored. When set, the YI array goes into C as it
                // is; otherwise the result of LF.H on it goes into B.
                if (M)
                {
                    primitive.C = vertices;
                }
                else
                {
                    primitive.B = global::A.LF.H(vertices);
                }
                // YH returns nothing; the finished XI is handed to WI here. With a bitmap fill and
                // no frame, the only drawing done is the VH call.
                this.WI(primitive);
            }
        }

        #endregion
        #region Internal Methods - Primitives

        /// <summary>
        /// Returns XI class containing rectangle fill layers (border, background)
        /// </summary>
        internal XI ZH(System.Drawing.RectangleF[] rects, System.Drawing.Color color1, System.Drawing.Color color2, Arction.WPF.LightningChartUltimate.Direction direction, float borderWidth, System.Drawing.Color borderColor)
        {
            // Every rectangle in the batch ends up in one XI with format DI.G. This lets many
            // rectangles be submitted together.
            DI format = global::A.DI.G;
            YI[] vertices = null;

            XI primitive = new XI();
            primitive.G = null;
            primitive.A = format;

            // rects is dereferenced directly, so it must not be null. An empty array gives a
            // zero-length vertex list.
            int rectCount = rects.Length;
            // The buffer is sized for the worst case of 6 vertices per rectangle plus 24 per
            // rectangle for a border. For example, 3 rectangles with borderWidth 1 give 3·6 + 3·24
            // = 90 slots.
            int vertexCount = rectCount * 2 * 3;
            bool drawBorder = false;
            if (borderWidth > 0)
            {
                drawBorder = true;
                vertexCount += rectCount * 4 * 2 * 3;
            }

            vertices = new YI[vertexCount];

            int argb1 = color1.ToArgb();
            int argb2 = color2.ToArgb();

            // With Constant, both colours become color1, so whichever branch runs below gives all
            // four corners the same colour.
            if (direction == Arction.WPF.LightningChartUltimate.Direction.Constant)
            {
                argb2 = argb1;
            }

            // These defaults put color1 on top and color2 at the bottom. Any Direction value not
            // matched below keeps this vertical layout.
            int topLeft = argb1;
            int bottomLeft = argb2;
            int topRight = argb1;
            int bottomRight = argb2;

            // Down and Vertical restate the defaults: color1 on the top edge, color2 on the bottom
            // edge.
            if (direction == Arction.WPF.LightningChartUltimate.Direction.Down || direction == Arction.WPF.LightningChartUltimate.Direction.Vertical)
            {
                topLeft = argb1;
                bottomLeft = argb2;
                topRight = argb1;
                bottomRight = argb2;
            }
            else if (direction == Arction.WPF.LightningChartUltimate.Direction.Up)
            {
                // Up swaps the vertical layout, so color2 is on top and color1 at the bottom.
                topLeft = argb2;
                bottomLeft = argb1;
                topRight = argb2;
                bottomRight = argb1;
            }
            else if (direction == Arction.WPF.LightningChartUltimate.Direction.Right || direction == Arction.WPF.LightningChartUltimate.Direction.Horizontal)
            {
                // Right and Horizontal put color1 on both left corners and color2 on both right
                // corners.
                topLeft = argb1;
                bottomLeft = argb1;
                topRight = argb2;
                bottomRight = argb2;
            }
            else if (direction == Arction.WPF.LightningChartUltimate.Direction.Left)
            {
                // Left swaps the horizontal layout, so color2 is on the left and color1 on the
                // right.
                topLeft = argb2;
                bottomLeft = argb2;
                topRight = argb1;
                bottomRight = argb1;
            }

            int index = 0;
            // The four corner colours are worked out once, before this loop. Every rectangle in
            // the batch therefore shares the same gradient layout.
            for (int i = 0; i < rectCount; i++)
            {
                System.Drawing.RectangleF rect = rects[i];
                // A rectangle with zero width or height writes no vertices, including no border.
                // Its slots are left empty and removed by the resize after the loop.
                if (rect.Width == 0 || rect.Height == 0) continue;

                //1
                vertices[index].B = rect.X;
                // Each vertex takes the colour of the corner it sits on. Vertex 2 and vertex 4 are
                // both the top-right corner, and vertex 3 and vertex 6 are both the bottom-left,
                // so the two triangles agree where they meet.
                vertices[index].C = rect.Y;
                vertices[index].F = topLeft;
                index++;
                //2
                vertices[index].B = rect.X + rect.Width;
                vertices[index].C = rect.Y;
                vertices[index].F = topRight;
                index++;
                //3
                vertices[index].B = rect.X;
                vertices[index].C = rect.Y + rect.Height;
                vertices[index].F = bottomLeft;
                index++;
                //4
                vertices[index].B = rect.X + rect.Width;
                vertices[index].C = rect.Y;
                vertices[index].F = topRight;
                index++;
                //5
                vertices[index].B = rect.X + rect.Width;
                vertices[index].C = rect.Y + rect.Height;
                vertices[index].F = bottomRight;
                index++;
                //6
                vertices[index].B = rect.X;
                vertices[index].C = rect.Y + rect.Height;
                vertices[index].F = bottomLeft;
                index++;
                // Each rectangle's border follows its own fill in the array, rather than all
                // borders coming after all fills. The border therefore lies over this fill but
                // under the fills of later rectangles.
                if (drawBorder)
                {
                    //Add 24 more vertices for the border
                    int borderArgb = borderColor.ToArgb();
                    // All 24 border slots get borderColor before any positions are written. Here
                    // borderWidth plays the same role as cornerSize in YH.
                    for (int j = 0; j < 24; j++)
                    {
                        vertices[index + j].F = borderArgb;
                    }

                    //Top edge
                    vertices[index].B = rect.X;
                    // The top strip runs across the full width, from rect.Y to rect.Y +
                    // borderWidth.
                    vertices[index].C = rect.Y;
                    index++;
                    vertices[index].B = rect.X + rect.Width;
                    vertices[index].C = rect.Y;
                    index++;
                    vertices[index].B = rect.X;
                    vertices[index].C = rect.Y + borderWidth;
                    index++;
                    vertices[index].B = rect.X + rect.Width;
                    vertices[index].C = rect.Y;
                    index++;
                    vertices[index].B = rect.X + rect.Width;
                    vertices[index].C = rect.Y + borderWidth;
                    index++;
                    vertices[index].B = rect.X;
                    vertices[index].C = rect.Y + borderWidth;
                    index++;

                    //Bottom edge
                    vertices[index].B = rect.X;
                    // The bottom strip runs across the full width, from rect.Y + rect.Height −
                    // borderWidth to the bottom edge.
                    vertices[index].C = rect.Y + rect.Height - borderWidth;
                    index++;
                    vertices[index].B = rect.X + rect.Width;
                    vertices[index].C = rect.Y + rect.Height - borderWidth;
                    index++;
                    vertices[index].B = rect.X;
                    vertices[index].C = rect.Y + rect.Height;
                    index++;
                    vertices[index].B = rect.X + rect.Width;
                    vertices[index].C = rect.Y + rect.Height - borderWidth;
                    index++;
                    vertices[index].B = rect.X + rect.Width;
                    vertices[index].C = rect.Y + rect.Height;
                    index++;
                    vertices[index].B = rect.X;
                    vertices[index].C = rect.Y + rect.Height;
                    index++;

                    //Left edge
                    vertices[index].B = rect.X;
                    // The left strip is borderWidth wide and spans only between the top and bottom
                    // strips, so the corners are not drawn twice.
                    vertices[index].C = rect.Y + borderWidth;
                    index++;
                    vertices[index].B = rect.X + borderWidth;
                    vertices[index].C = rect.Y + borderWidth;
                    index++;
                    vertices[index].B = rect.X;
                    vertices[index].C = rect.Y + rect.Height - borderWidth;
                    index++;
                    vertices[index].B = rect.X + borderWidth;
                    vertices[index].C = rect.Y + borderWidth;
                    index++;
                    vertices[index].B = rect.X + borderWidth;
                    vertices[index].C = rect.Y + rect.Height - borderWidth;
                    index++;
                    vertices[index].B = rect.X;
                    vertices[index].C = rect.Y + rect.Height - borderWidth;
                    index++;

                    //Right edge
                    vertices[index].B = rect.X + rect.Width - borderWidth;
                    // The right strip mirrors the left one against the right edge, over the same
                    // vertical range.
                    vertices[index].C = rect.Y + borderWidth;
                    index++;
                    vertices[index].B = rect.X + rect.Width;
                    vertices[index].C = rect.Y + borderWidth;
                    index++;
                    vertices[index].B = rect.X + rect.Width - borderWidth;
                    vertices[index].C = rect.Y + rect.Height - borderWidth;
                    index++;
                    vertices[index].B = rect.X + rect.Width;
                    vertices[index].C = rect.Y + borderWidth;
                    index++;
                    vertices[index].B = rect.X + rect.Width;
                    vertices[index].C = rect.Y + rect.Height - borderWidth;
                    index++;
                    vertices[index].B = rect.X + rect.Width - borderWidth;
                    vertices[index].C = rect.Y + rect.Height - borderWidth;
                    index++;
                }
            }

            // The array is trimmed to the vertices actually written. In the 90-slot example, if
            // one rectangle has a height of 0, index ends at 60 and the array shrinks to 60.
            if (vertices.Length != index) Array.Resize(ref vertices, index);

            // The vertices are stored the same way as in YH: raw in C when M is set, otherwise the
            // LF.H result in B.
            if (M)
            {
                primitive.C = vertices;
            }
            else
            {
                primitive.B = global::A.LF.H(vertices);
            }

            // The XI is returned to the caller without being submitted, unlike YH, which passes
            // its own XI to WI.
            return primitive;
        }

        /// <summary>
        /// Returns XI class containing whatever shape is desired
        /// </summary>
        /// <param name="points">Coordinates</param>
        /// <param name="style">Style guidelines</param>
        /// <param name="useDefaultShapeForFrequentShapes">Use a simple point primitive for small borderless shapes</param>
        /// <param name="forceDefaultShape">Always use a simple point primitive</param>
        internal XI AI(Arction.WPF.LightningChartUltimate.PointFloat[] points, Arction.WPF.LightningChartUltimate.PointShapeStyle style, bool useDefaultShapeForFrequentShapes, bool forceDefaultShape)
        {
            // Exactly one of the three branches below creates the XI, so a non-null result is
            // returned whichever path is taken.
            XI primitive = null;

            // Bitmap markers use format DI.H. Their data comes from RI in field H, not from a YI
            // vertex array.
            if (style.m_enumShape == Shape.Bitmap)
            {
                primitive = new XI();
                primitive.A = global::A.DI.H;
                //Set data coordinates.
                primitive.H = this.RI(points, style);
                if (style.TT != null && style.TT.G != null)
                {
                    //Set texture cache if exists and is valid.
                    primitive.I = style.TT.G;
                }

            }
            else if (style.m_fBorderWidth <= 0 && style.m_fWidth <= 1 && style.m_fHeight <= 1 && useDefaultShapeForFrequentShapes || forceDefaultShape)
            {
                //A SIMPLE SHAPE (this applies to most 2D chart series shapes)
                primitive = new XI();
                // Because && binds tighter than ||, forceDefaultShape on its own selects this
                // branch whatever the size and border. Otherwise all four tests must pass: for
                // example, width 1, height 1, border 0 and the flag true qualifies, but a width of
                // 2 falls through to the shape branch.
                primitive.A = global::A.DI.I;
                int count = points.Length;
                YI[] vertices = new YI[count];
                // Every point gets one vertex in m_color1. The other colours and the gradient
                // setting in the style are not read on this path.
                int argb = style.m_color1.ToArgb();
                for (int i = 0; i < count; i++)
                {
                    vertices[i].F = argb;
                    vertices[i].B = points[i].X;
                    vertices[i].C = points[i].Y;
                }
                if (M)
                {
                    primitive.C = vertices;
                }
                else
                {
                    primitive.B = global::A.LF.H(vertices);
                }
            }
            else
            {
                // The shape path builds filled triangles. An optional border is drawn as a second,
                // larger copy of the same shape behind the marker.
                DI format = global::A.DI.G;//color by vertex
                YI[] borderVertices = null;
                YI[] shapeVertices = null;
                Arction.WPF.LightningChartUltimate.PointShapeStyle borderStyle = null;
                // The border shape is the marker grown by the border width on every side, filled
                // solid in the border colour at the same angle. For example, a width of 8 with a
                // border of 2 gives a border shape 12 wide.
                if (style.m_fBorderWidth > 0)
                {
                    borderStyle = new Arction.WPF.LightningChartUltimate.PointShapeStyle(null);
                    borderStyle.m_fHeight = style.m_fHeight + 2 * style.m_fBorderWidth;
                    borderStyle.m_fWidth = style.m_fWidth + 2 * style.m_fBorderWidth;
                    borderStyle.m_enumGradientFill = GradientFillPoint.Solid;
                    borderStyle.m_color1 = style.m_colorBorder;
                    borderStyle.m_fAngle = style.m_fAngle;
                }
                primitive = new XI();
                primitive.G = null;
                primitive.A = format;
                // Only Rectangle, Circle and Triangle use borderStyle. Cross, CrossAim, Flag and
                // FlagLightning build their shapes from the original style alone, so no border
                // vertices are made for them.
                if (style.m_enumShape == Shape.Rectangle)
                {
                    if (borderStyle != null)
                    {
                        SharpDX.Vector2[] innerPoints;
                        // EH builds the border and returns innerPoints through its out parameter.
                        // PI then uses those points to build the inner rectangle, so EH must run
                        // first.
                        borderVertices = this.EH(points, borderStyle, style.m_fBorderWidth, out innerPoints);
                        shapeVertices = PI(points, style, innerPoints);
                    }
                    else
                    {
                        shapeVertices = this.OI(points, style);
                    }
                }
                else if (style.m_enumShape == Shape.Circle)
                {
                    if (borderStyle != null)
                    {
                        SharpDX.Vector2[] innerPoints;
                        // In the same way, GH supplies innerPoints for the inner circle built by
                        // the three-argument FH overload.
                        borderVertices = GH(points, borderStyle, style.m_fBorderWidth, out innerPoints);
                        shapeVertices = FH(points, style, innerPoints);
                    }
                    else
                    {
                        shapeVertices = this.FH(points, style);
                    }
                }
                else if (style.m_enumShape == Shape.Cross)
                {
                    shapeVertices = KI(points, style);
                }
                else if (style.m_enumShape == Shape.CrossAim)
                {
                    shapeVertices = LI(points, style);
                }
                else if (style.m_enumShape == Shape.Triangle)
                {
                    if (borderStyle != null)
                    {
                        SharpDX.Vector2[] innerPoints;
                        // The four-argument MI overload builds the triangle border and supplies
                        // innerPoints to NI. Without a border, the two-argument MI builds the
                        // triangle directly.
                        borderVertices = MI(points, borderStyle, style.m_fBorderWidth, out innerPoints);
                        shapeVertices = NI(points, style, innerPoints);
                    }
                    else
                    {
                        shapeVertices = MI(points, style);
                    }
                }
                else if (style.m_enumShape == Shape.Flag)
                {
                    // Flag and FlagLightning share the same builder, JI.
                    shapeVertices = JI(points, style);
                }
                else if (style.m_enumShape == Shape.FlagLightning)
                {
                    shapeVertices = JI(points, style);
                }
                // The border vertices are placed before the shape vertices. This order puts the
                // marker on top of its larger border when the array is drawn.
                if (borderVertices != null)
                {
                    if (M)
                    {
                        // One array is allocated for both parts. The shape vertices are copied in
                        // right after the last border vertex.
                        primitive.C = new YI[borderVertices.Length + shapeVertices.Length];
                        borderVertices.CopyTo(primitive.C, 0);
                        shapeVertices.CopyTo(primitive.C, borderVertices.Length);
                    }
                    else
                    {
                        // In the converted form, the two parts go through LF.H separately. The
                        // shape part is copied in at an offset equal to the border's YI count.
                        primitive.B = new AJ[borderVertices.Length + shapeVertices.Length];
                        global::A.LF.H(borderVertices).CopyTo(primitive.B, 0);
                        global::A.LF.H(shapeVertices).CopyTo(primitive.B, borderVertices.Length);
                    }
                }
                else
                {
                    if (M)
                    {
                        primitive.C = shapeVertices;
                    }
                    else
                    {
                        primitive.B = global::A.LF.H(shapeVertices);
                    }
                }
            }

            return primitive;
        }

        /// <summary>
        /// Builds a 3D point marker. Every shape except Torus goes to CI with the point's width and
        /// height and a matching bar shape. Torus goes to HI instead.
        /// </summary>
        internal XI BI(Arction.WPF.LightningChartUltimate.PointFloat point, Arction.WPF.LightningChartUltimate.Views.View3D.PointStyle3D style, System.Drawing.Color color)
        {
            XI primitive = null;
            DI format = global::A.DI.G;
            primitive = new XI();
            primitive.G = null;
            primitive.A = format;
            Arction.WPF.LightningChartUltimate.PointShapeStyle shapeStyle = new Arction.WPF.LightningChartUltimate.PointShapeStyle(null);
            shapeStyle.Angle = 0;
            shapeStyle.m_color1 = color;
            shapeStyle.m_color2 = color;
            shapeStyle.m_color3 = color;
            shapeStyle.m_fWidth = style.m_size.m_fWidth;
            shapeStyle.m_fHeight = style.m_size.m_fHeight;

            // Sphere and Ellipsoid both map to BarShape3D.Ellipsoid, and Box maps to Simple.
            switch (style.m_shape)
            {
                case PointShape3D.Box:
                    return CI(point, new Arction.WPF.LightningChartUltimate.SizeFloat(style.m_size.m_fWidth, style.m_size.m_fHeight), Arction.WPF.LightningChartUltimate.BarShape3D.Simple, color);
                case PointShape3D.Cone:
                    return CI(point, new Arction.WPF.LightningChartUltimate.SizeFloat(style.m_size.m_fWidth, style.m_size.m_fHeight), Arction.WPF.LightningChartUltimate.BarShape3D.Cone, color);
                case PointShape3D.Cylinder:
                    return CI(point, new Arction.WPF.LightningChartUltimate.SizeFloat(style.m_size.m_fWidth, style.m_size.m_fHeight), Arction.WPF.LightningChartUltimate.BarShape3D.Cylinder, color);
                case PointShape3D.Sphere:
                    return CI(point, new Arction.WPF.LightningChartUltimate.SizeFloat(style.m_size.m_fWidth, style.m_size.m_fHeight), Arction.WPF.LightningChartUltimate.BarShape3D.Ellipsoid, color);
                case PointShape3D.Torus:
                    Arction.WPF.LightningChartUltimate.PointFloat[] outline = null;
                    System.Drawing.RectangleF outlineBounds = default(System.Drawing.RectangleF);
                    // For a torus, HI is given an angle range from 0 to 2π, half the width and a
                    // fifth of the width. For example, a width of 10 passes 5 and 2. The outline
                    // and its bounds are passed as empty locals.
                    return this.HI(point, 0, 2 * Math.PI, 0, 0, style.m_size.m_fWidth / 2, color, color, style.m_size.m_fWidth / 5, ref outline, ref outlineBounds);
                case PointShape3D.Ellipsoid:
                    return CI(point, new Arction.WPF.LightningChartUltimate.SizeFloat(style.m_size.m_fWidth, style.m_size.m_fHeight), Arction.WPF.LightningChartUltimate.BarShape3D.Ellipsoid, color);
            }
            // Any PointShape3D value not listed in the switch falls back to the same Simple box as
            // Box.
            return CI(point, new Arction.WPF.LightningChartUltimate.SizeFloat(style.m_size.m_fWidth, style.m_size.m_fHeight), Arction.WPF.LightningChartUltimate.BarShape3D.Simple, color);
        }

        #endregion
    }
}
