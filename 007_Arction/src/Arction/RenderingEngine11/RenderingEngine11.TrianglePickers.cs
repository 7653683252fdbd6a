/*
 * Finds, for a pick ray, the nearest triangle that the ray hits in a vertex array. The vertices
 * are read either three at a time in order or through an index array. Each picker object holds its
 * inputs (vertices, optional indices, ray) and its shared result (nearest distance and the
 * position of that triangle's first vertex or index) as fields, so one object can be given
 * triangle numbers one at a time, possibly from several threads. A spin lock guards the
 * compare-and-store of the result, and a hit counts only if it is strictly nearer than the stored
 * distance, so that distance must be preset before picking. The file also declares enums and small
 * data holders, plus a float-array draw data type whose block range can wrap past the end of its
 * block array.
 */
#region << Using >>

using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using System.Runtime.InteropServices;
using System.Threading;

#endregion

namespace Arction.RenderingEngine11
{
    public partial class RenderingEngine11 : RenderingEngineBase, IDebugRE
    {
        private sealed partial class fjtqp
        {
            /// <summary>
            /// Tests triangle triangleIndex of the non-indexed array xorxv against the ray xorxx
            /// and records the hit if it is nearer than xorxz. The corners are the three
            /// consecutive entries starting at triangleIndex * 3, so triangle 4 reads entries 12,
            /// 13 and 14. The stored result xorya is that first entry (12), not the triangle
            /// number; divide it by 3 to get the triangle back.
            /// </summary>
            internal void IntersectTriangle(int triangleIndex)
            {
                int firstVertex = triangleIndex * 3;
                SharpDX.Vector3 vertex0 = xorxv[firstVertex].iidqs;
                SharpDX.Vector3 vertex1 = xorxv[firstVertex + 1].iidqs;
                SharpDX.Vector3 vertex2 = xorxv[firstVertex + 2].iidqs;
                SharpDX.Vector3 hitPoint;
                if (xorxx.Intersects(ref vertex0, ref vertex1, ref vertex2, out hitPoint))
                {
                    // The distance is computed before taking the lock, so only the
                    // compare-and-store runs inside the critical section. It is the straight-line
                    // distance from the ray origin to the hit point.
                    float distance = SharpDX.Vector3.Distance(xorxx.Position, hitPoint);
                    // SpinLock is a struct, so Enter and Exit must act on the field itself; a copy
                    // held in a local or read through a readonly field would lock only that copy
                    // and give no mutual exclusion.
                    bool lockTaken = false;
                    xorxy.Enter(ref lockTaken);
                    // The comparison is strict, so of two hits at exactly the same distance the
                    // one that takes the lock first is kept, and with parallel callers that order
                    // is not fixed.
                    if (distance < xorxz)
                    {
                        xorxz = distance;
                        xorya = firstVertex;
                    }
                    // The lock is released only if Enter reported taking it, and Exit(false)
                    // releases without issuing a full memory barrier.
                    if (lockTaken)
                    {
                        xorxy.Exit(false);
                    }
                }
            }
        }

        /// <summary>
        /// Picker over tgkxr vertices, with each position read from hppay. The caller fills
        /// Vertices, Indices (used only by PickIndexed), PickRay and NearestDistance, calls one
        /// pick method for each triangle to test, and then reads NearestDistance and NearestIndex.
        /// </summary>
        private sealed class NormalTrianglePicker
        {
            public tgkxr[] Vertices;
            public uint[] Indices;
            public SharpDX.Ray PickRay;
            /// <summary>
            /// Kept as a plain mutable field so Enter and Exit act on the one shared lock rather
            /// than on a copy.
            /// </summary>
            public SpinLock Lock;
            /// <summary>
            /// Must be preset before picking because only hits strictly closer than this are
            /// recorded, which also makes it a maximum pick distance; left at its default 0,
            /// nothing is ever recorded since a distance is never negative.
            /// </summary>
            public float NearestDistance;
            /// <summary>
            /// Holds the first index position (PickIndexed) or first vertex position (Pick) of the
            /// nearest triangle, which is three times its triangle number; it keeps its earlier
            /// value if nothing is hit.
            /// </summary>
            public int NearestIndex;

