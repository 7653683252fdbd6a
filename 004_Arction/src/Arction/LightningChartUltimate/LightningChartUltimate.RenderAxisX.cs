/*
 * Draws one X axis of the XY view and the polygon series bound to it. RenderAxisX works out the
 * pixel rows for the axis band, major and minor ticks and labels from the axis position and
 * alignment settings. It picks which division labels fit without overlapping and queues them in
 * the caller's list, then draws alternating grid strips, gridlines, the band, the ticks, and the
 * title and units labels. CreateAxisXTitleLabel turns a title's alignment settings into a
 * positioned label and appends it after its shadow labels. RenderPolygonSeries draws, for one
 * layer, the polygon series whose X axis is the given axis, with optional per-segment clipping and
 * a mask built by CreateClipAreaMask.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using A;
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.SeriesXY;
using Arction.LightningChartUltimate.Titles;
using Arction.LightningChartUltimate.Views.ViewXY;

namespace Arction.LightningChartUltimate
{
	#region LightningChartUltimate

    public sealed partial class LightningChartUltimate : UserControl, IChartNode
	{
		/// <summary>
		/// The minimum and maximum arguments give the value range drawn. Division labels are
		/// appended to labels, and title and units labels to titleLabels. The drawTicks, drawGrid
		/// and drawTitles flags switch whole drawing stages on or off.
		/// </summary>
		void RenderAxisX(AxisX axis, float graphTop, float graphHeight, int axisIndex, 
			double minimum, double maximum, bool unused, bool drawTicks, bool drawGrid, bool drawTitles, 
			ref List<GH> labels, 
			ref List<GH> titleLabels)
		{
			if (!axis.m_bVisible)
				return;
			
			// Every style object is dereferenced later, so any null one stops the whole axis from
			// rendering, title included.
			if (axis.m_majorTickStyle == null)
				return;
			if (axis.m_minorTickStyle == null)
				return;
			if (axis.m_majorGrid == null)
				return;
			if (axis.m_minorGrid == null)
				return;
			if (axis.m_scaleNib == null)
				return;
			if (axis.m_title == null)
				return;
			
			// tag is 0 only when the drawn minimum equals the axis's own minimum. It is passed to
			// DXB and decides whether the cached mark locations come from axis.AF or axis.BF.
			int tag = 1;
			if (minimum == axis.m_dMinimum)
				tag = 0;
		
			AxisLayout axisLayout = this.m_viewXY.m_axisLayout;
			XAxisAutoPlacement xAxisAutoPlacement = XAxisAutoPlacement.Off;
			if (axisLayout != null)
				xAxisAutoPlacement = axisLayout.m_XAxisAutoPlacement;
			
			// X is a vertical pixel row, the axis baseline, truncated to int. With auto placement
			// off it is graphTop plus the position percentage of graphHeight: graphTop 40, height
			// 300, 100% gives 340. Any other placement mode puts it at graphTop - 1.
			float X = (int)(xAxisAutoPlacement == XAxisAutoPlacement.Off
			                ? graphTop + (float)((axis.m_dPositionInPercents / 100.0) * graphHeight)
			                : graphTop - 1);

			int iMajorTickLength = 0;
			int iMinorTickLength = 0;
			int iTX2;
			int prev_v1_X1 = -1, v1_X1screen;
			string s1;
			int iLabelTickGap = axis.m_iLabelTickGap;
			if (axis.m_majorTickStyle != null)
				iMajorTickLength = axis.m_majorTickStyle.m_iLineLength;
			if (axis.m_minorTickStyle != null)
				iMinorTickLength = axis.m_minorTickStyle.m_iLineLength;

			// Raises the band so that Bottom alignment hangs it below X, Center straddles X and
			// Top sits it above X. With thickness 3, Top gives -3 and Center gives -1, since 1.5
			// truncates to 1.
			int shiftToAxisThickCenter = 0;
			if (axis.m_enumAlignment == AlignmentVertical.Top)
				shiftToAxisThickCenter = -(int)axis.m_dAxisThickness;
			else if (axis.m_enumAlignment == AlignmentVertical.Center)
				shiftToAxisThickCenter = -(int)(axis.m_dAxisThickness / 2);

			// Reversed axes place labels right to left, so the last-label edge starts at QM, the
			// right end, instead of -1.
			if (axis.m_bReversed)
				prev_v1_X1 = QM;
   			float majorStartY = X + shiftToAxisThickCenter;

			if (axis.m_majorTickStyle != null)
			{
				// Center alignment centres the tick on the band, Near ends it at the band's bottom
				// edge, and any other value starts it at the band's top. Example with X 340,
				// Bottom alignment, thickness 3 and length 8: Center gives 340 - 4 + 0 + 1 = 337
				// to 345, and Near gives 340 - 8 + 3 = 335 to 343.
				if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Center)
					majorStartY = X - iMajorTickLength / 2 + shiftToAxisThickCenter + (int)(axis.m_dAxisThickness / 2);
				else if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Near)
					majorStartY = X - iMajorTickLength + shiftToAxisThickCenter + (int)axis.m_dAxisThickness;
			}
			else
				majorStartY = X - iMajorTickLength + shiftToAxisThickCenter;

			// Only the major tick rows get this half-pixel shift; the minor rows below do not.
			majorStartY += 0.5f; 
			float majorEndY = majorStartY + iMajorTickLength;
			// Near puts the label anchor iLabelTickGap above the tick start, Far puts it that gap
			// below the tick end, and any other value keeps it on the baseline.
			float majorLabelY = X;
			if (axis.m_enumLabelsPos == Alignment.Near)
				majorLabelY = majorStartY - iLabelTickGap;
			if (axis.m_enumLabelsPos == Alignment.Far)
				majorLabelY = majorEndY + iLabelTickGap;

			// Minor tick rows follow the same alignment rule as the major rows, using the minor
			// tick length.
			float minorStartY = X + shiftToAxisThickCenter;
			if (axis.m_minorTickStyle != null)
			{
				if (axis.m_minorTickStyle.m_enumAlignment == Alignment.Center)
					minorStartY = X - iMinorTickLength / 2 + shiftToAxisThickCenter + (int)(axis.m_dAxisThickness / 2);
				else if (axis.m_minorTickStyle.m_enumAlignment == Alignment.Near)
					minorStartY = X - iMinorTickLength + shiftToAxisThickCenter + (int)axis.m_dAxisThickness;
			}
			float minorEndY = minorStartY + iMinorTickLength;

			int idxMajorDiv = 0;
			PointFloat[] TS;
			string strLabelsNumberFormat = axis.m_strLabelsNumberFormat;
			string strLabelsTimeFormat = axis.m_strLabelsTimeFormat;
			string strLabelsToolTip = "";
			axis.VE = axis.SWB(false);
			bool bLogAxis = axis.m_scaleType == ScaleType.Logarithmic;
			// This width is passed to DXB and reused later as the band width and the width of the
			// strip clip rectangle.
			int ui16PlotAreaWidth = QM - ZP - BQ;

			// DXB can rewrite both format strings and the tooltip through ref. When cached mark
			// locations exist for this tag, they replace its result and bring their own formats
			// from axis.CF and axis.DF.
			double[] dMajorDivLocations = axis.DXB(minimum, maximum, tag, ui16PlotAreaWidth, ref strLabelsNumberFormat, ref strLabelsTimeFormat, ref strLabelsToolTip);
			double[] dMarkLocations = null;
			if (tag == 0)
				dMarkLocations = axis.AF;
			else
				dMarkLocations = axis.BF;

			if (dMarkLocations != null)
			{
				dMajorDivLocations = dMarkLocations;
				strLabelsTimeFormat = axis.CF;
				strLabelsNumberFormat = axis.DF;
			}

			int ui16AmountOfDivisions = 0;
			if (dMajorDivLocations != null)
				ui16AmountOfDivisions = dMajorDivLocations.Length;
			// TS holds two points per division, the tick start at an even index and the tick end
			// at the next odd one. Only in-range divisions are written, packed from index 0, so
			// idxMajorDiv ends as twice the number drawn and the rest stay at (0,0).
			int iNumOfTicks = ui16AmountOfDivisions * 2;
			TS = new PointFloat[iNumOfTicks];

			PointFloat labelPos = new PointFloat();
			Font font = new Font(axis.m_labelsFont.FontFamily, axis.m_labelsFont.Size * 0.9f, axis.m_labelsFont.Style);
			Color labelsFontColor = axis.m_labelsFontColor;
			RectangleF plotArea = RectangleF.Empty;
			
			TS = new PointFloat[iNumOfTicks];
			float X1s;
			int xL = 0, xS = 0;
			// CHC returns growth, the label stride used when custom ticks are off, and fills xS
			// and xL. A label's width is estimated as its character count times xL / xS: "12.5"
			// with xL 30 and xS 5 gives 24 px, half 12.
			int growth = CHC(axis, minimum, maximum, strLabelsNumberFormat, strLabelsTimeFormat, dMajorDivLocations, ui16AmountOfDivisions, font, new ZE(ER.WB), ref xS, ref xL);
			// With custom ticks and no division reduction, every label is drawn with no overlap
			// test, though it still moves the last-label edge.
			bool bCustomLables = axis.m_bCustomTicksEnabled && !axis.m_bDivisionReduction;
			// Minimum pixel gap kept between the edges of neighbouring labels.
			int prelookSpace = 4;
			for (int i = 0; i < ui16AmountOfDivisions; i++)
			{
				double v2 = dMajorDivLocations[i];
				// Out-of-range values skip the idxMajorDiv increment at the loop end, but i still
				// counts them, so the growth stride below runs over all divisions.
				if (!(minimum <= v2 && v2 <= maximum))
					continue;

				// The float position drives tick geometry, and the rounded copy drives the label
				// overlap tests and the label anchor.
				X1s = axis.BWB(v2, minimum, maximum);
				v1_X1screen = MathRoutines.RoundToInt(X1s);
				TS[idxMajorDiv].X = X1s;
				TS[idxMajorDiv].Y = majorStartY;
				TS[idxMajorDiv + 1].X = X1s;
				TS[idxMajorDiv + 1].Y = majorEndY;

				if (drawTicks && axis.m_bLabelsVisible)
				{
					// Per-value text from RUB wins; a null or empty result falls back to
					// formatting the value with the time and number formats.
					s1 = axis.RUB(v2);
					if (String.IsNullOrEmpty(s1))
						s1 = axis.FormatAxisValue(v2, strLabelsTimeFormat, strLabelsNumberFormat);
					if (!String.IsNullOrEmpty(s1))
					{
						int iLabelWidth;
						if (xS > 0)
							iLabelWidth = (int)((float)s1.Length * xL / xS);
						else
							iLabelWidth = 0;

						// A zero estimated width, for example when xS is 0, drops the label
						// entirely.
						if (iLabelWidth > 0)
						{
							int textWidth2 = iLabelWidth / 2;
							bool drawReading = false;

							// With custom ticks, the first division is always labelled. Any later
							// one is labelled only if it clears the previous label's edge by
							// prelookSpace. Example, not reversed: edge 112, label at 140 with
							// half width 12, and 112 < 140 - 12 - 4 = 124, so it is drawn and the
							// edge becomes 152.
							if (axis.m_bCustomTicksEnabled)
							{
								if (bCustomLables || i == 0)
									drawReading = true;
								else if (axis.m_bReversed)
								{
									// Reversed: this label's right edge plus the gap must lie left
									// of the previous label's left edge.
									if (v1_X1screen + textWidth2 + prelookSpace < prev_v1_X1)
										drawReading = true;
								}
								else if (prev_v1_X1 < v1_X1screen - textWidth2 - prelookSpace)
									drawReading = true;
	
								if (drawReading)
								{
									if (axis.m_bReversed)
										prev_v1_X1 = v1_X1screen - textWidth2;
									else
										prev_v1_X1 = v1_X1screen + textWidth2;
								}
							}
							else
							{
								// check if we should draw this labe
								if (bCustomLables || i % growth == 0 || (i == ui16AmountOfDivisions - 1 && growth == 1))
								{
									// Only every growth-th division, plus the last one when growth
									// is 1, is a candidate. With growth 3, indices 0, 3, 6
									// qualify, and each still has to pass the overlap test unless
									// labels are custom.
									if (bCustomLables)
									{
										// draw this label
										drawReading = true;
										if (axis.m_bReversed)
											prev_v1_X1 = v1_X1screen - textWidth2;
										else
											prev_v1_X1 = v1_X1screen + textWidth2;
									}
									else if (axis.m_bReversed)
									{
										if (v1_X1screen + textWidth2 + prelookSpace < prev_v1_X1)
										{
											// draw this label
											drawReading = true;
											prev_v1_X1 = v1_X1screen - textWidth2;
										}
									}
									else if (prev_v1_X1 < v1_X1screen - textWidth2 - prelookSpace)
									{
										// draw this label
										drawReading = true;
										// set new prev
										prev_v1_X1 = v1_X1screen + textWidth2;
									}
								}
							}

							if (drawReading)
							{
								labelPos.X = v1_X1screen;
								// The label is centred horizontally on the rounded tick X, with
								// its row rounded to the nearest pixel. Its vertical alignment
								// follows m_enumLabelsPos.
								labelPos.Y = (int)(majorLabelY + 0.5f);
								labels.Add(new GH(axis.m_majorTickStyle, axis.m_title, s1, labelPos, font, labelsFontColor, Alignment.Center,
									axis.m_enumLabelsPos, axis.m_dLabelsAngle, ref plotArea));
							}
						}
					}
				}
				idxMajorDiv += 2;
			}

			PointFloat[] minorTicks = null;
			// Minor points are built when either the minor grid or the minor ticks are visible,
			// and only if there is at least one division. Log scales go through PJC with the
			// division values and log base, linear ones through OJC. Both get the major ticks and
			// the span from the left margin to QM minus the right margin.
			if ((axis.m_minorGrid != null && axis.m_minorGrid.m_bVisible) || (axis.m_minorTickStyle != null && axis.m_minorTickStyle.m_bVisible))
			{
				if (0 < ui16AmountOfDivisions)
				{
					if (bLogAxis)
						minorTicks = PJC(TS, dMajorDivLocations, true, axis.m_iMinorDivCount, minorStartY, minorEndY, m_viewXY.m_iMarginLeft, QM - m_viewXY.m_iMarginRight, axis.m_bReversed, axis.m_dLogBase, axis);
					else
						minorTicks = OJC(TS, true, axis.m_iMinorDivCount, minorStartY, minorEndY, m_viewXY.m_iMarginLeft, QM - m_viewXY.m_iMarginRight, axis.m_bReversed);
				}
			}

			#region Draw alternate strips
			// TS has one slot pair per division, in range or not, so 2 < tickCount needs at least
			// two divisions. Strips are drawn only for the layout's chosen grid axis.
			int tickCount = TS.Length;

			if (axisLayout != null && 2 < tickCount && axisIndex == axisLayout.m_iXGridAxisIndex)
			{
				if (axisLayout.m_axisGridStrips == XYAxisGridStrips.Both || axisLayout.m_axisGridStrips == XYAxisGridStrips.X)
				{
					// While axis.DI is NaN or zero, it is seeded from successive division values.
					int idx = 0;
					while ((Double.IsNaN(axis.DI) || axis.DI == 0.0) && idx < tickCount)
						axis.DI = dMajorDivLocations[idx++];

					// A strip period covers two division steps: divisions 0, 10, 20 give a period
					// of 20.
					double gridStripDist = (dMajorDivLocations[1] - dMajorDivLocations[0]) * 2.0;

					float startOffset = 0;
					// Compares the phase of the first division with that of axis.DI within one
					// period. If they differ by more than an eighth of a period, strips shift by
					// one division width and DI moves to the second division. Example: period 20,
					// first division 10, DI 0, and 10 > 2.5, so the strips shift. DI is stored on
					// the axis, so it carries the strip phase into the next render.
					if (gridStripDist / 8.0 < Math.Abs(Math.Abs(dMajorDivLocations[0] % gridStripDist) - Math.Abs(axis.DI % gridStripDist)))
					{
						// The offset is the pixel spacing between the first two ticks, with TS[1]
						// as the fallback when that spacing is under 0.1.
						startOffset = Math.Abs(TS[2].X - TS[0].X);
						if (startOffset < 0.1)
							startOffset = Math.Abs(TS[1].X - TS[0].X);
						axis.DI = dMajorDivLocations[1];
					}
					else
						axis.DI = dMajorDivLocations[0];

					// Takes axisLayout.DNB and replaces only its vertical extent: top AQ, height
					// PM - CQ - AQ.
					RectangleF rectF = axisLayout.DNB;
					rectF.Y = AQ;
					rectF.Height = PM - CQ - AQ;
					int tick = 0;
					TP.Clear();
					// Reversed: the width is TS[0] - TS[2]. The loop walks left while the strip's
					// X exceeds ZP, stepping four TS entries, which is every second division. Once
					// the ticks run out, it steps by two widths.
					if (axis.m_bReversed)
					{
						rectF.Width = TS[0].X - TS[2].X;
						rectF.X = TS[0].X + startOffset;
						while (ZP < rectF.X)
						{
							if (tick < tickCount)
								rectF.X = TS[tick].X + startOffset + rectF.Width;
							else
								rectF.X -= rectF.Width * 2;
						
							TP.Add(rectF);
							tick += 4;
						}
					}
					else
					{
						// The loop stops at once for a non-positive width. It steps every second
						// tick while written ticks remain, then adds two widths until X reaches QM
						// - BQ.
						rectF.X = TS[0].X - startOffset;
						rectF.Width = TS[2].X - TS[0].X;
						float right = QM - BQ;
						while (0 < rectF.Width && rectF.X < right)
						{
							if (tick < idxMajorDiv)
								rectF.X = TS[tick].X - startOffset;
							else
								rectF.X += rectF.Width * 2;

							TP.Add(rectF);
							tick += 4;
						}
					}
					// The strip fill is drawn between a call to ER.NB with the plot rectangle and
					// a second call with the value read earlier from ER.MB.
					if (0 < TP.Count)
					{
						RectangleF clipArea = ER.MB();
						ER.NB(
							new RectangleF(
								ZP, AQ, 
								ui16PlotAreaWidth, PM - AQ - CQ));

						ER.V(
							ER.RB(
								TP.ToArray(), 
								axis.m_colorGrid, axis.m_colorGrid,
								Direction.None, 0, axis.m_colorGrid
							)
						);
						ER.NB(clipArea);
					}
				}
			}
			#endregion Draw alternate strips

			if (drawGrid)
			{
				// Draw gridlines
				if (axis.m_minorGrid != null && axis.m_minorGrid.m_bVisible)
				{
					if (axis.m_bCustomTicksEnabled == false) // This is necessary to avoid drawing normal ticks on top of custom ticks
					{
						// Minor gridlines are built from the minor tick points through VLC, one
						// pixel wide, without anti-aliasing, taking colour and pattern from the
						// minor grid style.
						LineStyle minorGridlineStyle = new LineStyle(null);
						minorGridlineStyle.m_enumAntiAliasing = LineAntialias.None;
						minorGridlineStyle.m_color = axis.m_minorGrid.m_color;
						minorGridlineStyle.m_enumPattern = axis.m_minorGrid.m_enumPattern;
						minorGridlineStyle.m_iPatternScale = axis.m_minorGrid.m_iPatternScale;
						minorGridlineStyle.m_fWidth = 1;
						OC gridLine = ER.IB(VLC(minorTicks, true), true, minorGridlineStyle, false);
						ER.V(gridLine);
					}
				}
				if (axis.m_majorGrid != null && axis.m_majorGrid.m_bVisible)
				{
					// Major gridlines are built from the TS tick pairs with the major grid's
					// colour and pattern.
					LineStyle majorGridControl = new LineStyle(null);
					majorGridControl.m_enumAntiAliasing = LineAntialias.None;
					majorGridControl.m_color = axis.m_majorGrid.m_color;
					majorGridControl.m_enumPattern = axis.m_majorGrid.m_enumPattern;
					majorGridControl.m_iPatternScale = axis.m_majorGrid.m_iPatternScale;
					majorGridControl.m_fWidth = 1;
					OC majorGridLine = ER.IB(VLC(TS, true), true, majorGridControl, false);
					ER.V(majorGridLine);
				}
			}

			// Draw ticks
			iTX2 = m_viewXY.m_iMarginLeft;
			if (drawTicks)
			{
				RectangleF rect;
				rect = new RectangleF();

				// The band's top row mirrors shiftToAxisThickCenter. Its rectangle is stored in
				// axis.RH and then filled with the axis colour.
				if (axis.m_enumAlignment == AlignmentVertical.Bottom)
				{
					rect.Y = X;
				}
				else if (axis.m_enumAlignment == AlignmentVertical.Center)
				{
					rect.Y = X - (float)axis.m_dAxisThickness / 2;
				}
				else if (axis.m_enumAlignment == AlignmentVertical.Top)
				{
					rect.Y = X - (float)axis.m_dAxisThickness;
				}
				rect.Width = ui16PlotAreaWidth;
				rect.X = iTX2;
				rect.Height = (float)axis.m_dAxisThickness;
				axis.RH = rect;

				ER.OB(rect, axis.m_axisColor);

				if (minorTicks != null && minorTicks.Length > 0 && axis.m_minorTickStyle != null)
				{
					if (axis.m_minorTickStyle.m_bVisible && axis.m_bCustomTicksEnabled == false) // This is necessary to avoid drawing normal ticks on top of custom ticks
					{
						LineStyle minorStyle = new LineStyle(null);
						minorStyle.m_enumAntiAliasing = LineAntialias.None;
						minorStyle.m_color = axis.m_minorTickStyle.m_color;
						minorStyle.m_enumPattern = LinePattern.Solid;
						minorStyle.m_iPatternScale = 1;
						minorStyle.m_fWidth = 1;
						// The tick segments go through UGC with horizontal bounds ZP and QM - BQ
						// before drawing, and are always solid and one pixel wide.
						PointFloat[] t = UGC(minorTicks, ZP, QM - BQ);
						OC ticks = ER.IB(t, true, minorStyle, true);
						ER.V(ticks);
					}
				}

				if (TS != null && TS.Length > 0 && axis.m_majorTickStyle != null)
				{
					if (axis.m_majorTickStyle.m_bVisible)
					{
						LineStyle majorStyle = new LineStyle(null);
						majorStyle.m_enumAntiAliasing = LineAntialias.None;
						majorStyle.m_color = axis.m_majorTickStyle.m_color;
						majorStyle.m_enumPattern = LinePattern.Solid;
						majorStyle.m_iPatternScale = 1;
						majorStyle.m_fWidth = 1;
						PointFloat[] t = UGC(TS, ZP, QM - BQ);
						OC ticks = ER.IB(t, true, majorStyle, true);
						ER.V(ticks);
					}
				}
			}
			// Draw titles
			if (drawTitles)
			{
				float strY = X;
				bool bXAxisTitleAutoPlacement = false;
				if (axisLayout != null)
					bXAxisTitleAutoPlacement = axisLayout.m_bXAxisTitleAutoplacement;

				int majortickLength = 0;
				if (axis.m_majorTickStyle != null)
					majortickLength = axis.m_majorTickStyle.m_iLineLength;

				if (axis.m_title != null && axis.m_title.m_bVisible)
				{
					int savedDistance = axis.m_title.m_iDistanceFromAxis;
					int xAxisTitleDistance;
					if (bXAxisTitleAutoPlacement)
					{
						// Auto placement distance is max(thickness, major tick length) plus the
						// label gap plus axis.UI, plus axis.HF when labels show. Thickness 2, tick
						// 8, gap 3, UI 14 and HF 12 give 37. Top then adds 37 - WT to strY, and
						// Bottom subtracts 37.
						xAxisTitleDistance = Math.Max((int)axis.m_dAxisThickness, majortickLength) + axis.m_iLabelTickGap + (int)axis.UI;
						if (axis.m_bLabelsVisible)
							xAxisTitleDistance += (int)axis.HF;

						if (axis.m_title.m_enumVertAlign == XAxisTitleAlignmentVertical.Top)
							strY += xAxisTitleDistance - axis.m_title.WT;
						else if (axis.m_title.m_enumVertAlign == XAxisTitleAlignmentVertical.Bottom)
							strY -= xAxisTitleDistance;

						// The distance is zeroed only for the CreateAxisXTitleLabel call, so strY
						// alone sets the position; the saved value is put back right after.
						axis.m_title.m_iDistanceFromAxis = 0;
					}

					GH titleLabel = CreateAxisXTitleLabel(axis, axis.m_title, strY, ref titleLabels);
					axis.m_title.m_iDistanceFromAxis = savedDistance;

					// The title is measured at 90% font size. XT holds that measurement only while
					// the fill and border rectangle, centred on KCC's position, is drawn by XLC;
					// the old XT is then restored.
					Font strFont = new Font(axis.m_title.m_font.FontFamily, axis.m_title.m_font.Size * 0.9f, axis.m_title.m_font.Style);

					titleLabel.J = (RectangleF)ER.WB(axis.m_title.m_strTitleText, strFont);
					PointFloat strPos = KCC(titleLabel, new ZE(ER.WB));
					RectangleF oldXT = axis.m_title.XT;

					axis.m_title.XT = (RectangleF)ER.WB(axis.m_title.m_strTitleText, strFont);
					RectangleF r = new RectangleF(strPos.X - axis.m_title.XT.Width / 2, strPos.Y - axis.m_title.XT.Height / 2, axis.m_title.XT.Width, axis.m_title.XT.Height);
					XLC(r, new PointFloat(0.5f, 0.5f),
						axis.m_title.m_fill, false, RectangleF.Empty, axis.m_title.m_dAngle,
						axis.m_title.m_border.m_style, axis.m_title.m_border.m_fWidth, axis.m_title.m_border.m_color1, axis.m_title.m_border.m_color2);
					axis.m_title.XT = oldXT;
				}
				if (axis.m_units != null && axis.m_units.m_bVisible)
				{
					strY = X;
					int savedDist = axis.m_units.m_iDistanceFromAxis;

					int xAxisTitleDistance;
					if (bXAxisTitleAutoPlacement)
					{
						// The units label mirrors the title logic, using axis.VI, and its Top case
						// adds the distance without subtracting a text height.
						xAxisTitleDistance = Math.Max((int)axis.m_dAxisThickness, majortickLength) + axis.m_iLabelTickGap + (int)axis.VI;
						if (axis.m_bLabelsVisible)
							xAxisTitleDistance += (int)axis.HF;

						if (axis.m_units.m_enumVertAlign == XAxisTitleAlignmentVertical.Top)
							strY += xAxisTitleDistance;
						else if (axis.m_units.m_enumVertAlign == XAxisTitleAlignmentVertical.Bottom)
							strY -= xAxisTitleDistance;

						axis.m_units.m_iDistanceFromAxis = 0;
					}
					GH u = CreateAxisXTitleLabel(axis, axis.m_units, strY, ref titleLabels);
					axis.m_units.m_iDistanceFromAxis = savedDist;

					Font strFont = new Font(axis.m_units.m_font.FontFamily, axis.m_units.m_font.Size * 0.9f, axis.m_units.m_font.Style);
					u.J = (RectangleF)ER.WB(axis.m_units.m_strTitleText, strFont);
					PointFloat strPos = KCC(u, new ZE(ER.WB));

					RectangleF oldXT = axis.m_units.XT;


					axis.m_units.XT = (RectangleF)ER.WB(axis.m_units.m_strTitleText, strFont);
					RectangleF r = new RectangleF(strPos.X - axis.m_units.XT.Width / 2, strPos.Y - axis.m_units.XT.Height / 2, axis.m_units.XT.Width, axis.m_units.XT.Height);
					XLC(r, new PointFloat(0.5f, 0.5f), axis.m_units.m_fill, false, RectangleF.Empty, axis.m_units.m_dAngle,
						axis.m_units.m_border.m_style, axis.m_units.m_border.m_fWidth, axis.m_units.m_border.m_color1, axis.m_units.m_border.m_color2);
					axis.m_units.XT = oldXT;
				}
			}
		}

		/// <summary>
		/// Bottom places the label distance pixels below y with Far, Center puts it at y, and Top
		/// places it above y with Near. These choices live in horiz, which is passed to GH in the
		/// vertical position. Left, Center and Right anchor to the plot margins; any other value
		/// maps m_dAlignToValue through ValueToCoord. Returns the label after adding it, so callers
		/// can measure it.
		/// </summary>
		GH CreateAxisXTitleLabel(AxisX axis, AxisXTitle title, float y, ref List<GH> labels)
		{
			// Label position
			float strY;
			int strX;
			Alignment horiz;
			if (title.m_enumVertAlign == XAxisTitleAlignmentVertical.Bottom)
			{
				strY = y + title.m_iDistanceFromAxis;
				horiz = Alignment.Far;
			}
			else if (title.m_enumVertAlign == XAxisTitleAlignmentVertical.Center)
			{
				strY = y;
				horiz = Alignment.Center;
			}
			else
			{
				strY = y - title.m_iDistanceFromAxis;
				horiz = Alignment.Near;
			}

			Alignment vert;
			if (title.m_enumHorizAlign == XAxisTitleAlignmentHorizontal.Left)
			{
				strX = m_viewXY.m_iMarginLeft;
				vert = Alignment.Far;
			}
			else if (title.m_enumHorizAlign == XAxisTitleAlignmentHorizontal.Center)
			{
				// Midpoint between the margins: left margin 60, QM 800 and right margin 30 give
				// (60 + 770) / 2 = 415.
				strX = (m_viewXY.m_iMarginLeft + QM - m_viewXY.m_iMarginRight) / 2;
				vert = Alignment.Center;
			}
			else if (title.m_enumHorizAlign == XAxisTitleAlignmentHorizontal.Right)
			{
				strX = QM - m_viewXY.m_iMarginRight;
				vert = Alignment.Near;
			}
			else // PointBased
			{
				strX = (int)axis.ValueToCoord(title.m_dAlignToValue);
				vert = Alignment.Center;
			}
			PointFloat pos = new PointFloat(strX, (int)(strY + 0.5f));

			// When title.BB is set, ULC supplies the position and may change both alignments
			// through ref.
			if (title.BB)
				pos = ULC(title, ref horiz, ref vert);

			GH label = new GH(title, title, title.m_strTitleText, pos,
				title.m_font, title.m_color, vert, horiz, title.m_dAngle, ref title.XT);

			// Highlight styling applies only when this title is the current item in m_viewXY.YKB
			// and highlighting is not None.
			if (object.ReferenceEquals(title, m_viewXY.YKB.Item)
				&& title.m_mouseHighlight != MouseHighlight.None)
				label.F = NGC(title);

			label.J = (RectangleF)ER.WB(title.m_strTitleText, title.m_font);
			// Shadow labels go in before the label itself, so they come earlier in the list.
			labels.AddRange(title.m_shadow.JYC(label));
			labels.Add(label);
			return label;
		}

		/// <summary>
		/// ER.NB gets clipRect at entry. The EC.H layer clears m_viewXY.KOB and draws only series
		/// marked behind; every other layer draws only series not marked behind. A series takes
		/// part only if CB is this axis and DB is set.
		/// </summary>
		void RenderPolygonSeries(AxisX axis, EC layer, double minimum, double maximum, Rectangle clipRect)
		{
			ER.NB(clipRect);
			if (layer == global::A.EC.H)
				m_viewXY.KOB.Clear();

			int sCount = m_viewXY.m_listPolygonSeries.Count;
			Rectangle originalClip = new Rectangle(clipRect.Location, clipRect.Size);

			YAxesLayout yAxisLayout = YAxesLayout.Layered;
			if (m_viewXY.m_axisLayout != null)
				yAxisLayout = m_viewXY.m_axisLayout.m_YAxesLayout;

			for (int idx = 0; idx < sCount; idx++)
			{
				PolygonSeries ser = m_viewXY.m_listPolygonSeries[idx];

				if (global::A.EC.H == layer)
				{
					if (!ser.m_bBehind)
						continue;
				}
				else
					if (ser.m_bBehind)
					continue;

				if (object.ReferenceEquals(ser.CB, axis) && ser.DB != null)
				{
					if (!ser.m_bVisible)
					{
						// A hidden series passes its title to m_autoLabelLocator.AGD and is
						// skipped.
						m_viewXY.m_autoLabelLocator.AGD(ser.m_title);
						continue;
					}
					AxisY serYAxis = ser.DB;

					// Each series starts from the original clip, since the previous one may have
					// narrowed clipRect.
					clipRect = originalClip;
					float cellTop;
					float cellHeight;
					serYAxis.GetGraphSegmentTopAndHeight(out cellTop, out cellHeight);
					// Segment clipping applies only for stacked or segmented Y layouts, and it is
					// intersected with the original clip so it never extends past it.
					if (ser.m_bLimitYToStackSegment)
						if (yAxisLayout == YAxesLayout.Stacked || yAxisLayout == YAxesLayout.Segmented)
						{
							clipRect = new Rectangle(originalClip.Left, (int)cellTop, originalClip.Width, (int)cellHeight);
							clipRect.Intersect(originalClip);
						}

					ER.NB(clipRect);
					// CRB gets the cell geometry and the axis's full range, not the minimum and
					// maximum arguments. With clip areas, a full control-sized rectangle and the
					// mask are handed to ER before fill and border, and ER.BB is called again
					// afterwards.
					if (ser.AIB)
					{
						ser.CRB(cellTop, cellHeight, axis.m_dMinimum, axis.m_dMaximum, 0, m_viewXY.ZOB);
						if (ser.HCB != null)
						{
							OC clip = CreateClipAreaMask(ser, axis.m_dMinimum, axis.m_dMaximum, cellTop, cellHeight);
							OC c = ER.KB(new RectangleF(0, 0, this.QM, PM), 0, Color.White, Color.White, 0);
							ER.BB();
							ER.AB(c);
							ER.CB();
							ER.DB(clip);
						}

						RLC(ser.CIB, ser.m_fill);

						if (ser.m_bBorderVisible)
							ER.V(ER.IB(ser.CIB, false, ser.m_lineStyle, true));
						if (ser.HCB != null)
							ER.BB();
					}

					if (ser.AIB && ser.m_title.m_bVisible)
					{
						// Calculate Position for title...
						bool autoplacement = ser.m_title.m_bAutoPlacement && m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement;
						PolygonSeriesTitle title = ser.m_title;

						Alignment vert = Alignment.Center;
						Alignment horiz = Alignment.Center;
						PointFloat p = new PointFloat(0, 0);

						float strX = 0;
						float strY = 0;
						bool borderOuter = title.m_border.m_style == BorderType.Outer;
						float borderWidth = title.m_border.m_fWidth;
						// The anchor comes from the YHB bounds, or from BIB for CenterOfGravity.
						// An outer border moves the Left, Right, Top and Bottom anchors inward by
						// the border width, and the offset is added last.
						if (ser.m_title.m_enumHorizAlign == PolygonTitleAlignmentHorizontal.Left)
						{
							strX = ser.YHB.Left;
							if (borderOuter)
								strX += borderWidth;
						}
						else if (ser.m_title.m_enumHorizAlign == PolygonTitleAlignmentHorizontal.Right)
						{
							strX = ser.YHB.Left + ser.YHB.Width;
							if (borderOuter)
								strX -= borderWidth;
						}
						else if (ser.m_title.m_enumHorizAlign == PolygonTitleAlignmentHorizontal.Center)
						{
							strX = ser.YHB.Left + ser.YHB.Width / 2;
							horiz = Alignment.Center;
						}
						else if (ser.m_title.m_enumHorizAlign == PolygonTitleAlignmentHorizontal.CenterOfGravity)
						{
							strX = ser.BIB.X;
							horiz = Alignment.Center;
						}

						if (ser.m_title.m_enumVertAlign == PolygonTitleAlignmentVertical.Top)
						{
							strY = ser.YHB.Top;
							if (borderOuter)
								strY += borderWidth;
						}
						else if (ser.m_title.m_enumVertAlign == PolygonTitleAlignmentVertical.Bottom)
						{
							strY = ser.YHB.Top + ser.YHB.Height;
							if (borderOuter)
								strY -= borderWidth;
						}
						else if (ser.m_title.m_enumVertAlign == PolygonTitleAlignmentVertical.Center)
						{
							strY = ser.YHB.Top + ser.YHB.Height / 2;
							vert = Alignment.Center;
						}
						else if (ser.m_title.m_enumVertAlign == PolygonTitleAlignmentVertical.CenterOfGravity)
						{
							strY = ser.BIB.Y;
							vert = Alignment.Center;
						}
						strX += title.m_offset.m_iX;
						strY += title.m_offset.m_iY;
						p = new PointFloat(strX, strY);

						// In case auto placement is set:
						Font font = title.m_font;
						// XT is measured with the full font if empty, which is before ULC sees it.
						// It is then remeasured at 90% size for the label.
						if (title.XT == Rectangle.Empty)
							title.XT = (RectangleF)ER.WB(title.m_strTitleText, font);
						if (title.BB)
							p = ULC(title, ref vert, ref horiz);

						Font smallerFont = new Font(font.FontFamily, font.Size * 0.9f, font.Style);
						title.MJB = smallerFont;
						title.XT = (RectangleF)ER.WB(title.m_strTitleText, smallerFont);
						GH label = new GH(ser, title, title.m_strTitleText, p, smallerFont, title.m_color, horiz, vert, title.m_dAngle, ref title.XT);
						label.J = (RectangleF)ER.WB(title.m_strTitleText, smallerFont);
						PointFloat pos = KCC(label, new ZE(ER.WB));
						RectangleF r = new RectangleF(pos.X - title.XT.Width / 2, pos.Y - title.XT.Height / 2, title.XT.Width, title.XT.Height);

						// m_rectDraw keeps the truncated integer rectangle centred on the position
						// KCC returns.
						title.m_rectDraw = new Rectangle((int)r.Left, (int)r.Top, (int)r.Width, (int)r.Height);

						// Check if title should be auto generated
						if (autoplacement && !title.BB)
						{
							// Add label to autogenerated label list
							m_viewXY.m_autoLabelLocator.UED(new SH(label));
						}
						else
						{
							// Add label to permanent list
							m_viewXY.KOB.Add(label);
						}
					}
					else
						m_viewXY.m_autoLabelLocator.AGD(ser.m_title);
				}
			}
		}

		/// <summary>
		/// Creates the mask shape of the series clip areas.
		/// </summary>
		OC CreateClipAreaMask(SeriesBaseXY series, double xMin, double xMax, float cellTop, float cellHeight)
		{
			// Returns null when the series has no clip areas, no X or Y axis, or an empty array.
			// X-direction areas outside [xMin, xMax] and Y-direction areas outside the Y axis
			// range are dropped, and other directions are ignored. Each remaining area becomes two
			// opposite corner points.
			ClipArea[] tmpClipAreas = series.HCB;
			if (tmpClipAreas == null || series.CB == null || series.DB == null)
				return null;

			int clipAreaCount = tmpClipAreas.Length;
			if (clipAreaCount == 0)
				return null;

			double minY = series.DB.m_dMinimum;
			double maxY = series.DB.m_dMaximum;

			OC mask = new OC(OC.NC.H);
			double[] fromLeft = new double[clipAreaCount * 2];
			double[] fromRight = new double[clipAreaCount * 2];
			int fromLeftCount = 0;
			int fromRightCount = 0;

			double Begin;
			double End;

			// The bounds extend YOB by one pixel on each side.
			float top = m_viewXY.YOB.Top - 1;
			float bottom = m_viewXY.YOB.Bottom + 1;
			float left = m_viewXY.YOB.Left - 1;
			float right = m_viewXY.YOB.Right + 1;
			ClipDirection eClip;
			for (int i = 0; i < clipAreaCount; i++)
			{
				Begin = tmpClipAreas[i].Begin;
				End = tmpClipAreas[i].End;
				eClip = tmpClipAreas[i].ClipDirection;

				if (eClip == ClipDirection.X)
				{
					if (Begin < xMin && End < xMin)
						continue;
					if (Begin > xMax && End > xMax)
						continue;

					fromLeft[fromLeftCount++] = Begin;
					fromLeft[fromLeftCount++] = End;
					continue;
				}
				if (eClip == ClipDirection.Y)
				{
					if (Begin < minY && End < minY)
						continue;
					if (Begin > maxY && End > maxY)
						continue;

					fromRight[fromRightCount++] = Begin;
					fromRight[fromRightCount++] = End;
					continue;
				}
			}

			float[] x1 = null;
			float[] y2 = null;
			// Both counts are even, so this is their sum: two X areas and one Y area give 6
			// points.
			int amountOfPoints = ((fromLeftCount + fromRightCount) / 2) * 2;
			PointF[] points = new PointF[amountOfPoints];
			int k = 0;
			if (fromLeftCount > 0)
			{
				// Trims the arrays so UWB converts only the collected values.
				if (fromLeftCount != clipAreaCount * 2)
					Array.Resize(ref fromLeft, fromLeftCount);
				x1 = series.CB.UWB(fromLeft, xMin, xMax);
				float minX;
				float maxX;
				for (int i = 0; i < fromLeftCount; i += 2)
				{
					// Orders each pair so the smaller coordinate comes first, whether Begin
					// exceeds End or the axis is reversed: coordinates 300 and 180 give minX 180.
					if (x1[i] < x1[i + 1])
					{
						minX = x1[i];
						maxX = x1[i + 1];
					}
					else
					{
						minX = x1[i + 1];
						maxX = x1[i];
					}

					points[k].X = minX;
					points[k++].Y = top;
					points[k].X = maxX;
					points[k++].Y = bottom;
				}
			}

			if (fromRightCount > 0)
			{
				if (fromRightCount != clipAreaCount * 2)
					Array.Resize(ref fromRight, fromRightCount);
				// Y values are converted against the series' segment from cellTop and cellHeight,
				// not the whole graph.
				y2 = series.DB.UWB(fromRight, cellTop, cellHeight);
				float minYCoord;
				float maxYCoord;
				for (int i = 0; i < fromRightCount; i += 2)
				{
					if (y2[i] < y2[i + 1])
					{
						minYCoord = y2[i];
						maxYCoord = y2[i + 1];
					}
					else
					{
						minYCoord = y2[i + 1];
						maxYCoord = y2[i];
					}

					points[k].X = left;
					points[k++].Y = minYCoord;
					points[k].X = right;
					points[k++].Y = maxYCoord;
				}
			}

			// The mask is the collected corner pairs with a white brush.
			mask.A = new List<PointF>(points);
			mask.G = new SolidBrush(Color.White);
			return mask;
		}
	}
	#endregion LightningChartUltimate
}
