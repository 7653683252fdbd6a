/*
 * Lays out and queues the decorations of an XY chart: axis-Y titles, titles placed by data
 * coordinates, a mini scale beside a y-axis, and the chart, graph and legend-box backgrounds. Text
 * is not drawn here. Each title or label becomes a BatchTextDrawItem that is appended to a
 * caller-supplied list, right after the items its shadow produces. Bars, borders and fills are
 * drawn at once through the wtenx renderer. When forMainGraph is true, the current clip is saved,
 * narrowed to the graph area and restored afterwards. DrawFilledRectangle and FillArea both end in
 * FillRotatedRectangle, and several methods put m_viewXY.cjkrp back after their drawing.
 */
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Titles;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using PointFloatRD = Arction.RenderingDefinitions.PointFloat;

namespace Arction.Wpf.Charting
{
    public sealed partial class LightningChart : ContentControl, IWeakEventListener, IChartNode, IChartNodeInt, IDisposable
	{
		/// <summary>
		/// Creates the draw items of a y-axis title and adds them to the batch list.
		/// </summary>
		private BatchTextDrawItem AddAxisYTitleDrawItem(Arction.Wpf.Charting.Axes.AxisY axisY, Arction.Wpf.Charting.Titles.AxisYTitle axisYTitle, int iTextPositionX, float fTextPositionYTicksCenterMin, float fTextPositionYTicksCenterMax, ref System.Collections.Generic.List<BatchTextDrawItem> batchTextDrawItemArray)
		{
			// Determine parameters
			float areaPositionY = 0;
			// These defaults are only placeholders: both alignment chains end in a plain else, so
			// every path overwrites them.
			int iAreaPositionX = 0;
			Alignment enumAreaHorzAlign = Alignment.Near;
			Alignment enumAreaVertAlign = Alignment.Far;

			// Vertical alignment of the title.
			if (axisYTitle.m_enumVertAlign == YAxisTitleAlignmentVertical.Top)
			{
				// Each vertical choice pairs an anchor coordinate with the text alignment relative
				// to it. Top takes the minimum tick-centre coordinate with Far, Bottom takes the
				// maximum with Near, and Center takes their midpoint. For example, min 40 and max
				// 360 give 200.
				areaPositionY = fTextPositionYTicksCenterMin;
				enumAreaVertAlign = Alignment.Far;
			}
			else if (axisYTitle.m_enumVertAlign == YAxisTitleAlignmentVertical.Center)
			{
				areaPositionY = ((fTextPositionYTicksCenterMin + fTextPositionYTicksCenterMax) / 2F);
				enumAreaVertAlign = Alignment.Center;
			}
			else if (axisYTitle.m_enumVertAlign == YAxisTitleAlignmentVertical.Bottom)
			{
				areaPositionY = fTextPositionYTicksCenterMax;
				enumAreaVertAlign = Alignment.Near;
			}
			else
			{
				// Align to specific y-value.
				areaPositionY = axisY.CalcPositionY(axisYTitle.m_dAlignToValue);
				enumAreaVertAlign = Alignment.Center;
			}

			// Left moves the anchor left by m_iDistanceFromAxis pixels, the else branch (any other
			// value) moves it right, and Center keeps iTextPositionX. For example, position 50 and
			// distance 10 give 40 or 60.
			if (axisYTitle.m_enumHorizAlign == YAxisTitleAlignmentHorizontal.Left)
			{
				iAreaPositionX = iTextPositionX - axisYTitle.m_iDistanceFromAxis;
				enumAreaHorzAlign = Alignment.Near;
			}
			else if (axisYTitle.m_enumHorizAlign == YAxisTitleAlignmentHorizontal.Center)
			{
				iAreaPositionX = iTextPositionX;
				enumAreaHorzAlign = Alignment.Center;
			}
			else
			{
				iAreaPositionX = iTextPositionX + axisYTitle.m_iDistanceFromAxis;
				enumAreaHorzAlign = Alignment.Far;
			}

			// The y anchor is rounded by adding 0.5 and truncating, so 199.6 becomes 200 and 199.4
			// becomes 199.
			PointFloatRD rPoint = new PointFloatRD(iAreaPositionX, (int)(areaPositionY + 0.5));

			// For custom-draw titles, the anchor and both alignments computed above are replaced.
			// CalculateCustomPosition reads m_reusableSizeFloat, which is why the text is measured
			// first.
			if (axisYTitle.m_bCustomDraw == true)
			{
				// Update measurements for our own MeasureString command.
				axisYTitle.m_reusableSizeFloat = wtejf(axisYTitle.m_strTitleText, axisYTitle.m_sharedFont);

				rPoint = CalculateCustomPosition(axisYTitle, ref enumAreaVertAlign, ref enumAreaHorzAlign);
			}

			// Create BatchTextDrawItem.
			var titleItem = new BatchTextDrawItem(axisY, axisYTitle, axisYTitle.m_strTitleText, rPoint, 
				axisYTitle.m_sharedFont, axisYTitle.m_fillStyleDefault, enumAreaHorzAlign, enumAreaVertAlign, axisYTitle.m_dAngle,
				ref axisYTitle.m_reusableSizeFloat);

			// The item also gets its own measured rectangle from wtejf, set after construction
			// instead of through the constructor.
			titleItem.m_rectFTextMeasured = wtejf(axisYTitle.m_strTitleText, axisYTitle.m_sharedFont);

			// Add shadow if it's visible.	
			batchTextDrawItemArray.AddRange(axisYTitle.m_shadow.CalcShadowTask(titleItem));

			// Let's attach the real target text value to be last one in array
			batchTextDrawItemArray.Add(titleItem);

			// The returned item is the same instance that was appended last to the list.
			return titleItem;
		}

