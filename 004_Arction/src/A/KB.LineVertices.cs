/*
 * Turns 2D polylines into triangle-list vertex arrays for thick lines and fills Direct3D 9 vertex
 * buffers from such arrays. It also issues the draw calls for those buffers. The builders FJ, GJ,
 * HJ and IJ offset each segment sideways by half the line width to make a quad, and some add
 * circular fans at the joints. Each vertex is a V with X in B, Y in C and an ARGB color in F. LJ
 * copies one of the three vertex arrays held by a U into a P buffer and tags it with a DB that
 * records the byte capacity in A and the written vertex count in B. The MJ, NJ, OJ and PJ draw
 * methods read that count back from the tag, so a buffer must carry a DB tag before it is drawn,
 * and SD must be a live device.
 */
using Arction.LightningChartUltimate;
using Arction.LightningChartUltimate.DirectX;
using System;
using System.Collections.Generic;
using System.Threading;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using SharpDX;
using SharpDX.Direct3D9;

namespace A
{
    internal partial class KB : SharpDX.Component
    {
        /// <summary>
        /// Byte size of one BB vertex. LJ uses it both to size the buffer for a BB array and as the
        /// stride it reports.
        /// </summary>
        private const int A = 20;
        private const int B = 3;
        private const int C = 3;
        private const LockFlags F = LockFlags.None;
        [global::System.ComponentModel.Description("Default blend operation.")]
        public const int G = 1;

        [global::System.ComponentModel.Description("Default source blend.")]
        public const int H = 5;

        [global::System.ComponentModel.Description("Default destination blend.")]
        public const int I = 6;

        private DirectXFontBuffers K;

        /// <summary>
        /// Picks the vertex type for the direct line strip in JJ (V when set, BB via TH.H
        /// otherwise). KJ also uses it to decide which U array to measure.
        /// </summary>
        internal bool L;

        internal bool P;

        private bool U;

        internal GB V;

        private bool BB;

        private Stream SB;

        private Stream YB;

        internal bool BC;

        internal int CC;

        /// <summary>
        /// Vertex declarations chosen before each draw. KC is used for V data, JC for BB data and
        /// PC for YB data or BC.H indexed draws. NC serves BC.G and CC.A triangles, OC serves CC.C
        /// and CC.F lines, and QC serves CC.B indexed triangles.
        /// </summary>
        private VertexDeclaration JC;

        private VertexDeclaration KC;

        private VertexDeclaration NC;

        private VertexDeclaration OC;

        private VertexDeclaration PC;

        private VertexDeclaration QC;

        /// <summary>
        /// Vertex-count threshold used by KJ: an array must be strictly longer than this for KJ to
        /// return true.
        /// </summary>
        private int ZC;

        /// <summary>
        /// Device that every draw call goes through. JJ returns without drawing while it is null,
        /// but the MJ, NJ, OJ and PJ methods use it without checking.
        /// </summary>
        internal Device SD;

        private List<NB> DB;

