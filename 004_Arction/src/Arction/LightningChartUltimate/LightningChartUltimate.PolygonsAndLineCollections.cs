/*
 * Draws parts of an XY chart: a polygon series title with optional shadow copies, the markers of
 * line collections bound to a given X axis, and solid filled polygons. The title method builds a
 * list of text items, with the shadow copies first and the title itself last, and hands that list
 * over in one call. The marker method keeps the original clip rectangle and narrows it for each
 * line collection that is limited to its stacked Y segment. CreatePolygonPrimitive runs the points
 * through ClipPolygonPoints, which shortens runs of points lying beyond the plot margins, before
 * wrapping them with a solid brush.
 */
namespace Arction.LightningChartUltimate
{
	using A;
	using System.Collections.Generic;
	using System.Drawing;

	public sealed partial class LightningChartUltimate : System.Windows.Forms.UserControl, IChartNode
	{
		#region private
		private void DrawPolygonSeriesTitle(System.Drawing.Rectangle clientRect, GH titleItem)
		{
			// The capacity of 9 holds the eight high-contrast copies plus the title item itself.
			System.Collections.Generic.List<GH> items = new System.Collections.Generic.List<GH>(9);
			Arction.LightningChartUltimate.SeriesXY.PolygonSeries polyg = titleItem.K as Arction.LightningChartUltimate.SeriesXY.PolygonSeries;
			PointFloat ptf = titleItem.B;
			Arction.LightningChartUltimate.Titles.PolygonSeriesTitle plgTitle = polyg.m_title;
			Alignment titleAlign = titleItem.H;
			Alignment titleVertAlign = titleItem.G;

			RectangleF rect = plgTitle.m_rectDraw;
			float startXCoord = ptf.X;
			float startYCoord = ptf.Y;
			System.Drawing.Font font = plgTitle.MJB;

			this.XLC(rect, new PointFloat(0.5f, 0.5f), plgTitle.m_fill, false, clientRect, plgTitle.m_dAngle, plgTitle.m_border.m_style, plgTitle.m_border.m_fWidth, plgTitle.m_border.m_color1, plgTitle.m_border.m_color2);

			// Create shadow effect if documented by shadow properties.
			if (plgTitle.m_shadow.m_style == TextShadowStyle.DropShadow)
			{
				// The drop shadow is one copy of the title text, moved by the shadow offset and
				// drawn in the shadow colour.
				PointFloat shadowPtf = new PointFloat(startXCoord + plgTitle.m_shadow.m_offset.m_iX, startYCoord + plgTitle.m_shadow.m_offset.m_iY);
				if (plgTitle.BB)
				{
					shadowPtf = new PointFloat(ptf.X + plgTitle.m_shadow.m_offset.m_iX, ptf.Y + plgTitle.m_shadow.m_offset.m_iY);
				}

				RectangleF rctDraw = Rectangle.Empty;
				GH gh = new GH(polyg, plgTitle, plgTitle.m_strTitleText, shadowPtf, font, plgTitle.m_shadow.m_color, titleVertAlign, titleAlign, plgTitle.m_dAngle, ref rctDraw);
				gh.J = ER.WB(plgTitle.m_strTitleText, font);
				items.Add(gh);
			}
			else if (plgTitle.m_shadow.m_style == TextShadowStyle.HighContrast)
			{
				RectangleF rct = new RectangleF();
				if (plgTitle.BB)
				{
					startXCoord = ptf.X;
					startYCoord = ptf.Y;
				}

				// Together with ys, these pairs walk round the eight neighbouring pixels, for
				// example (1,-1), (1,0), (1,1), (0,1), so the contrast colour shows on every side
				// of the text.
				int[] xs = new int[8]{1, 1, 1, 0, -1, -1, -1, 0};
				int[] ys = new int[8]{-1, 0, 1, 1, 1, 0, -1, -1};

				for (int i=0; i<8; i++)
				{
					PointFloat shadowPtf = new PointFloat(startXCoord + xs[i], startYCoord + ys[i]);
					GH gh = new GH(polyg, plgTitle, plgTitle.m_strTitleText, shadowPtf, font, plgTitle.m_shadow.m_contrastColor, titleVertAlign, titleAlign, plgTitle.m_dAngle, ref rct);
					gh.J = ER.WB(plgTitle.m_strTitleText, font);
					items.Add(gh);
				}
			}

			// The title is added after the shadow copies, so it comes last in the list that is
			// handed over.
			items.Add(titleItem);
			ER.LB(items);
			// Both rectangles are reset to empty after the list has been handed over.
			plgTitle.XT = Rectangle.Empty;
			plgTitle.m_rectDraw = Rectangle.Empty;
		}

