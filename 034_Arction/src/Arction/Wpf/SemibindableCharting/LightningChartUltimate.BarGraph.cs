/*
 * Renders the bar series of one X axis, one pass per Y axis of the view. Each pass gathers the
 * visible series bound to axisX and that Y axis. It passes them through VBD, UBD and TBD, which
 * fill the per-series rectangle lists in KOB. It then draws the shadows, then the bars with any
 * mouse-over highlight colouring, then the value labels. Labels in non-grouped stacking with a
 * left or right alignment are queued and flushed after every series of that axis is drawn. QAB
 * state and each series' m_labelStyle.XDB are changed temporarily and handed back after use.
 */
using System;
using System.Collections.Generic;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.SemibindableCharting {

	#region public class LightningChartUltimate

	//######################################################################
	/// <summary>
	///		Chart control.
	/// </summary>
	public sealed partial class LightningChartUltimate {

		// Drawing:

		#region BarGraphDraw

		private void CMD(Arction.Wpf.SemibindableCharting.Axes.AxisX axisX, System.Drawing.Rectangle graphArea, A.FI areaInfo = null) {
			// The layout stays Layered when the view has no axis layout object. The value only
			// decides whether clipping narrows to the axis segment: Stacked for shadows, Stacked
			// or Segmented for bars and labels.
			var layout = YAxesLayout.Layered;
			if (this.m_viewXY.m_axisLayout != null) {
				layout = this.m_viewXY.m_axisLayout.m_YAxesLayout;
			}

			// Clear whole area, even though everything might not get visualized.
			this.QAB.VB(new System.Drawing.RectangleF(0, 0, this.KS, this.JS), 0, System.Drawing.Color.White, System.Drawing.Color.White, 0);

			// A null Y-axis list counts as zero, so nothing but the initial clear is drawn.
			int iYAxCount = (this.m_viewXY.m_listYAxes != null ? this.m_viewXY.m_listYAxes.Count : 0);
			for (int iY = 0; iY < iYAxCount; iY++) {
				// Each Y axis is fully handled before the next: gather series, lay out rectangles,
				// draw shadows, bars and labels, then flush the deferred labels.
				var AxY = this.m_viewXY.m_listYAxes[iY];

				#region Gather series matrix and find max for same y-axis

				// Find maximum count of bars in series.
				List<Arction.Wpf.SemibindableCharting.SeriesXY.BarSeries> listBarSeries = new List<Arction.Wpf.SemibindableCharting.SeriesXY.BarSeries>();
				// Every gathered series has NB equal to AxY, so the per-series re-reads later in
				// the loop yield this same segment.
				float fSegTop, fSegHeight;
				AxY.GetGraphSegmentTopAndHeight(out fSegTop, out fSegHeight);
				// Find the max amount of bars in one series.
				int iBarCountMax = 0;
				// The screen coordinate of value 0 on axisX, handed to TBD unchanged.
				float fZeroCoordY = axisX.ValueToCoord(0, true);
				// Passed by ref to HWD for each candidate series and shared across iterations, so
				// a later series sees whatever value the previous HWD call left.
				bool bYInverted = false;
				int iBarSeriesCount, iBarSeriesIndex, iCount;
				Arction.Wpf.SemibindableCharting.SeriesXY.BarSeries BarS;
				// A null series list gives a count of zero and the loop body never runs.
				for (iBarSeriesCount = (this.m_viewXY.m_listBarSeries != null ? this.m_viewXY.m_listBarSeries.Count : 0), iBarSeriesIndex = 0; iBarSeriesIndex < iBarSeriesCount; iBarSeriesIndex++) {
					BarS = this.m_viewXY.m_listBarSeries[iBarSeriesIndex];
					if (BarS.m_bVisible) {

						// Make sure the series has its transform cache.
						if (BarS.F == null || BarS.H == null) {
							// XDC runs before the axis checks below whenever F or H is missing.
							BarS.XDC(this.m_viewXY);
						}

						// These are some fatal errors that will require repairing in development.
						if (!this.m_viewXY.ZRE(BarS)) {
							// ZRE is checked before the X-axis filter, so a failing series throws
							// even when it belongs to another X axis; ASE is checked only for
							// series on axisX.
							throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, A.FN.C(38119), false);
						}
						// Series of other X axes are skipped here, before the ASE check and before
						// their KOB lists are touched.
						if (BarS.MB != axisX) {
							continue;
						}
						if (!this.m_viewXY.ASE(BarS)) {
							throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, A.FN.C(38242), false);
						}

						// Only series whose NB is the Y axis of this pass go on; others wait for
						// their own pass.
						if (BarS.NB != AxY) {
							continue;
						}

						// A series is left out when HWD leaves bYInverted true.
						BarS.HWD(ref bYInverted);
						if (bYInverted) {
							continue;
						}

						// Old rectangles are dropped before VBD, UBD and TBD run; the drawing
						// loops below read KOB.C back.
						BarS.KOB.C.Clear();

						listBarSeries.Add(BarS);
						// iBarCountMax is the longest m_aValues among gathered series, e.g. series
						// with 3 and 5 values give 5; VBD receives it.
						iCount = BarS.m_aValues.Length;
						if (iCount > iBarCountMax) {
							iBarCountMax = iCount;
						}
					}
				}

				// VBD fills listStackRectX through the ref parameter and returns the count used by
				// UBD and TBD.
				List<A.OH> listStackRectX = new List<A.OH>();
				int iStackedSeries = VBD(listBarSeries, iBarCountMax, ref listStackRectX);

				// AxY.QL holds the same list instance, not a copy, so entries added later are
				// visible through it.
				AxY.QL = listStackRectX;
				// Bottom pixel row of the plot: e.g. JS 400 with a bottom margin of 30 gives 370.
				int			iBottomOfSegment = JS - this.m_viewXY.m_iMarginBottom;
				int			iStackTotalHeightEffectiveMax = UBD(AxY, iStackedSeries, listStackRectX, iBottomOfSegment);

				// TBD receives the per-axis results of VBD and UBD together with the zero
				// coordinate and areaInfo.
				TBD(axisX, AxY, iStackedSeries, fZeroCoordY, listStackRectX, iStackTotalHeightEffectiveMax, areaInfo);

				// Hit-test information for X-axis here.
				axisX.SK = null;
				axisX.TK = null;
				// SK and TK are reset on every Y-axis pass. After the loop they hold the first and
				// last entries of the last axis processed, or null if its list was empty.
				if (listStackRectX.Count > 0) {
					axisX.SK = (listStackRectX[0]);
					axisX.TK = (listStackRectX[listStackRectX.Count - 1]);
				}

				#endregion

				#region Visualize each series

				// Float copies of the graph bounds for the shadow visibility test and the label
				// cull below.
				float		fAreaLeft = graphArea.Left, fAreaRight = graphArea.Right,
							fAreaTop = graphArea.Top, fAreaBottom = graphArea.Bottom;
				int			iCurBarSeriesCount = listBarSeries.Count;
				for (int iCurBSI = 0; iCurBSI < iCurBarSeriesCount; iCurBSI++) {
					var curBarS = listBarSeries[iCurBSI];
					// The bar count comes from the laid-out rectangles in KOB.C, not from
					// m_aValues.
					int iBarCount = curBarS.KOB.C.Count;

					// Required for PMD.
					curBarS.NB.GetGraphSegmentTopAndHeight(out fSegTop, out fSegHeight);

					// If xy orientation is set, transform must be installed.
					A.UC transfMMD = null;
					// A non-null BLB means every draw of this series goes through the PMD
					// transform, built from the X-axis range and the segment.
					bool bXYOri = curBarS.BLB != null;
					if (bXYOri) {
						// Transform is based on segment.
						transfMMD = PMD(curBarS, axisX.m_dMinimum, axisX.m_dMaximum, fSegTop, fSegHeight);
					}

					#region Shadow

					// Shadows of all series are drawn before any bar, so no shadow covers a bar of
					// this axis.
					if (curBarS.m_shadow.m_bVisible) {
						// Save previous clipping.
						var cm = QAB.XB();

						QAB.YB(graphArea);

						// One shadow rectangle per bar, each a copy of the bar moved by the shadow
						// offset.
						System.Drawing.RectangleF[] tr2s = new System.Drawing.RectangleF[iBarCount];
						for (int iBar2 = 0; iBar2 < iBarCount; iBar2++) {
							var tr2 = curBarS.KOB.C[iBar2];
							// The test spans the bar and its shifted copy together. With fAreaLeft
							// 50, a bar Right of 48 and offset X 4, the maximum is 52, so the
							// shadow is kept.
							bool bHidden = Math.Max(tr2.Right + curBarS.m_shadow.m_offset.m_iX, tr2.Right) < fAreaLeft || fAreaRight < Math.Min(tr2.Left, tr2.Left + curBarS.m_shadow.m_offset.m_iX) || Math.Max(tr2.Bottom, tr2.Bottom + curBarS.m_shadow.m_offset.m_iY) < fAreaTop || fAreaBottom < Math.Min(tr2.Top, tr2.Top + curBarS.m_shadow.m_offset.m_iY);
							// Hidden entries keep only Width 0, which the title loop's Width < 1
							// rule and the rendering treat as unrendered.
							if (!bHidden) {
								tr2s[iBar2].X = tr2.X + curBarS.m_shadow.m_offset.m_iX;
								tr2s[iBar2].Y = tr2.Y + curBarS.m_shadow.m_offset.m_iY;
								tr2s[iBar2].Width = tr2.Width;
								tr2s[iBar2].Height = tr2.Height;
							} else {
								// unrendered
								tr2s[iBar2].Width = 0;
							}
						}

						// Shadow colour fills every colour slot, with Direction.None; the result
						// goes to QAB.HB after clip and transform are applied.
						var brushObj = QAB.DC ( tr2s, curBarS.m_shadow.m_color, curBarS.m_shadow.m_color,
							Direction.None, 0, curBarS.m_shadow.m_color);

						// Clip.
						if (curBarS.m_bLimitYToStackSegment && layout == Arction.Wpf.SemibindableCharting.YAxesLayout.Stacked) {
							System.Drawing.RectangleF rectSCorrected = new System.Drawing.RectangleF((float)graphArea.Left, fSegTop, (float)graphArea.Width, fSegHeight);
							rectSCorrected.Intersect(graphArea); // Never gets outside of original area.
							QAB.YB(rectSCorrected);
						} else {
							QAB.YB(graphArea);
						}

						// MB then LB run only for series with a BLB transform.
						if (transfMMD != null)
						{
							QAB.MB(transfMMD);
							QAB.LB();
						}
						QAB.HB(brushObj, true);

						// Restore previous clipping.
						QAB.YB(cm);
					} else {
						// Preserve memory.
						curBarS.JOB = null;
					}

					#endregion
				}

				#endregion

				#region Foreground

				// Five parallel lists, one entry per deferred label, read together by index in the
				// flush loop. The batch list is added at the commit step under the same
				// conditions, so the indexes stay aligned.
				var sgswctdcBatchListSet = new List<List<Arction.RenderingDefinitions.BatchTextDrawItem>>();
				var sgswctdcSeriesList = new List<Arction.Wpf.SemibindableCharting.SeriesXY.BarSeries>();
				var sgswctdcBoundRectListVH = new List<System.Drawing.RectangleF>();
				var sgswctdcBoundRectListMeasured = new List<System.Drawing.RectangleF>();
				var sgswctdcIsCustomBoundRectF = new List<bool>();

				for (int iCurBSI = 0; iCurBSI < iCurBarSeriesCount; iCurBSI++) {
					var curBarS = listBarSeries[iCurBSI];

					// Required for PMD below.
					float fSeriesSegTop;
					// fSeriesSegTop feeds PMD; fSegTop keeps its earlier value for the clipping
					// rectangles below.
					curBarS.NB.GetGraphSegmentTopAndHeight(out fSeriesSegTop, out fSegHeight);

					#region MMD

					// If xy orientation is set, transform must be installed.
					A.UC transfMMD = null;
					bool bXYOri = curBarS.BLB != null;
					if (bXYOri) {
						// Transform is based on segment.
						transfMMD = PMD(curBarS, axisX.m_dMinimum, axisX.m_dMaximum, fSeriesSegTop, fSegHeight);
					}

					// The value saved here is handed back to QAB.YB at the end of this series'
					// iteration, after its bars and labels.
					var rctdcSavedRenderMatrix = QAB.XB();

					#endregion

					#region Prepare highlight coloring.

					// HB records whether this draw used highlight colours.
					bool bHighlight = curBarS.IsHighlighted();
					if (bHighlight) {
						Arction.Wpf.SemibindableCharting.ExtensionsClass.CalculateGradient(curBarS.m_colorBorder, System.Drawing.Color.Black, 50.0);
					}
					curBarS.HB = bHighlight;

					#endregion

					#region Visualize: Regular

					// With no rectangles the colour and bar steps are skipped, and the title loop
					// below runs zero times.
					int iBarCount = curBarS.KOB.C.Count;
					if (0 < iBarCount) { // Optimization.

						// Each data item (bar) has their own color, initialize when required.
						while (curBarS.KOB.H.Count < iBarCount) {
							// H is grown to the rectangle count, each new entry built by Fill.CTC
							// from the series fill.
							curBarS.KOB.H.Add ( Arction.Wpf.SemibindableCharting.Fill.CTC(curBarS.m_fill, true));
						}
						// When H has more entries than C, RXD receives the start index C.Count and
						// the surplus count.
						if (curBarS.KOB.H.Count > curBarS.KOB.C.Count) {
							for (int i = curBarS.KOB.C.Count; i < curBarS.KOB.H.Count; i++) {
								curBarS.RXD ( curBarS.KOB.C.Count, curBarS.KOB.H.Count - curBarS.KOB.C.Count);
							}
						}

						// The amount of color objects in bar series.
						int			iBarCountStored = curBarS.KOB.H.Count;

						// Bar series attributes.
						System.Drawing.Color colBSEta = curBarS.m_fill.m_color;
						// The series fill colours are kept so the per-bar fills can be set back
						// after EMD draws.
						System.Drawing.Color colBSEtaGeneratedClr1 = curBarS.m_fill.m_colorGradient;
						System.Drawing.Color colBSBitmapFillTintColor = curBarS.m_fill.m_bitmapFill.m_imageTintColor;
						Arction.Wpf.SemibindableCharting.GradientFill m_enumGradientFillType = curBarS.m_fill.m_enumGradientFillType;

						// Apply mouse over highlight.
						if (bHighlight) {
							// Blink increments IS on each highlighted draw and mixes with UR;
							// Simple mixes with DefaultColors.K. Both use weight 50 on every
							// stored per-bar fill.
							if (curBarS.m_mouseHighlight == Arction.Wpf.SemibindableCharting.MouseOverHighlight.Blink) {
								this.IS++;

								for (int iDataI = 0; iDataI < iBarCountStored; iDataI++) {
									curBarS.KOB.H[iDataI].m_color = Arction.Wpf.SemibindableCharting.ExtensionsClass.CalculateGradient(colBSEta, this.UR, 50);
									curBarS.KOB.H[iDataI].m_colorGradient = Arction.Wpf.SemibindableCharting.ExtensionsClass.CalculateGradient(colBSEtaGeneratedClr1, this.UR, 50);
									curBarS.KOB.H[iDataI].m_bitmapFill.m_imageTintColor = Arction.Wpf.SemibindableCharting.ExtensionsClass.CalculateGradient(colBSBitmapFillTintColor, this.UR, 50);
									curBarS.KOB.H[iDataI].m_enumGradientFillType = m_enumGradientFillType;
								}
							} else if (curBarS.m_mouseHighlight == Arction.Wpf.SemibindableCharting.MouseOverHighlight.Simple) {
								for (int iDataI = 0; iDataI < iBarCountStored; iDataI++) {
									curBarS.KOB.H[iDataI].m_color = Arction.Wpf.SemibindableCharting.ExtensionsClass.CalculateGradient(colBSEta, Arction.Wpf.SemibindableCharting.DefaultColors.K, 50);
									curBarS.KOB.H[iDataI].m_colorGradient = Arction.Wpf.SemibindableCharting.ExtensionsClass.CalculateGradient(colBSEtaGeneratedClr1, Arction.Wpf.SemibindableCharting.DefaultColors.K, 50);
									curBarS.KOB.H[iDataI].m_bitmapFill.m_imageTintColor = Arction.Wpf.SemibindableCharting.ExtensionsClass.CalculateGradient(colBSBitmapFillTintColor, Arction.Wpf.SemibindableCharting.DefaultColors.K, 50);
									curBarS.KOB.H[iDataI].m_enumGradientFillType = m_enumGradientFillType;
								}
							}
						}

						QAB.YB(graphArea);

						// With m_bLimitYToStackSegment in Stacked or Segmented layout, the clip is
						// the segment band across the graph width, cut to graphArea.
						if (curBarS.m_bLimitYToStackSegment && (layout == Arction.Wpf.SemibindableCharting.YAxesLayout.Stacked || layout == Arction.Wpf.SemibindableCharting.YAxesLayout.Segmented)) {
							System.Drawing.RectangleF rectSCorrected = new System.Drawing.RectangleF((float)graphArea.Left, fSegTop, (float)graphArea.Width, fSegHeight);
							rectSCorrected.Intersect(graphArea); // Never gets outside of original area.
							QAB.YB(rectSCorrected);
						} else {
							QAB.YB(graphArea);
						}

						// The transform is installed after the clip is chosen, matching the order
						// used for shadows.
						if (transfMMD != null)
						{
							QAB.MB(transfMMD);
							QAB.LB();
						}

						// EMD receives rectangles and fills pairwise by index, with the series
						// border width and colour.
						EMD ( curBarS.KOB.C, curBarS.KOB.H, 0, curBarS.m_fBorderWidth, curBarS.m_colorBorder, false);
						// After a highlighted draw every per-bar fill holds the series colours and
						// tint saved above, whatever each held before; the gradient type is not
						// reverted.
						if (bHighlight) {
							curBarS.m_fill.m_color = colBSEta;
							curBarS.m_fill.m_colorGradient = colBSEtaGeneratedClr1;

							for (int iDataI = 0; iDataI < iBarCountStored; iDataI++) {
								curBarS.KOB.H[iDataI].m_color = colBSEta;
								curBarS.KOB.H[iDataI].m_colorGradient = colBSEtaGeneratedClr1;
								curBarS.KOB.H[iDataI].m_bitmapFill.m_imageTintColor = colBSBitmapFillTintColor;
							}
						}
					}

					#endregion

					// Titles
					for (int iCurBI = 0; iCurBI < iBarCount; iCurBI++) {
						// Titles walk the same rectangles as the bars, so a title exists only for
						// a laid-out bar.
						System.Drawing.RectangleF tr = curBarS.KOB.C[iCurBI];
						// Unrendered bar must not display title item.
						if (tr.Width < 1) {
							continue;
						}

						// Each individual rectangle in the graph (a single bar) corresponds to a value and thus has the title too.
						int iCorrespondingBarIndex = curBarS.KOB.I[iCurBI];
						if (iCorrespondingBarIndex < 0) {
							iCorrespondingBarIndex = iCurBI;
						}

						// No label when labels are hidden or the value's text is null or empty.
						if (!curBarS.m_labelStyle.m_bVisible || curBarS.m_aValues[iCorrespondingBarIndex].Text == null || curBarS.m_aValues[iCorrespondingBarIndex].Text.Length <= 0) {
							continue;
						}

						double dTMValue = curBarS.m_aValues[iCorrespondingBarIndex].Value;

						Alignment	enumTMHAlign = Alignment.Center,
									enumTMVAlign = Alignment.Center;

						// Determine the location where to paint the title.
						int iTitleX = 0; float fTitleY = 0.0f;
						bool bTitleIsSegmentTitle = false;
						// BarTop starts at the rounded top edge. Outside, it moves up by the
						// distance plus the Outer border width: Y 80.4, distance 5 and border 2
						// give 73. Inside, it moves down by the same amounts.
						if (curBarS.m_labelStyle.m_enumVertAlign == Arction.Wpf.SemibindableCharting.BarsTitleVerticalAlign.BarTop) {
							fTitleY = MathRoutines.RoundToInt(tr.Y);
							if (curBarS.m_labelStyle.m_bOutside) {
								enumTMVAlign = Alignment.Near;
								fTitleY = fTitleY - curBarS.m_labelStyle.m_iDistance;
								if (curBarS.m_labelStyle.m_border.m_style == Arction.Wpf.SemibindableCharting.BorderType.Outer) {
									fTitleY = fTitleY - curBarS.m_labelStyle.m_border.m_fWidth;
								}
							} else {
								enumTMVAlign = Alignment.Far;
								fTitleY = fTitleY + curBarS.m_labelStyle.m_iDistance;
								if (curBarS.m_labelStyle.m_border.m_style == Arction.Wpf.SemibindableCharting.BorderType.Outer) {
									fTitleY = fTitleY + curBarS.m_labelStyle.m_border.m_fWidth;
								}
							}

						} else if (curBarS.m_labelStyle.m_enumVertAlign == Arction.Wpf.SemibindableCharting.BarsTitleVerticalAlign.BarCenter) {
							// BarCenter uses the rounded vertical midpoint of the bar.
							fTitleY = MathRoutines.RoundToInt(tr.Y + tr.Height / 2.0f);
							enumTMVAlign = Alignment.Center;

						} else if (curBarS.m_labelStyle.m_enumVertAlign == Arction.Wpf.SemibindableCharting.BarsTitleVerticalAlign.BarBottom) {
							// BarBottom mirrors BarTop from the bottom edge: Y 80 and height 40
							// give 120, moved down when outside and up when inside.
							fTitleY = MathRoutines.RoundToInt(tr.Y + tr.Height);
							if (curBarS.m_labelStyle.m_bOutside) {
								enumTMVAlign = Alignment.Far;
								fTitleY = fTitleY + curBarS.m_labelStyle.m_iDistance;
								if (curBarS.m_labelStyle.m_border.m_style == Arction.Wpf.SemibindableCharting.BorderType.Outer) {
									fTitleY = fTitleY + curBarS.m_labelStyle.m_border.m_fWidth;
								}
							} else {
								enumTMVAlign = Alignment.Near;
								fTitleY = fTitleY - curBarS.m_labelStyle.m_iDistance;
								if (curBarS.m_labelStyle.m_border.m_style == Arction.Wpf.SemibindableCharting.BorderType.Outer) {
									fTitleY = fTitleY - curBarS.m_labelStyle.m_border.m_fWidth;
								}
							}

						} else if (curBarS.m_labelStyle.m_enumVertAlign == Arction.Wpf.SemibindableCharting.BarsTitleVerticalAlign.StackSegmentTop) {
							// Segment titles take Y from the axis segment rather than the bar and
							// get their own clip handling below.
							bTitleIsSegmentTitle = true;
							fTitleY = fSegTop;
							if (curBarS.m_labelStyle.m_bOutside) {
								enumTMVAlign = Alignment.Near;
								fTitleY -= curBarS.m_labelStyle.m_iDistance; // Exceeds upwards.
								if (curBarS.m_labelStyle.m_border.m_style == Arction.Wpf.SemibindableCharting.BorderType.Outer) {
									fTitleY -= curBarS.m_labelStyle.m_border.m_fWidth;
								}
							} else {
								enumTMVAlign = Alignment.Far;
								fTitleY = fTitleY + curBarS.m_labelStyle.m_iDistance;
								if (curBarS.m_labelStyle.m_border.m_style == Arction.Wpf.SemibindableCharting.BorderType.Outer) {
									fTitleY = fTitleY + curBarS.m_labelStyle.m_border.m_fWidth;
								}
							}

						} else if (curBarS.m_labelStyle.m_enumVertAlign == Arction.Wpf.SemibindableCharting.BarsTitleVerticalAlign.StackSegmentBottom) {
							bTitleIsSegmentTitle = true;
							// The segment's bottom edge is its top plus its height.
							fTitleY = fSegTop + fSegHeight;
							if (curBarS.m_labelStyle.m_bOutside) {
								enumTMVAlign = Alignment.Far;
								fTitleY += curBarS.m_labelStyle.m_iDistance; // Exceeds downwards.
								if (curBarS.m_labelStyle.m_border.m_style == Arction.Wpf.SemibindableCharting.BorderType.Outer) {
									fTitleY += curBarS.m_labelStyle.m_border.m_fWidth;
								}
							} else {
								enumTMVAlign = Alignment.Near;
								fTitleY -= curBarS.m_labelStyle.m_iDistance; // Exceeds upwards.
								if (curBarS.m_labelStyle.m_border.m_style == Arction.Wpf.SemibindableCharting.BorderType.Outer) {
									fTitleY -= curBarS.m_labelStyle.m_border.m_fWidth;
								}
							}
						}

						// Only non-grouped stacking with a BarLeft or BarRight alignment defers a
						// label.
						bool bDeferLabel = false;
						if (curBarS.m_labelStyle.m_enumHorizAlign == Arction.Wpf.SemibindableCharting.BarsTitleHorizontalAlign.BarCenter) {
							// BarCenter uses the rounded horizontal midpoint; the other alignments
							// pick the start or end edge below.
							iTitleX = MathRoutines.RoundToInt(tr.X + tr.Width / 2.0f);
							enumTMHAlign = Alignment.Center;
						}
						else {
							bool bAtBarStart = false;
							// In Grouped stacking the side depends on the value's sign and on
							// reversal of MB. For example, BarLeft, not reversed and value -3
							// gives false, so the label goes to the end edge.
							if (this.m_viewXY.m_barViewOptions.m_enumStacking == Arction.Wpf.SemibindableCharting.Views.ViewXY.BarStacking.Grouped) {
								bAtBarStart = curBarS.m_labelStyle.m_enumHorizAlign == Arction.Wpf.SemibindableCharting.BarsTitleHorizontalAlign.BarLeft && !curBarS.MB.m_bReversed && 0 <= dTMValue || curBarS.m_labelStyle.m_enumHorizAlign == Arction.Wpf.SemibindableCharting.BarsTitleHorizontalAlign.BarLeft && curBarS.MB.m_bReversed && dTMValue < 0 || curBarS.m_labelStyle.m_enumHorizAlign == Arction.Wpf.SemibindableCharting.BarsTitleHorizontalAlign.BarRight && curBarS.MB.m_bReversed && 0 <= dTMValue || curBarS.m_labelStyle.m_enumHorizAlign == Arction.Wpf.SemibindableCharting.BarsTitleHorizontalAlign.BarRight && !curBarS.MB.m_bReversed && dTMValue < 0;

							} else {
								// In other stacking modes the sign is ignored and only reversal of
								// MB flips the side.
								bAtBarStart = curBarS.m_labelStyle.m_enumHorizAlign == Arction.Wpf.SemibindableCharting.BarsTitleHorizontalAlign.BarLeft && !curBarS.MB.m_bReversed || curBarS.m_labelStyle.m_enumHorizAlign == Arction.Wpf.SemibindableCharting.BarsTitleHorizontalAlign.BarRight && curBarS.MB.m_bReversed;
								bDeferLabel = true;
							}
							// Start edge: outside moves left and aligns Near, inside moves right
							// and aligns Far; the Outer border width is truncated to int.
							if (bAtBarStart) {
								iTitleX = MathRoutines.RoundToInt(tr.X);
								if (curBarS.m_labelStyle.m_bOutside) {
									enumTMHAlign = Alignment.Near;
									iTitleX -= curBarS.m_labelStyle.m_iDistance;
									if (curBarS.m_labelStyle.m_border.m_style == Arction.Wpf.SemibindableCharting.BorderType.Outer) {
										iTitleX -= (int)curBarS.m_labelStyle.m_border.m_fWidth;
									}
								} else {
									enumTMHAlign = Alignment.Far;
									iTitleX += curBarS.m_labelStyle.m_iDistance;
									if (curBarS.m_labelStyle.m_border.m_style == Arction.Wpf.SemibindableCharting.BorderType.Outer) {
										iTitleX += (int)curBarS.m_labelStyle.m_border.m_fWidth;
									}
								}
							} else {
								// End edge is X plus Width, with the outside and inside shifts
								// mirrored.
								iTitleX = MathRoutines.RoundToInt(tr.X + tr.Width);
								if (curBarS.m_labelStyle.m_bOutside) {
									enumTMHAlign = Alignment.Far;
									iTitleX += curBarS.m_labelStyle.m_iDistance;
									if (curBarS.m_labelStyle.m_border.m_style == Arction.Wpf.SemibindableCharting.BorderType.Outer) {
										iTitleX += (int)curBarS.m_labelStyle.m_border.m_fWidth;
									}
								} else {
									enumTMHAlign = Alignment.Near;
									iTitleX -= curBarS.m_labelStyle.m_iDistance;
									if (curBarS.m_labelStyle.m_border.m_style == Arction.Wpf.SemibindableCharting.BorderType.Outer) {
										iTitleX -= (int)curBarS.m_labelStyle.m_border.m_fWidth;
									}
								}
							}
						}

						// Shift the location of the title via Offset-property.
						iTitleX += curBarS.m_labelStyle.m_offset.m_iX;
						// The Offset shift is applied after alignment, so it moves the label from
						// its computed anchor.
						fTitleY += curBarS.m_labelStyle.m_offset.m_iY;

						// Segment titles keep the value from QAB.XB and give QAB.YB GDIRectFEmpty,
						// with the saved value handed back at the end of the bar; other labels use
						// graphArea.
						var rctdcLabelsClipBbox = GDIRectFEmpty;
						if (bTitleIsSegmentTitle) {
							rctdcLabelsClipBbox = QAB.XB();
							QAB.YB(GDIRectFEmpty);
						} else {
							QAB.YB(graphArea);
						}

						// Send draw call via batch queue.
						var sgswctdcLabelsBatchList = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();

						// LSE creates the font on demand, before its family, size and style are
						// read.
						if (curBarS.m_labelStyle.m_font.m_fontWinforms == null) {
							// Create WinForms font.
							curBarS.m_labelStyle.m_font.LSE();
						}
						// Labels use 90 percent of the style font size, e.g. 10 pt becomes 9 pt,
						// with a new Font for every label.
						var fontQ = new System.Drawing.Font(curBarS.m_labelStyle.m_font.m_fontWinforms.FontFamily, curBarS.m_labelStyle.m_font.m_fontWinforms.Size * 0.9f, curBarS.m_labelStyle.m_font.m_fontWinforms.Style);
						// XDB is swapped for this text's measured size and passed by ref to the
						// draw item. It is restored only on the path where the label is not
						// culled.
						var dataLabelStyleBoundingBox = curBarS.m_labelStyle.XDB;
						curBarS.m_labelStyle.XDB = (System.Drawing.RectangleF)this.TV(curBarS.m_aValues[iCorrespondingBarIndex].Text, fontQ);

						var sgswctdcLabelItem = new Arction.RenderingDefinitions.BatchTextDrawItem(curBarS, null, curBarS.m_aValues[iCorrespondingBarIndex].Text, new Arction.RenderingDefinitions.PointFloat(iTitleX, fTitleY), fontQ, curBarS.m_labelStyle.m_color, enumTMHAlign, enumTMVAlign, curBarS.m_labelStyle.m_dAngle, ref curBarS.m_labelStyle.XDB);
						sgswctdcLabelItem.m_rectFTextMeasured = (System.Drawing.RectangleF)this.TV(curBarS.m_aValues[iCorrespondingBarIndex].Text, fontQ);

						// Determine text/etc boundbox.
						var pointTitleC = QBD(sgswctdcLabelItem, this.TV);
						System.Drawing.RectangleF Acdrctdc2 = new System.Drawing.RectangleF(pointTitleC.X - curBarS.m_labelStyle.XDB.Width / 2,
							pointTitleC.Y - curBarS.m_labelStyle.XDB.Height / 2, curBarS.m_labelStyle.XDB.Width, curBarS.m_labelStyle.XDB.Height);

						// Horizontal limits default to the left margin through KS and are replaced
						// by areaInfo.J when A.FI.O(areaInfo, null) returns true.
						float fAreaScreenR = this.KS, fAreaScreenL = this.m_viewXY.m_iMarginLeft;
						if (A.FI.O(areaInfo, null)) {
							fAreaScreenL = areaInfo.J.Left;
							fAreaScreenR = areaInfo.J.Right;
						}

						// A label box outside these limits, or above or below the graph area, is
						// dropped entirely, shadow included; e.g. KS 800 with Left 805 is culled.
						bool b2 = Acdrctdc2.Right < 0 || fAreaScreenR < Acdrctdc2.Left || Acdrctdc2.Left < fAreaScreenL || Acdrctdc2.Bottom < fAreaTop || fAreaBottom < Acdrctdc2.Top;
						if (!b2) {
							// Stacked labels are drawn after all series.
							if (bDeferLabel) {
								// Deferred labels store their series, box, saved clip value and
								// segment flag now, and add their batch at the commit step.
								sgswctdcSeriesList.Add(curBarS);
								sgswctdcBoundRectListVH.Add(Acdrctdc2);
								sgswctdcBoundRectListMeasured.Add(rctdcLabelsClipBbox);
								sgswctdcIsCustomBoundRectF.Add(bTitleIsSegmentTitle);

							} else {
								// Immediate labels clip to their box, narrowed to the segment band
								// when limited, before ZMD gets the box and the label fill and
								// border settings.
								if (curBarS.m_bLimitYToStackSegment && (layout == Arction.Wpf.SemibindableCharting.YAxesLayout.Stacked || layout == Arction.Wpf.SemibindableCharting.YAxesLayout.Segmented)) {
									System.Drawing.RectangleF rectSCorrected = new System.Drawing.RectangleF((float)graphArea.Left, fSegTop, (float)graphArea.Width, fSegHeight);
									rectSCorrected.Intersect(Acdrctdc2);
									QAB.YB(rectSCorrected);
								} else {
									QAB.YB(Acdrctdc2);
								}
								ZMD(Acdrctdc2, new Arction.RenderingDefinitions.PointFloat(0.5f, 0.5f), curBarS.m_labelStyle.m_fill, !curBarS.m_labelStyle.m_bOutside, this.m_viewXY.BDC,
												curBarS.m_labelStyle.m_dAngle, curBarS.m_labelStyle.m_border.m_style, curBarS.m_labelStyle.m_border.m_fWidth, curBarS.m_labelStyle.m_border.m_color1, curBarS.m_labelStyle.m_border.m_color2);
							}

							// Paint label shadow, if any.
							if (curBarS.m_labelStyle.m_shadow != null) {
								// Shadow items go into the batch before the label item, so they
								// are submitted first.
								sgswctdcLabelsBatchList.AddRange(curBarS.m_labelStyle.m_shadow.RAE(sgswctdcLabelItem));
							}

							// Draw the title itself.
							sgswctdcLabelsBatchList.Add(sgswctdcLabelItem);

							// Commit to proceed.
							if (bDeferLabel) {
								// The deferred batch joins the set at the same index as the
								// entries recorded above.
								sgswctdcBatchListSet.Add(sgswctdcLabelsBatchList);
							} else {
								// The clip is widened back to the graph area, or its segment band,
								// before WB submits the batch.
								if (curBarS.m_bLimitYToStackSegment && (layout == Arction.Wpf.SemibindableCharting.YAxesLayout.Stacked || layout == Arction.Wpf.SemibindableCharting.YAxesLayout.Segmented)) {
									System.Drawing.RectangleF rectSCorrected = new System.Drawing.RectangleF((float)graphArea.Left, fSegTop, (float)graphArea.Width, fSegHeight);
									rectSCorrected.Intersect(graphArea); // Never gets outside of original area.
									QAB.YB(rectSCorrected);
								} else {
									QAB.YB(graphArea);
								}
								QAB.WB(sgswctdcLabelsBatchList);
							}

							// Restore the label bounding box.
							curBarS.m_labelStyle.XDB = dataLabelStyleBoundingBox;
						}

						// A segment title hands back the value saved from QAB.XB, whether or not
						// the label was culled.
						if (bTitleIsSegmentTitle) {
							QAB.YB(rctdcLabelsClipBbox);
						}
					}

					#region MMD

					// Restore what it was.
					QAB.YB(rctdcSavedRenderMatrix);

					#endregion

					// KEC(false) runs once per series after its bars and labels.
					curBarS.KEC(false);
				}

				// Draw the deferred labels.
				if (0 < sgswctdcSeriesList.Count) {
					// Each deferred label repeats the immediate sequence: clip to its box, call
					// ZMD, re-clip to the graph or segment, and submit through WB.
					for (int iEnt = sgswctdcSeriesList.Count, iE = 0; iE < iEnt; iE++) {
						var bsCurTemp = sgswctdcSeriesList[iE];
						if (bsCurTemp.NB == null) {
							// XDC runs again for a series whose NB is null.
							bsCurTemp.XDC(this.m_viewXY);
						}
						if (bsCurTemp.NB != null) {
							// If NB is still null, fSegTop and fSegHeight keep whatever the
							// previous use left.
							bsCurTemp.NB.GetGraphSegmentTopAndHeight(out fSegTop, out fSegHeight);
						}
						var rectLabelBox = sgswctdcBoundRectListVH[iE];
						var table = sgswctdcBatchListSet[iE];
						bool bIsSegmentTitle = sgswctdcIsCustomBoundRectF[iE];
						var rectSavedClip = sgswctdcBoundRectListMeasured[iE];

						if (bsCurTemp.m_bLimitYToStackSegment && (layout == Arction.Wpf.SemibindableCharting.YAxesLayout.Stacked || layout == Arction.Wpf.SemibindableCharting.YAxesLayout.Segmented)) {
							System.Drawing.RectangleF rectSCorrected = new System.Drawing.RectangleF((float)graphArea.Left, fSegTop, (float)graphArea.Width, fSegHeight);
							rectSCorrected.Intersect(rectLabelBox);
							QAB.YB(rectSCorrected);
						} else {
							QAB.YB(rectLabelBox);
						}
						ZMD(rectLabelBox, new Arction.RenderingDefinitions.PointFloat(0.5f, 0.5f), bsCurTemp.m_labelStyle.m_fill, !bsCurTemp.m_labelStyle.m_bOutside, this.m_viewXY.BDC,
								bsCurTemp.m_labelStyle.m_dAngle, bsCurTemp.m_labelStyle.m_border.m_style, bsCurTemp.m_labelStyle.m_border.m_fWidth, bsCurTemp.m_labelStyle.m_border.m_color1, bsCurTemp.m_labelStyle.m_border.m_color2);

						if (bsCurTemp.m_bLimitYToStackSegment && (layout == Arction.Wpf.SemibindableCharting.YAxesLayout.Stacked || layout == Arction.Wpf.SemibindableCharting.YAxesLayout.Segmented)) {
							System.Drawing.RectangleF rectSCorrected = new System.Drawing.RectangleF((float)graphArea.Left, fSegTop, (float)graphArea.Width, fSegHeight);
							rectSCorrected.Intersect(graphArea); // Never gets outside of original area.
							QAB.YB(rectSCorrected);
						} else {
							QAB.YB(graphArea);
						}
						QAB.WB(table);

						if (bIsSegmentTitle) {
							// Only segment titles hand back their saved value; for other labels
							// the stored value is GDIRectFEmpty and is not used.
							QAB.YB(rectSavedClip);
						}
					}
				}

				#endregion
			}
		}

		#endregion
	}

	#endregion
}
