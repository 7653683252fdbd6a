/*
 * Builds triangle-list vertex data for 2D filled shapes: gradient rectangles, a two-tone rotated
 * quad, ring-shaped sectors of circles and ellipses, and batched flag and ellipse point markers.
 * Each Make* method fills an array of FastColored2DVertexSlimDX with three vertices per triangle
 * and no index buffer. It then wraps the array in a DrawDataSlimDX of type TriangleListPrimitives,
 * either as-is or converted with ConvertFastVerticesToVertices, depending on
 * m_bFastVerticesSupported. The Triangulate* helpers instead return raw vertex arrays for a whole
 * batch of center points. Curved shapes pick their segment count from the shape's size, so larger
 * shapes get more triangles. The methods keep no state between calls, so call order does not
 * matter.
 */
using System;
using System.Drawing;
using SlimDX;

// ReSharper disable CheckNamespace
namespace Arction.LightningChartUltimate.SlimDx
// ReSharper restore CheckNamespace
{
    internal partial class RenderDeviceSlimDx
    {
        #region Draw data generation

        /// <summary>
        /// Returns two triangles covering rectF with a horizontal colour gradient, colorLeft on the
        /// left edge and colorRight on the right. Only right angles are handled: 90 and 270 turn
        /// the rectangle a quarter turn about its own centre and move the gradient to the vertical
        /// direction instead of rotating vertex positions.
        /// </summary>
        internal DrawDataSlimDX MakeRectangle(
            RectangleF rectF,
            double angle,
            Color colorLeft,
            Color colorRight)
        {
            DrawDataSlimDX drawData = new DrawDataSlimDX();

            FastColored2DVertexSlimDX[] vertices = new FastColored2DVertexSlimDX[6];
            
            drawData.Type = DrawDataType.TriangleListPrimitives;

            // C# % keeps the sign, so 450 becomes 90 but -90 stays -90. After this step only 0,
            // 90, 180 and 270 are accepted.
            angle = angle % 360;
            Color c0 = colorLeft;
            Color c1 = colorRight;
            Color c2 = colorLeft;
            Color c3 = colorRight;
            if (angle != 0)
            {
                // For 90 the top pair of corners takes colorRight and the bottom pair takes
                // colorLeft. Width and height are swapped about the same centre: x=0, y=0, w=10,
                // h=4 (centre 5,2) becomes x=3, y=-3, w=4, h=10, which still has its centre at
                // 5,2.
                if (angle == 90)
                {
                    c0 = c1 = colorRight;
                    c2 = c3 = colorLeft;
                    float x = rectF.Left + rectF.Width / 2 - rectF.Height / 2;
                    float y = rectF.Top - rectF.Width / 2 + rectF.Height / 2;
                    rectF = new RectangleF(new PointF(x, y), new SizeF(rectF.Size.Height, rectF.Size.Width));
                }
                else if (angle == 180)
                {
                    // A half turn keeps the geometry and only mirrors the gradient, so the left
                    // corners take colorRight.
                    c0 = colorRight;
                    c1 = colorLeft;
                    c2 = colorRight;
                    c3 = colorLeft;
                }
                else if (angle == 270)
                {
                    // Same centre-preserving swap as the 90 case, but the top corners take
                    // colorLeft, so the gradient runs the opposite way.
                    c0 = c1 = colorLeft;
                    c2 = c3 = colorRight;
                    float x = rectF.Left + rectF.Width / 2 - rectF.Height / 2;
                    float y = rectF.Top - rectF.Width / 2 + rectF.Height / 2;
                    rectF = new RectangleF(new PointF(x, y), new SizeF(rectF.Size.Height, rectF.Size.Width));
                }
                else
                {
                    // Any angle that is not a multiple of 90 ends here, because only whole-corner
                    // colour swaps are supported.
                    throw new Exception("invalid call of MakeRectange(..): angle not straight");
                }
            }

            // First triangle: top-left (c0), top-right (c1), bottom-left (c2). Here "top" means
            // the smaller Y.
            vertices[0] = new FastColored2DVertexSlimDX(rectF.X, rectF.Y, c0.ToArgb());
            vertices[1] = new FastColored2DVertexSlimDX(rectF.X + rectF.Width, rectF.Y, c1.ToArgb());
            vertices[2] = new FastColored2DVertexSlimDX(rectF.X, rectF.Y + rectF.Height, c2.ToArgb());

            // Second triangle reuses the top-right and bottom-left corners and adds bottom-right
            // (c3), so the two triangles share the diagonal and together cover the rectangle
            // exactly.
            vertices[3] = new FastColored2DVertexSlimDX(rectF.X, rectF.Y + rectF.Height, c2.ToArgb());
            vertices[4] = new FastColored2DVertexSlimDX(rectF.X + rectF.Width, rectF.Y, c1.ToArgb());
            vertices[5] = new FastColored2DVertexSlimDX(rectF.X + rectF.Width, rectF.Y + rectF.Height, c3.ToArgb());

            // The device flag decides which vertex array of the draw data is filled. The other
            // array is left unset.
            if (m_bFastVerticesSupported)
            {
                drawData.FastPrimitiveVertices = vertices;
            }
            else
            {
                drawData.PrimitiveVertices = ConvertFastVerticesToVertices(vertices);
            }
            return drawData;
        }

        /// <summary>
        /// Builds four triangles (12 vertices) forming a width×height quad, rotated by angle
        /// degrees and placed at center. Colour runs colorLeft → colorCenter → colorRight across
        /// the width, so the middle vertical line carries colorCenter.
        /// </summary>
        internal DrawDataSlimDX MakeCylinder(
            PointFloat anchor,
            PointFloat center,
            float width,
            float height,
            float angle,
            Color colorLeft,
            Color colorCenter,
            Color colorRight)
        {
            DrawDataSlimDX drawData = new DrawDataSlimDX();

            // angle is in degrees and is converted to radians for the Z rotation.
            Matrix matrix = Matrix.RotationZ(angle * (float)Math.PI / 180.0F);

            FastColored2DVertexSlimDX[] vertices = new FastColored2DVertexSlimDX[12];

            drawData.Type = DrawDataType.TriangleListPrimitives;

            // The anchor is a normalised point inside the quad that ends up at the rotation
            // origin. Working the sums through gives left = -anchor.X·width, right =
            // (1-anchor.X)·width, top = (anchor.Y-1)·height and bottom = anchor.Y·height. For
            // example, anchor (0,0) with width 10 and height 4 gives X from 0 to 10 and local Y
            // from -4 to 0, while anchor (0.5,0.5) centres the quad on the origin.
            float floatX = (0.5F - anchor.X) * width;
            float floatY = (anchor.Y - 0.5F) * height;
            float leftX = -width / 2 + floatX;
            float topY = -height / 2 + floatY;
            float centerX = floatX;
            float rightX = width / 2 + floatX;
            float bottomY = height / 2 + floatY;
            // floatX and floatY are reused here as the screen position of center. Every rotated
            // corner is added to this point.
            floatX = center.X;
            floatY = center.Y;
            Vector2 tmpVec3 = new Vector2(leftX, topY);
            tmpVec3 = Vector2.TransformCoordinate(tmpVec3, matrix);
            // Local Y is subtracted, so positive local Y points the opposite way to screen Y. The
            // left-top corner is written twice because it belongs to both triangles of the left
            // half.
            vertices[0] = new FastColored2DVertexSlimDX(floatX + tmpVec3.X, floatY - tmpVec3.Y, colorLeft.ToArgb());
            vertices[5] = new FastColored2DVertexSlimDX(floatX + tmpVec3.X, floatY - tmpVec3.Y, colorLeft.ToArgb());

            tmpVec3 = new Vector2(leftX, bottomY);
            tmpVec3 = Vector2.TransformCoordinate(tmpVec3, matrix);
            vertices[1] = new FastColored2DVertexSlimDX(floatX + tmpVec3.X, floatY - tmpVec3.Y, colorLeft.ToArgb());
            
            tmpVec3 = new Vector2(centerX, bottomY);
            tmpVec3 = Vector2.TransformCoordinate(tmpVec3, matrix);
            // The bottom-centre point is shared by three triangles: both triangles of the left
            // half and the first triangle of the right half.
            vertices[2] = new FastColored2DVertexSlimDX(floatX + tmpVec3.X, floatY - tmpVec3.Y, colorCenter.ToArgb());
            vertices[3] = new FastColored2DVertexSlimDX(floatX + tmpVec3.X, floatY - tmpVec3.Y, colorCenter.ToArgb());
            vertices[7] = new FastColored2DVertexSlimDX(floatX + tmpVec3.X, floatY - tmpVec3.Y, colorCenter.ToArgb());

            tmpVec3 = new Vector2(centerX, topY);
            tmpVec3 = Vector2.TransformCoordinate(tmpVec3, matrix);
            // Top-centre is likewise shared by three triangles. Slots 4 and 6 and the final slot
            // 11 use it, and slot 11 closes the right half.
            vertices[4] = new FastColored2DVertexSlimDX(floatX + tmpVec3.X, floatY - tmpVec3.Y, colorCenter.ToArgb());
            vertices[6] = new FastColored2DVertexSlimDX(floatX + tmpVec3.X, floatY - tmpVec3.Y, colorCenter.ToArgb());
            vertices[11] = new FastColored2DVertexSlimDX(floatX + tmpVec3.X, floatY - tmpVec3.Y, colorCenter.ToArgb());

            tmpVec3 = new Vector2(rightX, bottomY);
            tmpVec3 = Vector2.TransformCoordinate(tmpVec3, matrix);
            // The right-bottom corner ends the third triangle and starts the fourth. Only the two
            // right-side corners use colorRight.
            vertices[8] = new FastColored2DVertexSlimDX(floatX + tmpVec3.X, floatY - tmpVec3.Y, colorRight.ToArgb());
            vertices[9] = new FastColored2DVertexSlimDX(floatX + tmpVec3.X, floatY - tmpVec3.Y, colorRight.ToArgb());

            tmpVec3 = new Vector2(rightX, topY);
            tmpVec3 = Vector2.TransformCoordinate(tmpVec3, matrix);
            vertices[10] = new FastColored2DVertexSlimDX(floatX + tmpVec3.X, floatY - tmpVec3.Y, colorRight.ToArgb());

            // Same rule as in MakeRectangle: exactly one of the two vertex arrays is filled.
            if (m_bFastVerticesSupported)
            {
                drawData.FastPrimitiveVertices = vertices;
            }
            else
            {
                drawData.PrimitiveVertices = ConvertFastVerticesToVertices(vertices);
            }
            return drawData;
        }

        /// <summary>
        /// Generates points for the circle sector draw data.
        /// The resulting points of the specified radius are generated using the angles and increments supplied,
        /// then converted to the triangulated form and returned as draw data.
        /// </summary> 
        /// <param name="center">The <see cref="PointFloat"/> containing x and y coordinates of the center point.</param>
        /// <param name="beginAngle">The beginning angle in radians.</param>
        /// <param name="endAngle">The ending angle in radians.</param>
        /// <param name="angleIncInner">The angle increment for the inner points.</param>
        /// <param name="angleIncOuter">The angle increment for the outer points.</param>
        /// <param name="radius">The radius of the circle sector.</param>
        /// <param name="colorInner">The color of the inner arc of the circle sector.</param>
        /// <param name="colorOuter">The color of the outer arc of the circle sector.</param>
        /// <param name="thickness">The thickness of the outer arc of the circle sector.</param>
        /// <param name="drawDataBorderLinePoints">The reference for setting the array of points defining the border of the draw data</param>
        /// <param name="drawArea">The reference for setting the bounding rectangle (draw area) of the arc sector</param>
        /// <returns>The draw data of the Primitive type drawing list triangulated from the original points of the circle sector</returns>
        internal DrawDataSlimDX MakeCircleSectorDrawData(
            PointFloat center,
            double beginAngle,
            double endAngle,
            double angleIncInner,
            double angleIncOuter,
            double radius,
            Color colorInner,
            Color colorOuter,
            double thickness,
            ref PointFloat[] drawDataBorderLinePoints,
            ref RectangleF drawArea)
        {
            // Radii below 1 return null without assigning drawDataBorderLinePoints or drawArea, so
            // callers keep their previous values.
            if (radius < 1)
            {
                return null;
            }

            // The segment count works out to floor(π·√(2·radius)). For radius 50 that is
            // floor(31.4) = 31, and for radius 1 it is 4, so every radius that passes the first
            // check yields at least 4.
            int numOfSegments = (int)(Math.PI * 2 * radius / Math.Sqrt(2 * radius));
            if (numOfSegments < 1)
            {
                return null;
            }

            // Clearing the lowest bit rounds the count down to an even number, so 31 becomes 30.
            numOfSegments = (numOfSegments >> 1) << 1;

            // Each arc is shortened at both ends by its own increment. The remaining span is then
            // split into numOfSegments equal steps, which can differ between the two arcs.
            double beginAngleInner = beginAngle + angleIncInner;
            double endAngleInner = endAngle - angleIncInner;
            double angleIncInner2 = (endAngleInner - beginAngleInner) / numOfSegments;

            double beginAngleOuter = beginAngle + angleIncOuter;
            double endAngleOuter = endAngle - angleIncOuter;
            double angleIncOuter2 = (endAngleOuter - beginAngleOuter) / numOfSegments;

            FastColored2DVertexSlimDX[] vertices = new FastColored2DVertexSlimDX[numOfSegments * 6];
            drawDataBorderLinePoints = new PointFloat[numOfSegments * 2 + 2];

            // radiusInner holds the full radius and radiusOuter holds radius minus thickness,
            // clamped at 0. In the code below, point set 1 lies on the full radius using the
            // angleIncOuter angles and gets colOuter, while point set 2 lies on the reduced radius
            // using the angleIncInner angles and gets colInner. If thickness is at least radius,
            // every point of set 2 sits on the centre and the ring becomes a filled wedge.
            double radiusInner = radius;
            double radiusOuter = radiusInner - thickness;
            if (radiusOuter < 0) radiusOuter = 0;

            int colInner = colorInner.ToArgb();
            int colOuter = colorOuter.ToArgb();

            float centerX = center.X;
            float centerY = center.Y;

            // These are the starting points of both arcs. Screen Y is found by subtracting the
            // sine, so angles increase counterclockwise on a Y-down surface.
            double circleRadians1 = beginAngleInner;
            double circleRadians2 = beginAngleOuter;
            float circleX1 = (float)(centerX + Math.Cos(circleRadians2) * radiusInner);
            float circleY1 = (float)(centerY - Math.Sin(circleRadians2) * radiusInner);
            float circleX2 = (float)(centerX + Math.Cos(circleRadians1) * radiusOuter);
            float circleY2 = (float)(centerY - Math.Sin(circleRadians1) * radiusOuter);

            // Points on the full-radius arc are written to the border array backwards, starting
            // from the last slot but one.
            int borderPointIdx = numOfSegments * 2;

            float lastCircleX1 = 0;
            float lastCircleY1 = 0;
            float lastCircleX2 = 0;
            float lastCircleY2 = 0;

            // Find area spanning the circle sector.
            float minX = float.MaxValue;
            // Starting from the extreme float values ensures the first point compared replaces
            // them. Because the loop always runs at least 4 times, the bounds always end up
            // finite.
            float minY = float.MaxValue;
            float maxX = float.MinValue;
            float maxY = float.MinValue;

            int i;
            for (i = 0; i < numOfSegments; i++)
            {
                // The last step jumps straight to the exact end angles instead of adding one more
                // increment, so rounding errors from repeated addition cannot move the arc's end.
                if (i == numOfSegments - 1)
                {
                    circleRadians1 = endAngleInner;
                    circleRadians2 = endAngleOuter;
                }
                else
                {
                    circleRadians1 += angleIncInner2;
                    circleRadians2 += angleIncOuter2;
                }

                // These are the points at the end of this segment on both arcs. The start points
                // are carried over from the previous pass.
                lastCircleX1 = (float)(centerX + Math.Cos(circleRadians2) * radiusInner);
                lastCircleY1 = (float)(centerY - Math.Sin(circleRadians2) * radiusInner);
                lastCircleX2 = (float)(centerX + Math.Cos(circleRadians1) * radiusOuter);
                lastCircleY2 = (float)(centerY - Math.Sin(circleRadians1) * radiusOuter);

                // Each segment is one quad split into two triangles: (reduced start, reduced end,
                // full start) and (reduced end, full end, full start). Neighbouring segments share
                // edges with no gaps between them.
                vertices[i * 6].X = circleX2;
                vertices[i * 6].Y = circleY2;
                vertices[i * 6].Color = colInner;

                vertices[i * 6 + 1].X = lastCircleX2;
                vertices[i * 6 + 1].Y = lastCircleY2;
                vertices[i * 6 + 1].Color = colInner;

                vertices[i * 6 + 2].X = circleX1;
                vertices[i * 6 + 2].Y = circleY1;
                vertices[i * 6 + 2].Color = colOuter;

                vertices[i * 6 + 3].X = lastCircleX2;
                vertices[i * 6 + 3].Y = lastCircleY2;
                vertices[i * 6 + 3].Color = colInner;

                vertices[i * 6 + 4].X = lastCircleX1;
                vertices[i * 6 + 4].Y = lastCircleY1;
                vertices[i * 6 + 4].Color = colOuter;

                vertices[i * 6 + 5].X = circleX1;
                vertices[i * 6 + 5].Y = circleY1;
                vertices[i * 6 + 5].Color = colOuter;

                // Assign border line points.
                // Begin from inner arc, end with outer arc.
                drawDataBorderLinePoints[i].X = circleX2;
                drawDataBorderLinePoints[i].Y = circleY2;

                // Slots 2n down to n+1 receive the end of each segment on the full arc, so reading
                // the array forwards walks the reduced arc out and the full arc back.
                drawDataBorderLinePoints[borderPointIdx].X = lastCircleX1;
                drawDataBorderLinePoints[borderPointIdx].Y = lastCircleY1;
                // The first pass writes the start points of both arcs into the last two slots,
                // overwriting slot 2n. Slot 2n+1 then repeats slot 0, which closes the outline.
                if (i == 0)
                {
                    drawDataBorderLinePoints[numOfSegments * 2].X = circleX1;
                    drawDataBorderLinePoints[numOfSegments * 2].Y = circleY1;
                    drawDataBorderLinePoints[numOfSegments * 2 + 1].X = circleX2;
                    drawDataBorderLinePoints[numOfSegments * 2 + 1].Y = circleY2;
                }

                // Next outer arc point.
                borderPointIdx--;

                // Find area spanning the circle sector.
                if (circleX1 < minX) minX = circleX1;
                // Every corner of every quad is compared, so the rectangle covers both arcs and
                // both straight ends of the sector.
                if (circleY1 < minY) minY = circleY1;
                if (lastCircleX1 < minX) minX = lastCircleX1;
                if (lastCircleY1 < minY) minY = lastCircleY1;

                if (circleX2 < minX) minX = circleX2;
                if (circleY2 < minY) minY = circleY2;
                if (lastCircleX2 < minX) minX = lastCircleX2;
                if (lastCircleY2 < minY) minY = lastCircleY2;

                if (maxX < circleX1) maxX = circleX1;
                if (maxY < circleY1) maxY = circleY1;
                if (maxX < lastCircleX1) maxX = lastCircleX1;
                if (maxY < lastCircleY1) maxY = lastCircleY1;

                if (maxX < circleX2) maxX = circleX2;
                if (maxY < circleY2) maxY = circleY2;
                if (maxX < lastCircleX2) maxX = lastCircleX2;
                if (maxY < lastCircleY2) maxY = lastCircleY2;

                // This segment's end points become the next segment's start points, which is what
                // makes the strip continuous.
                circleX1 = lastCircleX1;
                circleY1 = lastCircleY1;
                circleX2 = lastCircleX2;
                circleY2 = lastCircleY2;
            }

            // Slot n takes the final reduced-arc point, which sits between the reduced arc written
            // forwards and the full arc written backwards.
            drawDataBorderLinePoints[numOfSegments].X = lastCircleX2;
            drawDataBorderLinePoints[numOfSegments].Y = lastCircleY2;

            // Set draw area bounding the circle sector.
            drawArea = new RectangleF(minX, minY, maxX - minX, maxY - minY);

            // Generate draw data.
            DrawDataSlimDX drawData = new DrawDataSlimDX();
            // The bounding rectangle has been stored in drawArea above. What remains is to wrap
            // the vertices exactly as the other Make* methods do.
            drawData.Type = DrawDataType.TriangleListPrimitives;

            if (m_bFastVerticesSupported)
            {
                drawData.FastPrimitiveVertices = vertices;
            }
            else
            {
                drawData.PrimitiveVertices = ConvertFastVerticesToVertices(vertices);
            }
            return drawData;
        }

        /// <summary>
        /// Generates points for the ellipse sector draw data.
        /// The resulting points of the specified radius are generated using the angles and increments supplied,
        /// then converted to the triangulated form and returned as draw data.
        /// </summary> 
        /// <param name="center">The <see cref="PointFloat"/> containing x and y coordinates of the local center point.</param>
        /// <param name="startAngle">The beginning angle in radians.</param>
        /// <param name="endAngle">The ending angle in radians.</param>
        /// <param name="axisAngle">The angle of the major axis.</param>
        /// <param name="width">The width of the bounding rectangle.</param>
        /// <param name="height">The height of the bounding rectangle</param>
        /// <param name="colorInner">The color of the inner arc of the circle sector.</param>
        /// <param name="colorOuter">The color of the outer arc of the circle sector.</param>
        /// <param name="thickness">The thickness of the outer arc of the circle sector.</param>
        /// <returns>The draw data of the Primitive type drawing list triangulated from the original points of the math sector.</returns>
        internal DrawDataSlimDX MakeEllipseSectorDrawData(
            PointFloat center,
            double startAngle,
            double endAngle,
            double axisAngle,
            float width,
            float height,
            Color colorInner,
            Color colorOuter,
            float thickness)
        {
            // The segment count uses half the diagonal of the width×height box as a radius, with
            // the same floor(π·√(2·r)) formula as the circle sector. For 80×60 the radius is 50,
            // giving 31 segments. Unlike the circle sector, the count is not rounded to an even
            // number.
            double radius = Math.Sqrt(width * width + height * height) / 2;
            int numOfSegments = (int)(Math.PI * 2 * radius / Math.Sqrt(2 * radius));
            // This returns null only when the diagonal is tiny. For example, a 0×0 box gives r = 0
            // and 0 segments.
            if (numOfSegments < 1)
            {
                return null;
            }
            // The sector is divided evenly from startAngle to endAngle without trimming either
            // end. A reversed range gives a negative step, and the sector is then swept the other
            // way.
            double angleInc = (endAngle - startAngle) / numOfSegments;
            FastColored2DVertexSlimDX[] vertices = new FastColored2DVertexSlimDX[numOfSegments * 6];
            double radX = width / 2;
            double radY = height / 2;
            // The inner ellipse is the outer one shrunk by thickness in total, so by thickness/2
            // on each semi-axis. Each semi-axis is clamped at 0 separately, so a thin ellipse can
            // collapse to a line segment instead of a point.
            double radInnerX = (width - thickness) / 2;
            double radInnerY = (height - thickness) / 2;
            if (radInnerX < 0)
                radInnerX = 0;
            if (radInnerY < 0)
                radInnerY = 0;

            int colInner = colorInner.ToArgb();
            int colOuter = colorOuter.ToArgb();

            float centerX = center.X;
            float centerY = center.Y;
            // startAngle is the ellipse's parametric angle, not the polar angle of the resulting
            // point. The two match only when width equals height.
            float cosAngle = (float)Math.Cos(startAngle);
            float sinAngle = (float)Math.Sin(startAngle);
            float cosAxis = (float)Math.Cos(axisAngle);
            float sinAxis = (float)Math.Sin(axisAngle);

            // This is the point (radX·cos t, radY·sin t), rotated by axisAngle and with Y
            // subtracted from the centre. Set 1 is on the outer ellipse with colOuter, and set 2
            // is on the inner ellipse with colInner.
            float circleX1 = (float)(centerX + radX * cosAngle * cosAxis - radY * sinAngle * sinAxis);
            float circleY1 = (float)(centerY - radX * cosAngle * sinAxis - radY * sinAngle * cosAxis);
            float circleX2 = (float)(centerX + radInnerX * cosAngle * cosAxis - radInnerY * sinAngle * sinAxis);
            float circleY2 = (float)(centerY - radInnerX * cosAngle * sinAxis - radInnerY * sinAngle * cosAxis);

            for (int i = 0; i < numOfSegments; i++)
            {
                // startAngle itself is used as the running angle. Each pass adds one step, so
                // after the loop its value is about endAngle.
                startAngle += angleInc;
                cosAngle = (float)Math.Cos(startAngle);
                sinAngle = (float)Math.Sin(startAngle);

                float lastCircleX1 = (float)(centerX + radX * cosAngle * cosAxis - radY * sinAngle * sinAxis);
                float lastCircleY1 = (float)(centerY - radX * cosAngle * sinAxis - radY * sinAngle * cosAxis);
                float lastCircleX2 = (float)(centerX + radInnerX * cosAngle * cosAxis - radInnerY * sinAngle * sinAxis);
                float lastCircleY2 = (float)(centerY - radInnerX * cosAngle * sinAxis - radInnerY * sinAngle * cosAxis);

                // The triangle layout matches MakeCircleSectorDrawData, giving one quad per
                // segment between the inner and outer ellipse. No border points or bounds are
                // produced here.
                vertices[i * 6].X = circleX2;
                vertices[i * 6].Y = circleY2;
                vertices[i * 6].Color = colInner;

                vertices[i * 6 + 1].X = lastCircleX2;
                vertices[i * 6 + 1].Y = lastCircleY2;
                vertices[i * 6 + 1].Color = colInner;

                vertices[i * 6 + 2].X = circleX1;
                vertices[i * 6 + 2].Y = circleY1;
                vertices[i * 6 + 2].Color = colOuter;

                vertices[i * 6 + 3].X = lastCircleX2;
                vertices[i * 6 + 3].Y = lastCircleY2;
                vertices[i * 6 + 3].Color = colInner;

                vertices[i * 6 + 4].X = lastCircleX1;
                vertices[i * 6 + 4].Y = lastCircleY1;
                vertices[i * 6 + 4].Color = colOuter;

                vertices[i * 6 + 5].X = circleX1;
                vertices[i * 6 + 5].Y = circleY1;
                vertices[i * 6 + 5].Color = colOuter;

                circleX1 = lastCircleX1;
                circleY1 = lastCircleY1;
                circleX2 = lastCircleX2;
                circleY2 = lastCircleY2;
            }

            DrawDataSlimDX drawData = new DrawDataSlimDX();
            drawData.Type = DrawDataType.TriangleListPrimitives;

            if (m_bFastVerticesSupported)
            {
                drawData.FastPrimitiveVertices = vertices;
            }
            else
            {
                drawData.PrimitiveVertices = ConvertFastVerticesToVertices(vertices);
            }
            return drawData;
        }
        #endregion

        #region Points drawing vertices generation
        /// <summary>
        /// Creates triangles for all the flags in the array.
        /// </summary>
        private FastColored2DVertexSlimDX[] TriangulateFlagList(PointFloat[] centerPoints, PointShapeStyle pointShapeStyle)
        {
            // The pole is a bar 1 unit wide. The flag's width is the marker width minus this bar.
            const float LIGHTNING_WIDTH = 1;

            // Resulting vertex list per point.
            int numOfVertices = 4;

            // Lightning flag visibility condition.
            bool bLightning = false;

            // Border visibility condition.
            bool bBorder = false;

            // All offsets below are relative to a marker's centre point. They are computed once
            // and then added to every point in the batch.
            Vector2 ptLight1 = new Vector2(0, 0);
            Vector2 ptLight2 = new Vector2(0, 0);
            Vector2 ptLight3 = new Vector2(0, 0);
            Vector2 ptLight4 = new Vector2(0, 0);
            Vector2 ptLight5 = new Vector2(0, 0);
            Vector2 ptLight6 = new Vector2(0, 0);
            Vector2 tmpVec3 = new Vector2(0, 0);
            Vector2 tmpVec4 = new Vector2(0, 0);
            Vector2 tmpVec5 = new Vector2(0, 0);
            Vector2 tmpVec6 = new Vector2(0, 0);
            Vector2 tmpVec7 = new Vector2(0, 0);
            Vector2 tmpVec8 = new Vector2(0, 0);
            Vector2 tmpVec9 = new Vector2(0, 0);
            Vector2 tmpVec10 = new Vector2(0, 0);
            Vector2 tmpVec11 = new Vector2(0, 0);
            Vector2 tmpVec12 = new Vector2(0, 0);
            Vector2 tmpVec13 = new Vector2(0, 0);
            Vector2 tmpVec14 = new Vector2(0, 0);
            Vector2 tmpVec15 = new Vector2(0, 0);
            Vector2 tmpVec16 = new Vector2(0, 0);
            Vector2 tmpVec17 = new Vector2(0, 0);
            Vector2 tmpVec18 = new Vector2(0, 0);

            // The marker angle is in degrees. Offsets are rotated by its negative about the centre
            // point.
            Matrix invertRotateToWorld = Matrix.RotationZ(-pointShapeStyle.m_fAngle * (float)Math.PI / 180.0F);

            // numOfVertices counts triangles, not vertices: 4 for the pole and flag, plus 4 for a
            // border, plus 2 for lightning. The array size below multiplies it by 3.
            float FLAG_WIDTH = pointShapeStyle.m_fWidth -LIGHTNING_WIDTH;
            float FLAG_HEIGHT = pointShapeStyle.m_fHeight / 2;

            // Pole corners, in order: top-left, top-right, bottom-right, bottom-left. The pole
            // runs from the centre point (local Y 0) to local Y -height, so the point marks the
            // pole's foot.
            tmpVec3 = new Vector2(-LIGHTNING_WIDTH / 2, -pointShapeStyle.m_fHeight);
            tmpVec4 = new Vector2(LIGHTNING_WIDTH / 2, -pointShapeStyle.m_fHeight);
            tmpVec5 = new Vector2(LIGHTNING_WIDTH / 2, 0);
            tmpVec6 = new Vector2(-LIGHTNING_WIDTH / 2, 0);
            tmpVec7 = tmpVec4;
            // The flag hangs from the pole's top-right corner. It is width-1 wide and half the
            // marker height tall, covering local Y from -height to -height/2.
            tmpVec8 = new Vector2(tmpVec7.X + FLAG_WIDTH, tmpVec7.Y);
            tmpVec9 = new Vector2(tmpVec8.X, tmpVec7.Y + FLAG_HEIGHT);
            tmpVec10 = new Vector2(tmpVec7.X, tmpVec7.Y + FLAG_HEIGHT);


            float borderWidth;
            // A positive border width adds two enlarged quads drawn in colBorder, one around the
            // pole and one around the flag. They go into the vertex list before the filled shapes.
            if (pointShapeStyle.m_fBorderWidth > 0)
            {
                numOfVertices += 4;
                bBorder = true;

                borderWidth = pointShapeStyle.m_fBorderWidth;
                // Each pole corner moves outward by borderWidth on both axes.
                tmpVec11 = new Vector2(tmpVec3.X - borderWidth, tmpVec3.Y - borderWidth);
                tmpVec12 = new Vector2(tmpVec4.X + borderWidth, tmpVec4.Y - borderWidth);
                tmpVec13 = new Vector2(tmpVec5.X + borderWidth, tmpVec5.Y + borderWidth);
                tmpVec14 = new Vector2(tmpVec6.X - borderWidth, tmpVec6.Y + borderWidth);

                // The flag border starts from the pole border's top-right corner. Its right and
                // bottom edges move out by borderWidth, and its bottom-left corner lines up under
                // that start point.
                tmpVec15 = tmpVec12;
                tmpVec16 = new Vector2(tmpVec8.X + borderWidth, tmpVec8.Y - borderWidth);
                tmpVec17 = new Vector2(tmpVec16.X, tmpVec9.Y + borderWidth);
                tmpVec18 = new Vector2(tmpVec15.X, tmpVec17.Y);

                // The flag fill's left edge moves right by borderWidth so it starts clear of the
                // pole border. The flag's top-right and bottom-right corners do not move.
                tmpVec7.X = tmpVec7.X + borderWidth;
                tmpVec10.X = tmpVec10.X + borderWidth;
            }

            // A lightning sign is added only for Shape.FlagLightning, and only if the flag has
            // positive size on both axes. Otherwise the lightning points stay at zero and are
            // never written.
            if ((pointShapeStyle.m_enumShape == Shape.FlagLightning) && (FLAG_WIDTH > 0) && (FLAG_HEIGHT > 0))
            {
                numOfVertices += 2;
                bLightning = true;
                // Calculate height of the flag on the basis of the relation.
                const float flagLightningRefWidth = 18;
                // The reference shape is 18 wide by 28 tall, a width-to-height ratio of about
                // 0.643.
                const float flagLightningRefHeight = 28;
                const float flagLightningRefWdivH = (float)flagLightningRefWidth / flagLightningRefHeight;

                float h;
                // h is the lightning's width (the flag height times the ratio), capped at the flag
                // width. For example, width 21 and height 28 give a flag of 20×14 and h = 14·0.643
                // = 9, which is below 20, so no cap applies.
                float w = FLAG_HEIGHT;
                h = w * flagLightningRefWdivH;
                if (h > FLAG_WIDTH)
                {
                    h = FLAG_WIDTH;
                    w = h / flagLightningRefWdivH;
                }

                // The sign is centred in the flag fill rectangle, which already includes any
                // border shift of the left edge.
                Vector2 ptRefCenter = new Vector2((tmpVec7.X + tmpVec8.X) / 2, (tmpVec7.Y + tmpVec10.Y) / 2);
                // Calculate factor expressing the relation between the reference(flags.bmp picture)
                // and actual flag drawing.
                float fRatio = h / flagLightningRefWidth;
                // The six offsets form two triangles that mirror each other through the centre.
                // They are scaled by h/18: with h = 9 the factor is 0.5, so the sign spans X −4…4
                // and Y −5.5…5.5.
                ptLight1 = new Vector2(-0.25F * fRatio, 1 * fRatio) + ptRefCenter;
                ptLight2 = new Vector2(-8 * fRatio, 3 * fRatio) + ptRefCenter;
                ptLight3 = new Vector2(2 * fRatio, -11 * fRatio) + ptRefCenter;
                ptLight4 = new Vector2(0.25F * fRatio, -1 * fRatio) + ptRefCenter;
                ptLight5 = new Vector2(8 * fRatio, -3 * fRatio) + ptRefCenter;
                ptLight6 = new Vector2(-2 * fRatio, 11 * fRatio) + ptRefCenter;
            }

            // Rectangle color.
            int col0 = pointShapeStyle.m_color1.ToArgb(); // Flag color.
            // Colour mapping: m_color1 fills the flag, m_color2 fills the pole, m_color3 fills the
            // lightning, and m_colorBorder fills both border quads.
            int col1 = pointShapeStyle.m_color2.ToArgb(); // Pole color.
            int col2 = pointShapeStyle.m_color3.ToArgb(); // Lightning color.
            int colBorder = pointShapeStyle.m_colorBorder.ToArgb();

            int numOfPoints = centerPoints.Length;
            // For example, a marker with both border and lightning uses 10 triangles, which is 30
            // vertices per point.
            FastColored2DVertexSlimDX[] vertices = new FastColored2DVertexSlimDX[numOfPoints * numOfVertices * 3];

            // The rotation is applied after every offset is final. This way the border shift and
            // the lightning centre rotate together with the shape they belong to.
            if (pointShapeStyle.m_fAngle != 0)
            {
                tmpVec3 = Vector2.TransformCoordinate(tmpVec3, invertRotateToWorld);
                tmpVec4 = Vector2.TransformCoordinate(tmpVec4, invertRotateToWorld);
                tmpVec5 = Vector2.TransformCoordinate(tmpVec5, invertRotateToWorld);
                tmpVec6 = Vector2.TransformCoordinate(tmpVec6, invertRotateToWorld);

                tmpVec7 = Vector2.TransformCoordinate(tmpVec7, invertRotateToWorld);
                tmpVec8 = Vector2.TransformCoordinate(tmpVec8, invertRotateToWorld);
                tmpVec9 = Vector2.TransformCoordinate(tmpVec9, invertRotateToWorld);
                tmpVec10= Vector2.TransformCoordinate(tmpVec10, invertRotateToWorld);

                if (bBorder)
                {
                    tmpVec11 = Vector2.TransformCoordinate(tmpVec11, invertRotateToWorld);
                    tmpVec12 = Vector2.TransformCoordinate(tmpVec12, invertRotateToWorld);
                    tmpVec13 = Vector2.TransformCoordinate(tmpVec13, invertRotateToWorld);
                    tmpVec14 = Vector2.TransformCoordinate(tmpVec14, invertRotateToWorld);

                    tmpVec15 = Vector2.TransformCoordinate(tmpVec15, invertRotateToWorld);
                    tmpVec16 = Vector2.TransformCoordinate(tmpVec16, invertRotateToWorld);
                    tmpVec17 = Vector2.TransformCoordinate(tmpVec17, invertRotateToWorld);
                    tmpVec18 = Vector2.TransformCoordinate(tmpVec18, invertRotateToWorld);
                }

                if (bLightning)
                {
                    ptLight1 = Vector2.TransformCoordinate(ptLight1, invertRotateToWorld);
                    ptLight2 = Vector2.TransformCoordinate(ptLight2, invertRotateToWorld);
                    ptLight3 = Vector2.TransformCoordinate(ptLight3, invertRotateToWorld);
                    ptLight4 = Vector2.TransformCoordinate(ptLight4, invertRotateToWorld);
                    ptLight5 = Vector2.TransformCoordinate(ptLight5, invertRotateToWorld);
                    ptLight6 = Vector2.TransformCoordinate(ptLight6, invertRotateToWorld);
                }
            }

            PointFloat pt;
            int l = 0;
            // l is the running write index across all points. Each point's block has the same
            // length, so point i starts at i·numOfVertices·3.
            for (int i = 0; i < numOfPoints; i++)
            {
                pt.X = centerPoints[i].X;
                pt.Y = centerPoints[i].Y;

                // Each group first colours six slots ahead of l, then writes the positions while
                // advancing l. The two triangles of each quad share a diagonal: 11–13 for the pole
                // border and 15–17 for the flag border.
                if (bBorder)
                {
                    for (int j = 0; j < 6; j++)
                        vertices[l + j].Color = colBorder;
                    vertices[l].X = pt.X + tmpVec11.X; 
                    vertices[l].Y = pt.Y + tmpVec11.Y;
                    l++;

                    vertices[l].X = pt.X + tmpVec12.X;
                    vertices[l].Y = pt.Y + tmpVec12.Y;
                    l++;

                    vertices[l].X = pt.X + tmpVec13.X;
                    vertices[l].Y = pt.Y + tmpVec13.Y;
                    l++;

                    vertices[l].X = pt.X + tmpVec13.X;
                    vertices[l].Y = pt.Y + tmpVec13.Y;
                    l++;

                    vertices[l].X = pt.X + tmpVec14.X;
                    vertices[l].Y = pt.Y + tmpVec14.Y;
                    l++;

                    vertices[l].X = pt.X + tmpVec11.X;
                    vertices[l].Y = pt.Y + tmpVec11.Y;
                    l++;

                    // Second border quad, around the flag. Its six vertices follow the pole border
                    // directly.
                    for (int j = 0; j < 6; j++)
                        vertices[l + j].Color = colBorder;
                    
                    vertices[l].X = pt.X + tmpVec15.X;
                    vertices[l].Y = pt.Y + tmpVec15.Y;
                    l++;

                    vertices[l].X = pt.X + tmpVec16.X;
                    vertices[l].Y = pt.Y + tmpVec16.Y;
                    l++;

                    vertices[l].X = pt.X + tmpVec17.X;
                    vertices[l].Y = pt.Y + tmpVec17.Y;
                    l++;

                    vertices[l].X = pt.X + tmpVec17.X;
                    vertices[l].Y = pt.Y + tmpVec17.Y;
                    l++;

                    vertices[l].X = pt.X + tmpVec18.X;
                    vertices[l].Y = pt.Y + tmpVec18.Y;
                    l++;

                    vertices[l].X = pt.X + tmpVec15.X;
                    vertices[l].Y = pt.Y + tmpVec15.Y;
                    l++;
                }

                // Flag fill quad, split along the diagonal from its top-left corner to its
                // bottom-right corner.
                for (int j = 0; j < 6; j++)
                    vertices[l + j].Color = col0;

                vertices[l].X = pt.X + tmpVec7.X;
                vertices[l].Y = pt.Y + tmpVec7.Y;
                l++;

                vertices[l].X = pt.X + tmpVec8.X;
                vertices[l].Y = pt.Y + tmpVec8.Y;
                l++;

                vertices[l].X = pt.X + tmpVec9.X;
                vertices[l].Y = pt.Y + tmpVec9.Y;
                l++;

                vertices[l].X = pt.X + tmpVec9.X;
                vertices[l].Y = pt.Y + tmpVec9.Y;
                l++;

                vertices[l].X = pt.X + tmpVec10.X;
                vertices[l].Y = pt.Y + tmpVec10.Y;
                l++;

                vertices[l].X = pt.X + tmpVec7.X;
                vertices[l].Y = pt.Y + tmpVec7.Y;
                l++;

                // Pole fill quad, coloured m_color2. It comes after the flag fill in the list.
                for (int j = 0; j < 6; j++)
                    vertices[l + j].Color = col1;

                vertices[l].X = pt.X + tmpVec3.X;
                vertices[l].Y = pt.Y + tmpVec3.Y;
                l++;

                vertices[l].X = pt.X + tmpVec4.X;
                vertices[l].Y = pt.Y + tmpVec4.Y;
                l++;

                vertices[l].X = pt.X + tmpVec5.X;
                vertices[l].Y = pt.Y + tmpVec5.Y;
                l++;

                vertices[l].X = pt.X + tmpVec5.X;
                vertices[l].Y = pt.Y + tmpVec5.Y;
                l++;

                vertices[l].X = pt.X + tmpVec6.X;
                vertices[l].Y = pt.Y + tmpVec6.Y;
                l++;

                vertices[l].X = pt.X + tmpVec3.X;
                vertices[l].Y = pt.Y + tmpVec3.Y;
                l++;

                // Lightning triangles (1,2,3) and (4,5,6). They come last, so they sit after the
                // flag fill they lie on.
                if (bLightning)
                {
                    for (int j = 0; j < 6; j++)
                        vertices[l + j].Color = col2;

                    vertices[l].X = pt.X + ptLight1.X;
                    vertices[l].Y = pt.Y + ptLight1.Y;
                    l++;

                    vertices[l].X = pt.X + ptLight2.X;
                    vertices[l].Y = pt.Y + ptLight2.Y;
                    l++;

                    vertices[l].X = pt.X + ptLight3.X;
                    vertices[l].Y = pt.Y + ptLight3.Y;
                    l++;

                    vertices[l].X = pt.X + ptLight4.X;
                    vertices[l].Y = pt.Y + ptLight4.Y;
                    l++;

                    vertices[l].X = pt.X + ptLight5.X;
                    vertices[l].Y = pt.Y + ptLight5.Y;
                    l++;

                    vertices[l].X = pt.X + ptLight6.X;
                    vertices[l].Y = pt.Y + ptLight6.Y;
                    l++;
                }
            }

            return vertices;
        }

        /// <summary>
        /// Creates triangles for all the circles in the array.
        /// </summary>
        private FastColored2DVertexSlimDX[] TriangulateCircleList(PointFloat[] centerPoints, PointShapeStyle pointShapeStyle)
        {
            // The segment count is 4 + 2·floor(√(width+height)), so it is always even and at least
            // 4. For example, an 8×8 marker gives 4 + 2·4 = 12 segments.
            int i;

            // Calculate number of segments based on quality.
            int i32Quality = 4 + 2 * (int)Math.Sqrt(pointShapeStyle.m_fHeight + pointShapeStyle.m_fWidth); // (int)xxx is floor.

            // Center and edge colors.
            int colorCenter = pointShapeStyle.m_color1.ToArgb();
            int colorLow = pointShapeStyle.m_color2.ToArgb();
            // With GradientFill.None the rim takes the centre colour, so the ellipse is filled
            // flat. Any other gradient setting blends from m_color1 at the centre to m_color2 at
            // the rim.
            if (pointShapeStyle.m_enumGradientFill == GradientFill.None)
                colorLow = colorCenter;

            int n = centerPoints.Length;
            FastColored2DVertexSlimDX[] vertices = null;
            Vector2 ptLocalPoint = new Vector2(1, 0);

            // The unit vector (1,0) is turned, then scaled to semi-axes width/2 and height/2, then
            // rotated by the negative marker angle. This gives points on a rotated ellipse.
            Matrix scaleMatrix = Matrix.Scaling(pointShapeStyle.m_fWidth / 2, pointShapeStyle.m_fHeight / 2, 0);
            Matrix rotMatrix = Matrix.Identity;
            Matrix invertRotateToWorld = Matrix.RotationZ(-pointShapeStyle.m_fAngle * (float)Math.PI / 180.0F); // Inverted rotation matrix.

            Vector2[] ptLocals = new Vector2[i32Quality]; // local coordinates of segments ellipse.
            for (i = 0; i < i32Quality; i++)
            {
                // rotMatrix starts as identity, so slot 0 lies along the unrotated major
                // direction. Each pass then sets the rotation for the next slot, in steps of
                // 2π/i32Quality.
                ptLocals[i] = Vector2.TransformCoordinate(ptLocalPoint, rotMatrix * scaleMatrix * invertRotateToWorld);
                rotMatrix = Matrix.RotationZ((i + 1) * 2 * (float)Math.PI / i32Quality);
            }


            // Create pipeline vertices.
            vertices = new FastColored2DVertexSlimDX[n * i32Quality * 3];
            // The rim offsets are shared by all points. Each point adds i32Quality triangles
            // fanning out from its centre, 3 vertices each.
            int j = 0;
            for (i = 0; i < n; i++)
            {
                // Loop through segments.
                for (int k = 0; k < i32Quality; k++)
                {
                    // Triangle, center.
                    vertices[j].X = centerPoints[i].X;
                    vertices[j].Y = centerPoints[i].Y;
                    vertices[j].Color = colorCenter;
                    j++;
                    // Triangle, point 1.
                    vertices[j].X = centerPoints[i].X + ptLocals[k].X;
                    vertices[j].Y = centerPoints[i].Y + ptLocals[k].Y;
                    vertices[j].Color = colorLow;
                    j++;
                    // Triangle, point 2.
                    int kk = k + 1;
                    // The last segment wraps back to rim point 0 to close the ellipse, so no extra
                    // rim point is stored.
                    if (k == i32Quality - 1)
                        kk = 0;
                    vertices[j].X = centerPoints[i].X + ptLocals[kk].X;
                    vertices[j].Y = centerPoints[i].Y + ptLocals[kk].Y;
                    vertices[j].Color = colorLow;
                    j++;
                }
            }

            // The array is returned without wrapping. Every point has exactly i32Quality·3
            // vertices, and an empty centerPoints array gives an empty result.
            return vertices;
        }
        #endregion
    }
}