        /// <summary>
        /// Builds a triangle list for a connected polyline A of width B.m_fWidth, with per-point
        /// colors G blended along each segment. When C is set, a circular fan is added at each
        /// segment end, and F adds one extra fan at the end of the first segment. Each segment
        /// becomes two triangles over its offset quad. The next segment's quad is computed one step
        /// ahead and reused, so each angle is computed once. The array is sized for the worst case
        /// and trimmed to the vertices actually written.
        /// </summary>
        private V[] FJ(PointFloat[] A, LineStyle B, bool C, bool F, int[] G)
        {
            int num = A.Length;
            int num2 = B.m_color.ToArgb();
            // A missing color array, or one whose length differs from the point count, is replaced
            // by one filled with the style color, so every point has a color.
            if (G == null || G.Length != A.Length)
            {
                G = new int[num];
                for (int i = 0; i < num; i++)
                {
                    G[i] = num2;
                }
            }
            // Half the width is the perpendicular offset on each side of the center line and also
            // the fan radius.
            float num3 = B.m_fWidth / 2f;
            if (num < 2)
            {
                return null;
            }
            // Number of fan sectors grows with the square root of the width. For width 4, sqrt(8)
            // truncates to 2, giving 4 + 4 = 8 sectors; for width 8, sqrt(16) = 4 gives 12
            // sectors.
            int num4 = 4 + 2 * (int)Math.Sqrt(B.m_fWidth + B.m_fWidth);
            Vector2 unitX = Vector2.UnitX;
            Matrix left = Matrix.Scaling(num3, num3, 0f);
            Matrix right = Matrix.Identity;
            Vector2[] array = new Vector2[num4];
            // Precomputes the fan rim: point j is half the width times (cos, sin) of 2πj/num4. The
            // first point uses the identity rotation, and each pass prepares the rotation for the
            // next index.
            for (int j = 0; j < num4; j++)
            {
                array[j] = unitX;
                array[j] = Vector2.TransformCoordinate(array[j], right * left);
                right = Matrix.RotationZ((float)(j + 1) * 2f * 3.14159274f / (float)num4);
            }
            int num5 = num - 1;
            // Upper bound on triangles: two per segment plus a fan at each of the num5 - 1
            // interior joints. With C set, a fan is counted at every segment end, including a
            // closing one. Example: 4 points, width 4, C set gives 3*2 + 3*8 = 30 triangles, or 90
            // vertices.
            int num6 = num5 * 2 + (num5 - 1) * num4;
            if (C)
            {
                num6 = num5 * 2 + num5 * num4;
            }
            if (F)
            {
                // The extra fan requested by F adds num4 more triangles to the bound.
                num6 += num4;
            }
            int num7 = num6 * 3;
            V[] array2 = new V[num7];
            PointFloat pointFloat;
            PointFloat pointFloat2;
            PointFloat pointFloat3;
            PointFloat pointFloat4;
            PointFloat pointFloat5;
            PointFloat pointFloat6;
            PointFloat pointFloat7;
            PointFloat pointFloat8;
            PointFloat pointFloat9;
            PointFloat pointFloat10;
            PointFloat pointFloat12;
            PointFloat pointFloat13;
            pointFloat = (pointFloat2 = (pointFloat3 = (pointFloat4 = (pointFloat5 = (pointFloat6 = (pointFloat7 = (pointFloat8 = (pointFloat9 = (pointFloat10 = (pointFloat12 = (pointFloat13 = default(PointFloat))))))))))));
            float num8 = 0f;
            float num9 = 0f;
            bool flag = false;
            int num10 = 0;
            int num11 = 0;
            int num12 = 0;
            int num13 = A.Length - 1;
            // A polyline whose first and last points coincide is treated as closed, so the last
            // segment also gets a joint fan when C is set.
            bool flag2 = A[0].X == A[num13].X && A[0].Y == A[num13].Y;
            PointFloat pointFloat11 = default(PointFloat);
            int num14 = num5 - 1;
            // A segment is skipped when its start point exactly equals the start of the last
            // processed segment. Later iterations keep using the look-ahead geometry prepared
            // before the skip. The first segment is never skipped.
            for (int k = 0; k < num5; k++)
            {
                if (k == 0)
                {
                    pointFloat11 = A[0];
                }
                else
                {
                    if (A[k].X == pointFloat11.X && A[k].Y == pointFloat11.Y)
                    {
                        continue;
                    }
                    pointFloat11 = A[k];
                }
                // Marks the last segment; there is no A[k + 2] to look ahead to, so the look-ahead
                // block is skipped.
                flag = (k == num14);
                // Only the first processed segment computes its own quad; every later one takes
                // the quad, angle and start color prepared by the previous iteration's look-ahead.
                if (k == 0)
                {
                    pointFloat = A[k];
                    pointFloat4 = A[k + 1];
                    num11 = G[k];
                    num12 = G[k + 1];
                    // The F fan is centered on the first segment's end point A[1], using that
                    // point's color. Each sector is a triangle from the center to two neighboring
                    // rim points, and the last sector wraps back to rim point 0.
                    if (F)
                    {
                        for (int l = 0; l < num4; l++)
                        {
                            array2[num10].B = pointFloat4.X;
                            array2[num10].C = pointFloat4.Y;
                            array2[num10].F = num12;
                            num10++;
                            array2[num10].B = pointFloat4.X + array[l].X;
                            array2[num10].C = pointFloat4.Y + array[l].Y;
                            array2[num10].F = num12;
                            num10++;
                            int num15 = l + 1;
                            if (l == num4 - 1)
                            {
                                num15 = 0;
                            }
                            array2[num10].B = pointFloat4.X + array[num15].X;
                            array2[num10].C = pointFloat4.Y + array[num15].Y;
                            array2[num10].F = num12;
                            num10++;
                        }
                    }
                    // For a zero-length segment the angle is left unchanged, so it stays 0 on the
                    // first segment.
                    if (pointFloat.X != pointFloat4.X || pointFloat.Y != pointFloat4.Y)
                    {
                        num8 = ChartTools.CalcAngleOfLineVectorFloat(pointFloat, pointFloat4);
                    }
                    // Offsetting by angle minus π/2 gives one side of the line (corners 2 and 5);
                    // angle plus π/2 below gives the other side (corners 3 and 6).
                    float num16 = num3 * (float)Math.Cos((double)(num8 - 1.57079637f));
                    float num17 = num3 * (float)Math.Sin((double)(num8 - 1.57079637f));
                    pointFloat2.X = pointFloat.X + num16;
                    pointFloat2.Y = pointFloat.Y + num17;
                    pointFloat5.X = pointFloat4.X + num16;
                    pointFloat5.Y = pointFloat4.Y + num17;
                    num16 = num3 * (float)Math.Cos((double)(num8 + 1.57079637f));
                    num17 = num3 * (float)Math.Sin((double)(num8 + 1.57079637f));
                    pointFloat3.X = pointFloat.X + num16;
                    pointFloat3.Y = pointFloat.Y + num17;
                    pointFloat6.X = pointFloat4.X + num16;
                    pointFloat6.Y = pointFloat4.Y + num17;
                }
                else
                {
                    // Reuses the quad computed one step earlier for this segment. The old end
                    // color becomes the start color, and only the new end color is read.
                    num8 = num9;
                    pointFloat = pointFloat8;
                    pointFloat4 = pointFloat7;
                    pointFloat2 = pointFloat9;
                    pointFloat5 = pointFloat10;
                    pointFloat3 = pointFloat12;
                    pointFloat6 = pointFloat13;
                    num11 = num12;
                    num12 = G[k + 1];
                }
                // Look-ahead: builds the quad of segment A[k+1] to A[k+2] now, so the next
                // iteration can reuse it. A zero-length next segment keeps the previous angle.
                if (!flag)
                {
                    pointFloat8 = pointFloat4;
                    pointFloat7 = A[k + 2];
                    if (pointFloat8.X != pointFloat7.X || pointFloat8.Y != pointFloat7.Y)
                    {
                        num9 = ChartTools.CalcAngleOfLineVectorFloat(pointFloat8, pointFloat7);
                    }
                    float num16 = num3 * (float)Math.Cos((double)(num9 - 1.57079637f));
                    float num17 = num3 * (float)Math.Sin((double)(num9 - 1.57079637f));
                    pointFloat9.X = pointFloat8.X + num16;
                    pointFloat9.Y = pointFloat8.Y + num17;
                    pointFloat10.X = pointFloat7.X + num16;
                    pointFloat10.Y = pointFloat7.Y + num17;
                    num16 = num3 * (float)Math.Cos((double)(num9 + 1.57079637f));
                    num17 = num3 * (float)Math.Sin((double)(num9 + 1.57079637f));
                    pointFloat12.X = pointFloat8.X + num16;
                    pointFloat12.Y = pointFloat8.Y + num17;
                    pointFloat13.X = pointFloat7.X + num16;
                    pointFloat13.Y = pointFloat7.Y + num17;
                }
                // The quad is split into triangles (start side 1, end side 2, start side 2) and
                // (start side 1, end side 1, end side 2). Start corners get the start color and
                // end corners the end color, so the GPU interpolates between the two point colors.
                array2[num10].B = pointFloat2.X;
                array2[num10].C = pointFloat2.Y;
                array2[num10].F = num11;
                num10++;
                array2[num10].B = pointFloat6.X;
                array2[num10].C = pointFloat6.Y;
                array2[num10].F = num12;
                num10++;
                array2[num10].B = pointFloat3.X;
                array2[num10].C = pointFloat3.Y;
                array2[num10].F = num11;
                num10++;
                array2[num10].B = pointFloat2.X;
                array2[num10].C = pointFloat2.Y;
                array2[num10].F = num11;
                num10++;
                array2[num10].B = pointFloat5.X;
                array2[num10].C = pointFloat5.Y;
                array2[num10].F = num12;
                num10++;
                array2[num10].B = pointFloat6.X;
                array2[num10].C = pointFloat6.Y;
                array2[num10].F = num12;
                num10++;
                // The joint fan fills the gap between this segment's end and the next segment's
                // start. It is drawn after every segment but the last, and after the last one too
                // when the polyline is closed.
                if (C && (!flag || flag2))
                {
                    for (int m = 0; m < num4; m++)
                    {
                        array2[num10].B = pointFloat4.X;
                        array2[num10].C = pointFloat4.Y;
                        array2[num10].F = num12;
                        num10++;
                        array2[num10].B = pointFloat4.X + array[m].X;
                        array2[num10].C = pointFloat4.Y + array[m].Y;
                        array2[num10].F = num12;
                        num10++;
                        int num15 = m + 1;
                        if (m == num4 - 1)
                        {
                            num15 = 0;
                        }
                        array2[num10].B = pointFloat4.X + array[num15].X;
                        array2[num10].C = pointFloat4.Y + array[num15].Y;
                        array2[num10].F = num12;
                        num10++;
                    }
                }
            }
            // Trims the worst-case array to the vertices actually written. Skipped segments and an
            // unset C leave it shorter than num7. Example: 4 points with C set on an open line
            // write 6 + 16 = 22 triangles, so 90 slots shrink to 66.
            Array.Resize<V>(ref array2, num10);
            return array2;
        }

