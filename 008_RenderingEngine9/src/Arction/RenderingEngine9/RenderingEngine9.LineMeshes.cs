/*
 * Converts 2D point arrays into triangle lists that draw thick lines. Each segment becomes a quad
 * of two triangles whose corners lie half the width to either side of the centre line. The vertex
 * arrays carry either a per-vertex alpha (VerticesPT) or an int color (VerticesPC). The round
 * variants also add triangle-fan discs at segment ends, built from a ring of offsets computed once
 * per call. The patterned path splits segments into alternating drawn and skipped parts.
 * CreatePatternedLinesMesh passes one RuntimeInfo by reference to every CreatePatternedLineSegment
 * call, so a dash cut off at a segment end continues on the next segment.
 */
using System;
using System.Collections.Generic;
using Arction.RenderingDefinitions;

namespace Arction.RenderingEngine9
{
    public partial class RenderingEngine9 : Arction.RenderingEngine.RenderingEngineBase
    {
        /// <summary>
        /// Mesh-type rendering of a connected line, one quad per segment.
        /// Points closer than one pixel to the previous accepted point are skipped.
        /// </summary>
        /// <param name="alphas">Color alphas for each point.</param>
        private VerticesPT[] CreateLineMesh(PointFloat[] points, float width, LinePattern pattern, int patternFactor, LineAntialias antialias, LineJointMitering mitering, float[] alphas)
        {
            int pointCount = points.Length;
            // With fewer than two points there is no segment, so null is returned instead of an
            // empty array, and callers must check for it.
            if (pointCount < 2)
            {
                return null;
            }

            int segmentCount = pointCount - 1;
            // Six vertices per segment, forming two triangles per quad. Segments dropped by the
            // duplicate test below leave unused slots at the tail, which the Array.Resize at the
            // end cuts off.
            VerticesPT[] vertices = new VerticesPT[segmentCount * 2 * 3];

            // Corners of the segment being drawn. The matching next* set further down holds the
            // same corners for the following segment and is filled one iteration ahead.
            PointFloat start = new PointFloat();
            PointFloat startLeft = new PointFloat();
            PointFloat startRight = new PointFloat();
            PointFloat end = new PointFloat();
            PointFloat endLeft = new PointFloat();
            PointFloat endRight = new PointFloat();
            PointFloat nextStart = new PointFloat();
            PointFloat nextStartLeft = new PointFloat();
            PointFloat nextStartRight = new PointFloat();
            PointFloat nextEnd = new PointFloat();
            PointFloat nextEndLeft = new PointFloat();
            PointFloat nextEndRight = new PointFloat();

            // angle lives outside the loop, so a zero-length segment reuses the direction of the
            // last segment that had one.
            float angle = 0;
            float nextAngle = 0;

            float halfWidth = width / 2;
            float offsetX, offsetY;

            int vertexIndex = 0;
            // nextReady is the index of the segment whose corners already sit in the next*
            // variables. It starts at -1 so that segment 0 always computes its own geometry.
            int nextReady = -1;
            // Points within one pixel on both axes of the last accepted point are treated as
            // duplicates. The segment ending at one is skipped and adds no triangles; the next
            // segment starts from the last accepted point.
            float tolerance = 1;
            // lastPoint is the end of the last drawn segment, and every drawn segment after the
            // first starts there rather than at points[segment].
            PointFloat lastPoint = new PointFloat();
            for (int segment = 0; segment < segmentCount; segment++)
            {
                if (segment == 0)
                {
                    // Segment 0 is never tested as a duplicate, so any input with at least two
                    // points yields at least one quad.
                    lastPoint = points[0];
                }
                else
                {
                    // The test is an inclusive box of ±tolerance on each axis, not a distance. For
                    // example, with lastPoint at (10, 10), a point at (10.5, 10.9) is skipped,
                    // while (11.2, 10) is kept because X is 1.2 away.
                    if (points[segment + 1].X >= lastPoint.X - tolerance && points[segment + 1].X <= lastPoint.X + tolerance &&
                        points[segment + 1].Y >= lastPoint.Y - tolerance && points[segment + 1].Y <= lastPoint.Y + tolerance)
                    {
                        continue;
                    }
                }

                // isLast stops the look-ahead below, which reads points[segment + 2] and would run
                // past the array on the final segment.
                bool isLast = (segment == segmentCount - 1);

                // If the previous segment was skipped, nextReady still names that skipped index
                // and no longer matches. This segment is then rebuilt from lastPoint to
                // points[segment + 1], bridging over the dropped points instead of using
                // look-ahead geometry that started at a dropped point.
                if (segment != nextReady)
                {
                    start = lastPoint;
                    end = points[segment + 1];

                    // A zero-length segment keeps the previous angle (0 for the first).
                    if (start.X != end.X || start.Y != end.Y)
                    {
                        angle = Arction.RenderingEngine.RenderingEngineBase.CalcAngleOfLineVectorFloat(start.X, start.Y, end.X, end.Y);
                    }

                    // 1.5707964f is π/2 as a float, so this rotates the direction a quarter turn
                    // and scales it by halfWidth. For example, at angle 0 with width 4, the left
                    // offset is (0, -2) and the right offset below is (0, 2).
                    offsetX = halfWidth * (float)Math.Cos(angle - 1.5707964f); offsetY = halfWidth * (float)Math.Sin(angle - 1.5707964f);
                    startLeft.X = start.X + offsetX; startLeft.Y = start.Y + offsetY;
                    endLeft.X = end.X + offsetX; endLeft.Y = end.Y + offsetY;

                    offsetX = halfWidth * (float)Math.Cos(angle + 1.5707964f); offsetY = halfWidth * (float)Math.Sin(angle + 1.5707964f);
                    startRight.X = start.X + offsetX; startRight.Y = start.Y + offsetY;
                    endRight.X = end.X + offsetX; endRight.Y = end.Y + offsetY;
                }
                else
                {
                    // When the previous segment was drawn, its pass computed this one's geometry
                    // one step ahead, so each segment's corners are computed only once.
                    angle = nextAngle;

                    start = nextStart;
                    end = nextEnd;
                    startLeft = nextStartLeft;
                    endLeft = nextEndLeft;
                    startRight = nextStartRight;
                    endRight = nextEndRight;
                }
                // lastPoint is updated only for drawn segments, because skipped ones `continue`
                // before reaching here. The duplicate test therefore always compares against a
                // drawn endpoint.
                lastPoint = end;

                if (!isLast)
                {
                    // Look-ahead: the following segment starts where this one ends, so its corners
                    // are computed now and reused on the next iteration when nextReady matches.
                    nextStart = end;
                    nextEnd = points[segment + 2];

                    // When the following segment has zero length, it keeps the current segment's angle.
                    if (nextEnd.X == nextStart.X && nextStart.Y == nextEnd.Y)
                    {
                        nextAngle = angle;
                    }
                    else
                    {
                        nextAngle = Arction.RenderingEngine.RenderingEngineBase.CalcAngleOfLineVectorFloat(nextStart.X, nextStart.Y, nextEnd.X, nextEnd.Y);
                    }

                    offsetX = halfWidth * (float)Math.Cos(nextAngle - 1.5707964f); offsetY = halfWidth * (float)Math.Sin(nextAngle - 1.5707964f);
                    nextStartLeft.X = nextStart.X + offsetX; nextStartLeft.Y = nextStart.Y + offsetY;
                    nextEndLeft.X = nextEnd.X + offsetX; nextEndLeft.Y = nextEnd.Y + offsetY;

                    offsetX = halfWidth * (float)Math.Cos(nextAngle + 1.5707964f); offsetY = halfWidth * (float)Math.Sin(nextAngle + 1.5707964f);
                    nextStartRight.X = nextStart.X + offsetX; nextStartRight.Y = nextStart.Y + offsetY;
                    nextEndRight.X = nextEnd.X + offsetX; nextEndRight.Y = nextEnd.Y + offsetY;
                    // If the next segment turns out to be a duplicate and is skipped, this value
                    // becomes stale, and the check at the top makes the segment after it recompute
                    // its own geometry.
                    nextReady = segment + 1;
                }

                // [0]. triangle

                vertices[vertexIndex].X = startLeft.X;
                vertices[vertexIndex].Y = startLeft.Y;
                // Every vertex of the quad takes alphas[segment], the alpha of the input point at
                // this loop index. This holds even when the segment actually starts at an earlier
                // accepted point.
                vertices[vertexIndex].Alpha = alphas[segment];
                vertexIndex++;

                // Triangle 0 is startLeft, endRight, startRight, and triangle 1 is startLeft,
                // endLeft, endRight. Both share the startLeft–endRight diagonal, so together they
                // cover the quad exactly once.
                vertices[vertexIndex].X = endRight.X;
                vertices[vertexIndex].Y = endRight.Y;
                vertices[vertexIndex].Alpha = alphas[segment];
                vertexIndex++;

                vertices[vertexIndex].X = startRight.X;
                vertices[vertexIndex].Y = startRight.Y;
                vertices[vertexIndex].Alpha = alphas[segment];
                vertexIndex++;

                // [1]. triangle

                vertices[vertexIndex].X = startLeft.X;
                vertices[vertexIndex].Y = startLeft.Y;
                vertices[vertexIndex].Alpha = alphas[segment];
                vertexIndex++;

                vertices[vertexIndex].X = endLeft.X;
                vertices[vertexIndex].Y = endLeft.Y;
                vertices[vertexIndex].Alpha = alphas[segment];
                vertexIndex++;

                vertices[vertexIndex].X = endRight.X;
                vertices[vertexIndex].Y = endRight.Y;
                vertices[vertexIndex].Alpha = alphas[segment];
                vertexIndex++;
            }

            // Trims the array to the vertices written. For example, with 4 points and segment 2
            // skipped, 12 of the 18 slots are filled and the array becomes 12 long.
            Array.Resize(ref vertices, vertexIndex);

            return vertices;
        }

