/*
 * Draws annotations, lists of filled rectangles and band titles for the XY view, and hands
 * bar-series drawing to a helper chosen by bar orientation. JHD draws one part of an annotation in
 * layers: shadow, arrows, stenciled body with optional centered bitmap and hover overlay, border,
 * text (through KHD) and finally handles. It works out the clip rectangles before it draws
 * anything. KHD places measured text rows around an anchor and either queues them as batch items
 * on the annotation or draws them at once. MHD positions a band title from its alignment and
 * either gives it to the auto label locator or draws it. The renderer's clip rectangle, stencil
 * and anti-alias state are shared, so each step sets them before drawing and resets them
 * afterwards.
 */
using Arction.RenderingDefinitions;
namespace Arction.Wpf.Charting
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Controls;
	using Arction.Wpf.Charting.Annotations;
	using Arction.Wpf.Charting.Axes;
	using Arction.Wpf.Charting.SeriesXY;
	using Arction.Wpf.Charting.Titles;

	/// <summary>
	/// Chart control.
	/// </summary>
	public sealed partial class LightningChart : ContentControl, System.Windows.IWeakEventListener, Arction.Wpf.Charting.IChartNode, global::A.A, IDisposable
	{
		/// <summary>
		/// Draws one part of an XY annotation and returns the rect argument unchanged. Part 0 reads
		/// the first set of precomputed geometry and draw data, and every other part number reads
		/// the second set. The preparation calls at the top run only when their checks fail, so
		/// calling this again for the same annotation skips them.
		/// </summary>
		private System.Drawing.Rectangle JHD(double valueX, double valueY, int part, int index, System.Drawing.Rectangle rect, AnnotationXY annotation, global::A.VH segment = null)
		{
			if (!annotation.MJC(m_viewXY))
			{
				annotation.TDC(m_viewXY);
			}
			if (annotation.m_textStyle != null && annotation.m_textStyle.F == null)
			{
				annotation.m_textStyle.TDC(annotation);
			}
			// Only when MB is still null is SKC given the assigned X-axis index; NB is handled the
			// same way with the Y-axis index.
			if (annotation.MB == null)
			{
				annotation.SKC(annotation.m_iAssignXAxisIndex);
			}
			if (annotation.NB == null)
			{
				annotation.RKC(annotation.m_iAssignYAxisIndex);
			}
			// With a segment, AxisValuesBoundaries sizing passes the segment itself to DGC, and
			// other sizings pass the value coordinates. Without a segment, DGC runs only when UC
			// is set for this part.
			if (global::A.VH.O(segment, null))
			{
				if (annotation.m_sizing == AnnotationXYSizing.AxisValuesBoundaries)
				{
					annotation.DGC(segment, part, false);
				}
				else
				{
					annotation.DGC(valueX, valueY, part);
				}
			}
			else if (annotation.UC[part])
			{
				annotation.DGC(valueX, valueY, part);
			}
			bool clipToScaleBreak = false;
			if (annotation.MB != null)
			{
				// Scale-break clipping applies only to part 0, and only when the annotation asks
				// for it, the X axis does not scroll and GPC reports true for the part.
				clipToScaleBreak = annotation.MB.GPC(part) && annotation.m_bClipOnScaleBreak && part == 0 && annotation.MB.m_enumScrollMode == XAxisScrollMode.None;
			}
			// The default clip is the whole control, from (0,0) to MS by LS. The arrow clip starts
			// out equal to it and stays apart from it only in the segment branch further down.
			System.Drawing.Rectangle clipRect = new System.Drawing.Rectangle(0, 0, this.MS, LS);
			System.Drawing.Rectangle arrowClipRect = clipRect;
			if (annotation.m_bLimitInsideGraphMargins)
			{
				clipRect = m_viewXY.XCC;
				arrowClipRect = clipRect;
			}
			// The sweeping case comes first in the else-if chain, so while sweeping the segment
			// rules below are never applied. Part 0 is intersected with RK and any other part with
			// SK.
			if (annotation.m_bClipWhenXAxisSweeping && annotation.MB != null && annotation.MB.m_enumScrollMode == XAxisScrollMode.Sweeping)
			{
				if (part == 0)
				{
					clipRect.Intersect(annotation.MB.RK);
				}
				else
				{
					clipRect.Intersect(annotation.MB.SK);
				}
				arrowClipRect = clipRect;
			}
			else if (global::A.VH.O(segment, null))
			{
				if (clipToScaleBreak)
				{
					// The segment rectangle's float bounds are truncated to int before the
					// intersection.
					clipRect.Intersect(new System.Drawing.Rectangle((int)segment.J.X, (int)segment.J.Y, (int)segment.J.Width, (int)segment.J.Height));
					arrowClipRect = clipRect;
				}
				else if (!annotation.m_bLimitInsideGraphMargins)
				{
					arrowClipRect = clipRect;
				}
				else
				{
					// Only the arrow clip takes the segment's horizontal span here; its vertical
					// span stays that of XCC. For example, Left 100.4 and Width 200.6 give X 100
					// and Width 201. A gap of 10 from the segment's IL entry widens that to 211,
					// and a reversed axis also moves X to 90.
					arrowClipRect.X = MathRoutines.RoundToInt(segment.J.Left);
					arrowClipRect.Width = MathRoutines.RoundToInt(segment.J.Width);
					// A negative segment index skips the gap widening.
					if (0 <= segment.I)
					{
						int gap = MathRoutines.RoundToInt(annotation.MB.IL[segment.I].m_fGap);
						arrowClipRect.Width += gap;
						if (annotation.MB.m_bReversed)
						{
							arrowClipRect.X -= gap;
						}
					}
				}
			}
			Arction.RenderingEngine.DrawData shadowData = null;
			Arction.RenderingEngine.DrawData arrowData = null;
			Arction.RenderingEngine.DrawData arrowData2 = null;
			Arction.RenderingEngine.DrawData arrowData3 = null;
			Arction.RenderingEngine.DrawData bodyData = null;
			object borderData = null;
			Arction.RenderingEngine.DrawData roundedData = null;
			Arction.RenderingEngine.DrawData handleData1 = null;
			Arction.RenderingEngine.DrawData handleData2 = null;
			object[] handleDataArray = null;
			Arction.RenderingEngine.DrawData handleData3 = null;
			PointFloat center;
			SizeFloat size;
			PointFloat textPosition, textAnchor;
			if (part == 0)
			{
				center = annotation.VD;
				size = annotation.XD;
				textPosition = annotation.KD;
				textAnchor = annotation.MD;
				shadowData = annotation.DC;
				arrowData = annotation.RB;
				arrowData2 = annotation.TB;
				arrowData3 = annotation.VB;
				bodyData = annotation.BC;
				borderData = annotation.XB;
				roundedData = annotation.ZB;
				handleData1 = annotation.LC;
				handleData2 = annotation.HC;
				handleDataArray = annotation.FC;
				handleData3 = annotation.JC;
			}
			else
			{
				center = annotation.WD;
				size = annotation.YD;
				textPosition = annotation.LD;
				textAnchor = annotation.ND;
				shadowData = annotation.EC;
				arrowData = annotation.SB;
				arrowData2 = annotation.UB;
				arrowData3 = annotation.WB;
				bodyData = annotation.CC;
				borderData = annotation.YB;
				roundedData = annotation.AC;
				handleData1 = annotation.MC;
				handleData2 = annotation.IC;
				handleDataArray = annotation.GC;
				handleData3 = annotation.KC;
			}
			// The shadow rectangle is the body rectangle moved by the shadow offset. For example,
			// center (50,40), size 20x10 and offset (3,3) give (43,38,20,10). The stencil is
			// cleared and filled with the shadow draw data before the solid fill is drawn, and it
			// is disabled again afterwards.
			if (annotation.IF && annotation.m_shadow.m_bVisible && shadowData != null)
			{
				System.Drawing.RectangleF shadowRect = new System.Drawing.RectangleF(center.X - size.Width / 2f + annotation.m_shadow.m_offset.m_iX, center.Y - size.Height / 2f + annotation.m_shadow.m_offset.m_iY, size.Width, size.Height);
				m_rd.SetClipRect((System.Drawing.RectangleF)clipRect);
				m_rd.EnableAntiAlias(true);
				m_rd.ClearStencil(SU, 0);
				m_rd.DrawDataAsStencil(shadowData);
				// This temporary solid fill is disposed as soon as the shadow is drawn.
				Fill shadowFill = new Fill(null);
				shadowFill.m_color = annotation.m_shadow.m_color;
				shadowFill.m_enumGradientFillType = GradientFill.Solid;
				BFD(shadowRect, annotation.ZD, shadowFill, false, System.Drawing.RectangleF.Empty, annotation.m_dAngle, BorderType.None, 0f, System.Drawing.Color.Transparent, System.Drawing.Color.Transparent, true);
				m_rd.DisableStencil();
				m_rd.EnableAntiAlias(false);
				shadowFill.Dispose();
			}
			// Arrows use the arrow clip, which can be wider than the body clip. When there is a
			// body, the stencil is set from FZ or GZ and then has the body shape cleared out of
			// it, so the arrow draw data is rendered with the body's area left out.
			if (arrowData != null)
			{
				m_rd.SetClipRect((System.Drawing.RectangleF)arrowClipRect);
				bool arrowAntiAlias = annotation.m_lineStyleArrow.m_enumAntiAliasing != LineAntialias.None;
				if (arrowAntiAlias)
				{
					m_rd.EnableAntiAlias(true);
				}
				if (bodyData != null)
				{
					m_rd.ClearStencil(SU, 0);
					if (annotation.m_bLimitInsideGraphMargins)
					{
						m_rd.DrawDataAsStencil(FZ);
					}
					else
					{
						m_rd.DrawDataAsStencil(GZ);
					}
					m_rd.ClearDataFromStencil(bodyData);
				}
				m_rd.DrawWithDrawData(arrowData);
				// The second and third arrow draw data are optional, and each is drawn only when
				// present.
				if (arrowData2 != null)
				{
					m_rd.DrawWithDrawData(arrowData2);
				}
				if (arrowData3 != null)
				{
					m_rd.DrawWithDrawData(arrowData3);
				}
				if (bodyData != null)
				{
					m_rd.DisableStencil();
				}
				if (arrowAntiAlias)
				{
					m_rd.EnableAntiAlias(false);
				}
			}
			// The body clip is restored here because the arrow step may have left the arrow clip
			// in place.
			m_rd.SetClipRect((System.Drawing.RectangleF)clipRect);
			// When scale-break clipping applies, the body, border, text and handles are skipped
			// unless IF is set.
			if (!clipToScaleBreak || annotation.IF)
			{
				if (bodyData != null)
				{
					bool borderAntiAlias = annotation.m_bBorderVisible && annotation.m_lineStyleBorder.m_enumAntiAliasing == LineAntialias.Normal;
					if (!borderAntiAlias)
					{
						m_rd.EnableAntiAlias(true);
					}
					m_rd.ClearStencil(SU, 0);
					// The body shape, plus the rounded shape for the three rounded styles, forms
					// the stencil for the fill and the hover overlay that follow.
					m_rd.DrawDataAsStencil(bodyData);
					if (roundedData != null)
					{
						if (annotation.m_style == AnnotationStyle.RoundedCallout || annotation.m_style == AnnotationStyle.RoundedRectangle || annotation.m_style == AnnotationStyle.RoundedRectangleArrow)
						{
							m_rd.DrawDataAsStencil(roundedData);
						}
					}
					if (!borderAntiAlias)
					{
						m_rd.EnableAntiAlias(!borderAntiAlias);
					}
					Fill fill = annotation.m_fill;
					RectFillStyle fillStyle = fill.m_enumStyle;
					// Bitmap fills get linear min and mag filtering on sampler 0.
					if (fillStyle == RectFillStyle.Bitmap)
					{
						m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.MinFilter, Arction.RenderingDefinitions.TextureFilter.Linear);
						m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.MagFilter, Arction.RenderingDefinitions.TextureFilter.Linear);
					}
					System.Drawing.RectangleF bodyRect = new System.Drawing.RectangleF(center.X - size.Width / 2f, center.Y - size.Height / 2f, size.Width, size.Height);
					// A centered bitmap is drawn in two steps. The annotation's own fill is
					// switched to ColorOnly so BFD paints only the color, and the texture is then
					// drawn into EE or FE. The original style must be restored afterwards, because
					// the fill object belongs to the annotation and is used again on later draws.
					bool centeredBitmap = fillStyle == RectFillStyle.Bitmap && fill.m_bitmapFill != null && fill.m_bitmapFill.m_enumLayout == BitmapFillLayout.Center;
					if (centeredBitmap)
					{
						fill.m_enumStyle = RectFillStyle.ColorOnly;
					}
					BFD(bodyRect, annotation.ZD, fill, false, System.Drawing.RectangleF.Empty, annotation.m_dAngle, BorderType.None, 0f, System.Drawing.Color.Transparent, System.Drawing.Color.Transparent, true);
					if (centeredBitmap)
					{
						System.Drawing.RectangleF bitmapRect;
						if (part == 0)
						{
							bitmapRect = annotation.EE;
						}
						else
						{
							bitmapRect = annotation.FE;
						}
						// The texture rectangle truncates the float bitmap rectangle to whole
						// pixels.
						System.Drawing.Rectangle textureRect = new System.Drawing.Rectangle((int)bitmapRect.Left, (int)bitmapRect.Top, (int)bitmapRect.Width, (int)bitmapRect.Height);
						// The texture is created only when OM is negative, and the handle is kept
						// in OM so later draws reuse it.
						if (fill.m_bitmapFill.OM < 0)
						{
							fill.m_bitmapFill.OM = m_rd.CreateTexture(fill.m_bitmapFill.m_image, fill.m_bitmapFill.m_btImageAlpha, false);
						}
						JU = m_rd.DrawRotatedTexturedRect(textureRect, bitmapRect, fill.m_bitmapFill.OM, fill.m_bitmapFill.m_enumLayout, fill.m_bitmapFill.LM, fill.m_bitmapFill.MM, fill.m_bitmapFill.m_imageTintColor, annotation.m_dAngle, 0f);
					}
					// Restores the style that was swapped for a centered bitmap; for other fills
					// this writes back the same value.
					fill.m_enumStyle = fillStyle;
					if (annotation.I != 0)
					{
						if (annotation.m_mouseHighlight == MouseOverHighlight.Blink || annotation.m_mouseHighlight == MouseOverHighlight.Simple)
						{
							System.Drawing.Color highlightColor = DefaultColors.K;
							if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
							{
								highlightColor = UR;
								IS++;
							}
							else if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
							{
								highlightColor = DefaultColors.K;
							}
							Fill highlightFill = new Fill(null);
							highlightFill.m_color = System.Drawing.Color.FromArgb(100, highlightColor);
							highlightFill.m_enumStyle = RectFillStyle.ColorOnly;
							highlightFill.m_enumGradientFillType = GradientFill.Solid;
							BFD(bodyRect, annotation.ZD, highlightFill, false, System.Drawing.RectangleF.Empty, annotation.m_dAngle, BorderType.None, 0f, System.Drawing.Color.Transparent, System.Drawing.Color.Transparent, true);
							highlightFill.Dispose();
						}
					}
					// The stencil stays on until the fill, the bitmap and the overlay are all
					// drawn.
					m_rd.DisableStencil();
				}
				// The border is drawn by LXC after the stencil is disabled. Anti-aliasing is
				// switched on only around it, when its line style asks for any.
				if (borderData != null)
				{
					bool lineAntiAlias = annotation.m_lineStyleBorder.m_enumAntiAliasing != LineAntialias.None;
					if (lineAntiAlias)
					{
						m_rd.EnableAntiAlias(true);
					}
					LXC(part, annotation, borderData);
					if (lineAntiAlias)
					{
						m_rd.EnableAntiAlias(false);
					}
				}
				// Text is drawn after the body and border so that it appears on top of them.
				if (annotation.m_textStyle.m_bVisible)
				{
					KHD(annotation, textPosition, textAnchor);
				}
				// Handles are drawn when L is set or ZC is nonzero. The first handle uses the
				// arrow clip and the rest use the body clip. A handle is highlighted when VC or ZC
				// names its kind. The highlighted copy, made at 50, is disposed right after it is
				// drawn, and otherwise the stored draw data is drawn as is.
				if (annotation.L || annotation.ZC != 0)
				{
					m_rd.EnableAntiAlias(true);
					m_rd.SetClipRect((System.Drawing.RectangleF)arrowClipRect);
					if (handleData1 != null)
					{
						Arction.RenderingEngine.DrawData highlighted = null;
						if (annotation.VC == Arction.Wpf.Charting.Annotations.AnnotationBase.c.J || annotation.ZC == Arction.Wpf.Charting.Annotations.AnnotationBase.f.J)
						{
							if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
							{
								highlighted = m_rd.MakeHighlightedTriangleDrawData(handleData1, DefaultColors.K, 50d);
							}
							else if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
							{
								highlighted = m_rd.MakeHighlightedTriangleDrawData(handleData1, UR, 50d);
								IS++;
							}
						}
						if (highlighted != null)
						{
							m_rd.DrawWithDrawData(highlighted);
							Arction.RenderingEngine.DrawData.Dispose(highlighted);
						}
						else
						{
							m_rd.DrawWithDrawData(handleData1);
						}
					}
					// Switches back to the body clip for the remaining handles after the first
					// handle used the arrow clip.
					m_rd.SetClipRect((System.Drawing.RectangleF)clipRect);
					if (handleData2 != null)
					{
						Arction.RenderingEngine.DrawData highlighted = null;
						if (annotation.VC == Arction.Wpf.Charting.Annotations.AnnotationBase.c.I || annotation.ZC == Arction.Wpf.Charting.Annotations.AnnotationBase.f.I)
						{
							if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
							{
								highlighted = m_rd.MakeHighlightedTriangleDrawData(handleData2, DefaultColors.K, 50d);
							}
							else if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
							{
								highlighted = m_rd.MakeHighlightedTriangleDrawData(handleData2, UR, 50d);
								IS++;
							}
						}
						if (highlighted != null)
						{
							m_rd.DrawWithDrawData(highlighted);
							Arction.RenderingEngine.DrawData.Dispose(highlighted);
						}
						else
						{
							m_rd.DrawWithDrawData(handleData2);
						}
					}
					if (handleDataArray != null)
					{
						int handleIndex = 0;
						foreach (Arction.RenderingEngine.DrawData handle in handleDataArray)
						{
							Arction.RenderingEngine.DrawData highlighted = null;
							// Because && binds tighter than ||, VC equal to c.H highlights every
							// handle in the array, while ZC equal to f.H highlights only the
							// handle whose position equals XC.
							if (annotation.VC == Arction.Wpf.Charting.Annotations.AnnotationBase.c.H || annotation.XC == handleIndex && annotation.ZC == Arction.Wpf.Charting.Annotations.AnnotationBase.f.H)
							{
								if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
								{
									highlighted = m_rd.MakeHighlightedTriangleDrawData(handle, DefaultColors.K, 50d);
								}
								else if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
								{
									highlighted = m_rd.MakeHighlightedTriangleDrawData(handle, UR, 50d);
									IS++;
								}
							}
							if (highlighted != null)
							{
								m_rd.DrawWithDrawData(highlighted);
								Arction.RenderingEngine.DrawData.Dispose(highlighted);
							}
							else
							{
								m_rd.DrawWithDrawData(handle);
							}
							handleIndex++;
						}
					}
					if (handleData3 != null)
					{
						Arction.RenderingEngine.DrawData highlighted = null;
						if (annotation.VC == Arction.Wpf.Charting.Annotations.AnnotationBase.c.F || annotation.ZC == Arction.Wpf.Charting.Annotations.AnnotationBase.f.F)
						{
							if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
							{
								highlighted = m_rd.MakeHighlightedTriangleDrawData(handleData3, DefaultColors.K, 50d);
							}
							else if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
							{
								highlighted = m_rd.MakeHighlightedTriangleDrawData(handleData3, UR, 50d);
								IS++;
							}
						}
						if (highlighted != null)
						{
							m_rd.DrawWithDrawData(highlighted);
							Arction.RenderingEngine.DrawData.Dispose(highlighted);
						}
						else
						{
							m_rd.DrawWithDrawData(handleData3);
						}
					}
					m_rd.EnableAntiAlias(false);
				}
			}
			// The clip is reset to an empty rectangle only in the margin-limited case.
			if (annotation.m_bLimitInsideGraphMargins)
			{
				m_rd.SetClipRect((System.Drawing.RectangleF)System.Drawing.Rectangle.Empty);
			}
			return rect;
		}

		/// <summary>
		/// Lays out the annotation's measured text rows around position. The anchor moves the
		/// block: an anchor of (0.5,0.5) centers it on position, and for example width 80, height
		/// 20 and anchor (0,1) move the center by (+40,-10). Shadow rows go out first so the main
		/// text lands on top of them.
		/// </summary>
		private void KHD(Arction.Wpf.Charting.Annotations.AnnotationBase annotation, PointFloat position, PointFloat anchor)
		{
			// The font is built with PNE only when it does not exist yet.
			if (annotation.m_textStyle.m_font.m_fontWinforms == null)
			{
				annotation.m_textStyle.m_font.PNE();
			}
			System.Drawing.Font font = annotation.m_textStyle.m_font.m_fontWinforms;
			// The origin is truncated to whole pixels, and rotated rows turn around this point.
			Arction.RenderingDefinitions.PointFloat origin = new Arction.RenderingDefinitions.PointFloat((int)position.X, (int)position.Y);
			Arction.RenderingDefinitions.PointFloat point;
			Arction.RenderingDefinitions.BatchTextDrawItem item;
			if (annotation == null)
			{
				throw new ArgumentException(global::A.DM.C(31671));
			}
			// NJC runs before m_rectTextMeasured is read, and the offset and row placement below
			// all depend on that rectangle.
			annotation.NJC(false);
			System.Drawing.RectangleF textRect = annotation.m_rectTextMeasured;
			PointFloat offset = new PointFloat((float)textRect.Width * (0.5f - anchor.X), (float)textRect.Height * (0.5f - anchor.Y));
			float centerX = origin.X + MathRoutines.RoundToInt(offset.X);
			float centerY = origin.Y + MathRoutines.RoundToInt(offset.Y);
			float halfWidth = textRect.Width / 2f;
			float left = centerX - halfWidth;
			float right = centerX + halfWidth;
			Arction.RenderingDefinitions.PointFloat textAnchor = new Arction.RenderingDefinitions.PointFloat(0.5f, 0.5f);
			float angleRadians = SharpDX.MathUtil.DegreesToRadians((float)annotation.m_dAngle);
			Arction.RenderingDefinitions.RectangleRD rowRect = default(Arction.RenderingDefinitions.RectangleRD);
			// rowY starts at the top edge of the text block, and the first row adds half a row
			// height to reach that row's center. For example, a top of 100 and rows of height 14
			// give row centers at 107, 121 and 135.
			float rowY = centerY - textRect.Height / 2f;
			// With no rows, nothing is drawn and nothing is queued.
			if (0 < annotation.m_iRowCount)
			{
				rowRect.Height = annotation.m_fRowHeight;
				// The shadow pass walks the rows with the same placement as the main pass, and
				// rowY is reset after it so that the main pass starts again from the top.
				if (annotation.m_textStyle.m_shadow.m_style != TextShadowStyle.Off)
				{
					for (int row = 0; row < annotation.m_iRowCount; row++)
					{
						string rowText = annotation.m_sRowStrings[row];
						rowRect.Width = annotation.m_fRowWidths[row];
						if (row == 0)
						{
							rowY += rowRect.Height / 2f;
						}
						float rowX;
						// Left alignment puts each row's left edge at the block's left edge, and
						// Right alignment does the same with the right edge. Any other value
						// centers each row on centerX.
						if (annotation.m_textStyle.m_textAlignmentMultiLine == AlignmentHorizontal.Left)
						{
							rowX = left + rowRect.Width / 2f;
						}
						else if (annotation.m_textStyle.m_textAlignmentMultiLine == AlignmentHorizontal.Right)
						{
							rowX = right - rowRect.Width / 2f;
						}
						else
						{
							rowX = centerX;
						}
						point = new Arction.RenderingDefinitions.PointFloat(rowX, rowY);
						rowY += rowRect.Height;
						// Blank or whitespace rows are not drawn, but rowY has already moved past
						// them, so they still take up vertical space.
						if (!string.IsNullOrWhiteSpace(rowText))
						{
							// Rows are rotated about the origin only when the angle is not a whole
							// multiple of 360 degrees.
							if (annotation.m_dAngle % 360d != 0d)
							{
								Arction.Wpf.Charting.Axes.AxisRoundBase.RMC(origin, ref point, (double)angleRadians);
							}
							TextShadow shadow = annotation.m_textStyle.m_shadow;
							if (annotation.m_textStyle.m_shadow.m_style == TextShadowStyle.DropShadow)
							{
								Arction.RenderingDefinitions.PointFloat shadowPoint = new Arction.RenderingDefinitions.PointFloat(point.X + shadow.m_offset.m_iX, point.Y + shadow.m_offset.m_iY);
								Arction.RenderingDefinitions.RectangleRD shadowRect = new Arction.RenderingDefinitions.RectangleRD(rowRect.Location, rowRect.Size);
								// With layer grouping, the rows are queued on GE as batch items
								// for later drawing instead of being drawn now.
								if (annotation.m_bLayerGrouping)
								{
									item = new Arction.RenderingDefinitions.BatchTextDrawItem(annotation, null, rowText, shadowPoint, font, annotation.m_textStyle.m_shadow.m_color, Arction.RenderingDefinitions.Alignment.Center, Arction.RenderingDefinitions.Alignment.Center, annotation.m_dAngle, ref shadowRect);
									item.m_pnAnchor = textAnchor;
									annotation.GE.Add(item);
								}
								else
								{
									m_rd.DrawRotatedString(rowText, shadowPoint, textAnchor, font, annotation.m_textStyle.m_shadow.m_color, annotation.m_dAngle, ref shadowRect);
								}
							}
							else if (annotation.m_textStyle.m_shadow.m_style == TextShadowStyle.HighContrast)
							{
								// High contrast draws the row eight times in the contrast color,
								// shifted one pixel toward each of the eight neighboring pixels,
								// to outline the main text drawn later.
								int[] offsetsX = new int[] { 1, 1, 1, 0, -1, -1, -1, 0 };
								int[] offsetsY = new int[] { -1, 0, 1, 1, 1, 0, -1, -1 };
								for (int k = 0; k < 8; k++)
								{
									Arction.RenderingDefinitions.RectangleRD contrastRect = new Arction.RenderingDefinitions.RectangleRD(rowRect.Location, rowRect.Size);
									Arction.RenderingDefinitions.PointFloat contrastPoint = new Arction.RenderingDefinitions.PointFloat(point.X + offsetsX[k], point.Y + offsetsY[k]);
									if (annotation.m_bLayerGrouping)
									{
										item = new Arction.RenderingDefinitions.BatchTextDrawItem(annotation, null, rowText, contrastPoint, font, annotation.m_textStyle.m_shadow.m_contrastColor, Arction.RenderingDefinitions.Alignment.Center, Arction.RenderingDefinitions.Alignment.Center, annotation.m_dAngle, ref contrastRect);
										item.m_pnAnchor = textAnchor;
										annotation.GE.Add(item);
									}
									else
									{
										m_rd.DrawRotatedString(rowText, contrastPoint, textAnchor, font, annotation.m_textStyle.m_shadow.m_contrastColor, annotation.m_dAngle, ref contrastRect);
									}
								}
							}
						}
					}
					rowY = centerY - textRect.Height / 2f;
				}
				// The main pass draws each row in the text color, using the same layout and
				// rotation rules as the shadow pass.
				for (int row = 0; row < annotation.m_iRowCount; row++)
				{
					string rowText = annotation.m_sRowStrings[row];
					rowRect.Width = annotation.m_fRowWidths[row];
					if (row == 0)
					{
						rowY += rowRect.Height / 2f;
					}
					float rowX;
					if (annotation.m_textStyle.m_textAlignmentMultiLine == AlignmentHorizontal.Left)
					{
						rowX = left + rowRect.Width / 2f;
					}
					else if (annotation.m_textStyle.m_textAlignmentMultiLine == AlignmentHorizontal.Right)
					{
						rowX = right - rowRect.Width / 2f;
					}
					else
					{
						rowX = centerX;
					}
					point = new Arction.RenderingDefinitions.PointFloat(rowX, rowY);
					rowY += rowRect.Height;
					if (!string.IsNullOrWhiteSpace(rowText))
					{
						if (annotation.m_dAngle % 360d != 0d)
						{
							Arction.Wpf.Charting.Axes.AxisRoundBase.RMC(origin, ref point, (double)angleRadians);
						}
						if (annotation.m_bLayerGrouping)
						{
							item = new Arction.RenderingDefinitions.BatchTextDrawItem(annotation, null, rowText, point, font, annotation.m_textStyle.m_color, Arction.RenderingDefinitions.Alignment.Center, Arction.RenderingDefinitions.Alignment.Center, annotation.m_dAngle, ref rowRect);
							item.m_pnAnchor = textAnchor;
							annotation.GE.Add(item);
						}
						else
						{
							m_rd.DrawRotatedString(rowText, point, textAnchor, font, annotation.m_textStyle.m_color, annotation.m_dAngle, ref rowRect);
						}
					}
				}
			}
		}

		/// <summary>
		/// Draws each rectangle with the fill at the same index, centered on its own middle and
		/// with an inner border. fills must hold at least as many entries as rects. The current
		/// clip is read once and passed to BFD along with the clip flag, which is the inverse of
		/// unclipped.
		/// </summary>
		private void LHD(List<System.Drawing.RectangleF> rects, List<Fill> fills, double angle, float borderWidth, System.Drawing.Color borderColor, bool unclipped)
		{
			int count = rects.Count;
			System.Drawing.RectangleF clip = m_rd.GetClipRect();
			float clipLeft = clip.Left;
			float clipTop = clip.Top;
			float clipRight = clip.Right;
			float clipBottom = clip.Bottom;
			for (int i = 0; i < count; i++)
			{
				System.Drawing.RectangleF rect = rects[i];
				// A rectangle wholly outside the clip is skipped only when the angle is 0, since a
				// rotated rectangle could still reach into the clip area.
				bool outside = (rect.Right < clipLeft || clipRight < rect.Left || rect.Bottom < clipTop || clipBottom < rect.Top) && angle == 0d;
				if (!outside)
				{
					Fill fill = fills[i];
					PointFloat anchor = new PointFloat(0.5f, 0.5f);
					BFD(rect, anchor, fill, !unclipped, clip, angle, BorderType.Inner, borderWidth, borderColor, borderColor, unclipped);
				}
			}
		}

		/// <summary>
		/// Positions and draws a band's title from its alignment, or gives it to the auto label
		/// locator when auto placement applies. The drawn rectangle is stored on the title in every
		/// case.
		/// </summary>
		private void MHD(Band band, int part, System.Drawing.Rectangle area)
		{
			SeriesTitle title = band.m_title;
			bool autoPlacement = title.m_bAutoPlacement && m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement;
			int x = 0;
			int y = 0;
			Arction.RenderingDefinitions.Alignment alignHoriz, alignVert;
			Arction.RenderingDefinitions.PointFloat position;
			System.Drawing.RectangleF bandRect = System.Drawing.RectangleF.Empty;
			AxisY axisY = band.NB;
			float segmentTop = 0f;
			float segmentHeight = -1f;
			// When limited to a stack segment, the Y axis comes from NB, or from the assigned
			// index when it lies within the Y-axis list. Without an axis, the segment runs between
			// the margins. For example, top margin 30, JS 400 and bottom margin 50 give top 30 and
			// height 320.
			if (band.m_bLimitYToStackSegment)
			{
				if (axisY == null)
				{
					int axisCount = m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes.Count : 0;
					if (band.m_iAssignYAxisIndex >= 0 && band.m_iAssignYAxisIndex < axisCount)
					{
						axisY = m_viewXY.m_listYAxes[band.m_iAssignYAxisIndex];
					}
				}
				if (axisY != null)
				{
					axisY.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
				}
				else
				{
					segmentTop = m_viewXY.m_iMarginTop;
					segmentHeight = JS - segmentTop - m_viewXY.m_iMarginBottom;
				}
			}
			// X-bound bands take the widest rectangle from WNB for part 0 or XNB for other parts.
			// The comparison is strict, so on a tie the first one is kept, and an empty list
			// leaves an empty rectangle.
			if (band.m_enumBinding == AxisBinding.XAxis)
			{
				if (part == 0)
				{
					foreach (System.Drawing.RectangleF rect in band.WNB)
					{
						if (bandRect.Width < rect.Width)
						{
							bandRect = rect;
						}
					}
				}
				else
				{
					foreach (System.Drawing.RectangleF rect in band.XNB)
					{
						if (bandRect.Width < rect.Width)
						{
							bandRect = rect;
						}
					}
				}
			}
			else
			{
				bandRect = band.m_rectVertical;
			}
			// Left and right placements step one pixel inside the border width on their side,
			// while center placement uses the band's middle.
			if (title.m_enumHorizAlign == AlignmentHorizontal.Left)
			{
				x = MathRoutines.RoundToInt(bandRect.X + band.m_fBorderWidth) + 1;
				alignHoriz = Arction.RenderingDefinitions.Alignment.Far;
			}
			else if (title.m_enumHorizAlign == AlignmentHorizontal.Center)
			{
				x = MathRoutines.RoundToInt(bandRect.X + bandRect.Width / 2f);
				alignHoriz = Arction.RenderingDefinitions.Alignment.Center;
			}
			else
			{
				x = MathRoutines.RoundToInt(bandRect.X + bandRect.Width - band.m_fBorderWidth) - 1;
				alignHoriz = Arction.RenderingDefinitions.Alignment.Near;
			}
			// In stack-segment mode, y comes from the segment's top, middle or bottom, truncated
			// to int, instead of from the band rectangle.
			if (title.m_enumVertAlign == AlignmentVertical.Top)
			{
				alignVert = Arction.RenderingDefinitions.Alignment.Far;
				if (band.m_bLimitYToStackSegment)
				{
					y = (int)segmentTop;
				}
				else
				{
					y = MathRoutines.RoundToInt(bandRect.Y + band.m_fBorderWidth) + 1;
				}
			}
			else if (title.m_enumVertAlign == AlignmentVertical.Center)
			{
				alignVert = Arction.RenderingDefinitions.Alignment.Center;
				if (band.m_bLimitYToStackSegment)
				{
					y = (int)(segmentTop + segmentHeight / 2f);
				}
				else
				{
					y = MathRoutines.RoundToInt(bandRect.Y + bandRect.Height / 2f);
				}
			}
			else
			{
				alignVert = Arction.RenderingDefinitions.Alignment.Near;
				if (band.m_bLimitYToStackSegment)
				{
					y = (int)(segmentTop + segmentHeight);
				}
				else
				{
					y = MathRoutines.RoundToInt(bandRect.Y + bandRect.Height - band.m_fBorderWidth) - 1;
				}
			}
			// The title offset is added after alignment, and ZFD's result below can still replace
			// the whole position.
			x += title.m_offset.m_iX;
			y += title.m_offset.m_iY;
			position = new Arction.RenderingDefinitions.PointFloat(x, y);
			if (title.m_font.m_fontWinforms == null)
			{
				title.m_font.PNE();
			}
			System.Drawing.Font font = title.m_font.m_fontWinforms;
			// The title is measured with TV only while XDB is empty, so later calls reuse the
			// cached size.
			if (title.XDB == System.Drawing.RectangleF.Empty)
			{
				title.XDB = (System.Drawing.RectangleF)TV.Invoke(title.m_strTitleText, font);
			}
			// When LB is set, ZFD supplies the position and may also change both alignments
			// through its ref parameters.
			if (title.LB)
			{
				PointFloat placed = ZFD(title, ref alignVert, ref alignHoriz);
				position.X = placed.X;
				position.Y = placed.Y;
			}
			List<Arction.RenderingDefinitions.BatchTextDrawItem> items = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
			Arction.RenderingDefinitions.BatchTextDrawItem item = new Arction.RenderingDefinitions.BatchTextDrawItem(band, title, title.m_strTitleText, position, font, title.m_color, alignHoriz, alignVert, title.m_dAngle, ref title.XDB);
			// The highlight color from FFD is used only when this title is RUB.Item and its
			// highlight is not None.
			if (title == m_viewXY.RUB.Item && title.m_mouseHighlight != MouseOverHighlight.None)
			{
				item.m_color = FFD(title);
			}
			// The drawn rectangle is centered on the point JZC returns, using the measured size,
			// and is stored as integers in m_rectDraw and WDB.
			PointFloat drawPoint = JZC(item, TV);
			System.Drawing.RectangleF titleRect = new System.Drawing.RectangleF(drawPoint.X - title.XDB.Width / 2f, drawPoint.Y - title.XDB.Height / 2f, title.XDB.Width, title.XDB.Height);
			title.m_rectDraw = new System.Drawing.Rectangle(new System.Drawing.Point((int)titleRect.Location.X, (int)titleRect.Location.Y), new System.Drawing.Size((int)titleRect.Size.Width, (int)titleRect.Size.Height));
			title.WDB = title.m_rectDraw;
			// With auto placement, the locator receives the item through TIE and the method
			// returns before anything is drawn.
			if (autoPlacement && !title.LB)
			{
				m_viewXY.m_autoLabelLocator.TIE(new Arction.Wpf.Charting.Views.ViewXY.TitleToIntervalUnion(item));
				return;
			}
			m_viewXY.m_autoLabelLocator.YJE(title);
			// Shadow items are added before the main item so the title text is drawn over its
			// shadow.
			items.AddRange(title.m_shadow.FXD(item));
			items.Add(item);
			BFD(titleRect, new PointFloat(0.5f, 0.5f), title.m_fill, title.m_bLimitInsideGraphMargins, (System.Drawing.RectangleF)m_viewXY.XCC, title.m_dAngle, title.m_border.m_style, title.m_border.m_fWidth, title.m_border.m_color1, title.m_border.m_color2, false);
			// The clip is saved here and restored after the batch is drawn, so the title's clip
			// does not carry over into later drawing.
			System.Drawing.RectangleF oldClip = m_rd.GetClipRect();
			// Margin-limited titles are clipped to the graph area; X-bound ones are further
			// narrowed to the area's horizontal span. Unlimited X-bound titles get the area's span
			// over the full height JS, and unlimited Y-bound titles get an empty clip.
			if (title.m_bLimitInsideGraphMargins)
			{
				System.Drawing.Rectangle graphRect = m_viewXY.WCC;
				if (band.m_enumBinding == AxisBinding.YAxis)
				{
					m_rd.SetClipRect((System.Drawing.RectangleF)graphRect);
				}
				else
				{
					m_rd.SetClipRect((System.Drawing.RectangleF)new System.Drawing.Rectangle(area.X, graphRect.Y, area.Width, graphRect.Height));
				}
			}
			else if (band.m_enumBinding == AxisBinding.XAxis)
			{
				m_rd.SetClipRect((System.Drawing.RectangleF)new System.Drawing.Rectangle(area.X, 0, area.Width, JS));
			}
			else
			{
				m_rd.SetClipRect((System.Drawing.RectangleF)System.Drawing.Rectangle.Empty);
			}
			m_rd.DrawRotatedStringBatch(items, false);
			// The drawn items are also added to PCC on the view.
			m_viewXY.PCC.AddRange(items);
			m_rd.SetClipRect(oldClip);
			ExtensionsClass.GB<Arction.RenderingDefinitions.BatchTextDrawItem>(items);
		}

		/// <summary>
		/// Comparison for sorting in ascending order of A, returning -1, 0 or 1.
		/// </summary>
		private static int NHD(global::A.EH first, global::A.EH second)
		{
			if (first.A < second.A)
			{
				return -1;
			}
			if (first.A == second.A)
			{
				return 0;
			}
			return 1;
		}

		/// <summary>
		/// Comparison for sorting in descending order of A, the reverse of NHD.
		/// </summary>
		private static int OHD(global::A.EH first, global::A.EH second)
		{
			if (first.A > second.A)
			{
				return -1;
			}
			if (first.A == second.A)
			{
				return 0;
			}
			return 1;
		}

		/// <summary>
		/// Returns at once when there are no bar series. Horizontal bars go to RHD and vertical
		/// bars to QHD, and any other orientation draws nothing.
		/// </summary>
		private void PHD(AxisX axisX, System.Drawing.Rectangle area, bool flag, global::A.VH segment = null)
		{
			if (m_viewXY.m_listBarSeries == null || m_viewXY.m_listBarSeries.Count < 1)
			{
				return;
			}
			if (m_viewXY.BarViewOptions.m_orientation == BarsOrientation.Horizontal)
			{
				RHD(axisX, area, flag, segment);
				return;
			}
			if (m_viewXY.BarViewOptions.m_orientation == BarsOrientation.Vertical)
			{
				QHD(axisX, area, flag, segment);
			}
		}
	}
}
