/*
 * Adds legend-box content for series that carry a value-range palette scale: title lines, a scale
 * bar of palette steps, units text and value labels. The XY and surface entry methods both split
 * the title on '\n' and lay it out either as stacked horizontal rows or as rotated columns. They
 * then hand the scale itself to KND or RenderLegendBoxSurfacesBox and finish with
 * RenderLegendBoxValueLabels. Nothing is drawn directly: every text is appended as a JH entry to
 * listJHGeneric, paired with a BatchTextDrawItem in listBatchTextDraw that holds a ref to that
 * entry's C field, so the two lists grow together. RenderLegendBoxSurfacesBox divides the scale
 * width among palette steps in proportion to their value spans. It draws each cell under a clip
 * taken from QAB.XB and passed back to QAB.YB afterwards, then adds labels and a border.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Controls;
using A;
using Arction.RenderingDefinitions;
using Arction.Wpf.SemibindableCharting.Series3D;
using Arction.Wpf.SemibindableCharting.SeriesPolar;
using Arction.Wpf.SemibindableCharting.SeriesXY;
using Arction.Wpf.SemibindableCharting.Titles;
using Arction.Wpf.SemibindableCharting.Views;

namespace Arction.Wpf.SemibindableCharting
{
    /// <summary>
    /// Chart control.
    /// </summary>
    public sealed partial class LightningChartUltimate : ContentControl, System.Windows.IWeakEventListener, IChartNode, IDescendant, IDisposable
    {
        #region Legend Box

        /// <summary>
        /// Lays out the title and units of the scale legend for XY, 3D and polar series, then calls
        /// KND for the scale and, when checkboxes are shown, RenderLegendBoxValueLabels. The title
        /// occupies the last rows of the iRowCount rows reserved for this series. The ref point
        /// parameters are only read here. iChartTop is a value copy, so the change made to it below
        /// affects only the later value-label call.
        /// </summary>
        void RenderLegendBoxContent_XY(int iLegendLeftTopByAxelsX, int iLegendLeftTopByAxelsY, object oSeries, Font fontText, int iScaleSizeDim1, bool bChartAntiAliasing, int iChartLeft, int iChartTop, bool bLegendLeftTopByAxelsVisible, bool bScaleLegendVisible, double dChartNetSpaceRelative, Color colorChartNetSpace, SurfaceFillStyle enumSurfaceFillStyle, BorderedFilledTitle titleScaledRange, ValueRangePalette vrPalette, string sTitleScaledRange, int iValueTextOffset, int iRowCount, ref PointInt d2TitleOffset, ref PointInt d2ScaleBmpOffset, ref PointInt d2ValueTextMargin, List<JH> listJHGeneric, List<BatchTextDrawItem> listBatchTextDraw, LegendBoxBase legendBox)
        {
            // When the scale legend is hidden nothing is appended to either list, not even the
            // title.
            if (!bScaleLegendVisible)
                return;

            LegendBoxSurfaces legendBoxSurfaceScale = GetSurfaceLegendBox(legendBox);
            string sText = titleScaledRange.m_strTitleText;
            string sMultiLineText = sText;

            // count number of lines
            string[] singleLines = sMultiLineText.Split('\n');

            #region prepare
            Font fontTitle = titleScaledRange.m_font.m_fontWinforms;

            Font fontUnits = legendBox.m_fontUnitsText.m_fontWinforms;

            // Only the height of this rectangle is kept. Halved, it is added to the units text's
            // starting y at the end of the method, and it is zeroed below for series whose palette
            // fails TK.YB.
            Rectangle rect = TV(LightningChartUltimate.DummyTextToMesure, legendBox.m_fontValueText.m_fontWinforms);
            int iScalesTextWidth = rect.Height;

            // text size
            Rectangle measure = TV(singleLines[0], fontText);
            // Every title line is given the height measured for the first line. Example: with
            // iRowCount 5 and a two-line title, iRowCountForScale is 3, so the title fills rows 3
            // and 4.
            int iLegendItemHeight = measure.Height;

            // size for scale
            int iRowCountForScale = iRowCount - singleLines.Length;

            // The title colour comes from the series only when the legend asks for series colours;
            // otherwise the legend's own title colour is used for all lines.
            Color colorTitleCurrent = legendBox.m_bUseSeriesTitlesColors ? GetObjectColorMeasured(oSeries, legendBox.m_colorSeriesTitle) : legendBox.m_colorSeriesTitle;

            // Only these three series kinds can lose the value-text height; for any other series
            // kind iScalesTextWidth keeps its measured value.
            if (oSeries is IntensitySeriesBase)
            {
                var intenSeries = oSeries as IntensitySeriesBase;
                if (!TK.YB(intenSeries.m_palette))
                { iScalesTextWidth = 0; }
            }
            else if (oSeries is SurfaceSeries3DBase)
            {
                var ss = oSeries as SurfaceSeries3DBase;
                if (!TK.YB(ss.m_palette))
                { iScalesTextWidth = 0; }
            }
            else if (oSeries is PointLineSeriesPolar)
            {
                var pl = oSeries as PointLineSeriesPolar;
                if (!TK.YB(pl.m_palette))
                { iScalesTextWidth = 0; }
            }

            #endregion

            // left, top and the two sizes form the rectangle that is stored in the series' HIB.C
            // after layout, for whichever of the three series base types matches.
            int left = 0;
            int top = 0;

            int sizexLegendBox = 0;
            int sizeyLegendBox = 0;
            // Horizontal rows are used when the surface legend box is hidden or its title position
            // is Top; any other title position gives rotated text.
            if (!legendBoxSurfaceScale.m_bVisible || (legendBoxSurfaceScale.m_bVisible && legendBoxSurfaceScale.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top))
            {
                left = iLegendLeftTopByAxelsX + d2TitleOffset.X;
                // Example: legend y 10, three scale rows of height 14 and title offset y 2 give
                // top = 10 + 42 + 2 = 54 for the first title line.
                top = iLegendLeftTopByAxelsY + iRowCountForScale * iLegendItemHeight + d2TitleOffset.Y;

                for (int i = 0; i < singleLines.Length; i++)
                {
                    string sTxt = singleLines[i];
                    Rectangle rectMeasuredText = TV(sTxt, fontText);
                    RectangleF rectText = new RectangleF(left, top, rectMeasuredText.Width, rectMeasuredText.Height);
                    // HKD gets the line's rectangle by reference and may change it; a line is
                    // added only when it returns true, and a skipped line adds nothing to the box
                    // size.
                    bool bVisible = HKD(
                        legendBox,
                        ref rectText,
                        false);
                    if (bVisible)
                    {
                        // When HKD narrowed the rectangle below the measured width, FKD gets the
                        // text by reference, so the string added and measured below may differ
                        // from the split line.
                        if (rectText.Width < rectMeasuredText.Width)
                            FKD(ref sTxt, fontText, TV, ref rectText);
                        // add text
                        listJHGeneric.Add(new JH(sTxt, Rectangle.Empty, false));
                        listBatchTextDraw.Add(new BatchTextDrawItem(
                            legendBoxSurfaceScale,
                            null,
                            sTxt,
                            new Arction.RenderingDefinitions.PointFloat((iLegendLeftTopByAxelsX + d2TitleOffset.X),
                            iLegendLeftTopByAxelsY + (i + iRowCountForScale) * iLegendItemHeight + d2TitleOffset.Y),
                            fontText,
                            colorTitleCurrent,
                            Arction.RenderingDefinitions.Alignment.Near,
                            Arction.RenderingDefinitions.Alignment.Near,
                            0,
                            ref listJHGeneric[listJHGeneric.Count - 1].C));
                        // Height grows by one row per added line, and width becomes the widest
                        // added line, measured again after any change by FKD.
                        sizeyLegendBox += iLegendItemHeight;
                        int right = TV(sTxt, fontText).Width;
                        if (sizexLegendBox < right)
                            sizexLegendBox = right;
                    }
                }
            }
            else
            {
                // When the surface box's own scale size is smaller than the requested
                // iScaleSizeDim1, the difference shifts the top passed to the value labels.
                // Example: requested 120 against 100 adds 20.
                if (legendBoxSurfaceScale.m_iScaleSizeDim1 < iScaleSizeDim1)
                {
                    iChartTop += iScaleSizeDim1 - legendBoxSurfaceScale.m_iScaleSizeDim1;
                }

                // In the rotated layout the title rows become columns: each row index moves x by
                // one row height, shifted back by half a row. Example: x 10, three scale rows of
                // height 14, offset x 2 give 10 + 42 + 2 - 7 = 47.
                left = iLegendLeftTopByAxelsX + iRowCountForScale * iLegendItemHeight + d2TitleOffset.X - iLegendItemHeight / 2;
                top = iLegendLeftTopByAxelsY + d2TitleOffset.Y;
                for (int i = 0; i < singleLines.Length; i++)
                {
                    string sTxt = singleLines[i];

                    // add text
                    listJHGeneric.Add(new JH(sTxt, Rectangle.Empty, false));
                    // The text is rotated 90 degrees with far vertical alignment. It is not passed
                    // through HKD, so rotated lines are never shortened or skipped.
                    listBatchTextDraw.Add(new BatchTextDrawItem(
                        legendBoxSurfaceScale,
                        null,
                        sTxt,
                        new Arction.RenderingDefinitions.PointFloat((iLegendLeftTopByAxelsX + (i + iRowCountForScale) * iLegendItemHeight + d2TitleOffset.X - iLegendItemHeight / 2),
                        (iLegendLeftTopByAxelsY + d2TitleOffset.Y)),
                        fontText,
                        colorTitleCurrent,
                        Arction.RenderingDefinitions.Alignment.Near,
                        Arction.RenderingDefinitions.Alignment.Far,
                        90,
                        ref listJHGeneric[i].C));
                    Rectangle measureInternal = TV(sTxt, fontText);
                    // Because the text is rotated, width sums the line heights and height takes
                    // the longest line width.
                    sizexLegendBox += measureInternal.Height;
                    int right = measureInternal.Width;
                    if (sizeyLegendBox < right)
                        sizeyLegendBox = right;
                }

                // top is moved up by the rotated height, so the stored rectangle ends at the
                // anchor y instead of starting there.
                top -= sizeyLegendBox;
            }

            // set effect box
            if (oSeries is SeriesBaseXY) (oSeries as SeriesBaseXY).HIB.C = new Rectangle(left, top, sizexLegendBox, sizeyLegendBox);
            else if (oSeries is SeriesBase3D) (oSeries as SeriesBase3D).HIB.C = new Rectangle(left, top, sizexLegendBox, sizeyLegendBox);
            else if (oSeries is PointLineSeriesPolar) (oSeries as PointLineSeriesPolar).HIB.C = new Rectangle(left, top, sizexLegendBox, sizeyLegendBox);

            #region scale legendbox itself

            // The scale and the units are added only for a visible surface legend box. The units
            // come after KND so their draw items are appended later than the scale's.
            if ((legendBoxSurfaceScale != null) && legendBoxSurfaceScale.m_bVisible)
            {
                KND(
                    iLegendLeftTopByAxelsX,
                    iLegendLeftTopByAxelsY,
                    iValueTextOffset,
                    oSeries,
                    bChartAntiAliasing,
                    dChartNetSpaceRelative,
                    colorChartNetSpace,
                    enumSurfaceFillStyle,
                    vrPalette,
                    legendBox,
                    d2ScaleBmpOffset,
                    listJHGeneric,
                    listBatchTextDraw);

                // draw units as the last thing to draw (topmost)
                if (!string.IsNullOrEmpty(sTitleScaledRange))
                {
                    // Units are split on '\n' like the title. Each unit line is drawn with the
                    // units font and colour, not the title's.
                    string sMultiLineUnits = sTitleScaledRange;
                    // count number of lines
                    string[] singleLinesUnits = sMultiLineUnits.Split('\n');

                    // text size
                    Rectangle measureText = TV(singleLinesUnits[0], fontUnits);
                    int heightText = measureText.Height;

                    int x = d2ValueTextMargin.X;
                    // Units start at the value-text margin, pushed down by iValueTextOffset and
                    // half of iScalesTextWidth. Example: margin y 4, offset 6 and width 14 give y
                    // = 17, and each later line adds the first line's height.
                    int y = d2ValueTextMargin.Y + iValueTextOffset + iScalesTextWidth / 2;

                    for (int i = 0; i < singleLinesUnits.Length; i++)
                    {
                        string sTxt = singleLinesUnits[i];

                        // add text
                        listJHGeneric.Add(new JH(sTxt, Rectangle.Empty, false));
                        BatchTextDrawItem rEx = new BatchTextDrawItem(
                            legendBoxSurfaceScale,
                            null,
                            sTxt,
                            new Arction.RenderingDefinitions.PointFloat((iLegendLeftTopByAxelsX + x),
                            (iLegendLeftTopByAxelsY + y)),
                            fontUnits,
                            legendBox.m_colorUnits,
                            Arction.RenderingDefinitions.Alignment.Near,
                            Arction.RenderingDefinitions.Alignment.Near,
                            0,
                            ref listJHGeneric[listJHGeneric.Count - 1].C);
                        // The measured rectangle is stored on the draw item before it is added to
                        // the list.
                        rEx.m_rectFTextMeasured = TV(sTxt, fontUnits);
                        listBatchTextDraw.Add(rEx);
                        y += heightText;
                    }
                }
            }

            #endregion

            // show palette value labels
            if (legendBox.m_bShowCheckboxes)
            {
                // In the XY variant value labels depend on the checkbox setting; the surface
                // variant below calls the same method unconditionally.
                RenderLegendBoxValueLabels(oSeries, iChartLeft, iChartTop, iValueTextOffset, legendBox);
            }
        }

        /// <summary>
        /// Surface counterpart of the XY method. It takes the row height from the title font,
        /// recolours the title for mouse-over or highlight, and chooses the layout only by title
        /// position. Titles are not passed through HKD. Units are stacked upward from the margin,
        /// and the scale comes from RenderLegendBoxSurfacesBox with sScaleLabel.
        /// </summary>
        void RenderLegendBoxContent_Surface(int iLegendLeftTopByAxelsX, int iLegendLeftTopByAxelsY, int iChartLeft, int iChartTop, object oSeries, Font fontText, bool bChartAntiAliasing, bool bScaleLegendVisible, double dChartNetSpaceRelative, Color colorChartNetSpace, SurfaceFillStyle enumSurfaceFillStyle, BorderedFilledTitle titleScaledRange, ValueRangePalette vrPalette, string sScaleLabel, string sTitleScaledRange, int iValueTextOffset, int iRowCount, ref PointInt d2TitleOffset, ref PointInt d2ScaleBmpOffset, ref PointInt d2ValueTextMargin, List<JH> listJHGeneric, List<BatchTextDrawItem> listBatchTextDraw, LegendBoxBase legendBox)
        {
            if (!bScaleLegendVisible)
                return;

            LegendBoxSurfaces legendBoxSurfaceScale = GetSurfaceLegendBox(legendBox);

            string sText = titleScaledRange.m_strTitleText;
            string sMultiLineText = sText;

            // count number of lines
            string[] singleLines = sMultiLineText.Split('\n');

            #region prepare
            Font fontUnits = legendBox.m_fontUnitsText.m_fontWinforms;

            // The row height is measured with the title font, although the lines below are drawn
            // with fontText.
            Rectangle rect = TV(singleLines[0], titleScaledRange.m_font.m_fontWinforms);

            int iLegendItemHeight = rect.Height;
            int iRowCountForScale = iRowCount - singleLines.Length;

            Color colorTitleCurrent = legendBox.m_bUseSeriesTitlesColors ? GetObjectColorMeasured(oSeries, legendBox.m_colorSeriesTitle) : legendBox.m_colorSeriesTitle;

            // The highlight colour replaces the title colour when the series is in idle mouse-over
            // state and the legend enables mouse-over highlighting, or when IsHighlighted returns
            // true.
            if (oSeries is IntensitySeriesBase)
            {
                var intenSeries = oSeries as IntensitySeriesBase;
                if ((intenSeries.I == MouseItemBase.ObjectMouseState.IdleMouseOver && legendBox.m_bHighlightSeriesWhenMouseOverTitle) || intenSeries.IsHighlighted())
                    colorTitleCurrent = legendBox.m_colorHighlightSeriesTitle;
            }
            else if (oSeries is SurfaceSeries3DBase)
            {
                var ss = oSeries as SurfaceSeries3DBase;
                if ((ss.I == MouseItemBase.ObjectMouseState.IdleMouseOver && legendBox.m_bHighlightSeriesWhenMouseOverTitle) || ss.IsHighlighted())
                    colorTitleCurrent = legendBox.m_colorHighlightSeriesTitle;
            }
            else if (oSeries is PointLineSeriesPolar)
            {
                var pl = oSeries as PointLineSeriesPolar;
                if ((pl.I == MouseItemBase.ObjectMouseState.IdleMouseOver && legendBox.m_bHighlightSeriesWhenMouseOverTitle) || pl.IsHighlighted())
                    colorTitleCurrent = legendBox.m_colorHighlightSeriesTitle;
            }

            #endregion

            int top = 0;
            int sizexLegendBox = 0;
            int sizeyLegendBox = 0;
            // Unlike the XY variant, the visibility of the surface box is not consulted here; only
            // the title position selects stacked or rotated text.
            if (legendBoxSurfaceScale.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
            {
                // Same row arithmetic as the XY variant: the title takes the last
                // singleLines.Length rows of iRowCount.
                top = iLegendLeftTopByAxelsY + iRowCountForScale * iLegendItemHeight + d2TitleOffset.Y;

                for (int i = 0; i < singleLines.Length; i++)
                {
                    string sTxt = singleLines[i];
                    // add text
                    listJHGeneric.Add(new JH(sTxt, Rectangle.Empty, false));
                    BatchTextDrawItem rEx = new BatchTextDrawItem(
                        legendBoxSurfaceScale,
                        null,
                        sTxt,
                        new Arction.RenderingDefinitions.PointFloat((iLegendLeftTopByAxelsX + d2TitleOffset.X),
                    (iLegendLeftTopByAxelsY + (i + iRowCountForScale) * iLegendItemHeight + d2TitleOffset.Y)),
                        fontText,
                        colorTitleCurrent,
                        Arction.RenderingDefinitions.Alignment.Near,
                        Arction.RenderingDefinitions.Alignment.Near,
                    0,
                        ref listJHGeneric[i].C);
                    // The measured rectangle is stored on the item, and its width then drives the
                    // box width.
                    rEx.m_rectFTextMeasured = TV(sTxt, fontText);
                    listBatchTextDraw.Add(rEx);
                    sizeyLegendBox += iLegendItemHeight;
                    int right = (int)rEx.m_rectFTextMeasured.Width;
                    if (sizexLegendBox < right)
                        sizexLegendBox = right;
                }
            }
            else
            {
                // The rotated branch anchors every column at the same y and moves x by one row
                // height per line. There is no half-row shift here, unlike the XY variant.
                top = iLegendLeftTopByAxelsY + d2TitleOffset.Y;

                for (int i = 0; i < singleLines.Length; i++)
                {
                    string sTxt = singleLines[i];
                    // add text
                    listJHGeneric.Add(new JH(sTxt, Rectangle.Empty, false));
                    listBatchTextDraw.Add(new BatchTextDrawItem(
                        legendBoxSurfaceScale,
                        null,
                        sTxt,
                        new Arction.RenderingDefinitions.PointFloat((iLegendLeftTopByAxelsX + (i + iRowCountForScale) * iLegendItemHeight + d2TitleOffset.X),
                    (iLegendLeftTopByAxelsY + d2TitleOffset.Y)),
                        fontText,
                        colorTitleCurrent,
                        Arction.RenderingDefinitions.Alignment.Near,
                        Arction.RenderingDefinitions.Alignment.Far,
                        90,
                        ref listJHGeneric[i].C));
                    Rectangle measureInternal = TV(sTxt, fontText);
                    sizexLegendBox += measureInternal.Height;
                    int right = measureInternal.Width;
                    if (sizeyLegendBox < right)
                        sizeyLegendBox = right;
                }

                // As in the XY variant, top is raised by the rotated height. Here left, top and
                // the sizes are not written to any series.
                top -= sizeyLegendBox;
            }

            #region scale legendbox itself

            if ((legendBoxSurfaceScale != null) && legendBoxSurfaceScale.m_bVisible)
            {
                // The scale origin passed on is the legend's top-left; RenderLegendBoxSurfacesBox
                // adds d2ScaleBmpOffset to it.
                RenderLegendBoxSurfacesBox(
                    iLegendLeftTopByAxelsX,
                    iLegendLeftTopByAxelsY,
                    iValueTextOffset,
                    oSeries,
                    dChartNetSpaceRelative,
                    colorChartNetSpace,
                    enumSurfaceFillStyle,
                    sScaleLabel,
                    vrPalette,
                    legendBox,
                    d2ScaleBmpOffset,
                    listJHGeneric,
                    listBatchTextDraw);

                // draw units as the last thing to draw (topmost)
                if (!string.IsNullOrEmpty(sTitleScaledRange))
                {
                    string sMultiLineUnits = sTitleScaledRange;
                    // count number of lines
                    string[] singleLinesUnits = sMultiLineUnits.Split('\n');

                    int x = d2ValueTextMargin.X;
                    // Units here start exactly at the value-text margin, without the offset or
                    // half-height shift used in the XY variant.
                    int y = d2ValueTextMargin.Y;

                    // text size
                    Rectangle measureText = TV(singleLinesUnits[0], fontUnits);
                    int heightText = measureText.Height;

                    for (int i = 0; i < singleLinesUnits.Length; i++)
                    {
                        string sTxt = singleLinesUnits[singleLinesUnits.Length - i - 1];
                        // add text
                        listJHGeneric.Add(new JH(sTxt, Rectangle.Empty, false));
                        BatchTextDrawItem rEx = new BatchTextDrawItem(
                                        legendBoxSurfaceScale,
                                        null,
                                        sTxt,
                                        new Arction.RenderingDefinitions.PointFloat((iLegendLeftTopByAxelsX + x),
                                        (iLegendLeftTopByAxelsY + y)),
                                        fontUnits,
                                        legendBox.m_colorUnits,
                                        Arction.RenderingDefinitions.Alignment.Near,
                                        Arction.RenderingDefinitions.Alignment.Near,
                                        0,
                                        ref listJHGeneric[listJHGeneric.Count - 1].C);
                        rEx.m_rectFTextMeasured = TV(sTxt, fontUnits);
                        listBatchTextDraw.Add(rEx);
                        y -= heightText;
                    }
                }
            }

            #endregion

            // show surface legend box labels
            RenderLegendBoxValueLabels(oSeries, iChartLeft, iChartTop, iValueTextOffset, legendBox);

        }

        /// <summary>
        /// Draws the palette scale bar: one cell per palette step, sized by the step's share of the
        /// value range, with labels and a border. iChartLeft and iChartTop receive the legend's
        /// top-left from the caller, and d2ScaleBmpOffset is added to both. Gradient-paletted
        /// intensity series take a separate path that returns early. Any other series draws cells
        /// one by one, with optional solid separator boxes between them.
        /// </summary>
        void RenderLegendBoxSurfacesBox(int iChartLeft, int iChartTop, int iValueTextOffset, object oSeries, double dChartNetSpaceRelative, Color colorChartNetSpace, SurfaceFillStyle enumSurfaceFillStyle, string sScaleLabel, ValueRangePalette vrPalette, LegendBoxBase legendBox, PointInt d2ScaleBmpOffset, List<JH> listJHGeneric, List<BatchTextDrawItem> listBatchTextDraw)
        {
            LegendBoxSurfaces legendBoxSurfaceScale = GetSurfaceLegendBox(legendBox);
            // draw scale box

            float iScaleGrandRangeDim1 = (float)dChartNetSpaceRelative;
            // Border width and both scale sizes are read once from the surface legend box and
            // converted to float for the geometry below.
            float iScaleBorderWidth = legendBoxSurfaceScale.m_iScaleBorderWidth;
            float iScaleSizeDim1 = legendBoxSurfaceScale.m_iScaleSizeDim1;
            float iScaleSizeDim2 = legendBoxSurfaceScale.m_iScaleSizeDim2;
            // iNormalLegendDrawXOffset is the running x offset; it advances past each cell as the
            // steps are drawn.
            float iNormalLegendDrawXOffset = d2ScaleBmpOffset.X;
            float iNormalLegendDrawYOffset = d2ScaleBmpOffset.Y;

            Color colorValueText = legendBox.m_colorSeriesValue;
            Font fontScaleTextFont = legendBox.m_fontValueText.m_fontWinforms;

            // The grid size is passed unchanged to every DrawGlyph_Common_Surface call.
            Size d2 = legendBoxSurfaceScale.m_sizeGrid;

            float fScaleLeft = iChartLeft + iNormalLegendDrawXOffset;
            float fScaleTop = iChartTop + iNormalLegendDrawYOffset;

            // iScaleGrandRangeDim1 is the separator width. These four series kinds set it to zero
            // when their contour line type is None; any other series keeps dChartNetSpaceRelative.
            if (oSeries is WaterfallSeries3D)
                iScaleGrandRangeDim1 = (oSeries as WaterfallSeries3D).m_contourLineStyle == ContourLineType.None ? 0f : (float)dChartNetSpaceRelative;
            else if (oSeries is SurfaceGridSeries3D)
                iScaleGrandRangeDim1 = (oSeries as SurfaceGridSeries3D).m_contourLineType == ContourLineType.None ? 0f : (float)dChartNetSpaceRelative;
            else if (oSeries is SurfaceMeshSeries3D)
                iScaleGrandRangeDim1 = (oSeries as SurfaceMeshSeries3D).m_contourLineType == ContourLineType.None ? 0f : (float)dChartNetSpaceRelative;
            else if (oSeries is IntensitySeriesBase)
                iScaleGrandRangeDim1 = (oSeries as IntensitySeriesBase).m_contourLineType == ContourLineType.None ? 0f : (float)dChartNetSpaceRelative;

            #region Get vrPalette params

            // When KTB and m_listSteps differ in count, a null step list counting as zero, IBE is
            // called before the steps are read from LTB.
            if (vrPalette.KTB.Count != (vrPalette.m_listSteps == null ? 0 : vrPalette.m_listSteps.Count))
                vrPalette.IBE();

            // draw palette
            List<PaletteStep> listPaletteSteps = vrPalette.LTB;

            // With no steps the method returns before anything is drawn or any line style is
            // created.
            int iStepCount = listPaletteSteps.Count;
            if (iStepCount < 1)
                return;
            // The value span runs from the palette minimum to the last step's maximum, and the
            // pixel span is the surface box's scale size. A pixel span of zero or less ends the
            // method.
            double dToolRulerBMPWidth_Odd = listPaletteSteps[iStepCount - 1].m_dMaxValue - vrPalette.m_dMinValue;
            double dToolRulerBMPWidth_Odd_Real = legendBoxSurfaceScale.m_iScaleSizeDim1;

            #endregion

            if ((dToolRulerBMPWidth_Odd_Real <= 0))
                return;

            List<RectangleF> listBoxes = new List<RectangleF>(5);
            List<Fill> listFill = new List<Fill>(5);
            int i_1 = 0;

            #region individual glyphs

            // to create correct rectangles, the values need to be done like this.
            // else, errors are accumulated, because rounding of int's are made when drawing.
            double dwidth = Math.Abs(listPaletteSteps[0].m_dMaxValue - vrPalette.m_dMinValue);
            // Cell widths are truncated to whole pixels, and the dropped fraction is kept in
            // dWidthTemp so later cells can absorb it. Example: minimum 0, step maxima 25, 50 and
            // 100 on a 150-pixel scale give 37.5 for the first step, so iLeft is 37 and 0.5 is
            // carried.
            double dWidthTemp = (dToolRulerBMPWidth_Odd_Real * dwidth / dToolRulerBMPWidth_Odd);
            float iLeft = (int)dWidthTemp;
            dWidthTemp -= iLeft;
            RectangleF rectTemp = new RectangleF(fScaleLeft, fScaleTop, iLeft, iScaleSizeDim2);
            // The line style is created here so the border code in either path can configure it;
            // the gradient path disposes it and builds a fresh one.
            LineStyle lineStyleToUse = new LineStyle(null);
            Fill fillTemp = null;

            #endregion

            // Only an intensity series with PalettedByY filling and a gradient palette takes this
            // path. The whole grid is handed to RenderLegendBoxSurfacesBox_Surface, glyphs are
            // drawn over it, and then the collected cells and the border are drawn.
            if (oSeries is IntensitySeriesBase && enumSurfaceFillStyle == SurfaceFillStyle.PalettedByY && (oSeries as IntensitySeriesBase).m_palette.m_type == PaletteType.Gradient)
            {
                RectangleF rectGridOriginal = new RectangleF(fScaleLeft, fScaleTop, iScaleSizeDim1, iScaleSizeDim2);
                RectangleF rectGrid = rectGridOriginal;
                // Everything in this path, including the border, depends on HKD returning true for
                // the full grid rectangle. The clip value returned by QAB.XB is passed back to
                // QAB.YB once the cells are drawn.
                if (HKD(legendBox, ref rectGrid, true))
                {
                    RectangleF currentClipRegion = QAB.XB();
                    QAB.YB(rectGrid);
                    RenderLegendBoxSurfacesBox_Surface(
                        iChartLeft,
                        iChartTop,
                        iValueTextOffset,
                        oSeries,
                        legendBox,
                        dChartNetSpaceRelative,
                        sScaleLabel,
                        rectGridOriginal,
                        vrPalette,
                        listPaletteSteps,
                        d2ScaleBmpOffset,
                        listJHGeneric,
                        listBatchTextDraw,
                        listBoxes,
                        listFill);

                    var s = oSeries as IntensitySeriesBase;
                    // A wireframe series gets a single glyph spanning the whole scale width.
                    // Otherwise each step gets its own glyph at the running x offset.
                    if (s.m_wireframeType == SurfaceWireframeType.Wireframe)
                    {
                        DrawGlyph_Common_Surface(
                            oSeries,
                            fScaleLeft,
                            fScaleTop,
                            d2.Width,
                            d2.Height,
                            iScaleSizeDim1,
                            iScaleSizeDim2,
                            listPaletteSteps,
                            0);
                    }
                    else
                    {

                        for (int i = 0; i < iStepCount; i++)
                        {
                            if (i == 0)
                                dwidth = listPaletteSteps[i].m_dMaxValue - vrPalette.m_dMinValue;
                            else
                                dwidth = listPaletteSteps[i].m_dMaxValue - listPaletteSteps[i - 1].m_dMaxValue;

                            // Each step's share of the pixel width is truncated, and the fraction
                            // is added to the carry. Once the carry reaches 1, the cell gains a
                            // pixel and the carry drops by 1.
                            double RequestedRectangleWidth = dwidth * dToolRulerBMPWidth_Odd_Real / dToolRulerBMPWidth_Odd;
                            iLeft = (int)RequestedRectangleWidth;
                            RequestedRectangleWidth -= iLeft;

                            dWidthTemp += RequestedRectangleWidth;
                            if (1 <= dWidthTemp)
                            {
                                iLeft++;
                                dWidthTemp--;
                            }

                            // make sure we don't draw outside the palette bitmap
                            if (i == iStepCount - 1 && rectGridOriginal.Right < iChartLeft + iNormalLegendDrawXOffset + iLeft)
                                iLeft = rectGridOriginal.Right - iChartLeft - iNormalLegendDrawXOffset;

                            // Steps whose width comes out as zero or less draw no glyph but still
                            // advance the offset.
                            if (0 < iLeft)
                            {
                                // draw glyph
                                DrawGlyph_Common_Surface(
                                    oSeries,
                                    iChartLeft + iNormalLegendDrawXOffset,
                                    iChartTop + iNormalLegendDrawYOffset,
                                    d2.Width,
                                    d2.Height,
                                    iLeft,
                                    iScaleSizeDim2,
                                    listPaletteSteps,
                                    i);
                            }
                            // The offset advances by the cell width plus the separator width, so
                            // separators here push later cells to the right.
                            iNormalLegendDrawXOffset += iLeft + iScaleGrandRangeDim1;
                        }
                    }

                    // The cells and fills collected in listBoxes and listFill are drawn before the
                    // original clip is passed back to QAB.YB.
                    i_1 = listBoxes.Count;
                    for (int i = 0; i < i_1; i++)
                        DrawSurfaceCell(listBoxes[i], listFill[i], false);
                    QAB.YB(currentClipRegion);

                    if (lineStyleToUse != null)
                        lineStyleToUse.Dispose();

                    // A solid, non-antialiased style in the scale border colour and width is used
                    // for the border polyline.
                    lineStyleToUse = new LineStyle(null);
                    lineStyleToUse.m_color = legendBoxSurfaceScale.m_scaleBorderColor;
                    lineStyleToUse.m_fWidth = iScaleBorderWidth;
                    lineStyleToUse.m_enumPattern = LinePattern.Solid;
                    lineStyleToUse.m_enumAntiAliasing = LineAntialias.None;
                    lineStyleToUse.KBB = DC.C;

                    // The border rectangle extends half the border width beyond the grid on every
                    // side, plus one pixel in width and height. HKD must accept it before the
                    // border is drawn.
                    RectangleF rectGridBorder = new RectangleF(rectGridOriginal.Left - iScaleBorderWidth / 2f, rectGridOriginal.Top - iScaleBorderWidth / 2f, rectGridOriginal.Right + iScaleBorderWidth / 2f - (rectGridOriginal.Left - iScaleBorderWidth / 2f) + 1f, rectGridOriginal.Bottom + iScaleBorderWidth / 2f - (rectGridOriginal.Top - iScaleBorderWidth / 2f) + 1f);
                    if (HKD(legendBox, ref rectGridBorder, true))
                    {
                        // set clip
                        RectangleF currentClipRegionBorder = QAB.XB();
                        QAB.YB(rectGridBorder);

                        // The polyline runs through the grid's corners pushed out by half the
                        // border width, under a clip set to the border rectangle.
                        QAB.HB(QAB.SB(
                            new PointFloat[]{new PointFloat(rectGridOriginal.Left - iScaleBorderWidth / 2f, rectGridOriginal.Top - iScaleBorderWidth / 2f),
                        new PointFloat(rectGridOriginal.Right + iScaleBorderWidth / 2f, rectGridOriginal.Top - iScaleBorderWidth / 2f),
                        new PointFloat(rectGridOriginal.Right + iScaleBorderWidth / 2f, rectGridOriginal.Top - iScaleBorderWidth / 2f),
                        new PointFloat(rectGridOriginal.Right + iScaleBorderWidth / 2f, rectGridOriginal.Bottom + iScaleBorderWidth / 2f),
                        new PointFloat(rectGridOriginal.Left - iScaleBorderWidth / 2f, rectGridOriginal.Bottom + iScaleBorderWidth / 2f),
                        new PointFloat(rectGridOriginal.Right + iScaleBorderWidth / 2f, rectGridOriginal.Bottom + iScaleBorderWidth / 2f),
                        new PointFloat(rectGridOriginal.Left - iScaleBorderWidth / 2f, rectGridOriginal.Bottom + iScaleBorderWidth / 2f),
                        new PointFloat(rectGridOriginal.Left - iScaleBorderWidth / 2f, rectGridOriginal.Top - iScaleBorderWidth / 2f)},
                            true, lineStyleToUse, false), true);
                        // restore clip
                        QAB.YB(currentClipRegionBorder);
                    }
                    lineStyleToUse.Dispose();
                }
                // This path adds no labels and skips the shared disposal at the end of the method.
                return; // we are done with this kind of legend box rendering.
            }
            else
            {
                if (fillTemp != null)
                    fillTemp.Dispose();


                fillTemp = CreateStepPaletteFill(enumSurfaceFillStyle, vrPalette, listPaletteSteps, colorChartNetSpace, 0, true, false);

                // HKD may change the copy; rectTemp keeps the full cell, which is what
                // DrawGlyph_SetNormalRendering receives.
                var rectTemp1 = rectTemp;

                if (HKD(legendBox, ref rectTemp1, true))
                {
                    // render visible glyph area
                    Rectangle rectViewPort = m_viewXY.BDC;
                    m_viewXY.BDC = new Rectangle((int)rectTemp1.X, (int)rectTemp1.Y, (int)rectTemp1.Width, (int)rectTemp1.Height);
                    DrawGlyph_SetNormalRendering(
                        enumSurfaceFillStyle,
                        rectTemp,
                        fillTemp,
                        rectTemp);
                    m_viewXY.BDC = rectViewPort;

                    // set clip
                    RectangleF currentClipRegion = QAB.XB();
                    // The glyph call below passes the full scale width from the scale's left edge.
                    // The clip set here limits what it draws to the visible part of the first
                    // cell.
                    QAB.YB(rectTemp1);
                    // draw glyph
                    DrawGlyph_Common_Surface(
                    oSeries,
                    fScaleLeft,
                    fScaleTop,
                    d2.Width,
                    d2.Height,
                    (float)dToolRulerBMPWidth_Odd_Real,
                    iScaleSizeDim2,
                    listPaletteSteps,
                    0);

                    // restore clip
                    QAB.YB(currentClipRegion);
                }

                #region text positioning

                // Labels sit below the bar, separated from it by twice the border width.
                int iScaleTexto = legendBoxSurfaceScale.m_iScaleBorderWidth * 2;

                // this is text to the left of first label
                string sText1 = TK.ZB(oSeries, vrPalette, -1);
                // The label before the first step comes from TK.ZB with index -1. It is centred on
                // the scale's left edge, and fLeft2 is its y. Example: scale top 40, value offset
                // 6, bar height 20 and border 1 give 40 + 6 + 20 + 2 = 68.
                Rectangle rectTemp2 = TV(sText1, fontScaleTextFont);

                float fLeft2 = fScaleTop + iValueTextOffset + iScaleSizeDim2 + iScaleTexto;
                float fTx = fScaleLeft - rectTemp2.Width / 2f;
                rectTemp2.Location = new Point((int)fTx, (int)fLeft2);

                #endregion

                // The minimum label is added only when the palette enables it. It is stored with
                // its rectangle, so the later LYC checks receive it.
                if (vrPalette.m_bShowMinValueLegendLabel)
                {
                    listJHGeneric.Add(new JH(sText1, rectTemp2, false));
                    BatchTextDrawItem rectExFirst = new BatchTextDrawItem(
                        legendBoxSurfaceScale,
                        null,
                        sText1,
                        new Arction.RenderingDefinitions.PointFloat(fTx, fLeft2),
                        fontScaleTextFont,
                        colorValueText,
                        Arction.RenderingDefinitions.Alignment.Near,
                        Arction.RenderingDefinitions.Alignment.Near,
                        0,
                        ref listJHGeneric[listJHGeneric.Count - 1].C);
                    rectExFirst.m_rectFTextMeasured = TV(sText1, fontScaleTextFont);

                    listBatchTextDraw.Add(rectExFirst);
                }
                // After this the offset points at the right edge of the first cell, which is where
                // the second cell begins.
                iNormalLegendDrawXOffset += iLeft;

                float fCellLeft = iChartLeft + iNormalLegendDrawXOffset;
                // When separators are enabled, a solid box in step 0's colour is placed just left
                // of the boundary, overlapping the end of the first cell rather than shifting
                // later cells.
                if (0 < iScaleGrandRangeDim1)
                {
                    RectangleF r = new RectangleF(fCellLeft - iScaleGrandRangeDim1, fScaleTop, iScaleGrandRangeDim1, iScaleSizeDim2);
                    listBoxes.Add(r);
                    Fill f = new Fill(null);
                    f.m_color = GetStepColor(oSeries, listPaletteSteps, 0);
                    f.m_enumStyle = RectFillStyle.ColorOnly;
                    f.m_enumGradientFillType = GradientFill.Solid;
                    listFill.Add(f);
                }

                for (int i = 1; i < iStepCount; i++)
                {
                    dwidth = listPaletteSteps[i].m_dMaxValue - listPaletteSteps[i - 1].m_dMaxValue;
                    // Same carry scheme as the first step. Continuing the example, step 1 spans 25
                    // of 100 values and gives 37.5, so iLeft becomes 37; the carry reaches 1.0, so
                    // the cell gets 38 and the carry returns to 0. Step 2 gives 75, for a total of
                    // 37 + 38 + 75 = 150.
                    double f1 = dwidth * dToolRulerBMPWidth_Odd_Real / dToolRulerBMPWidth_Odd;
                    iLeft = (int)f1;
                    f1 -= iLeft;
                    dWidthTemp += f1;
                    if (1 <= dWidthTemp)
                    {
                        iLeft++;
                        dWidthTemp--;
                    }

                    fCellLeft = iChartLeft + iNormalLegendDrawXOffset;
                    rectTemp = new RectangleF(fCellLeft, fScaleTop, iLeft, iScaleSizeDim2);
                    if (fillTemp != null)
                        fillTemp.Dispose();

                    // Each step gets its own fill, and the fill of the previous step is disposed
                    // just before.
                    fillTemp = CreateStepPaletteFill(enumSurfaceFillStyle, vrPalette, listPaletteSteps, colorChartNetSpace, i, true, false);

                    rectTemp1 = rectTemp;

                    if (HKD(legendBox, ref rectTemp1, true))
                    {
                        // render visible glyph area
                        Rectangle rectViewPort = m_viewXY.BDC;
                        m_viewXY.BDC = new Rectangle((int)rectTemp1.X, (int)rectTemp1.Y, (int)rectTemp1.Width, (int)rectTemp1.Height);
                        DrawGlyph_SetNormalRendering(
                            enumSurfaceFillStyle,
                            rectTemp,
                            fillTemp,
                            rectTemp);
                        m_viewXY.BDC = rectViewPort;

                        // set clip
                        RectangleF currentClipRegion = QAB.XB();
                        QAB.YB(rectTemp1);

                        // draw glyph
                        DrawGlyph_Common_Surface(
                            oSeries,
                            fCellLeft,
                            fScaleTop,
                            d2.Width,
                            d2.Height,
                            iLeft,
                            iScaleSizeDim2,
                            listPaletteSteps,
                            i);

                        // restore clip
                        QAB.YB(currentClipRegion);
                    }

                    // A separator follows every cell except the last, coloured with that cell's
                    // step colour and overlapping the cell's right end.
                    if (0 < iScaleGrandRangeDim1 && i < iStepCount - 1)
                    {
                        RectangleF r = new RectangleF(fCellLeft + iLeft - iScaleGrandRangeDim1, fScaleTop, iScaleGrandRangeDim1, iScaleSizeDim2);
                        listBoxes.Add(r);
                        Fill f = new Fill(null);
                        f.m_color = GetStepColor(oSeries, listPaletteSteps, i);
                        f.m_enumStyle = RectFillStyle.ColorOnly;
                        f.m_enumGradientFillType = GradientFill.Solid;
                        listFill.Add(f);
                    }

                    // this is the string to left of the line
                    string sText = TK.ZB(oSeries, vrPalette, i - 1);
                    // The label at the left edge of cell i uses the value index i - 1 and is
                    // centred on that boundary.
                    rectTemp2 = TV(sText, fontScaleTextFont);

                    fTx = fCellLeft - rectTemp2.Width / 2f;
                    rectTemp2.Location = new Point((int)fTx, (int)fLeft2);

                    // An inner boundary label is added only when LYC returns false for it against
                    // the entries collected so far, and step i - 1 allows its label. Otherwise
                    // nothing is added for that boundary.
                    if (i < iStepCount - 1 && !LYC(listJHGeneric, rectTemp2))
                    {
                        if (listPaletteSteps[i - 1].m_bShowLegendLabel)
                        {
                            listJHGeneric.Add(new JH(sText, rectTemp2, false));
                            BatchTextDrawItem rectExInside = new BatchTextDrawItem(
                                legendBoxSurfaceScale,
                                null,
                                sText,
                                new Arction.RenderingDefinitions.PointFloat(fTx, fLeft2),
                                fontScaleTextFont,
                                colorValueText,
                                Arction.RenderingDefinitions.Alignment.Near,
                                Arction.RenderingDefinitions.Alignment.Near,
                                0,
                                ref listJHGeneric[listJHGeneric.Count - 1].C);
                            rectExInside.m_rectFTextMeasured = TV(sText, fontScaleTextFont);
                            listBatchTextDraw.Add(rectExInside);
                        }
                    }
                    else if (i == iStepCount - 1)
                    {

                        // LAST STRING
                        string sText0 = TK.ZB(oSeries, vrPalette, iStepCount - 1);
                        // On the last cell, the candidate for the right end is placed at the
                        // boundary label's x plus the cell width. It is used only in a one-entry
                        // LYC check against the boundary label, and is never added itself.
                        Rectangle rectTemp3 = TV(sText0, fontScaleTextFont);
                        rectTemp3.Location = new Point((int)(fTx + iLeft), (int)fLeft2);

                        // This check reads the last step's label flag, not the flag of step i - 1
                        // used for inner boundaries.
                        if (listPaletteSteps[iStepCount - 1].m_bShowLegendLabel && !LYC(listJHGeneric, rectTemp2))
                        {
                            List<JH> listJH = new List<JH>();
                            listJH.Add(new JH(sText, rectTemp2, false));
                            // this is the string on the right side of the line
                            if (!LYC(listJH, rectTemp3))
                            {
                                listJHGeneric.Add(new JH(sText, rectTemp2, false));
                                BatchTextDrawItem rectExLast = new BatchTextDrawItem(
                                    legendBoxSurfaceScale,
                                    null,
                                    sText,
                                    new Arction.RenderingDefinitions.PointFloat(fTx, fLeft2),
                                    fontScaleTextFont,
                                    colorValueText,
                                    Arction.RenderingDefinitions.Alignment.Near,
                                    Arction.RenderingDefinitions.Alignment.Near,
                                    0,
                                    ref listJHGeneric[listJHGeneric.Count - 1].C);
                                rectExLast.m_rectFTextMeasured = TV(sText, fontScaleTextFont);
                                listBatchTextDraw.Add(rectExLast);
                            }
                        }
                    }
                    // The offset grows by the cell width only; in this path separators overlap
                    // cells instead of taking room.
                    iNormalLegendDrawXOffset += iLeft;
                }

                // This is the right end of the last cell as reached by the running offset. The
                // final label and the border's right edge both use it.
                float iTextLeftOffset_TN = iChartLeft + iNormalLegendDrawXOffset;

                // The closing label is centred on that right end, at the same y as the other
                // labels. It is stored with an empty rectangle, so no later LYC check is affected
                // by it.
                if (listPaletteSteps[iStepCount - 1].m_bShowLegendLabel)
                {
                    string sText = TK.ZB(oSeries, vrPalette, iStepCount - 1);
                    Rectangle rectTemp4 = TV(sText, fontScaleTextFont);
                    listJHGeneric.Add(new JH(sText, Rectangle.Empty, false));
                    BatchTextDrawItem rectEx = new BatchTextDrawItem(
                        legendBoxSurfaceScale,
                        null,
                        sText,
                        new Arction.RenderingDefinitions.PointFloat((iTextLeftOffset_TN - rectTemp4.Width / 2),
                    (iChartTop + d2ScaleBmpOffset.Y + iValueTextOffset + iScaleSizeDim2 + iScaleTexto)),
                        fontScaleTextFont,
                        colorValueText,
                        Arction.RenderingDefinitions.Alignment.Near,
                        Arction.RenderingDefinitions.Alignment.Near,
                        0,
                        ref listJHGeneric[listJHGeneric.Count - 1].C);
                    rectEx.m_rectFTextMeasured = TV(sText, fontScaleTextFont);
                    listBatchTextDraw.Add(rectEx);
                }

                // Separator boxes are drawn last, clipped to the nominal scale rectangle, and each
                // fill is disposed right after it is drawn.
                var ttRect = new RectangleF(fScaleLeft, fScaleTop, iScaleSizeDim1, iScaleSizeDim2);

                if (HKD(legendBox, ref ttRect, true))
                {
                    // set clip
                    RectangleF currentClipRegion = QAB.XB();
                    QAB.YB(ttRect);

                    i_1 = listBoxes.Count;
                    for (int ic = 0; ic < i_1; ic++)
                    {
                        DrawSurfaceCell(listBoxes[ic], listFill[ic], false);
                        listFill[ic].Dispose();
                    }

                    QAB.YB(currentClipRegion);
                }

                // The border's right x comes from the accumulated offset, while its clip rectangle
                // below uses iScaleSizeDim1, so rounding in the cell widths shows up only at the
                // border's right edge.
                float x1 = fScaleLeft - iScaleBorderWidth / 2f;
                float y1 = fScaleTop - iScaleBorderWidth / 2f;
                float x2 = iTextLeftOffset_TN + iScaleBorderWidth / 2f;
                float y2 = fScaleTop + iScaleSizeDim2 + iScaleBorderWidth / 2f;

                // The clip is grown by a full border width on each side, so the border lines,
                // centred half a width outside the bar, stay inside it.
                RectangleF rectRectangle = new RectangleF(fScaleLeft - iScaleBorderWidth, fScaleTop - iScaleBorderWidth, iScaleSizeDim1 + iScaleBorderWidth * 2f, iScaleSizeDim2 + iScaleBorderWidth * 2f);
                if (HKD(legendBox, ref rectRectangle, true))
                {
                    lineStyleToUse.m_color = legendBoxSurfaceScale.m_scaleBorderColor;
                    lineStyleToUse.m_fWidth = iScaleBorderWidth;
                    lineStyleToUse.m_enumPattern = LinePattern.Solid;
                    lineStyleToUse.m_enumAntiAliasing = LineAntialias.None;
                    lineStyleToUse.KBB = DC.C;

                    // set clip
                    RectangleF currentClipRegion = QAB.XB();
                    QAB.YB(rectRectangle);
                    QAB.HB(QAB.SB(
                        new PointFloat[]{new PointFloat(((x1) - iScaleBorderWidth / 2f), (y1)),
                            new PointFloat(((x2) + iScaleBorderWidth / 2f), (y1)),
                            new PointFloat((x2), (y1)),
                            new PointFloat((x2), (y2)),
                            new PointFloat(((x1) - iScaleBorderWidth / 2f), (y2)),
                            new PointFloat(((x2) + iScaleBorderWidth / 2f), (y2)),
                            new PointFloat((x1), (y2)),
                            new PointFloat((x1), (y1))
                        },
                        true, lineStyleToUse, false), true);
                    // restore clip
                    QAB.YB(currentClipRegion);
                }
            }

            // dispose
            if (fillTemp != null)
                fillTemp.Dispose();

            // dispose
            lineStyleToUse.Dispose();
        }

        #endregion Legend Box
    }
}
