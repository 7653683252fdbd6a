/*
 * Lays out and draws the chart title, overlay labels and automatically placed series titles onto
 * the render device `m_rd`. `LHD` is the title path. It uses `PHD` to work out the anchor point
 * and alignment, cached in `PT`, and `MHD` to pick a highlight colour. It then draws the border,
 * fill, shadows and text in one batch. `OHD` draws a single overlay label, and `NHD` runs the auto
 * label locator. Each drawing method saves the current clip rectangle, changes it while drawing,
 * and restores the saved value afterwards, so a caller's clip survives these calls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;

using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
using Arction.Wpf.SemibindableCharting.Axes;
using Arction.Wpf.SemibindableCharting.OverlayElements;
using Arction.Wpf.SemibindableCharting.Titles;
using Arction.Wpf.SemibindableCharting.Views;
using Arction.Wpf.SemibindableCharting.Views.ViewPolar;
using Arction.Wpf.SemibindableCharting.Views.ViewXY;
using A;

namespace Arction.Wpf.SemibindableCharting
{
	public sealed partial class LightningChartUltimate : System.Windows.Controls.ContentControl, IChartNode, IWeakEventListener, IDisposable
	{
		/// <summary>
		/// Draws the chart title for the given view. It does nothing when the view, renderer or
		/// title is missing, or when the title is hidden. The clip is saved and then cleared, so
		/// the title can be drawn over the margins. It is restored at the end.
		/// </summary>
		private void LHD(ViewBase view)
		{
			if (view != null && m_rd != null && m_title != null && m_title.m_bVisible)
			{
				// Calls XDC on the title first when F or H is null, before anything reads those
				// members.
				if (m_title.F == null || m_title.H == null)
					m_title.XDC(this);

				RectangleF clipRect = m_rd.GetClipRect();
				m_rd.SetClipRect(RectangleF.Empty);
				m_title.m_rectDraw = Rectangle.Empty;
				// Calls `view.HHC` first when `VUB` is null, so the `view.VUB.Item` reads below do
				// not fail.
				if (view.VUB == null)
					view.HHC();
				// The cached layout in `PT` is recomputed when it is absent, and on every draw
				// while the title is the view's `VUB` item.
				if (PT == null || view != null && m_title == view.VUB.Item)
					PT = PHD(view, TV);

				List<BatchTextDrawItem> batchItems = new List<BatchTextDrawItem>();

				if (m_title.m_font.m_fontWinforms == null)
					m_title.m_font.LSE();
				Font font = m_title.m_font.m_fontWinforms;

				// The measured text rectangle is cached in `XDB` and only measured again once it
				// has been reset to empty.
				if (m_title.XDB == Rectangle.Empty)
					m_title.XDB = TV.Invoke(m_title.m_strTitleText, font);

				BatchTextDrawItem batchItem = new BatchTextDrawItem(m_title, m_title, m_title.m_strTitleText, PT.F, font, m_title.m_color, PT.C, PT.A, m_title.m_dAngle, ref m_title.XDB);
				PointFloat point = QBD(batchItem, TV);

				// Centres the draw rectangle on the point returned by `QBD`. For example, a 100x20
				// text at (300, 15) gives a rectangle from (250, 5) with size 100x20. The integer
				// copy in `m_rectDraw` truncates each coordinate.
				RectangleF rectDraw = new RectangleF(point.X - m_title.XDB.Width / 2f, point.Y - m_title.XDB.Height / 2f, m_title.XDB.Width, m_title.XDB.Height);
				m_title.m_rectDraw = new Rectangle(new System.Drawing.Point((int)rectDraw.Location.X, (int)rectDraw.Location.Y), new System.Drawing.Size((int)rectDraw.Size.Width, (int)rectDraw.Size.Height));

				m_title.TQD();

				// Draws the title's fill and border first, so the text drawn later in the batch
				// appears on top of it.
				IHD(rectDraw, new PointFloat(0.5f, 0.5f), m_title.m_fill, false, RectangleF.Empty, m_title.m_dAngle,
					m_title.m_border.m_style, m_title.m_border.m_fWidth, m_title.m_border.m_color1, m_title.m_border.m_color2, false);

				// The shadow items are added before the main item, and the batch draws in list
				// order, so the shadows end up underneath the text.
				batchItems.AddRange(m_title.m_shadow.RAE(batchItem));

				// Only the title that is the view's `VUB` item, and that has a highlight mode set,
				// gets the highlight colour from `MHD`.
				if (view != null && m_title == view.VUB.Item && m_title.m_mouseHighlight != MouseOverHighlight.None)
					batchItem.m_color = MHD(m_title);

				// For an XY view, converts a point offset from `PT.F` by half the title's draw
				// size into axis values, and stores the result in `KB`. The title's own axes are
				// used when set. Otherwise the view's first X and Y axes are used, and `KB` is
				// left unchanged if either is missing.
				if (view != null && (view as ViewXY) != null)
				{
					ViewXY viewXY = view as ViewXY;
					AxisX xAxis = m_title.MB;
					AxisY yAxis = m_title.NB;
					if (xAxis == null)
					{
						if (viewXY.m_listXAxes != null && 0 < viewXY.m_listXAxes.Count)
							xAxis = viewXY.m_listXAxes[0];
					}
					if (yAxis == null)
					{
						if (viewXY.m_listYAxes != null && 0 < viewXY.m_listYAxes.Count)
							yAxis = viewXY.m_listYAxes[0];
					}
					if (xAxis != null && yAxis != null)
					{
						double xValue;
						double yValue;
						xAxis.FRC((int)(PT.F.X + m_title.m_rectDraw.Width / 2f), out xValue, false);
						yAxis.FRC(PT.F.Y + m_title.m_rectDraw.Height / 2f, out yValue);
						m_title.KB = new PointDouble2D(xValue, yValue);
					}
				}
				batchItems.Add(batchItem);
				// The batch is drawn with no clip. Each item is disposed after drawing, then the
				// clip saved at entry is restored.
				m_rd.SetClipRect(RectangleF.Empty);
				m_rd.DrawRotatedStringBatch(batchItems, false);
				foreach (BatchTextDrawItem item in batchItems)
					item.Dispose();
				m_rd.SetClipRect(clipRect);
			}
		}
		/// <summary>
		/// Returns the highlight colour for a title. In Blink mode it increments the `IS` counter
		/// and returns `CalculateGradient` applied to the title colour, `UR` and 50. Otherwise it
		/// inverts the colour, except for a near-grey colour close to `RQ`. For example,
		/// (10,100,200) becomes (245,155,55) with alpha kept. With RQ at 205, (200,202,198) becomes
		/// white.
		/// </summary>
		internal Color MHD(BorderedFilledTitle title)
		{
			int r = title.m_color.R;
			int g = title.m_color.G;
			int b = title.m_color.B;

			if (title.m_mouseHighlight == MouseOverHighlight.Blink)
			{
				IS++;
				return ExtensionsClass.CalculateGradient(title.m_color, UR, 50d);
			}
			else
			{
				// The inverse of a mid grey would be almost the same grey, so colours whose
				// channels differ by less than 5 and whose red is within 10 of `RQ` map to white
				// instead.
				if (Math.Abs(r - g) < 5 && Math.Abs(r - b) < 5 && Math.Abs(r - RQ) < 10)
					return Color.White;
				else
					return Color.FromArgb(title.m_color.A, 255 - r, 255 - g, 255 - b);
			}
		}
		/// <summary>
		/// Runs series-title auto placement only when it is enabled and `TBC` has entries. The
		/// scrolling flag is passed to the locator before locations are calculated.
		/// </summary>
		private void NHD(Boolean xAxisScrolling)
		{
			if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement && 0 < m_viewXY.m_autoLabelLocator.TBC.Count)
			{
				// `BS` is forced to `RC.A` only while `CalculateLocations` runs, then its previous
				// value is put back.
				RC copy = this.BS;
				this.BS = RC.A;
				m_viewXY.m_autoLabelLocator.m_bXAxisScrolling = xAxisScrolling;
				m_viewXY.m_autoLabelLocator.CalculateLocations();
				this.BS = copy;

				// `MOE` runs with the clip set to the view's `BDC` rectangle, and the previous
				// clip is restored afterwards.
				RectangleF rectCurrentClip = this.m_rd.GetClipRect();
				this.m_rd.SetClipRect(this.m_viewXY.BDC);
				m_viewXY.m_autoLabelLocator.MOE();
				this.m_rd.SetClipRect(rectCurrentClip);
			}
		}
		/// <summary>
		/// Draws one visible overlay label. The steps are the optional box shadow, the fill and
		/// border, and then the text with its optional drop or high-contrast shadow. The measured
		/// text size is written back into `label.m_size` on every call.
		/// </summary>
		private void OHD(OverlayLabel label)
		{
			if (label.m_bVisible)
			{
				if (label.m_textStyle.m_font.m_fontWinforms == null)
					label.m_textStyle.m_font.LSE();
				Rectangle invoke = this.TV.Invoke(label.m_strText, label.m_textStyle.m_font.m_fontWinforms);

				float width = label.m_size.Width = (float) invoke.Width;
				float height = label.m_size.Height = (float) invoke.Height;

				RectangleF internalClipRect = this.m_rd.GetClipRect();
				// The clip area for a limited label defaults to (0,0,KS,JS), and is replaced by
				// the XY view's `ADC` rectangle when an XY view exists.
				Rectangle rectangle = new Rectangle(0, 0, KS, JS);
				if (m_viewXY != null)
				{
					rectangle = m_viewXY.ADC;
				}
			    if (label.m_bLimitInsideGraphMargins)
			    {
			        this.m_rd.SetClipRect(rectangle);
			    }

			    PointFloat pointFloat1 = new PointFloat(label.m_pnAnchor.m_fX, label.m_pnAnchor.m_fY);
					
				if (label.m_shadow.m_bVisible)
				{
					Fill fill = new Fill(null)
					{
						m_color = label.m_shadow.m_color,
						m_enumGradientFillType = GradientFill.Solid
					};
				    // The box shadow uses the same centred rectangle as the label, moved by the
				    // shadow offset. It is drawn with a solid fill in the shadow colour and
				    // rotated about the anchor.
				    RectangleF rectangleF = new RectangleF(label.m_pnLocation.X - width / 2f + label.m_shadow.m_offset.m_iX, label.m_pnLocation.Y - height / 2f + label.m_shadow.m_offset.m_iY, width, height);
				    WXC(rectangleF, pointFloat1, label.m_dAngle, fill, true, true);
					fill.Dispose();
				}

			    RectangleF rect = new RectangleF(label.m_pnLocation.m_fX - width / 2f, label.m_pnLocation.m_fY - height / 2f, width, height);
			    IHD(rect, pointFloat1, label.m_fill, label.m_bLimitInsideGraphMargins, rectangle, label.m_dAngle, label.m_border.m_style,
			        label.m_border.m_fWidth, label.m_border.m_color1, label.m_border.m_color2, false);
			    PointFloat destinationPoint;
			    PointFloat transformedPoint;
			    // `NK.F` computes where the text goes from the label size, location, anchor,
			    // alignments, angle and distance. It returns the text destination point and the
			    // transformed rotation point used by every text draw below.
			    NK.F(new SizeFloat(label.m_size.m_fWidth, label.m_size.m_fHeight), new PointFloat(label.m_pnLocation.m_fX, label.m_pnLocation.m_fY), pointFloat1, 
					label.m_textStyle.m_enumHorizAlign, label.m_textStyle.m_enumVertAlign, label.m_dAngle, label.m_textStyle.m_iDistance, out destinationPoint, out 
					transformedPoint);
				Arction.RenderingDefinitions.PointFloat pt = new Arction.RenderingDefinitions.PointFloat(transformedPoint.X, transformedPoint.Y);
			    // Cutting text on the edges only applies when the label angle is a multiple of 90
			    // degrees, for example 0, 90 or -180 but not 45. Only then does the rotated bounds
			    // rectangle match the box.
			    bool flag = label.m_textStyle.m_bCutOnEdges && label.m_dAngle % 90.0 == 0.0;
				if (label.m_textStyle.m_bVisible)
				{
				    if (flag)
				    {
				        RectangleF rectangleF1 = this.m_rd.CalcRotatedRectBoundsRect(new Arction.RenderingDefinitions.SizeFloat(width, height), label.m_dAngle, new Arction.RenderingDefinitions.PointFloat(pointFloat1.X, pointFloat1.Y), new Arction.RenderingDefinitions.PointFloat(label.m_pnLocation.m_fX, label.m_pnLocation.m_fY));
				        // When the label is also limited to the margins, the cut rectangle is
				        // intersected with the margin clip already set, so both limits apply.
				        if (label.m_bLimitInsideGraphMargins)
				            this.m_rd.SetClipRect(RectangleF.Intersect(this.m_rd.GetClipRect(), rectangleF1));
				        else
				            this.m_rd.SetClipRect(rectangleF1);
				    }
					RectangleF rectangleF2 = new RectangleF();

					Font font = label.m_textStyle.m_font.m_fontWinforms;

					if (label.m_textStyle.m_shadow.m_style == TextShadowStyle.DropShadow)
					{
						Arction.RenderingDefinitions.PointFloat point = new Arction.RenderingDefinitions.PointFloat(destinationPoint.X + label.m_textStyle.m_offset.m_iX + label.m_textStyle.m_shadow.m_offset.m_iX,
							destinationPoint.Y + label.m_textStyle.m_offset.m_iY + label.m_textStyle.m_shadow.m_offset.m_iY);
						this.m_rd.DrawRotatedString(label.m_strText, point, pt, font, label.m_textStyle.m_shadow.m_color, label.m_textStyle.m_dAngle + label.m_dAngle, ref rectangleF2);
					}
					else if (label.m_textStyle.m_shadow.m_style == TextShadowStyle.HighContrast)
					{
						// The two arrays pair up into the eight one-pixel neighbour offsets around
						// the text: (1,-1), (1,0), (1,1), (0,1), (-1,1), (-1,0), (-1,-1) and
						// (0,-1). Drawing the contrast colour at each offset outlines the text.
						int[] numArray1 = new int[] { 1, 1, 1, 0, -1, -1, -1, 0 };
						int[] numArray2 = new int[] { -1, 0, 1, 1, 1, 0, -1, -1 };
						for (int index = 0; index < 8; ++index)
						{
							Arction.RenderingDefinitions.PointFloat point = new Arction.RenderingDefinitions.PointFloat(destinationPoint.X + label.m_textStyle.m_offset.m_iX + numArray1[index], destinationPoint.Y + label.m_textStyle.m_offset.m_iY + numArray2[index]);

							this.m_rd.DrawRotatedString(label.m_strText, point, pt, font, label.m_textStyle.m_shadow.m_contrastColor, label.m_textStyle.m_dAngle + label.m_dAngle, ref rectangleF2);
						}
					}
					// The main text is drawn last, over any shadow, at the destination plus the
					// text style offset. It uses the combined text-style and label angles.
					this.m_rd.DrawRotatedString(label.m_strText, new Arction.RenderingDefinitions.PointFloat(destinationPoint.X + label.m_textStyle.m_offset.m_iX, destinationPoint.Y + label.m_textStyle.m_offset.m_iY), pt, font, label.m_textStyle.m_color, label.m_textStyle.m_dAngle + label.m_dAngle, ref rectangleF2);
				}
				// The clip was changed only when the label is limited to the margins or cut on
				// edges, so only those cases restore the clip saved at entry.
				if (!label.m_bLimitInsideGraphMargins && !flag)
					return;
				m_rd.SetClipRect(internalClipRect);
			}
		}
		/// <summary>
		/// Computes the title anchor in `qh.F` and the horizontal alignment in `qh.C`, with `qh.A`
		/// always Center. It returns defaults when the view or title is null. The vertical position
		/// starts from a band chosen by alignment range: 0 to 4 (top), 7 to `YQ` (bottom), or the
		/// middle of JS otherwise. Offsets and border widths are then added, and the result is
		/// clamped.
		/// </summary>
		private QH PHD(ViewBase view, GD measureText)
		{
			QH qh = new QH();
			if (view == null || m_title == null) return qh;
			qh.A = Alignment.Center;
			float single = 0f;
			float single1 = 0f;
			float single2 = 0f;
			float single3 = 0f;
			bool flag = false;
			if (view is ViewXY)
			{
				ViewXY viewXY = view as ViewXY;
				flag = true;
				single = (float)viewXY.m_iMarginTop;
				single2 = (float)viewXY.m_iMarginLeft;
				single1 = (float)viewXY.m_iMarginBottom;
				single3 = (float)viewXY.m_iMarginRight;
				// For an XY view, `HAB` is subtracted from the top margin before the title is
				// centred in it.
				single -= this.HAB;
			}
			else if (view is ViewPolarBase)
			{
				ViewPolarBase viewPolarBase = view as ViewPolarBase;
				flag = true;
				single = (float)viewPolarBase.m_iMarginTop;
				single2 = (float)viewPolarBase.m_iMarginLeft;
				single1 = (float)viewPolarBase.m_iMarginBottom;
				single3 = (float)viewPolarBase.m_iMarginRight;
			}
			float single4 = 0f;
			int width = 0;
			int num = 0;
			float height = 0f;
			if (m_title.m_font.m_fontWinforms == null) m_title.m_font.LSE();
			Font fonForThinForms11 = m_title.m_font.m_fontWinforms;
			if (m_title.XDB == RectangleF.Empty || m_title.XDB.Height == 0.0f)
			{
				m_title.XDB = measureText.Invoke(m_title.m_strTitleText, fonForThinForms11);
			}
			// Half the text height, after truncating the height to an integer, is used as the
			// clamp limit below. For example, 21.6 becomes 21 and then 10.5.
			height = (int) this.m_title.XDB.Height / 2f;
			if ((int) m_title.m_enumAlign >= 0 && (int) m_title.m_enumAlign <= 4)
			{
				if (flag)
				{
					if (view is ViewXY)
					{
						ViewXY viewXY = view as ViewXY;
						IList<AxisX> xaxisRef = viewXY.m_listXAxes;
						if (xaxisRef == null) xaxisRef = ZB<AxisX>.A;
						// Adds up the space used by the first visible X axis at 0 percent, and
						// stops after that axis. The space is its thickness, plus the tick length
						// for Near or Center ticks. Near labels add the gap and the label height.
						// Center labels add half the label height minus the running total, but
						// only when half of `RF` exceeds that total.
						foreach (AxisX yaxisRef in xaxisRef)
						{
							if (yaxisRef.m_bVisible && yaxisRef.m_dPositionInPercents == 0.0)
							{
								if (yaxisRef.m_labelsFont.m_fontWinforms == null) yaxisRef.m_labelsFont.LSE();
								Rectangle rectangle = measureText.Invoke(FN.C(35180), yaxisRef.m_labelsFont.m_fontWinforms);
								int height1 = rectangle.Height;
								width = width + (int) yaxisRef.m_dAxisThickness;
								if (yaxisRef.m_majorTickStyle != null && yaxisRef.m_majorTickStyle.m_bVisible)
								{
									if (yaxisRef.m_majorTickStyle.m_bVisible && yaxisRef.m_majorTickStyle.m_enumAlignment == Alignment.Near)
										width = width + yaxisRef.m_majorTickStyle.m_iLineLength;
									else if (yaxisRef.m_majorTickStyle.m_bVisible && yaxisRef.m_majorTickStyle.m_enumAlignment == Alignment.Center)
										width = width + yaxisRef.m_majorTickStyle.m_iLineLength;
								}
								num = width;
								if (yaxisRef.m_enumLabelsPos == Alignment.Near)
								{
									width = width + (int) yaxisRef.m_fLabelTickGap + height1;
									break;
								}
								else if (yaxisRef.m_enumLabelsPos != Alignment.Center || yaxisRef.RF / 2 <= num)
								{
									break;
								}
								else
								{
									width = width + height1 / 2 - num;
									break;
								}
							}
						}
						if (viewXY.m_listLegendBoxes != null && 0 < viewXY.m_listLegendBoxes.Count)
						{
							bool flag1 = false;
							IList<LegendBoxXY> legendBoxXYRefs = viewXY.m_listLegendBoxes;
							if (legendBoxXYRefs == null) legendBoxXYRefs = ZB<LegendBoxXY>.A;
							foreach (LegendBoxXY legendBoxXYRef in legendBoxXYRefs)
							{
								// A visible legend box whose position is 0 to 2 places the title
								// at half of `UDB`. Otherwise the title sits at half the top
								// margin minus the axis space. For example, with margin 50 and
								// axis space 24, that gives 1.
								if (!legendBoxXYRef.m_bVisible || (int) legendBoxXYRef.m_position < 0 || (int) legendBoxXYRef.m_position > 2)
								{
									continue;
								}
								single4 = this.m_title.UDB / 2f;
								flag1 = true;
								break;
							}
							if (!flag1)
							{
								single4 = single / 2f - (float) width;
							}
						}
						else
						{
							single4 = single / 2f - (float) width;
						}
					}
					else
					{
						single4 = single / 2f - (float) width;
					}
				}
				else
				{
					single4 = this.m_title.XDB.Height / 2f;
				}
			}
			else if ((int) this.m_title.m_enumAlign >= 7 && (int) this.m_title.m_enumAlign <= YQ)
			{
				if (flag)
				{
					if (view is ViewXY)
					{
						ViewXY viewXY = view as ViewXY;
						IList<AxisX> xaxisRef = viewXY.m_listXAxes;
						if (xaxisRef == null) xaxisRef = ZB<AxisX>.A;
						// Mirrors the top case for the bottom. It uses the first visible X axis at
						// 100 percent, Far ticks and labels, and legend positions 5 to 7. The
						// value is measured up from JS.
						foreach (AxisX yaxisRef in xaxisRef)
						{
							if (yaxisRef.m_bVisible && yaxisRef.m_dPositionInPercents == 100.0)
							{
								if (yaxisRef.m_labelsFont.m_fontWinforms == null) yaxisRef.m_labelsFont.LSE();
								Rectangle rectangle = measureText.Invoke(FN.C(35180), yaxisRef.m_labelsFont.m_fontWinforms);
								int height1 = rectangle.Height;
								width = width + (int) yaxisRef.m_dAxisThickness;
								if (yaxisRef.m_majorTickStyle != null && yaxisRef.m_majorTickStyle.m_bVisible)
								{
									if (yaxisRef.m_majorTickStyle.m_bVisible && yaxisRef.m_majorTickStyle.m_enumAlignment == Alignment.Far)
										width = width + yaxisRef.m_majorTickStyle.m_iLineLength;
									else if (yaxisRef.m_majorTickStyle.m_bVisible && yaxisRef.m_majorTickStyle.m_enumAlignment == Alignment.Center)
										width = width + yaxisRef.m_majorTickStyle.m_iLineLength;
								}
								num = width;
								if (yaxisRef.m_enumLabelsPos == Alignment.Far)
								{
									width = width + (int) yaxisRef.m_fLabelTickGap + height1;
									break;
								}
								else if (yaxisRef.m_enumLabelsPos != Alignment.Center || yaxisRef.RF / 2 <= num)
								{
									break;
								}
								else
								{
									width = width + height1 / 2 - num;
									break;
								}
							}
						}
						if (viewXY.m_listLegendBoxes != null && 0 < viewXY.m_listLegendBoxes.Count)
						{
							bool flag1 = false;
							IList<LegendBoxXY> legendBoxXYRefs = viewXY.m_listLegendBoxes;
							if (legendBoxXYRefs == null) legendBoxXYRefs = ZB<LegendBoxXY>.A;
							foreach (LegendBoxXY legendBoxXYRef in legendBoxXYRefs)
							{
								if (!legendBoxXYRef.m_bVisible || (int) legendBoxXYRef.m_position < 5 || (int) legendBoxXYRef.m_position > 7)
								{
									continue;
								}
								single4 = (float) this.JS - this.m_title.UDB / 2f;
								flag1 = true;
								break;
							}
							if (!flag1)
							{
								single4 = (float) this.JS - single1 / 2f + (float) width;
							}
						}
						else
						{
							single4 = (float) this.JS - single1 / 2f + (float) width;
						}
					}
					else
					{
						single4 = (float) this.JS - single1 / 2f + (float) width;
					}
				}
				else
				{
					single4 = (float) this.JS - this.m_title.XDB.Height / 2f;
				}
			}
			else
				single4 = this.JS / 2f;
			float single5 = 0f;
			float single6 = 0f;
			BorderType style = this.m_title.m_border.m_style;
			if (style != BorderType.None)
				single6 = this.m_title.m_border.m_fWidth;
			// Sets the horizontal position and text alignment for each title alignment. Top cases
			// add the border width once more, and Outer borders add it again. Left and right
			// positions are moved inward by an Outer border width. The margin variants start at
			// the left margin or at KS minus the right margin.
			switch (this.m_title.m_enumAlign)
			{
				case ChartTitleAlignment.TopLeft:
					single5 = (float)this.m_title.m_offset.m_iX + (style == BorderType.Outer ? single6 : 0.0f);
					single4 += single6 + (float)this.m_title.m_offset.m_iY + (style == BorderType.Outer ? single6 : 0.0f);
					qh.C = Alignment.Far;
					break;
				case ChartTitleAlignment.BottomLeft:
					single5 = (float)this.m_title.m_offset.m_iX + (style == BorderType.Outer ? single6 : 0.0f);
					single4 += (float)this.m_title.m_offset.m_iY - (style == BorderType.Outer ? single6 : 0.0f);
					qh.C = Alignment.Far;
					break;
				case ChartTitleAlignment.TopLeftMargin:
					single5 = single2 + (float)this.m_title.m_offset.m_iX + (style == BorderType.Outer ? single6 : 0.0f);
					single4 += single6 + (float)this.m_title.m_offset.m_iY + (style == BorderType.Outer ? single6 : 0.0f);
					qh.C = Alignment.Far;
					break;
				case ChartTitleAlignment.BottomLeftMargin:
					single5 = single2 + (float)this.m_title.m_offset.m_iX + (style == BorderType.Outer ? single6 : 0.0f);
					single4 += (float)this.m_title.m_offset.m_iY - (style == BorderType.Outer ? single6 : 0.0f);
					qh.C = Alignment.Far;
					break;
				case ChartTitleAlignment.TopCenter:
					single5 = (float)this.KS / 2f + (float)this.m_title.m_offset.m_iX;
					single4 += single6 + (float)this.m_title.m_offset.m_iY + (style == BorderType.Outer ? single6 : 0.0f);
					qh.C = Alignment.Center;
					break;
				case ChartTitleAlignment.BottomCenter:
					single5 = (float)this.KS / 2f + (float)this.m_title.m_offset.m_iX;
					single4 += (float)this.m_title.m_offset.m_iY - (style == BorderType.Outer ? single6 : 0.0f);
					qh.C = Alignment.Center;
					break;
				case ChartTitleAlignment.TopRightMargin:
					single5 = (float)this.KS - single3 + (float)this.m_title.m_offset.m_iX - (style == BorderType.Outer ? single6 : 0.0f);
					single4 += single6 + (float)this.m_title.m_offset.m_iY + (style == BorderType.Outer ? single6 : 0.0f);
					qh.C = Alignment.Near;
					break;
				case ChartTitleAlignment.BottomRightMargin:
					single5 = (float)this.KS - single3 + (float)this.m_title.m_offset.m_iX - (style == BorderType.Outer ? single6 : 0.0f);
					single4 += (float)this.m_title.m_offset.m_iY - (style == BorderType.Outer ? single6 : 0.0f);
					qh.C = Alignment.Near;
					break;
				case ChartTitleAlignment.TopRight:
					single5 = (float)this.KS + (float)this.m_title.m_offset.m_iX - (style == BorderType.Outer ? single6 : 0.0f);
					single4 += single6 + (float)this.m_title.m_offset.m_iY + (style == BorderType.Outer ? single6 : 0.0f);
					qh.C = Alignment.Near;
					break;
				case ChartTitleAlignment.BottomRight:
					single5 = (float)this.KS + (float)this.m_title.m_offset.m_iX - (style == BorderType.Outer ? single6 : 0.0f);
					single4 += (float)this.m_title.m_offset.m_iY - (style == BorderType.Outer ? single6 : 0.0f);
					qh.C = Alignment.Near;
					break;
				case ChartTitleAlignment.LeftCenter:
					single5 = (float)this.m_title.m_offset.m_iX + (style == BorderType.Outer ? single6 : 0.0f);
					single4 += (float)this.m_title.m_offset.m_iY;
					qh.C = Alignment.Far;
					break;
				case ChartTitleAlignment.RightCenter:
					single5 = (float)this.KS + (float)this.m_title.m_offset.m_iX - (style == BorderType.Outer ? single6 : 0.0f);
					single4 += (float)this.m_title.m_offset.m_iY;
					qh.C = Alignment.Near;
					break;
			}
			// Clamps the vertical position so that half the text height stays within 0 to JS. For
			// example, a value of 1 with a half height of 10 becomes 10.
			if ((double)single4 < (double)height)
				single4 = height;
			if ((float)this.JS - height < single4)
				single4 = (float)this.JS - height;
			qh.F.X = (int)single5;
			qh.F.Y = (int)single4;
			// When `LB` is set on the title, `GID` supplies the final point and may change both
			// alignments through the ref arguments.
			if (this.m_title.LB)
			{
				PointFloat pointFloat = this.GID(this.m_title, ref qh.A, ref qh.C);
				qh.F.X = pointFloat.X;
				qh.F.Y = pointFloat.Y;
			}
			return qh;
		}
		/// <summary>
		/// Maps a pair of alignments to fractional coordinates. Near becomes 1, Far becomes 0 and
		/// anything else becomes 0.5, on each axis independently.
		/// </summary>
		private PointFloat QHD(Alignment horizontal, Alignment vertical)
		{
			PointFloat pt = new PointFloat();
			if (horizontal == Alignment.Near)
				pt.X = 1f;
			else if (horizontal == Alignment.Far)
				pt.X = 0f;
			else
				pt.X = 0.5f;
			if (vertical == Alignment.Near)
				pt.Y = 1f;
			else if (vertical == Alignment.Far)
				pt.Y = 0f;
			else
				pt.Y = 0.5f;
			return pt;
		}
	}
}
