/*
 * Turns polylines into triangle lists for drawing lines with a width. Each segment becomes a quad
 * by offsetting its two endpoints by half the line width to either side. The builders differ in
 * what they add: wedge triangles at corners, circle fans as round joins and caps, per-point color
 * gradients, tolerance-based point thinning, or treating points as disjoint pairs. Every builder
 * appends through AddVertex into a presized array while keeping a running count, and CK, DK and FK
 * trim the array to that count before returning. HK instead sends the raw points as a line strip,
 * and IK compares an array length against AD.
 */
namespace A
{
    using Arction.WPF.LightningChartUltimate;
    using SharpDX;
    using SharpDX.Direct3D9;
    using System;

    internal partial class JJ : SharpDX.Component
    {
        /// <summary>
        /// Builds a single-color polyline whose corners are filled. Each segment gives one quad,
        /// and each interior vertex gives two triangles that bridge the gap between the outgoing
        /// and incoming side edges. Returns null for fewer than two points.
        /// </summary>
        private YI[] CK(PointFloat[] A, LineStyle B)
        {
            int pointCount = A.Length;
            if (pointCount < 2)
            {
                return null;
            }
            int segmentCount = pointCount - 1;
            // Sized for 2 triangles per segment plus 2 per join. With 4 points (3 segments) that
            // is 6 + 4 = 10 triangles, or 30 entries, out of the (3*4-1)*3 = 33 allocated. The
            // array is trimmed to the written count at the end.
            YI[] vertices = new YI[(segmentCount * 4 - 1) * 3];
            PointFloat end = default(PointFloat);
            PointFloat startSide1 = default(PointFloat);
            PointFloat endSide1 = default(PointFloat);
            PointFloat startSide2 = default(PointFloat);
            PointFloat endSide2 = default(PointFloat);
            PointFloat nextEnd = default(PointFloat);
            PointFloat nextStartSide1 = default(PointFloat);
            PointFloat nextEndSide1 = default(PointFloat);
            PointFloat nextStartSide2 = default(PointFloat);
            PointFloat nextEndSide2 = default(PointFloat);
            PointFloat[] join = new PointFloat[6];
            // Angles carry across iterations, so a zero-length segment reuses the last computed
            // direction, and the first segment uses 0 if it is degenerate.
            float angle = 0f;
            float nextAngle = 0f;
            float halfWidth = B.m_fWidth / 2f;
            int count = 0;
            // Join triangles are computed while looking ahead to the next segment, but they are
            // written at the start of the next kept iteration, ahead of that segment's quad.
            bool joinPending = false;
            int color = B.m_color.ToArgb();
            PointFloat previous = default(PointFloat);
            for (int index = 0; index < segmentCount; index++)
            {
                if (index == 0)
                {
                    previous = A[0];
                }
                else
                {
                    // A point exactly equal to the last kept point is skipped, and no new segment
                    // state is computed for it.
                    if (A[index].X == previous.X && A[index].Y == previous.Y)
                    {
                        continue;
                    }
                    previous = A[index];
                }
                bool isLast = index == segmentCount - 1;
                if (joinPending)
                {
                    for (int joinIndex = 0; joinIndex < join.Length; joinIndex++)
                    {
                        AddVertex(vertices, ref count, join[joinIndex].X, join[joinIndex].Y, color);
                    }
                    joinPending = false;
                }
                // Only the first segment computes its own side points. Later segments take the
                // look-ahead values from the previous iteration, so each segment's geometry is
                // computed once.
                if (index == 0)
                {
                    PointFloat start = A[index];
                    end = A[index + 1];
                    if (start.X != end.X || start.Y != end.Y)
                    {
                        angle = ChartTools.CalcAngleOfLineVectorFloat(start, end);
                    }
                    GetSides(start, end, angle, halfWidth, out startSide1, out endSide1, out startSide2, out endSide2);
                }
                else
                {
                    angle = nextAngle;
                    end = nextEnd;
                    startSide1 = nextStartSide1;
                    endSide1 = nextEndSide1;
                    startSide2 = nextStartSide2;
                    endSide2 = nextEndSide2;
                }
                if (!isLast)
                {
                    // Looks ahead: the next segment starts where this one ends, so its sides can
                    // be computed now and the join built from both.
                    PointFloat nextStart = end;
                    nextEnd = A[index + 2];
                    if (nextStart.X != nextEnd.X || nextStart.Y != nextEnd.Y)
                    {
                        nextAngle = ChartTools.CalcAngleOfLineVectorFloat(nextStart, nextEnd);
                    }
                    GetSides(nextStart, nextEnd, nextAngle, halfWidth, out nextStartSide1, out nextEndSide1, out nextStartSide2, out nextEndSide2);
                    // The first join triangle connects side 1 of this segment's end to side 1 of
                    // the next segment's start, pivoting on the shared vertex, and the second does
                    // the same on side 2. On a straight continuation the side points coincide, so
                    // both triangles have zero area.
                    join[0] = endSide1;
                    join[1] = nextStartSide1;
                    join[2] = end;
                    join[3] = end;
                    join[4] = nextStartSide2;
                    join[5] = endSide2;
                    joinPending = true;
                }
                // Quad for the current segment, with the same color at both ends.
                AddSegment(vertices, ref count, startSide1, endSide1, startSide2, endSide2, color, color);
            }
            // Drops the unused tail so callers get exactly the vertices written.
            Array.Resize<YI>(ref vertices, count);
            return vertices;
        }