        /// <summary>
        /// Mesh-type rendering of separate lines, each point pair defining one line.
        /// </summary>
        /// <param name="color">Color used for all lines when no per-point colors are given.</param>
        /// <param name="colors">Optional colors for each point, the starting point's color is used for the line.</param>
        private VerticesPC[] CreateSeparateLinesColorMesh(PointFloat[] points, float width, LinePattern pattern, int patternFactor, LineAntialias antialias, LineJointMitering mitering, int color, int[] colors = null)
        {
            int pointCount = points.Length;
            // Fewer than two points gives no pair, so null is returned.
            if (pointCount < 2)
            {
                return null;
            }

            int segmentCount = pointCount - 1;
            // Allocated as six vertices per consecutive segment, which is more than the pairs
            // below write.
            VerticesPC[] vertices = new VerticesPC[segmentCount * 2 * 3];

            PointFloat start = new PointFloat();
            PointFloat startLeft = new PointFloat();
            PointFloat startRight = new PointFloat();
            PointFloat end = new PointFloat();
            PointFloat endLeft = new PointFloat();
            PointFloat endRight = new PointFloat();

            float angle = 0;
            float halfWidth = width / 2;
            float offsetX, offsetY;
            int vertexIndex = 0;

            for (int index = 0; index < segmentCount; index += 2)
            {
                start = points[index];
                end = points[index + 1];

                // A pair with identical ends keeps the angle of the previous pair, or 0 for the
                // first pair, so its quad collapses to a line of width-length across that
                // direction.
                if (start.X != end.X || start.Y != end.Y)
                {
                    angle = CalcAngleOfLineVectorFloat(start.X, start.Y, end.X, end.Y);
                }

                // Same perpendicular offsets as in CreateLineMesh: angle minus π/2 gives the left
                // edge and angle plus π/2 the right edge, each halfWidth away from the centre
                // line.
                offsetX = halfWidth * (float)Math.Cos(angle - 1.5707964f); offsetY = halfWidth * (float)Math.Sin(angle - 1.5707964f);
                startLeft.X = start.X + offsetX; startLeft.Y = start.Y + offsetY;
                endLeft.X = end.X + offsetX; endLeft.Y = end.Y + offsetY;

                offsetX = halfWidth * (float)Math.Cos(angle + 1.5707964f); offsetY = halfWidth * (float)Math.Sin(angle + 1.5707964f);
                startRight.X = start.X + offsetX; startRight.Y = start.Y + offsetY;
                endRight.X = end.X + offsetX; endRight.Y = end.Y + offsetY;

                // With per-point colors, each line takes the color of its starting point,
                // colors[index], and the end point's color is ignored. The array must therefore
                // reach every even index used.
                if (colors != null)
                {
                    color = colors[index];
                }

                // [0]. triangle

                vertices[vertexIndex].X = startLeft.X;
                vertices[vertexIndex].Y = startLeft.Y;
                // All six vertices share one color, so the line has a flat color with no gradient
                // along its length.
                vertices[vertexIndex].Color = color;
                vertexIndex++;

                vertices[vertexIndex].X = endRight.X;
                vertices[vertexIndex].Y = endRight.Y;
                vertices[vertexIndex].Color = color;
                vertexIndex++;

                vertices[vertexIndex].X = startRight.X;
                vertices[vertexIndex].Y = startRight.Y;
                vertices[vertexIndex].Color = color;
                vertexIndex++;

                // [1]. triangle

                vertices[vertexIndex].X = startLeft.X;
                vertices[vertexIndex].Y = startLeft.Y;
                vertices[vertexIndex].Color = color;
                vertexIndex++;

                vertices[vertexIndex].X = endLeft.X;
                vertices[vertexIndex].Y = endLeft.Y;
                vertices[vertexIndex].Color = color;
                vertexIndex++;

                vertices[vertexIndex].X = endRight.X;
                vertices[vertexIndex].Y = endRight.Y;
                vertices[vertexIndex].Color = color;
                vertexIndex++;
            }

            return vertices;
        }