        /// <summary>
        /// Computes the anchor of a title positioned by data values in m_rectForCustomDrawPosition.
        /// When that X is NaN, the anchor stays at m_rectDestination shifted by the aligned
        /// offsets. Vertical alignment is forced to Center on every path. Horizontal alignment
        /// becomes Center for rotated titles and Far otherwise. A zero point comes back when a
        /// tracked series has no y-axis, or when no x-axis can be found for it.
        /// </summary>
        private PointFloatRD CalculateCustomPosition(Arction.Wpf.Charting.Titles.BorderedFilledTitle bft, ref Alignment enumAreaVertAlign, ref Alignment enumAreaHorzAlign)
        {
            // Default return values.
            enumAreaVertAlign = Alignment.Center;
            // This fallback is used unchanged when the custom X value is NaN; only the rotation
            // tuning below can still shift it.
            PointFloatRD rPosition = new PointFloatRD(bft.m_dAlignedPosOffsetX + bft.m_rectDestination.X, bft.m_dAlignedPosOffsetY + bft.m_rectDestination.Y);

            // Calculate real X-position.
            if (!double.IsNaN(bft.m_rectForCustomDrawPosition.X))
            {
                // Calculate distance from whole y-axis area y-coordinate.
                float dYAvailableSpace = (this.wtefq - this.m_viewXY.m_iMarginBottom) * bft.m_rectDistanceFromRectBottom;

                // Calculate real position (at least default that should be overridden at the end of this block)
                float dYPos = dYAvailableSpace;

                // The default conversion axis is the view's first x-axis. It stays null when there
                // are no x-axes.
                AxisX zapForCalc = null;
                if ((this.m_viewXY.m_listXAxes != null) && (this.m_viewXY.m_listXAxes.Count > 0))
                {
                    zapForCalc = this.m_viewXY.m_listXAxes[0];
                }

                bool chTitle_lockupdown = false;
                // For a title tracking a series, the series' own axes take over. Its x-axis
                // replaces the default, and its y-axis converts the custom Y value. If no x-axis
                // is available or the series has no y-axis, the method returns a zero point before
                // any positioning.
                if (bft.m_attachedTrackedObject is Arction.Wpf.Charting.SeriesXY.SeriesBaseXY)
                {
                    Arction.Wpf.Charting.SeriesXY.SeriesBaseXY ser = bft.m_attachedTrackedObject;
                    if (ser.m_xAxis != null) // AxisX attached to series, override the computation X-axis above.
                        zapForCalc = ser.m_xAxis;

                    if (zapForCalc == null)
                        return new PointFloatRD(); // invalid axis, return non-drawing position 

                    if (ser.m_yAxis != null)
                        dYPos = ser.m_yAxis.CalcPositionY(bft.m_rectForCustomDrawPosition.Y);
                    else
                        return new PointFloatRD(); // invalid axis, return non-drawing position 

                    // The lock flag is read only from SeriesTitle and PolygonSeriesTitle; any
                    // other title type keeps false.
                    if (bft is SeriesTitle)
                    {
                        chTitle_lockupdown = (bft as SeriesTitle).m_bLockAutoPosition;
                    }
                    else if (bft is PolygonSeriesTitle)
                    {
                        chTitle_lockupdown = (bft as PolygonSeriesTitle).m_bLockAutoPosition;
                    }
                }

                // Branch order matters. A locked title uses the data-to-pixel X even if a margin
                // flag is set, and m_bBelowMarginTop is tested before m_bAboveMarginBottom. Every
                // branch subtracts half of the measured text width from X.
                if (chTitle_lockupdown == true)
                {
                    rPosition = new PointFloatRD(zapForCalc.CalcPositionX(bft.m_rectForCustomDrawPosition.X) - bft.m_reusableSizeFloat.Width / 2f, dYPos);
                }
                else if (bft.m_bBelowMarginTop)
                {
                    // X is placed inside the left margin at the ratio m_rectDistanceFromRectLeft
                    // of its width. For example, margin 80, ratio 0.5 and text width 30 give 40 −
                    // 15 = 25.
                    rPosition = new PointFloatRD((float)bft.m_rectDistanceFromRectLeft * m_viewXY.m_iMarginLeft - bft.m_reusableSizeFloat.Width / 2f, dYPos);
                }
                else if (bft.m_bAboveMarginBottom)
                {
                    // The same ratio is applied inside the right margin, starting from its left
                    // edge (wtefr minus m_iMarginRight). For example, wtefr 800, margin 100, ratio
                    // 0.2 and width 30 give 700 + 20 − 15 = 705.
                    rPosition = new PointFloatRD(this.wtefr - this.m_viewXY.m_iMarginRight + (float)bft.m_rectDistanceFromRectLeft * m_viewXY.m_iMarginRight - bft.m_reusableSizeFloat.Width / 2f, dYPos);
                }
                else
                {
                    // In the unlocked, non-margin case the view's first y-axis converts the Y
                    // value, replacing any series y-axis result. Without y-axes, dYPos keeps its
                    // earlier value.
                    if ((m_viewXY.m_listYAxes != null) && (m_viewXY.m_listYAxes.Count > 0))
                    {
                        dYPos = m_viewXY.m_listYAxes[0].CalcPositionY(bft.m_rectForCustomDrawPosition.Y);
                    }

                    rPosition = new PointFloatRD(zapForCalc.CalcPositionX(bft.m_rectForCustomDrawPosition.X) - bft.m_reusableSizeFloat.Width / 2f, dYPos);
                }
            }
            // Rotation tuning
            if (bft.m_dAngle % 360 != 0)
            {
                rPosition.X = rPosition.X + bft.m_reusableSizeFloat.Width / 2f;
                enumAreaHorzAlign = Alignment.Center;
            }
            else
                enumAreaHorzAlign = Alignment.Far;

            // While the title is being dragged, wtefo is incremented once per call.
            if (bft.m_interactionState == UserInteractiveObject.InteractionState.Drag)
                ++wtefo;

            return rPosition;
        }

