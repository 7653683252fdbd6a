/*
 * Renders several parts of an XY chart for a given X axis: scale-break gap bands, X axis titles,
 * polygon series with their titles, and line collections. It also has helpers that build clip
 * shapes and thin point lists against the margin rectangle. The polygon and line-collection passes
 * pick series by their m_bBehind flag and by whether the series' DP is the axis passed in. They
 * narrow the rectangle given to GN.YB to the Y axis segment when asked, and wrap each draw in a
 * shape built by MBD. LBD stores each polygon title's scaled font in KCB and its box in
 * m_rectDraw, then queues the item in m_viewXY.PT or passes it to the auto label locator. NBD
 * reads those fields and empties ICB, so the next LBD pass measures it again.
 */
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Titles;
using Arction.WinForms.Charting.Views.ViewXY;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Arction.WinForms.Charting
{
	/// <summary>
	/// Chart control.
	/// </summary>
	public sealed partial class LightningChartUltimate : System.Windows.Forms.UserControl, IChartNode
	{
		/// <summary>
		/// Draws the gap band of one scale break beside an X axis segment. In every branch x is the
		/// band's left edge, width its right edge (not a width) and h the span between them, so
		/// width - x equals h. Fill paints that band, the two diagonal styles hatch it with
		/// 45-degree lines, and any other non-default style only raises an information message.
		/// </summary>
		void JBD(AxisX axis, A.FE rectXY, ScaleBreak jb)
		{
			float fCurTop = m_viewXY.ZT.Y;
			float fCurBtm = m_viewXY.ZT.Bottom;
			float x = 0;
			float width = 0;
			float h = jb.m_fGap;
			// When A.FE.M(rectXY, null) holds, the band runs from an edge of ZT to the coordinate
			// of the break end. Otherwise it sits against the left or right side of rectXY.J and
			// is one gap wide.
			bool bFullWidth = A.FE.M(rectXY, null);
			//Solve segment left and segment right.
			if (bFullWidth)
			{
				// Reversed axis: the band runs from the coordinate of m_dEnd to ZT.Right - 1. E.g.
				// Right 801 and end coordinate 600 give width 800, h 200, x 600.
				if (axis.m_bReversed)
				{
					width = m_viewXY.ZT.Right - 1;
					h = (float)(width - axis.XMD(jb.m_dEnd, false));
					x = width - h;
				}
				else
				{
					// Non-reversed axis: the band runs from ZT.X to the end coordinate. If that
					// coordinate lies left of ZT.X, h is negative and the Fill branch below draws
					// nothing.
					x = m_viewXY.ZT.X;
					h = (float)(axis.XMD(jb.m_dEnd, false) - x);
					width = x + h;
				}
			}
			else
			{
				if (axis.m_bReversed)
				{
					// A reversed axis puts the band to the left of the segment, ending at its left
					// edge.
					x = rectXY.J.Left - h;
					width = rectXY.J.Left;
				}
				else
				{
					x = rectXY.J.Right;
					h--;//subtract one pixel to make gap look more uniform.
					width = x + h;
				}
			}
			RectangleF rect;

			if (jb.m_style == AxisRangeGapStyle.Fill)
			{
				rect = new RectangleF();
				rect.X = x;
				rect.Width = h;
				rect.Y = m_viewXY.ZT.Y;
				rect.Height = m_viewXY.ZT.Height - 1;
				// Skips a zero or negative span, which the full-width case produces when the break
				// end lies left of ZT.X or right of ZT.Right - 1.
				if (0 < rect.Width)
				{
					CCD(rect, jb.m_fill, true);
				}
			}
			else if (jb.m_style == AxisRangeGapStyle.DiagonalLineDown || jb.m_style == AxisRangeGapStyle.DiagonalLineUp)
			{
				float fLineDist = jb.m_fDiagonalLineSpacing;
				// Starting one gap above the top lets the sloped lines also cover the band's top
				// corner.
				float fY = fCurTop - jb.m_fGap;

				// One segment per spacing step, plus one. E.g. top 10, bottom 110, gap 10 and
				// spacing 5 give fY 0 and (110 - 0) / 5 + 1 = 23 segments, 46 points.
				PointFloat[] pts = new PointFloat[(int)((fCurBtm - fY) / fLineDist + 1) * 2];

				// DiagonalLineUp shifts every start down by h and ends each line h above its
				// start, mirroring the DiagonalLineDown slope.
				if (jb.m_style == AxisRangeGapStyle.DiagonalLineUp)
					fY += h;

				for (int i = 0; i < pts.Length / 2; i++)
				{
					// Each pair of points is one segment from the left edge x to the right edge
					// width.
					pts[i * 2].X = x;
					pts[i * 2].Y = fY;
					pts[i * 2 + 1].X = width;
					if (jb.m_style == AxisRangeGapStyle.DiagonalLineDown)
						pts[i * 2 + 1].Y = fY + h;
					else
						pts[i * 2 + 1].Y = fY - h;
					fY += fLineDist;
				}
				//Draw and reset clipping.
				A.CL sbD = GN.SB(pts, true, jb.m_lineStyle.m_fWidth, jb.m_lineStyle.m_enumPattern, jb.m_lineStyle.m_iPatternScale, jb.m_lineStyle.m_enumAntiAliasing, jb.m_lineStyle.JO, (LineJointMitering)jb.m_lineStyle.KO, false, false);

				// Clamping runs after the points are built, so it narrows only the rectangle
				// passed to GN.YB, not the line end points.
				if (m_viewXY.ZT.Right < width)
					width = m_viewXY.ZT.Right;
				if (x < m_viewXY.ZT.Left)
					x = m_viewXY.ZT.Left;
				// Nothing is drawn when the band lies wholly outside ZT after clamping.
				if (x < width)
				{
					//set clip
					RectangleF rcfOldClip = GN.XB();
					GN.YB(new System.Drawing.RectangleF(x, fCurTop, width - x, fCurBtm - fCurTop - 1));
					GN.HB(sbD, true);
					sbD.Dispose();
					// The rectangle read from GN.XB before drawing is passed back afterwards, so
					// later drawing gets the earlier value again.
					GN.YB(rcfOldClip);
				}
			}
			else if (jb.m_style != default(AxisRangeGapStyle))
			{
				// Styles other than Fill, the two diagonal styles and the default value are
				// reported through GJC instead of drawn. The default style draws nothing and
				// reports nothing.
				GJC(MessageSeverity.Information, MessageType.InvalidPropertySetting, this, String.Format(global::A.HM.C(25047), jb.m_style), "", false, null);
			}
		}


		/// <summary>
		/// Builds the text draw item for an X axis title placed relative to the axis line at
		/// iAxisLineY. It appends the title shadow's items and then the item itself to list, and
		/// returns the item. When bCalculateOffset is set, an Outer border's width pushes the
		/// position further from the axis line or margin.
		/// </summary>
		Arction.RenderingDefinitions.BatchTextDrawItem KBD(AxisX axis, AxisXTitle title, float iAxisLineY, ref List<Arction.RenderingDefinitions.BatchTextDrawItem> list, bool bCalculateOffset = false)
		{
			//Title according to bottom line
			float y;
			int x;
			Alignment alignVertical = Alignment.Far;
			Alignment alignHorizontal = Alignment.Far;

			// Bottom puts the text distance + 1 pixels below the line, Center on the line, and any
			// other value the same distance above it.
			if (title.m_enumVertAlign == XAxisTitleAlignmentVertical.Bottom)
			{
				y = iAxisLineY + title.m_iDistanceFromAxis + 1;
				alignVertical = Alignment.Far;

				if (bCalculateOffset && title.m_border != null && title.m_border.m_style == BorderType.Outer)
					y += title.m_border.m_fWidth;
			}
			else if (title.m_enumVertAlign == XAxisTitleAlignmentVertical.Center)
			{
				y = iAxisLineY;
				alignVertical = Alignment.Center;
			}
			else
			{
				y = iAxisLineY - title.m_iDistanceFromAxis - 1;
				alignVertical = Alignment.Near;

				if (bCalculateOffset && title.m_border != null && title.m_border.m_style == BorderType.Outer)
					y -= title.m_border.m_fWidth;
			}
			// Left and Right titles sit one pixel inside the left margin or inside au minus the
			// right margin. Left pairs with Alignment.Far and Right with Alignment.Near.
			if (title.m_enumHorizAlign == XAxisTitleAlignmentHorizontal.Left)
			{
				x = m_viewXY.m_iMarginLeft + 1;
				alignHorizontal = Alignment.Far;

				if (bCalculateOffset && title.m_border != null && title.m_border.m_style == BorderType.Outer)
					x += (int)title.m_border.m_fWidth;
			}
			else if (title.m_enumHorizAlign == XAxisTitleAlignmentHorizontal.Center)
			{
				// Midpoint between the left margin and au minus the right margin, using integer
				// division. E.g. margins 50 and 30 with au 650 give (50 + 650 - 30) / 2 = 335.
				x = (m_viewXY.m_iMarginLeft + au - m_viewXY.m_iMarginRight) / 2;
				alignHorizontal = Alignment.Center;
			}
			else if (title.m_enumHorizAlign == XAxisTitleAlignmentHorizontal.Right)
			{
				x = au - m_viewXY.m_iMarginRight - 1;
				alignHorizontal = Alignment.Near;

				if (bCalculateOffset && title.m_border != null && title.m_border.m_style == BorderType.Outer)
					x -= (int)title.m_border.m_fWidth;
			}
			else
			{
				// Any other horizontal value centers the title on the coordinate of
				// m_dAlignToValue on this axis.
				x = (int)axis.ValueToCoord(title.m_dAlignToValue, true);
				alignHorizontal = Alignment.Center;
			}

			// Adding 0.5 before the int cast rounds a non-negative y to the nearest pixel, e.g.
			// 12.6 becomes 13.
			PointFloat pnLoc = new PointFloat(x, (int)(y + 0.5f));
			// When CP is set, TBD supplies the location and rewrites both alignments, replacing
			// the values computed above.
			if (title.CP)
			{
				//Override alignment.
				pnLoc = TBD(title, ref alignVertical, ref alignHorizontal);
			}

			Arction.RenderingDefinitions.BatchTextDrawItem di = new Arction.RenderingDefinitions.BatchTextDrawItem(
				title,					//Assosiated object.
				title,
				title.m_strTitleText,	//Text.
				pnLoc,					//Location.
				title.m_font,		//Font.
				title.m_color,		//Text color.
				alignHorizontal,	//Align.
				alignVertical,
				title.m_dAngle,		//Angle.
				ref title.ICB			//out dimention.
			);

			//Highlight?
			if (title == m_viewXY.FS.Item && title.m_mouseHighlight != MouseOverHighlight.None)
				di.m_color = JWC(title);

			//Title shadow / drop shadow?
			di.m_rectFTextMeasured = (RectangleF)BG.Invoke(title.m_strTitleText, title.m_font);
			// Shadow items go into list ahead of the title item, so the title follows its shadow.
			list.AddRange(title.m_shadow.HFD(di));

			//Add also the title actually.
			list.Add(di);

			return di;
		}

		/// <summary>
		/// Draws every polygon series bound to the given X axis for one pass. The default
		/// eBehindAxis value selects series with m_bBehind set, and any other value selects those
		/// without it. Each drawn series has its points recalculated and its fill and optional
		/// border drawn, wrapped in a shape built from its XJB areas. Its title then becomes a draw
		/// item that is queued in m_viewXY.PT or handed to the auto label locator.
		/// </summary>
		void LBD(AxisX axis, A.LB eBehindAxis, double dGraphOriginalXMin, double dGraphOriginalXMax, int iTileIndex, Rectangle rectClipArea)
		{
			// PT is cleared only on the default-value pass, and this happens even when there are
			// no polygon series.
			if (eBehindAxis == default(A.LB))
				//Clear polygon series points.
				m_viewXY.PT.Clear();
			// A null series list counts as empty.
			int iPolygonSeriesCount = m_viewXY.m_listPolygonSeries == null ? 0 : m_viewXY.m_listPolygonSeries.Count;
			if (iPolygonSeriesCount < 1)
				return;

			//Clip to graph area.
			GN.YB(rectClipArea);

			// Working copy of the rectangle. It is reset to rectClipArea for each drawn series
			// before any segment narrowing.
			Rectangle rectClipAreaTmp = new Rectangle(rectClipArea.Location, rectClipArea.Size);

			YAxesLayout yLayout = YAxesLayout.Layered;

			if (m_viewXY.m_axisLayout != null)
				yLayout = m_viewXY.m_axisLayout.m_YAxesLayout;

			for (int iPolygonSeries = 0; iPolygonSeries < iPolygonSeriesCount; iPolygonSeries++)
			{
				PolygonSeries sc = m_viewXY.m_listPolygonSeries[iPolygonSeries];
				// Is axes assigned?							
				if (sc.m_iAssignXAxisIndex >= 0 && sc.m_iAssignYAxisIndex >= 0)
				{
					//Align to axis scale if needed.

					if (!sc.PAE(m_viewXY))
						sc.YEC(m_viewXY);

					// Is axes assigned correctly?							
					if (!m_viewXY.RND(sc))
						throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.HM.C(29915), false);

					// Both axis checks throw ChartException rather than skipping the series.
					if (!m_viewXY.SND(sc))
						throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.HM.C(30047), false);

					//If X or y axis link are not valid should skip...
					if (sc.DP != null && sc.EP != null)
					{
						// Each series is drawn on exactly one of the two passes, chosen by
						// m_bBehind.
						if (eBehindAxis == default(A.LB))
						{
							if (sc.m_bBehind == false)
								continue;
						}
						else
						{
							if (sc.m_bBehind == true)
								continue;
						}

						if (sc.m_bVisible == false)
						{
							//Remove from auto label locator.
							m_viewXY.m_autoLabelLocator.MJD(sc.m_title);
						}
						else
						{
							bool bSkipSeries = false;
							// TAE may set bSkipSeries. A skipped series, or one bound to another X
							// axis, draws nothing and leaves its title in the locator untouched.
							sc.TAE(ref bSkipSeries);

							if (sc.DP == axis && bSkipSeries == false)
							{
								Arction.WinForms.Charting.Axes.AxisY axisY = sc.EP;
								rectClipAreaTmp = rectClipArea;

								float y;
								float height;
								axisY.GetGraphSegmentTopAndHeight(out y, out height);

								// m_bLimitYToStackSegment narrows the rectangle to the Y axis
								// segment only in Stacked or Segmented layouts, intersected with
								// the graph area. E.g. area (0, 0, 800, 600) with segment top 200
								// and height 150 gives (0, 200, 800, 150).
								if (sc.m_bLimitYToStackSegment == true)
								{
									if (yLayout == YAxesLayout.Stacked || yLayout == YAxesLayout.Segmented)
									{
										rectClipAreaTmp = new Rectangle(rectClipArea.Left, (int)y, rectClipArea.Width, (int)height);
										rectClipAreaTmp.Intersect(rectClipArea);
									}
								}

								//Clip to graph area.
								GN.YB(rectClipAreaTmp);

								//Recalculate series target points into view?
								sc.GHC(y, height, dGraphOriginalXMin, dGraphOriginalXMax, 0, m_viewXY.AU);
								// NO is set after GHC. KHC then returns the tile index used to
								// pick the QJB box for title placement below.
								sc.NO = true;

								int iTileIndexUsedForCaching = sc.KHC(); //Also recalculate coordinates of various cached clip shapes.

								if (sc.SJB == true)
								{
									if (sc.XJB != null)
									{
										//If there is X axis clip, apply it.
										A.CL cbx = MBD(sc, dGraphOriginalXMin, dGraphOriginalXMax, y, height);
										// With XJB areas, the MBD shape is combined with cbFull, a
										// rectangle over (0, 0, au, at), through the KB, IB, MB,
										// LB sequence. NB after the fill and border closes it, and
										// both ends use the same XJB test so they stay paired.
										A.CL cbFull = GN.VB(new RectangleF(0, 0, au, at), 0d, System.Drawing.Color.White, System.Drawing.Color.White, 0d);
										//Set clip.
										GN.KB();
										GN.IB(cbFull);
										GN.MB(cbx);
										GN.LB();
									}

									// Fill and border are drawn only when UJB has points. The
									// border uses m_lineStyle and is drawn only if
									// m_bBorderVisible is set.
									if (sc.UJB != null && sc.UJB.Length > 0)
									{
										//Polygon series fill color...
										A.CL os = new A.CL(A.CL.BL.L);
										os.Q(sc.UJB);
										os.J = new SolidBrush(sc.m_fill.m_color);
										GN.HB(os, true);

										//Polygon series line...
										if (sc.m_bBorderVisible == true)
										{
											A.CL hs = GN.SB(sc.UJB, false, sc.m_lineStyle, true);
											GN.HB(hs, true);
											hs.Dispose();
										}

										os.Dispose();

									}

									if (sc.XJB != null)
										GN.NB();//Restore clip rect.

									//Title.
									if (sc.m_title.m_bVisible == true)
									{
										bool bUseAutoPlacement = sc.m_title.m_bAutoPlacement && m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement;
										PolygonSeriesTitle title = sc.m_title;
										Alignment vertAlignment = Alignment.Center;
										Alignment horizAlignment = Alignment.Center;
										PointFloat anchor = new PointFloat(0, 0);

										// inside is true for an Outer border. Edge-aligned
										// positions then move inward by the border width.
										bool inside = (title.m_border.m_style == BorderType.Outer);
										float borderWidth = title.m_border.m_fWidth;

										float x = 0, y1 = 0;
										// Left, Right, Top and Bottom take the matching edge of
										// this tile's QJB box and keep Center alignment. Center
										// uses the box midpoint and CenterOfGravity uses TJB. E.g.
										// box Left 100, Width 60 with a 2-pixel Outer border: Left
										// gives 102, Right 158, Center 130.
										if (sc.m_title.m_enumHorizAlign == PolygonTitleAlignmentHorizontal.Left)
										{
											x = sc.QJB[iTileIndexUsedForCaching].Left;
											if (inside)
												x += borderWidth;
										}
										else if (sc.m_title.m_enumHorizAlign == PolygonTitleAlignmentHorizontal.Right)
										{
											x = sc.QJB[iTileIndexUsedForCaching].Left + sc.QJB[iTileIndexUsedForCaching].Width;
											if (inside)
												x -= borderWidth;
										}
										else if (sc.m_title.m_enumHorizAlign == PolygonTitleAlignmentHorizontal.Center)
										{
											x = sc.QJB[iTileIndexUsedForCaching].Left + sc.QJB[iTileIndexUsedForCaching].Width / 2f;
											horizAlignment = Alignment.Center;
										}
										else if (sc.m_title.m_enumHorizAlign == PolygonTitleAlignmentHorizontal.CenterOfGravity)
										{
											x = sc.TJB.X;
											horizAlignment = Alignment.Center;
										}

										if (sc.m_title.m_enumVertAlign == PolygonTitleAlignmentVertical.Top)
										{
											y1 = sc.QJB[iTileIndexUsedForCaching].Top;
											if (inside)
												y1 += borderWidth;
										}
										else if (sc.m_title.m_enumVertAlign == PolygonTitleAlignmentVertical.Bottom)
										{
											y1 = sc.QJB[iTileIndexUsedForCaching].Top + sc.QJB[iTileIndexUsedForCaching].Height;
											if (inside)
												y1 -= borderWidth;
										}
										else if (sc.m_title.m_enumVertAlign == PolygonTitleAlignmentVertical.Center)
										{
											y1 = sc.QJB[iTileIndexUsedForCaching].Top + sc.QJB[iTileIndexUsedForCaching].Height / 2f;
											vertAlignment = Alignment.Center;
										}
										else if (sc.m_title.m_enumVertAlign == PolygonTitleAlignmentVertical.CenterOfGravity)
										{
											y1 = sc.TJB.Y;
											vertAlignment = Alignment.Center;
										}

										// The offset is added after alignment and applies to every
										// alignment choice.
										x += title.m_offset.m_iX;
										y1 += title.m_offset.m_iY;
										anchor = new PointFloat(x, y1);

										System.Drawing.Font font = title.m_font;
										// ICB is measured with the unscaled font only when empty,
										// before TBD runs. It is measured again with the scaled
										// font right after.
										if (title.ICB == (RectangleF)Rectangle.Empty)
											title.ICB = (RectangleF)BG.Invoke(title.m_strTitleText, font);

										if (title.CP)
										{
											//Override alignment ands anchor.
											anchor = TBD(title, ref vertAlignment, ref horizAlignment);
										}

										//Default scale is 0.9f
										System.Drawing.Font fontOutline = new Font(font.FontFamily, font.Size * 0.9f, font.Style);
										// The scaled font is kept in KCB because NBD draws the
										// shadow copies with it.
										title.KCB = fontOutline;
										title.ICB = (RectangleF)BG.Invoke(title.m_strTitleText, fontOutline);

										Arction.RenderingDefinitions.BatchTextDrawItem di = new Arction.RenderingDefinitions.BatchTextDrawItem(
											sc,					//Assosiated object.
											title,
											title.m_strTitleText,	//Text.
											anchor,//Location.
											fontOutline,		//Font.
											title.m_color,		//Text color.
											horizAlignment,	//Align.
											vertAlignment,
											title.m_dAngle,		//Angle.
											ref title.ICB			//out dimention.
										);

										di.m_rectFTextMeasured = (RectangleF)BG.Invoke(title.m_strTitleText, fontOutline);

										// m_rectDraw is the measured box centered on the point LQC
										// returns, truncated to integers. NBD passes it to WBD as
										// the background rectangle.
										PointFloat pntCenter = LQC(di, BG);
										RectangleF rect = new RectangleF(
											pntCenter.X - title.ICB.Width * 0.5f,
											pntCenter.Y - title.ICB.Height * 0.5f,
											title.ICB.Width,
											title.ICB.Height);
										title.m_rectDraw = new Rectangle((int)rect.Left, (int)rect.Top, (int)rect.Width, (int)rect.Height);

										// Auto placement is bypassed whenever CP is set, so a
										// title with an explicit location always goes straight to
										// PT.
										if (bUseAutoPlacement && title.CP == false)
											m_viewXY.m_autoLabelLocator.HID(new A.DG(di));
										else
											m_viewXY.PT.Add(di);
									}
									else
									{
										//Remove from auto label locator.
										m_viewXY.m_autoLabelLocator.MJD(sc.m_title);
									}
								}
								else
								{
									//Remove from auto label locator.
									m_viewXY.m_autoLabelLocator.MJD(sc.m_title);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds a clip shape from a series' XJB areas. Each area that reaches into the visible
		/// range becomes two points: its smaller and larger pixel coordinate, spanning one pixel
		/// beyond ZT on the other axis. Returns null when there are no areas or no DP or EP axis.
		/// When every area is out of range, it returns a shape with no points.
		/// </summary>
		A.CL MBD(Arction.WinForms.Charting.SeriesXY.SeriesBaseXY sb, double dGraphOriginalXMin, double dGraphOriginalXMax, float segmentTop, float segmentHeight)
		{
			ClipArea[] ca = sb.XJB;
			if (ca == null) return null;
			if (sb.DP == null || sb.EP == null) return null;
			int iClipCount = ca.Length;
			if (iClipCount == 0)
				return null;
			//We have an array of top/bottom points. All of them form clip rect.
			double y1NonBehind = sb.EP.m_dMinimum;
			double y2NonBehind = sb.EP.m_dMaximum;

			A.CL clip = new A.CL(A.CL.BL.K);

			double[] li = new double[iClipCount * 2];
			double[] ll = new double[iClipCount * 2];
			int inx = 0;
			int inl = 0;


			//Build array of cropped intervals.
			double c, d;
			//Expand renering rect to accommodate for clipping.
			float xlen1 = m_viewXY.ZT.Top - 1;
			// Despite their names, xlen1 and xlen2 are vertical extents used by X areas, and ylen1
			// and ylen2 are horizontal extents used by Y areas.
			float xlen2 = m_viewXY.ZT.Bottom + 1;
			float ylen1 = m_viewXY.ZT.Left - 1;
			float ylen2 = m_viewXY.ZT.Right + 1;

			for (int i = 0; i < iClipCount; i++)
			{
				c = ca[i].Begin;
				d = ca[i].End;
				ClipDirection iDirEnum = ca[i].ClipDirection;

				if (iDirEnum == ClipDirection.X)
				{
					// An area is dropped only when both ends lie outside on the same side; one
					// that straddles or contains the range is kept whole. E.g. with range 0..10,
					// (-5, -1) is dropped while (-5, 3) and (-5, 20) are kept.
					if (c < dGraphOriginalXMin & d < dGraphOriginalXMin)
						continue;
					if (c > dGraphOriginalXMax & d > dGraphOriginalXMax)
						continue;
					li[inx++] = c;
					li[inx++] = d;
				}
				else if (iDirEnum == ClipDirection.Y)
				{
					if (c < y1NonBehind & d < y1NonBehind)
						continue;
					if (c > y2NonBehind & d > y2NonBehind)
						continue;
					ll[inl++] = c;
					ll[inl++] = d;

				}
			}

			float[] dd = null;
			float[] aa = null;
			// inx and inl are both even, so this is exactly one slot per kept end value.
			PointF[] pfs = new PointF[(inx + inl) / 2 * 2];
			int iArr = 0;

			if (inx > 0)
			{
				// Trimming li to the kept values means YMD receives only those.
				if (inx != iClipCount * 2)
					Array.Resize<double>(ref li, inx);

				dd = sb.DP.YMD(li, dGraphOriginalXMin, dGraphOriginalXMax);

				float fTop, fBtm;
				for (int i = 0; i < inx; i += 2)
				{
					// Each converted pair is ordered because the converted Begin may exceed End.
					// E.g. coordinates 300 and 120 give points (120, top - 1) and (300, bottom +
					// 1).
					if (dd[i] < dd[i + 1])
					{
						fTop = dd[i];
						fBtm = dd[i + 1];
					}
					else
					{
						fTop = dd[i + 1];
						fBtm = dd[i];
					}
					pfs[iArr].X = fTop;
					pfs[iArr++].Y = xlen1;
					pfs[iArr].X = fBtm;
					pfs[iArr++].Y = xlen2;
				}
			}

			if (inl > 0)
			{
				if (inl != iClipCount * 2)
					Array.Resize<double>(ref ll, inl);

				// Y values are converted against the given segment top and height rather than ZT.
				aa = sb.EP.AND(ll, segmentTop, segmentHeight, false);

				float fTop, fBtm;
				for (int i = 0; i < inl; i += 2)
				{
					if (aa[i] < aa[i + 1])
					{
						fTop = aa[i];
						fBtm = aa[i + 1];
					}
					else
					{
						fTop = aa[i + 1];
						fBtm = aa[i];
					}
					pfs[iArr].X = ylen1;
					pfs[iArr++].Y = fTop;
					pfs[iArr].X = ylen2;
					pfs[iArr++].Y = fBtm;
				}
			}

			clip.A = new List<PointF>(pfs);
			clip.J = new SolidBrush(System.Drawing.Color.White);
			return clip;
		}

		/// <summary>
		/// Draws one queued polygon series title. WBD draws the background and border from
		/// m_rectDraw, then the shadow copies and the title item go to GN.WB in one batch, copies
		/// first. di.m_objectRelated must be a PolygonSeries whose title went through LBD, which
		/// set KCB and m_rectDraw.
		/// </summary>
		void NBD(Rectangle rectArea, Arction.RenderingDefinitions.BatchTextDrawItem di)
		{
			// Capacity 9 covers the largest case: eight halo copies plus the title.
			List<Arction.RenderingDefinitions.BatchTextDrawItem> bl = new List<Arction.RenderingDefinitions.BatchTextDrawItem>(9);
			PolygonSeries ps = di.m_objectRelated as PolygonSeries;
			PointFloat p = di.m_pnLocation;
			PolygonSeriesTitle t = ps.m_title;
			Alignment vert = di.m_enumVerticalAlign;
			Alignment horiz = di.m_enumHorizontalAlign;

			RectangleF rcfPos = (RectangleF)t.m_rectDraw;
			float fX = p.X, fY = p.Y;
			Font font = t.KCB;
			WBD(rcfPos, new PointFloat(0.5f, 0.5f), t.m_fill, false, (RectangleF)rectArea, t.m_dAngle, t.m_border.m_style,
							t.m_border.m_fWidth, t.m_border.m_color1, t.m_border.m_color2);

			//Drop shadow.
			if (t.m_shadow.m_style == TextShadowStyle.DropShadow)
			{
				// Drop shadow is one copy in the shadow color, shifted by the shadow offset. The
				// CP branch rebuilds it from p, which holds the same values as fX and fY here.
				PointFloat pnLocation = new PointFloat(fX + t.m_shadow.m_offset.m_iX, fY + t.m_shadow.m_offset.m_iY);
				if (t.CP)
				{
					//Must use this offset.
					pnLocation = new PointFloat(p.X + t.m_shadow.m_offset.m_iX, p.Y + t.m_shadow.m_offset.m_iY);
				}

				RectangleF recFL = (RectangleF)Rectangle.Empty;
				Arction.RenderingDefinitions.BatchTextDrawItem drawItem = new Arction.RenderingDefinitions.BatchTextDrawItem(
					ps,					//Assosiated object.
					t,
					t.m_strTitleText,	//Text.
					pnLocation,//Location.
					font,		//Font.
					t.m_shadow.m_color,		//Text color.
					horiz,	//Align.
					vert,
					t.m_dAngle,		//Angle.
					ref recFL			//out dimention.
				);

				drawItem.m_rectFTextMeasured = (RectangleF)BG.Invoke(t.m_strTitleText, font);
				bl.Add(drawItem);
			}
			else if (t.m_shadow.m_style == TextShadowStyle.HighContrast)
			{
				RectangleF recFL = new RectangleF();

				if (t.CP)
				{
					//Must re-assign.
					fX = p.X;
					fY = p.Y;
				}

				//Draw 8 times around...
				int[] x = new int[] { 1, 1, 1, 0, -1, -1, -1, 0 };
				int[] y = new int[] { -1, 0, 1, 1, 1, 0, -1, -1 };

				for (int i = 0; i < 8; i++)
				{
					PointFloat pnLocation = new PointFloat(fX + x[i], fY + y[i]);
					Arction.RenderingDefinitions.BatchTextDrawItem drawItem = new Arction.RenderingDefinitions.BatchTextDrawItem(
						ps,					//Assosiated object.
						t,
						t.m_strTitleText,	//Text.
						pnLocation,//Location.
						font,		//Font.
						t.m_shadow.m_contrastColor,		//Text color.
						horiz,	//Align.
						vert,
						t.m_dAngle,		//Angle.
						ref recFL			//out dimention.
					);

					drawItem.m_rectFTextMeasured = (RectangleF)BG.Invoke(t.m_strTitleText, font);
					bl.Add(drawItem);
				}
			}

			// The title goes last, after all shadow copies in the batch.
			bl.Add(di);
			GN.WB(bl);
			// Emptying ICB makes the next LBD pass measure it again with the unscaled font before
			// TBD.
			t.ICB = (RectangleF)Rectangle.Empty;
		}

		/// <summary>
		/// Draws the line collections bound to the given X axis whose m_bBehind equals bBehind.
		/// Tile 0 uses the prebuilt shape in YGB and tile 1 the one in ZGB, after RZD has been
		/// called for that tile. Any other tile index draws no shape.
		/// </summary>
		void OBD(AxisX axis, double dGraphOriginalXMin, double dGraphOriginalXMax, int iTileIndex, RectangleF rectClipArea, bool bBehind, bool bAfter)
		{
			// A null list counts as empty, and the method returns before GN.YB is called.
			int iLineCollectionCount = m_viewXY.m_listLineCollections == null ? 0 : m_viewXY.m_listLineCollections.Count;
			if (iLineCollectionCount < 1)
				return;

			//Clip to graph area.
			GN.YB(rectClipArea);

			bool skipSeries = false;

			RectangleF rectFLocal = new RectangleF(rectClipArea.Location, rectClipArea.Size);

			YAxesLayout yLayout = YAxesLayout.Layered;

			if (m_viewXY.m_axisLayout != null)
				yLayout = m_viewXY.m_axisLayout.m_YAxesLayout;

			for (int iLineCollection = 0; iLineCollection < iLineCollectionCount; iLineCollection++)
			{
				Arction.WinForms.Charting.SeriesXY.LineCollection lc = m_viewXY.m_listLineCollections[iLineCollection];
				//Prepare.
				if (lc != null)
					lc.YEC(m_viewXY);
				// The axis index checks throw for any collection in this pass, even hidden ones,
				// because they run before the m_bVisible test.
				if (lc.m_bBehind == bBehind)
				{
					// Is axes assigned correctly?							
					if (!m_viewXY.RND(lc))
						throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.HM.C(24270), false);

					if (!m_viewXY.SND(lc))
						throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.HM.C(24404), false);

					if (lc.m_bVisible == true && lc.m_iAssignXAxisIndex >= 0 && lc.m_iAssignYAxisIndex >= 0)
					{
						// YEC is called again when DP or EP is still null after the first call.
						if (lc.DP == null || lc.EP == null)
							lc.YEC(m_viewXY);

						if (lc.DP == axis && skipSeries == false)
						{

							Arction.WinForms.Charting.Axes.AxisY axisY = lc.EP;
							if (axisY != null)
							{
								rectFLocal = rectClipArea;

								float y;
								float height;
								axisY.GetGraphSegmentTopAndHeight(out y, out height);

								if (lc.m_bLimitYToStackSegment == true)
								{
									if (yLayout == YAxesLayout.Stacked || yLayout == YAxesLayout.Segmented)
									{
										rectFLocal = new RectangleF(rectClipArea.Left, y, rectClipArea.Width, height);
										rectFLocal.Intersect(rectClipArea);
									}
								}

								//Clip to graph area.
								GN.YB(rectFLocal);

								//Highlight?
								if (lc.IsHighlighted() == true)
								{
									// Blink highlight calls QEC for this tile and increments ar
									// once per blinking collection.
									if (lc.m_mouseHighlight == MouseOverHighlight.Blink)
									{
										lc.QEC(iTileIndex, false);
										ar++;
									}
								}

								if (iTileIndex == 0)
									lc.RZD(dGraphOriginalXMin, dGraphOriginalXMax, 0);
								else if (iTileIndex == 1)
									lc.RZD(dGraphOriginalXMin, dGraphOriginalXMax, 1);

								//Skip polyline body drawing if not visible at all?
								bool bDrawPolyLineBody = true;
								// With valid statistics, a collection whose visible data box lies
								// wholly outside the X range or the Y axis range is not drawn.
								// E.g. with X range 0..100, VisibleXMin 120 skips it, but
								// VisibleXMin -10 with VisibleXMax 5 still draws.
								if (lc.m_stat.StatDataValid == true)
								{
									if (lc.m_stat.VisibleXMax < dGraphOriginalXMin || lc.m_stat.VisibleXMin > dGraphOriginalXMax
										|| lc.m_stat.VisibleYMax < axisY.m_dMinimum || lc.m_stat.VisibleYMin > axisY.m_dMaximum)
									{
										bDrawPolyLineBody = false;
									}
								}

								if (bDrawPolyLineBody == true)
								{
									A.CL factoryCurve = null;

									if (iTileIndex == 0 && lc.YGB != null)
									{
										//This is first ("original") line collection tier.
										factoryCurve = lc.YGB;
									}
									else if (iTileIndex == 1 && lc.ZGB != null)
									{
										//This is second line collection tier.
										factoryCurve = lc.ZGB;
									}

									if (factoryCurve != null)
									{
										// The XJB clip uses MB and LB before the draw and NB after
										// it, without the cbFull step that LBD adds.
										if (lc.XJB != null)
										{
											lc.EP.GetGraphSegmentTopAndHeight(out y, out height);
											//Set clip from the ClipSegments.
											A.CL clip = MBD(lc, dGraphOriginalXMin, dGraphOriginalXMax, y, height);
											GN.MB(clip);
											GN.LB();
										}

										GN.HB(factoryCurve, true);

										if (lc.XJB != null)
											GN.NB();
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns null for a null or empty point array. Otherwise it builds an A.CL.BL.L shape
		/// from the points QBD keeps, with a solid brush of fill.m_color.
		/// </summary>
		A.CL PBD(PointFloat[] pnta, Fill fill)
		{
			if (pnta == null || pnta.Length < 1)
				return null;

			A.CL cl = new A.CL(A.CL.BL.L);

			PointFloat[] pnta2 = QBD(pnta);

			cl.Q(pnta2);
			cl.J = new SolidBrush(fill.m_color);


			return cl;
		}

		/// <summary>
		/// Thins a polyline against the rectangle from (m_iMarginLeft, m_iMarginTop) to (au -
		/// m_iMarginRight, at - m_iMarginBottom). Inside points are kept. In a run of consecutive
		/// points outside the same side, the first and last are kept and those between are dropped.
		/// </summary>
		PointFloat[] QBD(PointFloat[] pnta)
		{
			int endIndex = pnta.Length - 1;
			PointFloat v = pnta[endIndex];

			List<PointFloat> pnl = new List<PointFloat>(endIndex + 1);
			int clipped = 0;

			//Clip the Stuff.
			int marginLeft = m_viewXY.m_iMarginLeft;
			int marginTop = m_viewXY.m_iMarginTop;
			int marginRight = au - m_viewXY.m_iMarginRight;
			int marginBottom = at - m_viewXY.m_iMarginBottom;

			bool bDirSolved = true;

			//Forward run.
			for (int i = 0; i < endIndex; i++)
			{
				// The loop stops before endIndex, so the point at endIndex is read only as a
				// neighbour and never appended as p.
				bool noClipSpan = false;
				PointFloat p = pnta[i];
				int k = i + 1;
				PointFloat nextP = pnta[k];


				// Sides are tested in the order left, top, right, bottom, so a point past two
				// sides is handled by the first that matches.
				if (p.X < marginLeft)
				{
					noClipSpan = false;
					// k advances over following points outside the same side, stopping at
					// endIndex. If it moved, k is stepped back below so it marks the run's last
					// point.
					while (nextP.X < marginLeft && k < endIndex)
					{
						nextP = pnta[++k];
						noClipSpan = true;
					}
					// bDirSolved is cleared after the first point, so this tail trim runs only
					// when the first point is outside. It walks endIndex back over the tail run on
					// the same side, adds 3 and caps the result at the last index. E.g. 10 points
					// with 7, 8 and 9 left of the margin: endIndex ends at 5 and becomes 8.
					if (bDirSolved)
					{
						bool lastSpan = false;
						while (v.X < marginLeft && 0 < endIndex)
						{
							v = pnta[endIndex--];
							lastSpan = true;
						}
						if (lastSpan)
							endIndex += 3;
						if (pnta.Length <= endIndex)
							endIndex = pnta.Length - 1;
						bDirSolved = false;
					}
				}
				else if (p.Y < marginTop)
				{
					noClipSpan = false;
					while (nextP.Y < marginTop && k < endIndex)
					{
						nextP = pnta[++k];
						noClipSpan = true;
					}
					if (bDirSolved)
					{
						bool lastSpan = false;
						while (v.Y < marginTop && 0 < endIndex)
						{
							v = pnta[endIndex--];
							lastSpan = true;
						}
						if (lastSpan)
							endIndex += 3;
						if (pnta.Length <= endIndex)
							endIndex = pnta.Length - 1;
						bDirSolved = false;
					}
				}
				else if (marginRight < p.X)
				{
					noClipSpan = false;
					while (marginRight < nextP.X && k < endIndex)
					{
						nextP = pnta[++k];
						noClipSpan = true;
					}
					if (bDirSolved)
					{
						bool lastSpan = false;
						while (marginRight < v.X && 0 < endIndex)
						{
							v = pnta[endIndex--];
							lastSpan = true;
						}
						if (lastSpan)
							endIndex += 3;
						if (pnta.Length <= endIndex)
							endIndex = pnta.Length - 1;
						bDirSolved = false;
					}
				}
				else if (marginBottom < p.Y)
				{
					noClipSpan = false;
					while (marginBottom < nextP.Y && k < endIndex)
					{
						nextP = pnta[++k];
						noClipSpan = true;
					}
					if (bDirSolved)
					{
						bool lastSpan = false;
						while (marginBottom < v.Y && 0 < endIndex)
						{
							v = pnta[endIndex--];
							lastSpan = true;
						}
						if (lastSpan)
							endIndex += 3;
						if (pnta.Length <= endIndex)
							endIndex = pnta.Length - 1;
						bDirSolved = false;
					}
				}
				else
				{
					if (clipped == 0 || (0 < clipped && (pnl[clipped - 1].X != p.X
						|| pnl[clipped - 1].Y != p.Y)))
					{
						pnl.Add(p);
					}
					bDirSolved = false;
					continue;
				}

				if (noClipSpan)
					nextP = pnta[--k];

				if (i == k)
					continue;

				if (clipped == 0 ||
					(0 < clipped && (pnl[clipped - 1].X != p.X
					|| pnl[clipped - 1].Y != p.Y)))
				{
					pnl.Add(p);
				}

				if (0 < clipped
					&& (pnl[clipped - 1].X != pnta[k].X || pnl[clipped - 1].Y != pnta[k].Y))
				{
					pnl.Add(pnta[k]);
				}
				// Setting i to k - 1 makes the loop resume at k, the run's last point, which is
				// then processed again. E.g. with points 1, 2 and 3 left of the margin and 4
				// inside: point 1 is added, i resumes at 3, point 3 is added and point 2 is
				// dropped.
				i = k - 1;
			}

			return pnl.ToArray();
		}
	}
}