		private void DrawLineCollectionMarkers(Arction.LightningChartUltimate.Axes.AxisX axisX, double xMin, double xMax, int renderMode, System.Drawing.RectangleF clipRect)
		{
			this.ER.NB(clipRect);
			int lineCount = this.m_viewXY.m_listLineCollections.Count;
			bool done = false;
			// This copy keeps the caller's clip area, so each line collection starts again from
			// the full area and is not limited by the segment clip of an earlier one.
			System.Drawing.RectangleF tempRect = new System.Drawing.RectangleF(clipRect.Location, clipRect.Size);

			for (int i=0; i<lineCount; i++)
			{
				Arction.LightningChartUltimate.SeriesXY.LineCollection line = this.m_viewXY.m_listLineCollections[i];
				// A collection that has lost either owner reference gets its sub-node owners reset
				// to the view before its axes are read.
				if (line.A == null || line.B == null)
				{
					line.SetSubNodeOwners(m_viewXY);
				}

				// Only visible collections with both axes set, whose X axis is the one passed in,
				// are drawn. Collections bound to other X axes wait for their own call.
				if (line.m_bVisible && line.CB != null && line.DB != null && line.CB == axisX)
				{
					if (!done)
					{
						Arction.LightningChartUltimate.Axes.AxisY parentYAxis = line.DB;

						clipRect = tempRect;
						parentYAxis.GetGraphSegmentTopAndHeight(out float segmentOffset, out float segmentHeight);

						// Segment clipping applies only in the Stacked or Segmented Y layouts. The
						// segment band is intersected with the original area, so it never reaches
						// outside it.
						if (line.m_bLimitYToStackSegment && (this.m_viewXY.m_axisLayout.m_YAxesLayout == YAxesLayout.Stacked || this.m_viewXY.m_axisLayout.m_YAxesLayout == YAxesLayout.Segmented))
						{
							clipRect = new RectangleF(tempRect.Left, segmentOffset, tempRect.Width, segmentHeight);
							clipRect.Intersect(tempRect);
						}
						this.ER.NB(clipRect);

						if ((int)line.C != 0 || line.ZZ)
						{
							// Blinking highlight only runs when C is nonzero or ZZ is set, and
							// each blinking collection increments OM.
							if (line.m_mouseHighlight == MouseOverHighlight.Blink)
							{
								line.CQB(renderMode);
								this.OM++;
							}
						}

						// Only render modes 0 and 1 reach ZSB. With any other mode, this call is
						// skipped and no marker primitive is chosen below.
						if (renderMode == 0)
						{
							line.ZSB(xMin, xMax, 0);
						}
						else if (renderMode == 1)
						{
							line.ZSB(xMin, xMax, 1);
						}

						bool lineOutsideVisibleView = false;
						// Culling uses only valid statistics. For example, with VisibleXMax 5 and
						// xMin 10 the collection is skipped. Without valid statistics it is always
						// drawn.
						if (line.m_stat.StatDataValid)
						{
							if (line.m_stat.VisibleXMax < xMin ||  line.m_stat.VisibleXMin > xMax ||  line.m_stat.VisibleYMax < parentYAxis.m_dMinimum ||  line.m_stat.VisibleYMin > parentYAxis.m_dMaximum)
							{
								lineOutsideVisibleView = true;
							}
						}
						
						// Do not draw rubbish.
						if (!lineOutsideVisibleView)
						{
							A.OC pengs = null;

							if (renderMode == 0 && line.IHB != null)
							{
								pengs = line.IHB;
							}
							else if (renderMode == 1 && line.JHB != null)
							{
								pengs = line.JHB;
							}

							// Draw Markers.
							if (pengs != null)
							{
								if (line.HCB != null)
								{
									// Segment geometry is read again here, because the border
									// primitive needs the current segment top and height.
									parentYAxis.GetGraphSegmentTopAndHeight(out segmentOffset, out segmentHeight);

									// Adjusts border coordinates accordingly.
									A.OC borderPrimitive = this.MLC(line, xMin, xMax, segmentOffset, segmentHeight);

									this.ER.CB();
									this.ER.DB(borderPrimitive);
								}
								this.ER.V(pengs);
							}
						}
					}
				}
			}
		}

		private A.OC CreatePolygonPrimitive(PointFloat[] abc, Fill fill)
		{
			// Null or empty input gives null, so the caller must check for it.
			if (abc == null || abc.Length < 1)
			{
				return(null);
			}

			A.OC gpp = new A.OC(A.OC.NC.I);
			PointFloat[] ptfs = this.ClipPolygonPoints(abc);
			gpp.M(ptfs);
			gpp.G = new System.Drawing.SolidBrush(fill.m_color);
			return(gpp);
		}

