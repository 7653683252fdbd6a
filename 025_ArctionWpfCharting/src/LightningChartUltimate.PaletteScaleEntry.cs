/*
 * Builds one palette-scale legend entry for a series: its title lines, a value scale, unit lines
 * and a checkbox. KLD and LLD follow the same order: split the title on newlines, pick a title
 * color, emit title text, then, when the surfaces legend is visible, call a scale routine (DLD or
 * MLD) and emit the unit lines, and finish with FLD. All text goes into two parallel lists: each
 * ZG appended to textRects is at once referenced by the BatchTextDrawItem added to textItems,
 * through a ref to its C field. MLD lays the palette steps along the scale, queues separators,
 * places value labels while skipping overlaps, and ends with a border.
 */
using Arction.RenderingDefinitions;
namespace Arction.Wpf.Charting
{
    public sealed partial class LightningChart : System.Windows.Controls.ContentControl, System.Windows.IWeakEventListener, IChartNode, global::A.A, System.IDisposable
    {
        /// <summary>
        /// Lays out an entry whose title is either horizontal or rotated, stores the title's
        /// bounding rectangle on the series and calls DLD for the scale. The title is shifted by
        /// lineOffset = totalLines - lines.Length line heights, so with totalLines 3 and a one-line
        /// title the text starts two lines further along. Nothing is drawn here directly; output is
        /// the growth of textRects and textItems plus the calls to DLD and FLD.
        /// </summary>
        private void KLD(int x, int y, object series, System.Drawing.Font titleFont, int minScaleLength, bool scaleFlag, int checkBoxX, int checkBoxY, bool unusedFlag, bool visible, double contourLineWidth, System.Drawing.Color color, SurfaceFillStyle fillStyle, Arction.Wpf.Charting.Titles.BorderedFilledTitle title, ValueRangePalette palette, string units, int scaleOffset, int totalLines, ref PointInt titlePosition, ref PointInt scalePosition, ref PointInt unitsPosition, System.Collections.Generic.List<global::A.ZG> textRects, System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> textItems, Arction.Wpf.Charting.Views.LegendBoxBase legendBox)
        {
            // An invisible entry adds nothing to either list, stores no bounds and does not reach
            // FLD.
            if (!visible)
            {
                return;
            }

            // ZVC's result supplies the scale settings and is the first argument of every
            // BatchTextDrawItem built below.
            Arction.Wpf.Charting.Views.LegendBoxSurfaces legendBoxSurfaces = ZVC(
                legendBox
                );
            string titleText = title.m_strTitleText;
            // Splitting always yields at least one element, so lines[0] is valid even for an empty
            // title.
            string[] lines = titleText.Split('\n');

            System.Drawing.Font unitsFont = legendBox.m_fontUnitsText.m_fontWinforms;

            // valueTextHeight comes from the Height of TV's result for a fixed string in the value
            // font; half of it is later added to the units' vertical position, and it is set to 0
            // when global::A.HK.YB returns false for the series palette.
            int valueTextHeight = TV(global::A.DM.C(1697), legendBox.m_fontValueText.m_fontWinforms).Height;
            // Only the first line is measured; every title line is advanced by this same height.
            int lineHeight = TV(lines[0], titleFont).Height;
            int lineOffset = totalLines - lines.Length;
            // With m_bUseSeriesTitlesColors set, RWC picks a per-series color, with the legend's
            // series title color passed as its fallback argument.
            System.Drawing.Color titleColor = (legendBox.m_bUseSeriesTitlesColors ? RWC(series, legendBox.m_colorSeriesTitle) : legendBox.m_colorSeriesTitle);
            // Only these three series kinds can zero valueTextHeight; any other series keeps the
            // measured height.
            if (series is Arction.Wpf.Charting.SeriesXY.IntensitySeriesBase)
            {
                Arction.Wpf.Charting.SeriesXY.IntensitySeriesBase intensitySeries = series as Arction.Wpf.Charting.SeriesXY.IntensitySeriesBase;
                if (
                    !global::A.HK.YB(intensitySeries.m_palette)
                    )
                {
                    valueTextHeight = 0;
                }
            }
            else if (series is Arction.Wpf.Charting.Series3D.SurfaceSeries3DBase)
            {
                Arction.Wpf.Charting.Series3D.SurfaceSeries3DBase surfaceSeries = series as Arction.Wpf.Charting.Series3D.SurfaceSeries3DBase;
                if (
                    !global::A.HK.YB(surfaceSeries.m_palette)
                    )
                {
                    valueTextHeight = 0;
                }
            }
            else if (series is Arction.Wpf.Charting.SeriesPolar.PointLineSeriesPolar)
            {
                Arction.Wpf.Charting.SeriesPolar.PointLineSeriesPolar polarSeries = series as Arction.Wpf.Charting.SeriesPolar.PointLineSeriesPolar;
                if (
                    !global::A.HK.YB(polarSeries.m_palette)
                    )
                {
                    valueTextHeight = 0;
                }
            }
            // These four values collect the rectangle around the placed title lines and are stored
            // in the series' GIB.C further down.
            int boundsX = 0;
            int boundsY = 0;
            int boundsWidth = 0;
            int boundsHeight = 0;
            // The condition reduces to "legend hidden or title position Top": both give horizontal
            // lines, and any other position rotates the title by 90 degrees.
            if (!legendBoxSurfaces.m_bVisible || legendBoxSurfaces.m_bVisible && legendBoxSurfaces.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
            {
                // boundsY starts at the first line's slot, including the lineOffset shift, so the
                // rectangle covers only the title's own lines.
                boundsX = x + titlePosition.X;
                boundsY = y + lineOffset * lineHeight + titlePosition.Y;
                // Each line's position uses lineIndex rather than the number of lines already
                // added, so a skipped line still leaves its slot empty.
                for (int lineIndex = 0; lineIndex < lines.Length; lineIndex++)
                {
                    string line = lines[lineIndex];
                    System.Drawing.Rectangle lineRect = TV(line, titleFont);
                    System.Drawing.RectangleF clippedRect = new System.Drawing.RectangleF(boundsX, boundsY, lineRect.Width, lineRect.Height);
                    // A line for which AID returns false is skipped: it gets no text item and adds
                    // nothing to the bounds.
                    if (AID(legendBox, ref clippedRect, false))
                    {
                        // AID received clippedRect by ref; when the width it leaves is below the
                        // measured width, YHD gets the line by ref, so the text placed and
                        // measured afterwards is YHD's altered form.
                        if (clippedRect.Width < lineRect.Width)
                        {
                            YHD(ref line, titleFont, TV, ref clippedRect);
                        }
                        textRects.Add(new global::A.ZG(line, System.Drawing.Rectangle.Empty, false));
                        // Example: lineHeight 14, lineOffset 1, second line (index 1) is placed at
                        // y + 28 + titlePosition.Y, near-aligned both ways with no rotation.
                        textItems.Add(new Arction.RenderingDefinitions.BatchTextDrawItem(legendBoxSurfaces, null, line, new Arction.RenderingDefinitions.PointFloat(x + titlePosition.X, y + (lineIndex + lineOffset) * lineHeight + titlePosition.Y), titleFont, titleColor, Arction.RenderingDefinitions.Alignment.Near, Arction.RenderingDefinitions.Alignment.Near, 0.0, ref textRects[textRects.Count - 1].C));
                        boundsHeight += lineHeight;
                        // The width is measured again after YHD, so the stored bounds match the
                        // text actually placed.
                        int lineWidth = TV(line, titleFont).Width;
                        if (boundsWidth < lineWidth)
                        {
                            boundsWidth = lineWidth;
                        }
                    }
                }
            }
            else
            {
                // When the scale length m_iScaleSizeDim1 is shorter than minScaleLength the
                // checkbox moves down by the difference, e.g. 80 against 100 moves it 20 pixels;
                // this only affects the later FLD call.
                if (legendBoxSurfaces.m_iScaleSizeDim1 < minScaleLength)
                {
                    checkBoxY += minScaleLength - legendBoxSurfaces.m_iScaleSizeDim1;
                }
                // Rotated lines stack along x, one lineHeight apart, starting half a line height
                // before the anchor; with lineHeight 14 and lineOffset 0 the first line sits at x
                // + titlePosition.X - 7.
                boundsX = x + lineOffset * lineHeight + titlePosition.X - lineHeight / 2;
                boundsY = y + titlePosition.Y;
                for (int lineIndex = 0; lineIndex < lines.Length; lineIndex++)
                {
                    string line = lines[lineIndex];
                    textRects.Add(new global::A.ZG(line, System.Drawing.Rectangle.Empty, false));
                    // No AID check is made in this layout, so every title line produces a text
                    // item, rotated 90 degrees with far alignment on the second axis.
                    textItems.Add(new Arction.RenderingDefinitions.BatchTextDrawItem(legendBoxSurfaces, null, line, new Arction.RenderingDefinitions.PointFloat(x + (lineIndex + lineOffset) * lineHeight + titlePosition.X - lineHeight / 2, y + titlePosition.Y), titleFont, titleColor, Arction.RenderingDefinitions.Alignment.Near, Arction.RenderingDefinitions.Alignment.Far, 90.0, ref textRects[textRects.Count - 1].C));
                    System.Drawing.Rectangle lineRect = TV(line, titleFont);
                    // Width and height swap for rotated text: each line's height widens the
                    // bounds, and the longest line's width becomes their height.
                    boundsWidth += lineRect.Height;
                    int lineWidth = lineRect.Width;
                    if (boundsHeight < lineWidth)
                    {
                        boundsHeight = lineWidth;
                    }
                }
                // Moving boundsY up by the longest line makes the stored rectangle end at y +
                // titlePosition.Y, the anchor used for the rotated lines.
                boundsY -= boundsHeight;
            }
            // Only these three series kinds receive the rectangle in GIB.C; for any other object
            // the computed bounds are dropped.
            if (series is Arction.Wpf.Charting.SeriesXY.SeriesBaseXY)
            {
                (series as Arction.Wpf.Charting.SeriesXY.SeriesBaseXY).GIB.C = new System.Drawing.Rectangle(boundsX, boundsY, boundsWidth, boundsHeight);
            }
            else if (series is Arction.Wpf.Charting.Series3D.SeriesBase3D)
            {
                (series as Arction.Wpf.Charting.Series3D.SeriesBase3D).GIB.C = new System.Drawing.Rectangle(boundsX, boundsY, boundsWidth, boundsHeight);
            }
            else if (series is Arction.Wpf.Charting.SeriesPolar.PointLineSeriesPolar)
            {
                (series as Arction.Wpf.Charting.SeriesPolar.PointLineSeriesPolar).GIB.C = new System.Drawing.Rectangle(boundsX, boundsY, boundsWidth, boundsHeight);
            }
            // The scale and unit lines are emitted only when the surfaces legend is visible; the
            // title above is emitted either way.
            if (legendBoxSurfaces != null && legendBoxSurfaces.m_bVisible)
            {
                // DLD appends its own entries to the same two lists, so the scale's text comes
                // between the title and the units in textItems.
                DLD(x, y, scaleOffset, series, scaleFlag, contourLineWidth, color, fillStyle, palette, legendBox, scalePosition, textRects, textItems);
                if (!string.IsNullOrEmpty(units))
                {
                    // Unit lines run downward one unitLineHeight apart; with unitsPosition.Y 10,
                    // scaleOffset 4 and valueTextHeight 12 the first line sits at y + 20 and the
                    // next at y + 20 + unitLineHeight.
                    string[] unitLines = units.Split('\n');
                    System.Drawing.Rectangle firstUnitRect = TV(unitLines[0], unitsFont);
                    int unitLineHeight = firstUnitRect.Height;
                    int unitsX = unitsPosition.X;
                    int unitsY = unitsPosition.Y + scaleOffset + valueTextHeight / 2;
                    for (int unitIndex = 0; unitIndex < unitLines.Length; unitIndex++)
                    {
                        string unitLine = unitLines[unitIndex];
                        textRects.Add(new global::A.ZG(unitLine, System.Drawing.Rectangle.Empty, false));

                        Arction.RenderingDefinitions.BatchTextDrawItem unitsItem = new Arction.RenderingDefinitions.BatchTextDrawItem(legendBoxSurfaces, null, unitLine, new Arction.RenderingDefinitions.PointFloat(x + unitsX, y + unitsY), unitsFont, legendBox.m_colorUnits, Arction.RenderingDefinitions.Alignment.Near, Arction.RenderingDefinitions.Alignment.Near, 0.0, ref textRects[textRects.Count - 1].C);
                        // The measured rectangle is stored on each unit item, which the title
                        // items in this method do not get.
                        unitsItem.m_rectFTextMeasured = TV(unitLine, unitsFont);
                        textItems.Add(unitsItem);
                        unitsY += unitLineHeight;
                    }
                }
            }
            // The checkbox is requested only when the legend shows checkboxes, with checkBoxY
            // possibly moved by the rotated-title branch.
            if (legendBox.m_bShowCheckboxes)
            {
                FLD(series, checkBoxX, checkBoxY, scaleOffset, legendBox);
            }
        }

        /// <summary>
        /// Counterpart of KLD that calls MLD for the scale and passes labelFormat to it. It
        /// switches the title to the highlight color on mouse-over or highlight, records no title
        /// bounds, does not test title lines with AID, and calls FLD without checking
        /// m_bShowCheckboxes. lineHeight is measured with the title's own font, while the items are
        /// placed with titleFont.
        /// </summary>
        private void LLD(int x, int y, int checkBoxX, int checkBoxY, object series, System.Drawing.Font titleFont, bool unusedFlag, bool visible, double contourLineWidth, System.Drawing.Color color, SurfaceFillStyle fillStyle, Arction.Wpf.Charting.Titles.BorderedFilledTitle title, ValueRangePalette palette, string labelFormat, string units, int scaleOffset, int totalLines, ref PointInt titlePosition, ref PointInt scalePosition, ref PointInt unitsPosition, System.Collections.Generic.List<global::A.ZG> textRects, System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> textItems, Arction.Wpf.Charting.Views.LegendBoxBase legendBox)
        {
            // An invisible entry adds no text and does not reach FLD.
            if (!visible)
            {
                return;
            }
            Arction.Wpf.Charting.Views.LegendBoxSurfaces legendBoxSurfaces = ZVC(
                legendBox
                );
            string titleText = title.m_strTitleText;
            string[] lines = titleText.Split('\n');
            System.Drawing.Font unitsFont = legendBox.m_fontUnitsText.m_fontWinforms;
            int lineHeight = TV(lines[0], title.m_font.m_fontWinforms).Height;
            // As in KLD, a title with fewer lines than totalLines starts lineOffset line heights
            // further along.
            int lineOffset = totalLines - lines.Length;
            System.Drawing.Color titleColor = (legendBox.m_bUseSeriesTitlesColors ? RWC(series, legendBox.m_colorSeriesTitle) : legendBox.m_colorSeriesTitle);
            // The highlight color wins when the mouse is idly over the series and the legend
            // enables title highlighting, or whenever IsHighlighted() is true regardless of that
            // setting.
            if (series is Arction.Wpf.Charting.SeriesXY.IntensitySeriesBase)
            {
                Arction.Wpf.Charting.SeriesXY.IntensitySeriesBase intensitySeries = series as Arction.Wpf.Charting.SeriesXY.IntensitySeriesBase;
                if (
                    (intensitySeries.I == MouseItemBase.ObjectMouseState.IdleMouseOver
                    && legendBox.m_bHighlightSeriesWhenMouseOverTitle)
                    || intensitySeries.IsHighlighted()
                    )
                {
                    titleColor = legendBox.m_colorHighlightSeriesTitle;
                }
            }
            else if (series is Arction.Wpf.Charting.Series3D.SurfaceSeries3DBase)
            {
                Arction.Wpf.Charting.Series3D.SurfaceSeries3DBase surfaceSeries = series as Arction.Wpf.Charting.Series3D.SurfaceSeries3DBase;
                if (
                    (surfaceSeries.I == MouseItemBase.ObjectMouseState.IdleMouseOver
                    && legendBox.m_bHighlightSeriesWhenMouseOverTitle)
                    || surfaceSeries.IsHighlighted()
                    )
                {
                    titleColor = legendBox.m_colorHighlightSeriesTitle;
                }
            }
            else if (series is Arction.Wpf.Charting.SeriesPolar.PointLineSeriesPolar)
            {
                Arction.Wpf.Charting.SeriesPolar.PointLineSeriesPolar polarSeries = series as Arction.Wpf.Charting.SeriesPolar.PointLineSeriesPolar;
                if (
                    (((MouseItemBase)polarSeries).I == MouseItemBase.ObjectMouseState.IdleMouseOver
                    && legendBox.m_bHighlightSeriesWhenMouseOverTitle)
                    || polarSeries.IsHighlighted()
                    )
                {
                    titleColor = legendBox.m_colorHighlightSeriesTitle;
                }
            }
            // Unlike KLD, the legend's visibility is not consulted here: only the Top position
            // gives horizontal lines.
            if (legendBoxSurfaces.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
            {
                for (int lineIndex = 0; lineIndex < lines.Length; lineIndex++)
                {
                    string line = lines[lineIndex];
                    textRects.Add(new global::A.ZG(line, System.Drawing.Rectangle.Empty, false));
                    // Same placement as KLD's horizontal layout; e.g. lineHeight 16 and lineOffset
                    // 0 put the third line at y + 32 + titlePosition.Y.
                    Arction.RenderingDefinitions.BatchTextDrawItem titleItem = new Arction.RenderingDefinitions.BatchTextDrawItem(legendBoxSurfaces, null, line, new Arction.RenderingDefinitions.PointFloat(x + titlePosition.X, y + (lineIndex + lineOffset) * lineHeight + titlePosition.Y), titleFont, titleColor, Arction.RenderingDefinitions.Alignment.Near, Arction.RenderingDefinitions.Alignment.Near, 0.0, ref textRects[textRects.Count - 1].C);
                    titleItem.m_rectFTextMeasured = TV(line, titleFont);
                    textItems.Add(titleItem);
                }
            }
            else
            {
                for (int lineIndex = 0; lineIndex < lines.Length; lineIndex++)
                {
                    string line = lines[lineIndex];
                    textRects.Add(new global::A.ZG(line, System.Drawing.Rectangle.Empty, false));
                    // Rotated lines step along x by lineHeight each, without the half-line shift
                    // KLD applies.
                    textItems.Add(new Arction.RenderingDefinitions.BatchTextDrawItem(legendBoxSurfaces, null, line, new Arction.RenderingDefinitions.PointFloat(x + ((lineIndex + lineOffset) * lineHeight + titlePosition.X), y + titlePosition.Y), titleFont, titleColor, Arction.RenderingDefinitions.Alignment.Near, Arction.RenderingDefinitions.Alignment.Far, 90.0, ref textRects[textRects.Count - 1].C));
                }
            }

            if (legendBoxSurfaces != null && legendBoxSurfaces.m_bVisible)
            {
                // scaleOffset becomes MLD's labelOffset, the gap between the scale and its value
                // labels.
                MLD(x, y, scaleOffset, series, contourLineWidth, color, fillStyle, labelFormat, palette, legendBox, scalePosition, textRects, textItems);
                if (!string.IsNullOrEmpty(units))
                {
                    // Unit lines are emitted last-first: the last line sits at unitsPosition.Y and
                    // each earlier line one unitLineHeight higher, so with lines A and B of height
                    // 12 and unitsPosition.Y 50, B lands at y + 50 and A at y + 38.
                    string[] unitLines = units.Split('\n');
                    int unitsX = unitsPosition.X;
                    int unitsY = unitsPosition.Y;
                    int unitLineHeight = TV(unitLines[0], unitsFont).Height;
                    for (int unitIndex = 0; unitIndex < unitLines.Length; unitIndex++)
                    {
                        string unitLine = unitLines[unitLines.Length - unitIndex - 1];
                        textRects.Add(new global::A.ZG(unitLine, System.Drawing.Rectangle.Empty, false));

                        Arction.RenderingDefinitions.BatchTextDrawItem unitsItem = new Arction.RenderingDefinitions.BatchTextDrawItem(legendBoxSurfaces, null, unitLine, new Arction.RenderingDefinitions.PointFloat(x + unitsX, y + unitsY), unitsFont, legendBox.m_colorUnits, Arction.RenderingDefinitions.Alignment.Near, Arction.RenderingDefinitions.Alignment.Near, 0.0, ref textRects[textRects.Count - 1].C);
                        unitsItem.m_rectFTextMeasured = TV(unitLine, unitsFont);
                        textItems.Add(unitsItem);
                        unitsY -= unitLineHeight;
                    }
                }
            }

            FLD(series, checkBoxX, checkBoxY, scaleOffset, legendBox);
        }

        /// <summary>
        /// Lays a horizontal palette scale out from scalePosition: one segment per palette step,
        /// each as wide as its share of the total value range, separators between steps, value
        /// labels below and a border around it. A gradient-palette intensity series filled
        /// PalettedByY takes a separate path through NLD and returns early. Every call that draws
        /// inside a rectangle is bracketed by QAB.XB and QAB.YB, with the earlier value handed back
        /// afterwards.
        /// </summary>
        private void MLD(int x, int y, int labelOffset, object series, double contourLineWidth, System.Drawing.Color color, SurfaceFillStyle fillStyle, string labelFormat, ValueRangePalette palette, Arction.Wpf.Charting.Views.LegendBoxBase legendBox, PointInt scalePosition, System.Collections.Generic.List<global::A.ZG> textRects, System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> textItems)
        {
            Arction.Wpf.Charting.Views.LegendBoxSurfaces legendBoxSurfaces = ZVC(
                legendBox
                );
            // separatorWidth starts as the contour line width; for the series kinds tested below
            // it becomes 0 when their contour line style or type field is 0, and a zero width
            // queues no separators in the stepped path.
            float separatorWidth = (float)contourLineWidth;
            float borderWidth = legendBoxSurfaces.m_iScaleBorderWidth;
            float scaleLength = legendBoxSurfaces.m_iScaleSizeDim1;
            float scaleThickness = legendBoxSurfaces.m_iScaleSizeDim2;
            float offsetX = scalePosition.X;
            float offsetY = scalePosition.Y;
            System.Drawing.Color valueColor = legendBox.m_colorSeriesValue;
            System.Drawing.Font valueFont = legendBox.m_fontValueText.m_fontWinforms;
            System.Drawing.Size gridSize = legendBoxSurfaces.m_sizeGrid;
            float left = x + offsetX;
            float top = y + offsetY;
            if (series is Arction.Wpf.Charting.Series3D.WaterfallSeries3D)
            {
                separatorWidth = (series as Arction.Wpf.Charting.Series3D.WaterfallSeries3D).m_contourLineStyle == 0 ? 0f : (float)contourLineWidth;
            }
            else if (series is Arction.Wpf.Charting.Series3D.SurfaceGridSeries3D)
            {
                separatorWidth = (series as Arction.Wpf.Charting.Series3D.SurfaceGridSeries3D).m_contourLineType == 0 ? 0f : (float)contourLineWidth;
            }
            else if (series is Arction.Wpf.Charting.Series3D.SurfaceMeshSeries3D)
            {
                separatorWidth = (series as Arction.Wpf.Charting.Series3D.SurfaceMeshSeries3D).m_contourLineType == 0 ? 0f : (float)contourLineWidth;
            }
            else if (series is Arction.Wpf.Charting.SeriesXY.IntensitySeriesBase)
            {
                separatorWidth = (series as Arction.Wpf.Charting.SeriesXY.IntensitySeriesBase).m_contourLineType == 0 ? 0f : (float)contourLineWidth;
            }
            // palette.TXD is called when HTB's count differs from m_listSteps' count (taken as 0
            // when the list is null), before ITB is read.
            if (palette.HTB.Count != (palette.m_listSteps != null ? palette.m_listSteps.Count : 0))
            {
                palette.TXD();
            }

            System.Collections.Generic.List<PaletteStep> steps = palette.ITB;
            int stepCount = steps.Count;
            // A palette with no steps adds nothing to the lists.
            if (stepCount < 1)
            {
                return;
            }

            // valueRange runs from the palette minimum to the last step's maximum; with minimum 0
            // and steps ending at 10, 30 and 100 it is 100.
            double valueRange = steps[stepCount - 1].m_dMaxValue - palette.m_dMinValue;
            double scaleSize = legendBoxSurfaces.m_iScaleSizeDim1;
            // A scale length of zero or less adds nothing; the disposals at the end are not
            // reached on this return.
            if (scaleSize <= 0)
            {
                return;
            }

            System.Collections.Generic.List<System.Drawing.RectangleF> separatorRects = new System.Collections.Generic.List<System.Drawing.RectangleF>(5);
            System.Collections.Generic.List<Fill> separatorFills = new System.Collections.Generic.List<Fill>(5);
            double stepValue = System.Math.Abs(steps[0].m_dMaxValue - palette.m_dMinValue);
            // The first step's pixel width is its value span scaled to the scale length, e.g. 100
            // pixels and span 10 of range 30 give 33.33.
            double remainder = scaleSize * stepValue / valueRange;
            // Widths are truncated to whole pixels and the fraction is kept in remainder, so
            // rounding losses are made up later instead of leaving a gap at the end.
            float stepWidth = (int)remainder;
            remainder -= stepWidth;
            System.Drawing.RectangleF stepRect = new System.Drawing.RectangleF(left, top, stepWidth, scaleThickness);
            // borderLine is reused for the final border and disposed before the method returns;
            // the gradient path replaces it with a fresh instance.
            LineStyle borderLine = new LineStyle(null);
            Fill stepFill = null;
            float gridWidth = gridSize.Width;
            float gridHeight = gridSize.Height;
            // The gradient path applies only to an intensity series filled PalettedByY whose own
            // palette is of Gradient type.
            if (series is Arction.Wpf.Charting.SeriesXY.IntensitySeriesBase && fillStyle == SurfaceFillStyle.PalettedByY && (series as Arction.Wpf.Charting.SeriesXY.IntensitySeriesBase).m_palette.m_type == PaletteType.Gradient)
            {
                System.Drawing.RectangleF scaleRect = new System.Drawing.RectangleF(left, top, scaleLength, scaleThickness);
                System.Drawing.RectangleF clippedScaleRect = scaleRect;
                // The whole gradient path, labels included, runs only when AID accepts the full
                // scale rectangle; either way it returns at its end.
                if (AID(legendBox, ref clippedScaleRect, true))
                {
                    System.Drawing.RectangleF savedClip = QAB.XB();
                    QAB.YB(clippedScaleRect);
                    // NLD receives the two separator lists, and whatever they hold afterwards is
                    // passed to YKD once the steps are done.
                    NLD(x, y, labelOffset, series, legendBox, contourLineWidth, labelFormat, scaleRect, palette, steps, scalePosition, textRects, textItems, separatorRects, separatorFills);
                    Arction.Wpf.Charting.SeriesXY.IntensitySeriesBase intensitySeries = series as Arction.Wpf.Charting.SeriesXY.IntensitySeriesBase;
                    // A wireframe series gets a single OLD call spanning the whole scale from step
                    // 0; otherwise OLD is called once per step.
                    if (intensitySeries.m_wireframeType == SurfaceWireframeType.Wireframe)
                    {
                        OLD(series, left, top, gridWidth, gridHeight, scaleLength, scaleThickness, steps, 0);
                    }
                    else
                    {
                        for (int stepIndex = 0; stepIndex < stepCount; stepIndex++)
                        {
                            // Step 0's span is measured from the palette minimum, every later step
                            // from the previous step's maximum.
                            if (stepIndex == 0)
                            {
                                stepValue = steps[stepIndex].m_dMaxValue - palette.m_dMinValue;
                            }
                            else
                            {
                                stepValue = steps[stepIndex].m_dMaxValue - steps[stepIndex - 1].m_dMaxValue;
                            }
                            double stepLength = stepValue * scaleSize / valueRange;
                            stepWidth = (int)stepLength;
                            stepLength -= stepWidth;
                            remainder += stepLength;
                            if (1.0 <= remainder)
                            {
                                stepWidth++;
                                remainder--;
                            }
                            // The last step's width is cut back to the right edge of the scale.
                            if (stepIndex == stepCount - 1 && scaleRect.Right < x + offsetX + stepWidth)
                            {
                                // With scaleRect.Right at 300 and the step starting at 290, a
                                // computed width of 12 is cut back to 10.
                                stepWidth = scaleRect.Right - x - offsetX;
                            }
                            // A step left with no positive width is not passed to OLD, but offsetX
                            // still advances by the separator width.
                            if (0f < stepWidth)
                            {
                                OLD(series, x + offsetX, y + offsetY, gridWidth, gridHeight, stepWidth, scaleThickness, steps, stepIndex);
                            }
                            // In this path the separator width is added after every step, so the
                            // scale grows by one separator per step and the last step is the one
                            // that gets cut back.
                            offsetX += stepWidth + separatorWidth;
                        }
                    }
                    int separatorCount = separatorRects.Count;
                    // Separators are passed to YKD only after all steps, so they come last in the
                    // call order inside the scale's rectangle.
                    for (int separatorIndex = 0; separatorIndex < separatorCount; separatorIndex++)
                    {
                        YKD(separatorRects[separatorIndex], separatorFills[separatorIndex], false);
                    }
                    QAB.YB(savedClip);
                    if (borderLine != null)
                    {
                        borderLine.Dispose();
                    }
                    borderLine = new LineStyle(null);
                    borderLine.m_color = legendBoxSurfaces.m_scaleBorderColor;
                    borderLine.m_fWidth = borderWidth;
                    borderLine.m_enumPattern = LinePattern.Solid;
                    borderLine.m_enumAntiAliasing = LineAntialias.None;
                    borderLine.KBB = global::A.ZB.C;
                    // The border rectangle is the scale grown by half the border width on each
                    // side plus one pixel; scale 10..210 with border 2 gives x 9 and width 203.
                    System.Drawing.RectangleF gradientBorderRect = new System.Drawing.RectangleF(scaleRect.Left - borderWidth / 2f, scaleRect.Top - borderWidth / 2f, scaleRect.Right + borderWidth / 2f - (scaleRect.Left - borderWidth / 2f) + 1f, scaleRect.Bottom + borderWidth / 2f - (scaleRect.Top - borderWidth / 2f) + 1f);
                    if (AID(legendBox, ref gradientBorderRect, true))
                    {
                        savedClip = QAB.XB();
                        QAB.YB(gradientBorderRect);

                        // The eight points form four pairs, one per edge: top, right, bottom and
                        // left, each extended half the border width beyond the scale.
                        QAB.HB(QAB.SB(new PointFloat[]
                        {
                            new PointFloat(scaleRect.Left - borderWidth / 2f, scaleRect.Top - borderWidth / 2f),
                            new PointFloat(scaleRect.Right + borderWidth / 2f, scaleRect.Top - borderWidth / 2f),
                            new PointFloat(scaleRect.Right + borderWidth / 2f, scaleRect.Top - borderWidth / 2f),
                            new PointFloat(scaleRect.Right + borderWidth / 2f, scaleRect.Bottom + borderWidth / 2f),
                            new PointFloat(scaleRect.Left - borderWidth / 2f, scaleRect.Bottom + borderWidth / 2f),
                            new PointFloat(scaleRect.Right + borderWidth / 2f, scaleRect.Bottom + borderWidth / 2f),
                            new PointFloat(scaleRect.Left - borderWidth / 2f, scaleRect.Bottom + borderWidth / 2f),
                            new PointFloat(scaleRect.Left - borderWidth / 2f, scaleRect.Top - borderWidth / 2f)
                        }, true, borderLine, false), true);
                        QAB.YB(savedClip);
                    }
                    borderLine.Dispose();
                }
                return;
            }
            if (stepFill != null)
            {
                stepFill.Dispose();
            }
            // DBD builds the first step's fill; each later step disposes the previous fill before
            // asking DBD for the next.
            stepFill = DBD(fillStyle, palette, steps, color, 0, true, false);
            System.Drawing.RectangleF clippedStepRect = stepRect;
            if (AID(legendBox, ref clippedStepRect, true))
            {
                // m_viewXY.XCC is set to the clipped step rectangle, truncated to whole pixels,
                // only while ULD runs, then set back.
                System.Drawing.Rectangle savedViewport = m_viewXY.XCC;
                m_viewXY.XCC = new System.Drawing.Rectangle(
                    (int)clippedStepRect.X,
                    (int)clippedStepRect.Y,
                    (int)clippedStepRect.Width,
                    (int)clippedStepRect.Height
                    );

                ULD(fillStyle, stepRect, stepFill, stepRect);
                m_viewXY.XCC = savedViewport;

                System.Drawing.RectangleF savedClip = QAB.XB();
                QAB.YB(clippedStepRect);
                // OLD is given the full scale length from step 0 while QAB.YB holds only the first
                // step's rectangle.
                OLD(series, left, top, gridWidth, gridHeight, (float)scaleSize, scaleThickness, steps, 0);
                QAB.YB(savedClip);
            }

            // Labels sit below the scale at top + labelOffset + scaleThickness + twice the border
            // width; top 40, offset 3, thickness 20 and border 1 give 65.
            int doubleBorderWidth = legendBoxSurfaces.m_iScaleBorderWidth * 2;
            // The minimum label comes from HK.ZB with index -1 and is centered on the scale's left
            // edge; its rectangle is stored in textRects, so later labels are tested against it by
            // EWC.
            string label = global::A.HK.ZB(series, palette, -1);
            System.Drawing.Rectangle labelRect = TV(label, valueFont);
            float labelTop = top + labelOffset + scaleThickness + doubleBorderWidth;
            float labelLeft = left - labelRect.Width / 2f;
            labelRect.Location = new System.Drawing.Point((int)labelLeft, (int)labelTop);
            if (palette.m_bShowMinValueLegendLabel)
            {
                textRects.Add(new global::A.ZG(label, labelRect, false));
                Arction.RenderingDefinitions.BatchTextDrawItem minLabelItem = new Arction.RenderingDefinitions.BatchTextDrawItem(legendBoxSurfaces, null, label, new Arction.RenderingDefinitions.PointFloat(labelLeft, labelTop), valueFont, valueColor, Arction.RenderingDefinitions.Alignment.Near, Arction.RenderingDefinitions.Alignment.Near, 0.0, ref textRects[textRects.Count - 1].C);
                minLabelItem.m_rectFTextMeasured = TV(label, valueFont);
                textItems.Add(minLabelItem);
            }
            // offsetX now marks the end of the first step, which is where the second step begins.
            offsetX += stepWidth;
            float stepLeft = x + offsetX;
            // The first separator is placed inside the end of the first step, colored by QWC for
            // step 0.
            if (0f < separatorWidth)
            {
                System.Drawing.RectangleF separatorRect = new System.Drawing.RectangleF(stepLeft - separatorWidth, top, separatorWidth, scaleThickness);
                separatorRects.Add(separatorRect);

                Fill separatorFill = new Fill(null);
                separatorFill.m_color = QWC(series, steps, 0);
                separatorFill.m_enumStyle = RectFillStyle.ColorOnly;
                separatorFill.m_enumGradientFillType = GradientFill.Solid;
                separatorFills.Add(separatorFill);
            }
            // Steps after the first are laid out left to right; each label sits on a step's left
            // edge, which is the previous step's boundary.
            for (int stepIndex = 1; stepIndex < stepCount; stepIndex++)
            {
                stepValue = steps[stepIndex].m_dMaxValue - steps[stepIndex - 1].m_dMaxValue;
                double stepLength = stepValue * scaleSize / valueRange;
                stepWidth = (int)stepLength;
                stepLength -= stepWidth;
                // Worked carry with 100 pixels and three equal steps of 33.33: widths 33 and 33
                // leave remainder 0.67, the third step adds 0.33 to reach 1.0, so it gets 34 and
                // the total is exactly 100.
                remainder += stepLength;
                if (1.0 <= remainder)
                {
                    stepWidth++;
                    remainder--;
                }
                stepLeft = x + offsetX;
                stepRect = new System.Drawing.RectangleF(stepLeft, top, stepWidth, scaleThickness);
                if (stepFill != null)
                {
                    stepFill.Dispose();
                }
                stepFill = DBD(fillStyle, palette, steps, color, stepIndex, true, false);
                clippedStepRect = stepRect;
                if (AID(legendBox, ref clippedStepRect, true))
                {
                    System.Drawing.Rectangle savedViewport = m_viewXY.XCC;
                    m_viewXY.XCC = new System.Drawing.Rectangle((int)clippedStepRect.X, (int)clippedStepRect.Y, (int)clippedStepRect.Width, (int)clippedStepRect.Height);

                    ULD(fillStyle, stepRect, stepFill, stepRect);
                    m_viewXY.XCC = savedViewport;

                    System.Drawing.RectangleF savedClip = QAB.XB();
                    QAB.YB(clippedStepRect);
                    OLD(series, stepLeft, top, gridWidth, gridHeight, stepWidth, scaleThickness, steps, stepIndex);
                    QAB.YB(savedClip);
                }
                // A separator ends each inner step; the last step gets none, since the border
                // closes the scale there.
                if (0f < separatorWidth && stepIndex < stepCount - 1)
                {
                    System.Drawing.RectangleF separatorRect = new System.Drawing.RectangleF(stepLeft + stepWidth - separatorWidth, top, separatorWidth, scaleThickness);
                    separatorRects.Add(separatorRect);

                    Fill separatorFill = new Fill(null);
                    separatorFill.m_color = QWC(series, steps, stepIndex);
                    separatorFill.m_enumStyle = RectFillStyle.ColorOnly;
                    separatorFill.m_enumGradientFillType = GradientFill.Solid;
                    separatorFills.Add(separatorFill);
                }
                // The label at this step's left edge shows the previous step's boundary value and
                // is placed only if steps[stepIndex - 1].m_bShowLegendLabel is set and EWC finds
                // no clash with rectangles already in textRects.
                label = global::A.HK.ZB(series, palette, stepIndex - 1);
                labelRect = TV(label, valueFont);
                labelLeft = stepLeft - labelRect.Width / 2f;
                labelRect.Location = new System.Drawing.Point((int)labelLeft, (int)labelTop);
                if (stepIndex < stepCount - 1 && !EWC(textRects, labelRect))
                {
                    if (steps[stepIndex - 1].m_bShowLegendLabel)
                    {
                        textRects.Add(new global::A.ZG(label, labelRect, false));
                        Arction.RenderingDefinitions.BatchTextDrawItem stepLabelItem = new Arction.RenderingDefinitions.BatchTextDrawItem(legendBoxSurfaces, null, label, new Arction.RenderingDefinitions.PointFloat(labelLeft, labelTop), valueFont, valueColor, Arction.RenderingDefinitions.Alignment.Near, Arction.RenderingDefinitions.Alignment.Near, 0.0, ref textRects[textRects.Count - 1].C);
                        stepLabelItem.m_rectFTextMeasured = TV(label, valueFont);
                        textItems.Add(stepLabelItem);
                    }
                }
                else if (stepIndex == stepCount - 1)
                {
                    string lastLabel = global::A.HK.ZB(series, palette, stepCount - 1);
                    System.Drawing.Rectangle lastLabelRect = TV(lastLabel, valueFont);
                    lastLabelRect.Location = new System.Drawing.Point((int)(labelLeft + stepWidth), (int)labelTop);
                    if (steps[stepIndex - 1].m_bShowLegendLabel && !EWC(textRects, labelRect))
                    {
                        System.Collections.Generic.List<global::A.ZG> labelOnly = new System.Collections.Generic.List<global::A.ZG>();
                        labelOnly.Add(new global::A.ZG(label, labelRect, false));
                        if (!EWC(labelOnly, lastLabelRect))
                        {
                            textRects.Add(new global::A.ZG(label, labelRect, false));
                            Arction.RenderingDefinitions.BatchTextDrawItem stepLabelItem = new Arction.RenderingDefinitions.BatchTextDrawItem(legendBoxSurfaces, null, label, new Arction.RenderingDefinitions.PointFloat(labelLeft, labelTop), valueFont, valueColor, Arction.RenderingDefinitions.Alignment.Near, Arction.RenderingDefinitions.Alignment.Near, 0.0, ref textRects[textRects.Count - 1].C);
                            stepLabelItem.m_rectFTextMeasured = TV(label, valueFont);
                            textItems.Add(stepLabelItem);
                        }
                    }
                }
                offsetX += stepWidth;
            }
            stepLeft = x + offsetX;
            // The maximum label is centered on the scale's actual end and stored with an empty
            // rectangle; its left edge uses integer halving, so width 25 shifts it by 12, not
            // 12.5.
            if (steps[stepCount - 1].m_bShowLegendLabel)
            {
                label = global::A.HK.ZB(series, palette, stepCount - 1);
                labelRect = TV(label, valueFont);
                textRects.Add(new global::A.ZG(label, System.Drawing.Rectangle.Empty, false));

                Arction.RenderingDefinitions.BatchTextDrawItem maxLabelItem = new Arction.RenderingDefinitions.BatchTextDrawItem(legendBoxSurfaces, null, label, new Arction.RenderingDefinitions.PointFloat(stepLeft - labelRect.Width / 2, y + scalePosition.Y + labelOffset + scaleThickness + doubleBorderWidth), valueFont, valueColor, Arction.RenderingDefinitions.Alignment.Near, Arction.RenderingDefinitions.Alignment.Near, 0.0, ref textRects[textRects.Count - 1].C);
                maxLabelItem.m_rectFTextMeasured = TV(label, valueFont);
                textItems.Add(maxLabelItem);
            }
            System.Drawing.RectangleF scaleBounds = new System.Drawing.RectangleF(left, top, scaleLength, scaleThickness);
            // Separators queued in the stepped path are passed to YKD, and their fills disposed,
            // only when AID accepts the scale rectangle.
            if (AID(legendBox, ref scaleBounds, true))
            {
                System.Drawing.RectangleF savedClip = QAB.XB();
                QAB.YB(scaleBounds);
                int separatorCount = separatorRects.Count;
                for (int separatorIndex = 0; separatorIndex < separatorCount; separatorIndex++)
                {
                    YKD(separatorRects[separatorIndex], separatorFills[separatorIndex], false);
                    separatorFills[separatorIndex].Dispose();
                }
                QAB.YB(savedClip);
            }
            // The border's right edge follows the actual end of the laid-out steps, stepLeft,
            // while its clip rectangle uses the configured scaleLength.
            float borderLeft = left - borderWidth / 2f;
            float borderTop = top - borderWidth / 2f;
            float borderRight = stepLeft + borderWidth / 2f;
            float borderBottom = top + scaleThickness + borderWidth / 2f;
            // The clip rectangle extends a full border width on every side, enough for the
            // half-width overhang of the edges.
            System.Drawing.RectangleF borderRect = new System.Drawing.RectangleF(left - borderWidth, top - borderWidth, scaleLength + borderWidth * 2f, scaleThickness + borderWidth * 2f);
            if (AID(legendBox, ref borderRect, true))
            {
                borderLine.m_color = legendBoxSurfaces.m_scaleBorderColor;
                borderLine.m_fWidth = borderWidth;
                borderLine.m_enumPattern = LinePattern.Solid;
                borderLine.m_enumAntiAliasing = LineAntialias.None;
                borderLine.KBB = global::A.ZB.C;
                System.Drawing.RectangleF savedClip = QAB.XB();
                QAB.YB(borderRect);

                // Again four point pairs, top, right, bottom and left; the top and bottom edges
                // reach half a border width past the side edges to close the corners.
                QAB.HB(QAB.SB(new PointFloat[]
                {
                    new PointFloat(borderLeft - borderWidth / 2f, borderTop),
                    new PointFloat(borderRight + borderWidth / 2f, borderTop),
                    new PointFloat(borderRight, borderTop),
                    new PointFloat(borderRight, borderBottom),
                    new PointFloat(borderLeft - borderWidth / 2f, borderBottom),
                    new PointFloat(borderRight + borderWidth / 2f, borderBottom),
                    new PointFloat(borderLeft, borderBottom),
                    new PointFloat(borderLeft, borderTop)
                }, true, borderLine, false), true);
                QAB.YB(savedClip);
            }
            // The last step's fill and the border line are disposed here; the separator fills were
            // disposed as they were drawn.
            if (stepFill != null)
            {
                stepFill.Dispose();
            }
            borderLine.Dispose();
        }
    }
}