        /// <summary>
        /// Builds a triangle list for independent segments taken as point pairs (A[0], A[1]),
        /// (A[2], A[3]) and so on, with per-point colors C. Each pair gets a fan at its start and a
        /// two-triangle quad. Only the last pair also gets a fan at its end. With an odd point
        /// count the final point is ignored.
        /// </summary>
        private V[] GJ(PointFloat[] A, LineStyle B, int[] C)
        {
            int num = A.Length;
            int num2 = B.m_color.ToArgb();
            if (C == null || C.Length != A.Length)
            {
                C = new int[num];
                for (int i = 0; i < num; i++)
                {
                    C[i] = num2;
                }
            }
            float num3 = B.m_fWidth / 2f;
            if (num < 2)
            {
                return null;
            }
            int num4 = 4 + 2 * (int)Math.Sqrt(B.m_fWidth + B.m_fWidth);
            Vector2 unitX = Vector2.UnitX;
            Matrix left = Matrix.Scaling(num3, num3, 0f);
            Matrix right = Matrix.Identity;
            Vector2[] array = new Vector2[num4];
            for (int j = 0; j < num4; j++)
            {
                array[j] = unitX;
                array[j] = Vector2.TransformCoordinate(array[j], right * left);
                right = Matrix.RotationZ((float)(j + 1) * 2f * 3.14159274f / (float)num4);
            }
            // Number of pairs; 5 points give 2 pairs and drop A[4].
            int num5 = num / 2;
            // Exact triangle count: two per pair, one fan at each pair start plus one closing fan.
            // Because of that, the array is filled completely and needs no trim. Example: 2 pairs
            // at width 4 give 4 + 3*8 = 28 triangles.
            int num6 = num5 * 2 + (num5 + 1) * num4;
            int num7 = num6 * 3;
            V[] array2 = new V[num7];
            PointFloat pointFloat;
            PointFloat pointFloat2;
            PointFloat pointFloat3;
            PointFloat pointFloat4;
            PointFloat pointFloat5;
            PointFloat pointFloat6;
            pointFloat = (pointFloat2 = (pointFloat3 = (pointFloat4 = (pointFloat5 = (pointFloat6 = default(PointFloat))))));
            float num8 = 0f;
            float num9;
            float num10;
            int num11 = 0;
            int num12 = 0;
            int num13 = 0;
            // Each pair is handled on its own, with no look-ahead. Only the angle carries over,
            // and it is reused when a pair has zero length.
            for (int k = 0; k < num5; k++)
            {
                pointFloat = A[k * 2];
                pointFloat4 = A[k * 2 + 1];
                num12 = C[k * 2];
                num13 = C[k * 2 + 1];
                // Start fan around the first point of the pair, in that point's color; the last
                // sector wraps back to rim point 0.
                for (int l = 0; l < num4; l++)
                {
                    array2[num11].B = pointFloat.X;
                    array2[num11].C = pointFloat.Y;
                    array2[num11].F = num12;
                    num11++;
                    array2[num11].B = pointFloat.X + array[l].X;
                    array2[num11].C = pointFloat.Y + array[l].Y;
                    array2[num11].F = num12;
                    num11++;
                    int num14 = l + 1;
                    if (l == num4 - 1)
                    {
                        num14 = 0;
                    }
                    array2[num11].B = pointFloat.X + array[num14].X;
                    array2[num11].C = pointFloat.Y + array[num14].Y;
                    array2[num11].F = num12;
                    num11++;
                }
                // The quad corners and triangle order match FJ. Here the colors come from the two
                // points of the pair.
                if (pointFloat.X != pointFloat4.X || pointFloat.Y != pointFloat4.Y)
                {
                    num8 = ChartTools.CalcAngleOfLineVectorFloat(pointFloat, pointFloat4);
                }
                num9 = num3 * (float)Math.Cos((double)(num8 - 1.57079637f));
                num10 = num3 * (float)Math.Sin((double)(num8 - 1.57079637f));
                pointFloat2.X = pointFloat.X + num9;
                pointFloat2.Y = pointFloat.Y + num10;
                pointFloat5.X = pointFloat4.X + num9;
                pointFloat5.Y = pointFloat4.Y + num10;
                num9 = num3 * (float)Math.Cos((double)(num8 + 1.57079637f));
                num10 = num3 * (float)Math.Sin((double)(num8 + 1.57079637f));
                pointFloat3.X = pointFloat.X + num9;
                pointFloat3.Y = pointFloat.Y + num10;
                pointFloat6.X = pointFloat4.X + num9;
                pointFloat6.Y = pointFloat4.Y + num10;
                array2[num11].B = pointFloat2.X;
                array2[num11].C = pointFloat2.Y;
                array2[num11].F = num12;
                num11++;
                array2[num11].B = pointFloat6.X;
                array2[num11].C = pointFloat6.Y;
                array2[num11].F = num13;
                num11++;
                array2[num11].B = pointFloat3.X;
                array2[num11].C = pointFloat3.Y;
                array2[num11].F = num12;
                num11++;
                array2[num11].B = pointFloat2.X;
                array2[num11].C = pointFloat2.Y;
                array2[num11].F = num12;
                num11++;
                array2[num11].B = pointFloat5.X;
                array2[num11].C = pointFloat5.Y;
                array2[num11].F = num13;
                num11++;
                array2[num11].B = pointFloat6.X;
                array2[num11].C = pointFloat6.Y;
                array2[num11].F = num13;
                num11++;
                // The closing fan goes only on the end point of the final pair.
                if (k == num5 - 1)
                {
                    for (int m = 0; m < num4; m++)
                    {
                        array2[num11].B = pointFloat4.X;
                        array2[num11].C = pointFloat4.Y;
                        array2[num11].F = num13;
                        num11++;
                        array2[num11].B = pointFloat4.X + array[m].X;
                        array2[num11].C = pointFloat4.Y + array[m].Y;
                        array2[num11].F = num13;
                        num11++;
                        int num14 = m + 1;
                        if (m == num4 - 1)
                        {
                            num14 = 0;
                        }
                        array2[num11].B = pointFloat4.X + array[num14].X;
                        array2[num11].C = pointFloat4.Y + array[num14].Y;
                        array2[num11].F = num13;
                        num11++;
                    }
                }
            }
            return array2;
        }

