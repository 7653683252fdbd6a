/*
 * Builds triangle-list vertex arrays that draw a polyline as a band of the given width. Each
 * segment is pushed out by half the width on both sides, at right angles to its direction, and
 * split into two triangles. Corners are filled in one of two ways: MakeLineArray adds a round fan
 * of triangles around each joint point, and the textured and color-index builders add two wedge
 * triangles per inner point. In each loop the next segment's corners are computed one iteration
 * ahead and then taken over as the current segment's corners. The legend method picks a pattern
 * scale from the requested pattern and hands the work to MakeLineDrawData with one fixed pattern
 * value.
 */
using System;
using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
using SharpDX;

namespace Arction.RenderingEngine9
{
    public partial class RenderingEngine9 : RenderingEngineBase
    {
        #region Methods.

        /// <summary>
        /// Returns a triangle list with three DotVertex entries per triangle, colored through
        /// colorIndices, with round joints drawn as circle fans. It returns null for fewer than two
        /// points, and colorIndices must not be null because its Length is read.
        /// </summary>
        private DotVertex[] MakeLineArray(PointFloat[] points, float lineWidth, LinePattern linePattern, int patternScale, LineAntialias aa, Arction.RenderingDefinitions.LineJointMitering join, bool allowEndJoint, bool forceBeginJoint, float[] colorIndices)
        {
            bool indiffect = false;

            int np = points.Length;
            // Half the line width is both the perpendicular offset of each band edge and the
            // radius of every joint fan.
            float v_offset = lineWidth / 2f;
            if (np < 2)
            {
                return null;
            }
            // Number of triangles in each round fan, which grows with the width. For example,
            // lineWidth 8 gives 4 + 2 * (int)Math.Sqrt(16) = 12, lineWidth 1 gives 4 + 2 * 1 = 6,
            // and lineWidth 0 gives 4.
            int POINT_COUNT = 4 + 2 * (int)Math.Sqrt(2 * lineWidth);
            SharpDX.Vector2 p_ = new Vector2(1f, 0f);
            Matrix mS = Matrix.Scaling((float)v_offset, (float)v_offset, 0f);
            Matrix mR = Matrix.Identity;
            Vector2[] rp = new Vector2[POINT_COUNT];
            // Each rp[i] is (v_offset, 0) turned by i * 2π / POINT_COUNT. mR is updated at the end
            // of each pass, so rp[0] uses the identity and, with 12 points, each later entry turns
            // 30 degrees more.
            for (int i = 0; i < POINT_COUNT; i++)
            {
                rp[i] = p_;
                rp[i] = Vector2.TransformCoordinate(rp[i], mR * mS);
                mR = Matrix.RotationZ((i + 1) * 2f * (float)Math.PI / POINT_COUNT);
            }
            int nSegs = np - 1;
            int first = 0;
            int last = points.Length - 1;
            // Exact float equality is required, so a last point that differs from the first by any
            // amount leaves the line open and gets no end fan from this test.
            bool closedLine = points[first].X == points[last].X && points[first].Y == points[last].Y;
            // The count is in triangles and the array below multiplies it by three. Each segment
            // gives two quad triangles, and each inner point gives one rounded fan. With
            // allowEndJoint, or for a closed line, the last point gets a fan too, and forceBeginJoint
            // adds a fan at the first point. For example, 3 points and a POINT_COUNT of 6 give
            // 2 * 2 + 1 * 6 = 10 triangles, which is 30 vertices.
            int nVerticesNeeded = nSegs * 2 + (nSegs - 1) * POINT_COUNT;
            if (allowEndJoint || closedLine)
            {
                nVerticesNeeded = nSegs * 2 + nSegs * POINT_COUNT;
            }
            if (forceBeginJoint)
            {
                nVerticesNeeded = nVerticesNeeded + POINT_COUNT;
            }
            if (indiffect)
            {
                nVerticesNeeded = nVerticesNeeded + POINT_COUNT;
                if (nSegs == 1)
                {
                    nVerticesNeeded += POINT_COUNT;
                }
            }
            // Sized for the largest case. The loop can stop early, so the array is trimmed to the
            // written count before it is returned.
            DotVertex[] verts = new DotVertex[nVerticesNeeded * 3];
            PointFloat basePoint = new PointFloat();
            PointFloat nextPoint = new PointFloat();
            // Corners of the current segment. The plain names sit at basePoint and the underscored
            // names at nextPoint; the prev* variables below hold the next segment's corners,
            // computed one pass ahead.
            PointFloat nextPositiveJoint = new PointFloat();
            PointFloat nextPositiveJoint_ = new PointFloat();
            PointFloat nextNegativeJoint = new PointFloat();
            PointFloat nextNegativeJoint_ = new PointFloat();
            PointFloat prevPositiveJoint = new PointFloat();
            PointFloat prevPositiveJoint_ = new PointFloat();
            PointFloat prevNegativeJoint = new PointFloat();
            PointFloat prevNegativeJoint_ = new PointFloat();
            PointFloat prevFarPositiveJoint = new PointFloat();
            PointFloat prevFarNegativeJoint = new PointFloat();
            float angle = 0f;
            float angle2 = 0f;
            int v = 0;
            bool lastSeg = false;
            int nSegsMinusOne = nSegs - 1;
            if (indiffect)
            {
                lastSeg = true;
            }
            int colorLength = colorIndices.Length;
            for (int i = 0; i < nSegs; i++)
            {
                bool firstSeg;
                if (!indiffect)
                {
                    firstSeg = i == 0;
                    lastSeg = i == nSegsMinusOne;
                }
                else
                {
                    lastSeg = !lastSeg;
                    firstSeg = true;
                }
                // Stops when colorIndices has no entry for the segment's end point. For example, 5
                // points with 3 color indices emit only 2 segments, and the rest of the array is
                // trimmed away at the end.
                if (colorLength <= i + 1)
                {
                    break;
                }
                if (firstSeg)
                {
                    basePoint = points[i];
                    nextPoint = points[i + 1];
                    // The optional begin fan is centered on points[0] but takes colorIndices[1],
                    // the same index as the segment's end.
                    if (forceBeginJoint)
                    {
                        for (int k = 0; k < POINT_COUNT; ++k)
                        {
                            verts[v].x = basePoint.X; verts[v].y = basePoint.Y; verts[v].index = colorIndices[i + 1]; v++;
                            verts[v].x = basePoint.X + rp[k].X; verts[v].y = basePoint.Y + rp[k].Y; verts[v].index = colorIndices[i + 1]; v++;
                            int k2 = k + 1;
                            // Wraps k2 to 0 so the last fan triangle closes the circle back to
                            // rp[0].
                            if (k == POINT_COUNT - 1)
                                k2 = 0;
                            verts[v].x = basePoint.X + rp[k2].X; verts[v].y = basePoint.Y + rp[k2].Y; verts[v].index = colorIndices[i + 1]; v++;
                        }
                    }
                    // More than one line no pts?
                    if (basePoint.X != nextPoint.X || basePoint.Y != nextPoint.Y)
                    {
                        // Angle of line #1
                        float dx = nextPoint.X - basePoint.X
                        ;
                        // When both points coincide, the angle keeps its earlier value. For the
                        // first segment that is 0, which gives the offset (0, -v_offset).
                        angle = (float)Math.Atan2((nextPoint.Y - basePoint.Y), dx);
                    }
                    // perpendicular offset lw/2 * (sin(theta), -cos(theta))
                    float offsetX = v_offset * (float)Math.Sin(angle);
                    float offsetY = -v_offset * (float)Math.Cos(angle);
                    // Example: width 4, base (0,0), next (10,0) and angle 0 give the offset
                    // (0,-2). So nextPositiveJoint is (0,-2), nextNegativeJoint_ is (10,-2),
                    // nextNegativeJoint is (0,2) and nextPositiveJoint_ is (10,2).
                    nextPositiveJoint.X = basePoint.X + offsetX;
                    nextPositiveJoint.Y = basePoint.Y + offsetY;
                    nextNegativeJoint_.X = nextPoint.X + offsetX;
                    nextNegativeJoint_.Y = nextPoint.Y + offsetY;
                    nextNegativeJoint.X = basePoint.X - offsetX;
                    nextNegativeJoint.Y = basePoint.Y - offsetY;
                    nextPositiveJoint_.X = nextPoint.X - offsetX;
                    nextPositiveJoint_.Y = nextPoint.Y - offsetY;
                }
                else
                {
                    // Takes the corners computed one pass ahead. After this mapping, basePoint is
                    // points[i], nextPoint is points[i+1], and each corner variable has the same
                    // role it has in the first-segment branch.
                    angle = angle2;
                    basePoint = prevPositiveJoint;
                    nextPoint = prevNegativeJoint;
                    nextPositiveJoint = prevPositiveJoint_;
                    nextPositiveJoint_ = prevFarNegativeJoint;
                    nextNegativeJoint = prevNegativeJoint_;
                    nextNegativeJoint_ = prevFarPositiveJoint;
                }
                // Computes segment i+1, from points[i+1] to points[i+2]. The i < nSegs - 1 test
                // keeps points[i + 2] in range; a zero-length next segment reuses the earlier
                // angle2.
                if (!lastSeg && i < nSegs - 1)
                {
                    prevPositiveJoint = nextPoint;
                    prevNegativeJoint = points[i + 2];
                    if (prevPositiveJoint.X != prevNegativeJoint.X || prevPositiveJoint.Y != prevNegativeJoint.Y)
                    {
                        float dx = prevNegativeJoint.X - prevPositiveJoint.X;
                        angle2 = (float)Math.Atan2((prevNegativeJoint.Y - prevPositiveJoint.Y), dx);
                    }
                    // perpendicular offset lw/2 * (sin(theta), -cos(theta))
                    float offsetX = v_offset * (float)Math.Sin(angle2);
                    float offsetY = -v_offset * (float)Math.Cos(angle2);
                    prevPositiveJoint_.X = prevPositiveJoint.X + offsetX;
                    prevPositiveJoint_.Y = prevPositiveJoint.Y + offsetY;
                    prevFarPositiveJoint.X = prevNegativeJoint.X + offsetX;
                    prevFarPositiveJoint.Y = prevNegativeJoint.Y + offsetY;
                    prevNegativeJoint_.X = prevPositiveJoint.X - offsetX;
                    prevNegativeJoint_.Y = prevPositiveJoint.Y - offsetY;
                    prevFarNegativeJoint.X = prevNegativeJoint.X - offsetX;
                    prevFarNegativeJoint.Y = prevNegativeJoint.Y - offsetY;
                }
                // Two triangles, (base+o, next−o, base−o) and (base+o, next+o, next−o), cover the
                // segment's rectangle. Start corners take colorIndices[i] and end corners
                // colorIndices[i+1], so the color can change along the segment.
                verts[v].x = nextPositiveJoint.X;
                verts[v].y = nextPositiveJoint.Y;
                verts[v].index = colorIndices[i];
                v++;
                verts[v].x = nextPositiveJoint_.X;
                verts[v].y = nextPositiveJoint_.Y;
                verts[v].index = colorIndices[i + 1];
                v++;
                verts[v].x = nextNegativeJoint.X;
                verts[v].y = nextNegativeJoint.Y;
                verts[v].index = colorIndices[i];
                v++;
                verts[v].x = nextPositiveJoint.X;
                verts[v].y = nextPositiveJoint.Y;
                verts[v].index = colorIndices[i];
                v++;
                verts[v].x = nextNegativeJoint_.X;
                verts[v].y = nextNegativeJoint_.Y;
                verts[v].index = colorIndices[i + 1];
                v++;
                verts[v].x = nextPositiveJoint_.X;
                verts[v].y = nextPositiveJoint_.Y;
                verts[v].index = colorIndices[i + 1];
                v++;

                // Every inner point gets a fan centered on nextPoint. The final point gets one
                // only for a closed line or with allowEndJoint, and these cases match the triangle
                // count worked out above.
                if (!lastSeg || (lastSeg & closedLine) || (lastSeg & allowEndJoint))
                {
                    for (int k = 0; k < POINT_COUNT; ++k)
                    {
                        verts[v].x = nextPoint.X; verts[v].y = nextPoint.Y; verts[v].index = colorIndices[i + 1]; v++;
                        verts[v].x = nextPoint.X + rp[k].X; verts[v].y = nextPoint.Y + rp[k].Y; verts[v].index = colorIndices[i + 1]; v++;
                        int k2 = k + 1;
                        if (k == POINT_COUNT - 1)
                            k2 = 0;
                        verts[v].x = nextPoint.X + rp[k2].X; verts[v].y = nextPoint.Y + rp[k2].Y; verts[v].index = colorIndices[i + 1]; v++;
                    }
                }
                if (indiffect)
                {
                    i++;
                }
            }
            // Shrinks the array to the vertices actually written, which is fewer than allocated
            // when the color check ended the loop early.
            Array.Resize<DotVertex>(ref verts, v);
            return verts;
        }

