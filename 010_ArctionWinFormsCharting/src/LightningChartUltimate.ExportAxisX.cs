/*
 * Lays out and renders band titles and X axes for the chart's XY view. GBD anchors a band's title
 * inside the band rectangle and queues its text under a temporary clip. IBD draws one X axis in
 * stages, each switched on by a flag: tick pixel positions, label selection, grid strips, minor
 * and major grid, axis line and ticks, then title and units. HBD runs only the grid stage of IBD.
 * The stages share the margin fields GM, IM, HM, JM, au and at, the renderer GN, the measurer BG
 * and the strip list XL, which is cleared and refilled on each strip pass.
 */
using A;
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Views.ViewXY;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Arction.WinForms.Charting.Views;

namespace Arction.WinForms.Charting
{
	#region ***** LightningChartUltimate (main class) *****/

	public sealed partial class LightningChartUltimate : UserControl, IChartNode, A.JE
	{
		#region *** Methods

		// Private section
		#region *** DrawBandTitle
		private void GBD(Band band, Rectangle viewRectangleXY)
		{
			// Picks an anchor rectangle for the band. It turns the title's alignment, the band's
			// border width and the title offset into an anchor point. It measures the title with a
			// 90% font, draws the fill and border with WBD, and sends the shadow and text items to
			// GN.WB. GN's clip setting is changed for that call and then put back.
			int tempX = 0;
			int tempY = 0;

			Alignment typeAlignmentX = Alignment.Near;
			Alignment typeAlignmentY = Alignment.Near;

			Arction.RenderingDefinitions.PointFloat bandLocation;

			RectangleF tempRectBand = GDIRectFEmpty;
			// An X-bound band can have several rectangles in SCB, and the widest one is taken. For
			// widths 40 and 120, the 120-wide one wins. If SCB is empty, tempRectBand stays
			// GDIRectFEmpty. A Y-bound band uses the single rectangle UCB.
			if (band.m_enumBinding == AxisBinding.XAxis)
			{
				foreach (RectangleF rectBand in band.SCB)
				{
					if (tempRectBand.Width < rectBand.Width)
					{
						tempRectBand = rectBand;
					}
				}
			}
			else
			{
				tempRectBand = band.UCB;
			}

			// The screen alignment is mapped to the opposite text alignment: Left gives Far,
			// Center gives Center, Right gives Near. Example: X=100, width 200, border 2. Left
			// gives round(102)+1=103, Center gives 200, Right gives round(298)-1=297.
			if (band.m_title.m_enumHorizAlign == AlignmentHorizontal.Left)
			{
				tempX = MathRoutines.RoundToInt(tempRectBand.X + band.m_fBorderWidth) + 1;
				typeAlignmentX = Alignment.Far;
			}
			else if (band.m_title.m_enumHorizAlign == AlignmentHorizontal.Center)
			{
				tempX = MathRoutines.RoundToInt(tempRectBand.X + tempRectBand.Width / 2f);
				typeAlignmentX = Alignment.Center;
			}
			else
			{
				tempX = MathRoutines.RoundToInt(tempRectBand.X + tempRectBand.Width - band.m_fBorderWidth) - 1;
				typeAlignmentX = Alignment.Near;
			}

			// Vertical placement follows the same rule as horizontal: Top gives Far, Center gives
			// Center, Bottom gives Near, each one pixel inside the border.
			if (band.m_title.m_enumVertAlign == AlignmentVertical.Top)
			{
				tempY = MathRoutines.RoundToInt(tempRectBand.Y + band.m_fBorderWidth) + 1;
				typeAlignmentY = Alignment.Far;

			}
			else if (band.m_title.m_enumVertAlign == AlignmentVertical.Center)
			{
				tempY = MathRoutines.RoundToInt(tempRectBand.Y + tempRectBand.Height / 2f);
				typeAlignmentY = Alignment.Center;

			}
			else
			{
				tempY = MathRoutines.RoundToInt(tempRectBand.Y + tempRectBand.Height - band.m_fBorderWidth) - 1;
				typeAlignmentY = Alignment.Near;
			}

			// The user offset is added in whole pixels after alignment. It is lost if TBD replaces
			// the location below.
			tempX = tempX + band.m_title.m_offset.m_iX;
			tempY = tempY + band.m_title.m_offset.m_iY;

			bandLocation = new Arction.RenderingDefinitions.PointFloat(tempX, tempY);

			// When CP is set, TBD supplies the location and overwrites both alignments through its
			// ref parameters.
			if (band.m_title.CP)
			{
				bandLocation = TBD(band.m_title, ref typeAlignmentY, ref typeAlignmentX);
			}
			// Label, title and units fonts in this code are all built at 0.9 of the configured
			// size. Measurement and drawing then use the same scaled font.
			Font tempFont = new Font(band.m_title.m_font.FontFamily, band.m_title.m_font.Size * 0.9f, band.m_title.m_font.Style);
			var textDrawItemList = new List<BatchTextDrawItem>();

			// ICB holds the measured text rectangle during layout, so the text item and the bounds
			// below use the current text size. The previous value is restored before the items are
			// drawn.
			RectangleF rectOld = band.m_title.ICB;
			band.m_title.ICB = (RectangleF)BG.Invoke(band.m_title.m_strTitleText, tempFont);

			var bandTitleTextDrawItem = new BatchTextDrawItem(band.m_title, band.m_title, band.m_title.m_strTitleText, bandLocation,
				tempFont, band.m_title.m_color, typeAlignmentX,
				typeAlignmentY, band.m_title.m_dAngle, ref band.m_title.ICB);

			bandTitleTextDrawItem.m_rectFTextMeasured = (RectangleF)BG.Invoke(band.m_title.m_strTitleText, tempFont);

			// Shadow items produced by HFD from the main item go into the list ahead of the title
			// text.
			textDrawItemList.AddRange(band.m_title.m_shadow.HFD(bandTitleTextDrawItem));
			textDrawItemList.Add(bandTitleTextDrawItem);

			// The fill and border rectangle is centred on the screen position that LQC returns and
			// has the measured size. WBD gets the pivot (0.5, 0.5) and the title angle, plus the
			// graph-area rectangle AU for the margin limit.
			PointFloat titleTextScreenPos = LQC(bandTitleTextDrawItem, BG);
			RectangleF bandBounds = new RectangleF(titleTextScreenPos.X - band.m_title.ICB.Width / 2,
																							titleTextScreenPos.Y - band.m_title.ICB.Height / 2,
																							band.m_title.ICB.Width,
																							band.m_title.ICB.Height);

			WBD(bandBounds, new PointFloat(0.5f, 0.5f),
											band.m_title.m_fill,
											band.m_title.m_bLimitInsideGraphMargins,
											(RectangleF)m_viewXY.AU,
											band.m_title.m_dAngle,
											band.m_title.m_border.m_style,
											band.m_title.m_border.m_fWidth,
											band.m_title.m_border.m_color1,
											band.m_title.m_border.m_color2);

			// The GN.XB value is saved and handed back to GN.YB after drawing. If margins are
			// limited: Y-bound bands use all of ZT, and X-bound bands use the view's horizontal
			// span with ZT's vertical span. If not limited: X-bound bands use the view span from
			// Y=0 with height at, and Y-bound bands use GDIRectFEmpty.
			var oldLocalRenderClipRect = GN.XB();
			if (band.m_title.m_bLimitInsideGraphMargins)
			{
				var viewXYGraphMargins = m_viewXY.ZT;
				if (band.m_enumBinding == AxisBinding.YAxis)
				{
					GN.YB(viewXYGraphMargins);
				}
				else
				{
					GN.YB(new Rectangle(viewRectangleXY.X, viewXYGraphMargins.Y, viewRectangleXY.Width, viewXYGraphMargins.Height));
				}
			}
			else
			{
				if (band.m_enumBinding == AxisBinding.XAxis)
				{
					GN.YB(new Rectangle(viewRectangleXY.X, 0, viewRectangleXY.Width, at));
				}
				else
				{
					GN.YB(GDIRectFEmpty);
				}
			}

			band.m_title.ICB = rectOld;

			// Shadows and title text are submitted in one batch while the clip value chosen above
			// is active.
			GN.WB(textDrawItemList);

			GN.YB(oldLocalRenderClipRect);


		}
		#endregion

