// Written from its callers (012's 3D polygon builds its triangles as primitive data, sorts them for transparency and
// hit-tests them; 012's 3D rectangle keeps its quad as a View3DRectangle of one of two vertex formats).
using System.Collections.Generic;
using SharpDX;

namespace Arction.Wpf.Charting.Views.View3D
{
    /// <summary>How primitive data's vertices form primitives.</summary>
    internal enum PrimitiveType
    {
        TriangleList,
        LineList
    }

    /// <summary>A coloured vertex (position, ARGB colour).</summary>
    internal struct PrimitiveVertexBuffer
    {
        internal Vector3 position;
        /// <summary>The normal of the vertex's triangle (used to order transparent triangles).</summary>
        internal Vector3 normal;
        internal int color;
    }

    /// <summary>A coloured vertex with a normal.</summary>
    internal struct PrimitiveVertexBufferExtended
    {
        internal Vector3 position;
        internal Vector3 normal;
        internal int color;
    }

    /// <summary>A polygon's triangles.</summary>
    internal class PrimitiveData
    {
        internal PrimitiveType PrimitiveType;
        internal PrimitiveVertexBuffer[] VertexBuffer;
        internal PrimitiveVertexBufferExtended[] VertexBufferExtended;
    }

    /// <summary>Triangle helpers of the 3D polygon.</summary>
    internal static class HelpMethodsForPrimitives
    {
        /// <summary>
        /// Orders the triangles far to near from the origin's view along Z (near first when not back to front), so
        /// transparent triangles blend in order.
        /// </summary>
        internal static void SortTriangles(PrimitiveVertexBuffer[] vertices, bool backToFront)
        {
            if (vertices == null || vertices.Length < 6)
            {
                return;
            }
            int count = vertices.Length / 3;
            List<PrimitiveVertexBuffer[]> triangles = new List<PrimitiveVertexBuffer[]>(count);
            for (int i = 0; i < count; i++)
            {
                triangles.Add(new[] { vertices[3 * i], vertices[3 * i + 1], vertices[3 * i + 2] });
            }
            triangles.Sort((a, b) =>
            {
                float za = a[0].position.Z + a[1].position.Z + a[2].position.Z;
                float zb = b[0].position.Z + b[1].position.Z + b[2].position.Z;
                return backToFront ? zb.CompareTo(za) : za.CompareTo(zb);
            });
            for (int i = 0; i < count; i++)
            {
                vertices[3 * i] = triangles[i][0];
                vertices[3 * i + 1] = triangles[i][1];
                vertices[3 * i + 2] = triangles[i][2];
            }
        }

        /// <summary>Reverses each triangle's winding (its back side becomes its front).</summary>
        internal static void InvertPrimitiveDataArray(PrimitiveVertexBuffer[] vertices)
        {
            if (vertices == null)
            {
                return;
            }
            for (int i = 0; i + 2 < vertices.Length; i += 3)
            {
                PrimitiveVertexBuffer second = vertices[i + 1];
                vertices[i + 1] = vertices[i + 2];
                vertices[i + 2] = second;
            }
        }

        /// <summary>Whether the ray hits the triangle, and the distance to the hit.</summary>
        internal static bool RayTriangleIntersection(ref Ray ray, ref Vector3 a, ref Vector3 b, ref Vector3 c, out float distance)
        {
            return ray.Intersects(ref a, ref b, ref c, out distance);
        }
    }

    /// <summary>Vertex format of a 3D rectangle.</summary>
    internal enum View3DVertexFormat
    {
        Colored,
        Textured
    }

    /// <summary>A textured vertex of a 3D rectangle.</summary>
    internal struct View3DVertexPositionColorTexture
    {
        internal Vector3 position;
        internal Vector3 normal;
        internal int color;
        internal Vector2 texCoord;
    }

    /// <summary>A coloured vertex of a 3D rectangle.</summary>
    internal struct View3DVertexPositionColor
    {
        internal Vector3 position;
        internal Vector3 normal;
        internal int color;
    }

    /// <summary>The quad of a 3D rectangle: textured (m_vertices) or coloured (m_vertices2).</summary>
    internal class View3DRectangle
    {
        internal View3DVertexFormat m_vertexFormat;
        internal View3DVertexPositionColorTexture[] m_vertices;
        internal View3DVertexPositionColor[] m_vertices2;
    }

    /// <summary>Vector helpers of the 3D rectangle.</summary>
    internal static class MathUtils
    {
        internal static bool RayIntersectsTriangle(ref Ray ray, ref Vector3 a, ref Vector3 b, ref Vector3 c, out float distance)
        {
            return ray.Intersects(ref a, ref b, ref c, out distance);
        }

        internal static float DotProduct(Vector3 a, Vector3 b)
        {
            return Vector3.Dot(a, b);
        }

        /// <summary>Each triangle's vertices get the triangle's face normal.</summary>
        internal static void CalculateTexturedNormals(View3DVertexPositionColorTexture[] vertices, bool normalize)
        {
            for (int i = 0; vertices != null && i + 2 < vertices.Length; i += 3)
            {
                Vector3 normal = FaceNormal(vertices[i].position, vertices[i + 1].position, vertices[i + 2].position, normalize);
                vertices[i].normal = normal;
                vertices[i + 1].normal = normal;
                vertices[i + 2].normal = normal;
            }
        }

        internal static void CalculateColoredNormals(View3DVertexPositionColor[] vertices, bool normalize)
        {
            for (int i = 0; vertices != null && i + 2 < vertices.Length; i += 3)
            {
                Vector3 normal = FaceNormal(vertices[i].position, vertices[i + 1].position, vertices[i + 2].position, normalize);
                vertices[i].normal = normal;
                vertices[i + 1].normal = normal;
                vertices[i + 2].normal = normal;
            }
        }

        internal static void FlipNormals(View3DVertexPositionColorTexture[] vertices)
        {
            for (int i = 0; vertices != null && i < vertices.Length; i++)
            {
                vertices[i].normal = -vertices[i].normal;
            }
        }

        internal static void FlipNormals(View3DVertexPositionColor[] vertices)
        {
            for (int i = 0; vertices != null && i < vertices.Length; i++)
            {
                vertices[i].normal = -vertices[i].normal;
            }
        }

        private static Vector3 FaceNormal(Vector3 a, Vector3 b, Vector3 c, bool normalize)
        {
            Vector3 normal = Vector3.Cross(b - a, c - a);
            if (normalize && normal.LengthSquared() > 0f)
            {
                normal.Normalize();
            }
            return normal;
        }
    }

    /// <summary>Texture size helpers of the 3D rectangle.</summary>
    internal static class TextureUtils
    {
        /// <summary>
        /// The share of the smallest power-of-two texture, at least the image's size, that the image covers (texture
        /// coordinate limits).
        /// </summary>
        internal static void GetSmallestPowerOfTwoDimensionsBiggerThan(int width, int height, out float widthLimit, out float heightLimit)
        {
            int textureWidth = 1;
            while (textureWidth < width)
            {
                textureWidth *= 2;
            }
            int textureHeight = 1;
            while (textureHeight < height)
            {
                textureHeight *= 2;
            }
            widthLimit = width > 0 ? (float)width / textureWidth : 1f;
            heightLimit = height > 0 ? (float)height / textureHeight : 1f;
        }
    }
}
