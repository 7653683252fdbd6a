using A;
using Arction.WPF.LightningChartUltimate.Axes;
using Arction.WPF.LightningChartUltimate.SeriesXY;
using System.Collections.Generic;
using System.Drawing;

namespace Arction.WPF.LightningChartUltimate
{
	public sealed partial class LightningChartUltimate : System.Windows.Controls.ContentControl, IChartNode
	{

		/// <summary>
		/// Rendering fast text. Only one line of text, only one style.
		/// </summary>
		private void RenderTextFast(Rectangle boundingRect, TextRenderObject renderObject)
		{
			//! Create list is all the text including shadow.
			List<TextRenderObject> listTexts = new List<TextRenderObject>(9);


			Arction.WPF.LightningChartUltimate.SeriesXY.PolygonSeries series = renderObject.m_parent as Arction.WPF.LightningChartUltimate.SeriesXY.PolygonSeries;
			PointFloat ivPos = renderObject.m_ivPos;

			Arction.WPF.LightningChartUltimate.Titles.PolygonSeriesTitle title = series.m_title;




			Alignment renderMethod = renderObject.m_renderMethod;
			Alignment renderMethod2 = renderObject.m_renderMethod2;
			RectangleF rectInitial = title.m_rectDraw;

			float xPos = ivPos.X;
			float yPos = ivPos.Y;
			System.Drawing.Font font = title.m_font;

			//! Background.
			Title_RenderFill(rectInitial, new PointFloat(0.5f, 0.5f), title.m_fill, false, boundingRect, title.m_dAngle, title.m_border.m_style, title.m_border.m_fWidth, title.m_border.m_color1, title.m_border.m_color2);

			//! Text.
			if (title.m_shadow.m_style == TextShadowStyle.DropShadow)
			{
				//! Text shadow - drop.
				PointFloat ptPos1 = new PointFloat(xPos + title.m_shadow.m_offset.m_iX, yPos + title.m_shadow.m_offset.m_iY);
				// Tick mark titles take their shadow position from ivPos.
				if (title.m_isTickMarkTitle)
				{
					ptPos1 = new PointFloat(ivPos.X + title.m_shadow.m_offset.m_iX, ivPos.Y + title.m_shadow.m_offset.m_iY);
				}

				RectangleF rect1 = RectangleF.Empty;
				TextRenderObject tro1 = new TextRenderObject(series, title, title.m_strTitleText, ptPos1, font, title.m_shadow.m_color, renderMethod2, renderMethod, title.m_dAngle, ref rect1);
				tro1.m_rectDraw = HY.WB(title.m_strTitleText, font);
				listTexts.Add(tro1);

			}
			else if (title.m_shadow.m_style == TextShadowStyle.HighContrast)
			{
				//! Text shadow - high contrast.
				RectangleF rect2 = new RectangleF();
				if (title.m_isTickMarkTitle)
				{
					xPos = ivPos.X;
					yPos = ivPos.Y;
				}
				// Offsets to the eight neighbouring pixels, one pixel away, drawn in the contrast
				// color to outline the text.
				int[] shadowCornersX = new int[8] { 1, 1, 1, 0, -1, -1, -1, 0 };
				int[] shadowCornersY = new int[8] { -1, 0, 1, 1, 1, 0, -1, -1 };
				for (int i = 0; i < 8; i++)
				{
					PointFloat ptPos2 = new PointFloat(xPos + shadowCornersX[i], yPos + shadowCornersY[i]);
					TextRenderObject tro2 = new TextRenderObject(series, title, title.m_strTitleText, ptPos2, font, title.m_shadow.m_contrastColor, renderMethod2, renderMethod, title.m_dAngle, ref rect2);
					tro2.m_rectDraw = HY.WB(title.m_strTitleText, font);
					listTexts.Add(tro2);
				}
			}

			//! Then the actual text.
			listTexts.Add(renderObject);
			// Shadows are in the list first so the actual text is drawn last, on top of them.
			HY.LB(listTexts);

			//! Reset state after rendering.
			title.m_rectLastRendering = Rectangle.Empty;
			title.m_rectDraw = Rectangle.Empty;
		}


