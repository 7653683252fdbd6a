/*
 * Builds triangle geometry for 3D drawing with SlimDX types and computes or fixes its normals.
 * Each shape builder fills a non-indexed triangle list of PositionNormalColored vertices in one
 * ARGB color. It then calls CalculateNormalsForNonIndexedTriangleList with true, so each normal
 * follows the cross product of its triangle's winding. The other helpers compute normals for
 * indexed lists, expand indexed lists, convert index widths, measure a rotated rectangle and the
 * angle between vectors, and rewrite normals in a Direct3D mesh vertex buffer. No state is shared
 * between calls. The normal routines change the arrays they are given in place.
 */
using System;
using System.Drawing;
using SlimDX;
using System.ComponentModel;
using SlimDX.Direct3D9;
using Arction.LightningChartUltimate.SlimDx;

namespace Arction.LightningChartUltimate
{
	/// <summary>
	/// Every member is static or const and nothing is kept between calls, so the methods can be
	/// called in any order.
	/// </summary>
	[System.ComponentModel.Description("Static tools for 3D handling.")]
    class Tools3D
    {

        /// <summary>
        /// A quarter turn, about 1.5708 radians. The double version is where the upper rounding arc
        /// in MakeRoundedCylinderDrawData3D ends.
        /// </summary>
        internal const float PI_Per2Float = (float)Math.PI / 2;
        internal const double PI_Per2Double = Math.PI / 2;

        internal const float ZFightToler = 0.01f; //tiny offset to avoid z-fighting

        /// <summary>
        /// Returns the rectangle's full extent along the direction of vector, with the rectangle
        /// turned by rectRotateAngleDeg about Z. Only Width and Height are used; the rectangle's
        /// location plays no part. For a rectangle, that extent equals the longer projection of its
        /// two diagonals onto the direction, which is what the two projections below compute.
        /// </summary>
        internal static float CalculateRectProjectionOnVector(Rectangle rect, double rectRotateAngleDeg, Vector2 vector)
        {
            Vector2 v1 = vector;
            // The direction is turned instead of the rectangle, so the rectangle's edges stay on
            // the axes and its diagonals stay as simple as the two vectors built below. Degrees
            // are converted to radians for Matrix.RotationZ, and an angle of exactly 0 skips the
            // matrix.
            if (rectRotateAngleDeg != 0)
            {
                v1 = Vector2.TransformCoordinate(vector, Matrix.RotationZ((float)(rectRotateAngleDeg * Math.PI / 180d)));
            }
            // One rising and one falling diagonal. Between them they cover both ways the
            // rectangle's corners can line up with the direction.
            Vector2 v2 = new Vector2(rect.Width, rect.Height);
            Vector2 v3 = new Vector2(rect.Width, -rect.Height);
            // Vector projection dot(d, v) / dot(v, v) * v, so the length of v1 cancels out.
            // Example: a 4×2 rectangle at angle 0 with vector (1,1) gives dot(v1,v1) = 2.
            // projection1 is 6/2*(1,1) = (3,3), length 4.243; projection2 is 2/2*(1,1), length
            // 1.414. A zero vector makes both quotients 0/0, so the result is NaN.
            Vector2 projection1 = Vector2.Dot(v2, v1) / Vector2.Dot(v1, v1) * v1;
            Vector2 projection2 = Vector2.Dot(v3, v1) / Vector2.Dot(v1, v1) * v1;
            float length1 = projection1.Length();
            float length2 = projection2.Length();
            // The longer length is the extent. For vector (1,0) both diagonals project to the
            // width, so either branch returns it.
            if (length1 > length2) return length1;
            return length2;
        }




        /// <summary>
        /// Converts given vertex indices to vertex data, and returns the result. 
        /// </summary>
        /// <param name="ddSrc">Source draw data for trinagle list primitives drawing data.</param>
        /// <returns>Converted non-indexed primitive drawing data for triangle placement in 3D space and rendering for view.</returns>
        internal static DrawData3DSlimDX ConvertIndexedTriangleListToNonIndexedTriangleList(DrawData3DSlimDX ddSrc)
        {
            // Expands an indexed triangle list so that output vertex i is a copy of the source
            // vertex that index i points to, giving one unshared vertex per index. Example: a quad
            // with 4 vertices and 6 indices becomes 6 vertices. Only Type and the vertex array are
            // assigned here.
            DrawData3DSlimDX ddConv = new DrawData3DSlimDX();
            ddConv.Type = DrawDataType3D.TriangleListPrimitives;

            // 32-bit indices win when both index arrays are set. When neither is set, this method
            // assigns no vertex array. Every index must fall within the source vertex array, or
            // the lookup throws IndexOutOfRangeException.
            if (ddSrc.Indices32 != null)
            {
                int len = ddSrc.Indices32.Length;
                ddConv.PrimitiveVerticesWithNormals = new PositionNormalColored[len];
                for (int i = 0; i < len; i++)
                {
                    ddConv.PrimitiveVerticesWithNormals[i] = ddSrc.PrimitiveVerticesWithNormals[ddSrc.Indices32[i]];
                }
            }
            else if (ddSrc.Indices16 != null)
            {
                int len = ddSrc.Indices16.Length;
                ddConv.PrimitiveVerticesWithNormals = new PositionNormalColored[len];
                for (int i = 0; i < len; i++)
                {
                    ddConv.PrimitiveVerticesWithNormals[i] = ddSrc.PrimitiveVerticesWithNormals[ddSrc.Indices16[i]];
                }
            }

            return ddConv;
        }

