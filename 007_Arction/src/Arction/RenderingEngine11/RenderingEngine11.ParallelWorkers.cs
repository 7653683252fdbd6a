/*
 * Holds per-index worker bodies for the engine's parallel loops. Each class receives its inputs
 * and output arrays through fields set before the loop, and each method handles one index, such as
 * a line segment, vertex, grid row, series, triangle or face. Most bodies write only output slots
 * derived from their own index, so the indices can run in any order. Cylinder builders turn point
 * pairs into oriented cylinder meshes, fillers copy points and colors into vertex arrays, and
 * surface builders add grid indices and normals. Hit testers share a Hit flag and end the loop
 * through ParallelLoopState, while the ray picker guards its nearest hit with a SpinLock.
 */
using Arction.DirectXInit;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using SharpDX;
using System;
using System.ComponentModel.Composition;
using System.Threading;
using System.Threading.Tasks;

namespace Arction.RenderingEngine11
{
    public partial class RenderingEngine11 : RenderingEngineBase, Arction.RenderingDefinitions.IDebugRE
    {
        private sealed partial class fjtpo
        {
            /// <summary>
            /// Segment index reads points 2·index and 2·index+1 from deiuu and stores one result in
            /// deiuv[index], so deiuu holds twice as many entries as there are segments. drhjf gets
            /// cnfqm twice, then the segment length, then deiuw.sappq in the position where the
            /// other builders pass SideCount, then 1, then cnfqn twice.
            /// </summary>
            internal void CreateSegmentCylinder(int index)
            {
                Vector3 start = deiuu[index * 2].Position;
                Vector3 direction = deiuu[index * 2 + 1].Position - deiuu[index * 2].Position;
                tgkww cylinder = (tgkww)deiuw.sappr.cnfql.drhjf(deiuw.sappr.cnfqm, deiuw.sappr.cnfqm, direction.Length(), deiuw.sappq, 1, deiuw.sappr.cnfqn, deiuw.sappr.cnfqn);
                // The translation goes to the segment midpoint. Start (0,0,0) and end (2,0,0) give
                // direction (2,0,0), length 2 and midpoint (1,0,0).
                Matrix translation = Matrix.Translation(start + direction / 2f);
                // Only a normalized copy feeds the angles; direction itself keeps its full length.
                Vector3 unit = direction;
                unit.Normalize();
                // Yaw comes from the X and Z parts, and pitch comes from the Y part plus a quarter
                // turn. For (0,0,1), yaw = atan2(0,1) = 0 and pitch = acos(0) + π/2 = π. For
                // (0,1,0), yaw = atan2(0,0) = 0 and pitch = π/2.
                float yaw = (float)Math.Atan2(unit.X, unit.Z);
                float pitch = (float)(Math.Acos(unit.Y) + Math.PI / 2);
                Matrix rotation = Matrix.RotationYawPitchRoll(yaw, pitch, 0f);
                // drhof receives the cylinder, the rotation and the translation by reference, and
                // the result is stored in the segment's own slot.
                deiuw.sappr.cnfql.drhof(ref cylinder, ref rotation, ref translation);
                deiuv[index] = cylinder;
            }
        }

        private sealed partial class CylinderSettings
        {
            /// <summary>
            /// Shared by the point-based and vertex-based builders. SideCount goes to drhjf, and
            /// Context supplies the points (cnfqk), the owner of drhjf and drhof (cnfql), and the
            /// values passed where the colored builder passes Radius (cnfqm) and its colors
            /// (cnfqn).
            /// </summary>
            public int SideCount;
            public fjtpl Context;
        }

        private sealed class PointCylinderBuilder
        {
            public DrawData[] Results;
            public CylinderSettings Settings;

