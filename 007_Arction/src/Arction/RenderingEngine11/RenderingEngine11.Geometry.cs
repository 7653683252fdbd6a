// Geometry helpers of the engine that its files call and no file declares, written from their callers: the line
// builders, the marker shapes and the normals. Most are the engine's own builders (CreateLineStripVertices,
// CreatePatternLineVertices, Path, Line3DSolid, drhna/drhnb, the shape builders drhni..drhnp, CreateCylinder,
// CreatePatterned3DHairLine) under the names and vertex types their callers use.
using System;
using System.Collections.Generic;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using SharpDX;
using SharpDX.Direct3D;

namespace Arction.RenderingEngine11
{
    public partial class RenderingEngine11
    {
        /// <summary>The same vertices as another vertex struct of the same layout (field for field).</summary>
        private static unsafe TTo[] Reinterpret<TFrom, TTo>(TFrom[] source) where TFrom : unmanaged where TTo : unmanaged
        {
            if (source == null)
                return null;
            TTo[] result = new TTo[source.Length * sizeof(TFrom) / sizeof(TTo)];
            if (result.Length > 0)
                fixed (TFrom* from = source)
                fixed (TTo* to = result)
                    System.Buffer.MemoryCopy(from, to, (long)result.Length * sizeof(TTo), (long)source.Length * sizeof(TFrom));
            return result;
        }

        #region Lines

        /// <summary>A line list of the points' segments, one color.</summary>
        private VertexTypePositionColor[] MakeLines(PointFloat[] points, float width, LinePattern linePattern, int patternScale, LineAntialias aa,
            LineJointMitering lineJointMitering, int color)
        {
            VertexTypePositionColor[] vertices = new VertexTypePositionColor[(points.Length - 1) * 2];
            for (int i = 0; i < vertices.Length; i++)
            {
                PointFloat point = points[(i + 1) / 2];
                vertices[i] = new VertexTypePositionColor { X = point.X, Y = point.Y, Color = color };
            }
            return vertices;
        }

        /// <summary>A line list of the points' segments; each vertex carries the values at both ends of its segment.</summary>
        private VertexTypePositionValueLineSegment[] MakeLines(PointFloat[] points, float width, LinePattern linePattern, int patternScale, LineAntialias aa,
            LineJointMitering lineJointMitering, float[] values)
        {
            VertexTypePositionValueLineSegment[] vertices = new VertexTypePositionValueLineSegment[(points.Length - 1) * 2];
            for (int segment = 0; segment + 1 < points.Length; segment++)
            {
                vertices[segment * 2] = new VertexTypePositionValueLineSegment { X = points[segment].X, Y = points[segment].Y, Value = values[segment], ValueNext = values[segment + 1] };
                vertices[segment * 2 + 1] = new VertexTypePositionValueLineSegment { X = points[segment + 1].X, Y = points[segment + 1].Y, Value = values[segment + 1], ValueNext = values[segment + 1] };
            }
            return vertices;
        }

        /// <summary>Dashes of the pattern as triangles, colored per segment start when colors are given.</summary>
        private VertexTypePositionColor[] MakePatternedLines(PointFloat[] points, bool separateLines, float width, LinePattern linePattern, int patternScale,
            LineAntialias aa, int color, int[] colors)
            => Reinterpret<BasicVertexPositionTextureNoDistortion, VertexTypePositionColor>(
                CreatePatternLineVertices(points, separateLines, width, linePattern, patternScale, aa, color, colors));

        /// <summary>Dashes of the pattern as triangles, each vertex with the value interpolated along its segment.</summary>
        private VertexTypePositionValueLineSegment[] MakePatternedLines(PointFloat[] points, bool separateLines, float width, LinePattern linePattern,
            int patternScale, LineAntialias aa, float[] values)
            => ToValueVertices(CreatePatternLineVerticesGradient(points, separateLines, width, linePattern, patternScale, aa, values));

        /// <summary>Mitered wide lines as triangles; separate segments and per-point colors go through the dash builder with a solid pattern.</summary>
        private VertexTypePositionColor[] MakeQuadLines(PointFloat[] points, bool separateLines, float width, LinePattern linePattern, int patternScale,
            LineAntialias aa, int lineColor, LineJointMitering lineJointMitering, bool allowEndJoint, bool forceBeginJoint, int[] colors)
        {
            if (colors == null && !separateLines)
                return Reinterpret<BasicVertexPositionTextureNoDistortion, VertexTypePositionColor>(
                    CreateLineStripVertices(points, width, LinePattern.Solid, patternScale, aa, lineJointMitering, lineColor));
            return MakePatternedLines(points, separateLines, width, LinePattern.Solid, patternScale, aa, lineColor, colors);
        }