		/// <summary>
		/// Treats the input as consecutive point pairs and stretches each pair across the graph
		/// area inside the margins. With bHorizontal true, each pair keeps its two X values and
		/// gets Y from the top margin to wtefq minus the bottom margin. Otherwise each pair keeps
		/// its Y values and spans X from the left margin to wtefr minus the right margin.
		/// </summary>
		private PointFloatRD[] CreateFullSpanLinePoints(PointFloatRD[] points, bool bHorizontal)
		{
			if (points == null)
				return null;   // Nothing to do

			int nPts = points.Length;

			float min = 0;
			float max = 0;
			if (bHorizontal)
			{
				min = this.m_viewXY.m_iMarginTop;
				max = this.wtefq - this.m_viewXY.m_iMarginBottom;
			}
			else
			{
				min = this.m_viewXY.m_iMarginLeft;
				max = this.wtefr - this.m_viewXY.m_iMarginRight;
			}
			// Integer division drops a trailing unpaired point: 5 input points give 2 pairs and 4
			// output points.
			int nLinePts = nPts / 2;

			PointFloatRD[] pts = null;
			// With fewer than two input points no array is allocated and null is returned, just as
			// for null input.
			if (nLinePts != 0)
			{
				pts = new PointFloatRD[nLinePts * 2];
				int iPtIndex = 0;
				for (int i = 0; i < nLinePts * 2; i += 2)
				{
					if (bHorizontal)
					{
						pts[iPtIndex].X = points[i].X;
						pts[iPtIndex++].Y = min;

						pts[iPtIndex].X = points[i + 1].X;
						pts[iPtIndex++].Y = max;
					}
					else
					{
						pts[iPtIndex].X = min;
						pts[iPtIndex++].Y = points[i].Y;

						pts[iPtIndex].X = max;
						pts[iPtIndex++].Y = points[i + 1].Y;
					}
				}
			}

            return pts;
		}