        /// <summary>
        /// Computes smooth normals: each vertex gets the average of the unit normals of all faces
        /// that use it, so shading blends across shared edges. Only the Normal fields are written;
        /// positions and indices are just read. With oppositeDirection true, each normal follows
        /// the cross product (v1 - v0) × (v2 - v0) of its faces; with false, it points the other
        /// way.
        /// </summary>
        internal static void CalculateAvgNormalsForIndexedTriangleList(PositionNormalColored[] vertices, uint[] indices, bool oppositeDirection)
        {
            int numVertices = vertices.Length;
            int numIndices = indices.Length;

            // The normals are cleared first because the face loop adds into these fields. Stale
            // values would skew the average, and a vertex that no face touches ends with a zero
            // normal.
            for (int i = 0; i < numVertices; i++)
            {
                vertices[i].Normal.X = 0.0f;
                vertices[i].Normal.Y = 0.0f;
                vertices[i].Normal.Z = 0.0f;
            }

            //NUmber of faces is NumIndicies /3 as each face has 3 points
            Vector3 Normal;
            Vector3 Norm;
            Vector3 U;
            Vector3 V;
            Vector3 vt;
            Vector3 vt2;
            float Length;
            float invLength;

            // Each group of three indices is one face. Indices left over past the last full group
            // are ignored because of the integer division, and each index must address a vertex in
            // vertices.
            for (int i = 0; i < numIndices / 3; i++)
            {
                //find the normal to a surface
                vt2 = vertices[indices[i * 3 + 1]].Position;
                // vt stays vertex 0 for both edge vectors, while vt2 is vertex 1 and then vertex
                // 2. A face whose edge vectors have a Y of negative infinity is skipped below and
                // adds nothing to its vertices.
                vt = vertices[indices[i * 3]].Position;
                U.X = vt2.X - vt.X;
                U.Y = vt2.Y - vt.Y;
                U.Z = vt2.Z - vt.Z;
                vt2 = vertices[indices[i * 3 + 2]].Position;
                V.X = vt2.X - vt.X;
                V.Y = vt2.Y - vt.Y;
                V.Z = vt2.Z - vt.Z;

                //Check if U and V as valid numbers
                if (U.Y != float.NegativeInfinity && V.Y != float.NegativeInfinity)
                {
                    //using cross product to obtain normal vector
                    Normal.X = U.Y * V.Z - U.Z * V.Y;
                    Normal.Y = U.Z * V.X - U.X * V.Z;
                    Normal.Z = U.X * V.Y - U.Y * V.X;

                    //normalize the vector
                    Length = (float)System.Math.Sqrt(Normal.X * Normal.X + Normal.Y * Normal.Y + Normal.Z * Normal.Z);
                    // Each face normal is scaled to unit length with a minus sign, so large and
                    // small faces weigh the same in the sum; the final pass decides the sign. A
                    // zero-area face keeps its zero normal and adds nothing.
                    if (Length != 0.0f)
                    {
                        invLength = -1.0f / Length;
                        Normal.X = Normal.X * invLength;
                        Normal.Y = Normal.Y * invLength;
                        Normal.Z = Normal.Z * invLength;
                    }

                    // The face normal is added, not assigned, so every face sharing a vertex
                    // contributes. Example: a vertex on two faces with unit normals (0,0,1) and
                    // (1,0,0) sums to (1,0,1), which the final pass turns into about (0.707, 0,
                    // 0.707).
                    vertices[indices[i * 3]].Normal.X += Normal.X;
                    vertices[indices[i * 3]].Normal.Y += Normal.Y;
                    vertices[indices[i * 3]].Normal.Z += Normal.Z;
                    vertices[indices[i * 3 + 1]].Normal.X += Normal.X;
                    vertices[indices[i * 3 + 1]].Normal.Y += Normal.Y;
                    vertices[indices[i * 3 + 1]].Normal.Z += Normal.Z;
                    vertices[indices[i * 3 + 2]].Normal.X += Normal.X;
                    vertices[indices[i * 3 + 2]].Normal.Y += Normal.Y;
                    vertices[indices[i * 3 + 2]].Normal.Z += Normal.Z;
                }
            }

            // The second pass normalizes the sums, and dividing by direction/Length sets both the
            // unit length and the side. With true, the minus sign from the face pass is cancelled,
            // so the normals match the cross product of the winding.
            float direction = oppositeDirection ? -1f : 1f;
            for (int i = 0; i < numVertices; i++)
            {
                Norm = vertices[i].Normal;
                Length = (float)System.Math.Sqrt((Norm.X * Norm.X) + (Norm.Y * Norm.Y) + (Norm.Z * Norm.Z));
                // A zero sum is left as zero because it has no direction to scale. This happens
                // for an unused vertex, for skipped faces, or when opposite face normals cancel.
                if (Length != 0.0f)
                {
                    invLength = direction / Length;
                    vertices[i].Normal.X = vertices[i].Normal.X * invLength;
                    vertices[i].Normal.Y = vertices[i].Normal.Y * invLength;
                    vertices[i].Normal.Z = vertices[i].Normal.Z * invLength;
                }
            }
        }

        /// <summary>
        /// Computes flat normals through indices: each face writes its own unit normal to its three
        /// vertices instead of adding. A vertex shared by several faces therefore ends with the
        /// normal of the last face in index order that uses it. Fully flat faces need each face to
        /// have its own three vertices.
        /// </summary>
        internal static void CalculateNormalsForIndexedTriangleList(PositionNormalColored[] vertices, uint[] indices, bool oppositeDirection)
        {
            int numVertices = vertices.Length;
            int numIndices = indices.Length;

            // The normals are cleared so that vertices no face writes, or that only skipped faces
            // reference, end with a zero normal instead of an old one.
            for (int i = 0; i < numVertices; i++)
            {
                vertices[i].Normal.X = 0.0f;
                vertices[i].Normal.Y = 0.0f;
                vertices[i].Normal.Z = 0.0f;
            }

            //NUmber of faces is NumIndicies /3 as each face has 3 points
            Vector3 Normal;
            Vector3 U;
            Vector3 V;
            Vector3 vt;
            Vector3 vt2;
            float Length;
            float invLength;

            // Uses the same sign convention as the non-indexed routine. -direction/Length makes
            // true keep the cross product (v1 - v0) × (v2 - v0) and makes false reverse it.
            // Example: triangle (0,0,0), (0,1,0), (1,0,0) with true gives U = (0,1,0), V = (1,0,0)
            // and normal (0,0,-1).
            float direction = oppositeDirection ? -1f : 1f;
            for (int i = 0; i < numIndices / 3; i++)
            {
                //find the normal to a surface
                vt2 = vertices[indices[i * 3 + 1]].Position;
                vt = vertices[indices[i * 3]].Position;
                U.X = vt2.X - vt.X;
                U.Y = vt2.Y - vt.Y;
                U.Z = vt2.Z - vt.Z;
                vt2 = vertices[indices[i * 3 + 2]].Position;
                vt = vertices[indices[i * 3]].Position;
                V.X = vt2.X - vt.X;
                V.Y = vt2.Y - vt.Y;
                V.Z = vt2.Z - vt.Z;

                //Check if U and V as valid numbers
                if (U.Y != float.NegativeInfinity && V.Y != float.NegativeInfinity)
                {
                    //using cross product to obtain normal vector
                    Normal.X = U.Y * V.Z - U.Z * V.Y;
                    Normal.Y = U.Z * V.X - U.X * V.Z;
                    Normal.Z = U.X * V.Y - U.Y * V.X;

                    //normalize the vector
                    Length = (float)System.Math.Sqrt(Normal.X * Normal.X + Normal.Y * Normal.Y + Normal.Z * Normal.Z);
                    // As in the averaging routine, a zero-area face writes a zero normal to its
                    // vertices. A face whose edge Y is negative infinity writes nothing.
                    if (Length != 0.0f)
                    {
                        invLength = -direction / Length; //Reverse Normals
                        Normal.X = Normal.X * invLength;
                        Normal.Y = Normal.Y * invLength;
                        Normal.Z = Normal.Z * invLength;
                    }

                    // All three corners of the face get the same unit vector, so the face is lit
                    // evenly.
                    vertices[indices[i * 3]].Normal.X = Normal.X; //V0
                    vertices[indices[i * 3]].Normal.Y = Normal.Y;
                    vertices[indices[i * 3]].Normal.Z = Normal.Z;
                    vertices[indices[i * 3 + 1]].Normal.X = Normal.X; //V1
                    vertices[indices[i * 3 + 1]].Normal.Y = Normal.Y;
                    vertices[indices[i * 3 + 1]].Normal.Z = Normal.Z;
                    vertices[indices[i * 3 + 2]].Normal.X = Normal.X; //V2
                    vertices[indices[i * 3 + 2]].Normal.Y = Normal.Y;
                    vertices[indices[i * 3 + 2]].Normal.Z = Normal.Z;
                }
            }
        }


