/*
 * Draws the 3D annotations and collects the axis text for the chart's 3D views. DrawAnnotations3D
 * picks the annotation list of whichever view MR matches, the 3D view or the 3D pie view, and
 * keeps the visible ones. It then draws each one through m_rd in a fixed order: crosshair, shadow,
 * arrow, stencil-clipped fill and highlight, border, text and handles. Anti-aliasing and stencil
 * state are switched on and off around each step. Text from layer-grouped annotations is gathered
 * and drawn in one batch after the loop. CreateAxes3D sets the camera transforms from MR and
 * gathers text items from each visible axis of m_view3D through ZAD, then returns them ordered as
 * first, middle and last groups.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Arction.Wpf.Charting.Annotations;
using Arction.Wpf.Charting.Views.View3D;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
	/// <summary>
	/// Chart control.
	/// </summary>
	public sealed partial class LightningChart
	{
		#region Drawing

		/// <summary>
		/// Draws annotations. Independent of depth of drawing.
		/// </summary>
		private void DrawAnnotations3D(RectangleF viewPort)
		{
			//Find annotations
			List<Annotation3DBase> AnnotationsToDraw = new List<Annotation3DBase>();

			// iUBound is the list count, or 0 when the list is null, so the loop below simply does
			// nothing for a missing list.
			int iUBound = 0;
			// Only the two view kinds are handled. Any other MR reports a warning through CIC and
			// returns before anything is drawn, so no text batch is issued either.
			if (MR == m_view3D)
			{
				iUBound = (m_view3D.m_listAnnotations == null ? 0 : m_view3D.m_listAnnotations.Count);
				for (int i = 0; i < iUBound; i++)
				{
					// Annotations with a null F or H get TDC with their owning view before the
					// visibility test, so even hidden annotations pass through this step.
					if (m_view3D.m_listAnnotations[i].F == null || m_view3D.m_listAnnotations[i].H == null)
					{
						m_view3D.m_listAnnotations[i].TDC(m_view3D);
					}
					// Only visible annotations are queued for drawing.
					if (m_view3D.m_listAnnotations[i].m_bVisible == true)
					{
						AnnotationsToDraw.Add(m_view3D.m_listAnnotations[i]);
					}
				}
			}
			else if (MR == m_viewPie3D)
			{
				iUBound = (m_viewPie3D.m_listAnnotations == null ? 0 : m_viewPie3D.m_listAnnotations.Count);
				for (int i = 0; i < iUBound; i++)
				{
					if (m_viewPie3D.m_listAnnotations[i].F == null || m_viewPie3D.m_listAnnotations[i].H == null)
					{
						m_viewPie3D.m_listAnnotations[i].TDC(m_viewPie3D);
					}
					if (m_viewPie3D.m_listAnnotations[i].m_bVisible == true)
					{
						AnnotationsToDraw.Add(m_viewPie3D.m_listAnnotations[i]);
					}
				}
			}
			else
			{
				this.CIC(MessageSeverity.Warning, MessageType.DrawingOfImageFailed, viewPort, A.DM.C(26469), null, false, null);
				return;
			}

			// Both unsupported cases have already returned, so a view other than m_view3D here
			// must be m_viewPie3D.
			View3DBase subViewAnnotation3D = (MR == m_view3D) ? m_view3D : m_viewPie3D;
			
			// Receives text only from annotations with layer grouping on, so that text can be
			// drawn in a single call once the loop is done.
			List<BatchTextDrawItem> textItems = new List<BatchTextDrawItem>();

			//Start drawing
			foreach (Annotation3DBase annotation in AnnotationsToDraw)
			{
				// The same F/H check is repeated before drawing, so TDC runs again if either
				// became null after the collection pass.
				if (annotation.F == null || annotation.H == null)
				{
					annotation.TDC(subViewAnnotation3D);
				}

				// Clearing XE for selected annotations or ones with the crosshair permanently on
				// makes the crosshair block below call TEC again in this frame.
				if (annotation.I == MouseItemBase.ObjectMouseState.Selected || annotation.m_eTargetCrosshair == TargetCrossHair.On)
				{
					//Force refresh later
					annotation.XE = null;
				}

				//Animate if need to
				if (annotation.UC[0])
				{
					annotation.DGC();
				}
				// The clip rectangle is reset to empty before each annotation, so no clipping set
				// by earlier drawing carries over.
				m_rd.SetClipRect(RectangleF.Empty);

				// Crosshairs apply only to annotations targeting axis values. A null XE is rebuilt
				// with TEC before use.
				if (annotation.m_eTargetCrosshair != TargetCrossHair.Off && annotation.m_targetCoordSystem == AnnotationTargetCoordinates.AxisValues)
				{
					if (annotation.XE == null)
					{
						annotation.TEC();
					}
					// On always draws. TurnOffOn draws only while the mouse is over an annotation
					// whose L is true, or while it is dragged, selected or released.
					if (annotation.m_eTargetCrosshair == TargetCrossHair.On || (annotation.m_eTargetCrosshair == TargetCrossHair.TurnOffOn
						&& (
								(annotation.L == true && annotation.I == MouseItemBase.ObjectMouseState.IdleMouseOver)
								|| (annotation.I == MouseItemBase.ObjectMouseState.Drag || annotation.I == MouseItemBase.ObjectMouseState.Selected || annotation.I == MouseItemBase.ObjectMouseState.Release)
							)))
					{
						// The crosshair is drawn in 3D with depth testing inside the OUB viewport.
						// Afterwards the viewport is set back to viewPort and InitializeXYDraw is
						// called, so the shapes that follow are drawn with the XY setup.
						RectangleF r = subViewAnnotation3D.OUB;
						subViewAnnotation3D.HCE();
						m_rd.PrepareFor3D(false);
						m_rd.SetViewAndProjectionMatrix(subViewAnnotation3D.m_camera.MVB);	//Add only camera's view and projection matrixes to identifier matrix
						m_rd.SetTransform(TransformState.World, SharpDX.Matrix.Identity);
						m_rd.SetRenderState(RenderState.ZEnable, true);
						m_rd.SetViewPort(r);
						m_rd.DrawWithDrawData(annotation.XE);
						m_rd.SetViewPort(viewPort);
						subViewAnnotation3D.HCE();
						m_rd.SetViewAndProjectionMatrix(subViewAnnotation3D.m_camera.MVB);
						m_rd.InitializeXYDraw();
					}
				}

				var bDrawn = false; //Any basic 3D shape is drawn? Needed for anti-alias

				// The body rectangle is centered on position. For example, position (100,50) with
				// size 40x20 gives the rectangle (80,40,40,20).
				PointFloat position = annotation.VD;
				SizeFloat size = annotation.XD;
				PointFloat textTopLeft = annotation.KD;
				PointFloat textBottomRight = annotation.MD;

				//Create annotation range position & text rectangles
				Arction.RenderingEngine.DrawData shadowStencil = annotation.DC;
				Arction.RenderingEngine.DrawData arrowLine = annotation.RB;
				Arction.RenderingEngine.DrawData arrowHead1 = annotation.TB;
				Arction.RenderingEngine.DrawData arrowHead2 = annotation.VB;
				Arction.RenderingEngine.DrawData fillStencil = annotation.BC;
				object border = annotation.XB;
				Arction.RenderingEngine.DrawData roundedStencil = annotation.ZB;
				Arction.RenderingEngine.DrawData handle1 = annotation.LC;
				Arction.RenderingEngine.DrawData handle2 = annotation.HC;
				object[] handles = annotation.FC;
				Arction.RenderingEngine.DrawData handle3 = annotation.JC;

				//Shadow
				if (annotation.m_shadow.m_bVisible == true)
				{
					// The shadow is drawn through a stencil made from shadowStencil. It uses the
					// body rectangle moved by the shadow offset; with offset (3,4) the example
					// becomes (83,44,40,20). The temporary Fill is disposed afterwards.
					if (shadowStencil != null)
					{
						m_rd.EnableAntiAlias(true);
						m_rd.ClearStencil(SU, 0);
						m_rd.DrawDataAsStencil(shadowStencil);

						//Draw shadow
						RectangleF shadowRect = new RectangleF(position.X - size.Width / 2 + annotation.m_shadow.m_offset.m_iX, position.Y - size.Height / 2 + annotation.m_shadow.m_offset.m_iY, size.Width, size.Height);

						Fill shadowFill = new Fill(null);
						shadowFill.m_color = annotation.m_shadow.m_color;
						shadowFill.m_enumGradientFillType = GradientFill.Solid;
						this.BFD(shadowRect, annotation.ZD, shadowFill, false, RectangleF.Empty, annotation.m_dAngle, BorderType.None, 0, Color.Transparent, Color.Transparent, true);
						m_rd.DisableStencil();
						m_rd.EnableAntiAlias(false);
						shadowFill.Dispose();
					}
				}

				if (arrowLine != null)
				{
					// Anti-aliasing is switched on for every arrow antialias mode except None, and
					// switched off again after the heads are drawn.
					bool antialias = !(annotation.m_lineStyleArrow.m_enumAntiAliasing == LineAntialias.None);
					if(antialias)
						m_rd.EnableAntiAlias(true);
					
					//Draw arrow lines
					if (fillStencil != null)
					{
						// When a fill exists, the stencil is written from FZ, which OYC creates if
						// it is still null, and then the fill shape is cleared from it. The
						// stencil stays enabled until both arrow heads are drawn.
						m_rd.ClearStencil(SU, 0);
						if (FZ == null)
						{
							this.OYC(KS, JS);
						}
						
						m_rd.DrawDataAsStencil(FZ);
						m_rd.ClearDataFromStencil(fillStencil);
					}
					m_rd.DrawWithDrawData(arrowLine);
					// Marks that an arrow line was drawn. The fill step reads this when choosing
					// its anti-alias state.
					bDrawn = true;

					//Draw arrow heads
					if (arrowHead1 != null)
					{
						m_rd.DrawWithDrawData(arrowHead1);
					}
					if (arrowHead2 != null)
					{
						m_rd.DrawWithDrawData(arrowHead2);
					}
					if (fillStencil != null)
					{
						m_rd.DisableStencil();
					}
					
					if(antialias)
						m_rd.EnableAntiAlias(false);
				}

				if (fillStencil != null)
				{
					//Draw
					if (bDrawn == false || annotation.m_fill.m_bitmapSmoothingFilter != BitmapSmoothingFilter.NoFiltering)
					{
						m_rd.EnableAntiAlias(true);
					}
					m_rd.ClearStencil(SU, 0);
					m_rd.DrawDataAsStencil(fillStencil);
					// The rounded stencil is added only for the three rounded styles; other styles
					// ignore it even when it is present.
					if (roundedStencil != null)
					{
						if( annotation.m_style == AnnotationStyle.RoundedCallout || annotation.m_style == AnnotationStyle.RoundedRectangle 
							|| annotation.m_style == AnnotationStyle.RoundedRectangleArrow)
						{
							m_rd.DrawDataAsStencil(roundedStencil);
						}
					}
					if (bDrawn == false || annotation.m_fill.m_bitmapSmoothingFilter == BitmapSmoothingFilter.NoFiltering)
					{
						m_rd.EnableAntiAlias(false);
					}
					//Draw fill
					RectangleF rectF = new RectangleF(position.X - size.Width / 2, position.Y - size.Height / 2, size.Width, size.Height);

					// The fill uses the same centered rectangle, ZD and angle as the shadow, so it
					// lines up with the stencil.
					this.BFD(rectF, annotation.ZD, annotation.m_fill, false, RectangleF.Empty, annotation.m_dAngle, BorderType.None, 0, Color.Transparent, Color.Transparent, true);

					//Draw simple colored on top of object on mouse over
					if (annotation.I != MouseItemBase.ObjectMouseState.Idle)
					{
						if (annotation.L == false)
						{
							if (annotation.m_mouseHighlight == MouseOverHighlight.Blink || annotation.m_mouseHighlight == MouseOverHighlight.Simple)
							{
								Color c = DefaultColors.K;
								if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
								{
									c = UR;
									IS++;
								}
								else if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
								{
									c = DefaultColors.K;
								}

								Fill fillSimple = new Fill(null);
								fillSimple.m_color = Color.FromArgb(100, c);
								fillSimple.m_enumStyle = RectFillStyle.ColorOnly;
								fillSimple.m_enumGradientFillType = GradientFill.Solid;

								this.BFD(rectF, annotation.ZD, fillSimple, false, RectangleF.Empty, annotation.m_dAngle, BorderType.None, 0, Color.Transparent, Color.Transparent, true);

								fillSimple.GEC();	//Dispose
							}
						}
					}
					// The stencil is disabled only after both the fill and the overlay, so both
					// stay clipped to the annotation shape.
					m_rd.DisableStencil();
				}

				if (border != null)
				{
					// The border follows the same anti-alias rule as the arrow, keyed on the
					// border line style.
					bool antialias = !(annotation.m_lineStyleBorder.m_enumAntiAliasing == LineAntialias.None);
					if(antialias)
						m_rd.EnableAntiAlias(true);
					
					this.LXC(0, annotation, border);

					if(antialias)
						m_rd.EnableAntiAlias(false);
				}

				//Text
				if (annotation.m_textStyle.m_bVisible == true)
				{
					// GE is cleared for each annotation before KHD refills it, so grouped text
					// from the previous frame is not added twice.
					annotation.GE.Clear();
					this.KHD(annotation, textTopLeft, textBottomRight);
					// KHD draws ungrouped text itself and fills GE only when grouping.
					if (annotation.m_bLayerGrouping == true)
					{
						textItems.AddRange(annotation.GE);
					}
				}//end of text

				// Handles are drawn only when L is true, always with anti-aliasing, which is
				// switched off after the last handle.
				if (annotation.L == true)
				{
					m_rd.EnableAntiAlias(true);
					//Draw arrowheads
					if (handle1 != null)
					{
						Arction.RenderingEngine.DrawData highlighted = null;
						// The first handle is highlighted when VC equals c.J or ZC equals f.J. Any
						// highlight mode other than Simple or Blink leaves highlighted null, so
						// the plain handle is drawn.
						if (annotation.VC == AnnotationBase.c.J || annotation.ZC == AnnotationBase.f.J)
						{
							if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
							{
								highlighted = m_rd.MakeHighlightedTriangleDrawData(handle1, DefaultColors.K, 50);
							}
							else if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
							{
								highlighted = m_rd.MakeHighlightedTriangleDrawData(handle1, UR, 50);
								IS++;
							}
						}
						if (highlighted != null)
						{
							m_rd.DrawWithDrawData(highlighted);
						}
						else
						{
							m_rd.DrawWithDrawData(handle1);
						}
					}
					if (handle2 != null)
					{
						Arction.RenderingEngine.DrawData highlighted = null;
						// The same highlight pattern applies to the second handle, keyed on c.I
						// and f.I.
						if (annotation.VC == AnnotationBase.c.I || annotation.ZC == AnnotationBase.f.I)
						{
							if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
							{
								highlighted = m_rd.MakeHighlightedTriangleDrawData(handle2, DefaultColors.K, 50);
							}
							else if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
							{
								highlighted = m_rd.MakeHighlightedTriangleDrawData(handle2, UR, 50);
								IS++;
							}
						}
						if (highlighted != null)
						{
							m_rd.DrawWithDrawData(highlighted);
						}
						else
						{
							m_rd.DrawWithDrawData(handle2);
						}
					}

					if (handles != null)
					{
						// handleIndex follows the array position, so XC picks out one handle to
						// highlight, while VC equal to c.H highlights every handle in the array.
						int handleIndex = 0;
						foreach (Arction.RenderingEngine.DrawData handle in handles)
						{
							Arction.RenderingEngine.DrawData highlighted = null;
							if (annotation.VC == AnnotationBase.c.H || annotation.XC == handleIndex)
							{
								if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
								{
									highlighted = m_rd.MakeHighlightedTriangleDrawData(handle, DefaultColors.K, 50);
								}
								else if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
								{
									highlighted = m_rd.MakeHighlightedTriangleDrawData(handle, UR, 50);
									IS++;
								}
							}
							if (highlighted != null)
							{
								m_rd.DrawWithDrawData(highlighted);
							}
							else
							{
								m_rd.DrawWithDrawData(handle);
							}
							handleIndex++;
						}
					}
					

					if (handle3 != null)
					{
						Arction.RenderingEngine.DrawData highlighted = null;
						// The third handle uses the same pattern, keyed on c.F and f.F.
						if (annotation.VC == AnnotationBase.c.F || annotation.ZC == AnnotationBase.f.F)
						{
							if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
							{
								highlighted = m_rd.MakeHighlightedTriangleDrawData(handle3, DefaultColors.K, 50);
							}
							else if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
							{
								highlighted = m_rd.MakeHighlightedTriangleDrawData(handle3, UR, 50);
								IS++;
							}
						}
						if (highlighted != null)
						{
							m_rd.DrawWithDrawData(highlighted);
						}
						else
						{
							m_rd.DrawWithDrawData(handle3);
						}
					}

					m_rd.EnableAntiAlias(false);
					
				}

			}//end foreach

			// All grouped text is drawn in one call after every annotation's shapes, and GB is
			// then called on the list.
			m_rd.DrawRotatedStringBatch(textItems, false);
			textItems.GB();
		}
		

		/// <summary>
		/// Create axes for view3D.
		/// </summary>
		private void CreateAxes3D(out List<BatchTextDrawItem> textItems)
		{
			// Lights are turned off and the view and projection matrices come from MR's camera.
			// Culling is disabled while the axes are processed and set to Counterclockwise at the
			// end, not to whatever value it had before.
			m_rd.DisableLights();
			m_rd.SetTransform(TransformState.View, MR.m_camera.CVB);
			m_rd.SetTransform(TransformState.Projection, MR.m_camera.FVB);
			m_rd.SetRenderState(RenderState.CullMode, Cull.None);
			m_rd.SetMaterial(MR.YXB);

			// First items go straight into allItems. Middle and last items are held back and
			// appended after all six axes. With primary X and primary Y visible, the order is X
			// first, Y first, X middle, Y middle, X last, Y last.
			List<BatchTextDrawItem> allItems = new List<BatchTextDrawItem>();
			List<BatchTextDrawItem> firstItems = new List<BatchTextDrawItem>();
			List<BatchTextDrawItem> middleItems = new List<BatchTextDrawItem>();
			List<BatchTextDrawItem> lastItems = new List<BatchTextDrawItem>();
			BatchTextDrawItem middleItem = null;
			List<BatchTextDrawItem> middleList = null;
			BatchTextDrawItem lastItem = null;
			List<BatchTextDrawItem> lastList = null;

			//Create primary X Axis
			if (m_view3D.m_XAxisPrimary3D.m_bVisible == true)
			{
				// ZAD assigns all five out values on each call, so nothing carries over from the
				// previous axis. Each null check skips a part that the axis did not produce.
				// Within each axis, middleList goes before middleItem, and lastList before
				// lastItem.
				this.ZAD(m_view3D.m_XAxisPrimary3D, out firstItems, out middleItem, out middleList, out lastItem, out lastList);
				if (firstItems != null)
				{
					allItems.AddRange(firstItems);
				}
				if (middleList != null)
				{
					middleItems.AddRange(middleList);
				}
				if (middleItem != null)
				{
					middleItems.Add(middleItem);
				}
				if (lastList != null)
				{
					lastItems.AddRange(lastList);
				}
				if (lastItem != null)
				{
					lastItems.Add(lastItem);
				}
			}

			//Create secondary X axis
			if (m_view3D.m_XAxisSecondary3D.m_bVisible == true)
			{
				// The secondary X axis feeds the same three groups, so its first items follow the
				// primary X first items.
				this.ZAD(m_view3D.m_XAxisSecondary3D, out firstItems, out middleItem, out middleList, out lastItem, out lastList);
				if (firstItems != null)
				{
					allItems.AddRange(firstItems);
				}
				if (middleList != null)
				{
					middleItems.AddRange(middleList);
				}
				if (middleItem != null)
				{
					middleItems.Add(middleItem);
				}
				if (lastList != null)
				{
					lastItems.AddRange(lastList);
				}
				if (lastItem != null)
				{
					lastItems.Add(lastItem);
				}
			}

			//Create primary Y axis
			if (m_view3D.m_YAxisPrimary3D.m_bVisible == true)
			{
				// The Y axes repeat the same collection, placed after both X axes within each
				// group.
				this.ZAD(m_view3D.m_YAxisPrimary3D, out firstItems, out middleItem, out middleList, out lastItem, out lastList);
				if (firstItems != null)
				{
					allItems.AddRange(firstItems);
				}
				if (middleList != null)
				{
					middleItems.AddRange(middleList);
				}
				if (middleItem != null)
				{
					middleItems.Add(middleItem);
				}
				if (lastList != null)
				{
					lastItems.AddRange(lastList);
				}
				if (lastItem != null)
				{
					lastItems.Add(lastItem);
				}
			}

			//Create secondary Y axis
			if (m_view3D.m_YAxisSecondary3D.m_bVisible == true)
			{
				this.ZAD(m_view3D.m_YAxisSecondary3D, out firstItems, out middleItem, out middleList, out lastItem, out lastList);
				if (firstItems != null)
				{
					allItems.AddRange(firstItems);
				}
				if (middleList != null)
				{
					middleItems.AddRange(middleList);
				}
				if (middleItem != null)
				{
					middleItems.Add(middleItem);
				}
				if (lastList != null)
				{
					lastItems.AddRange(lastList);
				}
				if (lastItem != null)
				{
					lastItems.Add(lastItem);
				}
			}

			//Create primary Z axis
			if (m_view3D.m_ZAxisPrimary3D.m_bVisible == true)
			{
				// The Z axes come last within each group.
				this.ZAD(m_view3D.m_ZAxisPrimary3D, out firstItems, out middleItem, out middleList, out lastItem, out lastList);
				if (firstItems != null)
				{
					allItems.AddRange(firstItems);
				}
				if (middleList != null)
				{
					middleItems.AddRange(middleList);
				}
				if (middleItem != null)
				{
					middleItems.Add(middleItem);
				}
				if (lastList != null)
				{
					lastItems.AddRange(lastList);
				}
				if (lastItem != null)
				{
					lastItems.Add(lastItem);
				}
			}

			//Create secondary Z axis
			if (m_view3D.m_ZAxisSecondary3D.m_bVisible == true)
			{
				this.ZAD(m_view3D.m_ZAxisSecondary3D, out firstItems, out middleItem, out middleList, out lastItem, out lastList);
				if (firstItems != null)
				{
					allItems.AddRange(firstItems);
				}
				if (middleList != null)
				{
					middleItems.AddRange(middleList);
				}
				if (middleItem != null)
				{
					middleItems.Add(middleItem);
				}
				if (lastList != null)
				{
					lastItems.AddRange(lastList);
				}
				if (lastItem != null)
				{
					lastItems.Add(lastItem);
				}
			}

			// Appending the held-back groups here puts all middle items after every first item,
			// and all last items at the very end.
			allItems.AddRange(middleItems);
			allItems.AddRange(lastItems);

			// The caller receives a single list in that order.
			textItems = allItems;

			m_rd.SetRenderState(RenderState.CullMode, Cull.Counterclockwise);
		}
		
		#endregion
	}
}
