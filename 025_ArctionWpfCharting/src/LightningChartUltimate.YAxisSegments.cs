/*
 * Draws the XY chart axis content once per X-axis segment. Each segment's rectangle becomes the
 * clip area, and the shared viewport fields QZ, SZ and KS and the view margins are overridden for
 * the segment and put back afterwards. UpdateYAxesLayoutIfNeeded recomputes layout and segment
 * info when the size or margins change or when TR is set. AxisYRenderOne walks the segment list
 * and calls AxisYRenderSegment for each segment, which runs a fixed sequence of drawing steps and
 * resets the clip rectangle of m_rd between them. GetSeriesPixels turns a series' clip areas into
 * triangle draw data covering those bands.
 */
using System;
using System.Collections.Generic;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Annotations;

namespace Arction.Wpf.Charting
{
	#region LightningChart

	public sealed partial class LightningChart : System.Windows.Controls.ContentControl, System.Windows.IWeakEventListener, IChartNode
	{
		#region Methods (8) 

		/// <summary>
		/// Does nothing unless MAB is set. The flag is cleared before the loop, and then ZQC is
		/// called on the first KAB entries of IAB.
		/// </summary>
		private void CalculateAndAssignYAxesSegments()
		{
			if (MAB)
			{
				MAB = false;
				for (int iAxis = 0; iAxis < KAB; iAxis++)
				{
					IAB[iAxis].ZQC();
				}
			}
		}

		/// <summary>
		/// WDD(layout) always runs first. The recalculation branch runs only when width differs
		/// from EAB, height differs from KAB, or any of the four margins differs from the values
		/// stored in m_viewXY.
		/// </summary>
		private void UpdateYAxesLayoutIfNeeded(int width, int height, int marginLeft, int marginRight, int marginTop, int marginBottom, YAxesLayout layout)
		{
			WDD(layout);

			if (EAB != width ||
				KAB != height ||
				marginLeft != m_viewXY.m_iMarginLeft ||
				marginTop != m_viewXY.m_iMarginTop ||
				marginRight != m_viewXY.m_iMarginRight ||
				marginBottom != m_viewXY.m_iMarginBottom)
			{
				m_viewXY.YGC();
				if (m_viewXY.HNE())
				{
					m_viewXY.ZGC(false);
					TR = true;
				}

				if (m_viewXY.m_bAutoSpaceLegendBoxes)
				{
					LX.OB();
					TR = true;
				}
			}

			// TR can be set by the branch above or left set from elsewhere. TCC is read before and
			// again after the second WDD pass, so it holds the segment info as it stands after
			// that pass. Clearing TR makes the next call skip this block unless something sets it
			// again.
			if (TR)
			{
				m_viewXY.YGC();
				m_viewXY.TCC = m_viewXY.GetGraphSegmentInfo();

				WDD(layout);
				m_viewXY.TCC = m_viewXY.GetGraphSegmentInfo();
				TR = false;
			}
		}