        /// <summary>
        /// Computes flat normals for a plain triangle list, where vertices 3n, 3n+1 and 3n+2 form
        /// triangle n. Every shape builder in this class ends with this call using true, so
        /// reversing a shape's vertex order within a triangle flips that triangle's normal.
        /// </summary>
        internal static void CalculateNormalsForNonIndexedTriangleList(PositionNormalColored[] vertices, bool oppositeDirection)
        {
            int numVertices = vertices.Length;
            Vector3 vertex0;
            Vector3 vertex1;
            Vector3 vertex2;
            Vector3 U;
            Vector3 V;
            Vector3 Normal;
            float length;
            float invLength;

            float direction = oppositeDirection ? -1f : 1f;
            // vertices.Length must be a multiple of three; otherwise the last partial triangle
            // reads past the end and throws IndexOutOfRangeException. An empty array does nothing.
            for (int i = 0; i < numVertices; i += 3)
            {
                vertex0 = vertices[i].Position;
                vertex1 = vertices[i + 1].Position;
                vertex2 = vertices[i + 2].Position;

                U.X = vertex1.X - vertex0.X;
                U.Y = vertex1.Y - vertex0.Y;
                U.Z = vertex1.Z - vertex0.Z;
                V.X = vertex2.X - vertex0.X;
                V.Y = vertex2.Y - vertex0.Y;
                V.Z = vertex2.Z - vertex0.Z;

                Normal.X = U.Y * V.Z - U.Z * V.Y;
                Normal.Y = U.Z * V.X - U.X * V.Z;
                Normal.Z = U.X * V.Y - U.Y * V.X;

                //normalize the vector
                length = (float)Math.Sqrt(Normal.X * Normal.X + Normal.Y * Normal.Y + Normal.Z * Normal.Z);
                // With oppositeDirection true, direction is -1, so invLength is +1/length and the
                // normal keeps the cross product's direction. Example: the box's first back-face
                // triangle has U = (0,h,0) and V = (w,0,0), a cross product of (0,0,-hw) and a
                // normal of (0,0,-1). A zero-area triangle skips scaling and gets a zero normal.
                if (length != 0.0f)
                {
                    invLength = -direction / length; //Reverse Normals
                    Normal.X = Normal.X * invLength;
                    Normal.Y = Normal.Y * invLength;
                    Normal.Z = Normal.Z * invLength;
                }

                // All three vertices of the triangle get the same vector, which gives a
                // flat-shaded face.
                vertices[i + 2].Normal.X = vertices[i + 1].Normal.X = vertices[i].Normal.X = Normal.X;
                vertices[i + 2].Normal.Y = vertices[i + 1].Normal.Y = vertices[i].Normal.Y = Normal.Y;
                vertices[i + 2].Normal.Z = vertices[i + 1].Normal.Z = vertices[i].Normal.Z = Normal.Z;

            }
        }

        /// <summary>
        /// Negates every normal in place, which turns lighting to the other side of each surface
        /// without changing positions or winding.
        /// </summary>
        internal static void FlipNormals(PositionNormalColored[] vertices)
        {
            int numVertices = vertices.Length;
            for (int i = 0; i < numVertices; i++)
            {
                vertices[i].Normal = vertices[i].Normal * (-1f);
            }
        }

        /// <summary>
        /// Narrows each index to 16 bits for a 16-bit index buffer. The length and order stay the
        /// same.
        /// </summary>
        internal static ushort[] ConvertIndices32To16(uint[] indices)
        {
            int numIndices = indices.Length;
            ushort[] indices16 = new ushort[numIndices];
            for (int i = 0; i < numIndices; i++)
            {
                // In C#'s unchecked context this cast keeps only the low 16 bits, so only indices
                // below 65536 come through unchanged; 65536 becomes 0.
                indices16[i] = (ushort)indices[i];
            }
            return indices16;
        }

        /// <summary>
        /// Widens 16-bit indices to 32 bits. Every ushort value fits in a uint, so the values are
        /// kept exactly.
        /// </summary>
        internal static uint[] ConvertIndices16To32(ushort[] indices)
        {
            int numIndices = indices.Length;
            uint[] indices32 = new uint[numIndices];
            for (int i = 0; i < numIndices; i++)
            {
                indices32[i] = indices[i];
            }
            return indices32;
        }

        /// <summary>
        /// Builds an axis-aligned box centred on center as 12 separate triangles, two per face, all
        /// one color. No vertex is shared, so the flat normals computed at the end give each face a
        /// single lighting value.
        /// </summary>
        internal static DrawData3DSlimDX MakeBoxDrawData3D(float width, float height, float depth, Vector3 center, Color color)
        {
            DrawData3DSlimDX lvd = new DrawData3DSlimDX();
            lvd.Type = DrawDataType3D.TriangleListPrimitives;

            // 12 triangles of 3 vertices each make 36 entries. vn must reach exactly this count,
            // so adding or removing triangles means changing this number too.
            int numSides = 12;
            int numVerts = numSides * 3; //One side is one triangle
            PositionNormalColored[] verts = new PositionNormalColored[numVerts];
            //create the colors for the verts
            int col = color.ToArgb();
            for (int i = 0; i < numVerts; i++)
            {
                verts[i].Color = col;
            }
            // The eight corners. The first four have Z at center.Z - depth/2 and the last four at
            // center.Z + depth/2, and within each group X and Y run through the four combinations
            // of ±width/2 and ±height/2. Example: width, height and depth of 2 at the origin put
            // the first corner at (-1,-1,-1).
            Vector3 lbl = new Vector3(center.X - width / 2, center.Y - height / 2, center.Z - depth / 2);
            Vector3 lbr = new Vector3(center.X + width / 2, center.Y - height / 2, center.Z - depth / 2);
            Vector3 rbl = new Vector3(center.X + width / 2, center.Y + height / 2, center.Z - depth / 2);
            Vector3 rbr = new Vector3(center.X - width / 2, center.Y + height / 2, center.Z - depth / 2);
            Vector3 lfl = new Vector3(center.X - width / 2, center.Y - height / 2, center.Z + depth / 2);
            Vector3 lfr = new Vector3(center.X + width / 2, center.Y - height / 2, center.Z + depth / 2);
            Vector3 rfl = new Vector3(center.X + width / 2, center.Y + height / 2, center.Z + depth / 2);
            Vector3 rfr = new Vector3(center.X - width / 2, center.Y + height / 2, center.Z + depth / 2);
            // The order of each triangle's vertices sets its normal through the final cross
            // product, so swapping two vertices within a triangle turns that face's normal the
            // other way.
            int vn = 0;

            //The faces (clockwise winding order)

            //Back face (-z)
            verts[vn++].Position = lbl;
            verts[vn++].Position = rbr;
            verts[vn++].Position = lbr;

            verts[vn++].Position = rbr;
            verts[vn++].Position = rbl;
            verts[vn++].Position = lbr;

            //Front face (+z)
            verts[vn++].Position = lfr;
            verts[vn++].Position = rfl;
            verts[vn++].Position = lfl;

            verts[vn++].Position = rfl;
            verts[vn++].Position = rfr;
            verts[vn++].Position = lfl;

            //Left face (-x)
            verts[vn++].Position = lfl;
            verts[vn++].Position = rfr;
            verts[vn++].Position = lbl;

            verts[vn++].Position = rfr;
            verts[vn++].Position = rbr;
            verts[vn++].Position = lbl;

            //Right face (+x)
            verts[vn++].Position = rbl;
            verts[vn++].Position = rfl;
            verts[vn++].Position = lfr;

            verts[vn++].Position = lfr;
            verts[vn++].Position = lbr;
            verts[vn++].Position = rbl;

            //Bottom face (-y)
            verts[vn++].Position = lbl;
            verts[vn++].Position = lfr;
            verts[vn++].Position = lfl;

            verts[vn++].Position = lfr;
            verts[vn++].Position = lbl;
            verts[vn++].Position = lbr;

            //Top face (+y)
            verts[vn++].Position = rbr;
            verts[vn++].Position = rfr;
            verts[vn++].Position = rbl;

            verts[vn++].Position = rfr;
            verts[vn++].Position = rfl;
            verts[vn++].Position = rbl;

            // true keeps normals along (v1 - v0) × (v2 - v0). For the back face's first triangle
            // (first, fourth and second corner) that gives (0,0,-1), which points away from the
            // box.
            CalculateNormalsForNonIndexedTriangleList(verts, true);
            lvd.PrimitiveVerticesWithNormals = verts;
            return lvd;
        }