        /// <summary>
        /// Mesh-type rendering of separate lines, each point pair defining one line.
        /// </summary>
        /// <param name="alphas">Color alphas for each point, the starting point's alpha is used for the line.</param>
        private VerticesPT[] CreateSeparateLinesAlphaMesh(PointFloat[] points, float width, LinePattern pattern, int patternFactor, LineAntialias antialias, LineJointMitering mitering, float[] alphas)
        {
            int pointCount = points.Length;
            // Fewer than two points gives no pair, so null is returned.
            if (pointCount < 2)
            {
                return null;
            }

            int segmentCount = pointCount - 1;
            VerticesPT[] vertices = new VerticesPT[segmentCount * 2 * 3];

            PointFloat start = new PointFloat();
            PointFloat startLeft = new PointFloat();
            PointFloat startRight = new PointFloat();
            PointFloat end = new PointFloat();
            PointFloat endLeft = new PointFloat();
            PointFloat endRight = new PointFloat();

            float angle = 0;
            float halfWidth = width / 2;
            float offsetX, offsetY;
            int vertexIndex = 0;

            for (int index = 0; index < segmentCount; index += 2)
            {
                start = points[index];
                end = points[index + 1];

                // A zero-length pair reuses the previous pair's angle, which starts at 0.
                if (start.X != end.X || start.Y != end.Y)
                {
                    angle = CalcAngleOfLineVectorFloat(start.X, start.Y, end.X, end.Y);
                }

                offsetX = halfWidth * (float)Math.Cos(angle - 1.5707964f); offsetY = halfWidth * (float)Math.Sin(angle - 1.5707964f);
                startLeft.X = start.X + offsetX; startLeft.Y = start.Y + offsetY;
                endLeft.X = end.X + offsetX; endLeft.Y = end.Y + offsetY;

                offsetX = halfWidth * (float)Math.Cos(angle + 1.5707964f); offsetY = halfWidth * (float)Math.Sin(angle + 1.5707964f);
                startRight.X = start.X + offsetX; startRight.Y = start.Y + offsetY;
                endRight.X = end.X + offsetX; endRight.Y = end.Y + offsetY;

                // [0]. triangle

                vertices[vertexIndex].X = startLeft.X;
                vertices[vertexIndex].Y = startLeft.Y;
                // The line's alpha comes from its starting point, alphas[index], for all six
                // vertices.
                vertices[vertexIndex].Alpha = alphas[index];
                vertexIndex++;

                vertices[vertexIndex].X = endRight.X;
                vertices[vertexIndex].Y = endRight.Y;
                vertices[vertexIndex].Alpha = alphas[index];
                vertexIndex++;

                vertices[vertexIndex].X = startRight.X;
                vertices[vertexIndex].Y = startRight.Y;
                vertices[vertexIndex].Alpha = alphas[index];
                vertexIndex++;

                // [1]. triangle

                vertices[vertexIndex].X = startLeft.X;
                vertices[vertexIndex].Y = startLeft.Y;
                vertices[vertexIndex].Alpha = alphas[index];
                vertexIndex++;

                vertices[vertexIndex].X = endLeft.X;
                vertices[vertexIndex].Y = endLeft.Y;
                vertices[vertexIndex].Alpha = alphas[index];
                vertexIndex++;

                vertices[vertexIndex].X = endRight.X;
                vertices[vertexIndex].Y = endRight.Y;
                vertices[vertexIndex].Alpha = alphas[index];
                vertexIndex++;
            }

            return vertices;
        }

