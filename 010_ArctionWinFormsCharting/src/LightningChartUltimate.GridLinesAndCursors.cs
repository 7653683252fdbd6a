/*
 * Builds point lists for minor grid lines and for dashed line patterns on an XY chart, and draws
 * the line-series cursors bound to one X axis. HZC and IZC turn major tick values into pairs of
 * points, one pair per minor line, with evenly spaced minor values; IZC also reaches one log-base
 * step past the outer majors. JZC cuts such pairs into dash or dot segments between the view
 * margins. KZC walks the cursor list for one drawing layer, resolves each cursor's axis and
 * optionally snaps it to series data. It then draws hair-cross bars, the vertical line and
 * tracking marks, and rebuilds the hit rectangles of the tracked points. JZC and KZC read the
 * margins of m_viewXY and the values au and at; KZC turns off anti-aliasing in m_rd and
 * temporarily changes its clip rectangle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Views.ViewXY;

namespace Arction.WinForms.Charting
{
	sealed public partial class LightningChartUltimate : UserControl, IChartNode, A.JE
	{
		#region draw functions
		/// <summary>
		/// Returns a flat array in which each pair of points is one minor line, running from
		/// lineStart to lineEnd: vertical at the mapped pixel for an AxisX, horizontal otherwise.
		/// Minor values split every major interval evenly into m_iMinorDivCount parts. Further
		/// minors are added below the first and above the last major, kept only when their pixel
		/// stays inside the pixel range. Returns null when there are no major values.
		/// </summary>
		PointFloat[] HZC(double[] majorValues, AxisXYBase axis, double position,
			double reserved, double rangeMin, double rangeMax, float lineStart, float lineEnd, float pixelMin, float pixelMax)
		{
			AxisX axisX = axis as AxisX;
			AxisY axisY = axis as AxisY;
			bool reverse = axis.m_bReversed;

			float originalMin = pixelMin;
			float originalMax = pixelMax;
			// Only the bounds used by the outer-minor checks are swapped for a reversed axis; LLE
			// still gets the unswapped originalMin and originalMax.
			if (reverse)
			{
				float tmp = pixelMin;
				pixelMin = pixelMax;
				pixelMax = tmp;
			}

			int minorTickCount = axis.m_iMinorDivCount;
			int majorTickCount = majorValues.Length;
			if (majorTickCount == 0)
			{
				return null;
			}

			// Line capacity is (n-1)*m interior plus m on each side, above the real maximum of
			// (n+1)*(m-1) lines because each interval adds m-1 lines; two points per line.
			// Example: 3 majors and 4 divisions give capacity 16 and an array of 32 points, with
			// at most 24 filled. With zero divisions the array is empty and no loop adds anything.
			int capacity = (majorTickCount - 1) * minorTickCount + 2 * minorTickCount;
			PointFloat[] res = new PointFloat[2 * capacity];
			int count = 0;
			double val1 = majorValues[0];
			// With a single major value the next major is taken one major-division step above it,
			// so the outer minors still get a spacing.
			double val2 = val1 + axis.m_dMajorDivMagnitude;
			if (1 < majorTickCount)
			{
				val2 = majorValues[1];
			}

			double minorStep = (val2 - val1) / minorTickCount;
			double curr;

			// j runs from 1 to m-1, so the major positions themselves are skipped. Example: majors
			// 0 and 10 with 5 divisions give minors at 2, 4, 6 and 8.
			for (int i = 0; i < majorTickCount - 1; i++)
			{
				val1 = majorValues[i];
				val2 = majorValues[i + 1];
				minorStep = (val2 - val1) / minorTickCount;
				for (int j = 1; j < minorTickCount; j++)
				{
					curr = val1 + minorStep * j;
					if (axisX != null)
					{
						// Pixels are rounded to whole values before being stored.
						float px = MathRoutines.RoundToInt((float)axisX.LLE(position, 0, 0, curr, rangeMin, rangeMax, originalMin, originalMax));
						res[count].X = px;
						res[count].Y = lineStart;
						res[count + 1].X = px;
						res[count + 1].Y = lineEnd;
					}
					else
					{
						float px = MathRoutines.RoundToInt(
							(float)axisY.XMD(curr));
						res[count].X = lineStart;
						res[count].Y = px;
						res[count + 1].X = lineEnd;
						res[count + 1].Y = px;
					}
					count += 2;
				}
			}

			// Minors below the first major use the spacing of the first interval and step
			// downwards from it.
			val1 = majorValues[0];
			val2 = val1 + axis.m_dMajorDivMagnitude;
			if (1 < majorTickCount)
			{
				val2 = majorValues[1];
			}

			minorStep = (val2 - val1) / minorTickCount;
			for (int i = 1; i < minorTickCount; i++)
			{
				double before = val1 - minorStep * i;
				if (axisX != null)
				{
					float px = MathRoutines.RoundToInt((float)axisX.LLE(position, 0, 0, before, rangeMin, rangeMax, originalMin, originalMax));
					// Keeps the line only while it has not passed the edge that lower values move
					// toward: originalMin normally, or originalMax, now held in pixelMin, when
					// reversed.
					if (pixelMin <= px && !reverse || px <= pixelMin && reverse)
					{
						res[count].X = px;
						res[count].Y = lineStart;
						res[count + 1].X = px;
						res[count + 1].Y = lineEnd;
						count += 2;
					}
				}
				else
				{
					float px = MathRoutines.RoundToInt(
						(float)axisY.XMD(before));
					// On the Y axis the kept side is bounded by pixelMax instead, which holds the
					// original pixelMin when reversed.
					if ((px <= pixelMax && !reverse) || (px >= pixelMax && reverse))
					{
						res[count].X = lineStart;
						res[count].Y = px;
						res[count + 1].X = lineEnd;
						res[count + 1].Y = px;
						count += 2;
					}
				}
			}

			// Minors above the last major step upwards by minorStep as last computed, which is the
			// spacing of the first interval.
			double val = majorValues[majorTickCount - 1];
			for (int i = 1; i < minorTickCount; i++)
			{
				double after = val + minorStep * i;
				if (axisX != null)
				{
					float px = MathRoutines.RoundToInt((float)axisX.LLE(position, 0, 0, after, rangeMin, rangeMax, originalMin, originalMax));
					if (px <= pixelMax && !reverse || pixelMax <= px && reverse)
					{
						res[count].X = px;
						res[count].Y = lineStart;
						res[count + 1].X = px;
						res[count + 1].Y = lineEnd;
						count += 2;
					}
				}
				else
				{
					float px = MathRoutines.RoundToInt(
						(float)axisY.XMD(after));
					if (px >= pixelMin && !reverse || px <= pixelMin && reverse)
					{
						res[count].X = lineStart;
						res[count].Y = px;
						res[count + 1].X = lineEnd;
						res[count + 1].Y = px;
						count += 2;
					}
				}
			}

			// Trims the array to the points actually written, so callers get exactly two points
			// per line.
			if (count < capacity * 2)
			{
				Array.Resize(ref res, count);
			}

			return res;
		}

		/// <summary>
		/// Log-scale counterpart of HZC. majorPoints is read only for its length, as pairs, so
		/// majorPoints.Length / 2 major values are used. Each interval is split into minorCount
		/// even value steps starting at its lower major, mapped with XMD for an AxisX or PJE for an
		/// AxisY, without rounding. Extra ticks reach one log-base step below the first and above
		/// the last major and are clipped against pixelMin and pixelMax.
		/// </summary>
		PointFloat[] IZC(
			PointFloat[] majorPoints, double[] majorValues, bool isXAxis, int minorCount,
			float lineStart, float lineEnd, float pixelMin, float pixelMax, bool reversed, double logBase, AxisBase axis)
		{
			int majorTickCount = majorPoints.Length / 2;
			if (majorTickCount == 0)
			{
				return null;
			}

			// Here each of the three loops can emit its full count, so the array can be filled
			// exactly; the resize only happens when outer ticks are clipped.
			int capacity = (majorTickCount - 1) * minorCount + 2 * minorCount;
			PointFloat[] res = new PointFloat[2 * capacity];
			int count = 0;

			float px, py;

			double kf1, curr;

			AxisX axisX = null;
			AxisY axisY = null;
			if (isXAxis)
			{
				axisX = axis as AxisX;
			}
			else
			{
				axisY = axis as AxisY;
			}

			// Example: majors 10 and 100 with minorCount 9 give kf1 = 10 and ticks at 10, 20, ...,
			// 90; 100 comes from the next interval or from the upper loop.
			for (int i = 0; i < majorTickCount - 1; i++)
			{
				kf1 = (majorValues[i + 1] - majorValues[i]) / minorCount;
				curr = majorValues[i];
				if (isXAxis)
				{
					for (int j = 0; j < minorCount; j++)
					{
						px = axisX.XMD(curr, false);
						res[count].X = px;
						res[count].Y = lineStart;
						res[count + 1].X = px;
						res[count + 1].Y = lineEnd;
						count += 2;
						curr += kf1;
					}
				}
				else
				{
					for (int j = 0; j < minorCount; j++)
					{
						// PJE gets the start and the length of the pixel range rather than both
						// ends.
						py = axisY.PJE(curr, pixelMin, pixelMax - pixelMin);
						res[count].X = lineStart;
						res[count].Y = py;
						res[count + 1].X = lineEnd;
						res[count + 1].Y = py;
						count += 2;
						curr += kf1;
					}
				}
			}

			curr = majorValues[0];
			// Below the first major the step divides the range down to majorValues[0] / logBase.
			// Example: 10 with log base 10 and 9 divisions gives kf1 = 1 and ticks at 10, 9, ...,
			// 2.
			kf1 = (majorValues[0] - majorValues[0] / logBase) / minorCount;
			for (int i = 0; i < minorCount; i++)
			{
				if (isXAxis)
				{
					px = axisX.XMD(curr, false);
					// pixelMin and pixelMax are never swapped in this method, so the reversed flag
					// alone picks which bound applies.
					if ((px <= pixelMax && reversed) || (px >= pixelMin && !reversed))
					{
						res[count].X = px;
						res[count].Y = lineStart;
						res[count + 1].X = px;
						res[count + 1].Y = lineEnd;
						count += 2;
					}
				}
				else
				{
					py = axisY.PJE(curr, pixelMin, pixelMax - pixelMin);
					if ((py <= pixelMax && !reversed) || (py >= pixelMin && reversed))
					{
						res[count].X = lineStart;
						res[count].Y = py;
						res[count + 1].X = lineEnd;
						res[count + 1].Y = py;
						count += 2;
					}
				}

				curr -= kf1;
			}

			curr = majorValues[majorTickCount - 1];
			// Above the last major the step covers the range up to majorValues[last] * logBase:
			// 100 with base 10 and 9 divisions gives kf1 = 100 and ticks at 100, 200, ..., 900.
			kf1 = (majorValues[majorTickCount - 1] * logBase - majorValues[majorTickCount - 1]) / minorCount;
			for (int i = 0; i < minorCount; i++)
			{
				if (isXAxis)
				{
					px = axisX.XMD(curr, false);
					if ((px >= pixelMin && reversed) || (px <= pixelMax && !reversed))
					{
						res[count].X = px;
						res[count].Y = lineStart;
						res[count + 1].X = px;
						res[count + 1].Y = lineEnd;
						count += 2;
					}

				}
				else
				{
					py = axisY.PJE(curr, pixelMin, pixelMax - pixelMin);
					if ((py >= pixelMin && !reversed) || (py <= pixelMax && reversed))
					{
						res[count].X = lineStart;
						res[count].Y = py;
						res[count + 1].X = lineEnd;
						res[count + 1].Y = py;
						count += 2;
					}
				}

				curr += kf1;
			}

			if (count < capacity * 2)
			{
				Array.Resize(ref res, count);
			}

			return res;
		}

		/// <summary>
		/// Expands each line, given as a pair in linePoints, into short segments that reproduce
		/// options.m_enumPattern across the view; the result again holds two points per segment.
		/// Only the first point of each pair is read: its X for vertical lines, its Y for
		/// horizontal ones. Returns null when linePoints is null or when au or at is not positive.
		/// </summary>
		PointFloat[] JZC(PointFloat[] linePoints, bool vertical, GridOptions options)
		{
			if (linePoints == null || au <= 0 || at <= 0)
			{
				return null;
			}

			int pointCount = linePoints.Length;
			float from = 0;
			float to = 0;
			// The span runs from the top margin to at minus the bottom margin for vertical lines,
			// and from the left margin to au minus the right margin otherwise.
			if (vertical)
			{
				from = m_viewXY.m_iMarginTop;
				to = at - m_viewXY.m_iMarginBottom;
			}
			else
			{
				from = m_viewXY.m_iMarginLeft;
				to = au - m_viewXY.m_iMarginRight;
			}

			// A pattern repeats every gap pixels. lb holds pcount start and end offset pairs
			// inside one period, and lcount counts periods, rounded up so they cover the whole
			// span.
			int pcount = 1;
			int gap = 5;
			int lcount = 1;
			float[] lb;
			// Dash: the period is 5 times the scale, with one segment over its first half.
			if (options.m_enumPattern == LinePattern.Dash)
			{
				pcount = 1;
				gap *= options.m_iPatternScale;
				lcount = (int)Math.Ceiling((to - from) / gap);
				lb = new float[pcount * 2];
				lb[0] = 0f;
				lb[1] = 0.5f * gap;
			}
			else if (options.m_enumPattern == LinePattern.Dot)
			{
				// Dot: the period is 4 times the scale, with a segment over its first fifth.
				// Example: scale 1 and a span from 10 to 30 give lcount 5 and lb {0, 0.8}, which
				// rounds to segments 10-11, 14-15, ..., 26-27.
				pcount = 1;
				gap = 4;
				gap *= options.m_iPatternScale;
				lcount = (int)Math.Ceiling((to - from) / gap);
				lb = new float[pcount * 2];
				lb[0] = 0f;
				lb[1] = 0.2f * gap;
			}
			else if (options.m_enumPattern == LinePattern.DashDot)
			{
				// DashDot: two segments per period, one over the first 40 percent and a short one
				// from 65 to 75 percent.
				pcount = 2;
				gap *= options.m_iPatternScale;
				lcount = (int)Math.Ceiling((to - from) / gap);
				lb = new float[pcount * 2];
				lb[0] = 0f;
				lb[1] = 0.4f * gap;
				lb[2] = 0.65f * gap;
				lb[3] = 0.75f * gap;
			}
			else if (options.m_enumPattern == LinePattern.SmallDot)
			{
				pcount = 1;
				gap = 2;
				gap *= options.m_iPatternScale;
				lcount = (int)Math.Ceiling((to - from) / gap);
				lb = new float[pcount * 2];
				lb[0] = 0f;
				lb[1] = 0.5f * gap;
			}
			else
			{
				// Any other pattern is drawn solid: one period whose single segment covers the
				// whole span.
				pcount = 1;
				lcount = 1;

				lb = new float[pcount * 2];
				lb[0] = 0;
				lb[1] = to - from;
			}

			int count = lcount * pcount;
			int capacity = pointCount / 2;
			PointFloat[] rt = null;
			// Point count is one line per input pair, times lcount periods, times pcount segments,
			// times two ends. When this is zero or negative, as when the span is inverted, nothing
			// is allocated and null is returned.
			if (capacity != 0 && capacity * count * 2 > 0)
			{
				rt = new PointFloat[capacity * count * 2];
				int cr = 0;
				for (int m = 0; m < pointCount; m += 2)
				{
					for (int n = 0; n < lcount; n++)
					{
						for (int l = 0; l < pcount * 2; l++)
						{
							if (vertical)
							{
								rt[cr].X = linePoints[m].X;
								// Offsets inside the period are rounded to whole pixels; the
								// period start from + n * gap is not.
								rt[cr++].Y = from + n * gap + (float)ChartTools.RoundToNearestInterval(lb[l], 1d);
							}
							else
							{
								rt[cr].X = from + n * gap + (float)ChartTools.RoundToNearestInterval(lb[l], 1d);
								rt[cr++].Y = linePoints[m].Y;
							}
						}
					}
				}
			}

			return rt;
		}
		#endregion

		/// <summary>
		/// Draws the line-series cursors whose m_bBehind equals behindSeries and whose axis is
		/// axisX. minimum and maximum go to the pixel mapping, and segmentIndex goes to JLE before
		/// the scale-break lookup. Cursors without an axis get one from m_iAssignXAxisIndex when
		/// that index is in range. Tracking or snapping cursors are matched against series on the
		/// same axis and may move to the snapped value; the tracked points they collect are marked
		/// and become hit rectangles.
		/// </summary>
		void KZC(
			AxisX axisX, double minimum, double maximum, bool behindSeries, int segmentIndex)
		{
			int cursorCount = m_viewXY.m_listCursors != null ? m_viewXY.m_listCursors.Count : 0;
			if (cursorCount < 1)
			{
				return;
			}

			// Anti-aliasing is turned off while cursors are drawn.
			m_rd.EnableAntiAlias(false);

			// Runs from the last cursor to the first, so the first cursor in the list is drawn
			// last and ends up on top.
			for (int i = cursorCount - 1; i >= 0; i--)
			{
				LineSeriesCursor cursor = m_viewXY.m_listCursors[i];
				if (cursor.m_bBehind == behindSeries)
				{
					if (cursor != null)
					{
						cursor.YEC(m_viewXY);
					}

					// An unassigned cursor is bound here; once DP is set, later passes keep that
					// axis.
					if (cursor.DP == null && cursor.m_iAssignXAxisIndex >= 0)
					{
						if (cursor.m_iAssignXAxisIndex < (m_viewXY.m_listXAxes != null ? m_viewXY.m_listXAxes.Count : 0))
						{
							cursor.DP = m_viewXY.m_listXAxes[cursor.m_iAssignXAxisIndex];
						}
					}

					// A new list per cursor, filled only for tracking cursors of this axis and
					// read by both the marking and the rectangle code below.
					List<PointInt> pointsForPointMarking = new List<PointInt>();

					if (cursor.Visible && cursor.DP == axisX)
					{
						float za = 0;
						if (cursor.CP)
						{
							za =
								cursor.DP.XMD(cursor.m_dXValue, minimum, maximum);
						}
						else
						{
							za =
								axisX.XMD(
									cursor.m_dXValue, minimum, maximum);
						}

						// zaPixel keeps the mapped X before any scale-break adjustment; the series
						// are solved at this pixel.
						float zaPixel = za;

						// When IB holds for za and JLE accepts the segment, the cursor is moved to
						// the nearer edge of the scale break EME returns for its value. Example: a
						// break from 100 to 200 and value 130 give distances 30 and 70, so the
						// begin edge is used.
						if (ChartTools.IB(za) && cursor.DP.JLE(segmentIndex))
						{
							ScaleBreak scaleBreak = cursor.DP.EME(cursor.m_dXValue);
							if (scaleBreak != null)
							{
								if (Math.Abs(scaleBreak.m_dBegin - cursor.m_dXValue) < Math.Abs(scaleBreak.m_dEnd - cursor.m_dXValue))
								{
									za = cursor.DP.XMD(scaleBreak.m_dBegin, false);
								}
								else
								{
									za = cursor.DP.XMD(scaleBreak.m_dEnd, false);
								}
							}
						}

						// Cursors for which IB still holds, or that lie outside the left and right
						// margins, are skipped whole. The continue also skips the rectangle
						// rebuild at the end, so their m_listTrackPointRectangles stay as they
						// were.
						if (ChartTools.IB(za) || za < m_viewXY.m_iMarginLeft || za > au - m_viewXY.m_iMarginRight)
						{
							continue;
						}

						if (cursor.m_enumStyle == CursorStyle.HairCrossTracking
							|| cursor.m_enumStyle == CursorStyle.PointTracking || cursor.m_bSnapToPoints)
						{
							System.Collections.Generic.IList<PointLineSeriesBase> lineSeries
								= m_viewXY.GetAllLineSeries();

							// The current clip is saved and put back after both series loops.
							RectangleF clipRect = m_rd.GetClipRect();
							// Set clip rect here to stop marks outside view.
							m_rd.SetClipRect(m_viewXY.ZT);

							bool snapFound = false;
							double nearestX = 0d;

							// previousX is the value before snapping; the cursor is moved only
							// when a snap is found at a different value.
							double previousX
								= cursor.m_dXValue;

							double nearestDistance = 0d;
							foreach (PointLineSeriesBase series in lineSeries)
							{
								if (series.m_bVisible && series.m_bEnableCursorTracking
									&& series.DP == axisX)
								{
									float coordinate = za;
									LineSeriesCoordinateSolveResult solveResult = default(LineSeriesCoordinateSolveResult);

									// Freeform series are not tracked. HighLow and progressive
									// single-line series get a solve result first; any other kind
									// passes the default result to LZC.
									if (!(series is FreeformPointLineSeries))
									{
										if (series is HighLowSeriesBase)
										{
											solveResult =
												((ISingleLineSeriesSolveResultReturningSeries)
												(series as HighLowSeriesBase)).
												SolveYCoordAtXCoord(zaPixel, false);
										}
										else if (series is ProgressiveSingleLineSeriesBase)
										{
											solveResult =
												((ISingleLineSeriesSolveResultReturningSeries)
												(series as ProgressiveSingleLineSeriesBase)).
												SolveYCoordAtXCoord(zaPixel, false);
										}

										// LZC shares snapFound, nearestX, nearestDistance,
										// coordinate and solveResult by reference across the
										// series loop and can add points to pointsForPointMarking.
										LZC(
											axisX, minimum, maximum, cursor, pointsForPointMarking, ref snapFound,
											ref nearestX, previousX, ref nearestDistance, series, ref coordinate, ref
											solveResult, true);
									}
								}
							}

							// Now we have the snapped point.
							if (snapFound && nearestX != previousX)
							{
								// AKD gets the snapped value, and so does CKD, under a lock on DD,
								// when DD is set.
								cursor.AKD(nearestX);
								if (DD != null)
								{
									lock (DD)
									{
										cursor.CKD(DD, nearestX);
									}
								}
							}

							System.Collections.Generic.IList<HighLowSeriesBase> highLowSeries =
								m_viewXY.GetAllHighLowSeries();
							// To get candlestick series drawn last, it is drawn in separate loop.
							foreach (HighLowSeriesBase series in highLowSeries)
							{
								if (series.m_bVisible && series.m_bEnableCursorTracking && series.DP == axisX)
								{
									float coordinate = za;
									// Recalculate coordinate.
									LineSeriesCoordinateSolveResult solveResult =
										((ISingleLineSeriesSolveResultReturningSeries)series).SolveYCoordAtXCoord(zaPixel, false);

									// Series whose solve status is not OK add no bars and no
									// marks.
									if (solveResult.SolveStatus == LineSeriesSolveStatus.OK)
									{
										bool singlePoint = false;

										// Snapping replaces the cursor pixel with the nearest data
										// X from the solve; otherwise a one-point result switches
										// the code below to the bottom and top coordinates from
										// MZC.
										if (cursor.m_bSnapToPoints)
										{
											coordinate
												= solveResult.NearestX;
										}
										else if (solveResult.PointCount == 1)
										{
											singlePoint = true;
										}

										float bottomCoordinate = 0;
										float topCoordinate = 0;
										// MZC may change coordinate and fills bottomCoordinate and
										// topCoordinate.
										MZC(
											series, ref coordinate, solveResult,
											singlePoint, ref bottomCoordinate, ref topCoordinate, minimum, maximum);

										if (cursor.m_enumStyle == CursorStyle.HairCrossTracking)
										{
											// Thin hair-crosses are one pixel wide. Otherwise the
											// cursor line width is used and the bar is moved up by
											// half of it, so it is centred on the value.
											float lineWidth = 1f;
											float lineY = 0f;
											if (cursor.m_bThinHairCross)
											{
												lineWidth = 1f;
											}
											else
											{
												lineWidth = cursor.m_lineStyle.m_fWidth;
											}

											Color hairColor;
											if (cursor.m_bHairCrossColorMixing)
											{
												// Color mixing blends the cursor and series line
												// colors with CalculateGradient at 40.
												hairColor
													= ExtensionsClass.CalculateGradient(cursor.m_lineStyle.m_color, series.m_lineStyle.m_color, 40);
											}
											else
											{
												hairColor = cursor.m_lineStyle.m_color;
											}

											// Area series get one bar at the top of the solve
											// result, or half a pixel above bottomCoordinate for a
											// single point; other high-low series get a top and a
											// bottom bar.
											if (series is AreaSeries)
											{
												if (cursor.m_bThinHairCross)
												{
													lineY = solveResult.CoordTop;
												}
												else
												{
													lineY = solveResult.CoordTop - lineWidth / 2;
												}

												if (singlePoint)
												{
													lineY = bottomCoordinate - 0.5F;
												}

												// Bars span the plot width, from the left margin to
												// au minus the right margin.
												RectangleF hairRect = new RectangleF(
													m_viewXY.m_iMarginLeft, lineY,
													au - m_viewXY.m_iMarginLeft -
													m_viewXY.m_iMarginRight, lineWidth);
												m_rd.DrawRect(hairRect, hairColor);
											}
											else
											{
												if (singlePoint)
												{
													if (cursor.m_bThinHairCross)
													{
														lineY = topCoordinate;
													}
													else
													{
														lineY = topCoordinate - (lineWidth / 2);
													}
												}
												else if (cursor.m_bThinHairCross)
												{
													lineY = solveResult.CoordTop;
												}
												else
												{
													lineY = solveResult.CoordTop - lineWidth / 2;
												}

												RectangleF hairRect = new RectangleF(
													m_viewXY.m_iMarginLeft, lineY,
													au - m_viewXY.m_iMarginLeft -
													m_viewXY.m_iMarginRight, lineWidth);
												m_rd.DrawRect(hairRect, hairColor);
												if (singlePoint)
												{
													if (cursor.m_bThinHairCross)
													{
														lineY = bottomCoordinate;
													}
													else
													{
														lineY = bottomCoordinate - (lineWidth / 2);
													}
												}
												else if (cursor.m_bThinHairCross)
												{
													lineY = solveResult.CoordBottom;
												}
												else
												{
													lineY = solveResult.CoordBottom - lineWidth / 2;
												}

												hairRect.Y = lineY;
												m_rd.DrawRect(hairRect, hairColor);
											}
										}
										else if (cursor.m_enumStyle == CursorStyle.PointTracking)
										{
											float pointY = solveResult.CoordBottom;

											// PointTracking marks the bottom value only for
											// HighLowSeries, while every series gets a top mark;
											// coordinates are truncated to integers.
											if (series is HighLowSeries)
											{
												if (singlePoint)
												{
													pointY = bottomCoordinate;
												}

												pointsForPointMarking.Add(new PointInt(
															(int)coordinate, (int)pointY));
											}

											if (singlePoint)
											{
												pointY = topCoordinate;
											}
											else
											{
												pointY = solveResult.CoordTop;
											}

											pointsForPointMarking.Add(new PointInt(
														(int)coordinate, (int)pointY));
										}
									}
								}
							}

							m_rd.SetClipRect(clipRect);
						}


						// Full-height cursors start at 0 with at as height, others at the top
						// margin with ZT.Height. The fourth RectangleF argument is a height, so
						// the line ends at top + bottom.
						int top = 0;
						int bottom = at;
						if (!cursor.m_bFullHeight)
						{
							top = m_viewXY.m_iMarginTop;
							bottom = m_viewXY.ZT.Height;
						}

						// Example: za 100.3 and width 3 give 100.3 - 1.5 + 0.5 = 99.3, rounded to
						// 99; the line is then drawn at XTop = 99 + 1.5 = 100.5.
						int lineLeft = MathRoutines.RoundToInt(
							(float)za - cursor.m_lineStyle.m_fWidth / 2 + 0.5f);

						cursor.m_rectVerticalLine =
							new RectangleF(lineLeft, top,
								cursor.m_lineStyle.m_fWidth, bottom);

						// A bitmap point shape gets a new texture from m_rd when J is negative or
						// the renderer reports it disposed.
						if (cursor.m_pointStyle.m_enumShape == Shape.Bitmap)
						{
							if (cursor.m_pointStyle.J < 0 ||
									m_rd.IsTextureDisposed(cursor.m_pointStyle.J))
							{
								cursor.m_pointStyle.J =
									m_rd.CreateTexture(cursor.m_pointStyle.m_bitmapImage,
										cursor.m_pointStyle.m_btBitmapAlphaLevel, false);
							}
						}

						// Is mouse moving above the vertical line?	
						if (cursor.IsHighlighted())
						{
							Color myColor = cursor.m_lineStyle.m_color;
							// Simple highlighting blends the line color halfway to white at the
							// same alpha; Blink increments ar and blends halfway to ad.
							if (cursor.m_mouseHighlight == MouseOverHighlight.Simple)
							{
								myColor =
									ExtensionsClass.CalculateGradient(cursor.m_lineStyle.m_color,
										Color.FromArgb(cursor.m_lineStyle.m_color.A, Color.White), 50);
							}
							else if (cursor.m_mouseHighlight == MouseOverHighlight.Blink)
							{
								this.ar++;
								myColor = ExtensionsClass.CalculateGradient(cursor.m_lineStyle.m_color,
									this.ad, 50);
							}

							float XTop = cursor.m_rectVerticalLine.Left + cursor.m_lineStyle.m_fWidth / 2;

							// cursor.VS is passed by reference, so the line draw data is stored on
							// the cursor between calls.
							m_rd.MakeLineDrawData(ref cursor.VS, new PointFloat[]
							{
								new PointFloat(XTop,cursor.m_rectVerticalLine.Top),
								new PointFloat(XTop,cursor.m_rectVerticalLine.Bottom)
							}, true,
							cursor.m_lineStyle.m_fWidth, cursor.m_lineStyle.m_enumPattern,
							cursor.m_lineStyle.m_iPatternScale, cursor.m_lineStyle.m_enumAntiAliasing,
							myColor.ToArgb(), (Arction.RenderingDefinitions.LineJointMitering)cursor.m_lineStyle.KO, false, false);
							m_rd.DrawWithDrawData(cursor.VS);

							if (cursor.m_enumStyle == CursorStyle.PointTracking)
							{
								// Highlighted marks use lightened point colors and a gray bitmap
								// tint. These are written into the cursor's own style, so the
								// originals and the clip rectangle are put back afterwards.
								RectangleF cl2 = m_rd.GetClipRect();
								// Set clip rect here to stop marks outside view.
								m_rd.SetClipRect(m_viewXY.ZT);

								// Point is getting highlighted.
								Color color1 = cursor.m_pointStyle.m_color1;
								Color color2 = cursor.m_pointStyle.m_color2;
								Color color3 = cursor.m_pointStyle.m_color3;
								Color colorB = cursor.m_pointStyle.m_colorBorder;
								Color tintBak = cursor.m_pointStyle.m_colorBitmapImageTint;

								// Lighten the colors for the highlight.
								cursor.m_pointStyle.m_color1 =
									ExtensionsClass.CalculateGradient(cursor.m_pointStyle.m_color1,
										Color.FromArgb(cursor.m_pointStyle.m_color1.A, Color.White), 50);
								cursor.m_pointStyle.m_color2 = ExtensionsClass.CalculateGradient(
									cursor.m_pointStyle.m_color2,
									Color.FromArgb(cursor.m_pointStyle.m_color2.A, Color.White), 50);

								cursor.m_pointStyle.m_color3 = ExtensionsClass.CalculateGradient(
									cursor.m_pointStyle.m_color2,
									Color.FromArgb(cursor.m_pointStyle.m_color3.A, Color.White), 50);
								cursor.m_pointStyle.m_colorBorder =
									ExtensionsClass.CalculateGradient(cursor.m_pointStyle.m_colorBorder,
										Color.FromArgb(cursor.m_pointStyle.m_colorBorder.A, Color.White), 50);

								cursor.m_pointStyle.m_colorBitmapImageTint = Color.Gray;

								// Anti-aliasing is switched only when it differs from the point
								// style's setting, and switched back after the marks.
								bool tmpAA = m_rd.AntiAliasActive();
								if (tmpAA != cursor.m_pointStyle.m_bAntialiasing)
								{
									m_rd.EnableAntiAlias(cursor.m_pointStyle.m_bAntialiasing);
								}

								// One draw data object is reused for every mark and disposed once
								// at the end.
								object drawData = null;
								foreach (PointInt tmp3 in pointsForPointMarking)
								{
									m_rd.UpdatePointShapeDrawData(ref drawData, tmp3.X, tmp3.Y,
										ExtensionsClass.XC(
										cursor.m_pointStyle));

									m_rd.DrawWithDrawData(drawData);
								}
								DrawData.Dispose(drawData);

								if (tmpAA != cursor.m_pointStyle.m_bAntialiasing)
								{
									m_rd.EnableAntiAlias(tmpAA);
								}

								// Reset back to normal.
								cursor.m_pointStyle.m_color1 = color1;
								cursor.m_pointStyle.m_color2 = color2;
								cursor.m_pointStyle.m_color3 = color3;
								cursor.m_pointStyle.m_colorBorder = colorB;

								cursor.m_pointStyle.m_colorBitmapImageTint = tintBak;

								m_rd.SetClipRect(cl2);
							}
						}
						else
						{
							// Mouse is not hovering above the vertical line.
							float XTop = cursor.m_rectVerticalLine.Left + cursor.m_lineStyle.m_fWidth / 2;
							m_rd.MakeLineDrawData(ref cursor.VS,
								new PointFloat[]
								{
									new PointFloat(XTop,cursor.m_rectVerticalLine.Top),
									new PointFloat(XTop,cursor.m_rectVerticalLine.Bottom)
								}, true,
							cursor.m_lineStyle.m_fWidth,
							cursor.m_lineStyle.m_enumPattern, cursor.m_lineStyle.m_iPatternScale,
							cursor.m_lineStyle.m_enumAntiAliasing,
							cursor.m_lineStyle.m_color.ToArgb(),
							(Arction.RenderingDefinitions.LineJointMitering)cursor.m_lineStyle.KO,
							false, false);
							m_rd.DrawWithDrawData(cursor.VS);

							if (cursor.m_enumStyle == CursorStyle.PointTracking)
							{
								// Same marking as in the highlighted branch, but with the point
								// style's own colors.
								RectangleF cl2 = m_rd.GetClipRect();
								// Set clip rect here to stop marks outside view.
								m_rd.SetClipRect(m_viewXY.ZT);

								bool tmpAA = m_rd.AntiAliasActive();
								if (tmpAA != cursor.m_pointStyle.m_bAntialiasing)
								{
									m_rd.EnableAntiAlias(cursor.m_pointStyle.m_bAntialiasing);
								}

								object drawData = null;
								foreach (PointInt tmp3 in pointsForPointMarking)
								{
									m_rd.UpdatePointShapeDrawData(ref drawData, tmp3.X, tmp3.Y,
										ExtensionsClass.XC(
										cursor.m_pointStyle));
									m_rd.DrawWithDrawData(drawData);
								}
								DrawData.Dispose(drawData);

								if (tmpAA != cursor.m_pointStyle.m_bAntialiasing)
								{
									m_rd.EnableAntiAlias(tmpAA);
								}

								m_rd.SetClipRect(cl2);
							}
						}
					}

					// The rectangles are rebuilt on every pass for cursors of this axis on this
					// layer, even when nothing is drawn. With no tracked points the list ends up
					// empty; cursors bound to other axes keep theirs.
					if (cursor.DP == axisX)
					{
						cursor.m_listTrackPointRectangles.Clear();
					}
					// Each hit box grows by the border width on every side.
					float thickness = cursor.m_pointStyle.m_fBorderWidth;

					foreach (PointInt point in pointsForPointMarking)
					{
						RectangleF pbox;
						if (cursor.m_pointStyle.m_enumShape == Shape.Flag
							|| cursor.m_pointStyle.m_enumShape == Shape.FlagLightning)
						{
							// Flag shapes are offset right by half their width plus half the body
							// thickness, and up by half their height. Example: width 10, height
							// 20, body 2 and border 1 at (50, 60) give a 12 by 22 box at (50, 39).
							float offsetY = -(cursor.m_pointStyle.m_fHeight / 2);
							float offsetX = (cursor.m_pointStyle.m_fWidth / 2) + cursor.m_pointStyle.m_fBodyThickness / 2;

							pbox = new RectangleF(
								point.X - cursor.m_pointStyle.m_fWidth / 2 - thickness + offsetX,
								point.Y - cursor.m_pointStyle.m_fHeight / 2 - thickness + offsetY,
								cursor.m_pointStyle.m_fWidth + (2 * thickness),
								cursor.m_pointStyle.m_fHeight + (2 * thickness));
						}
						else
						{
							pbox = new RectangleF(
								point.X - cursor.m_pointStyle.m_fWidth / 2 - thickness,
								point.Y - cursor.m_pointStyle.m_fHeight / 2 - thickness,
								cursor.m_pointStyle.m_fWidth + (2 * thickness),
								cursor.m_pointStyle.m_fHeight + (2 * thickness));
						}

						cursor.m_listTrackPointRectangles.Add(pbox);
					}
				}
			}
		}
	}
}