            internal void CreateCylinder(int index)
            {
                // Same construction as CreateSegmentCylinder, but the point pair comes from
                // Settings.Context.cnfqk and the side count comes from Settings.
                int pointIndex = index * 2;
                Vector3 start = Settings.Context.cnfqk[pointIndex];
                Vector3 direction = Settings.Context.cnfqk[pointIndex + 1] - start;
                tgkww cylinder = (tgkww)Settings.Context.cnfql.drhjf(Settings.Context.cnfqm, Settings.Context.cnfqm, direction.Length(), Settings.SideCount, 1, Settings.Context.cnfqn, Settings.Context.cnfqn);
                Matrix translation = Matrix.Translation(start + direction / 2f);
                // direction is normalized in place here. That only works because its length and
                // the midpoint translation were already taken on the lines above. Moving this line
                // up would give every cylinder length 1 and a midpoint at start plus half a unit
                // vector.
                direction.Normalize();
                float yaw = (float)Math.Atan2(direction.X, direction.Z);
                float pitch = (float)(Math.Acos(direction.Y) + Math.PI / 2);
                Matrix rotation = Matrix.RotationYawPitchRoll(yaw, pitch, 0f);
                Settings.Context.cnfql.drhof(ref cylinder, ref rotation, ref translation);
                Results[index] = cylinder;
            }
        }

        private sealed class VertexCylinderBuilder
        {
            public Vector3ColorInt[] Vertices;
            public DrawData[] Results;
            public CylinderSettings Settings;

            internal void CreateCylinder(int index)
            {
                // Positions come from a Vector3ColorInt array instead of Settings.Context.cnfqk.
                // The colors stored in Vertices are not used by this builder.
                Vector3 start = Vertices[index * 2].Position;
                Vector3 direction = Vertices[index * 2 + 1].Position - Vertices[index * 2].Position;
                tgkww cylinder = (tgkww)Settings.Context.cnfql.drhjf(Settings.Context.cnfqm, Settings.Context.cnfqm, direction.Length(), Settings.SideCount, 1, Settings.Context.cnfqn, Settings.Context.cnfqn);
                Matrix translation = Matrix.Translation(start + direction / 2f);
                Vector3 unit = direction;
                unit.Normalize();
                float yaw = (float)Math.Atan2(unit.X, unit.Z);
                float pitch = (float)(Math.Acos(unit.Y) + Math.PI / 2);
                Matrix rotation = Matrix.RotationYawPitchRoll(yaw, pitch, 0f);
                Settings.Context.cnfql.drhof(ref cylinder, ref rotation, ref translation);
                Results[index] = cylinder;
            }
        }

        /// <summary>
        /// Bundles the raw line input shared by ColoredVertexFiller and ColoredCylinderBuilder.
        /// Positions and Colors are indexed together, one color per position.
        /// </summary>
        private sealed class ColoredLineSource
        {
            public Vector3[] Positions;
            public ColorRD[] Colors;
            public RenderingEngine11 Engine;
            public float Radius;
        }

        private sealed class ColoredVertexFiller
        {
            public Vector3ColorInt[] Vertices;
            public ColoredLineSource Source;

            /// <summary>
            /// Copies one position and packs its ColorRD into an int with ToArgb. Positions and
            /// Colors therefore need an entry for every index the loop covers.
            /// </summary>
            internal void FillVertex(int index)
            {
                Vertices[index].Position = Source.Positions[index];
                Vertices[index].Color = Source.Colors[index].ToArgb();
            }
        }

        private sealed class ColoredCylinderBuilder
        {
            public int SideCount;
            public Vector3ColorInt[] Vertices;
            public DrawData[] Results;
            public ColoredLineSource Source;

            /// <summary>
            /// Unlike the other builders, passes the start and end vertex colors in the two color
            /// positions of drhjf, where the others pass cnfqn twice. Radius and the owner of drhjf
            /// and drhof come from Source.
            /// </summary>
            internal void CreateCylinder(int index)
            {
                Vector3 start = Vertices[index * 2].Position;
                Vector3 direction = Vertices[index * 2 + 1].Position - Vertices[index * 2].Position;
                int startColor = Vertices[index * 2].Color;
                int endColor = Vertices[index * 2 + 1].Color;
                tgkww cylinder = (tgkww)Source.Engine.drhjf(Source.Radius, Source.Radius, direction.Length(), SideCount, 1, startColor, endColor);
                Matrix translation = Matrix.Translation(start + direction / 2f);
                Vector3 unit = direction;
                unit.Normalize();
                float yaw = (float)Math.Atan2(unit.X, unit.Z);
                float pitch = (float)(Math.Acos(unit.Y) + Math.PI / 2);
                Matrix rotation = Matrix.RotationYawPitchRoll(yaw, pitch, 0f);
                Source.Engine.drhof(ref cylinder, ref rotation, ref translation);
                Results[index] = cylinder;
            }
        }