		#region *** AxisX_DrawGrid
		/// <summary>
		/// Does nothing when the major grid is missing or hidden. Otherwise it calls IBD with only
		/// bMainRenderGrid set, the top margin as the binding position, the ZT height as binding
		/// length and xAxisIndex 0. Grid strips are therefore drawn only when
		/// layout.m_iXGridAxisIndex is 0. The label and title flags are false, so nothing is added
		/// to the three local caches.
		/// </summary>
		private void HBD(Axes.AxisX axis, int gridAxisIndex, int gridAxisCount, double realStart, double realEnd, int yAxisIndex, A.FE stripsRectangle)
		{
			if (axis.m_majorGrid == null || !axis.m_majorGrid.m_bVisible)
				return;

			List<BatchTextDrawItem> tempCacheMainMajorDivLabels = new List<BatchTextDrawItem>();
			List<BatchTextDrawItem> tempCacheMainMinorDivLabels = new List<BatchTextDrawItem>();
			List<BatchTextDrawItem> tempCacheMarginMajorDivLabels = new List<BatchTextDrawItem>();

			IBD(axis, gridAxisIndex, gridAxisCount,
				m_viewXY.m_iMarginTop, m_viewXY.ZT.Height /*graphMarginHeight*/,
				0,
				realStart,
				realEnd,
				false, false, false, true, false,
				ref tempCacheMainMajorDivLabels,
				ref tempCacheMainMinorDivLabels,
				ref tempCacheMarginMajorDivLabels, stripsRectangle);
		}
		#endregion

		#region *** AxisX_BatchDraw
		private void IBD(Axes.AxisX axis, int gridAxisIndex, int gridAxisCount,
			float AxisBindPos, float AxisBindLength,
			int xAxisIndex,
			double realStart, double realEnd,
			bool bMainRender, bool bRenderLabels, bool bMainRenderTicks, bool bMainRenderGrid, bool bOwnXAxisTitles,
			ref List<BatchTextDrawItem> tempCacheMainMajorDivLabels,
			ref List<BatchTextDrawItem> tempCacheMainMinorDivLabels,
			ref List<BatchTextDrawItem> tempCacheMarginMajorDivLabels,
			A.FE stripsRectangle = null
				)
		{
			// Renders one X axis. The vertical positions of the line, ticks and labels come from
			// alignment and thickness. Each tick value is mapped to a pixel X through LLE, stored
			// as a start/end point pair in tempData. Major labels that pass the overlap test go
			// into tempCacheMainMajorDivLabels. Minor positions, strips, grids, line, ticks and
			// titles are then drawn according to the flags. A stripsRectangle narrows the span to
			// one segment and wraps the drawing in GN.JB/LB … GN.NB calls.
			if (!axis.m_bVisible)
				return;

			Arction.WinForms.Charting.Views.ViewXY.AxisLayout layout = m_viewXY.m_axisLayout;

			XAxisAutoPlacement xAxisAutoPlacement = XAxisAutoPlacement.Off;

			if (layout != null)
			{
				xAxisAutoPlacement = layout.m_XAxisAutoPlacement;
			}
			// With auto placement Off, the axis Y is AxisBindPos plus m_dPositionInPercents of
			// AxisBindLength, truncated to an int. Example: 30 + 50% of 400 gives 230. Any other
			// placement uses AxisBindPos - 1.
			float xEquals = (int)(xAxisAutoPlacement == XAxisAutoPlacement.Off ? AxisBindPos + (float)(axis.m_dPositionInPercents / 100 * AxisBindLength) : AxisBindPos - 1);

			#region ***** Axis drawing initiation
			int majorTickSpacePixels = 0;
			int minorTickSpacePixels = 0;

			int labelsDistancePixels = (int)axis.m_fLabelTickGap;

			#region *** Custom ticks preparing
			double[] customTickLocations = null;
			bool[] customTickMajorness = null;
			double[] customTickLineLengths = null;
			int[] customTickMajorCustomTickIdxs = null;

			double customTickMaxLength = 0d;

			// Custom ticks get their values, majorness flags, per-tick lengths, major indices and
			// maximum length from ULE. That maximum becomes the major tick space instead of the
			// tick style's fixed line length.
			if (axis.m_bCustomTicksEnabled)
			{
				customTickLocations = axis.ULE(realStart, realEnd, out customTickMajorness, out customTickLineLengths, out customTickMajorCustomTickIdxs, bMainRenderGrid, bMainRenderTicks, out customTickMaxLength);
			}
			#endregion

			if (axis.m_majorTickStyle != null)
			{
				if (axis.m_bCustomTicksEnabled)
				{
					majorTickSpacePixels = (int)customTickMaxLength;
				}
				else
				{
					majorTickSpacePixels = axis.m_majorTickStyle.m_iLineLength;
				}
			}

			if (axis.m_minorTickStyle != null)
			{
				minorTickSpacePixels = axis.m_minorTickStyle.m_iLineLength;
			}

			// Moves the axis line up by its full thickness for Top alignment and by half for
			// Center. With thickness 3: Top gives -3, Center gives (int)(-1.5) = -1, Bottom gives
			// 0.
			int axisPositionPixelOffset = 0;
			if (axis.m_enumAlignment == AlignmentVertical.Top)
			{
				axisPositionPixelOffset = (int)(-axis.m_dAxisThickness);
			}
			else if (axis.m_enumAlignment == AlignmentVertical.Center)
			{
				axisPositionPixelOffset = (int)(-axis.m_dAxisThickness / 2);
			}

			//Set the axis draw area dimensions
			axis.HZB.X = GM;
			axis.HZB.Width = au - GM - IM;

			if (axis.m_bLabelsVisible)
			{
				axis.HZB.Height = (int)(axis.m_dAxisThickness /* Axis height */
					+ 2 * axis.m_fLabelTickGap /* Distances of axis scale labels */
					+ axis.AWB /* Label height */);
			}
			else
			{
				axis.HZB.Height = (int)(axis.m_dAxisThickness /* Axis height */ + axis.m_fLabelTickGap/* Distance of axis title */);
			}

			axis.HZB.Height = Math.Max(axis.HZB.Height, majorTickSpacePixels);
			axis.HZB.Height = Math.Max(axis.HZB.Height, minorTickSpacePixels);

			// Y coordinate of axis line
			float axisLineY = (float)(xEquals + axisPositionPixelOffset);

			// The major tick start Y depends on tick alignment. Center moves up half the tick
			// space, using integer division, and down half the thickness. Near moves up the full
			// tick space and down the full thickness. Other alignments keep xEquals + offset.
			// Example: xEquals 230, tick 6, thickness 2, Bottom, Center alignment gives
			// 230-3+0+1=228, then +0.5.
			if (axis.m_majorTickStyle != null)
			{
				if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Center)
				{
					axisLineY = xEquals - majorTickSpacePixels / 2 + axisPositionPixelOffset + (int)((axis.m_dAxisThickness) / 2);
				}
				else if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Near)
				{
					axisLineY = xEquals - majorTickSpacePixels + axisPositionPixelOffset + (int)(axis.m_dAxisThickness);
				}
			}
			else
			{
				// With no major tick style, majorTickSpacePixels is still 0 here, so this equals
				// xEquals + offset.
				axisLineY = xEquals - majorTickSpacePixels + axisPositionPixelOffset;
			}

