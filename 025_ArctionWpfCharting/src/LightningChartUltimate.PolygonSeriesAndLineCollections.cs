/*
 * Turns polygon series, line collections and X-axis titles into GL drawing calls and batched text
 * items for the XY view. m_createPolygonSeriesGrid fills and outlines each polygon series inside
 * its clip region, then builds a title item and queues it in m_viewXY.m_listPolygonsTitlesGDI or
 * hands it to the auto label locator. m_functionCallsDrawPolygonSeriesTitle later draws one queued
 * title with its background, border and shadow copies. m_drawGrid2D_Elements draws prepared line
 * collection figures per draw pass. m_createClipAreaPath turns ClipArea value ranges into
 * screen-space bands, and m_createFilledShape thins out points lying beyond the margin-bounded
 * field before triangulated filling. Title state is shared between the queue and draw steps
 * through title.XDB, title.ATB and title.m_rectDraw.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Controls;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.Views.ViewXY;
using Font = System.Drawing.Font;
using PointF = System.Drawing.PointF;
using Rectangle = System.Drawing.Rectangle;
using RectangleF = System.Drawing.RectangleF;

namespace Arction.Wpf.Charting
{
	public sealed partial class LightningChart: ContentControl, System.Windows.IWeakEventListener, IChartNode, IDisposable
	{
		/// <summary>
		/// Builds the text item for one X-axis title and appends any shadow items and then the item
		/// itself to textDrawingList. The anchor's Y comes from f_y, shifted by the title's
		/// distance from the axis. Its X comes from the view margins, the centre between them, or
		/// an axis value. The returned item is the one also added last to the list.
		/// </summary>
		private Arction.RenderingDefinitions.BatchTextDrawItem m_createXAxisTitleDrawItem(Arction.Wpf.Charting.Axes.AxisX axis, AxisXTitle title, float f_y, ref System.Collections.Generic.List<RenderingDefinitions.BatchTextDrawItem> textDrawingList, bool bShadowOnly = false)
		{
			//Get vertical position
			float sy;
			int xRnd;

			RenderingDefinitions.Alignment a_vertical;
			// Bottom places the anchor below f_y and Top above it, each one pixel beyond
			// m_iDistanceFromAxis; for example f_y 300 with distance 5 gives 306 for Bottom and
			// 294 for Top, while Center keeps 300.
			if (title.m_enumVertAlign == XAxisTitleAlignmentVertical.Bottom)
			{
				//Bottom
				sy = f_y + title.m_iDistanceFromAxis + 1;
				a_vertical = RenderingDefinitions.Alignment.Far;
				// The conditional yields false whenever bShadowOnly is false, so the outer border
				// width shifts the anchor only for shadow-only calls; Bottom 306 with an outer
				// border of width 2 becomes 308.
				if (bShadowOnly ? (title.m_border != null && title.m_border.m_style == BorderType.Outer) : false)
				{
					//Take outer border width in consideration.
					sy += title.m_border.m_fWidth;
				}
			}
			else if (title.m_enumVertAlign == XAxisTitleAlignmentVertical.Center)
			{
				//Center
				sy = (float)f_y;
				a_vertical = RenderingDefinitions.Alignment.Center;
			}
			else
			{
				//Top
				sy = f_y - title.m_iDistanceFromAxis - 1;
				a_vertical = RenderingDefinitions.Alignment.Near;
				if (bShadowOnly ? (title.m_border != null && title.m_border.m_style == BorderType.Outer) : false)
				{
					//Take outer border width in consideration.
					sy -= title.m_border.m_fWidth;
				}
			}
			//Get horizontal position
			RenderingDefinitions.Alignment a_horizontal;
			if (title.m_enumHorizAlign == XAxisTitleAlignmentHorizontal.Left)
			{
				//Left
				xRnd = m_viewXY.m_iMarginLeft + 1;
				a_horizontal = Alignment.Far;
				if (bShadowOnly ? (title.m_border != null && title.m_border.m_style == BorderType.Outer) : false)
				{
					//Take outer border width in consideration.
					xRnd += (int)title.m_border.m_fWidth;
				}
			}
			else if (title.m_enumHorizAlign == XAxisTitleAlignmentHorizontal.Center)
			{
				//Center
				xRnd = ((int)(m_viewXY.m_iMarginLeft + (float)KS - m_viewXY.m_iMarginRight) / 2);
				a_horizontal = RenderingDefinitions.Alignment.Center;
			}
			else if (title.m_enumHorizAlign == XAxisTitleAlignmentHorizontal.Right)
			{
				//Right
				xRnd = KS - m_viewXY.m_iMarginRight - 1;
				a_horizontal = RenderingDefinitions.Alignment.Near;
				if (bShadowOnly ? (title.m_border != null && title.m_border.m_style == BorderType.Outer) : false)
				{
					//Take outer border width in consideration.
					xRnd -= (int)title.m_border.m_fWidth;
				}
			}
			else
			{
				//X alignment to Y axis
				xRnd = (int)axis.ValueToCoord(title.m_dAlignToValue, true);
				a_horizontal = RenderingDefinitions.Alignment.Center;
			}

			// Adding 0.5 before the int cast rounds non-negative sy to the nearest pixel, for
			// example 306.6 becomes 307.
			RenderingDefinitions.PointFloat location = new PointFloat(xRnd, (int)(sy + 0.5f));

			// With LB set, PKD replaces the computed location and may also rewrite both alignments
			// through the ref parameters, so the margin-based position above is discarded.
			if (title.LB)
			{
				//uses relative coordinates
				location = PKD(title, ref a_vertical, ref a_horizontal);
			}


			RenderingDefinitions.BatchTextDrawItem batchItem = new RenderingDefinitions.BatchTextDrawItem(title, title, title.m_strTitleText,
				location, title.m_font.m_fontWinforms,
				title.m_color, a_horizontal, a_vertical, title.m_dAngle, ref title.XDB);

			// The highlight colour is used only while this title is the item in m_viewXY.RUB and
			// its highlight mode is not Off.
			if (title == m_viewXY.RUB.Item && title.m_mouseHighlight != MouseOverHighlight.Off)
			{
				//Highlight
				batchItem.m_color = FFD(title);
			}
			//Measure
			batchItem.m_rectFTextMeasured = (RectangleF)TV.Invoke(title.m_strTitleText, title.m_font.m_fontWinforms);


			// Shadow items go into the list before the title item, so the batch draws them first
			// and the title text ends up above its shadow.
			textDrawingList.AddRange(title.m_shadow.FXD(batchItem));
			textDrawingList.Add(batchItem);

			return batchItem;
		}

		/// <summary>
		/// Draws the polygon series for one pipeline region. UnderGraph handles series with
		/// m_bBehind set, and OverGraph handles the rest, so each series is drawn in only one of
		/// the two calls. Only series whose MB axis is f_xAxis are drawn. Titles are not drawn
		/// here; they are measured and queued for m_functionCallsDrawPolygonSeriesTitle or the auto
		/// label locator.
		/// </summary>
		private void m_createPolygonSeriesGrid(Arction.Wpf.Charting.Axes.AxisX f_xAxis,
			PipeLineRegion f_pipeLineRegion, double f_newMinX, double f_newMaxX,
			int xRight, Rectangle targetArea)
		{
			// The title list is cleared only in the UnderGraph call, so titles queued by an
			// OverGraph call in the same frame survive only when UnderGraph runs first.
			if (f_pipeLineRegion == PipeLineRegion.UnderGraph)
			{
				//Clear polygon titles.
				m_viewXY.m_listPolygonsTitlesGDI.Clear();
			}

			//Check that we have polygon series.
			int iPolygonSeriesCount = m_viewXY.m_listPolygonSeries != null ? m_viewXY.m_listPolygonSeries.Count : 0;
			// Returning before SetClip leaves the current clip untouched when there are no polygon
			// series.
			if (iPolygonSeriesCount < 1)
			{
				//Has no polygon series.
				return;
			}

			//Update clipping region.
			//- clipping must be changed when new axis is rendered
			QAB.SetClip((RectangleF)targetArea);

			//Rectangle used for drawing.
			Rectangle defaultClipping = new Rectangle(targetArea.Location, targetArea.Size);

			//Render all polygon series
			//- iterate all axes and render series assigned to them.
			YAxesLayout axesLayout = YAxesLayout.Layered;
			// Without an axis layout the Y axes are treated as Layered, which never narrows the
			// clip to a segment.
			if (m_viewXY.m_axisLayout != null)
			{
				axesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;
			}
			for (int i = 0; i < iPolygonSeriesCount; i++)
			{
				Arction.Wpf.Charting.SeriesXY.PolygonSeries series = m_viewXY.m_listPolygonSeries[i];

				// A series with a negative axis index is skipped silently. A non-negative index
				// that DNE or ENE rejects raises a ChartException instead.
				if (series.m_iAssignXAxisIndex >= 0 && series.m_iAssignYAxisIndex >= 0)
				{
					if (!series.GTD(m_viewXY))
					{
						//Prepare series for drawing
						series.TDC(m_viewXY);
					}

					if (!m_viewXY.DNE(series))
					{
						throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, "The series has invalid X axis index: " + series.m_iAssignXAxisIndex, false);
					}
					if (!m_viewXY.ENE(series))
					{
						throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, "The series has invalid Y axis index: " + series.m_iAssignYAxisIndex, false);
					}

					if (series.MB != null && series.NB != null)
					{
						// Each series is handled in exactly one region: behind series in
						// UnderGraph and the others in OverGraph.
						if (f_pipeLineRegion == PipeLineRegion.UnderGraph)
						{
							if (!series.m_bBehind)
							{
								//Over series are rendered in OverGraph step.
								continue;
							}
						}
						else
						{
							//OverGraph
							if (series.m_bBehind)
							{
								//Behind series are rendered in UnderGraph step.
								continue;
							}
						}

						// Hidden series still report their title to the auto label locator through
						// YJE so a stale label is not kept.
						if (!series.m_bVisible)
						{
							//Hidden - check autolabel locator
							m_viewXY.m_autoLabelLocator.YJE(series.m_title);
							continue;
						}
						bool nonAlignedAxes = false;
						series.ITD(ref nonAlignedAxes);
						// ITD can report nonAlignedAxes; such series and series on another X axis
						// are left out of this call.
						if (series.MB == f_xAxis && nonAlignedAxes == false)
						{
							Arction.Wpf.Charting.Axes.AxisY axisCurrentY = series.NB;

							//Clip with series segment size and position
							targetArea = defaultClipping;
							float top, height;
							axisCurrentY.GetGraphSegmentTopAndHeight(out top, out height);
							if (series.m_bLimitYToStackSegment)
							{
								// Only Stacked and Segmented layouts narrow the clip; for example
								// a default of (50, 20, 700, 400) and a segment with top 220 and
								// height 250 gives (50, 220, 700, 250), which the intersect cuts
								// to height 200 so it ends at 420.
								if (axesLayout == YAxesLayout.Stacked || axesLayout == YAxesLayout.Segmented)
								{
									targetArea = new Rectangle(defaultClipping.Left, (int)top, defaultClipping.Width, (int)height);
									targetArea.Intersect(defaultClipping);
								}
							}
							QAB.SetClip((RectangleF)targetArea);

							//Prepare for rendering.
							series.DGC(top, height, f_newMinX, f_newMaxX, 0, (RectangleF)m_viewXY.XCC);
							series.K = true;
							// The returned count is later used as the index into JRB to pick the
							// bounds the title is aligned to.
							int iActualDrawCount = series.MGC();

							// When LRB is false nothing is drawn and the title is only passed to
							// YJE, as done for hidden series.
							if (series.LRB)
							{
								//Rendering with GL code

								//Update area clips
								if (series.ZKB != null)
								{
									//Get clip path
									GLFigure path = m_createClipAreaPath(series, f_newMinX, f_newMaxX, top, height);
									GLFigure gclip2 = QAB.CreateRectangle(new RectangleF(0.0f, 0.0f, KS, JS), 0.0, System.Drawing.Color.White, System.Drawing.Color.White, 0.0);
									QAB.ResetClip();
									QAB.SetClipPath(gclip2);
									QAB.AddClipPath(path);
									QAB.ApplyClip();
								}

								// The fill is drawn from the NRB triangle positions, and the
								// optional border reuses the same positions as a line path; both
								// figures are disposed right after drawing.
								if (series.NRB != null && 0 < series.NRB.Length)
								{
									//Draw filled area
									GLFigure fill = new GLFigure(GLFigure.GLPrimitive.Triangles);
									fill.SetPositions(series.NRB);
									fill.Brush = new System.Drawing.SolidBrush(series.m_fill.m_color);
									QAB.DrawPath(fill, true);

									if (series.m_bBorderVisible)
									{
										//Draw border line
										GLFigure linepolyline = QAB.DrawLines(series.NRB.ToWpf(), false, series.m_lineStyle, true);
										QAB.DrawPath(linepolyline, true);
										linepolyline.Dispose();
									}
									fill.Dispose();
								}

								//Remove clipping
								if (series.ZKB != null)
								{
									QAB.ResetClip();
								}

								//Draw title
								//- this uses delayed rendering and positions 
								if (series.m_title.m_bVisible)
								{
									// Auto placement needs both the title's own flag and the
									// locator's flag; it is also skipped below for titles using
									// relative coordinates (LB).
									bool titleAutoPlaceEnabled = series.m_title.m_bAutoPlacement && m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement;

									Titles.PolygonSeriesTitle title = series.m_title;

									//Positioning
									RenderingDefinitions.Alignment yAlign = Alignment.Center, xAlign = Alignment.Center;
									RenderingDefinitions.PointFloat location = new PointFloat(0.0f, 0.0f);
									// An outer border moves an edge-aligned anchor inward by the
									// border width; the Center and CenterOfGravity cases ignore
									// it.
									bool bOuterBorder = title.m_border.m_style == BorderType.Outer;
									float borderWidth = title.m_border.m_fWidth;
									float x = 0.0f, y = 0.0f;
									// X is taken from the JRB bounds of the drawn polygon; with
									// Left 100 and Width 200 it is 100 for Left, 300 for Right and
									// 200 for Center, and an outer border of width 2 turns Left
									// into 102 and Right into 298. CenterOfGravity uses MRB.X.
									// Before PKD runs, xAlign is Center in every case.
									if (title.m_enumHorizAlign == PolygonTitleAlignmentHorizontal.Left)
									{
										x = series.JRB[iActualDrawCount].Left;
										if (bOuterBorder)
										{
											x += borderWidth;
										}
									}
									else if (title.m_enumHorizAlign == PolygonTitleAlignmentHorizontal.Right)
									{
										x = series.JRB[iActualDrawCount].Left + series.JRB[iActualDrawCount].Width;
										if (bOuterBorder)
										{
											x -= borderWidth;
										}
									}
									else if (title.m_enumHorizAlign == PolygonTitleAlignmentHorizontal.Center)
									{
										x = series.JRB[iActualDrawCount].Left + series.JRB[iActualDrawCount].Width / 2.0f;
										xAlign = Alignment.Center;
									}
									else if (title.m_enumHorizAlign == PolygonTitleAlignmentHorizontal.CenterOfGravity)
									{
										x = series.MRB.X;
										xAlign = Alignment.Center;
									}

									// Y follows the same rules as X, using Top and Height of the
									// same JRB entry, or MRB.Y for CenterOfGravity.
									if (title.m_enumVertAlign == PolygonTitleAlignmentVertical.Top)
									{
										y = series.JRB[iActualDrawCount].Top;
										if (bOuterBorder)
										{
											y += borderWidth;
										}
									}
									else if (title.m_enumVertAlign == PolygonTitleAlignmentVertical.Bottom)
									{
										y = series.JRB[iActualDrawCount].Top + series.JRB[iActualDrawCount].Height;
										if (bOuterBorder)
										{
											y -= borderWidth;
										}
									}
									else if (title.m_enumVertAlign == PolygonTitleAlignmentVertical.Center)
									{
										y = series.JRB[iActualDrawCount].Top + series.JRB[iActualDrawCount].Height / 2.0f;
										yAlign = Alignment.Center;
									}
									else if (title.m_enumVertAlign == PolygonTitleAlignmentVertical.CenterOfGravity)
									{
										y = series.MRB.Y;
										yAlign = Alignment.Center;
									}

									// The title offset is added after alignment, so it shifts the
									// anchor in every alignment mode.
									x += title.m_offset.m_iX;
									y += title.m_offset.m_iY;
									location = new RenderingDefinitions.PointFloat(x, y);

									//Resize font for visible title
									Font originalfont = title.m_font.m_fontWinforms;
									// XDB is measured with the original font only when empty. It
									// is measured again below with the reduced font, so after this
									// block it always holds the reduced-font size.
									if (title.XDB == Rectangle.Empty)
									{
										//Measure
										title.XDB = (RectangleF)TV.Invoke(title.m_strTitleText, originalfont);
									}

									//Create temporary text draw item.
									if (title.LB)
									{
										//uses relative coordinates
										location = PKD(title, ref yAlign, ref xAlign);
									}
									// The title is drawn at 90% of its font size, for example 10
									// pt becomes 9 pt. ATB keeps this font for the later draw
									// step.
									Font newFont = new System.Drawing.Font(originalfont.FontFamily, originalfont.Size * 0.9f, originalfont.Style);
									title.ATB = newFont;
									//Measure
									title.XDB = (RectangleF)TV.Invoke(title.m_strTitleText, newFont);
									RenderingDefinitions.BatchTextDrawItem titleItem = new RenderingDefinitions.BatchTextDrawItem(series, title, title.m_strTitleText,
										location, newFont,
										title.m_color, xAlign, yAlign, title.m_dAngle, ref title.XDB);
									//Measure
									titleItem.m_rectFTextMeasured = (RectangleF)TV.Invoke(title.m_strTitleText, newFont);

									//Take rotation into account and get rotated top-left position
									PointFloat rotationTopLeft = JZC(titleItem, TV);

									//Create rectangle by axis aligned calculation (conside rotation)
									RectangleF measuredRectangle = new RectangleF(
										rotationTopLeft.X - title.XDB.Width / 2, rotationTopLeft.Y - title.XDB.Height / 2,
										title.XDB.Width, title.XDB.Height);
									// The point from JZC is used as the rectangle's centre: with
									// (200, 150) and XDB 80 by 20 the draw rectangle is (160, 140,
									// 80, 20). m_rectDraw truncates each value to int and later
									// serves as the background box.
									title.m_rectDraw = new Rectangle((int)measuredRectangle.Left, (int)measuredRectangle.Top, (int)measuredRectangle.Width, (int)measuredRectangle.Height);

									//Check autolabel locator
									if (titleAutoPlaceEnabled && title.LB == false)
									{
										// Items handed to the locator are not added to
										// m_listPolygonsTitlesGDI here.
										m_viewXY.m_autoLabelLocator.TIE(new TitleToIntervalUnion(titleItem));
									}
									else
									{
										//No autolabel.
										m_viewXY.m_listPolygonsTitlesGDI.Add(titleItem);
									}
								}
								else
								{
									//Not in use, check autolabel locator
									m_viewXY.m_autoLabelLocator.YJE(series.m_title);
								}
							}
							else
							{
								//Not rendered, check autolabel locator
								m_viewXY.m_autoLabelLocator.YJE(series.m_title);
							}
						}
					}
				}
			}
		}


		/// <summary>
		/// Builds a LineLoops figure from the series' ClipArea ranges. Each kept X range becomes a
		/// vertical band across the full plot height, and each kept Y range becomes a horizontal
		/// band across the full plot width. Each band is stored as two corner points. Null is
		/// returned when there are no clip areas, when either axis is unresolved, or when the array
		/// is empty.
		/// </summary>
		private GLFigure m_createClipAreaPath(Arction.Wpf.Charting.SeriesXY.SeriesBaseXY series, double f_XAxisMin, double f_XAxisMax, float f_yTop, float f_height)
		{
			//Get the clip areas of the series
			ClipArea[] clips = series.ZKB;
			if (clips == null)
			{
				return null;
			}
			if (series.MB == null || series.NB == null)
			{
				return null;
			}

			int clipCount = clips.Length;
			if (clipCount == 0)
			{
				return null;
			}
			GLFigure path = new GLFigure(GLFigure.GLPrimitive.LineLoops);

			double minY = series.NB.m_dMinimum;
			double maxY = series.NB.m_dMaximum;

			// The buffers have room for two values per clip, the most that can be kept; they are
			// trimmed to the used length before conversion.
			double[] clipsX = new double[clipCount * 2];
			double[] clipsY = new double[clipCount * 2];

			//filter clips
			int clipsXCount = 0;
			int clipsYCount = 0;
			double start, end;
			// The plot rectangle WCC is widened by one pixel on every side so the bands fully
			// cover its edges.
			float top = m_viewXY.WCC.Top - 1;
			float bottom = m_viewXY.WCC.Bottom + 1;
			float left = m_viewXY.WCC.Left - 1;
			float right = m_viewXY.WCC.Right + 1;
			ClipDirection clipDirection;
			for (int n = 0; n < clipCount; n++)
			{
				start = clips[n].Begin;
				end = clips[n].End;
				clipDirection = clips[n].ClipDirection;

				// A range is dropped only when both ends lie on the same side outside the axis
				// range; with an X range of 0 to 10, (12, 15) is dropped while (-2, 3) is kept.
				// ClipArea entries whose direction is neither X nor Y are ignored.
				if (clipDirection == ClipDirection.X)
				{
					//Clip 1 and clip 2 are lower than X axis minimum
					if (start < f_XAxisMin && end < f_XAxisMin)
						continue;
					//Clip 1 and clip 2 are higher than X axis maximum
					if (start > f_XAxisMax && end > f_XAxisMax)
						continue;
					clipsX[clipsXCount++] = start;
					clipsX[clipsXCount++] = end;
				}
				else if (clipDirection == ClipDirection.Y)
				{
					if (start < minY && end < minY) //Clip 1 and clip 2 are lower than Minimum
						continue;
					if (start > maxY && end > maxY) //Clip 1 and clip 2 are higher than Maximum
						continue;
					clipsY[clipsYCount++] = start; //Clip1
					clipsY[clipsYCount++] = end; //Clip2
				}

			}
			float[] screenpoint1 = null;
			float[] screenpoint2 = null;
			// Both counts are always even, so points gets one entry per kept value, two per band.
			int count = ((clipsXCount + clipsYCount) / 2) * 2;
			PointF[] points = new PointF[count];
			int index = 0;
			if (clipsXCount > 0)
			{
				// Trimming means LPC converts only the filled values.
				if (clipsXCount != clipCount * 2)
					Array.Resize(ref clipsX, clipsXCount);

				// X
				screenpoint1 = series.MB.LPC(clipsX, f_XAxisMin, f_XAxisMax);
				for (int n = 0; n < clipsXCount; n += 2)
				{
					float a, b;
					// The converted pair is ordered so the smaller coordinate comes first; a
					// reversed axis yielding (300, 120) gives a = 120 and b = 300.
					if (screenpoint1[n] < screenpoint1[n + 1])
					{
						a = screenpoint1[n];
						b = screenpoint1[n + 1];
					}
					else
					{
						a = screenpoint1[n + 1];
						b = screenpoint1[n];
					}
					// An X band is stored as its top-left corner (a, top) followed by its
					// bottom-right corner (b, bottom).
					points[index].X = a;
					points[index++].Y = top;
					points[index].X = b;
					points[index++].Y = bottom;
				}
			}
			if (clipsYCount > 0)
			{
				if (clipsYCount != clipCount * 2)
					Array.Resize(ref clipsY, clipsYCount);

				//Y
				screenpoint2 = series.NB.MPC(clipsY, f_yTop, f_height, false);
				for (int n = 0; n < clipsYCount; n += 2)
				{
					float c, d;
					if (screenpoint2[n] < screenpoint2[n + 1])
					{
						c = screenpoint2[n];
						d = screenpoint2[n + 1];
					}
					else
					{
						c = screenpoint2[n + 1];
						d = screenpoint2[n];
					}
					points[index].X = left;
					points[index++].Y = c;
					points[index].X = right;
					points[index++].Y = d;
				}
			}

			path.Positions2D = new List<PointF>(points);
			path.Brush = new System.Drawing.SolidBrush(System.Drawing.Color.White);

			return path;
		}


		

		private void m_functionCallsDrawPolygonSeriesTitle(System.Drawing.Rectangle f_clipping, RenderingDefinitions.BatchTextDrawItem itm)
		{
			// Capacity 9 fits the largest case: eight contrast copies plus the title item.
			System.Collections.Generic.List<RenderingDefinitions.BatchTextDrawItem> batchTextList = new System.Collections.Generic.List<RenderingDefinitions.BatchTextDrawItem>(9);

			//Does the series relate to a polygon series?
			Arction.Wpf.Charting.SeriesXY.PolygonSeries polygonSeries = itm.m_objectRelated as Arction.Wpf.Charting.SeriesXY.PolygonSeries;

			//Get location and convert to RenderingDefinitions.
			RenderingDefinitions.PointFloat loc = itm.m_pnLocation;

			// itm must carry a PolygonSeries as its related object, as items built by
			// m_createPolygonSeriesGrid do; otherwise polygonSeries is null and this line throws a
			// NullReferenceException.
			Titles.PolygonSeriesTitle title = polygonSeries.m_title;

			RenderingDefinitions.Alignment align_h = itm.m_enumHorizontalAlign;
			RenderingDefinitions.Alignment align_v = itm.m_enumVerticalAlign;
			// The background box is the rectangle stored in m_rectDraw when the item was queued,
			// and the text uses the reduced font stored in ATB.
			RectangleF textSize = (RectangleF)title.m_rectDraw;
			float x = loc.X;
			float y = loc.Y;
			Font transformedFont = title.ATB;
			Fill fill = title.m_fill;
			//Draw background and border
			SKD(textSize, new PointFloat(0.5f, 0.5f), fill, false, (RectangleF)f_clipping, title.m_dAngle, title.m_border.m_style, title.m_border.m_fWidth, title.m_border.m_color1, title.m_border.m_color2);

			// DropShadow adds a single copy in the shadow colour, moved by the shadow offset from
			// the title's anchor.
			if (title.m_shadow.m_style == TextShadowStyle.DropShadow)
			{

				RenderingDefinitions.PointFloat pShadow = new RenderingDefinitions.PointFloat(x + title.m_shadow.m_offset.m_iX, y + title.m_shadow.m_offset.m_iY);
				if (title.LB)
				{
					//uses relative coordinates
					pShadow = new PointFloat(loc.X + title.m_shadow.m_offset.m_iX, loc.Y + title.m_shadow.m_offset.m_iY);
				}
				RectangleF nzee = Rectangle.Empty;
				RenderingDefinitions.BatchTextDrawItem batchItemShadowM = new RenderingDefinitions.BatchTextDrawItem(polygonSeries, title, title.m_strTitleText,
					pShadow, transformedFont,
					title.m_shadow.m_color, align_h, align_v, title.m_dAngle, ref nzee);
				//Measure
				batchItemShadowM.m_rectFTextMeasured = (RectangleF)TV.Invoke(title.m_strTitleText, transformedFont);
				batchTextList.Add(batchItemShadowM);
			}
			else if (title.m_shadow.m_style == TextShadowStyle.HighContrast)
			{

				RectangleF textMeasuredRectF = new RectangleF();
				if (title.LB)
				{
					//uses relative coordinates
					x = loc.X;
					y = loc.Y;
				}
				// HighContrast adds eight copies in the contrast colour at the eight positions one
				// pixel around the anchor, including diagonals.
				int[] contrastTextOffsetsX = new int[8] { 1, 1, 1, 0, -1, -1, -1, 0 };
				int[] contrastTextOffsetsY = new int[8] { -1, 0, 1, 1, 1, 0, -1, -1 };
				//Create 8 shadow elements.
				for (int iContrastOffset = 0; iContrastOffset < 8; iContrastOffset++)
				{
					RenderingDefinitions.PointFloat pContrast = new RenderingDefinitions.PointFloat(x + contrastTextOffsetsX[iContrastOffset], y + contrastTextOffsetsY[iContrastOffset]);
					RenderingDefinitions.BatchTextDrawItem batchItemContrast = new RenderingDefinitions.BatchTextDrawItem(polygonSeries, title, title.m_strTitleText,
						pContrast, transformedFont,
						title.m_shadow.m_contrastColor, align_h, align_v,
						title.m_dAngle, ref textMeasuredRectF);
					//Measure
					batchItemContrast.m_rectFTextMeasured = (RectangleF)TV.Invoke(title.m_strTitleText, transformedFont);
					batchTextList.Add(batchItemContrast);
				}
			}

			// The title item is added last so the batch draws it above all shadow copies.
			batchTextList.Add(itm);

			// After drawing, XDB is reset to empty so the next queue step measures it afresh.
			QAB.DrawBatchListText(batchTextList);

			//Reset
			title.XDB = Rectangle.Empty;
		}
		/// <summary>
		/// Draws the line collections whose m_bBehind equals f_bBehind for one draw pass. Only
		/// collections on f_xAxis are drawn. Pass 0 uses each collection's SQB figure and pass 1
		/// its TQB figure. Any other pass value prepares and draws nothing.
		/// </summary>
		private void m_drawGrid2D_Elements(Arction.Wpf.Charting.Axes.AxisX f_xAxis,
			double f_XAxisMin, double f_XAxisMax, int iDrawPass,
			System.Drawing.RectangleF targetArea,
			bool f_bBehind, bool bDrawBitmap_DrawLine)
		{
			//Check that we have line collections.
			int iSeriesCount = m_viewXY.m_listLineCollections != null ? m_viewXY.m_listLineCollections.Count : 0;
			if (iSeriesCount < 1)
			{
				//Has no line collections.
				return;
			}

			QAB.SetClip(targetArea);

			bool drawInPolyCoords = false;

			//Rectangle used for drawing.
			RectangleF defaultClipping = new RectangleF(targetArea.Location, targetArea.Size);

			//Render all line collections
			//- iterate all axes and render series assigned to them.
			YAxesLayout axesLayout = YAxesLayout.Layered;
			if (m_viewXY.m_axisLayout != null)
			{
				axesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;
			}
			for (int i = 0; i < iSeriesCount; i++)
			{
				LineCollection collection = m_viewXY.m_listLineCollections[i];
				if (collection.F == null || collection.H == null)
				{
					collection.TDC(m_viewXY);
				}

				// Axis validation also runs only for collections matching f_bBehind; the others
				// are skipped without checks.
				if (collection.m_bBehind == f_bBehind)
				{
					if (!m_viewXY.DNE(collection))
					{
						throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, "The series has invalid X axis index: " + collection.m_iAssignXAxisIndex, false);
					}
					if (!m_viewXY.ENE(collection))
					{
						throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, "The series has invalid Y axis index: " + collection.m_iAssignYAxisIndex, false);
					}

					// Hidden collections and those with a negative axis index are skipped without
					// an exception.
					if (collection.m_bVisible
						&& collection.m_iAssignXAxisIndex >= 0
						&& collection.m_iAssignYAxisIndex >= 0)
					{
						if (collection.MB == null || collection.NB == null)
						{
							//Get axel data
							collection.TDC(m_viewXY);
						}
						if (collection.MB == f_xAxis && drawInPolyCoords == false)
						{
							Arction.Wpf.Charting.Axes.AxisY axisCurrentY = collection.NB;
							if (axisCurrentY != null)
							{
								//Clip with series segment size and position
								RectangleF secondClip = defaultClipping;
								float top, height;
								axisCurrentY.GetGraphSegmentTopAndHeight(out top, out height);
								if (collection.m_bLimitYToStackSegment)
								{
									// As for polygon series, only Stacked and Segmented layouts
									// clip the collection to its Y segment.
									if (axesLayout == YAxesLayout.Stacked || axesLayout == YAxesLayout.Segmented)
									{
										secondClip = new RectangleF(defaultClipping.Left, top, defaultClipping.Width, height);
										secondClip.Intersect(defaultClipping);
									}
								}
								QAB.SetClip(secondClip);

								//Series is in this axis and positionable.

								//If the series is blinking, update...
								if (collection.IsHighlighted() && collection.m_mouseHighlight == MouseOverHighlight.Blink)
								{
									// A blinking highlighted collection is updated for this pass,
									// and IS is incremented once per such collection.
									collection.GEC(iDrawPass);
									IS++;
								}

								//Prepare series for drawing
								if (iDrawPass == 0)
								{
									// VJC prepares the collection for the current pass using the
									// visible X range.
									collection.VJC(f_XAxisMin, f_XAxisMax, 0);
								}
								else if (iDrawPass == 1)
								{
									collection.VJC(f_XAxisMin, f_XAxisMax, 1);
								}

								//Check that the series is in a sensible state for rendering
								bool dontRender = false;
								// Culling happens only when statistics are valid; with an X range
								// of 0 to 10, a collection whose visible X spans 12 to 20 is
								// skipped. With invalid statistics the collection is always drawn.
								if (collection.m_stat.StatDataValid)
								{
									//Check that the series is visible for our rendering area
									if (collection.m_stat.VisibleXMax < f_XAxisMin ||
									   collection.m_stat.VisibleXMin > f_XAxisMax ||
									   collection.m_stat.VisibleYMax < axisCurrentY.m_dMinimum ||
									   collection.m_stat.VisibleYMin > axisCurrentY.m_dMaximum
									   )
									{
										//Series isn't in the rendering target area
										dontRender = true;
									}
								}

								//GL rendering
								if (!dontRender)
								{
									//Render
									GLFigure fig = null;
									// The figure is chosen by pass, and a null figure simply draws
									// nothing.
									if (iDrawPass == 0)
									{
										if (collection.SQB != null)
										{
											fig = collection.SQB;
										}
									}
									else if (iDrawPass == 1)
									{
										if (collection.TQB != null)
										{
											fig = collection.TQB;
										}
									}
									if (fig != null)
									{
										// Here the band path is added on top of the segment clip
										// already set, and EndClip removes it after drawing,
										// unlike the polygon path, which replaces the clip.
										if (collection.ZKB != null)
										{
											//Update area clips
											collection.NB.GetGraphSegmentTopAndHeight(out top, out height);
											GLFigure path = m_createClipAreaPath(collection, f_XAxisMin, f_XAxisMax, top, height);
											QAB.AddClipPath(path);
											QAB.ApplyClip();
										}

										QAB.DrawPath(fig, true);

										if (collection.ZKB != null)
										{
											QAB.EndClip();
										}
									}
								}

							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds a triangle figure with a solid brush in the fill colour after removing points
		/// beyond the plot field. Null or empty input returns null before any filtering.
		/// </summary>
		private GLFigure m_createFilledShape(RenderingDefinitions.PointFloat[] points, Fill f_fillCurrent)
		{
			if (points == null || points.Length < 1)
			{
				return null;
			}

			GLFigure shape = new GLFigure(GLFigure.GLPrimitive.Triangles);

			// Remove points outside rectangle area 
			RenderingDefinitions.PointFloat[] newpoints = m_removePointsOutsideGraph(points);

			// The filtered array may be shorter than the input, and is empty when only one point
			// was given.
			shape.SetPositions(newpoints);

			shape.Brush = new System.Drawing.SolidBrush(f_fillCurrent.m_color);

			return shape;
		}

		/// <summary>
		/// Thins a point list against the field bounded by the four view margins. Points inside are
		/// kept, with consecutive duplicates dropped. A run of consecutive points beyond the same
		/// side is cut down to its first and last points, so the edges into and out of the run
		/// remain. Input must hold at least one point.
		/// </summary>
		private RenderingDefinitions.PointFloat[] m_removePointsOutsideGraph(RenderingDefinitions.PointFloat[] points)
		{
			int lastIndex = points.Length - 1;
			RenderingDefinitions.PointFloat p_last = points[lastIndex];
			System.Collections.Generic.List<RenderingDefinitions.PointFloat> newPoints = new System.Collections.Generic.List<RenderingDefinitions.PointFloat>(lastIndex + 1);
			int newCount = 0;
			// Field bounds are in whole pixels: the left and top margins, and KS and JS minus the
			// right and bottom margins.
			int field_left = m_viewXY.m_iMarginLeft;
			int field_top = m_viewXY.m_iMarginTop;
			int field_right = KS - m_viewXY.m_iMarginRight;
			int field_down = JS - m_viewXY.m_iMarginBottom;
			bool firstValidPoint = true;
			// The loop stops before lastIndex, so the point at lastIndex is added only as the end
			// of an outside run; when every point is inside, the result holds all but the last
			// point.
			for (int i = 0; i < lastIndex; i++)
			{
				bool bValid = false;
				bool isOutSide = false;
				RenderingDefinitions.PointFloat p = points[i];
				int nextIndex = i + 1;
				RenderingDefinitions.PointFloat p_next = points[nextIndex];
				//Left
				if (p.X < field_left)
				{
					isOutSide = false;
					// Sides are tested in the order left, top, right, bottom, and only the first
					// matching side defines the run. With the left edge at 50 and X values 60, 40,
					// 30, 20, 70, the run starting at 40 ends at 20, and the result is 60, 40, 20,
					// 70.
					while (p_next.X < field_left && nextIndex < lastIndex)
					{
						nextIndex++;
						p_next = points[nextIndex];
						isOutSide = true;
					}
					// This happens only when the first point lies outside, because the first
					// iteration always clears firstValidPoint. lastIndex is then pulled back over
					// trailing points beyond the same side; with 10 points whose indices 6 to 9
					// are left of the field, lastIndex ends at 4, then 7 after the +3, so points 8
					// and 9 are never reached.
					if (firstValidPoint)
					{
						bool isChanged = false;
						while (p_last.X < field_left && 0 < lastIndex)
						{
							p_last = points[lastIndex--];
							isChanged = true;
						}
						if (isChanged == true)
							lastIndex += 3;
						if (points.Length <= lastIndex)
							lastIndex = points.Length - 1;
						firstValidPoint = false;
					}
				}
				//Top
				else if (p.Y < field_top)
				{
					isOutSide = false;
					while (p_next.Y < field_top && nextIndex < lastIndex)
					{
						nextIndex++;
						p_next = points[nextIndex];
						isOutSide = true;
					}
					if (firstValidPoint)
					{
						bool isChanged = false;
						while (p_last.Y < field_top && 0 < lastIndex)
						{
							p_last = points[lastIndex--];
							isChanged = true;
						}
						if (isChanged == true)
							lastIndex += 3;
						if (points.Length <= lastIndex)
							lastIndex = points.Length - 1;
						firstValidPoint = false;
					}
				}
				//Right
				else if (field_right < p.X)
				{
					isOutSide = false;
					while (field_right < p_next.X && nextIndex < lastIndex)
					{
						nextIndex++;
						p_next = points[nextIndex];
						isOutSide = true;
					}
					if (firstValidPoint)
					{
						bool isChanged = false;
						while (field_right < p_last.X && 0 < lastIndex)
						{
							p_last = points[lastIndex--];
							isChanged = true;
						}
						if (isChanged == true)
							lastIndex += 3;
						if (points.Length <= lastIndex)
							lastIndex = points.Length - 1;
						firstValidPoint = false;
					}
				}
				//Bottom
				else if (field_down < p.Y)
				{
					isOutSide = false;
					while (field_down < p_next.Y && nextIndex < lastIndex)
					{
						nextIndex++;
						p_next = points[nextIndex];
						isOutSide = true;
					}
					if (firstValidPoint)
					{
						bool isChanged = false;
						while (field_down < p_last.Y && 0 < lastIndex)
						{
							p_last = points[lastIndex--];
							isChanged = true;
						}
						if (isChanged == true)
							lastIndex += 3;
						if (points.Length <= lastIndex)
							lastIndex = points.Length - 1;
						firstValidPoint = false;
					}
				}
				else
				{
					// An inside point is skipped when it equals the last point added.
					bValid = newCount == 0 || (0 < newCount && (newPoints[newCount - 1].X != p.X || newPoints[newCount - 1].Y != p.Y));
					if (bValid)
					{
						newPoints.Add(p);
						newCount++;
					}
					firstValidPoint = false;
					continue;
				}

				if (isOutSide == true)
				{
					// The scan stopped on the first point not beyond that side; stepping back
					// makes nextIndex the run's last outside point.
					nextIndex--;
				}
				// When the run has no further points, nextIndex is still i + 1, so the next point
				// is added here as well and is skipped as a duplicate on the following iteration.
				if (i != nextIndex)
				{
					bValid = newCount == 0 || (0 < newCount && (newPoints[newCount - 1].X != p.X || newPoints[newCount - 1].Y != p.Y));
					if (bValid)
					{
						newPoints.Add(p);
						newCount++;
					}

					bValid = 0 < newCount && (newPoints[newCount - 1].X != points[nextIndex].X || newPoints[newCount - 1].Y != points[nextIndex].Y);
					if (bValid)
					{
						newPoints.Add(points[nextIndex]);
						newCount++;
					}
					// Resuming at nextIndex handles that point again, so the edge leaving the run
					// is kept while its duplicate is dropped.
					i = nextIndex - 1;
				}
			}
			return newPoints.ToArray();
		}
	}
}
