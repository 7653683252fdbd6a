/*
 * Builds the color-scale part of a chart legend box for intensity, surface and polar series. The
 * parts are title lines, a stack of palette color steps with value labels, gap strips between
 * steps, a border, and units text. DrawIntensityMeterScale_YDim1 and DrawIntensityMeterScale_XDim1
 * lay out the title and units and pass the color bar to DrawIntensityMeterColors_YDim1 or CWC;
 * GetLegendBoxSurfaces picks the scale settings from the legend box type. Texts are not drawn here
 * but queued in two parallel lists: a ZG per text, plus a BatchTextDrawItem bound by ref to that
 * ZG's C field. Rectangles and borders go straight to the renderer.
 */
using Arction.RenderingDefinitions;
namespace Arction.Wpf.Charting
{
    using System;
    using System.Collections.Generic;
    using A;

    /// <summary>
    /// Chart control.
    /// </summary>
    public sealed partial class LightningChart : System.Windows.Controls.ContentControl, System.Windows.IWeakEventListener, IChartNode, global::A.A, IDisposable
    {
        #region PRIVATE MEMBERS

        /// <summary>
        /// Lays out a scale whose color bar is drawn by DrawIntensityMeterColors_YDim1. It places
        /// the title lines, then the bar, then the units lines, and calls GWC when the legend shows
        /// checkboxes. Positions are xLeft/yTop plus the title, scale and units offsets. Every text
        /// goes into legBoxTexts and batchTexts together. The title area is written back onto the
        /// series through GIB.C rather than returned.
        /// </summary>
        private void DrawIntensityMeterScale_YDim1(int xLeft, int yTop, object oIntenistySeries, System.Drawing.Font titleFont, int requiredScaleLength, bool bColorsOnYAxis, int scaleWidth, int scaleLength, bool bUnused, bool bTitleVisible, double contourGap, System.Drawing.Color fillColor,
            SurfaceFillStyle surfaceFillStyle, Arction.Wpf.Charting.Titles.BorderedFilledTitle titleColorScale, ValueRangePalette vrpColorValuePalette, string strUnits, int legendBoxItemGap, int titleRows,
            ref PointInt ptiOffsetTitle, ref PointInt ptiOffsetScale, ref PointInt ptiOffsetUnits,
            List<ZG> legBoxTexts, List<Arction.RenderingDefinitions.BatchTextDrawItem> batchTexts, Arction.Wpf.Charting.Views.LegendBoxBase legendBox)
        {
            // A hidden title skips everything below, including the color bar and units, not just
            // the title text.
            if (!bTitleVisible)
            {
                return;
            }

            // Null unless legendBox is a LegendBox3D, LegendBoxXY or LegendBoxPolar; m_bVisible is
            // read from it below without a null check.
            Arction.Wpf.Charting.Views.LegendBoxSurfaces legBoxScale = GetLegendBoxSurfaces(legendBox);

            // Title text and colors.
            string strTitle = titleColorScale.m_strTitleText;
            string strTitleForDrawing = strTitle;
            // Splitting on '\n' yields at least one element, an empty title giving one empty line,
            // so strTitleLines[0] can always be read.
            string[] strTitleLines = strTitleForDrawing.Split('\n');

            System.Drawing.Font fontTitleUnits = legendBox.m_fontUnitsText.m_fontWinforms;
            // The WinForms font may not exist yet; when it is null, PNE is called on its holder
            // and the field is read again.
            if (fontTitleUnits == null)
            {
                legendBox.m_fontUnitsText.PNE();
                fontTitleUnits = legendBox.m_fontUnitsText.m_fontWinforms;
            }

            // Colors title height.
            int iHeightTextColorsTitle = TV.Invoke(global::A.DM.C(1697), legendBox.m_fontValueText.m_fontWinforms).Height;

            // Border title height.
            int iHeightTextTitle = TV.Invoke(strTitleLines[0], titleFont).Height;

            // Reserved title rows that this title does not fill. Top-placed lines are pushed down
            // by that many line heights so they sit at the bottom of the reserved space. With
            // titleRows 3, one line and a 14 px line height, the line starts 28 px below yTop plus
            // the offset. In the left layout the same count shifts the rotated lines to the right.
            int iBorderTitleBaseYOffsetRows = titleRows - strTitleLines.Length;

            // Draw ScaleTitle
            System.Drawing.Color colorLegendBoxIntensityTitle = legendBox.m_bUseSeriesTitlesColors ? RWC(oIntenistySeries, legendBox.m_colorSeriesTitle) : legendBox.m_colorSeriesTitle;
            // Each highlight test binds as (mouse over AND highlight-on-mouse-over enabled) OR
            // IsHighlighted(), so a highlighted series gets the highlight color whatever the
            // legend setting. The three branches repeat this per series type. They also zero the
            // colors title height when HK.YB returns false for the series palette.
            if (oIntenistySeries is Arction.Wpf.Charting.SeriesXY.IntensitySeriesBase)
            {
                var series = oIntenistySeries as Arction.Wpf.Charting.SeriesXY.IntensitySeriesBase;
                if (series.I == MouseItemBase.ObjectMouseState.IdleMouseOver && legendBox.m_bHighlightSeriesWhenMouseOverTitle || series.IsHighlighted())
                {
                    colorLegendBoxIntensityTitle = legendBox.m_colorHighlightSeriesTitle;
                }

                if (!global::A.HK.YB(series.m_palette))
                {
                    // Zeroing removes the half-height shift that this value adds to the units
                    // start position further down.
                    iHeightTextColorsTitle = 0;
                }
            }
            else if (oIntenistySeries is Arction.Wpf.Charting.Series3D.SurfaceSeries3DBase)
            {
                var series = oIntenistySeries as Arction.Wpf.Charting.Series3D.SurfaceSeries3DBase;
                if (series.I == MouseItemBase.ObjectMouseState.IdleMouseOver && legendBox.m_bHighlightSeriesWhenMouseOverTitle || series.IsHighlighted())
                {
                    colorLegendBoxIntensityTitle = legendBox.m_colorHighlightSeriesTitle;
                }

                if (!global::A.HK.YB(series.m_palette))
                {
                    iHeightTextColorsTitle = 0;
                }
            }
            else if (oIntenistySeries is Arction.Wpf.Charting.SeriesPolar.PointLineSeriesPolar)
            {
                var series = oIntenistySeries as Arction.Wpf.Charting.SeriesPolar.PointLineSeriesPolar;
                if (((MouseItemBase)series).I == MouseItemBase.ObjectMouseState.IdleMouseOver && legendBox.m_bHighlightSeriesWhenMouseOverTitle || series.IsHighlighted())
                {
                    colorLegendBoxIntensityTitle = legendBox.m_colorHighlightSeriesTitle;
                }

                if (!global::A.HK.YB(series.m_palette))
                {
                    iHeightTextColorsTitle = 0;
                }
            }

            int startX = 0;
            int startY = 0;

            // Bounding size of the title block, stored on the series with startX/startY after the
            // layout branch. In the top layout the width is the widest line and the height is the
            // sum of line heights; the left layout swaps these because its text is rotated.
            int maxWidthTextTitle = 0;
            int maxHeightTextTitle = 0;

            // Top placement is used when the scale is hidden or its title position is Top; a
            // visible scale with any other title position takes the rotated left layout.
            if ((!legBoxScale.m_bVisible) || (legBoxScale.m_bVisible && legBoxScale.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top))
            {
                startX = xLeft + ptiOffsetTitle.X;
                startY = yTop + iBorderTitleBaseYOffsetRows * iHeightTextTitle + ptiOffsetTitle.Y;

                // Each line becomes one unrotated text, aligned Far/Far, placed one line height
                // below the previous line.
                for (int ixTitleTop = 0; ixTitleTop < strTitleLines.Length; ixTitleTop++)
                {
                    // XY pos for text.
                    string strTitleLine = strTitleLines[ixTitleTop];
                    System.Drawing.Rectangle rectTextLine = TV.Invoke(strTitleLine, titleFont);
                    System.Drawing.RectangleF rectF = new System.Drawing.RectangleF(startX, startY, rectTextLine.Width, rectTextLine.Height);
                    // AID receives the line's rectangle by ref; when it returns false the line is
                    // skipped entirely and adds neither text nor size. When it returns true but
                    // the rectangle came back narrower than the measured text, YHD shortens the
                    // line in width only.
                    if (!AID(legendBox, ref rectF, false))
                    {
                        continue;
                    }

                    // Verify rectangle width.
                    if (rectF.Width < rectTextLine.Width)
                    {
                        // Try cutting title.
                        // Only do width cutting, no height cutting due to multi-line title.
                        YHD(ref strTitleLine, titleFont, TV, ref rectF);
                    }

                    // The ZG entry has to be added first, because the draw item takes a ref to the
                    // C field of the last element in legBoxTexts.
                    legBoxTexts.Add(new ZG(strTitleLine, System.Drawing.Rectangle.Empty, false));
                    // The draw position is recomputed from xLeft, yTop and the row index rather
                    // than taken from rectF. AID's adjustments therefore change only the string,
                    // not where it is placed.
                    batchTexts.Add(new Arction.RenderingDefinitions.BatchTextDrawItem(legBoxScale, null, strTitleLine, new Arction.RenderingDefinitions.PointFloat(xLeft + ptiOffsetTitle.X,
                        yTop + (ixTitleTop + iBorderTitleBaseYOffsetRows) * iHeightTextTitle + ptiOffsetTitle.Y), titleFont,
                        colorLegendBoxIntensityTitle, Arction.RenderingDefinitions.Alignment.Far, Arction.RenderingDefinitions.Alignment.Far, 0.0, ref legBoxTexts[legBoxTexts.Count - 1].C));

                    // Highest title width
                    maxHeightTextTitle += iHeightTextTitle;
                    // The possibly shortened line is measured again, so a cut title contributes
                    // its cut width.
                    int width = TV.Invoke(strTitleLine, titleFont).Width;
                    if (maxWidthTextTitle < width)
                    {
                        maxWidthTextTitle = width;
                    }
                }
            }
            else // Left
            {
                // Only the left layout grows scaleLength. When the configured scale size is below
                // requiredScaleLength, the shortfall is added: a size of 150 with 200 required
                // adds 50. The larger value is used only when passed to GWC.
                if (legBoxScale.m_iScaleSizeDim1 < requiredScaleLength)
                {
                    scaleLength += requiredScaleLength - legBoxScale.m_iScaleSizeDim1;
                }

                // Rotated lines advance along X by one line height per row, starting after the
                // unused rows and half a line height left of xLeft plus the title offset.
                startX = xLeft + iBorderTitleBaseYOffsetRows * iHeightTextTitle + ptiOffsetTitle.X - iHeightTextTitle / 2;
                startY = yTop + ptiOffsetTitle.Y;

                for (int ixTitleLeft = 0; ixTitleLeft < strTitleLines.Length; ixTitleLeft++)
                {
                    legBoxTexts.Add(new ZG(strTitleLines[ixTitleLeft], System.Drawing.Rectangle.Empty, false));
                    // Each line is rotated by 90 degrees with Near/Far alignment and anchored at
                    // yTop plus the title offset.
                    batchTexts.Add(new Arction.RenderingDefinitions.BatchTextDrawItem(legBoxScale, null, strTitleLines[ixTitleLeft], new Arction.RenderingDefinitions.PointFloat(xLeft + (ixTitleLeft + iBorderTitleBaseYOffsetRows) * iHeightTextTitle +
                        ptiOffsetTitle.X - iHeightTextTitle / 2, yTop + ptiOffsetTitle.Y), titleFont,
                        colorLegendBoxIntensityTitle, Arction.RenderingDefinitions.Alignment.Near, Arction.RenderingDefinitions.Alignment.Far, 90.0, ref legBoxTexts[legBoxTexts.Count - 1].C));

                    // Total height is max of all rows located horizontal
                    System.Drawing.Rectangle sizeTextTitle = TV.Invoke(strTitleLines[ixTitleLeft], titleFont);
                    // The block is rotated, so line heights add up to the width and the longest
                    // line's width becomes the height.
                    maxWidthTextTitle += sizeTextTitle.Height;
                    int iCurTextTitleWidth = sizeTextTitle.Width;
                    if (maxHeightTextTitle < iCurTextTitleWidth)
                    {
                        maxHeightTextTitle = iCurTextTitleWidth;
                    }
                }

                // Compensate that the scale gets rendered from bottom
                startY -= maxHeightTextTitle;
            }

            // Set series icon text width and height.
            if (oIntenistySeries is Arction.Wpf.Charting.SeriesXY.SeriesBaseXY)
            {
                (oIntenistySeries as Arction.Wpf.Charting.SeriesXY.SeriesBaseXY).GIB.C = new System.Drawing.Rectangle(startX, startY, maxWidthTextTitle, maxHeightTextTitle);
            }
            else if (oIntenistySeries is Arction.Wpf.Charting.Series3D.SeriesBase3D)
            {
                (oIntenistySeries as Arction.Wpf.Charting.Series3D.SeriesBase3D).GIB.C = new System.Drawing.Rectangle(startX, startY, maxWidthTextTitle, maxHeightTextTitle);
            }
            else if (oIntenistySeries is Arction.Wpf.Charting.SeriesPolar.PointLineSeriesPolar)
            {
                (oIntenistySeries as Arction.Wpf.Charting.SeriesPolar.PointLineSeriesPolar).GIB.C = new System.Drawing.Rectangle(startX, startY, maxWidthTextTitle, maxHeightTextTitle);
            }

            // The color bar and units are drawn only when the scale itself is visible; the title
            // above is laid out in either case.
            if (legBoxScale != null && legBoxScale.m_bVisible)
            {
                // Draws step rectangles, gap strips and the border immediately, and queues the
                // value labels into the same two lists.
                DrawIntensityMeterColors_YDim1(xLeft, yTop, legendBoxItemGap, oIntenistySeries, bColorsOnYAxis, contourGap, fillColor, surfaceFillStyle, vrpColorValuePalette, legendBox, ptiOffsetScale, legBoxTexts, batchTexts);

                #region DrawUnitsY

                // Units text is optional; a null or empty string skips it.
                if (!string.IsNullOrEmpty(strUnits))
                {
                    string strGridUnits = strUnits;
                    char[] arSplitNewLine = new char[] { '\n' };
                    string[] strUnitLines = strGridUnits.Split(arSplitNewLine);

                    // Every units line advances by the height of the first line only, so lines are
                    // evenly spaced even if their heights differ.
                    System.Drawing.Rectangle rUnit = TV.Invoke(strUnitLines[0], fontTitleUnits);
                    int heightUnit = rUnit.Height;
                    int xPosUnits = ptiOffsetUnits.X;
                    // Units start below the units offset by the item gap plus half the colors
                    // title height, or just the gap when that height was zeroed. With offset 10,
                    // gap 4 and height 16 the first line is at 22, and each further line adds the
                    // first line's height.
                    int yPosUnits = ptiOffsetUnits.Y + legendBoxItemGap + iHeightTextColorsTitle / 2;

                    for (int iUnitLine = 0; iUnitLine < strUnitLines.Length; iUnitLine++)
                    {
                        string strUnitLine = strUnitLines[iUnitLine];
                        legBoxTexts.Add(new ZG(strUnitLine, System.Drawing.Rectangle.Empty, false));
                        batchTexts.Add(new Arction.RenderingDefinitions.BatchTextDrawItem(legBoxScale, null, strUnitLine, new Arction.RenderingDefinitions.PointFloat(xLeft + xPosUnits,
                            yTop + yPosUnits), fontTitleUnits, legendBox.m_colorUnits, Arction.RenderingDefinitions.Alignment.Far, Arction.RenderingDefinitions.Alignment.Far, 0.0, ref legBoxTexts[legBoxTexts.Count - 1].C));
                        yPosUnits += heightUnit;
                    }
                }

                #endregion
            }

            // Checkbox layout through GWC runs only when the legend shows checkboxes. It receives
            // scaleLength as lengthened in the left layout.
            if (legendBox.m_bShowCheckboxes)
            {
                GWC(oIntenistySeries, scaleWidth, scaleLength, legendBoxItemGap, legendBox);
            }
        }