        private sealed class ScreenColoredPointFiller
        {
            public PointFloat[] Points;
            public ColorRD[] Colors;
            public tgkxs[] Vertices;

            /// <summary>
            /// Writes X into ilawj, Y into ilawk and the ARGB-packed color into ilawl, all at the
            /// same index.
            /// </summary>
            internal void FillVertex(int index)
            {
                Vertices[index].ilawj = Points[index].X;
                Vertices[index].ilawk = Points[index].Y;
                Vertices[index].ilawl = Colors[index].ToArgb();
            }
        }

        private sealed class UniformColorPointFiller
        {
            public Vector3ColorInt[] Vertices;
            public int Color;
            public PointFloat3DWithIndex[] Points;

            /// <summary>
            /// One Color is shared by all vertices; only the positions vary per index.
            /// </summary>
            internal void FillVertex(int index)
            {
                Vertices[index].Color = Color;
                Vertices[index].Position.X = Points[index].X;
                Vertices[index].Position.Y = Points[index].Y;
                Vertices[index].Position.Z = Points[index].Z;
            }
        }

        private sealed class ColoredPointFiller
        {
            public Vector3ColorInt[] Vertices;
            public ColorRD[] Colors;
            public PointFloat3DWithIndex[] Points;

            /// <summary>
            /// Same as UniformColorPointFiller, but each index gets its own ColorRD, converted by
            /// ToArgb.
            /// </summary>
            internal void FillVertex(int index)
            {
                Vertices[index].Color = Colors[index].ToArgb();
                Vertices[index].Position.X = Points[index].X;
                Vertices[index].Position.Y = Points[index].Y;
                Vertices[index].Position.Z = Points[index].Z;
            }
        }

        private sealed class PointShapeFiller
        {
            public int[] Colors;
            public tgkww Data;
            public PointShapeData ShapeData;
            public Vector3[] Positions;

            internal void FillVertex(int index)
            {
                // Per-vertex colors are optional. A null Colors array, or an index past its end,
                // falls back to ShapeData.color1. With Colors of length 2, vertices 0 and 1 get
                // their own colors and vertex 3 gets color1.
                if (Colors != null && index < Colors.Length)
                {
                    Data.xaacf[index].Color = Colors[index];
                }
                else
                {
                    Data.xaacf[index].Color = ShapeData.color1;
                }
                Data.xaacf[index].Position.X = Positions[index].X;
                Data.xaacf[index].Position.Y = Positions[index].Y;
                Data.xaacf[index].Position.Z = Positions[index].Z;
            }
        }

        private sealed class PositionUpdater
        {
            public PointFloat3DWithIndex[] Points;
            public tgkww Data;

            /// <summary>
            /// Updates only the X, Y and Z parts of xaacm[index] and leaves any other data in that
            /// element as it was. Points and xaacm share the same index.
            /// </summary>
            internal void UpdatePosition(int index)
            {
                Data.xaacm[index].X = Points[index].X;
                Data.xaacm[index].Y = Points[index].Y;
                Data.xaacm[index].Z = Points[index].Z;
            }
        }

        private sealed class DoublePointFiller
        {
            public tgkww Data;
            public PointDouble3D[] Points;
            public int Color;

            /// <summary>
            /// Doubles are cast to float, so coordinates keep only float precision of about seven
            /// significant digits; for example, 16777217 becomes 16777216.
            /// </summary>
            internal void FillVertex(int index)
            {
                Data.xaacg[index].iidqs.X = (float)Points[index].X;
                Data.xaacg[index].iidqs.Y = (float)Points[index].Y;
                Data.xaacg[index].iidqs.Z = (float)Points[index].Z;
                Data.xaacg[index].iidqu = Color;
            }
        }

        private sealed class TriangleFiller
        {
            public tgkxs[] Vertices;
            public PointFloat[] Points;
            public int Color;

            /// <summary>
            /// Triangle t fills vertex slots 3t, 3t+1 and 3t+2 from the matching points, all with
            /// the one Color.
            /// </summary>
            internal void FillTriangle(int triangle)
            {
                int first = triangle * 3;
                SetVertex(first, first);
                SetVertex(first + 1, first + 1);
                SetVertex(first + 2, first + 2);
            }