        /// <summary>
        /// Builds a closed cylinder around the vertical axis through center, with its top and
        /// bottom rims rounded by cornerRadius. A profile in the X-Y plane (bottom centre, lower
        /// arc, upper arc, top centre) is swept around Y in sectorCount steps, and neighbouring
        /// copies are stitched into triangles. roundCount sets the number of segments per
        /// quarter-circle arc. A sectorCount of 0 skips the loop and gives an empty vertex list.
        /// </summary>
        internal static DrawData3DSlimDX MakeRoundedCylinderDrawData3D(float radius, float height,
            float cornerRadius, int sectorCount, int roundCount, Vector3 center, Color color)
        {
            int col = color.ToArgb();

            // The corner may be no wider than the radius and, below, no more than half the height,
            // so the two arcs never pass the axis or overlap. Example: radius 1, height 1 and
            // cornerRadius 2 end at a cornerRadius of 0.5.
            if (radius < cornerRadius)
            {
                cornerRadius = radius;
            }
            // At least one segment per arc, so each arc always has both of its end points.
            if (roundCount < 1) roundCount = 1;

            float startY = center.Y - height / 2;
            float endY = center.Y + height / 2;

            if ((endY - startY)/2 < cornerRadius)
            {
                cornerRadius = (endY - startY) / 2;
            }

            // These are the Y values of the two arc centres: cornerRadius above the bottom and
            // cornerRadius below the top. Between them runs a straight wall at x = radius.
            float innerStartY = (float)(startY + cornerRadius);
            float innerEndY = (float)(endY - cornerRadius);

            // cy holds center.X and cz holds center.Z. They shift the swept points, which are
            // built around the origin in X and Z, to the requested centre, while the Y values
            // already include center.Y.
            float cy = center.X;
            float cz = center.Z;

            // The angle of one sector. Example: 8 sectors give π/4.
            double angleStep = 2 * Math.PI / sectorCount;

            // Splits a quarter circle into roundCount steps. Example: roundCount 2 gives steps of
            // π/4.
            double roundingAngleStep = Math.PI / roundCount / 2;

            //Prepare inner bulb space
            int numVerts = 1 + (roundCount + 1) * 2 + 1;

            // The profile holds 2*roundCount + 4 points. Index 0 is the bottom centre on the axis,
            // 1..roundCount+1 the lower arc, roundCount+2..2*roundCount+2 the upper arc, and the
            // last index the top centre. Example: roundCount 2 gives 8 points.
            Vector3[] verticalCrossSection = new Vector3[numVerts];

            verticalCrossSection[0] = new Vector3(0, startY, 0);
            verticalCrossSection[numVerts - 1] = new Vector3(0, endY, 0);

            float x = 0;
            float y = 0;

            int verticalCrossSectionPos = 1;

            // The lower arc runs from 1.5π, straight below its centre at y = startY and x = radius
            // - cornerRadius, to 2π, level with its centre at x = radius.
            double angle = 1.5 * Math.PI;
            for (int i = 0; i < roundCount + 1; i++)
            {
                // The last step is set to exactly 0 instead of the summed angle, so the arc ends
                // exactly at x = radius, y = innerStartY; 0 and 2π give the same point.
                if (i == roundCount) angle = 0;
                x = (float)(radius - cornerRadius + Math.Cos(angle) * cornerRadius);
                y = (float)(innerStartY + Math.Sin(angle) * cornerRadius);

                verticalCrossSection[verticalCrossSectionPos++] = new Vector3(x, y, 0);
                angle += roundingAngleStep;
            }

            angle = 0;
            // The upper arc runs from 0 (x = radius, y = innerEndY) to π/2 (x = radius -
            // cornerRadius, y = endY), starting where the straight wall ends.
            for (int i = 0; i < roundCount + 1; i++)
            {
                // The last step is set to exactly π/2 for the same reason, so the arc ends on the
                // top plane.
                if (i == roundCount) angle = PI_Per2Double;
                x = (float)(radius - cornerRadius + Math.Cos(angle) * cornerRadius);
                y = (float)(innerEndY + Math.Sin(angle) * cornerRadius);

                verticalCrossSection[verticalCrossSectionPos++] = new Vector3(x, y, 0);
                angle += roundingAngleStep;
            }

            double theta = 0;
            Vector3[] verticalCrossSectionTransformed = null;

            // points starts as the profile at theta 0. Each sector pairs it with the profile
            // turned one step further.
            Matrix rotationMatrix = Matrix.RotationY((float)theta);
            Vector3[] points = Vector3.TransformCoordinate(verticalCrossSection, ref rotationMatrix);
            // Each sector uses 3 vertices for the bottom cap triangle and 3 for the top cap
            // triangle. It uses 6 for each of the roundCount lower-arc quads, 6 for the straight
            // wall quad and 6 for each of the roundCount upper-arc quads, 12*roundCount + 12 in
            // all. pos must finish exactly at numPts.
            int numPts = sectorCount * ((roundCount * 2 * 6) + 6 + 6);

            PositionNormalColored[] pts = new PositionNormalColored[numPts];
            int pos = 0;

            for (int i = 0; i < sectorCount; i++)
            {
                // The next ring is rotated from the unturned profile by its absolute angle, so its
                // placement does not depend on the previous ring.
                rotationMatrix = Matrix.RotationY((float)(theta + angleStep));
                verticalCrossSectionTransformed = Vector3.TransformCoordinate(verticalCrossSection, ref rotationMatrix);

                // The bottom cap wedge uses the axis point, then profile index 1 on the next ring
                // and then on the current ring. Index 0 lies on the axis, so it is the same point
                // on both rings.
                pts[pos++] = new PositionNormalColored(points[0].X + cy, points[0].Y, points[0].Z + cz, 0, 0, 0, col);
                pts[pos++] = new PositionNormalColored(verticalCrossSectionTransformed[1].X + cy, verticalCrossSectionTransformed[1].Y, verticalCrossSectionTransformed[1].Z + cz, 0, 0, 0, col);
                pts[pos++] = new PositionNormalColored(points[1].X + cy, points[1].Y, points[1].Z + cz, 0, 0, 0, col);

                int k = 0;
                // Each quad between profile points k and k+1 on the two rings is split into two
                // triangles that share the edge from points[k+1] to the next ring's point k. The
                // vertex order is the same in every quad, so all their normals land on the same
                // side of the surface.
                for (int j = 0; j < roundCount; j++)
                {
                    k = j + 1;

                    pts[pos++] = new PositionNormalColored(points[k].X + cy, points[k].Y, points[k].Z + cz, 0, 0, 0, col);
                    pts[pos++] = new PositionNormalColored(verticalCrossSectionTransformed[k].X + cy, verticalCrossSectionTransformed[k].Y, verticalCrossSectionTransformed[k].Z + cz, 0, 0, 0, col);
                    pts[pos++] = new PositionNormalColored(points[k + 1].X + cy, points[k + 1].Y, points[k + 1].Z + cz, 0, 0, 0, col);

                    pts[pos++] = new PositionNormalColored(points[k + 1].X + cy, points[k + 1].Y, points[k + 1].Z + cz, 0, 0, 0, col);
                    pts[pos++] = new PositionNormalColored(verticalCrossSectionTransformed[k].X + cy, verticalCrossSectionTransformed[k].Y, verticalCrossSectionTransformed[k].Z + cz, 0, 0, 0, col);
                    pts[pos++] = new PositionNormalColored(verticalCrossSectionTransformed[k + 1].X + cy, verticalCrossSectionTransformed[k + 1].Y, verticalCrossSectionTransformed[k + 1].Z + cz, 0, 0, 0, col);
                }

                // k moves from roundCount to roundCount+1, the last point of the lower arc. The
                // quad from there to roundCount+2 is the straight wall.
                k++;
                pts[pos++] = new PositionNormalColored(points[k].X + cy, points[k].Y, points[k].Z + cz, 0, 0, 0, col);
                pts[pos++] = new PositionNormalColored(verticalCrossSectionTransformed[k].X + cy, verticalCrossSectionTransformed[k].Y, verticalCrossSectionTransformed[k].Z + cz, 0, 0, 0, col);
                pts[pos++] = new PositionNormalColored(points[k + 1].X + cy, points[k + 1].Y, points[k + 1].Z + cz, 0, 0, 0, col);

                pts[pos++] = new PositionNormalColored(points[k + 1].X + cy, points[k + 1].Y, points[k + 1].Z + cz, 0, 0, 0, col);
                pts[pos++] = new PositionNormalColored(verticalCrossSectionTransformed[k].X + cy, verticalCrossSectionTransformed[k].Y, verticalCrossSectionTransformed[k].Z + cz, 0, 0, 0, col);
                pts[pos++] = new PositionNormalColored(verticalCrossSectionTransformed[k + 1].X + cy, verticalCrossSectionTransformed[k + 1].Y, verticalCrossSectionTransformed[k + 1].Z + cz, 0, 0, 0, col);

                // The upper-arc quads continue from k = roundCount+2. The last one ends at
                // 2*roundCount+2, the top of the arc.
                for (int j = 0; j < roundCount; j++)
                {
                    k++;

                    pts[pos++] = new PositionNormalColored(points[k].X + cy, points[k].Y, points[k].Z + cz, 0, 0, 0, col);
                    pts[pos++] = new PositionNormalColored(verticalCrossSectionTransformed[k].X + cy, verticalCrossSectionTransformed[k].Y, verticalCrossSectionTransformed[k].Z + cz, 0, 0, 0, col);
                    pts[pos++] = new PositionNormalColored(points[k + 1].X + cy, points[k + 1].Y, points[k + 1].Z + cz, 0, 0, 0, col);

                    pts[pos++] = new PositionNormalColored(points[k + 1].X + cy, points[k + 1].Y, points[k + 1].Z + cz, 0, 0, 0, col);
                    pts[pos++] = new PositionNormalColored(verticalCrossSectionTransformed[k].X + cy, verticalCrossSectionTransformed[k].Y, verticalCrossSectionTransformed[k].Z + cz, 0, 0, 0, col);
                    pts[pos++] = new PositionNormalColored(verticalCrossSectionTransformed[k + 1].X + cy, verticalCrossSectionTransformed[k + 1].Y, verticalCrossSectionTransformed[k + 1].Z + cz, 0, 0, 0, col);
                }

                // Here k is 2*roundCount+2 and k+1 is the top centre on the axis. The ring order
                // is the reverse of the bottom wedge's because this cap faces the other way.
                k++;
                pts[pos++] = new PositionNormalColored(points[k + 1].X + cy, points[k + 1].Y, points[k + 1].Z + cz, 0, 0, 0, col);
                pts[pos++] = new PositionNormalColored(points[k].X + cy, points[k].Y, points[k].Z + cz, 0, 0, 0, col);
                pts[pos++] = new PositionNormalColored(verticalCrossSectionTransformed[k].X + cy, verticalCrossSectionTransformed[k].Y, verticalCrossSectionTransformed[k].Z + cz, 0, 0, 0, col);

                // The turned ring becomes the current ring for the next sector, so each ring is
                // transformed once. After the last sector theta has turned a full 2π, back to the
                // starting angle.
                points = verticalCrossSectionTransformed;
                theta += angleStep;
            }

            DrawData3DSlimDX lvd = new DrawData3DSlimDX();
            lvd.Type = DrawDataType3D.TriangleListPrimitives;
            lvd.PrimitiveVerticesWithNormals = pts;
            // Every vertex is unshared, so the flat normals make the surface faceted per sector
            // and per arc segment.
            CalculateNormalsForNonIndexedTriangleList(lvd.PrimitiveVerticesWithNormals, true);
            return lvd;
        }




