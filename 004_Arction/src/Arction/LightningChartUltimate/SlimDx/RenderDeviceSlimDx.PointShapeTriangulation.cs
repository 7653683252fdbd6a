/*
 * Turns a list of marker centre points into triangle-list vertex arrays for cross, cross-aim,
 * triangle, rectangle and textured-rectangle point shapes, and adds two small vector-geometry
 * helpers. Each Triangulate method first builds one shape's outline as offsets around the origin.
 * It scales and rotates those offsets once from the PointShapeStyle width, height and angle. It
 * then walks the centre points in order and writes three vertices per triangle, adding the centre
 * to each offset. Arrays are sized before the loop from a fixed per-point vertex count, so point
 * n's vertices start at n times that count. The methods share no state, and colours go into the
 * vertices as ARGB integers taken from the style.
 */
using System;
using System.Drawing;
using SlimDX;

namespace Arction.LightningChartUltimate.SlimDx
{
    internal partial class RenderDeviceSlimDx
    { 
        /// <summary>
        /// For each centre, writes a triangle fan over a twelve-corner plus-sign outline, preceded
        /// by a fan over a larger border outline when the border width is positive. Each fan
        /// triangle is the centre, outline corner i and corner i+1, wrapping from the last corner
        /// to the first. A plus sign can be fanned this way because every corner is visible from
        /// the centre. Per point the output holds 3 × (DefaultSourceBlend + border corner count)
        /// vertices, or 3 × DefaultSourceBlend without a border.
        /// </summary>
        private FastColored2DVertexSlimDX[] TriangulateCrossList(PointFloat[] centerPoints, PointShapeStyle pointShapeStyle)
        {
            // Fixed half-thickness of every arm, independent of the style size: arms are 3 units
            // thick whatever width and height are set.
            float fLineCorner = 1.5f;
            // Arms reach half the height up and down and half the width left and right of the
            // centre.
            float fLineHeihgtHalf = pointShapeStyle.m_fHeight / 2f;
            float fLineWidthHalf = pointShapeStyle.m_fWidth / 2f;

            Color color1 = pointShapeStyle.m_color1;
            Color color2 = pointShapeStyle.m_color2;

            // With gradient fill off the rim colour equals the centre colour, so the fans below
            // come out solid. Any other fill mode gives a centre-to-rim blend from color1 to
            // color2.
            if (pointShapeStyle.m_enumGradientFill == GradientFillMarker.Off)
            {
                color2 = color1;
            }

            // A zero or negative border width skips both the border outline and its triangles.
            bool bPointHasBorder = pointShapeStyle.m_fBorderWidth > 0f;

            Color colorBorder = pointShapeStyle.m_colorBorder;
            float fBorderWidth = pointShapeStyle.m_fBorderWidth;



            int iPointCount = centerPoints.Length;
            FastColored2DVertexSlimDX[] vertices = null;

            //Point shape normalized points.
            Vector2[] vecCrossPointsRelative = new Vector2[DefaultSourceBlend];
            // Corners go round the plus sign in order, starting at the upper-left inner corner: up
            // the top arm, across its end, back to the inner corner, then the right, bottom and
            // left arms the same way. Example with width 20 and height 10: the top arm end runs
            // from (-1.5,-5) to (1.5,-5), and the right arm end from (10,-1.5) to (10,1.5).
            // Indices 0 to 11 are written, so DefaultSourceBlend must be at least 12 for these
            // stores to fit.
            vecCrossPointsRelative[0].X = -fLineCorner;
            vecCrossPointsRelative[0].Y = -fLineCorner;
            vecCrossPointsRelative[1].X = -fLineCorner;
            vecCrossPointsRelative[1].Y = -fLineHeihgtHalf;
            vecCrossPointsRelative[2].X = fLineCorner;
            vecCrossPointsRelative[2].Y = -fLineHeihgtHalf;
            vecCrossPointsRelative[3].X = fLineCorner;
            vecCrossPointsRelative[3].Y = -fLineCorner;
            vecCrossPointsRelative[4].X = fLineWidthHalf;
            vecCrossPointsRelative[4].Y = -fLineCorner;
            vecCrossPointsRelative[5].X = fLineWidthHalf;
            vecCrossPointsRelative[5].Y = fLineCorner;
            vecCrossPointsRelative[6].X = fLineCorner;
            vecCrossPointsRelative[6].Y = fLineCorner;
            vecCrossPointsRelative[7].X = fLineCorner;
            vecCrossPointsRelative[7].Y = fLineHeihgtHalf;
            vecCrossPointsRelative[8].X = -fLineCorner;
            vecCrossPointsRelative[8].Y = fLineHeihgtHalf;
            vecCrossPointsRelative[9].X = -fLineCorner;
            vecCrossPointsRelative[9].Y = fLineCorner;
            vecCrossPointsRelative[10].X = -fLineWidthHalf;
            vecCrossPointsRelative[10].Y = fLineCorner;
            vecCrossPointsRelative[11].X = -fLineWidthHalf;
            vecCrossPointsRelative[11].Y = -fLineCorner;

            // Converts degrees to radians with the sign flipped, so the outline turns by the
            // negated style angle; an angle of 90 gives −π/2. A pure rotation through
            // TransformCoordinate leaves the arm lengths unchanged.
            Matrix angleMatrix = Matrix.RotationZ(-pointShapeStyle.m_fAngle * (float)Math.PI / 180f);
            // Rotation is applied once to the shared offsets rather than per centre, so every
            // marker in the list has the same orientation.
            for (int i = 0; i < DefaultSourceBlend; i++)
            {
                (vecCrossPointsRelative[i]) = Vector2.TransformCoordinate(vecCrossPointsRelative[i], angleMatrix);
            }


            //Cross border.
            Vector2[] vecCrossBorderPointsRelative = null;
            // The border outline has the same corner count as the fill outline, which keeps the
            // fan loop and the vertex total below in step with the fill.
            int iBorderPointCount = DefaultSourceBlend;
            if (bPointHasBorder)
            {
                // The border outline mirrors the fill outline with every coordinate pushed out by
                // the border width: inner corners sit at ±(1.5 + border), and arm ends at half
                // width or half height plus border. Example with border 1, width 20 and height 10:
                // arms are 5 thick and reach 11 sideways and 6 vertically, so a 1-unit rim shows
                // around the fill.
                float fLineHeihgtHalfWithBorder = fLineCorner + fBorderWidth;
                float fLineWidthHalfWithBorder = fLineWidthHalf + fBorderWidth;
                float fHeightWithBorder = fLineHeihgtHalf + fBorderWidth;

                vecCrossBorderPointsRelative = new Vector2[iBorderPointCount];
                vecCrossBorderPointsRelative[0].X = -fLineHeihgtHalfWithBorder;
                vecCrossBorderPointsRelative[0].Y = -fLineHeihgtHalfWithBorder;
                vecCrossBorderPointsRelative[1].X = -fLineHeihgtHalfWithBorder;
                vecCrossBorderPointsRelative[1].Y = -fHeightWithBorder;
                vecCrossBorderPointsRelative[2].X = fLineHeihgtHalfWithBorder;
                vecCrossBorderPointsRelative[2].Y = -fHeightWithBorder;
                vecCrossBorderPointsRelative[3].X = fLineHeihgtHalfWithBorder;
                vecCrossBorderPointsRelative[3].Y = -fLineHeihgtHalfWithBorder;
                vecCrossBorderPointsRelative[4].X = fLineWidthHalfWithBorder;
                vecCrossBorderPointsRelative[4].Y = -fLineHeihgtHalfWithBorder;
                vecCrossBorderPointsRelative[5].X = fLineWidthHalfWithBorder;
                vecCrossBorderPointsRelative[5].Y = fLineHeihgtHalfWithBorder;
                vecCrossBorderPointsRelative[6].X = fLineHeihgtHalfWithBorder;
                vecCrossBorderPointsRelative[6].Y = fLineHeihgtHalfWithBorder;
                vecCrossBorderPointsRelative[7].X = fLineHeihgtHalfWithBorder;
                vecCrossBorderPointsRelative[7].Y = fHeightWithBorder;
                vecCrossBorderPointsRelative[8].X = -fLineHeihgtHalfWithBorder;
                vecCrossBorderPointsRelative[8].Y = fHeightWithBorder;
                vecCrossBorderPointsRelative[9].X = -fLineHeihgtHalfWithBorder;
                vecCrossBorderPointsRelative[9].Y = fLineHeihgtHalfWithBorder;
                vecCrossBorderPointsRelative[10].X = -fLineWidthHalfWithBorder;
                vecCrossBorderPointsRelative[10].Y = fLineHeihgtHalfWithBorder;
                vecCrossBorderPointsRelative[11].X = -fLineWidthHalfWithBorder;
                vecCrossBorderPointsRelative[11].Y = -fLineHeihgtHalfWithBorder;

                // Uses the same matrix as the fill, so the rim stays aligned with it.
                for (int i = 0; i < iBorderPointCount; i++)
                {
                    (vecCrossBorderPointsRelative[i]) = Vector2.TransformCoordinate(vecCrossBorderPointsRelative[i], angleMatrix);
                }
            }

            //Cross
            //Cross contains 12 points => 12 triangles.
            //One triangle has three three points (three vertex objects).
            int iPointCountCentered = iPointCount * (DefaultSourceBlend + (bPointHasBorder ? iBorderPointCount : 0)) * 3;
            // Allocated once at full size; the loop below writes exactly this many vertices, and
            // the counter is not compared with the length. Example: 5 points with a border and
            // twelve outline corners each give 5 × 24 × 3 = 360 vertices.
            vertices = new FastColored2DVertexSlimDX[iPointCountCentered];


            // A single running index across all points; after point n it equals n times the
            // per-point vertex count.
            int iVertexCounter = 0;
            // Per centre, the border fan is written before the fill fan, so in buffer order the
            // fill triangles come after the border and lie over its inner part.
            for (int iPointCounter = 0; iPointCounter < iPointCount; iPointCounter++)
            {
                //Point border.
                if (bPointHasBorder)
                {
                    for (int iBorderCounter = 0; iBorderCounter < iBorderPointCount; iBorderCounter++)
                    {
                        //1. Triangle.
                        vertices[iVertexCounter].X = centerPoints[iPointCounter].X;
                        vertices[iVertexCounter].Y = centerPoints[iPointCounter].Y;
                        // All three border vertices share the border colour, so the rim is one
                        // flat colour with no gradient.
                        vertices[iVertexCounter].Color = colorBorder.ToArgb();
                        iVertexCounter++;

                        vertices[iVertexCounter].X = centerPoints[iPointCounter].X + vecCrossBorderPointsRelative[iBorderCounter].X;
                        vertices[iVertexCounter].Y = centerPoints[iPointCounter].Y + vecCrossBorderPointsRelative[iBorderCounter].Y;
                        vertices[iVertexCounter].Color = colorBorder.ToArgb();
                        iVertexCounter++;

                        // The last corner wraps back to corner 0 so the fan closes the outline.
                        int iNext = (iBorderCounter + 1);
                        if (iBorderCounter == iBorderPointCount - 1)
                        {
                            iNext = 0;
                        }
                        vertices[iVertexCounter].X = centerPoints[iPointCounter].X + vecCrossBorderPointsRelative[iNext].X;
                        vertices[iVertexCounter].Y = centerPoints[iPointCounter].Y + vecCrossBorderPointsRelative[iNext].Y;
                        vertices[iVertexCounter].Color = colorBorder.ToArgb();
                        iVertexCounter++;
                        //1. Triangle.
                    }
                }

                //Inner point.
                for (int iCounter = 0; iCounter < DefaultSourceBlend; iCounter++)
                {
                    //1. Triangle.
                    vertices[iVertexCounter].X = centerPoints[iPointCounter].X;
                    vertices[iVertexCounter].Y = centerPoints[iPointCounter].Y;
                    // The centre vertex takes color1 and both rim vertices take color2, giving a
                    // radial blend from the marker centre outwards.
                    vertices[iVertexCounter].Color = color1.ToArgb();
                    iVertexCounter++;

                    vertices[iVertexCounter].X = centerPoints[iPointCounter].X + vecCrossPointsRelative[iCounter].X;
                    vertices[iVertexCounter].Y = centerPoints[iPointCounter].Y + vecCrossPointsRelative[iCounter].Y;
                    vertices[iVertexCounter].Color = color2.ToArgb();
                    iVertexCounter++;

                    int iNext = (iCounter + 1);
                    if (iCounter == DefaultSourceBlend - 1)
                    {
                        iNext = 0;
                    }
                    vertices[iVertexCounter].X = centerPoints[iPointCounter].X + vecCrossPointsRelative[iNext].X;
                    vertices[iVertexCounter].Y = centerPoints[iPointCounter].Y + vecCrossPointsRelative[iNext].Y;
                    vertices[iVertexCounter].Color = color2.ToArgb();
                    iVertexCounter++;
                    //1. Triangle.
                }
            }

            return vertices;
        }

