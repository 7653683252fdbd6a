/*
 * Renders, for one x-axis, the XY view's event markers, stock series and line series onto the QAB
 * render target. DrawMarkerPlain draws a marker symbol, records its mouse hit rectangle and queues
 * its label text; SeriesEventMarkerHighlight adds an outline for series event markers. One
 * DrawSeriesOfAxisX overload draws stock series as sticks, candles or open/close ticks, and the
 * other draws line series as error bars, then lines, then points, taking the error bar geometry
 * from DrawErrorBars. Before drawing a series, both overloads set a scissor rectangle built from
 * the axis bounds, the y-axis segment and the selected x-axis segment. Several series fields are
 * overridden only for the coordinate calls and written back afterwards.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.EventMarkers;
using Arction.Wpf.Charting.Views;
using System.Collections;
using Arction.Licensing;
using RenderEngTypes = Arction.RenderingEngine;
using Arction.RenderingDefinitions;
using Color = System.Drawing.Color;
using RectangleF = System.Drawing.RectangleF;

namespace Arction.Wpf.Charting
{
	//----------------------------------------------------------- LightningChartUltimate

	/// <summary>
	/// Chart control.
	/// </summary>
	public sealed partial class LightningChart : System.Windows.Controls.ContentControl, System.Windows.IWeakEventListener, IChartNode
	{
		#region Private methods

		private void DrawMarkerPlain(float SX, float SY, EventMarkerCommonBase _mark, int iPage, ref List<BatchTextDrawItem> list_tdiLabels, bool bCheckHorizontalVisibility)
		{
			// When ChartTools.JB reports either coordinate, the method returns at once: nothing is
			// drawn, no hit rectangle is stored and no label item is queued.
			if (ChartTools.JB(SX) || ChartTools.JB(SY))
			{
				return;
			}

			// sm.A and sm.C act as the symbol width and height everywhere below: in the drawing
			// size, the visibility test, the hit rectangle and the label offsets.
			A.YH sm = _mark.SymbolData;

			float E = sm.BB;

			// The visibility test covers only the symbol drawing; the hit rectangle and label
			// below are produced either way. Example with KS 800, right margin 20 and width 10: SX
			// 784 gives 779 <= 780 and is drawn, while SX 786 gives 781 > 780 and is skipped.
			if (!bCheckHorizontalVisibility
				|| (SX + sm.A / 2 >= m_viewXY.m_iMarginLeft
				&& SX - sm.A / 2 <= KS - m_viewXY.m_iMarginRight))
			{
				// The rounded x is shared by the symbol draw and the series marker outline, so
				// both land on the same pixel column.
				int x = MathRoutines.RoundToInt(SX);

				// A bitmap symbol is drawn only when an image is present; otherwise the shape path
				// below is taken.
				if (sm.P == Shape.Bitmap
					&& sm.Q != null)
				{
					//Image
					BitmapFill f = new BitmapFill(null);
					// The fill gets its own clone of the symbol image, stretched to the symbol
					// size with a white tint, and is disposed right after the draw call.
					f.m_image = (System.Drawing.Image)sm.Q.Clone();
					f.m_enumLayout = BitmapFillLayout.Stretch;
					f.m_imageTintColor = System.Drawing.Color.White;

					// The anchor (0.5, 0.5) places the middle of the A by C image on (SX, SY).
					QAB.MC(new PointFloat(0.5f, 0.5f), new PointFloat(SX, SY),
						new SizeFloat(sm.A, sm.C), f, sm.J, 0);

					f.Dispose();
				}
				else
				{
					// For a selected marker, the five symbol colors are saved, blended toward a
					// highlight color, drawn, and then written back, so the stored symbol data
					// keeps its configured colors for later frames.
					if (_mark.I != EventMarkerSelect.None)
					{
						//highlight

						Color colorF = sm.F;
						Color colorH = sm.H;
						Color colorI = sm.I;
						Color colorO = sm.O;
						Color colorU = sm.U;

						// DefaultColors.K is the highlight color in the normal case; in blink mode
						// IS is incremented and UR is used instead.
						Color colorHighlight = DefaultColors.K;
						if (_mark.m_mouseHighlight == MouseOverHighlight.Blink)
						{
							IS++;
							colorHighlight = UR;
						}

						// Each color is passed to CalculateGradient with the highlight color and
						// the value 50.
						sm.F = sm.F.CalculateGradient(colorHighlight, 50);
						sm.H = sm.H.CalculateGradient(colorHighlight, 50);
						sm.I = sm.I.CalculateGradient(colorHighlight, 50);
						sm.O = sm.O.CalculateGradient(colorHighlight, 50);
						sm.U = sm.U.CalculateGradient(colorHighlight, 50);

						//draw
						QAB.KC(sm, x, MathRoutines.RoundToInt(SY));

						//draw hightlight border
						if (_mark is SeriesEventMarker)
						{
							// The outline is drawn for series event markers in both the
							// highlighted and the plain path.
							SeriesEventMarkerHighlight((object)_mark as SeriesEventMarker, sm, _mark.NB, x);
						}

						// These restores must follow the draw calls; without them, the blended
						// colors would stay in the symbol data.
						sm.F = colorF;
						sm.H = colorH;
						sm.I = colorI;
						sm.O = colorO;
						sm.U = colorU;
					}
					else
					{
						//pure
						QAB.KC(sm, x, MathRoutines.RoundToInt(SY));

						//draw hightlight border
						if (_mark is SeriesEventMarker)
						{
							SeriesEventMarkerHighlight((object)_mark as SeriesEventMarker, sm, _mark.NB, x);
						}
					}
				}
			}

			//create a rectangle around symbol for detecting mouse movements
			int _y = -(int)(sm.C / 2.0f);
			// Flag shapes are shifted up by half the height and right by half the width plus half
			// of E; the same offsets are reused for the label below.
			int _x = (int)(sm.A / 2.0f + E / 2.0f);
			// sm.M pads the hit rectangle on all four sides.
			float delta = sm.M;

			RectangleF rectMark;
			if (sm.P == Shape.Flag
				|| sm.P == Shape.FlagLightning)
			{
				// Example: SX 100, SY 50, A 10, C 8, E 4, M 2 gives _x 7 and _y -4, and a
				// rectangle at (100, 40) sized 14 by 12.
				rectMark = new RectangleF(SX + _x - sm.A / 2.0f - delta, SY + _y - sm.C / 2.0f - delta, sm.A + 2 * delta, sm.C + 2 * delta);
			}
			else
			{
				// Example: SX 100, SY 50, A 10, C 8, M 2 gives a rectangle at (93, 44) sized 14 by
				// 12, centered on the symbol.
				rectMark = new RectangleF(SX - sm.A / 2.0f - delta, SY - sm.C / 2.0f - delta, sm.A + 2 * delta, sm.C + 2 * delta);
			}
			// Page 1 writes m_rectSymbolPage1, and every other page value writes
			// m_rectSymbolPage0.
			if (iPage == 1)
			{
				_mark.m_rectSymbolPage1 = rectMark;
			}
			else
			{
				_mark.m_rectSymbolPage0 = rectMark;
			}

			//draw label
			if (_mark.m_label != null
				&& _mark.m_label.m_bVisible)
			{
				// If no alignment branch matches, the label anchor stays at the symbol center with
				// Near horizontal and Center vertical alignment.
				Alignment vertAlign = Alignment.Center;
				Alignment horizAlign = Alignment.Near;
				float x = SX;
				float y = SY;
				float distance = _mark.m_label.m_iDistance;

				if (_mark.m_label.m_enumVertAlign == AlignmentVertical.Bottom)
				{
					vertAlign = Alignment.Far;
					// Example: SY 50, C 8, distance 5 gives y 59, just below the symbol edge,
					// truncated to a whole pixel.
					y = (int)(SY + sm.C / 2.0f + distance);
				}
				else if (_mark.m_label.m_enumVertAlign == AlignmentVertical.Center)
				{
					vertAlign = Alignment.Center;
				}
				else if (_mark.m_label.m_enumVertAlign == AlignmentVertical.Top)
				{
					vertAlign = Alignment.Near;
					y = (int)(SY - sm.C / 2.0f - distance);
				}

				if (_mark.m_label.m_enumHorizAlign == AlignmentHorizontal.Left)
				{
					horizAlign = Alignment.Near;
					// Example: SX 100, A 10, distance 5 gives x 90, left of the symbol edge.
					x = (int)(SX - sm.A / 2.0f - distance);
				}
				else if (_mark.m_label.m_enumHorizAlign == AlignmentHorizontal.Center)
				{
					horizAlign = Alignment.Center;
				}
				else if (_mark.m_label.m_enumHorizAlign == AlignmentHorizontal.Right)
				{
					horizAlign = Alignment.Far;
					x = (int)(SX + sm.A / 2.0f + distance);
				}

				// For flag shapes, the label moves with the flag body by the same offsets used for
				// the hit rectangle.
				if (sm.P == Shape.Flag
					|| sm.P == Shape.FlagLightning)
				{
					_y = -(int)(sm.C / 2.0f);
					_x = (int)(sm.A / 2.0f + E / 2.0f);

					y += _y;
					x += _x;
				}

				// XDB is passed by reference into the text item, and is then re-measured just
				// below.
				BatchTextDrawItem _tdi = new BatchTextDrawItem(_mark, null, _mark.m_label.m_strTitleText,
					new PointFloat(x, y), _mark.m_label.m_font.m_fontWinforms, _mark.m_label.m_color,
					horizAlign, vertAlign, _mark.m_label.m_dAngle, ref _mark.m_label.XDB);

				// The measured text rectangle is stored on the item so that later anchor
				// conversion can use it.
				_tdi.m_rectFTextMeasured = (RectangleF)TV(_mark.m_label.m_strTitleText, _mark.m_label.m_font.m_fontWinforms);

				// Shadow items from FXD are added before the label item, so they come ahead of it
				// in list order.
				if (_mark.m_label.m_shadow != null)
				{
					//shadow effect
					list_tdiLabels.AddRange(_mark.m_label.m_shadow.FXD(_tdi));
				}

				// The text is only queued here; the label frame below is drawn immediately.
				list_tdiLabels.Add(_tdi);

				//create temp font
				System.Drawing.Font font = new System.Drawing.Font(_mark.m_label.m_font.m_fontWinforms.FontFamily,
					_mark.m_label.m_font.m_fontWinforms.Size * 0.9f, _mark.m_label.m_font.m_fontWinforms.Style);
				// The frame size comes from text measured with a temporary font at 90 percent of
				// the label font size, and that font is disposed right after measuring.
				_mark.m_label.XDB = (RectangleF)(TV(_mark.m_label.m_strTitleText, font));
				font.Dispose();

				//get anchor point coordinates
				PointFloat coord = ConvertAnchorToReal(_tdi, TV);

				// The frame is centered on the anchor point that ConvertAnchorToReal returns for
				// the queued text item.
				RectangleF frame = new RectangleF(coord.X - _mark.m_label.XDB.Width / 2.0f,
					coord.Y - _mark.m_label.XDB.Height / 2.0f,
					_mark.m_label.XDB.Width, _mark.m_label.XDB.Height);

				Fill _fill = _mark.m_label.m_fill;

				// The frame uses the label fill and border and is rotated by the label angle
				// around its center.
				this.DrawShapeCore(frame, //RectangleF frame,
					new PointFloat(0.5f, 0.5f), //PointFloat center,
					_fill, //Fill fill,
					false, //bool bManualPixelCorrect,
					RectangleF.Empty, //RectangleF gradientFrame,
					_mark.m_label.m_dAngle, //double dAngle,
					_mark.m_label.m_border.m_style, //BorderType eBorderType,
					_mark.m_label.m_border.m_fWidth, //float fBorderLineWidth,
					_mark.m_label.m_border.m_color1, //Color borderColor1,
					_mark.m_label.m_border.m_color2 //Color borderColor2
					);
			}
		}

		/// <summary>
		/// Draws an outline of a series event marker symbol clipped to its y-axis band, and records
		/// in GN the x it was drawn at.
		/// </summary>
		private void SeriesEventMarkerHighlight(SeriesEventMarker mark, A.YH symData, AxisY axis, int x)
		{
			// GN stays -1000 unless the axis is present and YRC returns true; in that case it
			// becomes the symbol x.
			mark.GN = -1000;

			if (axis != null
				&& mark.YRC())
			{
				mark.GN = x;

				float topY, height;
				int[] outLineList;
				// GetSymbolOutline returns the outline points plus the band top and height used
				// for the clip below.
				PointFloat[] outLine = GetSymbolOutline(symData, axis, x, out topY, out height, out outLineList);

				A.QC _line = null;
				// A single entry in outLineList builds the line with the SB overload that returns
				// it; otherwise the overload that takes the whole list and fills _line by
				// reference is used.
				if (outLineList != null
					&& outLineList.Length == 1)
				{
					_line = QAB.SB(outLine, true, 1, unchecked((LinePattern)(-1)), 1, default(LineAntialias), outLineList[0], LineJointMitering.Round, false, false);
				}
				else
				{
					QAB.SB(outLine, true, 1, unchecked((LinePattern)(-1)), 1, default(LineAntialias), outLineList[0], LineJointMitering.Round, false, false, outLineList, ref _line);
				}

				// The current clip is saved so it can be restored after the outline is drawn.
				RectangleF rdClip = m_rd.GetClipRect();

				// Example: QZ 50, KS 800, SZ 30 gives a clip starting at x 51 and 718 wide, so it
				// ends at 769.
				RectangleF rect = new RectangleF(QZ + 1, topY, KS - QZ - SZ - 2, height);
				// When the marker's MB has an AL that passes A.VH.O, the clip takes its horizontal
				// extent from AL.J instead.
				if (mark.MB != null
					&& A.VH.O(mark.MB.AL, null))
				{
					rect.X = mark.MB.AL.J.Left;
					rect.Width = mark.MB.AL.J.Width;
				}
				QAB.YB(rect);

				// The outline is drawn under the band clip, then the saved clip is set back and
				// the line object is disposed.
				QAB.HB(_line, true);

				QAB.YB(rdClip);

				_line.Dispose();
			}
		}

		//! Draw stock series of the axis
		private void DrawSeriesOfAxisX(Axes.AxisX axis, double minimumVisibleXValue, double maximumVisibleXValue, int iPage, double minimumVisibleInvertedYValue, int iDrawingSize, bool bLines)
		{
			// Draws each visible stock series bound to this x-axis whose m_bBehindLineSeries
			// equals bLines, so a caller can draw the two groups at different times. Nothing
			// happens if QAB is null or the view has no stock series.
			if (QAB == null)
				return;

			int _size = m_viewXY.m_listStockStickSeries.Count;

			if (_size < 1)
				return;

			RectangleF rectElementMask;
			// Page 0 masks with axis.RK, and any other page masks with axis.SK.
			if (iPage == 0)
			{
				rectElementMask = (RectangleF)axis.RK;
			}
			else
			{
				rectElementMask = (RectangleF)axis.SK;
			}
			//rectElementMask is assigned graph bounds

			bool bAxisXVisible = axis.GPC(iPage);

			// _def is built from the page mask and becomes the first member of every shadow group
			// drawn below.
			A.QC _def = QAB.VB(rectElementMask, 0, System.Drawing.Color.White, System.Drawing.Color.White, 0);

			YAxesLayout layoutY = YAxesLayout.Layered;
			if (m_viewXY.m_axisLayout != null)
				layoutY = m_viewXY.m_axisLayout.m_YAxesLayout;

			//draw bands of elements
			foreach (StockSeries stockStickSeries in m_viewXY.m_listStockStickSeries)
			{
				// A series is skipped if it is on another x-axis, has no y-axis, or QRB is zero.
				if (stockStickSeries.m_bVisible
					&& stockStickSeries.MB == axis
					&& stockStickSeries.NB != null
					&& stockStickSeries.m_bBehindLineSeries == bLines
					&& stockStickSeries.QRB != 0)
				{
					//Get y-axis index
					int axisY = m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes.IndexOf(stockStickSeries.NB) : -1;

					// With the Layered layout, the index is forced to 0, so the y-axis list check
					// below never skips a series.
					if (layoutY == YAxesLayout.Layered)
					{//always first y-axis!
						axisY = 0;
					}

					if (axisY >= 0)
					{
						///////////////////
						//determine Y segment
						float axisYTop, axisYHeight;
						stockStickSeries.NB.GetGraphSegmentTopAndHeight(out axisYTop, out axisYHeight);
						/////////////////////

						RectangleF rectMask = rectElementMask;
						RectangleF maskXY = rectElementMask;

						if (iPage == 0)
						{
							// On page 0, when the x-axis is visible and TK selects an existing
							// segment, the mask shrinks to the part of the segment rectangle
							// inside the page mask.
							if (bAxisXVisible
								&& 0 <= axis.TK && axis.TK < axis.WK.A.Count)
							{
								//limit mask only up to selected segment section
								RectangleF current = axis.WK.A[axis.TK].J;

								current.Intersect(maskXY);
								maskXY = current;
							}
						}

						// ISB and KSB are overridden only for the KGC call and restored right
						// after it, so the series keeps its own values.
						double tempVisibleXMin = stockStickSeries.ISB;
						stockStickSeries.ISB = minimumVisibleXValue;
						int tempXAxisSegment = stockStickSeries.KSB;
						stockStickSeries.KSB = -1;

						StockSeriesPointCoordinates[] stockCoords = stockStickSeries.KGC(minimumVisibleXValue, maximumVisibleXValue,
							KS, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, 0,
							minimumVisibleXValue, 0, 0);

						stockStickSeries.ISB = tempVisibleXMin;
						stockStickSeries.KSB = tempXAxisSegment;

						// When KGC returns null, nothing is drawn, but DrawBigXValues and GEC
						// still run for the series.
						if (stockCoords != null)
						{
							// The fill colors are captured before the loop because the candle
							// branch recolors the fill objects and puts them back for each point.
							Color clrUp = stockStickSeries.m_colorStickUp;
							Color clrDown = stockStickSeries.m_colorStickDown;

							Color clrFillUp = stockStickSeries.m_fillUp.m_color;
							Color clrFillDown = stockStickSeries.m_fillDown.m_color;

							Color clrFillUpShade = stockStickSeries.m_fillUp.m_colorGradient;
							Color clrFillDownShade = stockStickSeries.m_fillDown.m_colorGradient;

							LineStyle lineStyle = new LineStyle(null);

							//set mask by rectangle = AxisY bounds
							if (stockStickSeries.m_bLimitYToStackSegment
								&& (layoutY == YAxesLayout.Stacked
								|| layoutY == YAxesLayout.Segmented))
							{
								// The mask is cut to the y-axis segment only when the series asks
								// for it and the layout is Stacked or Segmented; otherwise the x
								// mask alone is used.
								rectMask = new RectangleF(maskXY.Left, axisYTop, maskXY.Width, axisYHeight);
								rectMask.Intersect(maskXY);
								QAB.YB(rectMask);
							}
							else
							{
								QAB.YB(maskXY);
							}

							A.QC _def4shadows = null;
							if (stockStickSeries.ZKB != null)
							{
								_def4shadows = CreateSeriesShadowDefinition(stockStickSeries, minimumVisibleXValue, maximumVisibleXValue, axisYTop, axisYHeight);
							}

							A.QC _Lines;
							// Each point draws a vertical stick from High to Low, colored up or
							// down by CloseAboveOpen, with the series stick width.
							for (int i = 0; i < stockCoords.Length; i++)
							{
								StockSeriesPointCoordinates end = stockCoords[i];

								// draw stock stick
								lineStyle.m_color = stockCoords[i].CloseAboveOpen ? clrUp : clrDown;
								lineStyle.m_fWidth = stockStickSeries.m_iStickWidth;
								_Lines = QAB.SB(new PointFloat[] { end.High, end.Low }, true, lineStyle, false);

								// When the series has shadow data, each draw is preceded by a
								// shadow group of _def and the shadow definition.
								if (_def4shadows != null)
								{
									QAB.KB(); //begin group-shadows
									QAB.IB(_def);
									QAB.MB(_def4shadows);
									QAB.LB();
								}

								QAB.HB(_Lines, true);

								if (stockStickSeries.m_style == StockStyle.Candlestick
									|| stockStickSeries.m_style == StockStyle.OptimizedCandleStick)
								{
									//at this point mask (scissor) is applied depending on LimitYtoStackSegment
									PointFloat center = new PointFloat(0.5f, 0.5f);

									// The fill for the current direction is recolored for the draw
									// and then given back its saved colors.
									Fill _fill = stockCoords[i].CloseAboveOpen ? stockStickSeries.m_fillUp : stockStickSeries.m_fillDown;

									Color colorBack = _fill.m_color;
									Color colorBackShade = _fill.m_colorGradient;

									_fill.m_color = stockCoords[i].CloseAboveOpen ? clrFillUp : clrFillDown;
									_fill.m_colorGradient = stockCoords[i].CloseAboveOpen ? clrFillUpShade : clrFillDownShade;
									// Candlestick draws the body with the series border;
									// OptimizedCandleStick draws the same body with
									// BorderType.None.
									if (stockStickSeries.m_style == StockStyle.Candlestick)
									{

										//draw fill
										DrawShapeCore(end.Range, center, _fill,
											false, m_viewXY.XCC, 0, stockStickSeries.m_border.m_style, stockStickSeries.m_border.m_fWidth,
											stockStickSeries.m_border.m_color1, stockStickSeries.m_border.m_color2
											);

									}
									else
									{
										//draw fill
										DrawShapeCore(end.Range, center, _fill,
											false, m_viewXY.XCC, 0, BorderType.None, 0, stockStickSeries.m_border.m_color1, stockStickSeries.m_border.m_color2
											);
									}
									_fill.m_color = colorBack;
									_fill.m_colorGradient = colorBackShade;

								}
								else
								{
									//draw standard stock

									//at this point mask (scissor) is applied depending on LimitYtoStackSegment
									if (stockCoords[i].CloseAboveOpen)
									{
										///draw horizontal -close
										PointFloat p1 = new PointFloat(end.Range.Left, end.Range.Bottom);
										// When close is above open, a tick runs at Range.Bottom
										// from the left edge to the stick and another at Range.Top
										// from the stick to the right edge; a reversed x-axis
										// swaps the edges.
										if (axis.m_bReversed)
										{
											p1.X = end.Range.Right;
										}
										PointFloat p2 = new PointFloat(end.Low.X, end.Range.Bottom);

										_Lines = QAB.SB(new PointFloat[] { p1, p2 }, true, lineStyle, false);
										QAB.HB(_Lines, true);

										///draw horizontal -open
										PointFloat p3 = new PointFloat(end.Low.X, end.Range.Top);
										PointFloat p4 = new PointFloat(end.Range.Right, end.Range.Top);
										if (axis.m_bReversed)
										{
											p4.X = end.Range.Left;
										}
										_Lines = QAB.SB(new PointFloat[] { p3, p4 }, true, lineStyle, false);
										QAB.HB(_Lines, true);

									}
									else
									{
										// When close is not above open, the ticks use Range.Top on
										// the left side and Range.Bottom on the right side, again
										// with the edges swapped for a reversed axis.
										PointFloat p1 = new PointFloat(end.Range.Left, end.Range.Top);
										if (axis.m_bReversed)
										{
											p1.X = end.Range.Right;
										}
										PointFloat p2 = new PointFloat(end.High.X, end.Range.Top);
										_Lines = QAB.SB(new PointFloat[] { p1, p2 }, true, lineStyle, false);
										QAB.HB(_Lines, true);

										PointFloat p3 = new PointFloat(end.Low.X, end.Range.Bottom);
										PointFloat p4 = new PointFloat(end.Range.Right, end.Range.Bottom);
										if (axis.m_bReversed)
										{
											p4.X = end.Range.Left;
										}
										_Lines = QAB.SB(new PointFloat[] { p3, p4 }, true, lineStyle, false);
										QAB.HB(_Lines, true);

									}
								}
							}
							lineStyle.Dispose();
						}

						//reset all scissors using axis bounds
						DrawBigXValues(axis.m_dMinimum, axis.m_dMaximum, stockStickSeries, 0);

						// GEC(false) runs after every series that passed the y-axis check, whether
						// or not anything was drawn.
						stockStickSeries.GEC(false);
					}
				}
			}
		}

		//! single band series
		private void DrawSeriesOfAxisX(Axes.AxisX axis, double minimumVisibleXValue, double maximumVisibleXValue, int iPage, double minimumVisibleInvertedYValue, int iDrawingSize)
		{
			// Draws each visible line series of this x-axis in three passes inside its scissor:
			// error bars, then lines, then points. A series whose axis checks fail stops the whole
			// call with a ChartException.
			if (QAB == null)
				return;

			IList<PointLineSeriesBase> srs_Present = m_viewXY.GetLineSeriesOfAxisX(axis);

			// The current clip returned by XB is the base of _def, the first member of each shadow
			// group.
			RectangleF rectClip = QAB.XB();

			A.QC _def = QAB.VB(rectClip, 0, System.Drawing.Color.White, System.Drawing.Color.White, 0);

			YAxesLayout layoutY = YAxesLayout.Layered;
			if (m_viewXY.m_axisLayout != null)
				layoutY = m_viewXY.m_axisLayout.m_YAxesLayout;

			// axis.RK is the starting mask for every page; the y limit and the page 0 segment cut
			// below narrow it.
			RectangleF axisXelement = (RectangleF)axis.RK;

			foreach (PointLineSeriesBase pointSeries in srs_Present)
			{
				// A series is skipped when it is hidden, has a negative x or y axis index, or WLB
				// is set.
				if (pointSeries.m_bVisible
					&& pointSeries.m_iAssignXAxisIndex >= 0
					&& pointSeries.m_iAssignYAxisIndex >= 0
					&& !pointSeries.WLB)
				{
					// TDC prepares the series for this view when GTD reports that it is not ready.
					if (!pointSeries.GTD(m_viewXY))
					{
						pointSeries.TDC(m_viewXY);
					}

					// DNE and ENE each validate one of the series axis assignments; failing either
					// check throws with InvalidAxisIndexForSeries.
					if (!m_viewXY.DNE(pointSeries))
					{
						throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, A.DM.C(29608), false);
					}
					if (!m_viewXY.ENE(pointSeries))
					{
						throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, A.DM.C(29740), false);
					}
					//
					if (pointSeries.MB != null)
					{
						Axes.AxisY assignedY = pointSeries.NB;
						if (assignedY != null)
						{
							///////////////////
							//determine mask XY
							//Use x-axis rectangle as initial one. We modify Y in this function
							RectangleF maskXY = axisXelement;

							///////////////////
							//determine Y segment
							float assignedYtop, assignedYheight;
							assignedY.GetGraphSegmentTopAndHeight(out assignedYtop, out assignedYheight);

							// The y limit takes its horizontal span from XCC and its vertical span
							// from the y-axis segment, intersected with the x-axis rectangle.
							if (pointSeries.m_bLimitYToStackSegment)
							{
								if (layoutY == YAxesLayout.Stacked
									|| layoutY == YAxesLayout.Segmented)
								{
									RectangleF segYMask = new RectangleF(m_viewXY.XCC.Left, assignedYtop, m_viewXY.XCC.Width, assignedYheight);
									segYMask.Intersect(axisXelement);
									maskXY = segYMask;
								}
							}
							/////////////////

							if (iPage == 0)
							{
								int iAxisXSegmentCount = axis.WK.A.Count;
								if (0 <= axis.TK && axis.TK < iAxisXSegmentCount)
								{
									//limit mask only up to selected segment section
									A.VH as_section = axis.WK.A[axis.TK];

									RectangleF current = as_section.J;

									// Series drawn continuously over a scale break widen the
									// segment by that break's gap. Example: a segment at 100, 200
									// wide, with gap 10 becomes 210 wide; on a reversed axis it
									// also starts at 90.
									if (pointSeries.m_bContinuousOverScaleBreak)
									{
										if (as_section.I >= 0)
										{
											float gap = axis.IL[as_section.I].m_fGap;
											current.Width += gap;
											if (axis.m_bReversed)
											{
												current.X -= gap;
											}
										}
									}

									current.Intersect(maskXY);
									maskXY = current;
								}
							}

							// An empty mask skips the rest of this series, including
							// DrawBigXValues and the VisibleXMin update.
							if (maskXY.Width <= 0)
								continue;

							//set scissor
							QAB.YB(maskXY);

							//
							A.QC _def4shadows = null;
							bool bShadow = pointSeries.ZKB != null;
							if (bShadow)
							{
								_def4shadows = CreateSeriesShadowDefinition(pointSeries, minimumVisibleXValue, maximumVisibleXValue, assignedYtop, assignedYheight);
							}

							//error bars
							bool bErrorBars = false;
							FreeformPointLineSeries ffpls = null;
							if (pointSeries is PointLineSeries)
							{
								PointLineSeries pls = pointSeries as PointLineSeries;
								bErrorBars = pls.m_errorBarSettings.m_bShowXError || pls.m_errorBarSettings.m_bShowYError;
							}
							else if (pointSeries is FreeformPointLineSeries)
							{
								ffpls = pointSeries as FreeformPointLineSeries;
								bErrorBars = ffpls.m_errorBarSettings.m_bShowXError || ffpls.m_errorBarSettings.m_bShowYError;
							}

							// Error bars are drawn only when the series shows X or Y errors and
							// CJB is positive, and they are drawn before the line and the points.
							if (bErrorBars
								&& pointSeries.CJB > 0)
							{
								List<A.QC> errorBars = DrawErrorBars(pointSeries, minimumVisibleXValue, maximumVisibleXValue, 0, minimumVisibleXValue, 0);

								if (_def4shadows != null)
								{
									QAB.KB(); //begin group-shadows
									QAB.IB(_def);
									QAB.MB(_def4shadows);
									QAB.LB();
								}

								QAB.HB(errorBars);

								if (_def4shadows != null)
								{
									// This extra KB follows the error bars whenever a shadow group
									// was opened for them.
									QAB.KB();
								}
							}

							if (pointSeries.m_bLineVisible
								&& pointSeries.CJB > 0)
							{
								//draw lines

								//restore confined Y mask
								QAB.YB(maskXY);

								bool bAxesXVisible = axis.GPC(iPage);

								// GMB, LLB and OOB (on freeform series) are saved before being
								// overridden for the JGC call.
								double tempVisibleXMin = pointSeries.GMB;
								int tempXAxisSegment = pointSeries.LLB;
								int tempSeriesInLineSeries = 0;
								if (ffpls != null)
								{
									tempSeriesInLineSeries = ffpls.OOB;
									ffpls.OOB = 0;
								}

								pointSeries.LLB = -1;      //temporary use assigned axis bounds for clipping
								pointSeries.GMB = minimumVisibleXValue;

								//caution!
								bool flagStrips = pointSeries.CSD();

								///// Check mode - all
								int index_of_first_point = 0;
								if (iPage == 0)
								{
									if (pointSeries.ZLB.Count == 0)
									{ //all invisible, first invisible for arrow
										index_of_first_point = 1;
									}
								}

								List<int[]> stripsList = null;
								// JGC returns one point array per strip; arrays with fewer than
								// two points are not drawn.
								List<Arction.RenderingDefinitions.PointFloat[]> points2DStripsList = pointSeries.JGC(minimumVisibleXValue, maximumVisibleXValue,
									KS, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight,
									iPage, minimumVisibleInvertedYValue, index_of_first_point, 0.0, false, out stripsList, true);

								if (points2DStripsList == null)
								{
									// Null strips draw no line: the overridden values are put
									// back, and the points and the scissor reset still run.
									pointSeries.GMB = tempVisibleXMin;
									pointSeries.LLB = tempXAxisSegment;
									if (ffpls != null)
										ffpls.OOB = tempSeriesInLineSeries;
									points2DStripsList = new List<Arction.RenderingDefinitions.PointFloat[]>();
								}

								for (int _index2 = 0; _index2 < points2DStripsList.Count; _index2++)
								{
									Arction.RenderingDefinitions.PointFloat[] _2DPoints = points2DStripsList[_index2];

									if (_2DPoints != null && _2DPoints.Length >= 2)
									{
										float lineWidth = pointSeries.m_lineStyle.m_fWidth;

										// The width override applies only when GDI line
										// compression is turned off and a GDI render has been
										// triggered.
										bool flagL = m_renderOptions != null
											&& m_renderOptions.m_renderOptionsViewXY != null
											&& !m_renderOptions.m_renderOptionsViewXY.m_bGDILineSeriesCompression;

										if (flagL
											&& m_bTriggerGDIRender
											&& 0 < _2DPoints.Length)
										{
											// The width is the smaller pixel span divided by half
											// the point count, capped at the series width and
											// floored at 0.05. Example: a span of 400 with 2000
											// points gives 0.4; with 100 points it gives 8, capped
											// to a width of 1.
											float localWidth = pointSeries.TLB - pointSeries.SLB;
											if (pointSeries.VLB - pointSeries.ULB < localWidth)
												localWidth = pointSeries.VLB - pointSeries.ULB;

											pointSeries.m_lineStyle.m_fWidth = localWidth / (_2DPoints.Length / 2f);

											if (lineWidth < pointSeries.m_lineStyle.m_fWidth)
												pointSeries.m_lineStyle.m_fWidth = lineWidth;

											//draw smooth
											if (pointSeries.m_lineStyle.m_fWidth < 0.05f)
												pointSeries.m_lineStyle.m_fWidth = 0.05f;
										}

										if (_def4shadows != null)
										{
											QAB.KB(); //begin group-shadows
											QAB.IB(_def);
											QAB.MB(_def4shadows);
											QAB.LB();
										}

										A.QC _lines = QAB.SB(_2DPoints, flagStrips, pointSeries.m_lineStyle, true);

										if (_lines != null)
										{
											QAB.HB(_lines, true);

											// The series width is put back only when SB returned a
											// line object.
											pointSeries.m_lineStyle.m_fWidth = lineWidth;

											_lines.Dispose();
										}

										// The saved GMB, LLB and OOB values are written back here
										// only when the x-axis is not visible on this page.
										if (!bAxesXVisible)
										{
											pointSeries.GMB = tempVisibleXMin;
											pointSeries.LLB = tempXAxisSegment;
											if (ffpls != null)
											{
												ffpls.OOB = tempSeriesInLineSeries;
											}
										}
									}
								}
							}

							//draw point series
							if (pointSeries.m_bPointsVisible
								&& pointSeries.CJB > 0)
							{
								//restore confined Y mask
								QAB.YB(maskXY);

								// KLB and OLB are overridden for the KGC point call and restored
								// after the points are drawn.
								double tVMinX = pointSeries.KLB;
								int temp = pointSeries.OLB;

								pointSeries.KLB = minimumVisibleXValue;
								pointSeries.OLB = -1;
								// QOB is set to zero for freeform series and is not restored
								// below.
								if (pointSeries is FreeformPointLineSeries)
								{
									(pointSeries as FreeformPointLineSeries).QOB = 0;
								}

								int[] colorIndexList = null;
								Arction.RenderingDefinitions.PointFloat[] pointss = pointSeries.KGC(minimumVisibleXValue, maximumVisibleXValue,
									KS, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight,
									0, minimumVisibleXValue, 1, pointSeries.KMB, out colorIndexList);

								if (_def4shadows != null)
								{
									QAB.KB(); //begin group-shadows
									QAB.IB(_def);
									QAB.MB(_def4shadows);
									QAB.LB();
								}

								// Series of type A.LG supply their own coloring target from QGC;
								// every other series uses the default target.
								PointColoringTarget _target = (pointSeries is A.LG) ? (pointSeries as A.LG).QGC
									: default(PointColoringTarget);

								QAB.HB(QAB.BC(pointss, ExtensionsClass.TC(pointSeries.m_pointStyle),
									_target, colorIndexList), true);

								//restore setting
								pointSeries.OLB = temp;
								pointSeries.KLB = tVMinX;
							}

							//reset all scissors using axis bounds
							DrawBigXValues(minimumVisibleXValue, maximumVisibleXValue, pointSeries, 0);
							// After the points, KB runs once more, and VisibleXMin records the
							// minimum used for this draw.
							QAB.KB();

							pointSeries.m_stat.VisibleXMin = minimumVisibleXValue;
						}
					}
				}
			}
		}

		//!
		private List<A.QC> DrawErrorBars(PointLineSeriesBase pointSeries, double minimumVisibleXValue, double maximumVisibleXValue, int iPage, double minimumVisibleInvertedYValue, int aggregateStep)
		{
			// Builds the error bar lines of a PointLineSeries or FreeformPointLineSeries. It
			// returns an empty list for any other series, for points that are not ErrorPoints, or
			// when neither error direction is shown.
			List<A.QC> _list = new List<A.QC>();

			if (pointSeries is PointLineSeries
				|| pointSeries is FreeformPointLineSeries)
			{
				// Exactly one of these casts is non-null inside this branch, and it decides which
				// settings and coordinate call are used.
				PointLineSeries pls = (pointSeries as PointLineSeries);
				FreeformPointLineSeries fpls = (pointSeries as FreeformPointLineSeries);

				ErrorBarSettings ebs = null;

				List<A.QC> _xPartList = new List<A.QC>();
				List<A.QC> _yPartList = new List<A.QC>();

				bool flagErrorSeries = false;

				//Draw X and Y error lines of PointLineSeries
				if (pls != null)
				{
					ebs = pls.m_errorBarSettings;
					flagErrorSeries = (pls.m_pointsType == PointsType.ErrorPoints);
				}
				else if (fpls != null)
				{
					ebs = fpls.m_errorBarSettings;
					flagErrorSeries = (fpls.m_pointsType == PointsType.ErrorPoints);
				}
				if (ebs != null)
				{
					if (flagErrorSeries)
					{
						if (ebs.m_bShowXError
							|| ebs.m_bShowYError)
						{
							int lineEndLength = ebs.m_iEndLength;

							SeriesErrorPoint[] stickCoords = null;

							if (pls != null)
							{
								// ZQB, BRB and ARB, or SOB on freeform series, are overridden only
								// for the RGC call and restored right after it.
								int temporary = pls.ZQB;
								int tempSeriesInLineSeries = pls.BRB;
								double tempXMax = pls.ARB;
								pls.ZQB = 0;
								pls.BRB = -1;
								pls.ARB = minimumVisibleXValue;

								stickCoords = pls.RGC(minimumVisibleXValue, maximumVisibleXValue,
									KS, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight,
									iPage, minimumVisibleInvertedYValue, aggregateStep);

								pls.ZQB = temporary;
								pls.BRB = tempSeriesInLineSeries;
								pls.ARB = tempXMax;
							}
							else if (fpls != null)
							{
								int tempV = fpls.SOB;
								fpls.SOB = 0;

								stickCoords = fpls.RGC(minimumVisibleXValue, maximumVisibleXValue,
									KS, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight,
									iPage, minimumVisibleInvertedYValue, aggregateStep);

								fpls.SOB = tempV;
							}

							// A null result from RGC leaves len at zero, so no bars are built.
							int len = 0;
							if (stickCoords != null)
								len = stickCoords.Length;

							//Draw X error lines of PointLineSeries
							if (ebs.m_bShowXError
								&& len > 0)
							{
								// Each error point adds six points: the main bar, then the minus
								// end cap, then the plus end cap.
								PointFloat[] pts = new PointFloat[len * 6];

								// The main bar ends are pulled in by half the line thickness.
								// Example: X 100, minus 20, plus 30, thickness 4 puts the bar from
								// 82 to 128 and the caps at 80 and 130.
								float halfPoint = ebs.m_iXThickness / 2.0f;

								//
								for (int _index = 0; _index < len; _index++)
								{
									float X = (float)stickCoords[_index].X;
									float Y = (float)stickCoords[_index].Y;

									//minus
									pts[_index * 6].X = (float)(X - stickCoords[_index].ErrorXMinus + halfPoint);
									pts[_index * 6].Y = Y;

									pts[_index * 6 + 1].X = (float)(X + stickCoords[_index].ErrorXPlus - halfPoint);
									pts[_index * 6 + 1].Y = Y;

									//minus2
									pts[_index * 6 + 2].X = (float)(X - stickCoords[_index].ErrorXMinus);
									// lineEndLength / 2 is integer division: an end length of 5
									// puts the cap from Y - 2 to Y + 3.
									pts[_index * 6 + 2].Y = Y - lineEndLength / 2;

									pts[_index * 6 + 3].X = (float)(X - stickCoords[_index].ErrorXMinus);
									pts[_index * 6 + 3].Y = pts[_index * 6 + 2].Y + lineEndLength;

									//plus-end
									pts[_index * 6 + 4].X = (float)(X + stickCoords[_index].ErrorXPlus);
									pts[_index * 6 + 4].Y = pts[_index * 6 + 2].Y;

									pts[_index * 6 + 5].X = (float)(X + stickCoords[_index].ErrorXPlus);
									pts[_index * 6 + 5].Y = pts[_index * 6 + 3].Y;
								}

								//prepare attributes
								LineStyle _ls = new LineStyle(null);
								_ls.m_fWidth = ebs.m_iXThickness;
								_ls.m_color = ebs.m_colorX;

								// Highlighted series blend the bar color 50 toward UR in blink
								// mode, incrementing IS, or toward DefaultColors.K otherwise.
								if (pointSeries.IsHighlighted())
								{

									if (pointSeries.m_mouseHighlight == MouseOverHighlight.Blink)
									{
										//blinking on hitting
										IS++;
										_ls.m_color = _ls.m_color.CalculateGradient(this.UR, 50);
									}
									else
									{
										//highlight
										_ls.m_color = _ls.m_color.CalculateGradient(DefaultColors.K, 50);
									}
								}

								_xPartList.Add(QAB.SB(pts, true, _ls, true));

								_ls.Dispose();
							}

							//Draw Y error lines of point line series
							if (ebs.m_bShowYError
								&& stickCoords != null
								&& len > 0)
							{
								PointFloat[] pts = new PointFloat[len * 6];

								float halfPoint = ebs.m_iYThickness / 2.0f;

								// On a reversed y-axis the inset changes sign, so the bar still
								// ends inside the caps.
								if (pointSeries.NB.m_bReversed)
									halfPoint = -halfPoint;

								for (int _index = 0; _index < len; _index++)
								{
									float X = (float)stickCoords[_index].X;
									float Y = (float)stickCoords[_index].Y;

									pts[_index * 6].X = X;
									// Example: Y 200, plus 15, minus 10, thickness 2 gives a main
									// bar from 214 to 191, with caps at 215 and 190.
									pts[_index * 6].Y = (float)(Y + stickCoords[_index].ErrorYPlus - halfPoint);

									pts[_index * 6 + 1].X = X;
									pts[_index * 6 + 1].Y = (float)(Y - stickCoords[_index].ErrorYMinus + halfPoint);

									//plus-end
									pts[_index * 6 + 2].X = X - lineEndLength / 2;
									pts[_index * 6 + 2].Y = (float)(Y + stickCoords[_index].ErrorYPlus);

									pts[_index * 6 + 3].X = pts[_index * 6 + 2].X + lineEndLength;
									pts[_index * 6 + 3].Y = (float)(Y + stickCoords[_index].ErrorYPlus);

									//minus-end
									pts[_index * 6 + 4].X = pts[_index * 6 + 2].X;
									pts[_index * 6 + 4].Y = (float)(Y - stickCoords[_index].ErrorYMinus);

									pts[_index * 6 + 5].X = pts[_index * 6 + 3].X;
									pts[_index * 6 + 5].Y = (float)(Y - stickCoords[_index].ErrorYMinus);

								}

								LineStyle _ls = new LineStyle(null);
								_ls.m_fWidth = ebs.m_iYThickness;
								_ls.m_color = ebs.m_colorY;

								if (pointSeries.IsHighlighted())
								{
									if (pointSeries.m_mouseHighlight == MouseOverHighlight.Blink)
									{
										//blinking on hitting
										IS++;
										_ls.m_color = _ls.m_color.CalculateGradient(this.UR, 50);
									}
									else
									{
										//highlight
										_ls.m_color = _ls.m_color.CalculateGradient(DefaultColors.K, 50);
									}
								}

								_yPartList.Add(QAB.SB(pts, true, _ls, true));

								_ls.Dispose();
							}
						}
					}
				}

				// All X error parts come before all Y error parts in the returned list.
				_list.AddRange(_xPartList);
				_list.AddRange(_yPartList);
			}

			return _list;
		}

		#endregion
	}
}