		/// <summary>
		/// Renders the axis once for each segment.
		/// </summary>
		/// <param name="axisUsed"></param>
		/// <param name="segmentIndex"></param>
		/// <param name="bDraw"></param>
		/// <param name="bIgnoreSegments"></param>
		/// <param name="iNumberSeparators"></param>
		/// <param name="axisX"></param>
		/// <param name="listSegments"></param>
		private void AxisYRenderOne(int axisUsed, int segmentIndex, bool bDraw, bool bIgnoreSegments, int iNumberSeparators, AxisX axisX, List<global::A.VH> listSegments)
		{
			// A null or empty list returns before any field is saved or changed.
			if (listSegments == null || listSegments.Count <= 0)
			{
				return;
			}

			//Backup arguments.
			int tempViewportXY1 = QZ;
			int tempViewportXY2 = SZ;
			int tempMarginLeft = m_viewXY.m_iMarginLeft;
			int tempMarginRight = m_viewXY.m_iMarginRight;

			bool bSegmentsChanged = false;

			// When GPC(axisUsed) is true, YGC and ZGC run on the chart and each segment gets a
			// rectangle built from its own bounds; otherwise TME runs on the view. HNE is called
			// in both cases.
			if (axisX.GPC(axisUsed))
			{
				YGC();
				ZGC();
				bSegmentsChanged = true;
			}
			else
			{
				this.m_viewXY.TME();
			}
			this.m_viewXY.HNE();

			for (int iSegment = 0; iSegment < listSegments.Count; iSegment++)
			{
				global::A.VH segment = listSegments[iSegment];

				// Each segment's J rectangle drives the margins: its left edge becomes QZ and the
				// left margin, and the distance from its right edge to KS becomes SZ and the right
				// margin. With KS 800 and a right edge at 500, the right margin is 300.
				QZ = m_viewXY.m_iMarginLeft = (int)segment.J.Left;
				SZ = m_viewXY.m_iMarginRight = (int)(KS - segment.J.Right);


				System.Drawing.Rectangle rectangleSegment;
				// Axis 0 records the segment index in TK, any other axis in UK. With changed
				// segments, the rectangle takes the segment's X and width but keeps RK's Y and
				// height. For example, J at X 100 width 200 with RK at Y 20 height 300 gives (100,
				// 20, 200, 300). Otherwise RK or SK is used unchanged.
				if (axisUsed == 0)
				{
					axisX.TK = iSegment;
					if (bSegmentsChanged)
					{
						rectangleSegment = new System.Drawing.Rectangle((int)segment.J.X, axisX.RK.Y, (int)segment.J.Width, axisX.RK.Height);
					}
					else
					{
						rectangleSegment = axisX.RK;
					}
				}
				else
				{
					axisX.UK = iSegment;
					if (bSegmentsChanged)
					{
						rectangleSegment = new System.Drawing.Rectangle((int)segment.J.X, axisX.RK.Y, (int)segment.J.Width, axisX.RK.Height);
					}
					else
					{
						rectangleSegment = axisX.SK;
					}
				}
				// segment.A is passed as both the new minimum and the reference value, and
				// segment.C as the new maximum.
				this.AxisYRenderSegment(axisUsed, segmentIndex, bDraw, bIgnoreSegments, iNumberSeparators, segment.A, segment.C, segment.A, rectangleSegment, axisX, iSegment);
			}

			//Restore modified members.
			QZ = tempViewportXY1;
			SZ = tempViewportXY2;
			m_viewXY.m_iMarginLeft = tempMarginLeft;
			m_viewXY.m_iMarginRight = tempMarginRight;
		}