        /// <summary>
        /// Lays out a scale whose color bar is drawn by CWC, following the same steps as
        /// DrawIntensityMeterScale_YDim1 with these differences. Rotated title lines get no
        /// half-line shift, the top layout records the clipped rectangle width, and no colors title
        /// height is measured. Units lines stack upward in reverse order. GWC is called whenever
        /// the title is visible.
        /// </summary>
        private void DrawIntensityMeterScale_XDim1(int xLeft, int yTop, int scaleWidth, int scaleLength, object oIntenistySeries, System.Drawing.Font titleFont, bool bColorsOnYAxis, bool bTitleVisible, double contourGap, System.Drawing.Color fillColor,
            SurfaceFillStyle surfaceFillStyle, Arction.Wpf.Charting.Titles.BorderedFilledTitle titleColorScale, ValueRangePalette vrpColorValuePalette, string strUnits, int legendBoxItemGap, int titleRows,
            ref PointInt ptiOffsetTitle, ref PointInt ptiOffsetScale, ref PointInt ptiOffsetUnits,
            List<ZG> legBoxTexts, List<Arction.RenderingDefinitions.BatchTextDrawItem> batchTexts, Arction.Wpf.Charting.Views.LegendBoxBase legB)
        {
            // A hidden title returns before any layout or drawing.
            if (!bTitleVisible)
            {
                return;
            }

            // Same lookup as in the Y layout; a legend box of another type gives null.
            Arction.Wpf.Charting.Views.LegendBoxSurfaces legBoxScale = GetLegendBoxSurfaces(legB);

            // Title text and colors.
            string strTitle = titleColorScale.m_strTitleText;
            string strTitleForDrawing = strTitle;
            // Splitting on '\n' always yields at least one element, so strTitleLines[0] can be
            // read.
            string[] strTitleLines = strTitleForDrawing.Split('\n');

            System.Drawing.Font fontTitleUnits = legB.m_fontUnitsText.m_fontWinforms;
            // A missing WinForms units font is handled by calling PNE on its holder and reading
            // the field again.
            if (fontTitleUnits == null)
            {
                legB.m_fontUnitsText.PNE();
                fontTitleUnits = legB.m_fontUnitsText.m_fontWinforms;
            }

            // Border title height.
            int iHeightTextTitle = TV.Invoke(strTitleLines[0], titleFont).Height;

            // Same bottom-alignment offset as in the Y layout: unused title rows times the first
            // line's height.
            int rowsTitleMax = titleRows - strTitleLines.Length;

            // Draw ScaleTitle
            System.Drawing.Color colorLegendBoxIntensityTitle = legB.m_bUseSeriesTitlesColors ? RWC(oIntenistySeries, legB.m_colorSeriesTitle) : legB.m_colorSeriesTitle;
            // Same highlight rule as in the Y layout: mouse over with highlight-on-mouse-over
            // enabled, or IsHighlighted(). No palette check is made here.
            if (oIntenistySeries is Arction.Wpf.Charting.SeriesXY.IntensitySeriesBase)
            {
                var series = oIntenistySeries as Arction.Wpf.Charting.SeriesXY.IntensitySeriesBase;
                if (series.I == MouseItemBase.ObjectMouseState.IdleMouseOver && legB.m_bHighlightSeriesWhenMouseOverTitle || series.IsHighlighted())
                {
                    colorLegendBoxIntensityTitle = legB.m_colorHighlightSeriesTitle;
                }
            }
            else if (oIntenistySeries is Arction.Wpf.Charting.Series3D.SurfaceSeries3DBase)
            {
                var series = oIntenistySeries as Arction.Wpf.Charting.Series3D.SurfaceSeries3DBase;
                if (series.I == MouseItemBase.ObjectMouseState.IdleMouseOver && legB.m_bHighlightSeriesWhenMouseOverTitle || series.IsHighlighted())
                {
                    colorLegendBoxIntensityTitle = legB.m_colorHighlightSeriesTitle;
                }
            }
            else if (oIntenistySeries is Arction.Wpf.Charting.SeriesPolar.PointLineSeriesPolar)
            {
                var series = oIntenistySeries as Arction.Wpf.Charting.SeriesPolar.PointLineSeriesPolar;
                if (((MouseItemBase)series).I == MouseItemBase.ObjectMouseState.IdleMouseOver && legB.m_bHighlightSeriesWhenMouseOverTitle || series.IsHighlighted())
                {
                    colorLegendBoxIntensityTitle = legB.m_colorHighlightSeriesTitle;
                }
            }

            int startX = 0;
            int startY = 0;

            int maxWidthTextTitle = 0;
            int maxHeightTextTitle = 0;

            // Top placement applies when the scale is hidden or its title position is Top;
            // otherwise the lines are rotated.
            if ((!legBoxScale.m_bVisible) || (legBoxScale.m_bVisible && legBoxScale.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top))
            {
                startX = xLeft + ptiOffsetTitle.X;
                startY = yTop + rowsTitleMax * iHeightTextTitle + ptiOffsetTitle.Y;

                for (int ixTitleTop = 0; ixTitleTop < strTitleLines.Length; ixTitleTop++)
                {
                    string strTitleLine = strTitleLines[ixTitleTop];
                    System.Drawing.Rectangle rectTextLine = TV.Invoke(strTitleLine, titleFont);
                    System.Drawing.RectangleF rectF = new System.Drawing.RectangleF(startX, startY, rectTextLine.Width, rectTextLine.Height);
                    // Lines for which AID returns false are skipped. Lines whose adjusted
                    // rectangle is narrower than the text are shortened by YHD.
                    if (!AID(legB, ref rectF, false))
                    {
                        continue;
                    }

                    // Verify rectangle width.
                    if (rectF.Width < rectTextLine.Width)
                    {
                        // Try cutting title.
                        // Only do width cutting, no height cutting due to multi-line title.
                        YHD(ref strTitleLine, titleFont, TV, ref rectF);
                    }

                    legBoxTexts.Add(new ZG(strTitleLine, System.Drawing.Rectangle.Empty, false));
                    // Placed from xLeft, yTop and the row index, not from the adjusted rectangle.
                    batchTexts.Add(new Arction.RenderingDefinitions.BatchTextDrawItem(legBoxScale, null, strTitleLine, new Arction.RenderingDefinitions.PointFloat(xLeft + ptiOffsetTitle.X,
                        yTop + (ixTitleTop + rowsTitleMax) * iHeightTextTitle + ptiOffsetTitle.Y), titleFont,
                        colorLegendBoxIntensityTitle, Arction.RenderingDefinitions.Alignment.Far, Arction.RenderingDefinitions.Alignment.Far, 0.0, ref legBoxTexts[legBoxTexts.Count - 1].C));

                    // Highest title width
                    int width = (int)rectF.Width;
                    // The width compared below comes from rectF, truncated to int, so a clipped
                    // line reports its clipped width rather than a re-measured one.
                    maxHeightTextTitle += iHeightTextTitle;
                    if (maxWidthTextTitle < width)
                    {
                        maxWidthTextTitle = width; // Total title area measures.
                    }
                }
            }
            else
            {
                // Rotated lines advance one line height per row from xLeft plus the unused-row
                // offset and the title offset.
                startX = xLeft + rowsTitleMax * iHeightTextTitle + ptiOffsetTitle.X;
                startY = yTop + ptiOffsetTitle.Y;

                for (int ixTitleLeft = 0; ixTitleLeft < strTitleLines.Length; ixTitleLeft++)
                {
                    legBoxTexts.Add(new ZG(strTitleLines[ixTitleLeft], System.Drawing.Rectangle.Empty, false));
                    batchTexts.Add(new Arction.RenderingDefinitions.BatchTextDrawItem(legBoxScale, null, strTitleLines[ixTitleLeft], new Arction.RenderingDefinitions.PointFloat(xLeft + (ixTitleLeft + rowsTitleMax) * iHeightTextTitle +
                        ptiOffsetTitle.X, yTop + ptiOffsetTitle.Y), titleFont,
                        colorLegendBoxIntensityTitle, Arction.RenderingDefinitions.Alignment.Near, Arction.RenderingDefinitions.Alignment.Far, 90.0, ref legBoxTexts[legBoxTexts.Count - 1].C));

                    System.Drawing.Rectangle sizeTextTitle = TV.Invoke(strTitleLines[ixTitleLeft], titleFont);
                    // The block is rotated: line heights add up to the width and the longest
                    // line's width becomes the height.
                    maxWidthTextTitle += sizeTextTitle.Height;
                    int iCurTextTitleWidth = sizeTextTitle.Width;
                    if (maxHeightTextTitle < iCurTextTitleWidth)
                    {
                        maxHeightTextTitle = iCurTextTitleWidth; // Total title area measures.
                    }
                }
                // The stored title area starts the longest line's width above yTop plus the title
                // offset.
                startY -= maxHeightTextTitle;
            }

            // Set series icon text width and height.
            if (oIntenistySeries is Arction.Wpf.Charting.SeriesXY.SeriesBaseXY)
            {
                (oIntenistySeries as Arction.Wpf.Charting.SeriesXY.SeriesBaseXY).GIB.C = new System.Drawing.Rectangle(startX, startY, maxWidthTextTitle, maxHeightTextTitle);
            }
            else if (oIntenistySeries is Arction.Wpf.Charting.Series3D.SeriesBase3D)
            {
                (oIntenistySeries as Arction.Wpf.Charting.Series3D.SeriesBase3D).GIB.C = new System.Drawing.Rectangle(startX, startY, maxWidthTextTitle, maxHeightTextTitle);
            }
            else if (oIntenistySeries is Arction.Wpf.Charting.SeriesPolar.SeriesBasePolar)
            {
                (oIntenistySeries as Arction.Wpf.Charting.SeriesPolar.SeriesBasePolar).GIB.C = new System.Drawing.Rectangle(startX, startY, maxWidthTextTitle, maxHeightTextTitle);
            }

            // Only a visible scale gets its color bar from CWC and its units text.
            if (legBoxScale != null && legBoxScale.m_bVisible)
            {
                CWC(xLeft, yTop, legendBoxItemGap, oIntenistySeries, contourGap, fillColor, surfaceFillStyle, vrpColorValuePalette, legB, ptiOffsetScale, legBoxTexts, batchTexts);

                #region DrawUnitsX

                if (!string.IsNullOrEmpty(strUnits))
                {
                    string strGridUnits = strUnits;
                    char[] arSplitNewLine = new char[] { '\n' };
                    string[] strUnitLines = strGridUnits.Split(arSplitNewLine);
                    int xPosUnits = ptiOffsetUnits.X;
                    // Lines step by the first line's height only.
                    int heightFirstRowText = TV.Invoke(strUnitLines[0], fontTitleUnits).Height;
                    int yPosUnits = ptiOffsetUnits.Y;

                    for (int iUnitLine = 0; iUnitLine < strUnitLines.Length; iUnitLine++)
                    {
                        // Lines are taken last to first while yPosUnits decreases, so the last
                        // line sits at the units offset and earlier lines stack above it. Three
                        // lines of height 12 at offset 50 land at 50, 38 and 26, which reads top
                        // to bottom in the original order.
                        string strUnitLine = strUnitLines[strUnitLines.Length - 1 - iUnitLine];
                        legBoxTexts.Add(new ZG(strUnitLine, System.Drawing.Rectangle.Empty, false));
                        batchTexts.Add(new Arction.RenderingDefinitions.BatchTextDrawItem(legBoxScale, null, strUnitLine, new Arction.RenderingDefinitions.PointFloat(xLeft + xPosUnits,
                            yTop + yPosUnits), fontTitleUnits, legB.m_colorUnits, Arction.RenderingDefinitions.Alignment.Far, Arction.RenderingDefinitions.Alignment.Far, 0.0, ref legBoxTexts[legBoxTexts.Count - 1].C));
                        yPosUnits -= heightFirstRowText;
                    }
                }
                #endregion
            }

            // Runs on every path past the title check, whatever the scale visibility or checkbox
            // setting.
            GWC(oIntenistySeries, scaleWidth, scaleLength, legendBoxItemGap, legB);
        }

