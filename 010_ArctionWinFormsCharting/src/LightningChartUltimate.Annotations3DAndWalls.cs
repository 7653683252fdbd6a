/*
 * Renders the 3D parts of the chart control that sit around or on top of the series: walls, 3D
 * annotations, a debug box at the camera target, and axis text collected for batch drawing. Each
 * routine drives the shared renderer m_rd through a fixed order of lighting, transform,
 * render-state, stencil and anti-alias calls, and most switch off the lights or stencil they
 * enabled before returning. RenderWalls splits walls by one distance threshold, so a call with
 * frontWalls false and a call with true together draw every wall once. Annotation text and axis
 * text are gathered as BatchTextDrawItem lists so many strings can go through a single batch draw.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.WinForms.Charting.Annotations;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Views.View3D;
using Arction.WinForms.Charting.Views.ViewPie3D;
using SharpDX;
using Color = System.Drawing.Color;
using RectangleF = System.Drawing.RectangleF;

namespace Arction.WinForms.Charting
{
    #pragma warning disable
    public sealed partial class LightningChartUltimate : UserControl, IChartNode, IDisposable
    {

        /// <summary>
        /// Returns clipping box coordinates.
        /// This function is used for debug purposes.
        /// </summary>
        /// <returns>Clipping box coordinates.</returns>
        internal SharpDX.Vector3[] GetClippedBoxCoordinates()
        {
            // Builds the eight corners of an axis-aligned box centred on the origin whose size is
            // RB.m_dimensions, so each coordinate is plus or minus half the matching dimension.
            // For dimensions (10, 4, 6) every corner has the form (±5, ±2, ±3).
            SharpDX.Vector3[] aVertex = new SharpDX.Vector3[8];

            // Indices 0 to 3 form the face at -Z/2, taken in X/Y order (-x,+y), (+x,+y), (+x,-y),
            // (-x,-y); with dimensions (10, 4, 6) index 0 is (-5, 2, -3).
            aVertex[0] = new SharpDX.Vector3(
                 -RB.m_dimensions.m_fX / 2.0f, 
                 RB.m_dimensions.m_fY / 2.0f, 
                 -RB.m_dimensions.m_fZ / 2.0f);
            aVertex[1] = new SharpDX.Vector3(
                 RB.m_dimensions.m_fX / 2.0f, 
                 RB.m_dimensions.m_fY / 2.0f, 
                 -RB.m_dimensions.m_fZ / 2.0f);
            aVertex[2] = new SharpDX.Vector3(
                RB.m_dimensions.m_fX / 2.0f, 
                -RB.m_dimensions.m_fY / 2.0f, 
                -RB.m_dimensions.m_fZ / 2.0f);
            aVertex[3] = new SharpDX.Vector3(
                -RB.m_dimensions.m_fX / 2.0f, 
                -RB.m_dimensions.m_fY / 2.0f, 
                -RB.m_dimensions.m_fZ / 2.0f);

            // Indices 4 to 7 repeat the same X/Y order on the +Z/2 face, so vertex i and vertex
            // i+4 differ only in Z; with dimensions (10, 4, 6) index 6 is (5, -2, 3).
            aVertex[4] = new SharpDX.Vector3(
                -RB.m_dimensions.m_fX / 2.0f, 
                RB.m_dimensions.m_fY / 2.0f, 
                RB.m_dimensions.m_fZ / 2.0f);
            aVertex[5] = new SharpDX.Vector3(
                RB.m_dimensions.m_fX / 2.0f, 
                RB.m_dimensions.m_fY / 2.0f, 
                RB.m_dimensions.m_fZ / 2.0f);
            aVertex[6] = new SharpDX.Vector3(
                RB.m_dimensions.m_fX / 2.0f, 
                -RB.m_dimensions.m_fY / 2.0f, 
                RB.m_dimensions.m_fZ / 2.0f);
            aVertex[7] = new SharpDX.Vector3(
                -RB.m_dimensions.m_fX / 2.0f, 
                -RB.m_dimensions.m_fY / 2.0f, 
                RB.m_dimensions.m_fZ / 2.0f);

            return aVertex;
        }

        /// <summary>
        /// Draws some geometry needed by debugging purposes.
        /// </summary>
        [Conditional("DRAW_DEBUG_OBJECTS")]
        void DrawDebugObjects()
        {
        }

        /// <summary>
        /// Draws a small red box at the camera target with the lights from JRC, under the view and
        /// projection matrices of RB's camera.
        /// </summary>
        void DrawCamLookPoint()
        {
            // The box draw data is built only while RB.EBB is null and is then cached. Later calls
            // draw the cached box without rebuilding it, so it stays at the target position read
            // on that first call.
            if (this.RB.EBB == null)
            {
                // The box measures 2 in each axis. The target components are copied one by one
                // into a SharpDX vector for MakeBoxDrawData3D.
                this.RB.EBB = m_rd.MakeBoxDrawData3D(2, 2, 2, new SharpDX.Vector3(RB.m_camera.m_target.m_fX, RB.m_camera.m_target.m_fY, RB.m_camera.m_target.m_fZ), Color.Red);
            }

            var listLights = JRC(this.RB);

            // Lighting, then view and projection transforms, are set before the draw call so the
            // box is shaded and placed by the camera.
            this.m_rd.SetLighting(listLights, this.RB.m_camera.VW);
            this.m_rd.SetTransform(TransformState.View, this.RB.m_camera.TW);
            this.m_rd.SetTransform(TransformState.Projection, this.RB.m_camera.XW);
            this.m_rd.DrawWith3DDrawData(this.RB.EBB);
            // Lights are switched off after the draw so whatever the renderer draws next starts
            // unlit.
            this.m_rd.DisableLights();
        }
        

        /// <summary>
        /// Hands surface-grid drawing to m_view3D.SRC; when no 3D view exists nothing is drawn.
        /// </summary>
        void DrawAllSurfaceGridSeries()
        {
            if (m_view3D != null)
            {
                m_view3D.SRC();
            }
        }
        
        /// <summary>
        /// Draws the walls in m_view3D.VZ in two passes: first through KSC with specular lighting
        /// on, then through LSC with specular off and black ambient. frontWalls picks the walls
        /// that take part: those whose WBB is below m_fSeriesBoundingBoxClosestDistanceSq when
        /// true, the rest when false. m_view3D is read without a null check, so a 3D view must
        /// exist before this is called.
        /// </summary>
        void RenderWalls(bool frontWalls)
        {
            //No walls to render.
            if (m_view3D.VZ == null || m_view3D.VZ.Count < 1)
                return;
           
            // The lights come from JRC for m_view3D and are set once, before both passes.
            var listLights = JRC(this.m_view3D);
            this.m_rd.SetLighting(listLights, this.m_view3D.m_camera.VW);

            m_rd.SetRenderState(RenderState.SpecularEnable, true);
            foreach (var item in m_view3D.VZ)
            {
                if (frontWalls)
                {
                    // Strict less-than here and >= in the other branch split the walls with no
                    // overlap: with a threshold of 25, a wall whose WBB is 16 is drawn only in the
                    // front call, and one whose WBB is exactly 25 only in the back call.
                    if (item.WBB < m_view3D.m_fSeriesBoundingBoxClosestDistanceSq)
                        KSC(item);
                }
                else
                {
                    if (item.WBB >= m_view3D.m_fSeriesBoundingBoxClosestDistanceSq)
                        KSC(item);
                }
            }
            // The view's material LBB is set between the passes, so it is in effect for the LSC
            // drawing.
            m_rd.SetMaterial(m_view3D.LBB);

            m_rd.SetRenderState(RenderState.SpecularEnable, false);
            // The second pass runs with specular off and the ambient colour set to black.
            m_rd.SetRenderState(RenderState.Ambient, System.Drawing.Color.Black.ToArgb());
                foreach (var item in m_view3D.VZ)
                {
                    if (frontWalls)
                    {
                        // Same threshold test as the first pass, so each wall gets both KSC and
                        // LSC in the same call.
                        if (item.WBB < m_view3D.m_fSeriesBoundingBoxClosestDistanceSq)
                            LSC(item);
                    }
                    else
                    {
                        if (item.WBB >= m_view3D.m_fSeriesBoundingBoxClosestDistanceSq)
                            LSC(item);
                    }
                }

            // Only the lights are switched off here; specular was already disabled before the
            // second pass.
            m_rd.DisableLights();

        }
        
        /// <summary>
        /// Draws every visible 3D annotation of the current view, which must be m_view3D or
        /// m_viewPie3D. For each annotation the order is: target crosshair marker, shadow, arrow,
        /// body fill or image with optional mouse highlight, border, text, then the axis triangles
        /// shown while OO is set. Stencil and anti-alias are switched on and off around each stage.
        /// Text items of layer-grouped annotations go into one list that is drawn in a single batch
        /// after the loop.
        /// </summary>
        void RenderAnnotations3D(System.Drawing.RectangleF viewRect)
        {
            //List of 3D annotations that we have. To be all rendered.
            List<Annotation3DBase> listAnn3D = new List<Annotation3DBase>();

            // The view is identified by reference equality with RB. YEC is run for an annotation
            // with its owning view before its m_bVisible flag is read, and only annotations with
            // that flag set are collected.
            if (this.RB == m_view3D)
            {
                //View is 3D view.
                int cnt = m_view3D.m_listAnnotations != null ? m_view3D.m_listAnnotations.Count : 0;
                for (int i = 0; i < cnt; i++)
                {
                    if (m_view3D.m_listAnnotations[i] != null)
                        m_view3D.m_listAnnotations[i].YEC(m_view3D);
                    if (m_view3D.m_listAnnotations[i].m_bVisible)
                    {
                        listAnn3D.Add(m_view3D.m_listAnnotations[i] as Annotation3DBase);
                    }
                }
            }
            else if (this.RB == m_viewPie3D)
            {
                //View is Pie.
                int cnt = m_viewPie3D.m_listAnnotations != null ? m_viewPie3D.m_listAnnotations.Count : 0;
                for (int i = 0; i < cnt; i++)
                {
                    if (m_viewPie3D.m_listAnnotations[i] != null)
                        m_viewPie3D.m_listAnnotations[i].YEC(m_viewPie3D);
                    if (m_viewPie3D.m_listAnnotations[i].m_bVisible)
                    {
                        listAnn3D.Add(m_viewPie3D.m_listAnnotations[i] as Annotation3DBase);
                    }
                }
            }
            else
            {
                //Not implemented for this type of views.
                this.GJC(MessageSeverity.Warning, MessageType.DrawingOfImageFailed, viewRect, Strings3D.DrawingOfAnn3DIsNot3DViewMessage, null, false, null);
                // For any other view a warning is reported through GJC for viewRect, and nothing
                // is drawn.
                return;
            }

            //view this is used.
            View3DBase viewAny;
            // viewAny is the view the list was collected from; its camera, BS and CID are used for
            // the crosshair marker below.
            if (this.RB == this.m_view3D)
                viewAny = m_view3D;
            else
                viewAny = m_viewPie3D;

            List<BatchTextDrawItem> listBatchText = new List<BatchTextDrawItem>();
            foreach (var ann in listAnn3D)
            {
                if (null != ann)
                    ann.YEC(viewAny);
                
                //Highlight simple target crosshair, it is drawed insted of target marker image.
                if (ann.LO == MouseItemBase.ObjectMouseState.Selected || ann.m_eTargetCrosshair == TargetCrossHair.On)
                {
                    // Clearing DBC while the annotation is selected or its crosshair is forced On
                    // means that, when the crosshair is not Off and the target uses axis values,
                    // JIC rebuilds it below in the same pass.
                    ann.DBC = null;
                }

                // GHC runs only when the first entry of HCC is set.
                if (ann.HCC[0])
                    ann.GHC();

                //Draw highlight.
                m_rd.SetClipRect(RectangleF.Empty);
                // The clip rectangle is cleared before any annotation drawing. The target marker
                // is handled only for annotations whose target is in axis values and whose
                // crosshair mode is not Off.
                if (ann.m_eTargetCrosshair != TargetCrossHair.Off && ann.m_targetCoordSystem == AnnotationTargetCoordinates.AxisValues)
                {

                    // JIC is called only when DBC is null, either because it was never built or
                    // because it was cleared above.
                    if (ann.DBC == null)
                        ann.JIC();

                    //Different simple target crosshair.
                    if (ann.m_eTargetCrosshair == TargetCrossHair.On ||
                        ann.m_eTargetCrosshair == TargetCrossHair.Auto &&
                        (ann.OO && ann.LO == MouseItemBase.ObjectMouseState.IdleMouseOver ||
                         ann.LO == MouseItemBase.ObjectMouseState.Drag ||
                         ann.LO == MouseItemBase.ObjectMouseState.Selected ||
                         ann.LO == MouseItemBase.ObjectMouseState.Release))
                    {
                        //Draw the target marker drawdata first with 2D projection.
                        var bk = viewAny.BS;
                        // && binds tighter than ||, so this block runs when the mode is On, or
                        // when it is Auto and the annotation is being dragged, is selected, is in
                        // Release, or is in IdleMouseOver while OO is set. bk is read from the
                        // view before CID is called and is used as the viewport for the marker.
                        viewAny.CID();
                        m_rd.PrepareFor3D(false);
                        m_rd.SetViewAndProjectionMatrix(viewAny.m_camera.JX);
                        
                        // The marker is drawn with an identity world matrix, z-testing on and
                        // viewport bk; the viewport is then set back to viewRect.
                        m_rd.SetTransform(TransformState.World, SharpDX.Matrix.Identity);
                        m_rd.SetRenderState(RenderState.ZEnable, true);
                        m_rd.SetViewPort(bk);
                        m_rd.DrawWithDrawData(ann.DBC);
                        m_rd.SetViewPort(viewRect);

                        // CID, the view/projection matrix and XY drawing are set up again after
                        // the marker, so the 2D annotation parts that follow are drawn with that
                        // set-up.
                        viewAny.CID();
                        m_rd.SetViewAndProjectionMatrix(viewAny.m_camera.JX);
                        m_rd.InitializeXYDraw();
                    }
                }
                // isLine records whether an arrow was drawn; the body-stencil block uses it to
                // decide when to switch anti-aliasing.
                bool isLine = false;

                // IDC is the centre and KDC the size of the annotation body; the shadow and fill
                // rectangles below are the size centred on this point.
                Arction.RenderingDefinitions.PointFloat pAnnotationCenter = ann.IDC;
                Arction.RenderingDefinitions.SizeFloat szAnnotationSize = ann.KDC;

                Arction.RenderingDefinitions.PointFloat textPos = ann.XCC;
                Arction.RenderingDefinitions.PointFloat textSize = ann.ZCC;

                // Each draw-data object is read once per annotation; a null object means that part
                // is skipped.
                object drawDataShadow = ann.PBC;
                object drawDataFill3D = ann.HBC;
                object displayArrow2 = ann.JBC;
                object displayArrowOutline2 = ann.LBC;
                object displayStencilOutline3D = ann.KJB;
                object displayBorderOutline3D = ann.MJB;
                object targetMark = ann.NBC;

                //Annotations
                object displayArrow3DOuter = ann.YBC;
                object displayArrow3DOuterOutline = ann.UBC;
                object[] displayArrow3DInners = ann.SBC;
                object displayArrow3DInnerOutline = ann.WBC;
                // The shadow is drawn only when its style is visible and draw data exists. The
                // shadow shape is written into a cleared stencil, and a solid rectangle in the
                // shadow colour, offset and rotated by m_dAngle, is filled through it.
                if (ann.m_shadow.m_bVisible && drawDataShadow != null)
                {
                    m_rd.EnableAntiAlias(true);
                    m_rd.ClearStencil(AF, 0);
                    m_rd.DrawDataAsStencil(drawDataShadow);
                    // Example: centre (100, 50), size 40 x 20 and offset (3, 4) give a rectangle
                    // at (83, 44) of size 40 x 20.
                    RectangleF shadowRectF = new System.Drawing.RectangleF(pAnnotationCenter.X - szAnnotationSize.Width / 2f + ann.m_shadow.m_offset.m_iX, pAnnotationCenter.Y - szAnnotationSize.Height / 2f + ann.m_shadow.m_offset.m_iY, szAnnotationSize.Width, szAnnotationSize.Height);
                    // A temporary solid Fill with no parent node is used for this one FWC call and
                    // disposed right after.
                    Fill shadowFill = new Fill((IChartNode)null);
                    shadowFill.m_color = ann.m_shadow.m_color;
                    shadowFill.m_enumGradientFillType = GradientFill.Solid;
                    FWC(shadowRectF, ann.MDC, shadowFill, false, RectangleF.Empty, ann.m_dAngle, BorderType.None, 0f, Color.Transparent, Color.Transparent, true);
                    m_rd.DisableStencil();
                    m_rd.EnableAntiAlias(false);
                    shadowFill.Dispose(); shadowFill = null;
                }

                //Arrow
                if (drawDataFill3D != null)
                {
                    //Render arrow.
                    bool isAntialiased = ann.m_lineStyleArrow.m_enumAntiAliasing != LineAntialias.None;
                    // Anti-aliasing follows the arrow line style; at the end of the arrow block it
                    // is switched off only if it was switched on here.
                    if (isAntialiased)
                        m_rd.EnableAntiAlias(true);

                    //Stencil arrow so it be not drawn under other text inside of the arrow's area. 
                    if (displayStencilOutline3D != null)
                    {
                        // The stencil is filled from VL and the body outline region is then
                        // cleared from it; that mask stays active for the arrow fill, arrow and
                        // arrow outline until DisableStencil at the end of the block.
                        m_rd.ClearStencil(AF, 0);
                        m_rd.DrawDataAsStencil(VL);
                        m_rd.ClearDataFromStencil(displayStencilOutline3D);
                    }
                    m_rd.DrawWithDrawData(drawDataFill3D);
                    isLine = true;//This tells that line is drawn and we don't need to do antialiasin anymore for aliasing effect.

                    if (displayArrow2 != null)
                    {
                        m_rd.DrawWithDrawData(displayArrow2);
                    }

                    //Draw the arrow outline.
                    if (displayArrowOutline2 != null)
                    {
                        m_rd.DrawWithDrawData(displayArrowOutline2);
                    }

                    if (displayStencilOutline3D != null)
                    {
                        m_rd.DisableStencil();
                    }

                    //Restore app anti alias setting for texts.
                    if (isAntialiased)
                        m_rd.EnableAntiAlias(false);
                }//End arrow.

                //Draw the stencil for filling or image.
                if (displayStencilOutline3D != null)
                {
                    //Antialias is always needed additionally by some of the shapes. E.g. we end up getting crypted triangle if it's anitaliased when arrow drawn.
                    if (!isLine || ann.m_fill.m_bitmapSmoothingFilter != BitmapSmoothing.None)
                    {
                        // The two conditions give three cases. With no arrow, anti-aliasing is
                        // turned on for the stencil and off again before the fill. With an arrow
                        // and no bitmap smoothing, it is not turned on and is switched off. With
                        // an arrow and smoothing set, it is turned on and stays on through the
                        // fill and highlight.
                        m_rd.EnableAntiAlias(true);
                    }
                    //Render stencil for the fill or image.
                    m_rd.ClearStencil(AF, 0);
                    // The stencil is cleared and the body outline written into it, so the fill and
                    // the highlight below are limited to the body shape.
                    m_rd.DrawDataAsStencil(displayStencilOutline3D);

                    if (targetMark != null)
                    {
                        // For the three rounded styles the target mark shape is added to the same
                        // stencil, so the fill also covers it.
                        if (ann.m_style == AnnotationStyle.RoundedCallout || ann.m_style == AnnotationStyle.RoundedRectangle || ann.m_style == AnnotationStyle.RoundedRectangleArrow)
                        {
                            m_rd.DrawDataAsStencil(targetMark);
                        }
                    }

                    //Restore app anti alias setting for texts.
                    if (!isLine || ann.m_fill.m_bitmapSmoothingFilter == BitmapSmoothing.None)
                    {
                        m_rd.EnableAntiAlias(false);
                    }

                    //Draw the filling/image.
                    RectangleF pR = new RectangleF(pAnnotationCenter.X - szAnnotationSize.Width / 2.0f, pAnnotationCenter.Y - szAnnotationSize.Height / 2.0f, szAnnotationSize.Width, szAnnotationSize.Height);
                    // pR is the body rectangle, centre minus half the size. The fill or image goes
                    // through the stencil with rotation m_dAngle and no border.
                    FWC(pR, ann.MDC, ann.m_fill, false, RectangleF.Empty, ann.m_dAngle, BorderType.None, 0f, Color.Transparent, Color.Transparent, true);

                    //Mouse highlight.
                    if (ann.LO != MouseItemBase.ObjectMouseState.None && ann.OO == false)
                    {
                        // A highlight overlay is drawn only when there is a mouse state, OO is not
                        // set and the mode is Blink or Simple. Blink takes its colour from this.ad
                        // and increments ar each time it is drawn; Simple uses
                        // DefaultColors.SimpleHighlightGradient.
                        if (ann.m_mouseHighlight == MouseOverHighlight.Blink || ann.m_mouseHighlight == MouseOverHighlight.Simple)
                        {
                            System.Drawing.Color highlightColor = DefaultColors.SimpleHighlightGradient;
                            if (ann.m_mouseHighlight == MouseOverHighlight.Blink)
                            {
                                highlightColor = this.ad;
                                ar++;
                            }
                            else if (ann.m_mouseHighlight == MouseOverHighlight.Simple)
                            {
                                highlightColor = DefaultColors.SimpleHighlightGradient;
                            }
                            Fill highlightFill = new Fill((IChartNode)null);
                            // Alpha 100 of 255 leaves the fill beneath partly visible through the
                            // overlay.
                            highlightFill.m_color = System.Drawing.Color.FromArgb(100, highlightColor);
                            highlightFill.m_enumStyle = RectFillStyle.ColorOnly;
                            highlightFill.m_enumGradientFillType = GradientFill.Solid;

                            FWC(pR, ann.MDC, highlightFill, false, RectangleF.Empty, ann.m_dAngle, BorderType.None, 0f, Color.Transparent, Color.Transparent, true);
                            highlightFill.QEC(); highlightFill = null;
                        }
                    }

                    // The stencil is disabled only after both fill and highlight, since both rely
                    // on the body mask.
                    m_rd.DisableStencil();
                }//End Draw the stencil for filling or image.

                //Draw the border outline.
                if (displayBorderOutline3D != null)
                {
                    // The border goes through FOC with index 0, with anti-aliasing set from the
                    // border line style and switched off again only if it was switched on.
                    bool isAntialiased = ann.m_lineStyleBorder.m_enumAntiAliasing != LineAntialias.None;
                    if (isAntialiased)
                        m_rd.EnableAntiAlias(true);

                    FOC(0, ann, displayBorderOutline3D);

                    if (isAntialiased)
                        m_rd.EnableAntiAlias(false);
                }

                //Text
                if (ann.m_textStyle.m_bVisible)
                {
                    // TDC is cleared before OYC refills it, so text items from an earlier frame
                    // are not carried over. OYC gets the text position XCC and size ZCC read
                    // earlier.
                    ann.TDC.Clear();

                    OYC(ann, textPos, textSize);

                    // Only annotations with m_bLayerGrouping add their text items to the shared
                    // batch drawn after the loop.
                    if (ann.m_bLayerGrouping)
                        listBatchText.AddRange(ann.TDC);
                }//End if(ann.m_textStyle.m_bVisible)

                //Draw the mouse image and mark for axis crosshairs.
                //These images are drawn if user uses mouse to draw crosshair.
                //When user is drawing crosshair, the crosshair is following 
                //mouse even it's outside of the screen.
                if (ann.OO)
                {
                    // Anti-aliasing is on for all triangle groups in this block and is switched
                    // off at its end.
                    m_rd.EnableAntiAlias(true);

                    // Each group is drawn as stored unless it is the part that ICC, MCC or KCC
                    // marks. Then Simple uses SimpleHighlightGradient, Blink uses this.ad and
                    // increments ar, both with 50 passed to MakeHighlightedTriangleDrawData. Any
                    // other highlight mode leaves drawData null, so the stored data is drawn.
                    if (displayArrow3DOuter != null)
                    {
                        object drawData = null;
                        if (ann.ICC == AnnotationBase.XL.J
                            || ann.MCC == AnnotationBase.YL.J)
                        {
                            if (ann.m_mouseHighlight == MouseOverHighlight.Simple)
                                drawData = m_rd.MakeHighlightedTriangleDrawData(displayArrow3DOuter, DefaultColors.SimpleHighlightGradient, 50);
                            else if (ann.m_mouseHighlight == MouseOverHighlight.Blink)
                            {
                                drawData = m_rd.MakeHighlightedTriangleDrawData(displayArrow3DOuter, this.ad, 50);
                                ar++;
                            }
                        }

                        if (drawData != null)
                            m_rd.DrawWithDrawData(drawData);
                        else
                            m_rd.DrawWithDrawData(displayArrow3DOuter);
                    }
                    if (displayArrow3DOuterOutline != null)
                    {
                        object drawData = null;
                        if (ann.ICC == AnnotationBase.XL.I
                            || ann.MCC == AnnotationBase.YL.I)
                        {
                            if (ann.m_mouseHighlight == MouseOverHighlight.Simple)
                                drawData = m_rd.MakeHighlightedTriangleDrawData(displayArrow3DOuterOutline, DefaultColors.SimpleHighlightGradient, 50);
                            else if (ann.m_mouseHighlight == MouseOverHighlight.Blink)
                            {
                                drawData = m_rd.MakeHighlightedTriangleDrawData(displayArrow3DOuterOutline, this.ad, 50);
                                ar++;
                            }
                        }


                        if (drawData != null)
                            m_rd.DrawWithDrawData(drawData);
                        else
                            m_rd.DrawWithDrawData(displayArrow3DOuterOutline);
                    }
                    // Inner triangles are counted by position. One is highlighted when ICC is
                    // XL.H, which matches all of them, or when KCC equals its index; with KCC of 2
                    // only the third inner triangle is highlighted.
                    if (displayArrow3DInners != null)
                    {
                        int iInnerAxisTriangleIndex = 0;
                        foreach (var displayArrow3DInner in displayArrow3DInners)
                        {
                            object drawData = null;
                            if (ann.ICC == AnnotationBase.XL.H
                                || ann.KCC == iInnerAxisTriangleIndex)
                            {
                                if (ann.m_mouseHighlight == MouseOverHighlight.Simple)
                                    drawData = m_rd.MakeHighlightedTriangleDrawData(displayArrow3DInner, DefaultColors.SimpleHighlightGradient, 50);
                                else if (ann.m_mouseHighlight == MouseOverHighlight.Blink)
                                {
                                    drawData = m_rd.MakeHighlightedTriangleDrawData(displayArrow3DInner, this.ad, 50);
                                    ar++;
                                }
                            }

                            if (drawData != null)
                                m_rd.DrawWithDrawData(drawData);
                            else
                                m_rd.DrawWithDrawData(displayArrow3DInner);

                            iInnerAxisTriangleIndex++;
                        }
                    }
                    if (displayArrow3DInnerOutline != null)
                    {
                        object drawData = null;
                        if (ann.ICC == AnnotationBase.XL.F
                            || ann.MCC == AnnotationBase.YL.F)
                        {
                            if (ann.m_mouseHighlight == MouseOverHighlight.Simple)
                                drawData = m_rd.MakeHighlightedTriangleDrawData(displayArrow3DInnerOutline, DefaultColors.SimpleHighlightGradient, 50);
                            else if (ann.m_mouseHighlight == MouseOverHighlight.Blink)
                            {
                                drawData = m_rd.MakeHighlightedTriangleDrawData(displayArrow3DInnerOutline, this.ad, 50);
                                ar++;
                            }
                        }

                        if (drawData != null)
                            m_rd.DrawWithDrawData(drawData);
                        else
                            m_rd.DrawWithDrawData(displayArrow3DInnerOutline);
                    }
                    m_rd.EnableAntiAlias(false);
                }//End if(ann.OO)
            }//End foreach (Annotation3DBase ann in listAnn3D)

            // The collected annotation text is drawn in one call after the shapes of every
            // annotation, and the list is then passed to ExtensionsClass.FB.
            m_rd.DrawRotatedStringBatch(listBatchText, false);
            ExtensionsClass.FB(listBatchText);
        }

        /// <summary>
        /// Builds the text items for the visible 3D axes of m_view3D without drawing them; the
        /// caller gets them through listBatchText. Before collecting, it turns lights off, sets
        /// view and projection from RB's camera, disables culling and sets material RB.LBB. On exit
        /// it sets culling to counter-clockwise.
        /// </summary>
        void CollectAxisTexts3D(out List<BatchTextDrawItem> listBatchText)
        {
            this.m_rd.DisableLights();

            this.m_rd.SetTransform(TransformState.View, RB.m_camera.TW);
            this.m_rd.SetTransform(TransformState.Projection, RB.m_camera.XW);

            this.m_rd.SetRenderState(RenderState.CullMode, Cull.None);

            this.m_rd.SetMaterial(RB.LBB);

            // Three buckets fix the final order: first the no-screen-fitting lists of all axes,
            // then each axis's screen-fitting list and title backdrop, then each axis's scale
            // markers and selection highlighter.
            List<BatchTextDrawItem> listAllText = new List<BatchTextDrawItem>();
            List<BatchTextDrawItem> listTextNoScreenFittingTest = new List<BatchTextDrawItem>();
            List<BatchTextDrawItem> listTextNoScreenFittingTestAndSelectionPriority = new List<BatchTextDrawItem>();
            List<BatchTextDrawItem> listTextScreenFittingTestAndSelectionPriority = new List<BatchTextDrawItem>();
            BatchTextDrawItem axisTitleBackdropText = null;
            List<BatchTextDrawItem> listTextScreenFittingTest = null;
            BatchTextDrawItem axisTitleSelectionHighlighter = null;
            List<BatchTextDrawItem> axisScaleMarkers = null;

            // Axes are handled in the order X primary, X secondary, Y primary, Y secondary, Z
            // primary, Z secondary, and a hidden axis adds nothing. ZRC assigns all five out
            // values on every call, so nothing from one axis is added again for the next, and any
            // null output is skipped.
            if (m_view3D.m_XAxisPrimary3D.m_bVisible)
            {
                // Example: if only this axis is visible and ZRC returns three items in its first
                // list, one backdrop and two scale markers, the returned list holds those three,
                // then the backdrop, then the two markers.
                ZRC(m_view3D.m_XAxisPrimary3D, out listTextNoScreenFittingTest, out axisTitleBackdropText, out listTextScreenFittingTest, out axisTitleSelectionHighlighter, out axisScaleMarkers);
                if (listTextNoScreenFittingTest != null)
                {
                    listAllText.AddRange(listTextNoScreenFittingTest);
                }
                if (listTextScreenFittingTest != null)
                {
                    listTextNoScreenFittingTestAndSelectionPriority.AddRange(listTextScreenFittingTest);
                }
                if (axisTitleBackdropText != null)
                {
                    listTextNoScreenFittingTestAndSelectionPriority.Add(axisTitleBackdropText);
                }
                if (axisScaleMarkers != null)
                {
                    listTextScreenFittingTestAndSelectionPriority.AddRange(axisScaleMarkers);
                }
                if (axisTitleSelectionHighlighter != null)
                {
                    listTextScreenFittingTestAndSelectionPriority.Add(axisTitleSelectionHighlighter);
                }
            }
            if (m_view3D.m_XAxisSecondary3D.m_bVisible)
            {
                // Routing is the same as for the primary X axis: the first list goes straight into
                // listAllText, the rest into the two buckets.
                ZRC(m_view3D.m_XAxisSecondary3D, out listTextNoScreenFittingTest, out axisTitleBackdropText, out listTextScreenFittingTest, out axisTitleSelectionHighlighter, out axisScaleMarkers);
                if (listTextNoScreenFittingTest != null)
                {
                    listAllText.AddRange(listTextNoScreenFittingTest);
                }
                if (listTextScreenFittingTest != null)
                {
                    listTextNoScreenFittingTestAndSelectionPriority.AddRange(listTextScreenFittingTest);
                }
                if (axisTitleBackdropText != null)
                {
                    listTextNoScreenFittingTestAndSelectionPriority.Add(axisTitleBackdropText);
                }
                if (axisScaleMarkers != null)
                {
                    listTextScreenFittingTestAndSelectionPriority.AddRange(axisScaleMarkers);
                }
                if (axisTitleSelectionHighlighter != null)
                {
                    listTextScreenFittingTestAndSelectionPriority.Add(axisTitleSelectionHighlighter);
                }
            }

            if (m_view3D.m_YAxisPrimary3D.m_bVisible)
            {
                // Y axes follow both X axes, so their first-list items come after those of the X
                // axes in listAllText.
                ZRC(m_view3D.m_YAxisPrimary3D, out listTextNoScreenFittingTest, out axisTitleBackdropText, out listTextScreenFittingTest, out axisTitleSelectionHighlighter, out axisScaleMarkers);
                if (listTextNoScreenFittingTest != null)
                {
                    listAllText.AddRange(listTextNoScreenFittingTest);
                }
                if (listTextScreenFittingTest != null)
                {
                    listTextNoScreenFittingTestAndSelectionPriority.AddRange(listTextScreenFittingTest);
                }
                if (axisTitleBackdropText != null)
                {
                    listTextNoScreenFittingTestAndSelectionPriority.Add(axisTitleBackdropText);
                }
                if (axisScaleMarkers != null)
                {
                    listTextScreenFittingTestAndSelectionPriority.AddRange(axisScaleMarkers);
                }
                if (axisTitleSelectionHighlighter != null)
                {
                    listTextScreenFittingTestAndSelectionPriority.Add(axisTitleSelectionHighlighter);
                }
            }

            if (m_view3D.m_YAxisSecondary3D.m_bVisible)
            {
                ZRC(m_view3D.m_YAxisSecondary3D, out listTextNoScreenFittingTest, out axisTitleBackdropText, out listTextScreenFittingTest, out axisTitleSelectionHighlighter, out axisScaleMarkers);
                if (listTextNoScreenFittingTest != null)
                {
                    listAllText.AddRange(listTextNoScreenFittingTest);
                }
                if (listTextScreenFittingTest != null)
                {
                    listTextNoScreenFittingTestAndSelectionPriority.AddRange(listTextScreenFittingTest);
                }
                if (axisTitleBackdropText != null)
                {
                    listTextNoScreenFittingTestAndSelectionPriority.Add(axisTitleBackdropText);
                }
                if (axisScaleMarkers != null)
                {
                    listTextScreenFittingTestAndSelectionPriority.AddRange(axisScaleMarkers);
                }
                if (axisTitleSelectionHighlighter != null)
                {
                    listTextScreenFittingTestAndSelectionPriority.Add(axisTitleSelectionHighlighter);
                }
            }

            if (m_view3D.m_ZAxisPrimary3D.m_bVisible)
            {
                // Z axes come last; their bucketed items still land ahead of nothing in
                // listAllText, since the buckets are appended only after all axes.
                ZRC(m_view3D.m_ZAxisPrimary3D, out listTextNoScreenFittingTest, out axisTitleBackdropText, out listTextScreenFittingTest, out axisTitleSelectionHighlighter, out axisScaleMarkers);
                if (listTextNoScreenFittingTest != null)
                {
                    listAllText.AddRange(listTextNoScreenFittingTest);
                }
                if (listTextScreenFittingTest != null)
                {
                    listTextNoScreenFittingTestAndSelectionPriority.AddRange(listTextScreenFittingTest);
                }
                if (axisTitleBackdropText != null)
                {
                    listTextNoScreenFittingTestAndSelectionPriority.Add(axisTitleBackdropText);
                }
                if (axisScaleMarkers != null)
                {
                    listTextScreenFittingTestAndSelectionPriority.AddRange(axisScaleMarkers);
                }
                if (axisTitleSelectionHighlighter != null)
                {
                    listTextScreenFittingTestAndSelectionPriority.Add(axisTitleSelectionHighlighter);
                }
            }

            if (m_view3D.m_ZAxisSecondary3D.m_bVisible)
            {
                ZRC(m_view3D.m_ZAxisSecondary3D, out listTextNoScreenFittingTest, out axisTitleBackdropText, out listTextScreenFittingTest, out axisTitleSelectionHighlighter, out axisScaleMarkers);
                if (listTextNoScreenFittingTest != null)
                {
                    listAllText.AddRange(listTextNoScreenFittingTest);
                }
                if (listTextScreenFittingTest != null)
                {
                    listTextNoScreenFittingTestAndSelectionPriority.AddRange(listTextScreenFittingTest);
                }
                if (axisTitleBackdropText != null)
                {
                    listTextNoScreenFittingTestAndSelectionPriority.Add(axisTitleBackdropText);
                }
                if (axisScaleMarkers != null)
                {
                    listTextScreenFittingTestAndSelectionPriority.AddRange(axisScaleMarkers);
                }
                if (axisTitleSelectionHighlighter != null)
                {
                    listTextScreenFittingTestAndSelectionPriority.Add(axisTitleSelectionHighlighter);
                }
            }

            // The buckets are appended after all axes, so their items follow every axis's first
            // list whatever axis they came from.
            if (listTextNoScreenFittingTestAndSelectionPriority != null)
                listAllText.AddRange(listTextNoScreenFittingTestAndSelectionPriority);

            if (listTextScreenFittingTestAndSelectionPriority != null)
                listAllText.AddRange(listTextScreenFittingTestAndSelectionPriority);

            listBatchText = listAllText;

            // Culling is set to Counterclockwise on exit, whatever mode was active on entry.
            this.m_rd.SetRenderState(RenderState.CullMode, Cull.Counterclockwise);
        }

    }
}
#pragma warning restore
