/*
 * Draws the 3D annotations of the active 3D view and gathers the text items for the 3D axes. BDD
 * picks the annotation list from m_view3D or m_viewPie3D, depending on which one MR refers to. For
 * each visible annotation it draws, in order, an optional target crosshair, the shadow, arrow,
 * body fill, mouse-over highlight, border, text and drag handles, all through the renderer m_rd.
 * Text from annotations with layer grouping is collected and drawn in one batch at the end. CDD
 * sets up 3D render state, asks GDD for the text items of each visible m_view3D axis, and returns
 * them in a fixed order before restoring back-face culling.
 */
using System;
using System.Collections.Generic;
using Arction.Wpf.SemibindableCharting.Series_XY;
using Arction.Wpf.SemibindableCharting.Annotations;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Drawing;
using System.Windows.Interop;
using Arction.Wpf.SemibindableCharting.Collections;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Diagnostics.Contracts;
using Arction.Wpf.SemibindableCharting.Views.View3D;
using Arction.Wpf.SemibindableCharting.Axes;
using System.Windows.Media.Animation;
using System.Windows.Media.Media3D;
using Arction.Licensing;
using Arction.Wpf.SemibindableCharting.Annotations.Primitives3D;
using Arction.Wpf.SemibindableCharting.Threading;
using System.Runtime.CompilerServices;
using Arction.DirectX.SharpDX;
using Arction.Wpf.SemibindableCharting.Color;
using Arction.Wpf.SemibindableCharting.Export;
using Arction.Wpf.SemibindableCharting.Other;
using Arction.Wpf.SemibindableCharting.Providers;
using Arction.Wpf.SemibindableCharting.Tools;
using Arction.Wpf.SemibindableCharting.Views.View2D;
using Arction.Wpf.SemibindableCharting.Views.View2D.XYMapSeriesEditor;
using Arction.Wpf.SemibindableCharting.Views.View2D.XYSeriesEditor;
using Arction.Wpf.SemibindableCharting.Views.View2D.XYZSeriesEditor;
using Arction.Wpf.SemibindableCharting.Views.ViewPie;
using Arction.Wpf.SemibindableCharting.Views.ViewPie3D;