        /// <summary>
        /// Rendering of part-separated lines with round ends, e.g. connected sample series.
        /// Each point pair defines one line, a ball is drawn at every line start and at the end of the last line.
        /// </summary>
        /// <param name="color">Color used for all points when no valid per-point colors are given.</param>
        /// <param name="colors">Colors for each point.</param>
        private VerticesPC[] CreateSeparateLinesRoundMesh(PointFloat[] points, float width, LinePattern pattern, int patternFactor, LineAntialias antialias, int color, LineJointMitering mitering, int[] colors)
        {
            int pointCount = points.Length;
            // The color parameter is kept as the fill value for the fallback array below.
            int defaultColor = color;

            // A missing array, or one whose length differs from the point count, is replaced by
            // one filled with the single color. This way the indexing below never reads past a
            // short array.
            if (colors == null || colors.Length != pointCount)
            {
                colors = new int[pointCount];
                for (int index = 0; index < pointCount; index++)
                {
                    colors[index] = defaultColor;
                }
            }

            float halfWidth = width / 2;
            // The length check comes after the color fallback, so an input with fewer than two
            // points still allocates that array before returning null.
            if (pointCount < 2)
            {
                return null;
            }

            // The disc resolution grows with the square root of the width, and the cast truncates.
            // For example, width 1 gives 4 + 2·1 = 6 segments, width 2 gives 4 + 2·2 = 8, and
            // width 8 gives 4 + 2·4 = 12.
            int ballSegments = 4 + 2 * (int)Math.Sqrt(width + width);

            SharpDX.Vector2 unit = new SharpDX.Vector2(1, 0);
            SharpDX.Matrix scaling = SharpDX.Matrix.Scaling(halfWidth, halfWidth, 0);
            // rotation starts at identity, so the first offset is (halfWidth, 0).
            SharpDX.Matrix rotation = SharpDX.Matrix.Identity;

            SharpDX.Vector2[] ballOffsets = new SharpDX.Vector2[ballSegments];
            for (int index = 0; index < ballSegments; index++)
            {
                ballOffsets[index] = unit;
                // SharpDX multiplies row vectors, so the unit vector is rotated and then scaled to
                // radius halfWidth.
                ballOffsets[index] = SharpDX.Vector2.TransformCoordinate(ballOffsets[index], rotation * scaling);

                // The rotation is set for the next index after the current one is filled, so
                // offset i lies at angle 2πi / ballSegments. For example, with 8 segments and
                // halfWidth 1, offset 2 is close to (0, 1).
                rotation = SharpDX.Matrix.RotationZ((index + 1) * 2f * (float)Math.PI / ballSegments);
            }

            // Integer division: with an odd point count, the last point has no partner and is not
            // drawn.
            int lineCount = pointCount / 2;
            // One quad per line, one disc at each line start, and one extra disc at the end of the
            // last line. For example, 4 points at width 2 (8 disc segments) give 2·2 + 3·8 = 28
            // triangles and 84 vertices, which the loop fills exactly.
            int triangleCount = lineCount * 2 + (lineCount + 1) * ballSegments;

            VerticesPC[] vertices = new VerticesPC[triangleCount * 3];

            PointFloat start = new PointFloat();
            PointFloat startLeft = new PointFloat();
            PointFloat startRight = new PointFloat();
            PointFloat end = new PointFloat();
            PointFloat endLeft = new PointFloat();
            PointFloat endRight = new PointFloat();

            float angle = 0;
            float offsetX, offsetY;
            int vertexIndex = 0;
            int startColor = 0;
            int endColor = 0;

            for (int line = 0; line < lineCount; line++)
            {
                start = points[line * 2];
                end = points[line * 2 + 1];
                // The start and end colors are read from the pair's own entries. The quad below
                // blends between them, while each disc is flat in its point's color.
                startColor = colors[line * 2];
                endColor = colors[line * 2 + 1];

                // start ball.
                for (int ballSegment = 0; ballSegment < ballSegments; ballSegment++)
                {
                    // Each disc segment is a fan triangle: the centre, offset i, and offset i + 1.
                    vertices[vertexIndex].X = start.X;
                    vertices[vertexIndex].Y = start.Y;
                    vertices[vertexIndex].Color = startColor;
                    vertexIndex++;

                    vertices[vertexIndex].X = start.X + ballOffsets[ballSegment].X;
                    vertices[vertexIndex].Y = start.Y + ballOffsets[ballSegment].Y;
                    vertices[vertexIndex].Color = startColor;
                    vertexIndex++;

                    int nextBallSegment = ballSegment + 1;
                    // The last disc segment wraps to offset 0, which closes the circle.
                    if (ballSegment == ballSegments - 1)
                    {
                        nextBallSegment = 0;
                    }

                    vertices[vertexIndex].X = start.X + ballOffsets[nextBallSegment].X;
                    vertices[vertexIndex].Y = start.Y + ballOffsets[nextBallSegment].Y;
                    vertices[vertexIndex].Color = startColor;
                    vertexIndex++;
                }

                // A pair with identical ends keeps the previous angle, but the start disc is still
                // drawn, so it appears as a dot.
                if (start.X != end.X || start.Y != end.Y)
                {
                    angle = CalcAngleOfLineVectorFloat(start.X, start.Y, end.X, end.Y);
                }

                offsetX = halfWidth * (float)Math.Cos(angle - 1.5707964f); offsetY = halfWidth * (float)Math.Sin(angle - 1.5707964f);
                startLeft.X = start.X + offsetX; startLeft.Y = start.Y + offsetY;
                endLeft.X = end.X + offsetX; endLeft.Y = end.Y + offsetY;

                offsetX = halfWidth * (float)Math.Cos(angle + 1.5707964f);
                offsetY = halfWidth * (float)Math.Sin(angle + 1.5707964f);
                startRight.X = start.X + offsetX;
                startRight.Y = start.Y + offsetY;
                endRight.X = end.X + offsetX;
                endRight.Y = end.Y + offsetY;

                // [0]. triangle

                vertices[vertexIndex].X = startLeft.X;
                vertices[vertexIndex].Y = startLeft.Y;
                // Start-side corners get startColor and end-side corners get endColor, so the
                // color is interpolated along the line.
                vertices[vertexIndex].Color = startColor;
                vertexIndex++;

                vertices[vertexIndex].X = endRight.X;
                vertices[vertexIndex].Y = endRight.Y;
                vertices[vertexIndex].Color = endColor;
                vertexIndex++;

                vertices[vertexIndex].X = startRight.X;
                vertices[vertexIndex].Y = startRight.Y;
                vertices[vertexIndex].Color = startColor;
                vertexIndex++;

                // [1]. triangle

                vertices[vertexIndex].X = startLeft.X;
                vertices[vertexIndex].Y = startLeft.Y;
                vertices[vertexIndex].Color = startColor;
                vertexIndex++;

                vertices[vertexIndex].X = endLeft.X;
                vertices[vertexIndex].Y = endLeft.Y;
                vertices[vertexIndex].Color = endColor;
                vertexIndex++;

                vertices[vertexIndex].X = endRight.X;
                vertices[vertexIndex].Y = endRight.Y;
                vertices[vertexIndex].Color = endColor;
                vertexIndex++;

                // end ball of the last line.
                if (line == lineCount - 1)
                {
                    // Only the final line gets an end disc. Earlier lines end without one, and a
                    // disc appears only at the start of the next line.
                    for (int ballSegment = 0; ballSegment < ballSegments; ballSegment++)
                    {
                        vertices[vertexIndex].X = end.X;
                        vertices[vertexIndex].Y = end.Y;
                        vertices[vertexIndex].Color = endColor;
                        vertexIndex++;

                        vertices[vertexIndex].X = end.X + ballOffsets[ballSegment].X;
                        vertices[vertexIndex].Y = end.Y + ballOffsets[ballSegment].Y;
                        vertices[vertexIndex].Color = endColor;
                        vertexIndex++;

                        int nextBallSegment = ballSegment + 1;
                        if (ballSegment == ballSegments - 1)
                        {
                            nextBallSegment = 0;
                        }

                        vertices[vertexIndex].X = end.X + ballOffsets[nextBallSegment].X;
                        vertices[vertexIndex].Y = end.Y + ballOffsets[nextBallSegment].Y;
                        vertices[vertexIndex].Color = endColor;
                        vertexIndex++;
                    }
                }
            }

            // The count formula matches the writes, so the array needs no trimming.
            return vertices;
        }

