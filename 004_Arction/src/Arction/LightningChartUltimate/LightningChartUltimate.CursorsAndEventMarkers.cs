/*
 * Draws the XY view's line-series cursors, chart event markers and stock series for one X axis at
 * a time. DrawCursors solves where each cursor's X crosses the visible series on that axis, draws
 * horizontal hair-cross bars or collects track points, then draws the vertical line and stores hit
 * rectangles on the cursor. DrawChartEventMarkers places each marker and lets DrawChartEventMarker
 * draw its symbol at once, while its label commands are gathered into three lists that are
 * rendered after the loop, each under its own clip region. DrawStocks solves stick coordinates per
 * stock series and draws sticks plus candle bodies or open/close ticks. Several steps change
 * shared style colors, series solve fields or the clip region for a moment and set them back
 * afterwards, so each change and its restore must stay paired.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using A;
using Arction.LightningChartUltimate.SeriesXY;
using Arction.LightningChartUltimate.AxisFunctions;
using Arction.LightningChartUltimate.Annotations;
using Arction.LightningChartUltimate.EventMarkers;
using Arction.LightningChartUltimate.Views.ViewXY;
using Arction.LightningChartUltimate.Axes;

namespace Arction.LightningChartUltimate
{
	public sealed partial class LightningChartUltimate : System.Windows.Forms.UserControl, 
		IChartNode
	{
		#region Cursors
		/// <summary>
		/// Only cursors whose m_bBehind equals bBehind are handled, so a caller can draw the
		/// behind-series cursors and the front cursors in separate passes with the same code.
		/// </summary>
		private void DrawCursors(Arction.LightningChartUltimate.Axes.AxisX axisX, double dMinimumVisibleValue, double dMaximumVisibleValue, bool bBehind)
		{
			// Walks the list from last to first, so cursors earlier in the list are drawn later
			// and end up on top of later ones.
			for (int i = m_viewXY.m_listCursors.Count - 1; i >= 0; i--)
			{
				LineSeriesCursor cursor = m_viewXY.m_listCursors[i];
				if (cursor.m_bBehind != bBehind)
				{
					continue;
				}
				// bBlock marks a cursor whose X lies outside the graph margins; the line series
				// loop skips solving for it and it gets no vertical line.
				bool bBlock = false;
				// Pixel positions of tracking points for this cursor; they are drawn as point
				// symbols and also turned into hit rectangles at the end. For an invisible cursor
				// or one on another axis the list stays empty, so the cursor's rectangles are
				// simply cleared.
				List<PointInt> listTrackPointCoordsY_LeftGraphPowerSmoothed = new List<PointInt>();
				if (cursor.Visible && cursor.CB == axisX)
				{
					float xCoordToDraw = axisX.BWB(cursor.m_dXValue, dMinimumVisibleValue, dMaximumVisibleValue);

					// The right bound is QM minus the right margin; a cursor exactly on either
					// bound still counts as inside.
					if (xCoordToDraw < m_viewXY.m_iMarginLeft || xCoordToDraw > QM - m_viewXY.m_iMarginRight)
					{
						bBlock = true;
					}

					// Series only need solving when the cursor tracks values or snaps to points; a
					// plain cursor goes straight to its vertical line.
					if (cursor.m_enumStyle == CursorStyle.HairCrossTracking || cursor.m_enumStyle == CursorStyle.PointTracking || cursor.m_bSnapToPoints)
					{

						IList<PointLineSeriesBase> listLineSeries = m_viewXY.GetAllLineSeries();
						// The current region is saved and m_viewXY.YOB is set while hair-cross
						// bars are drawn; the saved region is passed back once both series loops
						// are done.
						RectangleF rectGraphRenderRegionSaved = ER.MB();
						ER.NB(m_viewXY.YOB);

						foreach (PointLineSeriesBase lineSeries in listLineSeries)
						{
							if (bBlock || !lineSeries.m_bVisible || lineSeries.CB != axisX)
							{
								continue;
							}

							// Solving happens at the rounded pixel X; any status other than
							// NoError means this series has no value there and is skipped.
							LineSeriesCoordinateSolveResult solveResult = lineSeries.SolveYCoordAtXCoord(MathRoutines.RoundToInt(xCoordToDraw));
							if (solveResult.SolveStatus != LineSeriesCoordinateSolveResult.Status.NoError)
							{
								continue;
							}

							if (cursor.m_enumStyle == CursorStyle.HairCrossTracking)
							{
								float fThickness = 1;
								// Default bar is 1 pixel high, centred between CoordTop and
								// CoordBottom with a half-pixel shift; for top 100 and bottom 110
								// it starts at 104.5.
								float fYCoord = (solveResult.CoordTop + solveResult.CoordBottom) / 2f - 0.5f;
								if (cursor.m_bIndicateTrackYRange)
								{
									// With track Y range on, the bar covers the series' whole span
									// at this X, clamped to at least 1 pixel; top 100 and bottom
									// 100 would give 0 and becomes 1.
									fThickness = solveResult.CoordBottom - solveResult.CoordTop;
									fYCoord = solveResult.CoordTop - 0.5f;
									if (fThickness < 1)
									{
										fThickness = 1;
									}
								}
								else
								{
									if (cursor.m_bThinHairCross)
									{
										fThickness = 1;
									}
									else
									{
										fThickness = cursor.m_lineStyle.m_fWidth;
										// A thick bar uses the cursor line width and is centred on
										// CoordTop; width 3 and top 100 give a Y of 98.
										fYCoord = solveResult.CoordTop - 0.5f - fThickness / 2f;
									}
								}

								// The bar always spans the full graph width between left and right
								// margins, whatever the cursor's X.
								RectangleF rectLine = new RectangleF(m_viewXY.m_iMarginLeft, fYCoord, QM - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight, fThickness);

								Color colorHairCross;
								if (cursor.m_bHairCrossColorMixing)
								{
									// Color mixing blends the cursor color with the series color
									// by passing 40 to ChartTools.CalcGradient, so each series
									// gets its own tinted bar.
									colorHairCross = ChartTools.CalcGradient(cursor.m_lineStyle.m_color, lineSeries.m_lineStyle.m_color, 40);
								}
								else
								{
									colorHairCross = cursor.m_lineStyle.m_color;
								}
								ER.OB(rectLine, colorHairCross);
							}
							else if (cursor.m_enumStyle == CursorStyle.PointTracking)
							{
								// One track point per line series, at the nearest data X and the
								// rounded midpoint of the solved top and bottom.
								listTrackPointCoordsY_LeftGraphPowerSmoothed.Add(new PointInt(solveResult.NearestX, MathRoutines.RoundToInt((solveResult.CoordTop + solveResult.CoordBottom) / 2f)));
							}

							if (cursor.m_bSnapToPoints)
							{
								// Snapping moves the cursor X to the nearest data point before the
								// next series is solved, so every later series and the vertical
								// line use the snapped X.
								xCoordToDraw = solveResult.NearestX;
							}

						}

						// High-low and area series are solved the same way, but their bars are
						// built from CoordTop and CoordBottom separately instead of from their
						// midpoint.
						IList<HighLowSeriesBase> listHighLowSeries = m_viewXY.GetAllHighLowSeries();
						foreach (HighLowSeriesBase highLowSeries in listHighLowSeries)
						{
							if (!highLowSeries.m_bVisible || highLowSeries.CB != axisX)
							{
								continue;
							}

							LineSeriesCoordinateSolveResult solveResult = highLowSeries.SolveYCoordAtXCoord(MathRoutines.RoundToInt(xCoordToDraw));
							if (solveResult.SolveStatus != LineSeriesCoordinateSolveResult.Status.NoError)
							{
								continue;
							}

							if (cursor.m_enumStyle == CursorStyle.HairCrossTracking)
							{
								float fThickness = 1;
								float fYCoord = 0;
								if (cursor.m_bThinHairCross)
								{
									fThickness = 1;
								}
								else
								{
									fThickness = cursor.m_lineStyle.m_fWidth;
								}

								Color colorHairCross;
								if (cursor.m_bHairCrossColorMixing)
								{
									colorHairCross = ChartTools.CalcGradient(cursor.m_lineStyle.m_color, highLowSeries.m_lineStyle.m_color, 40);
								}
								else
								{
									colorHairCross = cursor.m_lineStyle.m_color;
								}
								// Area series get one bar at their top; other high-low series get
								// a bar at the high and a second at the low value.
								if (highLowSeries is Arction.LightningChartUltimate.SeriesXY.AreaSeries)
								{
									// AreaSeries
									if (cursor.m_bThinHairCross)
									{
										fYCoord = solveResult.CoordTop - 0.5f;
									}
									else
									{
										fYCoord = solveResult.CoordTop - 0.5f - fThickness / 2;
									}
									RectangleF rectLine = new RectangleF(m_viewXY.m_iMarginLeft, fYCoord, QM - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight, fThickness);
									ER.OB(rectLine, colorHairCross);
								}
								else
								{
									// HighLowSeries
									if (cursor.m_bThinHairCross)
									{
										fYCoord = solveResult.CoordTop - 0.5f;
									}
									else
									{
										fYCoord = solveResult.CoordTop - 0.5f - fThickness / 2;
									}
									RectangleF rectLine = new RectangleF(m_viewXY.m_iMarginLeft, fYCoord, QM - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight, fThickness);

									ER.OB(rectLine, colorHairCross);

									// Draw line at the low value
									if (cursor.m_bThinHairCross)
									{
										fYCoord = solveResult.CoordBottom - 0.5f;
									}
									else
									{
										fYCoord = solveResult.CoordBottom - 0.5f - fThickness / 2;
									}
									// The same rectangle is reused for the low bar; only its Y
									// changes.
									rectLine.Y = fYCoord;
									ER.OB(rectLine, colorHairCross);
								}
							}
							else if (cursor.m_enumStyle == CursorStyle.PointTracking)
							{
								if (highLowSeries is Arction.LightningChartUltimate.SeriesXY.HighLowSeries)
								{
									// HighLowSeries add a low point and then a high point; area
									// series add only the top. These coordinates are truncated to
									// int, while line series track points are rounded.
									listTrackPointCoordsY_LeftGraphPowerSmoothed.Add(new PointInt(solveResult.NearestX, (int)solveResult.CoordBottom));
								}
								listTrackPointCoordsY_LeftGraphPowerSmoothed.Add(new PointInt(solveResult.NearestX, (int)solveResult.CoordTop));
							}

							if (cursor.m_bSnapToPoints)
							{
								xCoordToDraw = solveResult.NearestX;
							}
						}

						// Puts back the region saved before the series loops.
						ER.NB(rectGraphRenderRegionSaved);
					}

					// Skipping here also skips the rebuild of hit rectangles at the end, so a
					// blocked cursor keeps the m_rectVerticalLine and m_listTrackPointRectangles
					// from its last drawing inside the graph.
					if (bBlock)
					{
						continue;
					}

					// Vertical line.
					int iClipTop = 0;
					// A full-height cursor is clipped from 0 to PM; otherwise it starts at the top
					// margin and uses the height of m_viewXY.YOB.
					int iClipBottom = PM;

					if (!cursor.m_bFullHeight)
					{
						iClipTop = m_viewXY.m_iMarginTop;
						iClipBottom = m_viewXY.YOB.Height;
					}


					if (!bBlock)
					{
						// The stored rectangle is centred on the cursor X with the line width; X
						// 200 and width 3 give a Left of 198.5. The drawing code below takes the
						// line's X back from it as Left plus half the width.
						cursor.m_rectVerticalLine = new RectangleF(xCoordToDraw - cursor.m_lineStyle.m_fWidth / 2, iClipTop, cursor.m_lineStyle.m_fWidth, iClipBottom);
					}

					// Draw Vertical Line for Cursor.
					if ((cursor.C == MouseItemBase.ObjectMouseState.IdleMouseOver || cursor.C == MouseItemBase.ObjectMouseState.Drag)
						&& cursor.m_mouseHighlight != MouseOverHighlight.None)
					{
						// The highlight applies while the mouse is over the cursor or dragging it
						// and highlighting is enabled. Simple blends the line color 50 toward
						// white with the same alpha; Blink increments OM and blends 50 toward ZL.
						Color colorHighlight = cursor.m_lineStyle.m_color;
						if (cursor.m_mouseHighlight == MouseOverHighlight.Simple)
						{
							colorHighlight = ChartTools.CalcGradient(cursor.m_lineStyle.m_color, Color.FromArgb(cursor.m_lineStyle.m_color.A, Color.White), 50);
						}
						else if (cursor.m_mouseHighlight == MouseOverHighlight.Blink)
						{
							OM++;
							colorHighlight = ChartTools.CalcGradient(cursor.m_lineStyle.m_color, ZL, 50);
						}

						// A separate LineStyle copies every field but the color, so the cursor's
						// own line style is never changed by highlighting.
						LineStyle lineStyleHighlight = new LineStyle((IChartNode)null);
						lineStyleHighlight.m_color = colorHighlight;
						lineStyleHighlight.m_enumAntiAliasing = cursor.m_lineStyle.m_enumAntiAliasing;
						lineStyleHighlight.m_enumJointMitering = cursor.m_lineStyle.m_enumJointMitering;
						lineStyleHighlight.m_enumPattern = cursor.m_lineStyle.m_enumPattern;
						lineStyleHighlight.m_fWidth = cursor.m_lineStyle.m_fWidth;
						lineStyleHighlight.m_iPatternScale = cursor.m_lineStyle.m_iPatternScale;

						float width = cursor.m_rectVerticalLine.Left + cursor.m_lineStyle.m_fWidth / 2f;
						OC lineSeries = ER.IB(new PointFloat[] { new PointFloat(width, cursor.m_rectVerticalLine.Top), new PointFloat(width, cursor.m_rectVerticalLine.Bottom) }, true, lineStyleHighlight, false);
						ER.V(lineSeries);

						if (cursor.m_enumStyle == CursorStyle.PointTracking)
						{
							// For a highlighted point-tracking cursor the point colors are
							// lightened toward white and the bitmap tint set to gray only while
							// the points are drawn. The style belongs to the cursor, so all five
							// colors must be put back afterwards.
							RectangleF rectGraphRenderRegionSaved = ER.MB();
							ER.NB(m_viewXY.YOB);

							Color color1 = cursor.m_pointStyle.m_color1;
							Color color2 = cursor.m_pointStyle.m_color2;
							Color color3 = cursor.m_pointStyle.m_color3;
							Color colorBorder = cursor.m_pointStyle.m_colorBorder;
							Color colorBitMap = cursor.m_pointStyle.m_colorBitmapImageTint;

							cursor.m_pointStyle.m_color1 = ChartTools.CalcGradient(cursor.m_pointStyle.m_color1, Color.FromArgb(cursor.m_pointStyle.m_color1.A, Color.White), 50);
							cursor.m_pointStyle.m_color2 = ChartTools.CalcGradient(cursor.m_pointStyle.m_color2, Color.FromArgb(cursor.m_pointStyle.m_color2.A, Color.White), 50);
							cursor.m_pointStyle.m_color3 = ChartTools.CalcGradient(cursor.m_pointStyle.m_color3, Color.FromArgb(cursor.m_pointStyle.m_color3.A, Color.White), 50);
							cursor.m_pointStyle.m_colorBorder = ChartTools.CalcGradient(cursor.m_pointStyle.m_colorBorder, Color.FromArgb(cursor.m_pointStyle.m_colorBorder.A, Color.White), 50);

							cursor.m_pointStyle.m_colorBitmapImageTint = Color.Gray;
							foreach (PointInt point in listTrackPointCoordsY_LeftGraphPowerSmoothed)
							{
								ER.YB(cursor.m_pointStyle, point.X, point.Y);
							}

							cursor.m_pointStyle.m_color1 = color1;
							cursor.m_pointStyle.m_color2 = color2;
							cursor.m_pointStyle.m_color3 = color3;
							cursor.m_pointStyle.m_colorBorder = colorBorder;
							cursor.m_pointStyle.m_colorBitmapImageTint = colorBitMap;

							ER.NB(rectGraphRenderRegionSaved);
						}
					}
					else // Draw with normal Line.
					{
						// Without a highlight the cursor's own line style and point style are used
						// as they are.
						float width = cursor.m_rectVerticalLine.Left + cursor.m_lineStyle.m_fWidth / 2f;
						OC lineSeries = ER.IB(new PointFloat[] { new PointFloat(width, cursor.m_rectVerticalLine.Top), new PointFloat(width, cursor.m_rectVerticalLine.Bottom) }, true, cursor.m_lineStyle, false);
						ER.V(lineSeries);

						if (cursor.m_enumStyle == CursorStyle.PointTracking)
						{
							RectangleF rectGraphRenderRegionSaved = ER.MB();
							ER.NB(m_viewXY.YOB);

							foreach (PointInt point in listTrackPointCoordsY_LeftGraphPowerSmoothed)
							{
								ER.YB(cursor.m_pointStyle, point.X, point.Y);
							}

							ER.NB(rectGraphRenderRegionSaved);
						}
					}
				}


				// Hit rectangles are rebuilt from this pass's track points: symbol size plus the
				// border on each side, centred on the point. Width 10, height 10, border 1 at
				// (50,50) give (44,44,12,12).
				cursor.m_listTrackPointRectangles.Clear();
				float fBorderWidth = cursor.m_pointStyle.m_fBorderWidth;
				foreach (PointInt point in listTrackPointCoordsY_LeftGraphPowerSmoothed)
				{
					RectangleF rectPoint;
					// Flag shapes are shifted right by half the width plus 0.5 and up by half the
					// height; the same point then gives (49.5,39,12,12).
					if (cursor.m_pointStyle.m_enumShape == Shape.Flag || cursor.m_pointStyle.m_enumShape == Shape.FlagLightning)
					{
						float y = -(cursor.m_pointStyle.m_fHeight / 2f);
						float x = cursor.m_pointStyle.m_fWidth / 2f + 0.5f;
						rectPoint = new RectangleF(point.X - cursor.m_pointStyle.m_fWidth / 2f - fBorderWidth + x,
							point.Y - cursor.m_pointStyle.m_fHeight / 2f - fBorderWidth + y,
							cursor.m_pointStyle.m_fWidth + 2 * fBorderWidth,
							cursor.m_pointStyle.m_fHeight + 2 * fBorderWidth);
					}
					else
					{
						rectPoint = new RectangleF(point.X - cursor.m_pointStyle.m_fWidth / 2f - fBorderWidth,
							point.Y - cursor.m_pointStyle.m_fHeight / 2f - fBorderWidth,
							cursor.m_pointStyle.m_fWidth + 2 * fBorderWidth,
							cursor.m_pointStyle.m_fHeight + 2 * fBorderWidth);
					}

					cursor.m_listTrackPointRectangles.Add(rectPoint);
				}
			}
		}
		#endregion

		/// <summary>
		/// Draws the view's event markers for one X axis. Markers bound to the X axis are placed
		/// from their value on this axis and skipped when bound to another; unbound markers start
		/// at X 0.
		/// </summary>
		private void DrawChartEventMarkers(Arction.LightningChartUltimate.Axes.AxisX axisX, double dMinimumVisibleValue, double dMaximumVisibleValue)
		{
			float xCoord;
			float yCoord;
			// The list names don't match their use: listLabelCommands gets unclipped markers,
			// listSymbolCommands those clipped to the X range, and listLabelShadowCommands those
			// clipped to the graph. The 9 is only an initial capacity.
			List<GH> listSymbolCommands = new List<GH>(9);
			List<GH> listLabelCommands = new List<GH>();
			List<GH> listLabelShadowCommands = new List<GH>();


			// The region in force on entry; every branch that changes it sets it back to this
			// value.
			RectangleF rectGraphRenderRegion = ER.MB();

			foreach (ChartEventMarker marker in m_viewXY.m_listChartEventMarkers)
			{
				if (!marker.m_bVisible)
				{
					continue;
				}

				if (marker.m_bBindToXAxis)
				{
					if (marker.CB != axisX)
					{
						continue;
					}

					xCoord = axisX.BWB(marker.m_dXValue, dMinimumVisibleValue, dMaximumVisibleValue);
				}
				else
				{
					xCoord = 0;
				}

				// GraphCenter and any other value put the marker halfway between the top margin
				// and PM minus the bottom margin; PM 400, top 20 and bottom 40 give 190.
				switch (marker.m_enumVertPosition)
				{
					case ChartEventMarkerVerticalPosition.Top:
						yCoord = 0;
						break;
					case ChartEventMarkerVerticalPosition.GraphTop:
						yCoord = m_viewXY.m_iMarginTop;
						break;
					case ChartEventMarkerVerticalPosition.GraphCenter:
						yCoord = (PM - m_viewXY.m_iMarginBottom + m_viewXY.m_iMarginTop) / 2f;
						break;
					case ChartEventMarkerVerticalPosition.GraphBottom:
						yCoord = PM - m_viewXY.m_iMarginBottom;
						break;
					case ChartEventMarkerVerticalPosition.Bottom:
						yCoord = PM;
						break;
					default:
						yCoord = (PM - m_viewXY.m_iMarginBottom + m_viewXY.m_iMarginTop) / 2f;
						break;
				}

				// When marker.BB is set, the position is taken from marker.AB through ValueToCoord
				// instead. If GM equals LC.B, both axes are used, falling back to the first Y
				// axis, which must then exist.
				if (marker.BB)
				{
					if (GM == global::A.LC.B)
					{
						Axes.AxisY axisY = marker.DB;
						if (axisY == null)
						{
							axisY = m_viewXY.m_listYAxes[0];
						}

						xCoord = axisX.ValueToCoord(marker.AB.X);
						yCoord = axisY.ValueToCoord(marker.AB.Y);
					}
					else
					{
						if (marker.m_bBindToXAxis)
						{
							xCoord = axisX.ValueToCoord(marker.AB.X);
						}
						else
						{
							// The offset subtracted here is added back just below, so the final X
							// is K plus M plus AK; the Y fallback works the same way.
							xCoord = marker.K + marker.M - marker.m_offset.m_iX + marker.AK;
						}

						Axes.AxisY axisY = marker.DB;
						if (axisY != null)
						{
							yCoord = axisY.ValueToCoord(marker.AB.Y);
						}
						else
						{
							yCoord = marker.L + marker.O - marker.m_offset.m_iY + marker.BK;
						}
					}
				}

				// The offset is added to every placement, whether value-based, position-based or
				// fixed.
				xCoord += marker.m_offset.m_iX;
				yCoord += marker.m_offset.m_iY;

				// Clip inside graph region.
				if (marker.m_bClipInsideGraph)
				{
					// Graph-clipped markers draw under m_viewXY.ZOB and put back the saved region
					// at once. The bClip argument is true in this branch and the X-range branch
					// and false only in the unclipped one.
					ER.NB(m_viewXY.ZOB);
					DrawChartEventMarker(xCoord, yCoord, marker, 0, ref listLabelShadowCommands, marker.m_bClipInsideXRange || marker.m_bClipInsideGraph);
					ER.NB(rectGraphRenderRegion);
				}
				else if (!marker.m_bClipInsideXRange) // No clipping.
				{
					// This branch does not put back the region; each branch sets its own before
					// drawing.
					ER.NB(Rectangle.Empty);
					DrawChartEventMarker(xCoord, yCoord, marker, 0, ref listLabelCommands, marker.m_bClipInsideXRange || marker.m_bClipInsideGraph);
				}
				else // Clip inside the LightningChart Control region.
				{
					ER.NB(rectGraphRenderRegion);
					DrawChartEventMarker(xCoord, yCoord, marker, 0, ref listSymbolCommands, marker.m_bClipInsideXRange || marker.m_bClipInsideGraph);
				}
			}

			// Should draw unclipped commands, if any.
			if (listLabelCommands.Count > 0)
			{
				// Render unclipped commands.
				ER.NB(Rectangle.Empty);
				// Label commands are rendered only after every marker's symbol is drawn, so labels
				// end up above all symbols: unclipped ones first, then X-range clipped, then
				// graph-clipped.
				ER.LB(listLabelCommands);
				ER.NB(rectGraphRenderRegion);
			}

			if (listSymbolCommands.Count > 0)
			{
				ER.NB(rectGraphRenderRegion);
				ER.LB(listSymbolCommands);
			}

			// Should draw commands clipped to the graph, if any.
			if (listLabelShadowCommands.Count > 0)
			{
				// Render commands clipped to the graph.
				ER.NB(m_viewXY.ZOB);
				ER.LB(listLabelShadowCommands);
				ER.NB(rectGraphRenderRegion);
			}
		}

		/// <summary>
		/// Generates event marker all the necessary commands and coordinates it into a list of command.
		/// <param name="xCoord">x-coordinate on the screen where the event maker must placed</param>
		/// <param name="yCoord">y-coordinate on the screen where the event maker must placed</param>
		/// <param name="marker">event marker</param>
		/// <param name="enumPage">page number (0 is the front page, 1 is the back page)</param>
		/// <param name="listCommands">command list</param>
		/// <param name="bClip">should be clipped</param>
		/// </summary>
		private void DrawChartEventMarker(float xCoord, float yCoord, EventMarkerCommonBase marker
			, int enumPage
			, ref List<GH> listCommands
			, bool bClip)
		{
			// Used only to build the horizontal offset of flag shapes.
			float dashLength = 1;

			// With clipping, the symbol is drawn only when its horizontal extent meets the area
			// between the margins; left margin 50 and width 10 draw at X 46 (right edge 51) but
			// not at 44. The hit rectangle and label below are built either way.
			if (!bClip || (xCoord + (marker.m_symbol.m_fWidth / 2f) >= m_viewXY.m_iMarginLeft && xCoord - (marker.m_symbol.m_fWidth / 2F) <= QM - m_viewXY.m_iMarginRight))
			{
				// A bitmap symbol is drawn stretched to the symbol size, untinted, centred and
				// rotated by the symbol angle; it gets no mouse-over highlight.
				if (marker.m_symbol.m_enumShape == Shape.Bitmap && marker.m_symbol.m_bitmapImage != null)
				{
					// Symbol inside bitmap
					Bitmap bitmapImage = marker.m_symbol.m_bitmapImage;
					BitmapFill symbolBitmapFill = new BitmapFill((IChartNode)null);
					symbolBitmapFill.m_image = bitmapImage;
					symbolBitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
					symbolBitmapFill.m_imageTintColor = Color.White;
					ER.AC(
						new PointFloat(0.5f, 0.5f),
						new PointFloat(xCoord, yCoord),
						new SizeFloat(marker.m_symbol.m_fWidth, marker.m_symbol.m_fHeight),
						symbolBitmapFill,
						marker.m_symbol.m_fAngle,
						0);
				}
				else
				{
					// MouseOver
					if (marker.C != MouseItemBase.ObjectMouseState.IdleNotOver)
					{
						// Any mouse state other than IdleNotOver highlights the symbol: each color
						// is blended 50 toward SimpleHighlightGradient, or toward ZL for Blink,
						// which also increments OM. The saved colors are restored after drawing
						// because the symbol style is the marker's own.
						Color colorSymbol1Saved = marker.m_symbol.m_color1;
						Color colorSymbol2Saved = marker.m_symbol.m_color2;
						Color colorSymbol3Saved = marker.m_symbol.m_color3;
						Color colorSymbolBorderSaved = marker.m_symbol.m_colorBorder;
						Color colorSymbolBitmapTintSaved = marker.m_symbol.m_colorBitmapImageTint;

						Color colorMouseOver = DefaultColors.SimpleHighlightGradient;

						if (marker.m_mouseHighlight == MouseOverHighlight.Blink)
						{
							OM++;
							colorMouseOver = ZL;
						}

						marker.m_symbol.m_color1 = ChartTools.CalcGradient(marker.m_symbol.m_color1, colorMouseOver, 50);
						marker.m_symbol.m_color2 = ChartTools.CalcGradient(marker.m_symbol.m_color2, colorMouseOver, 50);
						marker.m_symbol.m_color3 = ChartTools.CalcGradient(marker.m_symbol.m_color3, colorMouseOver, 50);
						marker.m_symbol.m_colorBorder = ChartTools.CalcGradient(marker.m_symbol.m_colorBorder, colorMouseOver, 50);
						marker.m_symbol.m_colorBitmapImageTint = ChartTools.CalcGradient(marker.m_symbol.m_colorBitmapImageTint, colorMouseOver, 50);
						ER.YB(marker.m_symbol, MathRoutines.RoundToInt(xCoord), MathRoutines.RoundToInt(yCoord));

						marker.m_symbol.m_color1 = colorSymbol1Saved;
						marker.m_symbol.m_color2 = colorSymbol2Saved;
						marker.m_symbol.m_color3 = colorSymbol3Saved;
						marker.m_symbol.m_colorBorder = colorSymbolBorderSaved;
						marker.m_symbol.m_colorBitmapImageTint = colorSymbolBitmapTintSaved;
					}
					else
					{
						ER.YB(marker.m_symbol, MathRoutines.RoundToInt(xCoord), MathRoutines.RoundToInt(yCoord));
					}
				}
			}

			// Flag offsets are truncated to int; width 10 and height 10 give x1 = 5 and y1 = -5.
			int y1 = -((int)(marker.m_symbol.m_fHeight / 2f));
			int x1 = (int)((marker.m_symbol.m_fWidth / 2f) + (dashLength / 2f));
			float fBorderWidth = marker.m_symbol.m_fBorderWidth;
			RectangleF rectSymbol;
			// The hit rectangle is the symbol size plus the border on each side, moved by the flag
			// offset for flag shapes.
			if (marker.m_symbol.m_enumShape == Shape.Flag || marker.m_symbol.m_enumShape == Shape.FlagLightning)
			{
				rectSymbol = new RectangleF(xCoord + x1 - marker.m_symbol.m_fWidth / 2f - fBorderWidth,
					yCoord + y1 - marker.m_symbol.m_fHeight / 2f - fBorderWidth,
					marker.m_symbol.m_fWidth + (2 * fBorderWidth),
					marker.m_symbol.m_fHeight + (2 * fBorderWidth));
			}
			else
			{
				rectSymbol = new RectangleF(xCoord - marker.m_symbol.m_fWidth / 2f - fBorderWidth,
					yCoord - marker.m_symbol.m_fHeight / 2f - fBorderWidth,
					marker.m_symbol.m_fWidth + (2 * fBorderWidth),
					marker.m_symbol.m_fHeight + (2 * fBorderWidth));
			}
			// Only page 1 writes the second rectangle; any other value, including the 0 passed by
			// DrawChartEventMarkers, writes page 0.
			if (enumPage == 1)
			{
				marker.m_rectSymbolPage1 = rectSymbol;
			}
			else
			{
				marker.m_rectSymbolPage0 = rectSymbol;
			}

			if (marker.m_label.m_bVisible)
			{
				// The label starts at the symbol centre with Center vertical and Near horizontal
				// alignment. Bottom moves it below the symbol: Y 100, height 10 and distance 5
				// give 110; Top, Left and Right move it the same way on their sides.
				Alignment alignVert = Alignment.Center;
				Alignment alignHoriz = Alignment.Near;
				float fLabelXCoordFinal = xCoord;
				float fLabelYCoordFinal = yCoord;

				float dDistance = marker.m_label.m_iDistance;

				if (marker.m_label.m_enumVertAlign == AlignmentVertical.Bottom)
				{
					alignVert = Alignment.Far;
					fLabelYCoordFinal = (int)(yCoord + (marker.m_symbol.m_fHeight / 2f) + dDistance);
				}
				else if (marker.m_label.m_enumVertAlign == AlignmentVertical.Center)
				{
					alignVert = Alignment.Center;
				}
				else if (marker.m_label.m_enumVertAlign == AlignmentVertical.Top)
				{
					alignVert = Alignment.Near;
					fLabelYCoordFinal = (int)(yCoord - (marker.m_symbol.m_fHeight / 2f) - dDistance);
				}

				if (marker.m_label.m_enumHorizAlign == AlignmentHorizontal.Left)
				{
					alignHoriz = Alignment.Near;
					fLabelXCoordFinal = (int)(xCoord - (marker.m_symbol.m_fWidth / 2f) - dDistance);
				}
				else if (marker.m_label.m_enumHorizAlign == AlignmentHorizontal.Center)
				{
					alignHoriz = Alignment.Center;
				}
				else if (marker.m_label.m_enumHorizAlign == AlignmentHorizontal.Right)
				{
					alignHoriz = Alignment.Far;
					fLabelXCoordFinal = (int)(xCoord + (marker.m_symbol.m_fWidth / 2f) + dDistance);
				}

				// Flag labels are moved by the same offset as the flag's hit rectangle so they
				// follow the flag.
				if (marker.m_symbol.m_enumShape == Shape.Flag || marker.m_symbol.m_enumShape == Shape.FlagLightning)
				{
					y1 = -((int)(marker.m_symbol.m_fHeight / 2f));
					x1 = (int)((marker.m_symbol.m_fWidth / 2f) + (dashLength / 2f));

					fLabelYCoordFinal = fLabelYCoordFinal + y1;
					fLabelXCoordFinal = fLabelXCoordFinal + x1;

				}

				// The label's XT is passed by reference, and J is taken from ER.WB with the label
				// text and font.
				GH command = new GH(marker, null, marker.m_label.m_strTitleText, new PointFloat(fLabelXCoordFinal, fLabelYCoordFinal), marker.m_label.m_font, marker.m_label.m_color, alignHoriz, alignVert, marker.m_label.m_dAngle, ref marker.m_label.XT);
				command.J = ER.WB(marker.m_label.m_strTitleText, marker.m_label.m_font);

				// Shadow commands are added before the label so they render under it.
				if (marker.m_label.m_shadow != null)
				{
					listCommands.AddRange(marker.m_label.m_shadow.JYC(command));
				}
				listCommands.Add(command);

				// XT is measured again with a font at 0.9 of the size; that size and the position
				// from KCC give the background rectangle, centred on that position.
				Font measureFont = new Font(marker.m_label.m_font.FontFamily, marker.m_label.m_font.Size * 0.9f, marker.m_label.m_font.Style);
				marker.m_label.XT = ER.WB(marker.m_label.m_strTitleText, measureFont);

				PointFloat finalPosCmd = KCC(command,
					new LightningChartUltimate.ZE(ER.WB));

				RectangleF rectBG = new RectangleF(finalPosCmd.X - marker.m_label.XT.Width / 2,
					finalPosCmd.Y - marker.m_label.XT.Height / 2,
					marker.m_label.XT.Width,
					marker.m_label.XT.Height);

				XLC(rectBG, new PointFloat(0.5f, 0.5f), marker.m_label.m_fill, false, RectangleF.Empty, marker.m_label.m_dAngle, marker.m_label.m_border.m_style, marker.m_label.m_border.m_fWidth, marker.m_label.m_border.m_color1, marker.m_label.m_border.m_color2);
			}
		}

		/// <summary>
		/// Draws every visible stock series bound to this X axis; nothing is drawn when ER is null.
		/// </summary>
		private void DrawStocks(Arction.LightningChartUltimate.Axes.AxisX axisX, double dMinimumVisibleValue, double dMaximumVisibleValue)
		{
			if (ER == null) { return; }

			RectangleF rectGraphRenderRegion = ER.MB();

			// This white brush is passed to ER.AB before each stick, body or tick when the series
			// has an HCB.
			OC brush = ER.KB(rectGraphRenderRegion, 0, Color.White, Color.White, 0);

			// With no axis layout set, Layered is assumed.
			YAxesLayout layout = YAxesLayout.Layered;
			if (m_viewXY.m_axisLayout != null)
			{
				layout = m_viewXY.m_axisLayout.m_YAxesLayout;
			}

			foreach (StockSeries series in m_viewXY.m_listStockStickSeries)
			{
				if (!series.m_bVisible || series.CB != axisX)
				{
					continue;
				}
				// Series without a Y axis, or whose FIB is 0, have nothing to draw and skip the
				// VKC and CQB calls at the end too.
				if (series.DB == null || series.FIB == 0)
				{
					continue;
				}
				int iYAxisSolveIndex = m_viewXY.m_listYAxes.IndexOf(series.DB);

				// This uses the layout resolved above, which defaults to Layered when
				// m_axisLayout is null. In the Layered layout every series solves against index 0.
				if (layout == YAxesLayout.Layered)
				{
					iYAxisSolveIndex = 0;
				}

				// IndexOf returns -1 when the series' Y axis is not in the view's list; in the
				// Layered layout the index was forced to 0, so this never skips there.
				if (iYAxisSolveIndex < 0)
				{
					continue;
				}

				float m_iGraphCoordAxisYTop;
				float m_iGraphCoordAxisYHeight;
				// The Y axis segment's top and height are used both to clip and to build the HCB
				// brush.
				series.DB.GetGraphSegmentTopAndHeight(out m_iGraphCoordAxisYTop, out m_iGraphCoordAxisYHeight);

				// Solve time coordinates first
				double dTempXIB = series.XIB;
				series.XIB = dMinimumVisibleValue;
				int iTempAxisXSolveIndex = series.ZIB;
				series.ZIB = -1;
				StockSeriesPointCoordinates[] stockPointCoordinates = series.GRB(dMinimumVisibleValue
					, dMaximumVisibleValue
					, QM
					, m_viewXY.m_iMarginLeft
					, m_viewXY.m_iMarginRight
					, 0
					, dMinimumVisibleValue
					, 0
					, 0);
				series.XIB = dTempXIB;
				series.ZIB = iTempAxisXSolveIndex;

				// A null result draws nothing, but VKC and CQB still run for the series.
				if (stockPointCoordinates != null)
				{
					// The up and down colors are captured once; each candle body's fill is set
					// from them before drawing and restored afterwards.
					Color colorBitmapUp = series.m_colorStickUp;
					Color colorBitmapDown = series.m_colorStickDown;
					Color solidColorUp = series.m_fillUp.m_color;
					Color solidColorDown = series.m_fillDown.m_color;
					Color GradientColorUp = series.m_fillUp.m_colorGradient;
					Color GradientColorDown = series.m_fillDown.m_colorGradient;

					LineStyle lineStyle = new LineStyle((IChartNode)null);

					// With the Y limit on and a Stacked or Segmented layout, drawing is clipped to
					// the axis segment within the graph region; a region spanning 0 to 500 and a
					// segment at 300 with height 300 give a clip from 300 to 500.
					RectangleF rectGraph = rectGraphRenderRegion;
					if (series.m_bLimitYToStackSegment)
					{
						if (layout == YAxesLayout.Stacked || layout == YAxesLayout.Segmented)
						{
							rectGraph = new RectangleF(rectGraphRenderRegion.Left, m_iGraphCoordAxisYTop, rectGraphRenderRegion.Width, m_iGraphCoordAxisYHeight);
							rectGraph.Intersect(rectGraphRenderRegion);
							ER.NB(rectGraph);
						}
						else
						{
							ER.NB(rectGraphRenderRegion);
						}
					}
					else
					{
						ER.NB(rectGraphRenderRegion);
					}

					OC openGLBrush = null;

					if (series.HCB != null)
					{
						openGLBrush = MLC(series, dMinimumVisibleValue, dMaximumVisibleValue, m_iGraphCoordAxisYTop, m_iGraphCoordAxisYHeight);
					}

					// One LineStyle is reused for every point: its color and width are reset each
					// time, and the open/close ticks use it too.
					for (int i = 0; i < stockPointCoordinates.Length; i++)
					{
						StockSeriesPointCoordinates point = stockPointCoordinates[i];
						lineStyle.m_color = stockPointCoordinates[i].CloseAboveOpen ? colorBitmapUp : colorBitmapDown;
						lineStyle.m_fWidth = series.m_iStickWidth;
						OC stickLine = ER.IB(new PointFloat[] { point.High, point.Low }, true, lineStyle, false);

						// This ER call sequence repeats before every draw below whenever the
						// series has an HCB brush.
						if (openGLBrush != null)
						{
							ER.BB();
							ER.AB(brush);
							ER.CB();
							ER.DB(openGLBrush);
						}
						ER.V(stickLine);

						// Candle bodies fill point.Range with the up or down fill, drawn with the
						// series border under m_viewXY.ZOB.
						if (series.m_style == StockStyle.CandleStick || series.m_style == StockStyle.OptimizedCandleStick)
						{
							PointFloat point00 = new PointFloat(0.5f, 0.5f);
							Fill fill = stockPointCoordinates[i].CloseAboveOpen ? series.m_fillUp : series.m_fillDown;

							Color solidColorSaved = fill.m_color;
							Color gradientColorSaved = fill.m_colorGradient;

							fill.m_color = stockPointCoordinates[i].CloseAboveOpen ? solidColorUp : solidColorDown;
							fill.m_colorGradient = stockPointCoordinates[i].CloseAboveOpen ? GradientColorUp : GradientColorDown;

							if (openGLBrush != null)
							{
								ER.BB();
								ER.AB(brush);
								ER.CB();
								ER.DB(openGLBrush);
							}

							XLC(point.Range, point00, fill, false, m_viewXY.ZOB, 0, series.m_border.Style, series.m_border.m_fWidth, series.m_border.m_color1, series.m_border.m_color2);

							fill.m_color = solidColorSaved;
							fill.m_colorGradient = gradientColorSaved;
						}
						else
						{
							if (openGLBrush != null)
							{
								ER.BB();
								ER.AB(brush);
								ER.CB();
								ER.DB(openGLBrush);
							}

							// Ticks are drawn instead of a body: the left tick runs from the range
							// edge to the stick and the right tick from the stick to the other
							// edge, one at the range's bottom and one at its top, swapped between
							// up and down points. A reversed X axis swaps the outer ends.
							if (stockPointCoordinates[i].CloseAboveOpen)
							{
								PointFloat point1 = new PointFloat(point.Range.Left, point.Range.Bottom);
								if (axisX.m_bReversed) { point1.X = point.Range.Right; }
								PointFloat point2 = new PointFloat(point.Low.X, point.Range.Bottom);

								OC line = ER.IB(new PointFloat[] { point1, point2 }, true, lineStyle, false);
								ER.V(line);

								PointFloat point3 = new PointFloat(point.Low.X, point.Range.Top);
								PointFloat point4 = new PointFloat(point.Range.Right, point.Range.Top);
								if (axisX.m_bReversed) { point4.X = point.Range.Left; }
								line = ER.IB(new PointFloat[] { point3, point4 }, true, lineStyle, false);
								ER.V(line);
							}
							else
							{
								PointFloat point1 = new PointFloat(point.Range.Left, point.Range.Top);
								if (axisX.m_bReversed) { point1.X = point.Range.Right; }
								PointFloat point2 = new PointFloat(point.High.X, point.Range.Top);

								OC line = ER.IB(new PointFloat[] { point1, point2 }, true, lineStyle, false);
								ER.V(line);

								PointFloat point3 = new PointFloat(point.Low.X, point.Range.Bottom);
								PointFloat point4 = new PointFloat(point.Range.Right, point.Range.Bottom);
								if (axisX.m_bReversed) { point4.X = point.Range.Left; }
								line = ER.IB(new PointFloat[] { point3, point4 }, true, lineStyle, false);
								ER.V(line);
							}
						}
					}
				}

				// Both calls run for each drawn series after its points, using the axis' full
				// minimum and maximum rather than the visible range.
				VKC(axisX.m_dMinimum, axisX.m_dMaximum, series, 0);

				series.CQB();
			}
		}
	}
}