        /// <summary>
        /// Builds a polyline with per-point colors. C adds a circle fan at each segment end except
        /// the last, and at the last one too when the first and last points are equal. F adds one
        /// fan at the end point of the first segment. G supplies one ARGB color per point.
        /// </summary>
        private YI[] DK(PointFloat[] A, LineStyle B, bool C, bool F, int[] G)
        {
            int pointCount = A.Length;
            int lineColor = B.m_color.ToArgb();
            // With no color array or a length mismatch, every point gets the line style's color.
            if (G == null || G.Length != A.Length)
            {
                G = new int[pointCount];
                for (int i = 0; i < pointCount; i++)
                {
                    G[i] = lineColor;
                }
            }
            float halfWidth = B.m_fWidth / 2f;
            if (pointCount < 2)
            {
                return null;
            }
            // Fan resolution grows with the square root of the width. Width 8 gives 4 +
            // 2*(int)sqrt(16) = 12 segments, width 2 gives 8, and width 1 gives 4 + 2*1 = 6.
            int circleSegments = 4 + 2 * (int)Math.Sqrt((double)(B.m_fWidth + B.m_fWidth));
            Vector2[] circle = CreateCircle(halfWidth, circleSegments);
            int segmentCount = pointCount - 1;
            // Upper bound of 2 triangles per segment plus one fan per interior vertex. With C
            // there is one fan per segment, and F adds one more fan. The result is trimmed after
            // filling.
            int triangleCount = segmentCount * 2 + (segmentCount - 1) * circleSegments;
            if (C)
            {
                triangleCount = segmentCount * 2 + segmentCount * circleSegments;
            }
            if (F)
            {
                triangleCount += circleSegments;
            }
            YI[] vertices = new YI[triangleCount * 3];
            PointFloat end = default(PointFloat);
            PointFloat startSide1 = default(PointFloat);
            PointFloat endSide1 = default(PointFloat);
            PointFloat startSide2 = default(PointFloat);
            PointFloat endSide2 = default(PointFloat);
            PointFloat nextEnd = default(PointFloat);
            PointFloat nextStartSide1 = default(PointFloat);
            PointFloat nextEndSide1 = default(PointFloat);
            PointFloat nextStartSide2 = default(PointFloat);
            PointFloat nextEndSide2 = default(PointFloat);
            float angle = 0f;
            float nextAngle = 0f;
            int count = 0;
            int startColor = 0;
            int endColor = 0;
            int lastIndex = A.Length - 1;
            // The polyline counts as closed when its first and last points are exactly equal. This
            // lets C round the final vertex as well.
            bool closed = A[0].X == A[lastIndex].X && A[0].Y == A[lastIndex].Y;
            PointFloat previous = default(PointFloat);
            for (int index = 0; index < segmentCount; index++)
            {
                if (index == 0)
                {
                    previous = A[0];
                }
                else
                {
                    if (A[index].X == previous.X && A[index].Y == previous.Y)
                    {
                        continue;
                    }
                    previous = A[index];
                }
                bool isLast = index == segmentCount - 1;
                if (index == 0)
                {
                    PointFloat start = A[index];
                    end = A[index + 1];
                    // Each quad runs from the start point's color to the end point's color, and
                    // the vertex colors produce a gradient along the segment.
                    startColor = G[index];
                    endColor = G[index + 1];
                    if (F)
                    {
                        // Emitted before the first quad, so it lies underneath it in draw order.
                        AddCircleFan(vertices, ref count, end, circle, endColor);
                    }
                    if (start.X != end.X || start.Y != end.Y)
                    {
                        angle = ChartTools.CalcAngleOfLineVectorFloat(start, end);
                    }
                    GetSides(start, end, angle, halfWidth, out startSide1, out endSide1, out startSide2, out endSide2);
                }
                else
                {
                    angle = nextAngle;
                    end = nextEnd;
                    startSide1 = nextStartSide1;
                    endSide1 = nextEndSide1;
                    startSide2 = nextStartSide2;
                    endSide2 = nextEndSide2;
                    // The previous end color becomes this segment's start color, so neighbouring
                    // quads share the color at their common vertex.
                    startColor = endColor;
                    endColor = G[index + 1];
                }
                if (!isLast)
                {
                    PointFloat nextStart = end;
                    nextEnd = A[index + 2];
                    if (nextStart.X != nextEnd.X || nextStart.Y != nextEnd.Y)
                    {
                        nextAngle = ChartTools.CalcAngleOfLineVectorFloat(nextStart, nextEnd);
                    }
                    GetSides(nextStart, nextEnd, nextAngle, halfWidth, out nextStartSide1, out nextEndSide1, out nextStartSide2, out nextEndSide2);
                }
                AddSegment(vertices, ref count, startSide1, endSide1, startSide2, endSide2, startColor, endColor);
                // Round join at the segment end. On the last segment it is added only when the
                // polyline is closed.
                if (C && (!isLast || closed))
                {
                    AddCircleFan(vertices, ref count, end, circle, endColor);
                }
            }
            Array.Resize<YI>(ref vertices, count);
            return vertices;
        }