        /// <summary>
        /// Returns a triangle list of DrawVertex entries that carry texture positions, with two
        /// wedge triangles filling each corner. It returns null for fewer than two points.
        /// </summary>
        private DrawVertex[] MakeLineArray_Textured(PointFloat[] points, float lineWidth, int txLength, int[] txPositions)
        {
            int np = points.Length;
            if (np < 2)
            {
                return null;
            }
            int texLength = txLength;
            // no texture positions given: use the texture length for every point
            if (txPositions == null || txPositions.Length != points.Length)
            {
                // A txPositions array whose length differs from the point count is thrown away as
                // a whole, not merged, and every point gets txLength.
                txPositions = new int[np];
                for (int i = 0; i < np; i++)
                {
                    txPositions[i] = texLength;
                }
            }
            int nSegs = np - 1;
            // The size is exact: 6 vertices for each segment and 6 for each inner joint, so nSegs
            // * 6 + (nSegs - 1) * 6. For example, 3 points give 2 * 6 + 6 = 18.
            DrawVertex[] verts = new DrawVertex[(nSegs - 1) * 12 + 6];
            PointFloat baseInnerJoint = new PointFloat();
            PointFloat basePositiveJoint = new PointFloat();
            PointFloat baseNegativeJoint = new PointFloat();
            PointFloat nextInnerJoint = new PointFloat();
            PointFloat nextPositiveJoint = new PointFloat();
            PointFloat nextNegativeJoint = new PointFloat();
            PointFloat followBaseInnerJoint = new PointFloat();
            PointFloat followBasePositiveJoint = new PointFloat();
            PointFloat followBaseNegativeJoint = new PointFloat();
            PointFloat followNextInnerJoint = new PointFloat();
            PointFloat followNextPositiveJoint = new PointFloat();
            PointFloat followNextNegativeJoint = new PointFloat();
            PointFloat jointPoint1 = new PointFloat();
            PointFloat jointPoint2 = new PointFloat();
            PointFloat jointPoint3 = new PointFloat();
            PointFloat jointPoint4 = new PointFloat();
            PointFloat jointPoint5 = new PointFloat();
            PointFloat jointPoint6 = new PointFloat();
            float angle = 0f;
            float angle2 = 0f;
            float lineWidth2 = lineWidth / 2.0f;
            int v = 0;
            // A joint is prepared in pass i and written at the start of pass i+1. Its triangles
            // therefore lie between the quads of segment i and segment i+1.
            bool jointPending = false;
            int base_tex_pos = 0;
            int next_tex_pos = 0;
            for (int i = 0; i < nSegs; i++)
            {
                bool lastSeg = i == nSegs - 1;
                if (jointPending)
                {
                    // joint triangles between the previous and this segment
                    verts[v].x = jointPoint1.X;
                    verts[v].y = jointPoint1.Y;
                    // next_tex_pos is updated later in this pass, so here it still holds the
                    // corner point's texture position, and all six joint vertices share it.
                    verts[v].texturePosition = next_tex_pos;
                    v++;
                    verts[v].x = jointPoint2.X;
                    verts[v].y = jointPoint2.Y;
                    verts[v].texturePosition = next_tex_pos;
                    v++;
                    verts[v].x = jointPoint3.X;
                    verts[v].y = jointPoint3.Y;
                    verts[v].texturePosition = next_tex_pos;
                    v++;
                    verts[v].x = jointPoint4.X;
                    verts[v].y = jointPoint4.Y;
                    verts[v].texturePosition = next_tex_pos;
                    v++;
                    verts[v].x = jointPoint5.X;
                    verts[v].y = jointPoint5.Y;
                    verts[v].texturePosition = next_tex_pos;
                    v++;
                    verts[v].x = jointPoint6.X;
                    verts[v].y = jointPoint6.Y;
                    verts[v].texturePosition = next_tex_pos;
                    v++;
                    jointPending = false;
                }
                if (i == 0)
                {
                    baseInnerJoint = points[i];
                    nextInnerJoint = points[i + 1];
                    // The first segment builds its corners directly from points[0] and points[1];
                    // a zero-length segment keeps angle 0.
                    base_tex_pos = txPositions[i];
                    next_tex_pos = txPositions[i + 1];
                    if (baseInnerJoint.X != nextInnerJoint.X || baseInnerJoint.Y != nextInnerJoint.Y)
                    {
                        // Angle of line #1
                        float dx = nextInnerJoint.X - baseInnerJoint.X;
                        angle = (float)Math.Atan2((nextInnerJoint.Y - baseInnerJoint.Y), dx);
                    }
                    // perpendicular offset lw/2 * (sin(theta), -cos(theta))
                    float offsetX = lineWidth2 * (float)Math.Sin(angle);
                    float offsetY = -lineWidth2 * (float)Math.Cos(angle);
                    basePositiveJoint.X = baseInnerJoint.X + offsetX;
                    basePositiveJoint.Y = baseInnerJoint.Y + offsetY;
                    nextPositiveJoint.X = nextInnerJoint.X + offsetX;
                    nextPositiveJoint.Y = nextInnerJoint.Y + offsetY;
                    baseNegativeJoint.X = baseInnerJoint.X - offsetX;
                    baseNegativeJoint.Y = baseInnerJoint.Y - offsetY;
                    nextNegativeJoint.X = nextInnerJoint.X - offsetX;
                    nextNegativeJoint.Y = nextInnerJoint.Y - offsetY;
                }
                else
                {
                    angle = angle2;
                    baseInnerJoint = followBaseInnerJoint;
                    nextInnerJoint = followNextInnerJoint;
                    basePositiveJoint = followBasePositiveJoint;
                    nextPositiveJoint = followNextPositiveJoint;
                    baseNegativeJoint = followBaseNegativeJoint;
                    nextNegativeJoint = followNextNegativeJoint;
                    // Each segment's start texture position is the end position of the previous
                    // segment.
                    base_tex_pos = next_tex_pos;
                    next_tex_pos = txPositions[i + 1];
                }
                if (!lastSeg)
                {
                    followBaseInnerJoint = nextInnerJoint;
                    // Lookahead for segment i+1; lastSeg keeps points[i + 2] in range.
                    followNextInnerJoint = points[i + 2];
                    if (followBaseInnerJoint.X != followNextInnerJoint.X || followBaseInnerJoint.Y != followNextInnerJoint.Y)
                    {
                        float dx = followNextInnerJoint.X - followBaseInnerJoint.X;
                        angle2 = (float)Math.Atan2((followNextInnerJoint.Y - followBaseInnerJoint.Y), dx);
                    }
                    // perpendicular offset lw/2 * (sin(theta), -cos(theta))
                    float offsetX = lineWidth2 * (float)Math.Sin(angle2);
                    float offsetY = -lineWidth2 * (float)Math.Cos(angle2);
                    followBasePositiveJoint.X = followBaseInnerJoint.X + offsetX;
                    followBasePositiveJoint.Y = followBaseInnerJoint.Y + offsetY;
                    followNextPositiveJoint.X = followNextInnerJoint.X + offsetX;
                    followNextPositiveJoint.Y = followNextInnerJoint.Y + offsetY;
                    followBaseNegativeJoint.X = followBaseInnerJoint.X - offsetX;
                    followBaseNegativeJoint.Y = followBaseInnerJoint.Y - offsetY;
                    followNextNegativeJoint.X = followNextInnerJoint.X - offsetX;
                    followNextNegativeJoint.Y = followNextInnerJoint.Y - offsetY;
                    // The two joint triangles are (end positive corner, next start positive
                    // corner, corner point) and (corner point, next start negative corner, end
                    // negative corner). They fill the wedge-shaped gap on each side of the turn.
                    jointPoint1 = nextPositiveJoint;
                    jointPoint2 = followBasePositiveJoint;
                    jointPoint3 = nextInnerJoint;
                    jointPoint4 = nextInnerJoint;
                    jointPoint5 = followBaseNegativeJoint;
                    jointPoint6 = nextNegativeJoint;
                    jointPending = true;
                }
                // p1
                verts[v].x = basePositiveJoint.X;
                // With the x line above, these six vertices form (p1, p6, p2) and (p1, p3, p6),
                // splitting the rectangle along the basePositiveJoint–nextNegativeJoint diagonal.
                // Start corners take base_tex_pos and end corners take next_tex_pos.
                verts[v].y = basePositiveJoint.Y;
                verts[v].texturePosition = base_tex_pos;
                v++;
                // p6
                verts[v].x = nextNegativeJoint.X;
                verts[v].y = nextNegativeJoint.Y;
                verts[v].texturePosition = next_tex_pos;
                v++;
                // p2
                verts[v].x = baseNegativeJoint.X;
                verts[v].y = baseNegativeJoint.Y;
                verts[v].texturePosition = base_tex_pos;
                v++;
                // p1
                verts[v].x = basePositiveJoint.X;
                verts[v].y = basePositiveJoint.Y;
                verts[v].texturePosition = base_tex_pos;
                v++;
                // p3
                verts[v].x = nextPositiveJoint.X;
                verts[v].y = nextPositiveJoint.Y;
                verts[v].texturePosition = next_tex_pos;
                v++;
                // p6
                verts[v].x = nextNegativeJoint.X;
                verts[v].y = nextNegativeJoint.Y;
                verts[v].texturePosition = next_tex_pos;
                v++;
            }
            // Returned without trimming because, with two or more points, every slot counted in
            // the size is written.
            return verts;
        }