		/// <summary>
		/// Draws the mini scale of a y-axis. A vertical bar spans m_dYValue on axisY, and a
		/// horizontal bar spans m_dXValue on the view's first x-axis, each with tick marks. The
		/// value labels are appended to batchTextDrawItemList, while bars and label backgrounds are
		/// drawn immediately.
		/// </summary>
		private void DrawMiniScale(AxisY axisY, float fDrawingAreaTop, float fDrawingAreaBottom, int iScaleZeroPositionX, int iScaleZeroPositionY, ref List<BatchTextDrawItem> batchTextDrawItemList)
		{
			AxisX axisX = null;
			if ((this.m_viewXY.m_listXAxes != null) && (this.m_viewXY.m_listXAxes.Count > 0))
				axisX = this.m_viewXY.m_listXAxes[0];

			// Determine user friendly ranges when the value formats are not set yet.
			if ((string.IsNullOrEmpty(axisY.m_miniScale.m_strXFormat)) || (string.IsNullOrEmpty(axisY.m_miniScale.m_strYFormat)))
			{
				// If either format string is empty, both values are recomputed. Half the preferred
				// pixel size is converted to a value span on each axis, using integer division
				// (width 101 gives 50 px). CalculateUserFriendlyScaleRange then rounds that span
				// to the nearest nice value built from multiples of 2 and 5, and also fills in the
				// format. Once both formats are set, later calls reuse the stored values.
				axisY.m_miniScale.m_dRawXWidth = m_viewXY.CalcPositionXRelative(axisX, (int)axisY.m_miniScale.m_preferredSize.m_dWidth / 2, 0);
				axisY.m_miniScale.m_dRawYHeight = m_viewXY.CalcPositionYRelative(axisY, 0, ((int)axisY.m_miniScale.m_preferredSize.m_dHeight / 2));

				// The y span is made non-negative before rounding, so a span of −0.8 is rounded as
				// 0.8.
				if (axisY.m_miniScale.m_dRawYHeight < 0)
					axisY.m_miniScale.m_dRawYHeight = -axisY.m_miniScale.m_dRawYHeight;

				axisY.m_miniScale.m_dXValue = Arction.Wpf.Charting.Axes.AxisBase.CalculateUserFriendlyScaleRange(axisY.m_miniScale.m_dRawXWidth, out axisY.m_miniScale.m_strXFormat,
					UserFriendlyScaleCalcCondition.Nearest, ScaleMultipleFlags.Multiple2 | ScaleMultipleFlags.Multiple5);
				axisY.m_miniScale.m_dYValue = Arction.Wpf.Charting.Axes.AxisBase.CalculateUserFriendlyScaleRange(axisY.m_miniScale.m_dRawYHeight, out axisY.m_miniScale.m_strYFormat,
					UserFriendlyScaleCalcCondition.Nearest, ScaleMultipleFlags.Multiple2 | ScaleMultipleFlags.Multiple5);
			}


			// axisX & axisY
			int iScaleWidth = (int)(axisX.CalcPositionX(axisY.m_miniScale.m_dXValue) - axisX.CalcPositionX(0));
			// Bar sizes in pixels come from mapping the nice values back through the axes,
			// measured from value 0, and then made positive. For example, if 0 maps to y 400 and
			// m_dYValue maps to 350, the height is 50.
			int iScaleHeight = (int)(axisY.CalcPositionY(axisY.m_miniScale.m_dYValue) - axisY.CalcPositionY(0));

			if (iScaleWidth < 0)
				iScaleWidth = -iScaleWidth;

			if (iScaleHeight < 0)
				iScaleHeight = -iScaleHeight;


			int x = 0;
			float y = 0;
			// Determine start point
			if (double.IsNaN(axisY.m_miniScale.m_dRawXCoord))
			{
				if (axisY.m_miniScale.m_enumHorizAlign == AlignmentHorizontal.Left)
					x = (this.m_viewXY.m_iMarginLeft + axisY.m_miniScale.m_offset.X);
				else if (axisY.m_miniScale.m_enumHorizAlign == AlignmentHorizontal.Center)
					x = (this.m_viewXY.m_iMarginLeft + this.wtefr - this.m_viewXY.m_iMarginRight) / 2 + axisY.m_miniScale.m_offset.X - (iScaleWidth / 2);
				else if (axisY.m_miniScale.m_enumHorizAlign == AlignmentHorizontal.Right)
					x = this.wtefr - this.m_viewXY.m_iMarginRight + axisY.m_miniScale.m_offset.X - (iScaleWidth);
				x = x + iScaleZeroPositionX;
			}
			else
			{
				x = (int)axisX.CalcPositionX(axisY.m_miniScale.m_dRawXCoord);
			}
			// y is chosen the same way between fDrawingAreaTop and fDrawingAreaBottom. A raw Y
			// coordinate maps through axisY.
			if (double.IsNaN(axisY.m_miniScale.m_dRawYCoord))
			{
				if (axisY.m_miniScale.m_enumVertAlign == AlignmentVertical.Top)
					y = fDrawingAreaTop + axisY.m_miniScale.m_offset.Y;
				else if (axisY.m_miniScale.m_enumVertAlign == AlignmentVertical.Center)
					y = (fDrawingAreaTop + fDrawingAreaBottom) / 2 + axisY.m_miniScale.m_offset.Y - (iScaleHeight / 2);
				else if (axisY.m_miniScale.m_enumVertAlign == AlignmentVertical.Bottom)
					y = fDrawingAreaBottom + axisY.m_miniScale.m_offset.Y - (iScaleHeight);
				y = y + iScaleZeroPositionY;
			}
			else
			{
				y = axisY.CalcPositionY(axisY.m_miniScale.m_dRawYCoord);
			}

			// The tick length is the bar thickness plus 2 px on each side, so thickness 3 gives 7.
			// iLineOffset1 is the 1-px inset and tick width used below.
			int iLineOffset1 = 1;
			int iLineOffset2 = 2; // note that this is x2, 2 means dObject.Thickness on each side.
			int iAxisTickLength = axisY.m_miniScale.m_iThickness + (2 * iLineOffset2);

			if (axisY.m_miniScale.m_bShowY) // Y - Axis
			{
				// For a logarithmic y-axis only an information message is raised. The vertical bar
				// and its label are skipped, but the horizontal part below still runs.
				if (axisY.m_scaleType == ScaleType.Logarithmic)
				{
					this.dmwob(MessageSeverity.Information, MessageType.InvalidLogAxisOperation, this, fxpqt.yfrbm(24693), "", false, null);
				}
				else
				{
					// The axis line
					int tmpIY = iScaleHeight - iLineOffset1;

					// The vertical bar starts 1 px below y and is 1 px shorter than the scale, or
					// 2 px shorter for Center direction. For example, height 50 gives 49, or 48
					// for Center.
					if (axisY.m_miniScale.m_enumDirection == VerticalDirection.Center)
						tmpIY -= iLineOffset1;
					wtenx.qpnig(new RectangleRD(x, y + iLineOffset1 /* Shrink from top end */, axisY.m_miniScale.m_iThickness, tmpIY), axisY.m_miniScale.m_lineMain);

					// X-Axis line starting from y-axis
					wtenx.qpnig(new RectangleRD(x - (iAxisTickLength / 2) + (axisY.m_miniScale.m_iThickness / 2), y,
						iAxisTickLength, iLineOffset1), axisY.m_miniScale.m_lineMain);

					// The bottom tick stays 2 px wide where the horizontal bar continues from it.
					// It widens to the full tick length when X is hidden or the direction is
					// Center.
					int iXAxisLineWidthOffset = iLineOffset2;
					if ((!axisY.m_miniScale.m_bShowX) || (axisY.m_miniScale.Direction == VerticalDirection.Center))
						iXAxisLineWidthOffset = iAxisTickLength;

					wtenx.qpnig(new RectangleRD(x - (iAxisTickLength / 2) + (axisY.m_miniScale.m_iThickness / 2),
						y + tmpIY - iLineOffset1 /* Shrink from bottom end */,
						iXAxisLineWidthOffset, iLineOffset1), axisY.m_miniScale.m_lineMain);

					if (axisY.m_miniScale.m_labelY.m_bVisible) // Units
					{
						// The label text is the value formatted with m_strYFormat, then the fxpqt
						// string, then the y-axis unit title.
						string strValueToScale1 = axisY.m_miniScale.m_dYValue.ToString(axisY.m_miniScale.m_strYFormat) +
							fxpqt.yfrbm(24629) + axisY.m_units.m_strTitleText;

						Alignment enumVertAlign = Alignment.Center;
						Alignment enumHorizAlign = Alignment.Near;
						float areaPositionY = 0;
						// The y label sits m_iDistance pixels left of x with Near horizontal
						// alignment. Its vertical anchor follows m_enumAlign: the top, middle or
						// bottom of the bar.
						int areaPositionX = x - axisY.m_miniScale.m_labelY.m_iDistance;

						if (axisY.m_miniScale.m_labelY.m_enumAlign == Alignment.Near)
						{
							enumVertAlign = Alignment.Far;
							areaPositionY = y;
						}
						else if (axisY.m_miniScale.m_labelY.m_enumAlign == Alignment.Center)
						{
							enumVertAlign = Alignment.Center;
							areaPositionY = y + (iScaleHeight / 2);
						}
						else if (axisY.m_miniScale.m_labelY.m_enumAlign == Alignment.Far)
						{
							enumVertAlign = Alignment.Near;
							areaPositionY = y + iScaleHeight;
						}

						SharedFont sharedFontDefault = axisY.m_miniScale.m_labelY.m_sharedFont;
						var labelItem = new BatchTextDrawItem(axisY.m_miniScale.m_labelY, null, strValueToScale1,
							new PointFloatRD(areaPositionX, areaPositionY), sharedFontDefault, axisY.m_miniScale.m_labelY.m_fillStyleDefault,
							enumHorizAlign, enumVertAlign, axisY.m_miniScale.m_labelY.m_dAngle, ref axisY.m_miniScale.m_labelY.m_reusableSizeFloat);

						// Shadow items are queued before the label item, as with axis titles.
						batchTextDrawItemList.AddRange(axisY.m_miniScale.m_labelY.m_shadow.CalcShadowTask(labelItem));
						batchTextDrawItemList.Add(labelItem);

						// Calculate measurements for our own MeasureString command.
						axisY.m_miniScale.m_labelY.m_reusableSizeFloat = wtejf(strValueToScale1, axisY.m_miniScale.m_labelY.m_sharedFont);
						// The background box is centred on the anchor that CalcAnchorPointPosition
						// derives from the queued item. It is sized by the size just measured, so
						// the measurement must come first.
						PointFloatRD pos = CalcAnchorPointPosition(labelItem, wtejf);
						RectangleRD textBounds = new RectangleRD(
													pos.X - (axisY.m_miniScale.m_labelY.m_reusableSizeFloat.Width / 2),
													pos.Y - (axisY.m_miniScale.m_labelY.m_reusableSizeFloat.Height / 2),
													axisY.m_miniScale.m_labelY.m_reusableSizeFloat.Width,
													axisY.m_miniScale.m_labelY.m_reusableSizeFloat.Height);
						// The background is drawn right away, rotated about its centre by the
						// label angle, while the text itself is only queued.
						DrawFilledRectangle(textBounds, new PointFloatRD(0.5f, 0.5f), axisY.m_miniScale.m_labelY.m_fill, false, RectangleRD.Empty, axisY.m_miniScale.m_labelY.m_dAngle,
							axisY.m_miniScale.m_labelY.m_border.m_style, (float)axisY.m_miniScale.m_labelY.m_border.m_dWidth, axisY.m_miniScale.m_labelY.m_border.m_colorRectangle, axisY.m_miniScale.m_labelY.m_border.m_colorSideBottom);
					}
				}
			}

			if (axisY.m_miniScale.m_bShowX)
			{
				// For a logarithmic x-axis the method returns after the message, so no horizontal
				// bar or x label is drawn; the y part above is already done.
				if (axisX.m_scaleType == ScaleType.Logarithmic)
				{
					dmwob(MessageSeverity.Information, MessageType.InvalidLogAxisOperation, this, fxpqt.yfrbm(24627), "", false, null);
					return;
				}

				float axisLineYPos = y;
				bool drawVerticalTickOrigo = true;

				// The horizontal bar's y depends on the direction. Center, with Y shown, runs it
				// through the middle of the vertical bar and suppresses the origin tick. Top puts
				// it iScaleHeight minus the thickness below y. Any other direction keeps it at y.
				if (axisY.m_miniScale.m_enumDirection == VerticalDirection.Center && axisY.m_miniScale.m_bShowY)
				{
					axisLineYPos = (y + iScaleHeight / 2 - (axisY.m_miniScale.m_iThickness / 2)); // Reduce horizontal axis at 0-point 
					drawVerticalTickOrigo = false;
				}
				else if (axisY.m_miniScale.m_enumDirection == VerticalDirection.Top)
				{
					axisLineYPos = y + (iScaleHeight - axisY.m_miniScale.m_iThickness);
				}

				// The bar starts just past the vertical bar's thickness and is shortened to match.
				// For example, width 60 and thickness 3 give 56 px starting at x + 3.
				int iAxisLength = iScaleWidth - axisY.m_miniScale.m_iThickness - iLineOffset1;

				int iHorzAxisShrink_X = x + axisY.m_miniScale.m_iThickness;
				float fHorzAxisShrink_Y = (y + iScaleHeight);
				int iAxisEndLineWidth = iLineOffset2;

				// Without the Y bar, the horizontal bar starts 1 px after x and spans the width
				// minus 2. The origin tick becomes a full-length tick centred on the bar.
				if (!axisY.m_miniScale.m_bShowY)
				{
					iHorzAxisShrink_X = (x + iLineOffset1);
					iAxisLength = iScaleWidth - (iLineOffset1 * 2); // <-- This is just 1px
					fHorzAxisShrink_Y = axisLineYPos - (iAxisTickLength / 2) + (axisY.m_miniScale.m_iThickness / 2);
					iAxisEndLineWidth = iAxisTickLength;
				}

				wtenx.qpnig(new RectangleRD(
						iHorzAxisShrink_X,
						axisLineYPos,
						iAxisLength,
                        axisY.m_miniScale.m_iThickness), axisY.m_miniScale.m_lineMain);

				// The origin tick runs from fHorzAxisShrink_Y, 1 px wide and iAxisEndLineWidth
				// tall.
				if (drawVerticalTickOrigo)
				{
					// The remaining part of the axis line (line representing value zero in the horizontal axis when the zero is coincident with the vertical axis, the part going up/down from "origo")
					wtenx.qpnig(new RectangleRD(x,
						fHorzAxisShrink_Y,
						iLineOffset1, iAxisEndLineWidth), axisY.m_miniScale.m_lineMain);
				}

				// The end tick is 1 px wide at the right end and the full tick length tall,
				// centred on the horizontal bar's thickness.
				wtenx.qpnig(new RectangleRD(x + iScaleWidth - iLineOffset1,
											axisLineYPos - (iAxisTickLength / 2) + (axisY.m_miniScale.m_iThickness / 2),
											iLineOffset1, iAxisTickLength), axisY.m_miniScale.m_lineMain);

				if (axisY.m_miniScale.m_labelX.m_bVisible) // Possible Labels
				{
					string strValueToScale = axisY.m_miniScale.m_dXValue.ToString(axisY.m_miniScale.m_strXFormat) +
						fxpqt.yfrbm(24629) + axisX.m_units.m_strTitleText;

					// The x label is centred horizontally on the bar. Its vertical alignment is
					// m_enumAlign itself: Near sits m_iDistance above the bar, Center at
					// mid-thickness, and Far m_iDistance below it.
					Alignment enumVertAlign = axisY.m_miniScale.m_labelX.m_enumAlign;
					Alignment enumHorizAlign = Alignment.Center;
					int iAreaPositionX = x + (iScaleWidth / 2);
					float areaPositionY = 0;
					if (axisY.m_miniScale.m_labelX.m_enumAlign == Alignment.Near)
					{
						areaPositionY = axisLineYPos - axisY.m_miniScale.m_labelX.m_iDistance;
					}
					else if (axisY.m_miniScale.m_labelX.m_enumAlign == Alignment.Center)
					{
						areaPositionY = axisLineYPos + (axisY.m_miniScale.m_iThickness / 2);
					}
					else if (axisY.m_miniScale.m_labelX.m_enumAlign == Alignment.Far)
					{
						areaPositionY = axisLineYPos + axisY.m_miniScale.m_iThickness + axisY.m_miniScale.m_labelX.m_iDistance;
					}

					SharedFont sharedFontDefault = axisY.m_miniScale.m_labelX.m_sharedFont;

					var labelItem = new BatchTextDrawItem(axisY.m_miniScale.m_labelX, null, strValueToScale,
						new PointFloatRD(iAreaPositionX, areaPositionY), sharedFontDefault, axisY.m_miniScale.m_labelX.m_fillStyleDefault,
						enumHorizAlign, enumVertAlign, axisY.m_miniScale.m_labelX.m_dAngle, ref axisY.m_miniScale.m_labelX.m_reusableSizeFloat);

					// Shadow items are queued first, then the label.
					batchTextDrawItemList.AddRange(axisY.m_miniScale.m_labelX.m_shadow.CalcShadowTask(labelItem));
					batchTextDrawItemList.Add(labelItem);

					// Calculate measurements for our own MeasureString command.
					axisY.m_miniScale.m_labelX.m_reusableSizeFloat = wtenx.qpnir(strValueToScale, axisY.m_miniScale.m_labelX.m_sharedFont);
					PointFloatRD pos = CalcAnchorPointPosition(labelItem, wtejf);
					RectangleRD textBounds = new RectangleRD(
												pos.X - (axisY.m_miniScale.m_labelX.m_reusableSizeFloat.Width / 2),
												pos.Y - (axisY.m_miniScale.m_labelX.m_reusableSizeFloat.Height / 2),
												axisY.m_miniScale.m_labelX.m_reusableSizeFloat.Width,
												axisY.m_miniScale.m_labelX.m_reusableSizeFloat.Height);
					DrawFilledRectangle(textBounds, new PointFloatRD(0.5f, 0.5f), axisY.m_miniScale.m_labelX.m_fill, false, RectangleRD.Empty, 
						axisY.m_miniScale.m_labelX.m_dAngle, axisY.m_miniScale.m_labelX.m_border.m_style, (float)axisY.m_miniScale.m_labelX.m_border.m_dWidth, 
						axisY.m_miniScale.m_labelX.m_border.m_colorRectangle, axisY.m_miniScale.m_labelX.m_border.m_colorSideBottom);
				}

			}
		}

