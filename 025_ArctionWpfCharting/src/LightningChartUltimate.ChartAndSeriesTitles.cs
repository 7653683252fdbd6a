/*
 * Draws the chart's main title and the titles of the XY view's series as batched text. GJD draws
 * the main title once. It temporarily replaces PT and the title's XDB rectangle, then puts both
 * back after drawing. HJD walks every Y axis and its series, picks an EC placement value for each
 * visible title, computes a location when that value is EC.F, draws fill, border, shadow and text,
 * and reports the title to m_viewXY.m_autoLabelLocator. Text items are gathered in three lists and
 * drawn at the end: unrestricted items first, then items limited to their stack segment, then
 * items limited inside the graph margins.
 */
using TextMouseHighlight = Arction.Wpf.Charting.MouseOverHighlight;
namespace Arction.Wpf.Charting
{
    using ViewBase = Arction.Wpf.Charting.Views.ViewBase;
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.ComponentModel.Composition;
    using Arction.Wpf.Charting.Axes;
    using Arction.Wpf.Charting.Views;
    using Arction.Wpf.Charting.Views.ViewXY;
    using Arction.Wpf.Charting.Titles;
    using Arction.RenderingDefinitions;
    using Arction.Wpf.Charting.SeriesXY;
    using A;

    public sealed partial class LightningChart : ContentControl, IWeakEventListener, IChartNode, IDisposable
    {
        /// <summary>
        /// Draws m_title when it exists and is visible. If PT is null it is first filled by
        /// YLD(view). Its F, C and A values are copied into savedPosition and PT is set to that
        /// copy at the end. The title's XDB rectangle is likewise saved and written back. So the
        /// measurement made here with the smaller font does not outlive the call. SKD is called
        /// before the shadow and text items reach QAB.WB.
        /// </summary>
        private void GJD(ViewBase view)
        {
            if (m_title != null && m_title.m_bVisible)
            {
                GH savedPosition = new GH();
                if (PT == null)
                {
                    PT = YLD(view);
                }
                // A new PointFloat is built from PT.F's coordinates, so savedPosition keeps the
                // values PT has before drawing.
                savedPosition.F = new Arction.RenderingDefinitions.PointFloat(PT.F.X, PT.F.Y);
                savedPosition.C = PT.C;
                savedPosition.A = PT.A;
                List<BatchTextDrawItem> list = new List<BatchTextDrawItem>();
                System.Drawing.Font titleFont = m_title.m_font.m_fontWinforms;
                // The drawing font keeps the title font's family and style at 0.9 times its size;
                // a 10 pt title font gives 9 pt.
                System.Drawing.Font font = new System.Drawing.Font(titleFont.FontFamily, titleFont.Size * 0.9f, titleFont.Style);
                System.Drawing.RectangleF savedRect = m_title.XDB;
                // XDB is replaced by the size TV measures for the smaller font and is passed by
                // ref into the text item; savedRect holds the earlier value for the restore below.
                m_title.XDB = (System.Drawing.RectangleF)TV.Invoke(m_title.m_strTitleText, font);
                var textItem = new BatchTextDrawItem(m_title, m_title, m_title.m_strTitleText, PT.F, font, m_title.m_color, PT.C, PT.A, m_title.m_dAngle, ref m_title.XDB);
                textItem.m_rectFTextMeasured = (System.Drawing.RectangleF)TV.Invoke(m_title.m_strTitleText, font);
                // JZC yields a centre point for the item, and the background rectangle is XDB's
                // size centred on it. A centre of (200, 20) with a 100 x 16 size gives a rectangle
                // whose top left is (150, 12).
                PointFloat center = JZC(textItem, TV);
                System.Drawing.RectangleF rect = new System.Drawing.RectangleF(center.X - m_title.XDB.Width / 2f, center.Y - m_title.XDB.Height / 2f, m_title.XDB.Width, m_title.XDB.Height);
                // The main title passes false and an empty rectangle where HJD passes
                // limitInsideMargins and m_viewXY.XCC.
                SKD(rect, new PointFloat(0.5f, 0.5f), m_title.m_fill, false, System.Drawing.RectangleF.Empty, m_title.m_dAngle, m_title.m_border.m_style, m_title.m_border.m_fWidth, m_title.m_border.m_color1, m_title.m_border.m_color2);
                // Shadow items from FXD come before the text item in the list handed to QAB.WB.
                list.AddRange(m_title.m_shadow.FXD(textItem));
                list.Add(textItem);
                QAB.WB(list);
                m_title.XDB = savedRect;
                PT = savedPosition;
            }
        }