		/// <summary>
		/// Renders fast x axis (views using min-max-first-last data reduction).
		/// </summary>
		private void RenderFastX(AxisX ax, double dXStart, double dXEnd, int m_stereoCameraEye, RectangleF m_bounds3)
		{

			HY.NB(m_bounds3);



			//! Then series.
			int numLineCollections = m_viewXY.m_listLineCollections.Count;
			bool broken = false;

			RectangleF m_bounds2 = new RectangleF(m_bounds3.Location, m_bounds3.Size);
			for (int iLineCollection = 0; iLineCollection < numLineCollections; iLineCollection++)
			{
				LineCollection lc = m_viewXY.m_listLineCollections[iLineCollection];
				// Owners are set again whenever either reference is missing.
				if (lc.A == null || lc.B == null)
				{
					lc.SetSubNodeOwners(m_viewXY);
				}

				// Only visible collections bound to this X axis and with a Y axis are drawn.
				if (lc.m_bVisible && lc.IB != null && lc.JB != null && lc.IB == ax && !broken)
				{
					AxisY ay = lc.JB;

					// Restore the full graph bounds for each collection, because a previous
					// stacked collection may have narrowed them.
					m_bounds3 = m_bounds2;
					float topY, segmentHeight;

					ay.GetGraphSegmentTopAndHeight(out topY, out segmentHeight);
					if (lc.m_bLimitYToStackSegment)
					{
						if (m_viewXY.m_axisLayout.m_YAxesLayout == YAxesLayout.Stacked || m_viewXY.m_axisLayout.m_YAxesLayout == YAxesLayout.Segmented)
						{
							m_bounds3 = new RectangleF(m_bounds2.Left, topY, m_bounds2.Width, segmentHeight);
							// Keeps the stacked or segmented area inside the graph bounds.
							m_bounds3.Intersect(m_bounds2);
						}
					}

					HY.NB(m_bounds3);


					//! If any element uses mouse based highlight, prepare series.
					if (lc.m_AxisYAdjusting != AxisYAdjusting.Off || lc.m_bMergeEnvelope)
					{
						if (lc.m_mouseHighlight == MouseOverHighlight.Blink)
						{
							lc.PrepareRenderingEffects(m_stereoCameraEye);
							QZ++;
						}
					}


					// Only eye 0 and 1 preprocess the series; other values skip it.
					if (m_stereoCameraEye == 0)
					{
						lc.PreProcessSeries(dXStart, dXEnd, 0);
					}
					else if (m_stereoCameraEye == 1)
					{
						lc.PreProcessSeries(dXStart, dXEnd, 1);
					}

					//! Check broken axis conditions, skip series that are not visible when obeying broken axis rules.
					bool broken2 = false;
					if (lc.m_stat.StatDataValid)
					{
						// Skip collections whose visible data lies wholly outside the X range or
						// the Y axis minimum and maximum; without valid statistics the collection
						// is always drawn.
						if (lc.m_stat.VisibleXMax < dXStart ||
							lc.m_stat.VisibleXMin > dXEnd ||
							lc.m_stat.VisibleYMax < ay.m_dMinimum ||
							lc.m_stat.VisibleYMin > ay.m_dMaximum)
						{
							broken2 = true;
						}
					}

					if (!broken2)
					{
						A.XG graphics = null;
						// Each stereo eye has its own graphics; if the one for this eye is null
						// nothing is drawn.
						if (m_stereoCameraEye == 0 && lc.PHB != null)
						{
							graphics = lc.PHB;
						}
						else if (m_stereoCameraEye == 1 && lc.QHB != null)
						{
							graphics = lc.QHB;
						}

						if (graphics != null)
						{
							if (lc.UE != null)
							{
								// Segment is read again so the outline uses the current Y axis
								// segment.
								ay.GetGraphSegmentTopAndHeight(out topY, out segmentHeight);
								A.XG markerOutline = RenderFastMarkerOutline(lc, dXStart, dXEnd, topY, segmentHeight);
								// Marker outline is drawn before the series graphics.
								HY.CB();
								HY.DB(markerOutline);
							}


							HY.V(graphics);
						}
					}

				}
			}



		}

		

		#region Polygon Rendering


		/// <summary>
		/// Creates a renderable A.XG which renders polygon by using min/max-first/last data reduction.
		/// </summary>
		private A.XG RenderFastPolygonFill(PointFloat[] points, Fill fill)
		{

			// Null or empty input returns null, so callers must check the result.
			if (points == null || points.Length < 1)
				return null;

			A.XG graphics2 = new A.XG(A.XG.WG.I);

			// Points outside the graph area are removed before building the fill.
			PointFloat[] markerPolygon = CheckMarkerPolygon(points);

			graphics2.M(markerPolygon);
			graphics2.G = new System.Drawing.SolidBrush(fill.m_color);


			return graphics2;
		}