		/// <summary>
		/// Fills and borders a rectangle rotated about rotateCenter, given as a ratio of its size.
		/// It returns early when there is no renderer, or when the fill is Empty and there is no
		/// border with a positive width. With forMainGraph, the fill and border are clipped to
		/// graphAreaRect and the previous clip is restored before any bitmap is drawn.
		/// </summary>
		internal void DrawFilledRectangle(RectangleRD rect, PointFloatRD rotateCenter, Fill fill, bool forMainGraph, RectangleRD graphAreaRect, double rotationAngle,
		 BorderType borderShape, float borderWidth, ColorRD borderColorTopLeft, ColorRD borderColorBottomRight)
		{
			if (wtenx == null)
				return;

			// Conditions
			// The rectangle must be filled OR a vissible border must be drawn.
			if (fill.m_enumStyle == RectFillStyle.Empty)
			{
				if ((borderShape == BorderType.None) || (borderWidth <= 0))
				{
					return;  // Nothing to do.
				}
			}

			// rectLastClip starts as wteob and is replaced by the renderer's current clip only
			// when forMainGraph is true.
			RectangleRD rectLastClip = this.wteob;
			if (forMainGraph)
			{
				rectLastClip = wtenx.qpnie();
				wtenx.qpnif(graphAreaRect);
			}

			if (fill.m_enumStyle != RectFillStyle.Empty)
				FillRotatedRectangle(rect, rotateCenter, (int)rotationAngle, fill, true);

			// Shrink the inside rectangle in case that this if-block happens to draw something so that the inside is not
			// painted to the same location and make border appear like dashed line.
			SizeFloat rectOriginalSize = new SizeFloat(rect.Width, rect.Height);

			if ((borderShape != BorderType.None) && 0.0f < borderWidth)
			{
				wtenx.qpnih(rect, rotateCenter, rotationAngle, borderShape, borderWidth, borderColorTopLeft, borderColorBottomRight);

				// For Inner borders, sides under 1 px are raised to 1 in the size later given to
				// the bitmap. For example, 0.4 × 20 becomes 1 × 20.
				if (borderShape == BorderType.Inner)
				{
					if ((rect.Width < 1.0f) && (rect.Height < 1.0f))
					{
						rectOriginalSize = new SizeFloat(1.0f, 1.0f);
					}
					else if (rect.Width < 1.0f)
					{
						rectOriginalSize = new SizeFloat(1.0f, rect.Height);
					}
					else if (rect.Height < 1.0f)
					{
						rectOriginalSize = new SizeFloat(rect.Width, 1.0f);
					}
				}
			}

			if (forMainGraph)
				wtenx.qpnif(rectLastClip);

			// Bitmap drawing.
			if (fill.m_enumStyle == RectFillStyle.Bitmap)
			{
				RectangleRD rClip = RectangleRD.Empty;
				// For the main graph, the clip in effect at this point is kept in rClip,
				// rectLastClip is set for the bitmap, and rClip is put back afterwards.
				if (forMainGraph)
				{
					rClip = wtenx.qpnie();
					wtenx.qpnif(rectLastClip);
				}

				PointFloatRD scaledCenterPoint = rotateCenter;
				float fBorderOffset = 0;
				if (borderShape == BorderType.Inner)
				{
					// Inner border is drawn inside the rectangle, the bitmap is offset by its width.
					fBorderOffset = borderWidth;
				}

				// With PositionSize layout, the centre point moves by the rotated offset between
				// the rectangle centre and the rotation ratio, and the bitmap is drawn with ratio
				// 0.5, 0.5. For example, ratio (0, 0.5) on width 100 gives offset (50, 0) at 0°.
				// Other layouts pass the ratio and the plain centre through.
				if (fill.m_bitmapFill.m_enumLayout == BitmapFillLayout.PositionSize)
				{
					// Place the bitmap so that the rotation happens around the given center point ratio.
					PointFloatRD centerPoint = new PointFloatRD(rect.X + (rect.Width / 2), rect.Y + (rect.Height / 2));
					// Offset sign (+X, +Y): (to move to right, down) / From the middle of the rectangle.
					PointFloat pixelPointDistanceFromCenter = new PointFloat((0.5f - scaledCenterPoint.X) * rect.Width, (scaledCenterPoint.Y - 0.5f) * rect.Height);
					PointFloat rotatedPointDistance = MathRoutines.Rotate(new PointFloat(pixelPointDistanceFromCenter.X, pixelPointDistanceFromCenter.Y), MathRoutines.DegreesAsRadians(rotationAngle));
					// The rotated offset is truncated to whole pixels before it moves the centre.
					centerPoint.X += (int)rotatedPointDistance.X;
					centerPoint.Y -= (int)rotatedPointDistance.Y;

					wtenx.qpniu(new PointFloatRD(0.5f, 0.5f), centerPoint, rectOriginalSize, fill.m_bitmapFill, rotationAngle, fBorderOffset);
				}
				else
				{
					PointFloatRD centerPoint = new PointFloatRD(rect.X + (rect.Width / 2), rect.Y + (rect.Height / 2));
					wtenx.qpniu(rotateCenter, centerPoint, rectOriginalSize, fill.m_bitmapFill, rotationAngle, fBorderOffset);
				}

				if (forMainGraph)
					wtenx.qpnif(rClip);
			}
		}


