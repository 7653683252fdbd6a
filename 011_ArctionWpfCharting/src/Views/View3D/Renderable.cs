// Written from its callers (012's walls build their box and grid geometry as renderables of these vertices and hand
// the grid lines to the renderer's Generate).
using System.Collections.Generic;
using Arction.RenderingEngine;
using SharpDX;

namespace Arction.Wpf.Charting.Views.View3D
{
    /// <summary>How a renderable's vertices are drawn.</summary>
    internal enum RenderableMode
    {
        TriangleList,
        LineList
    }

    /// <summary>A vertex of a wall renderable: position, normal and colour (ARGB).</summary>
    internal struct Vertex
    {
        internal Vector3 P;
        internal Vector3 Normal;
        internal int Color;
    }

    /// <summary>Geometry of a wall or its grid.</summary>
    internal class Renderable
    {
        internal RenderableMode Mode;
        internal Vertex[] Data;
    }

    /// <summary>Geometry helpers of the walls.</summary>
    internal static class VectorMath
    {
        /// <summary>Angle in radians between two vectors (0 when either has zero length).</summary>
        internal static double CalcAngle(Vector3 a, Vector3 b)
        {
            double lengths = (double)a.Length() * b.Length();
            if (lengths == 0)
            {
                return 0;
            }
            double cosine = System.Math.Max(-1.0, System.Math.Min(1.0, Vector3.Dot(a, b) / lengths));
            return System.Math.Acos(cosine);
        }

        /// <summary>Sets each triangle's vertices' normal to the triangle's face normal (reversed when asked).</summary>
        internal static void CalculateFaceNormals(Vertex[] vertices, bool reverse)
        {
            if (vertices == null)
            {
                return;
            }
            for (int i = 0; i + 2 < vertices.Length; i += 3)
            {
                Vector3 normal = Vector3.Cross(vertices[i + 1].P - vertices[i].P, vertices[i + 2].P - vertices[i].P);
                if (normal.LengthSquared() > 0f)
                {
                    normal.Normalize();
                }
                if (reverse)
                {
                    normal = -normal;
                }
                vertices[i].Normal = normal;
                vertices[i + 1].Normal = normal;
                vertices[i + 2].Normal = normal;
            }
        }
    }

    /// <summary>
    /// The walls' grid lines as a renderable (012's walls ask their renderer for it by the name Generate; the chart's
    /// engine draws the walls from their own draw data).
    /// </summary>
    internal static class RenderableGeneration
    {
        /// <summary>A line list of the points (pairs) in the line style's colour.</summary>
        internal static Renderable Generate(this IRenderingEngine engine, Vector3[] points, bool lineList, LineStyle lineStyle)
        {
            Renderable renderable = new Renderable();
            renderable.Mode = RenderableMode.LineList;
            int color = lineStyle != null ? lineStyle.m_color.ToArgb() : 0;
            List<Vertex> vertices = new List<Vertex>(points != null ? points.Length : 0);
            if (points != null)
            {
                foreach (Vector3 point in points)
                {
                    vertices.Add(new Vertex { P = point, Color = color });
                }
            }
            renderable.Data = vertices.ToArray();
            return renderable;
        }
    }
}