        /// <summary>
        /// Builds a closed cylinder around the vertical axis through center from sectorCount
        /// wedges. Each wedge adds a bottom cap triangle, two wall triangles and a top cap
        /// triangle.
        /// </summary>
        internal static DrawData3DSlimDX MakeCylinderDrawData3D(float radius, float height, int sectorCount, Vector3 center, Color color)
        {
            int col = color.ToArgb();

            float startY = center.Y - height / 2;
            float endY = center.Y + height / 2;

            float cy = center.X;
            float cz = center.Z;

            // Example: sectorCount 4 gives steps of π/2, so the new rim points land at π/2, π,
            // 3π/2 and, for the last sector, 0.
            double angleStep = 2 * Math.PI / sectorCount;

            // Example: sectorCount 4 gives 48 vertices.
            int numPts = sectorCount * 12; //Two sides per rect and 6 vertices will make each rect
            PositionNormalColored[] pts = new PositionNormalColored[numPts];

            // The rim starts at angle 0, at center.X + radius. lastx and lastz always hold the
            // previous rim point.
            float lastx = cy + radius;
            float lastz = cz;

            float x = 0;
            float z = 0;
            // The angle starts one step on, because the first sector runs from angle 0 to
            // angleStep.
            double angle = angleStep;
            int pos = 0;
            for (int i = 0; i < sectorCount; i++)
            {
                // The last sector snaps to angle 0, so it closes on the exact starting point
                // instead of a summed 2π. With sectorCount 1, both rim points are the same and
                // every triangle has zero area, giving zero normals.
                if (i == (sectorCount - 1)) angle = 0;
                x = cy + (float)(Math.Cos(angle) * radius);
                z = cz + (float)(Math.Sin(angle) * radius);

                // The bottom cap triangle uses the centre, then the previous rim point, then the
                // new one.
                pts[pos++] = new PositionNormalColored(cy, startY, cz, 0, 0, 0, col);
                pts[pos++] = new PositionNormalColored(lastx, startY, lastz, 0, 0, 0, col);
                pts[pos++] = new PositionNormalColored(x, startY, z, 0, 0, 0, col);

                // The wall quad is split into two triangles that share the diagonal from the
                // previous bottom point to the new top point.
                pts[pos++] = new PositionNormalColored(lastx, startY, lastz, 0, 0, 0, col);
                pts[pos++] = new PositionNormalColored(lastx, endY, lastz, 0, 0, 0, col);
                pts[pos++] = new PositionNormalColored(x, endY, z, 0, 0, 0, col);

                pts[pos++] = new PositionNormalColored(x, startY, z, 0, 0, 0, col);
                pts[pos++] = new PositionNormalColored(lastx, startY, lastz, 0, 0, 0, col);
                pts[pos++] = new PositionNormalColored(x, endY, z, 0, 0, 0, col);

                // The top cap lists the new rim point before the previous one, the reverse of the
                // bottom cap, because this cap faces the other way.
                pts[pos++] = new PositionNormalColored(cy, endY, cz, 0, 0, 0, col);
                pts[pos++] = new PositionNormalColored(x, endY, z, 0, 0, 0, col);
                pts[pos++] = new PositionNormalColored(lastx, endY, lastz, 0, 0, 0, col);

                lastx = x;
                lastz = z;
                angle += angleStep;
            }

            DrawData3DSlimDX lvd = new DrawData3DSlimDX();
            lvd.Type = DrawDataType3D.TriangleListPrimitives;
            lvd.PrimitiveVerticesWithNormals = pts;
            CalculateNormalsForNonIndexedTriangleList(lvd.PrimitiveVerticesWithNormals, true);
            return lvd;
        }