		private void PrepareAxisX(AxisX zapSource)
		{
		}

	

		private void CompleteAxisX(AxisX zapSource)
		{
		}

		/// <summary>
		/// Draws the edges of cjkro as four separate segments from point pairs: top, bottom, left
		/// and right. It uses a 1-px solid, non-antialiased line in the margin-border colour. Right
		/// and Bottom are pulled in by 1 px so the lines fall inside the rectangle. The LineStyle
		/// is disposed once the draw call returns.
		/// </summary>
		private void DrawGraphBorder()
		{
			LineStyle lineBorder = new LineStyle(null);
			lineBorder.m_colorLine = this.wteen.m_tbMarginBorder.m_color;
			lineBorder.m_dWidth = 1;
			lineBorder.m_enumPattern = LinePattern.Solid;
			lineBorder.m_enumAntiAliasing = LineAntialias.None;
			lineBorder.m_enumPatternType = LinePatternType.Directx;

			var points = new PointFloatRD[8];
			points[0] = new PointFloatRD(this.m_viewXY.cjkro.Left, this.m_viewXY.cjkro.Top);
			points[1] = new PointFloatRD(this.m_viewXY.cjkro.Right - 1, this.m_viewXY.cjkro.Top);
			points[2] = new PointFloatRD(this.m_viewXY.cjkro.Left, this.m_viewXY.cjkro.Bottom - 1);
			points[3] = new PointFloatRD(this.m_viewXY.cjkro.Right - 1, this.m_viewXY.cjkro.Bottom - 1);
			points[4] = new PointFloatRD(this.m_viewXY.cjkro.Left, this.m_viewXY.cjkro.Top);
			points[5] = new PointFloatRD(this.m_viewXY.cjkro.Left, this.m_viewXY.cjkro.Bottom - 1);
			points[6] = new PointFloatRD(this.m_viewXY.cjkro.Right - 1, this.m_viewXY.cjkro.Top);
			points[7] = new PointFloatRD(this.m_viewXY.cjkro.Right - 1, this.m_viewXY.cjkro.Bottom - 1);
			wtenx.qpnhr(wtenx.qpnhv(points, true, lineBorder, false), true);
			lineBorder.Dispose();
		}