		/// <summary>
		/// Render one segment from a set of segments.
		/// </summary>
		private void AxisYRenderSegment(int axisUsed, int segmentIndex, bool bDraw, bool bIgnoreSegments, int iNumberSeparators, double newMin, double newMax, double referenceValue, System.Drawing.Rectangle rectangle, AxisX axisX, int iAxisXSegment)
		{
			// A rectangle narrower than one pixel returns before any field is saved or any drawing
			// happens.
			if (rectangle.Width < 1)
			{
				return;
			}
			global::A.VH vh = null;
			int backupBottomPositionAreaHeight = KS;
			int backupViewportXY1 = QZ;
			int backupViewportXY2 = SZ;
			// Evaluated once so every later step in this call sees the same separator flag.
			bool bSeparatorLinesUsed = axisX.GPC(axisUsed);

			// Axis 0 reads F and list A from WK; any other axis reads H and list C. A negative
			// iAxisXSegment leaves vh null, so AL is cleared for this pass.
			if (axisUsed == 0)
			{
				axisX.ZK = axisX.WK.F;
			}
			else
			{
				axisX.ZK = axisX.WK.H;
			}

			if (iAxisXSegment >= 0)
			{
				if (axisUsed == 0)
				{
					vh = axisX.WK.A[iAxisXSegment];
				}
				else
				{
					vh = axisX.WK.C[iAxisXSegment];
				}
			}

			//Save reference to the segment which is used currently.
			axisX.AL = vh;
			// When bIgnoreSegments is true, QFD is skipped and the clip rectangle is not reset at
			// this point.
			if (!bIgnoreSegments)
			{
				this.QFD(axisX, axisUsed, segmentIndex, newMin, newMax, iNumberSeparators, vh);

				//Restore clipping.
				m_rd.SetClipRect(rectangle);
			}
			// Annotations from the front list are drawn here before the axis content. Those from
			// the back list are drawn at the end, after clipping is cancelled.
			this.DrawAxisAnnotations(axisX, newMin, newMax, axisUsed, segmentIndex, rectangle, true, vh);

			// _featureNumbers[8] gates this block and the later drawing blocks; _featureNumbers[9]
			// separately gates WED.
			if (_featureNumbers[8] > 0)
			{
				this.HGD(axisX, newMin, newMax, axisUsed, referenceValue, segmentIndex, bSeparatorLinesUsed);
				this.KGD(axisX, newMin, newMax, axisUsed, referenceValue, segmentIndex);

				//Restore clipping.
				m_rd.SetClipRect(rectangle);

				this.GID(axisX, newMin, newMax, true, axisUsed);

				//Restore clipping.
				m_rd.SetClipRect(rectangle);

				// EED, IHD and HHD are called here with BC.A and again further down with BC.C, and
				// GED with true here and false later, so each pair brackets the drawing in
				// between.
				this.EED(axisX, global::A.BC.A, newMin, newMax, axisUsed, rectangle, bSeparatorLinesUsed);
				this.IHD(axisX, global::A.BC.A, newMin, newMax, axisUsed, rectangle, iAxisXSegment);
				this.HHD(axisX, global::A.BC.A, axisUsed, rectangle);
				this.GED(axisX, newMin, newMax, axisUsed, rectangle, true, bSeparatorLinesUsed);

				// PHD, and YGD further down, are skipped when axisUsed is 1 or segmentIndex is 2.
				if (axisUsed != 1
					&& segmentIndex != 2)
				{
					this.PHD(axisX, rectangle, bSeparatorLinesUsed, vh);
				}
			}

			//Restore clipping for rest of drawings.
			m_rd.SetClipRect(rectangle);

			if (bDraw)
			{
				if (_featureNumbers[8] > 0)
				{
					this.CGD(axisX, newMin, newMax, axisUsed, referenceValue, segmentIndex, bSeparatorLinesUsed);
				}
				if (_featureNumbers[9] > 0)
				{
					this.WED(axisX);
				}
				if (axisUsed != 1
					&& segmentIndex != 2)
				{
					//Restore clipping for rest of drawings.
					m_rd.SetClipRect(rectangle);
				}
			}

			if (_featureNumbers[8] > 0)
			{
				if (axisUsed != 1
					&& segmentIndex != 2)
				{
					this.YGD(axisX);
				}
				this.LID(axisX, newMin, newMax, axisUsed, referenceValue, segmentIndex);
				this.EHD(axisX, newMin, newMax, axisUsed, referenceValue, segmentIndex, true);
				this.IGD(axisX, newMin, newMax, axisUsed, referenceValue, segmentIndex);
				this.RenderBlockSeries(axisX, newMin, newMax, axisUsed, segmentIndex, iAxisXSegment);
				this.EHD(axisX, newMin, newMax, axisUsed, referenceValue, segmentIndex, false);
				
				this.GED(axisX, newMin, newMax, axisUsed, rectangle, false, bSeparatorLinesUsed);
				
				this.HHD(axisX, global::A.BC.C, axisUsed, rectangle);

				// Keeps the segment's horizontal span but runs from y 0 down to JS. Rectangle X
				// 100 width 200 with JS 600 gives (100, 0, 200, 600).
				System.Drawing.Rectangle textClipRectangle = new System.Drawing.Rectangle(rectangle.X, 0, rectangle.Width, JS);

				//Restore clipping.
				m_rd.SetClipRect(rectangle);
				this.IHD(axisX, global::A.BC.C, newMin, newMax, axisUsed, rectangle, iAxisXSegment);

				this.EED(axisX, global::A.BC.C, newMin, newMax, axisUsed, rectangle, bSeparatorLinesUsed);

				//Group text render
				foreach (Arction.RenderingDefinitions.BatchTextDrawItem item in m_viewXY.MCC)
				{
					// Every batched text item collected in MCC is drawn through FED against the
					// segment rectangle.
					FED(rectangle, item);
				}

				//Restore clipping.
				m_rd.SetClipRect(textClipRectangle);

				this.SHD(axisX, newMin, newMax, axisUsed, vh);

				//Restore clipping.
				m_rd.SetClipRect(textClipRectangle);

				this.GID(axisX, newMin, newMax, false, axisUsed);
			}

			//Denotes cancelling of clipping.
			m_rd.SetClipRect(System.Drawing.RectangleF.Empty);

			// KS, QZ and SZ return to their values at entry. The margins are then set from those
			// restored QZ and SZ values, not from the margins held at entry.
			this.DrawAxisAnnotations(axisX, newMin, newMax, axisUsed, segmentIndex, rectangle, false, vh);
			KS = backupBottomPositionAreaHeight;
			QZ = backupViewportXY1;
			SZ = backupViewportXY2;
			m_viewXY.m_iMarginLeft = QZ;
			m_viewXY.m_iMarginRight = SZ;
		}

