/*
 * Builds flat, non-indexed triangle lists for chart markers, where each group of three consecutive
 * output vertices is one triangle. Each method first computes one marker outline as offsets around
 * the origin, optionally rotated by an angle given in degrees. It then adds those offsets to every
 * center point. Sector, circle, cross, cross-with-target and flag shapes are covered, and for the
 * cross, target and flag, entry i of each ArgbColorArray colors the marker at center i. Both
 * TriangulateSector overloads hand back an inner ring through edgePoints, in the same offset form
 * that TriangulateCircleList reads as aEdge. Two small helpers swap values and count indices on a
 * wrap-around range.
 */
using System;
using SharpDX;
using Arction.RenderingDefinitions;

namespace Arction.RenderingEngine
{
    /// <summary>
    /// Holds only static helpers and keeps no state between calls, so every call allocates and
    /// returns a fresh array.
    /// </summary>
    public class Tools
    {
        ///////////////////////////////////////////
        // Triangulation functions for markers   //
        ///////////////////////////////////////////
        public static PointColored[] TriangulateSector(PointColored[] centerPoints, float shapeWidth, float shapeHeight,
            float angle, int color, float width, out Vector2[] edgePoints)
        {
            // Draws an elliptical ring around each center. The segment count grows with the square
            // root of width plus height, so larger markers get smoother outlines. It is even and
            // at least 4 for non-negative sizes. Width 8 and height 8 give 4 + 2 * 4 = 12
            // segments; width 3 and height 2 give 4 + 2 * 2 = 8, because the cast truncates
            // sqrt(5) ≈ 2.24.
            int iIntersectionCount = 4 + 2 * (int)Math.Sqrt(shapeHeight + shapeWidth);
            int iColor = color;
            PointColored[] vertices = null;

            Vector2 baseVector = new Vector2(1.0f, 0.0f);
            // Outer radii are half the width and half the height. The Z scale of 0 only flattens
            // the third axis, which the 2D transform of a Vector2 does not use.
            Matrix sca = Matrix.Scaling(shapeWidth / 2.0f, shapeHeight / 2.0f, 0.0f);
            // Inner radii shrink by the ring width on each side, so width 8 with ring width 1
            // gives an inner radius of 3 against an outer radius of 4. A ring width of half the
            // size or more makes the inner radius zero or negative.
            Matrix scaIn = Matrix.Scaling((shapeWidth - width * 2.0f) / 2.0f, (shapeHeight - width * 2.0f) / 2.0f, 0.0f);
            Matrix rot = Matrix.Identity;
            // This matrix is applied last in each product, so the ellipse is built in its own axes
            // first and then turned as a whole by the marker angle, which arrives in degrees.
            Matrix rot1 = Matrix.RotationZ(-angle * (float)Math.PI / 180.0f);
            Vector2[] p, indent_p;
            p = new Vector2[iIntersectionCount];
            indent_p = new Vector2[iIntersectionCount];
            // Each step turns the unit X vector by the current segment angle, stretches it onto
            // the ellipse and then applies the marker rotation. SharpDX multiplies row vectors, so
            // the left-most matrix acts first.
            for (int i = 0; i < iIntersectionCount; i++)
            {
                indent_p[i] = Vector2.TransformCoordinate(baseVector, rot * scaIn * rot1);
                p[i] = Vector2.TransformCoordinate(baseVector, rot * sca * rot1);
                // rot is advanced after it is used, so point 0 sits at angle 0 and point i at i *
                // 2π / count. With 12 segments the points are 30 degrees apart.
                rot = Matrix.RotationZ((i + 1) * 2 * (float)Math.PI / iIntersectionCount);
            }
            // Only the inner ring is given back, as offsets from a center rather than absolute
            // positions. The caller receives this same array object, because arrays are assigned
            // by reference.
            edgePoints = indent_p;

            int iPointsCount = centerPoints.Length;
            // two triangles without indexes, all vertexes are holded
            // iPointsCount - count of center points
            vertices = new PointColored[iPointsCount * iIntersectionCount * 3 * 2];

            // Six vertices per segment per center: 3 centers with 12 segments need 3 * 12 * 6 =
            // 216 entries, and index must end at exactly that length. An empty centerPoints gives
            // an empty array.
            int index = 0;
            for (int i = 0; i < iPointsCount; i++)
            {
                for (int j = 0; j < iIntersectionCount; j++)
                {
                    // position depends only on i; each vertex is the center plus a precomputed
                    // offset, so the ring shape is identical for every center.
                    var position = centerPoints[i];
                    int next = j + 1;
                    // The last segment wraps back to point 0 to close the ring instead of reading
                    // past the end of the offset arrays.
                    if (j == iIntersectionCount - 1)
                    {
                        next = 0;
                    }
                    // First triangle of the segment: inner j, outer j, inner next.
                    vertices[index].X = position.X + indent_p[j].X;
                    vertices[index].Y = position.Y + indent_p[j].Y;
                    vertices[index].Color = iColor;
                    index++;

                    vertices[index].X = position.X + p[j].X;
                    vertices[index].Y = position.Y + p[j].Y;
                    vertices[index].Color = iColor;
                    index++;

                    vertices[index].X = position.X + indent_p[next].X;
                    vertices[index].Y = position.Y + indent_p[next].Y;
                    vertices[index].Color = iColor;
                    index++;

                    // Second triangle: outer j, outer next, inner next. Together with the first it
                    // covers the quad between the two rings for this segment, and with positive
                    // radii both triangles share one winding order.
                    vertices[index].X = position.X + p[j].X;
                    vertices[index].Y = position.Y + p[j].Y;
                    vertices[index].Color = iColor;
                    index++;

                    vertices[index].X = position.X + p[next].X;
                    vertices[index].Y = position.Y + p[next].Y;
                    vertices[index].Color = iColor;
                    index++;

                    vertices[index].X = position.X + indent_p[next].X;
                    vertices[index].Y = position.Y + indent_p[next].Y;
                    vertices[index].Color = iColor;
                    index++;
                }
            }

            return vertices;

        }

