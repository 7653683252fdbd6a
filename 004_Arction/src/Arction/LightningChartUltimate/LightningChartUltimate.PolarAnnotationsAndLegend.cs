/*
 * Draws the polar view's annotations and its legend box for the chart control, both through the
 * shared renderer m_rd. RenderViewPolarAnnotations walks the view's annotation list. For each
 * visible annotation it may refresh the owners and level-0 values, then layers the shadow, arrow
 * and content textures, the filled body with an optional hover tint, the border and the text, and,
 * for a selected annotation, its handles. Most of these stages are bracketed by GraphicsFBO(true)
 * and GraphicsFBO(false) calls. RenderViewPolarLegendBox first measures every visible series,
 * sector and category label to size a grid of rows and columns. It then positions the box, paints
 * its background and outline, and walks the entries again to place headings and checkbox items in
 * that grid. Blink highlighting in both methods adds to the shared counter OM.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Arction.LightningChartUltimate.Annotations;
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.SeriesPolar;
using Arction.LightningChartUltimate.Views.ViewPolar;
using SharpDX.Direct3D9;
using Color = System.Drawing.Color;
using Font = System.Drawing.Font;
using Rectangle = System.Drawing.Rectangle;
using RectangleF = System.Drawing.RectangleF;

namespace Arction.LightningChartUltimate
{
    /// <summary>
    ///     Chart control.
    /// </summary>
    public sealed partial class LightningChartUltimate : UserControl, IChartNode
    {
        #region PRIVATE METHODS

        /// <summary>
        /// Draws every annotation of the polar view for the current frame. Each visible annotation
        /// with a non-null EB goes through fixed stages in this order: shadow, content-arrow
        /// textures, body volume with optional hover tint, border, text preparation and, if
        /// selected, its handles. Later stages paint over earlier ones, so reordering them changes
        /// what ends up on top. Text is not drawn per annotation: blocks of annotations with
        /// m_bLayerGrouping set are gathered into vec and drawn together after the loop.
        /// </summary>
        private void RenderViewPolarAnnotations()
        {
            // Calculate other sizes.
            int sideW = m_viewPolar.GetAvailWidth();
            int sideH = m_viewPolar.GetAvailHeight();
            // IP is refreshed once per call from the available width and height, before any
            // annotation is processed, rather than once per annotation.
            IP = Views.ViewPolar.ViewPolar.GetDiameter(sideW, sideH);

            // Render in the annotation layer.
            var vec = new List<GdiHelper>();

            // Render each annotation.
            foreach (AnnotationPolar a in m_viewPolar.m_listAnnotations)
            {
                // An annotation whose A or B link is missing has its owners reattached to this
                // view before any other field is read. The check comes before the visibility test,
                // so it also runs for hidden annotations.
                if (a.A == null || a.B == null) a.SetSubNodeOwners(m_viewPolar);

                // On render check that all view level coordinates are up to date before using them.
                if (a.m_bVisible && a.EB != null)
                {
                    #region Calculate values

                    // When flag JC[0] is set, CRB is called with -1, -1 and level 0, so level-0
                    // values are refreshed before the positions and textures below are read from
                    // the annotation.
                    if (a.JC[0]) a.CRB(-1, -1, 0); // Recalc only level 0.

                    #endregion

                    #region Create textures

                    ATexture shapeArrow = null;
                    // An empty rectangle is handed to AddGcCoverage before this annotation draws
                    // anything. The legend method makes the same call at its end, where it is
                    // marked as a reset.
                    m_rd.AddGcCoverage(RectangleF.Empty);
                    // doneArrow is set after the content arrow is drawn and assigned again in the
                    // body stage, where its value decides whether graphics mode is toggled around
                    // the target setup.
                    bool doneArrow = false;

                    // Every texture local starts as null and is then filled from the annotation's
                    // cached texture fields. A stage whose texture is still null is skipped, so
                    // the work done per annotation depends on which caches exist.
                    ATexture shape = null;
                    ATexture shapeBorder = null;
                    ATexture shapeContentArrow = null;
                    ATexture shapeContent = null;
                    ATexture shapeLastArrow = null;
                    ATexture shapeLeftArrow = null;
                    ATexture shapeTopArrow = null;
                    ATexture shapeRightArrow = null;
                    ATexture shapeBottomArrow = null;
                    ATexture[] shapeSideArrows = null;
                    ATexture shapeText = null;

                    // Positions and size are read from the annotation once per frame. posLinkStart
                    // is the centre of both the shadow and the body rectangles, and the content
                    // start and end points are passed to text preparation.
                    PointFloat posLinkStart = a.m_posLinkStart;
                    SizeFloat shapeSize = a.m_shapeSize;

                    PointFloat posContentStart = a.m_ContentPositionStart;
                    PointFloat posContentEnd = a.m_ContentPositionEnd;

                    // SB feeds the shadow stage; GB, IB and KB the content-arrow stage; QB and OB
                    // the body render targets; MB the border; AC, WB, UB and YB the selection
                    // handles.
                    shape = a.SB;
                    shapeContentArrow = a.GB;
                    shapeContent = a.IB;
                    shapeBottomArrow = a.KB;
                    shapeRightArrow = a.QB;
                    shapeBorder = a.MB;
                    shapeLeftArrow = a.OB;
                    shapeTopArrow = a.AC;
                    shapeText = a.WB;
                    shapeSideArrows = a.UB;
                    shapeLastArrow = a.YB;

                    // The shadow is drawn only when the shadow style is visible and SB's texture
                    // exists. Its rectangle has the annotation's size, is centred on posLinkStart
                    // and is shifted by the shadow offset. For example, posLinkStart (200,150),
                    // size 80×40 and offset (3,3) give the rectangle (163,133,80,40).
                    if (a.m_shadow.m_bVisible && shape != null)
                    {
                        // If ClearFlags changes then every reference to this function needs to be updated.
                        m_rd.GraphicsFBO(true);
                        // The Clear call resets the stencil to 0 before shape becomes the render
                        // target. Without it, stencil values left by an earlier stage or
                        // annotation could mask parts of this shadow.
                        m_rd.SD.Clear(ClearFlags.Stencil, YN, 1.0f, 0);
                        m_rd.RenderTarget2D(shape);

                        if (shapeArrow != null)
                        {
                            m_rd.RenderTarget2D(shapeArrow);
                        }

                        RectangleF shapeAreaPosScreen = new RectangleF(
                            posLinkStart.X - (shapeSize.Width/2) + a.m_shadow.m_offset.m_iX,
                            posLinkStart.Y - (shapeSize.Height/2) + a.m_shadow.m_offset.m_iY,
                            shapeSize.Width,
                            shapeSize.Height
                            );

                        // A solid fill in the shadow colour replaces the annotation's own fill.
                        // The shadow keeps the annotation's shape subtype and angle but none of
                        // its gradient.
                        Fill fill = new Fill(null)
                                        {
                                            m_color = a.m_shadow.m_color,
                                            m_enumGradientFillType = GradientFill.Solid
                                        };

                        // RenderVolume is given BorderType.None, a zero border width and
                        // transparent border colours, so only the filled shape of a.m_shapeSubType
                        // with a.m_dAngle is drawn, without an outline.
                        RenderVolume(
                            shapeAreaPosScreen,
                            a.m_shapeSubType,
                            fill,
                            false,
                            RectangleF.Empty,
                            a.m_dAngle,
                            BorderType.None,
                            0,
                            Color.Transparent,
                            Color.Transparent,
                            true
                            );

                        // The render target is released before graphics mode is switched off, the
                        // reverse of the setup order, so the next stage starts without a bound
                        // target.
                        m_rd.RenderTargetDisable();
                        m_rd.GraphicsFBO(false);
                    }

                    // The content-arrow stage runs only when GB's texture exists. IB and KB are
                    // drawn only inside it, so without GB they are not drawn at all.
                    if (shapeContentArrow != null)
                    {
                        // The flag is true when the arrow line style uses any antialiasing other
                        // than None. In that case graphics mode is switched on for this stage and
                        // off again at its end.
                        bool antiAliasingOff = (a.m_lineStyleArrow.m_enumAntiAliasing != LineAntialias.None);

                        if (antiAliasingOff)
                        {
                            m_rd.GraphicsFBO(true);
                        }

                        // When QB's texture exists, the content buffers go through render target
                        // SP. The stencil is cleared first, CreateRenderTarget(QM, PM) is called
                        // if SP is null, SP is bound, and QB's texture is drawn fully into it
                        // before the other buffers.
                        if (shapeRightArrow != null)
                        {
                            m_rd.SD.Clear(ClearFlags.Stencil, YN, 1.0f, 0);

                            if (SP == null)
                            {
                                CreateRenderTarget(QM, PM);
                            }

                            m_rd.RenderTarget2D(SP);
                            m_rd.DrawLibraryElementFully(shapeRightArrow);
                        }

                        // Buffers are drawn in the order content arrow, content, bottom arrow, so
                        // each later one overlays the earlier ones where they meet.
                        m_rd.GdiDrawTexturedBuffer(shapeContentArrow);
                        doneArrow = true;

                        if (shapeContent != null)
                        {
                            m_rd.GdiDrawTexturedBuffer(shapeContent);
                        }

                        if (shapeBottomArrow != null)
                        {
                            m_rd.GdiDrawTexturedBuffer(shapeBottomArrow);
                        }

                        if (shapeRightArrow != null)
                        {
                            // SP is unbound only when it was bound above, which keeps the target
                            // enable and disable calls paired within this stage.
                            m_rd.RenderTargetDisable();
                        }

                        if (antiAliasingOff)
                        {
                            m_rd.GraphicsFBO(false);
                        }
                    }

                    // The body stage runs only when QB's texture exists. doneArrow becomes true
                    // when the border is visible and antialiased with Normal; only when it is
                    // false is graphics mode switched on around the target setup. That mode is
                    // switched off again before RenderVolume draws the body.
                    if (shapeRightArrow != null)
                    {
                        doneArrow = a.m_bBorderVisible && a.m_lineStyleBorder.m_enumAntiAliasing == LineAntialias.Normal;
                        if (!doneArrow)
                        {
                            m_rd.GraphicsFBO(true);
                        }

                        // The stencil is cleared again so the body is not masked by values written
                        // by the shadow or content stages, and then QB's texture becomes the
                        // render target.
                        m_rd.SD.Clear(ClearFlags.Stencil, YN, 1.0f, 0);
                        m_rd.RenderTarget2D(shapeRightArrow);

                        if (shapeArrow != null)
                        {
                            m_rd.RenderTarget2D(shapeArrow);
                        }

                        // OB's texture is bound as an extra target only for the RoundedCallout,
                        // RoundedRectangle and RoundedRectangleArrow styles; any other style
                        // leaves it unused here even when it exists.
                        if (shapeLeftArrow != null)
                        {
                            if (a.m_style == AnnotationStyle.RoundedCallout ||
                                a.m_style == AnnotationStyle.RoundedRectangle ||
                                a.m_style == AnnotationStyle.RoundedRectangleArrow)
                            {
                                m_rd.RenderTarget2D(shapeLeftArrow);
                            }
                        }

                        if (!doneArrow)
                        {
                            m_rd.GraphicsFBO(false);
                        }

                        // The body rectangle has the same size as the shadow's but no offset,
                        // centred on posLinkStart. With posLinkStart (200,150) and size 80×40 it
                        // is (160,130,80,40), 3 pixels up and left of the shadow in the earlier
                        // example.
                        RectangleF shapeAreaPosScreen = new RectangleF(
                            posLinkStart.X - (shapeSize.Width/2),
                            posLinkStart.Y - (shapeSize.Height/2),
                            shapeSize.Width,
                            shapeSize.Height
                            );

                        // The body uses the annotation's own fill, again without a border, so its
                        // outline comes only from the border stage further down.
                        RenderVolume(
                            shapeAreaPosScreen,
                            a.m_shapeSubType,
                            a.m_fill,
                            false,
                            RectangleF.Empty,
                            a.m_dAngle,
                            BorderType.None,
                            0,
                            Color.Transparent,
                            Color.Transparent,
                            true
                            );

                        // If due to blinking, this color is different.

                        // Only if not selected do apply blink.

                        if (a.m_mouseCursorPosition != MouseCursorPosition.Unknown && !a.m_bSelected)
                        {
                            // Blink.
                            if (a.m_mouseHighlight == MouseOverHighlight.Blink || a.m_mouseHighlight == MouseOverHighlight.Simple)
                            {
                                // The hover tint applies only while the cursor position is not
                                // Unknown and the annotation is not selected, and only for the
                                // Blink and Simple modes. Blink uses colour ZL and adds one to OM;
                                // Simple uses the default highlight gradient colour.
                                Color c = DefaultColors.SimpleHighlightGradient;
                                if (a.m_mouseHighlight == MouseOverHighlight.Blink)
                                {
                                    c = ZL;
                                    OM++; // Could be more then one and not just this annotation.
                                }
                                else if (a.m_mouseHighlight == MouseOverHighlight.Simple)
                                {
                                    c = DefaultColors.SimpleHighlightGradient;
                                }

                                // The tint is a second RenderVolume over the same rectangle with a
                                // solid ColorOnly fill at alpha 100 of 255. It therefore covers
                                // the body at about 39 percent opacity rather than replacing it.
                                Fill inside = new Fill(null);
                                inside.m_color = Color.FromArgb(100, c);
                                inside.m_enumStyle = RectFillStyle.ColorOnly;
                                inside.m_enumGradientFillType = GradientFill.Solid;
                                RenderVolume(
                                    shapeAreaPosScreen,
                                    a.m_shapeSubType,
                                    inside,
                                    false,
                                    RectangleF.Empty,
                                    a.m_dAngle,
                                    BorderType.None,
                                    0,
                                    Color.Transparent,
                                    Color.Transparent,
                                    true
                                    );
                            }
                        }

                        // The targets bound for the body are released here whether or not a tint
                        // was drawn.
                        m_rd.RenderTargetDisable();
                    }

                    // The border stage draws MB's texture through DrawAnnotationSide with a first
                    // argument of 0. It is bracketed by graphics mode whenever the border line
                    // style uses any antialiasing other than None.
                    if (shapeBorder != null)
                    {
                        bool antiAliasingOff = (a.m_lineStyleBorder.m_enumAntiAliasing != LineAntialias.None);

                        if (antiAliasingOff)
                        {
                            m_rd.GraphicsFBO(true);
                        }

                        this.DrawAnnotationSide(0, a, shapeBorder);

                        if (antiAliasingOff)
                        {
                            m_rd.GraphicsFBO(false);
                        }
                    }

                    // Text is rebuilt every frame. TextBlocks is cleared first, so it holds only
                    // what PrepareTextForAnnotationContent produces in this pass from the content
                    // start and end points. With layer grouping the blocks join vec for the
                    // batched draw after the loop; without it, this method does not draw them.
                    if (a.m_textStyle.m_bVisible)
                    {
                        a.TextBlocks.Clear();
                        this.PrepareTextForAnnotationContent(a, posContentStart, posContentEnd);
                        if (a.m_bLayerGrouping)
                        {
                            vec.AddRange(a.TextBlocks);
                        }
                    }

                    #endregion

                    #region APPLY TEXTURES

                    // Handles are drawn only for a selected annotation, all inside one
                    // graphics-mode bracket. A handle is tinted when the cursor or the selected
                    // area matches it: Top for AC, Left for WB, Side or the matching index for
                    // each UB entry, and Center for YB. Other highlight modes leave the marker
                    // null, so the plain texture is drawn.
                    if (a.m_bSelected)
                    {
                        m_rd.GraphicsFBO(true);

                        if (shapeTopArrow != null)
                        {
                            // shapeMarker stays null unless a tint applies. That null check is
                            // what selects the plain texture as the fallback.
                            ATexture shapeMarker = null;
                            if (a.m_mouseCursorPosition == MouseCursorPosition.Top ||
                                a.m_mouseCursorSelectArea == AnnotationArea.Top)
                            {
                                if (a.m_mouseHighlight == MouseOverHighlight.Simple)
                                {
                                    shapeMarker = ChartTools.GetTextureTintedExtended(shapeTopArrow,
                                                                                      DefaultColors.SimpleHighlightGradient,
                                                                                      50);
                                }
                                else if (a.m_mouseHighlight == MouseOverHighlight.Blink)
                                {
                                    shapeMarker = ChartTools.GetTextureTintedExtended(shapeTopArrow, ZL, 50);
                                    // Each blink-tinted handle adds one to OM, so a single
                                    // selected annotation can raise it several times in one frame.
                                    OM++;
                                }
                            }
                            if (shapeMarker != null)
                            {
                                m_rd.GdiDrawTexturedBuffer(shapeMarker);
                            }
                            else
                            {
                                m_rd.GdiDrawTexturedBuffer(shapeTopArrow);
                            }
                        }
                        if (shapeText != null)
                        {
                            ATexture shapeMarker = null;
                            if (a.m_mouseCursorPosition == MouseCursorPosition.Left ||
                                a.m_mouseCursorSelectArea == AnnotationArea.Left)
                            {
                                if (a.m_mouseHighlight == MouseOverHighlight.Simple)
                                {
                                    shapeMarker = ChartTools.GetTextureTintedExtended(shapeText,
                                                                                      DefaultColors.SimpleHighlightGradient,
                                                                                      50);
                                }
                                else if (a.m_mouseHighlight == MouseOverHighlight.Blink)
                                {
                                    shapeMarker = ChartTools.GetTextureTintedExtended(shapeText, ZL, 50);
                                    OM++;
                                }
                            }
                            if (shapeMarker != null)
                            {
                                m_rd.GdiDrawTexturedBuffer(shapeMarker);
                            }
                            else
                            {
                                m_rd.GdiDrawTexturedBuffer(shapeText);
                            }
                        }
                        if (shapeSideArrows != null)
                        {
                            // index counts positions in UB so that each side arrow can be compared
                            // with m_mouseCursorSelectSide. When the cursor position is Side,
                            // every side arrow is tinted, not just the one at the matching index.
                            int index = 0;
                            foreach (ATexture sideArrow in shapeSideArrows)
                            {
                                ATexture shapeMarker = null;
                                if (a.m_mouseCursorPosition == MouseCursorPosition.Side ||
                                    a.m_mouseCursorSelectSide == index)
                                {
                                    if (a.m_mouseHighlight == MouseOverHighlight.Simple)
                                    {
                                        shapeMarker = ChartTools.GetTextureTintedExtended(sideArrow,
                                                                                          DefaultColors.
                                                                                              SimpleHighlightGradient,
                                                                                          50);
                                    }
                                    else if (a.m_mouseHighlight == MouseOverHighlight.Blink)
                                    {
                                        shapeMarker = ChartTools.GetTextureTintedExtended(sideArrow, ZL, 50);
                                        OM++;
                                    }
                                }
                                if (shapeMarker != null)
                                {
                                    m_rd.GdiDrawTexturedBuffer(shapeMarker);
                                }
                                else
                                {
                                    m_rd.GdiDrawTexturedBuffer(sideArrow);
                                }

                                // index advances after every entry, tinted or not, so it stays
                                // equal to the entry's position in UB.
                                index++;
                            }
                        }

                        if (shapeLastArrow != null)
                        {
                            ATexture shapeMarker = null;
                            if (a.m_mouseCursorPosition == MouseCursorPosition.Center ||
                                a.m_mouseCursorSelectArea == AnnotationArea.Center)
                            {
                                if (a.m_mouseHighlight == MouseOverHighlight.Simple)
                                {
                                    shapeMarker = ChartTools.GetTextureTintedExtended(shapeLastArrow,
                                                                                      DefaultColors.SimpleHighlightGradient,
                                                                                      50);
                                }
                                else if (a.m_mouseHighlight == MouseOverHighlight.Blink)
                                {
                                    shapeMarker = ChartTools.GetTextureTintedExtended(shapeLastArrow, ZL, 50);
                                    OM++;
                                }
                            }
                            if (shapeMarker != null)
                            {
                                m_rd.GdiDrawTexturedBuffer(shapeMarker);
                            }
                            else
                            {
                                m_rd.GdiDrawTexturedBuffer(shapeLastArrow);
                            }
                        }
                        m_rd.GraphicsFBO(false);
                    }

                    #endregion
                }
            }

            // The grouped text blocks of all annotations are drawn in one call after every shape
            // has been drawn. vec may be empty when no annotation uses layer grouping or shows
            // text.
            m_rd.RenderTextBlocks(vec);
        }

        /// <summary>
        /// Draws the polar view's legend box. It returns at once when there is no renderer, no
        /// legend box or the box is hidden. A measuring pass counts visible items and category
        /// headings and takes the widest titles to choose rowCount, columnCount and one common
        /// column width for the layout. The box is then positioned, its background and outline are
        /// painted, and a second pass places the entries: row by row for horizontal layouts, column
        /// by column for vertical ones. Entries beyond rowCount × columnCount cells are not drawn.
        /// </summary>
        private void RenderViewPolarLegendBox()
        {
            if (this.m_rd == null || this.m_viewPolar.m_legendBox == null || !this.m_viewPolar.m_legendBox.m_bVisible)
            {
                return;
            }

            // When not in use turn state back to non graphics.
            m_rd.GraphicsFBO(false);

            // When demo is ran make sure the object pointers are transferred.
            LegendBoxPolar legendBox = this.m_viewPolar.m_legendBox;
            // As in the annotation method, a missing A or B link causes the owners to be
            // reattached to this view before the box's other fields are read.
            if (legendBox.A == null || legendBox.B == null) legendBox.SetSubNodeOwners(this.m_viewPolar);

            // The padding is 5 plus the border width on each side. With a border of 2 it is 7,
            // which adds 14 to both the box width and the box height.
            int padding = 5 + legendBox.m_iBorderWidth;

            // Get series which show CAN be displayed.
            List<SeriesBasePolar> listSeries = this.m_viewPolar.GetAllPolarSeries();
            // These three labels are measured for the category width and also added, prefixed with
            // "_  ", as heading entries. Changing them changes both the box size and the drawn
            // heading text.
            string s = "Area series";
            string ps = "Polar line series";
            string s2 = "Sector series";
            // catHeight adds 10 to the horizontal allowance in front of each title only when
            // categorization is on; it is not used as a row height.
            int catHeight = 0; // If uses, height of "Series type" for example = 10.
            int textWidthBoxWidthMax = 0;
            int textWidthBoxHeightMax = 0;

            // Get height of the font used.
            Font fontText = legendBox.m_fontSeriesTitle;
            Font fontText2 = legendBox.m_fontCategory;

            // Font heights come from measuring the single character "G". minTextHeight, the row
            // pitch used throughout, is the series-title font height, or the taller of the two
            // fonts when categorization is on.
            Rectangle sizeBox = m_rd.GetTextSize("G", fontText);
            int fontTextHeight = sizeBox.Height;
            sizeBox = m_rd.GetTextSize("G", fontText2);
            int fontText2Height = sizeBox.Height;
            int minTextHeight = fontTextHeight;

            if (legendBox.m_enumCategorization != PolarLegendBoxCategorization.Off)
            {
                minTextHeight = Math.Max(fontTextHeight, fontText2Height);
                catHeight = 10;
            }

            // textBorderHTextH is the horizontal room reserved in front of each title: 24, plus 10
            // with categories, plus 19 with checkboxes. With categories and checkboxes both on it
            // is 24 + 10 + 19 = 53.
            int textBorderHTextH = 24 + catHeight; // 2 line + gap + textH.
            if (legendBox.m_bShowCheckboxes)
                textBorderHTextH += 19; // Checkbox 15 + 2 + 2.
            // One column and one row are the defaults that remain for any layout value the switch
            // below does not handle.
            int columnCount = 1; // Begin from first column.
            int rowCount = 1; // Begin from first row.

            // Both maxima start at Int32.MinValue so that the first measured width replaces them.
            // If nothing is measured they keep that value, which the vertical branch later clamps
            // to 0.
            int largestTItem1 = Int32.MinValue;
            int largestTItem2 = Int32.MinValue;
            int maxWidthBetweenTitleItem1Item2Item3 = 1;

            // The done flags record whether each category list has a visible member. The measuring
            // pass sets them, and the entry pass uses them to decide whether to emit that
            // category's heading.
            bool doneS = false;
            bool doneP = false;
            bool doneS2 = false;

            switch (legendBox.m_layout)
            {
                // In horizontal layouts autoRows counts the grid cells needed: one per visible
                // series from GetAllPolarSeries, one per visible sector, and one per category
                // heading. Here largestTItem1 already includes textBorderHTextH for each title.
                case LegendBoxLayout.Horizontal:
                case LegendBoxLayout.HorizontalRowSpan:
                    {
                        int autoRows = 0;
                        foreach (SeriesBasePolar ser in listSeries)
                        {
                            if (ser.m_bShowInLegendBox)
                            {
                                autoRows++;
                                // Get maximum width of series title text.
                                sizeBox = m_rd.GetTextSize(ser.m_title.m_strTitleText, fontText);
                                if (sizeBox.Width + textBorderHTextH > largestTItem1)
                                {
                                    largestTItem1 = sizeBox.Width + textBorderHTextH;
                                }
                            }
                        }
                        // Sectors are measured separately from listSeries; each visible sector
                        // takes one cell and competes for the widest title.
                        foreach (Sector ser in m_viewPolar.m_listSectors)
                        {
                            if (ser.m_bShowInLegendBox)
                            {
                                autoRows++;
                                // Get maximum width of series title text.
                                sizeBox = m_rd.GetTextSize(ser.m_title.m_strTitleText, fontText);
                                if (sizeBox.Width + textBorderHTextH > largestTItem1)
                                {
                                    largestTItem1 = sizeBox.Width + textBorderHTextH;
                                }
                            }
                        }

                        // Dont calculate width if no catgories.
                        if (legendBox.m_enumCategorization ==
                            PolarLegendBoxCategorization.SeriesType)
                        {
                            // Calc category width.
                            if (m_viewPolar.m_listAreaSeriesPolar.Count > 0)
                            {
                                // With SeriesType categorization, each of the three lists
                                // contributes at most one heading cell and one label width. The
                                // loop stops at the list's first visible member, so a list whose
                                // members are all hidden adds nothing and leaves its done flag
                                // false.
                                foreach (AreaSeriesPolar ser in m_viewPolar.m_listAreaSeriesPolar)
                                {
                                    if (ser.m_bShowInLegendBox)
                                    {
                                        autoRows++;
                                        // Get maximum width of series title text.
                                        sizeBox = m_rd.GetTextSize(s, fontText2);
                                        if (sizeBox.Width > largestTItem2)
                                        {
                                            largestTItem2 = sizeBox.Width;
                                        }
                                        doneS = true;
                                        break;
                                    }
                                }
                            }
                            if (m_viewPolar.m_listPolarLineSeries.Count > 0)
                            {
                                foreach (PointLineSeriesPolar ser in m_viewPolar.m_listPolarLineSeries)
                                {
                                    if (ser.m_bShowInLegendBox)
                                    {
                                        autoRows++;
                                        // Get maximum width of series title text.
                                        sizeBox = m_rd.GetTextSize(ps, fontText2);
                                        if (sizeBox.Width > largestTItem2)
                                        {
                                            largestTItem2 = sizeBox.Width;
                                        }
                                        doneP = true;
                                        break;
                                    }
                                }
                            }
                            if (m_viewPolar.m_listSectors.Count > 0)
                            {
                                foreach (Sector ser in m_viewPolar.m_listSectors)
                                {
                                    if (ser.m_bShowInLegendBox)
                                    {
                                        autoRows++;
                                        // Get maximum width of series title text.
                                        sizeBox = m_rd.GetTextSize(s2, fontText2);
                                        if (sizeBox.Width > largestTItem2)
                                        {
                                            largestTItem2 = sizeBox.Width;
                                        }
                                        doneS2 = true;
                                        break;
                                    }
                                }
                            }
                        }
                        else if (legendBox.m_enumCategorization == PolarLegendBoxCategorization.Axes)
                        {
                            // With Axes categorization, every axis adds a heading cell and its
                            // title width, without any visibility test on the axis.
                            autoRows += m_viewPolar.m_listAxesPolar.Count;
                            // Get maximum width of series title text.
                            foreach (AxisPolar ax in m_viewPolar.m_listAxesPolar)
                            {
                                sizeBox = m_rd.GetTextSize(ax.m_title.m_strTitleText, fontText2);
                                if (sizeBox.Width > largestTItem2)
                                {
                                    largestTItem2 = sizeBox.Width;
                                }
                            }
                        }

                        // The column width is the larger of largestTItem1 plus textBorderHTextH
                        // and the widest category label. When nothing is visible and no headings
                        // apply, autoRows is 0, so columnCount becomes 0 and the box width reduces
                        // to 2 × padding.
                        maxWidthBetweenTitleItem1Item2Item3 = Math.Max(largestTItem1 + textBorderHTextH, largestTItem2);

                        // Calc columns.
                        columnCount = autoRows;
                        rowCount = 1;

                        // Plain Horizontal keeps one row with a column per cell. HorizontalRowSpan
                        // wraps only when that single row would be wider than QM. It sets rows =
                        // ceil(width × cells / QM), capped at the cell count, then columns =
                        // floor(cells / rows), then adds rows until the grid holds every cell.
                        // Example: width 100, 7 cells and QM 300 give 3 rows and 2 columns; 6 < 7,
                        // so rows becomes 4 and the grid has 8 cells.
                        if (((maxWidthBetweenTitleItem1Item2Item3 * autoRows) > QM) &&
                            legendBox.m_layout == LegendBoxLayout.HorizontalRowSpan)
                        {
                            rowCount = (int) Math.Ceiling((float) maxWidthBetweenTitleItem1Item2Item3 * (float) autoRows / QM);

                            if (rowCount > autoRows)
                            {
                                rowCount = autoRows;
                            }

                            columnCount = (int) Math.Floor((float) autoRows / (float) rowCount);

                            // The guard keeps the growth loop from running forever if the floor
                            // produced 0 columns, because adding rows cannot enlarge a grid with
                            // no columns.
                            if (0 < columnCount)
                            {
                                while (columnCount*rowCount < autoRows)
                                {
                                    rowCount++;
                                }
                            }
                        }
                    }
                    break;
                // Vertical layouts measure height instead of width. autoHeight adds one row pitch
                // per visible series and sector, and largestTItem1 holds the raw widest title
                // without the textBorderHTextH allowance.
                case LegendBoxLayout.Vertical:
                case LegendBoxLayout.VerticalColumnSpan:
                    {
                        // Calc width first.
                        int autoHeight = 0;
                        foreach (SeriesBasePolar ser in listSeries)
                        {
                            if (ser.m_bShowInLegendBox)
                            {
                                Rectangle size = m_rd.GetTextSize(ser.m_title.m_strTitleText, fontText);
                                autoHeight += minTextHeight;
                                if (size.Width > largestTItem1)
                                {
                                    largestTItem1 = size.Width;
                                }
                            }
                        }
                        foreach (Sector ser in m_viewPolar.m_listSectors)
                        {
                            if (ser.m_bShowInLegendBox)
                            {
                                Rectangle size = m_rd.GetTextSize(ser.m_title.m_strTitleText, fontText);
                                autoHeight += minTextHeight;
                                if (size.Width > largestTItem1)
                                {
                                    largestTItem1 = size.Width;
                                }
                            }
                        }

                        int catHeightCollected = 0;
                        if (legendBox.m_enumCategorization ==
                            PolarLegendBoxCategorization.SeriesType)
                        {
                            if (m_viewPolar.m_listAreaSeriesPolar.Count > 0)
                            {
                                foreach (AreaSeriesPolar ser in m_viewPolar.m_listAreaSeriesPolar)
                                {
                                    if (ser.m_bShowInLegendBox)
                                    {
                                        // Get maximum width of series title text.
                                        Rectangle size = m_rd.GetTextSize(s, fontText2);
                                        if (size.Width > largestTItem2)
                                        {
                                            largestTItem2 = size.Width;
                                        }
                                        doneS = true;
                                        break;
                                    }
                                }
                            }
                            if (m_viewPolar.m_listPolarLineSeries.Count > 0)
                            {
                                foreach (PointLineSeriesPolar ser in m_viewPolar.m_listPolarLineSeries)
                                {
                                    if (ser.m_bShowInLegendBox)
                                    {
                                        // Get maximum width of series title text.
                                        Rectangle size = m_rd.GetTextSize(ps, fontText2);
                                        if (size.Width > largestTItem2)
                                        {
                                            largestTItem2 = size.Width;
                                        }
                                        doneP = true;
                                        break;
                                    }
                                }
                            }
                            if (m_viewPolar.m_listSectors.Count > 0)
                            {
                                foreach (Sector ser in m_viewPolar.m_listSectors)
                                {
                                    if (ser.m_bShowInLegendBox)
                                    {
                                        // Get maximum width of series title text.
                                        Rectangle size = m_rd.GetTextSize(s2, fontText2);
                                        if (size.Width > largestTItem2)
                                        {
                                            largestTItem2 = size.Width;
                                        }
                                        doneS2 = true;
                                        break;
                                    }
                                }
                            }

                            // Render categories as rows.
                            if (m_viewPolar.m_listAreaSeriesPolar.Count > 0)
                            {
                                // One row pitch is added for each of the three lists that has any
                                // members, counted by list size alone.
                                catHeightCollected += minTextHeight;
                            }
                            if (m_viewPolar.m_listPolarLineSeries.Count > 0)
                            {
                                catHeightCollected += minTextHeight;
                            }
                            if (m_viewPolar.m_listSectors.Count > 0)
                            {
                                catHeightCollected += minTextHeight;
                            }
                        }
                        else if (legendBox.m_enumCategorization == PolarLegendBoxCategorization.Axes)
                        {
                            // Get maximum width of series title text.
                            foreach (AxisPolar ax in m_viewPolar.m_listAxesPolar)
                            {
                                Rectangle size = m_rd.GetTextSize(ax.m_title.m_strTitleText, fontText2);
                                if (size.Width > largestTItem2)
                                {
                                    largestTItem2 = size.Width;
                                }
                            }

                            // Render axes as rows.
                            catHeightCollected += m_viewPolar.m_listAxesPolar.Count*minTextHeight;
                        }

                        // textsCatHeight is the total height of all item rows and heading rows
                        // stacked in a single column.
                        int textsCatHeight = (autoHeight + catHeightCollected);

                        // The column width is the larger of the widest title plus textBorderHTextH
                        // and the widest category label, clamped to at least 0. The clamp keeps an
                        // empty legend from getting a negative width from the Int32.MinValue
                        // start.
                        maxWidthBetweenTitleItem1Item2Item3 = Math.Max(Math.Max(largestTItem1 + textBorderHTextH, largestTItem2), 0);

                        // Because we know the height we can assume that at maximum there will be
                        //  maximal possible amount of columns with certain width. (case not enough space)
                        if (textsCatHeight > PM &&
                            legendBox.m_layout == LegendBoxLayout.VerticalColumnSpan)
                        {
                            // Only VerticalColumnSpan splits into several columns, and only when
                            // the stack is taller than PM. It sets columns = ceil(height / PM) and
                            // rows = height / columns / pitch, truncated, then adds columns until
                            // the grid holds height / pitch cells. Example: height 200, PM 90 and
                            // pitch 20 give 3 columns and 3 rows; 9 < 10, so columns becomes 4.
                            columnCount = (int) Math.Ceiling((float) textsCatHeight/(float) PM);

                            rowCount = (int) ((float) textsCatHeight/(float) columnCount/minTextHeight);

                            if (0 < rowCount)
                            {
                                while (columnCount*rowCount < textsCatHeight/minTextHeight)
                                {
                                    columnCount++;
                                }
                            }
                        }
                        else
                        {
                            // Otherwise one column holds every row. For example, a height of 200
                            // with a pitch of 20 gives a rowCount of 10.
                            columnCount = 1;
                            rowCount = (int) ((float) textsCatHeight/(float) minTextHeight);
                        }
                    }
                    break;
            }

            // We know column width and row count.
            // Thus giving both gives border width and border height.

            textWidthBoxHeightMax = rowCount*minTextHeight + 2*padding;
            // The box size follows from the grid: height = rows × pitch + 2 × padding, and width =
            // columns × column width + 2 × padding. With 4 rows of 16, 2 columns of 120 and
            // padding 7, the box is 78 high and 254 wide.
            textWidthBoxWidthMax = columnCount*maxWidthBetweenTitleItem1Item2Item3 + 2*padding;

            // Calc pos.
            int ixPosA, iyPosA;
            // CalculateAlignment places the box from its position setting, offset, border width
            // and shadow for the computed size. While the box is being dragged with the mouse,
            // that result is replaced by K + M and L + O.
            PointInt ptNew = CalculateAlignment(legendBox.m_position, legendBox.m_offset.m_iX,
                                                legendBox.m_offset.m_iY,
                                                legendBox.m_iBorderWidth, legendBox.m_shadow,
                                                textWidthBoxWidthMax,
                                                textWidthBoxHeightMax);
            if (legendBox.m_bMouseDragging)
            {
                ptNew = new PointInt(legendBox.K + legendBox.M, legendBox.L + legendBox.O);
            }

            ixPosA = ptNew.X;
            iyPosA = ptNew.Y;

            {
                // Both fill colours are saved before the hover highlight changes them and restored
                // once the background and outline are drawn. The highlight therefore affects only
                // this frame and does not remain in the legend box's fill.
                Color oldColor = legendBox.m_fill.m_color;
                Color oldColor2 = legendBox.m_fill.m_colorGradient;
                {
                    if (legendBox.m_mouseCursorPosition != MouseCursorPosition.Unknown)
                    {
                        // The highlight applies whenever the cursor position is known, with no
                        // selection test. Blink blends the fill colour with ZL at 50 and adds one
                        // to OM; Simple passes both fill colours through AdjustAlphaOfColor.
                        if (legendBox.m_mouseHighlight == MouseOverHighlight.Blink)
                        {
                            OM++;
                            legendBox.m_fill.m_color = ChartTools.CalcGradient(legendBox.m_fill.m_color, ZL, 50);
                        }
                        else if (legendBox.m_mouseHighlight == MouseOverHighlight.Simple)
                        {
                            legendBox.m_fill.m_color = ChartTools.AdjustAlphaOfColor(legendBox.m_fill.m_color);
                            legendBox.m_fill.m_colorGradient = ChartTools.AdjustAlphaOfColor(legendBox.m_fill.m_colorGradient);
                        }
                    }

                    // Render background.
                    RawPrepareRoundedRect(ixPosA,
                                          iyPosA,
                                          textWidthBoxWidthMax,
                                          textWidthBoxHeightMax,
                                          padding,
                                          ref legendBox.m_borderRect,
                                          legendBox.m_shadow,
                                          legendBox.m_iBorderWidth,
                                          legendBox.m_colorBorder,
                                          legendBox.m_fill
                        );

                    // Render outline.
                    legendBox.OutlineLegendBox(ixPosA, iyPosA, textWidthBoxWidthMax, textWidthBoxHeightMax);

                    legendBox.m_fill.m_color = oldColor;
                    legendBox.m_fill.m_colorGradient = oldColor2;

                    {
                        // Reset flags.
                        int itemCount = 0;

                        // compositeList holds every entry in display order, headings included,
                        // while itemList holds only the series and sectors behind the non-heading
                        // entries. A leading '_' marks headings, and itemCount advances only for
                        // non-heading entries, which keeps itemList aligned as count walks
                        // compositeList.
                        List<FontStringAndBounds> compositeList = new List<FontStringAndBounds>();
                        List<Object> itemList = new List<object>();

                        int count = 0;
                        // Entries are built only when there is at least one polar series or
                        // sector. With neither, the box is still painted but nothing is placed
                        // inside it.
                        if (0 < listSeries.Count || 0 < m_viewPolar.m_listSectors.Count)
                        {
                            // In SeriesType order, each heading is emitted when its done flag is
                            // set and is followed by that list's visible members: area series
                            // first, then line series, then sectors.
                            if (legendBox.m_enumCategorization == PolarLegendBoxCategorization.SeriesType)
                            {
                                if (doneS)
                                {
                                    compositeList.Add(new FontStringAndBounds("_  " + s, Rectangle.Empty));
                                }
                                foreach (AreaSeriesPolar ser in m_viewPolar.m_listAreaSeriesPolar)
                                {
                                    if (ser.m_bShowInLegendBox)
                                    {
                                        compositeList.Add(new FontStringAndBounds(ser.m_title.m_strTitleText, Rectangle.Empty));
                                        itemList.Add(ser);
                                    }
                                }
                                if (doneP)
                                {
                                    compositeList.Add(new FontStringAndBounds("_  " + ps, Rectangle.Empty));
                                }
                                foreach (PointLineSeriesPolar ser in m_viewPolar.m_listPolarLineSeries)
                                {
                                    if (ser.m_bShowInLegendBox)
                                    {
                                        compositeList.Add(new FontStringAndBounds(ser.m_title.m_strTitleText, Rectangle.Empty));
                                        itemList.Add(ser);
                                    }
                                }
                                if (doneS2)
                                {
                                    compositeList.Add(new FontStringAndBounds("_  " + s2, Rectangle.Empty));
                                }
                                foreach (Sector ser in m_viewPolar.m_listSectors)
                                {
                                    if (ser.m_bShowInLegendBox)
                                    {
                                        compositeList.Add(new FontStringAndBounds(ser.m_title.m_strTitleText, Rectangle.Empty));
                                        itemList.Add(ser);
                                    }
                                }
                            }
                            else if (legendBox.m_enumCategorization == PolarLegendBoxCategorization.Axes)
                            {
                                // Add each axis title as an item with the axis plots.
                                foreach (AxisPolar axis in m_viewPolar.m_listAxesPolar)
                                {
                                    // Add axis title.
                                    compositeList.Add(new FontStringAndBounds("_  " + axis.m_title.m_strTitleText, Rectangle.Empty));

                                    // Add own plots.
                                    List<SeriesBasePolar> allSeriesAtView = m_viewPolar.GetSeriessPolarAtAxis(axis);
                                    // Each axis title becomes a heading, followed by the visible
                                    // series that GetSeriessPolarAtAxis returns for that axis and
                                    // by the sectors whose EB is that axis. Sectors are matched by
                                    // EB alone.
                                    foreach (SeriesBasePolar ser in allSeriesAtView)
                                    {
                                        if (ser.m_bShowInLegendBox)
                                        {
                                            compositeList.Add(new FontStringAndBounds(ser.m_title.m_strTitleText, Rectangle.Empty));
                                            itemList.Add(ser);
                                        }
                                    }
                                    // Sectors.
                                    foreach (Sector ser in m_viewPolar.m_listSectors)
                                    {
                                        if (ser.EB == axis) // For sectors the SetSubPointers is different.
                                        {
                                            compositeList.Add(new FontStringAndBounds(ser.m_title.m_strTitleText, Rectangle.Empty));
                                            itemList.Add(ser);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Categories off.
                                foreach (SeriesBasePolar ser in listSeries)
                                {
                                    // Without categories, visible series come first and visible
                                    // sectors after them, with no headings at all.
                                    if (ser.m_bShowInLegendBox)
                                    {
                                        compositeList.Add(new FontStringAndBounds(ser.m_title.m_strTitleText, Rectangle.Empty));
                                        itemList.Add(ser);
                                    }
                                }
                                foreach (Sector ser in m_viewPolar.m_listSectors)
                                {
                                    if (ser.m_bShowInLegendBox)
                                    {
                                        compositeList.Add(new FontStringAndBounds(ser.m_title.m_strTitleText, Rectangle.Empty));
                                        itemList.Add(ser);
                                    }
                                }
                            }

                            // Horizontal layouts fill the grid row by row, left to right. A cell's
                            // corner lies padding plus column × column width right of, and padding
                            // plus row × pitch below, the box corner. Once count passes the last
                            // entry the inner loop breaks, and each remaining row breaks at once.
                            if (legendBox.m_layout == LegendBoxLayout.Horizontal ||
                                legendBox.m_layout == LegendBoxLayout.HorizontalRowSpan)
                            {
                                List<GdiHelper> gdiList = new List<GdiHelper>();
                                for (int row_y = 0; row_y < rowCount; ++row_y)
                                {
                                    for (int column_x = 0; column_x < columnCount; ++column_x)
                                    {
                                        if (count >= compositeList.Count)
                                        {
                                            // For insufficient categories check.
                                            break;
                                        }

                                        string text;
                                        bool ifCounts;

                                        // A leading '_' marks a heading. Removing the first
                                        // character turns "_  Area series" into "  Area series",
                                        // which is queued in the category font and colour with Far
                                        // alignment. Any entry whose text starts with '_' takes
                                        // this path.
                                        if (compositeList[count].FontString != null &&
                                            compositeList[count].FontString.Length > 0 &&
                                            compositeList[count].FontString[0] == '_')
                                        {
                                            // Special format category detected..
                                            ifCounts = false;
                                            text = compositeList[count].FontString.Substring(1,
                                                                                             compositeList[count].
                                                                                                 FontString.
                                                                                                 Length - 1);
                                            gdiList.Add(
                                                new GdiHelper(
                                                    legendBox,
                                                    null,
                                                    text,
                                                    new PointFloat(padding + column_x*maxWidthBetweenTitleItem1Item2Item3 + ixPosA,
                                                                  padding + row_y*minTextHeight + iyPosA),
                                                    fontText2,
                                                    legendBox.m_colorCategory,
                                                    Alignment.Far,
                                                    Alignment.Far,
                                                    0,
                                                    ref compositeList[count].Bounds
                                                    )
                                                );
                                        }
                                        else
                                        {
                                            // Else do not collect, and color the checkbox acordingly to the series type.
                                            ifCounts = true;

                                            // Normal series.
                                            Color checkBoxColor = legendBox.m_colorSeriesTitle;

                                            // Get the series pointer and pick the title color if to be applied.
                                            if (legendBox.m_bUseSeriesTitlesColors)
                                            {
                                                // Get series pointer.
                                                AreaSeriesPolar ser = itemList[itemCount] as AreaSeriesPolar;
                                                // With m_bUseSeriesTitlesColors set, the checkbox
                                                // colour comes from the item's title colour when the
                                                // item is an AreaSeriesPolar, PointLineSeriesPolar
                                                // or Sector. Any other item keeps
                                                // m_colorSeriesTitle.
                                                PointLineSeriesPolar ser2 = itemList[itemCount] as PointLineSeriesPolar;
                                                Sector sector = itemList[itemCount] as Sector;
                                                if (ser != null)
                                                {
                                                    checkBoxColor = ser.m_title.m_color;
                                                }
                                                else if (ser2 != null)
                                                {
                                                    checkBoxColor = ser2.m_title.m_color;
                                                }
                                                else if (sector != null)
                                                {
                                                    checkBoxColor = sector.m_title.m_color;
                                                }
                                            }

                                            // Render checkbox.
                                            int checkBoxY = iyPosA + padding + row_y*minTextHeight + minTextHeight/2 -
                                                            7; // Fixed.
                                            // afterCheckboxX is where the title starts,
                                            // textBorderHTextH right of the cell's left edge. The
                                            // checkbox sits 20 + 4 + JK + 4 to its left, and
                                            // checkBoxY is the row centre minus 7. Example: box at
                                            // (100,50), padding 7, column 0, row 1, pitch 16 and
                                            // textBorderHTextH 53 give afterCheckboxX 160, a row
                                            // centre at y 81 and checkBoxY 74.
                                            int afterCheckboxX = padding + column_x*maxWidthBetweenTitleItem1Item2Item3 +
                                                                 textBorderHTextH + ixPosA;
                                            int checkBoxX = afterCheckboxX - 20 - 4 - JK -
                                                            4;
                                            // textYWithoutMoving centres the series font within
                                            // the row. With the row centre at 81 and a font height
                                            // of 14 it is 74.
                                            int textYWithoutMoving = iyPosA + padding + row_y*minTextHeight +
                                                                     minTextHeight/2 - fontTextHeight/2;

                                            // Items go through AddCheckboxLegendBox, which
                                            // receives the item, its title, the chosen colour and
                                            // these coordinates, and takes gdiList by ref. The
                                            // whole list, headings included, is then drawn in one
                                            // RenderTextBlocks call after the loop.
                                            this.AddCheckboxLegendBox(this.m_viewPolar.m_legendBox, itemList[itemCount], compositeList[count].FontString,
                                                                  checkBoxColor, fontText,
                                                                  checkBoxX, checkBoxY, JK,
                                                                  afterCheckboxX - 20 - 4,
                                                                  iyPosA + padding + row_y*minTextHeight +
                                                                  minTextHeight/2,
                                                                  20, minTextHeight, afterCheckboxX,
                                                                  textYWithoutMoving,
                                                                  legendBox.m_bShowCheckboxes,
                                                                  ref gdiList
                                                );
                                        }

                                        // itemCount indexes itemList and count indexes
                                        // compositeList; the two differ by the number of headings
                                        // already passed.
                                        if (ifCounts)
                                        {
                                            itemCount++;
                                        }
                                        count++;
                                    }
                                }
                                m_rd.RenderTextBlocks(gdiList);
                            }
                            else if (legendBox.m_layout == LegendBoxLayout.Vertical ||
                                     legendBox.m_layout == LegendBoxLayout.VerticalColumnSpan)
                            {
                                List<GdiHelper> gdiList = new List<GdiHelper>();
                                // Vertical layouts fill the grid column by column, top to bottom,
                                // with the same cell geometry, heading detection and checkbox
                                // placement as the horizontal loop.
                                for (int column_x = 0; column_x < columnCount; ++column_x)
                                {
                                    for (int row_y = 0; row_y < rowCount; ++row_y)
                                    {
                                        if (count >= compositeList.Count)
                                        {
                                            // For insufficient categories check.
                                            break;
                                        }

                                        string text;
                                        bool ifCounts;

                                        if (compositeList[count].FontString != null &&
                                            compositeList[count].FontString.Length > 0 &&
                                            compositeList[count].FontString[0] == '_')
                                        {
                                            // Special format category detected..
                                            ifCounts = false;
                                            text = compositeList[count].FontString.Substring(1,
                                                                                             compositeList[count].
                                                                                                 FontString.
                                                                                                 Length - 1);
                                            gdiList.Add(
                                                new GdiHelper(
                                                    legendBox,
                                                    null,
                                                    text,
                                                    new PointFloat(padding + column_x*maxWidthBetweenTitleItem1Item2Item3 + ixPosA,
                                                                  padding + row_y*minTextHeight + iyPosA),
                                                    fontText2,
                                                    legendBox.m_colorCategory,
                                                    Alignment.Far,
                                                    Alignment.Far,
                                                    0,
                                                    ref compositeList[count].Bounds
                                                    )
                                                );
                                        }
                                        else
                                        {
                                            // Else do not collect, and color the checkbox acordingly to the series type.
                                            ifCounts = true;

                                            // Normal series.
                                            Color checkBoxColor = legendBox.m_colorSeriesTitle;

                                            // Get the series pointer and pick the title color if to be applied.
                                            if (legendBox.m_bUseSeriesTitlesColors)
                                            {
                                                // Get series pointer.
                                                AreaSeriesPolar ser = itemList[itemCount] as AreaSeriesPolar;
                                                PointLineSeriesPolar ser2 = itemList[itemCount] as PointLineSeriesPolar;
                                                Sector sector = itemList[itemCount] as Sector;
                                                if (ser != null)
                                                {
                                                    checkBoxColor = ser.m_title.m_color;
                                                }
                                                else if (ser2 != null)
                                                {
                                                    checkBoxColor = ser2.m_title.m_color;
                                                }
                                                else if (sector != null)
                                                {
                                                    checkBoxColor = sector.m_title.m_color;
                                                }
                                            }

                                            // Render checkbox/string.
                                            int checkBoxY = iyPosA + padding + row_y*minTextHeight + minTextHeight/2 -
                                                            7; // Fixed.
                                            int afterCheckboxX = padding + column_x*maxWidthBetweenTitleItem1Item2Item3 +
                                                                 textBorderHTextH + ixPosA;
                                            int textYWithoutMoving = iyPosA + padding + row_y*minTextHeight +
                                                                     minTextHeight/2 - fontTextHeight/2;
                                            int checkBoxX = afterCheckboxX - 20 - 4 - JK -
                                                            4;

                                            this.AddCheckboxLegendBox(this.m_viewPolar.m_legendBox, itemList[itemCount], compositeList[count].FontString,
                                                                  checkBoxColor, fontText,
                                                                  checkBoxX,
                                                                  checkBoxY, JK,
                                                                  afterCheckboxX - 20 - 4,
                                                                  iyPosA + padding + row_y*minTextHeight +
                                                                  minTextHeight/2,
                                                                  20, minTextHeight,
                                                                  afterCheckboxX,
                                                                  textYWithoutMoving,
                                                                  legendBox.m_bShowCheckboxes,
                                                                  ref gdiList
                                                );
                                        }

                                        if (ifCounts)
                                        {
                                            itemCount++;
                                        }
                                        count++;
                                    }
                                }

                                // Text for the vertical layout is drawn in one batch after every
                                // cell has been placed.
                                m_rd.RenderTextBlocks(gdiList);
                            }
                        }
                    }

                    // Reset
                    m_rd.AddGcCoverage(RectangleF.Empty);
                }
            }
        }

        #endregion
    }
}
