using System;
using SharpDX;

namespace Arction.RenderingEngine11
{
    // Per-item jobs the engine runs in parallel loops: cone and cylinder sectors, highlighted copies, surface row
    // scrolling. Each call writes only its own slots.

    /// <summary>Cone around the Y axis: per sector a side triangle to the apex and a base triangle (6 vertices).</summary>
    internal sealed class ConeSectorBuilder
    {
        internal DXVertex3D[] vertices;
        internal int sectorCount;
        internal double stepAngle;
        internal float radius;
        internal float centerX;
        internal float centerZ;
        internal float bottomY;
        internal float topY;
        internal int color;
        /// <summary>Apex at the bottom and base at the top.</summary>
        internal bool reversed;

        internal void BuildSector(int sector)
        {
            float baseY = reversed ? topY : bottomY;
            float apexY = reversed ? bottomY : topY;
            Vector3 p0 = SectorPoint(centerX, centerZ, radius, stepAngle * sector, baseY);
            Vector3 p1 = SectorPoint(centerX, centerZ, radius, stepAngle * (sector + 1), baseY);
            int i = sector * 6;
            Set(vertices, i, new Vector3(centerX, apexY, centerZ), color);
            Set(vertices, i + 1, p1, color);
            Set(vertices, i + 2, p0, color);
            Set(vertices, i + 3, new Vector3(centerX, baseY, centerZ), color);
            Set(vertices, i + 4, p0, color);
            Set(vertices, i + 5, p1, color);
        }

        internal static Vector3 SectorPoint(float centerX, float centerZ, float radius, double angle, float y)
        {
            return new Vector3(centerX + radius * (float)Math.Cos(angle), y, centerZ + radius * (float)Math.Sin(angle));
        }

        internal static void Set(DXVertex3D[] vertices, int index, Vector3 position, int color)
        {
            vertices[index].Vertex = position;
            vertices[index].Color = color;
        }
    }

    /// <summary>Cone with its apex up, placed by a matrix afterwards.</summary>
    internal sealed class TransformedConeSectorBuilder
    {
        internal DXVertex3D[] vertices;
        internal int sectorCount;
        internal double stepAngle;
        internal float radius;
        internal float centerX;
        internal float centerZ;
        internal float bottomY;
        internal float topY;
        internal int color;

        internal void BuildSector(int sector)
        {
            new ConeSectorBuilder
            {
                vertices = vertices, sectorCount = sectorCount, stepAngle = stepAngle, radius = radius, centerX = centerX,
                centerZ = centerZ, bottomY = bottomY, topY = topY, color = color
            }.BuildSector(sector);
        }
    }

    /// <summary>Cylinder around the Y axis: per sector a top triangle, two side triangles and a bottom triangle (12 vertices).</summary>
    internal sealed class CylinderSectorBuilder
    {
        internal DXVertex3D[] vertices;
        internal int sectorCount;
        internal double stepAngle;
        internal float radius;
        internal float centerX;
        internal float centerZ;
        internal float bottomY;
        internal float topY;
        internal int color;

        internal void BuildSector(int sector)
        {
            double a0 = stepAngle * sector, a1 = stepAngle * (sector + 1);
            Vector3 b0 = ConeSectorBuilder.SectorPoint(centerX, centerZ, radius, a0, bottomY);
            Vector3 b1 = ConeSectorBuilder.SectorPoint(centerX, centerZ, radius, a1, bottomY);
            Vector3 t0 = ConeSectorBuilder.SectorPoint(centerX, centerZ, radius, a0, topY);
            Vector3 t1 = ConeSectorBuilder.SectorPoint(centerX, centerZ, radius, a1, topY);
            int i = sector * 12;
            ConeSectorBuilder.Set(vertices, i, new Vector3(centerX, topY, centerZ), color);
            ConeSectorBuilder.Set(vertices, i + 1, t1, color);
            ConeSectorBuilder.Set(vertices, i + 2, t0, color);
            ConeSectorBuilder.Set(vertices, i + 3, t0, color);
            ConeSectorBuilder.Set(vertices, i + 4, t1, color);
            ConeSectorBuilder.Set(vertices, i + 5, b0, color);
            ConeSectorBuilder.Set(vertices, i + 6, b0, color);
            ConeSectorBuilder.Set(vertices, i + 7, t1, color);
            ConeSectorBuilder.Set(vertices, i + 8, b1, color);
            ConeSectorBuilder.Set(vertices, i + 9, new Vector3(centerX, bottomY, centerZ), color);
            ConeSectorBuilder.Set(vertices, i + 10, b0, color);
            ConeSectorBuilder.Set(vertices, i + 11, b1, color);
        }
    }

    /// <summary>Copy of a triangle list whose vertex colors move toward the highlight color by the gradient position.</summary>
    internal sealed class HighlightBuilder
    {
        internal DrawDataGL11 source;
        internal DrawDataGL11 result;
        internal int highlightColor;
        /// <summary>0: source colors, 100: the highlight color.</summary>
        internal double gradientPositionPercents;

        internal void CopyVertex(int index)
        {
            result.m_VertexData[index] = source.m_VertexData[index];
            result.m_VertexData[index].Color = Blend(source.m_VertexData[index].Color);
        }

        internal void CopyVertex3D(int index)
        {
            result.m_VertexData3D[index] = source.m_VertexData3D[index];
            result.m_VertexData3D[index].Color = Blend(source.m_VertexData3D[index].Color);
        }

        private int Blend(int argb)
        {
            double t = Math.Max(0, Math.Min(100, gradientPositionPercents)) / 100.0;
            int blended = 0;
            for (int shift = 0; shift < 32; shift += 8)
            {
                int from = (argb >> shift) & 0xFF, to = (highlightColor >> shift) & 0xFF;
                blended |= ((int)Math.Round(from + (to - from) * t) & 0xFF) << shift;
            }
            return blended;
        }
    }

    /// <summary>
    /// Scrolls an indexed surface grid (one vertex per grid point, row by row) back one row per column: each row takes
    /// the heights of the next, and the last row takes the new heights coordsWY.
    /// </summary>
    internal sealed class SurfaceRowScrollContext
    {
        internal DrawDataLocal drawDataC;
        internal int colCount;
        internal int rowCount;
        internal int newDataCopyCount;
        internal float[] coordsWY;

        internal void ProcessColumn(int column)
        {
            for (int row = 0; row < rowCount - 1; row++)
                SetY(row * colCount + column, GetY((row + 1) * colCount + column));
            SetY((rowCount - 1) * colCount + column, coordsWY[column]);
        }

        private float GetY(int index)
        {
            return drawDataC.verticesEx != null ? drawDataC.verticesEx[index].Position.Y : drawDataC.verticesStd[index].Position.Y;
        }

        private void SetY(int index, float y)
        {
            if (drawDataC.verticesEx != null)
                drawDataC.verticesEx[index].Position.Y = y;
            else
                drawDataC.verticesStd[index].Position.Y = y;
        }
    }
}