		private void DrawGraphBackground()
		{ 
			// Fills cjkro with m_fillGraph through FillArea, clipped to cjkrp.
			FillArea(new RectangleRD(this.m_viewXY.cjkro.X, this.m_viewXY.cjkro.Y, this.m_viewXY.cjkro.Width, this.m_viewXY.cjkro.Height),
				this.m_viewXY.m_fillGraph, true);
		}

		/// <summary>
		/// Fills the background of the whole chart.
		/// </summary>
		private void DrawChartBackground()
		{
			if (m_fillBackground != null)
			{
				// The fill rectangle starts at (−1, −1) and is one pixel larger than the chart, so
				// 800 × 600 gives (−1, −1, 801, 601). When wtefe equals fxpkg.wayrs, wtegj is
				// filled with the GDI transform of wtenx.brtwa reset, and the transform is put
				// back afterwards. cjkrp is restored from the copy taken before filling.
				RectangleRD rectChart = new RectangleRD(0, 0, this.wtefr, this.wtefq);
				RectangleRD rectBackgroundFill = new RectangleRD(-1, -1, (int)(rectChart.Width + 1), (int)(rectChart.Height + 1));
				RectangleRD rectMainGraph = new RectangleRD(this.m_viewXY.cjkrp.X, this.m_viewXY.cjkrp.Y, this.m_viewXY.cjkrp.Width, this.m_viewXY.cjkrp.Height);
				if (wtefe == fxpkg.wayrs)
				{
					System.Drawing.Drawing2D.Matrix gdiTransform = wtenx.brtwa.Transform;
					wtenx.brtwa.ResetTransform();
					FillArea(wtegj, m_fillBackground, false);
					wtenx.brtwa.Transform = gdiTransform;
				}
				else
					FillArea(rectBackgroundFill, m_fillBackground, false);
				// Avoid square drawing to break the chart.
				this.m_viewXY.cjkrp = rectMainGraph;
			}
		}