        /// <summary>
        /// Same geometry as MakeLineArray_Textured, but each vertex carries a color index instead
        /// of a texture position.
        /// </summary>
        private DotVertex[] MakeLineArray_ColorIndices(PointFloat[] points, float lineWidth, float[] colorIndices)
        {
            int np = points.Length;
            if (np < 2)
            {
                return null;
            }
            // Needs exactly one color index per point, otherwise it returns null; unlike the
            // textured method, it has no fallback.
            if (colorIndices == null || colorIndices.Length != points.Length)
            {
                return null;
            }
            int nSegs = np - 1;
            // 6 vertices for each segment plus 6 for each inner joint. For example, 4 points give
            // 2 * 12 + 6 = 30.
            DotVertex[] verts = new DotVertex[(nSegs - 1) * 12 + 6];
            PointFloat baseInnerJoint = new PointFloat();
            PointFloat basePositiveJoint = new PointFloat();
            PointFloat baseNegativeJoint = new PointFloat();
            PointFloat nextInnerJoint = new PointFloat();
            PointFloat nextPositiveJoint = new PointFloat();
            PointFloat nextNegativeJoint = new PointFloat();
            PointFloat followBaseInnerJoint = new PointFloat();
            PointFloat followBasePositiveJoint = new PointFloat();
            PointFloat followBaseNegativeJoint = new PointFloat();
            PointFloat followNextInnerJoint = new PointFloat();
            PointFloat followNextPositiveJoint = new PointFloat();
            PointFloat followNextNegativeJoint = new PointFloat();
            PointFloat jointPoint1 = new PointFloat();
            PointFloat jointPoint2 = new PointFloat();
            PointFloat jointPoint3 = new PointFloat();
            PointFloat jointPoint4 = new PointFloat();
            PointFloat jointPoint5 = new PointFloat();
            PointFloat jointPoint6 = new PointFloat();
            float angle = 0f;
            float angle2 = 0f;
            float lineWidth2 = lineWidth / 2.0f;
            int v = 0;
            bool jointPending = false;
            float base_color_index = 0f;
            float next_color_index = 0f;
            for (int i = 0; i < nSegs; i++)
            {
                bool lastSeg = i == nSegs - 1;
                if (jointPending)
                {
                    // joint triangles between the previous and this segment
                    verts[v].x = jointPoint1.X;
                    // The joint is colored with the corner point's index, which is still in
                    // next_color_index because that value changes only later in this pass.
                    verts[v].y = jointPoint1.Y;
                    verts[v].index = next_color_index;
                    v++;
                    verts[v].x = jointPoint2.X;
                    verts[v].y = jointPoint2.Y;
                    verts[v].index = next_color_index;
                    v++;
                    verts[v].x = jointPoint3.X;
                    verts[v].y = jointPoint3.Y;
                    verts[v].index = next_color_index;
                    v++;
                    verts[v].x = jointPoint4.X;
                    verts[v].y = jointPoint4.Y;
                    verts[v].index = next_color_index;
                    v++;
                    verts[v].x = jointPoint5.X;
                    verts[v].y = jointPoint5.Y;
                    verts[v].index = next_color_index;
                    v++;
                    verts[v].x = jointPoint6.X;
                    verts[v].y = jointPoint6.Y;
                    verts[v].index = next_color_index;
                    v++;
                    jointPending = false;
                }
                if (i == 0)
                {
                    baseInnerJoint = points[i];
                    nextInnerJoint = points[i + 1];
                    // The first segment reads both of its indices straight from colorIndices.
                    base_color_index = colorIndices[i];
                    next_color_index = colorIndices[i + 1];
                    if (baseInnerJoint.X != nextInnerJoint.X || baseInnerJoint.Y != nextInnerJoint.Y)
                    {
                        // Angle of line #1
                        float dx = nextInnerJoint.X - baseInnerJoint.X;
                        angle = (float)Math.Atan2((nextInnerJoint.Y - baseInnerJoint.Y), dx);
                    }
                    // perpendicular offset lw/2 * (sin(theta), -cos(theta))
                    float offsetX = lineWidth2 * (float)Math.Sin(angle);
                    float offsetY = -lineWidth2 * (float)Math.Cos(angle);
                    basePositiveJoint.X = baseInnerJoint.X + offsetX;
                    basePositiveJoint.Y = baseInnerJoint.Y + offsetY;
                    nextPositiveJoint.X = nextInnerJoint.X + offsetX;
                    nextPositiveJoint.Y = nextInnerJoint.Y + offsetY;
                    baseNegativeJoint.X = baseInnerJoint.X - offsetX;
                    baseNegativeJoint.Y = baseInnerJoint.Y - offsetY;
                    nextNegativeJoint.X = nextInnerJoint.X - offsetX;
                    nextNegativeJoint.Y = nextInnerJoint.Y - offsetY;
                }
                else
                {
                    angle = angle2;
                    baseInnerJoint = followBaseInnerJoint;
                    nextInnerJoint = followNextInnerJoint;
                    basePositiveJoint = followBasePositiveJoint;
                    nextPositiveJoint = followNextPositiveJoint;
                    baseNegativeJoint = followBaseNegativeJoint;
                    nextNegativeJoint = followNextNegativeJoint;
                    // The end index of the previous segment becomes this segment's start index, so
                    // colors join smoothly at each point.
                    base_color_index = next_color_index;
                    next_color_index = colorIndices[i + 1];
                }
                if (!lastSeg)
                {
                    followBaseInnerJoint = nextInnerJoint;
                    // Lookahead for segment i+1, guarded by lastSeg so that points[i + 2] exists.
                    // The joint triangles set up below mirror those in the textured builder.
                    followNextInnerJoint = points[i + 2];
                    if (followBaseInnerJoint.X != followNextInnerJoint.X || followBaseInnerJoint.Y != followNextInnerJoint.Y)
                    {
                        float dx = followNextInnerJoint.X - followBaseInnerJoint.X;
                        angle2 = (float)Math.Atan2((followNextInnerJoint.Y - followBaseInnerJoint.Y), dx);
                    }
                    // perpendicular offset lw/2 * (sin(theta), -cos(theta))
                    float offsetX = lineWidth2 * (float)Math.Sin(angle2);
                    float offsetY = -lineWidth2 * (float)Math.Cos(angle2);
                    followBasePositiveJoint.X = followBaseInnerJoint.X + offsetX;
                    followBasePositiveJoint.Y = followBaseInnerJoint.Y + offsetY;
                    followNextPositiveJoint.X = followNextInnerJoint.X + offsetX;
                    followNextPositiveJoint.Y = followNextInnerJoint.Y + offsetY;
                    followBaseNegativeJoint.X = followBaseInnerJoint.X - offsetX;
                    followBaseNegativeJoint.Y = followBaseInnerJoint.Y - offsetY;
                    followNextNegativeJoint.X = followNextInnerJoint.X - offsetX;
                    followNextNegativeJoint.Y = followNextInnerJoint.Y - offsetY;
                    // The joint wedges use this segment's end corners and the next segment's start
                    // corners, which meet at nextInnerJoint.
                    jointPoint1 = nextPositiveJoint;
                    jointPoint2 = followBasePositiveJoint;
                    jointPoint3 = nextInnerJoint;
                    jointPoint4 = nextInnerJoint;
                    jointPoint5 = followBaseNegativeJoint;
                    jointPoint6 = nextNegativeJoint;
                    jointPending = true;
                }
                // Two triangles split the rectangle along the basePositiveJoint–nextNegativeJoint
                // diagonal. Start corners take base_color_index and end corners next_color_index.
                verts[v].x = basePositiveJoint.X;
                verts[v].y = basePositiveJoint.Y;
                verts[v].index = base_color_index;
                v++;
                verts[v].x = nextNegativeJoint.X;
                verts[v].y = nextNegativeJoint.Y;
                verts[v].index = next_color_index;
                v++;
                verts[v].x = baseNegativeJoint.X;
                verts[v].y = baseNegativeJoint.Y;
                verts[v].index = base_color_index;
                v++;
                verts[v].x = basePositiveJoint.X;
                verts[v].y = basePositiveJoint.Y;
                verts[v].index = base_color_index;
                v++;
                verts[v].x = nextPositiveJoint.X;
                verts[v].y = nextPositiveJoint.Y;
                verts[v].index = next_color_index;
                v++;
                verts[v].x = nextNegativeJoint.X;
                verts[v].y = nextNegativeJoint.Y;
                verts[v].index = next_color_index;
                v++;
            }
            // The array is filled completely, so it is returned as allocated.
            return verts;
        }