            /// <summary>
            /// Swaps the last two corners, which reverses the winding order. For triangle 2, vertex
            /// slots 6, 7 and 8 take points 6, 8 and 7.
            /// </summary>
            internal void FillTriangleReversed(int triangle)
            {
                int first = triangle * 3;
                SetVertex(first, first);
                SetVertex(first + 1, first + 2);
                SetVertex(first + 2, first + 1);
            }

            private void SetVertex(int vertexIndex, int pointIndex)
            {
                Vertices[vertexIndex].ilawj = Points[pointIndex].X;
                Vertices[vertexIndex].ilawk = Points[pointIndex].Y;
                Vertices[vertexIndex].ilawl = Color;
            }
        }

        private sealed class ScreenUniformColorPointFiller
        {
            public tgkww Data;
            public PointFloat[] Points;
            public int Color;

            /// <summary>
            /// Writes straight into Data.xaacd rather than a separate array, with one Color for
            /// every point.
            /// </summary>
            internal void FillVertex(int index)
            {
                Data.xaacd[index].ilawj = Points[index].X;
                Data.xaacd[index].ilawk = Points[index].Y;
                Data.xaacd[index].ilawl = Color;
            }
        }

        private sealed class NormalVertexFiller
        {
            public tgkww Data;
            public PointFloat3DNormal[] FirstPoints;
            public int SecondOffset;
            public PointFloat3DNormal[] SecondPoints;

            /// <summary>
            /// FirstPoints land at the start of xaacg, and SecondPoints land from SecondOffset on.
            /// With SecondOffset 100, SecondPoints[5] goes to slot 105. The two ranges must not
            /// overlap, or one pass overwrites the other.
            /// </summary>
            internal void FillFirst(int index)
            {
                SetVertex(index, FirstPoints[index]);
            }

            internal void FillSecond(int index)
            {
                SetVertex(SecondOffset + index, SecondPoints[index]);
            }

            /// <summary>
            /// Copies the position into iidqs, the NX, NY and NZ components into iidqt, and the
            /// point's color into iidqu.
            /// </summary>
            private void SetVertex(int target, PointFloat3DNormal point)
            {
                Data.xaacg[target].iidqs.X = point.X;
                Data.xaacg[target].iidqs.Y = point.Y;
                Data.xaacg[target].iidqs.Z = point.Z;
                Data.xaacg[target].iidqt.X = point.NX;
                Data.xaacg[target].iidqt.Y = point.NY;
                Data.xaacg[target].iidqt.Z = point.NZ;
                Data.xaacg[target].iidqu = point.Color;
            }
        }

        private sealed class RowScroller
        {
            public int RowLength;
            public tgkww Data;
            public int NewValueCount;
            public float[] NewValues;

            /// <summary>
            /// Scrolls one row left by one column. Each column takes the Y and the second field
            /// from the column to its right, dropping column 0, and then the last column gets
            /// NewValues[row]. With RowLength 4 and Ys a, b, c, d plus new value e, the row becomes
            /// b, c, d, e. X and Z are not moved, so values slide past fixed positions. Each row
            /// touches only rowStart to rowStart+RowLength-1.
            /// </summary>
            internal void ShiftRow(int row)
            {
                int rowStart = row * RowLength;
                for (int column = 1; column < RowLength; column++)
                {
                    int index = rowStart + column;
                    // The vertex array is chosen by whether xaacg is null; xaacc is used
                    // otherwise.
                    if (Data.xaacg != null)
                    {
                        Data.xaacg[index - 1].iidqs.Y = Data.xaacg[index].iidqs.Y;
                        Data.xaacg[index - 1].iidqt = Data.xaacg[index].iidqt;
                    }
                    else
                    {
                        Data.xaacc[index - 1].hwoih.Y = Data.xaacc[index].hwoih.Y;
                        Data.xaacc[index - 1].hwoii = Data.xaacc[index].hwoii;
                    }
                }
                // Rows at or past NewValueCount get no new value. Their last column keeps its old
                // Y and ends up equal to the column before it.
                if (row < NewValueCount)
                {
                    int last = rowStart + RowLength - 1;
                    if (Data.xaacg != null)
                    {
                        Data.xaacg[last].iidqs.Y = NewValues[row];
                    }
                    else
                    {
                        Data.xaacc[last].hwoih.Y = NewValues[row];
                    }
                }
            }
        }