			// Y coordinate of major division
			axisLineY = axisLineY + 0.5f;


			// Major ticks run from axisLineY to axisLineY + tick space. Near labels sit the label
			// gap above the start, Far labels the gap below the end, and Center labels at xEquals.
			var majorDivsLineEndY = (float)(axisLineY + majorTickSpacePixels);

			var majorDivLabelsBaseY = xEquals;

			if (axis.m_enumLabelsPos == Alignment.Near)
			{
				majorDivLabelsBaseY = axisLineY - labelsDistancePixels;
			}
			if (axis.m_enumLabelsPos == Alignment.Far)
			{
				majorDivLabelsBaseY = majorDivsLineEndY + labelsDistancePixels;
			}

			// Y coordinate of minor division
			var minorDivTickLineStartY = (float)(xEquals + axisPositionPixelOffset);
			if (axis.m_minorTickStyle != null)
			{
				if (axis.m_minorTickStyle.m_enumAlignment == Alignment.Center)
				{

					minorDivTickLineStartY = xEquals - minorTickSpacePixels / 2 + axisPositionPixelOffset + (int)((axis.m_dAxisThickness) / 2);
				}
				else if (axis.m_minorTickStyle.m_enumAlignment == Alignment.Near)
				{
					minorDivTickLineStartY = xEquals - minorTickSpacePixels + axisPositionPixelOffset + (int)(axis.m_dAxisThickness);
				}
			}
			var minorDivsLineEndY = minorDivTickLineStartY + minorTickSpacePixels;

			int tempCounter = 0;
			string strMinInfo;
			string strMaxInfo;
			A.EE scaleLabels;

			// Grid axis 0 takes labels from RYB.F and tick values from RYB.A[OYB]. Other indices
			// take RYB.H and RYB.C[PYB], but only when C is non-empty. Otherwise, without custom
			// ticks, the locations stay null, tickCount is 0, and no tick, label or grid line is
			// produced.
			if (gridAxisIndex == 0)
			{
				scaleLabels = axis.RYB.F;
				if (!axis.m_bCustomTicksEnabled)
				{
					customTickLocations = axis.RYB.A[axis.OYB].L;
				}
			}
			else
			{
				scaleLabels = axis.RYB.H;
				if (!axis.m_bCustomTicksEnabled && 0 < axis.RYB.C.Count)
				{
					customTickLocations = axis.RYB.C[axis.PYB].L;
				}
			}
			// Fields C and F of the label source become the min and max strings passed to AXC and
			// FormatAxisValue.
			strMinInfo = scaleLabels.C;
			strMaxInfo = scaleLabels.F;

			// NVB, from GLE(false), sets the starting edge of the label overlap test below.
			axis.NVB = axis.GLE(false);


			#region *** Calculations for Logarithmic axis and plotting lines

			bool bLogarithmic = axis.m_scaleType == ScaleType.Logarithmic;

			// The default span is GM to au - IM. When stripsRectangle is used, the left edge
			// becomes J.Left. The right edge is au - IM when that is smaller than J.Right,
			// otherwise J.Right + 0.5, truncated. The width follows from the two edges.
			int mainGraphMarginW = au - GM - IM;
			float mainAxisLeft = GM;
			float mainAxisRight = au - IM;

			if (global::A.FE.O(stripsRectangle, null))
			{
				mainAxisLeft = (int)stripsRectangle.J.Left;
				mainAxisRight = (int)((mainAxisRight < stripsRectangle.J.Right) ? mainAxisRight : stripsRectangle.J.Right + 0.5f);
				mainGraphMarginW = (int)(mainAxisRight - mainAxisLeft);
			}
			int tickCount = 0;

			if (customTickLocations != null)
			{
				tickCount = customTickLocations.Length;
			}
			// Each tick uses two points: index 2k is its start (X, axisLineY) and 2k+1 is its end.
			// Later code reads tempData[0] and tempData[2] as the X of the first two ticks.
			Arction.RenderingDefinitions.PointFloat[] tempData = new Arction.RenderingDefinitions.PointFloat[tickCount * 2];
			Arction.RenderingDefinitions.PointFloat tempDivLabelPoint = new Arction.RenderingDefinitions.PointFloat();

			Font tempFont = new Font(axis.m_labelsFont.FontFamily, axis.m_labelsFont.Size * 0.9f, axis.m_labelsFont.Style);
			var labelsFontColor = axis.m_labelsFontColor;
			RectangleF textMeasurements = RectangleF.Empty;
			int longestStringLength = 0;

