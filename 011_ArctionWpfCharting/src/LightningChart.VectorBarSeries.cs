/*
 * Draws the bar series bound to one X axis, working through each Y axis in turn. For each Y axis
 * it collects the visible, non-hidden series tied to both axes. It passes them to dmwpn, dmwpj and
 * dmwpi to build bar groups and their layout. It then draws in three passes: shadows for every
 * series, then the bars with any highlight colouring, then the value labels. When stacking is not
 * Default, the label boxes and text are queued and drawn only after every bar on that Y axis.
 * Around each series, the rectangle from wtenx.qpnie is handed back to qpnif afterwards, and each
 * qpnhl…qpnhm block is matched by qpnho.
 */
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.RenderingEngine11;
using Arction.RenderingEngine9;
using Microsoft.Win32.SafeHandles;
using SharpDX;
using SharpDX.Direct2D1;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Policy;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.TextFormatting;
using Arction.Wpf.Charting.SeriesXY;
using System.Windows.Interop;
using System.ComponentModel.Composition;
using System.Windows.Markup;

namespace Arction.Wpf.Charting
{
	public sealed partial class LightningChart : ContentControl, IWeakEventListener, IChartNode, IChartNodeInt, IDisposable
	{
		/// <summary>
		/// xRange, when given, replaces the axis minimum and maximum only for grouping (dmwpn) and
		/// width (dmwpj); dmxbr always receives the axis's own m_dMinimum and m_dMaximum.
		/// </summary>
		private void RenderBarSeriesForXAxis(Axes.AxisX axisX, RectangleRD graphRect, fxplx xRange = null)
		{
			float segmentTop = 0f;
			float segmentHeight = 0f;
			double xMin = axisX.m_dMinimum;
			double xMax = axisX.m_dMaximum;
			if (xRange != null)
			{
				xMin = xRange.jrdug;
				xMax = xRange.jrduh;
			}
			// A null Y axis list gives a count of zero, so the method draws nothing at all.
			int yAxisCount = (this.m_viewXY.m_listYAxes != null) ? this.m_viewXY.m_listYAxes.Count : 0;
			// clipBeforeMask decides whether the rectangle passed to qpnif is applied before or
			// after the qpnhl…qpnhm mask block in the shadow and bar passes.
			bool clipBeforeMask = this.wtenw.yphqk != fxpkg.wayrw;
			for (int i = 0; i < yAxisCount; i++)
			{
				Axes.AxisY axisY = this.m_viewXY.m_listYAxes[i];
				// segmentTop and segmentHeight belong to this Y axis; they feed the zero level,
				// segment-limited clipping, the StackSegmentTop and StackSegmentBottom label
				// positions, and dmxbr.
				axisY.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
				List<BarSeries> seriesList = new List<BarSeries>();
				int maxValueCount = 0;
				float zeroLevelY = axisY.tgprl(0.0, segmentTop, segmentHeight);
				// hidden is declared once per Y axis, not once per series, and is passed by ref
				// into ompas; its value after that call decides whether the series is kept.
				bool hidden = false;
				int barSeriesCount = (this.m_viewXY.m_listBarSeries != null) ? this.m_viewXY.m_listBarSeries.Count : 0;
				for (int j = 0; j < barSeriesCount; j++)
				{
					BarSeries barSeries = this.m_viewXY.m_listBarSeries[j];
					if (barSeries.m_bVisible)
					{
						// When ompaj returns false, yvwgk is run before the axis checks below.
						if (!barSeries.ompaj(this.m_viewXY))
						{
							barSeries.yvwgk(this.m_viewXY);
						}
						// Any visible series that fails tfaei or tfaej throws, which aborts the
						// whole render rather than skipping that one series.
						if (!this.m_viewXY.tfaei(barSeries))
						{
							throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, fxpqt.yfrbm(25549));
						}
						if (barSeries.cjklr == axisX)
						{
							if (!this.m_viewXY.tfaej(barSeries))
							{
								throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, fxpqt.yfrbm(25474));
							}
							// A series is kept only when its cjklr is this axisX and its cjkls is
							// this axisY.
							if (barSeries.cjkls == axisY)
							{
								barSeries.ompas(ref hidden);
								if (!hidden)
								{
									seriesList.Add(barSeries);
									// maxValueCount ends as the longest m_aValues among the kept
									// series; lengths 3 and 5 give 5.
									int valueCount = barSeries.m_aValues.Length;
									if (valueCount > maxValueCount)
									{
										maxValueCount = valueCount;
									}
								}
							}
						}
					}
				}
				List<fxplg> groups = new List<fxplg>();
				// dmwpn fills groups and returns the group count, which both dmwpj and dmwpi rely
				// on.
				int groupCount = this.dmwpn(seriesList, maxValueCount, ref groups, xMin, xMax);
				axisY.cjmbb = groups;
				int groupWidth = this.dmwpj(axisX, groupCount, groups, xRange);
				this.dmwpi(axisX, segmentTop, segmentHeight, axisY, groupWidth, groupCount, zeroLevelY, groups);
				// Both fields are cleared first, so a Y axis with no groups ends up with null
				// first and last groups instead of values left over from an earlier render.
				axisY.cjlzk = null;
				axisY.cjlzl = null;
				if (groupCount > 0)
				{
					axisY.cjlzk = groups[0];
					axisY.cjlzl = groups[groups.Count - 1];
				}
				// These four edges are used to cull shadows and to test whether a label is visible
				// at all.
				float left = graphRect.Left;
				float right = graphRect.Right;
				float top = graphRect.Top;
				float bottom = graphRect.Bottom;
				// graphMask is built once per Y axis, used in every mask block of the shadow and
				// bar passes, and disposed before the deferred-label pass.
				fxpqn graphMask = this.wtenx.qpnib(graphRect, 0.0, ColorRD.White, ColorRD.White, 0.0);
				// Layered is the fallback when there is no axis layout; under it, segment limiting
				// never applies.
				YAxesLayout yaxesLayout = YAxesLayout.Layered;
				if (this.m_viewXY.m_axisLayout != null)
				{
					yaxesLayout = this.m_viewXY.m_axisLayout.m_YAxesLayout;
				}
				int seriesCount = seriesList.Count;
				// The shadow pass runs over all kept series before any bar is drawn, so no series'
				// shadow is painted over another series' bars on this Y axis.
				for (int k = 0; k < seriesCount; k++)
				{
					BarSeries shadowSeries = seriesList[k];
					fxpqn seriesClip = null;
					bool hasClipping = shadowSeries.cjljn != null;
					if (hasClipping)
					{
						// A separate seriesClip is built in each pass and disposed at the end of
						// that pass's iteration.
						seriesClip = this.dmxbr(shadowSeries, axisX.m_dMinimum, axisX.m_dMaximum, segmentTop, segmentHeight);
					}
					if (shadowSeries.m_shadow.m_bVisible)
					{
						RectangleRD previousClip = this.wtenx.qpnie();
						// There is one shadow rectangle per bar rectangle in cjlaj.wfikf, so the
						// indices of the two arrays match.
						RectangleRD[] shadowRects = new RectangleRD[shadowSeries.cjlaj.wfikf.Count];
						for (int s = 0; s < shadowSeries.cjlaj.wfikf.Count; s++)
						{
							RectangleRD barRect = shadowSeries.cjlaj.wfikf[s];
							// The shadow's extent is the union of the bar and the bar moved by the
							// offset. If that union lies wholly outside graphRect, the shadow is
							// culled. Example: Right=10 and offset X=5 give an extent ending at
							// 15; with left=20 the shadow is culled.
							if (Math.Max(barRect.Right + shadowSeries.m_shadow.m_offset.m_iX, barRect.Right) < left || right < Math.Min(barRect.Left, barRect.Left + shadowSeries.m_shadow.m_offset.m_iX) || Math.Max(barRect.Bottom, barRect.Bottom + shadowSeries.m_shadow.m_offset.m_iY) < top || bottom < Math.Min(barRect.Top, barRect.Top + shadowSeries.m_shadow.m_offset.m_iY))
							{
								// A culled entry keeps its default zero X, Y and Height from the
								// new array; only Width is set, to 0.
								shadowRects[s].Width = 0f;
							}
							else
							{
								shadowRects[s].X = barRect.X + shadowSeries.m_shadow.m_offset.m_iX;
								shadowRects[s].Y = barRect.Y + shadowSeries.m_shadow.m_offset.m_iY;
								shadowRects[s].Width = barRect.Width;
								shadowRects[s].Height = barRect.Height;
							}
						}
						// All shadow rectangles become one geometry in the shadow colour cjkkl,
						// drawn by qpnhr below.
						fxpqn shadowGeometry = this.wtenx.qpnik(shadowRects, shadowSeries.m_shadow.cjkkl, shadowSeries.m_shadow.cjkkl, Direction.LeftToRight, 0f, shadowSeries.m_shadow.cjkkl);
						// Limiting to the stack segment applies only in the Stacked and Segmented
						// layouts; otherwise the clip is the whole graph rectangle.
						if (shadowSeries.m_bLimitYToStackSegment && (yaxesLayout == YAxesLayout.Stacked || yaxesLayout == YAxesLayout.Segmented))
						{
							// The segment strip spans the graph width and is intersected with
							// graphRect so it never reaches beyond the graph.
							RectangleRD segmentRect = new RectangleRD(graphRect.Left, segmentTop, graphRect.Width, segmentHeight);
							segmentRect.Intersect(graphRect);
							if (clipBeforeMask)
							{
								this.wtenx.qpnif(segmentRect);
							}
							// The mask sequence is qpnhl, qpnhi(graphMask), qpnhn(seriesClip),
							// then qpnhm. It is closed by qpnho after drawing, under the same
							// hasClipping test.
							if (hasClipping)
							{
								this.wtenx.qpnhl();
								this.wtenx.qpnhi(graphMask);
								this.wtenx.qpnhn(seriesClip);
								this.wtenx.qpnhm();
							}
							if (!clipBeforeMask)
							{
								this.wtenx.qpnif(segmentRect);
							}
						}
						else
						{
							if (clipBeforeMask)
							{
								this.wtenx.qpnif(graphRect);
							}
							if (hasClipping)
							{
								this.wtenx.qpnhl();
								this.wtenx.qpnhi(graphMask);
								this.wtenx.qpnhn(seriesClip);
								this.wtenx.qpnhm();
							}
							if (!clipBeforeMask)
							{
								this.wtenx.qpnif(graphRect);
							}
						}
						this.wtenx.qpnhr(shadowGeometry, true);
						this.wtenx.qpnif(previousClip);
					}
					else
					{
						// With the shadow turned off, cjlai is cleared.
						shadowSeries.cjlai = null;
					}
					if (hasClipping)
					{
						this.wtenx.qpnho();
					}
					DrawData.Dispose(seriesClip);
				}
				// These five lists are parallel. Entries are added together only for labels that
				// are deferred and visible, so index q refers to the same label in every list.
				List<List<BatchTextDrawItem>> deferredLabelItems = new List<List<BatchTextDrawItem>>();
				List<BarSeries> deferredSeries = new List<BarSeries>();
				List<RectangleRD> deferredLabelRects = new List<RectangleRD>();
				List<RectangleRD> deferredClips = new List<RectangleRD>();
				List<bool> deferredSegmentFlags = new List<bool>();
				for (int m = 0; m < seriesCount; m++)
				{
					BarSeries drawSeries = seriesList[m];
					fxpqn seriesClip = null;
					bool hasClipping = drawSeries.cjljn != null;
					if (hasClipping)
					{
						seriesClip = this.dmxbr(drawSeries, axisX.m_dMinimum, axisX.m_dMaximum, segmentTop, segmentHeight);
					}
					// If the series has no rectangles, no bars or labels are drawn, but the clip
					// is still restored and FreeDrawData still runs.
					int rectCount = drawSeries.cjlaj.wfikf.Count;
					RectangleRD previousClip = this.wtenx.qpnie();
					if (0 < rectCount)
					{
						bool highlighted = drawSeries.IsHighlighted();
						if (highlighted)
						{
							drawSeries.cjklw.CalculateGradient(ColorRD.Black, 50.0);
						}
						// cjkks records this frame's highlight state. CalculateGradient is called
						// on the border colour cjklw with black at 50 only when highlighted.
						drawSeries.cjkks = highlighted;
						// wfikh is padded with copies of m_fill from Fill.ctbrg until there is one
						// fill per rectangle, because DrawBarRectangles indexes both lists with
						// the same index.
						while (drawSeries.cjlaj.wfikh.Count < rectCount)
						{
							drawSeries.cjlaj.wfikh.Add(Fill.ctbrg(drawSeries.m_fill, true));
						}
						// When there are more fills than rectangles, rigrf is given the rectangle
						// count as the start and the surplus as the count.
						if (drawSeries.cjlaj.wfikh.Count > drawSeries.cjlaj.wfikf.Count)
						{
							for (int n = drawSeries.cjlaj.wfikf.Count; n < drawSeries.cjlaj.wfikh.Count; n++)
							{
								drawSeries.rigrf(drawSeries.cjlaj.wfikf.Count, drawSeries.cjlaj.wfikh.Count - drawSeries.cjlaj.wfikf.Count);
							}
						}
						int fillCount = drawSeries.cjlaj.wfikh.Count;
						// The series fill colours are captured here so they can be restored once
						// the bars are drawn.
						ColorRD fillColor = drawSeries.m_fill.cjkkl;
						ColorRD fillGradientColor = drawSeries.m_fill.cjkkp;
						ColorRD bitmapTintColor = drawSeries.m_fill.m_bitmapFill.cjkjz;
						double gradientDirection = drawSeries.m_fill.m_dGradientDirection;
						GradientFill gradientFillType = drawSeries.m_fill.m_enumGradientFillType;
						if (highlighted)
						{
							// Blink mode increments wtefo and blends every fill 50 toward wteew.
							// Simple mode blends toward DefaultColors.gwssh.qiqsc(). Any other
							// highlight mode leaves the fills unchanged.
							if (drawSeries.m_mouseHighlight == MouseOverHighlight.Blink)
							{
								this.wtefo++;
								for (int f = 0; f < fillCount; f++)
								{
									drawSeries.cjlaj.wfikh[f].cjkkl = fillColor.CalculateGradient(this.wteew, 50.0);
									drawSeries.cjlaj.wfikh[f].cjkkp = fillGradientColor.CalculateGradient(this.wteew, 50.0);
									drawSeries.cjlaj.wfikh[f].m_bitmapFill.cjkjz = bitmapTintColor.CalculateGradient(this.wteew, 50.0);
									drawSeries.cjlaj.wfikh[f].m_enumGradientFillType = gradientFillType;
								}
							}
							else if (drawSeries.m_mouseHighlight == MouseOverHighlight.Simple)
							{
								for (int f = 0; f < fillCount; f++)
								{
									drawSeries.cjlaj.wfikh[f].cjkkl = fillColor.CalculateGradient(DefaultColors.gwssh.qiqsc(), 50.0);
									drawSeries.cjlaj.wfikh[f].cjkkp = fillGradientColor.CalculateGradient(DefaultColors.gwssh.qiqsc(), 50.0);
									drawSeries.cjlaj.wfikh[f].m_bitmapFill.cjkjz = bitmapTintColor.CalculateGradient(DefaultColors.gwssh.qiqsc(), 50.0);
									drawSeries.cjlaj.wfikh[f].m_enumGradientFillType = gradientFillType;
								}
							}
						}
						// Every fill's gradient direction is saved so it can be restored after
						// drawing. Bars whose wfikg value is negative get the series direction
						// mirrored: 90 becomes 270, 450 also becomes 270, and 0 becomes 360.
						int directionCount = drawSeries.cjlaj.wfikh.Count;
						List<double> savedDirections = null;
						if (0 < directionCount)
						{
							savedDirections = new List<double>(directionCount);
							for (int d = 0; d < directionCount; d++)
							{
								savedDirections.Add(drawSeries.cjlaj.wfikh[d].m_dGradientDirection);
							}
							for (int d = 0; d < directionCount; d++)
							{
								if (0.0 > drawSeries.cjlaj.wfikg[d])
								{
									drawSeries.cjlaj.wfikh[d].m_dGradientDirection = 360.0 - gradientDirection % 360.0;
								}
							}
						}
						// The clip and mask order here is the same as in the shadow pass.
						if (drawSeries.m_bLimitYToStackSegment && (yaxesLayout == YAxesLayout.Stacked || yaxesLayout == YAxesLayout.Segmented))
						{
							RectangleRD segmentRect = new RectangleRD(graphRect.Left, segmentTop, graphRect.Width, segmentHeight);
							segmentRect.Intersect(graphRect);
							if (clipBeforeMask)
							{
								this.wtenx.qpnif(segmentRect);
							}
							if (hasClipping)
							{
								this.wtenx.qpnhl();
								this.wtenx.qpnhi(graphMask);
								this.wtenx.qpnhn(seriesClip);
								this.wtenx.qpnhm();
							}
							if (!clipBeforeMask)
							{
								this.wtenx.qpnif(segmentRect);
							}
						}
						else
						{
							if (clipBeforeMask)
							{
								this.wtenx.qpnif(graphRect);
							}
							if (hasClipping)
							{
								this.wtenx.qpnhl();
								this.wtenx.qpnhi(graphMask);
								this.wtenx.qpnhn(seriesClip);
								this.wtenx.qpnhm();
							}
							if (!clipBeforeMask)
							{
								this.wtenx.qpnif(graphRect);
							}
						}
						// Bars are drawn at angle 0 with the series border width and the border
						// colour cjklw; each rectangle uses the fill at the same index.
						this.DrawBarRectangles(drawSeries.cjlaj.wfikf, drawSeries.cjlaj.wfikh, 0, (float)drawSeries.m_dBorderWidth, drawSeries.cjklw, false);
						// The mask is popped before the labels, so this series' labels are not
						// limited by seriesClip.
						if (hasClipping)
						{
							this.wtenx.qpnho();
						}
						if (savedDirections != null)
						{
							for (int d = 0; d < directionCount; d++)
							{
								drawSeries.cjlaj.wfikh[d].m_dGradientDirection = savedDirections[d];
							}
						}
						// Only the colours are restored here; the gradient fill type written
						// during highlighting is left as set.
						if (highlighted)
						{
							drawSeries.m_fill.cjkkl = fillColor;
							drawSeries.m_fill.cjkkp = fillGradientColor;
							for (int f = 0; f < fillCount; f++)
							{
								drawSeries.cjlaj.wfikh[f].cjkkl = fillColor;
								drawSeries.cjlaj.wfikh[f].cjkkp = fillGradientColor;
								drawSeries.cjlaj.wfikh[f].m_bitmapFill.cjkjz = bitmapTintColor;
							}
						}
					}
					// seriesClip is disposed whether or not any rectangles existed.
					if (seriesClip != null)
					{
						seriesClip.Dispose();
					}
					for (int r = 0; r < rectCount; r++)
					{
						RectangleRD barRect = drawSeries.cjlaj.wfikf[r];
						// wfiki maps a rectangle to its value index; a negative entry falls back
						// to the rectangle's own index.
						int valueIndex = drawSeries.cjlaj.wfiki[r];
						if (valueIndex < 0)
						{
							valueIndex = r;
						}
						// A label is drawn only when the label style is visible and the value's
						// text is non-empty.
						if (drawSeries.m_labelStyle.m_bVisible && drawSeries.m_aValues[valueIndex].Text != null && drawSeries.m_aValues[valueIndex].Text.Length > 0)
						{
							SharedFont labelFont = drawSeries.m_labelStyle.cjkkm;
							// The measured text rectangle is cached in nrtbs along with the font
							// size in nrtbt. It is measured again only when the cache is empty or
							// the font size has changed.
							if (drawSeries.m_aValues[valueIndex].nrtbs == RectangleRD.Empty || drawSeries.m_aValues[valueIndex].nrtbt != labelFont.Size)
							{
								drawSeries.m_aValues[valueIndex].nrtbs = this.wtejf(drawSeries.m_aValues[valueIndex].Text, labelFont);
								drawSeries.m_aValues[valueIndex].nrtbt = labelFont.Size;
							}
							RectangleRD labelSize = drawSeries.m_aValues[valueIndex].nrtbs;
							// With a rotation, the size becomes the rotated bounding box; 40×10 at
							// 90° gives about 10×40. Angles of 0 and 360 skip this step.
							if (drawSeries.m_labelStyle.m_dAngle % 360.0 != 0.0)
							{
								float maxX;
								float minX;
								float maxY;
								float minY;
								RenderingEngineBase.RotateRect(labelSize.Width, labelSize.Height, MathUtil.DegreesToRadians((float)drawSeries.m_labelStyle.m_dAngle), out maxX, out minX, out maxY, out minY);
								labelSize.Width = maxX - minX;
								labelSize.Height = maxY - minY;
							}
							double value = drawSeries.m_aValues[valueIndex].Value;
							Alignment horizontalAlign = Alignment.Center;
							Alignment verticalAlign = Alignment.Center;
							int labelX = 0;
							float labelY = 0f;
							bool segmentAligned = false;
							bool deferLabel = false;
							if (drawSeries.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarCenter)
							{
								labelY = MathRoutines.RoundToInt(barRect.Y + barRect.Height / 2f);
								verticalAlign = Alignment.Center;
							}
							else if (drawSeries.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.Default || drawSeries.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarBottom)
							{
								bool alignToTop = false;
								int distance = drawSeries.m_labelStyle.m_iDistance;
								float borderWidth = (float)drawSeries.m_labelStyle.m_border.m_dWidth;
								// In Default and Stack stacking, the side depends on the value's
								// sign and the axis direction. With Default alignment on a
								// non-reversed axis, value 5 anchors at the top and -5 at the
								// bottom. Other stacking modes ignore the sign.
								if (this.m_viewXY.m_barViewOptions.m_enumStacking == BarsStacking.Default || this.m_viewXY.m_barViewOptions.m_enumStacking == BarsStacking.Stack)
								{
									alignToTop = ((drawSeries.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.Default && !drawSeries.cjkls.m_bReversed && 0.0 <= value) || (drawSeries.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.Default && drawSeries.cjkls.m_bReversed && value < 0.0) || (drawSeries.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarBottom && drawSeries.cjkls.m_bReversed && 0.0 <= value) || (drawSeries.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarBottom && !drawSeries.cjkls.m_bReversed && value < 0.0));
								}
								else
								{
									alignToTop = ((drawSeries.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.Default && !drawSeries.cjkls.m_bReversed) || (drawSeries.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarBottom && drawSeries.cjkls.m_bReversed));
								}
								// Any stacking other than Default defers the label until all bars
								// on this Y axis are drawn.
								deferLabel = (this.m_viewXY.m_barViewOptions.m_enumStacking != BarsStacking.Default);
								if (alignToTop)
								{
									labelY = MathRoutines.RoundToInt(barRect.Y);
								}
								else
								{
									// At the bottom, the label is moved up by its height when
									// inside and down when outside. Distance and border are
									// negated so the shared offset below moves away from the
									// bottom edge. Example: bottom 200, height 12, distance 4,
									// inside gives 200-12+(-4)=184.
									labelY = MathRoutines.RoundToInt(barRect.Y + barRect.Height);
									if (!drawSeries.m_labelStyle.m_bOutside)
									{
										labelY -= labelSize.Height;
									}
									else
									{
										labelY += labelSize.Height;
									}
									distance = -distance;
									borderWidth = -borderWidth;
								}
								// At the top edge, an outside label moves up by the distance and
								// an inside label moves down. Example: Y=50 with distance 4
								// outside gives 46.
								if (drawSeries.m_labelStyle.m_bOutside)
								{
									verticalAlign = Alignment.Near;
									labelY -= distance;
									if (drawSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
									{
										labelY -= borderWidth;
									}
								}
								else
								{
									verticalAlign = Alignment.Far;
									labelY += distance;
									if (drawSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
									{
										labelY += borderWidth;
									}
								}
							}
							else if (drawSeries.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.StackSegmentTop)
							{
								// Segment-aligned labels take the Y axis segment edge instead of
								// the bar, and use a different clip further down.
								segmentAligned = true;
								labelY = segmentTop;
								if (drawSeries.m_labelStyle.m_bOutside)
								{
									verticalAlign = Alignment.Near;
									labelY -= drawSeries.m_labelStyle.m_iDistance;
									if (drawSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
									{
										labelY -= (float)drawSeries.m_labelStyle.m_border.m_dWidth;
									}
								}
								else
								{
									verticalAlign = Alignment.Far;
									labelY += drawSeries.m_labelStyle.m_iDistance;
									if (drawSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
									{
										labelY += (float)drawSeries.m_labelStyle.m_border.m_dWidth;
									}
								}
							}
							else if (drawSeries.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.StackSegmentBottom)
							{
								segmentAligned = true;
								labelY = segmentTop + segmentHeight;
								if (drawSeries.m_labelStyle.m_bOutside)
								{
									verticalAlign = Alignment.Far;
									labelY += drawSeries.m_labelStyle.m_iDistance;
									if (drawSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
									{
										labelY += (float)drawSeries.m_labelStyle.m_border.m_dWidth;
									}
								}
								else
								{
									verticalAlign = Alignment.Near;
									labelY -= drawSeries.m_labelStyle.m_iDistance;
									if (drawSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
									{
										labelY -= (float)drawSeries.m_labelStyle.m_border.m_dWidth;
									}
								}
							}
							// labelX is an int, so the border width is truncated. BarLeft and
							// BarRight push outside labels away from the bar and inside labels
							// into it.
							if (drawSeries.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarLeft)
							{
								labelX = MathRoutines.RoundToInt(barRect.X);
								if (drawSeries.m_labelStyle.m_bOutside)
								{
									horizontalAlign = Alignment.Near;
									labelX -= drawSeries.m_labelStyle.m_iDistance;
									if (drawSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
									{
										labelX -= (int)drawSeries.m_labelStyle.m_border.m_dWidth;
									}
								}
								else
								{
									horizontalAlign = Alignment.Far;
									labelX += drawSeries.m_labelStyle.m_iDistance;
									if (drawSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
									{
										labelX += (int)drawSeries.m_labelStyle.m_border.m_dWidth;
									}
								}
							}
							else if (drawSeries.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarCenter)
							{
								labelX = MathRoutines.RoundToInt(barRect.X + barRect.Width / 2f);
								horizontalAlign = Alignment.Center;
							}
							else if (drawSeries.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarRight)
							{
								labelX = MathRoutines.RoundToInt(barRect.X + barRect.Width);
								if (drawSeries.m_labelStyle.m_bOutside)
								{
									horizontalAlign = Alignment.Far;
									labelX += drawSeries.m_labelStyle.m_iDistance;
									if (drawSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
									{
										labelX += (int)drawSeries.m_labelStyle.m_border.m_dWidth;
									}
								}
								else
								{
									horizontalAlign = Alignment.Near;
									labelX -= drawSeries.m_labelStyle.m_iDistance;
									if (drawSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
									{
										labelX -= (int)drawSeries.m_labelStyle.m_border.m_dWidth;
									}
								}
							}
							// The user offset is added last, after alignment, distance and border.
							labelX += drawSeries.m_labelStyle.m_offset.m_iX;
							labelY += drawSeries.m_labelStyle.m_offset.m_iY;
							// Segment-aligned labels save the current rectangle from qpnie and use
							// wteob, restoring it at the end. All other labels use graphRect.
							RectangleRD savedClip = this.wteob;
							if (segmentAligned)
							{
								savedClip = this.wtenx.qpnie();
								this.wtenx.qpnif(this.wteob);
							}
							else
							{
								this.wtenx.qpnif(graphRect);
							}
							List<BatchTextDrawItem> textItems = new List<BatchTextDrawItem>();
							RectangleRD measuredSize = drawSeries.m_aValues[valueIndex].nrtbs;
							// cjkzk is replaced for the duration of this label and passed by ref
							// into the draw item, then restored from savedTextRect.
							RectangleRD savedTextRect = drawSeries.m_labelStyle.cjkzk;
							drawSeries.m_labelStyle.cjkzk = this.wtejf(drawSeries.m_aValues[valueIndex].Text, labelFont);
							BatchTextDrawItem batchTextDrawItem = new BatchTextDrawItem(drawSeries, null, drawSeries.m_aValues[valueIndex].Text, new PointFloat(labelX, labelY), labelFont, drawSeries.m_labelStyle.cjkkl, horizontalAlign, verticalAlign, drawSeries.m_labelStyle.m_dAngle, ref drawSeries.m_labelStyle.cjkzk);
							batchTextDrawItem.m_rectFTextMeasured = this.wtejf(drawSeries.m_aValues[valueIndex].Text, labelFont);
							// dmwph returns the label's centre, and the box uses the cached
							// unrotated size centred there.
							PointFloat labelCenter = this.dmwph(batchTextDrawItem, this.wtejf);
							RectangleRD labelRect = new RectangleRD(labelCenter.X - measuredSize.Width / 2f, labelCenter.Y - measuredSize.Height / 2f, measuredSize.Width, measuredSize.Height);
							// Only labels that overlap the graph horizontally and the range 0 to
							// wtefq vertically are drawn or deferred.
							if (labelRect.Right >= left && right >= labelRect.Left && labelRect.Bottom >= 0f && wtefq >= labelRect.Top)
							{
								if (deferLabel)
								{
									deferredSeries.Add(drawSeries);
									deferredLabelRects.Add(labelRect);
									deferredClips.Add(savedClip);
									deferredSegmentFlags.Add(segmentAligned);
								}
								else
								{
									// An immediate label has its box drawn by dmxcb, clipped to
									// the label rectangle, or to its overlap with the segment in
									// segment-limited layouts.
									if (drawSeries.m_bLimitYToStackSegment && (yaxesLayout == YAxesLayout.Stacked || yaxesLayout == YAxesLayout.Segmented))
									{
										RectangleRD segmentRect = new RectangleRD(graphRect.Left, segmentTop, graphRect.Width, segmentHeight);
										segmentRect.Intersect(labelRect);
										this.wtenx.qpnif(segmentRect);
									}
									else
									{
										this.wtenx.qpnif(labelRect);
									}
									this.dmxcb(labelRect, new PointFloat(0.5f, 0.5f), drawSeries.m_labelStyle.m_fill, !drawSeries.m_labelStyle.m_bOutside, this.m_viewXY.cjkrp, drawSeries.m_labelStyle.m_dAngle, drawSeries.m_labelStyle.m_border.m_style, (float)drawSeries.m_labelStyle.m_border.m_dWidth, drawSeries.m_labelStyle.m_border.cjkkf, drawSeries.m_labelStyle.m_border.cjkkg);
								}
								// Shadow text items are added before the main item, so the text is
								// painted over its own shadow.
								if (drawSeries.m_labelStyle.m_shadow != null)
								{
									textItems.AddRange(drawSeries.m_labelStyle.m_shadow.gwxpa(batchTextDrawItem));
								}
								textItems.Add(batchTextDrawItem);
								if (deferLabel)
								{
									deferredLabelItems.Add(textItems);
								}
								else
								{
									// The text clip is the segment strip, wteob for outside
									// labels, or graphRect otherwise.
									if (drawSeries.m_bLimitYToStackSegment && (yaxesLayout == YAxesLayout.Stacked || yaxesLayout == YAxesLayout.Segmented))
									{
										RectangleRD segmentRect = new RectangleRD(graphRect.Left, segmentTop, graphRect.Width, segmentHeight);
										segmentRect.Intersect(graphRect);
										this.wtenx.qpnif(segmentRect);
									}
									else if (drawSeries.m_labelStyle.m_bOutside)
									{
										this.wtenx.qpnif(this.wteob);
									}
									else
									{
										this.wtenx.qpnif(graphRect);
									}
									this.wtenx.qpnid(textItems);
								}
							}
							drawSeries.m_labelStyle.cjkzk = savedTextRect;
							if (segmentAligned)
							{
								this.wtenx.qpnif(savedClip);
							}
						}
					}
					// The clip rectangle from before this series is restored, and the series' draw
					// data is freed after every series, including ones with no rectangles.
					this.wtenx.qpnif(previousClip);
					drawSeries.FreeDrawData(false);
				}
				// graphMask is disposed before the deferred pass, which uses wtenz as its mask
				// instead.
				DrawData.Dispose(graphMask);
				// Deferred labels are drawn after every bar on this Y axis, so bars drawn later
				// cannot cover labels from earlier series.
				if (0 < deferredSeries.Count)
				{
					int deferredCount = deferredSeries.Count;
					for (int q = 0; q < deferredCount; q++)
					{
						BarSeries labelSeries = deferredSeries[q];
						RectangleRD labelRect = deferredLabelRects[q];
						List<BatchTextDrawItem> textItems = deferredLabelItems[q];
						bool segmentAligned = deferredSegmentFlags[q];
						RectangleRD savedClip = deferredClips[q];
						fxpqn seriesClip = null;
						bool hasClipping = labelSeries.cjljn != null;
						if (hasClipping)
						{
							// dmxbr is called again per deferred label. The result is disposed
							// right after the mask block is pushed, before the box and text are
							// drawn.
							seriesClip = this.dmxbr(labelSeries, axisX.m_dMinimum, axisX.m_dMaximum, segmentTop, segmentHeight);
							this.wtenx.qpnhl();
							this.wtenx.qpnhi(this.wtenz);
							this.wtenx.qpnhn(seriesClip);
							this.wtenx.qpnhm();
						}
						if (labelSeries.m_bLimitYToStackSegment && (yaxesLayout == YAxesLayout.Stacked || yaxesLayout == YAxesLayout.Segmented))
						{
							RectangleRD segmentRect = new RectangleRD(graphRect.Left, segmentTop, graphRect.Width, segmentHeight);
							segmentRect.Intersect(labelRect);
							this.wtenx.qpnif(segmentRect);
						}
						else
						{
							this.wtenx.qpnif(labelRect);
						}
						DrawData.Dispose(seriesClip);
						// The box is drawn first, clipped to the label rectangle (or its overlap
						// with the segment), and the text follows under the segment or graph clip.
						this.dmxcb(labelRect, new PointFloat(0.5f, 0.5f), labelSeries.m_labelStyle.m_fill, !labelSeries.m_labelStyle.m_bOutside, this.m_viewXY.cjkrp, labelSeries.m_labelStyle.m_dAngle, labelSeries.m_labelStyle.m_border.m_style, (float)labelSeries.m_labelStyle.m_border.m_dWidth, labelSeries.m_labelStyle.m_border.cjkkf, labelSeries.m_labelStyle.m_border.cjkkg);
						if (labelSeries.m_bLimitYToStackSegment && (yaxesLayout == YAxesLayout.Stacked || yaxesLayout == YAxesLayout.Segmented))
						{
							RectangleRD segmentRect = new RectangleRD(graphRect.Left, segmentTop, graphRect.Width, segmentHeight);
							segmentRect.Intersect(graphRect);
							this.wtenx.qpnif(segmentRect);
						}
						else
						{
							this.wtenx.qpnif(graphRect);
						}
						this.wtenx.qpnid(textItems);
						// A segment-aligned label's saved rectangle is restored, and qpnho closes
						// the mask opened for this label.
						if (segmentAligned)
						{
							this.wtenx.qpnif(savedClip);
						}
						if (hasClipping)
						{
							this.wtenx.qpnho();
						}
					}
				}
			}
		}

		/// <summary>
		/// Draws each rectangle with the fill at the same index, so fills must hold at least as
		/// many entries as rects. Each call goes to dmxcb with a centre pivot, BorderType.Inner,
		/// the rectangle from qpnie, and borderColor passed for both colour arguments.
		/// </summary>
		private void DrawBarRectangles(List<RectangleRD> rects, List<Fill> fills, int angle, float borderWidth, ColorRD borderColor, bool inside)
		{
			int count = rects.Count;
			RectangleRD rect = this.wtenx.qpnie();
			PointFloat pivotRatio = new PointFloat(0.5f, 0.5f);
			for (int i = 0; i < count; i++)
			{
				RectangleRD rect2 = rects[i];
				Fill fill = fills[i];
				this.dmxcb(rect2, pivotRatio, fill, inside, rect, angle, BorderType.Inner, borderWidth, borderColor, borderColor);
			}
		}
	}
}