        private sealed class SurfaceGridBuilder
        {
            /// <summary>
            /// CellCountX and CellCountZ count cells, while ColumnCount is the vertex stride of one
            /// grid row. Indices reach column + 1 and row + 1, so ColumnCount has to exceed
            /// CellCountX, and a vertex row must exist past CellCountZ.
            /// </summary>
            public int CellCountX;
            public int CellCountZ;
            public uint[] Indices;
            public int ColumnCount;
            public tgkww Data;
            public float[,] Values;
            public Vector3[][] Positions;
            public bool ComputeNormals;
            public RenderingEngine11 Engine;
            public float NormalLength;
            public bool IndicesReady;
            public bool UseColors;

            /// <summary>
            /// Writes six indices, forming two triangles, for the cell whose first vertex is
            /// (column, row). Vertices in the last column or row have no cell and are skipped. With
            /// ColumnCount 4 and CellCountX 3, column 1 and row 2 give first = (1 + 2·3)·6 = 42 and
            /// the triangles (9, 10, 13) and (13, 10, 14).
            /// </summary>
            internal void FillCellIndices(int column, int row)
            {
                if (column < CellCountX && row < CellCountZ)
                {
                    int first = (column + row * CellCountX) * 6;
                    Indices[first] = (uint)(row * ColumnCount + column);
                    Indices[first + 1] = (uint)(row * ColumnCount + column + 1);
                    Indices[first + 2] = (uint)((row + 1) * ColumnCount + column);
                    Indices[first + 3] = Indices[first + 2];
                    Indices[first + 4] = Indices[first + 1];
                    Indices[first + 5] = Indices[first + 2] + 1u;
                }
            }

            /// <summary>
            /// Fills one vertex row. Values is indexed [column, row] and Positions [column][row],
            /// while the vertex index is column + row·ColumnCount. Normals come from drhln over the
            /// whole Positions grid.
            /// </summary>
            internal void FillValueRow(int row)
            {
                for (int column = 0; column < ColumnCount; column++)
                {
                    int index = column + row * ColumnCount;
                    Data.xaach[index].hppba = Values[column, row];
                    Data.xaach[index].hppay = Positions[column][row];
                    if (ComputeNormals)
                    {
                        Data.xaach[index].hppaz = Engine.drhln(column, row, Positions, CellCountX, CellCountZ, NormalLength);
                    }
                    // Index filling rides along with vertex filling. Each cell's six slots depend
                    // only on its own column and row, so rows never write the same index slots.
                    if (!IndicesReady)
                    {
                        FillCellIndices(column, row);
                    }
                }
            }
        }

        private sealed class SurfaceColorRowBuilder
        {
            public int[] Colors;
            public SurfaceGridBuilder Grid;

            /// <summary>
            /// Same row walk as FillValueRow, but into xaacg, and Colors is indexed by the vertex
            /// index rather than by [column, row]. Colors, normals and indices are each written
            /// only when the matching Grid flag asks for them.
            /// </summary>
            internal void FillRow(int row)
            {
                for (int column = 0; column < Grid.ColumnCount; column++)
                {
                    int index = column + row * Grid.ColumnCount;
                    Grid.Data.xaacg[index].iidqs = Grid.Positions[column][row];
                    if (Grid.UseColors)
                    {
                        Grid.Data.xaacg[index].iidqu = Colors[index];
                    }
                    if (Grid.ComputeNormals)
                    {
                        Grid.Data.xaacg[index].iidqt = Grid.Engine.drhln(column, row, Grid.Positions, Grid.CellCountX, Grid.CellCountZ, Grid.NormalLength);
                    }
                    if (!Grid.IndicesReady)
                    {
                        Grid.FillCellIndices(column, row);
                    }
                }
            }
        }

        /// <summary>
        /// Target is a raw pointer, so the memory behind it has to stay valid and unmoved for the
        /// whole loop.
        /// </summary>
        private sealed unsafe class MultiSeriesFiller
        {
            public double[][,] PointData;
            public MultiSeriesCommonProperties Properties;
            public float[][][] FloatData;
            public double[][][,] SampledData;
            public float* Target;