		/// <summary>
		/// Drawing Fill for backgroun area in chart.
		/// </summary>
		/// <param name="forMainGraph">True to clip the fill to the main graph area.</param>
		private void FillArea(RectangleRD rect, Fill fill, bool forMainGraph)
		{
			// Nothing is drawn without a renderer or a fill, or with an Empty style. Angle 0 at
			// centre ratio 0.5 means FillRotatedRectangle takes its axis-aligned path.
			if ((wtenx == null) || (fill == null) || (fill.m_enumStyle == RectFillStyle.Empty))
				return;

			RectangleRD rectLastClip = this.wteob;
			if (forMainGraph)
			{
				rectLastClip = wtenx.qpnie();
				wtenx.qpnif(this.m_viewXY.cjkrp);
			}

			PointFloatRD rotationCenterRatio = new PointFloatRD(0.5f, 0.5f);
			FillRotatedRectangle(rect, rotationCenterRatio, 0, fill, true);

			if (forMainGraph)
				wtenx.qpnif(rectLastClip);
		}

		/// <summary>
		/// Fills a rectangle rotated around the given center ratio point.
		/// </summary>
		/// <param name="rectAdjustedToAxisFinalRange">'True' This is a real drawing area and the gradient rotation must be done accordign to this rectangle. 'False' No needs for rotation</param>
		private void FillRotatedRectangle(RectangleRD rect, PointFloatRD rotateCenter, double rotationAngle, Fill fill, bool rectAdjustedToAxisFinalRange)
		{
			// Determine angle by taking rectangle center first.
			PointFloatRD rectCenter = new PointFloatRD(rect.X + (rect.Width / 2), rect.Y + (rect.Height / 2));
			float width = rect.Width;
			float height = rect.Height;

			// The rotation center is off the center point, re-center it.
			PointFloatRD scaledCenterPoint = rotateCenter;

			// Rotation point in pixel for given rotation center ratio point.
			PointFloatRD pixelPointDistanceFromCenter = new PointFloatRD((0.5f - rotateCenter.X) * width, (rotateCenter.Y - 0.5f) * height);

			// This is the pixel offset of the rotation centre from the rectangle centre, rotated
			// by the angle. At ratio 0.5, 0.5 it is zero and rectCenter does not move. At ratio
			// (0, 0.5) with width 100 and 0°, it is (50, 0).
			PointFloat rotatedPointDistance = MathRoutines.Rotate(new PointFloat(pixelPointDistanceFromCenter.X, pixelPointDistanceFromCenter.Y), -MathRoutines.DegreesAsRadians(-rotationAngle));

			// 1) First rotate the drawing rectangle around its center. This is the true drawing area
			rectCenter.X += (int)rotatedPointDistance.X;
			rectCenter.Y -= (int)rotatedPointDistance.Y;

			PointFloatRD rotateCenterForGradientDrawing = new PointFloatRD(0.5f, 0.5f);
			fxpqn gbFill;
			// The gradient angle is the rotation plus the fill direction, each taken mod 360 and
			// then reduced again. For example, 300 and 90 give 30. C# % keeps the sign, so −30
			// stays −30.
			double fillDirection = fill.m_dGradientDirection % 360;

			// 2) Rotate the gradient orientation to the same angle.
			// Total angle for gradient in comparison to standard setup from left to right.
			double gradientRotationAngle = (rotationAngle % 360 + fillDirection) % 360;

			if (rectAdjustedToAxisFinalRange)
			{
				// The axis-aligned qpnib path is used only when the flag is true, the angle is a
				// multiple of 90, and the centre ratio is exactly 0.5, 0.5. Otherwise qpnic gets
				// the shifted centre. A Solid gradient type passes the start colour for both ends,
				// and with the flag false qpnib gets angle 0.
				if (((rotationAngle % 90) == 0) && (scaledCenterPoint.X == 0.5 && scaledCenterPoint.Y == 0.5))
				{
					gbFill = wtenx.qpnib(rect, rotationAngle, fill.m_fillColorStart, fill.m_enumGradientFillType == GradientFill.Solid ? fill.m_fillColorStart : fill.m_fillColorEnd,
					   gradientRotationAngle);
				}
				else
				{
					gbFill = wtenx.qpnic(rotateCenterForGradientDrawing, rectCenter, width, height, (float)rotationAngle, fill.m_fillColorStart, fill.m_enumGradientFillType == GradientFill.Solid ? fill.m_fillColorStart : fill.m_fillColorEnd);
				}
			}
			else
			{ 
				gbFill = wtenx.qpnib(rect, 0, fill.m_fillColorStart, fill.m_enumGradientFillType == GradientFill.Solid ? fill.m_fillColorStart : fill.m_fillColorEnd, gradientRotationAngle);
			}

			// The fill built by either branch is handed to qpnhr.
			wtenx.qpnhr(gbFill, true);
		}



		private void DrawLegendBoxes()
		{
			// Returns unless the list has at least one box marked visible. The drawing area cjkrp
			// is saved and restored, and the clip is reset to wteob at the end. dmwjs runs once,
			// then dmxck runs for every index, including boxes that are not visible.
			if (m_viewXY.m_listLegendBoxes == null || m_viewXY.m_listLegendBoxes.Count < 1 || wtenx == null)
				return;

			// Don't do anything if there's nothing to draw.
			bool bAnyVisible = false;
			if (m_viewXY.m_listLegendBoxes != null)
			{
				foreach (Arction.Wpf.Charting.Views.ViewXY.LegendBoxXY lbx in m_viewXY.m_listLegendBoxes)
				{
					if (lbx.m_bVisible == true)
					{
						bAnyVisible = true;
						break;
					}
				}
			}

			if (bAnyVisible == false)
				return;

			RectangleRD rectDrawingArea_MoveBack = new RectangleRD(this.m_viewXY.cjkrp.X, this.m_viewXY.cjkrp.Y, this.m_viewXY.cjkrp.Width, this.m_viewXY.cjkrp.Height);
			dmwjs();
			for (int i = 0; i < m_viewXY.m_listLegendBoxes.Count; i++)
			{
				dmxck(i);
			}

			this.m_viewXY.cjkrp = rectDrawingArea_MoveBack;   // Restore graph area.
			wtenx.qpnif(this.wteob);
		}
	}
}