        /// <summary>
        /// Same ring geometry as the PointColored overload, producing positions only. The segment
        /// count, offsets and vertex order match it exactly, so the edgePoints from either overload
        /// have the same length and values for the same arguments.
        /// </summary>
        public static PointFloat[] TriangulateSector(PointFloat[] centerPoints, float shapeWidth, float shapeHeight,
           float angle, int color, float width, out Vector2[] edgePoints)
        {
            // Uses the same segment formula as the other overload; the two must stay in step for
            // their rings and edge arrays to agree.
            int iIntersectionCount = 4 + 2 * (int)Math.Sqrt(shapeHeight + shapeWidth);
            PointFloat[] vertices = null;

            Vector2 baseVector = new Vector2(1.0f, 0.0f);
            Matrix sca = Matrix.Scaling(shapeWidth / 2.0f, shapeHeight / 2.0f, 0.0f);
            Matrix scaIn = Matrix.Scaling((shapeWidth - width * 2.0f) / 2.0f, (shapeHeight - width * 2.0f) / 2.0f, 0.0f);
            Matrix rot = Matrix.Identity;
            Matrix rot1 = Matrix.RotationZ(-angle * (float)Math.PI / 180.0f);
            Vector2[] p, indent_p;
            p = new Vector2[iIntersectionCount];
            indent_p = new Vector2[iIntersectionCount];
            for (int i = 0; i < iIntersectionCount; i++)
            {
                indent_p[i] = Vector2.TransformCoordinate(baseVector, rot * scaIn * rot1);
                p[i] = Vector2.TransformCoordinate(baseVector, rot * sca * rot1);
                rot = Matrix.RotationZ((i + 1) * 2 * (float)Math.PI / iIntersectionCount);
            }
            edgePoints = indent_p;

            int iPointsCount = centerPoints.Length;
            // two triangles without indexes, all vertexes are holded
            // iPointsCount - count of center points
            vertices = new PointFloat[iPointsCount * iIntersectionCount * 3 * 2];

            // Writes centers * segments * 6 vertices in the same inner, outer, inner-next order as
            // the colored overload.
            int index = 0;
            for (int i = 0; i < iPointsCount; i++)
            {
                for (int j = 0; j < iIntersectionCount; j++)
                {
                    var position = centerPoints[i];
                    int next = j + 1;
                    if (j == iIntersectionCount - 1)
                    {
                        next = 0;
                    }
                    vertices[index].X = position.X + indent_p[j].X;
                    vertices[index].Y = position.Y + indent_p[j].Y;
                    index++;

                    vertices[index].X = position.X + p[j].X;
                    vertices[index].Y = position.Y + p[j].Y;
                    index++;

                    vertices[index].X = position.X + indent_p[next].X;
                    vertices[index].Y = position.Y + indent_p[next].Y;
                    index++;

                    vertices[index].X = position.X + p[j].X;
                    vertices[index].Y = position.Y + p[j].Y;
                    index++;

                    vertices[index].X = position.X + p[next].X;
                    vertices[index].Y = position.Y + p[next].Y;
                    index++;

                    vertices[index].X = position.X + indent_p[next].X;
                    vertices[index].Y = position.Y + indent_p[next].Y;
                    index++;
                }
            }

            return vertices;

        }

        //
        // Filled circle as a triangle fan
        //
        public static PointFloatColored[] TriangulateCircleList(PointFloat[] centers, float shapeWidth, float shapeHeight, float angle, int color1, int color2, float width, GradientFillPoint gradientFillPoint, Vector2[] aEdge)
        {
            // Builds one filled fan per center from a prepared outline rather than from the size
            // arguments.
            int count = centers.Length;
            // The outline comes entirely from aEdge, so its length sets the number of fan
            // triangles per center, and its offsets already carry any scaling and rotation.
            int uiSectionsCount = aEdge.Length;

            // One triangle per edge segment, three vertices each: 2 centers with a 12-point edge
            // give 2 * 12 * 3 = 72 vertices. An empty aEdge gives an empty result.
            PointFloatColored[] vertices = new PointFloatColored[count * uiSectionsCount * 3];

            int inner_color = color1;
            int outer_color = color2;
            // A solid fill reuses the inner color at the rim, so the vertex colors interpolated
            // across each triangle give one flat color. Otherwise color1 at the center blends
            // toward color2 at the edge.
            if (gradientFillPoint == GradientFillPoint.Solid)
            {
                outer_color = inner_color;
            }

            int index = 0;
            for (int i = 0; i < count; i++)
            {
                for (int j = 0; j < uiSectionsCount; j++)
                {
                    var position = centers[i];

                    // Fan apex: the center itself, carrying the inner color.
                    vertices[index].X = position.X;
                    vertices[index].Y = position.Y;
                    vertices[index].Color = inner_color;
                    index++;

                    vertices[index].X = position.X + aEdge[j].X;
                    vertices[index].Y = position.Y + aEdge[j].Y;
                    vertices[index].Color = outer_color;
                    index++;

                    // Wrapping to 0 closes the fan between the last and first edge points.
                    int next = j + 1;
                    if (j == uiSectionsCount - 1)
                    {
                        next = 0;
                    }

                    vertices[index].X = position.X + aEdge[next].X;
                    vertices[index].Y = position.Y + aEdge[next].Y;
                    vertices[index].Color = outer_color;
                    index++;
                }
            }

            return vertices;

        }