        /// <summary>
        /// Builds a cross from four thin wedges, each a triangle with its tip at the centre and its
        /// base at the arm end, optionally underlaid with slightly larger border wedges. Per point
        /// it writes 12 vertices, or 24 with a border, with the border wedges first.
        /// </summary>
        private FastColored2DVertexSlimDX[] TriangulateCrossAimList(PointFloat[] centerPoints, PointShapeStyle pointShapeStyle)
        {
            int iColor1Argb = pointShapeStyle.m_color1.ToArgb();
            int iColor2Argb = pointShapeStyle.m_color2.ToArgb();
            // With fill off, the base colour equals the tip colour, so the arms are solid.
            if (pointShapeStyle.m_enumGradientFill == GradientFillMarker.Off)
            {
                iColor2Argb = iColor1Argb;
            }
            int iBorderColor1Argb = pointShapeStyle.m_colorBorder.ToArgb();
            int iPointCount = centerPoints.Length;
            // Four wedges of three vertices each; these two counts size both the offset tables and
            // the output.
            int iTriangleCount = 4;
            int iVertexCount = 3;
            FastColored2DVertexSlimDX[] vertices = null;

            // Relative border growth: twice the border width over the height. Example: height 10
            // and border 1 give 0.2, so border wedges are 1.2 times the fill wedges in both
            // directions. This value is only read when a border is drawn.
            float fConstant = pointShapeStyle.m_fBorderWidth / pointShapeStyle.m_fHeight * 2f;
            bool bHasBorder = false;
            if (pointShapeStyle.m_fBorderWidth > 0f)
            {
                bHasBorder = true;
            }

            //Point shape normalized points.
            Vector2[] vecCrossAimPointsRelative = new Vector2[iVertexCount];

            // Base wedge before scaling: tip at the origin, and a base 0.7 wide at distance 1
            // along negative Y.
            vecCrossAimPointsRelative[0].X = 0.0f;
            vecCrossAimPointsRelative[0].Y = 0.0f;
            vecCrossAimPointsRelative[1].X = -0.35f;
            vecCrossAimPointsRelative[1].Y = -1.0f;
            vecCrossAimPointsRelative[2].X = 0.35f;
            vecCrossAimPointsRelative[2].Y = -1.0f;

            // Scaling by half width and half height turns the unit-length wedge into an arm that
            // reaches the marker edge. The Z scale of 0 only flattens Z, which these 2D points do
            // not use.
            Matrix scaleMatrix = Matrix.Scaling(pointShapeStyle.m_fWidth / 2, pointShapeStyle.m_fHeight / 2, 0);
            Matrix rotationMatrix = Matrix.Identity;
            // The style angle is applied last, after the per-wedge turn and the scaling, so the
            // whole cross turns as one.
            Matrix rotationZMatrix = Matrix.RotationZ(-pointShapeStyle.m_fAngle * (float)Math.PI / 180f);
            Vector2[] vecCrossAimPointsRelativeRotated = new Vector2[iTriangleCount * iVertexCount];
            // Row vectors are transformed by the product from left to right: the wedge's
            // quarter-turn first, then scaling, then the style angle. Because scaling comes after
            // the turn, vertical arms reach half the height and horizontal arms half the width.
            for (int i = 0; i < iTriangleCount; i++)
            {
                (vecCrossAimPointsRelativeRotated[i * iVertexCount]) = vecCrossAimPointsRelative[0];
                (vecCrossAimPointsRelativeRotated[i * iVertexCount + 1]) = vecCrossAimPointsRelative[1];
                (vecCrossAimPointsRelativeRotated[i * iVertexCount + 2]) = vecCrossAimPointsRelative[2];
                (vecCrossAimPointsRelativeRotated[i * iVertexCount]) = Vector2.TransformCoordinate(vecCrossAimPointsRelativeRotated[i * iVertexCount], rotationMatrix * scaleMatrix * rotationZMatrix);
                (vecCrossAimPointsRelativeRotated[i * iVertexCount + 1]) = Vector2.TransformCoordinate(vecCrossAimPointsRelativeRotated[i * iVertexCount + 1], rotationMatrix * scaleMatrix * rotationZMatrix);
                (vecCrossAimPointsRelativeRotated[i * iVertexCount + 2]) = Vector2.TransformCoordinate(vecCrossAimPointsRelativeRotated[i * iVertexCount + 2], rotationMatrix * scaleMatrix * rotationZMatrix);
                // The turn accumulates rather than being reset: after wedges 0, 1 and 2 the total
                // is 90°, then 90° + 180° = 270°, then 270° + 270° = 540°, which is 180°. Wedges 0
                // to 3 therefore point at 0°, 90°, 270° and 180°, which still covers all four
                // directions once each.
                rotationMatrix *= Matrix.RotationZ((i + 1) * 2 * (float)Math.PI / iTriangleCount);
            }

            //Cross border.
            Vector2[] vecCrossAimBorderPointsRelative = null;
            Matrix scaleBorderMatrix;
            if (bHasBorder)
            {
                // Same wedge shape scaled by (1 + fConstant). Example with width 20, height 10 and
                // border 1: fConstant is 0.2, so vertical border arms reach 6 instead of 5 and
                // horizontal ones 12 instead of 10, with the base widening in proportion.
                scaleBorderMatrix = Matrix.Scaling(pointShapeStyle.m_fWidth / 2f * (1f + fConstant), pointShapeStyle.m_fHeight / 2f * (1f + fConstant), 0);
                vecCrossAimBorderPointsRelative = new Vector2[iTriangleCount * iVertexCount];
                // Reset so the border wedges get the same accumulated 0°, 90°, 270°, 180° sequence
                // as the fill wedges and line up with them.
                rotationMatrix = Matrix.Identity;
                for (int i = 0; i < iTriangleCount; i++)
                {
                    (vecCrossAimBorderPointsRelative[i * iVertexCount]) = vecCrossAimPointsRelative[0];
                    (vecCrossAimBorderPointsRelative[i * iVertexCount + 1]) = vecCrossAimPointsRelative[1];
                    (vecCrossAimBorderPointsRelative[i * iVertexCount + 2]) = vecCrossAimPointsRelative[2];
                    (vecCrossAimBorderPointsRelative[i * iVertexCount]) = Vector2.TransformCoordinate(vecCrossAimBorderPointsRelative[i * iVertexCount], rotationMatrix * scaleBorderMatrix * rotationZMatrix);
                    (vecCrossAimBorderPointsRelative[i * iVertexCount + 1]) = Vector2.TransformCoordinate(vecCrossAimBorderPointsRelative[i * iVertexCount + 1], rotationMatrix * scaleBorderMatrix * rotationZMatrix);
                    (vecCrossAimBorderPointsRelative[i * iVertexCount + 2]) = Vector2.TransformCoordinate(vecCrossAimBorderPointsRelative[i * iVertexCount + 2], rotationMatrix * scaleBorderMatrix * rotationZMatrix);
                    rotationMatrix *= Matrix.RotationZ((i + 1) * 2 * (float)Math.PI / iTriangleCount);
                }
            }

            //Cross
            //Cross contains 4 triangles.

            int iPointCountCentered = iPointCount * iTriangleCount * iVertexCount;

            // With a border, each wedge is emitted twice: once as border and once as fill.
            if (bHasBorder)
            {
                iPointCountCentered *= 2;
            }


            // Example: 5 points with a border give 5 × 4 × 3 × 2 = 120 vertices.
            vertices = new FastColored2DVertexSlimDX[iPointCountCentered];

            int iVertexCounterCentered = 0;
            for (int iPointCounter = 0; iPointCounter < iPointCount; iPointCounter++)
            {
                // Border wedges are written before the fill wedges of the same point, and all
                // three of their vertices use the border colour.
                if (bHasBorder)
                {
                    for (int i = 0; i < iTriangleCount; i++)
                    {
                        vertices[iVertexCounterCentered].X = centerPoints[iPointCounter].X + vecCrossAimBorderPointsRelative[i * iVertexCount].X;
                        vertices[iVertexCounterCentered].Y = centerPoints[iPointCounter].Y + vecCrossAimBorderPointsRelative[i * iVertexCount].Y;
                        vertices[iVertexCounterCentered].Color = iBorderColor1Argb;
                        iVertexCounterCentered++;
                        vertices[iVertexCounterCentered].X = centerPoints[iPointCounter].X + vecCrossAimBorderPointsRelative[i * iVertexCount + 1].X;
                        vertices[iVertexCounterCentered].Y = centerPoints[iPointCounter].Y + vecCrossAimBorderPointsRelative[i * iVertexCount + 1].Y;
                        vertices[iVertexCounterCentered].Color = iBorderColor1Argb;
                        iVertexCounterCentered++;
                        vertices[iVertexCounterCentered].X = centerPoints[iPointCounter].X + vecCrossAimBorderPointsRelative[i * iVertexCount + 2].X;
                        vertices[iVertexCounterCentered].Y = centerPoints[iPointCounter].Y + vecCrossAimBorderPointsRelative[i * iVertexCount + 2].Y;
                        vertices[iVertexCounterCentered].Color = iBorderColor1Argb;
                        iVertexCounterCentered++;
                    }
                }

                for (int i = 0; i < iTriangleCount; i++)
                {
                    // The tip vertex gets color1 and both base vertices get color2, so with
                    // gradient on, each arm blends from the centre out to its end.
                    vertices[iVertexCounterCentered].X = centerPoints[iPointCounter].X + vecCrossAimPointsRelativeRotated[i * iVertexCount].X;
                    vertices[iVertexCounterCentered].Y = centerPoints[iPointCounter].Y + vecCrossAimPointsRelativeRotated[i * iVertexCount].Y;
                    vertices[iVertexCounterCentered].Color = iColor1Argb;
                    iVertexCounterCentered++;
                    vertices[iVertexCounterCentered].X = centerPoints[iPointCounter].X + vecCrossAimPointsRelativeRotated[i * iVertexCount + 1].X;
                    vertices[iVertexCounterCentered].Y = centerPoints[iPointCounter].Y + vecCrossAimPointsRelativeRotated[i * iVertexCount + 1].Y;
                    vertices[iVertexCounterCentered].Color = iColor2Argb;
                    iVertexCounterCentered++;
                    vertices[iVertexCounterCentered].X = centerPoints[iPointCounter].X + vecCrossAimPointsRelativeRotated[i * iVertexCount + 2].X;
                    vertices[iVertexCounterCentered].Y = centerPoints[iPointCounter].Y + vecCrossAimPointsRelativeRotated[i * iVertexCount + 2].Y;
                    vertices[iVertexCounterCentered].Color = iColor2Argb;
                    iVertexCounterCentered++;
                }
            }

            return vertices;
        }

