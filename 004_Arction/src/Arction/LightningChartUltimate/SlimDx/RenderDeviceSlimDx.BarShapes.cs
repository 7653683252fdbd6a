/*
 * Builds 2D triangle-list vertex data for three kinds of small filled shapes: flat icons of 3D bar
 * shapes, fans of triangles around a center point, and a rotatable two-color rectangle. Each
 * method puts positions and packed ARGB colors into FastColored2DVertexSlimDX vertices and stores
 * that array in a new DrawDataSlimDX of type TriangleListPrimitives. The field
 * m_bFastVerticesSupported decides where the array goes. When it is set, the array is stored as is
 * in FastPrimitiveVertices. Otherwise it is converted by ConvertFastVerticesToVertices and stored
 * in PrimitiveVertices. The bar-shape method passes two shapes to TriangulateCircleList and
 * TriangulateRectList and builds the others vertex by vertex. The labels on the vertex lines treat
 * smaller Y as the top.
 */
using System;
using System.Drawing;

namespace Arction.LightningChartUltimate.SlimDx
{
    internal partial class RenderDeviceSlimDx
    {
        ////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Creates 2D B-rep nice colored shape for showing shapes, snapping and other places.
        /// </summary>
        /// <param name="centerPoint">Shape center point.</param>
        /// <param name="size">Shape size</param>
        /// <param name="shape">Shape type.</param>
        /// <param name="color">Color</param>
        internal DrawDataSlimDX Make3DBarShape2DDrawData(PointFloat centerPoint, SizeFloat size, BarShape3D shape, Color color)
        {
            // Returns one DrawDataSlimDX whose triangles fill the chosen shape inside a box of the
            // given size around centerPoint. Most cases use one flat color; only the two cylinder
            // cases add a darker band. The vertex field that gets filled is chosen after the
            // switch.
            DrawDataSlimDX dd = null;
            DrawDataType dt = DrawDataType.TriangleListPrimitives;
            // ToArgb packs the color, alpha included, into one int. Every hand-built vertex uses
            // this value, and only the cylinder cases replace it partway through.
            int argb = color.ToArgb();

            dd = new DrawDataSlimDX();
            dd.LineStyle = null;
            dd.Type = dt;

            // Stays null unless a case assigns it. A shape value outside the listed cases leaves
            // it null, and that null goes into the vertex field set after the switch.
            FastColored2DVertexSlimDX[] pVertices = null;

            // The one-element point array and the style object are used only by the Ellipsoid and
            // Simple cases, which hand them to the shared triangulation helpers instead of
            // building vertices here.
            PointFloat[] point = new PointFloat[] { centerPoint };
            PointShapeStyle pow = new PointShapeStyle(null);
            pow.Angle = 0;
            // All three style colors get the same color, and width and height copy size, so the
            // helper shapes use one color and the same box as the hand-built shapes.
            pow.m_color1 = color;
            pow.m_color2 = color;
            pow.m_color3 = color;
            pow.m_fWidth = size.Width;
            pow.m_fHeight = size.Height;

            // One write index is shared by every case, and each hand-built case fills its array
            // exactly: 3 slots for the single triangles, 18 for Beveled and 60 for the cylinders.
            // Adding a vertex therefore also means enlarging that case's array.
            int i = 0;

            // centerX ends up at the larger X edge of the box and rightX at the smaller one;
            // centerY and bottomY do the same for Y. Example: centerPoint (10, 10) and size 8 x 10
            // give centerX 14, rightX 6, centerY 15 and bottomY 5.
            float centerX = centerPoint.X + size.Width / 2.0f;
            float rightX = centerX - size.Width; ;
            float centerY = centerPoint.Y + size.Height / 2.0f;
            float bottomY = centerY - size.Height; ;

            // The single-triangle cases work directly from centerPoint and size. Beveled and the
            // two cylinders use the edge values plus insets that are fixed fractions of the size.
            switch (shape)
            {

                ///////////////////////////////////////////////////////////////////////////////////
                // <summary>
                // Beveled
                // <summary>
                case BarShape3D.Beveled:
                    {
                        // Create vertex data buffer.
                        pVertices = new FastColored2DVertexSlimDX[18];

                        centerX = centerPoint.X + size.Width / 2.0f;
                        rightX = centerX - size.Width; ;
                        centerY = centerPoint.Y + size.Height / 2.0f;
                        bottomY = centerY - size.Height; ;

                        // A quarter of the width and a fifth of the height set how far each corner
                        // of the box is cut off.
                        float halfWidth = size.Width / 4.0f;
                        float halfHeight = size.Height / 5.0f;

                        // The eight points built from these insets form an octagon: each side of
                        // the box keeps its middle part and loses a corner cut of halfWidth by
                        // halfHeight. With the 8 x 10 example, positiveHalfX is 12, negaHalfX 8,
                        // positiveHalfY 13 and negaHalfY 7.
                        float positiveHalfX = centerX - halfWidth;
                        float negaHalfX = rightX + halfWidth;
                        float positiveHalfY = centerY - halfHeight;
                        float negaHalfY = bottomY + halfHeight;

                        // first triangle
                        pVertices[i++] = new FastColored2DVertexSlimDX(centerX, negaHalfY, argb); // bottom

                        // In the example, the first triangle spans (14, 7), (14, 13), (12, 15),
                        // and the second completes the end strip between x 14 and x 12.
                        pVertices[i++] = new FastColored2DVertexSlimDX(centerX, positiveHalfY, argb); // right
                        pVertices[i++] = new FastColored2DVertexSlimDX(positiveHalfX, centerY, argb); // top

                        // second triangle
                        pVertices[i++] = new FastColored2DVertexSlimDX(centerX, negaHalfY, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(positiveHalfX, centerY, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(positiveHalfX, bottomY, argb);

                        // third triangle
                        pVertices[i++] = new FastColored2DVertexSlimDX(positiveHalfX, centerY, argb);
                        // The third and fourth triangles share the diagonal from (positiveHalfX,
                        // bottomY) to (negaHalfX, centerY). Together they cover the full-height
                        // middle strip between negaHalfX and positiveHalfX, in the example x 8 to
                        // 12 and y 5 to 15.
                        pVertices[i++] = new FastColored2DVertexSlimDX(negaHalfX, centerY, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(positiveHalfX, bottomY, argb);

                        // fourth triangle
                        pVertices[i++] = new FastColored2DVertexSlimDX(negaHalfX, bottomY, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(positiveHalfX, bottomY, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(negaHalfX, centerY, argb);

                        // fifth triangle
                        pVertices[i++] = new FastColored2DVertexSlimDX(negaHalfX, centerY, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(rightX, positiveHalfY, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(negaHalfX, bottomY, argb);

                        // This triangle pairs with the one above to close the end at rightX,
                        // mirroring the first two triangles at centerX.
                        pVertices[i++] = new FastColored2DVertexSlimDX(rightX, positiveHalfY, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(rightX, negaHalfY, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(negaHalfX, bottomY, argb);
                        break;
                    } // case Beveled end

                ///////////////////////////////////////////////////////////////////////////////////
                // <summary>
                // Cone
                // <summary>
                case BarShape3D.Cone:
                    {
                        //                  /|\
                        //                 / | \ 
                        //                /  |  \
                        //               /   | h \ 
                        //              /____|____\
                        //                 w/2

                        // Create vertex data buffer.
                        pVertices = new FastColored2DVertexSlimDX[3];

                        // We need only one triangle for this shape.
                        pVertices[i++] = new FastColored2DVertexSlimDX(centerPoint.X, centerPoint.Y - (size.Height / 2), argb); // top 
                        // The base extends width/4 to each side, so it is half as wide as the box,
                        // while the height is the full size.Height. Example: centerPoint (10, 10)
                        // and size 8 x 10 give the top at (10, 5), right at (12, 15) and left at
                        // (8, 15).
                        pVertices[i++] = new FastColored2DVertexSlimDX(centerPoint.X + size.Width / 4, centerPoint.Y + size.Height / 2, argb); // right
                        pVertices[i++] = new FastColored2DVertexSlimDX(centerPoint.X - size.Width / 4, centerPoint.Y + size.Height / 2, argb); // left
                        break;
                    } // case Cone end

                ///////////////////////////////////////////////////////////////////////////////////
                // <summary>
                // Cylinder
                // <summary>
                case BarShape3D.Cylinder:
                    {
                        // This is what the Cylinder looks like:
                        //
                        //      ________
                        //    /|       |\
                        //   / |       | \
                        //  /  |       |  \
                        // |   |       |   |
                        // |   |r/3    |   |
                        // |   |       |   |   h
                        // |   |       |   |
                        //  \  |       |  / 
                        //   \ |       | /
                        //    \|_______|/
                        //          w

                        // Create vertex data buffer.
                        pVertices = new FastColored2DVertexSlimDX[60];

                        // Points for cylinder.
                        float halfWidth = size.Width / 7;
                        // The width is split into sevenths and the height into twentieths.
                        // Example: centerPoint (0, 0) and size 14 x 20 give halfWidth 2,
                        // halfHeight 1, centerX 7, rightX -7, centerY 10 and bottomY -10.
                        float halfHeight = size.Height / 20;

                        centerX = centerPoint.X + size.Width / 2.0f;
                        rightX = centerX - size.Width;
                        centerY = centerPoint.Y + size.Height / 2.0f;
                        bottomY = centerY - size.Height;

                        // The stops derived from the example are positiveHalf1X 5, positiveHalf2X
                        // 3, negaHalf1X -5, negaHalf2X -3, positiveHalf1Y 9 and positiveHalf2Y 8,
                        // and negaHalf1Y through negaHalf5Y run from -9 to -5 in steps of one.
                        float positiveHalf1X = centerX - halfWidth;
                        float positiveHalf2X = centerX - 2 * halfWidth;
                        float negaHalf1X = rightX + halfWidth;
                        float negaHalf2X = rightX + 2 * halfWidth;
                        float positiveHalf1Y = centerY - halfHeight;
                        float positiveHalf2Y = centerY - 2 * halfHeight;
                        float negaHalf1Y = bottomY + halfHeight;
                        float negaHalf2Y = bottomY + 2 * halfHeight;
                        float negaHalf3Y = bottomY + 3 * halfHeight;
                        float negaHalf4Y = bottomY + 4 * halfHeight;
                        float negaHalf5Y = bottomY + 5 * halfHeight;

                        // The first ten triangles, in the original color, fill the body in
                        // columns. The centerX edge spans negaHalf3Y to positiveHalf2Y, the next
                        // column spans negaHalf4Y to positiveHalf1Y, and the middle band spans
                        // negaHalf5Y to centerY. This steps the outline in toward both ends.
                        pVertices[i++] = new FastColored2DVertexSlimDX(centerX, negaHalf3Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(centerX, positiveHalf2Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(positiveHalf1X, negaHalf4Y, argb);

                        pVertices[i++] = new FastColored2DVertexSlimDX(positiveHalf1X, negaHalf4Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(centerX, positiveHalf2Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(positiveHalf1X, positiveHalf1Y, argb);

                        pVertices[i++] = new FastColored2DVertexSlimDX(positiveHalf1X, negaHalf4Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(positiveHalf1X, positiveHalf1Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(positiveHalf2X, negaHalf5Y, argb);

                        pVertices[i++] = new FastColored2DVertexSlimDX(positiveHalf2X, negaHalf5Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(positiveHalf1X, positiveHalf1Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(positiveHalf2X, centerY, argb);

                        // These two triangles form the middle rectangle from positiveHalf2X to
                        // negaHalf2X, which in the example is x 3 to -3 and y -5 to 10.
                        pVertices[i++] = new FastColored2DVertexSlimDX(positiveHalf2X, negaHalf5Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(positiveHalf2X, centerY, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(negaHalf2X, negaHalf5Y, argb);

                        pVertices[i++] = new FastColored2DVertexSlimDX(negaHalf2X, negaHalf5Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(positiveHalf2X, centerY, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(negaHalf2X, centerY, argb);

                        // From here the steps of the first half repeat in mirror order toward the
                        // rightX edge, giving the tenth body triangle at rightX.
                        pVertices[i++] = new FastColored2DVertexSlimDX(negaHalf2X, negaHalf5Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(negaHalf2X, centerY, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(negaHalf1X, negaHalf4Y, argb);

                        pVertices[i++] = new FastColored2DVertexSlimDX(negaHalf1X, negaHalf4Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(negaHalf2X, centerY, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(negaHalf1X, positiveHalf1Y, argb);

                        pVertices[i++] = new FastColored2DVertexSlimDX(negaHalf1X, negaHalf4Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(negaHalf1X, positiveHalf1Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(rightX, negaHalf3Y, argb);

                        pVertices[i++] = new FastColored2DVertexSlimDX(rightX, negaHalf3Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(negaHalf1X, positiveHalf1Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(rightX, positiveHalf2Y, argb);

                        // Darker color for the top.
                        Color darker1 = Color.FromArgb(3 * color.R / 4, 3 * color.G / 4, 3 * color.B / 4);
                        // Color.FromArgb with three components sets alpha to 255, and each channel
                        // is scaled to three quarters with integer division, so R 200 becomes 150
                        // and R 255 becomes 191. argb keeps this darker value for the remaining 30
                        // vertices.
                        argb = darker1.ToArgb();

                        // The last ten triangles cover the smaller-Y end, from bottomY up to
                        // negaHalf5Y. They widen from the inner columns at bottomY to the full
                        // edges at negaHalf3Y and negaHalf2Y, then narrow again. They follow the
                        // body in the list and overlap its rows between negaHalf5Y and negaHalf3Y.
                        pVertices[i++] = new FastColored2DVertexSlimDX(positiveHalf1X, negaHalf4Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(positiveHalf2X, negaHalf5Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(negaHalf2X, negaHalf5Y, argb);

                        pVertices[i++] = new FastColored2DVertexSlimDX(positiveHalf1X, negaHalf4Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(negaHalf2X, negaHalf5Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(negaHalf1X, negaHalf4Y, argb);

                        // These two triangles join the centerX and rightX edge points at
                        // negaHalf3Y across the row at negaHalf4Y, where the cap meets the body's
                        // outer columns.
                        pVertices[i++] = new FastColored2DVertexSlimDX(centerX, negaHalf3Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(positiveHalf1X, negaHalf4Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(negaHalf1X, negaHalf4Y, argb);

                        pVertices[i++] = new FastColored2DVertexSlimDX(centerX, negaHalf3Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(negaHalf1X, negaHalf4Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(rightX, negaHalf3Y, argb);

                        // The rows from negaHalf3Y to negaHalf2Y span the full width between
                        // centerX and rightX. Closer to bottomY, the rows narrow to the
                        // positiveHalf1X and negaHalf1X columns and then to the positiveHalf2X and
                        // negaHalf2X columns.
                        pVertices[i++] = new FastColored2DVertexSlimDX(centerX, negaHalf2Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(centerX, negaHalf3Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(rightX, negaHalf3Y, argb);

                        pVertices[i++] = new FastColored2DVertexSlimDX(centerX, negaHalf2Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(rightX, negaHalf3Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(rightX, negaHalf2Y, argb);

                        pVertices[i++] = new FastColored2DVertexSlimDX(centerX, negaHalf2Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(rightX, negaHalf2Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(positiveHalf1X, negaHalf1Y, argb);

                        pVertices[i++] = new FastColored2DVertexSlimDX(positiveHalf1X, negaHalf1Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(rightX, negaHalf2Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(negaHalf1X, negaHalf1Y, argb);

                        pVertices[i++] = new FastColored2DVertexSlimDX(positiveHalf1X, negaHalf1Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(negaHalf1X, negaHalf1Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(positiveHalf2X, bottomY, argb);

                        // The final triangle closes the cap at bottomY, where only the inner
                        // columns reach; in the example it spans x 3 to -3.
                        pVertices[i++] = new FastColored2DVertexSlimDX(positiveHalf2X, bottomY, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(negaHalf1X, negaHalf1Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(negaHalf2X, bottomY, argb);
                        break;
                    }

                ///////////////////////////////////////////////////////////////////////////////////
                // <summary>
                // Ellipsoid
                // <summary>
                case BarShape3D.Ellipsoid:
                    {
                        // This is what the ellipsoid looks like:
                        //
                        //     _____
                        //    /     \
                        //  /         \
                        //  |         |   h
                        //  \         /
                        //    \_____/
                        //
                        //      w

                        // Use triangulated circle rendering for rendering the ellipsoid.
                        pow.m_enumShape = Shape.Circle;
                        // The whole vertex array comes from TriangulateCircleList, which gets the
                        // one-point array and the style whose size and colors were set above. No
                        // vertex is built here, and the write index is not used.
                        pVertices = TriangulateCircleList(point, pow);
                        break;
                    }

                ///////////////////////////////////////////////////////////////////////////////////
                // <summary>
                // Pyramid
                // <summary>
                case BarShape3D.Pyramid:
                    {
                        //The pyramid looks like this:
                        //
                        //     /|\    h
                        //    / | \
                        //   /  |  \  w
                        //   ____|___
                        //
                        //   w    d

                        // Create vertex data buffer.
                        pVertices = new FastColored2DVertexSlimDX[3];

                        // We need only one triangle for this shape.
                        pVertices[i++] = new FastColored2DVertexSlimDX(centerPoint.X, centerPoint.Y - (size.Height / 2), argb); // top 
                        // Same layout as Cone, except that the base spans the full width, width/2
                        // on each side. Example: centerPoint (10, 10) and size 8 x 10 give (10,
                        // 5), (14, 15) and (6, 15).
                        pVertices[i++] = new FastColored2DVertexSlimDX(centerPoint.X + size.Width / 2, centerPoint.Y + size.Height / 2, argb); // right
                        pVertices[i++] = new FastColored2DVertexSlimDX(centerPoint.X - size.Width / 2, centerPoint.Y + size.Height / 2, argb); // left
                        break;
                    } // case Pyramid end

                ///////////////////////////////////////////////////////////////////////////////////
                // <summary>
                // Reversed Cone
                // <summary>
                case BarShape3D.ReversedCone:
                    {
                        //
                        //    ____________
                        //    \     |    /
                        //     \    |r2 /
                        //      \   |  /
                        //       \  | /  h
                        //        \ |/
                        //         V
                        //         r1

                        // Create vertex data buffer.
                        pVertices = new FastColored2DVertexSlimDX[3];

                        // We need only one triangle for this shape.
                        pVertices[i++] = new FastColored2DVertexSlimDX(centerPoint.X, centerPoint.Y + size.Height / 2, argb); // bottom 
                        // Cone mirrored across the horizontal center line: the point is at the
                        // larger Y and the half-width base at the smaller Y. Example: centerPoint
                        // (10, 10) and size 8 x 10 give (10, 15), (8, 5) and (12, 5). The base
                        // vertices are listed left before right, the reverse of Cone, which keeps
                        // the same turning direction as the upright shapes.
                        pVertices[i++] = new FastColored2DVertexSlimDX(centerPoint.X - size.Width / 4, centerPoint.Y - size.Height / 2, argb); // left
                        pVertices[i++] = new FastColored2DVertexSlimDX(centerPoint.X + size.Width / 4, centerPoint.Y - size.Height / 2, argb); // right
                        break;
                    } // case ReversedCone end

                ///////////////////////////////////////////////////////////////////////////////////
                // <summary>
                // Reversed Pyramid
                // <summary>
                case BarShape3D.ReversedPyramid:
                    {
                        //The pyramid looks like this:
                        //
                        //    ____    h
                        //    \  /
                        //     \/     w/2
                        //
                        //      w

                        // Create vertex data buffer.
                        pVertices = new FastColored2DVertexSlimDX[3];

                        // We need only one triangle for this shape.
                        pVertices[i++] = new FastColored2DVertexSlimDX(centerPoint.X, centerPoint.Y + size.Height / 2, argb); // bottom 
                        // Pyramid mirrored with the full width at the smaller-Y edge. The example
                        // gives (10, 15), (6, 5) and (14, 5), with the same turning direction as
                        // the upright shapes.
                        pVertices[i++] = new FastColored2DVertexSlimDX(centerPoint.X - size.Width / 2, centerPoint.Y - size.Height / 2, argb); // left
                        pVertices[i++] = new FastColored2DVertexSlimDX(centerPoint.X + size.Width / 2, centerPoint.Y - size.Height / 2, argb); // right
                        break;
                    } // case ReversedPyramid end

                ///////////////////////////////////////////////////////////////////////////////////
                // <summary>
                // RoundedCylinder
                // <summary>
                case BarShape3D.RoundedCylinder:
                    {
                        // This is what the Cylinder looks like:
                        //
                        //      ________
                        //    /|       |\
                        //   / |       | \
                        //  /  |       |  \
                        // |   |       |   |
                        // |   |r/3    |   |
                        // |   |       |   |   h
                        // |   |       |   |
                        //  \  |       |  / 
                        //   \ |       | /
                        //    \|_______|/
                        //          w



                        // Create vertex data buffer.
                        pVertices = new FastColored2DVertexSlimDX[60];

                        // Points for cylinder.
                        float halfWidth = size.Width / 15;
                        // The width step is a fifteenth, and the two outer edges sit width/3 on
                        // either side of centerPoint.X, so the shape covers two thirds of the box
                        // width. Example: centerPoint (0, 0) and size 30 x 20 give halfWidth 2,
                        // halfHeight 1, centerX 10, rightX -10, centerY 10 and bottomY -10.
                        float halfHeight = size.Height / 20;

                        centerX = centerPoint.X + size.Width / 3.0f;
                        rightX = centerPoint.X - size.Width / 3.0f;
                        centerY = centerPoint.Y + size.Height / 2.0f;
                        bottomY = centerY - size.Height;

                        float positiveHalf1X = centerX - halfWidth;
                        float positiveHalf2X = centerX - 2 * halfWidth;
                        float negaHalf1X = rightX + halfWidth;
                        float negaHalf2X = rightX + 2 * halfWidth;
                        float positiveHalf1Y = centerY - halfHeight;
                        // Unlike in Cylinder, this stop is pulled one more unit toward bottomY, so
                        // in the example positiveHalf2Y is 7 instead of 8. This shortens the outer
                        // edge columns at the centerY end.
                        float positiveHalf2Y = centerY - 2 * halfHeight - 1;
                        float negaHalf1Y = bottomY + halfHeight;
                        float negaHalf2Y = bottomY + 2 * halfHeight;
                        float negaHalf3Y = bottomY + 3 * halfHeight;
                        float negaHalf4Y = bottomY + 4 * halfHeight;
                        float negaHalf5Y = bottomY + 5 * halfHeight;

                        // The 60 vertices follow the same triangle order as the Cylinder case: ten
                        // body triangles in the original color, then ten darker ones.
                        pVertices[i++] = new FastColored2DVertexSlimDX(centerX, negaHalf3Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(centerX, positiveHalf2Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(positiveHalf1X, negaHalf4Y, argb);

                        pVertices[i++] = new FastColored2DVertexSlimDX(positiveHalf1X, negaHalf4Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(centerX, positiveHalf2Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(positiveHalf1X, positiveHalf1Y, argb);

                        pVertices[i++] = new FastColored2DVertexSlimDX(positiveHalf1X, negaHalf4Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(positiveHalf1X, positiveHalf1Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(positiveHalf2X, negaHalf5Y, argb);

                        pVertices[i++] = new FastColored2DVertexSlimDX(positiveHalf2X, negaHalf5Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(positiveHalf1X, positiveHalf1Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(positiveHalf2X, centerY, argb);

                        pVertices[i++] = new FastColored2DVertexSlimDX(positiveHalf2X, negaHalf5Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(positiveHalf2X, centerY, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(negaHalf2X, negaHalf5Y, argb);

                        pVertices[i++] = new FastColored2DVertexSlimDX(negaHalf2X, negaHalf5Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(positiveHalf2X, centerY, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(negaHalf2X, centerY, argb);

                        pVertices[i++] = new FastColored2DVertexSlimDX(negaHalf2X, negaHalf5Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(negaHalf2X, centerY, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(negaHalf1X, negaHalf4Y, argb);

                        pVertices[i++] = new FastColored2DVertexSlimDX(negaHalf1X, negaHalf4Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(negaHalf2X, centerY, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(negaHalf1X, positiveHalf1Y, argb);

                        pVertices[i++] = new FastColored2DVertexSlimDX(negaHalf1X, negaHalf4Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(negaHalf1X, positiveHalf1Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(rightX, negaHalf3Y, argb);

                        pVertices[i++] = new FastColored2DVertexSlimDX(rightX, negaHalf3Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(negaHalf1X, positiveHalf1Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(rightX, positiveHalf2Y, argb);

                        // Moves both outer edges in by one unit for the darker triangles only. The
                        // stops computed earlier from these edges keep their values, so in the
                        // example the widest cap rows run from 9 to -9 while the body edges stay
                        // at 10 and -10.
                        centerX--;
                        rightX++;
                        // Darker color for the top.
                        Color darker1 = Color.FromArgb(3 * color.R / 4, 3 * color.G / 4, 3 * color.B / 4);
                        argb = darker1.ToArgb();

                        pVertices[i++] = new FastColored2DVertexSlimDX(positiveHalf1X, negaHalf4Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(positiveHalf2X, negaHalf5Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(negaHalf2X, negaHalf5Y, argb);

                        pVertices[i++] = new FastColored2DVertexSlimDX(positiveHalf1X, negaHalf4Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(negaHalf2X, negaHalf5Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(negaHalf1X, negaHalf4Y, argb);

                        pVertices[i++] = new FastColored2DVertexSlimDX(centerX, negaHalf3Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(positiveHalf1X, negaHalf4Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(negaHalf1X, negaHalf4Y, argb);

                        pVertices[i++] = new FastColored2DVertexSlimDX(centerX, negaHalf3Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(negaHalf1X, negaHalf4Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(rightX, negaHalf3Y, argb);

                        // Because of that shift, these full-width rows of the darker cap end one
                        // unit inside the body edges on each side.
                        pVertices[i++] = new FastColored2DVertexSlimDX(centerX, negaHalf2Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(centerX, negaHalf3Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(rightX, negaHalf3Y, argb);

                        pVertices[i++] = new FastColored2DVertexSlimDX(centerX, negaHalf2Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(rightX, negaHalf3Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(rightX, negaHalf2Y, argb);

                        pVertices[i++] = new FastColored2DVertexSlimDX(centerX, negaHalf2Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(rightX, negaHalf2Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(positiveHalf1X, negaHalf1Y, argb);

                        pVertices[i++] = new FastColored2DVertexSlimDX(positiveHalf1X, negaHalf1Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(rightX, negaHalf2Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(negaHalf1X, negaHalf1Y, argb);

                        pVertices[i++] = new FastColored2DVertexSlimDX(positiveHalf1X, negaHalf1Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(negaHalf1X, negaHalf1Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(positiveHalf2X, bottomY, argb);

                        pVertices[i++] = new FastColored2DVertexSlimDX(positiveHalf2X, bottomY, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(negaHalf1X, negaHalf1Y, argb);
                        pVertices[i++] = new FastColored2DVertexSlimDX(negaHalf2X, bottomY, argb);
                        break;
                    } // case RoundedCylinder end

                ///////////////////////////////////////////////////////////////////////////////////
                // <summary>
                // Simple
                // <summary>
                case BarShape3D.Simple:
                    {
                        //This is what the simple looks like:
                        //
                        //     d
                        //     _____
                        //    /|    |\   h
                        //   /_|    | \_
                        //  |  | w  |  |
                        //   \ |    | /
                        //    \|____|/

                        // We need rectangle shape so we will use triangulated rectangle to render the simple.
                        pow.m_enumShape = Shape.Rectangle;
                        // The vertex array comes from TriangulateRectList, with the style's shape
                        // set to Rectangle and the same point and size fields as the Ellipsoid
                        // case.
                        pVertices = TriangulateRectList(point, pow);
                        break;
                    } // case Simple end

                // Any shape value not listed above leaves pVertices null.
                default:
                    break;
            } // switch (shape) end
            // The same choice ends all three methods. When fast vertices are supported, the array
            // is stored directly. Otherwise ConvertFastVerticesToVertices produces the other
            // vertex form, and only PrimitiveVertices is set.
            if (m_bFastVerticesSupported)
            {
                dd.FastPrimitiveVertices = pVertices;
            }
            else
            {
                dd.PrimitiveVertices = ConvertFastVerticesToVertices(pVertices);
            }

            return dd;
        } // Make3DBarShape2DDrawData end


        ////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Creates 2d Centered triangle drawdata.
        /// FastColoredVertices and ColoredVertices from DrawData are updated.
        /// </summary>
        /// <param name="center">Center point.</param> 
        /// <param name="pf">Triangle points, 2 dimensional</param> 
        /// <param name="color">Color for the triangle</param> 
        internal DrawDataSlimDX MakeCenteredTriangleDrawData(PointFloat center, PointFloat[] pf, Color color, bool clockwise)
        {
            // Builds a fan with one triangle per adjacent pair of points in pf, each having center
            // as its first vertex and all in one color. Example: four points p0 to p3 give
            // (center, p0, p1), (center, p1, p2) and (center, p2, p3). No triangle joins p3 back
            // to p0, so a closed fan needs the first point repeated at the end of pf.
            DrawDataSlimDX dd = new DrawDataSlimDX();
            // pf must not be null, since its Length is read here. An empty array gives an empty
            // vertex array, and neither loop runs.
            int count = pf.Length;
            FastColored2DVertexSlimDX[] vertices = new FastColored2DVertexSlimDX[count * 3];
            dd.Type = DrawDataType.TriangleListPrimitives;
            // One packed color, alpha included, is used for every vertex of the fan.
            int argb = color.ToArgb();

            // Clockwise without culling
            // Counter clockwise if culling.


            if (clockwise) // clockwise
            {

                // Triangle i fills slots 3i to 3i+2 in both branches. The clockwise flag only
                // changes the order of the two outer vertices, which flips the winding the
                // renderer sees while keeping the same positions.
                for (int i = 0; i < count - 1; ++i)
                {
                    vertices[(i * 3) + 0] = new FastColored2DVertexSlimDX(center.X, center.Y, argb);
                    vertices[(i * 3) + 1] = new FastColored2DVertexSlimDX(pf[i].X, pf[i].Y, argb);
                    vertices[(i * 3) + 2] = new FastColored2DVertexSlimDX(pf[i + 1].X, pf[i + 1].Y, argb);
                }
            }

            else
            {

                // Here pf[i + 1] comes before pf[i], so for example (center, p1, p0) replaces
                // (center, p0, p1).
                for (int i = 0; i < count - 1; ++i)
                {
                    vertices[(i * 3) + 0] = new FastColored2DVertexSlimDX(center.X, center.Y, argb);
                    vertices[(i * 3) + 1] = new FastColored2DVertexSlimDX(pf[i + 1].X, pf[i + 1].Y, argb);
                    vertices[(i * 3) + 2] = new FastColored2DVertexSlimDX(pf[i].X, pf[i].Y, argb);
                }
            }

            if (m_bFastVerticesSupported)
            {
                dd.FastPrimitiveVertices = vertices;
            }
            else
            {
                dd.PrimitiveVertices = ConvertFastVerticesToVertices(vertices);
            }
            return dd;
        } // MakeCenteredTriangleDrawData end



        ////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Creates 2d rectangle shape drawdata to standard, rotatable rectangle.
        /// </summary>
        /// <param name="anchor">Rotating anchor.</param> 
        /// <param name="center">Center point.</param> 
        /// <param name="width">Width of the rectangle.</param> 
        /// <param name="height">Height of the rectangle.</param> 
        /// <param name="angle">Rotation angle in degrees.</param> 
        /// <param name="colorLeft">Color for the left side rectangle.</param> 
        /// <param name="colorRight">Color for the right side rectangle.</param> 
        internal DrawDataSlimDX MakeRectangle(PointFloat anchor, PointFloat center, float width, float height, float angle, Color colorLeft, Color colorRight)
        {
            DrawDataSlimDX dd = new DrawDataSlimDX();
            // Degrees are converted to radians for a rotation about the Z axis; an angle of 0
            // gives the identity rotation.
            SlimDX.Matrix matRot = SlimDX.Matrix.RotationZ(angle * (float)Math.PI / 180.0f);
            FastColored2DVertexSlimDX[] vertices = new FastColored2DVertexSlimDX[6];
            dd.Type = DrawDataType.TriangleListPrimitives;

            // anchor is read as fractions of the rectangle. An anchor of (0.5, 0.5) puts the pivot
            // in the middle, making cx and cy 0. An anchor of (0, 0) gives cx = width/2 and cy =
            // -height/2, which places the pivot at the corner with the smallest X and smallest
            // screen Y once Y is flipped below.
            float cx = ((0.5f - anchor.X) * width); // Center relative to anchor.
            float cy = ((anchor.Y - 0.5f) * height);

            // These are corner coordinates in a Y-up frame around the pivot. Example: anchor (0.5,
            // 0.5), width 20 and height 10 give x -10, y -5, rw 10 and rh 5.
            float x = -width / 2 + cx;
            float y = -height / 2 + cy;
            float rw = width / 2 + cx;
            float rh = height / 2 + cy;

            // Each corner is rotated about the pivot, then moved to center with its Y negated. The
            // rotation therefore happens in the Y-up frame, and the result lands in screen
            // coordinates. With center (100, 50) and angle 0, the corner (-10, -5) becomes (90,
            // 55).
            SlimDX.Vector2 v = new SlimDX.Vector2(x, y);
            // TransformCoordinate treats the point as (x, y, 0, 1) and divides by the resulting w,
            // which stays 1 for a pure rotation.
            v = SlimDX.Vector2.TransformCoordinate(v, matRot);
            vertices[0] = new FastColored2DVertexSlimDX(center.X + v.X, center.Y - v.Y, colorLeft.ToArgb()); // bottom left
            v = new SlimDX.Vector2(rw, y);
            v = SlimDX.Vector2.TransformCoordinate(v, matRot);
            // Corners on the x side take colorLeft and corners on the rw side take colorRight, so
            // the per-vertex colors change from one to the other across the width. With the
            // example at angle 0, the corners are (90, 55), (110, 55), (90, 45) and (110, 45).
            vertices[2] = new FastColored2DVertexSlimDX(center.X + v.X, center.Y - v.Y, colorRight.ToArgb()); // bottom right
            v = new SlimDX.Vector2(x, rh);
            v = SlimDX.Vector2.TransformCoordinate(v, matRot);

            // The two triangles are slots 0, 1, 2 (bottom left, top left, bottom right) and slots
            // 3, 4, 5 (top left, top right, bottom right). They share the diagonal from top left
            // to bottom right, so slots 1 and 3 hold the same point, as do slots 2 and 5.
            vertices[1] = new FastColored2DVertexSlimDX(center.X + v.X, center.Y - v.Y, colorLeft.ToArgb()); // top left
            vertices[3] = new FastColored2DVertexSlimDX(center.X + v.X, center.Y - v.Y, colorLeft.ToArgb()); // top left

            v = new SlimDX.Vector2(rw, y);
            v = SlimDX.Vector2.TransformCoordinate(v, matRot);
            vertices[5] = new FastColored2DVertexSlimDX(center.X + v.X, center.Y - v.Y, colorRight.ToArgb()); // bottom right
            v = new SlimDX.Vector2(rw, rh);
            v = SlimDX.Vector2.TransformCoordinate(v, matRot);
            // Slot 4 is the only corner at (rw, rh), so filling it last completes the second
            // triangle; its colorRight matches the other two vertices on that side.
            vertices[4] = new FastColored2DVertexSlimDX(center.X + v.X, center.Y - v.Y, colorRight.ToArgb()); // top right

            if (m_bFastVerticesSupported)
            {
                dd.FastPrimitiveVertices = vertices;
            }
            else
            {
                dd.PrimitiveVertices = ConvertFastVerticesToVertices(vertices);
            }
            return dd;
        } // MakeRectangle end
    }

}
