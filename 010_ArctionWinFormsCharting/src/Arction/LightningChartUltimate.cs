/*
 * Lays out the XY view: it measures the visible X and Y axes, settles the top, bottom, left and
 * right margins, gives each X axis a Y coordinate in UM and each Y axis an X coordinate in AN, and
 * returns true only when a margin differs from its value on entry. The steps run in a fixed order.
 * X axes are measured and sent above or below the graph by the layout's XAxisAutoPlacement, and
 * the vertical margins are worked out and committed. Y axes are then measured through ZUC and ANE,
 * their offsets are summed per side, and the horizontal margins follow. The lists KM through RM,
 * XM, YM and EM are cleared and refilled on every call, so they reflect only the latest pass; when
 * a margin changes, the view's SFC(false) runs before true is returned.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters;
using System.Runtime.CompilerServices;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Views;
using A;
using Arction.RenderingDefinitions;
#pragma warning disable 0618

namespace Arction
{
	namespace WinForms
	{
		namespace Charting
		{
			public sealed partial class LightningChartUltimate : UserControl, IChartNode
			{
				/// <summary>
				/// Returns false with nothing changed when the view or either axis list is missing
				/// or empty. Otherwise it returns whether any margin ends up different from GM, IM,
				/// HM and JM as they were on entry. yAxesLayout chooses segment grouping
				/// (Segmented) or per-side maximum instead of cumulative offsets (Stacked).
				/// </summary>
				private bool YUC(Charting.YAxesLayout yAxesLayout)
				{
					if (this.m_viewXY == null)
						return false;

					if (this.m_viewXY.m_listXAxes == null || this.m_viewXY.m_listYAxes == null || this.m_viewXY.m_listXAxes.Count < 1 || this.m_viewXY.m_listYAxes.Count < 1)
						return false;

					// The entry values are kept only for the comparison at the end. GM and IM also
					// feed the width passed to PLE below, so they must be read before being
					// reassigned.
					int oldmarginLeft = this.GM;
					int oldmarginRight = this.IM;
					int oldmarginTop = this.HM;
					int oldmarginBottom = this.JM;

					int marginMaxLeft = this.GM;
					int marginTop = this.HM;
					int marginMaxRight = this.IM;
					int marginBottom = this.JM;

					// The view's working margins restart from the configured m_margins on each
					// call, so the manual-margin branches read configured values and not an
					// earlier automatic result.
					m_viewXY.m_iMarginLeft = m_viewXY.m_margins.Left;
					m_viewXY.m_iMarginTop = m_viewXY.m_margins.Top;
					m_viewXY.m_iMarginRight = m_viewXY.m_margins.Right;
					m_viewXY.m_iMarginBottom = m_viewXY.m_margins.Bottom;

					Charting.Views.ViewXY.AxisLayout m_axisLayoutExtended = this.m_viewXY.m_axisLayout;

					if (m_axisLayoutExtended != null)
						m_axisLayoutExtended.YEC(this.m_viewXY);

					// Without an axis layout object, axes are spaced 5 units apart, auto margins
					// stay off and placement falls back to Off.
					float axisGap = 5;
					bool autoMargins = false;

					if (m_axisLayoutExtended != null)
					{
						axisGap = m_axisLayoutExtended.m_fAutoAdjustAxisGap;
						autoMargins = m_axisLayoutExtended.m_bAutoAdjustMargins;
					}

					// These are parallel records of the visible X axes for this pass. KM and LM
					// get one entry per visible axis, but NM, OM, QM and RM skip axes whose title,
					// units or tick style is null, so their indices need not match KM.
					this.KM.Clear();
					this.LM.Clear();
					this.MM.Clear();
					this.NM.Clear();
					this.OM.Clear();
					this.PM.Clear();
					this.QM.Clear();
					this.RM.Clear();

					//1. Measure the visible X axes
					int count = this.m_viewXY.m_listXAxes == null ? 0 : this.m_viewXY.m_listXAxes.Count;
					// Only visible X axes are recorded; a hidden axis gets no UM entry and takes
					// no margin space.
					for (int i = 0; i < count; ++i)
					{
						Charting.Axes.AxisX xAxis = this.m_viewXY.m_listXAxes[i];
						if (xAxis.m_bVisible)
						{
							this.KM.Add(xAxis);
							// LM holds each axis's PLE result, measured over au minus the entry GM
							// and IM. The switches below use it as the space the axis takes when
							// stacked, at the same index as KM.
							this.LM.Add(xAxis.PLE(m_axisLayoutExtended, i, xAxis.m_dMinimum, xAxis.m_dMaximum, this.BG, this.au - GM - IM, false));
							this.MM.Add(xAxis.m_enumLabelsPos);

							if (xAxis.m_title != null)
								this.NM.Add(xAxis.m_title.m_enumVertAlign);

							if (xAxis.m_units != null)
								this.OM.Add(xAxis.m_units.m_enumVertAlign);

							this.PM.Add(xAxis.m_enumAlignment);
							if (xAxis.m_majorTickStyle != null)
								this.QM.Add(xAxis.m_majorTickStyle.m_enumAlignment);

							if (xAxis.m_minorTickStyle != null)
								this.RM.Add(xAxis.m_minorTickStyle.m_enumAlignment);
						}
					}

					//2. Layout X Axes
					this.TM = this.KM.Count;

					// UM gets one Y coordinate per KM entry, filled in by the second placement
					// switch.
					this.UM = new float[this.TM]; //Y coordinates

					//Set initial X-axis vertical position
					float topAreaY = this.m_viewXY.m_iMarginTop;
					float bottomAreaY = this.at - marginBottom - 1;

					// With auto margins and a visible title whose CP flag is clear, the title's
					// OCB is measured with QLE and cached when it is still negative.
					if (m_axisLayoutExtended != null && autoMargins && m_title != null && m_title.m_bVisible && !m_title.CP)
					{
						if (m_title.OCB < 0)
							m_title.OCB = Charting.Axes.AxisX.QLE(m_title.m_strTitleText, m_title.m_font, m_title.m_dAngle, this.BG);

						if ((int)m_title.m_enumAlign >= (int)ChartTitleAlignment.TopLeft && (int)m_title.m_enumAlign <= (int)ChartTitleAlignment.TopRight)
						{
							topAreaY = m_title.OCB + 4;
						}
						else if ((int)m_title.m_enumAlign >= (int)ChartTitleAlignment.BottomLeft && (int)m_title.m_enumAlign <= (int)ChartTitleAlignment.BottomRight)
						{
							bottomAreaY = this.at - m_title.OCB - 4;
						}
					}

					// maxSpace sums the height needed by X axes below the graph and WM the height
					// of those above it; both include the gaps between stacked axes.
					float axisPosY = 0;
					this.WM = 0;

					float maxSpace = 0;

					bool titleAutoPlacement = false;

					XAxisAutoPlacement mAxisLayoutKey = XAxisAutoPlacement.Off;

					if (m_axisLayoutExtended != null)
					{
						// VM is set whenever an axis layout exists, except that Off mode below
						// resets it to the title auto-placement flag.
						this.VM = true;
						mAxisLayoutKey = m_axisLayoutExtended.m_XAxisAutoPlacement;
						titleAutoPlacement = m_axisLayoutExtended.m_bXAxisTitleAutoplacement;
					}

					switch (mAxisLayoutKey)
					{
						case XAxisAutoPlacement.Off:
							this.VM = titleAutoPlacement;
							// Off mode keeps each axis's own side and label position. Only titles
							// and units flip to the side opposite the axis: a top-aligned axis
							// gets its title below it. maxSpace becomes the tallest single axis
							// plus one gap per extra axis, e.g. LM of 30 and 20 with gap 5 gives
							// 35.
							for (int i = 0; i < this.TM; ++i)
							{
								Charting.Axes.AxisX axis = this.KM[i];

								//Set axis title position
								if (titleAutoPlacement)
								{
									XAxisTitleAlignmentVertical titleAlign = XAxisTitleAlignmentVertical.Center;
									if (axis.m_enumAlignment == AlignmentVertical.Top)
										titleAlign = XAxisTitleAlignmentVertical.Bottom;
									else
										titleAlign = XAxisTitleAlignmentVertical.Top;

									if (axis.m_title != null)
										axis.m_title.m_enumVertAlign = titleAlign;
									
									if (axis.m_units != null)
										axis.m_units.m_enumVertAlign = titleAlign;
								}

								maxSpace = Math.Max(maxSpace, (float)this.LM[i]);
							}
							maxSpace += (this.TM - 1) * axisGap;

							break;
						case XAxisAutoPlacement.AllBottom:
							// AllBottom stacks every axis below the graph, with labels on the far
							// side and titles on top, so maxSpace is the sum of all LM plus TM
							// minus one gaps.
							for (int i = 0; i < this.TM; ++i)
							{
								maxSpace += (float)this.LM[i];

								Charting.Axes.AxisX axis = this.KM[i];
								if (titleAutoPlacement)
								{
									if (axis.m_title != null)
										axis.m_title.m_enumVertAlign = XAxisTitleAlignmentVertical.Top;

									if (axis.m_units != null)
										axis.m_units.m_enumVertAlign = XAxisTitleAlignmentVertical.Top;
								}

								axis.m_enumLabelsPos = Alignment.Far;
							}

							maxSpace += (this.TM - 1) * axisGap;

							break;
						case XAxisAutoPlacement.AllTop:
							// AllTop mirrors AllBottom above the graph. Each axis is forced to top
							// alignment with labels and ticks on the near side, and the total goes
							// into WM instead of maxSpace.
							for (int i = 0; i < this.TM; ++i)
							{
								this.WM += this.LM[i];

								Charting.Axes.AxisX axis = this.KM[i];
								if (titleAutoPlacement)
								{
									if (axis.m_title != null)
										axis.m_title.m_enumVertAlign = XAxisTitleAlignmentVertical.Bottom;

									if (axis.m_units != null)
										axis.m_units.m_enumVertAlign = XAxisTitleAlignmentVertical.Bottom;
								}

								axis.m_enumLabelsPos = Alignment.Near;
								axis.m_enumAlignment = AlignmentVertical.Top;
								if (axis.m_majorTickStyle != null)
									axis.m_majorTickStyle.m_enumAlignment = Alignment.Near;
								if (axis.m_minorTickStyle != null)
									axis.m_minorTickStyle.m_enumAlignment = Alignment.Near;
							}

							this.WM += (this.TM - 1) * axisGap;

							break;
						case XAxisAutoPlacement.BottomThenTop:
							{
								// Axes alternate, starting below the graph: even indices join the
								// bottom stack in maxSpace and odd indices the top stack in WM.
								// Here topCount counts the axes sent below and bottomCount those
								// sent above. Both start at -1, so each ends at one less than its
								// side's axes, which is its number of gaps. With three axes,
								// indices 0 and 2 go below with one gap and index 1 goes above
								// with none.
								bool a = true;

								int bottomCount = -1;
								int topCount = -1;

								for (int i = 0; i < this.TM; ++i)
								{
									if (a)
									{
										topCount += 1;

										maxSpace += (float)this.LM[i];

										Charting.Axes.AxisX axis = this.KM[i];
										if (titleAutoPlacement)
										{
											if (axis.m_title != null)
												axis.m_title.m_enumVertAlign = XAxisTitleAlignmentVertical.Top;

											if (axis.m_units != null)
												axis.m_units.m_enumVertAlign = XAxisTitleAlignmentVertical.Top;
										}

										axis.m_enumLabelsPos = Alignment.Far;
									}
									else
									{
										bottomCount += 1;

										this.WM += this.LM[i];

										Charting.Axes.AxisX axis = this.KM[i];
										if (titleAutoPlacement)
										{
											if (axis.m_title != null)
												axis.m_title.m_enumVertAlign = XAxisTitleAlignmentVertical.Bottom;

											if (axis.m_units != null)
												axis.m_units.m_enumVertAlign = XAxisTitleAlignmentVertical.Bottom;
										}

										axis.m_enumLabelsPos = Alignment.Near;
										axis.m_enumAlignment = AlignmentVertical.Top;
										if (axis.m_majorTickStyle != null)
											axis.m_majorTickStyle.m_enumAlignment = Alignment.Near;
										if (axis.m_minorTickStyle != null)
											axis.m_minorTickStyle.m_enumAlignment = Alignment.Near;


									}
									a = !a; // change side
								}

								if (0 < topCount)
									maxSpace = maxSpace + topCount * axisGap;

								if (0 < bottomCount)
									this.WM = this.WM + bottomCount * axisGap;
							}

							break;
						case XAxisAutoPlacement.TopThenBottom:
							{
								// Same alternation as BottomThenTop but starting above the graph:
								// with a false, index 0 takes the top branch, so even indices go
								// into WM and odd indices into maxSpace.
								bool a = false;// change side, start at top

								int bottomCount = -1;
								int topCount = -1;

								for (int i = 0; i < this.TM; ++i)
								{
									if (a)
									{
										topCount += 1;

										maxSpace += (float)this.LM[i];

										Charting.Axes.AxisX axis = this.KM[i];
										if (titleAutoPlacement)
										{
											if (axis.m_title != null)
												axis.m_title.m_enumVertAlign = XAxisTitleAlignmentVertical.Top;

											if (axis.m_units != null)
												axis.m_units.m_enumVertAlign = XAxisTitleAlignmentVertical.Top;
										}

										axis.m_enumLabelsPos = Alignment.Far;

									}
									else
									{
										bottomCount += 1;

										this.WM += this.LM[i];

										Charting.Axes.AxisX axis = this.KM[i];
										if (titleAutoPlacement)
										{
											if (axis.m_title != null)
												axis.m_title.m_enumVertAlign = XAxisTitleAlignmentVertical.Bottom;

											if (axis.m_units != null)
												axis.m_units.m_enumVertAlign = XAxisTitleAlignmentVertical.Bottom;
										}

										axis.m_enumLabelsPos = Alignment.Near;
										axis.m_enumAlignment = AlignmentVertical.Top;
										if (axis.m_majorTickStyle != null)
											axis.m_majorTickStyle.m_enumAlignment = Alignment.Near;
										if (axis.m_minorTickStyle != null)
											axis.m_minorTickStyle.m_enumAlignment = Alignment.Near;
									}

									a = !a; // change side
								}


								if (0 < topCount)
									maxSpace = maxSpace + topCount * axisGap;

								if (0 < bottomCount)
									this.WM = this.WM + bottomCount * axisGap;
							}
							break;
						case XAxisAutoPlacement.Explicit:
							{
								// Explicit places each axis on the side named by its
								// m_eExplicitAutoPlacementSide, treating anything other than
								// Bottom as top. Gap counts again start at -1 per side.
								int bottomCount = -1;
								int topCount = -1;

								for (int i = 0; i < this.TM; ++i)
								{
									if (this.KM[i].m_eExplicitAutoPlacementSide == Charting.XAxisExplicitAutoPlacementSide.Bottom) // bottom
									{
										bottomCount += 1;

										maxSpace += (float)this.LM[i];

										Charting.Axes.AxisX axis = this.KM[i];
										if (titleAutoPlacement)
										{
											if (axis.m_title != null)
												axis.m_title.m_enumVertAlign = XAxisTitleAlignmentVertical.Top;

											if (axis.m_units != null)
												axis.m_units.m_enumVertAlign = XAxisTitleAlignmentVertical.Top;
										}

										axis.m_enumLabelsPos = Alignment.Far;
									}
									else  // top
									{
										topCount += 1;

										this.WM += this.LM[i];

										Charting.Axes.AxisX axis = this.KM[i];
										if (titleAutoPlacement)
										{
											if (axis.m_title != null)
												axis.m_title.m_enumVertAlign = XAxisTitleAlignmentVertical.Bottom;

											if (axis.m_units != null)
												axis.m_units.m_enumVertAlign = XAxisTitleAlignmentVertical.Bottom;
										}

										axis.m_enumLabelsPos = Alignment.Near;
										axis.m_enumAlignment = AlignmentVertical.Top;
										if (axis.m_majorTickStyle != null)
											axis.m_majorTickStyle.m_enumAlignment = Alignment.Near;
										if (axis.m_minorTickStyle != null)
											axis.m_minorTickStyle.m_enumAlignment = Alignment.Near;
									}
								}

								if (0 < bottomCount)
									maxSpace = maxSpace + bottomCount * axisGap;

								if (0 < topCount)
									this.WM = this.WM + topCount * axisGap;
							}
							break;
					}

					// With auto margins, the top margin is built from the title, the axes above
					// the graph, AK spacing and the Y axes' end labels. The bottom margin is built
					// from maxSpace, end labels, scroll bars, AK spacing and a bottom-aligned
					// title.
					if (autoMargins)
					{
						float marginTopTotal = 0;

						//Handle chart title
						float titleHeight = 0;

						// A visible title without CP supplies OCB, measured again when not
						// positive. Only a top-aligned title with non-empty text adds it to the
						// top, plus 4 units of padding.
						if (m_title != null && m_title.m_bVisible && !m_title.CP)
						{
							if (m_title.OCB <= 0)
								m_title.OCB = Charting.Axes.AxisX.QLE(m_title.m_strTitleText, m_title.m_font, m_title.m_dAngle, this.BG);

							titleHeight = m_title.OCB;

							if ((int)m_title.m_enumAlign >= (int)ChartTitleAlignment.TopLeft && (int)m_title.m_enumAlign <= (int)ChartTitleAlignment.TopRight)
								if (m_title.m_strTitleText.Length > 0)
									marginTopTotal = titleHeight + 4;
						}

						//Handle horizontal axes that are on top of the graph
						if (m_axisLayoutExtended.m_XAxisAutoPlacement == XAxisAutoPlacement.AllTop)
							marginTopTotal += this.WM;
						else if (m_axisLayoutExtended.m_XAxisAutoPlacement == XAxisAutoPlacement.TopThenBottom)
						{
							// The top contribution repeats the side choice of the first switch:
							// even indices for TopThenBottom, odd for BottomThenTop, Top entries
							// for Explicit, all of WM for AllTop, and nothing for Off or
							// AllBottom.
							for (int i = 0; i < this.TM; ++i)
							{
								if (i % 2 == 0)
									marginTopTotal += this.LM[i];
							}
						}
						else if (m_axisLayoutExtended.m_XAxisAutoPlacement == XAxisAutoPlacement.BottomThenTop)
						{
							for (int i = 0; i < this.TM; ++i)
							{
								if (i % 2 == 1)
									marginTopTotal += this.LM[i];
							}
						}
						else if (m_axisLayoutExtended.m_XAxisAutoPlacement == XAxisAutoPlacement.Explicit)
						{
							for (int i = 0; i < this.TM; ++i)
							{
								if (this.KM[i].m_eExplicitAutoPlacementSide == Charting.XAxisExplicitAutoPlacementSide.Top) // top
									marginTopTotal += this.LM[i];
							}
						}

						// With m_bAutoSpaceLegendBoxes set and AK present, the top total is raised
						// to at least AK.FB plus WM, plus the title height when the title is
						// top-aligned.
						if ((int)m_title.m_enumAlign >= (int)ChartTitleAlignment.TopLeft && (int)m_title.m_enumAlign <= (int)ChartTitleAlignment.TopRight)
						{
							if (m_viewXY.m_bAutoSpaceLegendBoxes && this.AK != null && marginTopTotal < this.AK.FB + this.WM + titleHeight)
								marginTopTotal = this.AK.FB + this.WM + titleHeight;
						}
						else
						{
							if (m_viewXY.m_bAutoSpaceLegendBoxes && this.AK != null && marginTopTotal < this.AK.FB + this.WM)
								marginTopTotal = this.AK.FB + this.WM;
						}

						marginTop = (int)marginTopTotal;

						//Measure the end labels of the Y axes, which extend over the graph top and bottom
						float labelHeightTop = 0;
						// Each visible Y axis's end values are turned into label text. BJE is
						// tried first; if it yields nothing, FormatAxisValue is used with either a
						// WIE format derived from the axis range (when m_bAutoFormatLabels is set)
						// or the axis's time and number formats. The largest QLE result for top
						// and bottom labels across all axes is kept.
						float labelHeightBottom = 0;

						int yAxisCount = this.m_viewXY.m_listYAxes == null ? 0 : this.m_viewXY.m_listYAxes.Count;
						for (int i = 0; i < yAxisCount; ++i)
						{
							Charting.Axes.AxisY yAxis = this.m_viewXY.m_listYAxes[i];
							if (yAxis.m_bVisible)
							{
								string maxLabel = yAxis.BJE(yAxis.m_dMaximum);
								if (maxLabel == null || maxLabel.Length == 0)
								{
									if (yAxis.m_bAutoFormatLabels)
									{
										string autoFormat = yAxis.WIE(yAxis.m_dMaximum - yAxis.m_dMinimum);
										maxLabel = yAxis.FormatAxisValue(yAxis.m_dMaximum, autoFormat, yAxis.m_strLabelsNumberFormat);
									}
									else
										maxLabel = yAxis.FormatAxisValue(yAxis.m_dMaximum, yAxis.m_strLabelsTimeFormat, yAxis.m_strLabelsNumberFormat);
								}

								string minLabel = yAxis.BJE(yAxis.m_dMinimum);
								if (minLabel == null || minLabel.Length == 0)
								{
									if (yAxis.m_bAutoFormatLabels)
									{
										string autoFormat = yAxis.WIE(yAxis.m_dMaximum - yAxis.m_dMinimum);
										minLabel = yAxis.FormatAxisValue(yAxis.m_dMinimum, autoFormat, yAxis.m_strLabelsNumberFormat);
									}
									else
										minLabel = yAxis.FormatAxisValue(yAxis.m_dMinimum, yAxis.m_strLabelsTimeFormat, yAxis.m_strLabelsNumberFormat);
								}

								Font labelsFont = yAxis.m_labelsFont;
								// On a reversed axis the minimum is drawn at the top, so the two
								// labels swap the edge they are measured for.
								if (yAxis.m_bReversed)
								{
									labelHeightTop = Math.Max(labelHeightTop, Charting.Axes.AxisX.QLE(minLabel, labelsFont, yAxis.m_dLabelsAngle, this.BG));
									labelHeightBottom = Math.Max(labelHeightBottom, Charting.Axes.AxisX.QLE(maxLabel, labelsFont, yAxis.m_dLabelsAngle, this.BG));
								}
								else
								{
									labelHeightTop = Math.Max(labelHeightTop, Charting.Axes.AxisX.QLE(maxLabel, labelsFont, yAxis.m_dLabelsAngle, this.BG));
									labelHeightBottom = Math.Max(labelHeightBottom, Charting.Axes.AxisX.QLE(minLabel, labelsFont, yAxis.m_dLabelsAngle, this.BG));
								}
							}
						}

						// Only half of the tallest end label is reserved beyond each edge. The
						// bottom margin takes maxSpace or that half, whichever is larger, e.g.
						// maxSpace 35 and a 24-unit label give 35.
						marginTop = Math.Max(marginTop, (int)(labelHeightTop / 2));
						marginBottom = (int)Math.Max(maxSpace, labelHeightBottom / 2);

						//do this after horizontal axes are added.
						if (this.m_listHorizontalScrollBars != null)
						{
							// Scroll bars are checked after the axis space is known, and each only
							// raises a margin to its offset plus height plus twice its border
							// width. A bar above the graph uses the negated Y offset, so offset
							// -10, height 16 and border 1 need a top margin of 28.
							foreach (HorizontalScrollBar hscb in this.m_listHorizontalScrollBars)
							{
								if (hscb.m_alignment == HorizontalScrollBarAlignment.BelowGraph)
								{
									if (marginBottom < (int)(hscb.m_offset.Y + hscb.m_size.Height + hscb.m_border.m_fWidth * 2))
										marginBottom = (int)(hscb.m_offset.Y + hscb.m_size.Height + hscb.m_border.m_fWidth * 2);
								}
								else if (hscb.m_alignment == HorizontalScrollBarAlignment.AboveGraph)
								{
									if (marginTop < (int)(-hscb.m_offset.Y + hscb.m_size.Height + hscb.m_border.m_fWidth * 2))
										marginTop = (int)(-hscb.m_offset.Y + hscb.m_size.Height + hscb.m_border.m_fWidth * 2);
								}
							}
						}

						// The bottom margin is raised to at least AK.HB plus maxSpace. A visible
						// bottom-aligned title then adds titleHeight, which stays 0 when the title
						// has CP set.
						if (m_viewXY.m_bAutoSpaceLegendBoxes && this.AK != null && marginBottom < this.AK.HB + maxSpace)
							marginBottom = (int)(this.AK.HB + maxSpace);

						//Add chart title height to bottom margin if Align = 'BottomXXXX'
						if (m_title != null && m_title.m_bVisible)
							if ((int)m_title.m_enumAlign >= (int)ChartTitleAlignment.BottomLeft && (
								int)m_title.m_enumAlign <= (int)ChartTitleAlignment.BottomRight)
								marginBottom += (int)titleHeight;

						// topAreaY is where the axes above the graph start stacking. It ignores
						// any scroll bar enlargement of marginTop and is the larger of the
						// title-plus-top-axis total and the full height of the tallest top end
						// label.
						topAreaY = Math.Max(marginTopTotal, labelHeightTop);
					}
					else
					{
						// Manual margins take the configured top and bottom values, raised to
						// AK.FB and AK.HB when m_bAutoSpaceLegendBoxes is set and AK exists; the
						// top axis stack starts at the top margin.
						marginTop = m_viewXY.m_iMarginTop;
						marginBottom = m_viewXY.m_iMarginBottom;
						topAreaY = marginTop;

						if (m_viewXY.m_bAutoSpaceLegendBoxes && this.AK != null)
						{
							if (marginTop < this.AK.FB)
								marginTop = (int)this.AK.FB;

							if (marginBottom < this.AK.HB)
								marginBottom = (int)this.AK.HB;
						}
					}

					// Axes below the graph stack from this.at minus the final bottom margin.
					bottomAreaY = this.at - marginBottom;

					//Set X axis vertical positions
					switch (mAxisLayoutKey)
					{
						// Bottom stacks add and top stacks subtract each axis's LM plus the gap
						// for the next axis on that side. For AllBottom with bottomAreaY 400, LM
						// 30 and 20 and gap 5, UM becomes 400 and 435. In Off mode every axis gets
						// topAreaY + 1.
						case XAxisAutoPlacement.Off:
							for (int i = 0; i < this.TM; ++i)
								this.UM[i] = topAreaY + 1;
							break;
						case XAxisAutoPlacement.AllBottom:
							axisPosY = bottomAreaY;
							for (int i = 0; i < this.TM; ++i)
							{
								this.UM[i] = axisPosY;
								axisPosY += this.LM[i] + axisGap;
							}
							break;
						case XAxisAutoPlacement.AllTop:
							axisPosY = topAreaY;
							for (int i = 0; i < this.TM; ++i)
							{
								this.UM[i] = axisPosY;
								axisPosY -= this.LM[i] + axisGap;
							}
							break;
						// The side alternation and the Explicit test here must match the first
						// switch, or UM would disagree with the space reserved in maxSpace and WM.
						case XAxisAutoPlacement.BottomThenTop:
							{
								bool bottomSide = true;
								float bottomY = bottomAreaY;
								float topY = topAreaY;
								for (int i = 0; i < this.TM; ++i)
								{
									if (bottomSide)
									{
										this.UM[i] = bottomY;
										bottomY += this.LM[i] + axisGap;
									}
									else
									{
										this.UM[i] = topY;
										topY -= this.LM[i] + axisGap;
									}
									bottomSide = !bottomSide;
								}
							}
							break;
						case XAxisAutoPlacement.TopThenBottom:
							{
								bool bottomSide = false;
								float bottomY = bottomAreaY;
								float topY = topAreaY;
								for (int i = 0; i < this.TM; ++i)
								{
									if (bottomSide)
									{
										this.UM[i] = bottomY;
										bottomY += this.LM[i] + axisGap;
									}
									else
									{
										this.UM[i] = topY;
										topY -= this.LM[i] + axisGap;
									}
									bottomSide = !bottomSide;
								}
							}
							break;
						case XAxisAutoPlacement.Explicit:
							{
								float bottomY = bottomAreaY;
								float topY = topAreaY;
								for (int i = 0; i < this.TM; ++i)
								{
									if (this.KM[i].m_eExplicitAutoPlacementSide == Charting.XAxisExplicitAutoPlacementSide.Bottom)
									{
										this.UM[i] = bottomY;
										bottomY += this.LM[i] + axisGap;
									}
									else
									{
										this.UM[i] = topY;
										topY -= this.LM[i] + axisGap;
									}
								}
							}
							break;
					}

					// Top and bottom margins are committed before the Y axes are laid out, and
					// SFC(false) runs here as well when VND() is true.
					this.HM = marginTop;
					this.JM = marginBottom;
					m_viewXY.m_iMarginTop = marginTop;
					m_viewXY.m_iMarginBottom = marginBottom;

					if (m_viewXY.VND())
						m_viewXY.SFC(false);

					//3. Layout Y Axes
					bool containsSegments = false;
					// For the Y axes, XM collects the visible axes and ZM their count. When
					// segmented, EM maps each segment index to the XM positions of its axes.
					YAxisAutoPlacement yAutoPlacement = YAxisAutoPlacement.Off;
					if (m_axisLayoutExtended != null)
						yAutoPlacement = m_axisLayoutExtended.m_YAxisAutoPlacement;

					this.XM.Clear();
					this.YM.Clear();

					this.CN = 0; //Content left

					float contentRight = 0; //Content right

					if (m_viewXY != null && m_viewXY.m_listYAxes != null)
						for (int i = m_viewXY.m_listYAxes.Count, j = 0; j < i; ++j)
							if (m_viewXY.m_listYAxes[j].m_bVisible)
								this.XM.Add(m_viewXY.m_listYAxes[j]);

					this.ZM = this.XM.Count;

					double area1, area2;
					{
						area1 = area2 = 0;
					}

					this.EM.Clear();

					foreach (Charting.Axes.AxisY axis in this.XM)
						axis.GNE();

					Dictionary<int, List<int>>.KeyCollection keys = null;

					// Segmented layout needs an axis layout with at least one segment. Each axis's
					// side is then chosen by its position inside its own segment, not across all
					// axes, e.g. with LeftThenRight the first axis of every segment is measured
					// for the left.
					if (yAxesLayout == YAxesLayout.Segmented && m_axisLayoutExtended.m_listYAxisSegments != null && 0 < m_axisLayoutExtended.m_listYAxisSegments.Count)
					{
						// EM maps a segment index to positions in XM. Without segments the
						// axes are measured on the path below.
						containsSegments = m_axisLayoutExtended.m_listYAxisSegments != null && 0 < m_axisLayoutExtended.m_listYAxisSegments.Count;
						if (containsSegments)
						{
							for (int i = 0; i < this.ZM; ++i)
							{
								// Grouping keeps XM order within each segment, and keys is reused
								// later to walk the same groups.
								int keyvalue = this.XM[i].m_iSegmentIndex;

								if (!this.EM.ContainsKey(keyvalue))
								{
									this.EM.Add(keyvalue, new List<int>());
								}

								this.EM[keyvalue].Add(i);
							}
						}

						//lets obtain all keys
						keys = this.EM.Keys;

						foreach (int key in keys)
						{
							List<int> IAs;
							this.EM.TryGetValue(key, out IAs);

							for (int i = IAs.Count, m = 0; m < i; ++m)
							{
								int k = IAs[m];

								Charting.Axes.AxisY axis = this.XM[k];
								bool calculateForRight;

								switch (yAutoPlacement)
								{
									case YAxisAutoPlacement.AllRight: calculateForRight = true; break;
									case YAxisAutoPlacement.LeftThenRight: calculateForRight = m % 2 == 1; break;
									case YAxisAutoPlacement.RightThenLeft: calculateForRight = m % 2 == 0; break;
									case YAxisAutoPlacement.Explicit: calculateForRight = axis.m_eExplicitAutoPlacementSide == Charting.YAxisExplicitAutoPlacementSide.Right; break;
									default: calculateForRight = false; break;
								}

								this.ZUC(axis, m_axisLayoutExtended, calculateForRight);
							}
						}
					}
					else
					{
						// Without segments, the position in XM decides the side: LeftThenRight
						// sends odd positions right, RightThenLeft even positions, AllRight all,
						// Explicit per axis; Off and any other value measure for the left.
						for (int i = 0; i < this.ZM; ++i)
						{
							Charting.Axes.AxisY axis = this.XM[i];

							bool calculateForRight;
							switch (yAutoPlacement)
							{
								case YAxisAutoPlacement.AllRight: calculateForRight = true; break;
								case YAxisAutoPlacement.LeftThenRight: calculateForRight = i % 2 == 1; break;
								case YAxisAutoPlacement.RightThenLeft: calculateForRight = i % 2 == 0; break;
								case YAxisAutoPlacement.Explicit: calculateForRight = axis.m_eExplicitAutoPlacementSide == Charting.YAxisExplicitAutoPlacementSide.Right; break;
								default: calculateForRight = false; break;
							}

							this.ZUC(axis, m_axisLayoutExtended, calculateForRight);
						}
					}

					this.BN = true;

					//Calculate X coordinates for axes
					List<double> ratios = new List<double>();
					List<double> axisLineLoc = new List<double>();
					List<double> axisRefValue = new List<double>();

					// The three lists are parallel. Entries 0 and 1 are zero-extent markers at
					// reference 0 and reference 1, so axis XM[j] sits at index j + 2. The markers
					// also ensure the Off search below always finds a leftmost and a rightmost
					// entry.
					ratios.Add(0);   axisLineLoc.Add(0); axisRefValue.Add(0);
					ratios.Add(1);   axisLineLoc.Add(0); axisRefValue.Add(1);

					foreach (Charting.Axes.AxisY axis in this.XM)
					{
						// ANE returns the extent kept in axisLineLoc and YM, and through areaRef
						// the fraction of it kept in ratios. The reference is
						// m_dPositionInPercents as a fraction, e.g. 100 becomes 1.
						axis.NVB = axis.WME(true);
						double areaRef;
						float tangle = axis.ANE(m_axisLayoutExtended, this.BG, out areaRef);

						ratios.Add(areaRef);
						axisLineLoc.Add(tangle);
						axisRefValue.Add((axis.m_dPositionInPercents / 100));
						this.YM.Add(tangle);
					}

					// In Off mode an entry reaches left to au times its reference minus ratio
					// times extent, and right to au times its reference plus (1 - ratio) times
					// extent. The furthest left and right reaches fix plotScale and the outside
					// spaces area1 and area2. Example: au 800 and one axis at reference 0 with
					// extent 40 and ratio 1 reaches -40, so plotScale is (800 - 40) / (1 - 0) =
					// 760, area1 = 40 and area2 = 0.
					if (yAutoPlacement == YAxisAutoPlacement.Off)
					{
						double availableWidth = this.au;
						double expand = 0;

						double minAxisExpand = Double.MaxValue;
						int indMinAxisExpand = -1;
						double maxAxisExpand = Double.MinValue;
						int indMaxAxisExpand = -1;

						// Even i checks the left reach and odd i the right reach of entry i / 2.
						for (int i = 0; i < ratios.Count * 2; i++)
						{
							int j = i / 2;

							bool calcLeft = i % 2 == 0;
							double wpos = axisRefValue[j];
							double wheight = axisLineLoc[j];
							double wwidth = ratios[j];
							double side = -1;

							if (!calcLeft)
							{
								wwidth = 1 - wwidth;
								side = 1;
							}

							expand = availableWidth * wpos + wwidth * wheight * side;

							if (calcLeft && Math.Min(expand, 0) < minAxisExpand)
							{
								minAxisExpand = expand;
								indMinAxisExpand = j;
							}

							if (!calcLeft && Math.Max(expand, 0) > maxAxisExpand)
							{
								maxAxisExpand = expand;
								indMaxAxisExpand = j;
							}
						}

						double plotScale = (availableWidth - ratios[indMinAxisExpand] * axisLineLoc[indMinAxisExpand] - (1 - ratios[indMaxAxisExpand]) * axisLineLoc[indMaxAxisExpand]) / (-axisRefValue[indMinAxisExpand] + axisRefValue[indMaxAxisExpand]);
						area1 = -axisRefValue[indMinAxisExpand] * plotScale + ratios[indMinAxisExpand] * axisLineLoc[indMinAxisExpand];
						area2 = -(1 - axisRefValue[indMaxAxisExpand]) * plotScale + (1 - ratios[indMaxAxisExpand]) * axisLineLoc[indMaxAxisExpand];
					}

					// AN is reallocated only when its length no longer matches ZM. computed holds
					// each axis's offset outward from the graph edge on its side, and stays 0 in
					// Off mode and in Stacked mode.
					if (this.AN == null || this.AN.Length != this.ZM)
						this.AN = new float[this.ZM]; //X coordinates

					double[] computed = new double[this.XM.Count];

					if (containsSegments)
					{
						// Slots are indexed by an axis's order among the same-side axes of its
						// segment. Slot k is therefore as wide as the widest k-th axis of any
						// segment, which lines axes up across segments. A reference below 0.4
						// counts as left, anything else as right.
						double[] leftInner = new double[this.XM.Count];
						double[] leftOuter = new double[this.XM.Count];
						double[] rightOuter = new double[this.XM.Count];
						double[] rightInner = new double[this.XM.Count];
						double[] rightPositions = new double[this.XM.Count];
						double[] leftPositions = new double[this.XM.Count];

						foreach (int key in keys)
						{
							if (yAutoPlacement != YAxisAutoPlacement.Off)
							{
								List<int> IAs;
								this.EM.TryGetValue(key, out IAs);

								double sum1 = 0;
								double sum2 = 0;
								int i1 = 0;
								int i2 = 0;
								foreach (int i in IAs)
								{
									int ss = i + 2;

									// sum1 is the ratio share of the extent and sum2 the rest,
									// e.g. extent 40 with ratio 0.75 splits into 30 and 10.
									sum1 = axisLineLoc[ss] * ratios[ss];
									sum2 = axisLineLoc[ss] - sum1;

									if (axisRefValue[ss] < 0.4) //additional checkup, e.g. if axes alignment is used
									{
										if (sum1 > leftInner[i1])
											leftInner[i1] = sum1;
										if (sum2 > leftOuter[i1])
											leftOuter[i1] = sum2;
										i1++;
									}
									else
									{
										if (sum1 > rightInner[i2])
											rightInner[i2] = sum1;
										if (sum2 > rightOuter[i2])
											rightOuter[i2] = sum2;
										i2++;
									}
								}
							}
						}

						double leftArea = area1;
						double rightArea = area2;

						if (yAutoPlacement != YAxisAutoPlacement.Off)
						{
							int m = 0;
							int n = 0;

							// Slots stack outward: a slot's position is the running area plus,
							// unless that area is still 0, one part of the slot, and the area then
							// grows by the other part. On the left the position adds leftOuter and
							// the area grows by leftInner; the right side uses rightInner and
							// rightOuter the other way round. With area1 at 0, leftInner 30 and 20
							// and leftOuter 10 and 8 give positions 0 and 38 and an area of 58.
							for (int i = 0; i < rightInner.Length; i++)
							{
								leftPositions[n] = leftArea + ((leftArea == 0) ? 0 : leftOuter[i]);
								leftArea = leftPositions[n++] + leftInner[i];

								rightPositions[m] = rightArea + ((rightArea == 0) ? 0 : rightInner[i]);
								rightArea = rightPositions[m++] + rightOuter[i];
							}

							foreach (int key in keys)
							{
								List<int> IAs;
								this.EM.TryGetValue(key, out IAs);

								m = n = 0;
								foreach (int i in IAs)
								{
									// Each axis takes the position of its slot, counting left and
									// right axes separately within its segment, as the measuring
									// pass did.
									computed[i] = axisRefValue[i + 2] < 0.4 ? leftPositions[n++] : rightPositions[m++];
								}
							}
						}

						// With Off placement the slots are skipped, so area1 and area2 keep the
						// values from the Off search.
						area1 = leftArea;
						area2 = rightArea;
					}
					else if (yAutoPlacement != YAxisAutoPlacement.Off)
					{
						area2 = area1 = 0;
						for (int i = 2; i < axisLineLoc.Count; i++)
						{
							// Stacked keeps only the widest axis per side. area1 weighs an axis by
							// 1 - reference and area2 by reference, so an axis at 0 % counts only
							// on the left and one at 100 % only on the right.
							if (yAxesLayout == YAxesLayout.Stacked)
							{
								area1 = Math.Max(area1, (1 - axisRefValue[i]) * axisLineLoc[i] * ratios[i]);
								area2 = Math.Max(area2, (axisRefValue[i]) * axisLineLoc[i] * (1 - ratios[i]));
							}
							else
							{
								// Otherwise axes are placed one after another: an axis's offset is
								// the space already used on its side plus, once that space is
								// non-zero, its outer part. Two left axes at reference 0 with
								// extent 40 and ratio 0.75 get offsets 0 and 40, and area1 ends at
								// 70.
								computed[i - 2] = area1 * (1 - axisRefValue[i]) + area2 * axisRefValue[i] + ((area2 == 0) ? 0 : axisLineLoc[i] * ratios[i] * axisRefValue[i]) + ((area1 == 0) ? 0 : axisLineLoc[i] * (1 - ratios[i]) * (1 - axisRefValue[i]));
								area1 += (1 - axisRefValue[i]) * axisLineLoc[i] * ((area1 == 0) ? ratios[i] : 1);
								area2 += (axisRefValue[i]) * axisLineLoc[i] * ((area2 == 0) ? 1 - ratios[i] : 1);
							}
						}
					}

					// CN and contentRight receive the space the Y axes need left and right of the
					// graph.
					this.CN = (float)area1;
					contentRight = (float)area2;

					// With auto margins, the side margins start from the Y axis space and grow for
					// half the X axis end labels, a side title, vertical scroll bars and AK
					// spacing.
					if (m_axisLayoutExtended != null && autoMargins)
					{
						float longestLengthOfYAxisTickTextMax = this.CN;
						float longestLengthOfYAxisTickTextMin = contentRight;

						//Horizontal extent of X axis end labels
						float maxYAxisLeft = 0;
						float maxYAxisRight = 0;

						for (int i = 0; i < this.TM; ++i)
						{
							Charting.Axes.AxisX axisX = this.KM[i];
							if (axisX.m_bLabelsVisible)
							{
								// CZB and both RYB values are reset so PLE measures the X axis
								// again, now over au minus the Y axis space on both sides. The
								// first and last BZB entries are then taken as the left and right
								// end label extents, swapped for a reversed axis. Each axis
								// overwrites the pair, so the last X axis with visible labels
								// decides it; with one BZB entry the right value stays 0.
								axisX.CZB = -1;
								axisX.RYB.F.H = double.MinValue;
								axisX.RYB.H.H = double.MinValue;

								axisX.PLE(m_axisLayoutExtended, i, axisX.m_dMinimum, axisX.m_dMaximum, this.BG, (int)(this.au - longestLengthOfYAxisTickTextMax - longestLengthOfYAxisTickTextMin), true);

								float f1 = 0;
								float f2 = 0;

								if (0 < axisX.BZB.Count)
								{
									f1 = axisX.BZB[0];
									if (1 < axisX.BZB.Count)
										f2 = axisX.BZB[axisX.BZB.Count - 1];
								}

								if (axisX.m_bReversed)
								{
									maxYAxisLeft = f2;
									maxYAxisRight = f1;
								}
								else
								{
									maxYAxisLeft = f1;
									maxYAxisRight = f2;
								}
							}
						}

						// A side margin is the Y axis space or half the end label extent,
						// whichever is larger, e.g. CN 40 and a 100-unit left label give 50.
						if (longestLengthOfYAxisTickTextMax < maxYAxisLeft / 2)
							marginMaxLeft = (int)(maxYAxisLeft / 2);
						else
							marginMaxLeft = (int)longestLengthOfYAxisTickTextMax;

						if (longestLengthOfYAxisTickTextMin < maxYAxisRight / 2)
							marginMaxRight = (int)(maxYAxisRight / 2);
						else
							marginMaxRight = (int)longestLengthOfYAxisTickTextMin;

						// A visible title centered on the left or right adds its RLE measurement,
						// stored in OCB, to that side; with CP set, the stored OCB is used as it
						// is.
						if (autoMargins && m_title != null && m_title.m_bVisible && m_title.m_enumAlign == (ChartTitleAlignment.LeftCenter) ||
						autoMargins && m_title != null && m_title.m_bVisible && m_title.m_enumAlign == (ChartTitleAlignment.RightCenter))
						{
							float titleWidth = 0;

							if (m_title != null && m_title.m_bVisible && !m_title.CP)
								m_title.OCB = Charting.Axes.AxisX.RLE(m_title.m_strTitleText, m_title.m_font, m_title.m_dAngle, this.BG);

							titleWidth = m_title.OCB;

							if (m_title.m_enumAlign == ChartTitleAlignment.LeftCenter)
							{
								marginMaxLeft += (int)titleWidth;
							}
							else
							{
								marginMaxRight += (int)titleWidth;
							}
						}

						// Vertical scroll bars only raise a side margin, to their X offset plus
						// width plus twice the border width.
						if (m_listVerticalScrollBars != null)
						{
							foreach (VerticalScrollBar vsb in this.m_listVerticalScrollBars)
							{
								if (vsb.m_alignment == VerticalScrollBarAlignment.LeftToGraph)
								{
									int val = (int)(vsb.m_offset.X + (float)vsb.m_size.Width + vsb.m_border.m_fWidth * 2);
									if (val > marginMaxLeft)
										marginMaxLeft = val;
								}
								else if (vsb.m_alignment == VerticalScrollBarAlignment.RightToGraph)
								{
									int val = (int)(vsb.m_offset.X + (float)vsb.m_size.Width + vsb.m_border.m_fWidth * 2);
									if (val > marginMaxRight)
										marginMaxRight = val;
								}
							}
						}

						// Here AK.IB and AK.GB are added on top of the side margins, whereas the
						// manual branch uses them as minimums.
						if (m_viewXY.m_bAutoSpaceLegendBoxes)
						{
							marginMaxLeft += (int)AK.IB;
							marginMaxRight += (int)AK.GB;
						}
					}
					else
					{
						// Manual side margins come from m_margins, raised to AK.IB and AK.GB when
						// m_bAutoSpaceLegendBoxes is set. HNE runs for each visible Y axis, and
						// BN, set to true earlier, is cleared whenever there is at least one.
						marginMaxLeft = m_viewXY.m_margins.Left;
						marginMaxRight = m_viewXY.m_margins.Right;

						if (m_viewXY.m_bAutoSpaceLegendBoxes)
						{
							if (marginMaxLeft < (int)AK.IB)
								marginMaxLeft = (int)AK.IB;

							if (marginMaxRight < (int)AK.GB)
								marginMaxRight = (int)AK.GB;
						}

						for (int i = 0; i < this.XM.Count; ++i)
						{
							this.XM[i].HNE();
							this.BN = false;
						}
					}

					//Set Y axis horizontal positions
					double graphRight = this.au - marginMaxRight;
					// A Y axis with reference below 0.4 is placed left of the graph at the left
					// margin minus its offset; any other axis goes right of it, at au minus the
					// right margin plus its offset.
					for (int i = 0; i < this.XM.Count; i++)
					{
						double offset = computed[i];
						this.AN[i] = (float)(axisRefValue[i + 2] < 0.4 ? marginMaxLeft - offset : graphRight + offset);
					}

					//Update all margin values
					this.GM = marginMaxLeft;
					// The final margins are written both to GM, HM, IM and JM and to the view's
					// working margins.
					this.HM = marginTop;
					this.IM = marginMaxRight;
					this.JM = marginBottom;

					m_viewXY.m_iMarginLeft = marginMaxLeft;
					m_viewXY.m_iMarginTop = marginTop;
					m_viewXY.m_iMarginBottom = marginBottom;
					m_viewXY.m_iMarginRight = marginMaxRight;

					// A change in any of the four margins from the entry values calls SFC(false)
					// and returns true; with all four unchanged the result is false.
					if (marginMaxLeft != oldmarginLeft || marginMaxRight != oldmarginRight || marginTop != oldmarginTop || marginBottom != oldmarginBottom)
					{
						m_viewXY.SFC(false);
						return true;
					}
					else
						return false;
				}
			}
		}
	}
}