            /// <summary>
            /// Each series takes the first non-null source in this order: PointData, then
            /// FloatData, then SampledData. A series with all three null writes nothing. The start
            /// offset in floats is VbStartIndex[series], doubled for the two double-based sources;
            /// VbStartIndex 10 gives Target + 20 for those and Target + 10 for FloatData.
            /// </summary>
            internal void FillSeries(int series)
            {
                if (PointData[series] != null)
                {
                    RenderingEngine11.drhmd(PointData[series], Properties, series, Target + Properties.VbStartIndex[series] * 2);
                }
                else if (FloatData[series] != null)
                {
                    RenderingEngine11.drhmf(FloatData[series], Properties, series, Target + Properties.VbStartIndex[series]);
                }
                else if (SampledData[series] != null)
                {
                    RenderingEngine11.drhme(SampledData[series], Properties, series, Target + Properties.VbStartIndex[series] * 2);
                }
            }
        }

        private sealed class ShapeCornerHitTester
        {
            public PointFloat[] Offsets;
            public tgkxv[] Shape;
            public Vector3 Corner1;
            public Vector3 Corner2;
            public Vector3 Corner3;
            public Vector3 Corner4;
            public bool Hit;
            public int VertexCount;

            /// <summary>
            /// Moves every triangle of Shape by Offsets[index] in X and Y and reports a hit when
            /// any of the four corners lies inside one of them. Hit is only ever set to true, so
            /// other indices cannot clear it. Stop asks the loop to start no further iterations.
            /// </summary>
            internal void TestShapeAtOffset(int index, ParallelLoopState loopState)
            {
                PointFloat offset = Offsets[index];
                // Only X and Y are set below, so Z stays 0 and the test is in the XY plane.
                Vector3 v0 = Vector3.Zero;
                Vector3 v1 = Vector3.Zero;
                Vector3 v2 = Vector3.Zero;
                for (int vertex = 0; vertex < VertexCount; vertex += 3)
                {
                    v0.X = Shape[vertex].lnrwi + offset.X;
                    v0.Y = Shape[vertex].lnrwj + offset.Y;
                    v1.X = Shape[vertex + 1].lnrwi + offset.X;
                    v1.Y = Shape[vertex + 1].lnrwj + offset.Y;
                    v2.X = Shape[vertex + 2].lnrwi + offset.X;
                    v2.Y = Shape[vertex + 2].lnrwj + offset.Y;
                    if (CheckIfPointIsInsideTriangle(v0, v1, v2, Corner1)
                        || CheckIfPointIsInsideTriangle(v0, v1, v2, Corner2)
                        || CheckIfPointIsInsideTriangle(v0, v1, v2, Corner3)
                        || CheckIfPointIsInsideTriangle(v0, v1, v2, Corner4))
                    {
                        Hit = true;
                        loopState.Stop();
                    }
                }
            }
        }

        private sealed class ScreenTriangleHitTester
        {
            public tgkxs[] Vertices;
            public Vector3 Point;
            public float Tolerance;
            public bool Hit;
            public PointFloat[] Offsets;
            public int VertexCount;

            /// <summary>
            /// Triangle t uses vertex slots 3t to 3t+2 with Z at 0, so the test is in screen XY,
            /// and Tolerance is passed on to the check.
            /// </summary>
            internal void TestTriangle(int triangle, ParallelLoopState loopState)
            {
                int first = triangle * 3;
                Vector3 v0 = new Vector3(Vertices[first].ilawj, Vertices[first].ilawk, 0f);
                Vector3 v1 = new Vector3(Vertices[first + 1].ilawj, Vertices[first + 1].ilawk, 0f);
                Vector3 v2 = new Vector3(Vertices[first + 2].ilawj, Vertices[first + 2].ilawk, 0f);
                if (CheckIfPointIsInsideTriangle(v0, v1, v2, Point, Tolerance))
                {
                    Hit = true;
                    loopState.Stop();
                }
            }

            /// <summary>
            /// Uses Break rather than Stop, so iterations with lower indices than this one may
            /// still run after a hit.
            /// </summary>
            internal void TestShapeAtOffset(int index, ParallelLoopState loopState)
            {
                PointFloat offset = Offsets[index];
                for (int vertex = 0; vertex < VertexCount; vertex += 3)
                {
                    Vector3 v0 = new Vector3(Vertices[vertex].ilawj + offset.X, Vertices[vertex].ilawk + offset.Y, 0f);
                    Vector3 v1 = new Vector3(Vertices[vertex + 1].ilawj + offset.X, Vertices[vertex + 1].ilawk + offset.Y, 0f);
                    Vector3 v2 = new Vector3(Vertices[vertex + 2].ilawj + offset.X, Vertices[vertex + 2].ilawk + offset.Y, 0f);
                    if (CheckIfPointIsInsideTriangle(v0, v1, v2, Point, Tolerance))
                    {
                        Hit = true;
                        loopState.Break();
                    }
                }
            }
        }