        /// <summary>
        /// Treats the points as independent segments (A[0]-A[1], A[2]-A[3], ...) with per-point
        /// colors. It puts a circle fan at each segment's start and another at the final segment's
        /// end. Returns null for fewer than two points.
        /// </summary>
        private YI[] EK(PointFloat[] A, LineStyle B, int[] C)
        {
            int pointCount = A.Length;
            int lineColor = B.m_color.ToArgb();
            if (C == null || C.Length != A.Length)
            {
                C = new int[pointCount];
                for (int i = 0; i < pointCount; i++)
                {
                    C[i] = lineColor;
                }
            }
            float halfWidth = B.m_fWidth / 2f;
            if (pointCount < 2)
            {
                return null;
            }
            int circleSegments = 4 + 2 * (int)Math.Sqrt((double)(B.m_fWidth + B.m_fWidth));
            Vector2[] circle = CreateCircle(halfWidth, circleSegments);
            // An odd trailing point is ignored: 5 points give 2 pairs.
            int pairCount = pointCount / 2;
            // Exact size: each pair writes 2 triangles and one fan, plus one closing fan. For 2
            // pairs with 8-segment fans that is 4 + 3*8 = 28 triangles (84 entries), which is why
            // no trim follows.
            int triangleCount = pairCount * 2 + (pairCount + 1) * circleSegments;
            YI[] vertices = new YI[triangleCount * 3];
            float angle = 0f;
            int count = 0;
            for (int pair = 0; pair < pairCount; pair++)
            {
                PointFloat start = A[pair * 2];
                PointFloat end = A[pair * 2 + 1];
                int startColor = C[pair * 2];
                int endColor = C[pair * 2 + 1];
                AddCircleFan(vertices, ref count, start, circle, startColor);
                // A pair with identical points keeps the previous pair's angle, so its zero-length
                // quad is still oriented.
                if (start.X != end.X || start.Y != end.Y)
                {
                    angle = ChartTools.CalcAngleOfLineVectorFloat(start, end);
                }
                PointFloat startSide1, endSide1, startSide2, endSide2;
                GetSides(start, end, angle, halfWidth, out startSide1, out endSide1, out startSide2, out endSide2);
                AddSegment(vertices, ref count, startSide1, endSide1, startSide2, endSide2, startColor, endColor);
                if (pair == pairCount - 1)
                {
                    AddCircleFan(vertices, ref count, end, circle, endColor);
                }
            }
            return vertices;
        }