        /// <summary>
        /// Draws the palette color steps as adjoining rectangles along a vertical scale, with
        /// optional solid gap strips between them, then value labels and a border. Step heights are
        /// proportional to each step's value span and are rounded so their integer sum follows the
        /// available length. With bColorsOnYAxis false the steps stack from the bottom of the scale
        /// upward; with true they stack from the top downward.
        /// </summary>
        private void DrawIntensityMeterColors_YDim1(int xLeft, int yTop, int legendBoxItemGap, object oIntenistySeries, bool bColorsOnYAxis,
            double contourGap, System.Drawing.Color fillColor, SurfaceFillStyle surfaceFillStyle, ValueRangePalette vrpColorValuePalette,
            Arction.Wpf.Charting.Views.LegendBoxBase legendBox, PointInt ptiOffsetScale, List<ZG> legBoxTexts, List<Arction.RenderingDefinitions.BatchTextDrawItem> batchTexts)
        {
            // Called with the caller's legend box, so it yields the same scale settings the caller
            // checked for visibility.
            Arction.Wpf.Charting.Views.LegendBoxSurfaces legBoxScale = GetLegendBoxSurfaces(legendBox);

            System.Drawing.Color colorOfSeriesValue = legendBox.m_colorSeriesValue;
            System.Drawing.Font fontOfSeriesValue = legendBox.m_fontValueText.m_fontWinforms;
            // A missing WinForms value font is handled by calling PNE on its holder and reading
            // the field again.
            if (fontOfSeriesValue == null)
            {
                legendBox.m_fontValueText.PNE();
                fontOfSeriesValue = legendBox.m_fontValueText.m_fontWinforms;
            }

            System.Drawing.Size gridSize = legBoxScale.m_sizeGrid;

            // All vertical positions are relative to yTop and start at the scale offset plus the
            // item gap; xPosition and yPosition are further inset by the border width.
            float scaleOffsetY = ptiOffsetScale.Y + legendBoxItemGap;
            float rectHeight = 0;

            float scaleBorderWidth = legBoxScale.m_iScaleBorderWidth;

            // Dim2 serves as the bar thickness, used as rectangle width, and Dim1 as its length
            // along the steps, used as rectangle height.
            float scaleThickness = legBoxScale.m_iScaleSizeDim2;
            float scaleLength = legBoxScale.m_iScaleSizeDim1;

            float xPosition = ptiOffsetScale.X + scaleBorderWidth;
            float yPosition = scaleOffsetY + scaleBorderWidth;

            // Gap between color steps is used only when contour lines are shown.
            if (oIntenistySeries is Arction.Wpf.Charting.Series3D.WaterfallSeries3D)
            {
                // The gap equals contourGap whenever the contour type is anything but None. Polar
                // series, and any series type not matched in this chain, keep a gap of 0.
                rectHeight = (float)((oIntenistySeries as Arction.Wpf.Charting.Series3D.WaterfallSeries3D).m_contourLineStyle == ContourLineType3D.None ? 0d : contourGap);
            }
            else if (oIntenistySeries is Arction.Wpf.Charting.Series3D.SurfaceGridSeries3D)
            {
                rectHeight = (float)((oIntenistySeries as Arction.Wpf.Charting.Series3D.SurfaceGridSeries3D).m_contourLineType == ContourLineType3D.None ? 0d : contourGap);
            }
            else if (oIntenistySeries is Arction.Wpf.Charting.Series3D.SurfaceMeshSeries3D)
            {
                rectHeight = (float)((oIntenistySeries as Arction.Wpf.Charting.Series3D.SurfaceMeshSeries3D).m_contourLineType == ContourLineType3D.None ? 0d : contourGap);
            }
            else if (oIntenistySeries is Arction.Wpf.Charting.SeriesXY.IntensitySeriesBase)
            {
                rectHeight = (float)((oIntenistySeries as Arction.Wpf.Charting.SeriesXY.IntensitySeriesBase).m_contourLineType == ContourLineTypeXY.None ? 0d : contourGap);
            }
            else if (oIntenistySeries is Arction.Wpf.Charting.SeriesPolar.PointLineSeriesPolar)
            {
                rectHeight = 0f;
            }

            // Rounded to whole pixels by adding 0.5 and truncating: a gap of 2.6 becomes 3, and
            // 2.4 becomes 2.
            rectHeight = (int)(rectHeight + 0.5f);

            // In bottom-up mode the cursor starts at the bottom edge of the bar.
            if (!bColorsOnYAxis)
            {
                yPosition += scaleLength;
            }
            // Absolute x of the bar's inner left edge, shared by every step, gap strip and the
            // border.
            float xPosition2 = xLeft + xPosition;

            // ITB is used as the step list. When HTB or ITB is null, or its count differs from
            // m_listSteps (counted as 0 when null), TXD is called before ITB is read.
            int listStepCount = vrpColorValuePalette.m_listSteps != null ? vrpColorValuePalette.m_listSteps.Count : 0;
            if (vrpColorValuePalette.HTB == null || vrpColorValuePalette.HTB.Count != listStepCount
                 || vrpColorValuePalette.ITB == null || vrpColorValuePalette.ITB.Count != listStepCount)
            {
                vrpColorValuePalette.TXD();
            }

            List<PaletteStep> steps = vrpColorValuePalette.ITB;
            int stepCount = steps.Count;

            // With no steps nothing is drawn, not even labels or the border.
            if (stepCount < 1)
            {
                return;
            }

            // Length left for colors after one gap between each pair of steps: a 200 px scale with
            // 4 steps and a 2 px gap leaves 200 − 3·2 = 194.
            double yLengthLeft = scaleLength;

            if (0 < stepCount)
            {
                yLengthLeft -= (stepCount - 1) * rectHeight;
            }

            string strTextStep = "";
            System.Drawing.Rectangle textSize = System.Drawing.Rectangle.Empty;
            // When the gaps use up the whole scale there is no room for colors, and the method
            // returns without drawing.
            if (yLengthLeft <= 0)
            {
                return;
            }

            double yAccumulator = 0;
            // Max value
            double dValuesToPixel = 1;
            double stepMaxValue = 1;
            if (0 < stepCount)
            {
                // dValuesToPixel is the full value span, the last step's maximum minus the palette
                // minimum; stepMaxValue starts as the first step's span. With minimum 0 and step
                // maxima 10, 30, 60 and 100 these are 100 and 10.
                dValuesToPixel = (steps[stepCount - 1].m_dMaxValue - vrpColorValuePalette.m_dMinValue);
                stepMaxValue = Math.Abs(steps[0].m_dMaxValue - vrpColorValuePalette.m_dMinValue);
            }

            // First step height: 194·10/100 = 19.4, truncated to 19, with the 0.4 kept in
            // yAccumulator. Later steps add their own remainders and take one extra pixel each
            // time the sum reaches 1. In the example the heights come out as 19, 39, 58 and 78,
            // which sum to 194.
            yAccumulator = yLengthLeft * stepMaxValue / dValuesToPixel;
            float yLength = (int)(yLengthLeft * stepMaxValue / dValuesToPixel);
            yAccumulator -= yLength;

            if (!bColorsOnYAxis)
            {
                // Bottom-up mode moves the cursor up to the top of the first step.
                yPosition -= yLength;
            }
            // Bottom edge of the first step; in top-down mode it is replaced after the loop by the
            // lower edge of the last rectangle built.
            float yBottomOfScale = yTop + yPosition + yLength;
            float yAxisOfScale = yTop + scaleOffsetY;

            System.Drawing.RectangleF rectRectangle = new System.Drawing.RectangleF(xPosition2, yTop + yPosition, scaleThickness, yLength);
            // XCC on the XY view is overwritten for every step, so after the method it holds the
            // rectangle of the last step.
            m_viewXY.XCC = new System.Drawing.Rectangle((int)rectRectangle.X, (int)rectRectangle.Y, (int)rectRectangle.Width, (int)rectRectangle.Height);
            // DBD builds a Fill for step 0. This one object is also reused for gap strips, which
            // overwrite its color and style, so each step must be filled before its gap strip. It
            // is disposed before every later DBD call and at the end.
            Fill fill = DBD(surfaceFillStyle, vrpColorValuePalette, steps, fillColor, 0, false, bColorsOnYAxis);
            {
                float gridWidth_ = gridSize.Width;
                float gridHeight_ = gridSize.Height;

                System.Drawing.RectangleF rect = rectRectangle;
                // AID gets a copy of the rectangle, and only when it returns true is the step
                // filled. The grid drawn by FWC is limited to the adjusted rectangle by swapping
                // the renderer clip. The clip is restored afterward so later drawing is not
                // limited to this step.
                if (AID(legendBox, ref rect, false))
                {
                    FillScaleRectangle(surfaceFillStyle, rectRectangle, fill, rect);

                    System.Drawing.RectangleF clip = m_rd.GetClipRect();
                    m_rd.SetClipRect(rect);
                    // The first step's grid is given one pixel less height than the step, unlike
                    // the later steps.
                    FWC(oIntenistySeries, xPosition2, yTop + yPosition + yLength, gridWidth_, gridHeight_,
                            scaleThickness, yLength - 1f, steps, 0, bColorsOnYAxis);

                    m_rd.SetClipRect(clip);
                }
            }
            // For grid lines.
            if (rectHeight > 0)
            {
                // Gap strip after the first step: in bottom-up mode it lies just above the step,
                // in top-down mode just below it. Its color comes from QWC for step 0 and is
                // filled as a solid color.
                if (!bColorsOnYAxis)
                {
                    yPosition -= rectHeight;
                }
                else
                {
                    yPosition += yLength;
                }
                rectRectangle = new System.Drawing.RectangleF((int)xPosition2, (int)(yTop + yPosition), scaleThickness, rectHeight);
                fill.m_color = QWC(oIntenistySeries, steps, 0);
                fill.m_enumGradientFillType = GradientFill.Solid;
                fill.m_enumStyle = RectFillStyle.ColorOnly;

                System.Drawing.RectangleF rect_ = new System.Drawing.RectangleF(rectRectangle.X, rectRectangle.Y, rectRectangle.Width, rectRectangle.Height);
                if (AID(legendBox, ref rect_, false))
                {
                    AFD(rectRectangle, fill, true, rect_);
                }

                // Top-down mode moves past the gap only after drawing it, while bottom-up mode
                // already moved above it.
                if (bColorsOnYAxis)
                {
                    yPosition += rectHeight;
                }
            }
            else if (bColorsOnYAxis)
            {
                // Without gaps, top-down mode still has to move past the first step.
                yPosition += yLength;
            }

            // Draw color step label.
            strTextStep = global::A.HK.ZB(oIntenistySeries, vrpColorValuePalette, -1);
            // Labels start right of the bar, separated from it by the item gap and the border
            // width.
            float xPositionPlusScale = xPosition2 + scaleThickness + legendBoxItemGap + scaleBorderWidth;
            float yPositionPlusScale = 0;

            // HK.ZB is called with index −1 for the label at the palette minimum. The label goes
            // at the bottom edge in bottom-up mode or the top edge in top-down mode, and is queued
            // only when m_bShowMinValueLegendLabel is set.
            if (!string.IsNullOrEmpty(strTextStep))
            {
                textSize = TV.Invoke(strTextStep, fontOfSeriesValue);

                yPositionPlusScale = yTop + scaleOffsetY + scaleLength + scaleBorderWidth;

                if (bColorsOnYAxis)
                {
                    yPositionPlusScale = yTop + scaleOffsetY + scaleBorderWidth;
                }

                textSize.Location = new System.Drawing.Point((int)xPositionPlusScale, (int)yPositionPlusScale);
                if (vrpColorValuePalette.m_bShowMinValueLegendLabel)
                {
                    legBoxTexts.Add(new ZG(strTextStep, textSize, false));
                    batchTexts.Add(new Arction.RenderingDefinitions.BatchTextDrawItem(legBoxScale, null, strTextStep, new Arction.RenderingDefinitions.PointFloat(xPositionPlusScale, yPositionPlusScale),
                        fontOfSeriesValue, colorOfSeriesValue, Arction.RenderingDefinitions.Alignment.Near, Arction.RenderingDefinitions.Alignment.Center, 0.0, ref legBoxTexts[legBoxTexts.Count - 1].C));
                }
            }

            // Steps.
            for (int ix1Plus = 1; ix1Plus < stepCount; ix1Plus++)
            {
                // Each later step's span is its maximum minus the previous maximum. In the example
                // step 2 spans 20, giving 194·20/100 = 38.8, truncated to 38 with 0.8 carried; the
                // carry then reaches 1.2, so the step becomes 39 and 0.2 is kept.
                stepMaxValue = steps[ix1Plus].m_dMaxValue - steps[ix1Plus - 1].m_dMaxValue;
                // Draw step.
                double dHeight2 = stepMaxValue * yLengthLeft / dValuesToPixel;
                yLength = (int)dHeight2;
                dHeight2 -= yLength;
                yAccumulator += dHeight2;
                if (1 <= yAccumulator)
                {
                    yLength += 1;
                    yAccumulator -= 1;
                }
                if (!bColorsOnYAxis)
                {
                    yPosition -= yLength;
                }
                yPositionPlusScale = yTop + yPosition;
                rectRectangle = new System.Drawing.RectangleF(xPosition2, yPositionPlusScale, scaleThickness, yLength);

                // The previous step's Fill is disposed before a new one is built for this step.
                if (fill != null)
                {
                    fill.Dispose();
                }
                fill = DBD(surfaceFillStyle, vrpColorValuePalette, steps, fillColor, ix1Plus, false, bColorsOnYAxis);

                m_viewXY.XCC = new System.Drawing.Rectangle((int)rectRectangle.X, (int)rectRectangle.Y, (int)rectRectangle.Width, (int)rectRectangle.Height);

                System.Drawing.RectangleF rect = rectRectangle;
                if (AID(legendBox, ref rect, false))
                {
                    FillScaleRectangle(surfaceFillStyle, rectRectangle, fill, rect);
                    float gridWidth_ = gridSize.Width;
                    float gridHeight_ = gridSize.Height;

                    System.Drawing.RectangleF clip = m_rd.GetClipRect();
                    m_rd.SetClipRect(rect);
                    FWC(oIntenistySeries, xPosition2, yPositionPlusScale + yLength, gridWidth_, gridHeight_,
                            scaleThickness, yLength, steps, ix1Plus, bColorsOnYAxis);
                    m_rd.SetClipRect(clip);
                }

                // After the step the cursor moves on. In bottom-up mode it goes up over the
                // following gap; in top-down mode it goes down past the step, and the gap is
                // crossed at the end of the iteration.
                if (!bColorsOnYAxis)
                {
                    yPosition -= rectHeight;
                }
                else
                {
                    yPosition += yLength;
                }
                yPositionPlusScale = yTop + yPosition;

                // Draws line (Grid) between colors.
                if (rectHeight > 0 && ix1Plus < stepCount - 1)
                {
                    // Gap strips are drawn only between steps here; the strip after the final step
                    // is drawn after the loop.
                    rectRectangle = new System.Drawing.RectangleF((int)xPosition2, (int)yPositionPlusScale, scaleThickness, rectHeight);
                    fill.m_color = QWC(oIntenistySeries, steps, ix1Plus);
                    fill.m_enumStyle = RectFillStyle.ColorOnly;
                    fill.m_enumGradientFillType = GradientFill.Solid;

                    System.Drawing.RectangleF rect_ = new System.Drawing.RectangleF(rectRectangle.X, rectRectangle.Y, rectRectangle.Width, rectRectangle.Height);
                    if (AID(legendBox, ref rect_, false))
                    {
                        AFD(rectRectangle, fill, true, rect_);
                    }
                }

                yPositionPlusScale = yTop + yPosition;

                // Labels inside the loop show the value for the previous index, ix1Plus − 1. They
                // are placed at the boundary between the previous step and this one, offset by
                // half a gap.
                strTextStep = global::A.HK.ZB(oIntenistySeries, vrpColorValuePalette, ix1Plus - 1);
                textSize = TV.Invoke(strTextStep, fontOfSeriesValue);

                if (!bColorsOnYAxis)
                {
                    yPositionPlusScale += rectHeight + yLength + rectHeight / 2f;
                }
                else
                {
                    yPositionPlusScale += -yLength + rectHeight / 2f;
                }

                textSize.Location = new System.Drawing.Point((int)xPositionPlusScale, (int)yPositionPlusScale);

                // A middle label is queued only when this is not the final iteration, EWC returns
                // false for it against the texts already queued, and the previous step's
                // m_bShowLegendLabel is set.
                if ((ix1Plus < stepCount - 1) && !EWC(legBoxTexts, textSize) && steps[ix1Plus - 1].m_bShowLegendLabel)
                {
                    legBoxTexts.Add(new ZG(strTextStep, textSize, false));
                    batchTexts.Add(new Arction.RenderingDefinitions.BatchTextDrawItem(legBoxScale, null, strTextStep, new Arction.RenderingDefinitions.PointFloat(xPositionPlusScale, yPositionPlusScale),
                        fontOfSeriesValue, colorOfSeriesValue, Arction.RenderingDefinitions.Alignment.Near, Arction.RenderingDefinitions.Alignment.Center, 0.0, ref legBoxTexts[legBoxTexts.Count - 1].C));
                }
                else if (ix1Plus == stepCount - 1)
                {
                    // On the final iteration a rectangle is built for the maximum value label at
                    // yTop plus the scale offset and another item gap, shifted half a text height
                    // down in top-down mode or up in bottom-up mode. The last middle label is
                    // queued only if EWC returns false for it against the queued texts, and false
                    // for that maximum rectangle against a one-item list holding the label.
                    string text_1 = global::A.HK.ZB(oIntenistySeries, vrpColorValuePalette, stepCount - 1);
                    System.Drawing.Rectangle textSize2 = TV.Invoke(text_1, fontOfSeriesValue);
                    float yPositionPlusScale2 = yTop + scaleOffsetY + legendBoxItemGap;
                    if (bColorsOnYAxis)
                    {
                        yPositionPlusScale2 += textSize2.Height / 2f;
                    }
                    else
                    {
                        yPositionPlusScale2 -= textSize2.Height / 2f;
                    }

                    textSize2.Location = new System.Drawing.Point((int)xPositionPlusScale, (int)yPositionPlusScale2);
                    if (steps[ix1Plus - 1].m_bShowLegendLabel && !EWC(legBoxTexts, textSize))
                    {
                        List<ZG> textStepAndMax = new List<ZG>();
                        textStepAndMax.Add(new ZG(strTextStep, textSize, false));

                        if (!EWC(textStepAndMax, textSize2))
                        {
                            legBoxTexts.Add(new ZG(strTextStep, textSize, false));
                            batchTexts.Add(new Arction.RenderingDefinitions.BatchTextDrawItem(legBoxScale, null, strTextStep, new Arction.RenderingDefinitions.PointFloat(xPositionPlusScale, yPositionPlusScale),
                                fontOfSeriesValue, colorOfSeriesValue, Arction.RenderingDefinitions.Alignment.Near, Arction.RenderingDefinitions.Alignment.Center, 0.0, ref legBoxTexts[legBoxTexts.Count - 1].C));
                        }
                    }
                }
                // Top-down mode crosses the gap after each step at the end of the iteration.
                if (bColorsOnYAxis)
                {
                    yPosition += rectHeight;
                }
            }

            // Draw last Rectangle
            if (rectHeight > 0 && 0 < stepCount)
            {
                // Closing gap strip at the far end of the bar, in the last step's color: at the
                // top edge in bottom-up mode, or past the scale length in top-down mode.
                if (!bColorsOnYAxis)
                {
                    rectRectangle = new System.Drawing.RectangleF((int)xPosition2, yTop + scaleOffsetY, scaleThickness, rectHeight);
                }
                else
                {
                    rectRectangle = new System.Drawing.RectangleF((int)xPosition2, yTop + scaleOffsetY + scaleLength, scaleThickness, rectHeight);
                }

                fill.m_color = QWC(oIntenistySeries, steps, stepCount - 1);
                fill.m_enumStyle = RectFillStyle.ColorOnly;
                fill.m_enumGradientFillType = GradientFill.Solid;

                System.Drawing.RectangleF rect = new System.Drawing.RectangleF(rectRectangle.X, rectRectangle.Y, rectRectangle.Width, rectRectangle.Height);
                if (AID(legendBox, ref rect, false))
                {
                    AFD(rectRectangle, fill, true, rect);
                }
            }

            // Releases the last Fill; by this point every earlier DBD result has been disposed.
            if (fill != null)
            {
                fill.Dispose();
                fill = null;
            }

            // The border runs from yAxisOfScale to yBottomOfScale. In bottom-up mode the top is
            // the last rectangle built, either the closing gap or the last step when there are no
            // gaps, and the maximum label is placed there. In top-down mode the bottom is that
            // rectangle's lower edge.
            if (!bColorsOnYAxis)
            {
                yAxisOfScale = rectRectangle.Y;
                yPositionPlusScale = yAxisOfScale;
            }
            else
            {
                yAxisOfScale = yAxisOfScale + scaleBorderWidth;
                yBottomOfScale = rectRectangle.Y + rectRectangle.Height;
                yPositionPlusScale = yBottomOfScale;
            }

            // Draw last step label.
            if (steps[stepCount - 1].m_bShowLegendLabel)
            {
                // The maximum label uses the last index and is queued with Rectangle.Empty as its
                // size rather than a measured rectangle.
                strTextStep = global::A.HK.ZB(oIntenistySeries, vrpColorValuePalette, stepCount - 1);
                textSize = TV.Invoke(strTextStep, fontOfSeriesValue);
                legBoxTexts.Add(new ZG(strTextStep, System.Drawing.Rectangle.Empty, false));
                batchTexts.Add(new Arction.RenderingDefinitions.BatchTextDrawItem(legBoxScale, null, strTextStep, new Arction.RenderingDefinitions.PointFloat(xPositionPlusScale, yPositionPlusScale),
                    fontOfSeriesValue, colorOfSeriesValue, Arction.RenderingDefinitions.Alignment.Near, Arction.RenderingDefinitions.Alignment.Center, 0.0, ref legBoxTexts[legBoxTexts.Count - 1].C));
            }

            // Draw border.
            float borderTop = yAxisOfScale - scaleBorderWidth / 2f;
            // Border edges sit half a border width outside the bar on each side. The rectangle
            // given to AID adds one pixel to width and height, and the clip is set to it while the
            // lines are drawn.
            float borderLeft = xPosition2 - scaleBorderWidth / 2f;
            float borderRight = xPosition2 + scaleThickness + scaleBorderWidth / 2f;
            float borderBottom = yBottomOfScale + scaleBorderWidth / 2f;

            System.Drawing.RectangleF rectBorder = new System.Drawing.RectangleF(borderLeft, borderTop, borderRight - borderLeft + 1f, borderBottom - borderTop + 1f);
            if (AID(legendBox, ref rectBorder, false))
            {
                System.Drawing.RectangleF rectangleF = m_rd.GetClipRect();
                m_rd.SetClipRect(rectBorder);

                // Taken two at a time, the eight points give the top, right, bottom and left
                // edges. The horizontal edges reach another half border width past each side so
                // the corners are filled.
                var linesData = m_rd.MakeLineDrawData(new Arction.RenderingDefinitions.PointFloat[]
                    {
                    new Arction.RenderingDefinitions.PointFloat(borderLeft - scaleBorderWidth / 2f, borderTop),
                    new Arction.RenderingDefinitions.PointFloat(borderRight + scaleBorderWidth / 2f, borderTop),
                    new Arction.RenderingDefinitions.PointFloat(borderRight, borderTop),
                    new Arction.RenderingDefinitions.PointFloat(borderRight, borderBottom),
                    new Arction.RenderingDefinitions.PointFloat(borderLeft - scaleBorderWidth / 2f, borderBottom),
                    new Arction.RenderingDefinitions.PointFloat(borderRight + scaleBorderWidth / 2f, borderBottom),
                    new Arction.RenderingDefinitions.PointFloat(borderLeft, borderBottom),
                    new Arction.RenderingDefinitions.PointFloat(borderLeft, borderTop),
                    }, true, scaleBorderWidth,
                        unchecked((Arction.RenderingDefinitions.LinePattern)(-1)), 1, Arction.RenderingDefinitions.LineAntialias.Disabled, legBoxScale.m_scaleBorderColor.ToArgb(), Arction.RenderingDefinitions.LineJointMitering.Sharp, true, false);

                m_rd.DrawWithDrawData(linesData);
                // The line data is disposed right after drawing, and then the previous clip is
                // restored.
                Arction.RenderingEngine.DrawData.Dispose(linesData);

                m_rd.SetClipRect(rectangleF);
            }
        }

