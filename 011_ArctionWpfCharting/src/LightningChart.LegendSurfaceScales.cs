/*
 * Lays out the title text and palette scale bar that a legend box shows for a surface, intensity
 * or polar point-line series, and queues or draws their parts. Draw and DrawNonIntensity place the
 * series title lines and record their extent on the series. When the box's scale is visible, they
 * hand off to the bar painter (DrawIntensityLegendScale here) and then place extra label lines.
 * Text is never drawn here: each string adds one BoundedTextData to textBounds and one
 * BatchTextDrawItem that takes a ref to that entry's pfvga, so the caller-owned lists grow in
 * step. Rectangles, gradients and the bar border go straight to m_rd inside a clip rectangle that
 * is saved and restored around each use.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.Series3D;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.SeriesPolar;
using Arction.Wpf.Charting.Titles;

using AntiAliasing = Arction.RenderingDefinitions.LineAntialias;

namespace Arction.Wpf.Charting
{
    public sealed partial class LightningChart : ContentControl, System.Windows.IWeakEventListener, IChartNode, IChartNodeInt, IDisposable
    {
        /// <summary>
        /// Lays out one series entry for a legend box whose scale bar is drawn by
        /// DrawIntensityLegendScale: title lines, the title extent stored on the series, the bar
        /// with its labels, optional extra label lines and, if enabled, the check box. Offsets
        /// arrive by ref, but only their fields are read here. checkBoxY is a by-value copy, so the
        /// shift applied in the side-title branch reaches only DrawCheckSurface.
        /// </summary>
        private void Draw(int viewRectX, int viewRectY, object series, SharedFont titleFont, int scaleSizeLimit, bool invertScale, int checkBoxX, int checkBoxY, bool dropShadow, bool visible, double contourLineSize, ColorRD contourLineColor, SurfaceFillStyle surfaceLegendBoxEffect, BorderedFilledTitle scaleTitle, ValueRangePalette palette, string testIntensityPaletteLabelText, int totalScaleSize, int totalNumberOfScales, ref PointInt shadowOffset, ref PointInt cornerOffset, ref PointInt textOffset, List<BoundedTextData> textBounds, List<BatchTextDrawItem> batchTextDrawItems, LegendBoxBase legendBox)
        {
            // A hidden entry adds nothing to either text list and leaves the series' stored title
            // rectangle as it was.
            if(!visible)
                return;

            LegendBoxSurfaces scale = GetSurfaceScaleFromLegendBoxObject(legendBox);
            // Each '\n' gives one title line, so a title without line breaks gives a one-element
            // array and the loops below run once.
            var scaleTitleSplitted = scaleTitle.m_strTitleText.Split('\n');


            var cornerBrush = legendBox.cjkoi;

            // Only the Height of what wtejf returns for the fixed sample text in legendBox.cjkoh
            // font is kept. It later sets half the gap above the extra label lines.
            var titleCornerBrushSize = wtejf("TempTitleZ", legendBox.cjkoh);

            int cornerBrushCriticalThck = (int)titleCornerBrushSize.Height;

            // The first title line's height is used as the step for every title line, so lines
            // with taller glyphs still sit exactly one step apart.
            var titleScaleBrushSize = wtejf(scaleTitleSplitted[0], titleFont);
            int scaleBrushCriticalThck = (int)titleScaleBrushSize.Height;
                        
            // Number of empty line slots above the title, so titles with fewer lines end on the
            // same last slot. Example: totalNumberOfScales 3 and a one-line title give 2, and the
            // line is placed at viewRectY + 2 * lineHeight.
            int jscaleTitleLength = totalNumberOfScales - scaleTitleSplitted.Length;

            // Title colour is the series colour when m_bUseSeriesTitlesColors is set, otherwise
            // cjknk. It is swapped for cjknh below when the series is highlighted, or hovered
            // while highlight-on-hover is enabled.
            var seriesTitleBrush = legendBox.m_bUseSeriesTitlesColors ? GetBgColorOfSeries(series, legendBox.cjknk) : legendBox.cjknk;
            if (series is IntensitySeriesBase)
            {
                var surfaceBase = series as IntensitySeriesBase;
                if ((surfaceBase.cjkkx == UserInteractiveObject.InteractionState.IdleOver && legendBox.m_bHighlightSeriesWhenMouseOverTitle) || surfaceBase.IsHighlighted())
                    seriesTitleBrush = legendBox.cjknh;

                // When fxpmp.tltgx rejects the series palette, the half-height gap above the extra
                // label lines drops to zero.
                if (!fxpmp.tltgx(surfaceBase.m_palette))
                {
                    cornerBrushCriticalThck = 0;
                }
            }
            else if (series is SurfaceSeries3DBase)
            {
                var surfaceBase = series as SurfaceSeries3DBase;
                if ((surfaceBase.cjkkx == UserInteractiveObject.InteractionState.IdleOver && legendBox.m_bHighlightSeriesWhenMouseOverTitle) || surfaceBase.IsHighlighted())
                    seriesTitleBrush = legendBox.cjknh;

                if (!fxpmp.tltgx(surfaceBase.m_palette))
                {
                    cornerBrushCriticalThck = 0;
                }

            }
            else if (series is PointLineSeriesPolar)
            {
                var surfaceBase = series as PointLineSeriesPolar;
                if ((surfaceBase.cjkkx == UserInteractiveObject.InteractionState.IdleOver && legendBox.m_bHighlightSeriesWhenMouseOverTitle) || surfaceBase.IsHighlighted())
                    seriesTitleBrush = legendBox.cjknh;

                if (!fxpmp.tltgx(surfaceBase.m_palette))
                {
                    cornerBrushCriticalThck = 0;
                }
            }

            // These four values become x, y, width and height of the title rectangle: the "End"
            // values hold extents, not end coordinates.
            int backGroundStartScaleX = 0;
            int backGroundStartScaleY = 0;
            int backGroundEndScaleX = 0;
            int backGroundEndScaleY = 0;
            // Horizontal title layout, used when the scale is hidden or its title position is Top.
            // Otherwise the title is rotated 90 degrees and laid out side by side.
            if (scale.m_bVisible == false || (scale.m_bVisible && scale.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top))
            {
                backGroundStartScaleX = viewRectX + shadowOffset.X;
                // The test rectangle always starts at this y, so every line is tested against the
                // first free slot and not against its own row.
                backGroundStartScaleY = viewRectY + jscaleTitleLength * scaleBrushCriticalThck + shadowOffset.Y;
                for (int iscaleTitleSplitted = 0; iscaleTitleSplitted < scaleTitleSplitted.Length; iscaleTitleSplitted++)
                {
                    string scaleTitleSplittedItem = scaleTitleSplitted[iscaleTitleSplitted];
                    var titleScaleSize = wtejf(scaleTitleSplittedItem, titleFont);
                    var boundsTmpScale = new RectangleRD(backGroundStartScaleX, backGroundStartScaleY, titleScaleSize.Width, titleScaleSize.Height);

                    // The rectangle is passed by ref and may come back narrowed to the visible
                    // part of the legend box. A line that fails the test is skipped entirely and
                    // does not grow the extent.
                    if (this.IsCCoordinateInVisibleArea(legendBox, ref boundsTmpScale, false))
                    {
                        if (boundsTmpScale.Width < titleScaleSize.Width)
                        {
                            // A visible width smaller than the text width means the line is
                            // clipped, so the string is shortened in place before it is queued.
                            ModifyTextToFitBounds(ref scaleTitleSplittedItem, titleFont, wtejf, ref boundsTmpScale, backGroundStartScaleX);

                        }                        

                        // The bound is left empty here, and the next call hooks the batch item to
                        // this entry's pfvga. The two Adds must stay adjacent and in this order.
                        textBounds.Add(new BoundedTextData(scaleTitleSplittedItem, RectangleRD.Empty, false));
                        batchTextDrawItems.Add(new BatchTextDrawItem(scale, null, scaleTitleSplittedItem, new PointFloat(viewRectX + shadowOffset.X, viewRectY + (iscaleTitleSplitted + jscaleTitleLength) * scaleBrushCriticalThck + shadowOffset.Y), titleFont, seriesTitleBrush, Alignment.Left, Alignment.Left, 0, ref textBounds[textBounds.Count - 1].pfvga));

                        // Height grows by one line step per queued line; width keeps the widest
                        // line.
                        backGroundEndScaleY += scaleBrushCriticalThck;
                        // Measured again because ModifyTextToFitBounds may have shortened the
                        // string.
                        var titleScaleSize2 = wtejf(scaleTitleSplittedItem, titleFont);
                        int width2 = (int)titleScaleSize2.Width;
                        if (backGroundEndScaleX < width2)
                            backGroundEndScaleX = width2;
                    }
                }
            }
            else
            {
                // A bar shorter than the limit moves the check box down by the difference.
                // Example: limit 150 and m_iScaleSizeDim1 100 move it 50 down.
                if (scale.m_iScaleSizeDim1 < scaleSizeLimit)
                    checkBoxY += scaleSizeLimit - scale.m_iScaleSizeDim1;

                // Rotated lines advance along x by one line step each, shifted half a step left.
                // The same offset is repeated in each line's draw position below.
                backGroundStartScaleX = viewRectX + jscaleTitleLength * scaleBrushCriticalThck + shadowOffset.X - scaleBrushCriticalThck / 2;
                backGroundStartScaleY = viewRectY + shadowOffset.Y;
                for (int iscaleTitleSplitted = 0; iscaleTitleSplitted < scaleTitleSplitted.Length; iscaleTitleSplitted++)
                {
                    string scaleTitleSplittedItem = scaleTitleSplitted[iscaleTitleSplitted];
                    textBounds.Add(new BoundedTextData(scaleTitleSplittedItem, RectangleRD.Empty, false));
                    // Angle 90 with top alignment stands the line vertically. Its width in the
                    // horizontal measurement becomes its vertical extent.
                    batchTextDrawItems.Add(new BatchTextDrawItem(scale, null, scaleTitleSplittedItem, new PointFloat(viewRectX + (iscaleTitleSplitted + jscaleTitleLength) * scaleBrushCriticalThck + shadowOffset.X - scaleBrushCriticalThck / 2, viewRectY + shadowOffset.Y), titleFont, seriesTitleBrush, Alignment.Left, Alignment.Top, 90, ref textBounds[textBounds.Count - 1].pfvga));

                    var titleScaleSize = wtejf(scaleTitleSplittedItem, titleFont);
                    // For rotated text the measured height is the horizontal advance and the
                    // measured width is the vertical span, hence the swapped roles.
                    backGroundEndScaleX += (int)titleScaleSize.Height;
                    int width = (int)titleScaleSize.Width;
                    if (backGroundEndScaleY < width)
                        backGroundEndScaleY = width;
                }

                // The rectangle is moved up by the longest rotated line, so it extends above the
                // anchor y.
                backGroundStartScaleY -= backGroundEndScaleY;
            }

            // The title rectangle is stored on the series object through its cjktm member. Other
            // series types get no rectangle.
            if (series is SeriesBaseXY) (series as SeriesBaseXY).cjktm.vufjt = new RectangleRD(backGroundStartScaleX, backGroundStartScaleY, backGroundEndScaleX, backGroundEndScaleY);
            else if (series is SeriesBase3D) (series as SeriesBase3D).cjktm.vufjt = new RectangleRD(backGroundStartScaleX, backGroundStartScaleY, backGroundEndScaleX, backGroundEndScaleY);
            else if (series is PointLineSeriesPolar) (series as PointLineSeriesPolar).cjktm.vufjt = new RectangleRD(backGroundStartScaleX, backGroundStartScaleY, backGroundEndScaleX, backGroundEndScaleY);
                                
            // The bar is drawn only when the box's scale object exists and is visible. The title
            // code above already reads scale.m_bVisible.
            if (scale != null && scale.m_bVisible)
            {
                DrawIntensityLegendScale(viewRectX, viewRectY, totalScaleSize, series, invertScale, contourLineSize, contourLineColor, surfaceLegendBoxEffect, palette, legendBox, cornerOffset, textBounds, batchTextDrawItems);
                if (!string.IsNullOrEmpty(testIntensityPaletteLabelText))
                {
                    var testIntensityPaletteLabelTextSplit = testIntensityPaletteLabelText.Split('\n');

                    // Every extra label line advances by the height of the first line in the cjkoi
                    // font.
                    var titleSizeTest = wtejf(testIntensityPaletteLabelTextSplit[0], cornerBrush);
                    int labelTestTitleHeight2 = (int)titleSizeTest.Height;

                    int fx = textOffset.X;
                    // Extra label lines start below the scale by totalScaleSize plus half the
                    // sample height measured above. That half is zero when the palette check
                    // failed.
                    int fy = textOffset.Y + totalScaleSize + cornerBrushCriticalThck / 2;

                    for (int t = 0; t < testIntensityPaletteLabelTextSplit.Length; t++)
                    {									 
						string strTest = testIntensityPaletteLabelTextSplit[t];																
						textBounds.Add(new BoundedTextData(strTest, RectangleRD.Empty, false));
						// Extra label lines use legendBox.cjknm as colour and are queued top to
						// bottom in their original order.
						batchTextDrawItems.Add(new BatchTextDrawItem(scale, null, strTest, new PointFloat(viewRectX + fx, viewRectY + fy), cornerBrush, legendBox.cjknm, Alignment.Left, Alignment.Left, 0, ref textBounds[textBounds.Count - 1].pfvga));

                        fy += labelTestTitleHeight2;
                    }
                }
            }

            // The check box is drawn only when the legend box enables check boxes.
            if (legendBox.m_bShowCheckboxes) DrawCheckSurface(series, checkBoxX, checkBoxY, totalScaleSize, legendBox);    
        }

        /// <summary>
        /// Variant of Draw whose bar is painted by DrawNonIntensityLegendScale without an invert
        /// flag. It follows the same title layout with these differences: the title extent uses the
        /// clipped width, rotated titles get no half-line shift, checkBoxY is not adjusted, and the
        /// extra label lines stack upward in reverse.
        /// </summary>
        private void DrawNonIntensity(int viewRectX, int viewRectY, int checkBoxX, int checkBoxY, object series, SharedFont titleFont, bool firstSeries, bool visible, double contourLineSize, ColorRD contourLineColor, SurfaceFillStyle surfaceLegendBoxEffect, BorderedFilledTitle scaleTitle, ValueRangePalette palette, string testIntensityPaletteLabelText, int totalScaleSize, int totalNumberOfScales, ref PointInt shadowOffset, ref PointInt cornerOffset, ref PointInt textOffset, List<BoundedTextData> textBounds, List<BatchTextDrawItem> batchTextDrawItems, LegendBoxBase legendBox)
        {
            if(!visible)
                return;

            LegendBoxSurfaces scale = GetSurfaceScaleFromLegendBoxObject(legendBox);
            var scaleTitleSplitted = scaleTitle.m_strTitleText.Split('\n');
            var cornerBrush = legendBox.cjkoi;
            
            // Line step for all title lines, taken from the first line's measured height.
            int scaleBrushCriticalThck = (int)wtejf(scaleTitleSplitted[0], titleFont).Height;
            int jscaleTitleLength = totalNumberOfScales - scaleTitleSplitted.Length;
            
            var seriesTitleBrush = legendBox.m_bUseSeriesTitlesColors ? GetBgColorOfSeries(series, legendBox.cjknk) : legendBox.cjknk;
            if (series is IntensitySeriesBase)
            {
                var surfaceBase = series as IntensitySeriesBase;
                if ((surfaceBase.cjkkx == UserInteractiveObject.InteractionState.IdleOver && legendBox.m_bHighlightSeriesWhenMouseOverTitle) || surfaceBase.IsHighlighted())
                    seriesTitleBrush = legendBox.cjknh;				
            }
            else if (series is SurfaceSeries3DBase)
            {
                var surfaceBase = series as SurfaceSeries3DBase;
                if ((surfaceBase.cjkkx == UserInteractiveObject.InteractionState.IdleOver && legendBox.m_bHighlightSeriesWhenMouseOverTitle) || surfaceBase.IsHighlighted())
                    seriesTitleBrush = legendBox.cjknh;				
            }
            else if (series is PointLineSeriesPolar)
            {
                var surfaceBase = series as PointLineSeriesPolar;
                if ((surfaceBase.cjkkx == UserInteractiveObject.InteractionState.IdleOver && legendBox.m_bHighlightSeriesWhenMouseOverTitle) || surfaceBase.IsHighlighted())
                    seriesTitleBrush = legendBox.cjknh;				
            }

            int backGroundStartScaleX = 0;
            int backGroundStartScaleY = 0; 
            int backGroundEndScaleX = 0; 
            int backGroundEndScaleY = 0;
            // Same choice as in Draw: the horizontal layout applies when the scale is hidden or
            // titled at the top.
            if (scale.m_bVisible == false || (scale.m_bVisible && scale.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top))
            {
                backGroundStartScaleX = viewRectX + shadowOffset.X;
                backGroundStartScaleY = viewRectY + jscaleTitleLength * scaleBrushCriticalThck + shadowOffset.Y;

                for (int iscaleTitleSplitted = 0; iscaleTitleSplitted < scaleTitleSplitted.Length; iscaleTitleSplitted++)
                {
                    string scaleTitleSplittedItem = scaleTitleSplitted[iscaleTitleSplitted];

                    var titleScaleSize = wtejf(scaleTitleSplittedItem, titleFont);

                    var boundsTmpScale = new RectangleRD(backGroundStartScaleX, backGroundStartScaleY, titleScaleSize.Width, titleScaleSize.Height);
                    // May narrow the rectangle to the visible area. Lines that are fully outside
                    // are skipped and do not grow the extent.
                    if (this.IsCCoordinateInVisibleArea(legendBox, ref boundsTmpScale, false))
                    {
                        if (boundsTmpScale.Width < titleScaleSize.Width)
                        {
                            ModifyTextToFitBounds(ref scaleTitleSplittedItem, titleFont, wtejf, ref boundsTmpScale, backGroundStartScaleX);

                        }

                        textBounds.Add(new BoundedTextData(scaleTitleSplittedItem, RectangleRD.Empty, false));
                        batchTextDrawItems.Add(new BatchTextDrawItem(scale, null, scaleTitleSplittedItem, new PointFloat(viewRectX + shadowOffset.X, viewRectY + (iscaleTitleSplitted + jscaleTitleLength) * scaleBrushCriticalThck + shadowOffset.Y), titleFont, seriesTitleBrush, Alignment.Left, Alignment.Left, 0, ref textBounds[textBounds.Count - 1].pfvga));

                        // Uses the clipped rectangle's width and does not measure the shortened
                        // text again, so the extent never exceeds the visible width.
                        int width = (int)boundsTmpScale.Width;
                        backGroundEndScaleY += scaleBrushCriticalThck;
                        if (backGroundEndScaleX < width)
                            backGroundEndScaleX = width;
                    }
                }
            }
            else
            {
                // Rotated lines here start exactly at their line slot, without the half-step shift
                // used in Draw.
                backGroundStartScaleX = viewRectX + jscaleTitleLength * scaleBrushCriticalThck + shadowOffset.X;
                backGroundStartScaleY = viewRectY + shadowOffset.Y;
                for (int iscaleTitleSplitted = 0; iscaleTitleSplitted < scaleTitleSplitted.Length; iscaleTitleSplitted++)
                {
                    string scaleTitleSplittedItem = scaleTitleSplitted[iscaleTitleSplitted];

                    textBounds.Add(new BoundedTextData(scaleTitleSplittedItem, RectangleRD.Empty, false));
                    batchTextDrawItems.Add(new BatchTextDrawItem(scale, null, scaleTitleSplittedItem, new PointFloat(viewRectX + (iscaleTitleSplitted + jscaleTitleLength) * scaleBrushCriticalThck + shadowOffset.X, viewRectY + shadowOffset.Y), titleFont, seriesTitleBrush, Alignment.Left, Alignment.Top, 90, ref textBounds[textBounds.Count - 1].pfvga));

                    var titleScaleSize = wtejf(scaleTitleSplittedItem, titleFont);
                    backGroundEndScaleX += (int)titleScaleSize.Height;
                    int width = (int)titleScaleSize.Width;
                    if (backGroundEndScaleY < width)
                        backGroundEndScaleY = width;
                }

                // As in Draw, the rectangle is moved up by the longest rotated line.
                backGroundStartScaleY -= backGroundEndScaleY;
            }

            // The polar case here matches any SeriesBasePolar, not only PointLineSeriesPolar.
            if (series is SeriesBaseXY) (series as SeriesBaseXY).cjktm.vufjt = new RectangleRD(backGroundStartScaleX, backGroundStartScaleY, backGroundEndScaleX, backGroundEndScaleY);
            else if (series is SeriesBase3D) (series as SeriesBase3D).cjktm.vufjt = new RectangleRD(backGroundStartScaleX, backGroundStartScaleY, backGroundEndScaleX, backGroundEndScaleY);
            else if (series is SeriesBasePolar) (series as SeriesBasePolar).cjktm.vufjt = new RectangleRD(backGroundStartScaleX, backGroundStartScaleY, backGroundEndScaleX, backGroundEndScaleY);
                                       
            if (scale != null && scale.m_bVisible)
            {
                DrawNonIntensityLegendScale(viewRectX, viewRectY, totalScaleSize, series, contourLineSize, contourLineColor, surfaceLegendBoxEffect, palette, legendBox, cornerOffset, textBounds, batchTextDrawItems);
                if (!string.IsNullOrEmpty(testIntensityPaletteLabelText))
                {
                    var testIntensityPaletteLabelTextSplit = testIntensityPaletteLabelText.Split('\n');

                    int fx = textOffset.X;
                    int labelTestTitleHeight2 = (int)wtejf(testIntensityPaletteLabelTextSplit[0], cornerBrush).Height;
                    // Labels stack upward from textOffset.Y. Lines are taken from last to first,
                    // so the last line sits lowest and the first line ends up on top.
                    int fy = textOffset.Y;
                    for (int t = 0; t < testIntensityPaletteLabelTextSplit.Length; t++)
                    {
                        string strTest = testIntensityPaletteLabelTextSplit[testIntensityPaletteLabelTextSplit.Length - t - 1];						
						textBounds.Add(new BoundedTextData(strTest, RectangleRD.Empty, false));
						batchTextDrawItems.Add(new BatchTextDrawItem(scale, null, strTest, new PointFloat(viewRectX + fx, viewRectY + fy), cornerBrush, legendBox.cjknm, Alignment.Left, Alignment.Left, 0, ref textBounds[textBounds.Count - 1].pfvga));
						
                        fy -= labelTestTitleHeight2;
                    }
                }
            }

            // Called regardless of legendBox.m_bShowCheckboxes, unlike Draw.
            DrawCheckSurface(series, checkBoxX, checkBoxY, totalScaleSize, legendBox);			
        }

        /// <summary>
        /// Paints the palette bar as vertical steps, one per full-range palette step. Optional
        /// solid gaps of contour-line size sit between the steps and at the closing end. The method
        /// queues value labels to the right of the bar, then draws a border around it. Without
        /// invertScale the first step sits at the bottom and steps climb upward. With invertScale
        /// they run downward from the top. Step heights share the bar length in proportion to each
        /// step's value range.
        /// </summary>
        private void DrawIntensityLegendScale(int viewRectX, int viewRectY, int scalesize, object series, bool invertScale, double contourLineSize, ColorRD contourLineColor, SurfaceFillStyle surfaceLegendBoxEffect, ValueRangePalette palette, LegendBoxBase legendBox, PointInt cornerOffset, List<BoundedTextData> textBounds, List<BatchTextDrawItem> batchTextDrawItems)
        {
            LegendBoxSurfaces scale = GetSurfaceScaleFromLegendBoxObject(legendBox);
            ColorRD textColor = legendBox.cjknl;
            // Labels use a font derived from legendBox.cjkoh by ExtensionsClass.qiqxa and the
            // colour cjknl.
            SharedFont axisFont = ExtensionsClass.qiqxa(legendBox.cjkoh);
            
            var gridSize = scale.m_sizeGrid;
            // The bar's top edge is the corner offset pushed down by scalesize. Every y below is
            // measured from it plus viewRectY.
            float legendBoxCornerY = cornerOffset.Y + scalesize;
            float scaleBorderThickness = scale.m_iScaleBorderWidth;
            // m_iScaleSizeDim2 is the bar width and m_iScaleSizeDim1 its length along y.
            float scaleMarkLarge = scale.m_iScaleSizeDim2;
            float scaleMarkSmall = scale.m_iScaleSizeDim1;
            float legendBoxOffsetX = cornerOffset.X + scaleBorderThickness;
            float legendBoxOffsetY = legendBoxCornerY + scaleBorderThickness;
            float gapFillSize = 0;
            // Gaps between steps are contourLineSize wide only when the series draws contour
            // lines. Polar point-line series and unlisted types get no gap.
            if (series is Series3D.WaterfallSeries3D)

                gapFillSize = (series as Series3D.WaterfallSeries3D).m_contourLineStyle == ContourLineType3D.None ? 0 : (float)contourLineSize;
            else if (series is Series3D.SurfaceGridSeries3D)

                gapFillSize = (series as Series3D.SurfaceGridSeries3D).m_contourLineType == ContourLineType3D.None ? 0 : (float)contourLineSize;
            else if (series is Series3D.SurfaceMeshSeries3D)

                gapFillSize = (series as Series3D.SurfaceMeshSeries3D).m_contourLineType == ContourLineType3D.None ? 0 : (float)contourLineSize;
            else if (series is SeriesXY.IntensitySeriesBase)

                gapFillSize = (series as SeriesXY.IntensitySeriesBase).m_contourLineType == ContourLineTypeXY.None ? 0 : (float)contourLineSize;
            else if (series is SeriesPolar.PointLineSeriesPolar)
                gapFillSize = 0;
            // Rounds half up to whole pixels. Example: 2.4 gives 2 and 2.5 gives 3.
            gapFillSize = (int)(gapFillSize + 0.5f);
            // Non-inverted bars are built from the bottom, so the cursor starts at the bar's
            // bottom edge and moves up.
            if (!invertScale)
                legendBoxOffsetY += scaleMarkSmall;
            float x = viewRectX + legendBoxOffsetX;
            int stepCount = palette.m_listSteps == null ? 0 : palette.m_listSteps.Count;
            // When either palette list is missing or its count differs from m_listSteps,
            // palette.vrfsk() is called before cjkne is read.
            if (palette.cjknd == null ||
                palette.cjknd.Count != stepCount ||
                palette.cjkne == null ||
                palette.cjkne.Count != stepCount)
            {
                palette.vrfsk();
            }

            List<PaletteStep> listFullRangeSteps = palette.cjkne;
            int n = listFullRangeSteps.Count;
            // With no steps nothing is drawn, not even the border or labels.
            if (n < 1)
                return;


            // Pixels left for coloured steps after the gaps between them. Example: length 200, 4
            // steps and gap 3 give 200 - 3 * 3 = 191. With no room left the method returns.
            double domainShowSize = scaleMarkSmall;
            if (0 < n)
                domainShowSize -= (n - 1) * gapFillSize;

            string trackLabelStr = "";
            var reportedTextRectangle = RectangleRD.Empty;
            if (domainShowSize <= 0)
            {

                return;
            }


            double buggyPixels = 0;
            double dataSliceSecondRange = 1;
            double scalePerDataRange = 1;

            if (0 < n)
            {
                // Full value span from palette minimum to the last step's maximum, and the first
                // step's span, measured from the same minimum.
                dataSliceSecondRange = listFullRangeSteps[n - 1].m_dMaxValue - palette.m_dMinValue;
                scalePerDataRange = System.Math.Abs(listFullRangeSteps[0].m_dMaxValue - palette.m_dMinValue);
            }


            // First step height is truncated, and the lost fraction is kept in buggyPixels.
            // Example: 191 pixels, minimum 0, maxima 10, 20, 25, 40 give 191 * 10 / 40 = 47.75, so
            // 47 pixels and 0.75 carried.
            buggyPixels = domainShowSize * scalePerDataRange / dataSliceSecondRange;
            float stepShowSize = (int)(domainShowSize * scalePerDataRange / dataSliceSecondRange);
            buggyPixels -= stepShowSize;
            // Non-inverted: the cursor moves up to the first step's top edge.
            if (!invertScale)
                legendBoxOffsetY -= stepShowSize;

            // Bottom edge of the first step, which is the bar's bottom when not inverted. The
            // inverted case overwrites it after the loop.
            float legendBoxOffsetYFull = viewRectY + legendBoxOffsetY + stepShowSize;

            float legendStepY = viewRectY + legendBoxCornerY;
            var stepRect = new RectangleRD(x, viewRectY + legendBoxOffsetY, scaleMarkLarge, stepShowSize);
            // m_viewXY.cjkrp receives an integer copy of each step rectangle just before that step
            // is filled.
            m_viewXY.cjkrp = new RectangleRD((int)stepRect.X, (int)stepRect.Y, (int)stepRect.Width, (int)stepRect.Height);
            // Fill for step 0. The same Fill object is reused for the gap fills and disposed
            // before each new step fill is built.
            Fill fillStyleHere = this.dmwrl(surfaceLegendBoxEffect, palette, listFullRangeSteps, contourLineColor, 0, false, invertScale);

            float legendWidth = gridSize.Width;
            float legendHeight6 = gridSize.Height;
            var fullGradientRect = stepRect;
            // Only the visible part of the step is painted. The rectangle is narrowed in place and
            // then serves as clip for dmwkh.
            if (IsCCoordinateInVisibleArea(legendBox, ref fullGradientRect, false))
            {
                this.FillLegendScaleRect(surfaceLegendBoxEffect, stepRect, fillStyleHere, fullGradientRect);

                var currentClippingHere = m_rd.GetClipRect();

                m_rd.SetClipRect(fullGradientRect);
                // dmwkh gets the step's bottom y. The first step passes its height minus one
                // pixel, while later steps pass the full height.
                this.dmwkh(series, x, viewRectY + legendBoxOffsetY + stepShowSize, legendWidth, legendHeight6, scaleMarkLarge, stepShowSize - 1f, listFullRangeSteps, 0, invertScale);
                m_rd.SetClipRect(currentClippingHere);
            }

            // Gap after the first step, filled solid with the colour dmwku gives for step 0. For
            // inverted bars the cursor first moves down past the step, then past the gap.
            if (0 < gapFillSize)
            {
                if (!invertScale)
                    legendBoxOffsetY -= gapFillSize;
                else
                    legendBoxOffsetY += stepShowSize;

                stepRect = new RectangleRD((int)x, (int)(viewRectY + legendBoxOffsetY), scaleMarkLarge, gapFillSize);
                fillStyleHere.cjkkl = this.dmwku(series, listFullRangeSteps, 0);
                fillStyleHere.m_enumGradientFillType = GradientFill.Solid;
                fillStyleHere.m_enumStyle = RectFillStyle.ColorOnly;
                var gapFillRect3 = new RectangleRD(stepRect.X, stepRect.Y, stepRect.Width, stepRect.Height);
                if (IsCCoordinateInVisibleArea(legendBox, ref gapFillRect3, false))
                {
                    dmwvw(stepRect, fillStyleHere, true, gapFillRect3);
                }

                if (invertScale)
                    legendBoxOffsetY += gapFillSize;
            }
            else if (invertScale)
            {
                legendBoxOffsetY += stepShowSize;
            }


            // Index -1 asks fxpmp.tltgy for the minimum label. It goes at the bar's bottom, or top
            // when inverted, and is queued only if the palette shows the minimum.
            trackLabelStr = fxpmp.tltgy(series, palette, -1);
            // Labels start right of the bar, offset by bar width, scalesize and border width.
            float legendNumberX = x + scaleMarkLarge + scalesize + scaleBorderThickness; 
            float legendNumberY = 0;
            if (!string.IsNullOrEmpty(trackLabelStr))
            {
                reportedTextRectangle = wtejf(trackLabelStr, axisFont);
                legendNumberY = viewRectY + legendBoxCornerY + scaleMarkSmall + scaleBorderThickness;
                if (invertScale)
                    legendNumberY = viewRectY + legendBoxCornerY + scaleBorderThickness;

                reportedTextRectangle.Location = new PointFloat((int)legendNumberX, (int)legendNumberY);
                if (palette.m_bShowMinValueLegendLabel)
                {
                    // Unlike the title lines, this label is stored with its real rectangle, so
                    // later labels can be tested against it for overlap.
                    textBounds.Add(new BoundedTextData(trackLabelStr, reportedTextRectangle, false));
                    batchTextDrawItems.Add(new BatchTextDrawItem(scale, 
                        null, 
                        trackLabelStr, new PointFloat(legendNumberX, legendNumberY), axisFont, textColor, Alignment.Left, Alignment.Bottom, 0, ref textBounds[textBounds.Count - 1].pfvga));
                }
            }

            for (int istep = 1; istep < n; istep++)
            {
                // Each step's height follows its share of the value range. When the carried
                // fractions reach a whole pixel, one is added. Continuing the example: 47.75 gives
                // 47, carry 1.5, so 48 with 0.5 left. Then 23.875 gives 24 and 71.625 gives 72,
                // for a total of exactly 191.
                double scaleSlice = listFullRangeSteps[istep].m_dMaxValue - listFullRangeSteps[istep - 1].m_dMaxValue;


                var sizeScaleSlice = scaleSlice * domainShowSize / dataSliceSecondRange;
                stepShowSize = (int)(sizeScaleSlice);
                sizeScaleSlice -= stepShowSize;
                buggyPixels += sizeScaleSlice;
                if (1 <= buggyPixels)
                {
                    stepShowSize++;
                    buggyPixels--;

                }
                // Non-inverted: the cursor moves up to this step's top edge before the rectangle
                // is built.
                if (!invertScale)
                    legendBoxOffsetY -= stepShowSize;

                legendNumberY = viewRectY + legendBoxOffsetY;
                stepRect = new RectangleRD(x, legendNumberY, scaleMarkLarge, stepShowSize);
                // Disposes the previous step's or gap's Fill before building this step's Fill.
                if (fillStyleHere != null)
                    fillStyleHere.Dispose();

                fillStyleHere = this.dmwrl(surfaceLegendBoxEffect, palette, listFullRangeSteps, contourLineColor, istep, false, invertScale);

                m_viewXY.cjkrp = new RectangleRD((int)stepRect.X, (int)stepRect.Y, (int)stepRect.Width, (int)stepRect.Height);
                fullGradientRect = stepRect;
                if (IsCCoordinateInVisibleArea(legendBox, ref fullGradientRect, false))
                {
                    this.FillLegendScaleRect(surfaceLegendBoxEffect, stepRect, fillStyleHere, fullGradientRect);
                    var currentClippingRect = m_rd.GetClipRect();
                    
                    m_rd.SetClipRect(fullGradientRect);
                    this.dmwkh(series, x, legendNumberY + stepShowSize, legendWidth, legendHeight6, scaleMarkLarge, stepShowSize, listFullRangeSteps, istep, invertScale);
                    m_rd.SetClipRect(currentClippingRect);
                }

                // The cursor moves past the gap that follows this step: up when not inverted, down
                // past the step when inverted.
                if (!invertScale)
                    legendBoxOffsetY -= gapFillSize;
                else
                    legendBoxOffsetY += stepShowSize;

                legendNumberY = viewRectY + legendBoxOffsetY;
                // Inner gaps are filled only between steps. The closing gap after the last step is
                // drawn after the loop.
                if (0 < gapFillSize && istep < n - 1)
                {
                    stepRect = new RectangleRD((int)x, (int)legendNumberY, scaleMarkLarge, gapFillSize);

                    fillStyleHere.cjkkl = this.dmwku(series, listFullRangeSteps, istep);
                    fillStyleHere.m_enumStyle = RectFillStyle.ColorOnly;
                    fillStyleHere.m_enumGradientFillType = GradientFill.Solid;
                    var gapFillRect3 = new RectangleRD(stepRect.X, stepRect.Y, stepRect.Width, stepRect.Height);
                    if (IsCCoordinateInVisibleArea(legendBox, ref gapFillRect3, false))
                    {
                        dmwvw(stepRect, fillStyleHere, true, gapFillRect3);
                    }
                }

                legendNumberY = viewRectY + legendBoxOffsetY;

                // Each pass labels the boundary below step istep with the value of step istep-1.
                trackLabelStr = fxpmp.tltgy(series, palette, istep - 1);
                var reportedTextRectangle2 = wtejf(trackLabelStr, axisFont);

                // Not inverted: gap + step + half a gap moves back down from the cursor to the
                // middle of the gap between steps istep-1 and istep. Inverted: the label sits half
                // a gap below this step's top edge.
                if (!invertScale)
                    legendNumberY += gapFillSize + stepShowSize + gapFillSize / 2f;
                else
                    legendNumberY += -stepShowSize + gapFillSize / 2f;

                reportedTextRectangle2.Location = new PointFloat((int)legendNumberX, (int)legendNumberY);

                // Inner labels are dropped when they overlap any queued label, or when step
                // istep-1 hides its label.
                if (istep < n - 1 && !FindOverlappingRectangles(textBounds, reportedTextRectangle2))
                {
                    if (listFullRangeSteps[istep - 1].m_bShowLegendLabel)
                    {
                        textBounds.Add(new BoundedTextData(trackLabelStr, reportedTextRectangle2, false));
                        batchTextDrawItems.Add(new BatchTextDrawItem(scale, null, trackLabelStr, new PointFloat(legendNumberX, legendNumberY), axisFont, textColor, Alignment.Left, Alignment.Bottom, 0, ref textBounds[textBounds.Count - 1].pfvga));
                    }
                }
                else if (istep == n - 1)
                {
                    // On the last pass, the boundary label is kept only if it clears both the
                    // queued labels and the spot reserved for the maximum label. That spot sits
                    // half its height off the line scalesize below the bar top.
                    var lastTrackLabelStr = fxpmp.tltgy(series, palette, n - 1);
                    var reportedTextRectangleTmp = wtejf(lastTrackLabelStr, axisFont);
                    float lastLabelY = viewRectY + legendBoxCornerY + scalesize;

                    if (invertScale)
                        lastLabelY += reportedTextRectangleTmp.Height / 2f;
                    else
                        lastLabelY -= reportedTextRectangleTmp.Height / 2f;

                    reportedTextRectangleTmp.Location = new PointFloat((int)legendNumberX, (int)lastLabelY);

                    if (
                        listFullRangeSteps[istep - 1].m_bShowLegendLabel && !FindOverlappingRectangles(textBounds, reportedTextRectangle2))
                    {
                        if (!FindOverlappingRectangles(new List<BoundedTextData>() { new BoundedTextData(trackLabelStr, reportedTextRectangle2, false) }, reportedTextRectangleTmp))
                        {
                            textBounds.Add(new BoundedTextData(trackLabelStr, reportedTextRectangle2, false));
                            batchTextDrawItems.Add(new BatchTextDrawItem(scale, null, trackLabelStr, new PointFloat(legendNumberX, legendNumberY), axisFont, textColor, Alignment.Left, Alignment.Bottom, 0, ref textBounds[textBounds.Count - 1].pfvga));
                        }
                    }
                }            

                // Inverted: the cursor moves down past the gap before the next step.
                if (invertScale)
                    legendBoxOffsetY += gapFillSize;
            }

            // Closing gap coloured like the last step: at the bar's top edge when not inverted, at
            // the bottom when inverted.
            if (0 < gapFillSize && 0 < n)
            {
                if (!invertScale)
                    stepRect = new RectangleRD((int)x, viewRectY + legendBoxCornerY, scaleMarkLarge, gapFillSize);
                else
                    stepRect = new RectangleRD((int)x, viewRectY + legendBoxCornerY + scaleMarkSmall, scaleMarkLarge, gapFillSize);

                fillStyleHere.cjkkl = dmwku(series, listFullRangeSteps, n - 1);
                fillStyleHere.m_enumStyle = RectFillStyle.ColorOnly;
                fillStyleHere.m_enumGradientFillType = GradientFill.Solid;
                var gapFillRect3 = new RectangleRD(stepRect.X, stepRect.Y, stepRect.Width, stepRect.Height);
                if (IsCCoordinateInVisibleArea(legendBox, ref gapFillRect3, false))
                {
                    dmwvw(stepRect, fillStyleHere, true, gapFillRect3);
                }
            }

            // Fill is released here. stepRect is still read below to place the top or bottom of
            // the border.
            if (fillStyleHere != null)
            {
                fillStyleHere.Dispose();
                fillStyleHere = null;
            }

            // The border's far end is taken from the last rectangle drawn: the closing gap if
            // there is one, otherwise the last step.
            if (!invertScale)
            {
                legendStepY = stepRect.Y;
                legendNumberY = legendStepY;
            }
            else
            {
                legendStepY += scaleBorderThickness;
                legendBoxOffsetYFull = stepRect.Y + stepRect.Height;
                legendNumberY = legendBoxOffsetYFull;
            }

            // The maximum label is queued with an empty rectangle, only if the last step shows its
            // label. It is placed at the far end: top when not inverted, bottom when inverted.
            if (listFullRangeSteps[n - 1].m_bShowLegendLabel)
            {
                trackLabelStr = fxpmp.tltgy(series, palette, n - 1);
                reportedTextRectangle = wtejf(trackLabelStr, axisFont);

                textBounds.Add(new BoundedTextData(trackLabelStr, RectangleRD.Empty, false));
                batchTextDrawItems.Add(new BatchTextDrawItem(scale, null, trackLabelStr, new PointFloat(legendNumberX, legendNumberY), axisFont, textColor, Alignment.Left, Alignment.Bottom, 0, ref textBounds[textBounds.Count - 1].pfvga));
            }
            
            // Border rectangle centred on the bar edges, half the border width outside on each
            // side, plus one pixel in each direction.
            var legendBySliceStartX = (x - scaleBorderThickness / 2);
            var legendBySliceStartY = (legendStepY - scaleBorderThickness / 2);
            var legendBySliceEndX = (x + scaleMarkLarge + scaleBorderThickness / 2);
            var legendBySliceEndY = (legendBoxOffsetYFull + scaleBorderThickness / 2);
            var legendBySliceRect = new RectangleRD(legendBySliceStartX, legendBySliceStartY, legendBySliceEndX - legendBySliceStartX + 1, legendBySliceEndY - legendBySliceStartY + 1);

            if (this.IsCCoordinateInVisibleArea(legendBox, ref legendBySliceRect, false))
            {
                // Clipping to the border rectangle trims the outer half of the stroke at its
                // edges.
                var previousClippingRect = m_rd.GetClipRect();
                m_rd.SetClipRect(legendBySliceRect);
                // Points give the top, right, bottom and left edges. The horizontal edges are
                // stretched half a border width past both ends so the corners join. The colour is
                // scale.cjkoj, with no antialiasing.
                var legendBySliceLinesDrawData = m_rd.MakeLineDrawData(new Arction.RenderingDefinitions.PointFloat[]{
                                    new PointFloat(legendBySliceStartX-scaleBorderThickness/2, legendBySliceStartY),
                                    new PointFloat(legendBySliceEndX+scaleBorderThickness/2, legendBySliceStartY),
                                    new PointFloat(legendBySliceEndX, legendBySliceStartY),
                                    new PointFloat(legendBySliceEndX, legendBySliceEndY),
                                    new PointFloat(legendBySliceStartX-scaleBorderThickness/2, legendBySliceEndY),
                                    new PointFloat(legendBySliceEndX+scaleBorderThickness/2, legendBySliceEndY),
                                    new PointFloat(legendBySliceStartX, legendBySliceEndY),
                                    new PointFloat(legendBySliceStartX, legendBySliceStartY)
                                }, true, scaleBorderThickness,
                        Arction.RenderingDefinitions.LinePattern.Solid, 1,
                        AntiAliasing.None, scale.cjkoj.ToArgb(),
                        LineJointMitering.Miter, true, false);
                m_rd.DrawWithDrawData(legendBySliceLinesDrawData);
                // Line draw data is disposed right after drawing, and the previous clip rectangle
                // is put back.
                DrawData.Dispose(legendBySliceLinesDrawData);
                m_rd.SetClipRect(previousClippingRect);
            }
        }

        /// <summary>
        /// Returns the scale settings object held by a 3D, XY or polar legend box. Any other legend
        /// box type gives null.
        /// </summary>
        private Views.LegendBoxSurfaces GetSurfaceScaleFromLegendBoxObject(LegendBoxBase legendBox)
        {
            LegendBoxSurfaces scale = null;
            if (legendBox is Views.View3D.LegendBox3D)
                scale = (legendBox as Views.View3D.LegendBox3D).m_legendBoxSurfaceScale;
            else if (legendBox is Views.ViewXY.LegendBoxXY)
                scale = (legendBox as Views.ViewXY.LegendBoxXY).m_legendBoxIntensityScale;
            else if (legendBox is Views.ViewPolar.LegendBoxPolar)
                scale = (legendBox as Views.ViewPolar.LegendBoxPolar).m_scale;
            return scale;
        }

        
        /// <summary>
        /// Paints one scale rectangle. With FromSurfacePoints it is split into equal-width columns,
        /// each a gradient between neighbouring ColorSpectrumArray colours. Otherwise the given
        /// Fill is drawn once. tempRect, the visible part, is passed through to dmwvw.
        /// </summary>
        private void FillLegendScaleRect(SurfaceFillStyle surfaceLegendBoxEffect, RectangleRD originalRect, Fill temporaryScaleFill, RectangleRD tempRect)
        {
            if (surfaceLegendBoxEffect == SurfaceFillStyle.FromSurfacePoints)
            {
                // Columns per spectrum colour pair. Example: width 20 and 5 colours give 4 columns
                // of width 5.
                var step = originalRect.Width / (ColorSpectrumArray.Length - 1);
                var xTmp5 = originalRect.X;
                for (int i = 0; i < ColorSpectrumArray.Length - 1; i++)
                {
                    var surfacePointFillRect = new RectangleRD(xTmp5, originalRect.Y, step, originalRect.Height);
                    // The caller's Fill is changed in place: its cjkkl and cjkkp colours keep the
                    // last pair after the loop.
                    temporaryScaleFill.cjkkl = ColorSpectrumArray[i];
                    temporaryScaleFill.cjkkp = ColorSpectrumArray[i + 1];
                    dmwvw(surfacePointFillRect, temporaryScaleFill, true, tempRect);

                    xTmp5 += step;
                }
            }
            else
            {
                dmwvw(originalRect, temporaryScaleFill, true, tempRect);
            }
        }
    }
}
