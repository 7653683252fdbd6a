/*
 * Draws the Smith view of the chart through the renderer m_rd, reading everything from
 * m_viewSmith: the annotations, the legend box, the grid with its labels and series, and the event
 * markers. Annotations are drawn layer by layer: shadow, spike and arrow, fill and highlight,
 * border, text, then handles. Stencil passes bracket the layers that must stay inside a shape or
 * leave a hole in it. Much of the text is gathered into BatchTextDrawItem lists and drawn with one
 * DrawRotatedStringBatch call after the shapes. The grid routine turns every arc into a polyline
 * through AddSmithArc and AddSmithLine and disposes each draw data right after drawing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Arction.Wpf.Charting.Titles;

using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Annotations;
using System.Windows.Automation.Peers;
using Arction.Wpf.Charting.EventMarkers;
using Arction.Licensing;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Views.ViewRound;



#pragma warning disable 1591
namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Chart control.
    /// </summary>
    public sealed partial class LightningChart
    {

        /// <summary>
        /// Draws one event marker's symbol at its position plus its offset. The batches list is
        /// passed on to UHD by reference, so any text UHD adds is drawn later by the caller's
        /// single batch call.
        /// </summary>
        private void DrawSmithEventMarker(SmithEventMarker m, List<Arction.RenderingDefinitions.BatchTextDrawItem> batches, PointFloat p0)
        {
            // A marker flagged by GIC is neither drawn nor has its symbol position updated.
            if (m.GIC) return;

            // Set place
            Arction.RenderingDefinitions.PointFloat p = m.IN;
            // The marker's offset, converted by ExtensionsClass.YB, is added to its base position
            // IN. The clip test and the symbol both use this shifted point.
            Arction.RenderingDefinitions.PointFloat pp0 = p + ExtensionsClass.YB(m.m_offset);



            //Clip the markers outside the Graph area if property ClipInsideGraph == true
            bool doNotDraw = m.ClipInsideGraph && ViewSmith.LHE(pp0, false).YQD().SqSum() > 1;

            // The point is clipped when the sum of squares of what LHE and YQD return exceeds 1.
            // For example, (0.8, 0.7) gives 0.64 + 0.49 = 1.13, so the marker is skipped, while
            // (0.6, 0.7) gives 0.85 and is drawn. With ClipInsideGraph off, the test is never
            // evaluated.
            if (!doNotDraw)
            {
                //Marker symbol
                UHD<PointShapeStyle>(pp0.X, pp0.Y, m, 0, ref batches, false, true, null);
                // VM and WM keep the symbol's page-0 rectangle corner, truncated to int after UHD
                // has placed it. For example, 12.7 becomes 12. A clipped marker keeps the values
                // from its last drawn pass.
                m.VM = (int)m.m_rectSymbolPage0.X;
                m.WM = (int)m.m_rectSymbolPage0.Y;
            }
        }

        /// <summary>
        /// Walks every Smith annotation and draws its cached draw data in a fixed layer order, each
        /// layer only when its draw data is non-null. Text of annotations with layer grouping is
        /// held back and drawn once after all annotations, so it lies above every annotation's
        /// geometry.
        /// </summary>
        private void DrawSmithAnnotations()
        {

            // Collects the text items of annotations that have m_bLayerGrouping set, across all
            // annotations, for one batch call at the end.
            List<Arction.RenderingDefinitions.BatchTextDrawItem> batchGrouping = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();

            //Draw user annotations
            foreach (Arction.Wpf.Charting.Annotations.AnnotationSmith annotationSmith in m_viewSmith.m_listAnnotations)
            {
                // TDC is called lazily against the view whenever F or H is still null, before any
                // visibility test.
                if (annotationSmith.F == null || annotationSmith.H == null)
                    annotationSmith.TDC(m_viewSmith);

                // Hidden annotations and those whose PB is null draw nothing, not even handles or
                // text.
                if (!annotationSmith.m_bVisible || annotationSmith.PB == null) continue;

                // When the first UC flag is set, DGC(-1, -1, 0) runs before the cached draw data
                // is read below.
                if (annotationSmith.UC[0])
                    annotationSmith.DGC(-1, -1, 0);

                Arction.RenderingEngine.DrawData plottingPointDrawData = null;
                // Each annotation starts with the clip rectangle set to RectangleF.Empty, the same
                // value the legend routine leaves behind when it finishes.
                m_rd.SetClipRect(System.Drawing.RectangleF.Empty);

                bool renderBorderOnTop = false;

                //Draw geometry (if there is need to leave holes to geometry, use stencil bit)

                Arction.RenderingEngine.DrawData arrowAndImg = null;
                Arction.RenderingEngine.DrawData spikeWithAnnotationBit = null;
                Arction.RenderingEngine.DrawData areaSmallWithStencilBit = null;
                object geometryAndStencilBit = null;
                Arction.RenderingEngine.DrawData geometry = null;
                Arction.RenderingEngine.DrawData shadowGeometry = null;
                Arction.RenderingEngine.DrawData highLightArrowGeometry = null;
                Arction.RenderingEngine.DrawData trianlges = null;
                Arction.RenderingEngine.DrawData trianlgeSelectedT = null;
                object[] trianlgesSelectedB = null;
                Arction.RenderingEngine.DrawData trianlgeSelectedR = null;

                // VD is treated as the centre of the annotation box. For example, VD (100, 50)
                // with XD 40 by 20 gives the rectangle (80, 40, 40, 20) used for the fill.
                PointFloat location = annotationSmith.VD;
                SizeFloat size = annotationSmith.XD;
                
                PointFloat areaSmallLocation = new PointFloat();
                PointFloat areaSize = new PointFloat();
                // KD and MD are not used for geometry; they are passed to KHD to place the text.
                areaSmallLocation = annotationSmith.KD;

                areaSize = annotationSmith.MD;

                //Get Drawdatas
                geometry = annotationSmith.DC;
                spikeWithAnnotationBit = annotationSmith.RB;
                areaSmallWithStencilBit = annotationSmith.TB;
                arrowAndImg = annotationSmith.VB;
                highLightArrowGeometry = annotationSmith.BC;
                geometryAndStencilBit = annotationSmith.XB;
                shadowGeometry = annotationSmith.ZB;
                trianlges = annotationSmith.LC;
                trianlgeSelectedT = annotationSmith.HC;
                trianlgesSelectedB = annotationSmith.FC;
                trianlgeSelectedR = annotationSmith.JC;

                //Draw shadow
                if (annotationSmith.m_shadow.m_bVisible && geometry != null)
                {
                    m_rd.EnableAntiAlias(true);

                    m_rd.ClearStencil(SU, 0);
                    m_rd.DrawDataAsStencil(geometry);
                    if (plottingPointDrawData != null)
                        m_rd.DrawDataAsStencil(plottingPointDrawData);

                    System.Drawing.RectangleF destinationRect = new System.Drawing.RectangleF(
                        location.X - size.Width / 2f + annotationSmith.m_shadow.m_offset.m_iX, 
                        location.Y - size.Height / 2f + annotationSmith.m_shadow.m_offset.m_iY,
                        size.Width, 
                        size.Height);

                    // A solid fill is built in the shadow colour for this one call and disposed
                    // once the shadow is drawn.
                    Fill shadowFill = new Fill(null);
                    
                    shadowFill.m_color = annotationSmith.m_shadow.m_color;
                    shadowFill.m_enumGradientFillType = GradientFill.Solid;
                    BFD(
                            destinationRect,
                            annotationSmith.ZD,
                            shadowFill,
                            false,
                            System.Drawing.RectangleF.Empty,
                            annotationSmith.m_dAngle,
                            BorderType.None,
                            0,
                            System.Drawing.Color.Transparent,
                            System.Drawing.Color.Transparent,
                            true);


                    m_rd.DisableStencil();
                    m_rd.EnableAntiAlias(false);
                    shadowFill.Dispose();
                }

                //Draw spike annotations
                if (spikeWithAnnotationBit != null)
                {
                    bool bAntialias = (annotationSmith.m_lineStyleArrow.m_enumAntiAliasing != LineAntialias.None);

                    if (bAntialias)
                        m_rd.EnableAntiAlias(true);

                    // The stencil is loaded with FZ, created by OYC(KS, JS) on first use. The
                    // annotation body is then cleared out of it, so the stencil holds FZ with a
                    // hole where the body lies, as the comment above describes.
                    if (highLightArrowGeometry != null)
                    {
                        m_rd.ClearStencil(SU, 0);
                        if (FZ == null)
                            OYC(KS, JS);

                        m_rd.DrawDataAsStencil(FZ);

                        m_rd.ClearDataFromStencil(highLightArrowGeometry);
                    }

                    m_rd.DrawWithDrawData(spikeWithAnnotationBit);
                    // This true value survives only when there is no highLightArrowGeometry;
                    // otherwise the fill block overwrites it.
                    renderBorderOnTop = true;

                    if (areaSmallWithStencilBit != null)
                        m_rd.DrawWithDrawData(areaSmallWithStencilBit);

                    if (arrowAndImg != null)
                        m_rd.DrawWithDrawData(arrowAndImg);

                    if (highLightArrowGeometry != null)
                    {
                        m_rd.DisableStencil();
                    }

                    if (bAntialias)
                        m_rd.EnableAntiAlias(false);
                }

                //Draw fill
                if (highLightArrowGeometry != null)
                {
                    // When a visible border with Normal anti-aliasing will be drawn over the edge,
                    // the stencil is written without anti-aliasing. Otherwise anti-aliasing is
                    // switched on just for the stencil writes and off again before the fill.
                    renderBorderOnTop = annotationSmith.m_bBorderVisible && annotationSmith.m_lineStyleBorder.m_enumAntiAliasing == LineAntialias.Normal;

                    if (!renderBorderOnTop)
                        m_rd.EnableAntiAlias(true);

                    m_rd.ClearStencil(SU, 0);
                    m_rd.DrawDataAsStencil(highLightArrowGeometry);
                    if (plottingPointDrawData != null)
                        m_rd.DrawDataAsStencil(plottingPointDrawData);
                    if (shadowGeometry != null)
                    {
                        if (annotationSmith.m_style == AnnotationStyle.RoundedCallout ||
                            annotationSmith.m_style == AnnotationStyle.RoundedRectangle ||
                            annotationSmith.m_style == AnnotationStyle.RoundedRectangleArrow)
                            m_rd.DrawDataAsStencil(shadowGeometry);
                    }

                    if (!renderBorderOnTop)
                        m_rd.EnableAntiAlias(false);
                    
                    System.Drawing.RectangleF destRect = new System.Drawing.RectangleF(
                        location.X - size.Width / 2f,
                        location.Y - size.Height / 2f,
                        size.Width,
                        size.Height);
                    
                    //Draw gradient fill
                    BFD(destRect,
                            annotationSmith.ZD, annotationSmith.m_fill,
                            false,
                            System.Drawing.RectangleF.Empty,
                            annotationSmith.m_dAngle,
                            BorderType.None,
                            0,
                            System.Drawing.Color.Transparent,
                            System.Drawing.Color.Transparent,
                            true);

                    //----------------------------Mouse over effect------------------------
                    if (annotationSmith.I != AnnotationState.normal && !annotationSmith.L)
                    {

                        if ((annotationSmith.m_mouseHighlight == MouseOverHighlight.Blink || annotationSmith.m_mouseHighlight == MouseOverHighlight.Simple))
                        {

                            System.Drawing.Color highlightAnnotationColor = DefaultColors.K;
                            if (annotationSmith.m_mouseHighlight == MouseOverHighlight.Blink)
                            {
                                // Blink uses the UR colour and increments IS once per highlighted
                                // draw, as the handle highlights below also do.
                                highlightAnnotationColor = UR;
                                IS++;
                            }

                            else if (annotationSmith.m_mouseHighlight == MouseOverHighlight.Simple)
                            {
                                highlightAnnotationColor = DefaultColors.K;
                            }

                            var tempHighlFill = new Fill(null);
                            // The highlight colour is drawn at alpha 100 of 255, roughly 39 %
                            // opaque, so the regular fill shows through it.
                            tempHighlFill.m_color = System.Drawing.Color.FromArgb(100, highlightAnnotationColor);
                            tempHighlFill.m_enumStyle = RectFillStyle.ColorOnly;
                            tempHighlFill.m_enumGradientFillType = GradientFill.Solid;
                            BFD(destRect, annotationSmith.ZD, tempHighlFill
                                        , false, System.Drawing.RectangleF.Empty, annotationSmith.m_dAngle, BorderType.None, 0, System.Drawing.Color.Transparent, System.Drawing.Color.Transparent, true);
                            // The temporary highlight fill is disposed immediately; it is rebuilt
                            // on every frame the highlight is shown.
                            tempHighlFill.Dispose();
                            tempHighlFill = null;
                        }

                    }//-----------------------------------------------------------------

                    // The stencil stays enabled from the body stencil through both fill calls and
                    // is turned off only here.
                    m_rd.DisableStencil();
                }

                //Draw border
                if (geometryAndStencilBit != null)
                {
                    // The border follows its own line style's anti-aliasing, the same setting that
                    // decided renderBorderOnTop above.
                    bool bAntialias = (annotationSmith.m_lineStyleBorder.m_enumAntiAliasing != LineAntialias.None);

                    if (bAntialias)
                        m_rd.EnableAntiAlias(true);

                    // LXC receives the border draw data from XB. Only the local reference is
                    // cleared afterwards.
                    LXC(0, annotationSmith, geometryAndStencilBit);
                    geometryAndStencilBit = null;

                    if (bAntialias)
                        m_rd.EnableAntiAlias(false);
                }

                //Set text coords
                if (annotationSmith.m_textStyle.m_bVisible)
                {
                    // GE is emptied before KHD runs, so that only the items laid out in this pass
                    // are copied into batchGrouping.
                    annotationSmith.GE.Clear();
                    KHD(annotationSmith, areaSmallLocation, areaSize);
                    if (annotationSmith.m_bLayerGrouping)
                    {
                        // Grouped items are only collected here; they are drawn by the single
                        // batch call after the loop.
                        batchGrouping.AddRange(annotationSmith.GE);
                    }
                }

                // When L is set, the handle triangles are drawn anti-aliased: the LC set, HC, each
                // entry of FC, and JC. Each one is drawn either in a temporary highlighted copy
                // or, when no highlight applies, from the annotation's own draw data.
                if (annotationSmith.L)
                {
                    m_rd.EnableAntiAlias(true);

                    if (trianlges != null)
                    {
                        Arction.RenderingEngine.DrawData tempDrawData = null;
                        // The highlighted copy is made only when VC or ZC matches this handle and
                        // the highlight mode is Simple (colour K) or Blink (colour UR). Any other
                        // mode falls through to the plain draw.
                        if (annotationSmith.VC == Arction.Wpf.Charting.Annotations.AnnotationBase.c.J || annotationSmith.ZC == Arction.Wpf.Charting.Annotations.AnnotationBase.f.J)
                        {
                            if (annotationSmith.m_mouseHighlight == MouseOverHighlight.Simple)
                            {
                                tempDrawData = m_rd.MakeHighlightedTriangleDrawData(trianlges, DefaultColors.K, 50);
                            }
                            else if (annotationSmith.m_mouseHighlight == MouseOverHighlight.Blink)
                            {
                                tempDrawData = m_rd.MakeHighlightedTriangleDrawData(trianlges, UR, 50);
                                IS++;
                            }
                        }
                        if (tempDrawData != null)
                        {
                            m_rd.DrawWithDrawData(tempDrawData);
                            // The highlighted copy is created for this frame only and is disposed
                            // right after drawing. The annotation's own draw data is left
                            // untouched.
                            Arction.RenderingEngine.DrawData.DisposeAndNull(ref tempDrawData);
                        }
                        else
                        {
                            m_rd.DrawWithDrawData(trianlges);
                            trianlges = null;
                        }

                    }
                    if (trianlgeSelectedT != null)
                    {
                        Arction.RenderingEngine.DrawData tempDrawData = null;
                        if (annotationSmith.VC == Arction.Wpf.Charting.Annotations.AnnotationBase.c.I || annotationSmith.ZC == Arction.Wpf.Charting.Annotations.AnnotationBase.f.I)
                        {
                            if (annotationSmith.m_mouseHighlight == MouseOverHighlight.Simple)
                            {
                                tempDrawData = m_rd.MakeHighlightedTriangleDrawData(trianlgeSelectedT, DefaultColors.K, 50);
                            }
                            else if (annotationSmith.m_mouseHighlight == MouseOverHighlight.Blink)
                            {
                                tempDrawData = m_rd.MakeHighlightedTriangleDrawData(trianlgeSelectedT, UR, 50);
                                IS++;
                            }
                        }
                        if (tempDrawData != null)
                        {
                            m_rd.DrawWithDrawData(tempDrawData);
                            Arction.RenderingEngine.DrawData.DisposeAndNull(ref tempDrawData);
                        }
                        else
                        {
                            m_rd.DrawWithDrawData(trianlgeSelectedT);
                            trianlgeSelectedT = null;
                        }
                    }

                    if (trianlgesSelectedB != null)
                    {
                        int triangleIndex = 0;
                        foreach (Arction.RenderingEngine.DrawData triangle in trianlgesSelectedB)
                        {
                            Arction.RenderingEngine.DrawData tempDrawData = null;
                            // Every triangle of the FC array is highlighted when VC equals c.H.
                            // Otherwise only the one whose position equals XC is highlighted; for
                            // example, XC = 2 highlights the third triangle.
                            if (annotationSmith.VC == Arction.Wpf.Charting.Annotations.AnnotationBase.c.H || annotationSmith.XC == triangleIndex)
                            {
                                if (annotationSmith.m_mouseHighlight == MouseOverHighlight.Simple)
                                {
                                    tempDrawData = m_rd.MakeHighlightedTriangleDrawData(triangle, DefaultColors.K, 50);
                                }
                                else if (annotationSmith.m_mouseHighlight == MouseOverHighlight.Blink)
                                {
                                    tempDrawData = m_rd.MakeHighlightedTriangleDrawData(triangle, UR, 50);
                                    IS++;
                                }
                            }
                            if (tempDrawData != null)
                            {
                                m_rd.DrawWithDrawData(tempDrawData);
                                Arction.RenderingEngine.DrawData.DisposeAndNull(ref tempDrawData);
                            }
                            else
                            {
                                m_rd.DrawWithDrawData(triangle);
                            }
                            // triangleIndex counts every entry, including those drawn plain, so it
                            // stays aligned with the array position compared to XC.
                            triangleIndex++;
                        }
                        trianlgesSelectedB = null;
                    }

                    if (trianlgeSelectedR != null)
                    {
                        Arction.RenderingEngine.DrawData tempDrawData = null;
                        if (annotationSmith.VC == Arction.Wpf.Charting.Annotations.AnnotationBase.c.F || annotationSmith.ZC == Arction.Wpf.Charting.Annotations.AnnotationBase.f.F)
                        {
                            if (annotationSmith.m_mouseHighlight == MouseOverHighlight.Simple)
                            {
                                tempDrawData = m_rd.MakeHighlightedTriangleDrawData(trianlgeSelectedR, DefaultColors.K, 50);
                            }
                            else if (annotationSmith.m_mouseHighlight == MouseOverHighlight.Blink)
                            {
                                tempDrawData = m_rd.MakeHighlightedTriangleDrawData(trianlgeSelectedR, UR, 50);
                                IS++;
                            }
                        }
                        if (tempDrawData != null)
                        {
                            m_rd.DrawWithDrawData(tempDrawData);
                            Arction.RenderingEngine.DrawData.DisposeAndNull(ref tempDrawData);
                        }
                        else
                        {
                            m_rd.DrawWithDrawData(trianlgeSelectedR);
                            trianlgeSelectedR = null;
                        }
                    }
                    // Anti-aliasing goes back off once the handles of this annotation are done.
                    m_rd.EnableAntiAlias(false);
                }
            }
            // All grouped annotation text is drawn here in one call, after every annotation's
            // shapes.
            m_rd.DrawRotatedStringBatch(batchGrouping, false);
        }

        /// <summary>
        /// Draws the legend box of the Smith view: its area through SWC, then one item per series
        /// that has m_bShowInLegendBox set, laid out by the box layout. The item text is collected
        /// and drawn in one batch clipped to the rectangle from BID.
        /// </summary>
        private void DrawSmithLegendBox(A.NH e)
        {
            // Nothing is drawn without a renderer, a legend box, or when the box is hidden.
            if (m_rd == null || m_viewSmith.m_legendBox == null || !m_viewSmith.m_legendBox.m_bVisible)
                return;

            m_rd.EnableAntiAlias(false);

            Arction.Wpf.Charting.Views.ViewRound.LegendBoxRound legend = m_viewSmith.m_legendBox;

            // TDC is called lazily against the view whenever F or H is still null, as for
            // annotations.
            if (legend.F == null || legend.H == null)
                legend.TDC(m_viewSmith);

            //Draw the legend area
            SWC(legend, e.A, e.C, e.F, e.H, e.I, false);

            // counter walks titles, while visibleSerieCount indexes lstSeries and advances only
            // when an item reports success.
            int visibleSerieCount = 0;
            List<A.ZG> titles = new List<A.ZG>();
            List<object> lstSeries = new List<object>();
            PointInt legendBoxIndex;
            int counter = 0;
            bool success = false;
            System.Drawing.Color color;

            // The series list comes from ZHC on the view. An empty list leaves just the legend
            // area drawn.
            List<Arction.Wpf.Charting.SeriesRound.SeriesBaseRound> seriesBaseRounds = m_viewSmith.ZHC();

            if (seriesBaseRounds.Count > 0)
            {
                foreach (Arction.Wpf.Charting.SeriesRound.SeriesBaseRound pair in seriesBaseRounds)
                {
                    // A series flagged GIC ends the whole method at once, before any item is drawn
                    // and before the final clip reset.
                    if (pair.GIC)
                        return;
                    if (pair.m_bShowInLegendBox)
                    {
                        // Titles and series are added in step, so titles[i] and lstSeries[i]
                        // describe the same series until category items appear.
                        titles.Add(new A.ZG(pair.m_title.m_strTitleText, System.Drawing.RectangleF.Empty, false));
                        lstSeries.Add(pair);
                    }
                }


                legendBoxIndex = new PointInt(0, 0);

                if (legend.m_layout == LegendBoxLayout.Horizontal || legend.m_layout == LegendBoxLayout.HorizontalRowSpan)
                {
                    //draw titles row
                    int offsetX = legend.m_horizontalScrollBar != null ? (int)legend.m_horizontalScrollBar.Value : 0;
                    int offsetY = legend.m_verticalScrollBar != null ? (int)legend.m_verticalScrollBar.Value : 0;
                    List<Arction.RenderingDefinitions.BatchTextDrawItem> batchText = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
                    // In this layout the inner loop over e.L advances first. For example, with e.J
                    // = 3, e.L = 2 and five titles, the items fall at (x, y) = (0,0), (0,1),
                    // (1,0), (1,1), (2,0). After the last title each inner loop breaks at once,
                    // and the outer loop runs out without drawing.
                    for (int x = 0; x < e.J; x++)
                    {
                        for (int y = 0; y < e.L; y++)
                        {
                            if (counter >= titles.Count)
                                break;  //break out if reached max count
                            if (titles[counter].F) //category
                            {
                                // HWC draws a category item and reports through success whether
                                // visibleSerieCount should advance.
                                HWC(legend, e.A, e.C, y, x, e.M, e.K, offsetX, offsetY, e.I, e.HB, legend.m_colorCategory, titles, counter, out success, batchText);
                            }
                            else //series
                            {
                                success = true;
                                color = legend.m_colorSeriesTitle;
                                // With m_bUseSeriesTitlesColors set, the series' own title colour
                                // replaces the legend's common series title colour.
                                if (legend.m_bUseSeriesTitlesColors)
                                {
                                    Arction.Wpf.Charting.SeriesRound.SeriesBaseRound pair = lstSeries[visibleSerieCount] as Arction.Wpf.Charting.SeriesRound.SeriesBaseRound;
                                    if (pair != null)
                                    {
                                        color = pair.m_title.m_color;
                                    }
                                }
                                int checkBoxX, checkBoxY, symbolX, symbolY, titleX, titleY, itemWidth, itemHeight;
                                // UVC computes the checkbox, symbol and title positions for cell
                                // (x, y), which ADD then uses to draw the item and queue its text
                                // into batchText.
                                UVC(legend, e.A, e.C, e.I, offsetX, offsetY, x, y, e.K, e.M, e.O, false, false, out checkBoxX, out checkBoxY, out symbolX, out symbolY, out titleX, out titleY, out itemWidth, out itemHeight, ref legendBoxIndex);
                                ADD(m_viewSmith.m_legendBox, lstSeries[visibleSerieCount], titles[counter].A, color, e.HB, symbolX, symbolY, legend.MTB, titleX, titleY, legend.NTB, legend.OTB, checkBoxX, checkBoxY, legend.m_bShowCheckboxes, ref batchText);
                            }

                            if (success)
                                visibleSerieCount++;

                            counter++;
                        }
                    }
                    // The text batch is drawn only when BID returns a rectangle with positive
                    // width and height. The clip is set to that rectangle and the previous clip
                    // restored afterwards.
                    System.Drawing.RectangleF rect = BID(legend, false);
                    if (rect.Height > 0 && rect.Width > 0)
                    {
                        System.Drawing.RectangleF prevClipRect = m_rd.GetClipRect();
                        m_rd.SetClipRect(rect);
                        m_rd.DrawRotatedStringBatch(batchText, false);
                        m_rd.SetClipRect(prevClipRect);
                    }
                }

                else if (legend.m_layout == LegendBoxLayout.Vertical || legend.m_layout == LegendBoxLayout.VerticalColumnSpan)
                {
                    //draw titles column
                    int offsetX = legend.m_horizontalScrollBar != null ? (int)legend.m_horizontalScrollBar.Value : 0;
                    int offsetY = legend.m_verticalScrollBar != null ? (int)legend.m_verticalScrollBar.Value : 0;
                    List<Arction.RenderingDefinitions.BatchTextDrawItem> batchText = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
                    // The vertical layout swaps the loop bounds, with the outer loop over e.L and
                    // the inner over e.J. HWC receives x and y in the opposite order to the
                    // horizontal case.
                    for (int x = 0; x < e.L; x++)
                    {
                        for (int y = 0; y < e.J; y++)
                        {
                            if (counter >= titles.Count)
                                break;  //break out if reached max count
                            if (titles[counter].F) //category
                            {
                                HWC(legend, e.A, e.C, x, y, e.M, e.K, offsetX, offsetY, e.I, e.HB, legend.m_colorCategory, titles, counter, out success, batchText);
                            }
                            else //series
                            {
                                success = true;
                                color = legend.m_colorSeriesTitle;
                                if (legend.m_bUseSeriesTitlesColors)
                                {
                                    Arction.Wpf.Charting.SeriesRound.SeriesBaseRound pair = lstSeries[visibleSerieCount] as Arction.Wpf.Charting.SeriesRound.SeriesBaseRound;
                                    if (pair != null)
                                    {
                                        color = pair.m_title.m_color;
                                    }
                                }
                                int checkBoxX, checkBoxY, symbolX, symbolY, titleX, titleY, itemWidth, itemHeight;
                                // VVC takes the place of UVC here and is given y before x.
                                VVC(legend, e.A, e.C, e.I, offsetX, offsetY, y, x, e.K, e.M, e.O, false, false, out checkBoxX, out checkBoxY, out symbolX, out symbolY, out titleX, out titleY, out itemWidth, out itemHeight, ref legendBoxIndex);
                                ADD(m_viewSmith.m_legendBox, lstSeries[visibleSerieCount], titles[counter].A, color, e.HB, symbolX, symbolY, legend.MTB, titleX, titleY, legend.NTB, legend.OTB, checkBoxX, checkBoxY, legend.m_bShowCheckboxes, ref batchText);
                            }

                            if (success)
                                visibleSerieCount++;

                            counter++;
                        }
                    }

                    // Same clipped batch draw as in the horizontal layout.
                    System.Drawing.RectangleF rect = BID(legend, false);
                    if (rect.Height > 0 && rect.Width > 0)
                    {
                        System.Drawing.RectangleF prevClipRect = m_rd.GetClipRect();
                        m_rd.SetClipRect(rect);
                        m_rd.DrawRotatedStringBatch(batchText, false);
                        m_rd.SetClipRect(prevClipRect);
                    }
                }
            }

            // The clip is left at RectangleF.Empty when the legend finishes, the value the
            // annotation routine also starts from.
            m_rd.SetClipRect(System.Drawing.RectangleF.Empty);
        }

        /// <summary>
        /// The Smith view's grid and series through the engine, in the view's unit circle as it is zoomed and panned:
        /// the axis' grid lines (circles of constant resistance, arcs of constant reactance, the custom lines) as the
        /// grid line generator lays them out for the view's radius, their value labels in the font of the axis' units
        /// title (the only font the axis holds), the real axis and the rim in the axis colour, then each series' line
        /// and points.
        /// </summary>
        private void DrawSmithGridAndSeries()
        {
            Arction.Wpf.Charting.Views.ViewSmith.ViewSmith view = m_viewSmith;
            AxisSmith axis = view != null ? view.m_Axis : null;
            // A missing renderer or axis, or a diameter of 0 or less, draws nothing. This also
            // keeps radiusPx positive for the segment counts in AddSmithArc.
            if (m_rd == null || axis == null || view.Diameter <= 0f)
                return;
            // For example, a 400-pixel diameter gives radiusPx = 200, the scale AddSmithArc uses
            // to size its segments.
            float radiusPx = view.Diameter / 2f;
            // Grid draw data is collected first and drawn after all lines are built. Labels are
            // batched so they land above the whole grid.
            List<Arction.RenderingEngine.DrawData> grid = new List<Arction.RenderingEngine.DrawData>();
            List<BatchTextDrawItem> labels = new List<BatchTextDrawItem>();
            if (axis.m_bVisible)
            {
                GridOptionsSmith real = axis.m_GridOptionsReal;
                GridOptionsSmith img = axis.m_GridOptionsImg;
                // Without a units title there is no font, and every grid label is skipped while
                // the lines are still drawn.
                System.Drawing.Font font = axis.m_units != null ? A.OH.FontOf(axis.m_units.m_font) : null;
                foreach (SmithGridLine line in axis.GetGridLines(radiusPx, view.m_rectBounds))
                {
                    // Lines anchored to Real take the real grid options and all others the
                    // imaginary ones. A line's own Options, when set, overrides only the drawing
                    // style; visibility and label switches still come from the axis options.
                    GridOptionsSmith options = line.Anchoring == SmithAxisAnchoring.Real ? real : img;
                    GridOptionsRound style = line.Options ?? options;
                    if (options == null || !options.m_bVisible || !line.IsVisible || double.IsNaN(line.Parameters.Radius))
                        continue;
                    // The arc runs counter-clockwise from its start angle (degrees, unit circle); no sweep is the whole circle.
                    double sweep = ((line.Parameters.AngleEnd - line.Parameters.AngleStart) % 360 + 360) % 360;
                    // Math.Abs keeps a negative radius from the grid line generator usable, and
                    // the angles are converted from degrees to radians here.
                    AddSmithArc(grid, view, line.Parameters.GridCenter.X, line.Parameters.GridCenter.Y, Math.Abs(line.Parameters.Radius), line.Parameters.AngleStart * Math.PI / 180,
                        (sweep == 0 ? 360 : sweep) * Math.PI / 180, radiusPx, style.m_fLineWidth, style.m_enumPattern, style.m_iPatternScale, style.m_color);
                    if (font == null || !options.LabelsVisible)
                        continue;
                    // Resistances on the real axis at the circle's left end (turned along the axis), reactances outside the rim.
                    bool isReal = line.Anchoring == SmithAxisAnchoring.Real;
                    // Reactance labels sit 8 % beyond the rim along the edge point, for example
                    // (0, 1) becomes (0, 1.08). Both points are then mapped to screen coordinates.
                    Arction.RenderingDefinitions.PointFloat place = view.UCValueToCoord(isReal ? line.TextPoint : new Arction.RenderingDefinitions.PointFloat(line.EdgePoint.X * 1.08f, line.EdgePoint.Y * 1.08f), false);
                    // A non-empty TextUnit is used as is. Otherwise the reflection value is shown,
                    // through AbsReal when the owner is not normalized, in "G4" format, so
                    // 0.123456 prints as "0.1235".
                    string text = !string.IsNullOrEmpty(line.TextUnit) ? line.TextUnit : (line.Owner.IsNormalized ? line.Reflection : axis.AbsReal(line.Reflection)).ToString("G4");
                    System.Drawing.RectangleF bounds = System.Drawing.RectangleF.Empty;
                    // Real labels are lifted by one font height and rotated 90 degrees; reactance
                    // labels stay horizontal at the computed point.
                    labels.Add(new BatchTextDrawItem(axis, null, text, isReal ? new Arction.RenderingDefinitions.PointFloat(place.X, place.Y - font.Height) : place, font, style.m_colLabelColor,
                        Alignment.Center, Alignment.Center, isReal ? 90 : 0, ref bounds));
                }
                // The real axis is a straight line from -1 to 1 on the unit circle, styled by the
                // imaginary grid options and shown only when those are visible.
                if (img != null && img.m_bVisible)
                    AddSmithLine(grid, new[] { view.UCValueToCoord(new Arction.RenderingDefinitions.PointFloat(-1, 0), false), view.UCValueToCoord(new Arction.RenderingDefinitions.PointFloat(1, 0), false) }, img.m_fLineWidth, img.m_enumPattern, img.m_iPatternScale, img.m_color);
                // The rim is the unit circle about the origin in the axis colour, solid and 1
                // pixel wide, drawn whenever the axis is visible.
                AddSmithArc(grid, view, 0, 0, 1, 0, 2 * Math.PI, radiusPx, 1f, LinePattern.Solid, 1, axis.m_axisColor);
            }
            m_rd.EnableAntiAlias(true);
            // Each grid draw data is disposed right after it is drawn, since this list holds the
            // only reference to it.
            foreach (Arction.RenderingEngine.DrawData drawData in grid)
            {
                m_rd.DrawWithDrawData(drawData);
                drawData.Dispose();
            }
            if (labels.Count > 0)
                m_rd.DrawRotatedStringBatch(labels, false);
            // A null series list is treated as empty.
            foreach (Arction.Wpf.Charting.SeriesSmith.PointLineSeriesSmith series in view.m_listSmithLineSeries ?? new List<Arction.Wpf.Charting.SeriesSmith.PointLineSeriesSmith>())
            {
                if (series == null || !series.m_bVisible || series.m_aPoints == null || series.m_aPoints.Length == 0)
                    continue;
                List<Arction.RenderingDefinitions.PointFloat> points = new List<Arction.RenderingDefinitions.PointFloat>(series.m_aPoints.Length);
                // Null points are dropped, so coords can be shorter than m_aPoints, and the points
                // that remain are joined directly to each other.
                foreach (SmithSeriesPoint point in series.m_aPoints)
                {
                    if (point != null)
                        points.Add(axis.ValueToCoord(point, false));
                }
                Arction.RenderingDefinitions.PointFloat[] coords = points.ToArray();
                LineStyle style = series.m_lineStyle;
                // A line needs at least two mapped points; a single point can still be drawn as a
                // shape below.
                if (series.m_bLineVisible && style != null && points.Count > 1)
                {
                    // Anti-aliasing follows each series' line style and is reset to off after the
                    // loop.
                    m_rd.EnableAntiAlias(style.m_enumAntiAliasing == LineAntialias.Normal);
                    Arction.RenderingEngine.DrawData line = m_rd.MakeLineDrawData(coords, false, style.m_fWidth, style.m_enumPattern, style.m_iPatternScale, style.m_enumAntiAliasing, style.m_color.ToArgb(), style.KBB, true, false);
                    m_rd.DrawWithDrawData(line);
                    Arction.RenderingEngine.DrawData.Dispose(line);
                }
                if (series.m_bPointsVisible && series.m_pointStyle != null)
                {
                    Arction.RenderingEngine.DrawData shapes = null;
                    // The shapes are built from the same coords as the line, so line and points
                    // match even when null points were dropped.
                    m_rd.MakeShapeListDrawData(ref shapes, coords, ExtensionsClass.ToShapeData(series.m_pointStyle), !series.m_bMouseInteraction, false, null, default(PointColoringTarget));
                    m_rd.DrawWithDrawData(shapes);
                    Arction.RenderingEngine.DrawData.Dispose(shapes);
                }
                series.VG = false;
            }
            m_rd.EnableAntiAlias(false);
        }

        /// <summary>
        /// A grid arc of the Smith view: the circle about (centerX, centerY) of the given radius in unit-circle
        /// coordinates, from the begin angle over the sweep (radians), drawn in screen coordinates of the view.
        /// </summary>
        private void AddSmithArc(List<Arction.RenderingEngine.DrawData> grid, ViewRoundBase view, double centerX, double centerY, double radius, double begin, double sweep, float radiusPx, float width, LinePattern pattern, int patternScale, System.Drawing.Color color)
        {
            // About one segment per 3 pixels of arc length, kept between 8 and 720. For example, a
            // full circle of radius 1 at radiusPx 200 gives 2π · 200 / 3 ≈ 418.9, so 418 segments.
            // Radius 0.01 gives 4 and is raised to 8, and radius 10 is capped at 720.
            int segments = Math.Max(8, Math.Min(720, (int)(Math.Abs(sweep) * radius * radiusPx / 3)));
            Arction.RenderingDefinitions.PointFloat[] points = new Arction.RenderingDefinitions.PointFloat[segments + 1];
            // segments + 1 points run from begin to begin + sweep inclusive, so a full 2π sweep
            // ends exactly on its starting point and closes the circle.
            for (int i = 0; i <= segments; i++)
            {
                double angle = begin + sweep * i / segments;
                // Each point is computed on the unit circle and then mapped through the view's
                // zoom and pan into screen coordinates.
                points[i] = view.UCValueToCoord(new Arction.RenderingDefinitions.PointFloat((float)(centerX + radius * Math.Cos(angle)), (float)(centerY + radius * Math.Sin(angle))), false);
            }
            AddSmithLine(grid, points, width, pattern, patternScale, color);
        }

        /// <summary>
        /// Builds an anti-aliased polyline with default mitering and adds it to the list the caller
        /// draws and disposes. A null result from MakeLineDrawData is simply not added.
        /// </summary>
        private void AddSmithLine(List<Arction.RenderingEngine.DrawData> grid, Arction.RenderingDefinitions.PointFloat[] points, float width, LinePattern pattern, int patternScale, System.Drawing.Color color)
        {
            Arction.RenderingEngine.DrawData drawData = m_rd.MakeLineDrawData(points, false, width, pattern, patternScale, LineAntialias.Normal, color.ToArgb(), LineJointMitering.Default, true, false);
            if (drawData != null)
                grid.Add(drawData);
        }

        /// <summary>The Smith view's visible event markers at their impedances, their labels drawn in one batch.</summary>
        private void DrawSmithEventMarkers()
        {
            if (m_rd == null || m_viewSmith == null || m_viewSmith.m_listEventMarkers == null)
                return;
            List<BatchTextDrawItem> labels = new List<BatchTextDrawItem>();
            foreach (SmithEventMarker marker in m_viewSmith.m_listEventMarkers)
            {
                // Null entries are skipped; every other marker is refreshed through DSC(false)
                // before it is drawn.
                if (marker == null)
                    continue;
                marker.DSC(false);
                // All markers share the labels list, so their text is drawn once after every
                // symbol.
                DrawSmithEventMarker(marker, labels, new PointFloat(0, 0));
            }
            if (labels.Count > 0)
                m_rd.DrawRotatedStringBatch(labels, false);
        }
    }
}
#pragma warning restore 1591