        /// <summary>
        /// Maps the legend box type to its scale settings: m_legendBoxSurfaceScale for 3D,
        /// m_legendBoxIntensityScale for XY and m_scale for polar. Any other type gives null.
        /// </summary>
        private Arction.Wpf.Charting.Views.LegendBoxSurfaces GetLegendBoxSurfaces(Arction.Wpf.Charting.Views.LegendBoxBase legendBox)
        {
            Arction.Wpf.Charting.Views.LegendBoxSurfaces legBoxScale = null;
            if (legendBox is Arction.Wpf.Charting.Views.View3D.LegendBox3D)
            {
                legBoxScale = (legendBox as Arction.Wpf.Charting.Views.View3D.LegendBox3D).m_legendBoxSurfaceScale;
            }
            else if (legendBox is Arction.Wpf.Charting.Views.ViewXY.LegendBoxXY)
            {
                legBoxScale = (legendBox as Arction.Wpf.Charting.Views.ViewXY.LegendBoxXY).m_legendBoxIntensityScale;
            }
            else if (legendBox is Arction.Wpf.Charting.Views.ViewPolar.LegendBoxPolar)
            {
                legBoxScale = (legendBox as Arction.Wpf.Charting.Views.ViewPolar.LegendBoxPolar).m_scale;
            }
            return legBoxScale;
        }

