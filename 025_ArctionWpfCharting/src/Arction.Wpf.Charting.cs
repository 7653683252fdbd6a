/*
 * Draws the series titles of the XY view. PrepareTitlesAndDraw walks every Y axis and each series
 * bound to it, and works out each visible title's placement mode, anchor point and alignment. It
 * then either draws the title's fill and border at once and queues its text, or hands the title to
 * m_viewXY.m_autoLabelLocator for automatic placement. Queued texts go into one of three lists by
 * clipping need, and each list is drawn after the loop with its own clip rectangle, restoring the
 * previous clip each time. DrawYLabelStackingSeriesTitleDynamic separately draws a rotated, filled
 * and bordered rectangle, with an optional bitmap over it.
 */
using EnumMouseSolder = Arction.Wpf.Charting.MouseOverHighlight;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using A;
using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.EventMarkers;
using Arction.Wpf.Charting.Views.ViewXY;

#pragma warning disable 618    // Disable warning if obsolete members are used

namespace Arction.Wpf.Charting
{
	/// <summary>
	/// Chart control.
	/// </summary>
	public sealed partial class LightningChart : ContentControl, IWeakEventListener, IChartNode, A.A, IDisposable
	{
		/// <summary>
		/// Draws a rotated rectangle with fill and border through m_rd, and then, for bitmap fills,
		/// a textured rectangle over the same area. When rectLimitInsideMargins is true, each of
		/// the two passes saves the current clip, clips to m_viewXY.ClipAreaRect, and restores the
		/// saved clip afterwards, so callers see their clip unchanged.
		/// </summary>
		private void DrawYLabelStackingSeriesTitleDynamic(PointInt rectPosition, PointFloat rectRotationAnchor, SizeInt rectSize, EventMarkerFill rectFill, bool rectLimitInsideMargins, double rectAngle, BorderType border, float borderWidth, Color borderColor1, Color borderColor2)
		{
			// Returning here leaves the clip untouched, because nothing has been saved yet.
			if (m_rd == null)
				return; // Rendering engine not retrieved yet.

			// A Null fill with no border, or with a zero or negative border width, would draw
			// nothing visible, so the method skips all rendering work.
			if (rectFill.m_enumStyle == RectFillStyle.Null)
			{
				// Both conditions are checked only for Null fills; any other fill style still
				// draws even when there is no border.
				if (border == BorderType.None || borderWidth <= 0.0f)
					return;
			}

			// Setting clipping rectangles to prevent, for example, rotated bar being drawn outside view edges.
			RectangleF clipRect = Rectangle.Empty;
			// The clip is saved before it is replaced, and the same flag restores it after the
			// draw. Both uses must stay paired.
			if (rectLimitInsideMargins)
			{
				clipRect = m_rd.GetClipRect();
				m_rd.SetClipRect(m_viewXY.ClipAreaRect);
			}

			// The fill's colours and gradient are copied into locals so that the Null case can be
			// overridden below without changing the caller's fill object.
			Color rectColor = rectFill.m_color;
			Color rectGradientColor = rectFill.m_colorGradient;
			Direction rectGradientDirection = rectFill.m_enumGradientDirection;
			// For a Null fill, a transparent colour with no gradient leaves only the border
			// visible in DrawRotatedRectBordered.
			if (rectFill.m_enumStyle == RectFillStyle.Null)
			{
				rectColor = Color.Transparent;
				rectGradientDirection = Direction.None;
			}

			// Copies of the caller's structs are used for the draw, and the same values are reused
			// by the bitmap pass below.
			PointInt rectPosition1 = new PointInt(rectPosition.X, rectPosition.Y);
			SizeInt rectSize1 = new SizeInt(rectSize.Width, rectSize.Height);
			PointFloat rectRotationAnchor1 = new PointFloat(rectRotationAnchor.X, rectRotationAnchor.Y);
			// The int position and size are cast to the rendering library's float types; the
			// rotation anchor is passed through as a PointFloat.
			m_rd.DrawRotatedRectBordered(rectRotationAnchor1, (Arction.RenderingDefinitions.PointFloat)rectPosition1, (Arction.RenderingDefinitions.SizeFloat)rectSize1, rectColor, rectGradientColor, rectGradientDirection, rectAngle, border, borderWidth, borderColor1, borderColor2);

			// Restoring previous clip region.
			if (rectLimitInsideMargins)
				m_rd.SetClipRect(clipRect);


			// Draw bitmap using pattern fill.
			if (rectFill.m_enumStyle == RectFillStyle.Bitmap)
			{
				// Setting clipping rectangles to prevent bitmap being drawn outside view edges.
				RectangleF clipRect2 = Rectangle.Empty;
				// The bitmap pass repeats the save, clip and restore, separately from the
				// rectangle pass above.
				if (rectLimitInsideMargins)
				{
					clipRect2 = m_rd.GetClipRect();
					m_rd.SetClipRect(m_viewXY.ClipAreaRect);
				}

				// Create texture.
				if (rectFill.m_bitmapFill.m_iRenderingEngineID < 0 || m_rd.IsTextureDisposed(rectFill.m_bitmapFill.m_iRenderingEngineID))
					rectFill.m_bitmapFill.m_iRenderingEngineID = m_rd.CreateTexture(rectFill.m_bitmapFill.m_image, rectFill.m_bitmapFill.m_btImageAlpha, false);

				// Draw texture.
				PointFloat anchorPos1 = rectRotationAnchor1;
				// The texture pass uses the same position, size, anchor and angle as the bordered
				// rectangle, so it lands on the same rotated area.
				PointFloat position = new PointFloat(rectPosition1.X, rectPosition1.Y);
				SizeFloat size = new SizeFloat(rectSize1.Width, rectSize1.Height);
				// An inner border width is passed to the textured draw only for BorderType.Inner.
				// For Outer or None, 0 is passed.
				float borderWidth2 = 0.0f;
				if (border == BorderType.Inner)
					borderWidth2 = borderWidth;

				// The texture id is created lazily: a new texture is made only when the stored id
				// is negative or m_rd reports it disposed, and the id is then cached on the bitmap
				// fill for later calls.
				JU = m_rd.DrawRotatedTexturedRect(anchorPos1, position, size, rectFill.m_bitmapFill.m_iRenderingEngineID, rectFill.m_bitmapFill.m_enumLayout, rectFill.m_bitmapFill.m_iRepeatX, rectFill.m_bitmapFill.m_iRepeatY, rectFill.m_bitmapFill.m_imageTintColor, rectAngle, borderWidth2);

				// Restoring previous clip region.
				if (rectLimitInsideMargins)
					m_rd.SetClipRect(clipRect2);
			}
		}