            /// <summary>
            /// Looks up the three corners through Indices, so triangle 2 uses Indices[6],
            /// Indices[7] and Indices[8] as vertex numbers. Each uint is cast to int, and a value
            /// past the end of Vertices throws IndexOutOfRangeException.
            /// </summary>
            internal void PickIndexed(int triangleIndex)
            {
                int firstIndex = triangleIndex * 3;
                SharpDX.Vector3 vertex0 = Vertices[(int)Indices[firstIndex]].hppay;
                SharpDX.Vector3 vertex1 = Vertices[(int)Indices[firstIndex + 1]].hppay;
                SharpDX.Vector3 vertex2 = Vertices[(int)Indices[firstIndex + 2]].hppay;
                SharpDX.Vector3 hitPoint;
                if (PickRay.Intersects(ref vertex0, ref vertex1, ref vertex2, out hitPoint))
                {
                    float distance = SharpDX.Vector3.Distance(PickRay.Position, hitPoint);
                    bool lockTaken = false;
                    Lock.Enter(ref lockTaken);
                    if (distance < NearestDistance)
                    {
                        NearestDistance = distance;
                        // Stores the position in Indices rather than a vertex number, so the
                        // caller can recover all three corners from Indices.
                        NearestIndex = firstIndex;
                    }
                    if (lockTaken)
                    {
                        Lock.Exit(false);
                    }
                }
            }