        /// <summary>
        /// Mesh-type rendering of a connected line with round joints.
        /// </summary>
        /// <param name="color">Color used for all points when no valid per-point colors are given.</param>
        /// <param name="endCap">If true, a ball is drawn at the end of the last segment.</param>
        /// <param name="startCap">If true, a ball is drawn at the start of the first segment.</param>
        /// <param name="colors">Colors for each point.</param>
        private VerticesPC[] CreateConnectedLinesRoundMesh(PointFloat[] points, float width, LinePattern pattern, int patternFactor, LineAntialias antialias, int color, LineJointMitering mitering, bool endCap, bool startCap, int[] colors)
        {
            int pointCount = points.Length;
            // Same fallback as in CreateSeparateLinesRoundMesh: a null or wrongly sized color
            // array is replaced by one filled with color.
            int defaultColor = color;

            if (colors == null || colors.Length != points.Length)
            {
                colors = new int[pointCount];
                for (int index = 0; index < pointCount; index++)
                {
                    colors[index] = defaultColor;
                }
            }

            float halfWidth = width / 2;
            if (pointCount < 2)
            {
                return null;
            }

            // Same resolution rule as the separate round lines. For example, width 2 gives 8 disc
            // segments.
            int ballSegments = 4 + 2 * (int)Math.Sqrt(width + width);

            SharpDX.Vector2 unit = new SharpDX.Vector2(1, 0);
            // Offset ring as in CreateSeparateLinesRoundMesh: offset i lies at angle 2πi /
            // ballSegments with radius halfWidth.
            SharpDX.Matrix scaling = SharpDX.Matrix.Scaling(halfWidth, halfWidth, 0);
            SharpDX.Matrix rotation = SharpDX.Matrix.Identity;

            SharpDX.Vector2[] ballOffsets = new SharpDX.Vector2[ballSegments];
            for (int index = 0; index < ballSegments; index++)
            {
                ballOffsets[index] = unit;
                ballOffsets[index] = SharpDX.Vector2.TransformCoordinate(ballOffsets[index], rotation * scaling);

                rotation = SharpDX.Matrix.RotationZ((index + 1) * 2f * (float)Math.PI / ballSegments);
            }

            int segmentCount = pointCount - 1;
            // Without endCap, there is one joint disc between each pair of adjacent segments.
            // endCap adds one after the last segment, and startCap adds one before the first. For
            // example, 3 points at width 2 with no caps give 2·2 + 1·8 = 12 triangles and 36
            // vertices.
            int triangleCount = segmentCount * 2 + (segmentCount - 1) * ballSegments;
            if (endCap)
            {
                triangleCount = segmentCount * 2 + segmentCount * ballSegments;
            }
            if (startCap)
            {
                triangleCount += ballSegments;
            }

            VerticesPC[] vertices = new VerticesPC[triangleCount * 3];

            PointFloat start = new PointFloat();
            PointFloat startLeft = new PointFloat();
            PointFloat startRight = new PointFloat();
            PointFloat end = new PointFloat();
            PointFloat endLeft = new PointFloat();
            PointFloat endRight = new PointFloat();
            PointFloat nextStart = new PointFloat();
            PointFloat nextStartLeft = new PointFloat();
            PointFloat nextStartRight = new PointFloat();
            PointFloat nextEnd = new PointFloat();
            PointFloat nextEndLeft = new PointFloat();
            PointFloat nextEndRight = new PointFloat();

            float angle = 0;
            float nextAngle = 0;
            bool isLast = false;
            float offsetX, offsetY;

            int vertexIndex = 0;
            int startColor = 0;
            int endColor = 0;
            int lastIndex = points.Length - 1;

            // isClosed compares the first and last points exactly, with no tolerance.
            bool isClosed = (points[0].X == points[lastIndex].X && points[0].Y == points[lastIndex].Y);
            int lastSegment = segmentCount - 1;

            for (int segment = 0; segment < segmentCount; segment++)
            {
                // On the last segment the look-ahead is skipped, because points[segment + 2] would
                // be out of range.
                isLast = segment == lastSegment;

                if (segment == 0)
                {
                    // Only segment 0 computes its own corners. Every later segment takes the ones
                    // prepared by the previous iteration's look-ahead.
                    start = points[segment];
                    end = points[segment + 1];
                    startColor = colors[segment];
                    endColor = colors[segment + 1];

                    if (startCap)
                    {
                        // The start disc is written before the first quad, so it occupies the
                        // front of the vertex array.
                        for (int ballSegment = 0; ballSegment < ballSegments; ballSegment++)
                        {
                            // start ball
                            vertices[vertexIndex].X = start.X;
                            vertices[vertexIndex].Y = start.Y;
                            vertices[vertexIndex].Color = endColor;
                            vertexIndex++;

                            vertices[vertexIndex].X = start.X + ballOffsets[ballSegment].X;
                            vertices[vertexIndex].Y = start.Y + ballOffsets[ballSegment].Y;
                            vertices[vertexIndex].Color = endColor;
                            vertexIndex++;

                            int nextBallSegment = ballSegment + 1;
                            if (ballSegment == ballSegments - 1)
                            {
                                nextBallSegment = 0;
                            }

                            vertices[vertexIndex].X = start.X + ballOffsets[nextBallSegment].X;
                            vertices[vertexIndex].Y = start.Y + ballOffsets[nextBallSegment].Y;
                            vertices[vertexIndex].Color = endColor;
                            vertexIndex++;
                        }
                    }

                    // The angle comes directly from Math.Atan2 here, not from
                    // CalcAngleOfLineVectorFloat. A zero-length first segment keeps angle 0.
                    if (start.X != end.X || start.Y != end.Y)
                    {
                        float dist = end.X - start.X;
                        angle = (float)Math.Atan2((double)(end.Y - start.Y), dist);
                    }

                    // These are sin(angle) and -cos(angle). They stand
                    // in for cos(angle - π/2) and sin(angle - π/2) as used by the other methods,
                    // so offsetX and offsetY form the left perpendicular offset. At angle 0,
                    // offsetX is 0 and offsetY is -halfWidth. angle comes from Atan2 and lies in
                    // -π..π.
                    offsetX = halfWidth * (float)Math.Sin(angle);
                    offsetY = -halfWidth * (float)Math.Cos(angle);

                    startLeft.X = start.X + offsetX; startLeft.Y = start.Y + offsetY;
                    endLeft.X = end.X + offsetX; endLeft.Y = end.Y + offsetY;

                    // The right edge is the mirror of the left edge through the centre line, so
                    // subtracting the same offset gives it. At angle 0 with width 4, left is 2
                    // units to -Y and right is 2 units to +Y.
                    startRight.X = start.X - offsetX; startRight.Y = start.Y - offsetY;
                    endRight.X = end.X - offsetX; endRight.Y = end.Y - offsetY;
                }
                else
                {
                    // Reuses the corners computed one step ahead. This is correct only because
                    // every segment after the first runs its look-ahead on the previous pass, and
                    // no segment is skipped in this method.
                    angle = nextAngle;

                    start = nextStart;
                    end = nextEnd;
                    startLeft = nextStartLeft;

                    endLeft = nextEndLeft;
                    startRight = nextStartRight;
                    endRight = nextEndRight;

                    // Colors chain along the line: this segment's start color is the previous
                    // segment's end color, and its end color is the next point's entry.
                    startColor = endColor;
                    endColor = colors[segment + 1];
                }

                if (!isLast)
                {
                    nextStart = end;
                    nextEnd = points[segment + 2];

                    // A zero-length next segment leaves nextAngle at its prior value. After the
                    // first pass this equals the current angle, and during the first pass it is
                    // still 0.
                    if (nextStart.X != nextEnd.X || nextStart.Y != nextEnd.Y)
                    {
                        float dist = nextEnd.X - nextStart.X;
                        nextAngle = (float)Math.Atan2((double)(nextEnd.Y - nextStart.Y), dist);
                    }

                    // This is the same offset as the first segment, applied to the
                    // next segment's direction.
                    offsetX = halfWidth * (float)Math.Sin(nextAngle);
                    offsetY = -halfWidth * (float)Math.Cos(nextAngle);

                    nextStartLeft.X = nextStart.X + offsetX; nextStartLeft.Y = nextStart.Y + offsetY;
                    nextEndLeft.X = nextEnd.X + offsetX; nextEndLeft.Y = nextEnd.Y + offsetY;
                    // The look-ahead corners use the same sin/-cos offset and its mirror as
                    // segment 0.
                    nextStartRight.X = nextStart.X - offsetX; nextStartRight.Y = nextStart.Y - offsetY;
                    nextEndRight.X = nextEnd.X - offsetX; nextEndRight.Y = nextEnd.Y - offsetY;
                }

                // [0]. triangle

                vertices[vertexIndex].X = startLeft.X;
                vertices[vertexIndex].Y = startLeft.Y;
                // Start-side corners take startColor and end-side corners take endColor, so each
                // segment's quad blends between its two points' colors.
                vertices[vertexIndex].Color = startColor;
                vertexIndex++;

                vertices[vertexIndex].X = endRight.X;
                vertices[vertexIndex].Y = endRight.Y;
                vertices[vertexIndex].Color = endColor;
                vertexIndex++;

                vertices[vertexIndex].X = startRight.X;
                vertices[vertexIndex].Y = startRight.Y;
                vertices[vertexIndex].Color = startColor;
                vertexIndex++;

                // [1]. triangle

                vertices[vertexIndex].X = startLeft.X;
                vertices[vertexIndex].Y = startLeft.Y;
                vertices[vertexIndex].Color = startColor;
                vertexIndex++;

                vertices[vertexIndex].X = endLeft.X;
                vertices[vertexIndex].Y = endLeft.Y;
                vertices[vertexIndex].Color = endColor;
                vertexIndex++;

                vertices[vertexIndex].X = endRight.X;
                vertices[vertexIndex].Y = endRight.Y;
                vertices[vertexIndex].Color = endColor;
                vertexIndex++;

                // joint ball at the segment end.
                if (!isLast && pointCount != 2 || (isLast && isClosed && endCap || isLast && endCap))
                {
                    // In effect, a disc is drawn after every segment except the last, and after
                    // the last segment only when endCap is true. Interior joints are therefore
                    // rounded, and the line's end is rounded only on request.
                    for (int ballSegment = 0; ballSegment < ballSegments; ballSegment++)
                    {
                        vertices[vertexIndex].X = end.X;
                        vertices[vertexIndex].Y = end.Y;
                        vertices[vertexIndex].Color = endColor;
                        vertexIndex++;

                        vertices[vertexIndex].X = end.X + ballOffsets[ballSegment].X;
                        vertices[vertexIndex].Y = end.Y + ballOffsets[ballSegment].Y;
                        vertices[vertexIndex].Color = endColor;
                        vertexIndex++;

                        int nextBallSegment = ballSegment + 1;
                        if (ballSegment == ballSegments - 1)
                        {
                            nextBallSegment = 0;
                        }

                        vertices[vertexIndex].X = end.X + ballOffsets[nextBallSegment].X;
                        vertices[vertexIndex].Y = end.Y + ballOffsets[nextBallSegment].Y;
                        vertices[vertexIndex].Color = endColor;
                        vertexIndex++;
                    }
                }
            }

            // Shrinks the array to the vertices written. With the count formula above these match,
            // for example 36 vertices for 3 points at width 2 without caps.
            Array.Resize(ref vertices, vertexIndex);

            return vertices;
        }