        /// <summary>
        /// With FromSurfacePoints the rectangle is split across its width into LR.Length − 1 equal
        /// parts, each filled from one LR entry to the next as color and gradient color; 3 entries
        /// and a 30 px width give two 15 px parts. Any other style fills the whole rectangle once.
        /// The fill keeps the colors set in the loop.
        /// </summary>
        private void FillScaleRectangle(SurfaceFillStyle surfaceFillStyle, System.Drawing.RectangleF rect, Fill fill, System.Drawing.RectangleF clipRect)
        {
            if (surfaceFillStyle == SurfaceFillStyle.FromSurfacePoints)
            {
                float partWidth = rect.Width / (LR.Length - 1);
                float x = rect.X;
                for (int iColor = 0; iColor < LR.Length - 1; iColor++)
                {
                    System.Drawing.RectangleF rectPart = new System.Drawing.RectangleF(x, rect.Y, partWidth, rect.Height);
                    fill.m_color = LR[iColor];
                    fill.m_colorGradient = LR[iColor + 1];
                    AFD(rectPart, fill, true, clipRect);
                    x += partWidth;
                }
                return;
            }
            AFD(rect, fill, true, clipRect);
        }

        /// <summary>
        /// Same split, but along the height: each part takes the later LR entry as its color and
        /// the earlier one as gradient color, the reverse order of FillScaleRectangle.
        /// </summary>
        private void FillScaleRectangleVertical(SurfaceFillStyle surfaceFillStyle, System.Drawing.RectangleF rect, Fill fill, System.Drawing.RectangleF clipRect)
        {
            if (surfaceFillStyle == SurfaceFillStyle.FromSurfacePoints)
            {
                float partHeight = rect.Height / (LR.Length - 1);
                float y = rect.Y;
                for (int iColor = 0; iColor < LR.Length - 1; iColor++)
                {
                    System.Drawing.RectangleF rectPart = new System.Drawing.RectangleF(rect.X, y, rect.Width, partHeight);
                    fill.m_color = LR[iColor + 1];
                    fill.m_colorGradient = LR[iColor];
                    AFD(rectPart, fill, true, clipRect);
                    y += partHeight;
                }
                return;
            }
            AFD(rect, fill, true, clipRect);
        }

        #endregion
    }
}