			int measureMWidth = 0;

			if (strMinInfo != scaleLabels.C)
			{
				strMinInfo = scaleLabels.C;
			}
			if (strMaxInfo != scaleLabels.F)
			{
				strMaxInfo = scaleLabels.F;
			}

			// AXC returns the labeling density, meaning only every Nth tick is a label candidate.
			// It also outputs the two widths used for the label width estimate: length ×
			// measureMWidth / longestStringLength. Example: 60 and 10 give a 4-character label an
			// estimated width of 24 px, half 12.
			int labelingDensity = AXC(axis, realStart, realEnd, strMinInfo, strMaxInfo, customTickLocations, tickCount, tempFont, BG, out longestStringLength, out measureMWidth);


			// Holds the edge of the last accepted label. It starts half of NVB left of zero, or
			// beyond the right edge for a reversed axis, so the first candidate usually passes.
			int lastLabelEndPosition = -axis.NVB / 2;
			if (axis.m_bReversed)
			{
				if (global::A.FE.O(stripsRectangle, null))
				{
					lastLabelEndPosition = (int)(stripsRectangle.J.Right + axis.NVB / 2);
				}
				else
				{
					lastLabelEndPosition = au + axis.NVB / 2;
				}
			}

			// With custom ticks and division reduction off, every custom label in range is
			// accepted without an overlap test.
			bool bDoNoTestLabelOverlap = axis.m_bCustomTicksEnabled && !axis.m_bDivisionReduction;
			int minLabelSpacingPixels = 4;
			#endregion

			// The scale coefficient, and the log-space ends when the scale is logarithmic
			// (otherwise 0), feed LLE. LLE maps each value to a pixel within the chosen span.
			double axisIntervalValueToPixelScalingCoefficient = scaleLabels.I; // plotting scale
			double startLogSpaceValue = 0d;
			double endLogSpaceValue = 0d;
			if (axis.m_scaleType == ScaleType.Logarithmic)
			{
				startLogSpaceValue = axis.SIE(realStart);
				endLogSpaceValue = axis.SIE(realEnd);
			}

			#region ***** Generate a PointFloat structure contains the coordinate points of divisions tick lines
			for (int customTickArrayIdx = 0; customTickArrayIdx < tickCount; customTickArrayIdx++)
			{
				double customTickValue = customTickLocations[customTickArrayIdx];
				int iRenderCoordinatePixel = MathRoutines.RoundToInt(
					(float)axis.LLE(realStart, startLogSpaceValue, endLogSpaceValue, customTickValue, axisIntervalValueToPixelScalingCoefficient, mainGraphMarginW, mainAxisLeft, mainAxisRight));

				tempData[tempCounter].X = iRenderCoordinatePixel;
				tempData[tempCounter].Y = axisLineY;

				tempData[tempCounter + 1].X = iRenderCoordinatePixel;
				// A custom tick is shortened by the gap between the maximum length and its own
				// length, so every tick starts at axisLineY. Example: maximum 10 and own length 6
				// gives end = start + 10 - 4.
				if (axis.m_bCustomTicksEnabled && customTickLineLengths.Length > 0)
				{
					tempData[tempCounter + 1].Y = majorDivsLineEndY - (majorTickSpacePixels - (float)customTickLineLengths[customTickArrayIdx]);
				}
				else
				{
					tempData[tempCounter + 1].Y = majorDivsLineEndY;
				}

				#region *** Label text string generation
				if (bMainRenderTicks)
				{
					if (axis.m_bLabelsVisible)
					{
						// Labels are made only for values within realStart..realEnd. Text comes
						// from BJE, falling back to FormatAxisValue, and an empty result produces
						// no label.
						if (realStart <= customTickValue && customTickValue <= realEnd)
						{
							string tickLabel;
							tickLabel = axis.BJE(customTickValue);
							if (string.IsNullOrEmpty(tickLabel))
							{
								tickLabel = axis.FormatAxisValue(customTickValue, strMaxInfo, strMinInfo);
							}

							if (!string.IsNullOrEmpty(tickLabel))
							{
								int labelWidthInPixels;
								if (longestStringLength > 0)
								{
									labelWidthInPixels = (int)(tickLabel.Length * (float)measureMWidth / longestStringLength);
								}
								else
								{
									labelWidthInPixels = 0;
								}

								if (labelWidthInPixels > 0)
								{
									int halfWidthOfLabelInPixels = labelWidthInPixels / 2;

									bool bRender = false;
									// Custom ticks always accept index 0. Later custom labels must
									// clear the last edge plus 4 px spacing, with 1 px of slack.
									// Example, not reversed: last edge 112, tick at 140, half
									// width 12 gives 140-12-4=124 > 111, so the label is accepted
									// and the edge becomes 152.
									if (axis.m_bCustomTicksEnabled)
									{
										if (bDoNoTestLabelOverlap || customTickArrayIdx == 0)
										{
											bRender = true;
										}
										else if (axis.m_bReversed)
										{
											if (iRenderCoordinatePixel + halfWidthOfLabelInPixels + minLabelSpacingPixels < lastLabelEndPosition + 1)
											{
												bRender = true;
											}
										}
										else
										{
											if (lastLabelEndPosition - 1 < iRenderCoordinatePixel - halfWidthOfLabelInPixels - minLabelSpacingPixels)
											{
												bRender = true;
											}
										}

										if (bRender)
										{
											if (axis.m_bReversed)
											{
												lastLabelEndPosition = iRenderCoordinatePixel - halfWidthOfLabelInPixels;
											}
											else
											{
												lastLabelEndPosition = iRenderCoordinatePixel + halfWidthOfLabelInPixels;
											}
										}
									}
									else if (bDoNoTestLabelOverlap || customTickArrayIdx % labelingDensity == 0 || (customTickArrayIdx == tickCount - 1 && labelingDensity == 1))
									{
										if (bDoNoTestLabelOverlap)
										{
											bRender = true;

											if (axis.m_bReversed)
											{
												lastLabelEndPosition = iRenderCoordinatePixel - halfWidthOfLabelInPixels;
											}
											else
											{
												lastLabelEndPosition = iRenderCoordinatePixel + halfWidthOfLabelInPixels;
											}
										}
										else if (axis.m_bReversed)
										{
											if (iRenderCoordinatePixel + halfWidthOfLabelInPixels + minLabelSpacingPixels < lastLabelEndPosition)
											{
												bRender = true;
												lastLabelEndPosition = iRenderCoordinatePixel - halfWidthOfLabelInPixels;
											}
										}
										else
										{
											if (lastLabelEndPosition < iRenderCoordinatePixel - halfWidthOfLabelInPixels - minLabelSpacingPixels)
											{
												bRender = true;
												lastLabelEndPosition = iRenderCoordinatePixel + halfWidthOfLabelInPixels;
											}
										}
									}



									if (bRender)
									{
										// An accepted label is queued only if its tick lies inside
										// the span, within 1 px. It is centred horizontally on the
										// tick at the rounded label base Y, with vertical
										// alignment from m_enumLabelsPos.
										if (mainAxisLeft <= iRenderCoordinatePixel + 1 && iRenderCoordinatePixel - 1 <= mainAxisRight)
										{
											tempDivLabelPoint.X = iRenderCoordinatePixel;
											tempDivLabelPoint.Y = MathRoutines.RoundToInt(majorDivLabelsBaseY);
											if (axis.m_bLabelsVisible)
											{
												tempCacheMainMajorDivLabels.Add(new BatchTextDrawItem(axis.m_majorTickStyle, axis.m_title/*store label / tick reference*/,
													tickLabel, tempDivLabelPoint, tempFont, labelsFontColor, Arction.RenderingDefinitions.Alignment.Center, axis.m_enumLabelsPos, axis.m_dLabelsAngle, ref textMeasurements));
											}
										}
									}
								}
							}
						}
					}
				}
				#endregion

				tempCounter += 2;

			}

