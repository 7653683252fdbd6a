/*
 * Turns stock series samples into screen-space drawing primitives and draws them, and draws the XY
 * view's constant lines and bands, all inside the chart control class. BufferStockSeriesSamples
 * works per channel: it either rebuilds coordinates from the series data or shifts the existing
 * primitives by a pixel scroll offset, then stores at most one result in each of that channel's
 * lists (CK, DK, EK, IK for channel 0; FK, GK, HK, JK otherwise). DrawStockSeries draws only what
 * those lists hold, so it shows whatever the last buffering pass left there. DrawConstantLines and
 * DrawBands take one x axis and one layer (GI.A for items marked behind, GI.B otherwise), set a
 * clip rectangle through m_rd.SG, blend mouse-over highlight colors in, and wrap drawing in a
 * stencil mask when UE is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Arction.WPF.LightningChartUltimate.Titles;
using Arction.WPF.LightningChartUltimate.Axes;
using Arction.WPF.LightningChartUltimate.Views.ViewXY;
using Arction.WPF.LightningChartUltimate.SeriesXY;
using Arction.WPF.LightningChartUltimate.Licensing;
using A;
using Arction.WPF.LightningChartUltimate.Views.ViewPolar;
using Arction.WPF.LightningChartUltimate.SeriesPolar;
using Arction.WPF.LightningChartUltimate.Axes3D;
using LightningChart = Arction.WPF.LightningChartUltimate.LightningChartUltimate;

namespace Arction.WPF.LightningChartUltimate
{
	#region LightningChart
	/// <summary>
	/// Chart control.
	/// </summary>
	public sealed partial class LightningChartUltimate :
		ContentControl,
		IChartNode
	{
		#region Stock series draw helper functions

		//
		// Getting Stock sample screen coordinates.
		//
		private void BufferStockSeriesSamples(Arction.WPF.LightningChartUltimate.SeriesXY.StockSeries series, double axisMin, double axisMax, int channel, double startValue)
		{
			// When either IB or JB is null, SetSubNodeOwners is asked to resolve them from the
			// view; the second check stops buffering if they are still null, leaving every stored
			// list as it was.
			if (series.IB == null || series.JB == null)
			{
				series.SetSubNodeOwners(m_viewXY);
			}
			if (series.IB == null || series.JB == null)
			{
				return;
			}
			// scrollOffset is a pixel distance (a difference of two ValueToCoord results), and
			// shiftOnly marks the pass that moves existing primitives by it instead of rebuilding
			// them.
			bool shiftOnly = false;
			float scrollOffset = 0f;
			// The per-channel flag LG[channel] starts the decision, and an empty buffer forces a
			// rebuild: for channel 0 that is when CK and DK are both empty, or when TK is set, the
			// style is OptimizedCandleStick and EK is empty.
			bool recalculate = series.LG[channel];
			bool newSamples = false;
			if (channel == 0)
			{
				if (series.DK.Count + series.CK.Count < 1 || (series.TK && series.m_style == Arction.WPF.LightningChartUltimate.SeriesXY.StockStyle.OptimizedCandleStick && series.EK.Count < 1))
				{
					recalculate = true;
				}
			}
			else
			{
				if (series.GK.Count + series.FK.Count < 1 || (series.TK && series.m_style == Arction.WPF.LightningChartUltimate.SeriesXY.StockStyle.OptimizedCandleStick && series.HK.Count < 1))
				{
					recalculate = true;
				}
			}
			//
			// Check if chart is sequential, then new samples are added to series sequentally-->Calc only new range for the last sample and for new samples
			//
			Arction.WPF.LightningChartUltimate.Axes.AxisX axisX = series.IB;
			// lastValue stays -1 unless the x axis has ES set and the series has VJ > 0 points.
			double lastValue = -1.0;
			if (axisX.ES)
			{
				if (series.VJ > 0)
				{
					// The date of point VJ - 1 is turned into an axis value; if PK lies below it,
					// samples beyond PK exist, and startValue is moved back to PK. Example: PK =
					// 100 and the last point maps to 105, so newSamples is true and computing
					// starts at 100.
					lastValue = axisX.DateTimeToAxisValue(series.m_aDataPoints[series.VJ - 1].Date);
					if (series.PK < lastValue)
					{
						newSamples = true;
						startValue = series.PK;
					}
				}
			}
			// By De Morgan this is (mouse over and K is not CHNk.A and highlight is not None) or
			// SE.
			series.RE = !(!series.m_bMouseOver || series.K == Arction.WPF.LightningChartUltimate.Generals.CHNk.A || series.m_mouseHighlight == MouseOverHighlight.None) || series.SE;
			//
			// Calc samples.
			//
			if (recalculate || newSamples)
			{
				// UK keeps the start value of this rebuild, and the flag is cleared so the next
				// pass only rebuilds if it is set again or a list is empty.
				series.UK = startValue;
				series.LG[channel] = false;
				int startIndex = 0;
				double referenceValue = 0.0;
				// The reference value is read before CPB runs; for a channel other than 0 or 1 it
				// stays 0.0.
				if (channel == 0)
				{
					startIndex = 0;
					referenceValue = series.PK;
				}
				else
				{
					if (channel == 1)
					{
						startIndex = 0;
						referenceValue = series.QK;
					}
				}
				double extraOffset = 0.0;
				// CPB receives the visible axis range, the width SZ, both view margins, the
				// channel and the start value; startIndex and extraOffset are both zero here.
				StockSeriesPointCoordinates[] coordinates = series.CPB(axisMin, axisMax, SZ, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, channel, startValue, startIndex, extraOffset);
				// Read after CPB returns, so any change to PK or QK during this pass shows up as a
				// difference from referenceValue.
				double currentValue;
				if (channel == 0)
				{
					currentValue = series.PK;
				}
				else
				{
					currentValue = series.QK;
				}
				// A scroll offset is only computed for an axis with ES set in Scrolling mode, and
				// not when the reference value is double.MinValue.
				if (axisX.ES && referenceValue != double.MinValue && axisX.m_enumScrollMode == Arction.WPF.LightningChartUltimate.Views.ViewXY.XAxisScrollMode.Scrolling)
				{
                    if (newSamples)
                    {
						// With new samples, the offset is how far the old axis maximum CF lies
						// from the current one. Example: CF maps to x = 500 and axisMax to x =
						// 480, so the offset is 20 pixels.
						scrollOffset = (float)axisX.ValueToCoord(series.CF) - (float)axisX.ValueToCoord(axisMax);
                    }
                    else
                    {
						scrollOffset = (float)axisX.ValueToCoord(referenceValue) - (float)axisX.ValueToCoord(currentValue);
                    }
				}
				// ABC takes the new coordinates by ref, and only when CPB returned an array.
				if (coordinates != null)
				{
					series.ABC(channel, ref coordinates);
				}
			}
			else
			{
				// Without a rebuild, any axis with ES set leads to a shift-only pass; only
				// Scrolling mode gives it a non-zero offset, which is the CF-to-axisMax pixel
				// distance passed through OOC.
				if (axisX.ES)
				{
					if (axisX.m_enumScrollMode == Arction.WPF.LightningChartUltimate.Views.ViewXY.XAxisScrollMode.Scrolling)
					{
						scrollOffset = (float)(axisX.ValueToCoord(series.CF) - axisX.ValueToCoord(axisMax));
						scrollOffset = this.OOC(series, scrollOffset);
					}
					shiftOnly = true;
				}
			}
			//
			// Actually buffer the samples.
			//
			XI firstPrimitive = null;
			XI secondPrimitive = null;
			XI thirdPrimitive = null;
			StockSeriesPointCoordinates[] bufferedCoordinates = null;
			if (channel == 0)
			{
				if (axisX.m_enumScrollMode == Arction.WPF.LightningChartUltimate.Views.ViewXY.XAxisScrollMode.Scrolling)
				{
					// A shift-only pass goes through VI and GBC, a rebuilt pass through UI and
					// HBC; both get the same offset.
					if (shiftOnly)
					{
						firstPrimitive = this.m_rd.VI(series.CK, scrollOffset);
						secondPrimitive = this.m_rd.VI(series.DK, scrollOffset);
						thirdPrimitive = this.m_rd.VI(series.EK, scrollOffset);
						bufferedCoordinates = series.GBC(series.IK, scrollOffset);
					}
					else
					{
						// When the old maximum CF is beyond the new axisMax (for example CF = 200,
						// axisMax = 180), the offset is dropped to zero before the new primitives
						// are built.
						if ((double)series.CF > axisMax)
						{
							scrollOffset = 0f;
						}
						firstPrimitive = this.m_rd.UI(series.CK, scrollOffset);
						secondPrimitive = this.m_rd.UI(series.DK, scrollOffset);
						thirdPrimitive = this.m_rd.UI(series.EK, scrollOffset);
						bufferedCoordinates = series.HBC(series.IK, scrollOffset);
					}
					// FBC gets the final offset only in Scrolling mode.
					series.FBC(scrollOffset);
				}
				else
				{
					firstPrimitive = this.m_rd.UI(series.CK);
					secondPrimitive = this.m_rd.UI(series.DK);
					thirdPrimitive = this.m_rd.UI(series.EK);
					bufferedCoordinates = series.HBC(series.IK, scrollOffset);
				}
				// Each list is cleared and then holds at most one entry; a null result leaves its
				// list empty, which forces a rebuild on the next call.
				series.CK.Clear();
				series.DK.Clear();
				series.EK.Clear();
				series.IK.Clear();
				if (firstPrimitive != null)
				{
					series.CK.Add(firstPrimitive);
				}
				if (secondPrimitive != null)
				{
					series.DK.Add(secondPrimitive);
				}
				if (thirdPrimitive != null)
				{
					series.EK.Add(thirdPrimitive);
				}
				if (bufferedCoordinates != null)
				{
					series.IK.Add(bufferedCoordinates);
				}
				// CF records this axis maximum so the next pass measures scrolling against it; the
				// return keeps channel 0 out of the code for the other channel.
				series.CF = axisMax;
				return;
			}
			// Any channel other than 0 lands here, with no shift-only branch: its primitives
			// always go through UI and HBC, with FBC called before HBC in Scrolling mode.
			if (axisX.m_enumScrollMode == Arction.WPF.LightningChartUltimate.Views.ViewXY.XAxisScrollMode.Scrolling)
			{
				firstPrimitive = this.m_rd.UI(series.FK, scrollOffset);
				secondPrimitive = this.m_rd.UI(series.GK, scrollOffset);
				thirdPrimitive = this.m_rd.UI(series.HK, scrollOffset);
				series.FBC(scrollOffset);
				bufferedCoordinates = series.HBC(series.JK, scrollOffset);
			}
			else
			{
				firstPrimitive = this.m_rd.UI(series.FK);
				secondPrimitive = this.m_rd.UI(series.GK);
				thirdPrimitive = this.m_rd.UI(series.HK);
				bufferedCoordinates = series.HBC(series.JK, scrollOffset);
			}
			series.FK.Clear();
			series.GK.Clear();
			series.HK.Clear();
			series.JK.Clear();
			if (firstPrimitive != null)
			{
				series.FK.Add(firstPrimitive);
			}
			if (secondPrimitive != null)
			{
				series.GK.Add(secondPrimitive);
			}
			if (thirdPrimitive != null)
			{
				series.HK.Add(thirdPrimitive);
			}
			if (bufferedCoordinates != null)
			{
				series.JK.Add(bufferedCoordinates);
			}
			// As for channel 0, CF is updated last, after the lists have been refilled.
			series.CF = axisMax;
		}
		//
		// Drawing Stock samples.
		//
		private void DrawStockSeries(int channel, Arction.WPF.LightningChartUltimate.SeriesXY.StockSeries series, System.Drawing.RectangleF graphArea)
		{
			// Everything drawn below is clipped to graphArea.
			this.m_rd.SG(graphArea);
			// The first entries of the two primitive lists are drawn first; channel 0 reads CK and
			// DK, any other channel FK and GK.
			if (channel == 0)
			{
				if (0 < series.CK.Count)
				{
					this.m_rd.WI(series.CK[0]);
				}
				if (0 < series.DK.Count)
				{
					this.m_rd.WI(series.DK[0]);
				}
			}
			else
			{
				if (0 < series.FK.Count)
				{
					this.m_rd.WI(series.FK[0]);
				}
				if (0 < series.GK.Count)
				{
					this.m_rd.WI(series.GK[0]);
				}
			}
			// With TK set, CandleStick draws a box per stored point, OptimizedCandleStick draws
			// the single third primitive, and any other style draws nothing more.
			if (series.TK)
			{
				if (series.m_style == Arction.WPF.LightningChartUltimate.SeriesXY.StockStyle.CandleStick)
				{
					StockSeriesPointCoordinates[] coordinates = null;
					// Only channels 0 and 1 have coordinate lists; any other channel, or an empty
					// list, ends the drawing here.
					if (channel == 0 && 0 < series.IK.Count)
					{
						coordinates = series.IK[0];
					}
					else
					{
						if (channel == 1 && 0 < series.JK.Count)
						{
							coordinates = series.JK[0];
						}
					}
					if (coordinates == null)
					{
						return;
					}
					int count = coordinates.Length;
					for (int i = 0; i < count; i++)
					{
						StockSeriesPointCoordinates point = coordinates[i];
						// The half-pixel offset is handed to OMC with each rectangle.
						PointFloat offset = new PointFloat(0.5f, 0.5f);
						// The up or down Fill is shared by all points of the series, so its colors
						// are saved, overwritten with KK/LK or MK/NK for this point, and restored
						// after OMC so the configured colors survive.
						Fill fill = (point.CloseAboveOpen ? series.m_fillUp : series.m_fillDown);
						System.Drawing.Color originalColor = fill.m_color;
						System.Drawing.Color originalGradient = fill.m_colorGradient;
						fill.m_color = (point.CloseAboveOpen ? series.KK : series.MK);
						fill.m_colorGradient = (point.CloseAboveOpen ? series.LK : series.NK);
						// The final argument tells OMC whether the series has a UE set.
						this.OMC(point.Range, offset, fill, true, graphArea, 0.0, series.m_border.Style, series.m_border.m_fWidth, series.m_border.m_color1, series.m_border.m_color2, series.UE != null);
						fill.m_color = originalColor;
						fill.m_colorGradient = originalGradient;
					}
					return;
				}
				if (series.m_style == Arction.WPF.LightningChartUltimate.SeriesXY.StockStyle.OptimizedCandleStick)
				{
					if (channel == 0)
					{
						if (0 < series.EK.Count)
						{
							this.m_rd.WI(series.EK[0]);
							return;
						}
					}
					else
					{
						if (0 < series.HK.Count)
						{
							this.m_rd.WI(series.HK[0]);
							return;
						}
					}
				}
			}
			else
			{
				// With TK clear, per-point colors and widths come from the arrays VK, YK, ZK, AL
				// and BL, indexed by point, so each must have at least as many entries as there
				// are coordinates.
				StockSeriesPointCoordinates[] coordinates = null;
				if (channel == 0 && 0 < series.IK.Count)
				{
					coordinates = series.IK[0];
				}
				else
				{
					if (channel == 1 && 0 < series.JK.Count)
					{
						coordinates = series.JK[0];
					}
				}
				if (coordinates == null)
				{
					return;
				}
				int count = coordinates.Length;
				for (int j = 0; j < count; j++)
				{
					StockSeriesPointCoordinates point = coordinates[j];
					PointFloat offset = new PointFloat(0.5f, 0.5f);
					Fill fill = (point.CloseAboveOpen ? series.m_fillUp : series.m_fillDown);
					System.Drawing.Color originalColor = fill.m_color;
					System.Drawing.Color originalGradient = fill.m_colorGradient;
					System.Drawing.RectangleF range = coordinates[j].Range;
					// The rectangle is narrowed to VK[j] around its own center. Example: X = 100,
					// Width = 10, VK[j] = 6 gives X = 102 and Width = 6, keeping the center at
					// 105.
					range.X += range.Width / 2f - series.VK[j] / 2f;
					range.Width = (float)series.VK[j];
					if (point.CloseAboveOpen)
					{
						// YK/ZK (close above open) and AL/BL (close at or below open) are ARGB
						// integers turned into colors.
						fill.m_color = System.Drawing.Color.FromArgb(series.YK[j]);
						fill.m_colorGradient = System.Drawing.Color.FromArgb(series.ZK[j]);
					}
					else
					{
						fill.m_color = System.Drawing.Color.FromArgb(series.AL[j]);
						fill.m_colorGradient = System.Drawing.Color.FromArgb(series.BL[j]);
					}
					// A highlighted series (K not CHNk.A, or SE set) blends each point 50 percent
					// toward BZ for Blink or toward DefaultColors.I for Simple; RE is set again
					// for every point.
					if (series.K != Arction.WPF.LightningChartUltimate.Generals.CHNk.A || series.SE)
					{
						if (series.m_mouseHighlight == MouseOverHighlight.Blink)
						{
							series.RE = true;
							// QZ is incremented once for every point drawn with Blink
							// highlighting.
							QZ++;
							fill.m_color = ChartTools.CalcGradient(fill.m_color, BZ, 50.0);
							fill.m_colorGradient = ChartTools.CalcGradient(fill.m_colorGradient, BZ, 50.0);
						}
						else
						{
							if (series.m_mouseHighlight == MouseOverHighlight.Simple)
							{
								series.RE = true;
								fill.m_color = ChartTools.CalcGradient(fill.m_color, DefaultColors.I, 50.0);
								fill.m_colorGradient = ChartTools.CalcGradient(fill.m_colorGradient, DefaultColors.I, 50.0);
							}
							else
							{
								series.RE = false;
							}
						}
					}
					else
					{
						series.RE = false;
					}
					// The narrowed rectangle, not point.Range, is drawn, and the shared Fill's
					// colors are put back afterwards.
					this.OMC(range, offset, fill, true, graphArea, 0.0, series.m_border.Style, series.m_border.m_fWidth, series.m_border.m_color1, series.m_border.m_color2, series.UE != null);
					fill.m_color = originalColor;
					fill.m_colorGradient = originalGradient;
				}
			}
		}
		#endregion
		#region Draw constant lines and bands
		//
		// Draw constant lines.
		//
		private void DrawConstantLines(Arction.WPF.LightningChartUltimate.Axes.AxisX axisX, GI layer, System.Drawing.Rectangle graphArea)
		{
			// The renderer's antialias state is saved because DG switches it for each line; it is
			// restored after the loops.
			bool antialiasing = this.m_rd.FC;
			float segmentTop = 0f;
			float segmentHeight = 0f;
			bool hidden = false;
			// Without an axis layout object, the layout counts as Layered, which never limits
			// lines to a stack segment.
			YAxesLayout yAxesLayout = YAxesLayout.Layered;
			if (this.m_viewXY.m_axisLayout != null)
			{
				yAxesLayout = this.m_viewXY.m_axisLayout.m_YAxesLayout;
			}
			// Every constant line is visited once per y axis, and the segment top and height are
			// fetched for that axis, but a line is drawn only on the pass whose axis equals its JB
			// and only when its IB is axisX.
			foreach (Arction.WPF.LightningChartUltimate.Axes.AxisY axisY in this.m_viewXY.m_listYAxes)
			{
				axisY.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
				foreach (ConstantLine line in this.m_viewXY.m_listConstantLineSeries)
				{
					// Owners are resolved and both RED and SED are checked for every line on every
					// y-axis pass, before the axis match; a failing check throws ChartException
					// with InvalidAxisIndexForSeries.
					if (line.A == null || line.B == null)
					{
						line.SetSubNodeOwners(m_viewXY);
					}
					if (!this.m_viewXY.RED(line))
					{
						throw new ChartException(ErrorType.InvalidAxisIndexForSeries, "", System.DateTime.Now);
					}
					if (!this.m_viewXY.SED(line))
					{
						throw new ChartException(ErrorType.InvalidAxisIndexForSeries, "", System.DateTime.Now);
					}
					if (line.JB == axisY && line.IB == axisX)
					{
						bool drawNow = false;
						// A line marked behind is drawn only in layer GI.A, any other line only in
						// GI.B.
						if (line.m_bIsBehind && layer == GI.A)
						{
							drawNow = true;
						}
						else
						{
							if (!line.m_bIsBehind && layer == GI.B)
							{
								drawNow = true;
							}
						}
						// SVB sets hidden for this line, and a hidden line is skipped.
						line.SVB(ref hidden);
						if (drawNow && line.m_bVisible && !hidden)
						{
							// The cached primitive SU is dropped, and so rebuilt, when the line is
							// highlighted with a highlight mode other than None, when K differs
							// from L, or when SE is set; otherwise the cached SU is drawn again.
							if (line.K != Arction.WPF.LightningChartUltimate.Generals.CHNk.A && line.m_mouseHighlight != MouseOverHighlight.None || (line.K != line.L || line.SE))
							{
								line.SU = null;
							}
							// Antialiasing is switched on only for LineAntialias.Normal.
							this.m_rd.DG(line.m_lineStyle.m_enumAntiAliasing == LineAntialias.Normal);
							if (line.SU == null)
							{
								// The y coordinate is computed within the current axis's graph
								// segment.
								float yscreenCoord_InMouseOperations = axisY.YFC(line.m_dValue, segmentTop, segmentHeight);
								if (line.K != Arction.WPF.LightningChartUltimate.Generals.CHNk.A || line.SE)
								{
									System.Drawing.Color highlightColor = DefaultColors.I;
									float widthIncrease = 0f;
									// Blink blends 50 percent toward BZ and Simple toward
									// DefaultColors.I, both adding 2 pixels of width (a 1-pixel
									// line becomes 3); any other mode blends with the line's own
									// color and adds nothing.
									if (line.m_mouseHighlight == MouseOverHighlight.Blink)
									{
										line.RE = true;
										highlightColor = this.BZ;
										QZ++;
										widthIncrease = 2f;
									}
									else
									{
										if (line.m_mouseHighlight == MouseOverHighlight.Simple)
										{
											line.RE = true;
											highlightColor = DefaultColors.I;
											widthIncrease = 2f;
										}
										else
										{
											highlightColor = line.m_lineStyle.m_color;
											line.RE = false;
										}
									}
									// A new LineStyle carries the highlighted width and color, so
									// the line's own m_lineStyle is not changed.
									LineStyle lineStyle = new LineStyle(null);
									lineStyle.m_fWidth = line.m_lineStyle.m_fWidth + widthIncrease;
									lineStyle.m_enumPattern = line.m_lineStyle.m_enumPattern;
									lineStyle.m_iPatternScale = line.m_lineStyle.m_iPatternScale;
									lineStyle.m_enumJointMitering = line.m_lineStyle.m_enumJointMitering;
									lineStyle.m_color = ChartTools.CalcGradient(line.m_lineStyle.m_color, highlightColor, 50.0);
									lineStyle.m_enumAntiAliasing = line.m_lineStyle.m_enumAntiAliasing;
                                    // The segment runs from minus the line width to SZ plus the
                                    // line width at the computed y.
                                    line.SU = this.m_rd.ZG(new PointFloat[]
                                    {
                                        new PointFloat(-line.m_lineStyle.m_fWidth, yscreenCoord_InMouseOperations),
                                        new PointFloat((float)SZ + line.m_lineStyle.m_fWidth, yscreenCoord_InMouseOperations)
                                    }, false, lineStyle, true, false);
								}
								else
								{
									line.RE = false;
                                    line.SU = this.m_rd.ZG(new PointFloat[]
									{
										new PointFloat(-line.m_lineStyle.m_fWidth, yscreenCoord_InMouseOperations),
										new PointFloat((float)SZ + line.m_lineStyle.m_fWidth, yscreenCoord_InMouseOperations)
									}, false, line.m_lineStyle, true, false);
								}
								// TU spans the plot between the margins, centered on y with the
								// line width as height. Example: y = 200.7 and width 3 give top
								// (int)199.2 = 199 and height 3.
								line.TU = new System.Drawing.Rectangle(m_viewXY.m_iMarginLeft,
									 (int)(yscreenCoord_InMouseOperations - line.m_lineStyle.m_fWidth / 2f),
									 SZ - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight,
									 (int)(line.m_lineStyle.m_fWidth));
							}
							// A line limited to its stack segment is clipped to that segment
							// (intersected with graphArea) only in Stacked or Segmented layout;
							// otherwise graphArea is the clip.
							if (line.m_bLimitYToStackSegment)
							{
								if (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented)
								{
									System.Drawing.RectangleF sceneViewRect = new System.Drawing.RectangleF((float)graphArea.Left, segmentTop, (float)graphArea.Width, segmentHeight);
									sceneViewRect.Intersect(graphArea);
									this.m_rd.SG(sceneViewRect);
								}
								else
								{
									this.m_rd.SG(graphArea);
								}
							}
							else
							{
								this.m_rd.SG(graphArea);
							}
							// With UE set, the stencil is cleared, UG receives KW, the HLC mask
							// built over the x axis range and segment is applied with VG before
							// the line is drawn, and WG is called after it.
							if (line.UE != null)
							{
								m_rd.TD.Clear(SharpDX.Direct3D9.ClearFlags.Stencil, DBB, 1.0f, 0);
								this.m_rd.UG(this.KW);
								XI mask = this.HLC(line, axisX.m_dMinimum, axisX.m_dMaximum, segmentTop, segmentHeight);
								this.m_rd.VG(mask);
							}
							this.m_rd.WI(line.SU);
							if (line.UE != null)
							{
								this.m_rd.WG();
							}
						}
					}
				}
			}
			// The antialias state saved at the start is put back.
			this.m_rd.DG(antialiasing);
		}
		//
		// Draw bands.
		//
		private void DrawBands(Arction.WPF.LightningChartUltimate.Axes.AxisX axisX, GI layer, double minimum, double maximum, int channel,  System.Drawing.Rectangle graphArea)
		{
			// These values carry over from band to band; hidden is set again by SVB for each band.
			float segmentTop = 0f;
			float segmentHeight = 0f;
			float yTop = 0f;
			float yHeight = 0f;
			float bandStart = 0f;
			float bandEnd = 0f;
			bool hidden = false;
			YAxesLayout yAxesLayout = YAxesLayout.Layered;
			if (this.m_viewXY.m_axisLayout != null)
			{
				yAxesLayout = this.m_viewXY.m_axisLayout.m_YAxesLayout;
			}
			foreach (Arction.WPF.LightningChartUltimate.SeriesXY.Band band in this.m_viewXY.m_listBands)
			{
				// Begin and end may be given in either order; the min/max pair is what the overlap
				// test uses.
				double bandMin = Math.Min(band.m_dValueBegin, band.m_dValueEnd);
				double bandMax = Math.Max(band.m_dValueBegin, band.m_dValueEnd);
				// Owners are resolved only when the axis named by the binding is missing.
				if ((band.IB == null && band.m_enumBinding == AxisBinding.XAxis) || (band.JB == null && band.m_enumBinding == AxisBinding.YAxis))
				{
					band.SetSubNodeOwners(m_viewXY);
				}
				// Processing continues only when the axis the band is bound to is present; RED is
				// checked for X-bound bands and SED for Y-bound bands, and a failure throws
				// ChartException.
				if (band.IB != null || band.m_enumBinding != AxisBinding.XAxis)
				{
					if (band.JB != null || band.m_enumBinding != AxisBinding.YAxis)
					{
						if (band.m_enumBinding == AxisBinding.XAxis && !this.m_viewXY.RED(band))
						{
							throw new ChartException(ErrorType.InvalidAxisIndexForSeries, "", System.DateTime.Now);
						}
						if (band.m_enumBinding == AxisBinding.YAxis && !this.m_viewXY.SED(band))
						{
							throw new ChartException(ErrorType.InvalidAxisIndexForSeries, "", System.DateTime.Now);
						}
						if (band.IB != null || band.m_enumBinding != AxisBinding.XAxis)
						{
							if (band.JB != null || band.m_enumBinding != AxisBinding.YAxis)
							{
								if (band.m_bVisible)
								{
									// X-bound bands are drawn only for their own x axis; Y-bound
									// bands do not depend on axisX.
									if (band.IB == axisX || band.m_enumBinding != AxisBinding.XAxis)
									{
										// An X-bound band is skipped unless it overlaps [minimum,
										// maximum]. Example: with 0..10 visible, 12..15 is skipped
										// and 8..12 is drawn.
										if (band.m_enumBinding != AxisBinding.XAxis || (maximum >= bandMin && bandMax >= minimum))
										{
											// Each band's own check sets the flag before it is
											// tested, so only the band it hides is left out.
											band.SVB(ref hidden);
											if (!hidden)
											{
												System.Drawing.Rectangle sceneViewRect;
												// X-bound bands are clipped to graphArea, Y-bound
												// bands to the view's DFB rectangle.
												if (band.m_enumBinding == AxisBinding.XAxis)
												{
													sceneViewRect = graphArea;
												}
												else
												{
													sceneViewRect = this.m_viewXY.DFB;
												}
												Arction.WPF.LightningChartUltimate.Axes.AxisY axisY = band.JB;
												bool hasAxisY = axisY != null;
												// The stack-segment limit applies only when the band
												// has a y axis and the layout is Stacked or
												// Segmented.
												if (hasAxisY && band.m_bLimitYToStackSegment)
												{
													axisY.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
													if (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented)
													{
														System.Drawing.RectangleF segmentRect = new System.Drawing.RectangleF((float)m_viewXY.DFB.Left, segmentTop, (float)m_viewXY.DFB.Width, segmentHeight);
														segmentRect.Intersect(sceneViewRect);
														this.m_rd.SG(segmentRect);
													}
													else
													{
														this.m_rd.SG(sceneViewRect);
													}
												}
												else
												{
													this.m_rd.SG(sceneViewRect);
												}
												// Fill color, gradient and bitmap tint are saved
												// because the highlight overwrites them on the
												// band's own Fill.
												System.Drawing.Color originalColor = band.m_fill.m_color;
												System.Drawing.Color originalGradient = band.m_fill.m_colorGradient;
												System.Drawing.Color originalTint = band.m_fill.m_bitmapFill.m_imageTintColor;
												// Highlighting blends 40 percent toward BZ (Blink,
												// which also increments QZ) or DefaultColors.I
												// (Simple), tint included.
												if (band.K != Arction.WPF.LightningChartUltimate.Generals.CHNk.A || band.SE)
												{
													if (band.m_mouseHighlight == MouseOverHighlight.Blink)
													{
														band.RE = true;
														band.m_fill.m_color = ChartTools.CalcGradient(band.m_fill.m_color, this.BZ, 40.0);
														band.m_fill.m_colorGradient = ChartTools.CalcGradient(band.m_fill.m_colorGradient, this.BZ, 40.0);
														band.m_fill.m_bitmapFill.m_imageTintColor = ChartTools.CalcGradient(band.m_fill.m_bitmapFill.m_imageTintColor, this.BZ, 40.0);
														QZ++;
													}
													else
													{
														if (band.m_mouseHighlight == MouseOverHighlight.Simple)
														{
															band.RE = true;
															band.m_fill.m_color = ChartTools.CalcGradient(band.m_fill.m_color, DefaultColors.I, 40.0);
															band.m_fill.m_colorGradient = ChartTools.CalcGradient(band.m_fill.m_colorGradient, DefaultColors.I, 40.0);
															band.m_fill.m_bitmapFill.m_imageTintColor = ChartTools.CalcGradient(band.m_fill.m_bitmapFill.m_imageTintColor, DefaultColors.I, 40.0);
														}
														else
														{
															band.RE = false;
														}
													}
												}
												else
												{
													band.RE = false;
												}
												if (band.m_enumBinding == AxisBinding.YAxis)
												{
													bool drawNow = false;
													if (band.m_bIsBehind && layer == GI.A)
													{
														drawNow = true;
													}
													else
													{
														if (!band.m_bIsBehind && layer == GI.B)
														{
															drawNow = true;
														}
													}
													if (drawNow)
													{
														// The band's y values are mapped within its axis
														// segment and ordered so bandStart is never above
														// bandEnd.
														band.JB.GetGraphSegmentTopAndHeight(out yTop, out yHeight);
														float beginCoord = band.JB.YFC(band.m_dValueBegin, yTop, yHeight);
														float endCoord = band.JB.YFC(band.m_dValueEnd, yTop, yHeight);
														if (beginCoord > endCoord)
														{
															bandEnd = beginCoord;
															bandStart = endCoord;
														}
														else
														{
															bandStart = beginCoord;
															bandEnd = endCoord;
														}
														// The margin is the border width truncated to an
														// integer plus one. Example: width 2.5 gives 3
														// pixels added on each side, beyond both plot
														// margins.
														float borderMargin = (int)band.m_fBorderWidth + 1f;
														System.Drawing.RectangleF range = new System.Drawing.RectangleF((float)this.m_viewXY.m_iMarginLeft - borderMargin, bandStart, (float)(SZ - this.m_viewXY.m_iMarginRight - this.m_viewXY.m_iMarginLeft) + 2f * borderMargin, bandEnd - bandStart + 0.5f);
														// XU has the same top and height but no border
														// margin and is 2 pixels narrower than the plot;
														// with title auto placement on it is intersected
														// with DFB.
														band.XU = new System.Drawing.RectangleF(this.m_viewXY.m_iMarginLeft, bandStart, SZ - this.m_viewXY.m_iMarginRight - this.m_viewXY.m_iMarginLeft - 2, range.Height);
														if (this.m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement && band.m_title.m_bAutoPlacement)
														{
															band.XU.Intersect(this.m_viewXY.DFB);
														}
														List<System.Drawing.RectangleF> ranges = new List<System.Drawing.RectangleF>();
														ranges.Add(range);
														List<Fill> fills = new List<Fill>();
														fills.Add(band.m_fill);
														// A masked band clears the stencil, passes UG a
														// white primitive built from the band rectangle,
														// then applies the HLC mask before YOC draws.
														bool masked = band.UE != null;
														if (masked)
														{
                                                            m_rd.TD.Clear(SharpDX.Direct3D9.ClearFlags.Stencil, DBB, 1.0f, 0);
                                                            this.m_rd.UG(this.m_rd.ZH(ranges.ToArray(), System.Drawing.Color.White, System.Drawing.Color.White, Direction.None, 0f, System.Drawing.Color.White));
															XI mask = this.HLC(band, minimum, maximum, yTop, yHeight);
															this.m_rd.VG(mask);
														}
														YOC(ranges, fills, 0.0, band.m_fBorderWidth, band.m_colorBorder, masked);
														// A visible title is drawn through ZOC; an invisible
														// one is passed to KJC.
														if (band.m_title.m_bVisible)
														{
															this.ZOC(band, channel,  graphArea);
														}
														else
														{
															this.m_viewXY.m_autoLabelLocator.KJC(band.m_title);
														}
														if (masked)
														{
															this.m_rd.WG();
														}
													}
												}
												else
												{
													if (band.m_enumBinding == AxisBinding.XAxis)
													{
														bool drawNow = false;
														if (band.m_bIsBehind && layer == GI.A)
														{
															drawNow = true;
														}
														else
														{
															if (!band.m_bIsBehind && layer == GI.B)
															{
																drawNow = true;
															}
														}
														if (drawNow)
														{
															// The x values are mapped with YFC over
															// minimum..maximum and ordered so bandStart is never
															// right of bandEnd.
															float beginCoord = axisX.YFC(band.m_dValueBegin, minimum, maximum);
															float endCoord = axisX.YFC(band.m_dValueEnd, minimum, maximum);
															if (endCoord > beginCoord)
															{
																bandEnd = endCoord;
																bandStart = beginCoord;
															}
															else
															{
																bandStart = endCoord;
																bandEnd = beginCoord;
															}
															// A band lying wholly left of the left margin or
															// right of SZ minus the right margin is not drawn;
															// its title goes to KJC and the colors are put back.
															if (bandEnd < this.m_viewXY.m_iMarginLeft || SZ - this.m_viewXY.m_iMarginRight < bandStart)
															{
																this.m_viewXY.m_autoLabelLocator.KJC(band.m_title);
																band.m_fill.m_color = originalColor;
																band.m_fill.m_colorGradient = originalGradient;
																band.m_fill.m_bitmapFill.m_imageTintColor = originalTint;
															}
															else
															{
																float borderWidth = band.m_fBorderWidth;
																// The rectangle covers DFB's height plus the border
																// width above and below; with title auto placement
																// it is clipped to graphArea, and an empty result
																// skips drawing.
																System.Drawing.RectangleF range = new System.Drawing.RectangleF(bandStart, this.m_viewXY.DFB.Top - borderWidth, bandEnd - bandStart + 0.5f, (float)this.m_viewXY.DFB.Height + borderWidth * 2f);
																if (this.m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement && band.m_title.m_bAutoPlacement)
																{
																	range.Intersect(graphArea);
																}
																if (range.Width <= 0f || range.Height <= 0f)
																{
																	this.m_viewXY.m_autoLabelLocator.KJC(band.m_title);
																	band.m_fill.m_color = originalColor;
																	band.m_fill.m_colorGradient = originalGradient;
																	band.m_fill.m_bitmapFill.m_imageTintColor = originalTint;
																}
																else
																{
																	// Drawing uses the full rectangle rebuilt from
																	// bandStart and bandEnd, not the clipped one from
																	// the test above.
																	range = new System.Drawing.RectangleF(bandStart, this.m_viewXY.DFB.Top - borderWidth, bandEnd - bandStart + 0.5f, (float)this.m_viewXY.DFB.Height + borderWidth * 2f);
																	List<System.Drawing.RectangleF> ranges = new List<System.Drawing.RectangleF>();
																	ranges.Add(range);
																	List<Fill> fills = new List<Fill>();
																	fills.Add(band.m_fill);
																	bool masked = band.UE != null;
																	if (masked)
																	{
                                                                        m_rd.TD.Clear(SharpDX.Direct3D9.ClearFlags.Stencil, DBB, 1.0f, 0);
                                                                        this.m_rd.UG(this.m_rd.ZH(ranges.ToArray(), System.Drawing.Color.White, System.Drawing.Color.White, Direction.None, 0f, System.Drawing.Color.White));
																		XI mask = this.HLC(band, minimum, maximum, this.m_viewXY.DFB.Top, this.m_viewXY.DFB.Height);
																		this.m_rd.VG(mask);
																	}
																	this.YOC(ranges, fills, 0.0, band.m_fBorderWidth, band.m_colorBorder, masked);
																	// VU (channel 0) or WU (other channels) holds the
																	// full rectangle while ZOC runs, and afterwards
																	// holds it intersected with graphArea.
																	if (channel == 0)
																	{
																		band.VU = range;
																	}
																	else
																	{
																		band.WU = range;
																	}
																	if (band.m_title.m_bVisible)
																	{
																		this.ZOC(band, channel,  graphArea);
																	}
																	else
																	{
																		this.m_viewXY.m_autoLabelLocator.KJC(band.m_title);
																	}
																	range.Intersect(graphArea);
																	if (channel == 0)
																	{
																		band.VU = range;
																	}
																	else
																	{
																		band.WU = range;
																	}
																	if (masked)
																	{
																		this.m_rd.WG();
																	}
																}
															}
														}
													}
												}
												// The saved colors are restored for every band that
												// passed the hidden check, so highlight blending
												// never stays in the band's Fill.
												band.m_fill.m_color = originalColor;
												band.m_fill.m_colorGradient = originalGradient;
												band.m_fill.m_bitmapFill.m_imageTintColor = originalTint;
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
		#endregion
	}
	#endregion
}