        /// Cross with thickness in the middle
        public static PointFloatColored[] TriangulateCrossList(PointFloat[] centerPoints, float shapeWidth, float shapeHeight, float angle, ArgbColorArray color1, ArgbColorArray color2, ArgbColorArray colorBorder, float borderWidth, GradientFillPoint gradientFill)
        {
            // Each arm has a fixed half thickness of 1.5 units regardless of marker size.
            // Vertically the arms reach half the height and horizontally half the width, so width
            // 10 and height 20 give a plus 3 units thick spanning ±5 in X and ±10 in Y.
            float bigD = 1.5f;
            float smallD = shapeHeight / 2.0f;
            float smallD2 = shapeWidth / 2.0f;

            ArgbColorArray inner_color = color1;
            ArgbColorArray outer_color = color2;
            if (gradientFill == GradientFillPoint.Solid)
            {
                outer_color = inner_color;
            }

            bool border = false;
            if (borderWidth > 0)
            {
                border = true;
            }
            ArgbColorArray borderArgb = colorBorder;

            int count = centerPoints.Length;
            PointFloatColored[] vertices = null;
            // These are the twelve corners of the plus outline, listed in order around the shape.
            // p[1]-p[2] form the end of the -Y arm, p[4]-p[5] the +X arm, p[7]-p[8] the +Y arm and
            // p[10]-p[11] the -X arm, with the inner corners at p[0], p[3], p[6] and p[9].
            int n = 12;
            
            // calculating triangles	 
            Vector2[] p = new Vector2[n];
            p[0].X = -bigD;
            p[0].Y = -bigD;

            p[1].X = -bigD;
            p[1].Y = -smallD;

            p[2].X = bigD;
            p[2].Y = -smallD;

            p[3].X = bigD;
            p[3].Y = -bigD;

            p[4].X = smallD2;
            p[4].Y = -bigD;

            p[5].X = smallD2;
            p[5].Y = bigD;

            p[6].X = bigD;
            p[6].Y = bigD;

            p[7].X = bigD;
            p[7].Y = smallD;

            p[8].X = -bigD;
            p[8].Y = smallD;

            p[9].X = -bigD;
            p[9].Y = bigD;

            p[10].X = -smallD2;
            p[10].Y = bigD;

            p[11].X = -smallD2;
            p[11].Y = -bigD;

            // The outline is rotated once here and then reused for every center, so each marker
            // turns about its own center.
            Matrix rot = Matrix.RotationZ(-angle * (float)Math.PI / 180.0f);
            for (int t = 0; t < n; t++)
            {
                p[t] = Vector2.TransformCoordinate(p[t], rot);
            }

            Vector2[] pBorder = null;
            int nBorder = n;

            // Border
            if (border)
            {
                // The border outline mirrors the fill outline corner by corner, with every
                // coordinate pushed borderWidth further from zero. For borderWidth 1, the inner
                // corner p[0] at (-1.5, -1.5) becomes (-2.5, -2.5), and the -Y arm end moves from
                // Y = -smallD to -smallD - 1.
                float bigD_border = bigD + borderWidth;
                float smallD2_border = smallD2 + borderWidth;
                float smallD_border = smallD + borderWidth;
                pBorder = new Vector2[nBorder];

                pBorder[0].X = -bigD_border;
                pBorder[0].Y = -bigD_border;

                pBorder[1].X = -bigD_border;
                pBorder[1].Y = -smallD_border;

                pBorder[2].X = bigD_border;
                pBorder[2].Y = -smallD_border;

                pBorder[3].X = bigD_border;
                pBorder[3].Y = -bigD_border;

                pBorder[4].X = smallD2_border;
                pBorder[4].Y = -bigD_border;

                pBorder[5].X = smallD2_border;
                pBorder[5].Y = bigD_border;

                pBorder[6].X = bigD_border;
                pBorder[6].Y = bigD_border;

                pBorder[7].X = bigD_border;
                pBorder[7].Y = smallD_border;

                pBorder[8].X = -bigD_border;
                pBorder[8].Y = smallD_border;

                pBorder[9].X = -bigD_border;
                pBorder[9].Y = bigD_border;

                pBorder[10].X = -smallD2_border;
                pBorder[10].Y = bigD_border;

                pBorder[11].X = -smallD2_border;
                pBorder[11].Y = -bigD_border;

                for (int t = 0; t < nBorder; t++)
                {
                    pBorder[t] = Vector2.TransformCoordinate(pBorder[t], rot);
                }

            }

            // Per center there are 12 fill triangles, plus 24 border triangles when bordered. So 2
            // bordered markers need 2 * 36 * 3 = 216 vertices, and 2 unbordered ones need 2 * 12 *
            // 3 = 72.
            int signsCount = n;
            int signsBorderCount = 0;
            if (border)
            {
                // The border takes two triangles per outline edge, to bridge each outer edge to
                // its inner edge.
                signsBorderCount = 2 * 12;
            }

            // iPointsCount - count of center points
            vertices = new PointFloatColored[count * (signsCount + signsBorderCount) * 3];

            // Color entry i is read for the marker at center i, so each color array needs at least
            // as many entries as centerPoints.
            ArgbColorArray inner_color_arr = inner_color;
            ArgbColorArray outer_color_arr = outer_color;
            ArgbColorArray borderArgb_arr = borderArgb;

            int index = 0;
            for (int i = 0; i < count; i++)
            {
                // For each center the border triangles are written before the fill, so the fill
                // comes later in the list than its border.
                if (border)
                {
                    // For each of the 12 edges, outer edge pBorder[a]-pBorder[a+1] is paired with
                    // inner edge p[a]-p[a+1] as two triangles covering that strip. The list starts
                    // with edge 1-2, passes the wrap from 11 back to 0, and ends with edge 0-1.
                    Vector2[] pTextB1O = new Vector2[]
                    {
                        pBorder[1], pBorder[2], p[2],
                        pBorder[1], p[2], p[1],
                        pBorder[2], pBorder[3], p[2],
                        p[2], pBorder[3], p[3],
                        pBorder[3], pBorder[4], p[4],
                        pBorder[3], p[4], p[3],
                        pBorder[4], pBorder[5], p[4],
                        p[4], pBorder[5], p[5],
                        p[5], pBorder[5], pBorder[6],
                        p[6], p[5], pBorder[6],
                        pBorder[6], pBorder[7], p[7],
                        p[6], pBorder[6], p[7],
                        p[8], pBorder[7], pBorder[8],
                        p[8], p[7], pBorder[7],
                        pBorder[9], p[8], pBorder[8],
                        p[9], p[8], pBorder[9],
                        p[10], pBorder[9], pBorder[10],
                        p[10], p[9], pBorder[9],
                        pBorder[11], p[10], pBorder[10],
                        pBorder[11], p[11], p[10],
                        pBorder[11], pBorder[0], p[11],
                        pBorder[0], p[0], p[11],
                        pBorder[1], p[1], pBorder[0],
                        p[1], p[0], pBorder[0]
                    };

                    int countPointsTextB1O = pTextB1O.Length;

                    // All 72 border vertices of a center share that center's border color.
                    for (int j = 0; j < countPointsTextB1O; j++)
                    {
                        var center = centerPoints[i];
                        vertices[index].X = center.X + pTextB1O[j].X;
                        vertices[index].Y = center.Y + pTextB1O[j].Y;
                        vertices[index].Color = borderArgb_arr[i];
                        index++;
                    }
                }


                // The fan runs from the center through consecutive outline corners. The plus is
                // star-shaped around its center, so these 12 triangles cover it without overlap.
                for (int j = 0; j < signsCount; j++)
                {
                    var center = centerPoints[i];
                    vertices[index].X = center.X;
                    vertices[index].Y = center.Y;
                    vertices[index].Color = inner_color_arr[i];
                    index++;

                    vertices[index].X = center.X + p[j].X;
                    vertices[index].Y = center.Y + p[j].Y;
                    vertices[index].Color = outer_color_arr[i];
                    index++;

                    // k wraps to 0 on the last corner, so the final triangle joins p[11] back to
                    // p[0].
                    int k = j + 1;
                    if (j == n - 1)
                    {
                        k = 0;
                    }

                    vertices[index].X = center.X + p[k].X;
                    vertices[index].Y = center.Y + p[k].Y;
                    vertices[index].Color = outer_color_arr[i];
                    index++;
                }
            }

            return vertices;

        }


