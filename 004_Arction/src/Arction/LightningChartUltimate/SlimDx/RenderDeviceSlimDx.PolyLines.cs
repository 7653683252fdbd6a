/*
 * Turns 2D polylines into filled triangle lists and sends vertex arrays and vertex buffers to the
 * Direct3D 9 device through SlimDX. The three TriangulatePolyLine methods offset each segment by
 * half the line width on both sides and emit two triangles per segment. The mitered method adds
 * wedge triangles at each joint, and the rounded method adds a fan-shaped disc.
 * SlicingDrawUserPrimitives chooses a vertex declaration from the element type and splits arrays
 * longer than m_iMaxVertexBufferPrimitiveCount into several draw calls.
 * StoreVertexBufferDataFromVertices copies draw data into a reusable vertex buffer and records the
 * vertex count in its Tag, which the DrawWith methods read back to size their draw calls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using SlimDX;
using SlimDX.Direct3D9;
namespace Arction.LightningChartUltimate.SlimDx
{
	/// <summary>
	/// Encapsulates 3D device for rendering.
	/// </summary>
	internal partial class RenderDeviceSlimDx
	{
		#region private void SlicingDrawUserPrimitives<T>(PrimitiveType primitiveType, T[] vertices) where T : struct

        /// <summary>
        /// Draws an array of user vertices with one or more DrawUserPrimitives calls. Arrays longer
        /// than m_iMaxVertexBufferPrimitiveCount are split into slices that start at successive
        /// offsets into the same array, so no vertex data is copied. That limit is compared against
        /// the vertex count, not the primitive count.
        /// </summary>
        private void SlicingDrawUserPrimitives<T>(PrimitiveType primitiveType, T[] vertices)
            where T : struct
        {
            // A null or empty array draws nothing and leaves the vertex declaration unchanged.
            if(vertices == null || vertices.Length == 0)
            {
                return;
            }

            // The declaration is chosen by testing the boxed first element, so every element is
            // assumed to share the first element's type. Any type not matched here is drawn with
            // the fast 2D declaration.
            if(vertices[0] is Colored2DVertexSlimDX)
            {
                m_dxDevice.VertexDeclaration = m_vdColored2DVertex;
            }
            else if(vertices[0] is PositionColored)
            {
                m_dxDevice.VertexDeclaration = m_vdPositionColored;
            }
            else if(vertices[0] is PositionNormalColored)
            {
                m_dxDevice.VertexDeclaration = m_vdPositionNormalColored;
            }
            else
            {
                // Without fast-vertex support there is no declaration for the fallback type. The
                // error is passed on with FastVertexFormatIsNotSupported, and the method returns
                // before any draw call.
                if(!this.m_bFastVerticesSupported)
                {
                    i(ErrorType.FastVertexFormatIsNotSupported, ChartTools.ErrorTypeToString(ErrorType.FastVertexFormatIsNotSupported), "Can't draw with vertices", this, this, System.DateTime.Now);
                    return;
                }
                m_dxDevice.VertexDeclaration = m_vdFastColored2DVertex;
            }
            // TriangleFan gets an empty branch, and types not listed fall through, so neither
            // draws anything.
            if(primitiveType == PrimitiveType.TriangleList)
            {
                int iVertexCount = vertices.Length;
                int iNumberOfVerticesInPrimitive = 3;
                // For example, with a limit of 10 and 24 vertices, each slice is cut to 10 and
                // then rounded down to 9, which gives slices at offsets 0 and 9 drawing 3
                // triangles each. A final slice of 6 at offset 18 draws 2 triangles.
                if(iVertexCount > m_iMaxVertexBufferPrimitiveCount)
                {
                    int iVertexIndex = 0;
                    int iCurrentSliceSize = 0;
                    while(iVertexIndex < iVertexCount)
                    {
                        // Each slice takes what is left of the array, but never more than the
                        // limit.
                        iCurrentSliceSize = iVertexCount - iVertexIndex;
                        if(iCurrentSliceSize > m_iMaxVertexBufferPrimitiveCount)
                        {
                            iCurrentSliceSize = m_iMaxVertexBufferPrimitiveCount;
                        }
                        //Find max number of vertices to next full triangle.
                        iCurrentSliceSize -= iCurrentSliceSize % iNumberOfVerticesInPrimitive;

                        // The start offset is in vertices, and the count passed is the number of
                        // whole triangles in the slice.
                        m_dxDevice.DrawUserPrimitives(primitiveType, iVertexIndex, iCurrentSliceSize / iNumberOfVerticesInPrimitive, vertices);

                        iVertexIndex += iCurrentSliceSize;
                    }
                }
                else
                {
                    m_dxDevice.DrawUserPrimitives(primitiveType, iVertexCount / iNumberOfVerticesInPrimitive, vertices);
                }
            }
            else if(primitiveType == PrimitiveType.TriangleStrip)
            {
                //TriangleStrip primitives are handled like LineStrip primitives, assuming that the triangulation algorithms carefully order vertices.
                int iVertexCount = vertices.Length;
                // A strip of n vertices forms n - 2 triangles and is drawn in one call, without
                // slicing.
                int iPrimitiveCount = iVertexCount - 2;
                m_dxDevice.DrawUserPrimitives(primitiveType, iPrimitiveCount, vertices);
            }
            else if(primitiveType == PrimitiveType.TriangleFan)
            {
            }
            else if(primitiveType == PrimitiveType.LineList)
            {
                int iVertexCount = vertices.Length;
                int iNumberOfVerticesInPrimitive = 2;
                // With a limit of 9 and 24 vertices, each slice of 9 is rounded down to 8 so no
                // line is split between slices. Slices start at 0, 8 and 16 and draw 4 lines each.
                if(iVertexCount > m_iMaxVertexBufferPrimitiveCount)
                {
                    int iVertexIndex = 0;
                    int iCurrentSliceSize = 0;
                    while(iVertexIndex < iVertexCount)
                    {
                        iCurrentSliceSize = iVertexCount - iVertexIndex;
                        if(iCurrentSliceSize > m_iMaxVertexBufferPrimitiveCount)
                        {
                            iCurrentSliceSize = m_iMaxVertexBufferPrimitiveCount;
                        }
                        //Find max number of vertices to next full pair of vertices.
                        iCurrentSliceSize -= iCurrentSliceSize % iNumberOfVerticesInPrimitive;
                        m_dxDevice.DrawUserPrimitives(primitiveType, iVertexIndex, iCurrentSliceSize / iNumberOfVerticesInPrimitive, vertices);

                        iVertexIndex += iCurrentSliceSize;
                    }
                }
                else
                {
                    m_dxDevice.DrawUserPrimitives(primitiveType, iVertexCount / iNumberOfVerticesInPrimitive, vertices);
                }
            }
            else if(primitiveType == PrimitiveType.LineStrip)
            {

                // LineStrip slices share one vertex: each slice begins at the last vertex of the
                // one before it, so the drawn line has no gap at the slice boundaries.
                int iVertexCount = vertices.Length;
                if(iVertexCount > m_iMaxVertexBufferPrimitiveCount)
                {
                    int iVertexIndex = 0;
                    int iCurrentSliceSize = 0;
                    // The loop stops one vertex before the end, because a strip whose only
                    // remaining vertex is the last one has no line left to draw.
                    while(iVertexIndex < iVertexCount - 1)
                    {
                        iCurrentSliceSize = iVertexCount - iVertexIndex;
                        if(iCurrentSliceSize > m_iMaxVertexBufferPrimitiveCount)
                        {
                            iCurrentSliceSize = m_iMaxVertexBufferPrimitiveCount;
                        }
                        // A slice of k vertices draws k - 1 connected lines.
                        m_dxDevice.DrawUserPrimitives(primitiveType, iVertexIndex, iCurrentSliceSize - 1, vertices);

                        // With a limit of 10 and 25 vertices, slices start at 0, 9 and 18 and draw
                        // 9, 9 and 6 lines, for 24 lines in all.
                        iVertexIndex += (iCurrentSliceSize - 1);
                    }
                }
                else
                {
                    m_dxDevice.DrawUserPrimitives(primitiveType, iVertexCount - 1, vertices);
                }
            }
            else if(primitiveType == PrimitiveType.PointList)
            {
                // Each point is its own primitive, so slices are plain chunks of up to the limit,
                // with no rounding and no overlap.
                int iVertexCount = vertices.Length;
                if(iVertexCount > m_iMaxVertexBufferPrimitiveCount)
                {
                    int iVertexIndex = 0;
                    int iCurrentSliceSize = 0;
                    while(iVertexIndex < iVertexCount)
                    {
                        iCurrentSliceSize = iVertexCount - iVertexIndex;
                        if(iCurrentSliceSize > m_iMaxVertexBufferPrimitiveCount)
                        {
                            iCurrentSliceSize = m_iMaxVertexBufferPrimitiveCount;
                        }
                        m_dxDevice.DrawUserPrimitives(primitiveType, iVertexIndex, iCurrentSliceSize, vertices);

                        iVertexIndex += iCurrentSliceSize;
                    }
                }
                else
                {
                    m_dxDevice.DrawUserPrimitives(primitiveType, iVertexCount, vertices);
                }
            }
        }

		#endregion


        #region private PointFloat[] RemoveSubsequentDuplicatePoints(PointFloat[] points)

        /// <summary>
        /// Removes points that lie within one unit of the previously kept point.
        /// </summary>
        /// <param name="points">Points to filter.</param>
        /// <returns>Filtered points.</returns>
        private PointFloat[] RemoveSubsequentDuplicatePoints(PointFloat[] points)
        {
            // The first point is always kept. Each later point is compared with the last kept
            // point, not with its immediate predecessor. A null array throws when its Length is
            // read, and an empty array returns an empty array.
            List<PointFloat> listFilteredPoints = new List<PointFloat>();
            int iPointCount = points.Length;
            PointFloat pointPreviousValid = new PointFloat();
            // Half-size of the open square around the last kept point. A point is dropped only
            // when both its X and Y differ from that point by strictly less than this value.
            float fAreaSize = 1;
            for(int i = 0; i < iPointCount; i++)
            {
                if(i == 0)
                {
                    pointPreviousValid = points[i];
                    listFilteredPoints.Add(pointPreviousValid);
                }
                else
                {
                    //Don't add this point, because previous point is same or close enough.
                    if(points[i].X > pointPreviousValid.X - fAreaSize && points[i].X < pointPreviousValid.X + fAreaSize && points[i].Y > pointPreviousValid.Y - fAreaSize && points[i].Y < pointPreviousValid.Y + fAreaSize)
                    {
                        //Don't make copy of invalid point. Compare next point for previous valid point.
                    }
                    //Previous point is different enough.
                    else
                    {
                        // Points at exactly one unit are kept. For example, with X values 0, 0.6
                        // and 1.2 on one Y, 0.6 is dropped and 1.2 is kept, because it is measured
                        // against 0 and not against 0.6.
                        pointPreviousValid = points[i];
                        listFilteredPoints.Add(pointPreviousValid);
                    }
                }
            }
            return listFilteredPoints.ToArray();
        }

        #endregion


		#region private FastColored2DVertexSlimDX[] TriangulatePolyLineMitered(PointFloat[] polyLinePoints, LineStyle lineStyle)

		/// <summary>
		/// Triangulate line for mitered line joints.
		/// </summary>
		/// <param name="polyLinePoints">List of 2D points as triangle strips.</param>
		/// <param name="lineStyle">Line style.</param>
		/// <returns></returns>
		private FastColored2DVertexSlimDX[] TriangulatePolyLineMitered(PointFloat[] polyLinePoints, LineStyle lineStyle)
		{
			// For each segment, the two edge lines are found by offsetting both end points by half
			// the width at the segment angle rotated by minus and plus 90 degrees. The resulting
			// quad is written as two triangles. For every segment except the last, the next
			// segment's edges are also computed here and reused on the next pass, along with two
			// joint triangles that are emitted at the start of that pass.
			int iPointCount = polyLinePoints.Length;
			//Any less and we have no line to draw at all.
			if(iPointCount < 2)
			{
				return null;
			}

			// Fewer than two points returns null instead of an empty array, so callers must handle
			// null.
			int iSegmentCount = iPointCount - 1;
			//OVERKILL
			int iVertexPairCount = iSegmentCount * 4 - 1;
			//OVERKILL
			int iVertexCount = iVertexPairCount * 3;
			// The array is sized generously. Three points give 2 segments, 7 groups and 21 slots,
			// while at most 6 + 6 + 6 = 18 vertices are written before the array is trimmed.
			FastColored2DVertexSlimDX[] vertices = new FastColored2DVertexSlimDX[iVertexCount];
			int iVertexID = 0;

			PointFloat pointPrevious = new PointFloat();
			PointFloat pointStart1 = new PointFloat();
			PointFloat pointEnd1 = new PointFloat();

			PointFloat pointStart2 = new PointFloat();
			PointFloat pointEnd2 = new PointFloat();

			PointFloat pointStart3 = new PointFloat();
			PointFloat pointEnd3 = new PointFloat();

			PointFloat pointStart4 = new PointFloat();
			PointFloat pointEnd4 = new PointFloat();

			PointFloat pointStart5 = new PointFloat();
			PointFloat pointEnd5 = new PointFloat();

			PointFloat pointNext1 = new PointFloat();
			PointFloat pointNext2 = new PointFloat();

			PointFloat pointNextStart1 = new PointFloat();
			PointFloat pointNextStart2 = new PointFloat();
			PointFloat pointNextStart3 = new PointFloat();
			PointFloat pointNextEnd1 = new PointFloat();
			PointFloat pointNextEnd2 = new PointFloat();

			float fAngleCurrent = 0;
			float fAngleNext = 0;

			// Half the width is the distance from the centre line to each edge. A width of 4 puts
			// each edge 2 units away.
			float fExtraWidth = lineStyle.m_fWidth / 2;
			bool bLastSegment = false;

			float fOffsetX, fOffsetY;
			// The previous, next and base colour variables all hold the same ARGB value, so every
			// vertex gets the line colour.
			int iColor = lineStyle.m_color.ToArgb();
			int iColorPrevious = iColor;
			int iColorNext = iColor;

			// Set while preparing a segment that has a successor. The joint triangles it guards
			// are written at the start of the next segment that is not skipped.
			bool bSpikeSegmentRequired = false;

			PointFloat pointPrevious2 = new PointFloat();
			// Each pass handles the segment from point i to point i + 1.
			for(int i = 0; i < iSegmentCount; i++)
			{
				if(i == 0)
				{
					pointPrevious2 = polyLinePoints[0];
				}
				else
				{
					// A segment whose start point exactly equals the start point of the last
					// processed segment is skipped entirely, with no vertices and no state update.
					if(polyLinePoints[i].X != pointPrevious2.X || polyLinePoints[i].Y != pointPrevious2.Y)
					{
						pointPrevious2 = polyLinePoints[i];
					}
					else
					{
						continue;
					}
				}

				// Only the final segment has no successor, so it computes no next-segment geometry
				// and no joint.
				bLastSegment = (i == iSegmentCount - 1);

				// These are two triangles per joint, one per side. The first runs from this
				// segment's end on edge 1 to the next segment's start on the same side, with the
				// joint point as apex. The second runs from the joint point to the next segment's
				// start on edge 2 and back to this segment's end on edge 2. On the outer side of a
				// bend this fills the wedge left between the two quads.
				if(bSpikeSegmentRequired)
				{
					vertices[iVertexID].X = pointStart3.X;
					vertices[iVertexID].Y = pointStart3.Y;
					vertices[iVertexID].Color = iColorPrevious;
					iVertexID++;
					vertices[iVertexID].X = pointEnd3.X;
					vertices[iVertexID].Y = pointEnd3.Y;
					vertices[iVertexID].Color = iColorPrevious;
					iVertexID++;
					vertices[iVertexID].X = pointStart4.X;
					vertices[iVertexID].Y = pointStart4.Y;
					vertices[iVertexID].Color = iColorPrevious;
					iVertexID++;

					vertices[iVertexID].X = pointEnd4.X;
					vertices[iVertexID].Y = pointEnd4.Y;
					vertices[iVertexID].Color = iColorNext;
					iVertexID++;
					vertices[iVertexID].X = pointStart5.X;
					vertices[iVertexID].Y = pointStart5.Y;
					vertices[iVertexID].Color = iColorNext;
					iVertexID++;
					vertices[iVertexID].X = pointEnd5.X;
					vertices[iVertexID].Y = pointEnd5.Y;
					vertices[iVertexID].Color = iColorNext;
					iVertexID++;

					bSpikeSegmentRequired = false;
				}

				// Only the first segment computes its own edges. Later segments reuse the
				// next-segment values built on the previous pass, so the order of these two blocks
				// matters.
				if(i == 0)
				{
					pointPrevious = polyLinePoints[i];
					pointNext1 = polyLinePoints[i + 1];
					if(pointPrevious.X != pointNext1.X || pointPrevious.Y != pointNext1.Y)
					{
						// When the first two points are equal, the angle keeps its initial 0, so
						// the edges are offset vertically.
						fAngleCurrent = ChartTools.CalcAngleOfLineVectorFloat(pointPrevious, pointNext1);
					}

					// For a horizontal segment from (0,0) to (10,0) with angle 0 and width 4, this
					// offset is (0,-2). That gives start1 (0,-2) and end1 (10,-2), and the next
					// offset gives start2 (0,2) and end2 (10,2).
					fOffsetX = fExtraWidth * (float)Math.Cos(fAngleCurrent - (float)Math.PI / 2);
					fOffsetY = fExtraWidth * (float)Math.Sin(fAngleCurrent - (float)Math.PI / 2);

					pointStart1.X = pointPrevious.X + fOffsetX;
					pointStart1.Y = pointPrevious.Y + fOffsetY;
					pointEnd1.X = pointNext1.X + fOffsetX;
					pointEnd1.Y = pointNext1.Y + fOffsetY;

					fOffsetX = fExtraWidth * (float)Math.Cos(fAngleCurrent + (float)Math.PI / 2);
					fOffsetY = fExtraWidth * (float)Math.Sin(fAngleCurrent + (float)Math.PI / 2);

					pointStart2.X = pointPrevious.X + fOffsetX;
					pointStart2.Y = pointPrevious.Y + fOffsetY;
					pointEnd2.X = pointNext1.X + fOffsetX;
					pointEnd2.Y = pointNext1.Y + fOffsetY;
				}
				else
				{
					// The edge points were built for the -90 degree side (NextStart2/NextEnd2) and
					// the +90 degree side (NextStart3/NextEnd1), so they map onto edges 1 and 2 in
					// the same order used on the first pass.
					fAngleCurrent = fAngleNext;
					pointPrevious = pointNextStart1;
					pointNext1 = pointNext2;
					pointStart1 = pointNextStart2;
					pointEnd1 = pointNextEnd2;
					pointStart2 = pointNextStart3;
					pointEnd2 = pointNextEnd1;
				}

				if(!bLastSegment)
				{
					pointNextStart1 = pointNext1;
					// This reads point i + 2, which exists because the last segment never enters
					// this block.
					pointNext2 = polyLinePoints[i + 2];

					if(pointNextStart1.X != pointNext2.X || pointNextStart1.Y != pointNext2.Y)
					{
						fAngleNext = ChartTools.CalcAngleOfLineVectorFloat(pointNextStart1, pointNext2);
					}

					fOffsetX = fExtraWidth * (float)Math.Cos(fAngleNext - (float)Math.PI / 2);
					fOffsetY = fExtraWidth * (float)Math.Sin(fAngleNext - (float)Math.PI / 2);

					pointNextStart2.X = pointNextStart1.X + fOffsetX;
					pointNextStart2.Y = pointNextStart1.Y + fOffsetY;
					pointNextEnd2.X = pointNext2.X + fOffsetX;
					pointNextEnd2.Y = pointNext2.Y + fOffsetY;


					fOffsetX = fExtraWidth * (float)Math.Cos(fAngleNext + (float)Math.PI / 2);
					fOffsetY = fExtraWidth * (float)Math.Sin(fAngleNext + (float)Math.PI / 2);

					pointNextStart3.X = pointNextStart1.X + fOffsetX;
					pointNextStart3.Y = pointNextStart1.Y + fOffsetY;
					pointNextEnd1.X = pointNext2.X + fOffsetX;
					pointNextEnd1.Y = pointNext2.Y + fOffsetY;


					// The joint triangles are stored here and emitted on the next processed pass,
					// after that pass's own edges are known.
					pointStart3 = pointEnd1;
					pointEnd3 = pointNextStart2;
					pointStart4 = pointNext1;
					pointEnd4 = pointNext1;
					pointStart5 = pointNextStart3;
					pointEnd5 = pointEnd2;

					bSpikeSegmentRequired = true;
				}

				// The first triangle is start1, end2, start2: it covers the half of the quad that
				// touches edge 2.
				vertices[iVertexID].X = pointStart1.X;
				vertices[iVertexID].Y = pointStart1.Y;
				vertices[iVertexID].Color = iColor;
				iVertexID++;

				vertices[iVertexID].X = pointEnd2.X;
				vertices[iVertexID].Y = pointEnd2.Y;
				vertices[iVertexID].Color = iColor;
				iVertexID++;

				vertices[iVertexID].X = pointStart2.X;
				vertices[iVertexID].Y = pointStart2.Y;
				vertices[iVertexID].Color = iColor;
				iVertexID++;

				// The second triangle is start1, end1, end2: together with the first it covers the
				// quad from edge 1 to edge 2.
				vertices[iVertexID].X = pointStart1.X;
				vertices[iVertexID].Y = pointStart1.Y;
				vertices[iVertexID].Color = iColorPrevious;
				iVertexID++;

				vertices[iVertexID].X = pointEnd1.X;
				vertices[iVertexID].Y = pointEnd1.Y;
				vertices[iVertexID].Color = iColorPrevious;
				iVertexID++;

				vertices[iVertexID].X = pointEnd2.X;
				vertices[iVertexID].Y = pointEnd2.Y;
				vertices[iVertexID].Color = iColorPrevious;
				iVertexID++;
			}


			//Trim unused end elements.
			Array.Resize(ref vertices, iVertexID);

			// The array has already been trimmed to the vertices written, so skipped segments and
			// unused slots do not reach the caller.
			return vertices;
		}

		#endregion


        #region private FastColored2DVertexSlimDX[] TriangulatePolyLineRounded(PointFloat[] polyLinePoints, LineStyle lineStyle)

        /// <summary>
        /// Triangulate line for rounded line joints.
        /// </summary>
        /// <param name="polyLinePoints">List of 2D points as triangle strips.</param>
        /// <param name="lineStyle">Line style.</param>
        /// <returns></returns>
        private FastColored2DVertexSlimDX[] TriangulatePolyLineRounded(PointFloat[] polyLinePoints, LineStyle lineStyle)
        {
            // Segment quads are built as in the mitered version. Instead of joint wedges, a disc
            // is added around the end point of every segment, including the last one. The start of
            // the first segment gets no disc.
            float fLineHalfWidth = lineStyle.m_fWidth / 2;
            int iPointCount = polyLinePoints.Length;
            //Any less and we have no line to draw at all.
            if(iPointCount < 2)
            {
                return null;
            }
            //Number of vertices in curvature.
            //Minimum should be 4.
            int iCurvatureVertexCount = 4 + 2 * (int)Math.Sqrt(lineStyle.m_fWidth + lineStyle.m_fWidth);


            // The disc vertex count grows with the square root of twice the width: width 0 gives
            // 4, width 2 gives 8, and width 8 gives 4 + 2 * 4 = 12.
            Vector2 v2Current = new Vector2(1, 0);
            Matrix mScale = Matrix.Scaling(fLineHalfWidth, fLineHalfWidth, 0);
            Matrix mRotation = Matrix.Identity;

            //Build curvature "shape".
            Vector2[] acurvature = new Vector2[iCurvatureVertexCount];
            // The shape is a polygon of evenly spaced points on a circle whose radius is half the
            // line width, centred on the origin and translated to each joint later.
            for(int i = 0; i < iCurvatureVertexCount; i ++)
            {
                acurvature[i] = v2Current;
                // The first point uses the identity rotation. Because the scale is the same in X
                // and Y, the result is (1,0) rotated and then scaled to half the width.
                acurvature[i] = Vector2.TransformCoordinate(acurvature[i], mRotation * mScale);
                // The rotation for the next point is prepared at the end of the loop body, so
                // point i lies at angle i * 2π / n.
                mRotation = Matrix.RotationZ((i + 1) * 2 * 3.141592654f / iCurvatureVertexCount);
            }
            // The slot count is exact when no segment is skipped. Each segment writes 6 quad
            // vertices plus 3 per disc triangle, so 3 points at width 8 need 2 * (2 + 12) * 3 = 84
            // slots.
            int iLineSegmentCount = iPointCount - 1;

            //OVERKILL
            int iStartEndCurvaturePointCount = iLineSegmentCount * 2 + iLineSegmentCount * iCurvatureVertexCount;

            int iVertexCount = iStartEndCurvaturePointCount * 3;
            FastColored2DVertexSlimDX[] vertices = new FastColored2DVertexSlimDX[iVertexCount];
            int iVertexID = 0;


            PointFloat pointPrevious = new PointFloat();
            PointFloat pointStart1 = new PointFloat();
            PointFloat pointEnd1 = new PointFloat();

            PointFloat pointStart2 = new PointFloat();
            PointFloat pointEnd2 = new PointFloat();


            PointFloat pointNext1 = new PointFloat();
            PointFloat pointNext2 = new PointFloat();

            PointFloat pointNextStart1 = new PointFloat();
            PointFloat pointNextStart2 = new PointFloat();
            PointFloat pointNextEnd2 = new PointFloat();

            PointFloat pointNextStart3 = new PointFloat();
            PointFloat pointNextEnd3 = new PointFloat();


            float fAngleCurrent = 0;
            float fAngleNext = 0;

            bool bLastSegment = false;


            float fOffsetX, fOffsetY;
            int iColor = lineStyle.m_color.ToArgb();
            int iColorPrevious = iColor;
            int iColorNext = iColor;


            PointFloat pointPrevious2 = new PointFloat();
            for(int i = 0; i < iLineSegmentCount; i++)
            {
                if (i == 0)
                {
                    pointPrevious2 = polyLinePoints[0];
                }
                else
                {
                    if (polyLinePoints[i].X != pointPrevious2.X || polyLinePoints[i].Y != pointPrevious2.Y)
                    {
                        pointPrevious2 = polyLinePoints[i];
                    }
                    else
                    {
                        continue;
                    }
                }

                bLastSegment = (i == iLineSegmentCount - 1);

                // As in the mitered version, only the first segment computes its own edges, and
                // later passes take the values prepared on the previous pass.
                if(i == 0)
                {
                    pointPrevious = polyLinePoints[i];
                    pointNext1 = polyLinePoints[i + 1];
                    if(pointPrevious.X != pointNext1.X || pointPrevious.Y != pointNext1.Y)
                    {
                        fAngleCurrent = ChartTools.CalcAngleOfLineVectorFloat(pointPrevious, pointNext1);
                    }

                    fOffsetX = fLineHalfWidth * (float)Math.Cos(fAngleCurrent - (float)Math.PI / 2);
                    fOffsetY = fLineHalfWidth * (float)Math.Sin(fAngleCurrent - (float)Math.PI / 2);

                    pointStart1.X = pointPrevious.X + fOffsetX;
                    pointStart1.Y = pointPrevious.Y + fOffsetY;
                    pointEnd1.X = pointNext1.X + fOffsetX;
                    pointEnd1.Y = pointNext1.Y + fOffsetY;

                    fOffsetX = fLineHalfWidth * (float)Math.Cos(fAngleCurrent + (float)Math.PI / 2);
                    fOffsetY = fLineHalfWidth * (float)Math.Sin(fAngleCurrent + (float)Math.PI / 2);

                    pointStart2.X = pointPrevious.X + fOffsetX;
                    pointStart2.Y = pointPrevious.Y + fOffsetY;
                    pointEnd2.X = pointNext1.X + fOffsetX;
                    pointEnd2.Y = pointNext1.Y + fOffsetY;
                }
                else
                {
                    fAngleCurrent = fAngleNext;
                    pointPrevious = pointNextStart1;
                    pointNext1 = pointNext2;
                    pointStart1 = pointNextStart2;
                    pointEnd1 = pointNextEnd2;
                    pointStart2 = pointNextStart3;
                    pointEnd2 = pointNextEnd3;
                }

                // The next segment's edges are prepared for the following pass. Unlike the mitered
                // version, no joint wedges are stored, because the disc covers the joint.
                if(!bLastSegment)
                {
                    pointNextStart1 = pointNext1;
                    pointNext2 = polyLinePoints[i + 2];

                    if(pointNextStart1.X != pointNext2.X || pointNextStart1.Y != pointNext2.Y)
                    {
                        fAngleNext = ChartTools.CalcAngleOfLineVectorFloat(pointNextStart1, pointNext2);
                    }

                    fOffsetX = fLineHalfWidth * (float)Math.Cos(fAngleNext - (float)Math.PI / 2);
                    fOffsetY = fLineHalfWidth * (float)Math.Sin(fAngleNext - (float)Math.PI / 2);

                    pointNextStart2.X = pointNextStart1.X + fOffsetX;
                    pointNextStart2.Y = pointNextStart1.Y + fOffsetY;
                    pointNextEnd2.X = pointNext2.X + fOffsetX;
                    pointNextEnd2.Y = pointNext2.Y + fOffsetY;


                    fOffsetX = fLineHalfWidth * (float)Math.Cos(fAngleNext + (float)Math.PI / 2);
                    fOffsetY = fLineHalfWidth * (float)Math.Sin(fAngleNext + (float)Math.PI / 2);

                    pointNextStart3.X = pointNextStart1.X + fOffsetX;
                    pointNextStart3.Y = pointNextStart1.Y + fOffsetY;
                    pointNextEnd3.X = pointNext2.X + fOffsetX;
                    pointNextEnd3.Y = pointNext2.Y + fOffsetY;
                }

                //Straight segment.
                vertices[iVertexID].X = pointStart1.X;
                vertices[iVertexID].Y = pointStart1.Y;
                vertices[iVertexID].Color = iColor;
                iVertexID++;

                // The quad is written as the two triangles start1-end2-start2 and
                // start1-end1-end2, in the same order as the mitered version.
                vertices[iVertexID].X = pointEnd2.X;
                vertices[iVertexID].Y = pointEnd2.Y;
                vertices[iVertexID].Color = iColor;
                iVertexID++;

                vertices[iVertexID].X = pointStart2.X;
                vertices[iVertexID].Y = pointStart2.Y;
                vertices[iVertexID].Color = iColor;
                iVertexID++;


                vertices[iVertexID].X = pointStart1.X;
                vertices[iVertexID].Y = pointStart1.Y;
                vertices[iVertexID].Color = iColorPrevious;
                iVertexID++;


                vertices[iVertexID].X = pointEnd1.X;
                vertices[iVertexID].Y = pointEnd1.Y;
                vertices[iVertexID].Color = iColorPrevious;
                iVertexID++;


                vertices[iVertexID].X = pointEnd2.X;
                vertices[iVertexID].Y = pointEnd2.Y;
                vertices[iVertexID].Color = iColorPrevious;
                iVertexID++;


                // The disc is a fan of triangles, each made of the joint point and two
                // neighbouring circle points.
                for(int i2 = 0; i2 < iCurvatureVertexCount; i2 ++)
                {
                    vertices[iVertexID].X = pointNext1.X;
                    vertices[iVertexID].Y = pointNext1.Y;
                    vertices[iVertexID].Color = iColorNext;
                    iVertexID++;

                    vertices[iVertexID].X = pointNext1.X + acurvature[i2].X;
                    vertices[iVertexID].Y = pointNext1.Y + acurvature[i2].Y;
                    vertices[iVertexID].Color = iColorNext;
                    iVertexID++;

                    // The last triangle wraps to circle point 0 and closes the disc. With 12
                    // points, triangle 11 uses points 11 and 0.
                    int iCurvatureVertexPrevious = i2 + 1;
                    if(i2 == iCurvatureVertexCount - 1)
                    {
                        iCurvatureVertexPrevious = 0;
                    }

                    vertices[iVertexID].X = pointNext1.X + acurvature[iCurvatureVertexPrevious].X;
                    vertices[iVertexID].Y = pointNext1.Y + acurvature[iCurvatureVertexPrevious].Y;
                    vertices[iVertexID].Color = iColorNext;
                    iVertexID++;
                }
            }


            //Trim unused end elements.
            Array.Resize(ref vertices, iVertexID);

            return vertices;
        }

        #endregion


        #region private FastColored2DVertexSlimDX[] TriangulatePolyLineThin(PointFloat[] polyLinePoints, LineStyle lineStyle)

        /// <summary>
        /// Triangulate line. Does not cap joints.
        /// </summary>
        /// <param name="polyLinePoints"></param>
        /// <param name="lineStyle"></param>
        /// <returns></returns>
        private FastColored2DVertexSlimDX[] TriangulatePolyLineThin(PointFloat[] polyLinePoints, LineStyle lineStyle)
		{
			// Produces only the two quad triangles per segment, with no joint filling, so bends
			// show gaps or overlaps at the joints.
			int iPointCount = polyLinePoints.Length;
			//Any less and we have no line to draw at all.
			if(iPointCount < 2)
			{
				return null;
			}
            

			int iSegmentCount = iPointCount - 1;

            // Every segment writes exactly 6 vertices, so the slot count is segments * 2 * 3 and
            // only skipped segments leave slots to trim.
            int iVertexPairCount = iSegmentCount * 2;

			int iVertexCount = iVertexPairCount * 3;
			FastColored2DVertexSlimDX[] vertices = new FastColored2DVertexSlimDX[iVertexCount];
			int iVertexID = 0;


			PointFloat pointPrevious = new PointFloat();
			PointFloat pointStart1 = new PointFloat();
			PointFloat pointEnd1 = new PointFloat();

			PointFloat pointStart2 = new PointFloat();
			PointFloat pointEnd2 = new PointFloat();

			PointFloat pointNext1 = new PointFloat();
			PointFloat pointNext2 = new PointFloat();

			PointFloat pointNextStart1 = new PointFloat();
			PointFloat pointNextStart2 = new PointFloat();
			PointFloat pointNextStart3 = new PointFloat();
			PointFloat pointNextEnd1 = new PointFloat();
			PointFloat pointNextEnd2 = new PointFloat();

			float fAngleCurrent = 0;
			float fAngleNext = 0;

			float fExtraWidth = lineStyle.m_fWidth / 2;
			bool bLastSegment = false;

			
			float fOffsetX, fOffsetY;
            int iColor = lineStyle.m_color.ToArgb();

            PointFloat pointPrevious2 = new PointFloat();
            // Unlike the mitered and rounded versions, which skip only exact repeats, this filter
            // skips a segment whose start lies within one unit (inclusive) of the last processed
            // start in both X and Y.
            float fMinDistance = 1f;
			for(int i = 0; i < iSegmentCount; i++)
			{
                if (i == 0)
                {
                    pointPrevious2 = polyLinePoints[0];
                }
                else
                {
                    if (polyLinePoints[i].X >= pointPrevious2.X - fMinDistance && polyLinePoints[i].X <= pointPrevious2.X + fMinDistance && polyLinePoints[i].Y >= pointPrevious2.Y - fMinDistance && polyLinePoints[i].Y <= pointPrevious2.Y + fMinDistance)
                    {
                        continue;
                    }
                    else
                    {
                        pointPrevious2 = polyLinePoints[i];
                    }
                }

				bLastSegment = (i == iSegmentCount - 1);

				// Edge reuse between passes follows the same order as the mitered version, so the
				// first pass must compute its edges before the next-segment block runs.
				if(i == 0)
				{
					pointPrevious = polyLinePoints[i];
					pointNext1 = polyLinePoints[i + 1];
					if(pointPrevious.X != pointNext1.X || pointPrevious.Y != pointNext1.Y)
					{
						fAngleCurrent = ChartTools.CalcAngleOfLineVectorFloat(pointPrevious, pointNext1);
					}

					fOffsetX = fExtraWidth * (float)Math.Cos(fAngleCurrent - (float)Math.PI / 2);
					fOffsetY = fExtraWidth * (float)Math.Sin(fAngleCurrent - (float)Math.PI / 2);

					pointStart1.X = pointPrevious.X + fOffsetX;
					pointStart1.Y = pointPrevious.Y + fOffsetY;
					pointEnd1.X = pointNext1.X + fOffsetX;
					pointEnd1.Y = pointNext1.Y + fOffsetY;

					fOffsetX = fExtraWidth * (float)Math.Cos(fAngleCurrent + (float)Math.PI / 2);
					fOffsetY = fExtraWidth * (float)Math.Sin(fAngleCurrent + (float)Math.PI / 2);

					pointStart2.X = pointPrevious.X + fOffsetX;
					pointStart2.Y = pointPrevious.Y + fOffsetY;
					pointEnd2.X = pointNext1.X + fOffsetX;
					pointEnd2.Y = pointNext1.Y + fOffsetY;
				}
				else
				{
					fAngleCurrent = fAngleNext;
					pointPrevious = pointNextStart1;
					pointNext1 = pointNext2;
					pointStart1 = pointNextStart2;
					pointEnd1 = pointNextEnd2;
					pointStart2 = pointNextStart3;
					pointEnd2 = pointNextEnd1;
				}

				if(!bLastSegment)
				{
					pointNextStart1 = pointNext1;
					pointNext2 = polyLinePoints[i + 2];

					// When the next segment has zero length, the angle keeps its previous value.
					if (pointNext2.X != pointNextStart1.X || pointNextStart1.Y != pointNext2.Y)
					{
						fAngleNext = ChartTools.CalcAngleOfLineVectorFloat(pointNextStart1, pointNext2);
					}

                    fOffsetX = fExtraWidth * (float)Math.Cos(fAngleNext - (float)Math.PI / 2);
                    fOffsetY = fExtraWidth * (float)Math.Sin(fAngleNext - (float)Math.PI / 2);

					pointNextStart2.X = pointNextStart1.X + fOffsetX;
					pointNextStart2.Y = pointNextStart1.Y + fOffsetY;
					pointNextEnd2.X = pointNext2.X + fOffsetX;
					pointNextEnd2.Y = pointNext2.Y + fOffsetY;


					fOffsetX = fExtraWidth * (float)Math.Cos(fAngleNext + (float)Math.PI / 2);
					fOffsetY = fExtraWidth * (float)Math.Sin(fAngleNext + (float)Math.PI / 2);

					pointNextStart3.X = pointNextStart1.X + fOffsetX;
					pointNextStart3.Y = pointNextStart1.Y + fOffsetY;
					pointNextEnd1.X = pointNext2.X + fOffsetX;
					pointNextEnd1.Y = pointNext2.Y + fOffsetY;
				}

				// Every vertex here uses the single line colour.
				vertices[iVertexID].X = pointStart1.X;
				vertices[iVertexID].Y = pointStart1.Y;
				vertices[iVertexID].Color = iColor;
				iVertexID++;

				vertices[iVertexID].X = pointEnd2.X;
				vertices[iVertexID].Y = pointEnd2.Y;
				vertices[iVertexID].Color = iColor;
				iVertexID++;

				vertices[iVertexID].X = pointStart2.X;
				vertices[iVertexID].Y = pointStart2.Y;
				vertices[iVertexID].Color = iColor;
				iVertexID++;

				vertices[iVertexID].X = pointStart1.X;
				vertices[iVertexID].Y = pointStart1.Y;
				vertices[iVertexID].Color = iColor;
				iVertexID++;

				vertices[iVertexID].X = pointEnd1.X;
				vertices[iVertexID].Y = pointEnd1.Y;
				vertices[iVertexID].Color = iColor;
				iVertexID++;

				vertices[iVertexID].X = pointEnd2.X;
				vertices[iVertexID].Y = pointEnd2.Y;
				vertices[iVertexID].Color = iColor;
				iVertexID++;
			}


			//Trim unused end elements.
			Array.Resize(ref vertices, iVertexID);

			return vertices;
		}

		#endregion


		#region internal void DrawPolyLine(PointFloat[] polyLinePoints, LineStyle lineStyle)

		/// <summary>
		/// Draw simple polyline with array of vertices.
		/// </summary>
		/// <param name="polyLinePoints">List of 2D points as line segments.</param>
		/// <param name="lineStyle">Line style.</param>
		internal void DrawPolyLine(PointFloat[] polyLinePoints, LineStyle lineStyle)
		{
			// Without a device nothing is drawn. lineStyle is read only for its colour, and the
			// width is not used on this path.
			if(m_dxDevice == null)
			{
				return;
			}
			// Each point becomes one fast vertex with the line colour, and the array is drawn as a
			// line strip, which is sliced when longer than the device limit.
			FastColored2DVertexSlimDX[] vertex_buffer_data = new FastColored2DVertexSlimDX[polyLinePoints.Length];
			int iNumberOfVertices = polyLinePoints.Length;
			int iColor = lineStyle.m_color.ToArgb();
			for(int iVertexID = 0; iVertexID < iNumberOfVertices; iVertexID ++)
			{
				vertex_buffer_data[iVertexID].X = polyLinePoints[iVertexID].X;
				vertex_buffer_data[iVertexID].Y = polyLinePoints[iVertexID].Y;
				vertex_buffer_data[iVertexID].Color = iColor;
			}
            // Without fast-vertex support, the vertices are passed through
            // ConvertFastVerticesToVertices before drawing.
            if (m_bFastVerticesSupported)
            {
                SlicingDrawUserPrimitives(PrimitiveType.LineStrip, vertex_buffer_data);
            }
            else
            {

                SlicingDrawUserPrimitives(PrimitiveType.LineStrip, ConvertFastVerticesToVertices(vertex_buffer_data));
            }
        }

		#endregion


        /// <summary>
        /// Reports whether the vertex array that matches the current vertex mode is longer than
        /// m_iMaxVertexBufferPrimitiveCount. The other array is ignored, and null draw data or a
        /// null array counts as not too big.
        /// </summary>
        internal bool IsDrawDataTooBigForVertexBuffer(DrawDataSlimDX drawData)
        {
            if (drawData == null)
            {
                return false;
            }

            if (m_bFastVerticesSupported)
            {
                if (drawData.FastPrimitiveVertices != null && drawData.FastPrimitiveVertices.Length > m_iMaxVertexBufferPrimitiveCount)
                {
                    return true;
                }
            }
            else
            {
                if (drawData.PrimitiveVertices != null && drawData.PrimitiveVertices.Length > m_iMaxVertexBufferPrimitiveCount)
                {
                    return true;
                }
            }

            return false;
        }


		#region internal void StoreVertexBufferData...

		/// <summary>
		/// Returns a vertex buffer holding the draw data's vertices, reusing vertexBuffer when it
		/// is large enough and creating a new one otherwise. The vertex count is stored in Tag for
		/// the DrawWith methods. The returned buffer may differ from the one passed in, so the
		/// caller must keep the return value.
		/// </summary>
		internal VertexBuffer StoreVertexBufferDataFromVertices(VertexBuffer vertexBuffer, DrawDataSlimDX drawData, bool isDynamic)
		{
			if(drawData == null)
			{
				return null;
			}

            
		
			int iBufferSize = 0;
			DrawDataSlimDX tempDrawData = drawData;
			VertexBuffer vertex_buffer = vertexBuffer;

            VertexFormat vertexFormat;
            // The stride used to size the buffer here must match the stride
            // DrawWithVertexBufferData passes to SetStreamSource: DefaultSourceBlend in fast mode
            // and 20 otherwise.
            if (m_bFastVerticesSupported)
            {
                vertexFormat = FastColored2DVertexSlimDX.Format;
                if (tempDrawData.FastPrimitiveVertices != null)
                {
                    // The byte size is the vertex count times the per-vertex stride.
                    iBufferSize = tempDrawData.FastPrimitiveVertices.Length * DefaultSourceBlend;
                }
            }
            else
            {
                vertexFormat = Arction.LightningChartUltimate.SlimDx.Colored2DVertexSlimDX.Format;
                if (tempDrawData.PrimitiveVertices != null)
                {
                    iBufferSize = tempDrawData.PrimitiveVertices.Length * 20;
                }
            }

			// A buffer is created when the old one is too small, or when there is no old one and
			// there is data to store. With no old buffer and no data, null is returned.
			bool createRequired = false;
			//Use old buffer.
			if(vertex_buffer != null)
			{
				// A buffer at least as large as needed is kept as is, so a buffer may be bigger
				// than its current data.
				VertexBufferDescription description = vertex_buffer.Description;
				//Dispose this buffer and allocate larger one.
				if(description.SizeInBytes < iBufferSize)
				{
					vertex_buffer.Dispose();
					vertex_buffer = null;
					createRequired = true;
				}
			}
			//Allocate new data, if data for vertex buffer isn't already created.
			else if(this.m_bFastVerticesSupported)
            {
                // With no old buffer, a new one is created only if the array for the current mode
                // is present.
                if (tempDrawData.FastPrimitiveVertices != null)
                {
                    createRequired = true;
                }
            }
            else if (tempDrawData.PrimitiveVertices != null)
            {
                createRequired = true;
            }
			
			//Allocate and fill vertex buffer.
			if(createRequired)
			{
				// Dynamic buffers go in the default pool, and static ones in the managed pool,
				// which Direct3D 9 restores itself after a device loss.
				if(isDynamic)
				{
					vertex_buffer = new VertexBuffer(m_dxDevice, iBufferSize, Usage.Dynamic|Usage.WriteOnly, vertexFormat, Pool.Default);
				}
				else
				{
					vertex_buffer = new VertexBuffer(m_dxDevice, iBufferSize, Usage.WriteOnly, vertexFormat, Pool.Managed);
				}
			}

			// Reached when there was no old buffer and the current mode had no data to store.
			if(vertex_buffer == null)
			{
				return null;
			}

			//Store information of vertex count to vertex buffer.
			vertex_buffer.Tag = 0;

            // Tag is reset to 0 first, so a reused buffer that receives no data records zero
            // vertices instead of its old count.
            if (m_bFastVerticesSupported)
            {
                if (tempDrawData.FastPrimitiveVertices != null)
                {
                    // The whole buffer is locked and the array is written from offset 0. Any bytes
                    // past the data keep their old content but are not drawn, because Tag limits
                    // the count.
                    DataStream dataStream = vertex_buffer.Lock(0, vertex_buffer.Description.SizeInBytes, LockFlags.None);
                    try
                    {
                        dataStream.WriteRange(tempDrawData.FastPrimitiveVertices);
                        // Unlock runs only after a successful write. The finally block disposes
                        // the stream whether or not the write succeeds.
                        vertex_buffer.Unlock();
                    }
                    finally
                    {
                        if (dataStream != null)
                        {
                            dataStream.Dispose();
                        }
                    }

                    // Tag stores the vertex count, not the byte size. The DrawWith methods divide
                    // it by vertices per primitive.
                    vertex_buffer.Tag = tempDrawData.FastPrimitiveVertices.Length;
                }
            }
            else if (tempDrawData.PrimitiveVertices != null)
            {
                // Without fast-vertex support, the same lock, write and tag steps are applied to
                // PrimitiveVertices.
                DataStream dataStream = vertex_buffer.Lock(0, vertex_buffer.Description.SizeInBytes, LockFlags.None);
                try
                {
                    dataStream.WriteRange(tempDrawData.PrimitiveVertices);
                    vertex_buffer.Unlock();
                }
                finally
                {
                    if (dataStream != null)
                    {
                        dataStream.Dispose();
                    }
                }

                vertex_buffer.Tag = tempDrawData.PrimitiveVertices.Length;
            }
			return vertex_buffer;
		}

		#endregion


		#region internal void DrawWithVertexBufferData(VertexBuffer vertexBuffer, DrawDataSlimDX drawDataContainingType)

		/// <summary>
		/// Draws previously stored vertex buffer data in current vertex buffer.
		/// </summary>
		/// <param name="vertexBuffer">Vertex buffer object (may be null).</param>
		/// <param name="drawDataContainingType">Needed to query the primitive type. Is null when not needed.</param>
		internal bool DrawWithVertexBufferData(VertexBuffer vertexBuffer, DrawDataSlimDX drawDataContainingType)
		{
			// The type is read from the draw data before the null check on the buffer, so draw
			// data is required even when the buffer is null.
			DrawDataType oDrawType = drawDataContainingType.Type;
			if(vertexBuffer == null)
			{
				return false;
			}
			// The stride must match the one used when the buffer was filled in
			// StoreVertexBufferDataFromVertices. No vertex declaration is set here, so the one
			// already on the device is used.
			int iOffsetBytes = 0;
            if (m_bFastVerticesSupported)
            {
                iOffsetBytes = DefaultSourceBlend;
            }
            else
            {
                iOffsetBytes = 20;
            }

			// Assign vertices to the buffer
			m_dxDevice.SetStreamSource(0, vertexBuffer, 0, iOffsetBytes);

			// "Tag" was used to store count of vertices in vertex buffer.
			int iVertexCount = (int)vertexBuffer.Tag;

			// Draw triagles from given start vertex to given vertex count.
			if(oDrawType == DrawDataType.TriangleListPrimitives)
			{
				// The counts come from Tag: 30 vertices give 10 triangles, or 15 lines for a line
				// list, or 29 lines for a strip. Any other draw type draws nothing but still
				// returns true.
				m_dxDevice.DrawPrimitives(PrimitiveType.TriangleList, 0, iVertexCount / 3);
			}
			else if(oDrawType == DrawDataType.LineListPrimitives)
			{
				m_dxDevice.DrawPrimitives(PrimitiveType.LineList, 0, iVertexCount / 2);
			}
			else if(oDrawType == DrawDataType.LineStripPrimitives)
			{
				m_dxDevice.DrawPrimitives(PrimitiveType.LineStrip, 0, iVertexCount - 1);
			}

			return true;
		}

		#endregion


		#region internal bool DrawWithVertexAndIndexBufferData3D(VertexBuffer vertexBuffer, IndexBuffer indexBuffer, DrawDataType3D type)

		/// <summary>
		/// Draws previously stored vertex and index buffer data in current vertex buffer.
		/// </summary>
		/// <param name="vertexBuffer">Vertex buffer object (may be null).</param>
		/// <param name="indexBuffer">Index buffer object (may be null).</param>
		/// <param name="type">Draw type.</param>
		internal bool DrawWithVertexAndIndexBufferData3D(VertexBuffer vertexBuffer, IndexBuffer indexBuffer, DrawDataType3D type)
		{
			if(vertexBuffer == null)
			{
				return false;
			}
			// Without an index buffer, the call falls back to the non-indexed draw with the same
			// type.
			if(indexBuffer == null)
			{
				return DrawWithVertexBufferData3D(vertexBuffer, type);
			}

			// Triangles use a 28-byte stride and every other type uses 24. These must match the
			// layouts of the declarations set below.
			int iOffsetBytes = 0;
			if(type == DrawDataType3D.TrianglePrimitives)
			{
				iOffsetBytes = 28;
			}
			else
			{
				iOffsetBytes = 24;
			}

			// Assign vertices to the buffer
			m_dxDevice.SetStreamSource(0, vertexBuffer, 0, iOffsetBytes);
			// The index count comes from the index buffer's own Tag, which is set by code outside
			// this method.
			m_dxDevice.Indices = indexBuffer;

			// "Tag" was used to store count of vertices in vertex buffer.
			int iVertexCount = (int)vertexBuffer.Tag;
			int iIndexCount = (int)indexBuffer.Tag;


			// Draw triagles from given start vertex to given vertex count.
			if(type == DrawDataType3D.TrianglePrimitives)
			{
				m_dxDevice.VertexDeclaration = m_vdPositionNormalColored;
				// Indices are drawn as a triangle list over all iVertexCount vertices, starting
				// from index 0. The index buffer is unbound right afterwards, so later draws do
				// not pick it up.
				m_dxDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, iVertexCount, 0, iIndexCount / 3);
				m_dxDevice.Indices = null;
			}
			else
			{
				// Only triangles are drawn with indices. For any other type the index buffer is
				// unbound and false is returned without drawing.
				m_dxDevice.Indices = null;
				return false;
			}
			return true;
		}

		#endregion


		#region internal bool DrawWithVertexBufferData3D(VertexBuffer vertexBuffer, DrawDataType3D type)

		/// <summary>
		/// Draws previously stored vertex buffer data in current vertex buffer.
		/// </summary>
		/// <param name="vertexBuffer">Vertex buffer object (may be null).</param>
		/// <param name="type">Draw type.</param>
		internal bool DrawWithVertexBufferData3D(VertexBuffer vertexBuffer, DrawDataType3D type)
		{
			if(vertexBuffer == null)
			{
				return false;
			}

			// Triangles use a 28-byte stride with the position-normal-colour declaration, while
			// line types use 24 bytes with the position-colour declaration. Each stride has to
			// agree with its declaration.
			int iOffsetBytes = 0;
			if(type == DrawDataType3D.TrianglePrimitives)
			{
				iOffsetBytes = 28;
			}
			else
			{
				iOffsetBytes = 24;
			}

			// Assign vertices to the buffer
			m_dxDevice.SetStreamSource(0, vertexBuffer, 0, iOffsetBytes);

			// "Tag" was used to store count of vertices in vertex buffer.
			int iVertexCount = (int)vertexBuffer.Tag;


			// Draw triagles from given start vertex to given vertex count.
			if(type == DrawDataType3D.TrianglePrimitives)
			{
				// Unlike the 2D path, each branch here sets its own vertex declaration before
				// drawing.
				m_dxDevice.VertexDeclaration = m_vdPositionNormalColored;
				m_dxDevice.DrawPrimitives(PrimitiveType.TriangleList, 0, iVertexCount / 3);
			}
            else if (type == DrawDataType3D.LineListPrimitives)
            {
                m_dxDevice.VertexDeclaration = m_vdPositionColored;
                m_dxDevice.DrawPrimitives(PrimitiveType.LineList, 0, iVertexCount / 2);
            }
            else if (type == DrawDataType3D.LineStripPrimitives)
            {
                m_dxDevice.VertexDeclaration = m_vdPositionColored;
                // A strip of n vertices draws n - 1 lines, so 10 vertices give 9 lines.
                m_dxDevice.DrawPrimitives(PrimitiveType.LineStrip, 0, iVertexCount - 1);
            }
			else
			{
                // Any other type draws nothing and returns false, so callers can tell it apart
                // from a successful draw.
                return false;
			}

			return true;
		}

		#endregion

	}
}