		/// <summary>
		/// Builds and draws every series title of the XY view in one pass per frame. For each
		/// visible series it picks the title object by series type, decides the placement mode,
		/// computes an anchor and alignment for manual modes, measures the text, and then either
		/// draws fill and border now and queues the text, or registers an automatic title with
		/// m_viewXY.m_autoLabelLocator. Texts are drawn at the end, grouped by clipping list.
		/// </summary>
		private void PrepareTitlesAndDraw()
		{
			// Coords for alignment options.
			float xVertAbove, yHorizLeftRight; // Separately calculates x & y for the anchor rotation axis.
			// The alignment and draw point are declared outside the loops, so a series whose
			// branch does not set them keeps the values left by the previous series.
			Alignment alignment1 = Alignment.Center;
			Alignment alignmentHorizontal = Alignment.Center;
			PointFloat batchTextDrawPoint = new PointFloat(0.0f, 0.0f);

			#region Preparing Title Texts

			#region Declaring variables

			// Create batch textdraw items.
			List<BatchTextDrawItem> textsVisiblePtr;
			// Three queues separate texts by clipping: textsVis_01 is drawn unclipped,
			// textsVisWithClip_Yaxis2D is clipped to GraphAreaRect, and textsVisWithClip_Bottom2D
			// is clipped per title to its series' Y segment.
			List<BatchTextDrawItem> textsVis_01 = new List<BatchTextDrawItem>();
			List<BatchTextDrawItem> textsVisWithClip_Yaxis2D = new List<BatchTextDrawItem>();
			List<BatchTextDrawItem> textsVisWithClip_Bottom2D = new List<BatchTextDrawItem>();

			#endregion		// Declaring variables

			#region Initializing variables

			// textsVisiblePtr chooses which queue receives the next text. Polygon and band
			// branches never set it, but their texts are never queued anyway.
			textsVisiblePtr = textsVis_01;			// working list is begin with textsVis_01

			// Clear previously visible title items, only visible ones are added inside loop below.
			m_viewXY.m_visibleTitleItems.Clear();

			#endregion		// Initializing variables

			#region Prepare titles and draw 2D View

			// A null axis list is replaced by an empty one, so the loop simply does nothing.
			IList<Axes.AxisY> yAxes = m_viewXY.m_listYAxes;
			if (yAxes == null)
				yAxes = EmptyArray<AxisY>.Instance;

			// Y-axis
			foreach (Axes.AxisY yAxis in yAxes)
			{
				// The segment top and height of this Y axis are fetched once and shared by every
				// series of the axis, for vertical alignment and for stack-segment clipping.
				IList<SeriesBaseXY> seriesOfY = m_viewXY.GetSeriesOfAxisY(yAxis);
				float graphSegmentTop1;
				float height1;
				yAxis.GetGraphSegmentTopAndHeight(out graphSegmentTop1, out height1);

				// title1 stays null for series types not handled below, and those series are then
				// skipped by the check further down.
				foreach (SeriesBaseXY series1 in seriesOfY)
				{
					BorderedFilledTitle title1 = null;
					bool limitTitleInsideGraphMargins = true;

					if (series1.m_bVisible)
					{
						// Find in which segments series X and Y axes reside
						if (!series1.IsXAxisSegmentFound(m_viewXY))
							series1.FindXAxisSegment(m_viewXY);
						// An axis index that matches no segment stops the whole draw with a
						// ChartException, not just this series.
						if (!m_viewXY.IsXAxisSegmentFoundForYAxis(series1))
							throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, "Series X-axis index does not fit with one of the XAxesSegments found on Chart Canvases!", false);
						if (!m_viewXY.IsYAxisSegmentFoundForYAxis(series1))
							throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, "Series Y-axis index does not fit with one of the YAxesSegments found on Chart Canvases!", false);

						#region Some Titles

						// Series titles.
						bool bIsPartOfPolygonTitle = false;
						// Starts as NoAutoPlacement. Only the polygon branch keeps it that way
						// long enough to matter, and that branch overwrites it too.
						ChartTitleAutoPlacementMode enumAutoPlaceMode = ChartTitleAutoPlacementMode.NoAutoPlacement;
						// These five series types share a SeriesTitle in m_title and get the same
						// placement logic. The same type test is repeated later to reach the
						// title's automatic-title object.
						if (series1 is PointLineSeriesBase || series1 is BarSeries || series1 is StockSeries || series1 is IntensitySeriesBase || series1 is LineCollection)
						{
							SeriesTitle title0 = null;

							#region Get title0

							if (series1 is PointLineSeriesBase)
								title0 = (series1 as PointLineSeriesBase).m_title;
							else
							{
								if (series1 is BarSeries)
									title0 = (series1 as BarSeries).m_title;
								else
								{
									if (series1 is StockSeries)
										title0 = (series1 as StockSeries).m_title;
									else
									{
										if (series1 is IntensitySeriesBase)
											title0 = (series1 as IntensitySeriesBase).m_title;
										else
										{
											if (series1 is LineCollection)
												title0 = (series1 as LineCollection).m_title;
										}
									}
								}
							}

							#endregion

							// The queue is chosen by priority: a series limited to its stack
							// segment wins over the title's own margin limit; otherwise the text
							// is unclipped.
							if (series1.m_bLimitYToStackSegment)
								textsVisiblePtr = textsVisWithClip_Bottom2D;
							else if (title0.m_bLimitInsideGraphMargins)
								textsVisiblePtr = textsVisWithClip_Yaxis2D;
							else
								textsVisiblePtr = textsVis_01;

							// A hidden title is removed from the auto-placement locator, for the
							// two types that support it, before the series is skipped. Its text is
							// therefore not placed for it.
							if (!title0.m_bVisible)
							{
								if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
								{
									if (series1 is PointLineSeriesBase)
									{
										m_viewXY.m_autoLabelLocator.DeleteTitleX(series1 as PointLineSeriesBase);
									}
									else
									{
										if (series1 is LineCollection)
											m_viewXY.m_autoLabelLocator.DeleteTitleX(series1 as LineCollection);
									}
								}
								// The continue moves on to the next series on this axis.
								continue;
							}

							title1 = title0;

							limitTitleInsideGraphMargins = title0.m_bLimitInsideGraphMargins;
							// The mode is decided as follows. Override gives ManualCoordsOverride.
							// With the locator enabled, AutoPlacement gives
							// SavedCoordPositionOnRelativeData when the position is locked and
							// AutomaticAutoPlacement when it is not; otherwise
							// ManualCoordsRelative. With the locator disabled, the mode is always
							// ManualCoordsRelative.
							if (title0.m_bOverride)
								enumAutoPlaceMode = ChartTitleAutoPlacementMode.ManualCoordsOverride;
							else if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
							{
								if (title0.m_bAutoPlacement)
								{
									if (title0.m_bLockAutoPosition)
										enumAutoPlaceMode = ChartTitleAutoPlacementMode.SavedCoordPositionOnRelativeData;
									else
										enumAutoPlaceMode = ChartTitleAutoPlacementMode.AutomaticAutoPlacement;
								}
								else
									enumAutoPlaceMode = ChartTitleAutoPlacementMode.ManualCoordsRelative;
							}
							else
								enumAutoPlaceMode = ChartTitleAutoPlacementMode.ManualCoordsRelative;

							// Only ManualCoordsRelative gets an anchor computed from alignment
							// here. The override and saved modes compute theirs after the text is
							// measured.
							if (enumAutoPlaceMode == ChartTitleAutoPlacementMode.ManualCoordsRelative)
							{
								// Normal title positioning.
								bool bBorderIsOuter = title0.m_border.m_style == BorderType.Outer;
								float fBorderWidth = title0.m_border.m_fWidth;

								// Get whether series's point locations are limited to stack segment.
								limitTitleInsideGraphMargins = title0.m_bLimitInsideGraphMargins;

								#region Determine draw position

								// The anchor is reset each time, so alignment values that are not
								// handled start from 0.
								xVertAbove = 0.0f;
								yHorizLeftRight = 0.0f;

								// X Alignment - Horizontal Align is only supported
								if (title0.m_enumHorizAlign == AlignmentHorizontal.Left)
								{
									// The left anchor sits one pixel inside the left margin, moved
									// further right by the border width when the border is Outer,
									// so the border stays inside the graph.
									xVertAbove = m_viewXY.m_iMarginLeft + 1;
									if (bBorderIsOuter)
										xVertAbove += fBorderWidth;

									// A left-aligned title is anchored with Alignment.Far and a
									// right-aligned one with Near, so the text lies toward the
									// graph from its anchor.
									alignmentHorizontal = Alignment.Far;
								}
								else
								{
									if (title0.m_enumHorizAlign == AlignmentHorizontal.Center)
									{
										// The horizontal centre is the midpoint of the left margin
										// and KS minus the right margin. For example, margins of
										// 40 and 20 with KS = 840 give (40 + 840 - 20) / 2 = 430.
										xVertAbove = (m_viewXY.m_iMarginLeft + KS - m_viewXY.m_iMarginRight) / 2;
										alignmentHorizontal = Alignment.Center;
									}
									else                                  // Right Align
									{
										xVertAbove = KS - m_viewXY.m_iMarginRight - 1;
										if (bBorderIsOuter)
											xVertAbove -= fBorderWidth;

										alignmentHorizontal = Alignment.Near;
									}
								}

								// Y Alignment - Vertical align is only supported
								if (title0.m_enumVertAlign == AlignmentVertical.Top)
								{
									// The vertical position comes from this axis's segment, not
									// the whole graph, so stacked segments each get their own
									// title band.
									yHorizLeftRight = graphSegmentTop1;
									if (bBorderIsOuter)
										yHorizLeftRight += fBorderWidth;

									alignment1 = Alignment.Far;
								}
								else
								{
									// For example, a segment top of 50 and a height of 200 give a
									// centre of (50 + 50 + 200) / 2 = 150.
									if (title0.m_enumVertAlign == AlignmentVertical.Center)
									{
										// Exclude polygon series when calculating y.
										if (!(series1 is PolygonSeries) || title0.m_enumHorizAlign != AlignmentHorizontal.Center)
											yHorizLeftRight = (graphSegmentTop1 + graphSegmentTop1 + height1) / 2;

										alignment1 = Alignment.Center;
									}
									else //Bottom align
									{
										// A bottom-aligned title is anchored at the segment's
										// lower edge, which is top + height, moved up by the width
										// of an Outer border.
										yHorizLeftRight = graphSegmentTop1 + height1;
										if (bBorderIsOuter)
											yHorizLeftRight -= fBorderWidth;

										alignment1 = Alignment.Near;
									}
								}

								// Apply manual offset
								xVertAbove += title0.m_offset.m_iX;
								// The manual offset is added after alignment, so it shifts the
								// title relative to the aligned anchor.
								yHorizLeftRight += title0.m_offset.m_iY;
								batchTextDrawPoint = new PointFloat(xVertAbove, yHorizLeftRight);

								#endregion		// Determine draw position
							}
						}
						else
						{
							// Polygon titles get a placement mode but no anchor here, and
							// bIsPartOfPolygonTitle later keeps them from being drawn or queued in
							// this pass.
							if (series1 is PolygonSeries)
							{
								// Get title coords
								bIsPartOfPolygonTitle = true;
								enumAutoPlaceMode = ChartTitleAutoPlacementMode.NoAutoPlacement;
								// The hidden check comes after bIsPartOfPolygonTitle is set, but
								// continue skips the series, so that flag does not carry over.
								PolygonSeriesTitle title0 = (series1 as PolygonSeries).m_title;

								if (!title0.m_bVisible)
									continue;

								title1 = title0;

								if (title0.m_bOverride)
									enumAutoPlaceMode = ChartTitleAutoPlacementMode.ManualCoordsOverride;
								else if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
								{
									if (title0.m_bAutoPlacement)
									{
										if (title0.m_bLockAutoPosition)
											enumAutoPlaceMode = ChartTitleAutoPlacementMode.SavedCoordPositionOnRelativeData;
										else
											enumAutoPlaceMode = ChartTitleAutoPlacementMode.AutomaticAutoPlacement;
									}
									else
										enumAutoPlaceMode = ChartTitleAutoPlacementMode.ManualCoordsRelative;
								}
								else
									enumAutoPlaceMode = ChartTitleAutoPlacementMode.ManualCoordsRelative;
							}
							else
							{
								// Constant-line titles.
								if (series1 is ConstantLine)
								{
									// A constant line's title is anchored vertically at the pixel
									// coordinate of the line's value inside its axis segment,
									// rather than at a segment edge.
									ConstantLine line = series1 as ConstantLine;
									SeriesTitle title0 = line.m_title;

									if (!title0.m_bVisible)
										continue;

									// This uses the same three-way queue choice as the other
									// series titles.
									if (series1.m_bLimitYToStackSegment)
										textsVisiblePtr = textsVisWithClip_Bottom2D;
									else if (title0.m_bLimitInsideGraphMargins)
										textsVisiblePtr = textsVisWithClip_Yaxis2D;
									else
										textsVisiblePtr = textsVis_01;

									title1 = title0;

									limitTitleInsideGraphMargins = title0.m_bLimitInsideGraphMargins;
									if (title0.m_bOverride)
										enumAutoPlaceMode = ChartTitleAutoPlacementMode.ManualCoordsOverride;
									else if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
									{
										if (title0.m_bAutoPlacement)
										{
											if (title0.m_bLockAutoPosition)
												enumAutoPlaceMode = ChartTitleAutoPlacementMode.SavedCoordPositionOnRelativeData;
											else
												enumAutoPlaceMode = ChartTitleAutoPlacementMode.AutomaticAutoPlacement;
										}
										else
											enumAutoPlaceMode = ChartTitleAutoPlacementMode.ManualCoordsRelative;
									}
									else
										enumAutoPlaceMode = ChartTitleAutoPlacementMode.ManualCoordsRelative;

									if (enumAutoPlaceMode == ChartTitleAutoPlacementMode.ManualCoordsRelative)
									{
										#region Determine draw position

										// X Alignment - Horizontal Align is only supported
										xVertAbove = 0.0F;
										yHorizLeftRight = 0.0F;
										if (title0.m_enumHorizAlign == AlignmentHorizontal.Left)
										{
											xVertAbove = m_viewXY.m_iMarginLeft + 1;
											if (title0.m_border.m_style == BorderType.Outer)
												xVertAbove += title0.m_border.m_fWidth;

											alignmentHorizontal = Alignment.Far;
										}
										else
										{
											if (title0.m_enumHorizAlign == AlignmentHorizontal.Center)
											{
												xVertAbove = (m_viewXY.m_iMarginLeft + KS - m_viewXY.m_iMarginRight) / 2;
												alignmentHorizontal = Alignment.Center;
											}
											else                                  // Right Align
											{
												xVertAbove = KS - m_viewXY.m_iMarginRight - 1;
												if (title0.m_border.m_style == BorderType.Outer)
													xVertAbove -= title0.m_border.m_fWidth;

												alignmentHorizontal = Alignment.Near;
											}
										}

										// Y Alignment - Vertical align is only supported
										yHorizLeftRight = MathRoutines.RoundToInt(line.AssignedAxisY.ValueToCoordInSegment(line.m_dValue, graphSegmentTop1, height1));
										// Unlike series titles, Top maps to Near and Bottom to Far
										// here, with the Outer border width added for Top and
										// subtracted for Bottom.
										if (title0.m_enumVertAlign == AlignmentVertical.Top)
										{
											alignment1 = Alignment.Near;
											if (title0.m_border.m_style == BorderType.Outer)
												yHorizLeftRight += title0.m_border.m_fWidth;
										}
										else
										{
											if (title0.m_enumVertAlign == AlignmentVertical.Center)
											{
												alignment1 = Alignment.Center;
											}
											else //Bottom align
											{
												alignment1 = Alignment.Far;
												if (title0.m_border.m_style == BorderType.Outer)
													yHorizLeftRight -= title0.m_border.m_fWidth;
											}
										}

										// For a line limited to its stack segment, the title is
										// skipped when the line lies more than half a text height
										// outside the segment. For example, top 50, height 200 and
										// text height 16 keep y between 42 and 258.
										if (line.m_bLimitYToStackSegment)
										{
											// The text is measured here, earlier than for other
											// titles, because the skip test needs its height. The
											// cached size is then reused below.
											if (title1.m_font.m_fontWinforms == null)
												title1.m_font.PrepareFontWinforms();

											Font font = title1.m_font.m_fontWinforms;
											if (title1.m_rectTextSize == Rectangle.Empty)
												title1.m_rectTextSize = (RectangleF)TV(title1.m_strTitleText, font);

											float fontHalfHeight = title1.m_rectTextSize.Height / 2;
											if (yHorizLeftRight < graphSegmentTop1 - fontHalfHeight || graphSegmentTop1 + height1 + fontHalfHeight < yHorizLeftRight)
												continue;
										}

										// Apply manual offset
										xVertAbove += title0.m_offset.m_iX;
										yHorizLeftRight += title0.m_offset.m_iY;

										batchTextDrawPoint = new PointFloat(xVertAbove, yHorizLeftRight);

										#endregion		// Determine draw position
									}
								}
								else
								{
									// Band titles, like polygon titles, are marked with
									// bIsPartOfPolygonTitle, get a mode but no anchor, and are not
									// drawn in this pass.
									if (series1 is Band)
									{
										bIsPartOfPolygonTitle = true;
										Band band = series1 as Band;
										SeriesTitle title0 = band.m_title;
										if (!title0.m_bVisible)
											continue;

										title1 = title0;

										if (title0.m_bOverride)
											enumAutoPlaceMode = ChartTitleAutoPlacementMode.ManualCoordsOverride;
										else if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
										{
											if (title0.m_bAutoPlacement)
											{
												if (title0.m_bLockAutoPosition)
													enumAutoPlaceMode = ChartTitleAutoPlacementMode.SavedCoordPositionOnRelativeData;
												else
													enumAutoPlaceMode = ChartTitleAutoPlacementMode.AutomaticAutoPlacement;
											}
											else
												enumAutoPlaceMode = ChartTitleAutoPlacementMode.ManualCoordsRelative;
										}
										else
											enumAutoPlaceMode = ChartTitleAutoPlacementMode.ManualCoordsRelative;
									}
								}
							}
						}

						#endregion	// Some Titles

						// Only series with a resolved title reach drawing. Types not handled above
						// leave title1 null and are ignored.
						if (title1 != null)
						{
							// When an override takes over, the title's reserved space in the
							// locator is freed, and its automatic entry is deleted for the types
							// that have one.
							if (enumAutoPlaceMode == ChartTitleAutoPlacementMode.ManualCoordsOverride &&
								m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
							{
								m_viewXY.m_autoLabelLocator.FreeTitleSpace(title1);

								if (series1 is PointLineSeriesBase)
									m_viewXY.m_autoLabelLocator.DeleteTitleX(series1 as PointLineSeriesBase);
								else
								{
									if (series1 is LineCollection)
										m_viewXY.m_autoLabelLocator.DeleteTitleX(series1 as LineCollection);
								}
							}

							#region Get text measurements

							// Change font from device independent FontUnit to device dependent Font (winforms).
							if (title1.m_font.m_fontWinforms == null)
								title1.m_font.PrepareFontWinforms();

							// The platform font is prepared only once and cached on the title's
							// font object.
							Font font = title1.m_font.m_fontWinforms;

							// Calculate text size from predefined string.
							if (title1.m_rectTextSize == Rectangle.Empty)
								title1.m_rectTextSize = (RectangleF)TV(title1.m_strTitleText, font);

							// The last stored draw rectangle is restored into m_rectDraw. For
							// polygon and band titles this is the value m_rectDraw keeps, because
							// the store below is skipped for them.
							if (title1.m_rectDrawWhenAutoPlace != Rectangle.Empty)
								title1.m_rectDraw = title1.m_rectDrawWhenAutoPlace;

							#endregion	// Get text measurements	

							// The override position comes from GetManualTitlePosition, which may
							// also change both alignments through ref.
							if (enumAutoPlaceMode == ChartTitleAutoPlacementMode.ManualCoordsOverride)
							{
								batchTextDrawPoint = GetManualTitlePosition(title1, ref alignment1, ref alignmentHorizontal);
							}
							else if (enumAutoPlaceMode == ChartTitleAutoPlacementMode.SavedCoordPositionOnRelativeData)
							{
								// Calculate coords from the saved position relative to the data.
								batchTextDrawPoint.X = (int)series1.AssignedAxisX.ValueToCoord(title1.m_expLoadCoordRelativeToAutoPlace.X, false);
								// The saved position is in data units. The X axis and this Y
								// segment convert it to pixels, truncated by the int casts, and
								// the title is centred on that point.
								batchTextDrawPoint.Y = (int)series1.AssignedAxisY.ValueToCoordInSegment(title1.m_expLoadCoordRelativeToAutoPlace.Y, graphSegmentTop1, height1);
								alignmentHorizontal = Alignment.Center;
								alignment1 = Alignment.Center;
							}

							#region Draw or store manual text

							// Create draw item.
							BatchTextDrawItem item0 = new BatchTextDrawItem(series1, title1, title1.m_strTitleText, new PointFloat(batchTextDrawPoint.X, batchTextDrawPoint.Y), font, title1.m_color, alignmentHorizontal, alignment1, title1.m_dAngle, ref title1.m_rectTextSize);

							// DrawItemCoordsMatch gives the point the text rectangle is centred
							// on. The rectangle spans half the text size on each side of it.
							PointFloat itemPos = DrawItemCoordsMatch(item0, TV);

							// Determine draw rectangle.
							RectangleF rectDraw = new RectangleF(itemPos.X - title1.m_rectTextSize.Width / 2, itemPos.Y - title1.m_rectTextSize.Height / 2, title1.m_rectTextSize.Width, title1.m_rectTextSize.Height);

							// The rectangle is stored twice: m_rectDraw for this frame, and
							// m_rectDrawWhenAutoPlace for restoring it in the next frame.
							if (!bIsPartOfPolygonTitle)
							{
								// Store drawing coordinates.
								title1.m_rectDraw = new Rectangle((int)rectDraw.Left, (int)rectDraw.Top, (int)rectDraw.Width, (int)rectDraw.Height);
								// Polygon and band titles skip this store and keep the rectangle
								// restored above.
								title1.m_rectDrawWhenAutoPlace = title1.m_rectDraw;
							}

							#region Determine draw title

							// Draw only if title was not sent to autoplacement algorithm.
							if (!bIsPartOfPolygonTitle && enumAutoPlaceMode != ChartTitleAutoPlacementMode.AutomaticAutoPlacement)
							{
								// Drawing manual title with rect-specialized function that can have fill and border.
								m_rd.GetClipRect();
								// The stack-segment clip covers the graph's full width but only
								// this axis segment's height.
								RectangleF clipRect2 = new RectangleF(m_viewXY.GraphAreaRect.X, graphSegmentTop1, m_viewXY.GraphAreaRect.Width, height1);

								// Prepare drawing rectangle and clipping position depending on stack segment limits.
								if (series1.m_bLimitYToStackSegment)
								{
									// Titles limited to a stack segment are always clipped, to the
									// segment rectangle. Other titles are clipped to GraphAreaRect
									// only when their margin flag is set.
									DrawTitleRectangle(rectDraw,
										new PointFloat(0.5f, 0.5f),
										title1.m_fill, true, clipRect2,
										title1.m_dAngle, title1.m_border.m_style, title1.m_border.m_fWidth,
										title1.m_border.m_color1, title1.m_border.m_color2, false);
								}
								else
								{
									// The fill and border are drawn now, before any text, so the
									// queued text drawn later appears over its own box.
									DrawTitleRectangle(rectDraw,
										new PointFloat(0.5f, 0.5f),
										title1.m_fill, limitTitleInsideGraphMargins, m_viewXY.GraphAreaRect,
										title1.m_dAngle, title1.m_border.m_style, title1.m_border.m_fWidth,
										title1.m_border.m_color1, title1.m_border.m_color2, false);
								}

								// If title is mouse related, set color to be highlighted mouse related.
								if (title1 == m_viewXY.m_seriesMouseTargetObject.Item && title1.m_mouseHighlight != EnumMouseSolder.None)
									item0.m_color = GetMouseSolderColorForSeriesTitle(title1);

								// Batch drawing later.
								textsVisiblePtr.AddRange(title1.m_shadow.GetShadowTexts(item0));
								// The shadow texts are added ahead of the title item in the same
								// queue, so in the batch they come before the text they belong to.
								textsVisiblePtr.Add(item0);
							}
							else
								item0 = null;

							#endregion	// Determine draw title

							// The text measured above is reused as the automatic title's
							// rectangle. The automatic-title object exists only for the five
							// shared types and for ConstantLine, in the two automatic modes.
							TitleToIntervalUnion automaticTitle = null;
							RectangleF rectAutoTitle = new RectangleF(title1.m_rectDraw.Location, title1.m_rectDraw.Size);
							if (series1 is PointLineSeriesBase || series1 is BarSeries || series1 is StockSeries || series1 is IntensitySeriesBase || series1 is LineCollection)
							{
								SeriesTitle t0 = null;

								if (series1 is PointLineSeriesBase)
									t0 = (series1 as PointLineSeriesBase).m_title;
								else
								{
									if (series1 is BarSeries)
										t0 = (series1 as BarSeries).m_title;
									else
									{
										if (series1 is StockSeries)
											t0 = (series1 as StockSeries).m_title;
										else
										{
											if (series1 is IntensitySeriesBase)
												t0 = (series1 as IntensitySeriesBase).m_title;
											else
											{
												if (series1 is LineCollection)
													t0 = (series1 as LineCollection).m_title;
											}
										}
									}
								}

								// The automatic title is created once and reused. Each frame its
								// text, font, colour, angle and owner are refreshed from the
								// current title.
								if (enumAutoPlaceMode == ChartTitleAutoPlacementMode.AutomaticAutoPlacement || enumAutoPlaceMode == ChartTitleAutoPlacementMode.SavedCoordPositionOnRelativeData)
								{
									// Create automatic title.
									if (t0.m_automaticTitle == null)
										t0.m_automaticTitle = new TitleToIntervalUnion(new BatchTextDrawItem(series1, t0, t0.m_strTitleText, new PointFloat(), font, t0.m_color, Alignment.Center, Alignment.Center, t0.m_dAngle, ref rectAutoTitle));
									else
									{
										t0.m_automaticTitle.m_item.m_color = t0.m_color;
										t0.m_automaticTitle.m_item.m_dAngle = t0.m_dAngle;
										t0.m_automaticTitle.m_item.m_font = font;
										t0.m_automaticTitle.m_item.m_objectRelated = series1;
										t0.m_automaticTitle.m_item.m_strText = t0.m_strTitleText;
										t0.m_automaticTitle.m_item.m_titleRelated = t0;
										if (!t0.m_bLockAutoPosition)
										{
											// When the position is not locked, the NaN anchor and
											// null box discard the previous placement.
											t0.m_automaticTitle.m_anchor = new PointDouble2D(Double.NaN, Double.NaN);
											t0.m_automaticTitle.m_box = null;
										}
									}
									automaticTitle = t0.m_automaticTitle;
								}
							}
							else
							{
								if (series1 is ConstantLine)
								{
									SeriesTitle t0 = (series1 as ConstantLine).m_title;

									// Create automatic title.
									if (enumAutoPlaceMode == ChartTitleAutoPlacementMode.AutomaticAutoPlacement || enumAutoPlaceMode == ChartTitleAutoPlacementMode.SavedCoordPositionOnRelativeData)
									{
										if (t0.m_automaticTitle == null)
											t0.m_automaticTitle = new TitleToIntervalUnion(new BatchTextDrawItem(series1, t0, t0.m_strTitleText, new PointFloat(), font, t0.m_color, Alignment.Center, Alignment.Center, t0.m_dAngle, ref rectAutoTitle));
										else
										{
											t0.m_automaticTitle.m_item.m_color = t0.m_color;
											t0.m_automaticTitle.m_item.m_dAngle = t0.m_dAngle;
											t0.m_automaticTitle.m_item.m_font = font;
											t0.m_automaticTitle.m_item.m_objectRelated = series1;
											t0.m_automaticTitle.m_item.m_strText = t0.m_strTitleText;
											t0.m_automaticTitle.m_item.m_titleRelated = t0;
											if (!t0.m_bLockAutoPosition)
											{
												t0.m_automaticTitle.m_anchor = new PointDouble2D(Double.NaN, Double.NaN);
												t0.m_automaticTitle.m_box = null;
											}
										}
										automaticTitle = t0.m_automaticTitle;
									}
								}
							}

							// In automatic mode only the locator gets the title, and nothing was
							// queued for it. Other modes report the queued item to the locator and
							// to the visible-title list.
							if (enumAutoPlaceMode == ChartTitleAutoPlacementMode.AutomaticAutoPlacement)
							{
								// Register automatic title.
								if (automaticTitle != null)
									m_viewXY.m_autoLabelLocator.AddAutomaticTitle(automaticTitle);
							}
							else
							{
								// Draw manual title.
								if (item0 != null)
								{
									// The item is null for titles that were not queued, so polygon
									// and band titles are not registered here.
									m_viewXY.m_autoLabelLocator.AddItem(item0);
									m_viewXY.m_visibleTitleItems.Add(item0);
								}
							}

							#endregion	// Draw or store manual text
						}
					}
					else
					{
						#region Invisible series y axis

						// Clear titles of not visible series.
						BorderedFilledTitle t0 = null;
						// Titles of hidden series give back their locator space, so they do not
						// keep blocking placement of visible titles.
						if (series1 is PointLineSeriesBase)
							t0 = (series1 as PointLineSeriesBase).m_title;
						else if (series1 is BarSeries)
							t0 = (series1 as BarSeries).m_title;
						else if (series1 is StockSeries)
							t0 = (series1 as StockSeries).m_title;
						else if (series1 is IntensitySeriesBase)
							t0 = (series1 as IntensitySeriesBase).m_title;
						else if (series1 is ConstantLine)
							t0 = (series1 as ConstantLine).m_title;
						else if (series1 is Band)
							t0 = (series1 as Band).m_title;
						else if (series1 is PolygonSeries)
							t0 = (series1 as PolygonSeries).m_title;
						else if (series1 is LineCollection)
							t0 = (series1 as LineCollection).m_title;

						// Free autolayout formatted title if exists.
						if (t0 != null)
							m_viewXY.m_autoLabelLocator.FreeTitleSpace(t0);

						#endregion
					}
				}
			}