			Arction.RenderingDefinitions.PointFloat[] minorGridTickLinePixelLocations = null;
			// Minor positions are needed when either the minor grid or the minor ticks are visible
			// and there is at least one tick. Logarithmic axes derive them with IZC from the tick
			// pairs and the log base. Linear axes use HZC from the values and scale.
			if ((axis.m_minorGrid != null && axis.m_minorGrid.m_bVisible) || (axis.m_minorTickStyle != null && axis.m_minorTickStyle.m_bVisible))
			{
				if (tickCount > 0)
				{
					if (bLogarithmic)
					{
						minorGridTickLinePixelLocations = IZC(tempData, customTickLocations, true, axis.m_iMinorDivCount, minorDivTickLineStartY, minorDivsLineEndY,
							mainAxisLeft, mainAxisRight, axis.m_bReversed, axis.m_dLogBase, axis); //Generate the intermediate points in logarithmic axis
					}
					else
					{
						minorGridTickLinePixelLocations = HZC(customTickLocations,
							axis, realStart, realEnd,
							axisIntervalValueToPixelScalingCoefficient,
							mainGraphMarginW, minorDivTickLineStartY, minorDivsLineEndY,
							mainAxisLeft, mainAxisRight);
					}
				}
			}
			#endregion
			#endregion


			int gridArraySize = tempData.Length;