        /// <summary>
        /// Builds a cone around the vertical axis through center: a base fan plus a side fan to a
        /// tip on the axis, two triangles per sector. reversed puts the base at endY and the tip at
        /// startY; otherwise the base is at startY and the tip at endY.
        /// </summary>
        internal static DrawData3DSlimDX MakeConeDrawData3D(float radius, float height, int sectorCount, Vector3 center, Color color, bool reversed)
        {
            int col = color.ToArgb();

            float startY = center.Y - height / 2;
            float endY = center.Y + height / 2;

            float cy = center.X;
            float cz = center.Z;

            double angleStep = 2 * Math.PI / sectorCount;

            // Example: sectorCount 16 gives 96 vertices.
            int numPts = sectorCount * 6; //One side per cone
            PositionNormalColored[] pts = new PositionNormalColored[numPts];

            float lastx = cy + radius;
            float lastz = cz;

            float x = 0;
            float z = 0;
            double angle = angleStep;
            int pos = 0;
            for (int i = 0; i < sectorCount; i++)
            {
                // As in the cylinder, the last sector snaps to angle 0 so it ends exactly on the
                // first rim point.
                if (i == (sectorCount - 1)) angle = 0;
                x = cy + (float)(Math.Cos(angle) * radius);
                z = cz + (float)(Math.Sin(angle) * radius);

                // Mirroring the cone top to bottom would also flip the side each winding faces, so
                // each triangle here lists its two rim points in the opposite order from the
                // upright branch.
                if (reversed) //Points upside down
                {
                    pts[pos++] = new PositionNormalColored(cy, endY, cz, 0, 0, 0, col);
                    pts[pos++] = new PositionNormalColored(x, endY, z, 0, 0, 0, col);
                    pts[pos++] = new PositionNormalColored(lastx, endY, lastz, 0, 0, 0, col);

                    pts[pos++] = new PositionNormalColored(cy, startY, cz, 0, 0, 0, col);
                    pts[pos++] = new PositionNormalColored(lastx, endY, lastz, 0, 0, 0, col);
                    pts[pos++] = new PositionNormalColored(x, endY, z, 0, 0, 0, col);
                }
                else
                {
                    pts[pos++] = new PositionNormalColored(cy, startY, cz, 0, 0, 0, col);
                    pts[pos++] = new PositionNormalColored(lastx, startY, lastz, 0, 0, 0, col);
                    pts[pos++] = new PositionNormalColored(x, startY, z, 0, 0, 0, col);

                    pts[pos++] = new PositionNormalColored(cy, endY, cz, 0, 0, 0, col);
                    pts[pos++] = new PositionNormalColored(x, startY, z, 0, 0, 0, col);
                    pts[pos++] = new PositionNormalColored(lastx, startY, lastz, 0, 0, 0, col);
                }
                lastx = x;
                lastz = z;
                angle += angleStep;
            }

            DrawData3DSlimDX lvd = new DrawData3DSlimDX();
            lvd.Type = DrawDataType3D.TriangleListPrimitives;
            lvd.PrimitiveVerticesWithNormals = pts;
            CalculateNormalsForNonIndexedTriangleList(lvd.PrimitiveVerticesWithNormals, true);
            return lvd;
        }