		/// <summary>
		/// The bounds are the plot rectangle: left and top margins, and QM and PM less the right
		/// and bottom margins. Points inside are kept with consecutive duplicates dropped. A run of
		/// points outside one bound is reduced to its first and last point. Example with left bound
		/// 10 and X values 5, 3, 2, 20: the result is 5, 2, 20. Only the first bound that matches,
		/// in the order left, top, right, bottom, is tested for a point.
		/// </summary>
		private PointFloat[] ClipPolygonPoints(PointFloat[] abc)
		{
			int index = abc.Length-1;
			PointFloat last = abc[index];

			System.Collections.Generic.List<PointFloat> ptfs = new System.Collections.Generic.List<PointFloat>(index+1);
			int addedCount = 0;

			int nLeft		= this.m_viewXY.m_iMarginLeft;
			int nTop		= this.m_viewXY.m_iMarginTop;
			int nRight		= this.QM-this.m_viewXY.m_iMarginRight;
			int nBottom		= this.PM-this.m_viewXY.m_iMarginBottom;

			bool first = true;

			// The loop stops before the point at index, so that point is added only when it is
			// reached as the end of a skipped run.
			for (int i=0;i<index;i++)
			{
				bool moreItfound = false;
				bool compareWasPerformed = false;

				PointFloat ptf = abc[i];
				int j = i + 1;
				PointFloat ptfNext = abc[j];

				if (ptf.X < nLeft)
				{
					compareWasPerformed = false;
					// This stops at index, so j never passes the last point still in range.
					while (ptfNext.X < nLeft && j<index)
					{
						j++;
						ptfNext = abc[j];
						compareWasPerformed = true;
					}

					// On the first point outside a bound, trailing points beyond the same bound
					// are walked back from the end. The bound is then raised by 3 and capped at
					// Length-1.
					if (first)
					{
						bool lastPush = false;

						while (last.X < nLeft && 0 < index)
						{
							last = abc[index--];
							lastPush = true;
						}
						if (lastPush)
							index += 3;
						if (abc.Length <= index)
							index = abc.Length - 1;

						first = false;
					}
				}
				else if (ptf.Y < nTop)
				{
					compareWasPerformed = false;
					while (ptfNext.Y < nTop && j<index)
					{
						j++;
						ptfNext = abc[j];
						compareWasPerformed = true;
					}

					if (first)
					{
						bool lastPush = false;

						while (last.Y < nTop && 0 < index)
						{
							last = abc[index--];
							lastPush = true;
						}
						if (lastPush)
							index += 3;
						if (abc.Length <= index)
							index = abc.Length - 1;

						first = false;
					}
				}
				else if (nRight < ptf.X)
				{
					compareWasPerformed = false;
					while (nRight < ptfNext.X && j<index)
					{
						j++;
						ptfNext = abc[j];
						compareWasPerformed = true;
					}

					if (first)
					{
						bool lastPush = false;

						while (nRight < last.X && 0 < index)
						{
							last = abc[index--];
							lastPush = true;
						}
						if (lastPush)
							index += 3;
						if (abc.Length <= index)
							index = abc.Length - 1;

						first = false;
					}
				}
				else if (nBottom < ptf.Y)
				{
					compareWasPerformed = false;
					while (nBottom < ptfNext.Y && j<index)
					{
						j++;
						ptfNext = abc[j];
						compareWasPerformed = true;
					}

					if (first)
					{
						bool lastPush = false;

						while (nBottom < last.Y && 0 < index)
						{
							last = abc[index--];
							lastPush = true;
						}
						if (lastPush)
							index += 3;
						if (abc.Length <= index)
							index = abc.Length - 1;

						first = false;
					}
				}
				else
				{
					// A point is added only when it differs from the last one added, so repeated
					// coordinates give one vertex.
					moreItfound = addedCount == 0 || 0<addedCount && (ptfs[addedCount-1].X != ptf.X || ptfs[addedCount-1].Y != ptf.Y);
					if (moreItfound)
					{
						ptfs.Add(ptf);
						addedCount++;
					}
					first = false;
					continue;
				}

				if (compareWasPerformed)
				{
					// The scan ends on the first point back in range, so j steps back to the last
					// point that was still out of range.
					j--;
				}

				// push additional point.
				if (i != j)
				{
					moreItfound = addedCount == 0 || 0<addedCount && (ptfs[addedCount-1].X != ptf.X || ptfs[addedCount-1].Y != ptf.Y);
					if (moreItfound)
					{
						ptfs.Add(ptf);
						addedCount++;
					}

					moreItfound = 0<addedCount && (ptfs[addedCount-1].X != abc[j].X || ptfs[addedCount-1].Y != abc[j].Y);
					if (moreItfound)
					{
						ptfs.Add(abc[j]);
						addedCount++;
					}

					// Setting i to j-1 makes the loop's i++ resume at abc[j], so the skipped
					// points are never visited.
					i = j-1;
				}
			}

			return ptfs.ToArray();
		}

		/// <summary>
		/// Unlike CreatePolygonPrimitive, the points are not clipped here, and the primitive is
		/// handed to ER.V at once. Null or empty input draws nothing.
		/// </summary>
		private void DrawPolygonFill(PointFloat[] points, Fill fill)
		{
			if (points == null || points.Length < 1)
			{
				return;
			}

			A.OC gpp = new A.OC(A.OC.NC.I);
			gpp.M(points);
			gpp.G = new System.Drawing.SolidBrush(fill.m_color);
			this.ER.V(gpp);
		}
		#endregion
	}
}