			#region *** Draw X dimension grid strips if the major tick is available on the current axis
			// Strips are drawn only on the axis whose index matches layout.m_iXGridAxisIndex, only
			// on a grid pass, and only in Both or X strip mode.
			if (layout != null
				&& xAxisIndex == layout.m_iXGridAxisIndex
				&& bMainRenderGrid
				)
			{
				if (layout.m_axisGridStrips == XYAxisGridStrips.Both
					|| layout.m_axisGridStrips == XYAxisGridStrips.X)
				{
					// WVB entries are taken in pairs (0,1), (2,3) and so on, since iCounter also
					// advances inside the loop, so an odd last entry is ignored. An end missing
					// from customTickLocations is replaced by the pixel of m_dMaximum, a missing
					// start by m_dMinimum. If both are missing, the pair is skipped.
					if (axis.m_bCustomTicksEnabled)
					{
						int maxj = axis.WVB.Count;

						if (maxj > 1)
						{
							XL.Clear();
							for (int iCounter = 0; iCounter < maxj; iCounter++)
							{
								CustomAxisTick stripStart = axis.WVB[iCounter];

								float x1 = MathRoutines.RoundToInt(
								(float)axis.LLE(realStart, axis.SIE(realStart), axis.SIE(realEnd), stripStart.m_dValue, axisIntervalValueToPixelScalingCoefficient, mainGraphMarginW, mainAxisLeft, mainAxisRight));

								iCounter++;
								if (iCounter < maxj)
								{
									CustomAxisTick stripEnd = axis.WVB[iCounter];

									float x2 = MathRoutines.RoundToInt(
										(float)axis.LLE(realStart, axis.SIE(realStart), axis.SIE(realEnd), stripEnd.m_dValue, axisIntervalValueToPixelScalingCoefficient, mainGraphMarginW, mainAxisLeft, mainAxisRight));

									float leftX = 0;
									float rightX = 0;
									bool bLinesAreOk = false;

									if (ExtensionsClass.AC(customTickLocations, stripStart.m_dValue) && ExtensionsClass.AC(customTickLocations, stripEnd.m_dValue))
									{
										leftX = x1;
										rightX = x2;
										bLinesAreOk = true;
									}
									else if (ExtensionsClass.AC(customTickLocations, stripStart.m_dValue) && !ExtensionsClass.AC(customTickLocations, stripEnd.m_dValue))
									{
										leftX = x1;
										rightX = MathRoutines.RoundToInt(
										(float)axis.LLE(realStart, axis.SIE(realStart), axis.SIE(realEnd), axis.m_dMaximum, axisIntervalValueToPixelScalingCoefficient, mainGraphMarginW, mainAxisLeft, mainAxisRight));

										bLinesAreOk = true;
									}
									else if (!ExtensionsClass.AC(customTickLocations, stripStart.m_dValue) && ExtensionsClass.AC(customTickLocations, stripEnd.m_dValue))
									{
										leftX = MathRoutines.RoundToInt(
										(float)axis.LLE(realStart, axis.SIE(realStart), axis.SIE(realEnd), axis.m_dMinimum, axisIntervalValueToPixelScalingCoefficient, mainGraphMarginW, mainAxisLeft, mainAxisRight));

										rightX = x2;
										bLinesAreOk = true;
									}

									if (bLinesAreOk)
									{
										RectangleF tempMarginsForGraphStripRectangle;
										tempMarginsForGraphStripRectangle = new RectangleF();
										// Every strip spans vertically from HM to at - JM.
										tempMarginsForGraphStripRectangle.Y = HM;
										tempMarginsForGraphStripRectangle.Height = at - JM - HM;
										tempMarginsForGraphStripRectangle.Width = Math.Abs(leftX - rightX);
										tempMarginsForGraphStripRectangle.X = Math.Min(leftX, rightX);
										XL.Add(tempMarginsForGraphStripRectangle);
									}
								}
							}
						}
					}
					else
					{
						// This path needs at least two ticks, which means four points. While IB
						// holds for QZB or QZB is 0, QZB is taken from successive tick values, so
						// it starts from a real tick.
						if (gridArraySize > 2)
						{
							int i = 0;
							int maxj = customTickLocations.Length;

							while ((ChartTools.IB(axis.QZB) || axis.QZB == 0.0) && i < maxj)
							{
								axis.QZB = customTickLocations[i++];
							}

							// The alternation period is two tick intervals. Example: ticks 0, 10,
							// 20 with QZB 10 gives a period of 20. |0 - 10| = 10 > 20/8, so strips
							// start one tick later and QZB stays 10. After scrolling to ticks 10,
							// 20, the difference is 0, so strips again start at value 10.
							double xxxt = (customTickLocations[1] - customTickLocations[0]) * 2;

							int offset = 0;
							if ((xxxt / 8.0) < Math.Abs(Math.Abs(customTickLocations[0] % xxxt) - Math.Abs(axis.QZB % xxxt)))
							{
								axis.QZB = customTickLocations[1];
								offset = 2;
							}
							else
							{
								axis.QZB = customTickLocations[0];
							}



							RectangleF tempMarginsForGraphStripRectangle;
							tempMarginsForGraphStripRectangle = new RectangleF();
							tempMarginsForGraphStripRectangle.Y = HM;
							tempMarginsForGraphStripRectangle.Height = at - JM - HM;

							int kkke = offset;
							XL.Clear();

							float maxXXXt = (int)mainAxisLeft;
							float maxEEDt = (int)mainAxisRight;

							#region ***** Calculate strip coordinates

							// Each strip spans from point kkke-2 to point kkke, stepping 4 points,
							// which is every other tick interval. Before the first tick or past
							// the array end, the missing edge is extrapolated by one tick spacing,
							// with the sign flipped on reversed axes. The loop stops once a strip
							// leaves the span or kkke passes size + 2.
							tempMarginsForGraphStripRectangle.X = tempData[2].X;
							float horizOffset = Math.Abs(tempData[0].X - tempData[2].X);
							float sideOffsetMult = axis.m_bReversed ? -1f : 1f;

							while (maxXXXt <= tempMarginsForGraphStripRectangle.X + tempMarginsForGraphStripRectangle.Width && maxEEDt >= tempMarginsForGraphStripRectangle.X && kkke <= gridArraySize + 2)
							{
								float tempX1 = 0;
								float tempX2 = 0;

								tempX2 = kkke < gridArraySize ? tempData[kkke].X : (tempMarginsForGraphStripRectangle.X + (tempMarginsForGraphStripRectangle.Width + 2 * horizOffset) * sideOffsetMult);
								tempX1 = kkke < 2 || kkke > gridArraySize ? ((tempX2) - horizOffset * sideOffsetMult) : tempData[kkke - 2].X;

								tempMarginsForGraphStripRectangle.Width = Math.Abs(tempX2 - tempX1);
								tempMarginsForGraphStripRectangle.X = Math.Min(tempX1, tempX2);
								XL.Add(tempMarginsForGraphStripRectangle);

								kkke += 4;
							}
							#endregion
						}
					}

					#region ***** Draw strips
					// Strips are filled with m_colorGrid under the segment rectangle or the
					// graph-area rectangle set through GN.YB. The previous GN.XB value is then
					// restored and the draw data released.
					if (0 < XL.Count)
					{
						var oldLocalRenderClipRect = GN.XB();

						if (global::A.FE.O(stripsRectangle, null))
						{
							GN.YB(stripsRectangle.J);
						}
						else
						{
							GN.YB(new RectangleF(GM, HM, mainGraphMarginW, at - HM - JM));
						}

						var cachedGraphingStrip = GN.DC(XL.ToArray(), axis.m_colorGrid, axis.m_colorGrid, Direction.None, 0, axis.m_colorGrid);
						GN.HB(cachedGraphingStrip, true);

						GN.YB(oldLocalRenderClipRect);

						Arction.RenderingEngine.DrawData.Dispose(cachedGraphingStrip);
					}
					#endregion
				}
			}
			#endregion



			#region ***** Plot the grid

			if (bMainRenderGrid)
			{
				#region *** Draw minor grid
				// The minor grid is drawn only for non-custom ticks. Points outside the span are
				// removed by RWC before GN.SB builds 1 px solid lines in the minor grid colour.
				if (axis.m_minorGrid != null && axis.m_minorGrid.m_bVisible && !axis.m_bCustomTicksEnabled)
				{
					var minorgridLinestyle = new LineStyle(null);
					minorgridLinestyle.m_enumAntiAliasing = LineAntialias.None;
					minorgridLinestyle.m_color = axis.m_minorGrid.m_color;
					minorgridLinestyle.m_enumPattern = axis.m_minorGrid.m_enumPattern;
					minorgridLinestyle.m_iPatternScale = axis.m_minorGrid.m_iPatternScale;
					minorgridLinestyle.m_fWidth = 1;


					Arction.RenderingDefinitions.PointFloat[] tempPoints = RWC(minorGridTickLinePixelLocations, mainAxisLeft, mainAxisRight);
					var cachedGraphingMinorGrids = GN.SB(JZC(tempPoints, true, axis.m_minorGrid), true, 1, Arction.RenderingDefinitions.LinePattern.Solid, 1, Arction.RenderingDefinitions.LineAntialias.None, axis.m_minorGrid.m_color.ToArgb(), Arction.RenderingDefinitions.LineJointMitering.Sharp, true, false);

					// With a segment, a brush over stripsRectangle.J goes to GN.JB then GN.LB
					// before drawing, and GN.NB follows the draw, keeping the calls paired.
					if (global::A.FE.O(stripsRectangle, null))
					{
						var tempCachedGraphingSolidBrush = GN.VB(stripsRectangle.J, 0, Color.White, Color.White, 0);
						GN.JB(tempCachedGraphingSolidBrush);
						GN.LB();
						tempCachedGraphingSolidBrush.Dispose();
					}

					GN.HB(cachedGraphingMinorGrids, true);
					cachedGraphingMinorGrids.Dispose();

					if (global::A.FE.O(stripsRectangle, null))
					{
						GN.NB();
					}

					minorgridLinestyle.Dispose();

				}
				#endregion

				#region *** Draw major grid
				if (axis.m_majorGrid != null && axis.m_majorGrid.m_bVisible)
				{
					// Major grid points are filtered to the span widened by half a pixel. Custom
					// ticks go through GN.TB with per-line data from VLE, built from majorness and
					// major indices. Other ticks use a single GN.SB line set.
					Arction.RenderingDefinitions.PointFloat[] tempPointList = RWC(tempData, mainAxisLeft - 0.5f, mainAxisRight + 0.5f);
					var newStyle = new LineStyle(null);
					newStyle.m_enumAntiAliasing = LineAntialias.None;
					newStyle.m_color = axis.m_majorGrid.m_color;
					newStyle.m_enumPattern = axis.m_majorGrid.m_enumPattern;
					newStyle.m_iPatternScale = axis.m_majorGrid.m_iPatternScale;
					newStyle.m_fWidth = 1;
					var cachedCustomGrid = axis.m_bCustomTicksEnabled
						? GN.TB(UBD(tempPointList, true), true, newStyle, false, axis.VLE(tempData, customTickMajorCustomTickIdxs, customTickMajorness, m_viewXY, at, au, axis.m_majorGrid))
						: GN.SB(UBD(tempPointList, true), true, newStyle, false);

					if (global::A.FE.O(stripsRectangle, null))
					{
						var tempCachedGraphingSolidBrush = GN.VB(stripsRectangle.J, 0, Color.White, Color.White, 0);
						GN.KB();
						GN.JB(tempCachedGraphingSolidBrush);
						GN.LB();
						tempCachedGraphingSolidBrush.Dispose();
					}

					GN.HB(cachedCustomGrid, true);
					Arction.RenderingEngine.DrawData.Dispose(cachedCustomGrid);

					if (global::A.FE.O(stripsRectangle, null))
					{
						GN.NB();
					}
					newStyle.Dispose();
				}
				#endregion
			}

