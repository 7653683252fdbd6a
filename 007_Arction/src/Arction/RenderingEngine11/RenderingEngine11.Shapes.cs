// Marker shapes of the engine that its files call and no file declares, written from their callers. The filled
// shapes are the engine's shape builders (drhni: rectangle, drhnk: ellipse, drhnl: cross, drhnm: star, drhnn:
// triangle outline, drhno: triangle inside an outline, drhnp: triangle) under the names and vertex types of their
// callers; the outlined shapes (drawn as line lists) are built here. Angles are in degrees, turned as the builders
// turn them (RotationZ of the negated angle).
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
        #region Filled shapes (triangle lists)

        private TriData[] TriangleWithBorder(PointFloat position, Shape shape, TextureUVBase texture, bool antialiasing, float width, float height,
            float borderWidth, float angle, out Vector2[] borderEdgePoints, int borderColor)
            => Reinterpret<tgkxs, TriData>(drhnn(position, shape, texture, false, width, height, borderWidth, angle, out borderEdgePoints, borderColor));

        /// <summary>A triangle filling the inner edge of its outline.</summary>
        private TriData[] TriangleBody(PointFloat position, int color1, int color2, GradientFillPoint gradientFillPoint, Direction gradientDirection, Vector2[] borderEdgePoints)
            => Reinterpret<tgkxs, TriData>(drhno(position, Shape.EquilateralTriangle, null, false, 0, 0, 0, 0, borderEdgePoints, color1, color2, gradientFillPoint, gradientDirection));

        private TriData[] TriangleBody(PointFloat position, TextureUVBase texture, bool antialiasing, float width, float height, float borderWidth, float angle,
            int color1, int color2, GradientFillPoint gradientFillPoint)
            => Reinterpret<tgkxs, TriData>(drhnp(position, Shape.TriangleIsosceles, texture, false, width, height, borderWidth, angle, color1, color2, gradientFillPoint, Direction.None));

        private TriData[] Triangle(PointFloat position, TextureUVBase texture, bool antialiasing, float width, float height, float borderWidth, float angle,
            int color1, int color2, GradientFillPoint gradientFillPoint, Direction gradientDirection)
            => Reinterpret<tgkxs, TriData>(drhnp(position, Shape.EquilateralTriangle, texture, false, width, height, borderWidth, angle, color1, color2, gradientFillPoint, gradientDirection));

        /// <summary>The outline of an isosceles triangle: the outer size less the inner size, on each side.</summary>
        private TriData[] TriangleIsoscelesWithBorder(PointFloat position, float width, float height, float outerWidth, float outerHeight, float angle,
            int borderColor, out Vector2[] borderEdgePoints)
            => Reinterpret<tgkxs, TriData>(drhnn(position, Shape.TriangleIsosceles, null, false, outerWidth, outerHeight, (outerWidth - width) / 2, angle, out borderEdgePoints, borderColor));

        private TriData[] CrossBody(PointFloat position, float width, float height, float borderWidth, float angle, int color1, int color2, int borderColor,
            GradientFillPoint gradientFillPoint, float bodyThickness)
            => Reinterpret<tgkxs, TriData>(drhnl(position, width, height, borderWidth, angle, color1, color2, borderColor, gradientFillPoint, bodyThickness));

        private TriData[] AzimuthWithBorder(PointFloat position, Shape shape, TextureUVBase texture, bool antialiasing, float width, float height,
            float borderWidth, float angle, out Vector2[] borderEdgePoints, int borderColor)
            => Reinterpret<tgkxs, TriData>(drhnn(position, shape, texture, false, width, height, borderWidth, angle, out borderEdgePoints, borderColor));

        private TriData[] AzimuthBody(PointFloat position, Shape shape, TextureUVBase texture, bool antialiasing, float width, float height, float borderWidth,
            float angle, Vector2[] borderEdgePoints, int color1, int color2, GradientFillPoint gradientFillPoint, Direction gradientDirection)
            => Reinterpret<tgkxs, TriData>(drhno(position, shape, texture, false, width, height, borderWidth, angle, borderEdgePoints, color1, color2, gradientFillPoint, gradientDirection));

        private TriData[] AzimuthBody(PointFloat position, Shape shape, TextureUVBase texture, bool antialiasing, float width, float height, float borderWidth,
            float angle, int color1, int color2, GradientFillPoint gradientFillPoint, Direction gradientDirection)
            => Reinterpret<tgkxs, TriData>(drhnp(position, shape, texture, false, width, height, borderWidth, angle, color1, color2, gradientFillPoint, gradientDirection));

        /// <summary>An arrow pointing up: a triangular head over the upper half and a shaft of a third of the width below it, in color1 (the head) and color2 (the shaft).</summary>
        private TriData[] ArrowBody(PointFloat position, Shape shape, bool antialiasing, float width, float height, float borderWidth, int borderColor, float angle,
            int color1, int color2, GradientFillPoint gradientFillPoint)
        {
            float w = width / 2, h = height / 2, s = width / 6;
            Vector2[] corners = { new Vector2(0, -h), new Vector2(w, 0), new Vector2(-w, 0), new Vector2(-s, 0), new Vector2(s, 0), new Vector2(s, h), new Vector2(-s, 0), new Vector2(s, h), new Vector2(-s, h) };
            TriData[] vertices = new TriData[corners.Length];
            for (int i = 0; i < corners.Length; i++)
            {
                Vector2 point = Turn(position, corners[i], angle);
                vertices[i] = new TriData { X = point.X, Y = point.Y, Color = i < 3 ? color1 : color2 };
            }
            return vertices;
        }

        /// <summary>A bitmap quad centered on the position (the texture coordinates come from the positions), tinted.</summary>
        private BasicVertexPositionTextureNoDistortion[] FillRectangleTextured(PointFloat position, float width, float height, float borderWidth, float angle, int tint)
        {
            Vector2[] corners = QuadCorners(width, height);
            BasicVertexPositionTextureNoDistortion[] vertices = new BasicVertexPositionTextureNoDistortion[6];
            int[] order = { 0, 1, 2, 0, 2, 3 };
            for (int i = 0; i < 6; i++)
            {
                Vector2 point = Turn(position, corners[order[i]], angle);
                vertices[i] = new BasicVertexPositionTextureNoDistortion(point.X, point.Y, tint);
            }
            return vertices;
        }

        /// <summary>
        /// A bitmap quad centered on the position as floats of 20-byte vertices: X, Y, the texture coordinates U, V and the
        /// tint color.
        /// </summary>
        private float[] PrimitiveVerticesCreatePlain(PointFloat position, float width, float height, float borderWidth, float angle, int tint)
        {
            Vector2[] corners = QuadCorners(width, height);
            Vector2[] texture = { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) };
            int[] order = { 0, 1, 2, 0, 2, 3 };
            float[] vertices = new float[6 * 5];
            for (int i = 0; i < 6; i++)
            {
                Vector2 point = Turn(position, corners[order[i]], angle);
                vertices[i * 5] = point.X;
                vertices[i * 5 + 1] = point.Y;
                vertices[i * 5 + 2] = texture[order[i]].X;
                vertices[i * 5 + 3] = texture[order[i]].Y;
                vertices[i * 5 + 4] = BitConverter.ToSingle(BitConverter.GetBytes(tint), 0);
            }
            return vertices;
        }

        private PositionColorVertex[] PrimitiveVerticesForCircle(PointFloat position, TextureUVBase texture, bool antialiasing, float width, float height,
            float borderWidth, float angle, int color1, int color2, GradientFillPoint gradientFillPoint)
            => Reinterpret<tgkxs, PositionColorVertex>(drhnk(position, texture, false, width, height, angle, borderWidth, color1, color2, gradientFillPoint));

        private PositionColorVertex[] TriangulateTriangleBorder(PointFloat position, Shape shape, TextureUVBase texture, bool antialiasing, float width, float height,
            float borderWidth, float angle, out Vector2[] innerPoints, int borderColor)
            => Reinterpret<tgkxs, PositionColorVertex>(drhnn(position, shape, texture, false, width, height, borderWidth, angle, out innerPoints, borderColor));

        private PositionColorVertex[] TriangulateTriangleFill(PointFloat position, Shape shape, TextureUVBase texture, bool antialiasing, float width, float height,
            float borderWidth, float angle, Vector2[] innerPoints, int color1, int color2, GradientFillPoint gradientFillPoint, Direction gradientDirection)
            => Reinterpret<tgkxs, PositionColorVertex>(drhno(position, shape, texture, false, width, height, borderWidth, angle, innerPoints, color1, color2, gradientFillPoint, gradientDirection));

        private PositionColorVertex[] PrimitiveVerticesForTriangle(PointFloat position, TextureUVBase texture, bool antialiasing, float width, float height,
            float borderWidth, float angle, int color1, int color2, GradientFillPoint gradientFillPoint, Direction gradientDirection)
            => Reinterpret<tgkxs, PositionColorVertex>(drhnp(position, Shape.triangle, texture, false, width, height, borderWidth, angle, color1, color2, gradientFillPoint, gradientDirection));

        /// <summary>
        /// The border of a star of the inner size (the outer size less the border on each side): the star builder's quads
        /// outside the spikes' edges, which come before the four spikes (12 vertices) in its output.
        /// </summary>
        private PositionColorVertex[] TriangulateStarBorder(PointFloat position, Shape shape, TextureUVBase texture, bool antialiasing, float width, float height,
            float borderWidth, float angle, out Vector2[] innerPoints, int borderColor)
        {
            innerPoints = null;
            tgkxs[] star = drhnm(position, shape, false, width - 2 * borderWidth, height - 2 * borderWidth, borderWidth, borderColor, angle, borderColor, borderColor, GradientFillPoint.Center);
            Array.Resize(ref star, star.Length - 12);
            return Reinterpret<tgkxs, PositionColorVertex>(star);
        }

        /// <summary>The four spikes of a star, from color1 at the center to color2 at the tips.</summary>
        private PositionColorVertex[] TriangulateStarFill(PointFloat position, Shape shape, TextureUVBase texture, bool antialiasing, float width, float height,
            float borderWidth, float angle, Vector2[] innerPoints, int color1, int color2, GradientFillPoint gradientFillPoint, Direction gradientDirection)
            => Reinterpret<tgkxs, PositionColorVertex>(drhnm(position, shape, false, width, height, 0, color2, angle, color1, color2, gradientFillPoint));

        private PositionColorVertex[] PrimitiveVerticesForStar(PointFloat position, Shape shape, TextureUVBase texture, bool antialiasing, float width, float height,
            float borderWidth, float angle, int color1, int color2, GradientFillPoint gradientFillPoint, Direction gradientDirection)
            => Reinterpret<tgkxs, PositionColorVertex>(drhnm(position, shape, false, width, height, 0, color2, angle, color1, color2, gradientFillPoint));

        private PositionColorVertex[] PrimitiveVerticesForRectangle(PointFloat position, Shape shape, bool antialiasing, float width, float height,
            float borderWidth, int borderColor, float angle, int color1, int color2, GradientFillPoint gradientFillPoint)
            => Reinterpret<tgkxs, PositionColorVertex>(drhni(position, null, false, width, height, borderWidth, angle, color1, borderWidth > 0 ? borderColor : color2, gradientFillPoint, Direction.None));

        /// <summary>
        /// Gradient fill of a 3D bar shape's 2D icon: an ellipse for a centered fill point, otherwise a rectangle, as X, Y
        /// and color vertices.
        /// </summary>
        private ColorFillData[] Get3DBarShapeDrawData(PointFloat center, TextureUVBase texture, bool textureRedirected, float width, float height,
            float borderWidth, float angle, int color1, int color2, GradientFillPoint gradientFillPoint, Direction gradientDirection = Direction.None)
        {
            tgkxs[] vertices = gradientFillPoint == GradientFillPoint.Center
                ? drhnk(center, texture, textureRedirected, width, height, angle, borderWidth, color1, color2, gradientFillPoint)
                : drhni(center, texture, textureRedirected, width, height, borderWidth, angle, color1, color2, gradientFillPoint, gradientDirection);
            return Reinterpret<tgkxs, ColorFillData>(vertices);
        }

        #endregion

        #region Outlined shapes (line lists)

        /// <summary>Props: a horizontal bar with end ticks; the gaps leave out the center of the bar or half of one tick.</summary>
        private static readonly Vector4[] s_hProps = { new Vector4(-0.5f, 0, 0.5f, 0), new Vector4(-0.5f, -0.5f, -0.5f, 0.5f), new Vector4(0.5f, -0.5f, 0.5f, 0.5f) };

        private PositionColorVertex[] PrimitiveVerticesHProps(PointFloat position, Shape shape, float width, float height, float angle, int color)
            => Segments(position, width, height, angle, color, s_hProps);

        private PositionColorVertex[] PrimitiveVerticesHPropsGapCenter(PointFloat position, Shape shape, float width, float height, float angle, int color)
            => Segments(position, width, height, angle, color, new Vector4(-0.5f, 0, -0.1f, 0), new Vector4(0.1f, 0, 0.5f, 0), s_hProps[1], s_hProps[2]);

        private PositionColorVertex[] PrimitiveVerticesVProps(PointFloat position, Shape shape, float width, float height, float angle, int color)
            => Segments(position, width, height, angle, color, new Vector4(0, -0.5f, 0, 0.5f), new Vector4(-0.5f, -0.5f, 0.5f, -0.5f), new Vector4(-0.5f, 0.5f, 0.5f, 0.5f));

        private PositionColorVertex[] PrimitiveVerticesHPropGapUpperLeft(PointFloat position, Shape shape, float width, float height, float angle, int color)
            => Segments(position, width, height, angle, color, s_hProps[0], new Vector4(-0.5f, 0, -0.5f, 0.5f), s_hProps[2]);

        private PositionColorVertex[] PrimitiveVerticesHPropGapUpperRight(PointFloat position, Shape shape, float width, float height, float angle, int color)
            => Segments(position, width, height, angle, color, s_hProps[0], s_hProps[1], new Vector4(0.5f, 0, 0.5f, 0.5f));

        private PositionColorVertex[] PrimitiveVerticesHPropGapLowerRight(PointFloat position, Shape shape, float width, float height, float angle, int color)
            => Segments(position, width, height, angle, color, s_hProps[0], s_hProps[1], new Vector4(0.5f, -0.5f, 0.5f, 0));

        private PositionColorVertex[] PrimitiveVerticesHPropGapLowerLeft(PointFloat position, Shape shape, float width, float height, float angle, int color)
            => Segments(position, width, height, angle, color, s_hProps[0], new Vector4(-0.5f, -0.5f, -0.5f, 0), s_hProps[2]);

        /// <summary>Line list of segments (X1, Y1, X2, Y2 in fractions of the size) turned about the position.</summary>
        private static PositionColorVertex[] Segments(PointFloat position, float width, float height, float angle, int color, params Vector4[] segments)
        {
            PositionColorVertex[] vertices = new PositionColorVertex[segments.Length * 2];
            for (int i = 0; i < vertices.Length; i++)
            {
                Vector4 segment = segments[i / 2];
                Vector2 point = Turn(position, i % 2 == 0 ? new Vector2(segment.X * width, segment.Y * height) : new Vector2(segment.Z * width, segment.W * height), angle);
                vertices[i] = new PositionColorVertex { X = point.X, Y = point.Y, Color = color };
            }
            return vertices;
        }

        private TriData[] Rectangle(PointFloat position, Shape shape, float width, float height, float angle, int color)
            => Outline(position, width, height, angle, color, 0, 0);

        private TriData[] Ellipse(PointFloat position, Shape shape, float width, float height, float angle, int color)
            => Outline(position, width, height, angle, color, 1, 1);

        private TriData[] RoundedRect(PointFloat position, Shape shape, float width, float height, float angle, int color)
            => Outline(position, width, height, angle, color, 0.25f, 0.25f);

        /// <summary>A rectangle whose short sides are half circles.</summary>
        private TriData[] RoundedEllipse(PointFloat position, Shape shape, float width, float height, float angle, int color)
            => Outline(position, width, height, angle, color, 0.5f, 0.5f);

        /// <summary>A rectangle with two opposite corners rounded (teardrop).</summary>
        private TriData[] RoundedHorizontalScrollBar(PointFloat position, Shape shape, float width, float height, float angle, int color)
            => Outline(position, width, height, angle, color, 0.5f, 0);

        /// <summary>A rectangle with three grip lines across its middle.</summary>
        private TriData[] HorizontalScrollBar(PointFloat position, Shape shape, float width, float height, float angle, int color)
            => WithGrip(Outline(position, width, height, angle, color, 0, 0), position, width, height, angle, color, true);

        private TriData[] VerticalScrollBar(PointFloat position, Shape shape, float width, float height, float angle, int color)
            => WithGrip(Outline(position, width, height, angle, color, 0, 0), position, width, height, angle, color, false);

        private static TriData[] WithGrip(TriData[] outline, PointFloat position, float width, float height, float angle, int color, bool horizontal)
        {
            List<TriData> vertices = new List<TriData>(outline);
            for (int i = -1; i <= 1; i++)
            {
                float offset = i * Math.Min(width, height) / 4;
                Vector2 from = horizontal ? new Vector2(offset, -height / 4) : new Vector2(-width / 4, offset);
                Vector2 to = horizontal ? new Vector2(offset, height / 4) : new Vector2(width / 4, offset);
                foreach (Vector2 point in new[] { Turn(position, from, angle), Turn(position, to, angle) })
                    vertices.Add(new TriData { X = point.X, Y = point.Y, Color = color });
            }
            return vertices.ToArray();
        }

        /// <summary>
        /// Line list around a rectangle centered on the position whose corners are rounded by the given fractions of the
        /// shorter side (1: an ellipse), the first for the upper left and lower right corners, the second for the others.
        /// </summary>
        private static TriData[] Outline(PointFloat position, float width, float height, float angle, int color, float roundA, float roundB)
        {
            List<Vector2> points = new List<Vector2>();
            Vector2[] corners = QuadCorners(width, height);
            for (int corner = 0; corner < 4; corner++)
            {
                float round = corner % 2 == 0 ? roundA : roundB;
                if (round <= 0)
                {
                    points.Add(corners[corner]);
                    continue;
                }
                float rx = round >= 1 ? width / 2 : round * Math.Min(width, height);
                float ry = round >= 1 ? height / 2 : round * Math.Min(width, height);
                Vector2 center = corners[corner] - new Vector2(Math.Sign(corners[corner].X) * rx, Math.Sign(corners[corner].Y) * ry);
                // A quarter arc from the side before the corner to the side after it, in 8 steps.
                for (int step = 0; step <= 8; step++)
                {
                    double a = Math.PI + (corner + step / 8.0) * Math.PI / 2;
                    points.Add(center + new Vector2((float)Math.Cos(a) * rx, (float)Math.Sin(a) * ry));
                }
            }
            TriData[] vertices = new TriData[points.Count * 2];
            for (int i = 0; i < points.Count; i++)
            {
                Vector2 from = Turn(position, points[i], angle);
                Vector2 to = Turn(position, points[(i + 1) % points.Count], angle);
                vertices[i * 2] = new TriData { X = from.X, Y = from.Y, Color = color };
                vertices[i * 2 + 1] = new TriData { X = to.X, Y = to.Y, Color = color };
            }
            return vertices;
        }

        /// <summary>Corners of a width x height rectangle centered on the origin: upper left, upper right, lower right, lower left.</summary>
        private static Vector2[] QuadCorners(float width, float height)
        {
            return new[] { new Vector2(-width / 2, -height / 2), new Vector2(width / 2, -height / 2), new Vector2(width / 2, height / 2), new Vector2(-width / 2, height / 2) };
        }

        /// <summary>An offset from the position, turned by the angle in degrees, as the shape builders turn them.</summary>
        private static Vector2 Turn(PointFloat position, Vector2 offset, float angle)
        {
            Vector2 turned = Vector2.TransformCoordinate(offset, Matrix.RotationZ(-angle * (float)Math.PI / 180));
            return new Vector2(position.X + turned.X, position.Y + turned.Y);
        }

        #endregion

        #region Shape data

        /// <summary>Triangles of the points (three a triangle) with one color per point, their order kept or (counterclockwise) turned.</summary>
        private static void FillColoredTriangleListArray(ref TriData[] triangles, PointFloat[] points, ColorRD[] colors, bool clockwise)
        {
            if (triangles == null || triangles.Length != points.Length)
                triangles = new TriData[points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                int corner = i % 3;
                int source = clockwise || corner == 0 || i - corner + 2 >= points.Length ? i : i - corner + 3 - corner;
                triangles[i] = new TriData { X = points[source].X, Y = points[source].Y, Color = colors[source].ToArgb() };
            }
        }

        /// <summary>Puts the vertices on whole pixels vertically (and, with horizontal set, horizontally too) so that bars touch without gaps.</summary>
        private static void SetPixelsCollocateVertically(ref TriDD dd, bool horizontal)
        {
            for (int i = 0; i < dd.arrTri.Length; i++)
            {
                dd.arrTri[i].Y = (float)Math.Round(dd.arrTri[i].Y);
                if (horizontal)
                    dd.arrTri[i].X = (float)Math.Round(dd.arrTri[i].X);
            }
        }

        /// <summary>Moves a marker's vertices by the change of its position.</summary>
        private void PointShapeOnlyPositionChanged(DrawData11 dd, float dx, float dy)
        {
            if (dd == null)
                return;
            for (int i = 0; dd.m_vertices != null && i < dd.m_vertices.Length; i++)
            {
                dd.m_vertices[i].X += dx;
                dd.m_vertices[i].Y += dy;
            }
            for (int i = 0; dd.m_verticesFloat != null && i + 1 < dd.m_verticesFloat.Length; i += 5)
            {
                dd.m_verticesFloat[i] += dx;
                dd.m_verticesFloat[i + 1] += dy;
            }
            dd.MarkVertexDataDirty();
        }

        /// <summary>Indices of the vertices in order (a triangle list indexes each vertex once).</summary>
        private static uint[] GenerateIndexBuffer<T>(T[] vertices, bool use32BitIndices, bool triangleList)
        {
            uint[] indices = new uint[vertices == null ? 0 : vertices.Length];
            for (uint i = 0; i < indices.Length; i++)
                indices[i] = i;
            return indices;
        }

        /// <summary>The rectangle that bounds a 2D draw data's vertices (its points or its fill).</summary>
        private static void DoCalculateBoundsProxy(ref DrawData11 dd, bool includeOffsets)
        {
            IEnumerable<Vector2> points = dd.positionedPoints != null ? Array.ConvertAll(dd.positionedPoints, p => new Vector2(p.X, p.Y))
                : dd.ColorFillData != null ? Array.ConvertAll(dd.ColorFillData, p => new Vector2(p.X, p.Y)) : new Vector2[0];
            Vector2[] corners = new List<Vector2>(points).ToArray();
            dd.Bounds = corners.Length == 0 ? RectangleRD.Empty : CalcRectFromCorners(ref corners);
        }

        #endregion
    }
}