        /// <summary>Mitered wide lines as triangles with values (<see cref="Line3DSolid"/>); separate segments go through the dash builder.</summary>
        private VertexTypePositionValueLineSegment[] MakeQuadLines(PointFloat[] points, bool separateLines, float width, LinePattern linePattern, int patternScale,
            LineAntialias aa, LineJointMitering lineJointMitering, bool allowEndJoint, bool forceBeginJoint, float[] values)
        {
            if (separateLines)
                return MakePatternedLines(points, true, width, LinePattern.Solid, patternScale, aa, values);
            TriangleValueD3D[] triangles = Line3DSolid(points, false, width, linePattern, patternScale, aa, lineJointMitering, allowEndJoint, forceBeginJoint, values);
            if (triangles == null)
                return null;
            VertexTypePositionValueLineSegment[] vertices = new VertexTypePositionValueLineSegment[triangles.Length];
            for (int i = 0; i < triangles.Length; i++)
                vertices[i] = new VertexTypePositionValueLineSegment { X = triangles[i].pos.X, Y = triangles[i].pos.Y, Value = triangles[i].value, ValueNext = triangles[i].value };
            return vertices;
        }

        /// <summary>Wide lines with round joints (drhnb), one color.</summary>
        private VertexTypePositionColor[] MakeRoundQuadLines(PointFloat[] points, bool separateLines, float width, int lineColor)
            => Reinterpret<tgkxs, VertexTypePositionColor>(drhnb(points, false, width, lineColor, null));

        /// <summary>Wide lines with round joints (drhna), with values.</summary>
        private VertexTypePositionValueLineSegment[] MakeRoundQuadLines(PointFloat[] points, bool separateLines, float width, float[] values)
        {
            tgkxt[] source = drhna(points, false, width, values);
            VertexTypePositionValueLineSegment[] vertices = new VertexTypePositionValueLineSegment[source.Length];
            for (int i = 0; i < source.Length; i++)
                vertices[i] = new VertexTypePositionValueLineSegment { X = source[i].gbmhd.X, Y = source[i].gbmhd.Y, Value = source[i].gbmhe, ValueNext = source[i].gbmhe };
            return vertices;
        }

        /// <summary>Round-jointed wide segments of the point pairs (or the connected points), colored per pair when colors are given.</summary>
        private VertexTypePositionColor[] MakeRoundQuadLineSegments(PointFloat[] points, bool connected, float width, int lineColor, int[] colors)
        {
            if (connected)
                return MakeRoundQuadLines(points, false, width, lineColor);
            List<tgkxs> vertices = new List<tgkxs>();
            for (int i = 0; i + 1 < points.Length; i += 2)
                vertices.AddRange(drhnb(new[] { points[i], points[i + 1] }, false, width, colors == null ? lineColor : colors[i], null));
            return Reinterpret<tgkxs, VertexTypePositionColor>(vertices.ToArray());
        }

        /// <summary>Wide segments of the point pairs at the given angles (<see cref="Path"/>), colored per point when colors are given.</summary>
        private void MakeSegmentQuadLines(ref VertexTypePositionColor[] vertices, PointFloat[] points, float[] angles, float width, LinePattern linePattern,
            int patternScale, LineAntialias aa, int color, int[] colors)
        {
            TriangleD3D[] triangles = null;
            Path(ref triangles, points, angles, width, linePattern, patternScale, aa, color, colors);
            vertices = Reinterpret<TriangleD3D, VertexTypePositionColor>(triangles);
        }

        private static VertexTypePositionValueLineSegment[] ToValueVertices(BasicVertexPositionColor[] source)
        {
            VertexTypePositionValueLineSegment[] vertices = new VertexTypePositionValueLineSegment[source.Length];
            for (int i = 0; i < source.Length; i++)
                vertices[i] = new VertexTypePositionValueLineSegment { X = source[i].Position.X, Y = source[i].Position.Y, Value = source[i].Color, ValueNext = source[i].Color };
            return vertices;
        }

        /// <summary>A patterned 3D hairline: the dashes of the points as a line list, one color.</summary>
        private void MakePatternedLineStrip(ref DrawDataCommon dd, ref Vector3[] coordsW, int color, LinePattern linePattern, int patternScale, bool separateLines)
            => SetHairLineVertices(dd, CreatePatterned3DHairLine(coordsW, null, separateLines, linePattern, patternScale, color));