        /// <summary>
        /// Builds an unjoined, single-color polyline and thins it first. A point within 1 unit on
        /// both axes of the last kept point is skipped. Returns null for fewer than two points.
        /// </summary>
        private YI[] FK(PointFloat[] A, LineStyle B)
        {
            int pointCount = A.Length;
            if (pointCount < 2)
            {
                return null;
            }
            int segmentCount = pointCount - 1;
            // Two triangles per segment, trimmed to the written count after the loop.
            YI[] vertices = new YI[segmentCount * 2 * 3];
            PointFloat end = default(PointFloat);
            PointFloat startSide1 = default(PointFloat);
            PointFloat endSide1 = default(PointFloat);
            PointFloat startSide2 = default(PointFloat);
            PointFloat endSide2 = default(PointFloat);
            PointFloat nextEnd = default(PointFloat);
            PointFloat nextStartSide1 = default(PointFloat);
            PointFloat nextEndSide1 = default(PointFloat);
            PointFloat nextStartSide2 = default(PointFloat);
            PointFloat nextEndSide2 = default(PointFloat);
            float angle = 0f;
            float nextAngle = 0f;
            float halfWidth = B.m_fWidth / 2f;
            int count = 0;
            int color = B.m_color.ToArgb();
            // The thinning box is ±1 on each axis. With a previous point of (10, 10), a point at
            // (10.5, 9.2) is skipped, while (11.5, 10) is kept.
            float tolerance = 1f;
            PointFloat previous = default(PointFloat);
            for (int index = 0; index < segmentCount; index++)
            {
                if (index == 0)
                {
                    previous = A[0];
                }
                else
                {
                    if (A[index].X >= previous.X - tolerance && A[index].X <= previous.X + tolerance
                        && A[index].Y >= previous.Y - tolerance && A[index].Y <= previous.Y + tolerance)
                    {
                        continue;
                    }
                    previous = A[index];
                }
                bool isLast = index == segmentCount - 1;
                if (index == 0)
                {
                    PointFloat start = A[index];
                    end = A[index + 1];
                    if (start.X != end.X || start.Y != end.Y)
                    {
                        angle = ChartTools.CalcAngleOfLineVectorFloat(start, end);
                    }
                    GetSides(start, end, angle, halfWidth, out startSide1, out endSide1, out startSide2, out endSide2);
                }
                else
                {
                    angle = nextAngle;
                    end = nextEnd;
                    startSide1 = nextStartSide1;
                    endSide1 = nextEndSide1;
                    startSide2 = nextStartSide2;
                    endSide2 = nextEndSide2;
                }
                if (!isLast)
                {
                    PointFloat nextStart = end;
                    nextEnd = A[index + 2];
                    if (nextEnd.X == nextStart.X && nextStart.Y == nextEnd.Y)
                    {
                        continue;
                    }
                    nextAngle = ChartTools.CalcAngleOfLineVectorFloat(nextStart, nextEnd);
                    GetSides(nextStart, nextEnd, nextAngle, halfWidth, out nextStartSide1, out nextEndSide1, out nextStartSide2, out nextEndSide2);
                }
                AddSegment(vertices, ref count, startSide1, endSide1, startSide2, endSide2, color, color);
            }
            Array.Resize<YI>(ref vertices, count);
            return vertices;
        }