        /// <summary>
        /// Lays out and draws the titles of every series in m_viewXY, axis by axis. Hidden series
        /// and hidden titles are only reported to the auto label locator. Visible titles get a
        /// placement, a drawing rectangle stored in m_rectDraw and, unless drawing is skipped,
        /// background and text items. Nothing is drawn as text until all series are processed, so
        /// an exception from the axis checks leaves the collected text items undrawn.
        /// </summary>
        private void HJD()
        {
            float textX, textY;
            // Both alignments and location are declared once for the whole pass. A series whose
            // branch does not assign them keeps the values left by the previous series.
            Alignment alignVertical = Alignment.Center;
            Alignment alignHorizontal = Alignment.Center;
            Arction.RenderingDefinitions.PointFloat location = new Arction.RenderingDefinitions.PointFloat(0f, 0f);
            // Each drawn title goes into the list targetItems points at. Polygon and band branches
            // do not reassign it but never add to it, because they set skipDrawing.
            List<BatchTextDrawItem> textItems = new List<BatchTextDrawItem>();
            List<BatchTextDrawItem> clippedTextItems = new List<BatchTextDrawItem>();
            List<BatchTextDrawItem> segmentTextItems = new List<BatchTextDrawItem>();
            List<BatchTextDrawItem> targetItems = textItems;
            // A null axis list is replaced by VB<AxisY>.A instead of being enumerated.
            foreach (AxisY axis in m_viewXY.m_listYAxes ?? VB<AxisY>.A)
            {
                IList<SeriesBaseXY> seriesOfAxisY = m_viewXY.GetSeriesOfAxisY(axis);
                // The segment top and height are read once per axis and shared by every series on
                // it, both for alignment and for clipping.
                axis.GetGraphSegmentTopAndHeight(out var segmentTop, out var segmentHeight);
                foreach (SeriesBaseXY series in seriesOfAxisY)
                {
                    BorderedFilledTitle title = null;
                    // Reset for each series. It stays true unless the first branch's EC.F path or
                    // the ConstantLine branch copies the title's m_bLimitInsideGraphMargins.
                    bool limitInsideMargins = true;
                    // An invisible series is always skipped. Its title, looked up by concrete
                    // type, is first handed to YJE when the type is one of those listed.
                    if (!series.m_bVisible)
                    {
                        BorderedFilledTitle hiddenTitle = null;
                        if (series is PointLineSeriesBase)
                            hiddenTitle = ((PointLineSeriesBase)(object)series).m_title;
                        else if (series is BarSeries)
                            hiddenTitle = ((BarSeries)(object)series).m_title;
                        else if (series is StockSeries)
                            hiddenTitle = ((StockSeries)(object)series).m_title;
                        else if (series is IntensitySeriesBase)
                            hiddenTitle = ((IntensitySeriesBase)(object)series).m_title;
                        else if (series is ConstantLine)
                            hiddenTitle = (series as ConstantLine).m_title;
                        else if (series is Band)
                            hiddenTitle = (series as Band).m_title;
                        else if (series is PolygonSeries)
                            hiddenTitle = (series as PolygonSeries).m_title;
                        else if (series is LineCollection)
                            hiddenTitle = (series as LineCollection).m_title;
                        if (hiddenTitle != null)
                        {
                            m_viewXY.m_autoLabelLocator.YJE(hiddenTitle);
                        }
                        continue;
                    }
                    // GTD is checked before the axis tests; when it is false TDC is run on the
                    // view first.
                    if (!series.GTD(m_viewXY))
                        series.TDC(m_viewXY);
                    // DNE and ENE must both hold. Either failure throws ChartException with
                    // InvalidAxisIndexForSeries, ending the whole pass.
                    if (!m_viewXY.DNE(series))
                        throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, DM.C(28753), false);
                    if (!m_viewXY.ENE(series))
                        throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, DM.C(28878), false);
                    bool skipDrawing = false;
                    // Placement stays EC.A only for series types no branch below matches. In that
                    // case title stays null and the series adds nothing.
                    EC placement = EC.A;
                    // These five types share one path: their title is a SeriesTitle read from
                    // m_title, and a location is computed here for EC.F.
                    if (series is PointLineSeriesBase || series is BarSeries || series is StockSeries || series is IntensitySeriesBase || series is LineCollection)
                    {
                        SeriesTitle seriesTitle = null;
                        if (series is PointLineSeriesBase)
                            seriesTitle = ((PointLineSeriesBase)(object)series).m_title;
                        else if (series is BarSeries)
                            seriesTitle = ((BarSeries)(object)series).m_title;
                        else if (series is StockSeries)
                            seriesTitle = ((StockSeries)(object)series).m_title;
                        else if (series is IntensitySeriesBase)
                            seriesTitle = ((IntensitySeriesBase)(object)series).m_title;
                        else if (series is LineCollection)
                            seriesTitle = ((LineCollection)(object)series).m_title;
                        // m_bLimitYToStackSegment takes precedence over the title's margin flag
                        // when choosing the list; with neither set the unrestricted list is used.
                        if (series.m_bLimitYToStackSegment)
                            targetItems = segmentTextItems;
                        else if (seriesTitle.m_bLimitInsideGraphMargins)
                            targetItems = clippedTextItems;
                        else
                            targetItems = textItems;
                        // A hidden title on a visible series passes the series to VIE, when auto
                        // placement is on, before the series is skipped.
                        if (!seriesTitle.m_bVisible)
                        {
                            // With auto placement disabled, a hidden title is skipped without any
                            // locator call.
                            if (!m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
                                continue;
                            if (series is PointLineSeriesBase)
                                m_viewXY.m_autoLabelLocator.VIE(series as PointLineSeriesBase);
                            else if (series is LineCollection)
                                m_viewXY.m_autoLabelLocator.VIE(series as LineCollection);
                            continue;
                        }
                        title = seriesTitle;
                        // The same ladder is used in every branch. LB gives EC.C regardless of the
                        // auto placement switch. With the switch on and the title's
                        // m_bAutoPlacement set, a locked title gives EC.H and an unlocked one
                        // EC.I. Every other case gives EC.F.
                        if (seriesTitle.LB)
                            placement = EC.C;
                        else if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
                        {
                            if (seriesTitle.m_bAutoPlacement)
                            {
                                if (seriesTitle.m_bLockAutoPosition)
                                    placement = EC.H;
                                else
                                    placement = EC.I;
                            }
                            else
                                placement = EC.F;
                        }
                        else
                            placement = EC.F;
                        // Only EC.F computes a location here. EC.C and EC.H set it further down,
                        // and EC.I keeps whatever location holds.
                        if (placement == EC.F)
                        {
                            // With an outer border, the border width moves the anchor inward from
                            // whichever edge it is aligned to.
                            bool outerBorder = seriesTitle.m_border.m_style == BorderType.Outer;
                            float borderWidth = seriesTitle.m_border.m_fWidth;
                            limitInsideMargins = seriesTitle.m_bLimitInsideGraphMargins;
                            textX = 0f;
                            textY = 0f;
                            // Left alignment anchors one pixel inside the left margin. A margin of
                            // 40 gives 41, or 43 with a 2 pixel outer border, with the text
                            // extending Far from the anchor.
                            if (seriesTitle.m_enumHorizAlign == AlignmentHorizontal.Left)
                            {
                                textX = m_viewXY.m_iMarginLeft + 1;
                                if (outerBorder)
                                {
                                    textX += borderWidth;
                                }
                                alignHorizontal = Alignment.Far;
                            }
                            else if (seriesTitle.m_enumHorizAlign == AlignmentHorizontal.Center)
                            {
                                // Centre is halfway between the margins: left margin 40, KS 800,
                                // right margin 20 gives (40 + 800 - 20) / 2 = 410.
                                textX = (m_viewXY.m_iMarginLeft + KS - m_viewXY.m_iMarginRight) / 2;
                                alignHorizontal = Alignment.Center;
                            }
                            else
                            {
                                // Right alignment anchors one pixel inside the right margin: 800 -
                                // 20 - 1 = 779, or 777 with a 2 pixel outer border.
                                textX = KS - m_viewXY.m_iMarginRight - 1;
                                if (outerBorder)
                                {
                                    textX -= borderWidth;
                                }
                                alignHorizontal = Alignment.Near;
                            }
                            // Vertical placement uses the axis segment, not the whole graph, so
                            // stacked axes each get their own title area.
                            if (seriesTitle.m_enumVertAlign == AlignmentVertical.Top)
                            {
                                textY = segmentTop;
                                if (outerBorder)
                                {
                                    textY += borderWidth;
                                }
                                alignVertical = Alignment.Far;
                            }
                            else if (seriesTitle.m_enumVertAlign == AlignmentVertical.Center)
                            {
                                if (!(series is PolygonSeries) || seriesTitle.m_enumHorizAlign != AlignmentHorizontal.Center)
                                {
                                    // Midpoint of the segment: top 30 and height 200 give (30 + 30
                                    // + 200) / 2 = 130.
                                    textY = (segmentTop + segmentTop + segmentHeight) / 2f;
                                }
                                alignVertical = Alignment.Center;
                            }
                            else
                            {
                                // Bottom alignment anchors at the segment's lower edge, less the
                                // outer border width, with the text extending Near.
                                textY = segmentTop + segmentHeight;
                                if (outerBorder)
                                {
                                    textY -= borderWidth;
                                }
                                alignVertical = Alignment.Near;
                            }
                            // The title's offset is added after alignment and border adjustment,
                            // so it shifts the final anchor.
                            textX += seriesTitle.m_offset.m_iX;
                            textY += seriesTitle.m_offset.m_iY;
                            location = new Arction.RenderingDefinitions.PointFloat(textX, textY);
                        }
                    }
                    else if (series is PolygonSeries)
                    {
                        // Polygon titles are never drawn in this method. For EC.C the title still
                        // reaches YJE and PKD below, and m_rectDraw is still computed.
                        skipDrawing = true;
                        placement = EC.A;
                        PolygonSeries polygonSeries = series as PolygonSeries;
                        PolygonSeriesTitle polygonTitle = polygonSeries.m_title;
                        if (!polygonTitle.m_bVisible)
                            continue;
                        title = polygonTitle;
                        if (polygonTitle.LB)
                            placement = EC.C;
                        else if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
                        {
                            if (polygonTitle.m_bAutoPlacement)
                            {
                                if (polygonTitle.m_bLockAutoPosition)
                                    placement = EC.H;
                                else
                                    placement = EC.I;
                            }
                            else
                                placement = EC.F;
                        }
                        else
                            placement = EC.F;
                    }
                    else if (series is ConstantLine)
                    {
                        ConstantLine constantLine = series as ConstantLine;
                        SeriesTitle lineTitle = constantLine.m_title;
                        if (!lineTitle.m_bVisible)
                            continue;
                        // List choice follows the same precedence as the first branch.
                        if (series.m_bLimitYToStackSegment)
                            targetItems = segmentTextItems;
                        else if (lineTitle.m_bLimitInsideGraphMargins)
                            targetItems = clippedTextItems;
                        else
                            targetItems = textItems;
                        title = lineTitle;
                        // Unlike the first branch, the margin flag is copied here for every
                        // placement, not only for EC.F.
                        limitInsideMargins = lineTitle.m_bLimitInsideGraphMargins;
                        if (lineTitle.LB)
                            placement = EC.C;
                        else if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
                        {
                            if (lineTitle.m_bAutoPlacement)
                            {
                                if (lineTitle.m_bLockAutoPosition)
                                    placement = EC.H;
                                else
                                    placement = EC.I;
                            }
                            else
                                placement = EC.F;
                        }
                        else
                            placement = EC.F;
                        if (placement == EC.F)
                        {
                            if (lineTitle.m_enumHorizAlign == AlignmentHorizontal.Left)
                            {
                                textX = m_viewXY.m_iMarginLeft + 1;
                                if (lineTitle.m_border.m_style == BorderType.Outer)
                                {
                                    textX += lineTitle.m_border.m_fWidth;
                                }
                                alignHorizontal = Alignment.Far;
                            }
                            else if (lineTitle.m_enumHorizAlign == AlignmentHorizontal.Center)
                            {
                                textX = (m_viewXY.m_iMarginLeft + KS - m_viewXY.m_iMarginRight) / 2;
                                alignHorizontal = Alignment.Center;
                            }
                            else
                            {
                                textX = KS - m_viewXY.m_iMarginRight - 1;
                                if (lineTitle.m_border.m_style == BorderType.Outer)
                                {
                                    textX -= lineTitle.m_border.m_fWidth;
                                }
                                alignHorizontal = Alignment.Near;
                            }
                            // The vertical anchor starts at the line's value converted by NB.MNC
                            // within this axis segment, rounded to a whole pixel.
                            textY = MathRoutines.RoundToInt(constantLine.NB.MNC(constantLine.m_dValue, segmentTop, segmentHeight));
                            // Here Top maps to Alignment.Near and Bottom to Alignment.Far. The
                            // outer border width is added for Top and subtracted for Bottom.
                            if (lineTitle.m_enumVertAlign == AlignmentVertical.Top)
                            {
                                alignVertical = Alignment.Near;
                                if (lineTitle.m_border.m_style == BorderType.Outer)
                                {
                                    textY += lineTitle.m_border.m_fWidth;
                                }
                            }
                            else if (lineTitle.m_enumVertAlign == AlignmentVertical.Center)
                            {
                                alignVertical = Alignment.Center;
                            }
                            else
                            {
                                alignVertical = Alignment.Far;
                                if (lineTitle.m_border.m_style == BorderType.Outer)
                                {
                                    textY -= lineTitle.m_border.m_fWidth;
                                }
                            }
                            // A title limited to its stack segment is dropped when the line lies
                            // more than half the title's height outside the segment. With top 30,
                            // height 200 and half height 8, a textY of 250 exceeds 238 and the
                            // series is skipped.
                            if (constantLine.m_bLimitYToStackSegment)
                            {
                                // PNE is run only when the font's m_fontWinforms is null, and XDB
                                // is measured only while it is still empty, so the half height is
                                // known before the test.
                                if (title.m_font.m_fontWinforms == null)
                                {
                                    title.m_font.PNE();
                                }
                                System.Drawing.Font fontWinforms = title.m_font.m_fontWinforms;
                                if (title.XDB == System.Drawing.Rectangle.Empty)
                                {
                                    title.XDB = (System.Drawing.RectangleF)TV.Invoke(title.m_strTitleText, fontWinforms);
                                }
                                float halfHeight = title.XDB.Height / 2f;
                                if (textY < segmentTop - halfHeight || segmentTop + segmentHeight + halfHeight < textY)
                                {
                                    continue;
                                }
                            }
                            // The offset is added after the culling test, so it does not decide
                            // whether the title is dropped.
                            textX += lineTitle.m_offset.m_iX;
                            textY += lineTitle.m_offset.m_iY;
                            location = new Arction.RenderingDefinitions.PointFloat(textX, textY);
                        }
                    }
                    else if (series is Band)
                    {
                        // Band titles, like polygon titles, get a placement and m_rectDraw but no
                        // background or text item here.
                        skipDrawing = true;
                        Band band = series as Band;
                        SeriesTitle bandTitle = band.m_title;
                        if (!bandTitle.m_bVisible)
                            continue;
                        title = bandTitle;
                        if (bandTitle.LB)
                            placement = EC.C;
                        else if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
                        {
                            if (bandTitle.m_bAutoPlacement)
                            {
                                if (bandTitle.m_bLockAutoPosition)
                                    placement = EC.H;
                                else
                                    placement = EC.I;
                            }
                            else
                                placement = EC.F;
                        }
                        else
                            placement = EC.F;
                    }

                    // Title is null for series types no branch matched, so they skip drawing and
                    // all locator calls.
                    if (title != null)
                    {
                        // For EC.C with auto placement on, the title goes to YJE, and point line
                        // series and line collections also go to VIE.
                        if (placement == EC.C && m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
                        {
                            m_viewXY.m_autoLabelLocator.YJE(title);
                            if (series is PointLineSeriesBase)
                                m_viewXY.m_autoLabelLocator.VIE(series as PointLineSeriesBase);
                            else if (series is LineCollection)
                                m_viewXY.m_autoLabelLocator.VIE(series as LineCollection);
                        }
                        System.Drawing.Font font = new System.Drawing.Font(title.m_font.m_fontWinforms.FontFamily, title.m_font.m_fontWinforms.Size * 0.9f, title.m_font.m_fontWinforms.Style);
                        System.Drawing.RectangleF savedRect = title.XDB;
                        // As in GJD, XDB holds the smaller font's measurement only until the
                        // restore below, after m_rectDraw has been taken from it.
                        title.XDB = (System.Drawing.RectangleF)TV.Invoke(title.m_strTitleText, font);
                        if (placement == EC.C)
                        {
                            // PKD returns the location and may change both alignments through ref.
                            location = PKD(title, ref alignVertical, ref alignHorizontal);
                        }
                        else if (placement == EC.H)
                        {
                            // EC.H converts the title's stored WSB.A and WSB.C through the series'
                            // MB.IPC and NB.MNC into pixels, truncated to whole numbers, and
                            // centres the text on that point.
                            location.X = (int)series.MB.IPC(title.WSB.A, false);
                            location.Y = (int)series.NB.MNC(title.WSB.C, segmentTop, segmentHeight);
                            alignHorizontal = Alignment.Center;
                            alignVertical = Alignment.Center;
                        }
                        var batchTextDrawItem = new BatchTextDrawItem(series, title, title.m_strTitleText, location, font, title.m_color, alignHorizontal, alignVertical, title.m_dAngle, ref title.XDB);
                        batchTextDrawItem.m_rectFTextMeasured = (System.Drawing.RectangleF)TV.Invoke(title.m_strTitleText, font);
                        PointFloat center = JZC(batchTextDrawItem, TV);
                        System.Drawing.RectangleF rect = new System.Drawing.RectangleF(center.X - title.XDB.Width / 2f, center.Y - title.XDB.Height / 2f, title.XDB.Width, title.XDB.Height);
                        // m_rectDraw truncates each value to int: a rectangle of (150.7, 12.4,
                        // 100.5, 16.9) is stored as (150, 12, 100, 16).
                        title.m_rectDraw = new System.Drawing.Rectangle((int)rect.Left, (int)rect.Top, (int)rect.Width, (int)rect.Height);
                        // Background and text items are made only when the branch did not set
                        // skipDrawing and the placement is not EC.I. EC.I titles are handed to TIE
                        // instead.
                        if (!skipDrawing && placement != EC.I)
                        {
                            // For a segment-limited series, the rectangle from QAB.XB is swapped
                            // for one spanning only this segment while SKD runs. It is put back
                            // before the text is queued, because the text is limited again per
                            // item at the end.
                            System.Drawing.RectangleF clipRect = QAB.XB();
                            if (series.m_bLimitYToStackSegment)
                            {
                                QAB.YB(new System.Drawing.RectangleF(clipRect.X, segmentTop, clipRect.Width, segmentHeight));
                            }
                            SKD(rect, new PointFloat(0.5f, 0.5f), title.m_fill, limitInsideMargins, m_viewXY.XCC, title.m_dAngle, title.m_border.m_style, title.m_border.m_fWidth, title.m_border.m_color1, title.m_border.m_color2);
                            // The title equal to m_viewXY.RUB.Item gets its text colour from FFD,
                            // unless its m_mouseHighlight is None.
                            if (title == m_viewXY.RUB.Item && title.m_mouseHighlight != TextMouseHighlight.None)
                            {
                                batchTextDrawItem.m_color = FFD(title);
                            }
                            if (series.m_bLimitYToStackSegment)
                            {
                                QAB.YB(clipRect);
                            }
                            // Shadow items are queued before the text item in the chosen list.
                            targetItems.AddRange(title.m_shadow.FXD(batchTextDrawItem));
                            targetItems.Add(batchTextDrawItem);
                        }
                        else
                        {
                            // Clearing the item keeps UIE from being called for titles that were
                            // not drawn.
                            batchTextDrawItem = null;
                        }
                        title.XDB = savedRect;

                        TitleToIntervalUnion labelPositionData = null;
                        // drawRect copies m_rectDraw so it can be passed by ref to a new
                        // BatchTextDrawItem without touching the title's own rectangle.
                        System.Drawing.RectangleF drawRect = new System.Drawing.RectangleF(title.m_rectDraw.Location, title.m_rectDraw.Size);
                        if (series is PointLineSeriesBase || series is BarSeries || series is StockSeries || series is IntensitySeriesBase || series is LineCollection)
                        {
                            SeriesTitle labelTitle = null;
                            if (series is PointLineSeriesBase)
                                labelTitle = ((PointLineSeriesBase)(object)series).m_title;
                            else if (series is BarSeries)
                                labelTitle = ((BarSeries)(object)series).m_title;
                            else if (series is StockSeries)
                                labelTitle = ((StockSeries)(object)series).m_title;
                            else if (series is IntensitySeriesBase)
                                labelTitle = ((IntensitySeriesBase)(object)series).m_title;
                            else if (series is LineCollection)
                                labelTitle = ((LineCollection)(object)series).m_title;
                            // BTB is kept only for EC.I and EC.H. It is created once and
                            // afterwards refreshed from the title's current colour, angle, font,
                            // series and text.
                            if (placement == EC.I || placement == EC.H)
                            {
                                if (labelTitle.BTB == null)
                                    labelTitle.BTB = new TitleToIntervalUnion(new BatchTextDrawItem(series, labelTitle, labelTitle.m_strTitleText, default(Arction.RenderingDefinitions.PointFloat), font, labelTitle.m_color, Alignment.Center, Alignment.Center, labelTitle.m_dAngle, ref drawRect));
                                else
                                {
                                    labelTitle.BTB.A.m_color = labelTitle.m_color;
                                    labelTitle.BTB.A.m_dAngle = labelTitle.m_dAngle;
                                    labelTitle.BTB.A.m_font = font;
                                    labelTitle.BTB.A.m_objectRelated = series;
                                    labelTitle.BTB.A.m_strText = labelTitle.m_strTitleText;
                                    labelTitle.BTB.A.m_titleRelated = labelTitle;
                                    // Unless the position is locked, H is reset to NaN and J to
                                    // null, so a locked title keeps its previous H and J.
                                    if (!labelTitle.m_bLockAutoPosition)
                                    {
                                        labelTitle.BTB.H = new PointDouble2D(double.NaN, double.NaN);
                                        labelTitle.BTB.J = null;
                                    }
                                }
                                labelPositionData = labelTitle.BTB;
                            }
                        }
                        else if (!(series is PolygonSeries))
                        {
                            // ConstantLine titles keep their BTB data the same way. Polygon and
                            // band titles get none, so labelPositionData stays null for them.
                            if (series is ConstantLine)
                            {
                                SeriesTitle lineLabelTitle = (series as ConstantLine).m_title;
                                if (placement == EC.I || placement == EC.H)
                                {
                                    if (lineLabelTitle.BTB == null)
                                        lineLabelTitle.BTB = new TitleToIntervalUnion(new BatchTextDrawItem(series, lineLabelTitle, lineLabelTitle.m_strTitleText, default(Arction.RenderingDefinitions.PointFloat), font, lineLabelTitle.m_color, Alignment.Center, Alignment.Center, lineLabelTitle.m_dAngle, ref drawRect));
                                    else
                                    {
                                        lineLabelTitle.BTB.A.m_color = lineLabelTitle.m_color;
                                        lineLabelTitle.BTB.A.m_dAngle = lineLabelTitle.m_dAngle;
                                        lineLabelTitle.BTB.A.m_font = font;
                                        lineLabelTitle.BTB.A.m_objectRelated = series;
                                        lineLabelTitle.BTB.A.m_strText = lineLabelTitle.m_strTitleText;
                                        lineLabelTitle.BTB.A.m_titleRelated = lineLabelTitle;
                                        if (!lineLabelTitle.m_bLockAutoPosition)
                                        {
                                            lineLabelTitle.BTB.H = new PointDouble2D(double.NaN, double.NaN);
                                            lineLabelTitle.BTB.J = null;
                                        }
                                    }
                                    labelPositionData = lineLabelTitle.BTB;
                                }
                            }
                        }
                        // EC.I titles go to TIE with their BTB data, and are dropped when there is
                        // none. Every other placement that produced a drawn item goes to UIE.
                        if (placement == EC.I)
                        {
                            if (labelPositionData != null)
                            {
                                m_viewXY.m_autoLabelLocator.TIE(labelPositionData);
                            }
                        }
                        else if (batchTextDrawItem != null)
                        {
                            m_viewXY.m_autoLabelLocator.UIE(batchTextDrawItem);
                        }
                    }
                }
            }
            // Unrestricted items are drawn first in one batch.
            if (textItems.Count > 0)
            {
                QAB.WB(textItems);
            }
            // Segment-limited items are drawn one at a time, since each may need a different
            // rectangle. Items whose m_objectRelated is not a SeriesBaseXY are not drawn.
            if (segmentTextItems.Count > 0)
            {
                System.Drawing.RectangleF rect = QAB.XB();
                foreach (BatchTextDrawItem renderDescription in segmentTextItems)
                {
                    if (renderDescription.m_objectRelated is SeriesBaseXY seriesBaseXY)
                    {
                        // Without an NB, the segment defaults to the area between the margins.
                        // With JS 600, top margin 30 and bottom margin 50 the height is 520.
                        float segmentTop = m_viewXY.m_iMarginTop;
                        float segmentHeight = JS - segmentTop - m_viewXY.m_iMarginBottom;
                        if (seriesBaseXY.NB != null)
                        {
                            seriesBaseXY.NB.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
                        }
                        QAB.YB(new System.Drawing.RectangleF(m_viewXY.XCC.X, segmentTop, m_viewXY.XCC.Width, segmentHeight));
                        QAB.EC(renderDescription.m_strText, renderDescription.m_pnLocation, renderDescription.m_pnAnchor, renderDescription.m_font, renderDescription.m_color, renderDescription.m_dAngle, ref renderDescription.m_rectFTextMeasured);
                    }
                }
                // The rectangle read before the loop is put back once all segment items are drawn.
                QAB.YB(rect);
            }
            if (clippedTextItems.Count > 0)
            {
                // Margin-limited items are drawn in one batch with m_viewXY.WCC set through
                // QAB.YB. The earlier rectangle is then set back.
                System.Drawing.RectangleF rect = QAB.XB();
                QAB.YB(m_viewXY.WCC);
                QAB.WB(clippedTextItems);
                QAB.YB(rect);
            }
        }
    }
}
