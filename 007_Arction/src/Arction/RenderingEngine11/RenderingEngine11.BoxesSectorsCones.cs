/*
 * Builds vertex geometry for the Direct3D 11 engine's shapes: a 3D box, cones and a cylinder, a 2D
 * triangle fan, arc lines, filled ring and ellipse sectors, a flat two-tone cylinder glyph, and a
 * highlighted copy of existing triangle-list data. Most builders compute positions and ARGB colors
 * into DXVertex arrays (2D, stride 12) or DXVertex3D arrays (3D, stride 28) and store them in a
 * DrawDataGL11 as a triangle list. The arc builder instead hands its point path to
 * MakeLineDrawData. The 3D builders call CalculateNormals only after every position is final, and
 * the cone and cylinder fill their vertices sector by sector through Parallel.For. Methods taking
 * a ref DrawData reuse the caller's object when it is a DrawDataGL11 and otherwise put a new one
 * in its place.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Arction.RenderingEngine;
using DXColor = SharpDX.Color;
using Vector2 = SharpDX.Vector2;
using Vector3 = SharpDX.Vector3;
using Arction.RenderingDefinitions;
using static Arction.RenderingEngine.RenderingEngineBase;

namespace Arction.RenderingEngine11
{
    public partial class RenderingEngine11:RenderingEngineBase,IDebugRE
    {
        // <summary>
        // Create draw data that consists of 3D box with following parameters.
        // </summary>
        public override DrawData MakeBoxDrawData3D(float width, float height, float depth, Vector3 center, ColorRD color)
        {
            // A new DrawDataGL11 is created on every call; the box never reuses earlier draw data.
            DrawDataGL11 data = new DrawDataGL11(this);
            data.m_primitiveType = SharpDX.Direct3D.PrimitiveTopology.TriangleList;

            // Six faces with two triangles each and three vertices per triangle give 36 vertices,
            // all in the one color.
            int vertexCount = 12 * 3;
            DXVertex3D[] vertices = new DXVertex3D[vertexCount];
            for (int cnt = 0; cnt < vertexCount; cnt++)
            {
                vertices[cnt].Color = color.ToArgb();
            }

            // v0..v3 lie on the face at center.Z - depth/2 and v4..v7 on the face at center.Z +
            // depth/2; within each group the corners run (-x,-y), (+x,-y), (+x,+y), (-x,+y). For
            // width 2 at the origin, v0.X is -1 and v1.X is 1.
            SharpDX.Vector3 v0 = new SharpDX.Vector3(center.X - width / 2, center.Y - height / 2, center.Z - depth / 2);
            SharpDX.Vector3 v1 = new SharpDX.Vector3(center.X + width / 2, center.Y - height / 2, center.Z - depth / 2);
            SharpDX.Vector3 v2 = new SharpDX.Vector3(center.X + width / 2, center.Y + height / 2, center.Z - depth / 2);
            SharpDX.Vector3 v3 = new SharpDX.Vector3(center.X - width / 2, center.Y + height / 2, center.Z - depth / 2);
            SharpDX.Vector3 v4 = new SharpDX.Vector3(center.X - width / 2, center.Y - height / 2, center.Z + depth / 2);
            SharpDX.Vector3 v5 = new SharpDX.Vector3(center.X + width / 2, center.Y - height / 2, center.Z + depth / 2);
            SharpDX.Vector3 v6 = new SharpDX.Vector3(center.X + width / 2, center.Y + height / 2, center.Z + depth / 2);
            SharpDX.Vector3 v7 = new SharpDX.Vector3(center.X - width / 2, center.Y + height / 2, center.Z + depth / 2);
            // index counts the written vertices; the six face blocks advance it to 36, which
            // becomes m_numVertexData. The first block is the -z face built from v0..v3.
            int index = 0;

            // axis aligned surfaces, 2 triangles per side
            vertices[index++].Vertex = v0;
            vertices[index++].Vertex = v3;
            vertices[index++].Vertex = v1;
            vertices[index++].Vertex = v3;
            vertices[index++].Vertex = v2;
            vertices[index++].Vertex = v1;

            // The +z face, from v4..v7.
            vertices[index++].Vertex = v5;
            vertices[index++].Vertex = v6;
            vertices[index++].Vertex = v4;
            vertices[index++].Vertex = v6;
            vertices[index++].Vertex = v7;
            vertices[index++].Vertex = v4;

            // The -x face, from v0, v3, v4 and v7.
            vertices[index++].Vertex = v4;
            vertices[index++].Vertex = v7;
            vertices[index++].Vertex = v0;
            vertices[index++].Vertex = v7;
            vertices[index++].Vertex = v3;
            vertices[index++].Vertex = v0;

            // The +x face, from v1, v2, v5 and v6.
            vertices[index++].Vertex = v2;
            vertices[index++].Vertex = v6;
            vertices[index++].Vertex = v5;
            vertices[index++].Vertex = v5;
            vertices[index++].Vertex = v1;
            vertices[index++].Vertex = v2;

            // The -y face, from v0, v1, v4 and v5.
            vertices[index++].Vertex = v0;
            vertices[index++].Vertex = v5;
            vertices[index++].Vertex = v4;
            vertices[index++].Vertex = v5;
            vertices[index++].Vertex = v0;
            vertices[index++].Vertex = v1;

            // The +y face, from v2, v3, v6 and v7.
            vertices[index++].Vertex = v3;
            vertices[index++].Vertex = v7;
            vertices[index++].Vertex = v2;
            vertices[index++].Vertex = v7;
            vertices[index++].Vertex = v6;
            vertices[index++].Vertex = v2;

            // Normals are derived from the positions, so this call must follow the last position
            // write; the final argument evaluates to true because the topology was set to
            // TriangleList above.
            CalculateNormals(vertices, true, data.m_primitiveType == SharpDX.Direct3D.PrimitiveTopology.TriangleList);
            data.m_VertexData3D = vertices;
            data.m_numVertexData = index;
            // 28 is the byte stride used for DXVertex3D data in every 3D builder here; the 2D
            // builders use 12.
            data.m_Stride = 28;
            data.primitiveType = DrawDataGL11.PrimitiveType.Surface3D;
            return data;
        }



        // <summary>
        // Create draw data that consists of filled triangles around center point with given clockwiseness.
        // </summary>
        public override DrawData MakeCenteredTriangleDrawData(PointFloat center, PointFloat[] pf, ColorRD color, bool clockwise)
        {
            DrawDataGL11 data = new DrawDataGL11(this);
            // The rim points form a fan around center: n points give n-1 triangles. With 4 points
            // the triangles are (center,p0,p1), (center,p1,p2) and (center,p2,p3). An empty or
            // single-point array makes both loops skip.
            int vertexCount = pf.Length;
            DXVertex[] vertices = new DXVertex[vertexCount * 3];
            data.m_primitiveType = SharpDX.Direct3D.PrimitiveTopology.TriangleList;
            int argb = color.ToArgb();
            int c;

            // With clockwise set, each triangle takes rim point c before c+1; otherwise the two
            // rim vertices swap, which reverses the winding of every triangle.
            if (clockwise)
            {
                for (c = 0; c < vertexCount - 1; c++)
                {
                    vertices[c * 3] = new DXVertex(center.X, center.Y, argb);
                    vertices[c * 3 + 1] = new DXVertex(pf[c].X, pf[c].Y, argb);
                    vertices[c * 3 + 2] = new DXVertex(pf[c + 1].X, pf[c + 1].Y, argb);
                }
            }
            else
            {
                for (c = 0; c < vertexCount - 1; c++)
                {
                    vertices[c * 3] = new DXVertex(center.X, center.Y, argb);
                    vertices[c * 3 + 1] = new DXVertex(pf[c + 1].X, pf[c + 1].Y, argb);
                    vertices[c * 3 + 2] = new DXVertex(pf[c].X, pf[c].Y, argb);
                }
            }
            data.m_VertexData = vertices;
            data.m_numVertexData = vertices.Length;
            data.m_Stride = 12;
            data.primitiveType = DrawDataGL11.PrimitiveType.Surface;
            // UpdateDrawData runs only after the vertex array, count, stride and primitive kind
            // are all set, so it works on the finished data.
            UpdateDrawData(ref data, false);
            return data;

        }

        // <summary>
        // Make geometry and draw data for an arc that is drawn as a line.
        // </summary>
        public override void MakeArcSectorDrawData(PointFloat center, double beginAngle, double endAngle, double angleIncInner, double angleIncOuter, double radius, ColorRD colorInner, ColorRD colorOuter, double thickness, bool separateLines, LinePattern linePattern, int linePatternScale, ref PointFloat[] drawDataBorderLinePoints, ref RectangleRD drawArea, ref DrawData drawData)
        {
            // A radius below 1 disposes the caller's draw data and leaves the reference null.
            if (radius < 1)
            {
                DrawData.DisposeAndNull(ref drawData);
                return;
            }
            int sectorCount;

            Single ax = center.X;
            Single ay = center.Y;

            double circumference = 2 * Math.PI;
            double beginAngleRadians = beginAngle;
            double endAngleRadians = endAngle;

            bool fullCircle = false;

            // C#'s % keeps the sign of the dividend, so the sweep stays within (-2π, 2π). A
            // remainder near 0 or near 2π counts as a full circle: begin 0 and end 2π give about 0
            // and are treated as a full turn.
            double sweepAngleRadians = (endAngleRadians - beginAngleRadians) % circumference;

            if (Math.Abs(sweepAngleRadians) < 0.00001 || Math.Abs(sweepAngleRadians - circumference) < 0.00001)
            {
                sweepAngleRadians = circumference;
                fullCircle = true;// if full circle is drawn, first and last point required overdraw
            }

            // Please note that sectorCount excludes possible last point of full arc.
            // This last duplicate point is added at the end of "points" array.
            sectorCount = (int)Math.Abs(sweepAngleRadians * radius / (Math.Sqrt(2 * radius))); // precision is enough to generate a full circle
            // The count equals |sweep|·√(radius/2). A full circle of radius 50 gives 2π·5 ≈ 31.4,
            // so 31; radius 1 gives about 4.4, so 4. Fewer than one sector returns and leaves
            // drawData and drawArea unchanged.
            if (sectorCount < 1)
            {
                return;
            }

            // check for valid sector count, not maximum possible count that DWORD could hold
            if (sectorCount > 20000)
            {
                // Counts above 20000 also return without touching the outputs.
                return;
            }

            // An open arc needs sectorCount+1 points to include both ends; a full circle uses the
            // extra slot to repeat the first point.
            PointFloat[] points = new PointFloat[sectorCount + 1];// last point is duplicate of the first

            /////
            // middle line path

            double currentAngle = beginAngleRadians;
            float cosTheta = (float)Math.Cos(currentAngle);
            float sinTheta = (float)Math.Sin(currentAngle);
            float x = (float)(ax + cosTheta * radius); ;
            float y = (float)(ay - sinTheta * (radius));
            // A negative sweep gives a negative step, so the points walk toward decreasing angles.
            double angleStep = sweepAngleRadians / sectorCount;



            // An open arc computes sectorCount+1 points, the last landing at begin + sweep. A full
            // circle computes only sectorCount points, and the copy below closes the path exactly
            // on point 0 despite rounding.
            int inc = fullCircle ? sectorCount : sectorCount + 1;
            for (int c = 0; c < inc; c++)
            {
                x = (float)(ax + Math.Cos(currentAngle) * (radius));
                // Sine is subtracted from the center Y, mirroring the angle vertically; the ring
                // sector, ellipse sector and cylinder glyph use the same flip.
                y = (float)(ay - Math.Sin(currentAngle) * (radius));
                points[c].X = x;
                points[c].Y = y;

                currentAngle += angleStep;

            }

            if (fullCircle)
            {
                points[sectorCount].X = points[0].X;
                points[sectorCount].Y = points[0].Y;
            }

            // Clearing the low bit rounds down to even, so 31 becomes 30. The path points are
            // already built, so this only affects the bounding-box pass below.
            sectorCount = sectorCount & 0x7FFFFFFE; // make sure sector count is even number

            // Inner and outer edges are inset at both ends by angleIncInner and angleIncOuter, and
            // each remaining span is split into sectorCount steps.
            double curAngle1 = beginAngle + angleIncInner;
            double curAngle2 = endAngle - angleIncInner;
            double angleStep1 = (curAngle2 - curAngle1) / (sectorCount);
            double curAngle3 = beginAngle + angleIncOuter;
            double curAngle4 = endAngle - angleIncOuter;
            double angleStep2 = (curAngle4 - curAngle3) / (sectorCount);

            double radiusOuter = radius;
            // A thickness at or above the radius collapses the inner edge onto the center instead
            // of a negative radius.
            double radiusInner = radius - thickness;
            if (radiusInner < 0)
                radiusInner = 0;


            int argbInner = colorInner.ToArgb();

            float x1 = (float)(ax + Math.Cos(curAngle3) * radiusOuter);
            float y1 = (float)(ay - Math.Sin(curAngle3) * radiusOuter);
            float x2 = (float)(ax + Math.Cos(curAngle1) * radiusInner);
            float y2 = (float)(ay - Math.Sin(curAngle1) * radiusInner);
            int ind = sectorCount * 2;
            float x3 = 0, x4 = 0, y3 = 0, y4 = 0;
            // The minimums start at float.MaxValue and the maximums at float.MinValue, the most
            // negative float, so the first corner replaces all four.
            float bbMinX = float.MaxValue, bbMinY = float.MaxValue, bbMaxX = float.MinValue, bbMaxY = float.MinValue;
            for (int c = 0; c < sectorCount; c++)
            {
                // The last step snaps to the exact end angles so accumulated float steps cannot
                // stop short of or past them.
                if (c == sectorCount - 1)
                {
                    /* avoid float rounding errors */
                    curAngle1 = curAngle2;
                    curAngle3 = curAngle4;
                }
                else
                {
                    curAngle1 += angleStep1;
                    curAngle3 += angleStep2;
                }

                x3 = (float)(ax + Math.Cos(curAngle3) * radiusOuter);
                x4 = (float)(ax + Math.Cos(curAngle1) * radiusInner);
                y3 = (float)(ay - Math.Sin(curAngle3) * radiusOuter);
                y4 = (float)(ay - Math.Sin(curAngle1) * radiusInner);
                ind--;

                // Each step widens the box with the previous and current corners of both the outer
                // and the inner edge.
                if (x1 < bbMinX)
                    bbMinX = x1;

                if (y1 < bbMinY)
                    bbMinY = y1;

                if (x3 < bbMinX)
                    bbMinX = x3;

                if (y3 < bbMinY)
                    bbMinY = y3;

                if (x2 < bbMinX)
                    bbMinX = x2;

                if (y2 < bbMinY)
                    bbMinY = y2;

                if (x4 < bbMinX)
                    bbMinX = x4;

                if (y4 < bbMinY)
                    bbMinY = y4;




                if (x1 > bbMaxX)
                    bbMaxX = x1;

                if (y1 > bbMaxY)
                    bbMaxY = y1;

                if (x3 > bbMaxX)
                    bbMaxX = x3;

                if (y3 > bbMaxY)
                    bbMaxY = y3;

                if (x2 > bbMaxX)
                    bbMaxX = x2;

                if (y2 > bbMaxY)
                    bbMaxY = y2;

                if (x4 > bbMaxX)
                    bbMaxX = x4;

                if (y4 > bbMaxY)
                    bbMaxY = y4;


                // The current corners become the previous ones for the next step.
                x1 = x3;
                y1 = y3;
                x2 = x4;
                y2 = y4;
            }
            // drawArea is the axis-aligned box of all visited corners, given as x, y, width and
            // height.
            drawArea = new RectangleRD(bbMinX, bbMinY, bbMaxX - bbMinX, bbMaxY - bbMinY);
            // A DrawDataGL11 is reused. Any other non-null type throws ArgumentException, while
            // null or a disposed object is replaced with a new one that is stored back into
            // drawData.
            DrawDataGL11 data = drawData as DrawDataGL11;
            if (data == null)
            {
                if (drawData != null)
                    throw new ArgumentException("GL_Exc_NullDD_Strip_SetGLData");
                data = new DrawDataGL11(this);
                drawData = data;
            }
            else if (data.Disposed)
            {
                data = new DrawDataGL11(this);
                drawData = data;
            }

            // The thickness becomes the line width passed to MakeLineDrawData.
            float thick = (float)thickness;


            #region create separate lines for every sector side
            // In separate-lines mode the path is copied as pairs (0,1), (2,3) and so on, and an
            // odd-length path loses its final point: 31 points become 30. The pairs are handed
            // over with the second argument true, the continuous path below with false.
            if (separateLines)
            {
                // Takes the points in pairs, (0,1), (2,3) and so on. Each pair keeps both of its
                // ends in its own two slots.
                PointFloat[] points2 = new PointFloat[(points.Length / 2) * 2];

                for (int i = 0; i < points.Length / 2; i++)
                {
                    PointFloat p1 = points[i * 2];
                    PointFloat p2 = points[i * 2 + 1];


                    points2[i * 2] = p1;
                    points2[i * 2 + 1] = p2;




                }

                
                // Every point gets the inner color, matching the argbInner value also passed.
                int[] colors = new int[points2.Length];
                for (int c = 0; c < colors.Length; c++)
                    colors[c] = colorInner.ToArgb();

                DrawData lineData = data;
                // lineData starts as the object already stored in drawData, so MakeLineDrawData is
                // given that object to fill.
                MakeLineDrawData(points2, true, thick, linePattern, linePatternScale, LineAntialias.None, argbInner, LineJointMitering.Beveled, true, false, colors, ref lineData);

            }
            #endregion
            else
            {

                int[] colors = new int[points.Length];
                for (int c = 0; c < colors.Length; c++)
                    colors[c] = colorInner.ToArgb();
                DrawData lineData = data;
                MakeLineDrawData(points, false, thick, linePattern, linePatternScale, LineAntialias.None, argbInner, LineJointMitering.Beveled, true, false, colors, ref lineData);
            }

        }
        // <summary>
        // Make geometry and draw data for a filled ring sector between two radiuses.
        // </summary>
        public override void MakeCircleSectorDrawData(PointFloat center, double beginAngle, double endAngle, double angleIncInner, double angleIncOuter, double radius, ColorRD colorInner, ColorRD colorOuter, double thickness, ref PointFloat[] drawDataBorderLinePoints, ref RectangleRD drawArea, ref DrawData drawData)
        {
            #region 0: Check data
            // As with the arc, a radius below 1 disposes and nulls the caller's draw data.
            if (radius < 1)
            {
                DrawData.DisposeAndNull(ref drawData);
                return;
            }
            #endregion

            #region 1: Make geometry
            Single ax = center.X;
            Single ay = center.Y;

            double circumference = 2 * Math.PI;
            double beginAngleRadians = beginAngle;
            double endAngleRadians = endAngle;

            // Check angle values ...
            double sweepAngleRadians = endAngleRadians - beginAngleRadians;
            // A negative sweep returns with the outputs unchanged. A sweep of 2π or more is
            // clamped to one turn and endAngle is moved to match, so the insets below use the
            // clamped end: begin 1 and end 8 give end 1 + 2π.
            if (sweepAngleRadians < 0)
                return;
            else if (sweepAngleRadians >= circumference)
            {
                sweepAngleRadians = circumference;
                endAngle = beginAngle + sweepAngleRadians;
            }

            // Please note that sectorCount excludes possible last point of full arc.
            // This last duplicate point is added at the end of "points" array.
            int sectorCount = Math.Max((int)Math.Abs(sweepAngleRadians * radius / (Math.Sqrt(2 * radius))), m_DefaultMinArcPointCount);
            // check for valid sector count, not maximum possible count that DWORD could hold
            if (sectorCount > 20000)
            {
                // The count follows the arc formula |sweep|·√(radius/2) but is never below
                // m_DefaultMinArcPointCount. Above 20000 the method returns with the outputs
                // unchanged.
                return;
            }

            // because of vertex calculations with pair count, force sector count to be even number
            sectorCount = sectorCount & 0x7FFFFFFE;
            // The count is rounded down to even, as the comment says; 31 becomes 30. The border
            // outline then holds 2·sectorCount+2 points, 62 for 30 segments.
            drawDataBorderLinePoints = new PointFloat[(sectorCount * 2) + 2];
            // Each segment is a quad of two triangles, so six vertices.
            int vertexCount = sectorCount * 6;
            DXVertex[] vertices = new DXVertex[vertexCount];

            // middle line path
            double curAngle1 = beginAngle + angleIncInner;
            double curAngle2 = endAngle - angleIncInner;
            // The divisor is sectorCount - 1 because the first loop pass computes its current
            // corners at the start angles, giving zero-area triangles; the remaining sectorCount-1
            // advances then reach the end angles. For 30 segments and a sweep of π/2 with no
            // inset, the step is π/58.
            double angleStep1 = (curAngle2 - curAngle1) / (sectorCount - 1);

            double curAngle3 = beginAngle + angleIncOuter;
            double curAngle4 = endAngle - angleIncOuter;
            double angleStep2 = (curAngle4 - curAngle3) / (sectorCount - 1);

            double radiusOuter = radius;
            // A thickness larger than the radius puts the inner edge at the center, turning the
            // band into a pie slice.
            double radiusInner = radius - thickness;

            if (radiusInner < 0)
                radiusInner = 0;

            //ColorRD component colors
            int argb1 = colorInner.ToArgb();
            // Inner-edge vertices take colorInner and outer-edge vertices colorOuter, so the color
            // blends across the band.
            int argb2 = colorOuter.ToArgb();


            // x1,y1 (outer) and x2,y2 (inner) hold the start corners and then always the previous
            // segment's corners.
            float x1 = (float)(ax + Math.Cos(curAngle3) * radiusOuter);
            float y1 = (float)(ay - Math.Sin(curAngle3) * radiusOuter);
            float x2 = (float)(ax + Math.Cos(curAngle1) * radiusInner);
            float y2 = (float)(ay - Math.Sin(curAngle1) * radiusInner);

            // ind fills the upper half of the border array backward, starting at slot
            // 2·sectorCount.
            int ind = sectorCount * 2;
            float x3 = 0, x4 = 0, y3 = 0, y4 = 0;
            float bbMinX = float.MaxValue, bbMinY = float.MaxValue, bbMaxX = float.MinValue, bbMaxY = float.MinValue;

            for (int c = 0; c < sectorCount; c++)
            {
                // The last pass snaps to the exact end angles. Unlike the arc, the angles advance
                // at the end of the loop body.
                if (c == sectorCount - 1)
                {
                    curAngle1 = curAngle2;
                    curAngle3 = curAngle4;
                }
                x3 = (float)(ax + Math.Cos(curAngle3) * radiusOuter);
                y3 = (float)(ay - Math.Sin(curAngle3) * radiusOuter);
                x4 = (float)(ax + Math.Cos(curAngle1) * radiusInner);
                y4 = (float)(ay - Math.Sin(curAngle1) * radiusInner);

                // Triangles (inner previous, inner current, outer previous) and (inner current,
                // outer current, outer previous) cover the quad between the previous and current
                // angles.
                vertices[c * 6] = new DXVertex(x2, y2, argb1);
                vertices[c * 6 + 1] = new DXVertex(x4, y4, argb1);
                vertices[c * 6 + 2] = new DXVertex(x1, y1, argb2);
                vertices[c * 6 + 3] = new DXVertex(x4, y4, argb1);
                vertices[c * 6 + 4] = new DXVertex(x3, y3, argb2);
                vertices[c * 6 + 5] = new DXVertex(x1, y1, argb2);

                // Border layout: slots 0..sectorCount-1 run along the inner edge forward, slot
                // sectorCount holds the inner end point, slots sectorCount+1..2·sectorCount run
                // along the outer edge backward, and the last slot repeats the inner start,
                // closing the outline.
                drawDataBorderLinePoints[c].X = x2;
                drawDataBorderLinePoints[c].Y = y2;

                drawDataBorderLinePoints[ind].X = x3;
                drawDataBorderLinePoints[ind].Y = y3;

                // The first pass also writes the closing pair: the outer start at slot
                // 2·sectorCount and the inner start at slot 2·sectorCount+1.
                if (c == 0)
                {
                    drawDataBorderLinePoints[sectorCount * 2].X = x1;
                    drawDataBorderLinePoints[sectorCount * 2].Y = y1;
                    drawDataBorderLinePoints[sectorCount * 2 + 1].X = x2;
                    drawDataBorderLinePoints[sectorCount * 2 + 1].Y = y2;
                }

                ind--;

                if (x1 < bbMinX)
                    bbMinX = x1;

                if (y1 < bbMinY)
                    bbMinY = y1;

                if (x3 < bbMinX)
                    bbMinX = x3;

                if (y3 < bbMinY)
                    bbMinY = y3;

                if (x2 < bbMinX)
                    bbMinX = x2;

                if (y2 < bbMinY)
                    bbMinY = y2;

                if (x4 < bbMinX)
                    bbMinX = x4;

                if (y4 < bbMinY)
                    bbMinY = y4;




                if (x1 > bbMaxX)
                    bbMaxX = x1;

                if (y1 > bbMaxY)
                    bbMaxY = y1;

                if (x3 > bbMaxX)
                    bbMaxX = x3;

                if (y3 > bbMaxY)
                    bbMaxY = y3;

                if (x2 > bbMaxX)
                    bbMaxX = x2;

                if (y2 > bbMaxY)
                    bbMaxY = y2;

                if (x4 > bbMaxX)
                    bbMaxX = x4;

                if (y4 > bbMaxY)
                    bbMaxY = y4;


                x1 = x3;
                y1 = y3;
                x2 = x4;
                y2 = y4;

                curAngle1 += angleStep1;
                curAngle3 += angleStep2;
            }

            // After the loop, x4,y4 hold the inner corner at the end angle.
            drawDataBorderLinePoints[sectorCount].X = x4;
            drawDataBorderLinePoints[sectorCount].Y = y4;
            #endregion

            #region Set geometry to geometry buffer and get corresponding draw data
            drawArea = new RectangleRD(bbMinX, bbMinY, bbMaxX - bbMinX, bbMaxY - bbMinY);
            // Same reuse rules as the arc: a foreign non-null type throws, and null or a disposed
            // object is replaced.
            DrawDataGL11 ddgl = drawData as DrawDataGL11;
            if (ddgl == null)
            {
                if (drawData != null)
                    throw new ArgumentException("GL_Exc_NullDD_Strip_SetGLData");
                ddgl = new DrawDataGL11(this);
                drawData = ddgl;
            }
            else if (ddgl.Disposed)
            {
                ddgl = new DrawDataGL11(this);
                drawData = ddgl;
            }
            ddgl.m_primitiveType = SharpDX.Direct3D.PrimitiveTopology.TriangleList;

            ddgl.m_VertexData = vertices;
            ddgl.m_numVertexData = vertices.Length;
            ddgl.m_Stride = 12;
            ddgl.primitiveType = DrawDataGL11.PrimitiveType.Surface;

            // The object is flagged changed before UpdateDrawData, so a reused object does not
            // keep its earlier vertices.
            ddgl.MarkVertexDataDirty();
            UpdateDrawData(ref ddgl, false);
            #endregion
        }

        #region cone
        public override DrawData MakeConeDrawData3D(float radius, float height, int sectorCount, Vector3 center, ColorRD color, bool reversed)
        {
            ConeSectorBuilder cone = new ConeSectorBuilder();
            cone.sectorCount = sectorCount;
            cone.radius = radius;
            cone.reversed = reversed;
            cone.color = color.ToArgb();
            // The height is centered on center.Y: with Y 0 and height 4, bottomY is -2 and topY is
            // 2.
            float bottomY = center.Y - height / 2;
            float topY = center.Y + height / 2;
            cone.bottomY = bottomY;
            cone.topY = topY;
            cone.centerX = center.X;
            cone.centerZ = center.Z;
            // stepAngle is 2π/sectorCount; 8 sectors give π/4.
            double stepAngle = Math.PI / cone.sectorCount * 2;
            cone.stepAngle = stepAngle;
            // Each sector receives six vertices in the shared array.
            int vertexCount = cone.sectorCount * 6;
            cone.vertices = new DXVertex3D[vertexCount];

            // BuildSector runs once for each index 0..sectorCount-1, possibly at the same time.
            // All calls write into the one cone.vertices array, so each sector must stay within
            // its own vertex range.
            System.Threading.Tasks.Parallel.For(0, cone.sectorCount, ParallelSettings.Options, cone.BuildSector);

            DrawDataGL11 data = new DrawDataGL11(this);
            data.m_primitiveType = SharpDX.Direct3D.PrimitiveTopology.TriangleList;
            data.m_VertexData3D = cone.vertices;
            data.m_numVertexData = vertexCount;
            data.m_Stride = 28;
            data.primitiveType = DrawDataGL11.PrimitiveType.Surface3D;
            // Normals are computed after every sector has finished writing.
            CalculateNormals(data.m_VertexData3D, true, data.m_primitiveType == SharpDX.Direct3D.PrimitiveTopology.TriangleList);
            return data;
        }


        // <summary>
        // Cone that is transformed with the given matrix
        // </summary>
        public override DrawData MakeConeDrawData3D(float radius, float height, int sectorCount, SharpDX.Matrix TransformMatrix, ColorRD color)
        {
            TransformedConeSectorBuilder cone = new TransformedConeSectorBuilder();
            cone.sectorCount = sectorCount;
            cone.radius = radius;
            // The cone is built at the origin with no reversed setting, so the matrix alone gives
            // its placement and orientation.
            var center = new Vector3(0, 0, 0);
            cone.color = color.ToArgb();
            float bottomY = center.Y - height / 2;
            float topY = center.Y + height / 2;
            cone.bottomY = bottomY;
            cone.topY = topY;
            cone.centerX = center.X;
            cone.centerZ = center.Z;
            double stepAngle = Math.PI / cone.sectorCount * 2;
            cone.stepAngle = stepAngle;
            int vertexCount = cone.sectorCount * 6;
            cone.vertices = new DXVertex3D[vertexCount];
            System.Threading.Tasks.Parallel.For(0, cone.sectorCount, ParallelSettings.Options, cone.BuildSector);

            // apply transformation ...
            for (int c = 0; c < vertexCount; c++)
            {
                // TransformCoordinate applies the whole matrix, translation included, and divides
                // by the resulting w.
                SharpDX.Vector3 vec = new Vector3(cone.vertices[c].Vertex.X, cone.vertices[c].Vertex.Y, cone.vertices[c].Vertex.Z);
                SharpDX.Vector3.TransformCoordinate(ref vec, ref TransformMatrix, out vec);
                cone.vertices[c].Vertex.X = vec.X;
                cone.vertices[c].Vertex.Y = vec.Y;
                cone.vertices[c].Vertex.Z = vec.Z;
            }

            DrawDataGL11 data = new DrawDataGL11(this);
            data.m_primitiveType = SharpDX.Direct3D.PrimitiveTopology.TriangleList;
            data.m_VertexData3D = cone.vertices;
            data.m_numVertexData = vertexCount;
            data.m_Stride = 28;
            data.primitiveType = DrawDataGL11.PrimitiveType.Surface3D;
            // Normals are computed after the transform, so they follow the transformed positions.
            CalculateNormals(data.m_VertexData3D, true, data.m_primitiveType == SharpDX.Direct3D.PrimitiveTopology.TriangleList);
            return data;
        }



        #endregion

        // <summary>
        // Prepare vertex data for Cylinder type glyph.
        // </summary>
        public override void MakeCylinder(PointFloat anchor, PointFloat center, float width, float height, float angle, ColorRD colorLeft, ColorRD colorCenter, ColorRD colorRight, ref DrawData drawData)
        {
            // Anything that is not a DrawDataGL11, null included, is replaced with a new object;
            // an existing one is marked as changed.
            DrawDataGL11 data = drawData as DrawDataGL11;
            if (data == null)
            {
                data = new DrawDataGL11(this);
                drawData = data;
            }
            else
            {
                data.MarkVertexDataDirty();
            }

            // The angle is given in degrees and converted to radians for a rotation about Z.
            SharpDX.Matrix mat = SharpDX.Matrix.RotationZ(angle * (Single)Math.PI / 180);

            DXVertex[] vertices = new DXVertex[6 * 2];

            data.m_primitiveType = SharpDX.Direct3D.PrimitiveTopology.TriangleList;

            // The anchor shifts the shape relative to center. With anchor X 0.5 there is no shift;
            // with anchor X 0 the offset is +width/2, putting the left edge on the center. With
            // anchor Y 0 the local Y spans -height..0, and after the flip below the top edge sits
            // on the center.
            float xOffset = (0.5f - anchor.X) * width;
            float yOffset = (anchor.Y - 0.5f) * height;
            // Local corners: p0 is the left bottom, p1x is the middle column, p2 is the right top
            // and p3x the right column again, so the shape splits into a left and a right half.
            float p0x = -width / 2 + xOffset; float p0y = -height / 2 + yOffset;
            float p1x = xOffset; float p1y = +height / 2 + yOffset;
            float p2x = +width / 2 + xOffset; float p2y = +height / 2 + yOffset;
            float p3x = +width / 2 + xOffset;

            // The offsets are reused as the screen position that the rotated corners are added to.
            xOffset = center.X;
            yOffset = center.Y;

            int left = colorLeft.ToArgb();
            int right = colorRight.ToArgb();
            int centerC = colorCenter.ToArgb();






            // Triangles are (0,1,2) and (3,4,5) for the left half, blending colorLeft into
            // colorCenter, and (6,7,8) and (9,10,11) for the right half, blending colorCenter into
            // colorRight.
            SharpDX.Vector2 p = new SharpDX.Vector2(p0x, p0y);
            p = SharpDX.Vector2.TransformCoordinate(p, mat);

            // Rotated Y is subtracted, flipping it like the other 2D builders.
            vertices[0] = new DXVertex(xOffset + p.X, yOffset - p.Y, left);
            vertices[5] = new DXVertex(xOffset + p.X, yOffset - p.Y, left);

            p = new SharpDX.Vector2(p0x, p1y);
            p = SharpDX.Vector2.TransformCoordinate(p, mat);
            vertices[1] = new DXVertex(xOffset + p.X, yOffset - p.Y, left);

            p = new SharpDX.Vector2(p1x, p1y);
            p = SharpDX.Vector2.TransformCoordinate(p, mat);
            vertices[2] = new DXVertex(xOffset + p.X, yOffset - p.Y, centerC);
            vertices[3] = new DXVertex(xOffset + p.X, yOffset - p.Y, centerC);
            vertices[7] = new DXVertex(xOffset + p.X, yOffset - p.Y, centerC);

            p = new SharpDX.Vector2(p1x, p0y);
            p = SharpDX.Vector2.TransformCoordinate(p, mat);
            vertices[4] = new DXVertex(xOffset + p.X, yOffset - p.Y, centerC);
            vertices[6] = new DXVertex(xOffset + p.X, yOffset - p.Y, centerC);
            vertices[11] = new DXVertex(xOffset + p.X, yOffset - p.Y, centerC);


            p = new SharpDX.Vector2(p2x, p2y);
            p = SharpDX.Vector2.TransformCoordinate(p, mat);
            vertices[8] = new DXVertex(xOffset + p.X, yOffset - p.Y, right);
            vertices[9] = new DXVertex(xOffset + p.X, yOffset - p.Y, right);

            p = new SharpDX.Vector2(p3x, p0y);
            p = SharpDX.Vector2.TransformCoordinate(p, mat);
            vertices[10] = new DXVertex(xOffset + p.X, yOffset - p.Y, right);
            // Unlike the fan and ring sector, this method does not call UpdateDrawData after
            // storing the vertices.
            data.m_VertexData = vertices;
            data.m_numVertexData = vertices.Length;
            data.m_Stride = 12;
            data.primitiveType = DrawDataGL11.PrimitiveType.Surface;

        }

        // <summary>
        // Cylinder
        // </summary>
        public override DrawData MakeCylinderDrawData3D(float radius, float height, int sectorCount, Vector3 center, ColorRD color)
        {
            CylinderSectorBuilder cylinder = new CylinderSectorBuilder();
            cylinder.sectorCount = sectorCount;
            cylinder.radius = radius;
            cylinder.color = color.ToArgb();
            // bottomAndTop holds only the bottom Y, center.Y - height/2.
            float bottomAndTop = center.Y - height / 2;
            float topY = center.Y + height / 2;
            cylinder.bottomY = bottomAndTop;
            cylinder.topY = topY;
            cylinder.centerX = center.X;
            cylinder.centerZ = center.Z;
            // stepAngle is 2π/sectorCount, as for the cone.
            double stepAngle = Math.PI / cylinder.sectorCount * 2;
            cylinder.stepAngle = stepAngle;
            // Each sector receives twelve vertices.
            int vertexCount = cylinder.sectorCount * 12;
            cylinder.vertices = new DXVertex3D[vertexCount];

            // The same rules as for the cone apply: the sectors may build at the same time, each
            // into its own range of the shared array.
            System.Threading.Tasks.Parallel.For(0, cylinder.sectorCount, ParallelSettings.Options, cylinder.BuildSector);

            DrawDataGL11 data = new DrawDataGL11(this);
            data.m_primitiveType = SharpDX.Direct3D.PrimitiveTopology.TriangleList;
            data.m_VertexData3D = cylinder.vertices;
            data.m_numVertexData = vertexCount;
            data.m_Stride = 28;
            data.primitiveType = DrawDataGL11.PrimitiveType.Surface3D;
            CalculateNormals(data.m_VertexData3D, true, data.m_primitiveType == SharpDX.Direct3D.PrimitiveTopology.TriangleList);
            return data;
        }


        // <summary>
        // Make geometry and draw data for sector of ellipse.
        // </summary>
        public override void MakeEllipseSectorDrawData(PointFloat center, double startAngle, double endAngle, double axisAngle, float width, float height, ColorRD colorInner, ColorRD colorOuter, float thickness, ref DrawData drawData)
        {
            // calculate sector count
            double farAxis = Math.Sqrt(width * width + height * height) / 2;
            // The half-diagonal stands in for the radius in the arc formula: width 60 and height
            // 80 give a diagonal of 100, so farAxis is 50 and the count is 2π·5 ≈ 31.4, so 31. The
            // count depends on the ellipse size only, not on the sweep.
            int sectorCount = (int)(2 * Math.PI * farAxis / (Math.Sqrt(2 * farAxis)));
            if (sectorCount < 1)
            {
                DrawData.DisposeAndNull(ref drawData);
                return;
            }

            // make geometry
            double angleInc = (endAngle - startAngle) / (sectorCount);
            // The sweep is split into equal steps, each segment gets two triangles, and a negative
            // sweep walks toward decreasing angles.
            int vertexCount = sectorCount * 6;
            DXVertex[] vertices = new DXVertex[vertexCount];




            // middle line path
            double ax = (width / 2f);
            // ax,ay are the outer semi-axes; bx,by are the inner ones, each reduced by thickness/2
            // and clamped at 0. Width 60 and thickness 10 give ax 30 and bx 25.
            double ay = (height / 2);
            double bx = (width - thickness) / 2;
            double by = (height - thickness) / 2;
            if (bx < 0) bx = 0;
            if (by < 0) by = 0;
            int argb1 = colorInner.ToArgb();
            int argb2 = colorOuter.ToArgb();
            float cx = center.X;
            float cy = center.Y;

            float cosTheta = (float)Math.Cos(startAngle);
            float sinTheta = (float)Math.Sin(startAngle);
            // A point is the ellipse point (a·cosθ, b·sinθ) rotated by axisAngle, added to the
            // center with Y flipped.
            float cos2 = (float)Math.Cos(axisAngle);
            float sin2 = (float)Math.Sin(axisAngle);
            float p0 = (float)(cx + ax * cosTheta * cos2 - ay * sinTheta * sin2);
            float q0 = (float)(cy - ax * cosTheta * sin2 - ay * sinTheta * cos2);
            float p1 = (float)(cx + bx * cosTheta * cos2 - by * sinTheta * sin2);
            float q1 = (float)(cy - bx * cosTheta * sin2 - by * sinTheta * cos2);
            for (int c = 0; c < sectorCount; c++)
            {
                // startAngle is a value parameter advanced in place as the current angle; the
                // caller's value is unchanged.
                startAngle += angleInc;

                cosTheta = (float)Math.Cos(startAngle);
                sinTheta = (float)Math.Sin(startAngle);
                float p2 = (float)(cx + ax * cosTheta * cos2 - ay * sinTheta * sin2);
                float q2 = (float)(cy - ax * cosTheta * sin2 - ay * sinTheta * cos2);
                float p3 = (float)(cx + bx * cosTheta * cos2 - by * sinTheta * sin2);
                float q3 = (float)(cy - bx * cosTheta * sin2 - by * sinTheta * cos2);
                // Triangles (inner previous, inner current, outer previous) and (inner current,
                // outer current, outer previous) form each segment, with the inner color on inner
                // vertices and the outer color on outer ones.
                vertices[c * 6].X = p1;
                vertices[c * 6].Y = q1;
                vertices[c * 6].Color = argb1;
                vertices[c * 6 + 1].X = p3;
                vertices[c * 6 + 1].Y = q3;
                vertices[c * 6 + 1].Color = argb1;
                vertices[c * 6 + 2].X = p0;
                vertices[c * 6 + 2].Y = q0;
                vertices[c * 6 + 2].Color = argb2;



                vertices[c * 6 + 3].X = p3;
                vertices[c * 6 + 3].Y = q3;
                vertices[c * 6 + 3].Color = argb1;
                vertices[c * 6 + 4].X = p2;
                vertices[c * 6 + 4].Y = q2;
                vertices[c * 6 + 4].Color = argb2;
                vertices[c * 6 + 5].X = p0;
                vertices[c * 6 + 5].Y = q0;
                vertices[c * 6 + 5].Color = argb2;




                // The current points become the previous ones for the next segment.
                p0 = p2;
                q0 = q2;
                p1 = p3;
                q1 = q3;
            }

            // Set geometry
            DrawDataGL11 data = drawData as DrawDataGL11;
            // Anything that is not a DrawDataGL11, null included, is replaced; an existing object
            // is marked as changed, and disposal is not checked here.
            if (data == null)
            {
                data = new DrawDataGL11(this);
                drawData = data;
            }
            else
            {
                data.MarkVertexDataDirty();
            }
            data.m_primitiveType = SharpDX.Direct3D.PrimitiveTopology.TriangleList;
            data.m_VertexData = vertices;
            data.m_numVertexData = vertices.Length;
            data.m_Stride = 12;
            data.primitiveType = DrawDataGL11.PrimitiveType.Surface;


        }
        // <summary>
        //   Create highlighted copy of triangle list draw data
        // </summary>
        public override DrawData MakeHighlightedTriangleDrawData(DrawData data, ColorRD colorHighlight, double dGradientPositionPercents)
        {
            // The builder holds the source, result, highlight color and gradient position, shared
            // by the per-vertex callbacks run through Parallel.For.
            HighlightBuilder highlight = new HighlightBuilder();
            highlight.gradientPositionPercents = dGradientPositionPercents;
            highlight.source = data as DrawDataGL11;
            // Returns null unless the input is a DrawDataGL11 with TriangleList topology.
            if (highlight.source == null)
                return null;
            if (highlight.source.m_primitiveType != SharpDX.Direct3D.PrimitiveTopology.TriangleList)
                return null;

            // The result copies the source's topology, vertex count, stride and primitive kind.
            highlight.result = new DrawDataGL11(this);
            highlight.result.m_primitiveType = highlight.source.m_primitiveType;
            highlight.result.m_numVertexData = highlight.source.m_numVertexData;
            highlight.result.m_Stride = highlight.source.m_Stride;
            highlight.result.primitiveType = highlight.source.primitiveType;
            highlight.highlightColor = colorHighlight.ToArgb();
            if (highlight.source.m_VertexData != null)
            {
                int c = highlight.source.m_VertexData.Length;
                highlight.result.m_VertexData = new DXVertex[c];
                // CopyVertex runs once for each vertex index into the new array; the 3D array is
                // handled the same way through CopyVertex3D.
                System.Threading.Tasks.Parallel.For(0, c, ParallelSettings.Options, highlight.CopyVertex);
            }

            if (highlight.source.m_VertexData3D != null)
            {
                int c2 = highlight.source.m_VertexData3D.Length;
                highlight.result.m_VertexData3D = new DXVertex3D[c2];
                System.Threading.Tasks.Parallel.For(0, c2, ParallelSettings.Options, highlight.CopyVertex3D);
            }

            // The fill points and instance positions are copied element by element into new
            // arrays, so the result does not share those arrays with the source.
            if (highlight.source.m_VertexDataFill != null)
            {
                highlight.result.m_VertexDataFill = new PointFloat[highlight.source.m_VertexDataFill.Length];
                for (int c = 0; c < highlight.source.m_VertexDataFill.Length; c++)
                {
                    highlight.result.m_VertexDataFill[c] = highlight.source.m_VertexDataFill[c];
                }
            }


            if (highlight.source.InstanceData != null)
            {
                highlight.result.InstanceData = new SharpDX.Vector3[highlight.source.InstanceData.Length];
                for (int c = 0; c < highlight.source.InstanceData.Length; c++)
                {
                    highlight.result.InstanceData[c] = highlight.source.InstanceData[c];
                }
            }

            // The instance count is copied and the instance data flagged dirty before
            // UpdateDrawData runs on the finished copy.
            highlight.result.InstanceCount = highlight.source.InstanceCount;
            highlight.result.InstanceDataDirty = true;
            UpdateDrawData(ref highlight.result, false);
            return highlight.result;

        }


    }



}