		/// <summary>
		/// Renders the X axes separately with their segments.
		/// </summary>
		/// <param name="axisUsedCount">Used X axes count</param>
		private void AxisYRenderAllXSegments(int axisUsedCount)
		{
			// axisUsedCount indexes m_listXAxes directly, so it must not exceed that list's size.
			for (int axisUsed = 0; axisUsed < axisUsedCount; axisUsed++)
			{
				AxisX axisX = m_viewXY.m_listXAxes[axisUsed];

				int segmentIndex = axisX.m_iGridSegmentIndex;

				bool bClip = false;
				// Clipping is applied only for a grid segment index inside TCC.SegmentCount. The
				// clip spans the viewport horizontally and the segment's top-to-bottom range
				// vertically. For example, SegmentTops 200 and SegmentBottoms 350 give a height of
				// 150.
				if (segmentIndex >= 0
					&& segmentIndex < m_viewXY.TCC.SegmentCount)
				{
					//Change clipping rectangle.
					axisX.RK = GetViewPortRectangle(axisX);

					System.Drawing.RectangleF clipRectangle = new System.Drawing.RectangleF(axisX.RK.Left, m_viewXY.TCC.SegmentTops[segmentIndex], axisX.RK.Width, m_viewXY.TCC.SegmentBottoms[segmentIndex] - m_viewXY.TCC.SegmentTops[segmentIndex]);
					m_rd.SetClipRect(clipRectangle);
					bClip = true;
				}
				// With windows present, QFD runs once per window over that window's A..C range,
				// with TK set to the window index. With none, it runs once over the axis minimum
				// and maximum, with TK 0 and no segment.
				if (axisX.WK.A != null
					&& 0 < axisX.WK.A.Count)
				{
					for (int iWindow = 0; iWindow < axisX.WK.A.Count; iWindow++)
					{
						axisX.TK = iWindow;
						this.QFD(axisX, 0, 1, axisX.WK.A[iWindow].A, axisX.WK.A[iWindow].C, axisUsed, axisX.WK.A[iWindow]);
					}
				}
				else
				{
					axisX.TK = 0;
					this.QFD(axisX, 0, 1, axisX.m_dMinimum, axisX.m_dMaximum, axisUsed, null);
				}

				// Clipping is cancelled only if this iteration set it.
				if (bClip)
				{
					//Cancel clipping.
					m_rd.SetClipRect(System.Drawing.RectangleF.Empty);
				}
			}
		}

		/// <summary>
		/// Rectangle is a struct, so growing the copy leaves XCC untouched. When WGC is true, each
		/// side moves out by one pixel: (10, 10, 100, 50) becomes (9, 9, 102, 52).
		/// </summary>
		private System.Drawing.Rectangle GetViewPortRectangle(AxisX axisX)
		{
			System.Drawing.Rectangle rect = m_viewXY.XCC;
			if (m_viewXY.m_tbMarginBorder.WGC())
			{
				rect.X -= 1;
				rect.Y -= 1;
				rect.Width += 2;
				rect.Height += 2;
			}
			return rect;
		}

