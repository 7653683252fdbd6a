/*
 * Gathers the titles of the XY series, places them, and draws them in three batches with different
 * clipping, while also feeding the auto label locator. For each visible series on each Y axis, the
 * code finds the title object, checks the axis references and picks a hint type from A.IC: script
 * mode, partial or full auto placement, or fixed alignment. It then measures the title with a font
 * scaled to 90 percent and builds a BatchTextDrawItem. The fill and border are drawn at once, and
 * the text item and its shadows go into one of three lists chosen by the stack-segment and
 * graph-margin flags. The title's XDB measurement is swapped for the scaled one during this work
 * and put back afterwards. Hidden series only have their title passed to OOE, and at the end each
 * list is drawn under its own clip.
 */
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using System.Collections.Generic;

namespace Arction.Wpf.SemibindableCharting
{
    public sealed partial class LightningChartUltimate
    {
        #region draw
        /// <summary>
        /// Returns without drawing when the Y axis list is null. Throws ChartException when a
        /// visible series fails either axis check, which ends the whole pass before any of the
        /// collected lists are drawn. Every other outcome ends with the non-empty lists flushed at
        /// the bottom of the method.
        /// </summary>
        private void OLD()
        {
            // Used only as both the horizontal and vertical alignment of the draw items built for
            // the locator records in DTB; the on-screen draw items use titleAlignmentX and
            // titleAlignmentY instead.
            const Alignment locatorAlignment = (Alignment)2;

            // Both alignments and titleAnchor2 are declared outside the loops, so a series whose
            // branch does not assign them starts with the values left by the previous series.
            Alignment titleAlignmentY = Alignment.Center;
            Alignment titleAlignmentX = Alignment.Center;

            // The anchor is set by the fixed-alignment branches, by WMD in script mode, or from
            // the last locator position in partial mode; no other path assigns it.
            Arction.RenderingDefinitions.PointFloat titleAnchor2 = new Arction.RenderingDefinitions.PointFloat(0, 0);


            // Titles whose series and title set no limit; this list is drawn with one WB call
            // under the clip that is current at the end.
            List<Arction.RenderingDefinitions.BatchTextDrawItem> batchDrawItemsNoLimits = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
            // Titles with m_bLimitInsideGraphMargins set; this list is drawn under the ADC clip.
            List<Arction.RenderingDefinitions.BatchTextDrawItem> batchDrawItemsInsideGraphLimits = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
            // Titles of series with m_bLimitYToStackSegment set; each item is later drawn alone,
            // clipped to the stack segment of its own series.
            List<Arction.RenderingDefinitions.BatchTextDrawItem> batchDrawItemsYWithinStack = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
            // Points at whichever of the three lists the current series selected. It starts at the
            // no-limit list and keeps its last value between series.
            List<Arction.RenderingDefinitions.BatchTextDrawItem> batchDrawItemsCurrent = batchDrawItemsNoLimits;
            {
                // With no Y axes there are no series to walk, so nothing is drawn and no list is
                // flushed.
                if (m_viewXY.m_listYAxes == null)
                {
                    return;
                }

                // Series are visited axis by axis, in the order of m_listYAxes, and within an axis
                // in the order GetSeriesOfAxisY returns them.
                foreach (Axes.AxisY yAxisCurrent in m_viewXY.m_listYAxes)
                {
                    {
                        System.Collections.Generic.IList<SeriesXY.SeriesBaseXY> seriesListOfCurrentYAxis;
                        // Only the series that belong to this axis are returned, so each series is
                        // handled under its own axis's segment.
                        seriesListOfCurrentYAxis = m_viewXY.GetSeriesOfAxisY(yAxisCurrent);


                        float sbuk_graphSegmentTop_asd;
                        float sbuk_graphSegmentHeight;
                        // Segment top and height are read once per axis. They serve as the base
                        // for vertical alignment, the constant line stack check, partial auto
                        // placement and the stack clip during the fill draw.
                        yAxisCurrent.GetGraphSegmentTopAndHeight(out sbuk_graphSegmentTop_asd, out sbuk_graphSegmentHeight);


                        foreach (SeriesXY.SeriesBaseXY seriesX in seriesListOfCurrentYAxis)
                        {
                            #region initialize
                            // Remains null for series types that match none of the branches below,
                            // and then the whole common drawing and locator section is skipped.
                            Titles.BorderedFilledTitle titleObjectRelatedToSeriesTitle = null;
                            // Passed to ZMD. It stays true unless the fixed-alignment path of the
                            // five-type group or the constant line path copies
                            // m_bLimitInsideGraphMargins into it.
                            bool titleEnableConstBottom = true;

                            // series visibility preload
                            if (seriesX.m_bVisible == true)
                            {
                                #endregion
                                #region sanity check
                                // XDC is called only when FWD returns false, and this happens
                                // before the two axis checks.
                                if (!seriesX.FWD(m_viewXY))
                                {
                                    seriesX.XDC(m_viewXY);
                                }
                                // ZRE and ASE are checked in turn. Either one failing throws with
                                // its own message key, which ends the method.
                                if (m_viewXY.ZRE(seriesX) == false)
                                {
                                    throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, A.FN.C(34930), false);
                                }

                                // Series-Axis cross reference sanity check
                                if (m_viewXY.ASE(seriesX) == false)
                                {
                                    throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, A.FN.C(35055), false);
                                }
                                #endregion

                                // Set for polygon series and bands. Their titles are still
                                // measured and given m_rectDraw, but no fill, border or text is
                                // drawn here.
                                bool skipTitleDraw = false;
                                // A.IC.A is kept only for series that match none of the branches
                                // below. The polygon branch also sets it explicitly before
                                // choosing its own value.
                                A.IC actualTitleHintType = A.IC.A;

                                // These five series types share one handling path. Each exposes a
                                // SeriesTitle in m_title, and the chain below only selects which
                                // cast reads it.
                                if (seriesX is SeriesXY.PointLineSeriesBase ||
                                    seriesX is SeriesXY.BarSeries ||
                                    seriesX is SeriesXY.StockSeries ||
                                    seriesX is SeriesXY.IntensitySeriesBase ||
                                    seriesX is SeriesXY.LineCollection)
                                {
                                    // Determine what kind of series this is.
                                    Titles.SeriesTitle seriesXTitle = null;
                                    // The checks run in this order, so a series matching more than
                                    // one type takes the title of the first match.
                                    if (seriesX is SeriesXY.PointLineSeriesBase)
                                    {
                                        seriesXTitle = ((SeriesXY.PointLineSeriesBase)seriesX).m_title;
                                    }
                                    else if (seriesX is SeriesXY.BarSeries)
                                    {
                                        seriesXTitle = ((SeriesXY.BarSeries)seriesX).m_title;
                                    }
                                    else if (seriesX is SeriesXY.StockSeries)
                                    {
                                        seriesXTitle = ((SeriesXY.StockSeries)seriesX).m_title;
                                    }
                                    else if (seriesX is SeriesXY.IntensitySeriesBase)
                                    {
                                        seriesXTitle = ((SeriesXY.IntensitySeriesBase)seriesX).m_title;
                                    }
                                    else if (seriesX is SeriesXY.LineCollection)
                                    {
                                        seriesXTitle = ((SeriesXY.LineCollection)seriesX).m_title;
                                    }

                                    // Select batch draw items by the graph margin limit and the Y stack mode
                                    if (seriesX.m_bLimitYToStackSegment)
                                    {
                                        batchDrawItemsCurrent = batchDrawItemsYWithinStack;
                                    }
                                    else
                                    {
                                        if (seriesXTitle.m_bLimitInsideGraphMargins)
                                        {
                                            batchDrawItemsCurrent = batchDrawItemsInsideGraphLimits;
                                        }
                                        else
                                        {
                                            batchDrawItemsCurrent = batchDrawItemsNoLimits;
                                        }
                                    }

                                    // Series title visibility preload
                                    if (seriesXTitle.m_bVisible == false)
                                    {
                                        // A hidden title is not drawn, but with auto placement on the series is still passed to the label locator.
                                        if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement == false)
                                        {
                                            continue;
                                        }

                                        if (seriesX is SeriesXY.PointLineSeriesBase)
                                        {
                                            m_viewXY.m_autoLabelLocator.LNE(seriesX as SeriesXY.PointLineSeriesBase);
                                        }
                                        else if (seriesX is SeriesXY.LineCollection)
                                        {
                                            m_viewXY.m_autoLabelLocator.LNE(seriesX as SeriesXY.LineCollection);
                                        }

                                        continue;
                                    }

                                    // From here on the common section at the end of the loop body
                                    // handles this title.
                                    titleObjectRelatedToSeriesTitle = seriesXTitle;

                                    // Hint choice, in order: LB set gives A.IC.C. Otherwise, with
                                    // locator auto placement enabled and the title's
                                    // m_bAutoPlacement set, it is A.IC.H when the position is
                                    // locked and A.IC.I when it is not. Every other case gives
                                    // A.IC.F.
                                    if (seriesXTitle.LB)
                                    {
                                        // Script mode, user has put the title into its exact 2D coordinates.

                                        // Set series position hint for AL
                                        actualTitleHintType = A.IC.C;
                                    }
                                    else if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
                                    {
                                        // Set series position hint for AL
                                        if (seriesXTitle.m_bAutoPlacement)
                                        {
                                            if (seriesXTitle.m_bLockAutoPosition)
                                            {
                                                // Only partial AL
                                                actualTitleHintType = A.IC.H;
                                            }
                                            else
                                            {
                                                // Full AL
                                                actualTitleHintType = A.IC.I;
                                            }
                                        }
                                        else
                                        {
                                            actualTitleHintType = A.IC.F;
                                        }
                                    }
                                    else
                                    {
                                        actualTitleHintType = A.IC.F;
                                    }



                                    // Only the fixed-alignment hint computes the anchor here.
                                    // Script mode and partial mode get theirs in the common
                                    // section, and full auto placement leaves it to the locator.
                                    if (actualTitleHintType == A.IC.F)
                                    {
                                        // An outer border pushes the anchor inward by the border
                                        // width at the left, right, top and bottom edges, so the
                                        // border stays inside the graph area.
                                        bool seriesTitleBorderOuter = seriesXTitle.m_border.m_style == BorderType.Outer;
                                        float seriesTitleBorderThickness = seriesXTitle.m_border.m_fWidth;
                                        // For this path the margin limit flag of the title decides
                                        // the value passed to ZMD.
                                        titleEnableConstBottom = seriesXTitle.m_bLimitInsideGraphMargins;


                                        // Set up 2D location from the alignment
                                        float titleK = 0;
                                        float titleM = 0;

                                        // Position horizontally
                                        if (seriesXTitle.m_enumHorizAlign == AlignmentHorizontal.Left)
                                        {
                                            // Left edge one pixel inside the left margin, plus the
                                            // border width when it is outer. With m_iMarginLeft 50
                                            // and an outer border 2 wide, titleK is 53, and Far
                                            // alignment extends the text rightward from it.
                                            titleK = m_viewXY.m_iMarginLeft + 1;
                                            if (seriesTitleBorderOuter) titleK += seriesTitleBorderThickness;
                                            titleAlignmentX = Alignment.Far;
                                        }
                                        else if (seriesXTitle.m_enumHorizAlign == AlignmentHorizontal.Center)
                                        {
                                            // Horizontal midpoint between the two margins. With
                                            // m_iMarginLeft 50, KS 850 and m_iMarginRight 30, the
                                            // result is (50 + 850 - 30) / 2 = 435.
                                            titleK = (m_viewXY.m_iMarginLeft + KS - m_viewXY.m_iMarginRight) / 2;
                                            titleAlignmentX = Alignment.Center;
                                        }
                                        else
                                        {
                                            // Right edge one pixel inside the right margin, less
                                            // the outer border width. With KS 850 and
                                            // m_iMarginRight 30 that is 819, or 817 with a 2-wide
                                            // outer border.
                                            titleK = KS - m_viewXY.m_iMarginRight - 1;
                                            if (seriesTitleBorderOuter) titleK -= seriesTitleBorderThickness;
                                            titleAlignmentX = Alignment.Near;
                                        }

                                        // Position vertically
                                        if (seriesXTitle.m_enumVertAlign == AlignmentVertical.Top)
                                        {
                                            // Top of the Y axis segment, not of the whole graph,
                                            // so stacked axes each get their own title row.
                                            titleM = sbuk_graphSegmentTop_asd;
                                            if (seriesTitleBorderOuter) titleM += seriesTitleBorderThickness;
                                            titleAlignmentY = Alignment.Far;
                                        }
                                        else if (seriesXTitle.m_enumVertAlign == AlignmentVertical.Center)
                                        {
                                            // Unless it is a polygon series ...
                                            if (!(seriesX is SeriesXY.PolygonSeries && seriesXTitle.m_enumHorizAlign == AlignmentHorizontal.Center))
                                            {
                                                // Midpoint of the segment. With a top of 40 and a
                                                // height of 300, the result is (40 + 40 + 300) / 2 =
                                                // 190.
                                                titleM = (sbuk_graphSegmentTop_asd + sbuk_graphSegmentTop_asd + sbuk_graphSegmentHeight) / 2f;
                                            }
                                            titleAlignmentY = Alignment.Center;
                                        }
                                        else
                                        {
                                            // Bottom of the segment, less the outer border width.
                                            // With a top of 40 and a height of 300, the value is
                                            // 340.
                                            titleM = sbuk_graphSegmentTop_asd + sbuk_graphSegmentHeight;
                                            if (seriesTitleBorderOuter) titleM -= seriesTitleBorderThickness;
                                            titleAlignmentY = Alignment.Near;
                                        }

                                        // The user offset is added after alignment and border
                                        // adjustment, so it shifts the title away from the aligned
                                        // point and does not replace it.
                                        titleK += seriesXTitle.m_offset.m_iX;
                                        titleM += seriesXTitle.m_offset.m_iY;

                                        titleAnchor2 = new Arction.RenderingDefinitions.PointFloat(titleK, titleM);
                                    }
                                }
                                else if (seriesX is SeriesXY.PolygonSeries)
                                {
                                    // Polygon series titles are not drawn here.
                                    skipTitleDraw = true;
                                    // The polygon title still picks a hint below. Because
                                    // skipTitleDraw is set, the common section only measures it,
                                    // sets m_rectDraw and, in script mode, passes it to OOE.
                                    actualTitleHintType = A.IC.A;

                                    Titles.PolygonSeriesTitle polygonTitle = (seriesX as SeriesXY.PolygonSeries).m_title;
                                    // A hidden polygon title is skipped without reaching the
                                    // locator, unlike the hidden titles of the five-type group.
                                    if (polygonTitle.m_bVisible == false)
                                    {
                                        continue;
                                    }

                                    titleObjectRelatedToSeriesTitle = polygonTitle;

                                    // Same hint rules as the five-type group. Even with A.IC.F no
                                    // anchor is computed here, since the polygon title is not
                                    // drawn.
                                    if (polygonTitle.LB)
                                    {
                                        // Script mode, user has put the title into its exact 2D coordinates.

                                        // Set series position hint for AL
                                        actualTitleHintType = A.IC.C;
                                    }
                                    else if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
                                    {
                                        // Set series position hint for AL
                                        if (polygonTitle.m_bAutoPlacement)
                                        {
                                            if (polygonTitle.m_bLockAutoPosition)
                                            {
                                                // Only partial AL
                                                actualTitleHintType = A.IC.H;
                                            }
                                            else
                                            {
                                                // Full AL
                                                actualTitleHintType = A.IC.I;
                                            }
                                        }
                                        else
                                        {
                                            actualTitleHintType = A.IC.F;
                                        }
                                    }
                                    else
                                    {
                                        actualTitleHintType = A.IC.F;
                                    }
                                }
                                else
                                {
                                    // A constant line picks its list, hint and anchor much like
                                    // the five-type group. Its Y comes from the line's value
                                    // instead of the segment edges.
                                    if (seriesX is SeriesXY.ConstantLine)
                                    {
                                        SeriesXY.ConstantLine constantLine;
                                        constantLine = seriesX as SeriesXY.ConstantLine;
                                        Titles.SeriesTitle constantLineTitle;
                                        constantLineTitle = constantLine.m_title;
                                        // A hidden constant line title is skipped entirely and is
                                        // not passed to the locator.
                                        if (constantLineTitle.m_bVisible == false)
                                        {
                                            continue;
                                        }

                                        // Select batch draw items by the graph margin limit and the Y stack mode
                                        if (seriesX.m_bLimitYToStackSegment)
                                        {
                                            batchDrawItemsCurrent = batchDrawItemsYWithinStack;
                                        }
                                        else
                                        {
                                            if (constantLineTitle.m_bLimitInsideGraphMargins)
                                            {
                                                batchDrawItemsCurrent = batchDrawItemsInsideGraphLimits;
                                            }
                                            else
                                            {
                                                batchDrawItemsCurrent = batchDrawItemsNoLimits;
                                            }
                                        }

                                        titleObjectRelatedToSeriesTitle = constantLineTitle;

                                        // The constant line always copies its margin limit into
                                        // the ZMD flag, whatever hint it gets.
                                        titleEnableConstBottom = constantLineTitle.m_bLimitInsideGraphMargins;

                                        if (constantLineTitle.LB)
                                        {
                                            // Script mode, user has put the title into its exact 2D coordinates.

                                            // Set series position hint for AL
                                            actualTitleHintType = A.IC.C;
                                        }
                                        else if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
                                        {
                                            // Set series position hint for AL
                                            if (constantLineTitle.m_bAutoPlacement)
                                            {
                                                if (constantLineTitle.m_bLockAutoPosition)
                                                {
                                                    // Only partial AL
                                                    actualTitleHintType = A.IC.H;
                                                }
                                                else
                                                {
                                                    // Full AL
                                                    actualTitleHintType = A.IC.I;
                                                }
                                            }
                                            else
                                            {
                                                actualTitleHintType = A.IC.F;
                                            }
                                        }
                                        else
                                        {
                                            actualTitleHintType = A.IC.F;
                                        }

                                        // Only fixed alignment computes a position here; the other
                                        // hints are handled as for the five-type group.
                                        if (actualTitleHintType == A.IC.F)
                                        {
                                            // Set up X,Y location from the alignment
                                            float titleDrawX = 0;
                                            float cfCAY = 0;

                                            // Position horizontally
                                            if (constantLineTitle.m_enumHorizAlign == AlignmentHorizontal.Left)
                                            {
                                                // Same horizontal rules as the series path: one
                                                // pixel inside the left or right margin adjusted by
                                                // an outer border, or the midpoint of the margins.
                                                titleDrawX = m_viewXY.m_iMarginLeft + 1;
                                                if (constantLineTitle.m_border.m_style == BorderType.Outer)
                                                {
                                                    titleDrawX += constantLineTitle.m_border.m_fWidth;
                                                }
                                                titleAlignmentX = Alignment.Far;
                                            }
                                            else if (constantLineTitle.m_enumHorizAlign == AlignmentHorizontal.Center)
                                            {
                                                titleDrawX = (m_viewXY.m_iMarginLeft + KS - m_viewXY.m_iMarginRight) / 2;
                                                titleAlignmentX = Alignment.Center;
                                            }
                                            else
                                            {
                                                titleDrawX = KS - m_viewXY.m_iMarginRight - 1;
                                                if (constantLineTitle.m_border.m_style == BorderType.Outer)
                                                {
                                                    titleDrawX -= constantLineTitle.m_border.m_fWidth;
                                                }
                                                titleAlignmentX = Alignment.Near;
                                            }

                                            // Position vertically
                                            cfCAY = MathRoutines.RoundToInt(constantLine.NB.APC(constantLine.m_dValue, sbuk_graphSegmentTop_asd, sbuk_graphSegmentHeight));
                                            // Here Top maps to Near and Bottom to Far, the reverse
                                            // of the series path. An outer border moves the anchor
                                            // by its width, down for Top and up for Bottom.
                                            if (constantLineTitle.m_enumVertAlign == AlignmentVertical.Top)
                                            {
                                                titleAlignmentY = Alignment.Near;
                                                if (constantLineTitle.m_border.m_style == BorderType.Outer)
                                                {
                                                    cfCAY += constantLineTitle.m_border.m_fWidth;
                                                }
                                            }
                                            else if (constantLineTitle.m_enumVertAlign == AlignmentVertical.Center)
                                            {
                                                titleAlignmentY = Alignment.Center;
                                            }
                                            else
                                            {
                                                titleAlignmentY = Alignment.Far;
                                                if (constantLineTitle.m_border.m_style == BorderType.Outer)
                                                {
                                                    cfCAY -= constantLineTitle.m_border.m_fWidth;
                                                }
                                            }

                                            // A line that is limited to its stack segment is
                                            // dropped when its Y lies outside the segment extended
                                            // by half the title height. This check happens before
                                            // any list or locator sees the title.
                                            if (constantLine.m_bLimitYToStackSegment)
                                            {
                                                // LSE is called only when the font has no
                                                // m_fontWinforms, and XDB is measured with TV only
                                                // when it is still empty, so an earlier measurement
                                                // is reused.
                                                if (titleObjectRelatedToSeriesTitle.m_font.m_fontWinforms == null)
                                                {
                                                    titleObjectRelatedToSeriesTitle.m_font.LSE();
                                                }
                                                System.Drawing.Font usedFont = titleObjectRelatedToSeriesTitle.m_font.m_fontWinforms;
                                                if (titleObjectRelatedToSeriesTitle.XDB == System.Drawing.RectangleF.Empty)
                                                {
                                                    titleObjectRelatedToSeriesTitle.XDB = TV.Invoke(titleObjectRelatedToSeriesTitle.m_strTitleText, usedFont);
                                                }
                                                float seriesHalfHeight = titleObjectRelatedToSeriesTitle.XDB.Height / 2.0f;

                                                // With a segment top of 40, a height of 300 and a
                                                // measured title height of 16, the half height is 8.
                                                // The title is kept only for 32 <= cfCAY <= 348.
                                                if (cfCAY < sbuk_graphSegmentTop_asd - seriesHalfHeight || sbuk_graphSegmentTop_asd + sbuk_graphSegmentHeight + seriesHalfHeight < cfCAY)
                                                {
                                                    continue; // Outside of the series stacking area, do not draw and continue the loop
                                                }
                                            }

                                            // The offset is applied last, after the stack check,
                                            // so an offset title near the edge is judged by its
                                            // unshifted Y.
                                            titleDrawX += constantLineTitle.m_offset.m_iX;
                                            cfCAY += constantLineTitle.m_offset.m_iY;

                                            titleAnchor2 = new Arction.RenderingDefinitions.PointFloat(titleDrawX, cfCAY);
                                        }
                                    }
                                    else
                                    {
                                        // Bands follow the same hint rules as polygon series. They
                                        // are measured and given m_rectDraw but are never drawn
                                        // here.
                                        if (seriesX is SeriesXY.Band)
                                        {
                                            // Band titles are not drawn here.
                                            skipTitleDraw = true;

                                            Titles.SeriesTitle bandTitle = (seriesX as SeriesXY.Band).m_title;
                                            // A hidden band title is skipped without reaching the
                                            // locator.
                                            if (bandTitle.m_bVisible == false)
                                            {
                                                continue;
                                            }

                                            titleObjectRelatedToSeriesTitle = bandTitle;

                                            if (bandTitle.LB)
                                            {
                                                // Script mode, user has put the title into its exact 2D coordinates.

                                                // Set series position hint for AL
                                                actualTitleHintType = A.IC.C;
                                            }
                                            else if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
                                            {
                                                // Set series position hint for AL
                                                if (bandTitle.m_bAutoPlacement)
                                                {
                                                    if (bandTitle.m_bLockAutoPosition)
                                                    {
                                                        // Only partial AL
                                                        actualTitleHintType = A.IC.H;
                                                    }
                                                    else
                                                    {
                                                        // Full AL
                                                        actualTitleHintType = A.IC.I;
                                                    }
                                                }
                                                else
                                                {
                                                    actualTitleHintType = A.IC.F;
                                                }
                                            }
                                            else
                                            {
                                                actualTitleHintType = A.IC.F;
                                            }
                                        }
                                    }
                                }
                                #region method dtp pre-mid drawing
                                // Common section for every series that produced a title object:
                                // locator registration for script mode, measurement, anchor for
                                // script and partial modes, the fill draw, list insertion, and the
                                // locator hand-off.
                                if (titleObjectRelatedToSeriesTitle != null)
                                {
                                    // Common initialization
                                    if (actualTitleHintType == A.IC.C &&
                                        m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
                                    {
                                        // In script mode with auto placement on, the title goes to
                                        // OOE. Point-line series and line collections are also
                                        // passed to LNE, so the locator knows about both the title
                                        // and the series.
                                        m_viewXY.m_autoLabelLocator.OOE(titleObjectRelatedToSeriesTitle);

                                        if (seriesX is SeriesXY.PointLineSeriesBase)
                                        {
                                            m_viewXY.m_autoLabelLocator.LNE(seriesX as SeriesXY.PointLineSeriesBase);
                                        }
                                        else if (seriesX is SeriesXY.LineCollection)
                                        {
                                            m_viewXY.m_autoLabelLocator.LNE(seriesX as SeriesXY.LineCollection);
                                        }
                                    }



                                    // Scale font to 90% of the original
                                    System.Drawing.Font usedFont;
                                    // The drawing font is a new font of the same family and style
                                    // at 0.9 times the size. A 10 point title font is drawn at 9
                                    // points, and the locator records receive this same scaled
                                    // font.
                                    usedFont = new System.Drawing.Font(titleObjectRelatedToSeriesTitle.m_font.m_fontWinforms.FontFamily,
                                                        titleObjectRelatedToSeriesTitle.m_font.m_fontWinforms.Size * 0.9f,
                                                        titleObjectRelatedToSeriesTitle.m_font.m_fontWinforms.Style);


                                    // Backup last measurement, it is restored after this draw
                                    System.Drawing.RectangleF debug_lastMeasure = titleObjectRelatedToSeriesTitle.XDB;

                                    // Replace the last backup size measurement with the new one for this draw
                                    titleObjectRelatedToSeriesTitle.XDB = TV.Invoke(titleObjectRelatedToSeriesTitle.m_strTitleText, usedFont);


                                    if (actualTitleHintType == A.IC.C)
                                    {
                                        // WMD returns the anchor and sets both alignments through
                                        // ref, which overrides any values left from an earlier
                                        // series.
                                        titleAnchor2 = WMD(titleObjectRelatedToSeriesTitle, ref titleAlignmentY, ref titleAlignmentX);
                                    }
                                    else if (actualTitleHintType == A.IC.H)
                                    {
                                        // Place the title at its last known location
                                        titleAnchor2.X = (int)seriesX.MB.DRC(titleObjectRelatedToSeriesTitle.YSB.A, false);
                                        titleAnchor2.Y = (int)seriesX.NB.APC(titleObjectRelatedToSeriesTitle.YSB.C, sbuk_graphSegmentTop_asd, sbuk_graphSegmentHeight);
                                        titleAlignmentX = Alignment.Center;
                                        titleAlignmentY = Alignment.Center;
                                    }

                                    // Note that the same title color is used to colorize both
                                    // normal and shadow title.
                                    Arction.RenderingDefinitions.BatchTextDrawItem titleDrawItem = new Arction.RenderingDefinitions.BatchTextDrawItem(seriesX, titleObjectRelatedToSeriesTitle, titleObjectRelatedToSeriesTitle.m_strTitleText, titleAnchor2, usedFont, titleObjectRelatedToSeriesTitle.m_color, titleAlignmentX, titleAlignmentY, titleObjectRelatedToSeriesTitle.m_dAngle, ref titleObjectRelatedToSeriesTitle.XDB);
                                    // The measured rectangle is refreshed with the scaled font,
                                    // independently of what the constructor stored.
                                    titleDrawItem.m_rectFTextMeasured = TV.Invoke(titleObjectRelatedToSeriesTitle.m_strTitleText, usedFont);
                                    // QBD gives the point the title rectangle is centered on. With
                                    // a 60 by 16 measurement centered at 435, 190, the rectangle
                                    // spans 405 to 465 and 182 to 198.
                                    PointFloat batchTitlePt = QBD(titleDrawItem, TV);
                                    System.Drawing.RectangleF titleRect = new System.Drawing.RectangleF(batchTitlePt.X - titleObjectRelatedToSeriesTitle.XDB.Width / 2.0f, batchTitlePt.Y - titleObjectRelatedToSeriesTitle.XDB.Height / 2.0f, titleObjectRelatedToSeriesTitle.XDB.Width, titleObjectRelatedToSeriesTitle.XDB.Height);
                                    // m_rectDraw is the integer-truncated title rectangle. It is
                                    // also used to build the rectangle passed to the locator
                                    // records.
                                    titleObjectRelatedToSeriesTitle.m_rectDraw = new System.Drawing.Rectangle((int)titleRect.Left, (int)titleRect.Top, (int)titleRect.Width, (int)titleRect.Height);

                                    // Full auto placement never draws here, because the locator
                                    // positions those titles. Polygon and band titles are never
                                    // drawn here either.
                                    if (!skipTitleDraw && actualTitleHintType != A.IC.I)
                                    {
                                        // The current clip is saved so the stack segment clip can
                                        // be undone after the fill and border are drawn.
                                        System.Drawing.RectangleF previousClip = QAB.XB();
                                        {
                                            // Limit the drawing to the stack segment of the series
                                            if (seriesX.m_bLimitYToStackSegment)
                                            {
                                                // Only the vertical extent is narrowed to the
                                                // segment; X and width come from the saved clip.
                                                QAB.YB(new System.Drawing.RectangleF(
                                                    previousClip.X,
                                                    sbuk_graphSegmentTop_asd,
                                                    previousClip.Width,
                                                    sbuk_graphSegmentHeight));
                                            }
                                            // ZMD draws the title's fill and border immediately,
                                            // centered on the rectangle, while the text is only
                                            // queued and drawn at the end. Backgrounds are
                                            // therefore drawn before any title text.
                                            ZMD(titleRect, new PointFloat(0.5f, 0.5f),
                                                                titleObjectRelatedToSeriesTitle.m_fill,
                                                                titleEnableConstBottom,
                                                                m_viewXY.BDC,
                                                                titleObjectRelatedToSeriesTitle.m_dAngle,
                                                                titleObjectRelatedToSeriesTitle.m_border.m_style,
                                                                titleObjectRelatedToSeriesTitle.m_border.m_fWidth,
                                                                titleObjectRelatedToSeriesTitle.m_border.m_color1,
                                                                titleObjectRelatedToSeriesTitle.m_border.m_color2);

                                        }

                                        // Highlight if needed
                                        if (ReferenceEquals(titleObjectRelatedToSeriesTitle, m_viewXY.VUB.Item) && titleObjectRelatedToSeriesTitle.m_mouseHighlight != MouseHighlightStyle.None)
                                        {
                                            titleDrawItem.m_color = MHD(titleObjectRelatedToSeriesTitle);
                                        }

                                        // The clip is restored only when the stack segment clip
                                        // was applied, which uses the same flag as above.
                                        if (seriesX.m_bLimitYToStackSegment)
                                        {
                                            QAB.YB(previousClip);
                                        }

                                        // Add all shadows and title stuff
                                        batchDrawItemsCurrent.AddRange(titleObjectRelatedToSeriesTitle.m_shadow.RAE(titleDrawItem));
                                        batchDrawItemsCurrent.Add(titleDrawItem);
                                    }
                                    else
                                    {
                                        // Setting the item to null keeps undrawn titles away from
                                        // KNE below.
                                        titleDrawItem = null;
                                    }

                                    // Restore the original font measurement for the next time when the font is scaled
                                    titleObjectRelatedToSeriesTitle.XDB = debug_lastMeasure;


                                    //  Attach the XY reference to the object in question.
                                    A.MK stuffForLocator = null;
                                    {
                                        // Built from the integer m_rectDraw, so the locator sees
                                        // the same truncated rectangle that was stored on the
                                        // title.
                                        System.Drawing.RectangleF titleDrawRect = new System.Drawing.RectangleF(titleObjectRelatedToSeriesTitle.m_rectDraw.Location,
                                                                            titleObjectRelatedToSeriesTitle.m_rectDraw.Size);

                                        // The five-type group is tested again because the title
                                        // variable from the earlier branch is out of scope here.
                                        if (seriesX is SeriesXY.PointLineSeriesBase ||
                                        seriesX is SeriesXY.BarSeries ||
                                        seriesX is SeriesXY.StockSeries ||
                                        seriesX is SeriesXY.IntensitySeriesBase ||
                                        seriesX is SeriesXY.LineCollection)
                                        {
                                            // Determine what kind of series this is.
                                            Titles.SeriesTitle seriesXTitle = null;
                                            if (seriesX is SeriesXY.PointLineSeriesBase)
                                            {
                                                seriesXTitle = ((SeriesXY.PointLineSeriesBase)seriesX).m_title;
                                            }
                                            else if (seriesX is SeriesXY.BarSeries)
                                            {
                                                seriesXTitle = ((SeriesXY.BarSeries)seriesX).m_title;
                                            }
                                            else if (seriesX is SeriesXY.StockSeries)
                                            {
                                                seriesXTitle = ((SeriesXY.StockSeries)seriesX).m_title;
                                            }
                                            else if (seriesX is SeriesXY.IntensitySeriesBase)
                                            {
                                                seriesXTitle = ((SeriesXY.IntensitySeriesBase)seriesX).m_title;
                                            }
                                            else if (seriesX is SeriesXY.LineCollection)
                                            {
                                                seriesXTitle = ((SeriesXY.LineCollection)seriesX).m_title;
                                            }

                                            // Only auto-placed titles, full or partial, get a DTB
                                            // record.
                                            if (actualTitleHintType == A.IC.I ||
                                                actualTitleHintType == A.IC.H)
                                            {
                                                // The first time, DTB wraps a new draw item at an
                                                // empty point, using locatorAlignment for both axes
                                                // and the scaled font.
                                                if (seriesXTitle.DTB == null)
                                                {
                                                    seriesXTitle.DTB = new A.MK(new BatchTextDrawItem(seriesX,
                                                                                            seriesXTitle,
                                                                                            seriesXTitle.m_strTitleText,
                                                                                            new Arction.RenderingDefinitions.PointFloat(),
                                                                                            usedFont,
                                                                                            seriesXTitle.m_color,
                                                                                            locatorAlignment,
                                                                                            locatorAlignment,
                                                                                            seriesXTitle.m_dAngle,
                                                                                            ref titleDrawRect));
                                                }
                                                else
                                                {
                                                    // Reuse as much as you can.
                                                    seriesXTitle.DTB.A.m_color = seriesXTitle.m_color;
                                                    seriesXTitle.DTB.A.m_dAngle = seriesXTitle.m_dAngle;
                                                    seriesXTitle.DTB.A.m_font = usedFont;
                                                    seriesXTitle.DTB.A.m_objectRelated = seriesX;
                                                    seriesXTitle.DTB.A.m_strText = seriesXTitle.m_strTitleText;
                                                    seriesXTitle.DTB.A.m_titleRelated = seriesXTitle;


                                                    // An unlocked title gets a NaN location, so that the locator negotiates it again.
                                                    if (seriesXTitle.m_bLockAutoPosition == false)
                                                    {
                                                        seriesXTitle.DTB.H = new PointDouble2D(double.NaN, double.NaN);
                                                        seriesXTitle.DTB.J = null;
                                                    }
                                                }

                                                stuffForLocator = seriesXTitle.DTB;
                                            }
                                        }
                                        else if (!(seriesX is SeriesXY.PolygonSeries))
                                        {
                                            if (seriesX is SeriesXY.ConstantLine)
                                            {
                                                Titles.SeriesTitle constantLineTitle;
                                                constantLineTitle = (seriesX as SeriesXY.ConstantLine).m_title;

                                                if (actualTitleHintType == A.IC.I ||
                                                    actualTitleHintType == A.IC.H)
                                                {
                                                    if (constantLineTitle.DTB == null)
                                                    {
                                                        constantLineTitle.DTB = new A.MK(new BatchTextDrawItem(seriesX,
                                                                                            constantLineTitle,
                                                                                            constantLineTitle.m_strTitleText,
                                                                                            new Arction.RenderingDefinitions.PointFloat(),
                                                                                            usedFont,
                                                                                            constantLineTitle.m_color,
                                                                                            locatorAlignment,
                                                                                            locatorAlignment,
                                                                                            constantLineTitle.m_dAngle,
                                                                                            ref titleDrawRect));
                                                    }
                                                    else
                                                    {
                                                        // Reuse as much as you can.
                                                        constantLineTitle.DTB.A.m_color = constantLineTitle.m_color;
                                                        constantLineTitle.DTB.A.m_dAngle = constantLineTitle.m_dAngle;
                                                        constantLineTitle.DTB.A.m_font = usedFont;
                                                        constantLineTitle.DTB.A.m_objectRelated = seriesX;
                                                        constantLineTitle.DTB.A.m_strText = constantLineTitle.m_strTitleText;
                                                        constantLineTitle.DTB.A.m_titleRelated = constantLineTitle;
                                                        if (constantLineTitle.m_bLockAutoPosition == false)
                                                        {
                                                            constantLineTitle.DTB.H = new PointDouble2D(double.NaN, double.NaN);
                                                            constantLineTitle.DTB.J = null;
                                                        }
                                                    }

                                                    stuffForLocator = constantLineTitle.DTB;
                                                }
                                            }
                                        }
                                        // Under full auto placement the DTB record goes to JNE
                                        // when one exists. Under every other hint the draw item
                                        // goes to KNE, but only when one was queued for drawing.
                                        if (actualTitleHintType == A.IC.I)
                                        {
                                            if (stuffForLocator != null)
                                            {
                                                m_viewXY.m_autoLabelLocator.JNE(stuffForLocator);
                                            }
                                        }
                                        else
                                        {
                                            if (titleDrawItem != null)
                                            {
                                                m_viewXY.m_autoLabelLocator.KNE(titleDrawItem);
                                            }
                                        }
                                    }

                                }
                                #endregion
                            } // /series visibility preload
                            else
                            {
                                // For an invisible series, the title of any of the eight known
                                // types is passed to OOE. Nothing is measured or drawn for it.
                                Titles.BorderedFilledTitle titleObjectRelatedToSeriesTitle2 = null;
                                if (seriesX is SeriesXY.PointLineSeriesBase)
                                {
                                    titleObjectRelatedToSeriesTitle2 = ((SeriesXY.PointLineSeriesBase)seriesX).m_title;
                                }
                                else if (seriesX is SeriesXY.BarSeries)
                                {
                                    titleObjectRelatedToSeriesTitle2 = ((SeriesXY.BarSeries)seriesX).m_title;
                                }
                                else if (seriesX is SeriesXY.StockSeries)
                                {
                                    titleObjectRelatedToSeriesTitle2 = ((SeriesXY.StockSeries)seriesX).m_title;
                                }
                                else if (seriesX is SeriesXY.IntensitySeriesBase)
                                {
                                    titleObjectRelatedToSeriesTitle2 = ((SeriesXY.IntensitySeriesBase)seriesX).m_title;
                                }
                                else if (seriesX is SeriesXY.ConstantLine)
                                {
                                    titleObjectRelatedToSeriesTitle2 = (seriesX as SeriesXY.ConstantLine).m_title;
                                }
                                else if (seriesX is SeriesXY.Band)
                                {
                                    titleObjectRelatedToSeriesTitle2 = (seriesX as SeriesXY.Band).m_title;
                                }
                                else if (seriesX is SeriesXY.PolygonSeries)
                                {
                                    titleObjectRelatedToSeriesTitle2 = (seriesX as SeriesXY.PolygonSeries).m_title;
                                }
                                else if (seriesX is SeriesXY.LineCollection)
                                {
                                    titleObjectRelatedToSeriesTitle2 = (seriesX as SeriesXY.LineCollection).m_title;
                                }

                                if (titleObjectRelatedToSeriesTitle2 != null)
                                {
                                    m_viewXY.m_autoLabelLocator.OOE(titleObjectRelatedToSeriesTitle2);
                                }
                            } // /series visibility preload
                        } // /series draw
                    }
                }

