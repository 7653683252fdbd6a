/*
 * Draws three kinds of overlays for one X axis of an XY view: vertical line-series cursors, chart
 * event markers and stock series. TQC walks the cursors. For each one it solves Y at the cursor X
 * on the visible line and high-low series of the same axis, so it can draw hair-cross bands or
 * collect tracking points, then draws the cursor line and stores rectangles for the tracking
 * points. UQC places each event marker, hands it to VQC to draw the symbol and build the label,
 * and draws the collected labels in three batches after all symbols. WQC turns each stock series
 * into point coordinates and draws sticks plus candle bodies or open/close ticks, often changing
 * style colours for one draw and restoring them right after.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Controls;
using Arction.WPF.LightningChartUltimate.Axes;
using Arction.WPF.LightningChartUltimate.EventMarkers;
using Arction.WPF.LightningChartUltimate.Views.ViewXY;
using Arction.WPF.LightningChartUltimate.SeriesXY;
using LCA_WPF = Arction.WPF.LightningChartUltimate.Axes;
using LCS_WPF = Arction.WPF.LightningChartUltimate.SeriesXY;

namespace Arction.WPF.LightningChartUltimate
{
	public sealed partial class LightningChartUltimate : ContentControl, IChartNode
	{
		#region COMMON METHODS

		#region VERTICAL CURSOR RENDER

		/// <summary>
		/// Handles the cursors of m_viewXY whose m_bBehind equals behind, scanning the list from
		/// last to first. xMin and xMax go to axisX.YFC to turn a cursor's X value into a
		/// coordinate. Each cursor with the matching behind flag also gets its
		/// m_listTrackPointRectangles rebuilt here, unless it leaves early as off-graph.
		/// </summary>
		private void TQC(LCA_WPF.AxisX axisX, double xMin, double xMax, bool behind)
		{
			for (int index = m_viewXY.m_listCursors.Count - 1; index >= 0; index--)
			{
				LineSeriesCursor cursor = m_viewXY.m_listCursors[index];
				if (cursor.m_bBehind == behind)
				{
					// Set when the cursor coordinate is left of m_iMarginLeft or right of SZ -
					// m_iMarginRight; with margins 40 and 20 and SZ 500, any X below 40 or above
					// 480.
					bool outsideGraph = false;
					// Points for PointTracking cursors, created anew per cursor so the rectangles
					// rebuilt at the end describe only this pass.
					List<PointInt> trackPoints = new List<PointInt>();
					if (cursor.Visible && cursor.IB == axisX)
					{
						float cursorX = axisX.YFC(cursor.m_dXValue, xMin, xMax);
						if (cursorX < m_viewXY.m_iMarginLeft || cursorX > (SZ - m_viewXY.m_iMarginRight))
						{
							outsideGraph = true;
						}
						// Series solving runs for the two tracking styles and for snapping; a
						// plain cursor without snapping skips it.
						if (cursor.m_enumStyle == CursorStyle.HairCrossTracking || cursor.m_enumStyle == CursorStyle.PointTracking || cursor.m_bSnapToPoints)
						{
							IList<LCS_WPF.PointLineSeriesBase> lineSeriesList = m_viewXY.GetAllLineSeries();
							// The value from HY.w() is kept so it can be handed back to HY.NB once
							// series drawing ends.
							RectangleF oldClip = HY.w();
							HY.NB(m_viewXY.CFB);
							foreach (LCS_WPF.PointLineSeriesBase series in lineSeriesList)
							{
								// Line series are solved only while the cursor is inside the
								// graph; the high-low loop below has no such check.
								if (!outsideGraph && (series.m_bVisible && series.IB == axisX))
								{
									// cursorX is rounded to whole pixels for solving; if an
									// earlier series snapped it, this series is solved at the
									// snapped X.
									LineSeriesCoordinateSolveResult result = series.SolveYCoordAtXCoord(MathRoutines.RoundToInt(cursorX));
									if (result.SolveStatus == LineSeriesCoordinateSolveResult.LineSeriesCoordinateSolveStatus.Succeeded)
									{
										if (cursor.m_enumStyle == CursorStyle.HairCrossTracking)
										{
											float crossHeight = 1f;
											// Default is a 1-pixel band at the middle of the
											// solved span; CoordTop 100 and CoordBottom 104 give
											// crossY 101.5.
											float crossY = (result.CoordTop + result.CoordBottom) / 2f - 0.5f;
											if (cursor.m_bIndicateTrackYRange)
											{
												// With m_bIndicateTrackYRange the band covers the
												// whole solved Y span, kept at least 1 pixel high,
												// so a span of 0.4 still draws.
												crossHeight = result.CoordBottom - result.CoordTop;
												crossY = result.CoordTop - 0.5f;
												if (crossHeight < 1f)
												{
													crossHeight = 1f;
												}
											}
											else
											{
												if (cursor.m_bThinHairCross)
												{
													crossHeight = 1f;
												}
												else
												{
													// A thick hair cross is centred on CoordTop: line
													// width 3 and CoordTop 100 give crossY 100 - 0.5 -
													// 1.5 = 98.
													crossHeight = cursor.m_lineStyle.m_fWidth;
													crossY = result.CoordTop - 0.5f - crossHeight / 2f;
												}
											}
											// The horizontal band runs from m_iMarginLeft across
											// to SZ - m_iMarginRight.
											RectangleF crossRect = new RectangleF(m_viewXY.m_iMarginLeft, crossY, SZ - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight, crossHeight);
											Color crossColor;
											if (cursor.m_bHairCrossColorMixing)
											{
												// Mixes cursor and series colours through
												// ChartTools.CalcGradient with a factor of 0.4 *
												// 100, that is 40.
												crossColor = ChartTools.CalcGradient(cursor.m_lineStyle.m_color, series.m_lineStyle.m_color, 0.4 * 100);
											}
											else
											{
												crossColor = cursor.m_lineStyle.m_color;
											}
											HY.OB(crossRect, crossColor);
										}
										else if (cursor.m_enumStyle == CursorStyle.PointTracking)
										{
											// The tracking point sits at the solved NearestX and
											// the rounded middle of the Y span.
											trackPoints.Add(new PointInt(result.NearestX, MathRoutines.RoundToInt((result.CoordTop + result.CoordBottom) / 2f)));
										}
										if (cursor.m_bSnapToPoints)
										{
											// Each series that solves overwrites cursorX, so the
											// last one decides where the cursor line is drawn.
											cursorX = result.NearestX;
										}
									}
								}
							}
							// High-low series are solved the same way, but their hair cross marks
							// edges of the solved span rather than its centre.
							IList<LCS_WPF.HighLowSeriesBase> highLowSeriesList = m_viewXY.GetAllHighLowSeries();
							foreach (LCS_WPF.HighLowSeriesBase highLow in highLowSeriesList)
							{
								if (highLow.m_bVisible && highLow.IB == axisX)
								{
									LineSeriesCoordinateSolveResult result = highLow.SolveYCoordAtXCoord(MathRoutines.RoundToInt(cursorX));
									if (result.SolveStatus == LineSeriesCoordinateSolveResult.LineSeriesCoordinateSolveStatus.Succeeded)
									{
										if (cursor.m_enumStyle == CursorStyle.HairCrossTracking)
										{
											float crossThickness = 1f;
											float crossY = 0f;
											if (cursor.m_bThinHairCross)
											{
												crossThickness = 1f;
											}
											else
											{
												crossThickness = cursor.m_lineStyle.m_fWidth;
											}
											Color crossColor;
											if (cursor.m_bHairCrossColorMixing)
											{
												crossColor = ChartTools.CalcGradient(cursor.m_lineStyle.m_color, highLow.m_lineStyle.m_color, 0.4 * 100);
											}
											else
											{
												crossColor = cursor.m_lineStyle.m_color;
											}
											// Area series get one band at CoordTop; other high-low
											// series get two, at CoordTop and CoordBottom, reusing
											// crossRect with only Y moved.
											if (highLow is AreaSeries)
											{
												if (cursor.m_bThinHairCross)
												{
													crossY = result.CoordTop - 0.5f;
												}
												else
												{
													crossY = result.CoordTop - 0.5f - crossThickness / 2f;
												}
												RectangleF crossRect = new RectangleF(m_viewXY.m_iMarginLeft, crossY, SZ - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight, crossThickness);
												HY.OB(crossRect, crossColor);
											}
											else
											{
												if (cursor.m_bThinHairCross)
												{
													crossY = result.CoordTop - 0.5f;
												}
												else
												{
													crossY = result.CoordTop - 0.5f - crossThickness / 2f;
												}
												RectangleF crossRect = new RectangleF(m_viewXY.m_iMarginLeft, crossY, SZ - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight, crossThickness);
												HY.OB(crossRect, crossColor);
												if (cursor.m_bThinHairCross)
												{
													crossY = result.CoordBottom - 0.5f;
												}
												else
												{
													crossY = result.CoordBottom - 0.5f - crossThickness / 2f;
												}
												crossRect.Y = crossY;
												HY.OB(crossRect, crossColor);
											}
										}
										else if (cursor.m_enumStyle == CursorStyle.PointTracking)
										{
											// HighLowSeries add a bottom point and then a top
											// point; other high-low types add only a top point. Y
											// is truncated by a cast here, while line series round
											// it.
											if (highLow is HighLowSeries)
											{
												trackPoints.Add(new PointInt(result.NearestX, (int)result.CoordBottom));
											}
											trackPoints.Add(new PointInt(result.NearestX, (int)result.CoordTop));
										}
										if (cursor.m_bSnapToPoints)
										{
											cursorX = result.NearestX;
										}
									}
								}
							}
							// Hands back the saved value before the cursor line itself is drawn.
							HY.NB(oldClip);
						}
						// Off-graph cursors draw nothing more and skip the rebuild of their track
						// point rectangles further down.
						if (outsideGraph)
						{
							continue;
						}
						// Full-height cursors span from 0 to RZ; otherwise the line starts at
						// m_iMarginTop and is m_viewXY.CFB.Height tall.
						int lineTop = 0;
						int lineHeight = RZ;
						if (!cursor.m_bFullHeight)
						{
							lineTop = m_viewXY.m_iMarginTop;
							lineHeight = m_viewXY.CFB.Height;
						}
						if (!outsideGraph)
						{
							// The stored rectangle is as wide as the line and centred on cursorX;
							// the drawing below takes the centre back as Left + width / 2.
							cursor.m_rectVerticalLine = new RectangleF(cursorX - cursor.m_lineStyle.m_fWidth / 2f, lineTop, cursor.m_lineStyle.m_fWidth, lineHeight);
						}
						bool highlighted = false;
						// Highlighting applies only while the mouse state is IdleMouseOver or Drag
						// and a mode other than None is set.
						if (cursor.K == MouseItemBase.ObjectMouseState.IdleMouseOver || cursor.K == MouseItemBase.ObjectMouseState.Drag)
						{
							if (cursor.m_mouseHighlight != MouseOverHighlight.None)
							{
								Color highlightColor = cursor.m_lineStyle.m_color;
								if (cursor.m_mouseHighlight == MouseOverHighlight.Simple)
								{
									// Simple mixes the line colour halfway (factor 50) with white
									// that keeps the line colour's alpha.
									highlightColor = ChartTools.CalcGradient(cursor.m_lineStyle.m_color, Color.FromArgb(cursor.m_lineStyle.m_color.A, Color.White), 0.5 * 100);
								}
								else if (cursor.m_mouseHighlight == MouseOverHighlight.Blink)
								{
									// Blink increments QZ and mixes with BZ instead of white.
									QZ++;
									highlightColor = ChartTools.CalcGradient(cursor.m_lineStyle.m_color, BZ, 0.5 * 100);
								}
								// A separate LineStyle carries the highlight colour so the
								// cursor's own m_lineStyle is left unchanged; the other line
								// settings are copied across.
								LineStyle highlightStyle = new LineStyle(null);
								highlightStyle.m_color = highlightColor;
								highlightStyle.m_enumAntiAliasing = cursor.m_lineStyle.m_enumAntiAliasing;
								highlightStyle.m_enumJointMitering = cursor.m_lineStyle.m_enumJointMitering;
								highlightStyle.m_enumPattern = cursor.m_lineStyle.m_enumPattern;
								highlightStyle.m_fWidth = cursor.m_lineStyle.m_fWidth;
								highlightStyle.m_iPatternScale = cursor.m_lineStyle.m_iPatternScale;
								float lineX = cursor.m_rectVerticalLine.Left + cursor.m_lineStyle.m_fWidth / 2f;
								MetalGeometry geometry = HY.IB(new PointFloat[] { new PointFloat(lineX, cursor.m_rectVerticalLine.Top), new PointFloat(lineX, cursor.m_rectVerticalLine.Bottom) }, true, highlightStyle, false);
								HY.V(geometry);
								if (cursor.m_enumStyle == CursorStyle.PointTracking)
								{
									RectangleF oldClip = HY.w();
									HY.NB(m_viewXY.CFB);
									// The point style colours are lightened in place and the
									// bitmap tint set to gray for this draw, then put back;
									// skipping the restore would leave the cursor's points
									// highlighted.
									Color savedColor1 = cursor.m_pointStyle.m_color1;
									Color savedColor2 = cursor.m_pointStyle.m_color2;
									Color savedColor3 = cursor.m_pointStyle.m_color3;
									Color savedBorderColor = cursor.m_pointStyle.m_colorBorder;
									Color savedTintColor = cursor.m_pointStyle.m_colorBitmapImageTint;
									cursor.m_pointStyle.m_color1 = ChartTools.CalcGradient(cursor.m_pointStyle.m_color1, Color.FromArgb(cursor.m_pointStyle.m_color1.A, Color.White), 0.5 * 100);
									cursor.m_pointStyle.m_color2 = ChartTools.CalcGradient(cursor.m_pointStyle.m_color2, Color.FromArgb(cursor.m_pointStyle.m_color2.A, Color.White), 0.5 * 100);
									cursor.m_pointStyle.m_color3 = ChartTools.CalcGradient(cursor.m_pointStyle.m_color3, Color.FromArgb(cursor.m_pointStyle.m_color3.A, Color.White), 0.5 * 100);
									cursor.m_pointStyle.m_colorBorder = ChartTools.CalcGradient(cursor.m_pointStyle.m_colorBorder, Color.FromArgb(cursor.m_pointStyle.m_colorBorder.A, Color.White), 0.5 * 100);
									cursor.m_pointStyle.m_colorBitmapImageTint = Color.Gray;
									foreach (PointInt point in trackPoints)
									{
										HY.YB(cursor.m_pointStyle, point.X, point.Y);
									}
									cursor.m_pointStyle.m_color1 = savedColor1;
									cursor.m_pointStyle.m_color2 = savedColor2;
									cursor.m_pointStyle.m_color3 = savedColor3;
									cursor.m_pointStyle.m_colorBorder = savedBorderColor;
									cursor.m_pointStyle.m_colorBitmapImageTint = savedTintColor;
									HY.NB(oldClip);
								}
								highlighted = true;
							}
						}
						// The unhighlighted path draws with the cursor's own line style.
						if (!highlighted)
						{
							float lineX = cursor.m_rectVerticalLine.Left + cursor.m_lineStyle.m_fWidth / 2f;
							MetalGeometry geometry = HY.IB(new PointFloat[] { new PointFloat(lineX, cursor.m_rectVerticalLine.Top), new PointFloat(lineX, cursor.m_rectVerticalLine.Bottom) }, true, cursor.m_lineStyle, false);
							HY.V(geometry);
							if (cursor.m_enumStyle == CursorStyle.PointTracking)
							{
								RectangleF oldClip = HY.w();
								HY.NB(m_viewXY.CFB);
								foreach (PointInt point in trackPoints)
								{
									HY.YB(cursor.m_pointStyle, point.X, point.Y);
								}
								HY.NB(oldClip);
							}
						}
					}
					// Rectangles are rebuilt from this pass's tracking points, so for non-tracking
					// or hidden cursors the list ends up empty.
					cursor.m_listTrackPointRectangles.Clear();
					float borderWidth = cursor.m_pointStyle.m_fBorderWidth;

					foreach (PointInt trackPoint in trackPoints)
					{
						RectangleF rect;
						// Flag shapes are shifted right by half the width plus 0.5 and up by half
						// the height. Width 10, height 10 and border 1 at (50, 60) give a 12 by 12
						// rectangle at (49.5, 49), while other shapes give (44, 54).
						if (cursor.m_pointStyle.m_enumShape == Shape.Flag || cursor.m_pointStyle.m_enumShape == Shape.FlagLightning)
						{
							float offsetY = -(cursor.m_pointStyle.m_fHeight / 2f);
							float offsetX = cursor.m_pointStyle.m_fWidth / 2f + 0.5f;
							rect = new RectangleF(trackPoint.X - cursor.m_pointStyle.m_fWidth / 2f - borderWidth + offsetX, trackPoint.Y - cursor.m_pointStyle.m_fHeight / 2f - borderWidth + offsetY, cursor.m_pointStyle.m_fWidth + 2f * borderWidth, cursor.m_pointStyle.m_fHeight + 2f * borderWidth);
						}
						else
						{
							rect = new RectangleF(trackPoint.X - cursor.m_pointStyle.m_fWidth / 2f - borderWidth, trackPoint.Y - cursor.m_pointStyle.m_fHeight / 2f - borderWidth, cursor.m_pointStyle.m_fWidth + 2f * borderWidth, cursor.m_pointStyle.m_fHeight + 2f * borderWidth);
						}
						cursor.m_listTrackPointRectangles.Add(rect);
					}
				}
			}
		}

		#endregion

		#region EVENT MARKERS RENDER

		/// <summary>
		/// Places and draws every visible event marker of m_viewXY that is bound to axisX or not
		/// bound to any X axis. Labels go into three lists by clip mode, so each list can be drawn
		/// in one batch after all symbols.
		/// </summary>
		private void UQC(LCA_WPF.AxisX axisX, double xMin, double xMax)
		{
			float markerX;
			float markerY;
			List<MetalString> unclippedLabels = new List<MetalString>();
			List<MetalString> rangeClippedLabels = new List<MetalString>(9);
			List<MetalString> graphClippedLabels = new List<MetalString>();
			RectangleF oldClip = HY.w();
			foreach (ChartEventMarker marker in m_viewXY.m_listChartEventMarkers)
			{
				if (marker.m_bVisible)
				{
					if (marker.m_bBindToXAxis)
					{
						// Markers bound to another X axis are skipped; unbound markers start at X
						// 0 and rely on their offset.
						if (marker.IB != axisX)
						{
							continue;
						}
						markerX = axisX.YFC(marker.m_dXValue, xMin, xMax);
					}
					else
					{
						markerX = 0f;
					}
					// Vertical anchor. With RZ 400, m_iMarginTop 20 and m_iMarginBottom 30,
					// GraphCenter gives (400 - 30 + 20) / 2 = 195, and unlisted values fall back
					// to the same centre.
					switch (marker.m_enumVertPosition)
					{
						case ChartEventMarkerVerticalPosition.Top:
							markerY = 0f;
							break;
						case ChartEventMarkerVerticalPosition.GraphTop:
							markerY = m_viewXY.m_iMarginTop;
							break;
						case ChartEventMarkerVerticalPosition.GraphCenter:
							markerY = (RZ - m_viewXY.m_iMarginBottom + m_viewXY.m_iMarginTop) / 2f;
							break;
						case ChartEventMarkerVerticalPosition.GraphBottom:
							markerY = RZ - m_viewXY.m_iMarginBottom;
							break;
						case ChartEventMarkerVerticalPosition.Bottom:
							markerY = RZ;
							break;
						default:
							markerY = (RZ - m_viewXY.m_iMarginBottom + m_viewXY.m_iMarginTop) / 2f;
							break;
					}
					// When HB is set, the anchor comes from GB instead of the positions above.
					if (marker.HB)
					{
						// For chart type B both coordinates come from axis values, using the first
						// Y axis when JB is null.
						if (IZ == MetalChartType.B)
						{
							LCA_WPF.AxisY yAxis = marker.JB;
							if (yAxis == null)
							{
								yAxis = m_viewXY.m_listYAxes[0];
							}
							markerX = axisX.ValueToCoord(marker.GB.X);
							markerY = yAxis.ValueToCoord(marker.GB.Y);
						}
						else
						{
							if (marker.m_bBindToXAxis)
							{
								markerX = axisX.ValueToCoord(marker.GB.X);
							}
							else
							{
								// The offset is subtracted here and added back below, so T 10, V
								// 5, IC 2 and offset X 3 end at 10 + 5 - 3 + 2 + 3 = 17.
								markerX = marker.T + marker.V - marker.m_offset.m_iX + marker.IC;
							}
							LCA_WPF.AxisY yAxis = marker.JB;
							if (yAxis != null)
							{
								markerY = yAxis.ValueToCoord(marker.GB.Y);
							}
							else
							{
								markerY = marker.U + marker.AB - marker.m_offset.m_iY + marker.JC;
							}
						}
					}
					// Offsets apply on every placement path.
					markerX += marker.m_offset.m_iX;
					markerY += marker.m_offset.m_iY;
					// Three clip modes. Inside the graph uses DFB, neither flag hands
					// Rectangle.Empty to HY.NB, and X-range clipping uses the saved value; each
					// mode fills its own label list. The last argument is true in the first and
					// third modes and false in the second.
					if (marker.m_bClipInsideGraph)
					{
						HY.NB(m_viewXY.DFB);
						VQC(markerX, markerY, marker, 0, ref graphClippedLabels, marker.m_bClipInsideXRange || marker.m_bClipInsideGraph);
						HY.NB(oldClip);
					}
					else
					{
						if (!marker.m_bClipInsideXRange)
						{
							HY.NB(Rectangle.Empty);
							VQC(markerX, markerY, marker, 0, ref unclippedLabels, marker.m_bClipInsideXRange || marker.m_bClipInsideGraph);
						}
						else
						{
							HY.NB(oldClip);
							VQC(markerX, markerY, marker, 0, ref rangeClippedLabels, marker.m_bClipInsideXRange || marker.m_bClipInsideGraph);
						}
					}
				}
			}
			// Each label batch is drawn under the same HY.NB setting its markers used, and the
			// saved value is handed back afterwards.
			if (0 < unclippedLabels.Count)
			{
				HY.NB(Rectangle.Empty);
				HY.LB(unclippedLabels);
				HY.NB(oldClip);
			}
			if (0 < rangeClippedLabels.Count)
			{
				HY.NB(oldClip);
				HY.LB(rangeClippedLabels);
			}
			if (0 < graphClippedLabels.Count)
			{
				HY.NB(m_viewXY.DFB);
				HY.LB(graphClippedLabels);
				HY.NB(oldClip);
			}
		}

		/// <summary>
		/// Draws one marker symbol at (x, y), stores its rectangle for the page, and appends its
		/// label and any shadow strings to labels for the caller to draw. page 1 fills
		/// m_rectSymbolPage1 and any other value fills m_rectSymbolPage0.
		/// </summary>
		private void VQC(float x, float y, EventMarkerCommonBase marker, int page, ref List<MetalString> labels, bool clipToXRange)
		{
			float onePixel = 1f;
			// With clipToXRange the symbol is drawn only if its horizontal extent touches the span
			// from m_iMarginLeft to SZ - m_iMarginRight. With margin 40 and width 10, x 36 draws
			// (36 + 5 >= 40) and x 34 does not; the rectangle and label below are built either
			// way.
			if (!clipToXRange || (x + marker.m_symbol.m_fWidth / 2f >= m_viewXY.m_iMarginLeft && (x - marker.m_symbol.m_fWidth / 2f <= (SZ - m_viewXY.m_iMarginRight))))
			{
				// Bitmap symbols with an image are drawn stretched to the symbol size with a white
				// tint, origin (0.5, 0.5) and angle m_fAngle, and get no mouse highlight.
				if (marker.m_symbol.m_enumShape == Shape.Bitmap && marker.m_symbol.m_bitmapImage != null)
				{
					BitmapFill bitmapFill = new BitmapFill(null);
					bitmapFill.m_image = marker.m_symbol.m_bitmapImage;
					bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
					bitmapFill.m_imageTintColor = Color.White;
					HY.AC(new PointFloat(0.5f, 0.5f), new PointFloat(x, y), new SizeFloat(marker.m_symbol.m_fWidth, marker.m_symbol.m_fHeight), bitmapFill, marker.m_symbol.m_fAngle, 0f);
				}
				else if (marker.K != MouseItemBase.ObjectMouseState.Idle)
				{
					Color savedColor1 = marker.m_symbol.m_color1;
					Color savedColor2 = marker.m_symbol.m_color2;
					Color savedColor3 = marker.m_symbol.m_color3;
					Color savedBorderColor = marker.m_symbol.m_colorBorder;
					Color savedTintColor = marker.m_symbol.m_colorBitmapImageTint;
					Color mixColor = DefaultColors.I;
					if (marker.m_mouseHighlight == MouseOverHighlight.Blink)
					{
						QZ++;
						mixColor = BZ;
					}
					marker.m_symbol.m_color1 = ChartTools.CalcGradient(marker.m_symbol.m_color1, mixColor, 0.5 * 100);
					marker.m_symbol.m_color2 = ChartTools.CalcGradient(marker.m_symbol.m_color2, mixColor, 0.5 * 100);
					marker.m_symbol.m_color3 = ChartTools.CalcGradient(marker.m_symbol.m_color3, mixColor, 0.5 * 100);
					marker.m_symbol.m_colorBorder = ChartTools.CalcGradient(marker.m_symbol.m_colorBorder, mixColor, 0.5 * 100);
					marker.m_symbol.m_colorBitmapImageTint = ChartTools.CalcGradient(marker.m_symbol.m_colorBitmapImageTint, mixColor, 0.5 * 100);
					HY.YB(marker.m_symbol, MathRoutines.RoundToInt(x), MathRoutines.RoundToInt(y));
					marker.m_symbol.m_color1 = savedColor1;
					marker.m_symbol.m_color2 = savedColor2;
					marker.m_symbol.m_color3 = savedColor3;
					marker.m_symbol.m_colorBorder = savedBorderColor;
					marker.m_symbol.m_colorBitmapImageTint = savedTintColor;
				}
				else
				{
					HY.YB(marker.m_symbol, MathRoutines.RoundToInt(x), MathRoutines.RoundToInt(y));
				}
			}
			// Flag symbols get the same right and up shift as cursor flags, truncated to whole
			// pixels: width 10 and height 10 give offsets +5 and -5.
			int flagOffsetY = -(int)(marker.m_symbol.m_fHeight / 2f);
			int flagOffsetX = (int)(marker.m_symbol.m_fWidth / 2f + onePixel / 2f);
			float borderWidth = marker.m_symbol.m_fBorderWidth;
			RectangleF symbolRect;
			if (marker.m_symbol.m_enumShape == Shape.Flag || marker.m_symbol.m_enumShape == Shape.FlagLightning)
			{
				symbolRect = new RectangleF(x + flagOffsetX - marker.m_symbol.m_fWidth / 2f - borderWidth, y + flagOffsetY - marker.m_symbol.m_fHeight / 2f - borderWidth, marker.m_symbol.m_fWidth + 2f * borderWidth, marker.m_symbol.m_fHeight + 2f * borderWidth);
			}
			else
			{
				symbolRect = new RectangleF(x - marker.m_symbol.m_fWidth / 2f - borderWidth, y - marker.m_symbol.m_fHeight / 2f - borderWidth, marker.m_symbol.m_fWidth + 2f * borderWidth, marker.m_symbol.m_fHeight + 2f * borderWidth);
			}

			if (page == 1)
			{
				marker.m_rectSymbolPage1 = symbolRect;
			}
			else
			{
				marker.m_rectSymbolPage0 = symbolRect;
			}
			if (marker.m_label.m_bVisible)
			{
				Alignment vertAlign = Alignment.Center;
				Alignment horizAlign = Alignment.Near;
				float labelX = x;
				float labelY = y;
				float distance = marker.m_label.m_iDistance;
				// Bottom and Top move the label past the symbol edge by m_iDistance, truncated; y
				// 200, symbol height 10 and distance 5 give 210 for Bottom and 190 for Top, while
				// Center keeps y.
				if (marker.m_label.m_enumVertAlign == AlignmentVertical.Bottom)
				{
					vertAlign = Alignment.Far;
					labelY = (int)(y + marker.m_symbol.m_fHeight / 2f + distance);
				}
				else if (marker.m_label.m_enumVertAlign == AlignmentVertical.Center)
				{
					vertAlign = Alignment.Center;
				}
				else if (marker.m_label.m_enumVertAlign == AlignmentVertical.Top)
				{
					vertAlign = Alignment.Near;
					labelY = (int)(y - marker.m_symbol.m_fHeight / 2f - distance);
				}
				// Left and Right do the same horizontally, and Center keeps x.
				if (marker.m_label.m_enumHorizAlign == AlignmentHorizontal.Left)
				{
					horizAlign = Alignment.Near;
					labelX = (int)(x - marker.m_symbol.m_fWidth / 2f - distance);
				}
				else if (marker.m_label.m_enumHorizAlign == AlignmentHorizontal.Center)
				{
					horizAlign = Alignment.Center;
				}
				else if (marker.m_label.m_enumHorizAlign == AlignmentHorizontal.Right)
				{
					horizAlign = Alignment.Far;
					labelX = (int)(x + marker.m_symbol.m_fWidth / 2f + distance);
				}
				// Flag labels follow the flag's shifted position.
				if (marker.m_symbol.m_enumShape == Shape.Flag || marker.m_symbol.m_enumShape == Shape.FlagLightning)
				{
					flagOffsetY = -(int)(marker.m_symbol.m_fHeight / 2f);
					flagOffsetX = (int)(marker.m_symbol.m_fWidth / 2f + onePixel / 2f);
					labelY += flagOffsetY;
					labelX += flagOffsetX;
				}
				// The size measured by HY.WB is stored in J, and shadow strings from m_shadow are
				// added before the label so they come first in the batch.
				MetalString label = new MetalString(marker, null, marker.m_label.m_strTitleText, new PointFloat(labelX, labelY), marker.m_label.m_font.m_fontWinforms, marker.m_label.m_color, horizAlign, vertAlign, marker.m_label.m_dAngle, ref marker.m_label.GC);
				label.J = HY.WB(marker.m_label.m_strTitleText, marker.m_label.m_font.m_fontWinforms);
				if (marker.m_label.m_shadow != null)
				{
					labels.AddRange(marker.m_label.m_shadow.VRB(label));
				}
				labels.Add(label);

				// A font at 0.9 times the label size is measured into GC. That size, centred on
				// the point HZC returns for the label, gives the rectangle passed to BSC with the
				// label's fill, angle and border.
				Font font = new Font(marker.m_label.m_font.m_fontWinforms.FontFamily, marker.m_label.m_font.m_fontWinforms.Size * 0.9f, marker.m_label.m_font.m_fontWinforms.Style);
				marker.m_label.GC = HY.WB(marker.m_label.m_strTitleText, font);
				PointFloat center = HZC(label, new YC(HY.WB));
				RectangleF labelRect = new RectangleF(center.X - marker.m_label.GC.Width / 2f, center.Y - marker.m_label.GC.Height / 2f, marker.m_label.GC.Width, marker.m_label.GC.Height);
				BSC(labelRect, new PointFloat(0.5f, 0.5f), marker.m_label.m_fill, false, RectangleF.Empty, marker.m_label.m_dAngle, marker.m_label.m_border.m_style, marker.m_label.m_border.m_fWidth, marker.m_label.m_border.m_color1, marker.m_label.m_border.m_color2);
			}
		}

		#endregion

		#region STOCK SERIES RENDER

		/// <summary>
		/// Draws each visible stock series on axisX that has a JB axis and nonzero VJ: a stick from
		/// high to low plus candle bodies or open/close ticks, then calls ZQC and XOB on the
		/// series. Nothing happens while HY is null.
		/// </summary>
		private void WQC(LCA_WPF.AxisX axisX, double xMin, double xMax)
		{
			if (HY == null)
			{
				return;
			}
			RectangleF clip = HY.w();
			// fullArea is built once from the saved value and reused in the mask sequence before
			// each draw.
			MetalGeometry fullArea = HY.KB(clip, 0d, Color.White, Color.White, 0d);
			// Layered is used when no axis layout is set.
			YAxesLayout yAxesLayout = YAxesLayout.Layered;
			if (m_viewXY.m_axisLayout != null)
			{
				yAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;
			}
			foreach (LCS_WPF.StockSeries series in m_viewXY.m_listStockStickSeries)
			{
				if (series.m_bVisible && series.IB == axisX && series.JB != null && series.VJ != 0)
				{
					// In Layered layout the index is forced to 0, so the series is drawn even if
					// JB is not in m_listYAxes; other layouts skip it then, since IndexOf gives
					// -1.
					int yAxisIndex = m_viewXY.m_listYAxes.IndexOf(series.JB);
					if (yAxesLayout == YAxesLayout.Layered)
					{
						yAxisIndex = 0;
					}
					if (yAxisIndex >= 0)
					{
						float segmentTop;
						float segmentHeight;
						series.JB.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
						// PK and RK are set to xMin and -1 only for the CPB call and restored
						// right after, so the series ends with its earlier values.
						double savedPK = series.PK;
						series.PK = xMin;
						int savedRK = series.RK;
						series.RK = -1;
						StockSeriesPointCoordinates[] coordinates = series.CPB(xMin, xMax, SZ, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, 0, xMin, 0, 0d);
						series.PK = savedPK;
						series.RK = savedRK;
						if (coordinates != null)
						{
							Color stickUpColor = series.m_colorStickUp;
							Color stickDownColor = series.m_colorStickDown;
							Color fillUpColor = series.m_fillUp.m_color;
							Color fillDownColor = series.m_fillDown.m_color;
							Color fillUpGradient = series.m_fillUp.m_colorGradient;
							Color fillDownGradient = series.m_fillDown.m_colorGradient;
							LineStyle stickStyle = new LineStyle(null);
							RectangleF segmentClip = clip;
							// With m_bLimitYToStackSegment in Stacked or Segmented layout, the
							// rectangle is narrowed to the Y axis segment and intersected with the
							// saved one; otherwise the saved rectangle is used.
							if (series.m_bLimitYToStackSegment && (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented))
							{
								segmentClip = new RectangleF(clip.Left, segmentTop, clip.Width, segmentHeight);
								segmentClip.Intersect(clip);
								HY.NB(segmentClip);
							}
							else
							{
								HY.NB(clip);
							}
							MetalGeometry clipMask = null;
							// QRC builds a mask only when UE is set; while one exists, the BB, AB,
							// CB, DB sequence with fullArea and clipMask runs before each draw of
							// a point.
							if (series.UE != null)
							{
								clipMask = QRC(series, xMin, xMax, segmentTop, segmentHeight);
							}
							for (int index = 0; index < coordinates.Length; index++)
							{
								StockSeriesPointCoordinates point = coordinates[index];
								// Sticks take m_colorStickUp when close is above open and
								// m_colorStickDown otherwise, at width m_iStickWidth.
								stickStyle.m_color = point.CloseAboveOpen ? stickUpColor : stickDownColor;
								stickStyle.m_fWidth = series.m_iStickWidth;
								MetalGeometry geometry = HY.IB(new PointFloat[] { point.High, point.Low }, true, stickStyle, false);
								if (clipMask != null)
								{
									HY.BB();
									HY.AB(fullArea);
									HY.CB();
									HY.DB(clipMask);
								}
								HY.V(geometry);
								// Candle styles fill point.Range with the up or down fill; the
								// fill's two colours are set for the draw and put back after BSC.
								if (series.m_style == StockStyle.CandleStick || series.m_style == StockStyle.OptimizedCandleStick)
								{
									PointFloat origin = new PointFloat(0.5f, 0.5f);
									Fill fill = point.CloseAboveOpen ? series.m_fillUp : series.m_fillDown;
									Color savedColor = fill.m_color;
									Color savedGradient = fill.m_colorGradient;
									fill.m_color = point.CloseAboveOpen ? fillUpColor : fillDownColor;
									fill.m_colorGradient = point.CloseAboveOpen ? fillUpGradient : fillDownGradient;
									if (clipMask != null)
									{
										HY.BB();
										HY.AB(fullArea);
										HY.CB();
										HY.DB(clipMask);
									}
									BSC(point.Range, origin, fill, false, m_viewXY.DFB, 0d, series.m_border.Style, series.m_border.m_fWidth, series.m_border.m_color1, series.m_border.m_color2);
									fill.m_color = savedColor;
									fill.m_colorGradient = savedGradient;
								}
								else
								{
									if (clipMask != null)
									{
										HY.BB();
										HY.AB(fullArea);
										HY.CB();
										HY.DB(clipMask);
									}
									// Bar style: rising bars get an open tick at Range.Bottom and
									// a close tick at Range.Top, and falling bars the reverse. One
									// tick runs from the range's left edge (right when the axis is
									// reversed) to the stick, and the other from the stick to the
									// opposite edge.
									if (point.CloseAboveOpen)
									{
										PointFloat openStart = new PointFloat(point.Range.Left, point.Range.Bottom);
										if (axisX.m_bReversed)
										{
											openStart.X = point.Range.Right;
										}
										PointFloat openEnd = new PointFloat(point.Low.X, point.Range.Bottom);
										geometry = HY.IB(new PointFloat[] { openStart, openEnd }, true, stickStyle, false);
										HY.V(geometry);
										PointFloat closeStart = new PointFloat(point.Low.X, point.Range.Top);
										PointFloat closeEnd = new PointFloat(point.Range.Right, point.Range.Top);
										if (axisX.m_bReversed)
										{
											closeEnd.X = point.Range.Left;
										}
										geometry = HY.IB(new PointFloat[] { closeStart, closeEnd }, true, stickStyle, false);
										HY.V(geometry);
									}
									else
									{
										PointFloat openStart = new PointFloat(point.Range.Left, point.Range.Top);
										if (axisX.m_bReversed)
										{
											openStart.X = point.Range.Right;
										}
										PointFloat openEnd = new PointFloat(point.High.X, point.Range.Top);
										geometry = HY.IB(new PointFloat[] { openStart, openEnd }, true, stickStyle, false);
										HY.V(geometry);
										PointFloat closeStart = new PointFloat(point.Low.X, point.Range.Bottom);
										PointFloat closeEnd = new PointFloat(point.Range.Right, point.Range.Bottom);
										if (axisX.m_bReversed)
										{
											closeEnd.X = point.Range.Left;
										}
										geometry = HY.IB(new PointFloat[] { closeStart, closeEnd }, true, stickStyle, false);
										HY.V(geometry);
									}
								}
							}
						}
						// ZQC gets the axis's own minimum and maximum rather than xMin and xMax,
						// and runs even when CPB returned null.
						ZQC(axisX.m_dMinimum, axisX.m_dMaximum, series, 0);
						series.XOB();
					}
				}
			}
		}

		#endregion

		#endregion
	}
}