namespace Arction.Wpf.SemibindableCharting
{
    public sealed partial class LightningChartUltimate : System.Windows.Controls.ContentControl, IWeakEventListener, IChartNode, IDisposable
    {
        /// <summary>
        /// Renders every visible annotation of the current 3D view (plain 3D or pie 3D) into
        /// viewPort. If MR refers to neither view, it reports a DrawingOfImageFailed warning
        /// through IIC and draws nothing. The renderer's stencil, anti-aliasing and viewport are
        /// changed for each drawing part and put back afterwards, so later chart drawing can rely
        /// on them being reset.
        /// </summary>
        private void BDD(RectangleF viewPort)
        {
            // Gets only the annotations whose m_bVisible is true; the loop below draws from this
            // list and never goes back to the view's full list.
            List<Annotation3DBase> visibleAnnotations = new List<Annotation3DBase>();
            if (MR == m_view3D)
            {
                // A null list gives a count of -1, so the loop does not run and no annotation is
                // drawn.
                var count = (m_view3D.m_listAnnotations != null ? m_view3D.m_listAnnotations.Count : -1);

                for (var i = 0; i < count; i++)
                {
                    // Annotations with a null F or H get XDC called with the owning view before
                    // the visibility test, so even hidden annotations are prepared here.
                    if(m_view3D.m_listAnnotations[i].F == null || m_view3D.m_listAnnotations[i].H == null)
                    {
                        m_view3D.m_listAnnotations[i].XDC(m_view3D);
                    }
                    if (m_view3D.m_listAnnotations[i].m_bVisible == true)
                        visibleAnnotations.Add(((Annotation3DBase)m_view3D.m_listAnnotations[i]));
                }
                
            }
            else if (MR == m_viewPie3D)
            {
                // Same as the plain 3D branch, but it reads m_viewPie3D's own annotation list and
                // passes that view to XDC.
                var count = (m_viewPie3D.m_listAnnotations != null ? m_viewPie3D.m_listAnnotations.Count : -1);

                for (var i = 0; i < count; i++)
                {
                    if (m_viewPie3D.m_listAnnotations[i].F == null || m_viewPie3D.m_listAnnotations[i].H == null)
                    {
                        m_viewPie3D.m_listAnnotations[i].XDC(m_viewPie3D);
                    }
                    if (m_viewPie3D.m_listAnnotations[i].m_bVisible == true)
                        visibleAnnotations.Add(((Annotation3DBase)m_viewPie3D.m_listAnnotations[i]));
                }
                
            }
            else
            {
                IIC(MessageSeverity.Warning, MessageType.DrawingOfImageFailed, viewPort, @"View is not 3D!", null, false, null);
                return;
            }

            // At this point MR is one of the two views, because the else branch above has already
            // returned; any value other than m_view3D therefore means the pie view.
            View3DBase selectedView;
            if (MR != m_view3D)
                selectedView = m_viewPie3D;
            else
                selectedView = m_view3D;

            View3DBase view = selectedView;
            // Collects text items from layer-grouped annotations so they can be drawn in one
            // batched call after every annotation body has been drawn.
            List<Arction.RenderingDefinitions.BatchTextDrawItem> textItems = new List<RenderingDefinitions.BatchTextDrawItem>();

            foreach (Annotation3DBase annotation in visibleAnnotations)
            {
                // Checked a second time in case F or H is still null after the preparation pass
                // above.
                if (annotation.F == null || annotation.H == null)
                {
                    annotation.XDC(view);
                }

                // Clearing XE while the annotation is selected or has its crosshair forced on
                // makes the crosshair branch below rebuild it through XEC on this pass.
                if ((annotation.I == MouseItemBase.ObjectMouseState.Selected || annotation.m_eTargetCrosshair == TargetCrossHair.On))
                {
                    annotation.XE = null;
                }

                if ((annotation.UC[0]))
                    annotation.IGC();

                // Clears any clip rectangle left from earlier drawing, so every annotation starts
                // unclipped.
                m_rd.SetClipRect(RectangleF.Empty);

                // A crosshair is built only for annotations that target axis values;
                // screen-coordinate targets skip this whole block.
                if (annotation.m_eTargetCrosshair != TargetCrossHair.Off && annotation.m_targetCoordSystem == AnnotationTargetCoordinates.AxisValues)
                {
                    if (annotation.XE == null)
                    {
                        annotation.XEC();
                    }
                    // Because && binds tighter than ||, the setting On always draws. Auto draws
                    // only while the annotation is hovered with L set, or is being dragged,
                    // selected or released. Off never reaches this point.
                    if (annotation.m_eTargetCrosshair == TargetCrossHair.On ||
                        annotation.m_eTargetCrosshair == TargetCrossHair.Auto &&
                        ((annotation.L && annotation.I == MouseItemBase.ObjectMouseState.IdleMouseOver)
                        || (annotation.I == MouseItemBase.ObjectMouseState.Drag
                        || annotation.I == MouseItemBase.ObjectMouseState.Selected
                        || annotation.I == MouseItemBase.ObjectMouseState.Release)))
                    {
                        // Switches to 3D drawing inside the view's own rectangle with depth
                        // testing and an identity world transform, draws the crosshair data, then
                        // puts back the caller's viewport.
                        RectangleF viewRect = view.SUB;
                        view.NGE();
                        m_rd.PrepareFor3D(false);
                        m_rd.SetViewAndProjectionMatrix(view.m_camera.QVB);
                        m_rd.SetTransform(RenderingDefinitions.TransformState.World, SharpDX.Mathematics.Matrix.Identity);
                        m_rd.SetRenderState(RenderingDefinitions.RenderState.DepthBufferEnabled, true);
                        m_rd.SetViewPort(viewRect);
                        m_rd.DrawWithDrawData(annotation.XE);
                        m_rd.SetViewPort(viewPort);

                        // NGE and the view/projection matrix are applied again, and
                        // InitializeXYDraw is called, so the shadow, body and text below are drawn
                        // in the 2D setup rather than with the crosshair's 3D state.
                        view.NGE();
                        m_rd.SetViewAndProjectionMatrix(view.m_camera.QVB);
                        m_rd.InitializeXYDraw();
                    }
                }

                // Becomes true once the arrow has been drawn; the body fill uses it to decide how
                // anti-aliasing is set.
                Boolean bTransparentObject = false;

                object shadowData = null;
                object arrowData = null;
                object arrowPartData1 = null;
                object arrowPartData2 = null;
                object bodyData = null;
                object borderData = null;
                object cornerData = null;
                
                object handleData1 = null;

                object handleData2 = null;
                object[] handleDataArray = null;
          
                object handleData3 = null;
                
                // Reads the layout and draw data of the annotation once. Any part whose data is
                // null is skipped below.
                PointFloat center = annotation.VD;
                SizeFloat size = annotation.XD;
                var textPoint1 = annotation.KD;
                var textPoint2 = annotation.MD;
                shadowData = annotation.DC;
                arrowData = annotation.RB;
                arrowPartData1 = annotation.TB;
                arrowPartData2 = annotation.VB;
                bodyData = annotation.BC;
                borderData = annotation.XB;
                cornerData = annotation.ZB;
                
                
                handleData1 = annotation.LC;
                handleData2 = annotation.HC;
                handleDataArray = annotation.FC;
                handleData3 = annotation.JC;

                // The shadow is a solid fill of the body rectangle moved by the shadow offset,
                // limited by a stencil built from shadowData. For example, center (100,50), size
                // 40x20 and offset (3,3) give a rectangle at x=100-20+3=83 and y=50-10+3=43, still
                // 40x20.
                if (annotation.m_shadow.m_bVisible == true && shadowData != null)
                {
                    m_rd.EnableAntiAlias(true);
                    m_rd.ClearStencil(SU, 0);
                    m_rd.DrawDataAsStencil(shadowData);

                    var rect = new RectangleF(center.X - size.Width / 2 + annotation.m_shadow.m_offset.m_iX, center.Y - size.Height / 2 + annotation.m_shadow.m_offset.m_iY, size.Width, size.Height);
                    // A temporary solid fill in the shadow colour. It is disposed after the draw,
                    // once the stencil has been turned off.
                    Fill shadowFill = new Fill(null) { m_color = annotation.m_shadow.m_color };
                    shadowFill.m_enumGradientFillType = GradientFill.Solid;

                    IHD(rect,
                        annotation.ZD,
                        shadowFill,
                        false,
                        RectangleF.Empty, annotation.m_dAngle, BorderType.None, 0f, System.Drawing.Color.Transparent, System.Drawing.Color.Transparent, true);
                           
                    m_rd.DisableStencil();
                    m_rd.EnableAntiAlias(false);

                    shadowFill.Dispose();
                }


                // The arrow is drawn before the body, so the body fill that follows is painted
                // over it.
                if (arrowData != null)
                {
                    Boolean bAntialias = (annotation.m_lineStyleArrow.m_enumAntiAliasing != LineAntialias.None);
                    if (bAntialias == true)
                        m_rd.EnableAntiAlias(true);

                    // When a body exists, the stencil is filled from FZ and bodyData is then
                    // passed to ClearDataFromStencil before the arrow parts are drawn. FZ is
                    // created through VAD(KS, JS) the first time it is needed.
                    if (bodyData != null)
                    {
                        m_rd.ClearStencil(SU, 0);
                        if(FZ == null)
                        {
                            VAD(KS, JS);
                        }
                        m_rd.DrawDataAsStencil(FZ);
                        m_rd.ClearDataFromStencil(bodyData);
                    }

                    m_rd.DrawWithDrawData(arrowData);
                    bTransparentObject = true;
                    if (arrowPartData1 != null)
                        m_rd.DrawWithDrawData(arrowPartData1);

                    if (arrowPartData2 != null)
                        m_rd.DrawWithDrawData(arrowPartData2);

                    // The stencil was only turned on when bodyData was present, so it is only
                    // turned off in that same case.
                    if (bodyData != null)
                        m_rd.DisableStencil();
                    if (bAntialias == true)
                        m_rd.EnableAntiAlias(false);
                }

                if (bodyData != null)
                {
                    // With no arrow drawn, anti-aliasing is turned on only while the stencil is
                    // built and is off again for the fill. After an arrow, it is turned on only
                    // for a smoothing filter other than None, and in that case it stays on through
                    // the fill.
                    if (bTransparentObject == false || annotation.m_fill.m_bitmapSmoothingFilter != BitmapSmoothingFilter.None) 
                        m_rd.EnableAntiAlias(true);

                    // The body fill is limited to the body shape from bodyData. Rounded styles
                    // also add cornerData to the stencil so the rounded corners are covered.
                    m_rd.ClearStencil(SU, 0);
                    m_rd.DrawDataAsStencil(bodyData);

                    if (cornerData != null)
                    {
                        if (annotation.m_style == AnnotationStyle.RoundedCallout || annotation.m_style == AnnotationStyle.RoundedRectangle || annotation.m_style == AnnotationStyle.RoundedRectangleArrow)
                        {
                            m_rd.DrawDataAsStencil(cornerData);

                        }
                    }

                    if (bTransparentObject == false || annotation.m_fill.m_bitmapSmoothingFilter == BitmapSmoothingFilter.None)
                        m_rd.EnableAntiAlias(false);
                    // The body rectangle is centered on VD. For example, center (100,50) and size
                    // 40x20 give a rectangle with its top-left corner at (80,40).
                    var rect = new RectangleF(center.X - size.Width / 2, center.Y - size.Height / 2, size.Width, size.Height);


                    IHD(rect,
                       annotation.ZD,
                       annotation.m_fill,
                       false,
                        RectangleF.Empty, annotation.m_dAngle, BorderType.None, 0f, System.Drawing.Color.Transparent, System.Drawing.Color.Transparent, true);
        

                    // The highlight is only drawn while the mouse state is not Idle and L is
                    // false; when L is true, the handles below show the highlight instead.
                    if (annotation.I != MouseItemBase.ObjectMouseState.Idle && annotation.L == false)
                    {

                        
                        if (annotation.m_mouseHighlight == MouseOverHighlight.Blink || annotation.m_mouseHighlight == MouseOverHighlight.Simple)
                        {
                            // Simple uses DefaultColors.K, while Blink uses UR and increments IS
                            // each time it draws.
                            var fillColor = DefaultColors.K;
                            if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
                            {
                                fillColor = UR;
                                IS++;

                            }
                            else if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
                            {
                                fillColor = DefaultColors.K;
                            }
                            // Alpha 100 out of 255 makes the highlight a partly see-through wash
                            // over the body fill, using the same stencil.
                            Fill highlightFill = new Fill(null) { m_color = System.Drawing.Color.FromArgb(100, fillColor) };
                            highlightFill.m_enumStyle = RectFillStyle.ColorOnly;
                            highlightFill.m_enumGradientFillType = GradientFill.Solid;
                            IHD(rect,
                                annotation.ZD,
                                highlightFill,
                                false,
                                RectangleF.Empty, annotation.m_dAngle, BorderType.None, 0f, System.Drawing.Color.Transparent, System.Drawing.Color.Transparent, true);
                            highlightFill.KEC();
                        }

                    }

                    // Ends the body stencil that was started at the ClearStencil call above, after
                    // the fill and any highlight.
                    m_rd.DisableStencil();
                }
              
                           

                if (borderData != null)
                {
                    // Anti-aliasing for the border follows the border line style's own setting and
                    // is turned off again afterwards.
                    Boolean bAntialias = (annotation.m_lineStyleBorder.m_enumAntiAliasing != LineAntialias.None);
                    if (bAntialias == true)
                        m_rd.EnableAntiAlias(true);

                    SZC(0, annotation, borderData);

                    if (bAntialias == true)
                        m_rd.EnableAntiAlias(false);
                }

                if (annotation.m_textStyle.m_bVisible == true)
                {
                    // GE is cleared before RJD runs, so the items for this frame do not pile up on
                    // top of the previous frame's items.
                    annotation.GE.Clear();
                    RJD(annotation, textPoint1, textPoint2);

                    // Only layer-grouped annotations add their GE items to the shared batch. Other
                    // annotations' text is left to RJD.
                    if (annotation.m_bLayerGrouping == true)
                        textItems.AddRange(annotation.GE);
                }


             
                // Handles are drawn only while L is set. Each handle is drawn either as plain data
                // or, if it matches the hovered or active handle, as a highlighted copy with alpha
                // 50.
                if (annotation.L)
                {
                    m_rd.EnableAntiAlias(true);

                    if (handleData1 != null)
                    {
                        object highlightedData = null;
                        // The first handle is highlighted when VC equals f.J or ZC equals j.J. A
                        // highlight setting other than Simple or Blink leaves highlightedData
                        // null, so the plain data is drawn.
                        if (annotation.VC == AnnotationBase.f.J || annotation.ZC == AnnotationBase.j.J)
                        {
                            if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
                            {
                                highlightedData = m_rd.MakeHighlightedTriangleDrawData(handleData1, DefaultColors.K, 50);
                            }
                            else if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
                            {
                                highlightedData = m_rd.MakeHighlightedTriangleDrawData(handleData1, UR, 50);
                                IS++;
                            }

                        }


                        if (highlightedData != null)
                        {
                            m_rd.DrawWithDrawData(highlightedData);
                        }
                        else
                        {
                            m_rd.DrawWithDrawData(handleData1);
                        }

                    }
                    if (handleData2 != null)
                    {
                        object highlightedData = null;
                        // Same rule as for the first handle, but it matches VC to f.I or ZC to
                        // j.I.
                        if (annotation.VC == AnnotationBase.f.I || annotation.ZC == AnnotationBase.j.I)
                        {
                            if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
                            {
                                highlightedData = m_rd.MakeHighlightedTriangleDrawData(handleData2, DefaultColors.K, 50);
                            }
                            else if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
                            {
                                highlightedData = m_rd.MakeHighlightedTriangleDrawData(handleData2, UR, 50);
                                IS++;
                            }

                        }


                        if (highlightedData != null)
                        {
                            m_rd.DrawWithDrawData(highlightedData);
                        }
                        else
                        {
                            m_rd.DrawWithDrawData(handleData2);
                        }
                    }

                    if (handleDataArray != null)
                    {
                        // counter is the index in handleDataArray. A handle is highlighted when XC
                        // equals its index, or when VC is f.H, which highlights every handle in
                        // the array.
                        var counter = 0;
                        foreach (var handle in handleDataArray)
                        {
                            object highlightedData = null;
                            if (annotation.VC == AnnotationBase.f.H || annotation.XC == counter)
                            {
                                if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
                                {
                                    highlightedData = m_rd.MakeHighlightedTriangleDrawData(handle, DefaultColors.K, 50);
                                }
                                else if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
                                {
                                    highlightedData = m_rd.MakeHighlightedTriangleDrawData(handle, UR, 50);
                                    IS++;
                                }

                            }

                            if (highlightedData != null)
                            {
                                m_rd.DrawWithDrawData(highlightedData);
                            }
                            else
                            {
                                m_rd.DrawWithDrawData(handle);
                            }

                            counter++;
                        }
                    }

                    if (handleData3 != null)
                    {
                        object highlightedData = null;
                        // Same rule as for the first handle, but it matches VC to f.F or ZC to
                        // j.F.
                        if (annotation.VC == AnnotationBase.f.F || annotation.ZC == AnnotationBase.j.F)
                        {
                            if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
                            {
                                highlightedData = m_rd.MakeHighlightedTriangleDrawData(handleData3, DefaultColors.K, 50);
                            }
                            else if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
                            {
                                highlightedData = m_rd.MakeHighlightedTriangleDrawData(handleData3, UR, 50);
                                IS++;
                            }

                        }


                        if (highlightedData != null)
                        {
                            m_rd.DrawWithDrawData(highlightedData);
                        }
                        else
                        {
                            m_rd.DrawWithDrawData(handleData3);
                        }
                    }
                    m_rd.EnableAntiAlias(false);
                }
            }


            // Draws all grouped annotation text in one call after every annotation has been drawn,
            // so no annotation body covers that text. ExtensionsClass.GB then receives the list.
            m_rd.DrawRotatedStringBatch(textItems, false);
            ExtensionsClass.GB(textItems);
        }