			#endregion		// Prepare titles and draw 2D View

			// Draw different type of texts one by one using different clipping rectangles.
			// This is done with separate lists which allows z-ordering of different title types.
			#region Texts drawn without clipping

			if (textsVis_01.Count > 0)
			{
				// The unclipped texts are drawn first in one batch. The list is cleared after
				// drawing, since it is rebuilt on every call.
				m_rd.DrawRotatedStringBatch(textsVis_01, false);
				ExtensionsClass.ClearItems(textsVis_01);
			}

			#endregion		// Texts drawn without clipping

			#region Text clipped to stack segment

			// Stack-segment texts need a different clip for each title, so they are drawn one at a
			// time instead of as a batch.
			if (textsVisWithClip_Bottom2D.Count > 0)
			{
				// Save clip previous rectangle.
				RectangleF clipRectWas = m_rd.GetClipRect();

				foreach (BatchTextDrawItem item in textsVisWithClip_Bottom2D)
				{
					SeriesTitle title = item.m_titleRelated as SeriesTitle;

					// Titles whose owner is not a SeriesBaseXY are skipped without drawing.
					SeriesBaseXY series = title.Owner as SeriesBaseXY;
					if (series != null)
					{
						// The default segment is the whole area between the margins. For example,
						// margin top 30, JS 600 and margin bottom 40 give a height of 530. The
						// series' Y axis segment replaces it when present.
						float graphSegmentTop1 = m_viewXY.m_iMarginTop;
						float height1 = JS - graphSegmentTop1 - m_viewXY.m_iMarginBottom;

						if (series.AssignedAxisY != null)
							series.AssignedAxisY.GetGraphSegmentTopAndHeight(out graphSegmentTop1, out height1);

						m_rd.SetClipRect(new RectangleF(m_viewXY.GraphAreaRect.X, graphSegmentTop1, m_viewXY.GraphAreaRect.Width, height1));
						m_rd.DrawRotatedString(item);
					}
				}

				// The clip saved before the loop is restored once, after all stack-segment texts
				// are drawn.
				m_rd.SetClipRect(clipRectWas);
				ExtensionsClass.ClearItems(textsVisWithClip_Bottom2D);
			}

			#endregion		// Text clipped to stack segment

			#region Text aligns clipped for Y axis

			// Normal texts.
			if (textsVisWithClip_Yaxis2D.Count > 0)
			{
				// The margin-limited texts are drawn last, as one batch clipped to GraphAreaRect,
				// and the previous clip is restored afterwards.
				RectangleF rectClipWas = m_rd.GetClipRect();
				m_rd.SetClipRect(m_viewXY.GraphAreaRect);
				m_rd.DrawRotatedStringBatch(textsVisWithClip_Yaxis2D, false);
				m_rd.SetClipRect(rectClipWas);
				ExtensionsClass.ClearItems(textsVisWithClip_Yaxis2D);
			}

			#endregion      // Text aligns clipped for Y axis

			#endregion		// Preparing Title Texts
		}
	}
}