			#endregion

			if (bMainRenderTicks)
			{

				#region *** Draw axis line
				// The axis line rectangle takes its top from the alignment and its height from the
				// thickness. With a segment, it starts at J.Left and is trimmed to mainAxisRight.
				// A full-height column over the segment (Y 0, height av) is then passed to
				// GN.JB/LB, and the matching GN.NB comes after the ticks.
				RectangleF horzRect;
				horzRect = new RectangleF();

				if (axis.m_enumAlignment == AlignmentVertical.Bottom)
				{
					horzRect.Y = xEquals;
				}
				else if (axis.m_enumAlignment == AlignmentVertical.Center)
				{
					horzRect.Y = xEquals - (float)axis.m_dAxisThickness / 2;
				}
				else if (axis.m_enumAlignment == AlignmentVertical.Top)
				{
					horzRect.Y = xEquals - (float)axis.m_dAxisThickness;
				}

				horzRect.Width = mainGraphMarginW;
				horzRect.Height = (float)axis.m_dAxisThickness;

				if (global::A.FE.O(stripsRectangle, null))
				{
					horzRect.X = stripsRectangle.J.Left;
					if (mainAxisRight < horzRect.Right)
					{
						horzRect.Width = (mainAxisRight - horzRect.Left);
					}

					var tmpRectA = stripsRectangle.J;
					tmpRectA.Y = 0;
					tmpRectA.Height = av;
					var tempCachedGraphingSolidBrush = GN.VB(tmpRectA, 0, Color.White, Color.White, 0);

					GN.JB(tempCachedGraphingSolidBrush);
					GN.LB();
					tempCachedGraphingSolidBrush.Dispose();

				}
				else
				{
					horzRect.X = GM;
				}

				// EZB keeps the rectangle of the axis line drawn in this pass.
				axis.EZB = horzRect;
				GN.ZB(horzRect, axis.m_axisColor);
				#endregion


				#region *** Draw the tick line
				// Minor ticks are drawn only for non-custom ticks. They are filtered to GM..au-IM
				// rather than to the segment span.
				if (minorGridTickLinePixelLocations != null
					&& minorGridTickLinePixelLocations.Length > 0
					&& axis.m_minorTickStyle != null && axis.m_minorTickStyle.m_bVisible
					&& !axis.m_bCustomTicksEnabled)
				{
					Arction.RenderingDefinitions.PointFloat[] tempMarginsForGraphMinorTick = RWC(minorGridTickLinePixelLocations, GM,
																					au - IM);
					var cachedGraphingMinorGrids = GN.SB(tempMarginsForGraphMinorTick,
						true,
						1,
						Arction.RenderingDefinitions.LinePattern.Solid,
						1,
						Arction.RenderingDefinitions.LineAntialias.None,
						axis.m_minorTickStyle.m_color.ToArgb(),
						Arction.RenderingDefinitions.LineJointMitering.Sharp,
						true,
						false);
					GN.HB(cachedGraphingMinorGrids, true);
					cachedGraphingMinorGrids.Dispose();
				}
				#endregion

				#region *** Draw major ticks
				if (tempData != null && tempData.Length > 0)
				{
					if (axis.m_majorTickStyle != null && axis.m_majorTickStyle.m_bVisible)
					{
						var tempLinestyle = new LineStyle(null);
						tempLinestyle.m_enumAntiAliasing = LineAntialias.None;
						tempLinestyle.m_color = axis.m_majorTickStyle.m_color;
						tempLinestyle.m_enumPattern = LinePattern.Solid;
						tempLinestyle.m_iPatternScale = 1;
						tempLinestyle.m_fWidth = 1f;
						A.CL cachedMajorTicks = null;
						var majorTickXYArr = RWC(tempData, GM, au - IM);
						// The custom overload fills cachedMajorTicks through ref using the major
						// indices, so it is checked for null before disposal. Other ticks are
						// drawn in the major tick style colour.
						if (axis.m_bCustomTicksEnabled)
						{
							GN.SB(majorTickXYArr, true, 1, Arction.RenderingDefinitions.LinePattern.Solid, 1, Arction.RenderingDefinitions.LineAntialias.None, 0, Arction.RenderingDefinitions.LineJointMitering.Sharp, true, false, customTickMajorCustomTickIdxs, ref cachedMajorTicks);
						}
						else
						{
							cachedMajorTicks = GN.SB(majorTickXYArr, true, 1, Arction.RenderingDefinitions.LinePattern.Solid, 1, Arction.RenderingDefinitions.LineAntialias.None, axis.m_majorTickStyle.m_color.ToArgb(), Arction.RenderingDefinitions.LineJointMitering.Sharp, true, false);
						}
						GN.HB(cachedMajorTicks, true);
						tempLinestyle.Dispose();
						if (cachedMajorTicks != null)
						{
							cachedMajorTicks.Dispose();
						}

					}
				}
				#endregion
				if (global::A.FE.O(stripsRectangle, null))
				{
					GN.NB();
				}


				// Render Scale Break Axis Indicator >>
				if (axis.JLE(gridAxisIndex) && global::A.FE.O(stripsRectangle, null))
				{
					if (0 <= stripsRectangle.I)
					{
						var tmpScaleBreak = axis.DZB[stripsRectangle.I];
						if (tmpScaleBreak.m_style != AxisRangeGapStyle.None)
						{
							JBD(axis, stripsRectangle, tmpScaleBreak);

						}
					}
				}
				// Render Scale Break Axis Indicator <<
			}