        /// <summary>
        /// Builds a single-color triangle list for a connected polyline, with no fans at the
        /// joints. It uses the same quad and look-ahead scheme as FJ but thins out points that lie
        /// close together. Returns null for fewer than two points.
        /// </summary>
        private V[] HJ(PointFloat[] A, LineStyle B)
        {
            int num = A.Length;
            if (num < 2)
            {
                return null;
            }
            int num2 = num - 1;
            int num3 = num2 * 2;
            int num4 = num3 * 3;
            V[] array = new V[num4];
            PointFloat pointFloat;
            PointFloat pointFloat2;
            PointFloat pointFloat3;
            PointFloat pointFloat4;
            PointFloat pointFloat5;
            PointFloat pointFloat6;
            PointFloat pointFloat7;
            PointFloat pointFloat8;
            PointFloat pointFloat9;
            PointFloat pointFloat10;
            PointFloat pointFloat11;
            PointFloat pointFloat12;
            pointFloat = (pointFloat2 = (pointFloat3 = (pointFloat4 = (pointFloat5 = (pointFloat6 = (pointFloat7 = (pointFloat8 = (pointFloat9 = (pointFloat10 = (pointFloat11 = (pointFloat12 = default(PointFloat))))))))))));
            float num5 = 0f;
            float num6 = 0f;
            float num7 = B.m_fWidth / 2f;
            bool flag = false;
            int num8 = 0;
            int argb = B.m_color.ToArgb();
            // Thinning tolerance: a segment start inside the square of ±1 around the last
            // processed start is skipped. For example, after (10, 10), a point (10.5, 9.2) is
            // skipped, but (11.5, 10) is kept.
            float num9 = 1f;
            PointFloat pointFloat13 = default(PointFloat);
            for (int i = 0; i < num2; i++)
            {
                if (i == 0)
                {
                    pointFloat13 = A[0];
                }
                else
                {
                    // Skipping leaves the look-ahead quad from the last processed segment in
                    // place, and the next processed segment draws that quad.
                    if (A[i].X >= pointFloat13.X - num9 && A[i].X <= pointFloat13.X + num9 && A[i].Y >= pointFloat13.Y - num9 && A[i].Y <= pointFloat13.Y + num9)
                    {
                        continue;
                    }
                    pointFloat13 = A[i];
                }
                // On the last segment there is no A[i + 2], so no look-ahead is built.
                flag = (i == num2 - 1);
                if (i == 0)
                {
                    pointFloat = A[i];
                    pointFloat2 = A[i + 1];
                    if (pointFloat.X != pointFloat2.X || pointFloat.Y != pointFloat2.Y)
                    {
                        num5 = ChartTools.CalcAngleOfLineVectorFloat(pointFloat, pointFloat2);
                    }
                    float num10 = num7 * (float)Math.Cos((double)(num5 - 1.57079637f));
                    float num11 = num7 * (float)Math.Sin((double)(num5 - 1.57079637f));
                    pointFloat3.X = pointFloat.X + num10;
                    pointFloat3.Y = pointFloat.Y + num11;
                    pointFloat6.X = pointFloat2.X + num10;
                    pointFloat6.Y = pointFloat2.Y + num11;
                    num10 = num7 * (float)Math.Cos((double)(num5 + 1.57079637f));
                    num11 = num7 * (float)Math.Sin((double)(num5 + 1.57079637f));
                    pointFloat4.X = pointFloat.X + num10;
                    pointFloat4.Y = pointFloat.Y + num11;
                    pointFloat7.X = pointFloat2.X + num10;
                    pointFloat7.Y = pointFloat2.Y + num11;
                }
                else
                {
                    // Later segments take the quad prepared by the previous look-ahead:
                    // pointFloat10/11 form one side and pointFloat12/pointFloat5 the other.
                    num5 = num6;
                    pointFloat = pointFloat8;
                    pointFloat2 = pointFloat9;
                    pointFloat3 = pointFloat10;
                    pointFloat6 = pointFloat11;
                    pointFloat4 = pointFloat12;
                    pointFloat7 = pointFloat5;
                }
                if (!flag)
                {
                    pointFloat8 = pointFloat2;
                    pointFloat9 = A[i + 2];
                    // If the next segment has zero length, the angle from the previous computation
                    // is kept, which avoids an undefined direction.
                    if (pointFloat9.X != pointFloat8.X || pointFloat8.Y != pointFloat9.Y)
                    {
                        num6 = ChartTools.CalcAngleOfLineVectorFloat(pointFloat8, pointFloat9);
                    }
                    float num10 = num7 * (float)Math.Cos((double)(num6 - 1.57079637f));
                    float num11 = num7 * (float)Math.Sin((double)(num6 - 1.57079637f));
                    pointFloat10.X = pointFloat8.X + num10;
                    pointFloat10.Y = pointFloat8.Y + num11;
                    pointFloat11.X = pointFloat9.X + num10;
                    pointFloat11.Y = pointFloat9.Y + num11;
                    num10 = num7 * (float)Math.Cos((double)(num6 + 1.57079637f));
                    num11 = num7 * (float)Math.Sin((double)(num6 + 1.57079637f));
                    pointFloat12.X = pointFloat8.X + num10;
                    pointFloat12.Y = pointFloat8.Y + num11;
                    pointFloat5.X = pointFloat9.X + num10;
                    pointFloat5.Y = pointFloat9.Y + num11;
                }
                // Two triangles per segment over the offset quad, all in the style's single color.
                array[num8].B = pointFloat3.X;
                array[num8].C = pointFloat3.Y;
                array[num8].F = argb;
                num8++;
                array[num8].B = pointFloat7.X;
                array[num8].C = pointFloat7.Y;
                array[num8].F = argb;
                num8++;
                array[num8].B = pointFloat4.X;
                array[num8].C = pointFloat4.Y;
                array[num8].F = argb;
                num8++;
                array[num8].B = pointFloat3.X;
                array[num8].C = pointFloat3.Y;
                array[num8].F = argb;
                num8++;
                array[num8].B = pointFloat6.X;
                array[num8].C = pointFloat6.Y;
                array[num8].F = argb;
                num8++;
                array[num8].B = pointFloat7.X;
                array[num8].C = pointFloat7.Y;
                array[num8].F = argb;
                num8++;
            }
            // Drops the unused tail left by thinned points, so the result holds six vertices per
            // drawn segment.
            Array.Resize<V>(ref array, num8);
            return array;
        }