		private void DrawAxisAnnotations(AxisX axisX, double min, double max, int axisUsed, int segmentIndex, System.Drawing.Rectangle clipRectangle, bool bAnnotationFront, global::A.VH axisXSegment = null)
		{
			// NZ collects the text items of layer-grouped annotations so they are drawn in a
			// single batch at the end.
			NZ.Clear();

			if (bAnnotationFront)
			{
				foreach (AnnotationXY annotation in JZ)
				{
					// Any annotation missing F or H gets TDC called on it, even if it belongs to
					// another axis.
					if (annotation.F == null ||
						annotation.H == null)
					{
						annotation.TDC(m_viewXY);
					}
					// Only annotations whose MB is this axis have GE cleared and rebuilt by JHD
					// for the current range and segment.
					if (annotation.MB == axisX)
					{
						annotation.GE.Clear();
						JHD(min, max, axisUsed, segmentIndex, clipRectangle, annotation, axisXSegment);
						if (annotation.m_bLayerGrouping)
						{
							NZ.AddRange(annotation.GE);
						}
					}
				}
			}
			else
			{
				foreach (AnnotationXY annotation in LZ)
				{
					if (annotation.F == null ||
						annotation.H == null)
					{
						annotation.TDC(m_viewXY);
					}
					if (annotation.MB == axisX)
					{
						annotation.GE.Clear();
						JHD(min, max, axisUsed, segmentIndex, clipRectangle, annotation, axisXSegment);
						if (annotation.m_bLayerGrouping)
						{
							NZ.AddRange(annotation.GE);
						}
					}
				}
			}

			// The batch is drawn even when NZ is empty.
			m_rd.DrawRotatedStringBatch(NZ, false);
		}

		/// <summary>
		/// Creates triangle draw data covering the clip areas of the series.
		/// </summary>
		/// <param name="series"></param>
		/// <param name="minX"></param>
		/// <param name="maxX"></param>
		/// <param name="minY"></param>
		/// <param name="maxY"></param>
		/// <returns></returns>
		private object GetSeriesPixels(Arction.Wpf.Charting.SeriesXY.SeriesBaseXY series, double minX, double maxX, float minY, float maxY)
		{
			// Returns null when the series has no clip areas or lacks MB or NB. It also returns
			// null when the clip area array is empty.
			ClipArea[] clipAreas = series.ZKB;
			if (clipAreas == null
				|| series.MB == null
				|| series.NB == null)
			{
				return null;
			}
			int regions = clipAreas.Length;
			if (regions == 0)
			{
				return null;
			}

			// The arrays are sized for two entries per area. X areas are kept only if they overlap
			// minX..maxX; Y areas are always kept; areas with any other direction are skipped.
			double[] coordArrayX = new double[regions * 2];
			int[] clipAreaMarginArrayX = new int[regions * 2];
			double[] coordArrayY = new double[regions * 2];
			int[] clipAreaMarginArrayY = new int[regions * 2];
			int iX = 0;
			int iY = 0;
			double coordBegin, coordEnd;
			float minYall = m_viewXY.WCC.Top - 1;
			float maxYall = m_viewXY.WCC.Bottom + 1;
			float minXall = m_viewXY.WCC.Left - 1;
			float maxXall = m_viewXY.WCC.Right + 1;

			for (int iC = 0; iC < regions; iC++)
			{
				coordBegin = clipAreas[iC].Begin;
				coordEnd = clipAreas[iC].End;
				ClipDirection clipAxis = clipAreas[iC].ClipDirection;
				int clipAreaMargin = clipAreas[iC].MarginPixels;
				if (clipAxis == ClipDirection.X)
				{
					// An area is dropped when both ends lie on the same side outside the range.
					// With minX 0 and maxX 10, 12..15 is dropped and -5..3 is kept.
					if ((coordBegin < minX && coordEnd < minX)
						|| (coordBegin > maxX && coordEnd > maxX))
					{
						//Totally irrevelant coordinate area which is invisible.
					}
					else
					{
						clipAreaMarginArrayX[iX] = clipAreaMargin;
						coordArrayX[iX++] = coordBegin;

						clipAreaMarginArrayX[iX] = clipAreaMargin;
						coordArrayX[iX++] = coordEnd;

					}
				}
				else if (clipAxis == ClipDirection.Y)
				{
					clipAreaMarginArrayY[iY] = clipAreaMargin;
					coordArrayY[iY++] = coordBegin;

					clipAreaMarginArrayY[iY] = clipAreaMargin;
					coordArrayY[iY++] = coordEnd;
				}
			}