        /// <summary>
        /// Draws every other segment as a single-color quad: (A[0], A[1]), (A[2], A[3]), and so on,
        /// with no joins. With 5 points, index takes the values 0 and 2, so A[4] is not drawn.
        /// Returns null for fewer than two points.
        /// </summary>
        private YI[] GK(PointFloat[] A, LineStyle B)
        {
            int pointCount = A.Length;
            if (pointCount < 2)
            {
                return null;
            }
            int segmentCount = pointCount - 1;
            YI[] vertices = new YI[segmentCount * 2 * 3];
            float angle = 0f;
            float halfWidth = B.m_fWidth / 2f;
            int count = 0;
            int color = B.m_color.ToArgb();
            // Stepping by 2 keeps the pairs disjoint, and the bound segmentCount guarantees that
            // index + 1 is a valid point.
            for (int index = 0; index < segmentCount; index += 2)
            {
                PointFloat start = A[index];
                PointFloat end = A[index + 1];
                if (start.X != end.X || start.Y != end.Y)
                {
                    angle = ChartTools.CalcAngleOfLineVectorFloat(start, end);
                }
                PointFloat startSide1, endSide1, startSide2, endSide2;
                GetSides(start, end, angle, halfWidth, out startSide1, out endSide1, out startSide2, out endSide2);
                AddSegment(vertices, ref count, startSide1, endSide1, startSide2, endSide2, color, color);
            }
            return vertices;
        }

        /// <summary>
        /// Sends the points as one line strip, one vertex per point in the style's color, with no
        /// width applied. It does nothing when TD is null.
        /// </summary>
        internal void HK(PointFloat[] A, LineStyle B)
        {
            if (this.TD == null)
            {
                return;
            }
            YI[] vertices = new YI[A.Length];
            int pointCount = A.Length;
            int color = B.m_color.ToArgb();
            int count = 0;
            for (int index = 0; index < pointCount; index++)
            {
                AddVertex(vertices, ref count, A[index].X, A[index].Y, color);
            }
            // When M is set, the YI vertices go to ZJ directly. Otherwise they are converted by
            // LF.H and drawn as AJ.
            if (M)
            {
                this.ZJ<YI>(PrimitiveType.LineStrip, vertices);
                return;
            }
            this.ZJ<AJ>(PrimitiveType.LineStrip, LF.H(vertices));
        }