        /// <summary>
        /// Builds single-color quads for independent point pairs (A[0], A[1]), (A[2], A[3]) and so
        /// on, without fans or thinning. A zero-length pair reuses the previous pair's angle, or 0
        /// for the first pair.
        /// </summary>
        private V[] IJ(PointFloat[] A, LineStyle B)
        {
            int num = A.Length;
            if (num < 2)
            {
                return null;
            }
            int num2 = num - 1;
            int num3 = num2 * 2;
            int num4 = num3 * 3;
            V[] array = new V[num4];
            PointFloat pointFloat;
            PointFloat pointFloat2;
            PointFloat pointFloat3;
            PointFloat pointFloat4;
            PointFloat pointFloat5;
            PointFloat pointFloat6;
            pointFloat = (pointFloat2 = (pointFloat3 = (pointFloat4 = (pointFloat5 = (pointFloat6 = default(PointFloat))))));
            float num5 = 0f;
            float num6 = B.m_fWidth / 2f;
            int num7 = 0;
            int argb = B.m_color.ToArgb();
            // Stepping by two while i < num - 1 guarantees that A[i + 1] exists; with an odd count
            // the final point is not used.
            for (int i = 0; i < num2; i += 2)
            {
                pointFloat = A[i];
                pointFloat4 = A[i + 1];
                if (pointFloat.X != pointFloat4.X || pointFloat.Y != pointFloat4.Y)
                {
                    num5 = ChartTools.CalcAngleOfLineVectorFloat(pointFloat, pointFloat4);
                }
                float num8 = num6 * (float)Math.Cos((double)(num5 - 1.57079637f));
                float num9 = num6 * (float)Math.Sin((double)(num5 - 1.57079637f));
                pointFloat2.X = pointFloat.X + num8;
                pointFloat2.Y = pointFloat.Y + num9;
                pointFloat5.X = pointFloat4.X + num8;
                pointFloat5.Y = pointFloat4.Y + num9;
                num8 = num6 * (float)Math.Cos((double)(num5 + 1.57079637f));
                num9 = num6 * (float)Math.Sin((double)(num5 + 1.57079637f));
                pointFloat3.X = pointFloat.X + num8;
                pointFloat3.Y = pointFloat.Y + num9;
                pointFloat6.X = pointFloat4.X + num8;
                pointFloat6.Y = pointFloat4.Y + num9;
                array[num7].B = pointFloat2.X;
                array[num7].C = pointFloat2.Y;
                array[num7].F = argb;
                num7++;
                array[num7].B = pointFloat6.X;
                array[num7].C = pointFloat6.Y;
                array[num7].F = argb;
                num7++;
                array[num7].B = pointFloat3.X;
                array[num7].C = pointFloat3.Y;
                array[num7].F = argb;
                num7++;
                array[num7].B = pointFloat2.X;
                array[num7].C = pointFloat2.Y;
                array[num7].F = argb;
                num7++;
                array[num7].B = pointFloat5.X;
                array[num7].C = pointFloat5.Y;
                array[num7].F = argb;
                num7++;
                array[num7].B = pointFloat6.X;
                array[num7].C = pointFloat6.Y;
                array[num7].F = argb;
                num7++;
            }
            return array;
        }