        /// <summary>
        /// Patterned line rendering.
        /// </summary>
        /// <param name="separateLines">If true, each point pair defines one separate line; otherwise the points form a connected line.</param>
        /// <param name="alphas">Color alphas for each point.</param>
        private VerticesPT[] CreatePatternedLinesMesh(PointFloat[] points, bool separateLines, float width, LinePattern pattern, int patternFactor, LineAntialias antialias, float[] alphas)
        {
            int pointCount = points.Length;

            // The capacity is only an initial estimate scaled by the pattern factor. The list
            // grows as needed.
            List<VerticesPT> res = new List<VerticesPT>(pointCount * patternFactor * 50);
            // run starts null and is created by the first CreatePatternedLineSegment call through
            // the ref parameter. The same instance then carries the pattern position across all
            // lines or segments of this call.
            RenderingEngine9.RuntimeInfo run = null;

            if (separateLines)
            {
                PointFloat a, b, c, d;

                // Points are paired as (0,1), (2,3) and so on, and a trailing odd point is
                // ignored. Because run is shared, a dash cut off at the end of one pair resumes on
                // the next pair.
                for (int line = 0; line < pointCount / 2; line++)
                {
                    // The corner outputs are not needed for separate lines, since no gaps between
                    // lines are filled.
                    VerticesPT[] lineVertices = CreatePatternedLineSegment(points[line * 2], points[line * 2 + 1], width, pattern, patternFactor, alphas[line * 2], alphas[line * 2 + 1], ref run, out a, out b, out c, out d);
                    res.AddRange(lineVertices);
                }
            }
            else
            {
                // These hold corners from the previous segment's last drawn part. Before the first
                // segment they are default-constructed points.
                PointFloat previousEndLeft = new PointFloat();
                PointFloat previousEndRight = new PointFloat();

                for (int index = 0; index < pointCount - 1; index++)
                {
                    PointFloat start = points[index];
                    PointFloat end = points[index + 1];

                    PointFloat endLeft, endRight, startLeft, startRight;
                    // The outputs are the corners of the last part this segment actually drew:
                    // start-left, start-right, end-left and end-right. They are not the segment's
                    // own start and end corners. They stay default if no part was drawn.
                    VerticesPT[] segmentVertices = CreatePatternedLineSegment(start, end, width, pattern, patternFactor, alphas[index], alphas[index + 1], ref run, out startLeft, out startRight, out endLeft, out endRight);

                    if (segmentVertices.Length > 0)
                    {
                        res.AddRange(segmentVertices);
                    }

                    // Fill the gap between the previous and the current segment.
                    PointFloat intersection;
                    // Gap triangles are added only when run.parity is still true after this
                    // segment, meaning the part in progress at its end is a drawn one, and when
                    // LineIntersection returns a point for the two edge lines.
                    if (run.parity && LineIntersection(startLeft, startRight, previousEndLeft, previousEndRight, out intersection))
                    {
                        // VerticesPT is a struct, because its array elements are assigned field by
                        // field. AddRange therefore copies the values, so reusing joint for the
                        // second triangle does not change the first one already added.
                        VerticesPT[] joint = new VerticesPT[3];
                        joint[0].X = intersection.X;
                        joint[0].Y = intersection.Y;
                        joint[1].X = previousEndLeft.X;
                        joint[1].Y = previousEndLeft.Y;
                        joint[2].X = startLeft.X;
                        joint[2].Y = startLeft.Y;
                        res.AddRange(joint);

                        // The second triangle shares the intersection point and fans it to the
                        // right-hand corners, mirroring the left-hand triangle above.
                        joint[1].X = previousEndRight.X;
                        joint[1].Y = previousEndRight.Y;
                        joint[2].X = startRight.X;
                        joint[2].Y = startRight.Y;
                        res.AddRange(joint);
                    }

                    // The current segment's end corners become the reference for the gap before
                    // the next segment.
                    previousEndLeft = endLeft;
                    previousEndRight = endRight;
                }
            }

            return res.ToArray();
        }

