/*
 * Partial-class drawing code for the chart control. It renders XY annotations, annotation text,
 * lists of filled rectangles and band titles, and it picks a bar-drawing routine by orientation,
 * all through the rendering device m_rd. Most routines follow the same pattern: set a clip
 * rectangle, stencil or anti-alias state on m_rd, draw, then put that state back, so later drawing
 * in the frame is not affected. DrawAnnotation calls DrawAnnotationText for the text part. A band
 * title is either handed to the view's auto label locator or drawn at once as a batch of text
 * items. Two static comparers order items of type A.OH by their A member.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Arction.Wpf.SemibindableCharting.Titles;
using Arction.Wpf.SemibindableCharting.Axes;
using Arction.Wpf.SemibindableCharting.SeriesXY;
using Arction.Wpf.SemibindableCharting.Views.ViewXY;
using Arction.RenderingDefinitions;
using System.Windows.Interop;

namespace Arction.Wpf.SemibindableCharting
{
	/// <summary>
	/// Chart control.
	/// </summary>
	public sealed partial class LightningChartUltimate : ContentControl, IWeakEventListener, IChartNode, IDisposable
	{
		#region Drawing Methods

		/// <summary>
		/// Draw annotation.
		/// </summary>
		/// <param name="annotation">annotation</param>
		/// <param name="dataPointer">data point pointer or null</param>
		private System.Drawing.Rectangle DrawAnnotation(double xValue, double yValue, int index, int layer, System.Drawing.Rectangle zoomRect, Arction.Wpf.SemibindableCharting.Annotations.AnnotationXY annotation, global::A.FI dataPointer = null)
		{
			//make sure annotation & text style are bound properly
			if (annotation.SJC(m_viewXY) == false)
			{
				// Binding is repaired lazily on each draw: when SJC reports the annotation is not
				// bound to m_viewXY, XDC binds it, so an annotation added or moved between views
				// is fixed up before any of its data is read.
				annotation.XDC(m_viewXY);
			}
			// A text style with no F gets XDC(annotation) so it has its owner before
			// DrawAnnotationText reads it; a null text style is skipped here.
			if (annotation.m_textStyle != null)
			{
				if (annotation.m_textStyle.F == null)
				{
					annotation.m_textStyle.XDC(annotation);
				}
			}
			// MB and NB are resolved from the assigned axis indices only when still null. Later
			// steps read MB for scroll mode, clipping and bar gaps.
			if (annotation.MB == null)
			{
				annotation.GLC(annotation.m_iAssignXAxisIndex);
			}
			if (annotation.NB == null)
			{
				annotation.FLC(annotation.m_iAssignYAxisIndex);
			}

			//calculate annotation graph coordinates
			if (global::A.FI.O(dataPointer, null)) //data point pointer
			{
				// This branch reads dataPointer's members, so it runs when a data pointer was
				// passed. With AxisValuesBoundaries sizing the geometry comes from the pointer;
				// with other sizing it comes from the plain x and y values.
				if (annotation.m_sizing == AnnotationXYSizing.AxisValuesBoundaries)
				{
					annotation.IGC(dataPointer, index, false);
				}
				else
				{
					annotation.IGC(xValue, yValue, index);
				}
			}
			else
			{
				// Without a data pointer, geometry for this index is recomputed only when
				// UC[index] is set; otherwise the coordinates stored earlier are reused.
				if (annotation.UC[index])
				{
					annotation.IGC(xValue, yValue, index);
				}
			}
			//compute clip rectangle
			bool bClipOnXBreak;
			if (annotation.MB != null)
			{
				// All four conditions must hold, so a chart with a scrolling X axis, or the second
				// index, never takes the break-clipping path.
				bClipOnXBreak = annotation.MB.BRC(index) && annotation.m_bClipOnScaleBreak && index == 0 && annotation.MB.m_enumScrollMode == XAxisScrollMode.None; //dont clip index 1, because it draws a line outside x-axis
			}
			else
			{
				bClipOnXBreak = false;
			}
			// The default clip is the full MS by LS area at the origin. clipRectOriginal is used
			// for shadow, body, text and most markers; clipRect is used for the arrow and the up
			// marker, and it differs from the original only in the bar-width case below.
			System.Drawing.Rectangle clipRectOriginal = new System.Drawing.Rectangle(0, 0, MS, LS);
			System.Drawing.Rectangle clipRect = clipRectOriginal;
			if (annotation.m_bLimitInsideGraphMargins)
			{
				clipRectOriginal = m_viewXY.BDC;
				clipRect = clipRectOriginal;
			}
			// Sweeping mode takes priority over the data-pointer rules: index 0 is clipped to UK
			// and any other index to VK.
			if (annotation.m_bClipWhenXAxisSweeping && annotation.MB != null && annotation.MB.m_enumScrollMode == XAxisScrollMode.Sweeping)
			{
				if (index == 0)
				{
					clipRectOriginal.Intersect(annotation.MB.UK);
				}
				else
				{
					clipRectOriginal.Intersect(annotation.MB.VK);
				}
				clipRect = clipRectOriginal;
			}
			else
			{
				if (global::A.FI.O(dataPointer, null)) //data point pointer
				{
					if (bClipOnXBreak)
					{
						// The data pointer's J rectangle is truncated to whole pixels. For
						// example, (10.7, 5.2, 30.9, 12.5) becomes (10, 5, 30, 12) before the
						// intersection.
						clipRectOriginal.Intersect(new System.Drawing.Rectangle((int)dataPointer.J.X, (int)dataPointer.J.Y, (int)dataPointer.J.Width, (int)dataPointer.J.Height));
						clipRect = clipRectOriginal;
					}
					else if (annotation.m_bLimitInsideGraphMargins == false)
					{
						clipRect = clipRectOriginal;
					}
					else
					{
						// The X extent comes from the data pointer, while Y keeps the graph-margin
						// limits. Example: J.Left 10.4 and Width 20.6 give X 10 and Width 21. A
						// bar series gap of 4.6 rounds to 5, giving Width 26, and with a reversed
						// axis X moves back to 5 so the extra width lies on the other side.
						clipRect.X = MathRoutines.RoundToInt(dataPointer.J.Left);
						clipRect.Width = MathRoutines.RoundToInt(dataPointer.J.Width);

						if (0 <= dataPointer.I)
						{
							int iBarSeriesWidth = MathRoutines.RoundToInt(annotation.MB.LL[dataPointer.I].m_fGap);
							clipRect.Width += iBarSeriesWidth;
							if (annotation.MB.m_bReversed)
							{
								clipRect.X -= iBarSeriesWidth;
							}
						}
					}
				}
			}

			//shape variables
			object pShadow = null; //for shadow
			object pOut = null;
			object pFill = null;
			object pCallout = null;
			object pIn = null;
			object pBorder = null;
			object pOutForShadowStencil = null;
			object pTriUp = null;
			object pTriDown = null;
			object[] pTriLeft = null;
			object pTriRight = null;

			//coordinates
			PointFloat pnCenter;
			SizeFloat szSize;
			PointFloat pnTextLocation;
			PointFloat pnLocationTextAlignment;

			// Each annotation keeps two complete sets of precomputed geometry and draw data. Index
			// 0 selects the first set and any other index selects the second, so callers may pass
			// index values other than 0 and 1 and still get the second set.
			if (index == 0)
			{
				pnCenter = annotation.VD;
				szSize = annotation.XD;

				pnTextLocation = annotation.KD;
				pnLocationTextAlignment = annotation.MD;

				pShadow = annotation.DC;
				pOut = annotation.RB;
				pFill = annotation.TB;
				pCallout = annotation.VB;
				pIn = annotation.BC;
				pBorder = annotation.XB;
				pOutForShadowStencil = annotation.ZB;

				pTriUp = annotation.LC;
				pTriDown = annotation.HC;
				pTriLeft = annotation.FC;
				pTriRight = annotation.JC;
			}
			else
			{
				pnCenter = annotation.WD;
				szSize = annotation.YD;

				pnTextLocation = annotation.LD;
				pnLocationTextAlignment = annotation.ND;

				pShadow = annotation.EC;
				pOut = annotation.SB;
				pFill = annotation.UB;
				pCallout = annotation.WB;
				pIn = annotation.CC;
				pBorder = annotation.YB;
				pOutForShadowStencil = annotation.AC;

				pTriUp = annotation.MC;
				pTriDown = annotation.IC;
				pTriLeft = annotation.GC;
				pTriRight = annotation.KC;
			}

			//draw shadow
			if (annotation.IF == true)
			{
				// The shadow is drawn through a stencil: the stencil is cleared, pShadow is
				// written into it, and a solid rectangle in the shadow color is filled through it.
				// Example: center (100,50), size 40x20 and offset (3,4) give rectShadow
				// (83,44,40,20).
				if (annotation.m_shadow.m_bVisible && pShadow != null)
				{
					System.Drawing.RectangleF rectShadow = new System.Drawing.RectangleF(pnCenter.X - szSize.Width / 2 + annotation.m_shadow.m_offset.m_iX, pnCenter.Y - szSize.Height / 2 + annotation.m_shadow.m_offset.m_iY, szSize.Width, szSize.Height);

					m_rd.SetClipRect(clipRectOriginal);
					m_rd.EnableAntiAlias(true);

					m_rd.ClearStencil(SU, 0);
					m_rd.DrawDataAsStencil(pShadow);

					// This temporary Fill has no parent node and is disposed right after use, so
					// the shadow color never touches the annotation's own fill.
					Fill fiShadow = new Fill((IChartNode)null);
					fiShadow.m_color = annotation.m_shadow.m_color;
					fiShadow.m_enumGradientFillType = GradientFill.Solid;
					IHD(rectShadow, annotation.ZD, fiShadow, false, (System.Drawing.RectangleF)System.Drawing.Rectangle.Empty, annotation.m_dAngle, BorderType.None, 0f, System.Drawing.Color.Transparent, System.Drawing.Color.Transparent, true);

					m_rd.DisableStencil();
					m_rd.EnableAntiAlias(false);
					fiShadow.Dispose();
				}
			}

			//draw arrow
			if (pOut != null)
			{
				m_rd.SetClipRect(clipRect);
				bool antiAliasing = (annotation.m_lineStyleArrow.m_enumAntiAliasing != LineAntialias.None);
				if (antiAliasing) m_rd.EnableAntiAlias(true);

				// When an inner shape exists, the stencil is filled with FZ or GZ (chosen by the
				// margin limit) and then pIn is cleared from it. The arrow outline, fill and
				// callout that follow are then masked out wherever the stencil holds pIn.
				if (pIn != null)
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
					m_rd.ClearDataFromStencil(pIn);
				}

				// Order matters: outline first, then fill, then callout, each on top of the
				// previous one.
				m_rd.DrawWithDrawData(pOut);
				if (pFill != null) m_rd.DrawWithDrawData(pFill);
				if (pCallout != null) m_rd.DrawWithDrawData(pCallout);

				// The stencil and anti-alias state are reset here so the body drawing below starts
				// from a known state.
				if (pIn != null) m_rd.DisableStencil();
				if (antiAliasing) m_rd.EnableAntiAlias(false);
			}

			m_rd.SetClipRect(clipRectOriginal);

			// The body, border, text and markers are skipped only when break clipping applies and
			// IF is false.
			if (bClipOnXBreak == false || annotation.IF == true)
			{
				//draw irregular shape
				if (pIn != null)
				{
					bool antiAliasing = (annotation.m_bBorderVisible && annotation.m_lineStyleBorder.m_enumAntiAliasing == LineAntialias.Normal) ? true : false;
					if (antiAliasing == false) m_rd.EnableAntiAlias(true);

					// The stencil is rebuilt from the inner shape. For the three rounded styles
					// the outer shape is added too, so the fill covers the rounded outline as well
					// as the inner area.
					m_rd.ClearStencil(SU, 0);
					m_rd.DrawDataAsStencil(pIn);
					if (pOutForShadowStencil != null)
					{
						if (annotation.m_style == AnnotationStyle.RoundedCallout || annotation.m_style == AnnotationStyle.RoundedRectangle || annotation.m_style == AnnotationStyle.RoundedRectangleArrow)
						{
							m_rd.DrawDataAsStencil(pOutForShadowStencil);
						}
					}
					if (antiAliasing == false) m_rd.EnableAntiAlias(!antiAliasing);

					//draw background
					Fill fiBack = annotation.m_fill;
					// The fill style is saved because it may be switched to ColorOnly below. It is
					// restored after the bitmap is drawn, so the annotation's Fill is unchanged
					// once this block ends.
					RectFillStyle backfillStyleBackup = fiBack.m_enumStyle;
					// Bitmap fills get linear min and mag filtering on sampler 0 so a scaled or
					// rotated image is smoothed.
					if (backfillStyleBackup == RectFillStyle.Bitmap)
					{
						m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.MinFilter, Arction.RenderingDefinitions.TextureFilter.Linear);
						m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.MagFilter, Arction.RenderingDefinitions.TextureFilter.Linear);
					}

					System.Drawing.RectangleF rectBack = new System.Drawing.RectangleF(pnCenter.X - szSize.Width / 2, pnCenter.Y - szSize.Height / 2, szSize.Width, szSize.Height);

					// A centered bitmap must rotate with the shape. The normal fill call draws
					// only the color, and the image is drawn afterwards as a rotated textured
					// rectangle.
					bool bRotateBitmap = (backfillStyleBackup == RectFillStyle.Bitmap && fiBack.m_bitmapFill != null && fiBack.m_bitmapFill.m_enumLayout == BitmapFillLayout.Center);
					if (bRotateBitmap == true)
					{
						fiBack.m_enumStyle = RectFillStyle.ColorOnly;
					}

					IHD(rectBack, annotation.ZD, fiBack, false, (System.Drawing.RectangleF)System.Drawing.Rectangle.Empty, annotation.m_dAngle, BorderType.None, 0f, System.Drawing.Color.Transparent, System.Drawing.Color.Transparent, true);

					//draw centered bitmap on rotated shape
					if (bRotateBitmap == true)
					{
						System.Drawing.RectangleF outterRect;
						if (index == 0) outterRect = annotation.EE; else outterRect = annotation.FE;
						System.Drawing.Rectangle bitmapDest = new System.Drawing.Rectangle((int)(outterRect.Left), (int)(outterRect.Top), (int)(outterRect.Width), (int)(outterRect.Height));
						// The texture is created on first use only, while RM is negative, and the
						// handle is kept in RM for later frames.
						if (fiBack.m_bitmapFill.RM < 0)
							fiBack.m_bitmapFill.RM = m_rd.CreateTexture(fiBack.m_bitmapFill.m_image, fiBack.m_bitmapFill.m_btImageAlpha, false);

						JU = m_rd.DrawRotatedTexturedRect(bitmapDest, outterRect, fiBack.m_bitmapFill.RM, fiBack.m_bitmapFill.m_enumLayout, fiBack.m_bitmapFill.OM, fiBack.m_bitmapFill.PM, fiBack.m_bitmapFill.m_imageTintColor, annotation.m_dAngle, 0.0f);
					}
					fiBack.m_enumStyle = backfillStyleBackup;

					//mouse highlight
					if (annotation.I != DataPointerXY.None)
					{
						// The highlight is a semi-transparent overlay (alpha 100) over the same
						// rectangle and stencil. Blink mode uses UR and adds one to IS for each
						// highlight drawn; Simple mode uses DefaultColors.K.
						if (annotation.m_mouseHighlight == MouseOverHighlight.Blink || annotation.m_mouseHighlight == MouseOverHighlight.Simple)
						{
							System.Drawing.Color clrHighlight = DefaultColors.K;
							if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
							{
								clrHighlight = UR;
								IS++;
							}
							else if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
							{
								clrHighlight = DefaultColors.K;
							}
							Fill fi = new Fill((IChartNode)null);
							fi.m_color = System.Drawing.Color.FromArgb(100, clrHighlight);
							fi.m_enumStyle = RectFillStyle.ColorOnly;
							fi.m_enumGradientFillType = GradientFill.Solid;
							IHD(rectBack, annotation.ZD, fi, false, (System.Drawing.RectangleF)System.Drawing.Rectangle.Empty, annotation.m_dAngle, BorderType.None, 0f, System.Drawing.Color.Transparent, System.Drawing.Color.Transparent, true);
							fi.Dispose();
						}
					}

					// Disabling the stencil here ends all drawing clipped by the inner shape. The
					// border is not clipped by it.
					m_rd.DisableStencil();
				}

				//draw border
				if (pBorder != null)
				{
					// The border is drawn by SZC with this index and draw data; anti-aliasing is
					// enabled only when the border line style asks for it.
					bool antiAliasing = (annotation.m_lineStyleBorder.m_enumAntiAliasing == LineAntialias.None) ? false : true;
					if (antiAliasing) m_rd.EnableAntiAlias(true);
					SZC(index, annotation, pBorder);
					if (antiAliasing) m_rd.EnableAntiAlias(false);
				}
				if (bClipOnXBreak == false || annotation.IF == true)
				{
					//draw text
					if (annotation.m_textStyle.m_bVisible)
					{
						DrawAnnotationText(annotation, pnTextLocation, pnLocationTextAlignment);
					}
				}
				//draw marker
				if (annotation.L || annotation.ZC != default(Arction.Wpf.SemibindableCharting.Annotations.AnnotationBase.j))
				{
					// Markers are drawn when L is set or ZC holds a non-default value.
					m_rd.EnableAntiAlias(true);

					// The up marker uses clipRect, which may be narrowed to the bar column. The
					// other markers use clipRectOriginal, set right after.
					m_rd.SetClipRect(clipRect);
					if (pTriUp != null)
					{
						// The up marker is highlighted when VC is f.J or ZC is j.J. The
						// highlighted copy is built at 50 for the given color, drawn, and
						// disposed, and the stored draw data is left untouched.
						object triBEmph = null;
						if (annotation.VC == Arction.Wpf.SemibindableCharting.Annotations.AnnotationBase.f.J
							|| (annotation.ZC == Arction.Wpf.SemibindableCharting.Annotations.AnnotationBase.j.J))
						{
							if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
							{
								triBEmph = m_rd.MakeHighlightedTriangleDrawData(pTriUp, DefaultColors.K, 50);
							}
							else if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
							{
								triBEmph = m_rd.MakeHighlightedTriangleDrawData(pTriUp, UR, 50);
								IS++;
							}
						}
						if (triBEmph != null)
						{
							m_rd.DrawWithDrawData(triBEmph);
							Arction.RenderingEngine.DrawData.Dispose(triBEmph);
						}
						else
						{
							m_rd.DrawWithDrawData(pTriUp);
							pTriUp = null;
						}
					}
					m_rd.SetClipRect(clipRectOriginal);
					if (pTriDown != null)
					{
						object o = null;
						if (annotation.VC == Arction.Wpf.SemibindableCharting.Annotations.AnnotationBase.f.I || (annotation.ZC == Arction.Wpf.SemibindableCharting.Annotations.AnnotationBase.j.I))
						{
							if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
							{
								o = m_rd.MakeHighlightedTriangleDrawData(pTriDown, DefaultColors.K, 50);
							}
							else if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
							{
								o = m_rd.MakeHighlightedTriangleDrawData(pTriDown, UR, 50);
								IS++;
							}
						}
						if (o != null)
						{
							m_rd.DrawWithDrawData(o);
							Arction.RenderingEngine.DrawData.Dispose(o);
						}
						else
						{
							m_rd.DrawWithDrawData(pTriDown);
							pTriDown = null;
						}
					}
					// Each left marker has its own entry. VC equal to f.H highlights all of them,
					// while ZC equal to j.H highlights only the entry whose position equals XC.
					// For example, XC = 2 highlights only the third triangle.
					if (pTriLeft != null)
					{
						int j = 0;
						foreach (object o in pTriLeft)
						{
							object o2 = null;
							if (annotation.VC == Arction.Wpf.SemibindableCharting.Annotations.AnnotationBase.f.H
								|| ((annotation.XC == j) && (annotation.ZC == Arction.Wpf.SemibindableCharting.Annotations.AnnotationBase.j.H)))
							{
								if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
								{
									o2 = m_rd.MakeHighlightedTriangleDrawData(o, DefaultColors.K, 50);
								}
								else if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
								{
									o2 = m_rd.MakeHighlightedTriangleDrawData(o, UR, 50);
									IS++;
								}
							}
							if (o2 != null)
							{
								m_rd.DrawWithDrawData(o2);
								Arction.RenderingEngine.DrawData.Dispose(o2);
							}
							else
							{
								m_rd.DrawWithDrawData(o);
							}
							j++;
						}
						pTriLeft = null;
					}
					// The right marker follows the same highlight rule as the up and down markers,
					// keyed on f.F and j.F.
					if (pTriRight != null)
					{
						object o = null;
						if (annotation.VC == Arction.Wpf.SemibindableCharting.Annotations.AnnotationBase.f.F || (annotation.ZC == Arction.Wpf.SemibindableCharting.Annotations.AnnotationBase.j.F))
						{
							if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
							{
								o = m_rd.MakeHighlightedTriangleDrawData(pTriRight, DefaultColors.K, 50);
							}
							else if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
							{
								o = m_rd.MakeHighlightedTriangleDrawData(pTriRight, UR, 50);
								IS++;
							}
						}
						if (o != null)
						{
							m_rd.DrawWithDrawData(o);
							Arction.RenderingEngine.DrawData.Dispose(o);
						}
						else
						{
							m_rd.DrawWithDrawData(pTriRight);
							pTriRight = null;
						}
					}

					m_rd.EnableAntiAlias(false);

				}
			}

			// The clip is reset to Empty only when the annotation was limited to the graph
			// margins; otherwise the last clip set above stays in effect for the caller.
			if (annotation.m_bLimitInsideGraphMargins)
			{
				m_rd.SetClipRect(System.Drawing.Rectangle.Empty);
			}

			// The zoomRect argument is returned as it was passed in; nothing in this method
			// changes it.
			return zoomRect;
		}

		/// <summary>
		/// Draw annotation text.
		/// </summary>
		/// <param name="annotation">annotation</param>
		/// <param name="location">text location</param>
		/// <param name="alignment">location alignment</param>
		private void DrawAnnotationText(Arction.Wpf.SemibindableCharting.Annotations.AnnotationBase annotation, PointFloat location, PointFloat alignment)
		{
			// LSE is called when the text style's font has no system font yet, and the font is
			// then read from m_fontWinforms.
			if (annotation.m_textStyle.m_font.m_fontWinforms == null)
			{
				annotation.m_textStyle.m_font.LSE();
			}
			System.Drawing.Font font = annotation.m_textStyle.m_font.m_fontWinforms;

			// The location is cut to whole pixels by casting to int, which truncates toward zero:
			// 12.7 becomes 12 and -3.4 becomes -3.
			Arction.RenderingDefinitions.PointFloat pnLoc = new Arction.RenderingDefinitions.PointFloat((float)((int)location.X), (float)((int)location.Y));
			Arction.RenderingDefinitions.PointFloat pnText;
			Arction.RenderingDefinitions.BatchTextDrawItem btTextItem;

			Arction.Wpf.SemibindableCharting.Annotations.AnnotationBase da = annotation as Arction.Wpf.SemibindableCharting.Annotations.AnnotationBase;
			if (da == null)
			{
				throw new ArgumentException(Res.ERROR_GENERAL_INVALID_ARGUMENT);
			}
			// TJC(false) runs before m_rectTextMeasured and the row arrays are read. The row
			// count, row strings, widths and height used below all come from da.
			da.TJC(false);
			System.Drawing.RectangleF textMeasured = annotation.m_rectTextMeasured;
			// Alignment moves the text-block center away from the location. With alignment (0,0)
			// and a 100x20 measured text, ns is (50,10), so the center lies 50 right and 10 below;
			// alignment (0.5,0.5) centers the text on the location.
			PointFloat ns = new PointFloat(textMeasured.Width * (0.5f - alignment.X), textMeasured.Height * (0.5f - alignment.Y));
			float _xc = pnLoc.X + MathRoutines.RoundToInt(ns.X); //default=center of text
			float _yc = pnLoc.Y + MathRoutines.RoundToInt(ns.Y);
			// _x1 and _x2 are the left and right edges of the text block. They anchor left- and
			// right-aligned rows in multi-line text.
			float _tw2 = textMeasured.Width / 2;
			float _x1 = _xc - _tw2;
			float _x2 = _xc + _tw2;
			// Each string is anchored at its own center (0.5, 0.5), so the row positions computed
			// below are row centers.
			Arction.RenderingDefinitions.PointFloat _t = new Arction.RenderingDefinitions.PointFloat(0.5f, 0.5f);
			// The angle is passed on in degrees to the drawing calls but converted to radians for
			// the DOC call that gets pnText by reference.
			float _rtheta = SharpDX.Mathematics.MathUtil.DegreesToRadians((float)annotation.m_dAngle);
			System.Drawing.RectangleF rowDest = new System.Drawing.RectangleF();
			//draw shadow
			float _y1 = _yc - textMeasured.Height / 2;
			// No rows means nothing is drawn, not even a shadow.
			if (0 < da.m_iRowCount)
			{
				rowDest.Height = da.m_fRowHeight;
				if (annotation.m_textStyle.m_shadow.m_style != TextShadowStyle.None)
				{
					// The shadow pass walks the rows first so all shadows are laid down before any
					// text, and text of one row never gets covered by the shadow of the next.
					for (int i = 0; i < da.m_iRowCount; i++)
					{
						string s = da.m_sRowStrings[i];
						rowDest.Width = da.m_fRowWidths[i];

						// Rows are placed by their centers. The first row starts half a row below
						// the block top, and each later row adds one row height. Example: center y
						// 100, block height 40 and row height 20 give a top of 80 and row centers
						// 90 and 110.
						if (i == 0) _y1 += rowDest.Height / 2;
						float _xRow;
						// With Left alignment a row's center sits half its width right of the
						// block's left edge: _x1 = 50 and row width 30 give 65. Right alignment
						// mirrors this from _x2, and any other value centers the row.
						if (annotation.m_textStyle.m_textAlignmentMultiLine == AlignmentHorizontal.Left)
						{
							_xRow = _x1 + rowDest.Width / 2;
						}
						else if (annotation.m_textStyle.m_textAlignmentMultiLine == AlignmentHorizontal.Right)
						{
							_xRow = _x2 - rowDest.Width / 2;
						}
						else
						{
							_xRow = _xc;
						}
						pnText = new Arction.RenderingDefinitions.PointFloat(_xRow, _y1);
						_y1 += rowDest.Height;
						// Rows that are empty or whitespace still take their vertical space but
						// draw nothing.
						if (!string.IsNullOrWhiteSpace(s))
						{
							if ((annotation.m_dAngle % 360.0) != 0.0)
							{
								Arction.Wpf.SemibindableCharting.Axes.AxisRoundBase.DOC(pnLoc, ref pnText, _rtheta);
							}
							if (annotation.m_textStyle.m_shadow.m_style != TextShadowStyle.None)
							{
								TextShadow sh = annotation.m_textStyle.m_shadow;
								// A drop shadow is one copy at the shadow offset. HighContrast
								// draws eight copies at the eight one-pixel neighbors around the
								// text position.
								if (annotation.m_textStyle.m_shadow.m_style == TextShadowStyle.DropShadow)
								{
									Arction.RenderingDefinitions.PointFloat shPos = new Arction.RenderingDefinitions.PointFloat(pnText.X + sh.m_offset.m_iX, pnText.Y + sh.m_offset.m_iY);
									System.Drawing.RectangleF rowDestCp = new System.Drawing.RectangleF(rowDest.Location, rowDest.Size);
									// With layer grouping the item is added to GE to be drawn
									// later as a batch instead of being drawn immediately. Each
									// item gets its own copy of the row rectangle because the
									// rectangle is passed by reference.
									if (annotation.m_bLayerGrouping)
									{
										btTextItem = new Arction.RenderingDefinitions.BatchTextDrawItem(annotation, null, s, shPos, font, annotation.m_textStyle.m_color, Arction.RenderingDefinitions.Alignment.Center, Arction.RenderingDefinitions.Alignment.Center, annotation.m_dAngle, ref rowDestCp);
										btTextItem.m_pnAnchor = _t;
										annotation.GE.Add(btTextItem);
									}
									else
									{
										m_rd.DrawRotatedString(s, shPos, _t, font, annotation.m_textStyle.m_shadow.m_color, annotation.m_dAngle, ref rowDestCp);
									}
								}
								else if (annotation.m_textStyle.m_shadow.m_style == TextShadowStyle.HighContrast)
								{
									int[] ixOff = { 1, 1, 1, 0, -1, -1, -1, 0 };
									int[] iyOff = { -1, 0, 1, 1, 1, 0, -1, -1 };
									for (int j = 0; j < 8; j++)
									{
										System.Drawing.RectangleF rowDestCp = new System.Drawing.RectangleF(rowDest.Location, rowDest.Size);
										Arction.RenderingDefinitions.PointFloat shPos = new Arction.RenderingDefinitions.PointFloat(pnText.X + ixOff[j], pnText.Y + iyOff[j]);
										if (annotation.m_bLayerGrouping)
										{
											btTextItem = new Arction.RenderingDefinitions.BatchTextDrawItem(annotation, null, s, shPos, font, annotation.m_textStyle.m_color, Arction.RenderingDefinitions.Alignment.Center, Arction.RenderingDefinitions.Alignment.Center, annotation.m_dAngle, ref rowDestCp);
											btTextItem.m_pnAnchor = _t;
											annotation.GE.Add(btTextItem);
										}
										else
										{
											m_rd.DrawRotatedString(s, shPos, _t, font, annotation.m_textStyle.m_shadow.m_contrastColor, annotation.m_dAngle, ref rowDestCp);
										}
									}
								}
							}
						}
					}
					// _y1 is reset to the block top so the text pass places its rows exactly over
					// the shadows.
					_y1 = _yc - textMeasured.Height / 2;
				}

				//draw text
				for (int i = 0; i < da.m_iRowCount; i++)
				{
					string s = da.m_sRowStrings[i];
					rowDest.Width = da.m_fRowWidths[i];

					// The text pass repeats the shadow pass layout without offsets, drawing in the
					// text color either into GE or straight to m_rd.
					if (i == 0) _y1 += rowDest.Height / 2;

					float _xRow;
					if (annotation.m_textStyle.m_textAlignmentMultiLine == AlignmentHorizontal.Left)
					{
						_xRow = _x1 + rowDest.Width / 2;
					}
					else if (annotation.m_textStyle.m_textAlignmentMultiLine == AlignmentHorizontal.Right)
					{
						_xRow = _x2 - rowDest.Width / 2;
					}
					else
					{
						_xRow = _xc;
					}
					pnText = new Arction.RenderingDefinitions.PointFloat(_xRow, _y1);
					_y1 += rowDest.Height;
					if (!string.IsNullOrWhiteSpace(s))
					{
						if ((annotation.m_dAngle % 360.0) != 0.0)
						{
							Arction.Wpf.SemibindableCharting.Axes.AxisRoundBase.DOC(pnLoc, ref pnText, _rtheta);
						}
						if (annotation.m_bLayerGrouping)
						{
							btTextItem = new Arction.RenderingDefinitions.BatchTextDrawItem(annotation, null, s, pnText, font, annotation.m_textStyle.m_color, Arction.RenderingDefinitions.Alignment.Center, Arction.RenderingDefinitions.Alignment.Center, annotation.m_dAngle, ref rowDest);
							btTextItem.m_pnAnchor = _t;
							annotation.GE.Add(btTextItem);
						}
						else
						{
							m_rd.DrawRotatedString(s, pnText, _t, font, annotation.m_textStyle.m_color, annotation.m_dAngle, ref rowDest);
						}
					}
				}
			}
		}

		/// <summary>
		/// Draw rectangles with inner borders.
		/// </summary>
		/// <param name="rects">rect list</param>
		/// <param name="fills">fill of each rect</param>
		/// <param name="angle">angle of rotation</param>
		/// <param name="lineWidth">line width</param>
		/// <param name="lineColor">line color</param>
		private void DrawRectangles(List<System.Drawing.RectangleF> rects, List<Fill> fills, double angle, float lineWidth, System.Drawing.Color lineColor, bool isIsoband)
		{
			// The clip rectangle is read once and used to cull rectangles in one pass; it is also
			// passed to each draw call.
			int size = rects.Count;
			System.Drawing.RectangleF rr = m_rd.GetClipRect();
			float left = rr.Left, top = rr.Top, right = rr.Right, bottom = rr.Bottom;
			for (int i = 0; i < size; i++)
			{
				System.Drawing.RectangleF rect = rects[i];

				// Culling applies only at zero angle, because a rotated rectangle may reach the
				// clip area even when its unrotated bounds do not. The comparisons are strict, so
				// a rectangle whose right edge equals the clip's left edge is still drawn.
				bool skip = ((rect.Right < left || right < rect.Left || rect.Bottom < top || bottom < rect.Top) && (angle == 0));
				if (!skip)
				{
					Fill fi = fills[i];
					Arction.RenderingDefinitions.PointFloat pn = new Arction.RenderingDefinitions.PointFloat(0.5f, 0.5f);
					// Each rectangle is drawn with an inner border in one color, centered on
					// (0.5,0.5). isIsoband is passed as the last argument and its negation as the
					// fourth.
					IHD(rect, pn, fi, !isIsoband, rr, angle, BorderType.Inner, lineWidth, lineColor, lineColor, isIsoband);
				}
			}
		}

		/// <summary>
		/// Draw band title.
		/// </summary>
		/// <param name="band">band</param>
		/// <param name="index">zone list index</param>
		/// <param name="clipBounds">clip bounds</param>
		private void DrawBandTitle(Arction.Wpf.SemibindableCharting.SeriesXY.Band band, int index, System.Drawing.Rectangle clipBounds)
		{
			//get title object
			SeriesTitle resultTitle = band.m_title;

			//is series title auto-placed by label locator?
			bool bAutoPosition = resultTitle.m_bAutoPlacement && m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement;

			//compute anchor coordinate
			int iMarginX = 0;
			// The anchor margins are whole pixels computed from the band bounds. The draw
			// alignments are the opposite of the title alignment, so a left title is drawn with
			// Far and a right title with Near.
			int iMarginY = 0;
			Alignment eAlignmentHorizontalDraw;
			Alignment eAlignmentVerticalDraw;
			Arction.RenderingDefinitions.PointFloat pnAnchor;
			System.Drawing.RectangleF rectBounds = System.Drawing.RectangleF.Empty;

			AxisY yAxis = band.NB;
			float fYMargin = 0f;
			float fGraphSegmentHeight = -1f;
			// With the stack-segment limit, the title's vertical position comes from the Y axis
			// graph segment rather than from the band rectangle.
			if (band.m_bLimitYToStackSegment)
			{
				if (yAxis == null)
				{
					// An out-of-range or negative assigned index leaves yAxis null, which leads to
					// the fallback below.
					int iYAxisCount = (m_viewXY.m_listYAxes != null) ? m_viewXY.m_listYAxes.Count : 0;
					if ((band.m_iAssignYAxisIndex >= 0) && (band.m_iAssignYAxisIndex < iYAxisCount))
					{
						yAxis = m_viewXY.m_listYAxes[band.m_iAssignYAxisIndex];
					}
				}
				if (yAxis != null)
				{
					yAxis.GetGraphSegmentTopAndHeight(out fYMargin, out fGraphSegmentHeight);
				}
				else
				{
					// The fallback segment is the view height JS minus the top and bottom margins:
					// JS 400 with margins 30 and 20 gives top 30 and height 350.
					fYMargin = m_viewXY.m_iMarginTop;
					fGraphSegmentHeight = JS - fYMargin - m_viewXY.m_iMarginBottom;
				}
			}

			// For the default binding the widest zone from YNB (index 0) or ZNB (other indices) is
			// used. The comparison is strict, so among equal widths the first is kept, and an
			// empty list leaves rectBounds empty.
			if (band.m_enumBinding == default(AxisBinding))
			{
				//use the widest zone
				if (index == 0)
				{
					foreach (var o in band.YNB)
					{
						if (rectBounds.Width < o.Width)
						{
							rectBounds = o;
						}
					}
				}
				else
				{
					foreach (var o in band.ZNB)
					{
						if (rectBounds.Width < o.Width)
						{
							rectBounds = o;
						}
					}
				}
			}
			else
			{
				rectBounds = band.AOB;
			}

			if (resultTitle.m_enumHorizAlign == AlignmentHorizontal.Left)
			{
				// Example with X 100, width 200 and border 2: Left gives RoundToInt(102)+1 = 103,
				// Center gives 200, and Right gives RoundToInt(298)-1 = 297, keeping the title one
				// pixel inside the border.
				iMarginX = MathRoutines.RoundToInt(rectBounds.X + band.m_fBorderWidth) + 1;
				eAlignmentHorizontalDraw = Alignment.Far;
			}
			else if (resultTitle.m_enumHorizAlign == AlignmentHorizontal.Center)
			{
				iMarginX = MathRoutines.RoundToInt(rectBounds.X + rectBounds.Width / 2f);
				eAlignmentHorizontalDraw = Alignment.Center;
			}
			else
			{
				iMarginX = MathRoutines.RoundToInt(rectBounds.X + rectBounds.Width - band.m_fBorderWidth) - 1;
				eAlignmentHorizontalDraw = Alignment.Near;
			}
			if (resultTitle.m_enumVertAlign == AlignmentVertical.Top)
			{
				eAlignmentVerticalDraw = Alignment.Far;
				// In stack-segment mode the top, center and bottom positions are truncated casts
				// of the segment top, middle and bottom, and the band border is ignored.
				if (band.m_bLimitYToStackSegment)
				{
					iMarginY = (int)fYMargin;
				}
				else
				{
					iMarginY = MathRoutines.RoundToInt(rectBounds.Y + band.m_fBorderWidth) + 1;
				}
			}
			else if (resultTitle.m_enumVertAlign == AlignmentVertical.Center)
			{
				eAlignmentVerticalDraw = Alignment.Center;
				if (band.m_bLimitYToStackSegment)
				{
					iMarginY = (int)(fYMargin + fGraphSegmentHeight / 2);
				}
				else
				{
					iMarginY = MathRoutines.RoundToInt(rectBounds.Y + rectBounds.Height / 2f);
				}
			}
			else
			{
				eAlignmentVerticalDraw = Alignment.Near;
				if (band.m_bLimitYToStackSegment)
				{
					iMarginY = (int)(fYMargin + fGraphSegmentHeight);
				}
				else
				{
					iMarginY = MathRoutines.RoundToInt(rectBounds.Y + rectBounds.Height - band.m_fBorderWidth) - 1;
				}
			}

			//apply title offset
			iMarginX += resultTitle.m_offset.m_iX;
			// The user offset is added after alignment and before any explicit coordinates are
			// applied.
			iMarginY += resultTitle.m_offset.m_iY;

			pnAnchor = new Arction.RenderingDefinitions.PointFloat(iMarginX, iMarginY);

			//make system text obj
			if (resultTitle.m_font.m_fontWinforms == null) resultTitle.m_font.LSE();
			// LSE is called if the title's font has no system font yet.
			System.Drawing.Font objsTextFont = resultTitle.m_font.m_fontWinforms;

			//measure text
			if (resultTitle.XDB == System.Drawing.RectangleF.Empty)
			{
				// The measured size is cached in XDB and measured again only while XDB is empty.
				resultTitle.XDB = (System.Drawing.RectangleF)TV(resultTitle.m_strTitleText, objsTextFont);
			}

			// If Anchor location was defined by the coordinates then use them
			if (resultTitle.LB)
			{
				// When LB is set, GID supplies the anchor and may change both draw alignments
				// through the ref parameters. This replaces the aligned and offset anchor computed
				// above.
				Arction.RenderingDefinitions.PointFloat ptn = GID(resultTitle, ref eAlignmentVerticalDraw, ref eAlignmentHorizontalDraw);
				pnAnchor.X = ptn.X;
				pnAnchor.Y = ptn.Y;
			}

			List<Arction.RenderingDefinitions.BatchTextDrawItem> btArray = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
			Arction.RenderingDefinitions.BatchTextDrawItem btTextItem = new Arction.RenderingDefinitions.BatchTextDrawItem(band, resultTitle, resultTitle.m_strTitleText, pnAnchor, objsTextFont, resultTitle.m_color, eAlignmentHorizontalDraw, eAlignmentVerticalDraw, resultTitle.m_dAngle, ref resultTitle.XDB);
			// The highlight color is used only for the title currently held in VUB.Item, and only
			// if its highlight mode is not None.
			if (resultTitle == m_viewXY.VUB.Item && (resultTitle.m_mouseHighlight != MouseOverHighlight.None))
			{
				btTextItem.m_color = MHD(resultTitle);
			}
			//offset anchor pos depending on setting
			Arction.RenderingDefinitions.PointFloat pnText = QBD(btTextItem, TV);

			// The draw rectangle is centered on the position QBD returns and sized by the cached
			// measurement. It is truncated to integers for m_rectDraw and WDB.
			System.Drawing.RectangleF rectr = new System.Drawing.RectangleF(pnText.X - resultTitle.XDB.Width / 2, pnText.Y - resultTitle.XDB.Height / 2, resultTitle.XDB.Width, resultTitle.XDB.Height);
			resultTitle.m_rectDraw = new System.Drawing.Rectangle(new System.Drawing.Point((int)(rectr.Location.X), (int)(rectr.Location.Y)), new System.Drawing.Size((int)(rectr.Size.Width), (int)(rectr.Size.Height)));
			resultTitle.TQD(); //update edges
			resultTitle.WDB = resultTitle.m_rectDraw;

			// A title that is auto-placed and has no explicit coordinates is handed to the label
			// locator and returns without drawing now.
			if (bAutoPosition && resultTitle.LB == false)
			{
				m_viewXY.m_autoLabelLocator.JNE(new global::A.MK(btTextItem));
				return;
			}
			else
			{
				// The title is passed to OOE before drawing. Shadow items come first in the batch,
				// so they are drawn beneath the title text.
				m_viewXY.m_autoLabelLocator.OOE(resultTitle);

				//start drawing title
				btArray.AddRange(resultTitle.m_shadow.RAE(btTextItem));
				btArray.Add(btTextItem);

				// The background and border are drawn before the text, clipped to BDC when the
				// title is limited to the graph margins.
				IHD(rectr, new PointFloat(0.5f, 0.5f), resultTitle.m_fill, resultTitle.m_bLimitInsideGraphMargins, m_viewXY.BDC, resultTitle.m_dAngle, resultTitle.m_border.m_style, resultTitle.m_border.m_fWidth, resultTitle.m_border.m_color1, resultTitle.m_border.m_color2, false);

				// The current clip is saved and restored after the batch, so the text-only clip
				// below does not leak to later drawing.
				System.Drawing.RectangleF preStencilRect = m_rd.GetClipRect();

				if (resultTitle.m_bLimitInsideGraphMargins)
				{
					System.Drawing.Rectangle graphMarginsRect = m_viewXY.ADC;
					// Y-axis-bound titles clip to the full graph margins. Others keep the graph's
					// vertical extent but take the horizontal extent from clipBounds.
					if (band.m_enumBinding == AxisBinding.YAxis)
					{
						m_rd.SetClipRect(graphMarginsRect);
					}
					else
					{
						m_rd.SetClipRect(new System.Drawing.Rectangle(clipBounds.X, graphMarginsRect.Y, clipBounds.Width, graphMarginsRect.Height));
					}
				}
				else if (band.m_enumBinding == default(AxisBinding))
				{
					// Default-bound titles outside the margin limit are clipped horizontally to
					// clipBounds over the full height JS. Other bindings clear the clip.
					m_rd.SetClipRect(new System.Drawing.Rectangle(clipBounds.X, 0, clipBounds.Width, JS));
				}
				else
				{
					m_rd.SetClipRect(System.Drawing.Rectangle.Empty);
				}

				m_rd.DrawRotatedStringBatch(btArray, false);
				// The drawn items are also added to TCC, and then GB is called on the local list.
				m_viewXY.TCC.AddRange(btArray);

				m_rd.SetClipRect(preStencilRect);
				btArray.GB();
			}
		}

		/// <summary>
		/// Orders items by A from small to large, for use as a Comparison delegate.
		/// </summary>
		private static int CompareAscending(global::A.OH first, global::A.OH second)
		{
			if (first.A < second.A)
			{
				return -1;
			}
			else if (first.A == second.A)
			{
				return 0;
			}
			return 1;
		}

		/// <summary>
		/// Orders items by A from large to small, the reverse of CompareAscending.
		/// </summary>
		private static int CompareDescending(global::A.OH first, global::A.OH second)
		{
			if (first.A > second.A)
			{
				return -1;
			}
			else if (first.A == second.A)
			{
				return 0;
			}
			return 1;
		}


		private void DrawBars(Arction.Wpf.SemibindableCharting.Axes.AxisX xAxis, System.Drawing.Rectangle rect, bool flag, global::A.FI dataPointer = null)
		{
			// Nothing is drawn when the view has no bar series list or the list is empty.
			if (m_viewXY.m_listBarSeries == null || m_viewXY.m_listBarSeries.Count < 1)
			{
				return;
			}
			// The default orientation value goes to YJD and Vertical goes to XJD; any other value
			// draws nothing.
			if (m_viewXY.BarViewOptions.m_orientation == default(BarsOrientation))
			{
				this.YJD(xAxis, rect, flag, dataPointer);
			}
			else if (m_viewXY.BarViewOptions.m_orientation == BarsOrientation.Vertical)
			{
				this.XJD(xAxis, rect, flag, dataPointer);
			}
		}


		#endregion

	}
}