        /// <summary>A patterned 3D hairline: the dashes of the points as a line list, one color per point.</summary>
        private void MakePatternedLineStrip(ref DrawDataCommon dd, ref Vector3[] coordsW, int[] colors, LinePattern linePattern, int patternScale, bool separateLines)
            => SetHairLineVertices(dd, CreatePatterned3DHairLine(coordsW, null, separateLines, linePattern, patternScale, colors));

        private static void SetHairLineVertices(DrawDataCommon dd, Vector3ColorInt[] vertices)
        {
            dd.PrimitiveTypeEx = PrimitiveTopology.LineList;
            dd.ColorVertices = vertices;
            dd.VerticesCount = vertices.Length;
            dd.IndicesCount = Vector3ColorInt.Size;
            dd.DrawDataType = DrawDataCommon.DDType.Vector3ColorInt;
            dd.MarkVertexDataDirty();
        }

        /// <summary>
        /// A 3D line segment of the given length as a tube along Z (<see cref="CreateCylinder(float, float, float, int, int, int, int)"/>):
        /// radii of half the widths, the colors at its ends, as a triangle list with normals.
        /// </summary>
        private DrawData Create3DQuadLineVariableWidthVariableColor(float widthStart, float widthEnd, float length, int segments, int textureID, int colorStart, int colorEnd)
        {
            RenderData11 tube = (RenderData11)CreateCylinder(widthStart / 2, widthEnd / 2, length, segments, 1, colorStart, colorEnd);
            DrawDataCommon dd = new DrawDataCommon(this);
            dd.Vertices = new VertexTypePositionNormalColor[tube.rdIndexArray.Length];
            for (int i = 0; i < dd.Vertices.Length; i++)
            {
                VPos1UI1Nor3 vertex = tube.rdVertexArrayPN[tube.rdIndexArray[i]];
                dd.Vertices[i] = new VertexTypePositionNormalColor { Position = vertex.pos, Norm = vertex.nor, Color = vertex.diff };
            }
            tube.Dispose();
            dd.PrimitiveTypeEx = PrimitiveTopology.TriangleList;
            dd.VerticesCount = dd.Vertices.Length;
            dd.IndicesCount = 28;
            dd.DrawDataType = DrawDataCommon.DDType.VertexPositionColorNormalColorTexture_NoTexMapping;
            return dd;
        }

        /// <summary>Turns the segment's vertices (and normals) and moves them to its place.</summary>
        private void SetQuadLineMatrices(ref DrawDataCommon dd, ref Matrix rotation, ref Matrix translation)
        {
            Matrix transform = rotation * translation;
            for (int i = 0; i < dd.Vertices.Length; i++)
            {
                dd.Vertices[i].Position = Vector3.TransformCoordinate(dd.Vertices[i].Position, transform);
                dd.Vertices[i].Norm = Vector3.TransformNormal(dd.Vertices[i].Norm, rotation);
            }
            dd.MarkVertexDataDirty();
        }

        /// <summary>Turns a cylinder of <see cref="drhjf(float, float, float, int, int, int, int)"/> (and its normals) and moves it to its place.</summary>
        internal void drhof(ref tgkww cylinder, ref Matrix rotation, ref Matrix translation)
        {
            RenderData11 data = cylinder as RenderData11;
            if (data == null || data.rdVertexArrayPN == null)
                return;
            Matrix transform = rotation * translation;
            for (int i = 0; i < data.rdVertexArrayPN.Length; i++)
            {
                data.rdVertexArrayPN[i].pos = Vector3.TransformCoordinate(data.rdVertexArrayPN[i].pos, transform);
                data.rdVertexArrayPN[i].nor = Vector3.TransformNormal(data.rdVertexArrayPN[i].nor, rotation);
            }
            data.MarkVertexDataDirty();
        }

        #endregion

        #region Normals and winding

        /// <summary>
        /// Face normals of a non-indexed triangle list (or quad list: four vertices a face), given to each vertex of the
        /// face, pointing the other way when opposite is set.
        /// </summary>
        private static void ComputeFacetNormals<T>(T[] vertices, bool opposite, bool triangleList) where T : tgkxo, tgkxp
        {
            int perFace = triangleList ? 3 : 4;
            for (int first = 0; first + perFace <= vertices.Length; first += perFace)
            {
                Vector3 normal = Vector3.Cross(vertices[first + 1].qfoyr - vertices[first].qfoyr, vertices[first + 2].qfoyr - vertices[first].qfoyr);
                normal.Normalize();
                if (opposite)
                    normal = -normal;
                for (int i = first; i < first + perFace; i++)
                    vertices[i].whvqb = normal;
            }
        }

