/*
 * Builds and updates the per-page draw data of point-line series as the X axis moves, and runs
 * worker callbacks that process slices of high-low and stock series. ZNC handles one series and
 * one page in three steps: error bars, then the line, then the points. For each step it either
 * rebuilds geometry or shifts the existing items horizontally by the pixel distance between a
 * stored axis minimum and the current one. The stored minimums (FGB, CF, DF) and
 * m_stat.VisibleXMin are written back at the end of each step, so every call measures its shift
 * from the previous call. AOC and BOC walk a slice of a series array taken from a state object,
 * then call m_rd.DG(false) and call Set on the state's last member. COC validates a stock series
 * and hands it to SOC.
 */
namespace Arction.WPF.LightningChartUltimate
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media;
	using System.Windows.Resources;
	using System.Windows.Media.Animation;
	using Arction.WPF.LightningChartUltimate.Axes;
	using Arction.WPF.LightningChartUltimate.Views;
	using Arction.WPF.LightningChartUltimate.SeriesXY;
	using System.Collections.Concurrent;
	using System.Linq;
	using System.Resources;
	using XI = global::A.XI;
	using DK = global::A.DK;

	/// <summary>
	/// Chart control.
	/// </summary>
	public sealed partial class LightningChartUltimate : ContentControl, IChartNode
	{
		#region PointLineSeries

		/// <summary>
		/// Page 0 and page 1 take separate branches and collections (OF/SF for page 0, PF/TF for
		/// page 1). axisMin is compared against the series' stored minimums to decide whether a
		/// shift is needed.
		/// </summary>
		void ZNC(PointLineSeriesBase series, int page, double newVisibleXMin, double axisMin, double axisMax, int pageCount)
		{
			// LF is cleared and then filled by SVB through the reference; a true result ends the
			// update before any series state changes.
			series.LF = false;
			series.SVB(ref series.LF);
			if (series.LF)
				return;

			if (m_rd == null)
				return;

			// A negative assigned axis index returns quietly, while a failed RED or SED check
			// below throws a ChartException.
			if (series.m_iAssignXAxisIndex < 0 || series.m_iAssignYAxisIndex < 0)
				return;

			if (!m_viewXY.RED(series))
				throw new ChartException(ErrorType.InvalidAxisIndexForSeries, DK.B(21976), DateTime.Now);
			AxisX xAxis = series.IB;
			if (xAxis == null || series.JB == null)
				return;

			if (!m_viewXY.SED(series))
				throw new ChartException(ErrorType.InvalidAxisIndexForSeries, DK.B(22108), DateTime.Now);

			if (series.JB == null)
				return;

			if (series.m_iAssignYAxisIndex < 0)
				return;

			bool bRenderLine = false;
			bool bAddId = false;
			bool bShift = false;
			PointLineSeries point = null;
			FreeformPointLineSeries freeform = null;
			bool bHasErrorBars = false;
			// Only PointLineSeries and FreeformPointLineSeries carry error bar settings; any other
			// series keeps bHasErrorBars false with point and freeform null.
			if (series is PointLineSeries)
			{
				point = series as PointLineSeries;
				bHasErrorBars = point.m_errorBarSettings.m_bShowXError || point.m_errorBarSettings.m_bShowYError;
			}
			else if (series is FreeformPointLineSeries)
			{
				freeform = series as FreeformPointLineSeries;
				bHasErrorBars = freeform.m_errorBarSettings.m_bShowXError || freeform.m_errorBarSettings.m_bShowYError;
			}

			// The changed flag for this page is consumed here. On page 0 it sets bRenderLine, on
			// any other page bAddId, and the reset means the next call without new points takes
			// the shift path.
			if (series.m_aHasPointsChangedSinceLastDrawdataUpdate[page])
			{
				if (page == 0) bRenderLine = true;
				else bAddId = true;
				series.m_aHasPointsChangedSinceLastDrawdataUpdate[page] = false;
			}
			// This captures the new-points state before the empty-list override below. It later
			// stops a scroll shift from being added when a rebuild from new data is already under
			// way.
			bool bForceShiftUpdates = bRenderLine;

			// An empty page-0 line list forces a rebuild even when no points changed.
			if (series.m_bLineVisible && series.OF != null && series.OF.Count == 0)
			{
				bRenderLine = true;
			}

			// Since && binds tighter than ||, this reads (line visible and axisMin != CF) or
			// (points visible and axisMin != DF) or (error bars on a PointLineSeries with axisMin
			// != FGB, BF < XE - 1 and ES). A moved minimum causes a shift only in Scrolling mode.
			if (series.m_bLineVisible && axisMin != series.CF || (series.m_bPointsVisible && axisMin != series.DF || bHasErrorBars && point != null && axisMin != point.FGB && series.BF < series.XE - 1 && xAxis.ES))
				if (xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
				{
					// GF forces one shift with a rebuild and is then cleared. Without it, a shift
					// needs BF or EF before XE - 1 for a visible line or points, and no rebuild
					// already forced by new points.
					if (series.GF)
					{
						bShift = true;
						bRenderLine = true;
						series.GF = false;
					}
					else if (series.BF < series.XE - 1 && series.m_bLineVisible || series.EF < series.XE - 1 && series.m_bPointsVisible)
					{
						if (!bForceShiftUpdates)
						{
							bShift = true;
							bRenderLine = true;
						}
					}
				}

			// IndexOf gives -1 when the Y axis is not in the view's list. In Layered layout every
			// series then uses index 0.
			int iYAxis = m_viewXY.m_listYAxes.IndexOf(series.JB);
			if (iYAxis < 0) return;
			YAxesLayout enumYAxesLayout = YAxesLayout.Layered; // Default
			if (m_viewXY.m_axisLayout != null)
				enumYAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;
			if (enumYAxesLayout == YAxesLayout.Layered)
				iYAxis = 0;

			float rightShiftInside = 0;
			double previousValue = 0;
			double visibleXMin = series.m_stat.VisibleXMin;

			#region Step 1. Vertical 'error bar' shifts

			int RenderHint = 0;
			float h;
			// RenderHint tells POC that the page's error bar list is empty: 1 for page 0, 2 for
			// page 1, otherwise 0.
			if (bHasErrorBars)
			{
				RenderHint = 0;
				point = series as PointLineSeries;
				freeform = series as FreeformPointLineSeries;
				// A rebuild happens for page 0 with bRenderLine or page 1 with bAddId. Any other
				// page value always goes to the shift branch.
				if (page == 0 && bRenderLine != false || page == 1 && bAddId != false)
				{
					if (point != null)
					{
						previousValue = point.DGB;
						if (page == 0)
						{
							if (point.HT.Count == 0) RenderHint = 1;
						}
						else if (point.IT.Count == 0) RenderHint = 2;
					}
					else if (freeform != null)
					{
						previousValue = 0;
						if (page == 0)
						{
							if (freeform.HT.Count == 0) RenderHint = 1;
						}
						else if (freeform.IT.Count == 0) RenderHint = 2;
					}

					// A previousValue of double.MinValue skips the shift. For PointLineSeries the
					// shift is the pixel distance from the stored FGB to axisMin; if FGB maps to
					// 200 px and axisMin to 160 px, h is -40. Freeform series use 0, and each list
					// is copied into a new List before VI gets it.
					if (xAxis.ES && previousValue != double.MinValue)
					{
						if (point != null)
						{
							h = xAxis.ValueToCoord(point.FGB) - xAxis.ValueToCoord(axisMin);
							m_rd.VI(new List<XI>(point.HT), h);
							m_rd.VI(new List<XI>(point.JT), h);
						}
						else if (freeform != null)
						{
							h = 0;
							m_rd.VI(new List<XI>(freeform.HT), h);
							m_rd.VI(new List<XI>(freeform.JT), h);
						}
					}

					POC(series, newVisibleXMin, axisMin, page, axisMax, iYAxis, RenderHint);
				}
				else
				{
					// Without a rebuild, the existing error bar items are shifted by the delta
					// from the line's stored minimum CF, or from the points' DF when the line is
					// hidden.
					if (series.m_bLineVisible)
					{
						previousValue = series.VF;
						h = xAxis.ValueToCoord(series.CF) - xAxis.ValueToCoord(axisMin);
					}
					else
					{
						previousValue = series.AF;
						h = xAxis.ValueToCoord(series.DF) - xAxis.ValueToCoord(axisMin);
					}
					if (xAxis.ES && previousValue != double.MinValue)
					{
						if (point != null)
						{
							m_rd.VI(new List<XI>(point.HT), h);
							m_rd.VI(new List<XI>(point.JT), h);
						}
						else if (freeform != null)
						{
							m_rd.VI(new List<XI>(freeform.HT), h);
							m_rd.VI(new List<XI>(freeform.JT), h);
						}
					}
				}

				// FGB records this axisMin so the next call's error bar shift starts from here.
				if (point != null)
					point.FGB = axisMin;
			}

			// This is ZF as it stood before BPB and CPB run; the shift branches write this value
			// back into ZF.
			float defaultCurrentValue_NegativeInfinity = series.ZF;

			#endregion Step 1. Vertical 'error bar' shifts

			#region LineVisible

			if (series.m_bLineVisible)
			{
				// RF is cleared so that only geometry built in this call can be appended to OF or
				// PF below.
				series.RF = null;
				bool bUpdateLineLastValue = false;
				previousValue = series.VF;
				float fHorizontalPointLine = series.WF;
				// BF is read before BPB; comparing it afterwards sets needLine when the builder
				// advanced. Freeform series always set needLine.
				int renderHintDependingIndex = series.BF;
				bool needLine = false;
				bool isRenderHintDependingOnIndices = false;
				bool isRecentSeriesIndex0 = (renderHintDependingIndex > 0) || (series.BF == -2);

				if (page == 0 && bRenderLine != false || page == 1 && bAddId != false)
				{
					PointFloat[] dynArray;
					int deltaHint = 0;
					// deltaHint tells BPB that the page's line list is empty: 1 for page 0, 2 for
					// page 1.
					if (page == 0)
					{
						if (series.OF.Count == 0) deltaHint = 1;
					}
					else
						if (series.PF.Count == 0) deltaHint = 2;

					dynArray = series.BPB(newVisibleXMin, axisMin, SZ, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, page, axisMax, deltaHint, defaultCurrentValue_NegativeInfinity);
					needLine = renderHintDependingIndex != series.BF;
					if (series is FreeformPointLineSeries)
					{
						needLine = true;
					}

					if (needLine)
					{
						#region Previous
						if (xAxis.ES && previousValue != double.MinValue)
							if (xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
							{
								// Pixel position of the previous last value minus the stored WF
								// gives the shift, rounded through OOC when pixel rounding is on.
								rightShiftInside = xAxis.ValueToCoord(previousValue) - fHorizontalPointLine;
								if (series.m_bScrollModeShiftPixelRounding)
									rightShiftInside = OOC(series, rightShiftInside);
							}
						#endregion Previous

						#region Line

						if (dynArray != null)
						{
							bool useIntegerPart = true;
							bool noAdditionalClipping = series.m_lineStyle.m_enumPattern == LinePattern.Solid;
							// EWB may replace dynArray through the reference and returns an index
							// map. With a map and a line width above 1, the arrays are converted
							// by LF.EB and LF.FB, and ZG is called with true instead of false.
							int[] mappedIndexes = series.EWB(ref dynArray, useIntegerPart, noAdditionalClipping);

							bool bUseFloat = true;
							if (mappedIndexes != null && series.m_lineStyle.m_fWidth > 1)
								bUseFloat = false;

							#region NormalRendering
							// When a highlight applies, a temporary style copies pattern, scale,
							// mitering and anti-aliasing. Blink increments QZ and blends the color
							// 50 toward BZ, Simple blends toward DefaultColors.I, and both add 2
							// to the width, so 1 becomes 3. RE records whether highlighting was
							// used.
							if ((int)series.K != 0 || series.SE)
							{
								LineStyle lineTemp = new LineStyle(null);

								lineTemp.m_enumPattern = series.m_lineStyle.m_enumPattern;
								lineTemp.m_iPatternScale = series.m_lineStyle.m_iPatternScale;

								lineTemp.m_enumJointMitering = series.m_lineStyle.m_enumJointMitering;

								if (series.m_mouseHighlight == MouseOverHighlight.Blink)
								{
									series.RE = true;
									QZ++;
									lineTemp.m_color = ChartTools.CalcGradient(series.m_lineStyle.m_color, BZ, 50);
									lineTemp.m_fWidth = series.m_lineStyle.m_fWidth + 2;
								}
								else if (series.m_mouseHighlight == MouseOverHighlight.Simple)
								{
									series.RE = true;
									lineTemp.m_color = ChartTools.CalcGradient(series.m_lineStyle.m_color, DefaultColors.I, 50);
									lineTemp.m_fWidth = series.m_lineStyle.m_fWidth + 2;
								}
								else
								{
									series.RE = false;
									lineTemp.m_color = series.m_lineStyle.m_color;
									lineTemp.m_fWidth = series.m_lineStyle.m_fWidth;
								}

								lineTemp.m_enumAntiAliasing = series.m_lineStyle.m_enumAntiAliasing;

								if (bUseFloat)
									series.RF = m_rd.ZG(dynArray, false, lineTemp, true, isRecentSeriesIndex0, mappedIndexes);
								else
								{
									PointFloat[] pfMapped = global::A.LF.EB(dynArray);
									int[] iMapped = global::A.LF.FB(mappedIndexes);
									series.RF = m_rd.ZG(pfMapped, true, lineTemp, true, isRecentSeriesIndex0, iMapped);
								}
							}
							#endregion NormalRendering
							#region NoMouse
							else
							{
								// Without highlighting, the series' own line style goes to ZG
								// unchanged.
								series.RE = false;

								if (bUseFloat)
									series.RF = m_rd.ZG(dynArray, false, series.m_lineStyle, true, isRecentSeriesIndex0, mappedIndexes);
								else
								{
									PointFloat[] pfMapped = global::A.LF.EB(dynArray);
									int[] iMapped = global::A.LF.FB(mappedIndexes);
									series.RF = m_rd.ZG(pfMapped, true, series.m_lineStyle, true, isRecentSeriesIndex0, iMapped);
								}
							}
							#endregion NoMouse
						}
						#endregion Line
					}
					else if (xAxis.ES)
					{
						// No new segments were produced, so WF gets back the value read before BPB
						// ran.
						series.WF = fHorizontalPointLine;
					}
				}
				else if (xAxis.ES)
				{
					// With no rebuild, the shift is the pixel difference between the previous and
					// the new visible minimum. bUpdateLineLastValue makes the merge below call VI
					// instead of UI.
					if (xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
					{
						rightShiftInside = xAxis.ValueToCoord(visibleXMin) - xAxis.ValueToCoord(newVisibleXMin);
						if (series.m_bScrollModeShiftPixelRounding)
							rightShiftInside = OOC(series, rightShiftInside);

						isRenderHintDependingOnIndices = true;
					}
					bShift = true;
					bUpdateLineLastValue = true;
				}

				if (bShift == true)
				{
					// In Scrolling mode with an earlier value, the shift is recomputed from CF
					// against axisMin, replacing earlier results, and added to WF. Because the
					// flag is set just before it is tested, ZF is always restored here.
					if (xAxis.ES) if (xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
						if (previousValue != double.MinValue)
						{
							rightShiftInside = xAxis.ValueToCoord(series.CF) - xAxis.ValueToCoord(axisMin);
							series.WF += rightShiftInside;
							isRenderHintDependingOnIndices = true;
							if (isRenderHintDependingOnIndices)
								series.ZF = defaultCurrentValue_NegativeInfinity;
							if (series.m_bScrollModeShiftPixelRounding)
								rightShiftInside = OOC(series, rightShiftInside);
						}
				}

				// On page 0 in Scrolling mode, the new RF is appended and the whole list is passed
				// to VI or UI with the shift. The returned item replaces the list's contents, so
				// OF keeps at most one item.
				if (needLine || bShift)
				{
					if (page == 0)
					{
						XI xilast = null;
						if (xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
						{
							if (series.RF != null)
							{
								series.OF.Add(series.RF);
							}
							if (bUpdateLineLastValue)
								xilast = m_rd.VI(series.OF, rightShiftInside);
							else
								xilast = m_rd.UI(series.OF, rightShiftInside);

							series.OF.Clear();
							if (xilast != null)
							{
								series.OF.Add(xilast);
							}
						}
						else
						{
							// Vertex optimization applies only to solid lines in Sweeping mode
							// with more than one page. When IK reports true for the merged item,
							// optimization is switched off and CG is disposed; otherwise JK
							// rebuilds CG from the old one and fills DG.
							bool useVertexOptimizations = series.m_lineStyle.m_enumPattern == LinePattern.Solid
								&& (xAxis.m_enumScrollMode == XAxisScrollMode.Sweeping && pageCount > 1);

							XI id1 = null;
							if (series.RF != null)
							{
								series.OF.Add(series.RF);
							}
							if (series.OF.Count > 1)
							{
								xilast = m_rd.UI(series.OF);
								series.OF.Clear();
								if (xilast != null)
								{
									series.OF.Add(xilast);
								}
							}
							if (series.OF.Count > 0)
								id1 = series.OF[0];

							if (useVertexOptimizations && m_rd.IK(id1))
							{
								useVertexOptimizations = false;
								if (series.CG != null)
								{
									series.CG.Dispose();
									series.CG = null;
								}
							}
							if (useVertexOptimizations && series.OF.Count > 0)
							{
								series.CG = m_rd.JK(series.CG, id1, true, out series.DG);
							}
						}
					}
					else
					{
						// Page 1 merges into PF the same way, passing the shift only in Scrolling
						// mode.
						XI xilast = null;
						if (series.RF != null)
						{
							series.PF.Add(series.RF);
						}
						if (xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
							xilast = m_rd.UI(series.PF, rightShiftInside);
						else
							xilast = m_rd.UI(series.PF);

						series.PF.Clear();
						if (xilast != null)
						{
							series.PF.Add(xilast);
						}
					}
				}

				// CF records this axisMin as the base for the next line shift.
				series.CF = axisMin;
			}

			#endregion LineVisible

			#region PointsVisible

			// The points step mirrors the line step using SF, TF, EF, AF, XF and DF. Here
			// deltaHint is 3, not 2, when the page-1 list is empty.
			if (series.m_bPointsVisible)
			{
				bool bForceVertexOptimizationUpdate = false;
				bool bUpdatePointsLastValue = false;
				int lBFlast = series.EF;
				previousValue = series.AF;
				float defaultCurrentValue = series.XF;
				bool isPointsRenderHintDependingOnIndices = false;
				bool isPointsRecentSeriesIndex0 = false;

				if (page == 0 && bRenderLine != false || page == 1 && bAddId != false)
				{
					PointFloat[] dynArray;
					int deltaHint = 0;
					if (page == 0)
					{
						if (series.SF.Count == 0) deltaHint = 1;
					}
					else
						if (series.TF.Count == 0) deltaHint = 3;

					dynArray = series.CPB(newVisibleXMin, axisMin, SZ, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, page, axisMax, deltaHint, defaultCurrentValue_NegativeInfinity);

					// A change in EF across CPB marks new points; Freeform series always count as
					// changed.
					isPointsRecentSeriesIndex0 = series.EF != lBFlast;

					if (series is FreeformPointLineSeries)
					{
						isPointsRecentSeriesIndex0 = true;
					}
					// When the scroll mode's underlying value is 0 and the optimization is
					// LotsOfPixels, points go to the bitmap path (HG, AG) instead of the SF and TF
					// lists.
					if ((int)xAxis.m_enumScrollMode == 0)
						bForceVertexOptimizationUpdate = (series.m_pointsOptimization == PointsRenderOptimization.LotsOfPixels);

					if (isPointsRecentSeriesIndex0)
					{
						#region Previous
						if (xAxis.ES && previousValue != double.MinValue)
						{
							// The previous-value shift is computed here only when the line is
							// hidden, because otherwise the line step already set
							// rightShiftInside.
							if (series.m_bLineVisible == false && xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
							{
								rightShiftInside = xAxis.ValueToCoord(previousValue) - defaultCurrentValue;
								if (series.m_bScrollModeShiftPixelRounding)
									rightShiftInside = OOC(series, rightShiftInside);
							}
						}
						#endregion Previous

						#region Points

						#region ChartInterface_DrawDataPoints

						if (dynArray != null)
						{
							// For bitmap shapes, TT is built by JH when it is missing or when QH
							// returns true for it.
							if (series.m_pointStyle.m_enumShape == Shape.Bitmap)
								if (series.m_pointStyle.TT == null || m_rd.QH(series.m_pointStyle.TT))
									series.m_pointStyle.TT = m_rd.JH(series.m_pointStyle.m_bitmapImage, series.m_pointStyle.m_btBitmapAlphaLevel, false);
							bool isPixels = series.m_pointsOptimization == PointsRenderOptimization.Pixels
								|| (series.m_pointsOptimization == PointsRenderOptimization.LotsOfPixels && xAxis.m_enumScrollMode != XAxisScrollMode.None);

							#region NormalRendering
							// Highlighting needs a nonzero m_mouseHighlight and K, or SE. The
							// temporary style blends its colors 50 toward the highlight color and
							// grows by 2 px, so 8x8 becomes 10x10. With only SE set, colors and
							// size stay as they are, and the bitmap is cloned for the temporary
							// style.
							if (((int)series.m_mouseHighlight != 0 && (int)series.K != 0) || series.SE)
							{
								PointShapeStyle pointTempId0;
								float adjustPointPixels = 0;
								if ((int)series.m_mouseHighlight != 0)
								{
									series.RE = true;
									System.Drawing.Color mouseOverColor;
									if (series.m_mouseHighlight == MouseOverHighlight.Blink)
									{
										QZ++;
										mouseOverColor = BZ;
										adjustPointPixels = 2;
									}
									else
									{
										mouseOverColor = DefaultColors.I;
										adjustPointPixels = 2;
									}
									pointTempId0 = new PointShapeStyle(null, series.m_pointStyle.m_enumShape,
										 ChartTools.CalcGradient(series.m_pointStyle.m_color1, mouseOverColor, 50),
										 ChartTools.CalcGradient(series.m_pointStyle.m_color2, mouseOverColor, 50),
										 ChartTools.CalcGradient(series.m_pointStyle.m_color3, mouseOverColor, 50), series.m_pointStyle.m_colorBorder,
										 series.m_pointStyle.m_fWidth + adjustPointPixels, series.m_pointStyle.m_fHeight + adjustPointPixels, series.m_pointStyle.m_fBorderWidth, series.m_pointStyle.m_fAngle, series.m_pointStyle.m_enumGradientFill, series.m_pointStyle.m_enumLinearGradientDirection,
										 null);
									pointTempId0.m_colorBitmapImageTint = ChartTools.CalcGradient(series.m_pointStyle.m_colorBitmapImageTint, mouseOverColor, 50);
								}
								else
								{
									series.RE = false;
									pointTempId0 = new PointShapeStyle(null, series.m_pointStyle.m_enumShape,
										 series.m_pointStyle.m_color1,
										 series.m_pointStyle.m_color2,
										 series.m_pointStyle.m_color3, series.m_pointStyle.m_colorBorder,
										 series.m_pointStyle.m_fWidth + adjustPointPixels, series.m_pointStyle.m_fHeight + adjustPointPixels, series.m_pointStyle.m_fBorderWidth, series.m_pointStyle.m_fAngle, series.m_pointStyle.m_enumGradientFill, series.m_pointStyle.m_enumLinearGradientDirection,
										 null);
									pointTempId0.m_colorBitmapImageTint = series.m_pointStyle.m_colorBitmapImageTint;
								}

								pointTempId0.ST = false;
								if (series.m_pointStyle.m_bitmapImage != null)
									pointTempId0.m_bitmapImage = (System.Drawing.Image)series.m_pointStyle.m_bitmapImage.Clone();
								pointTempId0.PT = series.m_pointStyle.PT;
								pointTempId0.QT = series.m_pointStyle.QT;
								pointTempId0.TT = series.m_pointStyle.TT;

								if (page == 0) series.SF.Add(m_rd.AI(dynArray, pointTempId0, !series.m_bMouseInteraction, isPixels));
								else series.TF.Add(m_rd.AI(dynArray, pointTempId0, !series.m_bMouseInteraction, isPixels));
							}
							#endregion NormalRendering
							#region NoMouse
							else
							{
								series.RE = false;
								if (bForceVertexOptimizationUpdate)
								{
									Rectangle clipRect;
									if (page == 0)
									{
										clipRect = Rectangle.Intersect(xAxis.CS, m_viewXY.DFB);
									}
									else
									{
										clipRect = Rectangle.Intersect(xAxis.DS, m_viewXY.DFB);
									}
									clipRect.Width += 1;
									clipRect.Height += 1;
									series.HG = m_rd.OJ(dynArray, page, clipRect);

									if (series.AG != null)
										series.AG.Dispose();
									series.AG = m_rd.JH(series.HG, series.m_pointStyle.m_color1, clipRect);
									series.IG = clipRect.Width;
								}
								else if (page == 0) series.SF.Add(m_rd.AI(dynArray, series.m_pointStyle, !series.m_bMouseInteraction, isPixels));
								else series.TF.Add(m_rd.AI(dynArray, series.m_pointStyle, !series.m_bMouseInteraction, isPixels));
							}

							#endregion NoMouse
						}


						#endregion ChartInterface_DrawDataPoints

						#endregion Points
					}
					else if (xAxis.ES)
					{
						// No new points were produced, so XF gets back the value read before CPB
						// ran.
						series.XF = defaultCurrentValue;
					}
				}
				else if (xAxis.ES)
				{
					// With no rebuild, points accumulate the scroll shift in XF only when the line
					// is hidden. bShift and bUpdatePointsLastValue are set either way.
					if (series.m_bLineVisible == false)
					{
						if (xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
						{
							rightShiftInside = xAxis.ValueToCoord(series.m_stat.VisibleXMin) - xAxis.ValueToCoord(newVisibleXMin);
							series.XF += rightShiftInside;
							if (series.m_bScrollModeShiftPixelRounding)
								rightShiftInside = OOC(series, rightShiftInside);
							isPointsRenderHintDependingOnIndices = true;
						}
					}
					bUpdatePointsLastValue = true;
					bShift = true;
				}

				if (bShift == true)
				{
					// The points shift is recomputed from DF against axisMin and always passed
					// through OOC.
					if (xAxis.ES)
						if (series.m_bLineVisible == false)
							if (xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
							{
								rightShiftInside = xAxis.ValueToCoord(series.DF) - xAxis.ValueToCoord(axisMin);
								if (isPointsRenderHintDependingOnIndices)
									series.ZF = defaultCurrentValue_NegativeInfinity;
								rightShiftInside = OOC(series, rightShiftInside);
							}
				}

				if (isPointsRecentSeriesIndex0 || bShift)
				{
					// Merging happens only when no bitmap AG exists. On page 0 in Scrolling mode,
					// VI is used after a no-rebuild shift and UI otherwise; the result replaces
					// the list's contents.
					if (series.AG == null)
					{
						if (page == 0)
						{
							XI xilast = null;
							if (xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
							{
								if (bUpdatePointsLastValue)
									xilast = m_rd.VI(series.SF, rightShiftInside);
								else
									xilast = m_rd.UI(series.SF, rightShiftInside);

							}
							else
							{
								xilast = m_rd.UI(series.SF);
							}
							series.SF.Clear();
							if (xilast != null)
							{
								series.SF.Add(xilast);
							}
						}
						else
						{
							XI xilast = null;
							if (xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
							{
								xilast = m_rd.UI(series.TF, rightShiftInside);
							}
							else
							{
								xilast = m_rd.UI(series.TF);
							}
							series.TF.Clear();
							if (xilast != null)
							{
								series.TF.Add(xilast);
							}
						}
					}
				}

				// DF records this axisMin as the base for the next points shift.
				series.DF = axisMin;
			}

			#endregion PointsVisible

			// The new visible minimum becomes the base for the next call's scroll delta.
			series.m_stat.VisibleXMin = newVisibleXMin;
		}

		#endregion PointLineSeries

		/// <summary>
		/// Processes data.C series starting at index data.B; with B = 4 and C = 3, series 4, 5 and
		/// 6 go to EOC with the shared axis and range values.
		/// </summary>
		void AOC(object state)
		{
			NC data = (NC)state;
			int kindOfThreadCall = data.F;
			for (int i = data.B; i < data.B + data.C; i++)
			{
				HighLowSeriesBase series = data.A[i];
				EOC(series, kindOfThreadCall, data.G, data.H, data.I, data.J);
			}
			// After the slice, DG(false) is called when m_rd exists, and then K is Set when
			// present.
			if (m_rd != null)
				m_rd.DG(false);
			if (data.K != null)
				data.K.Set();
		}

		/// <summary>
		/// Same slice walk as AOC for stock series. A series whose A or B is null gets its sub-node
		/// owners set to the view before COC runs.
		/// </summary>
		void BOC(object state)
		{
			OC data = (OC)state;
			int kindOfThreadCall = data.F;
			for (int i = data.B; i < data.B + data.C; i++)
			{
				StockSeries series = data.A[i];
				if (series.A == null || series.B == null)
					series.SetSubNodeOwners(m_viewXY);
				COC(series, kindOfThreadCall, data.G, data.H, data.I, data.J, data.K);

			}
			if (m_rd != null)
				m_rd.DG(false);
			if (data.L != null)
				data.L.Set();
		}

		/// <summary>
		/// Series that are hidden, tied to another X axis, or with VJ of 0 are skipped before
		/// validation. In Layered layout iYAxis becomes 0, so the negative-index return applies
		/// only to other layouts. The LF check from SVB runs last, before SOC.
		/// </summary>
		void COC(StockSeries series, int kind, AxisX xAxis, double axisMin, double axisMax, double visibleMin, int threadIndex)
		{
			if (!series.m_bVisible || series.IB != xAxis)
				return;
			if (series.VJ == 0)
				return;
			if (!m_viewXY.RED(series))
				throw new ChartException(ErrorType.InvalidAxisIndexForSeries, DK.B(22240), DateTime.Now);
			if (!m_viewXY.SED(series))
				throw new ChartException(ErrorType.InvalidAxisIndexForSeries, DK.B(22367), DateTime.Now);
			int iYAxis = m_viewXY.m_listYAxes.IndexOf(series.JB);
			YAxesLayout enumYAxesLayout = YAxesLayout.Layered; // Default
			if (m_viewXY.m_axisLayout != null)
				enumYAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;
			if (enumYAxesLayout == YAxesLayout.Layered)
				iYAxis = 0;
			if (iYAxis < 0)
				return;

			series.LF = false;
			series.SVB(ref series.LF);
			if (!series.m_bVisible || series.JB == null || series.LF)
				return;
			SOC(series, axisMin, axisMax, kind, visibleMin);
		}
	}
}
