// Hit tests of the engine that its files call and no file declares, written from their callers: the screen-space
// tests run the engine's own line and surface tests (HitTestPatternLine, CheckCollisionPointToSurface,
// CheckCollisionPointToLine) on the draw data's transformed vertices; the 3D tests intersect the pick ray with
// triangles.
using System;
using Arction.RenderingDefinitions;
using SharpDX;

namespace Arction.RenderingEngine11
{
    public partial class RenderingEngine11
    {
        /// <summary>Transformed vertices as plane vertices (X, Y, no color).</summary>
        private static tgkxs[] ToPlaneVertices(VertexTransformed[] vertices)
            => Array.ConvertAll(vertices, v => new tgkxs { ilawj = v.X, ilawk = v.Y });

        private static tgkxs[] ToPlaneVertices(VertexTransformedColored[] vertices) => Reinterpret<VertexTransformedColored, tgkxs>(vertices);

        /// <summary>The point on a segment of the line list (isList) or line strip, at each reference point.</summary>
        private bool isMouseOverTriangleList(VertexTransformed[] vertices, PointFloat[] referencePoints, float x, float y, bool isList)
            => HitTestPatternLine(ToPlaneVertices(vertices), referencePoints, x, y, isList);

        private bool isMouseOverTriangleList(VertexTransformedColored[] vertices, PointFloat[] referencePoints, float x, float y, bool isList)
            => HitTestPatternLine(ToPlaneVertices(vertices), referencePoints, x, y, isList);

        /// <summary>The point within the tolerance of a triangle of the triangle list, at each reference point.</summary>
        private bool triangleStripCheckMouseOver(float x, float y, float tolerance, VertexTransformed[] vertices, PointFloat[] referencePoints)
            => CheckCollisionPointToSurface(x, y, tolerance, ToPlaneVertices(vertices), referencePoints);

        private bool triangleStripCheckMouseOver(float x, float y, float tolerance, VertexTransformedColored[] vertices, PointFloat[] referencePoints)
            => CheckCollisionPointToSurface(x, y, tolerance, ToPlaneVertices(vertices), referencePoints);

        private bool isMouseOverPolylineList(VertexTransformed[] vertices, PointFloat[] referencePoints, float x, float y, float halfWidth)
            => IsMouseOverLinesWithAdjacency(ToPlaneVertices(vertices), referencePoints, x, y, halfWidth);

        private bool isMouseOverPolylineList(VertexTransformedColored[] vertices, PointFloat[] referencePoints, float x, float y, float halfWidth)
            => IsMouseOverLinesWithAdjacency(ToPlaneVertices(vertices), referencePoints, x, y, halfWidth);

        /// <summary>
        /// The point within half the line width of a segment of a line list with adjacency (four vertices a segment: the
        /// neighbour before, the two ends, the neighbour after), at each reference point.
        /// </summary>
        private static bool IsMouseOverLinesWithAdjacency(tgkxs[] vertices, PointFloat[] referencePoints, float x, float y, float halfWidth)
        {
            PointFloat[] offsets = referencePoints == null || referencePoints.Length == 0 ? new PointFloat[1] : referencePoints;
            foreach (PointFloat offset in offsets)
            {
                for (int i = 0; i + 3 < vertices.Length; i += 4)
                {
                    Vector2 a = new Vector2(vertices[i + 1].ilawj + offset.X, vertices[i + 1].ilawk + offset.Y);
                    Vector2 b = new Vector2(vertices[i + 2].ilawj + offset.X, vertices[i + 2].ilawk + offset.Y);
                    Vector2 point = new Vector2(x, y);
                    if (CheckCollisionPointToLine(1f, ref a, ref b, ref point, halfWidth))
                        return true;
                }
            }
            return false;
        }

        /// <summary>Where the ray meets the triangle's plane, and how far that is from the camera.</summary>
        private static void calc3DCollisionInfo(ref Ray ray, ref Vector3 p1, ref Vector3 p2, ref Vector3 p3, ref Vector3 camera, out Vector3 collisionPoint, out float collisionDistance)
        {
            Plane plane = new Plane(p1, p2, p3);
            if (!ray.Intersects(ref plane, out collisionPoint))
                collisionPoint = p1;
            collisionDistance = Vector3.Distance(camera, collisionPoint);
        }

        /// <summary>
        /// The nearest triangle of a surface mesh the ray hits (three indices, or three vertices without indices, a
        /// triangle): its distance along the ray, and the mesh cell it lies in, from the triangle's first index position
        /// (indicesPerRow a row, six a cell). Nothing hit: NaN and -1.
        /// </summary>
        private static void triangleList_CheckIntersectionPoint<T>(T[] vertices, uint[] indices, Ray ray, int indicesPerRow, out int column, out int row, out float distance)
            where T : tgkxo
        {
            column = -1;
            row = -1;
            distance = float.NaN;
            int count = indices != null ? indices.Length : vertices.Length;
            for (int i = 0; i + 2 < count; i += 3)
            {
                Vector3 p1 = vertices[indices != null ? indices[i] : i].qfoyr;
                Vector3 p2 = vertices[indices != null ? indices[i + 1] : i + 1].qfoyr;
                Vector3 p3 = vertices[indices != null ? indices[i + 2] : i + 2].qfoyr;
                float hit;
                if (ray.Intersects(ref p1, ref p2, ref p3, out hit) && (float.IsNaN(distance) || hit < distance))
                {
                    distance = hit;
                    row = indicesPerRow > 0 ? i / indicesPerRow : 0;
                    column = indicesPerRow > 0 ? i % indicesPerRow / 6 : i / 6;
                }
            }
        }
    }
}