        /// <summary>
        /// Patterned rendering of a single line segment. The pattern state is carried over in <paramref name="run"/>.
        /// </summary>
        /// <param name="antiAliasing">Scale factor of the pattern pixel counts.</param>
        /// <param name="a">First corner at the start of the last drawn pattern part.</param>
        /// <param name="b">Second corner at the start of the last drawn pattern part.</param>
        /// <param name="c">First corner at the end of the last drawn pattern part.</param>
        /// <param name="d">Second corner at the end of the last drawn pattern part.</param>
        private VerticesPT[] CreatePatternedLineSegment(PointFloat point1, PointFloat point2, float thickness, LinePattern style, int antiAliasing, float colorAlpha1, float colorAlpha2, ref RenderingEngine9.RuntimeInfo run, out PointFloat a, out PointFloat b, out PointFloat c, out PointFloat d)
        {
            // The first call of a run creates the shared state. Later calls continue from the part
            // and offset the previous segment left behind.
            if (run == null)
            {
                run = new RenderingEngine9.RuntimeInfo();
            }

            // The outputs must be assigned on every path, so they start as default points. They
            // remain so for styles without a pattern and for segments where no drawn part occurs.
            a = new PointFloat();
            b = new PointFloat();
            c = new PointFloat();
            d = new PointFloat();

            List<VerticesPT> res = new List<VerticesPT>();

            // Pattern pixel counts.
            int[] counts = null;
            // Alternating drawn and skipped lengths in pixels, scaled by antiAliasing. For
            // example, Custom2 with factor 1 is 12, 10, 2 and 10, giving a long dash and a short
            // dash separated by gaps.
            if (style == LinePattern.Custom1)
            {
                counts = new[] { antiAliasing * 16, antiAliasing * 16 };
            }
            else if (style == LinePattern.Custom2)
            {
                counts = new[] { antiAliasing * 12, antiAliasing * 10, antiAliasing * 2, antiAliasing * 10 };
            }
            else if (style == LinePattern.Custom3)
            {
                counts = new[] { antiAliasing * 4, antiAliasing * 4 };
            }
            else if (style == LinePattern.Custom4)
            {
                counts = new[] { antiAliasing, antiAliasing };
            }


            // Styles outside Custom1–Custom4 leave counts null, so the method returns an empty
            // array and draws nothing.
            if (counts != null)
            {
                float halfThickness = thickness / 2;

                float angle = CalcAngleOfLineVectorFloat(point1.X, point1.Y, point2.X, point2.Y);
                // v is the unit direction used to step along the segment, and len is the full
                // segment length in pixels.
                SharpDX.Vector2 v = new SharpDX.Vector2(point2.X - point1.X, point2.Y - point1.Y);
                float len = v.Length();
                v.Normalize();

                // Fixed perpendicular offsets for this segment: ox1/oy1 for the angle-minus-π/2
                // edge and ox2/oy2 for the other edge.
                float ox1 = halfThickness * (float)Math.Cos(angle - 1.5707964f);
                float ox2 = halfThickness * (float)Math.Cos(angle + 1.5707964f);

                float oy1 = halfThickness * (float)Math.Sin(angle - 1.5707964f);
                float oy2 = halfThickness * (float)Math.Sin(angle + 1.5707964f);

                PointFloat p11, p12, p21, p22;

                // currentAccumulation is the distance along this segment covered by the parts
                // handled so far.
                float currentAccumulation = 0;
                // The local parity turns false once a part reaches the segment's end. The pattern
                // state in run then does not advance, so that part continues on the next segment.
                bool parity = true;
                while (currentAccumulation < len)
                {
                    int pc = counts[run.currentPatternPart];
                    // pixelsSplit is how much of the current part was already used on earlier
                    // segments, so delta is what remains of that part. It is cleared once
                    // consumed.
                    float delta = pc - run.pixelsSplit;
                    run.pixelsSplit = 0;

                    currentAccumulation += delta;

                    PointFloat q1 = point1;
                    PointFloat q2;

                    if (currentAccumulation < len)
                    {
                        // point1 has been moved to the end of the previous part, so this is the
                        // end of a part that fits completely inside the segment.
                        q2.X = point1.X + delta * v.X; q2.Y = point1.Y + delta * v.Y;
                    }
                    else
                    {
                        q2.X = point2.X; q2.Y = point2.Y;
                        // The part runs past the segment's end, so it is clipped to point2.
                        parity = false;

                        // This works out to the part's total length used so far. For example, with
                        // counts 16/16 on a 40-pixel segment, parts end at 16 and 32, and the
                        // third part reaches 48. That gives 16 - (48 - 40) = 8, so the next
                        // segment starts with delta 16 - 8 = 8.
                        run.pixelsSplit = pc - (currentAccumulation - len);
                    }


                    // Only parts with run.parity set produce geometry. Parity flips after each
                    // completed part, so drawn and skipped parts alternate.
                    if (run.parity)
                    {
                        p11.X = q1.X + ox1; p11.Y = q1.Y + oy1;
                        p21.X = q2.X + ox1; p21.Y = q2.Y + oy1;

                        p12.X = q1.X + ox2; p12.Y = q1.Y + oy2;
                        p22.X = q2.X + ox2; p22.Y = q2.Y + oy2;

                        // The outputs are overwritten for every drawn part, so after the loop they
                        // describe the last drawn part only.
                        a = p11;
                        b = p12;
                        c = p21;
                        d = p22;

                        // The first triangle uses colorAlpha1 and the second uses colorAlpha2.
                        // Alpha therefore changes per triangle, not smoothly along the dash.
                        res.Add(new VerticesPT(p11.X, p11.Y, colorAlpha1));
                        res.Add(new VerticesPT(p21.X, p21.Y, colorAlpha1));
                        res.Add(new VerticesPT(p12.X, p12.Y, colorAlpha1));

                        res.Add(new VerticesPT(p21.X, p21.Y, colorAlpha2));
                        res.Add(new VerticesPT(p22.X, p22.Y, colorAlpha2));
                        res.Add(new VerticesPT(p12.X, p12.Y, colorAlpha2));
                    }
                    else
                    {
                        p21.X = q2.X + ox1; p21.Y = q2.Y + oy1;
                        p12.X = q1.X + ox2; p12.Y = q1.Y + oy2;
                        p22.X = q2.X + ox2; p22.Y = q2.Y + oy2;
                    }

                    // The next part starts where this one ended.
                    point1 = q2;

                    if (parity)
                    {
                        run.parity = !run.parity;
                        // After the last entry the part index wraps to 0, repeating the pattern.
                        // For example, Custom2 cycles through indices 0, 1, 2, 3 and then back to
                        // 0.
                        run.currentPatternPart++;
                        if (counts.Length <= run.currentPatternPart)
                        {
                            run.currentPatternPart = 0;
                        }
                    }
                }
            }

            return res.ToArray();
        }
    }
}