        // cross marker with target
        public static PointFloatColored[] TriangulateCrossAimList(PointFloat[] centerPoints, float shapeWidth, float shapeHeight, float angle, ArgbColorArray color1, ArgbColorArray color2, ArgbColorArray colorBorder, float borderWidth, GradientFillPoint gradientFill)
        {
            // Draws four triangular blades pointing outward from each center. A solid fill copies
            // color1 to the blade tips, so each blade shows one color.
            ArgbColorArray inner_color = color1;
            ArgbColorArray outer_color = color2;
            if (gradientFill == GradientFillPoint.Solid)
            {
                outer_color = inner_color;
            }
            ArgbColorArray borderArgb = colorBorder;

            int count = centerPoints.Length;
            // Four sectors spaced 90 degrees apart, each a single triangle from the center out to
            // a short base.
            int uiSectionsCount = 4;

            PointFloatColored[] vertices = null;
            int countPointsPerSector = 3;

            // This is the border thickness relative to half the height: borderWidth 2 with
            // shapeHeight 20 gives 0.2, so the border base sits at 1.2 times the blade length. A
            // shapeHeight of 0 gives an infinite or NaN ratio under float division; that value
            // only reaches the output when a border is drawn.
            float borderWidthNormalized = borderWidth / shapeHeight * 2;
            bool border = false;
            if (borderWidth > 0)
            {
                border = true;
            }

            // Blade template in unit space: the apex is at the origin and the base runs from
            // (-0.35, -1) to (0.35, -1), so the base is 0.7 of the length wide before scaling.
            Vector2[] p = new Vector2[countPointsPerSector];
            p[0].X = 0f; p[0].Y = 0f;
            p[1].X = -0.35f; p[1].Y = -1f;
            p[2].X = 0.35f; p[2].Y = -1f;

            // The order rot * sca * rot1 turns the template by the sector angle, scales it to half
            // width and half height, then applies the marker angle. With width 20, height 20 and
            // angle 0, sector 0 has its base from (-3.5, -10) to (3.5, -10). Because the sector
            // rotation comes before scaling, unequal width and height stretch horizontal and
            // vertical blades differently.
            Matrix sca = Matrix.Scaling(shapeWidth / 2.0f, shapeHeight / 2.0f, 0.0f);
            Matrix rot = Matrix.Identity;
            Matrix rot1 = Matrix.RotationZ(-angle * (float)Math.PI / 180.0f);

            Vector2[] pSectorPoints = new Vector2[uiSectionsCount * countPointsPerSector];
            float fAngleStep = (float)(Math.PI * 2.0 / uiSectionsCount);

            for (int i = 0; i < uiSectionsCount; i++)
            {
                // triangle point 0
                pSectorPoints[i * countPointsPerSector] = p[0];
                // outer line points
                pSectorPoints[i * countPointsPerSector + 1] = p[1];
                pSectorPoints[i * countPointsPerSector + 2] = p[2];

                // Point 0 is the origin, so every transform leaves it at the center.
                pSectorPoints[i * countPointsPerSector] = Vector2.TransformCoordinate(pSectorPoints[i * countPointsPerSector], rot * sca * rot1);
                pSectorPoints[i * countPointsPerSector + 1] = Vector2.TransformCoordinate(pSectorPoints[i * countPointsPerSector + 1], rot * sca * rot1);
                pSectorPoints[i * countPointsPerSector + 2] = Vector2.TransformCoordinate(pSectorPoints[i * countPointsPerSector + 2], rot * sca * rot1);

                // rot advances after it is used, so sector i is turned by i * 90 degrees and
                // sector 0 keeps the template direction.
                rot = Matrix.RotationZ((i + 1) * fAngleStep);

            }

            // Border array
            Vector2[] pSectorPointsBorder = null;
            if (border)
            {
                // Only the base points get a border copy, scaled by the same factor on both axes.
                // Each blade's border is therefore a cap beyond its base, not an outline of the
                // whole triangle.
                Matrix sca_ob = Matrix.Scaling(shapeWidth / 2.0f * (1 + borderWidthNormalized), shapeHeight / 2.0f * (1 + borderWidthNormalized), 0.0f);
                int iPointsPerSectorCountBorder = countPointsPerSector - 1;
                pSectorPointsBorder = new Vector2[uiSectionsCount * iPointsPerSectorCountBorder];
                // rot is reset so the border pass starts at sector 0 again, matching the sector
                // order of the fill pass.
                rot = Matrix.Identity;
                for (int i = 0; i < uiSectionsCount; i++)
                {
                    // outer line points
                    pSectorPointsBorder[i * iPointsPerSectorCountBorder] = p[1];
                    pSectorPointsBorder[i * iPointsPerSectorCountBorder + 1] = p[2];

                    pSectorPointsBorder[i * iPointsPerSectorCountBorder] = Vector2.TransformCoordinate(pSectorPointsBorder[i * iPointsPerSectorCountBorder], rot * sca_ob * rot1);
                    pSectorPointsBorder[i * iPointsPerSectorCountBorder + 1] = Vector2.TransformCoordinate(pSectorPointsBorder[i * iPointsPerSectorCountBorder + 1], rot * sca_ob * rot1);
                    rot = Matrix.RotationZ((i + 1) * fAngleStep);
                }
            }

            // Three vertices per fill sector, plus two border triangles (six vertices) per sector:
            // one bordered center needs 4 * 3 + 4 * 6 = 36 vertices.
            int count_vert = count * uiSectionsCount * 3;
            if (border)
            {
                count_vert += count * uiSectionsCount * 2 * 3;
            }
            // iPointsCount - count of center points
            vertices = new PointFloatColored[count_vert];

            int index = 0;
            for (int i = 0; i < count; i++)
            {
                if (border)
                {
                    // k steps through the first base point of each sector in pSectorPoints (1, 4,
                    // 7, 10). k_br steps through the matching border pair (0, 2, 4, 6), so both
                    // advance one sector per loop.
                    int k = 1;
                    int k_br = 0;
                    for (int j = 0; j < uiSectionsCount; j++)
                    {
                        var center = centerPoints[i];
                        // Two triangles fill the quad between the outer border base (k_br, k_br +
                        // 1) and the blade base (k + 1, k).
                        vertices[index].X = center.X + pSectorPointsBorder[k_br + 0].X;
                        vertices[index].Y = center.Y + pSectorPointsBorder[k_br + 0].Y;
                        vertices[index].Color = borderArgb[i];
                        index++;

                        vertices[index].X = center.X + pSectorPointsBorder[k_br + 1].X;
                        vertices[index].Y = center.Y + pSectorPointsBorder[k_br + 1].Y;
                        vertices[index].Color = borderArgb[i];
                        index++;

                        vertices[index].X = center.X + pSectorPoints[k + 1].X;
                        vertices[index].Y = center.Y + pSectorPoints[k + 1].Y;
                        vertices[index].Color = borderArgb[i];
                        index++;

                        vertices[index].X = center.X + pSectorPointsBorder[k_br + 0].X;
                        vertices[index].Y = center.Y + pSectorPointsBorder[k_br + 0].Y;
                        vertices[index].Color = borderArgb[i];
                        index++;

                        vertices[index].X = center.X + pSectorPoints[k + 1].X;
                        vertices[index].Y = center.Y + pSectorPoints[k + 1].Y;
                        vertices[index].Color = borderArgb[i];
                        index++;

                        vertices[index].X = center.X + pSectorPoints[k].X;
                        vertices[index].Y = center.Y + pSectorPoints[k].Y;
                        vertices[index].Color = borderArgb[i];
                        index++;

                        k_br = k_br + 2;
                        k = k + 3;
                    }
                }

                // Blade fill: the apex takes the inner color and both base points the outer color,
                // so a gradient runs from the center to the tip.
                for (int j = 0; j < uiSectionsCount; j++)
                {
                    var center = centerPoints[i];

                    vertices[index].X = center.X + pSectorPoints[j * countPointsPerSector].X;
                    vertices[index].Y = center.Y + pSectorPoints[j * countPointsPerSector].Y;
                    vertices[index].Color = inner_color[i];
                    index++;

                    vertices[index].X = center.X + pSectorPoints[j * countPointsPerSector + 1].X;
                    vertices[index].Y = center.Y + pSectorPoints[j * countPointsPerSector + 1].Y;
                    vertices[index].Color = outer_color[i];
                    index++;

                    vertices[index].X = center.X + pSectorPoints[j * countPointsPerSector + 2].X;
                    vertices[index].Y = center.Y + pSectorPoints[j * countPointsPerSector + 2].Y;
                    vertices[index].Color = outer_color[i];
                    index++;
                }
            }

            return vertices;

        }