        private sealed class RectangleTriangleHitTester
        {
            public tgkxt[] Vertices;
            public Vector3 Corner1;
            public Vector3 Corner2;
            public Vector3 Corner3;
            public Vector3 Corner4;
            public bool Hit;
            public PointFloat[] Offsets;
            public int VertexCount;

            /// <summary>
            /// Tests whether any of Corner1 to Corner4 lies inside the triangle built from the X
            /// and Y of gbmhd.
            /// </summary>
            internal void TestTriangle(int triangle, ParallelLoopState loopState)
            {
                int first = triangle * 3;
                Vector3 v0 = new Vector3(Vertices[first].gbmhd.X, Vertices[first].gbmhd.Y, 0f);
                Vector3 v1 = new Vector3(Vertices[first + 1].gbmhd.X, Vertices[first + 1].gbmhd.Y, 0f);
                Vector3 v2 = new Vector3(Vertices[first + 2].gbmhd.X, Vertices[first + 2].gbmhd.Y, 0f);
                if (ContainsAnyCorner(v0, v1, v2))
                {
                    Hit = true;
                    loopState.Stop();
                }
            }

            /// <summary>
            /// Walks VertexCount / 3 whole triangles. With VertexCount 10 it tests 3 triangles and
            /// ignores the last vertex. Because Hit is shared, the check after the loop also stops
            /// the loop when another index already set it.
            /// </summary>
            internal void TestShapeAtOffset(int index, ParallelLoopState loopState)
            {
                PointFloat offset = Offsets[index];
                for (int triangle = 0; triangle < VertexCount / 3; triangle++)
                {
                    int first = triangle * 3;
                    Vector3 v0 = new Vector3(Vertices[first].gbmhd.X + offset.X, Vertices[first].gbmhd.Y + offset.Y, 0f);
                    Vector3 v1 = new Vector3(Vertices[first + 1].gbmhd.X + offset.X, Vertices[first + 1].gbmhd.Y + offset.Y, 0f);
                    Vector3 v2 = new Vector3(Vertices[first + 2].gbmhd.X + offset.X, Vertices[first + 2].gbmhd.Y + offset.Y, 0f);
                    if (ContainsAnyCorner(v0, v1, v2))
                    {
                        Hit = true;
                        break;
                    }
                }
                if (Hit)
                {
                    loopState.Stop();
                }
            }

            private bool ContainsAnyCorner(Vector3 v0, Vector3 v1, Vector3 v2)
            {
                return CheckIfPointIsInsideTriangle(v0, v1, v2, Corner1)
                    || CheckIfPointIsInsideTriangle(v0, v1, v2, Corner2)
                    || CheckIfPointIsInsideTriangle(v0, v1, v2, Corner3)
                    || CheckIfPointIsInsideTriangle(v0, v1, v2, Corner4);
            }
        }

        private sealed class FaceNormalCalculator
        {
            public bool Triangles;
            public tgkxw[] Vertices;
            public float NormalLength;

            /// <summary>
            /// Faces are stored flat, and Triangles picks a stride of 3, otherwise 4, so face 2
            /// starts at vertex 6 or 8. The normal comes from the first three corners and is copied
            /// to every corner of the face. The negative scale gives the opposite of the cross
            /// product at length NormalLength: p0 (0,0,0), p1 (1,0,0) and p2 (0,1,0) give cross
            /// (0,0,1) and, with NormalLength 2, the normal (0,0,-2).
            /// </summary>
            internal void ComputeFaceNormal(int face)
            {
                int first = Triangles ? face * 3 : face * 4;
                Vector3 p0 = Vertices[first].hwoih;
                Vector3 p1 = Vertices[first + 1].hwoih;
                Vector3 p2 = Vertices[first + 2].hwoih;
                Vector3 edge1 = p1 - p0;
                Vector3 edge2 = p2 - p0;
                Vector3 normal = Vector3.Cross(edge1, edge2);
                float length = (float)Math.Sqrt(normal.X * normal.X + normal.Y * normal.Y + normal.Z * normal.Z);
                // A degenerate face with a zero cross product keeps the zero vector instead of
                // dividing by zero.
                if (length != 0f)
                {
                    float scale = -NormalLength / length;
                    normal.X *= scale;
                    normal.Y *= scale;
                    normal.Z *= scale;
                }
                Vertices[first].hwoii = normal;
                Vertices[first + 1].hwoii = normal;
                Vertices[first + 2].hwoii = normal;
                if (!Triangles)
                {
                    Vertices[first + 3].hwoii = normal;
                }
            }
        }