		/// <summary>
		/// Clean the render polygon. Removes excessive points that are not seen.
		/// </summary>
		private PointFloat[] CheckMarkerPolygon(PointFloat[] points)
		{

			// The last point is never visited by the main loop, so a one-point array returns an
			// empty result.
			int iLast = points.Length - 1;
			PointFloat ivLast = points[iLast];
			List<PointFloat> refined = new List<PointFloat>(iLast + 1);

			// Graph area in pixels; points outside these limits are candidates for removal.
			int origLeft = m_viewXY.m_iMarginLeft;
			int origTop = m_viewXY.m_iMarginTop;
			int origRight = SZ - m_viewXY.m_iMarginRight;
			int origBottom = RZ - m_viewXY.m_iMarginBottom;

			bool skipFirstLine = true;
			for (int i = 0; i < iLast; i++)
			{
				bool add = false;
				bool removedConsecutive = false;

				PointFloat pt = points[i];

				//! Test if away from axis.
				int i1 = i + 1;
				PointFloat pt1 = points[i1];
				// Only the first matching edge test applies; a point both left of and above the
				// area is handled as left only.
				if (pt.X < origLeft)
				{
					//! On the left side.
					removedConsecutive = false;
					// Advance i1 across the run of points also beyond the left edge; it never
					// passes iLast, so points[i1] stays in range.
					while (pt1.X < origLeft && i1 < iLast)
					{
						i1++;
						pt1 = points[i1];
						removedConsecutive = true;
					}

					//! If skipped consecutive points previously, skip also backwards in case of first line.
					if (skipFirstLine)
					{
						bool any = false;
						while (ivLast.X < origLeft && 0 < iLast)
						{
							// Post-decrement: ivLast takes the point at the current index, then
							// iLast moves down one; the walk stops at index 0.
							ivLast = points[iLast--];
							any = true;
						}
						if (any)
						{
							// After walking back past trailing points beyond the same edge, step
							// forward three points so the closing part of the polygon still
							// reaches that edge; the clamp below keeps iLast inside the array.
							iLast += 3;
						}
						if (points.Length <= iLast)
						{
							iLast = points.Length - 1;
						}
						skipFirstLine = false;
					}
				}
				else if (pt.Y < origTop)
				{
					//! On the top.
					removedConsecutive = false;
					while (pt1.Y < origTop && i1 < iLast)
					{
						i1++;
						pt1 = points[i1];
						removedConsecutive = true;
					}

					//! If skipped consecutive points previously, skip also backwards in case of first line.
					if (skipFirstLine)
					{
						bool any = false;
						while (ivLast.Y < origTop && 0 < iLast)
						{
							ivLast = points[iLast--];
							any = true;
						}
						if (any)
						{
							iLast += 3;
						}
						if (points.Length <= iLast)
						{
							iLast = points.Length - 1;
						}
						skipFirstLine = false;
					}
				}
				else if (pt.X > origRight)
				{
					//! On the right.
					removedConsecutive = false;
					while (pt1.X > origRight && i1 < iLast)
					{
						i1++;
						pt1 = points[i1];
						removedConsecutive = true;
					}

					//! If skipped consecutive points previously, skip also backwards in case of first line.
					if (skipFirstLine)
					{
						bool any = false;
						while (ivLast.X > origRight && 0 < iLast)
						{
							ivLast = points[iLast--];
							any = true;
						}
						if (any)
						{
							iLast += 3;
						}
						if (points.Length <= iLast)
						{
							iLast = points.Length - 1;
						}
						skipFirstLine = false;
					}
				}
				else if (pt.Y > origBottom)
				{
					//! On the bottom.
					removedConsecutive = false;
					while (pt1.Y > origBottom && i1 < iLast)
					{
						i1++;
						pt1 = points[i1];
						removedConsecutive = true;
					}

					//! If skipped consecutive points previously, skip also backwards in case of first line.
					if (skipFirstLine)
					{
						bool any = false;
						while (ivLast.Y > origBottom && 0 < iLast)
						{
							ivLast = points[iLast--];
							any = true;
						}
						if (any)
						{
							iLast += 3;
						}
						if (points.Length <= iLast)
						{
							iLast = points.Length - 1;
						}
						skipFirstLine = false;
					}
				}
				else
				{
					//! Inside X and Y.
					add = (refined.Count == 0 ||
						(0 < refined.Count && ((refined[refined.Count - 1].X != pt.X) || (refined[refined.Count - 1].Y != pt.Y))));
					if (add)
					{
						refined.Add(pt);
					}

					//! Prevent removal of first line.
					skipFirstLine = false;
					continue;
				}

				// Step back to the last point of the skipped run, so the segment into the visible
				// area keeps its direction.
				if (removedConsecutive)
				{
					//! If some consecutive points were not seen, don't add last seen point.
					i1--;
				}

				// Keep the point before and after a skipped run, so the fill edge follows the
				// graph border instead of cutting across.
				if (i != i1)
				{
					//! If skipped points, add last seen and current as marker has a hole.
					add = (refined.Count == 0 ||
						(0 < refined.Count && ((refined[refined.Count - 1].X != pt.X) || (refined[refined.Count - 1].Y != pt.Y))));
					if (add)
					{
						refined.Add(pt);
					}

					add = (0 < refined.Count && ((refined[refined.Count - 1].X != points[i1].X) || (refined[refined.Count - 1].Y != points[i1].Y)));
					if (add)
					{
						refined.Add(points[i1]);
					}

					// The for increment adds one, so the next pass starts at i1.
					i = i1 - 1;
				}
			}

			return refined.ToArray();
		}


		/// <summary>
		/// Creates and renders a renderable A.XG which renders polygon by using min/max-first/last data reduction.
		/// </summary>
		private void RenderFastPolygonFill2(PointFloat[] points, Fill fill)
		{
			// Null or empty input draws nothing.
			if (points == null || points.Length < 1)
				return;

			A.XG graphics2 = new A.XG(A.XG.WG.I);
			graphics2.M(points);
			graphics2.G = new System.Drawing.SolidBrush(fill.m_color);
			HY.V(graphics2);
		}


		#endregion



	}
}