            /// <summary>
            /// The same test for a non-indexed list in which every three consecutive vertices form
            /// one triangle; triangleIndex must be below Vertices.Length / 3.
            /// </summary>
            internal void Pick(int triangleIndex)
            {
                int firstVertex = triangleIndex * 3;
                SharpDX.Vector3 vertex0 = Vertices[firstVertex].hppay;
                SharpDX.Vector3 vertex1 = Vertices[firstVertex + 1].hppay;
                SharpDX.Vector3 vertex2 = Vertices[firstVertex + 2].hppay;
                SharpDX.Vector3 hitPoint;
                if (PickRay.Intersects(ref vertex0, ref vertex1, ref vertex2, out hitPoint))
                {
                    float distance = SharpDX.Vector3.Distance(PickRay.Position, hitPoint);
                    bool lockTaken = false;
                    Lock.Enter(ref lockTaken);
                    if (distance < NearestDistance)
                    {
                        NearestDistance = distance;
                        NearestIndex = firstVertex;
                    }
                    if (lockTaken)
                    {
                        Lock.Exit(false);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same algorithm as the normal picker, over tgkxw vertices whose position is read
        /// from hwoih; the fields and the result have the same meaning.
        /// </summary>
        private sealed class PointTrianglePicker
        {
            public tgkxw[] Vertices;
            public uint[] Indices;
            public SharpDX.Ray PickRay;
            public SpinLock Lock;
            public float NearestDistance;
            public int NearestIndex;

            internal void PickIndexed(int triangleIndex)
            {
                int firstIndex = triangleIndex * 3;
                SharpDX.Vector3 vertex0 = Vertices[(int)Indices[firstIndex]].hwoih;
                SharpDX.Vector3 vertex1 = Vertices[(int)Indices[firstIndex + 1]].hwoih;
                SharpDX.Vector3 vertex2 = Vertices[(int)Indices[firstIndex + 2]].hwoih;
                SharpDX.Vector3 hitPoint;
                if (PickRay.Intersects(ref vertex0, ref vertex1, ref vertex2, out hitPoint))
                {
                    float distance = SharpDX.Vector3.Distance(PickRay.Position, hitPoint);
                    bool lockTaken = false;
                    Lock.Enter(ref lockTaken);
                    if (distance < NearestDistance)
                    {
                        NearestDistance = distance;
                        // As in the normal picker, the result is a position in Indices, not a
                        // vertex number.
                        NearestIndex = firstIndex;
                    }
                    if (lockTaken)
                    {
                        Lock.Exit(false);
                    }
                }
            }

            internal void Pick(int triangleIndex)
            {
                int firstVertex = triangleIndex * 3;
                SharpDX.Vector3 vertex0 = Vertices[firstVertex].hwoih;
                SharpDX.Vector3 vertex1 = Vertices[firstVertex + 1].hwoih;
                SharpDX.Vector3 vertex2 = Vertices[firstVertex + 2].hwoih;
                SharpDX.Vector3 hitPoint;
                if (PickRay.Intersects(ref vertex0, ref vertex1, ref vertex2, out hitPoint))
                {
                    float distance = SharpDX.Vector3.Distance(PickRay.Position, hitPoint);
                    bool lockTaken = false;
                    Lock.Enter(ref lockTaken);
                    if (distance < NearestDistance)
                    {
                        NearestDistance = distance;
                        NearestIndex = firstVertex;
                    }
                    if (lockTaken)
                    {
                        Lock.Exit(false);
                    }
                }
            }
        }

        /// <summary>
        /// Numbering starts at 1, so Zero is 1 and InverseSourceColor2 is 17; default(Blend) is 0
        /// and matches no member.
        /// </summary>
        public enum Blend
        {
            Zero = 1,
            One,
            SourceColor,
            InverseSourceColor,
            SourceAlpha,
            InverseSourceAlpha,
            DestinationAlpha,
            InverseDestinationAlpha,
            DestinationColor,
            InverseDestinationColor,
            SourceAlphaSaturated,
            Bothsrcalpha,
            BothInverseSourceAlpha,
            BlendFactor,
            InverseBlendFactor,
            SourceColor2,
            InverseSourceColor2
        }

        private struct PointLastFloatAndCountInfo
        {
            public float m_XDataRange;
            public float m_YDataRange;
            public float m_ZDataRange;
            public float m_XMin;
            public float m_YMin;
            public float m_ZMin;
            public int m_MaxPoints;
            public int m_HorStart;
            public int m_pointsLogged;
        }

        private struct PointLastFloatAndCount
        {
            public int m_pointCountAndPointLastX;
        }

        internal enum InternalState
        {
            State0,
            State1,
            State2,
            State3,
        }

        internal struct DataPointCloud_DrawData_Pick2Vertices_Description_VertexData
        {
            /// <summary>
            /// Start index.
            /// </summary>
            internal int start;
            /// <summary>
            /// End index.
            /// </summary>
            internal int end;
            /// <summary>
            /// Points.
            /// </summary>
            internal SharpDX.Vector3[] points;
        }

        internal struct FloatSextet
        {
            public float m_value0;
            public float m_value1;
            public float m_value2;
            public float m_value3;
            public float m_value4;
            public float m_value5;
        }

        private enum PrivateState
        {
            State0,
            State1,
            State2,
            State3,
        }

        /// <summary>
        /// Auto layout lets the runtime arrange the fields, so this struct cannot be marshalled to
        /// native code. TVertex must satisfy both tgkxo and tgkxp.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct DataPointCloud_DrawData_Pick2Vertices_Description<TVertex> where TVertex : tgkxo, tgkxp
        {
            public TVertex[] vertices;
        }
    }
}

namespace Arction.RenderingEngine11
{
    /// <summary>
    /// Draw data holding float data that is split into blocks.
    /// </summary>
    public partial class DrawDataFloatArray : DrawData
    {
        /// <summary>
        /// Released by Dispose only when disposing is true; cleared in both cases.
        /// </summary>
        internal tgkwq m_buffer;
        /// <summary>
        /// The actual point count that is used from the data.
        /// </summary>
        internal int m_iCountPoints;
        /// <summary>
        /// Number of blocks from the start block to the end block, inclusive.
        /// </summary>
        internal int m_iHorDataTypeDistance;
        /// <summary>
        /// Start block index
        /// </summary>
        internal int m_iPtrStrStart;
        /// <summary>
        /// End block index
        /// </summary>
        internal int m_iPtrEndEnd;
        internal int m_iHorEffectiveDataPoints;
        internal int m_iHorStartIndex;
        /// <summary>
        /// Start block index stored when all data is refreshed.
        /// </summary>
        internal int m_iRefreshStartBlock;
        /// <summary>
        /// True to refresh all data.
        /// </summary>
        internal bool m_bRefreshAll;
        /// <summary>
        /// The full data
        /// </summary>
        internal float[][] m_aaData;
        /// <summary>
        /// The number of blocks in data
        /// </summary>
        internal int m_ParallelCoordinates_PointBlockGroupSize;
        /// <summary>
        /// The count of blocks that are used from the full data.
        /// </summary>
        internal int m_iPtrUsedNumberOfBlocks;
        /// <summary>
        /// True if the data, the block indices or the point count changed.
        /// </summary>
        internal bool m_bRefreshOnlyData;
        /// <summary>
        /// The associated rendering engine.
        /// </summary>
        internal RenderingEngine11 m_re;

        /// <summary>
        /// DrawData constructor
        /// </summary>
        /// <param name="aaData">The data</param>
        /// <param name="startBlockIndex">Start block index</param>
        /// <param name="endBlockIndex">End block index</param>
        /// <param name="actualPointCount">The actual point count that is used from the data.</param>
        /// <param name="actualUsedBlockCount">This is the count of blocks that are used from the full data.</param>
        public DrawDataFloatArray(RenderingEngine11 re, float[][] aaData, int startBlockIndex, int endBlockIndex, int actualPointCount, int actualUsedBlockCount)
        {
            // The engine is stored before SetData runs. The first call passes refreshAll true, so
            // the refresh start block becomes startBlockIndex, and the change flag comes out true
            // for any non-null array because m_aaData is still null.
            m_re = re;
            SetData(aaData, startBlockIndex, endBlockIndex, actualPointCount, actualUsedBlockCount, true);
        }

        /// <summary>
        /// Set new data
        /// </summary>
        /// <param name="aaData">The data</param>
        /// <param name="startBlockIndex">Start block index</param>
        /// <param name="endBlockIndex">End block index</param>
        /// <param name="actualPointCount">The actual point count that is used from the data.</param>
        /// <param name="actualUsedBlockCount">This is the count of blocks that are used from the full data.</param>
        public void SetData(float[][] aaData, int startBlockIndex, int endBlockIndex, int actualPointCount, int actualUsedBlockCount, bool refreshAll)
        {
            m_bRefreshAll = refreshAll;
            m_iPtrUsedNumberOfBlocks = actualUsedBlockCount;

            // Updated only on full refreshes; otherwise it keeps the start block of the last full
            // refresh.
            if (m_bRefreshAll)
                m_iRefreshStartBlock = startBlockIndex;

            // Compared against the old values before they are overwritten below, so this step must
            // stay first. The array is compared by reference, so changing values inside the same
            // array does not set the flag.
            m_bRefreshOnlyData = (m_aaData != aaData || m_iPtrStrStart != startBlockIndex || m_iPtrEndEnd != endBlockIndex || m_iCountPoints != actualPointCount);

            m_aaData = aaData;
            // The block count is the length of the outer array. A null aaData throws here, after
            // m_aaData has already been set to null.
            m_ParallelCoordinates_PointBlockGroupSize = m_aaData.GetLength(0);
            m_iPtrStrStart = startBlockIndex;
            m_iPtrEndEnd = endBlockIndex;

            // Needs the new start, end and block count assigned above.
            UpdatePointAndBlockVariables();

            // Set after the range update, which does not read it.
            m_iCountPoints = actualPointCount;
        }

        /// <summary>
        /// Counts the blocks from start to end inclusive, treating the block array as a ring.
        /// Without wrap, start 2 and end 5 give 4. With 10 blocks, start 7 and end 2 wrap and give
        /// (10 - 7) + 2 + 1 = 6, that is blocks 7, 8, 9, 0, 1 and 2. Start equal to end gives 1.
        /// </summary>
        internal void UpdatePointAndBlockVariables()
        {
            if (m_iPtrStrStart <= m_iPtrEndEnd)
                m_iHorDataTypeDistance = m_iPtrEndEnd - m_iPtrStrStart + 1;
            else
            {
                int sizeFromStartToEnd = m_ParallelCoordinates_PointBlockGroupSize - m_iPtrStrStart;
                m_iHorDataTypeDistance = sizeFromStartToEnd + m_iPtrEndEnd + 1;
            }
        }

        /// <summary>
        /// GPU resources are released only when disposing is true, but the references are cleared
        /// in both cases so the data arrays and the engine can be collected.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && m_buffer != null)
            {
                RenderingEngineBase.DisposeItem(ref m_buffer);
            }
            if (disposing)
                RenderingEngineBase.DisposeItem(ref m_vertexBuffer);

            m_buffer = null;
            m_aaData = null;
            m_re = null;

            base.Dispose(disposing);
        }
    }

}