        /// <summary>
        /// Produces an equilateral triangle per centre. Linear fill, fill off, or equal colours
        /// give one triangle per point, with colours set per corner from the gradient direction (3
        /// vertices per point). Any other fill mode with two different colours gives a
        /// three-triangle fan from the centre with a radial blend (9 vertices per point).
        /// </summary>
        private FastColored2DVertexSlimDX[] TriangulateTriangleList(PointFloat[] centerPoints, PointShapeStyle pointShapeStyle)
        {
            int iTriangleCount = 3;
            int iPointCount = centerPoints.Length;
            FastColored2DVertexSlimDX[] vertices = null;

            // Start corner on the unit circle; the other corners come from turning it in 120°
            // steps.
            Vector2 vecTrianglePointInitValue = new Vector2(0, -1);
            int iTrianglePointCounter = 0;

            //Triangle area has to be the same as square area, so one rectangle
            //whose area is 1 is translated in to a triangle and has 3 corners here.
            float fInitSquareInitArea = 1.0f;
            // Evaluates to 1 × 0.5 × 2 / 1.57079633 ≈ 0.6366, which is applied to both width and
            // height below. Example: width 10 gives a corner radius of about 6.37 along X.
            float fTriangleInitArea = fInitSquareInitArea * 0.5f * 2.0f / 1.57079633f; //2/pi equilateral (part of a circle) triangle has area (0.5 * 2 / pi) = 0.318309886;

            Matrix scaleMatrix = Matrix.Scaling(pointShapeStyle.m_fWidth * fTriangleInitArea, pointShapeStyle.m_fHeight * fTriangleInitArea, 0);
            // Same degrees-to-radians conversion with the sign flipped as the other shapes use.
            Matrix rotationZMatrix = Matrix.RotationZ(-pointShapeStyle.m_fAngle * 3.1415927f / 180f);

            Vector2[] vecTrianglePointsRelative = new Vector2[iTriangleCount];
            // Corner i is the start point turned by (i + 1) × 120°. Corners 0 and 1 land at 120°
            // and 240°, and corner 2 at 360°, back on (0, −1). Each corner is then scaled and
            // turned by the style angle.
            for (int i = 0; i < iTriangleCount; i++)
            {
                (vecTrianglePointsRelative[i]) = Vector2.TransformCoordinate(vecTrianglePointInitValue, Matrix.RotationZ((i + 1) * 2 * (float)Math.PI / iTriangleCount));
                (vecTrianglePointsRelative[i]) = Vector2.TransformCoordinate(vecTrianglePointsRelative[i], scaleMatrix * rotationZMatrix);

            }

            // Single-triangle path. Per-corner colours can express a linear blend, and with fill
            // off or equal colours any colour layout gives one solid colour.
            if (pointShapeStyle.m_enumGradientFill == GradientFillMarker.Linear || pointShapeStyle.m_enumGradientFill == GradientFillMarker.Off || (pointShapeStyle.m_color1 == pointShapeStyle.m_color2))
            {
                int iColor1 = pointShapeStyle.m_color1.ToArgb();
                int iColor2 = pointShapeStyle.m_color2.ToArgb();
                // Linear-down and fill-off both collapse the second colour into the first, so
                // these cases are drawn solid in color1.
                if ((pointShapeStyle.m_enumGradientFill == GradientFillMarker.Linear && pointShapeStyle.m_enumLinearGradientDirection == Direction.Down) || pointShapeStyle.m_enumGradientFill == GradientFillMarker.Off)
                {
                    iColor2 = iColor1;
                }


                // The round trip through Color returns the same ARGB integers, so iColor1Argb
                // equals iColor1 and iColor2Argb equals iColor2.
                Color color1 = Color.FromArgb(iColor1);
                Color color2 = Color.FromArgb(iColor2);

                int iColor1Argb = color1.ToArgb();
                int iColor2Argb = color2.ToArgb();

                // Default mapping, kept for Down, Vertical and any direction not tested below:
                // corner 0 gets color1, and corners 1 and 2 get color2.
                int iColorTriangleVertex1 = iColor1Argb;
                int iColorTriangleVertex2 = iColor2Argb;
                int iColorTriangleVertex3 = iColor2Argb;


                if (pointShapeStyle.m_enumLinearGradientDirection == Direction.Up)
                {
                    // Up swaps the default: corner 0 gets color2, and corners 1 and 2 get color1.
                    iColorTriangleVertex1 = iColor2Argb;
                    iColorTriangleVertex2 = iColor1Argb;
                    iColorTriangleVertex3 = iColor1Argb;
                }
                else if (pointShapeStyle.m_enumLinearGradientDirection == Direction.Right || pointShapeStyle.m_enumLinearGradientDirection == Direction.Horizontal)
                {
                    // Right or Horizontal: color2 goes only on corner 1.
                    iColorTriangleVertex1 = iColor1Argb;
                    iColorTriangleVertex2 = iColor2Argb;
                    iColorTriangleVertex3 = iColor1Argb;
                }
                else if (pointShapeStyle.m_enumLinearGradientDirection == Direction.Left)
                {
                    // Left: color2 goes only on corner 2.
                    iColorTriangleVertex1 = iColor1Argb;
                    iColorTriangleVertex2 = iColor1Argb;
                    iColorTriangleVertex3 = iColor2Argb;
                }

                // Three vertices per point; for example, 4 points give 12 vertices. The counter
                // iTrianglePointCounter starts at 0 and advances by 3 per point.
                int iPointCountCentered = iPointCount * 3;
                vertices = new FastColored2DVertexSlimDX[iPointCountCentered];

                // Writes corners 0, 1 and 2 in that order with their chosen colours, each offset
                // by the centre.
                for (int iPointCounter = 0; iPointCounter < iPointCount; iPointCounter++)
                {
                    //Loop through point count.
                    vertices[iTrianglePointCounter].X = centerPoints[iPointCounter].X + vecTrianglePointsRelative[0].X;
                    vertices[iTrianglePointCounter].Y = centerPoints[iPointCounter].Y + vecTrianglePointsRelative[0].Y;
                    vertices[iTrianglePointCounter].Color = iColorTriangleVertex1;
                    iTrianglePointCounter++;

                    vertices[iTrianglePointCounter].X = centerPoints[iPointCounter].X + vecTrianglePointsRelative[1].X;
                    vertices[iTrianglePointCounter].Y = centerPoints[iPointCounter].Y + vecTrianglePointsRelative[1].Y;
                    vertices[iTrianglePointCounter].Color = iColorTriangleVertex2;
                    iTrianglePointCounter++;

                    vertices[iTrianglePointCounter].X = centerPoints[iPointCounter].X + vecTrianglePointsRelative[2].X;
                    vertices[iTrianglePointCounter].Y = centerPoints[iPointCounter].Y + vecTrianglePointsRelative[2].Y;
                    vertices[iTrianglePointCounter].Color = iColorTriangleVertex3;
                    iTrianglePointCounter++;
                    //Loop through point count.
                }
            }
            else
            {
                // Fan path, reached only for fill modes other than Linear and Off with two
                // different colours. Color1 at the centre and color2 at the corners form a radial
                // blend.
                int iColor1 = pointShapeStyle.m_color1.ToArgb();
                int iColor2 = pointShapeStyle.m_color2.ToArgb();

                //There are three triangles.
                //Three points and a middle/center point.
                //Whole cicle segment and every triangle is a equilateral (part of a circle) triangle segment.

                int iPointCountCentered = iPointCount * iTriangleCount * 3;

                // Three triangles of three vertices per point; for example, 4 points give 36
                // vertices.
                vertices = new FastColored2DVertexSlimDX[iPointCountCentered];



                for (int iPointCounter = 0; iPointCounter < iPointCount; iPointCounter++)
                {
                    //Loop through point count.
                    for (int iTriangleCounter = 0; iTriangleCounter < iTriangleCount; iTriangleCounter++)
                    {
                        vertices[iTrianglePointCounter].X = centerPoints[iPointCounter].X;
                        vertices[iTrianglePointCounter].Y = centerPoints[iPointCounter].Y;
                        vertices[iTrianglePointCounter].Color = iColor1;
                        iTrianglePointCounter++;

                        vertices[iTrianglePointCounter].X = centerPoints[iPointCounter].X + vecTrianglePointsRelative[iTriangleCounter].X;
                        vertices[iTrianglePointCounter].Y = centerPoints[iPointCounter].Y + vecTrianglePointsRelative[iTriangleCounter].Y;
                        vertices[iTrianglePointCounter].Color = iColor2;
                        iTrianglePointCounter++;

                        // Corner 2 wraps to corner 0 to close the third triangle.
                        int iNext = (iTriangleCounter + 1);
                        if (iTriangleCounter == iTriangleCount - 1)
                        {
                            iNext = 0;
                        }
                        vertices[iTrianglePointCounter].X = centerPoints[iPointCounter].X + vecTrianglePointsRelative[iNext].X;
                        vertices[iTrianglePointCounter].Y = centerPoints[iPointCounter].Y + vecTrianglePointsRelative[iNext].Y;
                        vertices[iTrianglePointCounter].Color = iColor2;
                        iTrianglePointCounter++;
                    }
                    //Loop through point count.
                }

            }

            return vertices;
        }