        /// <summary>
        /// Builds the text draw items for the visible axes of m_view3D and returns them in items.
        /// It disables lights, uses the view and projection from MR's camera, and turns culling off
        /// while GDD runs.
        /// </summary>
        private void CDD(out List<Arction.RenderingDefinitions.BatchTextDrawItem> items)
        {
            m_rd.DisableLights();
            m_rd.SetTransform(RenderingDefinitions.TransformState.View, (MR.m_camera.GVB));
            m_rd.SetTransform(RenderingDefinitions.TransformState.Projection, (MR.m_camera.JVB));

            // Culling is turned off for the duration of this method and set back to
            // CounterClockWise at the end.
            m_rd.SetRenderState<RenderingDefinitions.Cull>(RenderingDefinitions.RenderState.CullMode, Arction.RenderingDefinitions.Cull.None);

            m_rd.SetMaterial(MR.CYB);

            // result ends up holding all per-axis items first, then every first-group item, then
            // every second-group item. This keeps items of the same kind together across all axes.
            List<Arction.RenderingDefinitions.BatchTextDrawItem> result = new List<RenderingDefinitions.BatchTextDrawItem>();
            List<Arction.RenderingDefinitions.BatchTextDrawItem> axisItems = new List<RenderingDefinitions.BatchTextDrawItem>();
            List<Arction.RenderingDefinitions.BatchTextDrawItem> firstGroupItems = new List<RenderingDefinitions.BatchTextDrawItem>();
            List<Arction.RenderingDefinitions.BatchTextDrawItem> secondGroupItems = new List<RenderingDefinitions.BatchTextDrawItem>();

            // These out variables are reused for each axis. GDD must assign them every time, so no
            // values carry over from one axis to the next.
            RenderingDefinitions.BatchTextDrawItem firstItem = null;
            List<Arction.RenderingDefinitions.BatchTextDrawItem> firstItems = null;

            RenderingDefinitions.BatchTextDrawItem secondItem = null;
            List<Arction.RenderingDefinitions.BatchTextDrawItem> secondItems = null;

            // The axes are visited in the order X primary, X secondary, Y primary, Y secondary, Z
            // primary, Z secondary, and each one is skipped when its m_bVisible is false.
            if (m_view3D.m_XAxisPrimary3D.m_bVisible == true)
            {

                GDD(m_view3D.m_XAxisPrimary3D, out axisItems, out firstItem, out firstItems, out secondItem, out secondItems);

                if (axisItems != null)
                {
                    result.AddRange(axisItems);
                }
                if (firstItems != null)
                {
                    // For each axis, its firstItems list is added before its single firstItem. For
                    // example, with X and Y primary visible the first group reads X list, X item,
                    // Y list, Y item.
                    firstGroupItems.AddRange(firstItems);
                }
                if (firstItem != null)
                {
                    firstGroupItems.Add(firstItem);
                }


                if (secondItems != null)
                {
                    secondGroupItems.AddRange(secondItems);
                }
                if (secondItem != null)
                {
                    secondGroupItems.Add(secondItem);
                }

            }
            if (m_view3D.m_XAxisSecondary3D.m_bVisible == true)
            {
                GDD(m_view3D.m_XAxisSecondary3D, out axisItems, out firstItem, out firstItems, out secondItem, out secondItems);

                if (axisItems != null)
                {
                    result.AddRange(axisItems);
                }
                if (firstItems != null)
                {
                    firstGroupItems.AddRange(firstItems);
                }
                if (firstItem != null)
                {
                    firstGroupItems.Add(firstItem);
                }


                if (secondItems != null)
                {
                    secondGroupItems.AddRange(secondItems);
                }
                if (secondItem != null)
                {
                    secondGroupItems.Add(secondItem);
                }
            }
            if (m_view3D.m_YAxisPrimary3D.m_bVisible == true)
            {
                GDD(m_view3D.m_YAxisPrimary3D, out axisItems, out firstItem, out firstItems, out secondItem, out secondItems);

                if (axisItems != null)
                {
                    result.AddRange(axisItems);
                }
                if (firstItems != null)
                {
                    firstGroupItems.AddRange(firstItems);
                }
                if (firstItem != null)
                {
                    firstGroupItems.Add(firstItem);
                }


                if (secondItems != null)
                {
                    secondGroupItems.AddRange(secondItems);
                }
                if (secondItem != null)
                {
                    secondGroupItems.Add(secondItem);
                }
            }
            if (m_view3D.m_YAxisSecondary3D.m_bVisible == true)
            {
                GDD(m_view3D.m_YAxisSecondary3D, out axisItems, out firstItem, out firstItems, out secondItem, out secondItems);

                if (axisItems != null)
                {
                    result.AddRange(axisItems);
                }
                if (firstItems != null)
                {
                    firstGroupItems.AddRange(firstItems);
                }
                if (firstItem != null)
                {
                    firstGroupItems.Add(firstItem);
                }


                if (secondItems != null)
                {
                    secondGroupItems.AddRange(secondItems);
                }
                if (secondItem != null)
                {
                    secondGroupItems.Add(secondItem);
                }
            }

            if (m_view3D.m_ZAxisPrimary3D.m_bVisible == true)
            {
                GDD(m_view3D.m_ZAxisPrimary3D, out axisItems, out firstItem, out firstItems, out secondItem, out secondItems);

                if (axisItems != null)
                {
                    result.AddRange(axisItems);
                }
                if (firstItems != null)
                {
                    firstGroupItems.AddRange(firstItems);
                }
                if (firstItem != null)
                {
                    firstGroupItems.Add(firstItem);
                }


                if (secondItems != null)
                {
                    secondGroupItems.AddRange(secondItems);
                }
                if (secondItem != null)
                {
                    secondGroupItems.Add(secondItem);
                }
            }
            if (m_view3D.m_ZAxisSecondary3D.m_bVisible == true)
            {
                GDD(m_view3D.m_ZAxisSecondary3D, out axisItems, out firstItem, out firstItems, out secondItem, out secondItems);

                if (axisItems != null)
                {
                    result.AddRange(axisItems);
                }
                if (firstItems != null)
                {
                    firstGroupItems.AddRange(firstItems);
                }
                if (firstItem != null)
                {
                    firstGroupItems.Add(firstItem);
                }


                if (secondItems != null)
                {
                    secondGroupItems.AddRange(secondItems);
                }
                if (secondItem != null)
                {
                    secondGroupItems.Add(secondItem);
                }
            }

            // The two group lists are appended only after all six axes have added their axis
            // items. For example, one visible axis gives its axis items, then its first group,
            // then its second group.
            if (firstGroupItems != null)
                result.AddRange(firstGroupItems);

            if (secondGroupItems != null)
                result.AddRange(secondGroupItems);


            items = result;
            // Puts back counter-clockwise culling after text gathering; callers get this cull mode
            // no matter what it was before CDD ran.
            m_rd.SetRenderState<RenderingDefinitions.Cull>(RenderingDefinitions.RenderState.CullMode, Arction.RenderingDefinitions.Cull.CounterClockWise);
        }
    }
}