        // Flag marker: a stick with a rectangular flag at its top, optionally with a letter inside the flag
        public static PointFloatColored[] TriangulateFlagList(PointFloat[] centerPoints, float shapeWidth, float shapeHeight, float angle, ArgbColorArray color1, ArgbColorArray color2, ArgbColorArray color3, ArgbColorArray colorBorder, float borderWidth, float stickThickness, Shape enumShape, GradientFillPoint gradientFill)
        {
            // Offsets are measured from the center point, which sits at the foot of the stick: the
            // stick rises from Y = 0 to Y = -shapeHeight.
            float stickWidth = stickThickness;

            // This counts triangles, not vertices: 4 for the flag and stick (two each), 14 more
            // for a border and 2 for the inner figure. The total is multiplied by 3 when sizing
            // the vertex array.
            int totalPointsCount = 4;
            bool showLetter = false;
            bool border = false;

            Vector2 p0 = new Vector2(0.0f, 0.0f);
            Vector2 p1 = new Vector2(0.0f, 0.0f);
            Vector2 p2 = new Vector2(0.0f, 0.0f);
            Vector2 p3 = new Vector2(0.0f, 0.0f);
            Vector2 p4 = new Vector2(0.0f, 0.0f);
            Vector2 p5 = new Vector2(0.0f, 0.0f);

            Vector2 D1 = new Vector2(0.0f, 0.0f);
            Vector2 E1 = new Vector2(0.0f, 0.0f);
            Vector2 F1 = new Vector2(0.0f, 0.0f);
            Vector2 G1 = new Vector2(0.0f, 0.0f);
            Vector2 B1 = new Vector2(0.0f, 0.0f);
            Vector2 C1 = new Vector2(0.0f, 0.0f);
            Vector2 H1 = new Vector2(0.0f, 0.0f);
            Vector2 I1 = new Vector2(0.0f, 0.0f);

            Vector2 D1Outer = new Vector2(0.0f, 0.0f);
            Vector2 E1Outer = new Vector2(0.0f, 0.0f);
            Vector2 F1Outer = new Vector2(0.0f, 0.0f);
            Vector2 G1Outer = new Vector2(0.0f, 0.0f);
            Vector2 C1Outer = new Vector2(0.0f, 0.0f);
            Vector2 H1Outer = new Vector2(0.0f, 0.0f);
            Vector2 I1Outer = new Vector2(0.0f, 0.0f);

            Vector2 pOuterA1 = new Vector2();
            Vector2 pOuter4 = new Vector2();

            Matrix rot = Matrix.RotationZ(-angle * (float)Math.PI / 180.0f);


            // The flag takes the width left over after the stick and half the marker height. Width
            // 20, height 30 and stick 2 give a flag 18 wide and 15 tall.
            float whiteRectAndTriangleWidth = shapeWidth - stickWidth;
            float whiteRectAndTriangleHeight = shapeHeight / 2;

            // With stick 2 and height 30, the stick spans X from -1 to 1 and Y from -30 to 0.
            D1 = new Vector2(-stickWidth / 2, -shapeHeight);
            E1 = new Vector2(stickWidth / 2, -shapeHeight);
            F1 = new Vector2(stickWidth / 2, 0);
            G1 = new Vector2(-stickWidth / 2, 0);

            // Vector2 is a struct, so B1 is an independent copy of E1, and later shifts of B1
            // leave the stick untouched. The flag hangs from the stick's top right corner; in the
            // example it runs from (1, -30) to (19, -15).
            B1 = E1;
            C1 = new Vector2((B1.X + whiteRectAndTriangleWidth), (B1.Y));
            H1 = new Vector2(C1.X, (B1.Y + whiteRectAndTriangleHeight));
            I1 = new Vector2(B1.X, (B1.Y + whiteRectAndTriangleHeight));

            if (borderWidth > 0)
            {
                // Fourteen border triangles, matching the 42 entries of pBorder built below.
                totalPointsCount += 14;
                border = true;

                float borderWidth2 = borderWidth;

                // The stick outline is grown by borderWidth on every side.
                D1Outer = new Vector2((D1.X - borderWidth2), (D1.Y - borderWidth2));
                E1Outer = new Vector2((E1.X + borderWidth2), (E1.Y - borderWidth2));
                F1Outer = new Vector2((F1.X + borderWidth2), (F1.Y + borderWidth2));
                G1Outer = new Vector2((G1.X - borderWidth2), (G1.Y + borderWidth2));

                C1Outer = new Vector2((C1.X + borderWidth2), (C1.Y - borderWidth2));
                H1Outer = new Vector2(C1Outer.X, H1.Y + borderWidth2);// outer right corner of the flag
                I1Outer = new Vector2(E1Outer.X, H1Outer.Y);// outer corner of the flag next to the stick

                // The flag's inner edge moves right by the border width. This leaves a strip
                // between stick and flag, which the last two border triangles fill with the border
                // color.
                B1.X += borderWidth2;
                I1.X += borderWidth2;

                // pOuterA1 and pOuter4 mark the stick's right edge at the flag's top and bottom.
                // pOuter4 reads I1.Y, which the X shift above leaves unchanged.
                pOuterA1.X = E1.X;
                pOuterA1.Y = E1.Y;

                pOuter4.X = F1.X;
                pOuter4.Y = I1.Y;
            }

            // The inner figure appears only for Shape.ColorMarker, and only when the flag has
            // positive width and height.
            if (enumShape == Shape.ColorMarker && whiteRectAndTriangleWidth > 0 && whiteRectAndTriangleHeight > 0)
            {
                totalPointsCount += 2;
                showLetter = true;

                float shortSmallTriangleHeight = whiteRectAndTriangleHeight;

                // The figure has a reference design size of 18 by 28 units. Its width is set from
                // the flag height by that ratio and then clamped to the flag width.
                float shNormalTriiangleWidth = 18f;
                float shNormalTriangleHeight = 28f;

                float relativeSh = shNormalTriiangleWidth / shNormalTriangleHeight;

                // Example: flag height 15 gives 15 * 18 / 28 ≈ 9.64. That is under a flag width of
                // 18, so there is no clamp, and the scale is about 9.64 / 18 ≈ 0.54.
                float originalTrWidth = shortSmallTriangleHeight * relativeSh;

                if (originalTrWidth > whiteRectAndTriangleWidth)
                {
                    originalTrWidth = whiteRectAndTriangleWidth;
                }

                // This is the center of the flag's fill area. With a border, B1.X has already
                // moved, so the figure is centered in the area left inside the border strip.
                Vector2 triangleCenter = new Vector2((B1.X + C1.X) / 2f, (B1.Y + I1.Y) / 2f);

                float scale = originalTrWidth / shNormalTriiangleWidth;

                // Two triangles, point-symmetric about triangleCenter: relative to it, p3, p4 and
                // p5 are the negatives of p0, p1 and p2.
                p0 = new Vector2(-0.25f * scale, 1f * scale) + triangleCenter;
                p1 = new Vector2(-8f * scale, 3f * scale) + triangleCenter;
                p2 = new Vector2(2f * scale, -11f * scale) + triangleCenter;
                p3 = new Vector2(0.25f * scale, -1f * scale) + triangleCenter;
                p4 = new Vector2(8f * scale, -3f * scale) + triangleCenter;
                p5 = new Vector2(-2f * scale, 11f * scale) + triangleCenter;
            }

            ArgbColorArray inner_color = color1;
            ArgbColorArray inner_center_color = color2;
            ArgbColorArray inner_center_color_oposite = color3;
            ArgbColorArray borderArgb = colorBorder;

            int count = centerPoints.Length;

            // Example: one center with both a border and the figure needs (4 + 14 + 2) * 3 = 60
            // vertices.
            PointFloatColored[] vertices = new PointFloatColored[count * totalPointsCount * 3];

            // Rotation is skipped at angle 0, where it would be the identity. Otherwise every
            // offset turns about the foot of the stick, and the border and figure points are
            // turned only when they were built.
            if (angle != 0)
            {
                D1 = Vector2.TransformCoordinate(D1, rot);
                E1 = Vector2.TransformCoordinate(E1, rot);
                F1 = Vector2.TransformCoordinate(F1, rot);
                G1 = Vector2.TransformCoordinate(G1, rot);

                B1 = Vector2.TransformCoordinate(B1, rot);
                C1 = Vector2.TransformCoordinate(C1, rot);
                H1 = Vector2.TransformCoordinate(H1, rot);
                I1 = Vector2.TransformCoordinate(I1, rot);

                if (border)
                {
                    D1Outer = Vector2.TransformCoordinate(D1Outer, rot);
                    E1Outer = Vector2.TransformCoordinate(E1Outer, rot);
                    F1Outer = Vector2.TransformCoordinate(F1Outer, rot);
                    G1Outer = Vector2.TransformCoordinate(G1Outer, rot);

                    C1Outer = Vector2.TransformCoordinate(C1Outer, rot);
                    H1Outer = Vector2.TransformCoordinate(H1Outer, rot);
                    I1Outer = Vector2.TransformCoordinate(I1Outer, rot);

                    pOuterA1 = Vector2.TransformCoordinate(pOuterA1, rot);
                    pOuter4 = Vector2.TransformCoordinate(pOuter4, rot);
                }

                if (showLetter)
                {
                    p0 = Vector2.TransformCoordinate(p0, rot);
                    p1 = Vector2.TransformCoordinate(p1, rot);
                    p2 = Vector2.TransformCoordinate(p2, rot);
                    p3 = Vector2.TransformCoordinate(p3, rot);
                    p4 = Vector2.TransformCoordinate(p4, rot);
                    p5 = Vector2.TransformCoordinate(p5, rot);
                }
            }

            Vector2[] pBorder = null;
            if (border)
            {
                // The border triangles come in seven pairs, in this order: the top strip, the
                // flag's right end, the flag's bottom, the stick's right side below the flag, the
                // stick's bottom, the stick's left side, and the gap strip between stick and flag.
                pBorder = new Vector2[]
                        {
                            D1Outer, C1Outer, C1,
                            D1Outer, C1, D1,
                            C1Outer, H1Outer, C1,
                            C1, H1Outer, H1,
                            H1, H1Outer, I1Outer,
                            pOuter4, H1, I1Outer,
                            I1Outer, F1Outer, F1,
                            pOuter4, I1Outer, F1,
                            F1, F1Outer, G1Outer,
                            G1, F1, G1Outer,
                            D1Outer, G1, G1Outer,
                            D1Outer, D1, G1,
                            pOuterA1, B1, I1,
                            pOuterA1, I1, pOuter4
                        };
            }
            // This is zero without a border, so no border vertices are written.
            int borderPointsCount = pBorder != null ? pBorder.Length : 0;

            float x;
            float y;

            int index = 0;

            for (int i = 0; i < count; i++)
            {
                x = centerPoints[i].X;
                y = centerPoints[i].Y;

                if (border)
                {
                    for (int j = 0; j < borderPointsCount; j++)
                    {
                        vertices[index].Color = borderArgb[i];
                        vertices[index].X = x + pBorder[j].X;
                        vertices[index].Y = y + pBorder[j].Y;
                        index++;
                    }
                }

                // Colors for the next six vertices are set ahead of their positions, so the
                // position writes that follow must number exactly six.
                for (int j = 0; j < 6; j++)
                {
                    vertices[index + j].Color = inner_color[i];
                }

                // Flag rectangle as triangles B1-C1-H1 and H1-I1-B1, in color1.
                vertices[index].X = x + B1.X;
                vertices[index].Y = y + B1.Y;
                index++;

                vertices[index].X = x + C1.X;
                vertices[index].Y = y + C1.Y;
                index++;

                vertices[index].X = x + H1.X;
                vertices[index].Y = y + H1.Y;
                index++;

                vertices[index].X = x + H1.X;
                vertices[index].Y = y + H1.Y;
                index++;

                vertices[index].X = x + I1.X;
                vertices[index].Y = y + I1.Y;
                index++;

                vertices[index].X = x + B1.X;
                vertices[index].Y = y + B1.Y;
                index++;


                for (int j = 0; j < 6; j++)
                {
                    vertices[index + j].Color = inner_center_color[i];
                }

                // Stick rectangle as triangles D1-E1-F1 and F1-G1-D1, in color2. With a border, E1
                // stays at the stick corner while B1 sits borderWidth to its right.
                vertices[index].X = x + D1.X;
                vertices[index].Y = y + D1.Y;
                index++;

                vertices[index].X = x + E1.X;
                vertices[index].Y = y + E1.Y;
                index++;

                vertices[index].X = x + F1.X;
                vertices[index].Y = y + F1.Y;
                index++;

                vertices[index].X = x + F1.X;
                vertices[index].Y = y + F1.Y;
                index++;

                vertices[index].X = x + G1.X;
                vertices[index].Y = y + G1.Y;
                index++;

                vertices[index].X = x + D1.X;
                vertices[index].Y = y + D1.Y;
                index++;

                // The figure, in color3, comes last in each marker's list, after the flag it lies
                // on.
                if (showLetter)
                {
                    for (int j = 0; j < 6; j++)
                    {
                        vertices[index + j].Color = inner_center_color_oposite[i];
                    }

                    vertices[index].X = x + p0.X;
                    vertices[index].Y = y + p0.Y;
                    index++;

                    vertices[index].X = x + p1.X;
                    vertices[index].Y = y + p1.Y;
                    index++;

                    vertices[index].X = x + p2.X;
                    vertices[index].Y = y + p2.Y;
                    index++;

                    vertices[index].X = x + p3.X;
                    vertices[index].Y = y + p3.Y;
                    index++;

                    vertices[index].X = x + p4.X;
                    vertices[index].Y = y + p4.Y;
                    index++;

                    vertices[index].X = x + p5.X;
                    vertices[index].Y = y + p5.Y;
                    index++;
                }

            }

            return vertices;
        }

        /// <summary>
        /// Exchanges two variables of any type through ref parameters; for reference types only the
        /// references are exchanged.
        /// </summary>
        public static void Swap<T>(ref T t1, ref T t2)
        {
            var t = t1;
            t1 = t2;
            t2 = t;
        }

        /// <summary>
        /// Counts the indices from beginIndex through endIndex inclusive on a circular range of
        /// totalCount slots. From 2 to 5 gives 4. From 8 to 1 with 10 slots wraps to (10 - 8) + 1 +
        /// 1 = 4, covering 8, 9, 0 and 1. Equal indices give 1.
        /// </summary>
        public static int CalculateCountBetweenIndexes(int beginIndex, int endIndex, int totalCount)
        {
            if (beginIndex <= endIndex)
            {
                return endIndex - beginIndex + 1;
            }
            else
            {
                // A begin index greater than the end index is taken to mean the range crossed the
                // end of the buffer; totalCount is read only on this branch.
                return (totalCount - beginIndex) + endIndex + 1;
            }
        }
    }
}