			float[] pixelPositionsX = null;
			float[] pixelPositionsY = null;
			// Each begin/end pair yields two triangles, so six vertices. Two X areas and one Y
			// area give iX 4 and iY 2, so three pairs and 18 points.
			int iQuadr = ((iX + iY) / 2) * 6;
			Arction.RenderingDefinitions.PointFloat[] rects = new Arction.RenderingDefinitions.PointFloat[iQuadr];
			int iQuad = 0;
			if (iX > 0)
			{
				// The arrays are trimmed to the collected count before MB.LPC converts the
				// coordinates to pixels.
				if (iX != regions * 2)
				{
					Array.Resize<double>(ref coordArrayX, iX);
					Array.Resize<int>(ref clipAreaMarginArrayX, iX);
				}
				pixelPositionsX = series.MB.LPC(coordArrayX, minX, maxX);

				float minYgraphArea;
				float maxYgraphArea;

				int li = 0;
				for (; li < iX; li += 2)
				{
					float pixelMargin = clipAreaMarginArrayX[li];

					// The pixel ends are ordered so the band is always min to max whatever the
					// axis direction. The margin then widens both sides. The band spans the full
					// height of WCC grown by one pixel.
					if (pixelPositionsX[li] < pixelPositionsX[li + 1])
					{
						minYgraphArea = pixelPositionsX[li];
						minYgraphArea = minYgraphArea - pixelMargin;

						maxYgraphArea = pixelPositionsX[li + 1];
						maxYgraphArea = maxYgraphArea + pixelMargin;
					}
					else
					{
						minYgraphArea = pixelPositionsX[li + 1];
						minYgraphArea = minYgraphArea - pixelMargin;

						maxYgraphArea = pixelPositionsX[li];
						maxYgraphArea = maxYgraphArea + pixelMargin;
					}

					// Bands with no width are skipped, which leaves the trailing entries of rects
					// at their default values. The triangles are (min, top), (max, top), (max,
					// bottom) and (min, top), (max, bottom), (min, bottom).
					if (maxYgraphArea > minYgraphArea)
					{
						rects[iQuad].X = minYgraphArea; rects[iQuad].Y = minYall; iQuad++;
						rects[iQuad].X = maxYgraphArea; rects[iQuad].Y = minYall; iQuad++;
						rects[iQuad].X = maxYgraphArea; rects[iQuad].Y = maxYall; iQuad++;
						rects[iQuad].X = minYgraphArea; rects[iQuad].Y = minYall; iQuad++;
						rects[iQuad].X = maxYgraphArea; rects[iQuad].Y = maxYall; iQuad++;
						rects[iQuad].X = minYgraphArea; rects[iQuad].Y = maxYall; iQuad++;
					}
				}
			}
			if (iY > 0)
			{
				if (iY != regions * 2)
				{
					Array.Resize<double>(ref coordArrayY, iY);
					Array.Resize<int>(ref clipAreaMarginArrayY, iY);
				}
				// Y coordinates go through NB.MPC against minY..maxY. Each band spans the full
				// width of WCC grown by one pixel.
				pixelPositionsY = series.NB.MPC(coordArrayY, minY, maxY, false);
				float minXgraphArea;
				float maxXgraphArea;

				int li = 0;
				for (; li < iY; li += 2)
				{
					float pixelMargin = clipAreaMarginArrayY[li];

					if (pixelPositionsY[li] < pixelPositionsY[li + 1])
					{
						minXgraphArea = pixelPositionsY[li] - pixelMargin;
						maxXgraphArea = pixelPositionsY[li + 1] + pixelMargin;
					}
					else
					{
						minXgraphArea = pixelPositionsY[li + 1] - pixelMargin;
						maxXgraphArea = pixelPositionsY[li] + pixelMargin;
					}

					if (maxXgraphArea > minXgraphArea)
					{
						rects[iQuad].X = minXall; rects[iQuad].Y = minXgraphArea; iQuad++;
						rects[iQuad].X = maxXall; rects[iQuad].Y = minXgraphArea; iQuad++;
						rects[iQuad].X = maxXall; rects[iQuad].Y = maxXgraphArea; iQuad++;
						rects[iQuad].X = minXall; rects[iQuad].Y = minXgraphArea; iQuad++;
						rects[iQuad].X = maxXall; rects[iQuad].Y = maxXgraphArea; iQuad++;
						rects[iQuad].X = minXall; rects[iQuad].Y = maxXgraphArea; iQuad++;
					}
				}
			}

			// The check uses the array length, which comes from the collected pair count, not from
			// how many vertices were actually written.
			if (rects.Length > 0)
			{
				return m_rd.MakeTriangleDrawData(rects, -1, true);
			}
			else
			{
				return null;
			}
		}

		#endregion Methods 
	}
	#endregion
}
