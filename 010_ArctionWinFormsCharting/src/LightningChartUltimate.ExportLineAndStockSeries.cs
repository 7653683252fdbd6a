/*
 * Draws chart content into GN's batches and into a shared text-item list. Event markers get a
 * symbol, a stored hit rectangle per page and a label. Series event markers can also get a clipped
 * error bar. Stock series bound to an X axis get sticks plus bars, candles or OHLC ticks. Line and
 * point series of an X axis get error bars, lines and points. Many steps overwrite sampling fields
 * on a series, call a sampling method, then put the saved values back, so the series state
 * outlasts each pass. Several steps set a new clip with GN.YB, and blink highlighting increments
 * ar each time it is applied.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.EventMarkers;
using Arction.WinForms.Charting.Views.ViewXY;
using Arction.RenderingDefinitions;
using A;

namespace Arction.WinForms.Charting
{
    public sealed partial class LightningChartUltimate : System.Windows.Forms.UserControl, IChartNode
    {
		/// <summary>
		/// Draws one marker centred on (fPointS, fPointV), stores its symbol rectangle on the
		/// marker, and appends label text items to rdTextItems. When bCheckIfOutToMargin is true,
		/// the symbol is drawn only if its span of symD.A overlaps the range from m_iMarginLeft to
		/// au minus m_iMarginRight. The rectangle and label are still produced in that case.
		/// </summary>
		private void PAD<T>(float fPointS, float fPointV, EventMarkerCommonBase<T> markEvent, int iPage, ref List<BatchTextDrawItem> rdTextItems, bool bCheckIfOutToMargin = false) where T : ChartNode
		{
			// A coordinate flagged by ChartTools.IB ends the call before anything is drawn or
			// stored, so the marker keeps the symbol rectangle from an earlier call.
			if (ChartTools.IB(fPointS) || ChartTools.IB(fPointV))
				return;

			// symD is the marker's own SymbolData, so the colour blending below changes it in
			// place and has to be undone before leaving that branch.
			global::A.IE symD = markEvent.SymbolData;
			float fShadowSize = symD.BB;

			//If series symbol margins are smaller than margins, then we need to validate whether event marker is out to margin (as other visual objects need to do that)
			if (!bCheckIfOutToMargin || (fPointS + symD.A / 2f >= m_viewXY.m_iMarginLeft && fPointS - symD.A / 2f <= au - m_viewXY.m_iMarginRight))
			{
				// Rounded once and shared by the symbol call and QAD, so the error bar lines up
				// with the drawn symbol.
				int x = MathRoutines.RoundToInt(fPointS);

                // A bitmap symbol with an image skips both the highlight blending and QAD. The
                // fill works on a clone of symD.Q and is disposed straight after the single draw
                // call.
                if (symD.P == Shape.Bitmap && symD.Q != null)
                {
                    BitmapFill bitmapFill = new BitmapFill(null);
                    bitmapFill.m_image = (Image)symD.Q.Clone();
                    bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
                    bitmapFill.m_imageTintColor = Color.White;
                    GN.MC(new PointFloat(0.5f, 0.5f), new PointFloat(fPointS, fPointV), new SizeFloat(symD.A, symD.C), bitmapFill, symD.J, 0f);
                    bitmapFill.Dispose();
                }
				else if (markEvent.LO != 0)
				{
					// All five colours are saved because each one is overwritten with a blend
					// before drawing.
					Color cFill1_bkup = symD.F;
					Color cFill2_bkup = symD.H;
					Color cLabelFill_bkup = symD.I;
					Color cBorder1_bkup = symD.O;
					Color cBorder2_bkup = symD.U;

					Color cHighlightColor = DefaultColors.SimpleHighlightGradient;
					
					// Blink mode blends toward ad instead of the default colour and increments ar
					// on every blended draw.
					if (markEvent.m_mouseHighlight == MouseOverHighlight.Blink)
					{
						ar++;
						cHighlightColor = ad;
					}
					
					//Use gradient blending in the center
					symD.F = ExtensionsClass.CalculateGradient(symD.F, cHighlightColor, 50);
					symD.H = ExtensionsClass.CalculateGradient(symD.H, cHighlightColor, 50);
					symD.I = ExtensionsClass.CalculateGradient(symD.I, cHighlightColor, 50);
					symD.O = ExtensionsClass.CalculateGradient(symD.O, cHighlightColor, 50);
					symD.U = ExtensionsClass.CalculateGradient(symD.U, cHighlightColor, 50);

					GN.KC(symD, x, MathRoutines.RoundToInt(fPointV));
					// The cast through object is needed because T is generic. Only
					// SeriesEventMarker instances get an error bar, drawn while the blended
					// colours are still in place.
					if ((object)markEvent is SeriesEventMarker)
					{
						QAD((object)markEvent as SeriesEventMarker, symD, markEvent.EP, x);
					}

					//Restore backups
					symD.F = cFill1_bkup;
					symD.H = cFill2_bkup;
					symD.I = cLabelFill_bkup;
					symD.O = cBorder1_bkup;
					symD.U = cBorder2_bkup;
				}
				else
				{
					// Same draw as the highlighted path, with the stored colours used unchanged.
					GN.KC(symD, x, MathRoutines.RoundToInt(fPointV));
					if ((object)markEvent is SeriesEventMarker)
					{
						QAD((object)markEvent as SeriesEventMarker, symD, markEvent.EP, x);
					}
				}
			}

			//Symbol rectangle.
			int startAnglePt = -(int)(symD.C / 2.0f);
			int endAnglePt = (int)((symD.A / 2.0f) + fShadowSize / 2.0f);
			// The stored rectangle grows by symD.M on every side.
			float r = symD.M;

			RectangleF rectSymbol;
            if (symD.P == Shape.Flag || symD.P == Shape.FlagLightning)
                rectSymbol = new RectangleF(fPointS + endAnglePt - symD.A / 2.0f - r, fPointV + startAnglePt - symD.C / 2.0f - r, symD.A + 2 * r, symD.C + 2 * r);
			else
				rectSymbol = new RectangleF(fPointS - symD.A / 2.0f - r, fPointV - symD.C / 2.0f - r, symD.A + 2 * r, symD.C + 2 * r);

			// Page 1 writes m_rectSymbolPage1; any other page value writes m_rectSymbolPage0.
			if (iPage == 1)	
				markEvent.m_rectSymbolPage1 = rectSymbol;	
			else				
				markEvent.m_rectSymbolPage0 = rectSymbol;	

			//Symbol Label Text
			if (markEvent.m_label != null && markEvent.m_label.m_bVisible == true)
			{
				// The defaults anchor the label at the marker point itself. An unmatched alignment
				// value leaves that axis at the default.
				Alignment AlignTextLabelY = Alignment.Center;
				Alignment AlignTextLabelX = Alignment.Near;
				float symLabelPointX = fPointS;
				float symLabelPointY = fPointV;

				float distance = markEvent.m_label.m_iDistance;

				// Offsets are truncated to int. For Bottom with fPointV=100, symD.C=10 and
				// distance 5, the label Y becomes 110.
				if (markEvent.m_label.m_enumVertAlign == AlignmentVertical.Bottom)
				{
					AlignTextLabelY = Alignment.Far;
					symLabelPointY = (int)(fPointV + symD.C / 2.0f + distance);
				}
				else if (markEvent.m_label.m_enumVertAlign == AlignmentVertical.Center)
				{
					AlignTextLabelY = Alignment.Center;
				}
				else if (markEvent.m_label.m_enumVertAlign == AlignmentVertical.Top)
				{
					AlignTextLabelY = Alignment.Near;
					symLabelPointY = (int)(fPointV - symD.C / 2.0f - distance);
				}

				// For Left with fPointS=200, symD.A=20 and distance 5, the label X becomes 185
				// with Near alignment.
				if (markEvent.m_label.m_enumHorizAlign == AlignmentHorizontal.Left)
				{
					AlignTextLabelX = Alignment.Near;
					symLabelPointX = (int)(fPointS - symD.A / 2.0f - distance);
				}
				else if (markEvent.m_label.m_enumHorizAlign == AlignmentHorizontal.Center)
				{
					AlignTextLabelX = Alignment.Center;
				}
				else if (markEvent.m_label.m_enumHorizAlign == AlignmentHorizontal.Right)
				{
					AlignTextLabelX = Alignment.Far;
					symLabelPointX = (int)(fPointS + symD.A / 2.0f + (distance));
				}

                // Flag shapes shift the label by the same offsets used for the flag rectangle
                // above.
                if (symD.P == Shape.Flag || symD.P == Shape.FlagLightning)
                {
                    startAnglePt = -(int)(symD.C / 2.0f);
                    endAnglePt = (int)((symD.A / 2.0f) + fShadowSize / 2.0f);
                    symLabelPointY += startAnglePt;
                    symLabelPointX += endAnglePt;
                }

                // ICB is passed by reference here, before it is recomputed below from the smaller
                // font.
                BatchTextDrawItem textDraw = new BatchTextDrawItem(markEvent, null, markEvent.m_label.m_strTitleText, new PointFloat(symLabelPointX, symLabelPointY),
                    markEvent.m_label.m_font, markEvent.m_label.m_color, AlignTextLabelX, AlignTextLabelY, markEvent.m_label.m_dAngle, ref markEvent.m_label.ICB);

				textDraw.m_rectFTextMeasured = (RectangleF)BG(markEvent.m_label.m_strTitleText, markEvent.m_label.m_font);

				#region Render label shadow

				// Shadow items are added before textDraw, so they come ahead of the label text in
				// rdTextItems.
				if (markEvent.m_label.m_shadow != null)
					rdTextItems.AddRange(markEvent.m_label.m_shadow.HFD(textDraw));

				#endregion

				rdTextItems.Add(textDraw);

				#region Render label rectangle around text
				// The rectangle size is measured with a font at 90% of the label size, so a 10 pt
				// label is measured at 9 pt. That font is disposed as soon as ICB is set.
				Font exFont = new Font(markEvent.m_label.m_font.FontFamily, markEvent.m_label.m_font.Size * 0.9f, markEvent.m_label.m_font.Style);
				markEvent.m_label.ICB = (RectangleF)BG(markEvent.m_label.m_strTitleText, exFont);
				exFont.Dispose();
                
				// The rectangle is centred on the point LQC returns. For a point at (50, 40) and
				// an ICB of 30x12, rectFlyout is (35, 34, 30, 12).
				PointFloat pxPoint = LQC(textDraw, BG);
				System.Drawing.RectangleF rectFlyout = new System.Drawing.RectangleF(pxPoint.X - ((float)markEvent.m_label.ICB.Width / 2), pxPoint.Y - ((float)markEvent.m_label.ICB.Height / 2), (float)markEvent.m_label.ICB.Width, (float)markEvent.m_label.ICB.Height);
				// Passes the label's fill, angle and border settings with the same 0.5, 0.5 anchor
				// used elsewhere in this code.
				WBD(rectFlyout, new PointFloat(0.5f, 0.5f), markEvent.m_label.m_fill, false, RectangleF.Empty, markEvent.m_label.m_dAngle, markEvent.m_label.m_border.m_style, markEvent.m_label.m_border.m_fWidth, markEvent.m_label.m_border.m_color1, markEvent.m_label.m_border.m_color2);
				#endregion
			}
		}

		/// <summary>
		/// Draws an error bar for a series event marker only when axisY is present and marker.GHE()
		/// returns true. m_iHollowLineX ends up as iX when the bar is drawn and -1000 otherwise.
		/// </summary>
		private void QAD(SeriesEventMarker marker, global::A.IE symD, AxisY axisY, int iX)
		{
			// The reset comes first, so a marker with no error bar on this pass does not keep an X
			// from an earlier pass.
			marker.m_iHollowLineX = -1000;

			//Compute error bar
			if (axisY != null && marker.GHE())
			{
				marker.m_iHollowLineX = iX;

				float errorBarTop, errorBarHeight;
				int[] states;
				// YQC supplies the path points together with the vertical extent used for clipping
				// and the per-point states.
				PointFloat[] points = YQC(symD, axisY, iX, out errorBarTop, out errorBarHeight, out states);
				
				global::A.CL errorBarTarget = null;
				// A single state uses the overload that returns the target. Any other states array
				// goes to the overload that fills errorBarTarget by reference.
				if (states != null && states.Length == 1)
				{
					errorBarTarget = GN.SB(points, true, 1f, unchecked((LinePattern)(-1)), 1, default(LineAntialias), states[0], (LineJointMitering)1, false, false);
				}
				else
				{
					GN.SB(points, true, 1f, unchecked((LinePattern)(-1)), 1, default(LineAntialias), states[0], (LineJointMitering)1, false, false, states, ref errorBarTarget);
				}

				// The current clip is saved here and put back after the draw, so later drawing is
				// not confined to the error bar band.
				RectangleF rectCurrentClip = m_rd.GetClipRect();

				// Example: with GM=50, IM=20 and au=800, the clip runs from X=51 with width 728.
				// Its vertical band comes from YQC.
				RectangleF rectNewClip = new RectangleF(GM + 1, errorBarTop, au - GM - IM - 2, errorBarHeight);
				
				// When global::A.FE.O(marker.DP.VYB, null) holds, the horizontal range is taken
				// from VYB.J instead.
				if (marker.DP != null && global::A.FE.O(marker.DP.VYB, null))
				{
					rectNewClip.X = marker.DP.VYB.J.Left;
					rectNewClip.Width = marker.DP.VYB.J.Width;
				}

				GN.YB(rectNewClip);
				GN.HB(errorBarTarget, true);
				GN.YB(rectCurrentClip);

				// The target is disposed only after the clip has been restored.
				errorBarTarget.Dispose();
			}
		}

        /// <summary>
        /// Draws the stock series bound to X whose m_bBehindLineSeries equals bBehindLineSeries,
        /// one series at a time. The call returns early when GN is null or there are no stock
        /// series.
        /// </summary>
        private void RAD(Axes.AxisX X, double svPointXStart, double svPointXEnd, int svIndexFirst, double svDistance, int svSkipPointsIndex, bool bBehindLineSeries)
		{
			if (GN == null)
				return;
			if (m_viewXY.m_listStockStickSeries.Count < 1)
				return;
			RectangleF clipRect;
            // The base clip comes from X.MYB when svIndexFirst is 0, otherwise from X.NYB.
            if (svIndexFirst == 0)
				clipRect = (RectangleF)X.MYB;
			else
				clipRect = (RectangleF)X.NYB;
			bool useScaleBreakStates = X.JLE(svIndexFirst);

			// Built once for all stock series and passed to GN.IB before each masked draw. It is
			// released at the end through DrawData.Dispose.
			global::A.CL clipTarget = GN.VB(clipRect, 0, System.Drawing.Color.White, System.Drawing.Color.White, 0);
		
			// Layered is the layout used when the view has no axis layout object.
			YAxesLayout yAxesLayout = YAxesLayout.Layered;
			if (m_viewXY.m_axisLayout != null)
				yAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;

			//draw stock bars first
			foreach (StockSeries stock in m_viewXY.m_listStockStickSeries)
			{
				// A series is skipped when it is hidden, bound to another X axis, has no Y axis,
				// belongs to the other layer, or has a zero ZJB.
				if (stock.m_bVisible == false)
					continue;
				if (stock.DP != X)
					continue;
				if (stock.EP == null)
					continue;
				if (stock.m_bBehindLineSeries != bBehindLineSeries)
					continue;
				if (stock.ZJB == 0)
					continue;

				// In Layered layout the index is forced to 0, so the series draws even if its Y
				// axis is not in m_listYAxes. In other layouts, an axis missing from the list
				// gives -1 and the series is skipped.
				int iYIndex = m_viewXY.m_listYAxes == null ? -1 : m_viewXY.m_listYAxes.IndexOf(stock.EP);
				if (yAxesLayout == YAxesLayout.Layered)
					iYIndex = 0;

				if (iYIndex >= 0)
				{
					float fYTop, fYHeight;
					stock.EP.GetGraphSegmentTopAndHeight(out fYTop, out fYHeight);

					RectangleF clipCurrent = clipRect;
					RectangleF clipNew = clipRect;

					//clip using plot area margins, or current axis rect
					if (svIndexFirst == 0 && useScaleBreakStates)
					{
						if (X.OYB >= 0 && X.OYB < X.RYB.A.Count)
						{
							RectangleF rectPlotClipRect = X.RYB.A[X.OYB].J;
							rectPlotClipRect.Intersect(clipNew);
							clipNew = rectPlotClipRect;
						}
					}

					//Save current values
					double stockXMin = stock.SKB;
					stock.SKB = svPointXStart;
					int stockDataType = stock.UKB;
					stock.UKB = -1;

					//Sampled values
					StockSeriesPointCoordinates[] points = stock.ZGC(svPointXStart, svPointXEnd, au, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, 0, svPointXStart, 0, 0);

					//Restore values
					stock.SKB = stockXMin;
					stock.UKB = stockDataType;

					if (points != null)
					{
						// The fill colours are captured before the loop and written back into the
						// fill for each bar, then the fill's own values are restored.
						Color colorStickUp = stock.m_colorStickUp;
						Color colorStickDown = stock.m_colorStickDown;
						Color fillUpColor1 = stock.m_fillUp.m_color;
						Color fillDownColor1 = stock.m_fillDown.m_color;
						Color fillUpColor2 = stock.m_fillUp.m_colorGradient;
						Color fillDownColor2 = stock.m_fillDown.m_colorGradient;

						LineStyle lineStyle = new LineStyle(null);
						
						// When Y is limited to the stack segment in Stacked or Segmented layout,
						// the clip is the Y segment band intersected with clipNew. Otherwise
						// clipNew is used as is.
						if (stock.m_bLimitYToStackSegment && (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented))
						{
							RectangleF segmentRect = new RectangleF(clipNew.Left, fYTop, clipNew.Width, fYHeight);
							segmentRect.Intersect(clipNew);
							clipCurrent = segmentRect;
							GN.YB(clipCurrent);
						}
						else
						{
							GN.YB(clipNew);
						}

						global::A.CL lineTarget = null;

						// When XJB is set, MBD builds lineTarget, and the KB, IB, MB, LB sequence
						// with clipTarget runs before each stick is drawn.
						if (stock.XJB != null)
						{
							lineTarget = MBD(stock, svPointXStart, svPointXEnd, fYTop, fYHeight);
						}

						for (int i = 0; i < points.Length; i++)
						{
							StockSeriesPointCoordinates coords = points[i];
							// CloseAboveOpen picks the stick colour. The width is reassigned on
							// every point from m_iStickWidth.
							lineStyle.m_color = points[i].CloseAboveOpen ? colorStickUp : colorStickDown;
							lineStyle.m_fWidth = stock.m_iStickWidth;
		
							// The stick runs from coords.High to coords.Low.
							global::A.CL item = GN.SB(new PointFloat[] { coords.High, coords.Low }, true, lineStyle, false);

							if (lineTarget != null)
							{
								GN.KB();
								GN.IB(clipTarget);
								GN.MB(lineTarget);
								GN.LB();
							}

							GN.HB(item, true);
							// Bar draws coords.Range with the series border, while
							// OptimizedCandleStick draws it with BorderType.None and width 0.
							// Every other style gets two OHLC ticks instead.
							if ((stock.m_style == StockStyle.Bar) || (stock.m_style == StockStyle.OptimizedCandleStick))
							{
								//add fast bar
								PointFloat anchor = new PointFloat(0.5f, 0.5f);
								Fill tmpFill = points[i].CloseAboveOpen ? stock.m_fillUp : stock.m_fillDown;
								Color tmpFillColor1 = tmpFill.m_color;
								Color tmpFillColor2 = tmpFill.m_colorGradient;
								tmpFill.m_color = points[i].CloseAboveOpen ? fillUpColor1 : fillDownColor1;
								tmpFill.m_colorGradient = points[i].CloseAboveOpen ? fillUpColor2 : fillDownColor2;
								if(stock.m_style == StockStyle.Bar)
									WBD(coords.Range, anchor, tmpFill, false, (RectangleF)m_viewXY.AU, 0, stock.m_border.m_style, stock.m_border.m_fWidth, stock.m_border.m_color1, stock.m_border.m_color2);
								else
									WBD(coords.Range, anchor, tmpFill, false, (RectangleF)m_viewXY.AU, 0, BorderType.None, 0f, stock.m_border.m_color1, stock.m_border.m_color2);
								tmpFill.m_color = tmpFillColor1;
								tmpFill.m_colorGradient = tmpFillColor2;
							}
							else
							{
								//add OHLC shape
								if (points[i].CloseAboveOpen)
								{
									//close minor
									PointFloat ptClose1 = new PointFloat(coords.Range.Left, coords.Range.Bottom);
									if (X.m_bReversed) ptClose1.X = coords.Range.Right;
									PointFloat ptClose2 = new PointFloat(coords.Low.X, coords.Range.Bottom);
									item = GN.SB(new PointFloat[] { ptClose1, ptClose2 }, true, lineStyle, false);
									GN.HB(item, true);

									//open minor
									PointFloat ptOpen1 = new PointFloat(coords.Low.X, coords.Range.Top);
									PointFloat ptOpen2 = new PointFloat(coords.Range.Right, coords.Range.Top);
									if (X.m_bReversed) ptOpen2.X = coords.Range.Left;
									item = GN.SB(new PointFloat[] { ptOpen1, ptOpen2 }, true, lineStyle, false);
									GN.HB(item, true);
								}
								else
								{
									//close minor
									PointFloat ptClose1 = new PointFloat(coords.Range.Left, coords.Range.Top);
									if (X.m_bReversed) ptClose1.X = coords.Range.Right;
									PointFloat ptClose2 = new PointFloat(coords.High.X, coords.Range.Top);
									item = GN.SB(new PointFloat[] { ptClose1, ptClose2 }, true, lineStyle, false);

									GN.HB(item, true);

									//open minor
									PointFloat ptOpen1 = new PointFloat(coords.Low.X, coords.Range.Bottom);
									PointFloat ptOpen2 = new PointFloat(coords.Range.Right, coords.Range.Bottom);
									if (X.m_bReversed) ptOpen2.X = coords.Range.Left;
									item = GN.SB(new PointFloat[] { ptOpen1, ptOpen2 }, true, lineStyle, false);
									GN.HB(item, true);
								}

							}
						}

						// One LineStyle serves every stick and tick of this series and is disposed
						// after the loop.
						lineStyle.Dispose();
					}
					// UAD and QEC(false) run for every stock series that passed the filters, even
					// when ZGC returned null.
					UAD(X.m_dMinimum, X.m_dMaximum, stock, 0);					
					stock.QEC(false);
				}
			}
			// clipTarget is released even when no series was drawn.
			Arction.RenderingEngine.DrawData.Dispose(clipTarget);
		}

        /// <summary>
        /// For each line or point series of X, sets a clip band, then draws error bars, lines and
        /// points in that order. It then calls UAD and GN.KB and records svPointXStart as the
        /// series' VisibleXMin.
        /// </summary>
        private void SAD(Axes.AxisX X, double svPointXStart, double svPointXEnd, int svIndexFirst, double svStep, int svSkipPointsIndex)
		{
			if (GN == null)
				return;
			IList<PointLineSeriesBase> listSeries = m_viewXY.GetLineSeriesOfAxisX(X);

			// clipTarget is built from GN.XB's rectangle and is used only in the masking sequences
			// that run when lineTarget exists.
			RectangleF clipRect = GN.XB();
			global::A.CL clipTarget = GN.VB(clipRect, 0, System.Drawing.Color.White, System.Drawing.Color.White, 0);
		
			YAxesLayout yAxesLayout = YAxesLayout.Layered;
			if (m_viewXY.m_axisLayout != null)
				yAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;

			#region Render line and point series

			//get source rectangle
			RectangleF rectXCoords = (RectangleF)X.MYB;

			foreach (PointLineSeriesBase series in listSeries)
			{
				if (series.m_bVisible == false)
					continue;
				// Series without an assigned X or Y axis index, or with JIB set, are skipped
				// silently.
				if (series.m_iAssignXAxisIndex < 0 || series.m_iAssignYAxisIndex < 0)
					continue;
				if (series.JIB)
					continue;

				// YEC runs whenever PAE reports false, before the axis checks that follow.
				if (series.PAE(this.m_viewXY) == false)
					series.YEC(this.m_viewXY);

				// A failed RND or SND check throws, which ends the whole pass, so the remaining
				// series are not drawn.
				if (m_viewXY.RND(series) == false)
					throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, "axisXTop is null?", false);

				if (m_viewXY.SND(series) == false)
					throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, "yAxis is null?", false);

				if (series.DP != null)
				{
					Axes.AxisY Y = series.EP;
					if (Y != null)
					{
						RectangleF plotRect = rectXCoords;
						float yTop, yHeight;
						Y.GetGraphSegmentTopAndHeight(out yTop, out yHeight);

						#region // Clip using plot area margins, or current axis rect
						// The Y segment band spans m_viewXY.AU horizontally and is intersected
						// with X.MYB.
						if (series.m_bLimitYToStackSegment && (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented))
						{
							RectangleF segmentRect = new RectangleF(m_viewXY.AU.Left, yTop, m_viewXY.AU.Width, yHeight);
							segmentRect.Intersect(rectXCoords);
							plotRect = segmentRect;
						}

						// On the first index the clip narrows to segment OYB. A continuous series
						// widens it by the break gap, to the left when X is reversed. Example: J
						// at X=100 with width 200 and gap 10 gives width 210, and X=90 if
						// reversed.
						if (svIndexFirst == 0)
						{
							int iSegsCount = X.RYB.A.Count;
							if (X.OYB >= 0 && X.OYB < iSegsCount)
							{
								global::A.FE segment = X.RYB.A[X.OYB];
								RectangleF rectPlotClipRect = segment.J;
								if (series.m_bContinuousOverScaleBreak && segment.I >= 0)
								{
									float fGap = X.DZB[segment.I].m_fGap;
									rectPlotClipRect.Width += fGap;
									if(X.m_bReversed)
										rectPlotClipRect.X -= fGap;
								}
								rectPlotClipRect.Intersect(plotRect);
								plotRect = rectPlotClipRect;
							}
						}
						#endregion

						// A series with an empty band is skipped entirely, so UAD is not called
						// for it and VisibleXMin is left unchanged.
						if (plotRect.Width <= 0)
							continue;

						GN.YB(plotRect);

						global::A.CL lineTarget = null;

						if (series.XJB != null)
						{
							lineTarget = MBD(series, svPointXStart, svPointXEnd, yTop, yHeight);
						}

						#region Render Error Bar
						bool bErrorBars = false;
						FreeformPointLineSeries freeformPointLineSeries = null;
						// Only PointLineSeries and FreeformPointLineSeries can have error bars;
						// every other series type leaves bErrorBars false.
						if (series is PointLineSeries)
						{
							PointLineSeries pointLineSeries = (PointLineSeries)series;
							bErrorBars = pointLineSeries.m_errorBarSettings.m_bShowXError || pointLineSeries.m_errorBarSettings.m_bShowYError;
						}
						else if (series is FreeformPointLineSeries)
						{
							freeformPointLineSeries = (FreeformPointLineSeries)series;
							bErrorBars = freeformPointLineSeries.m_errorBarSettings.m_bShowXError || freeformPointLineSeries.m_errorBarSettings.m_bShowYError;
						}

						// Error bars need NZ above 0. The extra GN.KB runs only when a mask was
						// set first.
						if (bErrorBars == true && series.NZ > 0)
						{
							//Sample line series err points data (for scatter)
							List<global::A.CL> errorBarTargets = TAD(series, svPointXStart, svPointXEnd, 0, svPointXStart, 0);
							if (lineTarget != null)
							{
								GN.KB();
								GN.IB(clipTarget);
								GN.MB(lineTarget);
								GN.LB();
							}
							
							GN.HB(errorBarTargets);

							if (lineTarget != null)
							{
								GN.KB();
							}
						}
						#endregion

						#region Render line series
						if (series.m_bLineVisible && series.NZ > 0)
						{
							GN.YB(plotRect);

							//state checks
							bool useScaleBreakStates = X.JLE(svIndexFirst);

							//Backup existing values
							double dXMinBkup = series.SIB;
							int iSkipXBackup = series.YHB;
							int iSkipPointsXBkup = 0;
							if (freeformPointLineSeries != null)
							{
								iSkipPointsXBkup = freeformPointLineSeries.RDB;
								freeformPointLineSeries.RDB = 0;
							}

							//Sample values
							series.YHB = -1;
							series.SIB = svPointXStart;

							bool bWaveform = series.DAE();

							// Batch layout 1 is used only on the first index when KIB is empty.
							int iBatchesLayout = 0;
							if (svIndexFirst == 0 && series.KIB.Count == 0)
							{
								iBatchesLayout = 1;
							}

							List<int[]> states = null;
							List<PointFloat[]> vPoints = series.YGC(svPointXStart, svPointXEnd, au, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, svIndexFirst, svStep, iBatchesLayout, 0, false, out states, true);

							// A null result restores the saved fields and falls back to an empty
							// list, so the loop below does nothing.
							if(vPoints == null)
							{
								series.SIB = dXMinBkup;
								series.YHB = iSkipXBackup;
								if (freeformPointLineSeries != null)
									freeformPointLineSeries.RDB = iSkipPointsXBkup;
								vPoints = new List<PointFloat[]>();
							}
							for (int k = 0; k < vPoints.Count; k++)
							{
								PointFloat[] sampledPoints = vPoints[k];
								if (sampledPoints != null)
								{
									// Null batches and batches with fewer than two points are
									// skipped.
									if (sampledPoints.Length >= 2)
									{
										float originalLineWidth = series.m_lineStyle.m_fWidth;
										// With GDI compression off and m_bTriggerGDIRender set,
										// the width becomes the smaller of GIB-FIB and IIB-HIB
										// divided by half the point count, capped at the original
										// and floored at 0.05. For spans 400 and 300 with 1200
										// points, 300/600 gives 0.5.
										if(m_renderOptions!=null && m_renderOptions.m_renderOptionsViewXY!=null && m_renderOptions.m_renderOptionsViewXY.m_bGDILineSeriesCompression == false)
										{
											if (m_bTriggerGDIRender == true)
											{
												if (sampledPoints.Length != 0)
												{
													float ws = series.GIB - series.FIB;
													float minDistance = ws;
													if ((series.IIB - series.HIB) < minDistance)
														minDistance = (series.IIB - series.HIB);

													series.m_lineStyle.m_fWidth = (minDistance / (sampledPoints.Length / 2f));
													if (originalLineWidth < series.m_lineStyle.m_fWidth)
														series.m_lineStyle.m_fWidth = originalLineWidth;
													if (series.m_lineStyle.m_fWidth < 0.05f)
														series.m_lineStyle.m_fWidth = 0.05f;
												}
											}
										}

										if (lineTarget != null)
										{
											GN.KB();
											GN.IB(clipTarget);
											GN.MB(lineTarget);
											GN.LB();
										}
										// The width is put back after the draw, so the thinning
										// applies only to this batch.
										global::A.CL target = GN.SB(sampledPoints, bWaveform, series.m_lineStyle, true);
										if (target != null)
										{
											GN.HB(target, true);
											target.Dispose();

											series.m_lineStyle.m_fWidth = originalLineWidth;
										}

										// When useScaleBreakStates is true the saved values are
										// not restored here, so SIB and YHB keep the values set
										// for sampling.
										if (useScaleBreakStates == false)
										{
											series.SIB = dXMinBkup;
											series.YHB = iSkipXBackup;
											if (freeformPointLineSeries != null)
												freeformPointLineSeries.RDB = iSkipPointsXBkup;
										}
									}
								}
							}
						}
						#endregion

						#region Render point series

						if (series.m_bPointsVisible && series.NZ > 0)
						{
							GN.YB(plotRect);

							//Backup values
							double dMinXBkup = series.XHB;
							int iSkipPointsBkup = series.BIB;

							#region Sample values
							
							series.XHB = svPointXStart;
							series.BIB = -1;
							if (series is FreeformPointLineSeries)
							{
								((FreeformPointLineSeries)series).TDB = 0;
							}
							int[] outIndices = null;
							// ZGC also returns outIndices, which go to GN.BC with the coloring
							// target.
							PointFloat[] sampledPoints = series.ZGC(svPointXStart, svPointXEnd, au, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, 0, svPointXStart, 1, series.WIB, out outIndices);

							#endregion

							if (lineTarget != null)
							{
								GN.KB();
								GN.IB(clipTarget);
								GN.MB(lineTarget);
								GN.LB();
							}
							// Only a series that is a global::A.RI supplies IHC; any other series
							// uses the default coloring target.
							PointColoringTarget coloringTarget = series is global::A.RI ? ((global::A.RI)series).IHC : default(PointColoringTarget);

							GN.HB(GN.BC(sampledPoints, ExtensionsClass.SC(series.m_pointStyle), coloringTarget, outIndices), true);

							series.BIB = iSkipPointsBkup;
							series.XHB = dMinXBkup;
						}

						#endregion

                        // The per-series wrap-up runs for every series that reached this point,
                        // even when nothing was drawn.
                        UAD(svPointXStart, svPointXEnd, series, 0);
						GN.KB();

						series.m_stat.VisibleXMin = svPointXStart;
					}
				}
			}
			#endregion
		}

		/// <summary>
		/// Returns the error-bar targets with X targets first, then Y, at most one of each. The
		/// list is empty for other series types, when m_pointsType is not ErrorPoints, when no axis
		/// is enabled, or when sampling yields no points.
		/// </summary>
		private List<global::A.CL> TAD(PointLineSeriesBase lineSeriesBase, double xStart, double xEnd, int indexFirst, double step, int skipIndex)
		{
			List<global::A.CL> errorBarTargets = new List<global::A.CL>();
			if (lineSeriesBase is PointLineSeries || lineSeriesBase is FreeformPointLineSeries)
			{
				PointLineSeries pointLineSeries = lineSeriesBase as PointLineSeries;
				FreeformPointLineSeries freeformPointLineSeries = lineSeriesBase as FreeformPointLineSeries;

				ErrorBarSettings errorBarSettings = null;

				List<global::A.CL> ebXTargets = new List<global::A.CL>();
				List<global::A.CL> ebYTargets = new List<global::A.CL>();

				bool bDrawErrorBar = false;
				if (pointLineSeries != null)
				{
					errorBarSettings = pointLineSeries.m_errorBarSettings;
					bDrawErrorBar = pointLineSeries.m_pointsType == PointsType.ErrorPoints;
				}
				else if (freeformPointLineSeries != null)
				{
					errorBarSettings = freeformPointLineSeries.m_errorBarSettings;
					bDrawErrorBar = freeformPointLineSeries.m_pointsType == PointsType.ErrorPoints;
				}
				if (errorBarSettings != null && bDrawErrorBar){
					if (errorBarSettings.m_bShowXError || errorBarSettings.m_bShowYError)
					{
						int endLength = errorBarSettings.m_iEndLength;

						#region Sample points
						SeriesErrorPoint[] points = null;
						if (pointLineSeries != null)
						{
							//Invalidate, store temporary.
							int iSkipXBackup = pointLineSeries.IHB;
							int iSkipPointsXBkup = pointLineSeries.KHB;
							double dMinXBkup = pointLineSeries.JHB;

							pointLineSeries.IHB = 0;
							pointLineSeries.KHB = -1;
							pointLineSeries.JHB = xStart;

							points = pointLineSeries.AHC(xStart, xEnd, au, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, indexFirst, step, skipIndex);

							//Restore
							pointLineSeries.IHB = iSkipXBackup;
							pointLineSeries.KHB = iSkipPointsXBkup;
							pointLineSeries.JHB = dMinXBkup;
						}
						else
						{
							//Invalidate, store temporary.
							int ISkipXBackup = freeformPointLineSeries.VDB;
							freeformPointLineSeries.VDB = 0;

							//Sample values
							points = freeformPointLineSeries.AHC(xStart, xEnd, au, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, indexFirst, step, skipIndex);
							//Restore
							freeformPointLineSeries.VDB = ISkipXBackup;

						}
						#endregion

						int samPointsCount = 0;
						if (points != null)
							samPointsCount = points.Length;
						
						#region Render in X
						if (errorBarSettings.m_bShowXError == true && samPointsCount > 0)
						{
							// Six points per sample: the bar between indices 0 and 1 is pulled in
							// by half the thickness at each end, and 2-3 and 4-5 are the end caps.
							// For X=100, minus 10, plus 20, thickness 2, endLength 6 and Y=50, the
							// bar runs 91 to 119, with caps at x=90 and x=120 spanning 47 to 53.
							PointFloat[] pointErrorBarsPathX = new PointFloat[samPointsCount * 6];
							float halfWidthX = (errorBarSettings.m_iXThickness / 2.0f);

							for (int ptsIter = 0; ptsIter < samPointsCount; ptsIter++)
							{
								float xValue = (float)points[ptsIter].X;
								float yValue = (float)points[ptsIter].Y;
		
								pointErrorBarsPathX[ptsIter * 6 + 0].X = (float)(xValue - points[ptsIter].ErrorXMinus + halfWidthX);
								pointErrorBarsPathX[ptsIter * 6 + 0].Y = yValue;
								pointErrorBarsPathX[ptsIter * 6 + 1].X = (float)(xValue + points[ptsIter].ErrorXPlus - halfWidthX);
								pointErrorBarsPathX[ptsIter * 6 + 1].Y = yValue;

								pointErrorBarsPathX[ptsIter * 6 + 2].X = (float)(xValue - points[ptsIter].ErrorXMinus);
								// endLength / 2 is integer division, so an odd length such as 5
								// gives 48 to 53 around Y=50.
								pointErrorBarsPathX[ptsIter * 6 + 2].Y = yValue - (endLength / 2);
								pointErrorBarsPathX[ptsIter * 6 + 3].X = (float)(xValue - points[ptsIter].ErrorXMinus);
								pointErrorBarsPathX[ptsIter * 6 + 3].Y = pointErrorBarsPathX[ptsIter * 6 + 2].Y + endLength;

								pointErrorBarsPathX[ptsIter * 6 + 4].X = (float)(xValue + points[ptsIter].ErrorXPlus);
								pointErrorBarsPathX[ptsIter * 6 + 4].Y = pointErrorBarsPathX[ptsIter * 6 + 2].Y;
								pointErrorBarsPathX[ptsIter * 6 + 5].X = (float)(xValue + points[ptsIter].ErrorXPlus);
								pointErrorBarsPathX[ptsIter * 6 + 5].Y = pointErrorBarsPathX[ptsIter * 6 + 3].Y;
							}

							LineStyle ls = new LineStyle(null);
							ls.m_fWidth = errorBarSettings.m_iXThickness;
							ls.m_color = errorBarSettings.m_colorX;
							// Highlighting blends the colour halfway toward ad in Blink mode,
							// incrementing ar, and toward SimpleHighlightGradient otherwise.
							if (lineSeriesBase.IsHighlighted())
							{
								if (lineSeriesBase.m_mouseHighlight == MouseOverHighlight.Blink)
								{
									ar++;
									ls.m_color = ExtensionsClass.CalculateGradient(ls.m_color, ad, 50);
								}
								else
								{
									ls.m_color = ExtensionsClass.CalculateGradient(ls.m_color, DefaultColors.SimpleHighlightGradient, 50);
								}
							}

							ebXTargets.Add(GN.SB(pointErrorBarsPathX, true, ls, true));
							ls.Dispose();
						}
						#endregion

						#region Render in Y
						if (errorBarSettings.m_bShowYError == true && points != null && 0 < samPointsCount)
						{
							PointFloat[] pointErrorBarsPathY = new PointFloat[samPointsCount * 6];
							float halfWidthY = (errorBarSettings.m_iYThickness / 2.0f);
							// A reversed Y axis negates the half thickness. For Y=50, plus 10,
							// minus 5 and thickness 2, the bar ends move from 59 and 46 to 61 and
							// 44, and the caps stay at 60 and 45.
							if (lineSeriesBase.EP.m_bReversed)
								halfWidthY = -halfWidthY;

							for (int ptsIter = 0; ptsIter < samPointsCount; ptsIter++)
							{
								float xValue = (float)points[ptsIter].X;
								float yValue = (float)points[ptsIter].Y;
								pointErrorBarsPathY[ptsIter * 6 + 0].X = xValue;
								pointErrorBarsPathY[ptsIter * 6 + 0].Y = (float)(yValue + points[ptsIter].ErrorYPlus - halfWidthY);
								pointErrorBarsPathY[ptsIter * 6 + 1].X = xValue;
								pointErrorBarsPathY[ptsIter * 6 + 1].Y = (float)(yValue - points[ptsIter].ErrorYMinus + halfWidthY);

								pointErrorBarsPathY[ptsIter * 6 + 2].X = xValue - (endLength / 2);
								pointErrorBarsPathY[ptsIter * 6 + 2].Y = (float)(yValue + points[ptsIter].ErrorYPlus);
								pointErrorBarsPathY[ptsIter * 6 + 3].X = pointErrorBarsPathY[ptsIter * 6 + 2].X + endLength;
								pointErrorBarsPathY[ptsIter * 6 + 3].Y = (float)(yValue + points[ptsIter].ErrorYPlus);

								pointErrorBarsPathY[ptsIter * 6 + 4].X = pointErrorBarsPathY[ptsIter * 6 + 2].X;
								pointErrorBarsPathY[ptsIter * 6 + 4].Y = (float)(yValue - points[ptsIter].ErrorYMinus);
								pointErrorBarsPathY[ptsIter * 6 + 5].X = pointErrorBarsPathY[ptsIter * 6 + 3].X;
								pointErrorBarsPathY[ptsIter * 6 + 5].Y = (float)(yValue - points[ptsIter].ErrorYMinus);
							}
							LineStyle ls = new LineStyle(null);
							ls.m_fWidth = errorBarSettings.m_iYThickness;
							ls.m_color = errorBarSettings.m_colorY;

							if (lineSeriesBase.IsHighlighted())
							{
								if (lineSeriesBase.m_mouseHighlight == MouseOverHighlight.Blink)
								{
									ar++;
									ls.m_color = ExtensionsClass.CalculateGradient(ls.m_color, ad, 50);
								}
								else
								{
									ls.m_color = ExtensionsClass.CalculateGradient(ls.m_color, DefaultColors.SimpleHighlightGradient, 50);
								}
							}
							ebYTargets.Add(GN.SB(pointErrorBarsPathY, true, ls, true));
							ls.Dispose();
						}
						#endregion
					}
				}
				// X targets are added before Y targets, so SAD draws them in that order.
				errorBarTargets.AddRange(ebXTargets);
				errorBarTargets.AddRange(ebYTargets);
			}
			return errorBarTargets;
		}
	}
}