        /// <summary>
        /// Produces a rectangle of the style width and height per centre. Linear fill, fill off or
        /// equal colours give two triangles with per-corner colours for a linear blend (6 vertices
        /// per point). Otherwise a four-triangle fan from the centre gives a radial blend (12
        /// vertices per point).
        /// </summary>
        private FastColored2DVertexSlimDX[] TriangulateRectList(PointFloat[] centerPoints, PointShapeStyle pointShapeStyle)
        {

            int iColor1 = pointShapeStyle.m_color1.ToArgb();
            int iColor2 = pointShapeStyle.m_color2.ToArgb();

            // Linear-down or fill off forces a single colour, as in the triangle shape.
            if ((pointShapeStyle.m_enumGradientFill == GradientFillMarker.Linear && pointShapeStyle.m_enumLinearGradientDirection == Direction.Down) || pointShapeStyle.m_enumGradientFill == GradientFillMarker.Off)
            {
                iColor2 = iColor1;
            }

            FastColored2DVertexSlimDX[] vertices = null;

            int iPointCount = centerPoints.Length;
            int iSquareCount = 4;

            // Uses half width and half height because the unit corners below lie at ±1; the scaled
            // rectangle is then exactly width by height.
            Matrix scaleMatrix = Matrix.Scaling(pointShapeStyle.m_fWidth / 2.0f, pointShapeStyle.m_fHeight / 2.0f, 0);
            Matrix rotationZMatrix = Matrix.RotationZ(-pointShapeStyle.m_fAngle * 3.1415927f / 180f);

            //Rectangle area is 1 in design units.
            //Form square from two triangles.
            Vector2[] vecSquarePointsRelative = new Vector2[iSquareCount];
            // Corners run (1,−1), (1,1), (−1,1), (−1,−1), going round the square. The fan path
            // relies on this order, because neighbouring indices must share an edge.
            vecSquarePointsRelative[0].X = 1.0f;
            vecSquarePointsRelative[0].Y = -1.0f;
            vecSquarePointsRelative[1].X = 1.0f;
            vecSquarePointsRelative[1].Y = 1.0f;
            vecSquarePointsRelative[2].X = -1.0f;
            vecSquarePointsRelative[2].Y = 1.0f;
            vecSquarePointsRelative[3].X = -1.0f;
            vecSquarePointsRelative[3].Y = -1.0f;
            for (int i = 0; i < iSquareCount; i++)
            {
                //Scale and rotate on the go.
                (vecSquarePointsRelative[i]) = Vector2.TransformCoordinate(vecSquarePointsRelative[i], scaleMatrix * rotationZMatrix);
            }


            // Two-triangle path; per-corner colours are enough for a linear blend.
            if (pointShapeStyle.m_enumGradientFill == GradientFillMarker.Linear || pointShapeStyle.m_enumGradientFill == GradientFillMarker.Off || (pointShapeStyle.m_color1 == pointShapeStyle.m_color2))
            {
                //SideColors.
                int iColorSideTriangle11 = iColor1;
                int iColorSideTriangle12 = iColor2;
                int iColorSideTriangle21 = iColor1;
                int iColorSideTriangle22 = iColor2;
                // Triangle 1 uses corners 3, 0, 2 and triangle 2 uses corners 0, 1, 2. The
                // variables therefore colour the corners as follows: corner 3 from 11, corner 0
                // from 21, corner 2 from 12, and corner 1 from 22. For Down or Vertical (same as
                // the defaults), the Y = −1 edge gets color1 and the Y = +1 edge gets color2,
                // measured before rotation.
                if (pointShapeStyle.m_enumLinearGradientDirection == Direction.Down || pointShapeStyle.m_enumLinearGradientDirection == Direction.Vertical)
                {
                    iColorSideTriangle11 = iColor1;
                    iColorSideTriangle12 = iColor2;
                    iColorSideTriangle21 = iColor1;
                    iColorSideTriangle22 = iColor2;
                }
                else if (pointShapeStyle.m_enumLinearGradientDirection == Direction.Up)
                {
                    // Up: the Y = −1 edge gets color2 and the Y = +1 edge gets color1.
                    iColorSideTriangle11 = iColor2;
                    iColorSideTriangle12 = iColor1;
                    iColorSideTriangle21 = iColor2;
                    iColorSideTriangle22 = iColor1;
                }
                else if (pointShapeStyle.m_enumLinearGradientDirection == Direction.Right || pointShapeStyle.m_enumLinearGradientDirection == Direction.Horizontal)
                {
                    // Right or Horizontal: the X = −1 edge gets color1 and the X = +1 edge gets
                    // color2.
                    iColorSideTriangle11 = iColor1;
                    iColorSideTriangle12 = iColor1;
                    iColorSideTriangle21 = iColor2;
                    iColorSideTriangle22 = iColor2;
                }
                else if (pointShapeStyle.m_enumLinearGradientDirection == Direction.Left)
                {
                    // Left: the X = −1 edge gets color2 and the X = +1 edge gets color1.
                    iColorSideTriangle11 = iColor2;
                    iColorSideTriangle12 = iColor2;
                    iColorSideTriangle21 = iColor1;
                    iColorSideTriangle22 = iColor1;
                }

                // The two triangles share the diagonal from corner 0 to corner 2. Both triangles
                // give corner 0 colour 21 and corner 2 colour 12, so the shared vertices match and
                // the blend stays continuous across the diagonal.
                float fPlankPointX11 = vecSquarePointsRelative[3].X;
                float fPlankPointX12 = vecSquarePointsRelative[0].X;
                float fPlankPointX13 = vecSquarePointsRelative[2].X;
                float fPlankPointY11 = vecSquarePointsRelative[3].Y;
                float fPlankPointY12 = vecSquarePointsRelative[0].Y;
                float fPlankPointY13 = vecSquarePointsRelative[2].Y;
                float fPlankPointX21 = vecSquarePointsRelative[0].X;
                float fPlankPointX22 = vecSquarePointsRelative[1].X;
                float fPlankPointX23 = vecSquarePointsRelative[2].X;
                float fPlankPointY21 = vecSquarePointsRelative[0].Y;
                float fPlankPointY22 = vecSquarePointsRelative[1].Y;
                float fPlankPointY23 = vecSquarePointsRelative[2].Y;


                int iVertixCountPerRectangle = 2;
                int iVerticiesPerTriangle = 3;
                // Two triangles of three vertices per point; for example, 3 points give 18
                // vertices.
                int iPointCountCentered = centerPoints.Length * iVertixCountPerRectangle * iVerticiesPerTriangle;

                vertices = new FastColored2DVertexSlimDX[iPointCountCentered];
                int iVertexCounterCentered = 0;

                for (int iPointCounter = 0; iPointCounter < iPointCount; iPointCounter++)
                {
                    //Plank 1.
                    vertices[iVertexCounterCentered].X = centerPoints[iPointCounter].X + fPlankPointX11;
                    vertices[iVertexCounterCentered].Y = centerPoints[iPointCounter].Y + fPlankPointY11;
                    vertices[iVertexCounterCentered].Color = iColorSideTriangle11;
                    iVertexCounterCentered++;

                    vertices[iVertexCounterCentered].X = centerPoints[iPointCounter].X + fPlankPointX12;
                    vertices[iVertexCounterCentered].Y = centerPoints[iPointCounter].Y + fPlankPointY12;
                    vertices[iVertexCounterCentered].Color = iColorSideTriangle21;
                    iVertexCounterCentered++;

                    vertices[iVertexCounterCentered].X = centerPoints[iPointCounter].X + fPlankPointX13;
                    vertices[iVertexCounterCentered].Y = centerPoints[iPointCounter].Y + fPlankPointY13;
                    vertices[iVertexCounterCentered].Color = iColorSideTriangle12;
                    iVertexCounterCentered++;
                    //Plank 1.

                    //Plank 2.
                    vertices[iVertexCounterCentered].X = centerPoints[iPointCounter].X + fPlankPointX21;
                    vertices[iVertexCounterCentered].Y = centerPoints[iPointCounter].Y + fPlankPointY21;
                    vertices[iVertexCounterCentered].Color = iColorSideTriangle21;
                    iVertexCounterCentered++;

                    vertices[iVertexCounterCentered].X = centerPoints[iPointCounter].X + fPlankPointX22;
                    vertices[iVertexCounterCentered].Y = centerPoints[iPointCounter].Y + fPlankPointY22;
                    vertices[iVertexCounterCentered].Color = iColorSideTriangle22;
                    iVertexCounterCentered++;

                    vertices[iVertexCounterCentered].X = centerPoints[iPointCounter].X + fPlankPointX23;
                    vertices[iVertexCounterCentered].Y = centerPoints[iPointCounter].Y + fPlankPointY23;
                    vertices[iVertexCounterCentered].Color = iColorSideTriangle12;
                    iVertexCounterCentered++;
                    //Plank 2.
                }
            }
            else
            {
                int iVerticiesPerTriangle = 3;

                // Uses the style colours directly. This path runs only when fill is neither Linear
                // nor Off and the colours differ, so the earlier collapse of iColor2 never applies
                // here.
                int iColorTriangleMiddle = pointShapeStyle.m_color1.ToArgb();
                int iColorTriangleSide = pointShapeStyle.m_color2.ToArgb();

                // Four fan triangles of three vertices each; for example, 3 points give 36
                // vertices.
                int iPointCountCentered = centerPoints.Length * iSquareCount * iVerticiesPerTriangle;

                vertices = new FastColored2DVertexSlimDX[iPointCountCentered];
                int iVertexCounterCentered = 0;


                for (int iPointCounter = 0; iPointCounter < iPointCount; iPointCounter++)
                {
                    //Loop through point count.
                    for (int i = 0; i < iSquareCount; i++)
                    {
                        vertices[iVertexCounterCentered].X = centerPoints[iPointCounter].X;
                        vertices[iVertexCounterCentered].Y = centerPoints[iPointCounter].Y;
                        vertices[iVertexCounterCentered].Color = iColorTriangleMiddle;
                        iVertexCounterCentered++;

                        vertices[iVertexCounterCentered].X = centerPoints[iPointCounter].X + vecSquarePointsRelative[i].X;
                        vertices[iVertexCounterCentered].Y = centerPoints[iPointCounter].Y + vecSquarePointsRelative[i].Y;
                        vertices[iVertexCounterCentered].Color = iColorTriangleSide;
                        iVertexCounterCentered++;

                        // The last corner wraps to corner 0 to close the square.
                        int iNext = i + 1;
                        if (i == iSquareCount - 1)
                        {
                            iNext = 0;
                        }

                        vertices[iVertexCounterCentered].X = centerPoints[iPointCounter].X + vecSquarePointsRelative[iNext].X;
                        vertices[iVertexCounterCentered].Y = centerPoints[iPointCounter].Y + vecSquarePointsRelative[iNext].Y;
                        vertices[iVertexCounterCentered].Color = iColorTriangleSide;
                        iVertexCounterCentered++;
                    }
                    //Loop through point count.
                }
            }


            return vertices;
        }