        /// <summary>
        /// Draws the polyline directly as a thin line strip in the style color, without the width
        /// geometry or a vertex buffer. When L is clear, the V vertices are converted by TH.H to BB
        /// before being passed to BJ.
        /// </summary>
        internal void JJ(PointFloat[] A, LineStyle B)
        {
            if (this.SD == null)
            {
                return;
            }
            V[] array = new V[A.Length];
            int num = A.Length;
            int argb = B.m_color.ToArgb();
            for (int i = 0; i < num; i++)
            {
                array[i].B = A[i].X;
                array[i].C = A[i].Y;
                array[i].F = argb;
            }
            // Both branches hand the array to BJ; the vertex type differs only by L.
            if (this.L)
            {
                this.BJ<V>(PrimitiveType.LineStrip, array);
                return;
            }
            this.BJ<BB>(PrimitiveType.LineStrip, TH.H(array));
        }

        /// <summary>
        /// Reports whether the vertex array that matches the current mode holds more than ZC
        /// entries: C when L is set, B otherwise. H is never checked, and a null U or array gives
        /// false.
        /// </summary>
        internal bool KJ(U A)
        {
            if (A == null)
            {
                return false;
            }
            if (this.L)
            {
                if (A.C != null && A.C.Length > this.ZC)
                {
                    return true;
                }
            }
            else if (A.B != null && A.B.Length > this.ZC)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uploads U's vertices into a vertex buffer and returns it, reusing A when it is large
        /// enough and otherwise creating a replacement. F receives the stride in bytes. Arrays take
        /// priority in the order C, B, H, and only the first non-null one is written. Null is
        /// returned when B is null, all arrays are null, or the chosen array is empty.
        /// </summary>
        internal P LJ(P A, U B, bool C, out int F)
        {
            F = 0;
            if (B == null)
            {
                return null;
            }
            int num = 0;
            U u = B;
            P p = A;
            VertexFormat vertexFormat;
            // The byte size is the vertex count times the stride; for example, 300 V vertices take
            // 300 * 12 = 3600 bytes.
            if (u.C != null)
            {
                vertexFormat = global::A.V.G;
                num = u.C.Length * 12;
                F = 12;
            }
            else if (u.B != null)
            {
                vertexFormat = global::A.BB.I;
                num = u.B.Length * KB.A;
                F = KB.A;
            }
            else
            {
                if (u.H == null)
                {
                    return null;
                }
                // YB data uses pretransformed positions (RHW) with a diffuse color and one texture
                // coordinate.
                vertexFormat = VertexFormat.PositionRhw | VertexFormat.Diffuse | VertexFormat.Texture1;
                num = u.H.Length * global::A.YB.K;
                F = global::A.YB.K;
            }
            // An empty chosen array gives zero bytes. This returns before any buffer is created or
            // A is released.
            if (num <= 0)
            {
                return null;
            }
            bool flag = false;
            DB dB;
            // The tag's A holds the buffer's capacity in bytes. A buffer that is too small is
            // passed to QG and dropped; a larger one is kept, so capacity never shrinks here.
            if (p != null)
            {
                dB = (DB)p.Tag;
                if (dB.A < num)
                {
                    this.QG(p);
                    p = null;
                    flag = true;
                }
            }
            else
            {
                // This point is reached only with at least one array non-null, so a new buffer is
                // always created when none was passed in.
                if (u.C != null || u.B != null || u.H != null)
                {
                    flag = true;
                }
            }
            if (flag)
            {
                // Dynamic buffers go in the default pool with dynamic, write-only usage; others
                // are write-only in the managed pool.
                if (C)
                {
                    p = new P(this, this.SD, num, Usage.Dynamic | Usage.WriteOnly, vertexFormat, Pool.Default);
                }
                else
                {
                    p = new P(this, this.SD, num, Usage.WriteOnly, vertexFormat, Pool.Managed);
                }
                // A new buffer's tag records its exact byte size and is registered through RG.
                dB = new DB();
                dB.A = num;
                p.Tag = dB;
                this.RG(p);
            }
            DB dB2 = (DB)p.Tag;
            int num2 = dB2.A;
            // The vertex count is reset before writing and then set to the length actually
            // written. The draw methods read this count rather than the capacity, so a reused
            // oversized buffer draws only the new vertices.
            dB2.B = 0;
            if (u.C != null)
            {
                // Locks the whole capacity, writes the array from offset 0 and unlocks inside the
                // using block.
                using (DataStream dataStream = p.Lock(0, num2, LockFlags.None))
                {
                    dataStream.WriteRange<V>(u.C);
                    p.Unlock();
                }
                dB2.B = u.C.Length;
            }
            else
            {
                if (u.B != null)
                {
                    using (DataStream dataStream2 = p.Lock(0, num2, LockFlags.None))
                    {
                        dataStream2.WriteRange<BB>(u.B);
                        p.Unlock();
                    }
                    dB2.B = u.B.Length;
                }
                else
                {
                    if (u.H != null)
                    {
                        using (DataStream dataStream3 = p.Lock(0, num2, LockFlags.None))
                        {
                            dataStream3.WriteRange<YB>(u.H);
                            p.Unlock();
                        }
                        dB2.B = u.H.Length;
                    }
                }
            }
            return p;
        }

        /// <summary>
        /// Selects the vertex declaration from the first non-empty array of U (C → KC, B → JC, H →
        /// PC) and then draws with the primitive kind held in U.A. If all three arrays are empty,
        /// the device keeps its previous declaration.
        /// </summary>
        internal bool MJ(VertexBuffer A, U B, int C)
        {
            BC bC = B.A;
            if (B.C != null && 0 < B.C.Length)
            {
                this.SD.VertexDeclaration = this.KC;
            }
            else
            {
                if (B.B != null && 0 < B.B.Length)
                {
                    this.SD.VertexDeclaration = this.JC;
                }
                else
                {
                    if (B.H != null && 0 < B.H.Length)
                    {
                        this.SD.VertexDeclaration = this.PC;
                    }
                }
            }
            return this.MJ(A, bC, C);
        }

        /// <summary>
        /// Binds the buffer to stream 0 with stride C and draws the vertex count stored in its DB
        /// tag. It returns true for any non-null buffer, even when B matches none of the three
        /// kinds and nothing is drawn.
        /// </summary>
        internal bool MJ(VertexBuffer A, BC B, int C)
        {
            if (A == null)
            {
                return false;
            }
            this.SD.SetStreamSource(0, A, 0, C);
            // The count comes from LJ's tag, not the buffer size. For example, 90 vertices give 30
            // triangles, 45 lines or 89 strip lines.
            int b = ((DB)A.Tag).B;
            if (B == global::A.BC.G)
            {
                this.SD.DrawPrimitives(PrimitiveType.TriangleList, 0, b / 3);
            }
            else
            {
                if (B == global::A.BC.A)
                {
                    this.SD.DrawPrimitives(PrimitiveType.LineList, 0, b / 2);
                }
                else
                {
                    if (B == global::A.BC.B)
                    {
                        // A strip of n vertices has n - 1 lines; the count is passed through
                        // unchanged.
                        this.SD.DrawPrimitives(PrimitiveType.LineStrip, 0, b - 1);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Indexed triangle draw, falling back to the non-indexed MJ when no index buffer is given.
        /// The index buffer must carry a DB tag whose B is the index count. BC.G uses declaration
        /// NC and BC.H uses PC; any other kind draws nothing and returns false.
        /// </summary>
        internal bool NJ(VertexBuffer A, IndexBuffer B, BC C, int F)
        {
            if (A == null)
            {
                return false;
            }
            if (B == null)
            {
                return this.MJ(A, C, F);
            }
            this.SD.SetStreamSource(0, A, 0, F);
            this.SD.Indices = B;
            DB dB = (DB)A.Tag;
            int b = dB.B;
            // The triangle count is the index count divided by three; the vertex count bounds the
            // range of indices used.
            DB dB2 = (DB)B.Tag;
            int b2 = dB2.B;
            if (C == global::A.BC.G)
            {
                this.SD.VertexDeclaration = this.NC;
                this.SD.DrawIndexedPrimitive(PrimitiveType.TriangleList, 0, 0, b, 0, b2 / 3);
                // The index binding is cleared after each path, so later non-indexed draws start
                // without it.
                this.SD.Indices = null;
            }
            else
            {
                if (C == global::A.BC.H)
                {
                    this.SD.VertexDeclaration = this.PC;
                    this.SD.DrawIndexedPrimitive(PrimitiveType.TriangleList, 0, 0, b, 0, b2 / 3);
                    this.SD.Indices = null;
                }
                else
                {
                    this.SD.Indices = null;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Like NJ but keyed by CC, with the stride chosen here: 28 bytes for CC.A, SB.H for CC.B
        /// and 16 otherwise. Without an index buffer it falls back to PJ.
        /// </summary>
        internal bool OJ(VertexBuffer A, IndexBuffer B, CC C)
        {
            if (A == null)
            {
                return false;
            }
            if (B == null)
            {
                return this.PJ(A, C);
            }
            // The stride must match the vertex layout the buffer was filled with, or the device
            // reads vertices at the wrong offsets.
            int size = 0;
            if (C == global::A.CC.A)
            {
                size = 28;
            }
            else
            {
                if (C == global::A.CC.B)
                {
                    size = global::A.SB.H;
                }
                else
                {
                    size = 16;
                }
            }
            this.SD.SetStreamSource(0, A, 0, size);
            this.SD.Indices = B;
            DB dB = (DB)A.Tag;
            int b = dB.B;
            DB dB2 = (DB)B.Tag;
            int b2 = dB2.B;
            // CC.A draws with declaration NC and CC.B with QC; in both cases the triangle count is
            // the index count divided by three.
            if (C == global::A.CC.A)
            {
                this.SD.VertexDeclaration = this.NC;
                this.SD.DrawIndexedPrimitive(PrimitiveType.TriangleList, 0, 0, b, 0, b2 / 3);
                this.SD.Indices = null;
            }
            else
            {
                if (C == global::A.CC.B)
                {
                    this.SD.VertexDeclaration = this.QC;
                    this.SD.DrawIndexedPrimitive(PrimitiveType.TriangleList, 0, 0, b, 0, b2 / 3);
                    this.SD.Indices = null;
                }
                else
                {
                    // Other kinds have already bound the stream and indices; the indices are
                    // cleared and false signals that nothing was drawn.
                    this.SD.Indices = null;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Non-indexed draw keyed by CC. CC.A draws triangles with NC at stride 28, while CC.C and
        /// CC.F draw a line list or line strip with OC at stride 16.
        /// </summary>
        internal bool PJ(VertexBuffer A, CC B)
        {
            if (A == null)
            {
                return false;
            }
            int size = 0;
            if (B == global::A.CC.A)
            {
                size = 28;
            }
            else
            {
                // Every kind other than CC.A is bound at stride 16, including kinds that then
                // return false.
                size = 16;
            }
            this.SD.SetStreamSource(0, A, 0, size);
            int b = ((DB)A.Tag).B;
            if (B == global::A.CC.A)
            {
                this.SD.VertexDeclaration = this.NC;
                this.SD.DrawPrimitives(PrimitiveType.TriangleList, 0, b / 3);
            }
            else
            {
                // A line list uses two vertices per line and a strip uses count minus one lines.
                // For example, 10 vertices give 5 list lines or 9 strip lines.
                if (B == global::A.CC.C)
                {
                    this.SD.VertexDeclaration = this.OC;
                    this.SD.DrawPrimitives(PrimitiveType.LineList, 0, b / 2);
                }
                else
                {
                    if (B == global::A.CC.F)
                    {
                        this.SD.VertexDeclaration = this.OC;
                        this.SD.DrawPrimitives(PrimitiveType.LineStrip, 0, b - 1);
                    }
                    else
                    {
                        // Other kinds leave the stream bound but issue no draw and report false.
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
