/*
 * Builds the legend entries for series that carry a value-range palette scale: a title of one or
 * more lines, a color bar with value labels, unit text and a checkbox. The two entry methods
 * follow one pattern. They split the title on '\n', pick a normal or highlighted title color, and
 * place the title rows either horizontally or turned 90 degrees. They then store the title's
 * bounding rectangle on the series and, if the scale is visible, draw the bar and the unit rows.
 * Text is not drawn here: each label appends a global::A.JH entry to lines plus a
 * BatchTextDrawItem that takes a ref to that entry's C field, so the caller owns both lists and
 * renders the batch later. Colored rectangles and the bar frame go straight to m_rd, and the clip
 * rectangle is saved and restored around every clipped draw.
 */
namespace Arction.Wpf.SemibindableCharting
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using Arction.RenderingDefinitions;
    using Arction.Wpf.SemibindableCharting.Views;
    using Arction.Wpf.SemibindableCharting.Views.View3D;
    using Arction.Wpf.SemibindableCharting.Views.ViewPolar;
    using Arction.Wpf.SemibindableCharting.Views.ViewXY;
    using Arction.Wpf.SemibindableCharting.SeriesXY;
    using Arction.Wpf.SemibindableCharting.Series3D;
    using Arction.Wpf.SemibindableCharting.SeriesPolar;
    using Arction.Wpf.SemibindableCharting.Titles;

    public sealed partial class LightningChartUltimate
    {
        #region Methods.
        #region Private methods.

        /// <summary>
        /// Lays out one legend entry whose color bar runs vertically. Positions come from
        /// titlePosition, scalePosition and unitsPosition, which are only read here despite being
        /// passed by ref. Nothing is added when visible is false. The value-text height measured
        /// below is used only to place the unit rows.
        /// </summary>
        private void DrawLegendEntryWithVerticalScale(int offsetX, int offsetY, object seriesItem, Font titleFont, int minScaleLength, bool reverseDirection, int checkboxX, int checkboxY, bool reserved, bool visible, double contourLineWidth, Color fillColor, SurfaceFillStyle fillStyle, Arction.Wpf.SemibindableCharting.Titles.BorderedFilledTitle title, ValueRangePalette palette, string units, int titleHeight, int titleRowCount, ref PointInt titlePosition, ref PointInt scalePosition, ref PointInt unitsPosition, List<global::A.JH> lines, List<BatchTextDrawItem> textItems, Arction.Wpf.SemibindableCharting.Views.LegendBoxBase legendBox)
        {
            if (visible == false) { return; }

            // The scale comes from the legend box's type (3D, XY or polar); any other legend box
            // type yields null.
            Arction.Wpf.SemibindableCharting.Views.LegendBoxSurfaces scale = GetSurfaceScaleFromLegendBoxBase(legendBox);

            // Each '\n'-separated piece of the title becomes its own row; a title without line
            // breaks gives a one-element array.
            string hhhh = title.m_strTitleText;
            string[] MYCTITLE = hhhh.Split(new char[] { '\n' });

            // If the units font holder has no WinForms font yet, LSE is called on it and the field
            // is read again, so the font is in place before unit rows are laid out.
            Font m_fontUnitsTextWinforms = legendBox.m_fontUnitsText.m_fontWinforms;
            if (m_fontUnitsTextWinforms == null) { legendBox.m_fontUnitsText.LSE(); m_fontUnitsTextWinforms = legendBox.m_fontUnitsText.m_fontWinforms; }
            // The height of the rectangle TV gives for the sample string "S" in the value font is
            // used as the value-text line height.
            Rectangle m_rectangleMYCAxisValueTextString = TV("S", legendBox.m_fontValueText.m_fontWinforms);
            int m_iMYCAxisValueTextStringHeight = m_rectangleMYCAxisValueTextString.Height;
            // Every title row uses the height taken from the first row.
            Rectangle m_rectangleRadarScaleTitleTextString = TV(MYCTITLE[0], titleFont);
            int m_iRadarScaleTitleTextStringHeight = m_rectangleRadarScaleTitleTextString.Height;

            // Titles with fewer rows than titleRowCount are pushed down by the difference, so
            // entries with different row counts line up at their last row. Example: titleRowCount
            // 3 and a one-line title give row 2, so the text starts two row heights below
            // titlePosition.Y.
            int m_iRadarScaleTitleRow = titleRowCount - MYCTITLE.Length;
            // With m_bUseSeriesTitlesColors set, the color comes from YYC, which gets the legend's
            // title color as a fallback argument; otherwise the legend's color is used as is.
            Color clrSeriesTitle = legendBox.m_bUseSeriesTitlesColors ? YYC(seriesItem, legendBox.m_colorSeriesTitle) : legendBox.m_colorSeriesTitle;
            if (seriesItem is IntensitySeriesBase)
            {
                IntensitySeriesBase series = seriesItem as IntensitySeriesBase;
                // Because && binds tighter than ||, a series whose IsHighlighted() is true always
                // gets the highlight color, while mouse-over gives it only when the legend enables
                // highlighting on mouse-over.
                if (series.I == MouseItemBase.ObjectMouseState.IdleMouseOver && legendBox.m_bHighlightSeriesWhenMouseOverTitle || series.IsHighlighted())
                {
                    clrSeriesTitle = legendBox.m_colorHighlightSeriesTitle;
                }

                // When the palette fails the TK.YB test, the value-text height is zeroed, so the
                // unit rows start exactly titleHeight below unitsPosition.Y.
                if (global::A.TK.YB(series.m_palette) == false)
                {
                    m_iMYCAxisValueTextStringHeight = 0;
                }
            }
            else if (seriesItem is SurfaceSeries3DBase)
            {
                SurfaceSeries3DBase series = seriesItem as SurfaceSeries3DBase;
                if (series.I == MouseItemBase.ObjectMouseState.IdleMouseOver && legendBox.m_bHighlightSeriesWhenMouseOverTitle || series.IsHighlighted())
                {
                    clrSeriesTitle = legendBox.m_colorHighlightSeriesTitle;
                }

                if (global::A.TK.YB(series.m_palette) == false)
                {
                    m_iMYCAxisValueTextStringHeight = 0;
                }
            }
            else if (seriesItem is PointLineSeriesPolar)
            {
                PointLineSeriesPolar series = seriesItem as PointLineSeriesPolar;
                if (series.I == MouseItemBase.ObjectMouseState.IdleMouseOver && legendBox.m_bHighlightSeriesWhenMouseOverTitle || series.IsHighlighted())
                {
                    clrSeriesTitle = legendBox.m_colorHighlightSeriesTitle;
                }

                if (global::A.TK.YB(series.m_palette) == false)
                {
                    m_iMYCAxisValueTextStringHeight = 0;
                }
            }

            #region Calculating mycaxis values and their positions.

            int m_iAxisValueTextPosition_x = 0;
            int m_iAxisValueTextPosition_y = 0;
            int m_iAxisValueTextLenghtver = 0;
            int m_iAxisValueTextLenghthor = 0;

            // Title rows stay horizontal when the scale is hidden or its title is at the top; in
            // every other case the rows are turned 90 degrees beside the bar.
            if (scale.m_bVisible == false || scale.m_bVisible == true && scale.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
            {
                m_iAxisValueTextPosition_x = offsetX + titlePosition.X;
                m_iAxisValueTextPosition_y = offsetY + m_iRadarScaleTitleRow * m_iRadarScaleTitleTextStringHeight + titlePosition.Y;

                for (int i = 0; i < MYCTITLE.Length; i++)
                {
                    string m_strAxisValueTextString = MYCTITLE[i];

                    // Each row is measured in the title font so its rectangle can be tested
                    // against the legend box.
                    Rectangle m_rectangleAxisValueTextString = TV(m_strAxisValueTextString, titleFont);

                    RectangleF nnn = new RectangleF(m_iAxisValueTextPosition_x, m_iAxisValueTextPosition_y, m_rectangleAxisValueTextString.Width, m_rectangleAxisValueTextString.Height);
                    // The row rectangle goes to HKD by ref with the legend box; rows for which HKD
                    // returns false are skipped entirely and add nothing to the block size. When
                    // HKD narrows the rectangle below the measured width, FKD gets the string and
                    // the narrowed rectangle by ref and may replace the text.
                    if (HKD(legendBox, ref nnn, false))
                    {
                        if (nnn.Width < m_rectangleAxisValueTextString.Width)
                        {
                            FKD(ref m_strAxisValueTextString, titleFont, TV, ref nnn);
                        }


                        lines.Add(new global::A.JH(m_strAxisValueTextString, Rectangle.Empty, false));
                        // Row i is anchored (i + m_iRadarScaleTitleRow) row heights below
                        // titlePosition.Y, matching the start Y computed above for the first shown
                        // row.
                        textItems.Add(new BatchTextDrawItem(scale, null, m_strAxisValueTextString, new PointFloat(offsetX + titlePosition.X, offsetY + (i + m_iRadarScaleTitleRow) * m_iRadarScaleTitleTextStringHeight + titlePosition.Y), titleFont, clrSeriesTitle, Alignment.Near, Alignment.Near, 0, ref lines[lines.Count - 1].C));
                        // The block grows by one row height per row added, and its width is the
                        // widest row, measured again after FKD may have changed the text.
                        m_iAxisValueTextLenghtver += m_iRadarScaleTitleTextStringHeight;


                        int aaa = TV(m_strAxisValueTextString, titleFont).Width;
                        if (m_iAxisValueTextLenghthor < aaa) { m_iAxisValueTextLenghthor = aaa; }
                    }
                }
            }
            else
            {

                // When the bar is shorter than minScaleLength, the checkbox moves down by the
                // difference, and this adjusted checkboxY is what NYC receives. Example:
                // minScaleLength 100 and a 70-pixel bar move the checkbox 30 pixels down.
                if (scale.m_iScaleSizeDim1 < minScaleLength)
                {
                    checkboxY += minScaleLength - scale.m_iScaleSizeDim1;
                }

                // Turned rows advance along X by one row height each, starting half a row height
                // to the left. They are near-aligned, far-aligned on the other axis and rotated by
                // 90.
                m_iAxisValueTextPosition_x = offsetX + m_iRadarScaleTitleRow * m_iRadarScaleTitleTextStringHeight + titlePosition.X - m_iRadarScaleTitleTextStringHeight / 2;
                m_iAxisValueTextPosition_y = offsetY + titlePosition.Y;

                for (int i = 0; i < MYCTITLE.Length; i++)
                {
                    string m_strAxisValueTextString = MYCTITLE[i];

                    lines.Add(new global::A.JH(m_strAxisValueTextString, Rectangle.Empty, false));
                    textItems.Add(new BatchTextDrawItem(scale, null, m_strAxisValueTextString, new PointFloat(offsetX + (i + m_iRadarScaleTitleRow) * m_iRadarScaleTitleTextStringHeight + titlePosition.X - m_iRadarScaleTitleTextStringHeight / 2, offsetY + titlePosition.Y), titleFont, clrSeriesTitle, Alignment.Near, Alignment.Far, 90, ref lines[lines.Count - 1].C));

                    Rectangle m_rectangleAxisValueTextString = TV(m_strAxisValueTextString, titleFont);

                    // For turned text, width and height swap roles: the horizontal extent sums the
                    // row heights, and the vertical extent is the longest row's width.
                    m_iAxisValueTextLenghthor += m_rectangleAxisValueTextString.Height;

                    int aaa = m_rectangleAxisValueTextString.Width;
                    if (m_iAxisValueTextLenghtver < aaa) { m_iAxisValueTextLenghtver = aaa; }
                }
                // The recorded rectangle's top is moved up by the longest row width, so its bounds
                // lie above the anchor Y used for the rows.
                m_iAxisValueTextPosition_y -= m_iAxisValueTextLenghtver;
            }

            // The title bounds are stored in HIB.C for XY series, 3D series and polar point-line
            // series; any other item gets no stored bounds.
            if (seriesItem is SeriesBaseXY)
            {
                (seriesItem as SeriesBaseXY).HIB.C = new Rectangle(
                    m_iAxisValueTextPosition_x,
                    m_iAxisValueTextPosition_y,
                    m_iAxisValueTextLenghthor,
                    m_iAxisValueTextLenghtver);
            }
            else if (seriesItem is SeriesBase3D)
            {
                (seriesItem as SeriesBase3D).HIB.C = new Rectangle(
                    m_iAxisValueTextPosition_x,
                    m_iAxisValueTextPosition_y,
                    m_iAxisValueTextLenghthor,
                    m_iAxisValueTextLenghtver);
            }
            else if (seriesItem is PointLineSeriesPolar)
            {
                (seriesItem as PointLineSeriesPolar).HIB.C = new Rectangle(
                    m_iAxisValueTextPosition_x,
                    m_iAxisValueTextPosition_y,
                    m_iAxisValueTextLenghthor,
                    m_iAxisValueTextLenghtver);
            }

            #endregion

            // The bar and unit text are drawn only when a scale exists and is visible; the title
            // rows above are laid out either way.
            if (scale != null && scale.m_bVisible)
            {
                // Value labels from the bar go into the same lines and textItems lists as the
                // title rows, after them.
                DrawColorBarVertical(offsetX, offsetY, titleHeight, seriesItem, reverseDirection, contourLineWidth, fillColor, fillStyle, palette, legendBox, scalePosition, lines, textItems);

                // m_strAxisUnits 
                #region

                if (units != null && units.Length > 0)
                {
                    // Unit rows stack downward from unitsPosition.Y plus titleHeight plus half the
                    // value-text height, each advancing by the first row's height. Example: row
                    // height 14, titleHeight 16 and value-text height 12 put row 0 at
                    // unitsPosition.Y + 22 and row 1 at + 36.
                    string[] yyygg = units.Split(new char[] { '\n' });

                    Rectangle m_rectangleAxisUnit = TV(yyygg[0], m_fontUnitsTextWinforms);
                    int m_iAxisUnitsTextStringHeight = m_rectangleAxisUnit.Height;

                    int m_iAxisUnitsPositionX = unitsPosition.X;
                    int m_iAxisUnitsPositionY = unitsPosition.Y + titleHeight + m_iMYCAxisValueTextStringHeight / 2;

                    for (int i = 0; i < yyygg.Length; i++)
                    {
                        string yyy = yyygg[i];
                        lines.Add(new global::A.JH(yyy, Rectangle.Empty, false));
                        textItems.Add(new BatchTextDrawItem(scale, null, yyy, new PointFloat(offsetX + m_iAxisUnitsPositionX, offsetY + m_iAxisUnitsPositionY), m_fontUnitsTextWinforms, legendBox.m_colorUnits, Alignment.Near, Alignment.Near, 0, ref lines[lines.Count - 1].C));
                        m_iAxisUnitsPositionY += m_iAxisUnitsTextStringHeight;

                    }
                }

                #endregion
            }


            // The checkbox is added only when the legend box shows checkboxes, using checkboxY
            // after any minScaleLength shift.
            if (legendBox.m_bShowCheckboxes)
            {
                NYC(seriesItem, checkboxX, checkboxY, titleHeight, legendBox);
            }

        }

        /// <summary>
        /// Counterpart of DrawLegendEntryWithVerticalScale for a horizontal bar, with the same
        /// title handling. It differs in these ways: there is no minScaleLength shift of the
        /// checkbox, turned rows get no half-row offset, the bar is drawn by JYC, the unit rows
        /// stack upward, and no value-text height is measured.
        /// </summary>
        private void DrawLegendEntryWithHorizontalScale(int offsetX, int offsetY, int checkboxX, int checkboxY, object seriesItem, Font titleFont, bool reserved, bool visible, double contourLineWidth, Color fillColor, SurfaceFillStyle fillStyle, Arction.Wpf.SemibindableCharting.Titles.BorderedFilledTitle title, ValueRangePalette palette, string units, int titleHeight, int titleRowCount, ref PointInt titlePosition, ref PointInt scalePosition, ref PointInt unitsPosition, List<global::A.JH> lines, List<BatchTextDrawItem> textItems, Arction.Wpf.SemibindableCharting.Views.LegendBoxBase legendBox)
        {
            if (visible == false) { return; }

            Arction.Wpf.SemibindableCharting.Views.LegendBoxSurfaces scale = GetSurfaceScaleFromLegendBoxBase(legendBox);

            string hhhh = title.m_strTitleText;
            string[] MYCTITLE = hhhh.Split(new char[] { '\n' });

            Font m_fontUnitsTextWinforms = legendBox.m_fontUnitsText.m_fontWinforms;
            if (m_fontUnitsTextWinforms == null) { legendBox.m_fontUnitsText.LSE(); m_fontUnitsTextWinforms = legendBox.m_fontUnitsText.m_fontWinforms; }
            // Every title row uses the height measured for the first row in the title font.
            int m_iRadarScaleTitleTextStringHeight = TV(MYCTITLE[0], titleFont).Height;

            // Rows are bottom-aligned the same way: a title with fewer rows than titleRowCount
            // starts that many row heights lower.
            int m_iRadarScaleTitleRow = titleRowCount - MYCTITLE.Length;
            Color clrSeriesTitle = legendBox.m_bUseSeriesTitlesColors ? YYC(seriesItem, legendBox.m_colorSeriesTitle) : legendBox.m_colorSeriesTitle;
            if (seriesItem is IntensitySeriesBase)
            {
                IntensitySeriesBase series = seriesItem as IntensitySeriesBase;
                // As in the vertical method, IsHighlighted() alone is enough, while mouse-over
                // counts only with m_bHighlightSeriesWhenMouseOverTitle set.
                if (series.I == MouseItemBase.ObjectMouseState.IdleMouseOver && legendBox.m_bHighlightSeriesWhenMouseOverTitle || series.IsHighlighted())
                {
                    clrSeriesTitle = legendBox.m_colorHighlightSeriesTitle;
                }
            }
            else if (seriesItem is SurfaceSeries3DBase)
            {
                SurfaceSeries3DBase series = seriesItem as SurfaceSeries3DBase;
                if (series.I == MouseItemBase.ObjectMouseState.IdleMouseOver && legendBox.m_bHighlightSeriesWhenMouseOverTitle || series.IsHighlighted())
                {
                    clrSeriesTitle = legendBox.m_colorHighlightSeriesTitle;
                }
            }
            else if (seriesItem is PointLineSeriesPolar)
            {
                PointLineSeriesPolar series = seriesItem as PointLineSeriesPolar;
                if (series.I == MouseItemBase.ObjectMouseState.IdleMouseOver && legendBox.m_bHighlightSeriesWhenMouseOverTitle || series.IsHighlighted())
                {
                    clrSeriesTitle = legendBox.m_colorHighlightSeriesTitle;
                }
            }

            #region Calculating mycaxis values and their positions.

            int m_iAxisValueTextPosition_x = 0;
            int m_iAxisValueTextPosition_y = 0;
            int m_iAxisValueTextLenghtver = 0;
            int m_iAxisValueTextLenghthor = 0;

            // Rows stay horizontal when the scale is hidden or its title is at the top, and are
            // turned 90 degrees otherwise.
            if (scale.m_bVisible == false || scale.m_bVisible == true && scale.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
            {
                m_iAxisValueTextPosition_x = offsetX + titlePosition.X;
                m_iAxisValueTextPosition_y = offsetY + m_iRadarScaleTitleRow * m_iRadarScaleTitleTextStringHeight + titlePosition.Y;

                for (int i = 0; i < MYCTITLE.Length; i++)
                {
                    string m_strAxisValueTextString = MYCTITLE[i];

                    Rectangle m_rectangleAxisValueTextString = TV(m_strAxisValueTextString, titleFont);


                    RectangleF nnn = new RectangleF(m_iAxisValueTextPosition_x, m_iAxisValueTextPosition_y, m_rectangleAxisValueTextString.Width, m_rectangleAxisValueTextString.Height);
                    // Rows that HKD rejects are left out. Narrowed rows go through FKD before they
                    // are added.
                    if (HKD(legendBox, ref nnn, false))
                    {
                        if (nnn.Width < m_rectangleAxisValueTextString.Width)
                        {
                            FKD(ref m_strAxisValueTextString, titleFont, TV, ref nnn);
                        }

                        lines.Add(new global::A.JH(m_strAxisValueTextString, Rectangle.Empty, false));
                        textItems.Add(new BatchTextDrawItem(scale, null, m_strAxisValueTextString, new PointFloat(offsetX + titlePosition.X, offsetY + (i + m_iRadarScaleTitleRow) * m_iRadarScaleTitleTextStringHeight + titlePosition.Y), titleFont, clrSeriesTitle, Alignment.Near, Alignment.Near, 0, ref lines[lines.Count - 1].C));
                        // The block width here comes from the rectangle width after HKD, which may
                        // be narrower than the text, rather than from measuring the text again.
                        int poiu = (int)nnn.Width;
                        m_iAxisValueTextLenghtver += m_iRadarScaleTitleTextStringHeight;
                        if (m_iAxisValueTextLenghthor < poiu) { m_iAxisValueTextLenghthor = poiu; }
                    }
                }

            }
            else
            {
                // Turned rows advance along X by one row height each, with no half-row offset.
                m_iAxisValueTextPosition_x = offsetX + m_iRadarScaleTitleRow * m_iRadarScaleTitleTextStringHeight + titlePosition.X;
                m_iAxisValueTextPosition_y = offsetY + titlePosition.Y;


                for (int i = 0; i < MYCTITLE.Length; i++)
                {
                    string m_strAxisValueTextString = MYCTITLE[i];

                    lines.Add(new global::A.JH(m_strAxisValueTextString, Rectangle.Empty, false));
                    textItems.Add(new BatchTextDrawItem(scale, null, m_strAxisValueTextString, new PointFloat(offsetX + (i + m_iRadarScaleTitleRow) * m_iRadarScaleTitleTextStringHeight + titlePosition.X, offsetY + titlePosition.Y), titleFont, clrSeriesTitle, Alignment.Near, Alignment.Far, 90, ref lines[lines.Count - 1].C));
                    Rectangle m_rectangleAxisValueTextString = TV(m_strAxisValueTextString, titleFont);
                    // The horizontal extent sums the row heights and the vertical extent is the
                    // longest row width, as for turned text in the vertical method.
                    m_iAxisValueTextLenghthor += m_rectangleAxisValueTextString.Height;
                    int poiu = m_rectangleAxisValueTextString.Width;
                    if (m_iAxisValueTextLenghtver < poiu) { m_iAxisValueTextLenghtver = poiu; }
                }

                // The recorded top is moved up by the longest row width.
                m_iAxisValueTextPosition_y -= m_iAxisValueTextLenghtver;

            }

            if (seriesItem is SeriesBaseXY)
            {
                (seriesItem as SeriesBaseXY).HIB.C = new Rectangle(
                    m_iAxisValueTextPosition_x,
                    m_iAxisValueTextPosition_y,
                    m_iAxisValueTextLenghthor,
                    m_iAxisValueTextLenghtver);
            }
            else if (seriesItem is SeriesBase3D)
            {
                (seriesItem as SeriesBase3D).HIB.C = new Rectangle(
                    m_iAxisValueTextPosition_x,
                    m_iAxisValueTextPosition_y,
                    m_iAxisValueTextLenghthor,
                    m_iAxisValueTextLenghtver);
            }
            else if (seriesItem is SeriesBasePolar)
            {
                (seriesItem as SeriesBasePolar).HIB.C = new Rectangle(
                    m_iAxisValueTextPosition_x,
                    m_iAxisValueTextPosition_y,
                    m_iAxisValueTextLenghthor,
                    m_iAxisValueTextLenghtver);
            }

            #endregion

            if (scale != null && scale.m_bVisible)
            {
                // JYC gets the same arguments as the vertical bar except reverseDirection, which
                // this method does not take.
                JYC(offsetX, offsetY, titleHeight, seriesItem, contourLineWidth, fillColor, fillStyle, palette, legendBox, scalePosition, lines, textItems);

                #region

                if (units != null && units.Length > 0)
                {
                    // Unit rows are emitted from last to first, starting at unitsPosition.Y and
                    // moving up one row height each time, so the last row is lowest. Example:
                    // "kg\nm" puts "m" at unitsPosition.Y and "kg" one row height above it. Unlike
                    // the vertical method, no titleHeight or value-text offset is added.
                    string[] yyygg = units.Split(new char[] { '\n' });

                    int m_iAxisUnitsPositionX = unitsPosition.X;

                    int m_iAxisUnitsPositionY = unitsPosition.Y;

                    int m_iAxisUnitsTextStringHeight = TV(yyygg[0], m_fontUnitsTextWinforms).Height;

                    for (int i = 0; i < yyygg.Length; i++)
                    {
                        string yyy = yyygg[yyygg.Length - i - 1];

                        lines.Add(new global::A.JH(yyy, Rectangle.Empty, false));
                        textItems.Add(new BatchTextDrawItem(scale, null, yyy, new PointFloat(offsetX + m_iAxisUnitsPositionX, offsetY + m_iAxisUnitsPositionY), m_fontUnitsTextWinforms, legendBox.m_colorUnits, Alignment.Near, Alignment.Near, 0, ref lines[lines.Count - 1].C));
                        m_iAxisUnitsPositionY -= m_iAxisUnitsTextStringHeight;
                    }
                }

                #endregion
            }


            // NYC gets the checkbox position exactly as passed in.
            NYC(seriesItem, checkboxX, checkboxY, titleHeight, legendBox);
        }

        /// <summary>
        /// Draws the palette as stacked colored segments, one per palette step, with optional
        /// contour separators between them, value labels to the right and a frame around the bar.
        /// Segment heights are proportional to each step's value interval within the palette's
        /// total span. With reverseDirection false the bar is built from the bottom up; with it
        /// true, from the top down.
        /// </summary>
        private void DrawColorBarVertical(int offsetX, int offsetY, int titleHeight, object seriesItem, bool reverseDirection, double contourLineWidth, Color fillColor, SurfaceFillStyle fillStyle, ValueRangePalette palette, Arction.Wpf.SemibindableCharting.Views.LegendBoxBase legendBox, PointInt position, List<global::A.JH> lines, List<BatchTextDrawItem> textItems)
        {
            Arction.Wpf.SemibindableCharting.Views.LegendBoxSurfaces scale = GetSurfaceScaleFromLegendBoxBase(legendBox);

            Color clrSeriesValue = legendBox.m_colorSeriesValue;
            Font c = legendBox.m_fontValueText.m_fontWinforms;
            // If the value font holder has no WinForms font yet, LSE is called and the field is
            // read again.
            if (c == null) { legendBox.m_fontValueText.LSE(); c = legendBox.m_fontValueText.m_fontWinforms; }


            Size m_sizeGrid = scale.m_sizeGrid;
            float m_iVisualPartYStart = position.Y + titleHeight;
            float m_fContourLineDiff = 0;
            // The scale border width is used both as the gap between the bar and its frame and as
            // the frame's line width.
            float m_fPixelsBetweenContourLines = scale.m_iScaleBorderWidth;
            // Dim2 is the bar's thickness and Dim1 its length along the value direction.
            float m_fColorbarWidth = scale.m_iScaleSizeDim2;
            float m_fColorbarHeight = scale.m_iScaleSizeDim1;
            float m_iVisualPartXStart = position.X + m_fPixelsBetweenContourLines;
            // m_iVisualPartYStartRegion is the running Y cursor, relative to offsetY, marking
            // where the next segment or separator goes.
            float m_iVisualPartYStartRegion = m_iVisualPartYStart + m_fPixelsBetweenContourLines;

            if (seriesItem is WaterfallSeries3D)
            {
                // The separator thickness is zero when the series' contour style or type has the
                // enum value 0, and contourLineWidth otherwise; polar series never get separators.
                m_fContourLineDiff = (float)((int)(seriesItem as WaterfallSeries3D).m_contourLineStyle == 0 ? 0 : contourLineWidth);
            }
            else if (seriesItem is SurfaceGridSeries3D)
            {
                m_fContourLineDiff = (float)((int)(seriesItem as SurfaceGridSeries3D).m_contourLineType == 0 ? 0 : contourLineWidth);
            }
            else if (seriesItem is SurfaceMeshSeries3D)
            {
                m_fContourLineDiff = (float)((int)(seriesItem as SurfaceMeshSeries3D).m_contourLineType == 0 ? 0 : contourLineWidth);
            }
            else if (seriesItem is IntensitySeriesBase)
            {
                m_fContourLineDiff = (float)((int)(seriesItem as IntensitySeriesBase).m_contourLineType == 0 ? 0 : contourLineWidth);
            }
            else if (seriesItem is PointLineSeriesPolar)
            {
                m_fContourLineDiff = 0;
            }

            // Rounds the thickness to whole pixels by adding 0.5 and truncating: 1.6 becomes 2 and
            // 1.4 becomes 1.
            m_fContourLineDiff = (int)(m_fContourLineDiff + 0.5f);


            if (reverseDirection == false)
            {
                // For bottom-up drawing, the cursor starts at the bar's lower edge.
                m_iVisualPartYStartRegion += m_fColorbarHeight;
            }


            float m_fColorbarPosX = offsetX + m_iVisualPartXStart;
            // The count of m_listSteps, or zero when that list is null, is compared with KTB and
            // LTB. If either is null or has a different count, IBE is called before LTB is taken
            // as the list of steps to draw.
            int m_iSteps = palette.m_listSteps != null ? palette.m_listSteps.Count : 0;

            // Some colorbar settings are changed, must recalculate steps than...
            if (palette.KTB == null || palette.KTB.Count != m_iSteps || palette.LTB == null || palette.LTB.Count != m_iSteps)
            {
                palette.IBE();
            }

            List<PaletteStep> m_stepsToDraw = palette.LTB;

            int iStepCount = m_stepsToDraw.Count;
            // With no steps, nothing is drawn, not even the frame or labels.
            if (iStepCount < 1)
            {
                return;
            }

            // Room for the separators between steps is taken off the bar length first. Example: a
            // 200-pixel bar with 5 steps and 2-pixel separators leaves 200 - 4*2 = 192 pixels for
            // color.
            double m_iAxisLength = m_fColorbarHeight;
            if (0 < iStepCount)
            {
                m_iAxisLength -= (iStepCount - 1) * m_fContourLineDiff;
            }

            string m_strTemp = "";
            Rectangle m_rTemp = Rectangle.Empty;
            if (m_iAxisLength <= 0) { return; } // No colorbox.. no color bar.

            double m_dAxisStepLength = 0;

            double m_dMax = 1;
            double m_dValueIntervalHeightCount = 1;
            if (0 < iStepCount)
            {
                // m_dMax is the full span from the palette minimum to the last step's maximum. The
                // first segment covers the palette minimum up to the first step's maximum.
                m_dMax = m_stepsToDraw[iStepCount - 1].m_dMaxValue - palette.m_dMinValue;
                m_dValueIntervalHeightCount = Math.Abs(m_stepsToDraw[0].m_dMaxValue - palette.m_dMinValue);
            }
            m_dAxisStepLength = m_iAxisLength * m_dValueIntervalHeightCount / m_dMax;


            // The first height is truncated to whole pixels, and the dropped fraction stays in
            // m_dAxisStepLength to carry into later segments. Example: 192 * 30 / 100 = 57.6 gives
            // a 57-pixel segment and a carried 0.6.
            float m_iVisualPartHeight = (int)(m_iAxisLength * m_dValueIntervalHeightCount / m_dMax);
            m_dAxisStepLength -= m_iVisualPartHeight;

            if (reverseDirection == false)
            {
                // For bottom-up drawing, the cursor moves up so the first segment ends at the
                // bar's lower edge.
                m_iVisualPartYStartRegion -= m_iVisualPartHeight;
            }

            // m_fScaleSteppingYPositiom is the lower edge of the first segment in absolute Y, and
            // m_fScaleSteppingYPositiomSTART is the upper end of the bar area; both later place
            // labels and the frame.
            float m_fScaleSteppingYPositiom = offsetY + m_iVisualPartYStartRegion + m_iVisualPartHeight;
            float m_fScaleSteppingYPositiomSTART = offsetY + m_iVisualPartYStart;
            RectangleF m_iVisualPartRECT = new RectangleF(m_fColorbarPosX, offsetY + m_iVisualPartYStartRegion, m_fColorbarWidth, m_iVisualPartHeight);

            // m_viewXY.BDC is overwritten with each segment's integer rectangle, so after the call
            // it holds the last segment drawn.
            m_viewXY.BDC = new Rectangle((int)m_iVisualPartRECT.X, (int)m_iVisualPartRECT.Y, (int)m_iVisualPartRECT.Width, (int)m_iVisualPartRECT.Height);

            // KDD builds the fill for step 0; the loop below passes step index j instead.
            Fill oBrush = KDD(fillStyle, palette, m_stepsToDraw, fillColor, 0, false, reverseDirection);


            float m_iGridSizeWidth = m_sizeGrid.Width;
            float m_iGridSizeHeight = m_sizeGrid.Height;

            RectangleF KKK = m_iVisualPartRECT;

            // The segment is filled only when HKD accepts its rectangle. HKD may shrink KKK, which
            // then clips both the fill and MYC's drawing. The previous clip is restored right
            // after, so later drawing is not limited to this segment.
            if (HKD(legendBox, ref KKK, false))
            {
                FloodFillRect(fillStyle, m_iVisualPartRECT, oBrush, KKK);

                RectangleF sdsds = m_rd.GetClipRect();
                m_rd.SetClipRect(KKK);
                // MYC gets the segment's lower edge and a height one pixel less than the segment;
                // later steps pass the full height.
                MYC(seriesItem, m_fColorbarPosX, offsetY + m_iVisualPartYStartRegion + m_iVisualPartHeight, m_iGridSizeWidth, m_iGridSizeHeight, m_fColorbarWidth, m_iVisualPartHeight - 1, m_stepsToDraw, 0, reverseDirection);
                m_rd.SetClipRect(sdsds);
            }


            // With separators, the cursor moves to where the separator after step 0 goes: above
            // the segment bottom-up, past its lower edge top-down. Separator coordinates are
            // truncated to whole pixels.
            if (m_fContourLineDiff > 0)
            {
                if (reverseDirection == false)
                {
                    m_iVisualPartYStartRegion -= m_fContourLineDiff;
                }
                else
                {
                    m_iVisualPartYStartRegion += m_iVisualPartHeight;
                }

                m_iVisualPartRECT = new RectangleF((float)(int)m_fColorbarPosX, (float)(int)(offsetY + m_iVisualPartYStartRegion), m_fColorbarWidth, m_fContourLineDiff);

                // The same Fill object is recolored to a solid color from XYC for step 0 instead
                // of creating another one. It is disposed only when replaced in the loop or at the
                // end.
                oBrush.m_color = XYC(seriesItem, m_stepsToDraw, 0);
                oBrush.m_enumGradientFillType = GradientFill.Solid;
                oBrush.m_enumStyle = RectFillStyle.ColorOnly;
                {
                    RectangleF nnn = new RectangleF(m_iVisualPartRECT.X, m_iVisualPartRECT.Y, m_iVisualPartRECT.Width, m_iVisualPartRECT.Height);
                    if (HKD(legendBox, ref nnn, false))
                    {
                        HHD(m_iVisualPartRECT, oBrush, true, nnn);
                    }
                }

                // In top-down mode, the cursor moves past the separator so it rests at the top of
                // the next segment.
                if (reverseDirection == true)
                {
                    m_iVisualPartYStartRegion += m_fContourLineDiff;
                }

            }
            else
            {
                // Without separators, top-down mode moves the cursor past the first segment
                // instead.
                if (reverseDirection == true)
                {
                    m_iVisualPartYStartRegion += m_iVisualPartHeight;
                }
            }



            // ZB with index -1 gives the minimum label; a null or empty result means no minimum
            // label at all.
            m_strTemp = global::A.TK.ZB(seriesItem, palette, -1);
            // Value labels sit to the right of the bar, offset by titleHeight plus the border
            // width.
            float m_iValueTextPositionX = m_fColorbarPosX + m_fColorbarWidth + titleHeight + m_fPixelsBetweenContourLines;
            float m_iValueTextPositionY = 0;
            if (string.IsNullOrEmpty(m_strTemp) == false)
            {
                m_rTemp = TV(m_strTemp, c);
                // The minimum label goes one border width below the bar's lower edge for bottom-up
                // drawing, or one border width below the bar area's top for top-down.
                m_iValueTextPositionY = m_fScaleSteppingYPositiomSTART + m_fColorbarHeight + m_fPixelsBetweenContourLines;
                if (reverseDirection == true)
                {
                    m_iValueTextPositionY = m_fScaleSteppingYPositiomSTART + m_fPixelsBetweenContourLines;
                }

                // The label rectangle gets its final location, so later LYC calls over lines see
                // where this label really is.
                m_rTemp.Location = new Point((int)m_iValueTextPositionX, (int)m_iValueTextPositionY);

                if (palette.m_bShowMinValueLegendLabel == true)
                {
                    lines.Add(new global::A.JH(m_strTemp, m_rTemp, false));
                    textItems.Add(new BatchTextDrawItem(scale, null, m_strTemp, new PointFloat(m_iValueTextPositionX, m_iValueTextPositionY), c, clrSeriesValue, Alignment.Near, Alignment.Center, 0, ref lines[lines.Count - 1].C));
                }
            }




            // Steps 1 to n-1 repeat the pattern of step 0: segment, separator, then the label for
            // the boundary between step j-1 and step j.
            for (int j = 1; j < iStepCount; j++)
            {
                // Each segment's height is its value interval scaled to the axis length and
                // truncated. Fractions accumulate in m_dAxisStepLength, and once they reach a
                // whole pixel, one pixel is added to this segment. Example: a carry of 0.6 plus a
                // new 0.6 gives 1.2, so the segment gains a pixel and 0.2 carries on, keeping the
                // total close to the axis length.
                m_dValueIntervalHeightCount = m_stepsToDraw[j].m_dMaxValue - m_stepsToDraw[j - 1].m_dMaxValue;

                double m_iVisualPartHeightd = m_dValueIntervalHeightCount * m_iAxisLength / m_dMax;

                m_iVisualPartHeight = (int)m_iVisualPartHeightd;
                m_iVisualPartHeightd -= m_iVisualPartHeight;

                m_dAxisStepLength += m_iVisualPartHeightd;

                if (m_dAxisStepLength >= 1d)
                {
                    m_iVisualPartHeight += 1;
                    m_dAxisStepLength -= 1d;
                }

                if (reverseDirection == false)
                {
                    m_iVisualPartYStartRegion -= m_iVisualPartHeight;
                }
                float m_fRegionY = offsetY + m_iVisualPartYStartRegion;

                m_iVisualPartRECT = new RectangleF(m_fColorbarPosX, m_fRegionY, m_fColorbarWidth, m_iVisualPartHeight);


                // The previous step's Fill is disposed before KDD creates one for step j, so only
                // one fill is alive at a time.
                if (oBrush != null)
                {
                    oBrush.Dispose();
                }


                oBrush = KDD(fillStyle, palette, m_stepsToDraw, fillColor, j, false, reverseDirection);

                m_viewXY.BDC = new Rectangle((int)m_iVisualPartRECT.X, (int)m_iVisualPartRECT.Y, (int)m_iVisualPartRECT.Width, (int)m_iVisualPartRECT.Height);

                KKK = m_iVisualPartRECT;
                if (HKD(legendBox, ref KKK, false))
                {
                    FloodFillRect(fillStyle, m_iVisualPartRECT, oBrush, KKK);

                    RectangleF sdsds = m_rd.GetClipRect();
                    m_rd.SetClipRect(KKK);
                    // Unlike step 0, MYC gets the segment's full height here.
                    MYC(seriesItem, m_fColorbarPosX, m_fRegionY + m_iVisualPartHeight, m_iGridSizeWidth, m_iGridSizeHeight, m_fColorbarWidth, m_iVisualPartHeight, m_stepsToDraw, j, reverseDirection);
                    m_rd.SetClipRect(sdsds);
                }


                // If there is contourLines
                if (reverseDirection == false)
                {
                    m_iVisualPartYStartRegion -= m_fContourLineDiff;
                }
                else
                {
                    m_iVisualPartYStartRegion += m_iVisualPartHeight;
                }
                m_fRegionY = offsetY + m_iVisualPartYStartRegion;

                // No separator follows the last step here; the cap at the bar's far end, drawn
                // after the loop, covers that end.
                if (m_fContourLineDiff > 0 && j < iStepCount - 1)
                {
                    m_iVisualPartRECT = new RectangleF((float)(int)m_fColorbarPosX, (float)(int)m_fRegionY, m_fColorbarWidth, m_fContourLineDiff);

                    oBrush.m_color = XYC(seriesItem, m_stepsToDraw, j);
                    oBrush.m_enumStyle = RectFillStyle.ColorOnly;
                    oBrush.m_enumGradientFillType = GradientFill.Solid;

                    RectangleF nnn = new RectangleF(m_iVisualPartRECT.X, m_iVisualPartRECT.Y, m_iVisualPartRECT.Width, m_iVisualPartRECT.Height);
                    if (HKD(legendBox, ref nnn, false))
                    {
                        HHD(m_iVisualPartRECT, oBrush, true, nnn);
                    }
                }


                // Bottom-up, the label Y works out to segment j's lower edge plus half a
                // separator, which is the middle of the separator between steps j-1 and j.
                // Top-down, the Y is taken from the cursor after it has passed segment j.
                m_iValueTextPositionY = m_fRegionY;

                // The boundary label shows step j-1's value, since that boundary ends step j-1.
                m_strTemp = global::A.TK.ZB(seriesItem, palette, j - 1);
                m_rTemp = TV(m_strTemp, c);
                if (reverseDirection == false)
                {
                    m_iValueTextPositionY += m_fContourLineDiff + m_iVisualPartHeight + m_fContourLineDiff / 2f;
                }
                else
                {
                    m_iValueTextPositionY += -m_iVisualPartHeight + m_fContourLineDiff / 2f;
                }

                m_rTemp.Location = new Point((int)m_iValueTextPositionX, (int)m_iValueTextPositionY);

                // An inner boundary label is added only if LYC reports no clash with what is
                // already in lines and step j-1 has m_bShowLegendLabel set. A clashing label is
                // dropped without any other effect.
                if (j < iStepCount - 1 && LYC(lines, m_rTemp) == false)
                {
                    if (m_stepsToDraw[j - 1].m_bShowLegendLabel == true)
                    {
                        lines.Add(new global::A.JH(m_strTemp, m_rTemp, false));
                        textItems.Add(new BatchTextDrawItem(scale, null, m_strTemp, new PointFloat(m_iValueTextPositionX, m_iValueTextPositionY), c, clrSeriesValue, Alignment.Near, Alignment.Center, 0, ref lines[lines.Count - 1].C));
                    }
                }
                else if (j == iStepCount - 1)
                {
                    string m_strTemp2 = global::A.TK.ZB(seriesItem, palette, iStepCount - 1);
                    Rectangle m_rTemp3 = TV(m_strTemp2, c);
                    float m_iValueTextPositionY2 = m_fScaleSteppingYPositiomSTART + titleHeight;
                    if (reverseDirection == true)
                    {
                        m_iValueTextPositionY2 += m_rTemp3.Height / 2f;
                    }
                    else
                    {
                        m_iValueTextPositionY2 -= m_rTemp3.Height / 2f;
                    }
                    m_rTemp3.Location = new Point((int)m_iValueTextPositionX, (int)m_iValueTextPositionY2);

                    // The boundary label must also miss that maximum-label rectangle, tested
                    // through a one-entry list so LYC can compare them. If they clash, the
                    // boundary label is left out.
                    if (m_stepsToDraw[j - 1].m_bShowLegendLabel == true && LYC(lines, m_rTemp) == false)
                    {
                        List<global::A.JH> m_hs = new List<global::A.JH>();
                        m_hs.Add(new global::A.JH(m_strTemp, m_rTemp, false));
                        if (LYC(m_hs, m_rTemp3) == false)
                        {
                            lines.Add(new global::A.JH(m_strTemp, m_rTemp, false));
                            textItems.Add(new BatchTextDrawItem(scale, null, m_strTemp, new PointFloat(m_iValueTextPositionX, m_iValueTextPositionY), c, clrSeriesValue, Alignment.Near, Alignment.Center, 0, ref lines[lines.Count - 1].C));
                        }
                    }
                }

                // In top-down mode, the cursor skips the separator just handled so it rests at the
                // next segment's top.
                if (reverseDirection == true)
                {
                    m_iVisualPartYStartRegion += m_fContourLineDiff;
                }
            }





            #region 
            // The end cap uses the last step's color. It sits at the top of the bar area when
            // drawing bottom-up, and at the top plus the full bar length when drawing top-down.
            if (m_fContourLineDiff > 0 && iStepCount > 0)
            {
                if (reverseDirection == false)
                {
                    m_iVisualPartRECT = new RectangleF((float)(int)m_fColorbarPosX, m_fScaleSteppingYPositiomSTART, m_fColorbarWidth, m_fContourLineDiff);
                }
                else
                {
                    m_iVisualPartRECT = new RectangleF((float)(int)m_fColorbarPosX, m_fScaleSteppingYPositiomSTART + m_fColorbarHeight, m_fColorbarWidth, m_fContourLineDiff);
                }

                oBrush.m_color = XYC(seriesItem, m_stepsToDraw, iStepCount - 1);
                oBrush.m_enumStyle = RectFillStyle.ColorOnly;
                oBrush.m_enumGradientFillType = GradientFill.Solid;

                RectangleF nnn = new RectangleF(m_iVisualPartRECT.X, m_iVisualPartRECT.Y, m_iVisualPartRECT.Width, m_iVisualPartRECT.Height);
                if (HKD(legendBox, ref nnn, false))
                {
                    HHD(m_iVisualPartRECT, oBrush, true, nnn);
                }
            }
            #endregion


            // The last Fill is released here, and the null assignment keeps it from being used
            // after disposal.
            if (oBrush != null)
            {
                oBrush.Dispose();
                oBrush = null;
            }



            // Draw axis value's text near color box 			
            // Draw Value
            if (reverseDirection == false)
            {
                m_fScaleSteppingYPositiomSTART = m_iVisualPartRECT.Y;
                m_iValueTextPositionY = m_fScaleSteppingYPositiomSTART;
            }
            else
            {
                // Top-down, the frame's start moves down by one border width.
                m_fScaleSteppingYPositiomSTART += m_fPixelsBetweenContourLines;
                m_fScaleSteppingYPositiom = m_iVisualPartRECT.Y + m_iVisualPartRECT.Height;
                m_iValueTextPositionY = m_fScaleSteppingYPositiom;
            }

            // This label is recorded with an empty rectangle, so it carries no location for later
            // LYC checks.
            if (m_stepsToDraw[iStepCount - 1].m_bShowLegendLabel == true)
            {
                m_strTemp = global::A.TK.ZB(seriesItem, palette, iStepCount - 1);
                m_rTemp = TV(m_strTemp, c);
                lines.Add(new global::A.JH(m_strTemp, Rectangle.Empty, false));
                textItems.Add(new BatchTextDrawItem(scale, null, m_strTemp, new PointFloat(m_iValueTextPositionX, m_iValueTextPositionY), c, clrSeriesValue, Alignment.Near, Alignment.Center, 0, ref lines[lines.Count - 1].C));
            }


            {
                // The frame lies half a border width outside the colored area on each side,
                // running from m_fScaleSteppingYPositiomSTART to m_fScaleSteppingYPositiom; one
                // pixel is added to its width and height.
                float hg = m_fScaleSteppingYPositiomSTART - m_fPixelsBetweenContourLines / 2;

                float hsf = m_fColorbarPosX - m_fPixelsBetweenContourLines / 2;

                float h7 = m_fColorbarPosX + m_fColorbarWidth + m_fPixelsBetweenContourLines / 2;
                float haaaf = m_fScaleSteppingYPositiom + m_fPixelsBetweenContourLines / 2;


                KKK = new RectangleF(hsf, hg, h7 - hsf + 1, haaaf - hg + 1);
                // The frame is drawn only if HKD accepts its rectangle, and is clipped to the
                // rectangle HKD may have shrunk.
                if (HKD(legendBox, ref KKK, false))
                {
                    RectangleF sdsds = m_rd.GetClipRect();
                    m_rd.SetClipRect(KKK);


                    float x1 = hsf - m_fPixelsBetweenContourLines / 2;
                    float x2 = h7 + m_fPixelsBetweenContourLines / 2;


                    // The eight points pair up as the top, right, bottom and left edges. The top
                    // and bottom pairs reach half a border width past each side edge, so the
                    // corners are covered at the full line width.
                    PointFloat[] borderPoints = new PointFloat[]
                    {
                        new PointFloat(x1, hg), new PointFloat(x2, hg),
                        new PointFloat(h7, hg), new PointFloat(h7, haaaf),
                        new PointFloat(x1, haaaf), new PointFloat(x2, haaaf),
                        new PointFloat(hsf, haaaf), new PointFloat(hsf, hg),
                    };
                    // The frame line is as wide as the border and uses the scale's border color.
                    // Its draw data is disposed right after drawing, and then the clip is
                    // restored.
                    object drawData = m_rd.MakeLineDrawData(borderPoints, true, m_fPixelsBetweenContourLines, Arction.RenderingDefinitions.LinePattern.Plain, 1, Arction.RenderingDefinitions.LineAntialias.Regular, scale.m_scaleBorderColor.ToArgb(), Arction.RenderingDefinitions.LineJointMitering.Round, true, false);
                    m_rd.DrawWithDrawData(drawData);
                    Arction.RenderingEngine.DrawData.Dispose(drawData);
                    m_rd.SetClipRect(sdsds);
                }
            }
        }

        /// <summary>
        /// Returns the surface scale the legend box holds for its view type, or null when the
        /// legend box is none of the three handled types.
        /// </summary>
        private Arction.Wpf.SemibindableCharting.Views.LegendBoxSurfaces GetSurfaceScaleFromLegendBoxBase(Arction.Wpf.SemibindableCharting.Views.LegendBoxBase legendBox)
        {
            Arction.Wpf.SemibindableCharting.Views.LegendBoxSurfaces surface = null;
            if (legendBox is LegendBox3D)
            {
                surface = (legendBox as LegendBox3D).m_legendBoxSurfaceScale;
            }
            else if (legendBox is LegendBoxXY)
            {
                surface = (legendBox as LegendBoxXY).m_legendBoxIntensityScale;
            }
            else if (legendBox is LegendBoxPolar)
            {
                surface = (legendBox as LegendBoxPolar).m_scale;
            }
            return surface;
        }

        /// <summary>
        /// Fills a rectangle either with one fill or, for FromSurfacePoints, as equal-width
        /// columns, one per pair of neighboring LR colors, each a gradient from LR[i] to LR[i+1].
        /// The passed Fill's colors are overwritten in the process. Example: five LR colors and a
        /// 40-pixel rectangle give four 10-pixel columns. Each part goes to HHD with the same clip
        /// rectangle.
        /// </summary>
        private void FloodFillRect(SurfaceFillStyle fillStyle, RectangleF rect, Fill fill, RectangleF clipRect)
        {
            if (fillStyle == SurfaceFillStyle.FromSurfacePoints)
            {
                float m_fRectXBy = rect.Width / (LR.Length - 1);
                float m_fRectXOffset = rect.X;

                for (int i = 0; i < LR.Length - 1; i++)
                {
                    RectangleF part = new RectangleF(m_fRectXOffset, rect.Y, m_fRectXBy, rect.Height);
                    fill.m_color = LR[i];
                    fill.m_colorGradient = LR[i + 1];

                    HHD(part, fill, true, clipRect);
                    m_fRectXOffset += m_fRectXBy;
                }
            }
            else
            {
                HHD(rect, fill, true, clipRect);
            }
        }

        /// <summary>
        /// Like FloodFillRect, but splits the rectangle into equal-height rows, and each row's
        /// gradient runs from LR[i+1] to LR[i], the reverse of the column version's color order.
        /// </summary>
        private void FloodFillRectVertical(SurfaceFillStyle fillStyle, RectangleF rect, Fill fill, RectangleF clipRect)
        {
            if (fillStyle == SurfaceFillStyle.FromSurfacePoints)
            {
                float m_fRectYBy = rect.Height / (LR.Length - 1);
                float m_fRectYOffset = rect.Y;

                for (int i = 0; i < LR.Length - 1; i++)
                {
                    RectangleF part = new RectangleF(rect.X, m_fRectYOffset, rect.Width, m_fRectYBy);
                    fill.m_color = LR[i + 1];
                    fill.m_colorGradient = LR[i];

                    HHD(part, fill, true, clipRect);
                    m_fRectYOffset += m_fRectYBy;
                }
            }
            else
            {
                HHD(rect, fill, true, clipRect);
            }
        }

        #endregion
        #endregion

    }// public sealed partial class LightningChartUltimate
}// namespace Arction.Wpf.SemibindableCharting
