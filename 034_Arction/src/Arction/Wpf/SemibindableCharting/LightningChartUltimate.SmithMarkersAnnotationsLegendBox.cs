/*
 * Draws the Smith chart's event markers, annotations and legend box through the shared renderer
 * `m_rd`. Each annotation is drawn in a fixed order: drop shadow, marker line, filled box, border,
 * text and arrow tips. The stencil and anti-alias state that one step switches on, it switches off
 * again before the next step. Text is not drawn at once: annotations and legend items append
 * `BatchTextDrawItem`s to a list, and each method draws that list in one `DrawRotatedStringBatch`
 * call at its end. The legend box collects its series first, then walks a row/column grid to place
 * each item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Arction.Wpf.SemibindableCharting.Annotations;
using Arction.Wpf.SemibindableCharting.EventMarkers;
using Arction.Wpf.SemibindableCharting.SeriesRound;
using Arction.Wpf.SemibindableCharting.Titles;
using Arction.Wpf.SemibindableCharting.Views;
using Arction.Wpf.SemibindableCharting.Views.ViewRound;
using Arction.Wpf.SemibindableCharting.Views.ViewSmith;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using DefaultColors = Arction.RenderingDefinitions.DefaultColors;

namespace Arction.Wpf.SemibindableCharting
{
    public sealed partial class LightningChartUltimate : System.Windows.Controls.ContentControl, System.Windows.IWeakEventListener, IChartNode, A.A, System.IDisposable
    {
        #region Functions (SMITH)

        /// <summary>
        /// Draws one event marker at its page position plus its offset. If the marker is drawn, its
        /// symbol rectangle's X and Y are stored back on the marker. `list` is passed by ref to
        /// `BKD`, so any text it produces goes into the caller's batch list.
        /// </summary>
        void DrawSmithEventMarker(SmithEventMarker emSmith, List<Arction.RenderingDefinitions.BatchTextDrawItem> list, Arction.RenderingDefinitions.PointFloat ViewSmithOffset)
        {
            // Returns before drawing anything while `MIC` is set.
            if (emSmith.MIC)
                return;

            // Adds the marker's `m_offset`, converted by `YB`, to `LN`. The drawing position is
            // therefore the base point shifted by the offset.
            Arction.RenderingDefinitions.PointFloat point = emSmith.LN + Arction.Wpf.SemibindableCharting.ExtensionsClass.YB(emSmith.m_offset);

            //Clipping
            bool bClipMarker = emSmith.ClipInsideGraph && ViewSmith.YLE(point, false).PTD().SqSum() > 1.0;
            // The point is mapped back through `YLE`, and the squared sum of the result is
            // compared with 1.0, i.e. with the unit circle. For example, (0.6, 0.9) gives 0.36 +
            // 0.81 = 1.17 > 1, so it is clipped when `ClipInsideGraph` is set. (0.6, 0.7) gives
            // 0.85 and is drawn.
            if (!bClipMarker)
            {
                // `BKD` draws the symbol as a `PointShapeStyle` and fills `m_rectSymbolPage0`. The
                // two lines below read that rectangle, so they must stay after this call.
                BKD<PointShapeStyle>(point.X, point.Y, emSmith, 0, ref list, false, true, null);
                // The float coordinates are cast to int, which truncates toward zero: 12.9 becomes
                // 12.
                emSmith.YM = (int)emSmith.m_rectSymbolPage0.X;
                emSmith.ZM = (int)emSmith.m_rectSymbolPage0.Y;
            }
        }

        #endregion

        #region Annotations
        /// <summary>
        /// Draws every annotation of the Smith view in list order. Text of annotations with layer
        /// grouping goes into one shared list, and that list is drawn after the loop.
        /// </summary>
        private void DrawAnnotations_PW()
        {
            //For each annotation
            var list = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();

            // Each annotation goes through its own shadow, box, border, text and arrow-tip steps.
            // Later annotations paint over earlier ones.
            foreach (var annotation in m_viewSmith.m_listAnnotations)
            {
                // Calls `XDC` with the view whenever `F` or `H` is still null, before the
                // visibility test. Annotations that are hidden are therefore set up as well.
                if (annotation.F == null || annotation.H == null)
                {
                    annotation.XDC(m_viewSmith);
                }

                //Visibility
                if (annotation.m_bVisible == false || annotation.PB == null)
                {
                    // Hidden annotations, and those whose `PB` is null, are skipped. They add
                    // nothing to the text list either.
                    continue;
                }

                //Positions
                if (annotation.UC[0])
                    annotation.IGC(-1, -1, 0);

                // An empty rectangle is passed as the clip for each annotation. The legend code
                // below uses the same value when it finishes.
                System.Drawing.RectangleF rectClip = System.Drawing.RectangleF.Empty;


                m_rd.SetClipRect(rectClip);

                //Draw Data
                object ddDropShadow = null;
                bool bAllWithAA = false;
                object ddMarkerPath = null, ddMarkerBorders = null, ddRoundRectangleLines = null, ddRoundRectangleEdges = null, ddLineStyleBorder = null, ddBoxFill = null, ddTextBackground = null;
                object ddArrowTipTriangle = null; object ddArrowTipTrianglesDouble = null; object[] ddArrowTipTrianglesRound = null; object ddArrowTipTriangleExternal = null;

                object ddMouseHighlight = null;

                // `pos` is the centre of the box and `size` its width and height. Both are read
                // after `IGC` may have refreshed the positions, so they reflect that update.
                var pos = annotation.VD;
                var size = annotation.XD;
                //
                var pt = annotation.KD;
                var pt2 = annotation.MD;
                //
                //Tooltip shadow
                if (annotation.m_shadow.m_bVisible)
                {
                    // The shadow data is only taken when the shadow is visible. Otherwise it stays
                    // null, and the shadow block below draws nothing.
                    ddDropShadow = annotation.DC;
                }
                ddMarkerPath = annotation.RB;
                ddMarkerBorders = annotation.TB;
                ddTextBackground = annotation.VB;
                ddRoundRectangleLines = annotation.ZB;
                ddRoundRectangleEdges = annotation.BC;
                ddLineStyleBorder = annotation.XB;
                ddArrowTipTriangle = annotation.LC;
                ddArrowTipTrianglesDouble = annotation.HC;
                ddArrowTipTrianglesRound = annotation.FC;
                ddArrowTipTriangleExternal = annotation.JC;
                //------------------Drop Shadow-----------------------------
                if (annotation.m_shadow.m_bVisible)
                {
                    // The shadow shape is written into the stencil first. Then a solid rectangle
                    // filled with the shadow colour is drawn, offset by the shadow's X/Y. For
                    // example, pos (100, 50), size 40×20 and offset (3, 4) give the rectangle x =
                    // 100 − 20 + 3 = 83, y = 50 − 10 + 4 = 44, 40×20.
                    if (ddDropShadow != null)
                    {
                        m_rd.EnableAntiAlias(true);
                        m_rd.ClearStencil(SU, 0);
                        m_rd.DrawDataAsStencil(ddDropShadow);
                        if (ddMouseHighlight != null)
                            m_rd.DrawDataAsStencil(ddMouseHighlight);

                        var rect1 = new System.Drawing.RectangleF(pos.X - size.Width/2 + annotation.m_shadow.m_offset.m_iX, pos.Y - size.Height/2 + annotation.m_shadow.m_offset.m_iY, size.Width, size.Height);

                        // The `Fill` is created with a null parent. It is disposed right after
                        // `IHD` draws with it.
                        Fill fill = new Fill((IChartNode)null);
                        fill.m_color = annotation.m_shadow.m_color;
                        fill.m_enumGradientFillType = GradientFill.Solid;
                        IHD(rect1, annotation.ZD, fill, false, System.Drawing.RectangleF.Empty, annotation.m_dAngle, BorderType.None, 0, System.Drawing.Color.Transparent, System.Drawing.Color.Transparent, true /*bDrawShadow*/);


                        m_rd.DisableStencil();
                        m_rd.EnableAntiAlias(false);

                        fill.Dispose(); fill = null;
                    }

                }

                //-------------------------Marker line-----------------------
                if (ddMarkerPath != null)
                {
                    // Anti-aliasing for the marker line follows the arrow line style. It is reset
                    // to off at the end of this block only if this block turned it on.
                    bool bAntiAlias1 = (annotation.m_lineStyleArrow.m_enumAntiAliasing != LineAntialias.None);
                    if (bAntiAlias1)
                        m_rd.EnableAntiAlias(true);

                    // When the box has round-rectangle edges, the stencil is set to the `FZ`
                    // background with the box edges cleared out of it. The marker line is then not
                    // drawn over the box outline.
                    if (ddRoundRectangleEdges != null) //Need to clip with no antialias
                    {
                        m_rd.ClearStencil(SU, 0);

                        // `FZ` is built on demand by `VAD(KS, JS)` before it is used as a stencil.
                        if (FZ == null)
                        {
                            VAD(KS, JS);
                        }
                        m_rd.DrawDataAsStencil(FZ);//Clip with background :)

                        m_rd.ClearDataFromStencil(ddRoundRectangleEdges); //Don't write on edges
                    }
                    // The marker path, the marker borders and the text background are all drawn
                    // under the same stencil and anti-alias state.
                    m_rd.DrawWithDrawData(ddMarkerPath);

                    bAllWithAA = true;
                    if (ddMarkerBorders != null)
                        m_rd.DrawWithDrawData(ddMarkerBorders);

                    if (ddTextBackground != null)
                        m_rd.DrawWithDrawData(ddTextBackground);


                    // The stencil is only disabled when this block enabled it, that is, when edge
                    // data exists.
                    if (ddRoundRectangleEdges != null)
                        m_rd.DisableStencil();

                    if (bAntiAlias1)
                        m_rd.EnableAntiAlias(false);
                }

                //----------------Draws rectangle, but sets stencil so text will be written on the empty place----
                //Has to be last, because it sets stencil
                if (ddRoundRectangleEdges != null)
                {
                    // `bAllWithAA` is true only when the border is visible and its anti-aliasing
                    // is `Normal`. When it is false, anti-aliasing is turned on just while the
                    // stencil is written, and turned off before the fill.
                    bAllWithAA = (annotation.m_bBorderVisible && annotation.m_lineStyleBorder.m_enumAntiAliasing == LineAntialias.Normal);
                    if (!bAllWithAA)
                        m_rd.EnableAntiAlias(true);

                    // The stencil is reset and loaded with the border outline and its interior.
                    // The fill below is then limited to the box shape.
                    m_rd.ClearStencil(SU, 0);
                    m_rd.DrawDataAsStencil(ddRoundRectangleEdges);//Set stencil (Border with it's interior)

                    if (ddMouseHighlight != null)
                        m_rd.DrawDataAsStencil(ddMouseHighlight);//Set STENCIL

                    if (ddRoundRectangleLines != null) //Need to clip with no antialias
                    {
                        // Only the three rounded styles add the inner rectangle lines to the
                        // stencil. Other styles leave the stencil as the edge shape alone.
                        if (annotation.m_style == AnnotationStyle.RoundedCallout || annotation.m_style == AnnotationStyle.RoundedRectangle || annotation.m_style == AnnotationStyle.RoundedRectangleArrow) //Clip with inner rectangle
                            m_rd.DrawDataAsStencil(ddRoundRectangleLines);//Set Stencil
                    }

                    if (!bAllWithAA)
                        m_rd.EnableAntiAlias(false);
                    // The box rectangle is centred on `pos`. For example, pos (100, 50) with size
                    // 40×20 gives (80, 40, 40, 20). The same rectangle is reused for the highlight
                    // overlay.
                    var rect1 = new System.Drawing.RectangleF(pos.X - size.Width/2, pos.Y - size.Height/2, size.Width, size.Height);
                    IHD(rect1, annotation.ZD, annotation.m_fill, false, System.Drawing.RectangleF.Empty, annotation.m_dAngle, BorderType.None, 0, System.Drawing.Color.Transparent, System.Drawing.Color.Transparent, true /*bDrawShadow*/);

                    //Mouse highlight
                    if (annotation.I != MouseOverHighlight.None && !annotation.L)
                    {
                        // The overlay uses alpha 100 over the fill. `Blink` takes its colour from
                        // `UR` and increments `IS` each time it is drawn. `Simple` uses
                        // `DefaultColors.K`. It is only drawn when `I` is not `None` and `L` is
                        // false.
                        if (annotation.m_mouseHighlight == MouseOverHighlight.Blink || annotation.m_mouseHighlight == MouseOverHighlight.Simple)
                        {
                            System.Drawing.Color color = DefaultColors.K;
                            if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
                            {
                                color = UR;
                                this.IS++;
                            }
                            else if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
                            {
                                color = DefaultColors.K;
                            }

                            Fill fill_Belt = new Fill((IChartNode)null);
                            fill_Belt.m_color = System.Drawing.Color.FromArgb(100, color);
                            fill_Belt.m_enumStyle = RectFillStyle.ColorOnly;
                            fill_Belt.m_enumGradientFillType = GradientFill.Solid;
                            IHD(rect1, annotation.ZD, fill_Belt, false, System.Drawing.RectangleF.Empty, annotation.m_dAngle, BorderType.None, 0, System.Drawing.Color.Transparent, System.Drawing.Color.Transparent, true /*bDrawShadow*/);
                            fill_Belt.Dispose();
                            fill_Belt = null;
                        }
                    }
                    // The stencil is disabled here, after the fill and any highlight. The border
                    // and text steps then draw without the box clip.
                    m_rd.DisableStencil();
                }


                //----------------Border Line-----------------------
                if (ddLineStyleBorder != null)
                {
                    // The border is drawn by `SZC` with anti-aliasing taken from the border line
                    // style. The local reference is cleared afterwards.
                    bool bAntiAlias1 = (annotation.m_lineStyleBorder.m_enumAntiAliasing != LineAntialias.None);
                    if (bAntiAlias1)
                        m_rd.EnableAntiAlias(true);
                    SZC(0, annotation, ddLineStyleBorder);
                    ddLineStyleBorder = null;
                    if (bAntiAlias1)
                        m_rd.EnableAntiAlias(false);
                }

                //-----------Annotation TEXT-------------------
                if (annotation.m_textStyle.m_bVisible)
                {
                    // `GE` is emptied before `RJD` refills it from the two text anchor points `pt`
                    // and `pt2`. Without this, text from earlier frames would pile up.
                    annotation.GE.Clear();
                    RJD(annotation, pt, pt2);

                    //Add to layer grouping //Tämä tehdään nyt viimeisessä renderöinnin vaiheessa yhdessä muiden batch stringien kanssa.
                    if (annotation.m_bLayerGrouping)
                        list.AddRange(annotation.GE);
                }

                // -------------Marker Arrow Tip------------------
                if (annotation.L)
                {
                    // Arrow tips are only drawn when `L` is set. Anti-aliasing is forced on for
                    // all tip kinds and turned off once at the end of the block.
                    m_rd.EnableAntiAlias(true);
                    if (ddArrowTipTriangle != null)
                    {
                        object ddArrowTipTriangleExternalTemp = null;
                        // A temporary highlighted copy of the triangle is made with value 50 when
                        // `VC` or `ZC` matches this tip kind. The copy is disposed right after
                        // drawing; the annotation's own draw data is only drawn, never disposed
                        // here.
                        if (annotation.VC == Arction.Wpf.SemibindableCharting.Annotations.AnnotationBase.f.J || annotation.ZC == Arction.Wpf.SemibindableCharting.Annotations.AnnotationBase.j.J)  //Mouse Highlight
                        {
                            if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
                            {
                                ddArrowTipTriangleExternalTemp = m_rd.MakeHighlightedTriangleDrawData(ddArrowTipTriangle, DefaultColors.K, 50);
                            }
                            else if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
                            {
                                ddArrowTipTriangleExternalTemp = m_rd.MakeHighlightedTriangleDrawData(ddArrowTipTriangle, UR, 50);
                                this.IS++;
                            }
                        }

                        //Draw
                        if (ddArrowTipTriangleExternalTemp != null)
                        {
                            m_rd.DrawWithDrawData(ddArrowTipTriangleExternalTemp);
                            Arction.RenderingEngine.DrawData.DisposeAndNull(ref ddArrowTipTriangleExternalTemp);
                        }
                        else
                        {
                            m_rd.DrawWithDrawData(ddArrowTipTriangle);
                            ddArrowTipTriangle = null;
                        }
                    }
                    if (ddArrowTipTrianglesDouble != null)
                    {
                        object ddArrowTipTriangleExternalTemp = null;
                        // Handles the double tip the same way as the single tip, but checks the
                        // `I` members of `f` and `j`.
                        if (annotation.VC == Arction.Wpf.SemibindableCharting.Annotations.AnnotationBase.f.I || annotation.ZC == Arction.Wpf.SemibindableCharting.Annotations.AnnotationBase.j.I)  //Mouse Highlight
                        {
                            if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
                            {
                                ddArrowTipTriangleExternalTemp = m_rd.MakeHighlightedTriangleDrawData(ddArrowTipTrianglesDouble, DefaultColors.K, 50);
                            }
                            else if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
                            {
                                ddArrowTipTriangleExternalTemp = m_rd.MakeHighlightedTriangleDrawData(ddArrowTipTrianglesDouble, UR, 50);
                                this.IS++;
                            }
                        }

                        //Draw
                        if (ddArrowTipTriangleExternalTemp != null)
                        {
                            m_rd.DrawWithDrawData(ddArrowTipTriangleExternalTemp);
                            Arction.RenderingEngine.DrawData.DisposeAndNull(ref ddArrowTipTriangleExternalTemp);
                        }
                        else
                        {
                            m_rd.DrawWithDrawData(ddArrowTipTrianglesDouble);
                            ddArrowTipTrianglesDouble = null;
                        }
                    }
                    if (ddArrowTipTrianglesRound != null)
                    {
                        for (int i = 0; i < ddArrowTipTrianglesRound.Length; i++)
                        {
                            object ddArrowTipTrianglesRound_Highlight = null;
                            // Each round tip is highlighted on its own: either all of them, when
                            // `VC` equals `f.H`, or just the one whose index equals `XC`. For
                            // example, `XC` = 2 highlights only element 2.
                            if (annotation.VC == Arction.Wpf.SemibindableCharting.Annotations.AnnotationBase.f.H || annotation.XC == i) //Mouse Highlight
                            {
                                if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
                                {
                                    ddArrowTipTrianglesRound_Highlight = m_rd.MakeHighlightedTriangleDrawData(ddArrowTipTrianglesRound[i], DefaultColors.K, 50);
                                }
                                else if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
                                {
                                    ddArrowTipTrianglesRound_Highlight = m_rd.MakeHighlightedTriangleDrawData(ddArrowTipTrianglesRound[i], UR, 50);
                                    this.IS++;
                                }
                            }

                            if (ddArrowTipTrianglesRound_Highlight != null)
                            {
                                m_rd.DrawWithDrawData(ddArrowTipTrianglesRound_Highlight);
                                Arction.RenderingEngine.DrawData.DisposeAndNull(ref ddArrowTipTrianglesRound_Highlight);
                            }
                            else
                            {
                                m_rd.DrawWithDrawData(ddArrowTipTrianglesRound[i]);
                            }
                        }

                        ddArrowTipTrianglesRound = null;
                    }
                    if (ddArrowTipTriangleExternal != null)
                    {
                        object ddArrowTipTriangleExternalTemp = null;
                        // Handles the external tip like the others, but checks the `F` members of
                        // `f` and `j`.
                        if (annotation.VC == Arction.Wpf.SemibindableCharting.Annotations.AnnotationBase.f.F || annotation.ZC == Arction.Wpf.SemibindableCharting.Annotations.AnnotationBase.j.F)  //Mouse Highlight
                        {
                            if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
                            {
                                ddArrowTipTriangleExternalTemp = m_rd.MakeHighlightedTriangleDrawData(ddArrowTipTriangleExternal, DefaultColors.K, 50);
                            }
                            else if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
                            {
                                ddArrowTipTriangleExternalTemp = m_rd.MakeHighlightedTriangleDrawData(ddArrowTipTriangleExternal, UR, 50);
                                this.IS++;
                            }
                        }

                        //Draw
                        if (ddArrowTipTriangleExternalTemp != null)
                        {
                            m_rd.DrawWithDrawData(ddArrowTipTriangleExternalTemp);
                            Arction.RenderingEngine.DrawData.DisposeAndNull(ref ddArrowTipTriangleExternalTemp);
                        }
                        else
                        {
                            m_rd.DrawWithDrawData(ddArrowTipTriangleExternal);
                            ddArrowTipTriangleExternal = null;
                        }
                    }

                    m_rd.EnableAntiAlias(false);
                }

            }

            // All annotation text gathered for layer grouping is drawn in one batch here, on top
            // of every annotation's shapes.
            m_rd.DrawRotatedStringBatch(list, false);

        }

        #region Authored
        /// <summary>
        /// Draws the Smith view's legend box. `legendLayout` supplies the origin, the grid size
        /// (`J` rows, `L` columns), the item metrics and `HB`, which are passed on to the item
        /// helpers.
        /// </summary>
        private void DrawLegendBox_PW(A.XH legendLayout)
        {
            // Nothing is drawn without a renderer, or when the legend box is missing or hidden.
            if (m_rd == null)
                return;

            if (m_viewSmith.m_legendBox == null)
                return;

            if (!m_viewSmith.m_legendBox.m_bVisible)
                return;

            m_rd.EnableAntiAlias(false);
            var lb = m_viewSmith.m_legendBox;

            // As with annotations, `XDC` is called with the view when `F` or `H` is still null.
            if (lb.F == null || lb.H == null)
            {
                lb.XDC(m_viewSmith);
            }

            // `ZYC` is called with the layout values before any item is placed.
            ZYC(lb, legendLayout.A, legendLayout.C, legendLayout.F, legendLayout.H, legendLayout.I, false);

            // `iTotalItemCount` indexes `lstAreaItems`, one entry per grid slot. `iUsedItemCount`
            // indexes `objects`, which only grows for used items. The non-main branch always
            // counts an item as used, so the two indexes advance together there.
            int iUsedItemCount = 0;
            var lstAreaItems = new List<A.JH>();
            var objects = new List<object>();
            int iTotalItemCount = 0;
            bool bItemUsed;
            System.Drawing.Color colorTitle;

            // The list of series comes from `FIC`. If it is empty, only the box drawn by `ZYC`
            // remains.
            var seri = m_viewSmith.FIC();
            if (seri.Count>0)
            {
                
                foreach (var ser in seri)
                {
                    // A series with `MIC` set returns from the whole method. No legend item is
                    // drawn, and the final clip reset is skipped.
                    if (ser.MIC)
                        return;

                    // Series hidden from the legend get no item. Later items then move up to fill
                    // the grid.
                    if (!ser.m_bShowInLegendBox)
                        continue;

                    // Each item carries the series title text and an empty rectangle, with false
                    // as its third argument. The series itself goes into `objects` at the same
                    // index.
                    lstAreaItems.Add(new A.JH(ser.m_title.m_strTitleText, System.Drawing.Rectangle.Empty, false));
                    objects.Add(ser);
                }

                {
                    //Control item container
                    PointInt itemContainerRect = default(PointInt);

                    //Layout : HorizontalWrap
                    if (lb.m_layout == LegendBoxLayout.HorizontalRowSpan || lb.m_layout == LegendBoxLayout.HorizontalWrap)
                    {
                        // Scroll offsets are the scroll bars' values truncated to int, or 0 when a
                        // bar is absent. They are passed to the position helpers to shift the
                        // items.
                        int iHorizontalScrollValue = (lb.m_horizontalScrollBar != null ? (int)lb.m_horizontalScrollBar.Value : 0);
                        int iVerticalScrollValue = (lb.m_verticalScrollBar != null ? (int)lb.m_verticalScrollBar.Value : 0);
                         var list = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
                        // Horizontal layouts fill the grid row by row. For example, 5 items in 2
                        // rows × 3 columns give items 0–2 in row 0 and items 3–4 in row 1.
                        for (int row = 0; row < legendLayout.J; row++)
                        {
                            for (int column = 0; column < legendLayout.L; column++)
                            {

                                // The `break` only leaves the column loop. Every remaining row
                                // breaks again at once, so no slot past the last item is drawn.
                                if (iTotalItemCount >= lstAreaItems.Count)
                                    break;
                                //Main style item?
                                if (lstAreaItems[iTotalItemCount].F)
                                {
                                    OYC(lb, legendLayout.A, legendLayout.C, column, row, legendLayout.M, legendLayout.K, iHorizontalScrollValue, iVerticalScrollValue, legendLayout.I, legendLayout.HB, lb.m_colorCategory, lstAreaItems, iTotalItemCount, out bItemUsed, list);
                                }
                                else
                                {
                                    // Every item in this branch counts as used. Its title colour
                                    // is the box's series title colour, or the series' own title
                                    // colour when `m_bUseSeriesTitlesColors` is set and the object
                                    // is a `SeriesBaseRound`.
                                    bItemUsed = true;
                                    colorTitle = lb.m_colorSeriesTitle;
                                    if (lb.m_bUseSeriesTitlesColors)
                                    {
                                        var series = objects[iUsedItemCount] as SeriesBaseRound;
                                        if (series != null)
                                            colorTitle = series.m_title.m_color;
                                    }
                                    int iX0, iY0, iX1, iY1, iX2, iY2, iX3, iY3;
                                    // `BYC` works out the item's corner coordinates from the grid
                                    // cell and the scroll offsets. Only points 0, 1 and 2 are
                                    // passed on to `HFD`.
                                    BYC(lb, legendLayout.A, legendLayout.C, legendLayout.I, iHorizontalScrollValue, iVerticalScrollValue, row, column, legendLayout.K, legendLayout.M, legendLayout.O, false, false, out iX0, out iY0, out iX1, out iY1, out iX2, out iY2, out iX3, out iY3, ref itemContainerRect);
                                    // `HFD` draws the item, with a checkbox when
                                    // `m_bShowCheckboxes` is set, and adds its text to `list` for
                                    // the batch below.
                                    HFD(m_viewSmith.m_legendBox, objects[iUsedItemCount], lstAreaItems[iTotalItemCount].A, colorTitle, legendLayout.HB, iX1, iY1, lb.PTB, iX2, iY2, lb.QTB, lb.RTB, iX0, iY0, lb.m_bShowCheckboxes, ref list);
                                }

                                //Count used legend items
                                if (bItemUsed)
                                    iUsedItemCount++;

                                //Increase total count
                                iTotalItemCount++;
                            }
                        }

                        //Don't draw over the edge
                        var r = IKD(lb, false);
                        //
                        if (r.Height > 0 && r.Width > 0)
                        {
                            // Text is drawn clipped to the rectangle from `IKD`, and the previous
                            // clip is restored afterwards. If that rectangle has no area, the
                            // legend text of this layout is not drawn at all.
                            var _oldClip = m_rd.GetClipRect();
                            m_rd.SetClipRect(r);
                            m_rd.DrawRotatedStringBatch(list, false);
                            m_rd.SetClipRect(_oldClip);
                        }

                    }
                    //Layout : VerticalColumn
                    else if (lb.m_layout == LegendBoxLayout.Vertical || lb.m_layout == LegendBoxLayout.VerticalColumnSpan)
                    {
                        int iHorizontalScrollValue = (lb.m_horizontalScrollBar != null ? (int)lb.m_horizontalScrollBar.Value : 0);
                        int iVerticalScrollValue = (lb.m_verticalScrollBar != null ? (int)lb.m_verticalScrollBar.Value : 0);
                        //
                        var list = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
                        // Vertical layouts fill column by column. For example, 5 items in 2 rows ×
                        // 3 columns give items 0–1 in column 0, 2–3 in column 1 and 4 in column 2.
                        for (int column = 0; column < legendLayout.L; column++)
                        {
                            for (int row = 0; row < legendLayout.J; row++)
                            {
                                if (iTotalItemCount >= lstAreaItems.Count)
                                    break;

                                //Main style item?
                                if (lstAreaItems[iTotalItemCount].F)
                                    OYC(lb, legendLayout.A, legendLayout.C, column, row, legendLayout.M, legendLayout.K, iHorizontalScrollValue, iVerticalScrollValue, legendLayout.I, legendLayout.HB, lb.m_colorCategory, lstAreaItems, iTotalItemCount, out bItemUsed, list);
                                else
                                {
                                    bItemUsed = true;
                                    colorTitle = lb.m_colorSeriesTitle;
                                    if (lb.m_bUseSeriesTitlesColors)
                                    {
                                        var series = objects[iUsedItemCount] as SeriesBaseRound;
                                        if (series != null)
                                            colorTitle = series.m_title.m_color;
                                    }
                                    int iX0, iY0, iX1, iY1, iX2, iY2, iX3, iY3;
                                    // `CYC` is the column-major counterpart of `BYC`, called with
                                    // the same arguments. It fills the same corner outputs for
                                    // `HFD`.
                                    CYC(lb, legendLayout.A, legendLayout.C, legendLayout.I, iHorizontalScrollValue, iVerticalScrollValue, row, column, legendLayout.K, legendLayout.M, legendLayout.O, false, false, out iX0, out iY0, out iX1, out iY1, out iX2, out iY2, out iX3, out iY3, ref itemContainerRect);
                                    HFD(m_viewSmith.m_legendBox, objects[iUsedItemCount], lstAreaItems[iTotalItemCount].A, colorTitle, legendLayout.HB, iX1, iY1, lb.PTB, iX2, iY2, lb.QTB, lb.RTB, iX0, iY0, lb.m_bShowCheckboxes, ref list);
                                }

                                //Count used legend items
                                if (bItemUsed)
                                    iUsedItemCount++;

                                //Increase total count
                                iTotalItemCount++;
                            }
                        }
                        //
                        var r = IKD(lb, false);
                        //
                        if (r.Height > 0 && r.Width > 0)
                        {
                            // As in the horizontal branch, the batched item text is clipped to the
                            // legend box interior, and the old clip is then restored.
                            var _oldClip = m_rd.GetClipRect();
                            m_rd.SetClipRect(r);
                            m_rd.DrawRotatedStringBatch(list, false);
                            m_rd.SetClipRect(_oldClip);
                        }
                    }


                }
            }

            //Clip
            m_rd.SetClipRect(System.Drawing.Rectangle.Empty);
            
        }
        #endregion
        #endregion
    }
}