        /// <summary>
        /// Builds the same two-triangle rectangle as the rectangle shape, with no gradient, for
        /// drawing a bitmap over each marker. Every vertex carries the style's bitmap tint colour.
        /// Texture coordinates map the full image once onto the rectangle, giving six vertices per
        /// point.
        /// </summary>
        private TransformedColoredTextured[] TriangulateTexturedRectList(PointFloat[] centerPoints, PointShapeStyle pointShapeStyle)
        {
            // The tint is the only colour used; this method does not read the gradient settings or
            // color1 and color2.
            int iColor1 = pointShapeStyle.m_colorBitmapImageTint.ToArgb();
            TransformedColoredTextured[] vertices = null;

            int iPointCount = centerPoints.Length;
            int iSquareCount = 4;

            // Same scaling and rotation as TriangulateRectList, so textured and plain rectangles
            // of one style match in size and orientation.
            Matrix scaleMatrix = Matrix.Scaling(pointShapeStyle.m_fWidth / 2.0f, pointShapeStyle.m_fHeight / 2.0f, 0);
            Matrix rotationZMatrix = Matrix.RotationZ(-pointShapeStyle.m_fAngle * 3.1415927f / 180f);

            //Rectangle area is 1 in design units.
            //Form square from two triangles.
            Vector2[] vecSquarePointsRelative = new Vector2[iSquareCount];
            vecSquarePointsRelative[0].X = 1.0f;
            vecSquarePointsRelative[0].Y = -1.0f;
            vecSquarePointsRelative[1].X = 1.0f;
            vecSquarePointsRelative[1].Y = 1.0f;
            vecSquarePointsRelative[2].X = -1.0f;
            vecSquarePointsRelative[2].Y = 1.0f;
            vecSquarePointsRelative[3].X = -1.0f;
            vecSquarePointsRelative[3].Y = -1.0f;
            for (int i = 0; i < iSquareCount; i++)
            {
                //Scale and rotate on the go.
                (vecSquarePointsRelative[i]) = Vector2.TransformCoordinate(vecSquarePointsRelative[i], scaleMatrix * rotationZMatrix);
            }

            float fPlankPointX11 = vecSquarePointsRelative[3].X;
            float fPlankPointX12 = vecSquarePointsRelative[0].X;
            float fPlankPointX13 = vecSquarePointsRelative[2].X;
            float fPlankPointY11 = vecSquarePointsRelative[3].Y;
            float fPlankPointY12 = vecSquarePointsRelative[0].Y;
            float fPlankPointY13 = vecSquarePointsRelative[2].Y;
            float fPlankPointX21 = vecSquarePointsRelative[0].X;
            float fPlankPointX22 = vecSquarePointsRelative[1].X;
            float fPlankPointX23 = vecSquarePointsRelative[2].X;
            float fPlankPointY21 = vecSquarePointsRelative[0].Y;
            float fPlankPointY22 = vecSquarePointsRelative[1].Y;
            float fPlankPointY23 = vecSquarePointsRelative[2].Y;


            int iVertixCountPerRectangle = 2;
            int iVerticiesPerTriangle = 3;
            int iPointCountCentered = centerPoints.Length * iVertixCountPerRectangle * iVerticiesPerTriangle;

            vertices = new TransformedColoredTextured[iPointCountCentered];
            int iVertexCounterCentered = 0;

            // Full texture range 0 to 1 in both directions. Corner 3 (−1,−1) gets (0,0), corner 0
            // (1,−1) gets (1,0), corner 2 (−1,1) gets (0,1), and corner 1 (1,1) gets (1,1). The
            // image's first row therefore lies along the Y = −1 edge before rotation.
            float fMinU = 0f;
            float fMaxU = 1f;
            float fMinV = 0f;
            float fMaxV = 1f;

            for (int iPointCounter = 0; iPointCounter < iPointCount; iPointCounter++)
            {
                // Each vertex is built with Z 0, a fourth value of 1, the tint colour and its U,
                // V. The corner order and shared diagonal match TriangulateRectList.
                float fCenterPointX = centerPoints[iPointCounter].X;
                float fCenterPointY = centerPoints[iPointCounter].Y;

                //Plank 1.
                (vertices[iVertexCounterCentered++]) = new TransformedColoredTextured((fCenterPointX + fPlankPointX11), (fCenterPointY + fPlankPointY11), 0.0f, 1, iColor1, fMinU, fMinV);
                (vertices[iVertexCounterCentered++]) = new TransformedColoredTextured((fCenterPointX + fPlankPointX12), (fCenterPointY + fPlankPointY12), 0.0f, 1, iColor1, fMaxU, fMinV);
                (vertices[iVertexCounterCentered++]) = new TransformedColoredTextured((fCenterPointX + fPlankPointX13), (fCenterPointY + fPlankPointY13), 0.0f, 1, iColor1, fMinU, fMaxV);
                //Plank 1.

                //Plank 2.
                (vertices[iVertexCounterCentered++]) = new TransformedColoredTextured((fCenterPointX + fPlankPointX21), (fCenterPointY + fPlankPointY21), 0.0f, 1, iColor1, fMaxU, fMinV);
                (vertices[iVertexCounterCentered++]) = new TransformedColoredTextured((fCenterPointX + fPlankPointX22), (fCenterPointY + fPlankPointY22), 0.0f, 1, iColor1, fMaxU, fMaxV);
                (vertices[iVertexCounterCentered++]) = new TransformedColoredTextured((fCenterPointX + fPlankPointX23), (fCenterPointY + fPlankPointY23), 0.0f, 1, iColor1, fMinU, fMaxV);
                //Plank 2.
            }

            return vertices;
        }
        /// <summary>
        /// Returns the unsigned angle in radians between two vectors, in the range 0 to π, from the
        /// arccosine of their normalised dot product. Example: (1,0) and (0,1) give π/2.
        /// </summary>
        private double CalcAngleBetweenVectors(Vector2 v1, Vector2 v2)
        {
            double theta = Math.Acos(Vector2.Dot(v1, v2) / (v1.Length() * v2.Length()));

            // A zero-length vector makes the ratio 0/0, and rounding can push it just past ±1 for
            // near-parallel vectors. Both make Acos return NaN, which is reported as 0.
            if (double.IsNaN(theta))
            {
                return 0;
            }

            return theta;
        }

        /// <summary>
        /// Tests whether p lies strictly inside triangle t0, t1, t2. For each edge it takes the
        /// cross product of the vector from that edge's start to p with the edge. P is inside only
        /// when all three crosses point the same way, which holds for either winding. Points on an
        /// edge give a zero cross and count as outside, as do all points when the three corners are
        /// collinear.
        /// </summary>
        private bool CheckIfPointIsInsideTriangle(Vector3 t0, Vector3 t1, Vector3 t2, Vector3 p)
        {
            // Only X is tested for NaN; a NaN X returns false before any vector arithmetic.
            if (float.IsNaN(p.X))
            {
                return false;
            }

            // Example: triangle (0,0), (2,0), (0,2) with p = (0.5,0.5) gives Z components −1, −2
            // and −1. Both dot products are positive, so p is inside.
            Vector3 d0 = Vector3.Cross(p - t0, t1 - t0);
            Vector3 d1 = Vector3.Cross(p - t1, t2 - t1);
            Vector3 d2 = Vector3.Cross(p - t2, t0 - t2);
            return Vector3.Dot(d0, d1) > 0 && Vector3.Dot(d0, d2) > 0;
        }
    }
}