        /// <summary>
        /// Creates draw data for a legend icon line, scaling a dotted pattern to resemble the given line pattern.
        /// </summary>
        public override DrawData MakeLegendIconLineDrawData(int iconWidth, PointFloat[] points, bool separateLines, float width, LinePattern linePattern, LineAntialias aa, int lineColor, Arction.RenderingDefinitions.LineJointMitering lineJointMetering, bool allowEndJoint, bool forceBeginJoint)
        {
            // Null or single-point input returns null before any pattern work is done.
            if (points == null || points.Length < 2)
                return null;

            // The draw call always gets this fixed pattern value; the requested linePattern only
            // chooses patternScale below.
            LinePattern temp = (LinePattern)0x55555555;
          
            int patternScale = 0;
            
            // Each listed pattern value maps to its own scale, and any other value leaves 0. Two
            // scales depend on the icon size: iconWidth 30 gives 60 for (LinePattern)(-1) and
            // Math.Round(6.0) = 6 for 0x0F0F0F0F.
            if (linePattern == (LinePattern)(-1))
                patternScale = 2 * iconWidth;
            else if (linePattern == (LinePattern)0x0000FFFF)
                patternScale = 9;
            else if (linePattern == (LinePattern)0x0F0F0F0F)
                patternScale = (int)Math.Round(iconWidth / 5d);
            else if (linePattern == (LinePattern)0x55555555)
                patternScale = 1;
            else if (linePattern == (LinePattern)0x03FFC030)
                patternScale = 8;


            DrawData drawData = null;
            // drawData starts null and is returned in whatever state MakeLineDrawData leaves it
            // through the ref parameter.
            MakeLineDrawData(ref drawData, points, separateLines, width, temp, patternScale, aa, lineColor, lineJointMetering, allowEndJoint, forceBeginJoint);
            return drawData;
        }

        #endregion
    }
}