                // Titles with no limits are drawn together with one WB call under the clip that is
                // current at this point.
                if (batchDrawItemsNoLimits.Count > 0)
                {
                    // Finally draw all the titles on to the bitmap
                    QAB.WB(batchDrawItemsNoLimits);
                }
                // Stack-limited titles are drawn one at a time, because each needs the clip of its
                // own series' segment.
                if (batchDrawItemsYWithinStack.Count > 0)
                {
                    System.Drawing.RectangleF bc = QAB.XB();
                    {
                        foreach (var itemx in batchDrawItemsYWithinStack)
                        {
                            // Limit each title to the stack segment of its series' Y axis.
                            var elementSeries = itemx.m_objectRelated as SeriesXY.SeriesBaseXY;

                            // Items whose related object is not an XY series are skipped and not
                            // drawn.
                            if (elementSeries != null)
                            {
                                // This fallback segment is used when the series has no NB. It
                                // spans from the top margin to JS less the bottom margin; with a
                                // top margin 40, JS 600 and a bottom margin 30, the height is 530.
                                float cfSegmentTop = m_viewXY.m_iMarginTop;
                                float cfSegmentHeight = JS - cfSegmentTop - m_viewXY.m_iMarginBottom;
                                if (elementSeries.NB != null)
                                {
                                    elementSeries.NB.GetGraphSegmentTopAndHeight(out cfSegmentTop, out cfSegmentHeight);
                                }

                                // The clip takes X and width from BDC and top and height from the
                                // segment. Text outside its own stack band is cut off even if the
                                // anchor is inside it.
                                QAB.YB(new System.Drawing.RectangleF(m_viewXY.BDC.X, cfSegmentTop, m_viewXY.BDC.Width, cfSegmentHeight));
                                // Each item is drawn with EC using its stored location, anchor,
                                // font, colour and angle. The measured rectangle is passed by ref.
                                QAB.EC(itemx.m_strText, itemx.m_pnLocation, itemx.m_pnAnchor, itemx.m_font, itemx.m_color, itemx.m_dAngle, ref itemx.m_rectFTextMeasured);

                            }
                        }
                    }
                    // The clip saved before the loop is restored once, after all stack-limited
                    // items are drawn.
                    QAB.YB(bc);
                }
                // Titles limited to the graph margins are drawn in one WB batch under the ADC
                // clip, after the other two lists.
                if (batchDrawItemsInsideGraphLimits.Count > 0)
                {
                    System.Drawing.RectangleF bc = QAB.XB();
                    {
                        QAB.YB(m_viewXY.ADC);
                        QAB.WB(batchDrawItemsInsideGraphLimits);
                    }
                    // The saved clip is restored so later drawing is not limited to ADC.
                    QAB.YB(bc);
                }
            }
        }
        #endregion
    }
}