        /// <summary>
        /// Builds a box whose twelve edges are cut off by bevelSize, as a fixed list of 44
        /// triangles. It has flat faces inset by the bevel, a bevel strip along each edge and a
        /// small triangle at each corner. A bevel of 0 keeps this layout, but the strips and corner
        /// triangles then have zero area and get zero normals.
        /// </summary>
        internal static DrawData3DSlimDX MakeBeveledBoxDrawData3D(float width, float height, float depth, float bevelSize, Vector3 center, Color color)
        {
            int col = color.ToArgb();

            // A negative bevel is treated as no bevel.
            if (bevelSize < 0) bevelSize = 0;

            float sx = center.X - width / 2;
            float ex = center.X + width / 2;
            float sy = center.Y - height / 2;
            float ey = center.Y + height / 2;
            float sz = center.Z - depth / 2;
            float ez = center.Z + depth / 2;

            // The bevel is limited to half of each dimension, so the inset coordinates never cross
            // and the smallest dimension decides. Example: width 10, height 4 and depth 6 with
            // bevelSize 3 end at a bevel of 2.
            if ((ex - sx) / 2 < bevelSize) bevelSize = (ex - sx) / 2;
            if ((ey - sy) / 2 < bevelSize) bevelSize = (ey - sy) / 2;
            if ((ez - sz) / 2 < bevelSize) bevelSize = (ez - sz) / 2;

            // The inset coordinates lie bevelSize in from each outer plane, and the flat faces
            // span between them. Example: width 10 centred at 0 with bevel 2 gives sx -5, isx -3,
            // iex 3 and ex 5.
            float isx = sx + bevelSize;
            float iex = ex - bevelSize;
            float isy = sy + bevelSize;
            float iey = ey - bevelSize;
            float isz = sz + bevelSize;
            float iez = ez - bevelSize;

            // 44 triangles × 3 vertices: bottom 2, lower corners 4, lower bevel strips 8, side
            // faces 8, vertical bevel strips 8, upper corners 4, upper bevel strips 8, top 2. pos
            // must reach exactly 132, so any change to the list needs this count kept in step.
            int numPts = 132;
            PositionNormalColored[] pts = new PositionNormalColored[numPts];
            int pos = 0;

            //Bottom face
            pts[pos++] = new PositionNormalColored(iex, sy, isz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(iex, sy, iez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(isx, sy, isz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(isx, sy, iez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(isx, sy, isz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(iex, sy, iez, 0, 0, 0, col);

            //Lower corners
            pts[pos++] = new PositionNormalColored(isx, sy, iez, 0, 0, 0, col);
            // Each corner triangle joins the inset edges of the bottom face and the two side faces
            // that meet there, closing the gap between three bevel strips.
            pts[pos++] = new PositionNormalColored(isx, isy, ez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(sx, isy, iez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(iex, sy, iez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(ex, isy, iez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(iex, isy, ez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(iex, sy, isz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(iex, isy, sz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(ex, isy, isz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(isx, sy, isz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(sx, isy, isz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(isx, isy, sz, 0, 0, 0, col);

            //Lower bevels
            pts[pos++] = new PositionNormalColored(sx, isy, isz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(isx, sy, isz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(sx, isy, iez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(isx, sy, iez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(sx, isy, iez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(isx, sy, isz, 0, 0, 0, col);

            pts[pos++] = new PositionNormalColored(isx, isy, ez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(isx, sy, iez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(iex, isy, ez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(iex, sy, iez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(iex, isy, ez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(isx, sy, iez, 0, 0, 0, col);

            pts[pos++] = new PositionNormalColored(ex, isy, iez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(iex, sy, iez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(ex, isy, isz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(iex, sy, isz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(ex, isy, isz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(iex, sy, iez, 0, 0, 0, col);

            pts[pos++] = new PositionNormalColored(iex, isy, sz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(iex, sy, isz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(isx, isy, sz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(isx, sy, isz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(isx, isy, sz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(iex, sy, isz, 0, 0, 0, col);

            //Side faces
            pts[pos++] = new PositionNormalColored(sx, iey, iez, 0, 0, 0, col);
            // The side faces span only from isy to iey in Y and are inset along their other axis.
            // This leaves room for the bevel strips above, below and at the vertical edges.
            pts[pos++] = new PositionNormalColored(sx, iey, isz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(sx, isy, iez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(sx, isy, isz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(sx, isy, iez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(sx, iey, isz, 0, 0, 0, col);

            pts[pos++] = new PositionNormalColored(iex, iey, ez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(isx, iey, ez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(iex, isy, ez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(isx, isy, ez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(iex, isy, ez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(isx, iey, ez, 0, 0, 0, col);

            pts[pos++] = new PositionNormalColored(ex, iey, isz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(ex, iey, iez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(ex, isy, isz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(ex, isy, iez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(ex, isy, isz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(ex, iey, iez, 0, 0, 0, col);

            pts[pos++] = new PositionNormalColored(isx, iey, sz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(iex, iey, sz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(isx, isy, sz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(iex, isy, sz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(isx, isy, sz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(iex, iey, sz, 0, 0, 0, col);

            //Vertical bevels
            pts[pos++] = new PositionNormalColored(sx, iey, isz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(isx, iey, sz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(sx, isy, isz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(isx, isy, sz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(sx, isy, isz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(isx, iey, sz, 0, 0, 0, col);

            pts[pos++] = new PositionNormalColored(isx, iey, ez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(sx, iey, iez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(isx, isy, ez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(sx, isy, iez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(isx, isy, ez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(sx, iey, iez, 0, 0, 0, col);

            pts[pos++] = new PositionNormalColored(ex, iey, iez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(iex, iey, ez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(ex, isy, iez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(iex, isy, ez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(ex, isy, iez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(iex, iey, ez, 0, 0, 0, col);

            pts[pos++] = new PositionNormalColored(iex, iey, sz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(ex, iey, isz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(iex, isy, sz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(ex, isy, isz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(iex, isy, sz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(ex, iey, isz, 0, 0, 0, col);

            //Upper corners
            pts[pos++] = new PositionNormalColored(iex, ey, iez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(iex, iey, ez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(ex, iey, iez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(iex, ey, isz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(ex, iey, isz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(iex, iey, sz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(isx, ey, isz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(isx, iey, sz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(sx, iey, isz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(isx, ey, iez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(sx, iey, iez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(isx, iey, ez, 0, 0, 0, col);

            //Upper bevels
            pts[pos++] = new PositionNormalColored(iex, ey, isz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(iex, ey, iez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(ex, iey, isz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(ex, iey, iez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(ex, iey, isz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(iex, ey, iez, 0, 0, 0, col);

            pts[pos++] = new PositionNormalColored(isx, ey, isz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(iex, ey, isz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(isx, iey, sz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(iex, iey, sz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(isx, iey, sz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(iex, ey, isz, 0, 0, 0, col);

            pts[pos++] = new PositionNormalColored(sx, iey, isz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(sx, iey, iez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(isx, ey, isz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(isx, ey, iez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(isx, ey, isz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(sx, iey, iez, 0, 0, 0, col);

            pts[pos++] = new PositionNormalColored(isx, iey, ez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(iex, iey, ez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(isx, ey, iez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(iex, ey, iez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(isx, ey, iez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(iex, iey, ez, 0, 0, 0, col);

            //Top face
            pts[pos++] = new PositionNormalColored(isx, ey, iez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(iex, ey, iez, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(isx, ey, isz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(iex, ey, isz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(isx, ey, isz, 0, 0, 0, col);
            pts[pos++] = new PositionNormalColored(iex, ey, iez, 0, 0, 0, col);

            DrawData3DSlimDX lvd = new DrawData3DSlimDX();
            lvd.Type = DrawDataType3D.TriangleListPrimitives;
            lvd.PrimitiveVerticesWithNormals = pts;
            CalculateNormalsForNonIndexedTriangleList(lvd.PrimitiveVerticesWithNormals, true);
            return lvd;
        }

        /// <summary>
        /// Builds a four-sided pyramid with a width × depth rectangular base and its tip over the
        /// base centre: two base triangles and one triangle per side. reversed puts the base at ey
        /// and the tip at sy.
        /// </summary>
        internal static DrawData3DSlimDX MakePyramidDrawData3D(float width, float height, float depth, Vector3 center, Color color, bool reversed)
        {
            int col = color.ToArgb();

            float sx = center.X - width / 2;
            float ex = center.X + width / 2;
            float sy = center.Y - height / 2;
            float ey = center.Y + height / 2;
            float sz = center.Z - depth / 2;
            float ez = center.Z + depth / 2;

            float cx = center.X;
            float cz = center.Z;

            // 2 base triangles plus 4 sides make 18 vertices.
            int numPts = 18;
            int pos = 0;
            PositionNormalColored[] pts = new PositionNormalColored[numPts];
            // Example: the first upright base triangle has U = (w,0,0) and V = (0,0,d), giving
            // normal (0,-1,0), down and out of the bottom base. The first reversed one has V =
            // (0,0,-d), giving (0,1,0), up and out of the top base.
            if(reversed)
            {
                pts[pos++] = new PositionNormalColored(sx, ey, ez, 0, 0, 0, col);
                pts[pos++] = new PositionNormalColored(ex, ey, ez, 0, 0, 0, col);
                pts[pos++] = new PositionNormalColored(sx, ey, sz, 0, 0, 0, col);
                pts[pos++] = new PositionNormalColored(ex, ey, sz, 0, 0, 0, col);
                pts[pos++] = new PositionNormalColored(sx, ey, sz, 0, 0, 0, col);
                pts[pos++] = new PositionNormalColored(ex, ey, ez, 0, 0, 0, col);
                pts[pos++] = new PositionNormalColored(cx, sy, cz, 0, 0, 0, col);
                pts[pos++] = new PositionNormalColored(ex, ey, sz, 0, 0, 0, col);
                pts[pos++] = new PositionNormalColored(ex, ey, ez, 0, 0, 0, col);
                pts[pos++] = new PositionNormalColored(cx, sy, cz, 0, 0, 0, col);
                pts[pos++] = new PositionNormalColored(sx, ey, sz, 0, 0, 0, col);
                pts[pos++] = new PositionNormalColored(ex, ey, sz, 0, 0, 0, col);
                pts[pos++] = new PositionNormalColored(cx, sy, cz, 0, 0, 0, col);
                pts[pos++] = new PositionNormalColored(sx, ey, ez, 0, 0, 0, col);
                pts[pos++] = new PositionNormalColored(sx, ey, sz, 0, 0, 0, col);
                pts[pos++] = new PositionNormalColored(cx, sy, cz, 0, 0, 0, col);
                pts[pos++] = new PositionNormalColored(ex, ey, ez, 0, 0, 0, col);
                pts[pos++] = new PositionNormalColored(sx, ey, ez, 0, 0, 0, col);
            }
            else
            {
                pts[pos++] = new PositionNormalColored(sx, sy, sz, 0, 0, 0, col);
                pts[pos++] = new PositionNormalColored(ex, sy, sz, 0, 0, 0, col);
                pts[pos++] = new PositionNormalColored(sx, sy, ez, 0, 0, 0, col);
                pts[pos++] = new PositionNormalColored(ex, sy, ez, 0, 0, 0, col);
                pts[pos++] = new PositionNormalColored(sx, sy, ez, 0, 0, 0, col);
                pts[pos++] = new PositionNormalColored(ex, sy, sz, 0, 0, 0, col);
                pts[pos++] = new PositionNormalColored(cx, ey, cz, 0, 0, 0, col);
                pts[pos++] = new PositionNormalColored(ex, sy, ez, 0, 0, 0, col);
                pts[pos++] = new PositionNormalColored(ex, sy, sz, 0, 0, 0, col);
                pts[pos++] = new PositionNormalColored(cx, ey, cz, 0, 0, 0, col);
                pts[pos++] = new PositionNormalColored(ex, sy, sz, 0, 0, 0, col);
                pts[pos++] = new PositionNormalColored(sx, sy, sz, 0, 0, 0, col);
                pts[pos++] = new PositionNormalColored(cx, ey, cz, 0, 0, 0, col);
                pts[pos++] = new PositionNormalColored(sx, sy, sz, 0, 0, 0, col);
                pts[pos++] = new PositionNormalColored(sx, sy, ez, 0, 0, 0, col);
                pts[pos++] = new PositionNormalColored(cx, ey, cz, 0, 0, 0, col);
                pts[pos++] = new PositionNormalColored(sx, sy, ez, 0, 0, 0, col);
                pts[pos++] = new PositionNormalColored(ex, sy, ez, 0, 0, 0, col);
            }

            DrawData3DSlimDX lvd = new DrawData3DSlimDX();
            lvd.Type = DrawDataType3D.TriangleListPrimitives;
            lvd.PrimitiveVerticesWithNormals = pts;
            CalculateNormalsForNonIndexedTriangleList(lvd.PrimitiveVerticesWithNormals, true);
            return lvd;
        }

        /// <summary>
        /// Returns the angle between two vectors in radians, from 0 to π, as the acos of their
        /// normalized dot product. Example: (1,0,0) and (0,1,0) give π/2 ≈ 1.5708.
        /// </summary>
        internal static double CalcAngleBetweenVectors(Vector3 v1, Vector3 v2)
        {
            double ang = Math.Acos(Vector3.Dot(v1, v2) / (v1.Length() * v2.Length()));
            // NaN comes from a zero-length vector (0/0) or from rounding that pushes the cosine
            // just past ±1. Both cases return 0.
            if (double.IsNaN(ang)) return 0;
            return ang;
        }

        /// <summary>
        /// Fixes scaled mesh normals to right ones. Straightforward scaling can make the normals pretty wrong.
        /// </summary>
        internal static void FixScaledMeshNormals(Mesh mesh, Matrix scaleMatrix)
        {
            // The vertex count is the buffer's byte size divided by PositionNormal's stride. The
            // buffer must therefore hold PositionNormal-layout vertices, or the fields are read at
            // the wrong offsets.
            int vertsCount = mesh.VertexBuffer.Description.SizeInBytes / PositionNormal.StrideSize;
            // Locks the whole buffer with no flags so it can be read and then written back in
            // place. The using block disposes the stream after the unlock below.
            using (DataStream vbStream = mesh.VertexBuffer.Lock(0, mesh.VertexBuffer.Description.SizeInBytes, LockFlags.None))
            {

                PositionNormal[] vbStreamVertices = new PositionNormal[vertsCount];
                // Reads every vertex into a managed array, which moves the stream to its end.
                vbStream.ReadRange(vbStreamVertices, 0, vertsCount);
                for (int i = 0; i < vertsCount; i++)
                {
                    // TransformNormal applies only the matrix's 3×3 part and ignores translation,
                    // and the result is then renormalized. Example: a scale of (2,1,1) turns
                    // (0.6,0.8,0) into (1.2,0.8,0), which normalizes to about (0.832,0.555,0).
                    // Positions are written back as they were read.
                    vbStreamVertices[i].Normal = Vector3.TransformNormal(vbStreamVertices[i].Normal, scaleMatrix);
                    vbStreamVertices[i].Normal.Normalize();
                }
                // Rewinds before writing, because ReadRange left the stream at its end and the
                // write must start over the first vertex.
                vbStream.Position = 0;
                vbStream.WriteRange(vbStreamVertices, 0, vertsCount);
                // Ends the lock so the mesh's buffer holds the rewritten normals for later
                // drawing.
                mesh.VertexBuffer.Unlock();
            }
        }

    }
}