        /// <summary>
        /// Returns true when the array that M selects (C when M is set, B otherwise) is non-null
        /// and longer than AD. A null argument gives false.
        /// </summary>
        internal bool IK(XI A)
        {
            if (A == null)
            {
                return false;
            }
            if (M)
            {
                if (A.C != null && A.C.Length > this.AD)
                {
                    return true;
                }
            }
            else if (A.B != null && A.B.Length > this.AD)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns segmentCount points evenly spaced on a circle of the given radius around the
        /// origin. It starts at (radius, 0) and steps by 2π/segmentCount. For radius 2 and 4
        /// segments the points are about (2,0), (0,2), (-2,0), (0,-2).
        /// </summary>
        private static Vector2[] CreateCircle(float radius, int segmentCount)
        {
            Vector2 unit = new Vector2(1f, 0f);
            Matrix scaling = Matrix.Scaling(radius, radius, 0f);
            Matrix rotation = Matrix.Identity;
            Vector2[] circle = new Vector2[segmentCount];
            for (int segment = 0; segment < segmentCount; segment++)
            {
                // The rotation used here is the one set on the previous pass, so point 0 uses the
                // identity and point i uses i steps of rotation. The zero z-scale does not matter
                // for 2D points.
                circle[segment] = Vector2.TransformCoordinate(unit, rotation * scaling);
                rotation = Matrix.RotationZ((segment + 1) * 2f * 3.1415927f / segmentCount);
            }
            return circle;
        }

        /// <summary>
        /// Offsets both endpoints perpendicular to the segment by halfWidth. Side 1 lies at angle -
        /// π/2 and side 2 at angle + π/2, with the angle treated as radians. For angle 0 and
        /// halfWidth 2, side 1 is shifted by (0, -2) and side 2 by (0, +2).
        /// </summary>
        private static void GetSides(PointFloat start, PointFloat end, float angle, float halfWidth,
            out PointFloat startSide1, out PointFloat endSide1, out PointFloat startSide2, out PointFloat endSide2)
        {
            float offsetX = halfWidth * (float)Math.Cos((double)(angle - 1.5707964f));
            float offsetY = halfWidth * (float)Math.Sin((double)(angle - 1.5707964f));
            startSide1 = OffsetPoint(start, offsetX, offsetY);
            endSide1 = OffsetPoint(end, offsetX, offsetY);
            offsetX = halfWidth * (float)Math.Cos((double)(angle + 1.5707964f));
            offsetY = halfWidth * (float)Math.Sin((double)(angle + 1.5707964f));
            startSide2 = OffsetPoint(start, offsetX, offsetY);
            endSide2 = OffsetPoint(end, offsetX, offsetY);
        }

        /// <summary>
        /// Returns the point moved by the given offsets. The input point is passed by value, so the
        /// caller's point is unchanged.
        /// </summary>
        private static PointFloat OffsetPoint(PointFloat point, float offsetX, float offsetY)
        {
            PointFloat result = default(PointFloat);
            result.X = point.X + offsetX;
            result.Y = point.Y + offsetY;
            return result;
        }

        /// <summary>
        /// Writes the quad startSide1, endSide1, endSide2, startSide2 as the two triangles (s1, e2,
        /// s2) and (s1, e1, e2), which share the e2-s1 diagonal. Start corners get startColor and
        /// end corners get endColor, so color interpolates along the segment.
        /// </summary>
        private static void AddSegment(YI[] vertices, ref int count, PointFloat startSide1, PointFloat endSide1,
            PointFloat startSide2, PointFloat endSide2, int startColor, int endColor)
        {
            AddVertex(vertices, ref count, startSide1.X, startSide1.Y, startColor);
            AddVertex(vertices, ref count, endSide2.X, endSide2.Y, endColor);
            AddVertex(vertices, ref count, startSide2.X, startSide2.Y, startColor);
            AddVertex(vertices, ref count, startSide1.X, startSide1.Y, startColor);
            AddVertex(vertices, ref count, endSide1.X, endSide1.Y, endColor);
            AddVertex(vertices, ref count, endSide2.X, endSide2.Y, endColor);
        }

        /// <summary>
        /// Writes one triangle per circle point: the center, that rim point, and the next rim
        /// point, all in one color. This is 3 * circle.Length entries.
        /// </summary>
        private static void AddCircleFan(YI[] vertices, ref int count, PointFloat center, Vector2[] circle, int color)
        {
            for (int segment = 0; segment < circle.Length; segment++)
            {
                int next = segment + 1;
                // The last triangle wraps back to rim point 0 to close the disc.
                if (segment == circle.Length - 1)
                {
                    next = 0;
                }
                AddVertex(vertices, ref count, center.X, center.Y, color);
                AddVertex(vertices, ref count, center.X + circle[segment].X, center.Y + circle[segment].Y, color);
                AddVertex(vertices, ref count, center.X + circle[next].X, center.Y + circle[next].Y, color);
            }
        }

        /// <summary>
        /// Stores x in B, y in C and the ARGB color in F at the current count, then advances the
        /// count. Callers must have sized the array, or the array write throws
        /// IndexOutOfRangeException.
        /// </summary>
        private static void AddVertex(YI[] vertices, ref int count, float x, float y, int color)
        {
            vertices[count].B = x;
            vertices[count].C = y;
            vertices[count].F = color;
            count++;
        }
    }
}