        private static void CalculateNormals<T>(T[] vertices, bool opposite, bool triangleList) where T : tgkxo, tgkxp => ComputeFacetNormals(vertices, opposite, triangleList);

        private static void UpdateNormalsColors<T>(T[] vertices, bool opposite, bool triangleList) where T : tgkxo, tgkxp => ComputeFacetNormals(vertices, opposite, triangleList);

        private void MakeTriangleVertexNormals<T>(T[] vertices, bool opposite, bool triangleList) where T : tgkxo, tgkxp => ComputeFacetNormals(vertices, opposite, triangleList);

        /// <summary>Readies 3D vertices for the vertex buffer: their face normals.</summary>
        private static void FillVertexBuffer<T>(T[] vertices, bool opposite, bool triangleList) where T : tgkxo, tgkxp => ComputeFacetNormals(vertices, opposite, triangleList);

        private static void InvertNormalsOfArray<T>(ref T[] vertices) where T : tgkxo, tgkxp
        {
            for (int i = 0; i < vertices.Length; i++)
                vertices[i].whvqb = -vertices[i].whvqb;
        }

        /// <summary>Normal of the triangle of the three vertices from first on.</summary>
        private static Vector3 RE2GetVertexNormal(ref VPos1UI1Nor3[] vertices, int first)
        {
            Vector3 normal = Vector3.Cross(vertices[first + 1].pos - vertices[first].pos, vertices[first + 2].pos - vertices[first].pos);
            normal.Normalize();
            return normal;
        }

        /// <summary>
        /// Turns every triangle so that it faces away from the center of all vertices (normals outward when outward is
        /// set), and gives its vertices that normal.
        /// </summary>
        private static void SetPrimitivesClockWise(TriData3D[] vertices, bool outward, bool triangleList)
        {
            if (vertices == null || vertices.Length < 3)
                return;
            Vector3 center = Vector3.Zero;
            foreach (TriData3D vertex in vertices)
                center += vertex.Pos;
            center /= vertices.Length;
            for (int first = 0; first + 3 <= vertices.Length; first += triangleList ? 3 : 1)
            {
                Vector3 normal = Vector3.Cross(vertices[first + 1].Pos - vertices[first].Pos, vertices[first + 2].Pos - vertices[first].Pos);
                if (triangleList && (Vector3.Dot(normal, vertices[first].Pos - center) < 0) == outward)
                {
                    TriData3D swap = vertices[first + 1];
                    vertices[first + 1] = vertices[first + 2];
                    vertices[first + 2] = swap;
                    normal = -normal;
                }
                normal.Normalize();
                vertices[first].Normal = vertices[first + 1].Normal = vertices[first + 2].Normal = normal;
            }
        }

        /// <summary>Reverses the winding of every face (the vertex order) and turns the normals around.</summary>
        private void MakeClockwise<T>(ref T[] vertices) where T : tgkxo, tgkxp
        {
            Array.Reverse(vertices);
            InvertNormalsOfArray(ref vertices);
        }

        private void FlipTextureCoordinates(VertexTypePositionColorNormalColorTexture[] vertices, bool flipU, bool flipV)
        {
            for (int i = 0; i < vertices.Length; i++)
            {
                if (flipU)
                    vertices[i].TexCoord.X = 1f - vertices[i].TexCoord.X;
                if (flipV)
                    vertices[i].TexCoord.Y = 1f - vertices[i].TexCoord.Y;
            }
        }

        /// <summary>Keeps a copy of the vertices as built (the cached or, with auxiliary, the auxiliary vertices).</summary>
        private void FillShadow(ref DrawDataCommon dd, bool auxiliary)
        {
            object copy = dd.Vertices == null ? null : dd.Vertices.Clone();
            if (auxiliary)
                dd.m_AuxiliaryVertices = copy;
            else
                dd.m_CachedVertices = copy;
        }

        /// <summary>Normal of a surface grid point from its neighbours across the columns and rows, of the given length.</summary>
        internal Vector3 drhln(int column, int row, Vector3[][] positions, int cellCountX, int cellCountZ, float normalLength)
        {
            Vector3 alongX = positions[Math.Min(column + 1, cellCountX)][row] - positions[Math.Max(column - 1, 0)][row];
            Vector3 alongZ = positions[column][Math.Min(row + 1, cellCountZ)] - positions[column][Math.Max(row - 1, 0)];
            Vector3 normal = Vector3.Cross(alongZ, alongX);
            normal.Normalize();
            return normal * normalLength;
        }

        #endregion
    }
}