			// Title and units Y start at xEquals. With autoplacement, the offset is max(thickness,
			// major tick length) + gap + YYB, or ZYB for units, plus AWB when labels are visible.
			// Example: 2, 6, 4, 3, 12 gives 25.
			if (bOwnXAxisTitles)
			{
				float titleOffsetLocationY = xEquals;
				bool m_bXAxisTitleAutoplacement = false;
				if (layout != null)
				{
					m_bXAxisTitleAutoplacement = this.m_viewXY.m_axisLayout.m_bXAxisTitleAutoplacement;
				}

				int longestTickLength = 0;
				if (axis.m_majorTickStyle != null)
				{
					longestTickLength = axis.m_majorTickStyle.m_iLineLength;
				}

				if (axis.m_title != null && axis.m_title.m_bVisible)
				{
					#region axis Title

					int tempTitleOffsetX = axis.m_title.m_iDistanceFromAxis;

					if (m_bXAxisTitleAutoplacement)
					{
						int offset = (int)(Math.Max(axis.m_dAxisThickness, longestTickLength) + axis.m_fLabelTickGap + axis.YYB);
						if (axis.m_bLabelsVisible)
						{
							offset += (int)axis.AWB;
						}

						// For a Top title, the offset minus PCB is added to Y. For a Bottom title,
						// the offset is subtracted.
						if (axis.m_title.m_enumVertAlign == XAxisTitleAlignmentVertical.Top)
						{
							titleOffsetLocationY = titleOffsetLocationY + offset - axis.m_title.PCB;
						}
						else if (axis.m_title.m_enumVertAlign == XAxisTitleAlignmentVertical.Bottom)
						{
							titleOffsetLocationY = titleOffsetLocationY - offset;
						}
						// m_iDistanceFromAxis is zeroed only while KBD builds the item and is
						// restored right after, so the user setting survives autoplacement.
						axis.m_title.m_iDistanceFromAxis = 0;
					}

					// KBD returns the title item and receives the minor-label cache by ref. The
					// item is then measured with a 90% font and its fill and border rectangle is
					// centred on LQC's position. ICB is swapped for the measured size during this
					// and restored afterwards.
					var tempDrawItem = KBD(axis, axis.m_title, titleOffsetLocationY, ref tempCacheMainMinorDivLabels, false);

					axis.m_title.m_iDistanceFromAxis = tempTitleOffsetX;
					Font titleFont = new Font(axis.m_title.m_font.FontFamily, axis.m_title.m_font.Size * 0.9f, axis.m_title.m_font.Style);

					tempDrawItem.m_rectFTextMeasured = (RectangleF)BG.Invoke(axis.m_title.m_strTitleText, titleFont);

					PointFloat tempLocation = LQC(tempDrawItem, BG);
					RectangleF titleRect = axis.m_title.ICB;
					axis.m_title.ICB = (RectangleF)BG.Invoke(axis.m_title.m_strTitleText, titleFont);
					RectangleF titleRectBounds = new RectangleF(tempLocation.X - axis.m_title.ICB.Width / 2,
																								tempLocation.Y - axis.m_title.ICB.Height / 2,
																								axis.m_title.ICB.Width,
																								axis.m_title.ICB.Height);

					WBD(titleRectBounds,
									new PointFloat(0.5f, 0.5f),
									axis.m_title.m_fill,
									false,
									System.Drawing.RectangleF.Empty,
									axis.m_title.m_dAngle,
									axis.m_title.m_border.m_style,
									axis.m_title.m_border.m_fWidth,
									axis.m_title.m_border.m_color1,
									axis.m_title.m_border.m_color2);

					axis.m_title.ICB = titleRect;
					#endregion
				}
				if (axis.m_units != null && axis.m_units.m_bVisible)
				{
					// Y is reset to xEquals so the title's adjustment does not shift the units.
					// Units subtract no PCB and pass true as KBD's last argument.
					titleOffsetLocationY = xEquals;
					#region axis units
					int tempUnitOffsetX = axis.m_units.m_iDistanceFromAxis;

					if (m_bXAxisTitleAutoplacement)
					{
						int offset = (int)(Math.Max(axis.m_dAxisThickness, longestTickLength) + axis.m_fLabelTickGap + axis.ZYB);
						if (axis.m_bLabelsVisible)
						{
							offset += (int)axis.AWB;
						}
						if (axis.m_units.m_enumVertAlign == Arction.WinForms.Charting.Axes.XAxisTitleAlignmentVertical.Top)
						{
							titleOffsetLocationY = titleOffsetLocationY + offset;
						}
						else if (axis.m_units.m_enumVertAlign == Arction.WinForms.Charting.Axes.XAxisTitleAlignmentVertical.Bottom)
						{
							titleOffsetLocationY = titleOffsetLocationY - offset;
						}
						axis.m_units.m_iDistanceFromAxis = 0;
					}

					var tempDrawItem = KBD(axis, axis.m_units, titleOffsetLocationY, ref tempCacheMainMinorDivLabels, true);

					axis.m_units.m_iDistanceFromAxis = tempUnitOffsetX;
					Font unitsFont = new Font(axis.m_units.m_font.FontFamily, axis.m_units.m_font.Size * 0.9f, axis.m_units.m_font.Style);
					tempDrawItem.m_rectFTextMeasured = (RectangleF)BG.Invoke(axis.m_units.m_strTitleText, unitsFont);
					PointFloat tempLocation = LQC(tempDrawItem, BG);
					RectangleF titleRect = axis.m_units.ICB;
					axis.m_units.ICB = (RectangleF)BG.Invoke(axis.m_units.m_strTitleText, unitsFont);
					RectangleF titleRectBounds = new RectangleF(tempLocation.X - axis.m_units.ICB.Width / 2,
																								tempLocation.Y - axis.m_units.ICB.Height / 2,
																								axis.m_units.ICB.Width,
																								axis.m_units.ICB.Height);

					WBD(titleRectBounds,
									new PointFloat(0.5f, 0.5f),
									axis.m_units.m_fill,
									false,
									System.Drawing.RectangleF.Empty,
									axis.m_units.m_dAngle,
									axis.m_units.m_border.m_style,
									axis.m_units.m_border.m_fWidth,
									axis.m_units.m_border.m_color1,
									axis.m_units.m_border.m_color2);

					axis.m_units.ICB = titleRect;
					#endregion
				}
			}
		}
		#endregion

		#endregion
	}

	#endregion
}