        private sealed class VertexNormalCalculator<TVertex> where TVertex : tgkxo, tgkxp
        {
            public fjtox[] Meshes;
            public uint[] Indices;
            public TVertex[] Vertices;
            public int MeshCount;
            public float NormalLength;

            /// <summary>
            /// Hands one mesh, with the shared Indices and Vertices, to drhoi.
            /// </summary>
            internal void ComputeMeshNormals(int mesh)
            {
                RenderingEngine11.drhoi<TVertex>(Meshes[mesh], Indices, Vertices);
            }

            /// <summary>
            /// Sums this vertex's lfunp entry over meshes 0 to MeshCount-1 and scales the sum to
            /// NormalLength. (1,0,0) and (0,1,0) sum to (1,1,0), with length √2, and NormalLength 1
            /// gives about (0.707, 0.707, 0). Meshes[0] is read unconditionally, so at least one
            /// mesh must exist.
            /// </summary>
            internal void SumNormals(int vertex)
            {
                float x = Meshes[0].lfunp[vertex].X;
                float y = Meshes[0].lfunp[vertex].Y;
                float z = Meshes[0].lfunp[vertex].Z;
                for (int mesh = 1; mesh < MeshCount; mesh++)
                {
                    x += Meshes[mesh].lfunp[vertex].X;
                    y += Meshes[mesh].lfunp[vertex].Y;
                    z += Meshes[mesh].lfunp[vertex].Z;
                }
                float length = (float)Math.Sqrt(x * x + y * y + z * z);
                // A zero sum leaves whvqb of this vertex as it was, instead of writing a NaN
                // vector.
                if (length != 0f)
                {
                    float scale = NormalLength / length;
                    Vertices[vertex].whvqb = new Vector3(scale * x, scale * y, scale * z);
                }
            }
        }

        private sealed partial class fjtqp
        {
            public tgkxq[] Vertices;
            public uint[] Indices;
            public Ray PickRay;
            /// <summary>
            /// ResultLock is a SpinLock struct used through the field itself; a copy would lock on
            /// its own and give no exclusion.
            /// </summary>
            public SpinLock ResultLock;
            public float NearestDistance;
            public int NearestIndex;

            /// <summary>
            /// Triangle t reads its corners through Indices[3t] to Indices[3t+2]. A hit's distance
            /// from the ray origin is compared and stored under the lock, so reading, comparing and
            /// writing NearestDistance and NearestIndex happen as one step. Only a strictly closer
            /// hit replaces the result, so the starting NearestDistance sets the cutoff.
            /// NearestIndex records the position 3t in Indices, not a vertex number.
            /// </summary>
            internal void TestTriangle(int triangle)
            {
                int first = triangle * 3;
                Vector3 v0 = Vertices[(int)Indices[first]].iidqs;
                Vector3 v1 = Vertices[(int)Indices[first + 1]].iidqs;
                Vector3 v2 = Vertices[(int)Indices[first + 2]].iidqs;
                Vector3 intersection;
                if (PickRay.Intersects(ref v0, ref v1, ref v2, out intersection))
                {
                    float distance = Vector3.Distance(PickRay.Position, intersection);
                    bool lockTaken = false;
                    ResultLock.Enter(ref lockTaken);
                    if (distance < NearestDistance)
                    {
                        NearestDistance = distance;
                        NearestIndex = first;
                    }
                    // Exit runs only when Enter reported the lock taken; the false argument
                    // releases it without a memory barrier.
                    if (lockTaken)
                    {
                        ResultLock.Exit(false);
                    }
                }
            }
        }
    }
}
