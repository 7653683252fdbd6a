/*
 * Draws the titles attached to XY series and the chart's main title, and works out highlight
 * colors and auto-placed title positions. RenderSeriesTitles walks every Y axis and each series
 * bound to it. For each title it computes an anchor point from the title's alignment, the margins
 * and the axis graph segment, wraps the title in an A.HH item and files it into one of three
 * lists, which are drawn at the end under different SG settings. Titles under absolute positioning
 * are not drawn there; their containers go to m_viewXY.m_autoLabelLocator, which
 * PerformAutoLocatorScrollingArrangement later drives through CalculateLocations and IJC. Shared
 * state includes m_viewXY.ZB, which is cleared and refilled on every render, and values cached on
 * the title objects, such as GC and m_rectDraw.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Arction.WPF.LightningChartUltimate.Axes;
using Arction.WPF.LightningChartUltimate.Titles;
using Arction.WPF.LightningChartUltimate.Views;

namespace Arction.WPF.LightningChartUltimate
{
	/// <summary>
	/// Chart control.
	/// </summary>
	public sealed partial class LightningChartUltimate : System.Windows.Controls.ContentControl, IChartNode
	{
		#region Private methods.

		/// <summary>
		/// Builds and draws the titles of the XY series.
		/// </summary>
        private void RenderSeriesTitles()
		{
            // leftEdge and top hold the anchor being built for the current title. Every branch
            // that sets drawLocation from them assigns both first.
            float leftEdge;
            float top;
            // These two alignments and drawLocation are declared outside both loops. A series
            // whose branch does not assign them (a PolygonSeries, a Band, or any absolutely
            // positioned title) therefore carries the previous series' values into the A.HH item
            // built for it.
            Alignment seriesTitleAlignment = Alignment.Center;
            Alignment titleAlignment = Alignment.Center;

            PointFloat drawLocation = new PointFloat(0f, 0f);

            #region Create lists of titles and title containers

            // Titles are split by how they are drawn at the end. titleContainerList goes to QJ
            // with no SG call around it. stackSegmentTitleList is drawn one item at a time with SG
            // set to that series' graph segment. insideMarginsTitleList is drawn with SG set to
            // m_viewXY.DFB.
            List<A.HH> titleContainerList = new List<A.HH>();
            List<A.HH> insideMarginsTitleList = new List<A.HH>();
            List<A.HH> stackSegmentTitleList = new List<A.HH>();
            // listTitleContainersToDraw points at the list the current title goes to. It is
            // reassigned only for the five plain title types and ConstantLine; the other branches
            // clear bDrawTitleHere, so nothing is added through a reference left from an earlier
            // series.
            List<A.HH> listTitleContainersToDraw = titleContainerList;
            // ZB is emptied on every render and refilled further down only with items drawn in
            // place, never with absolutely positioned titles.
            m_viewXY.ZB.Clear();

            #endregion Create lists of titles and title containers

            foreach (AxisY axisY in m_viewXY.m_listYAxes)
			{
                // Series are visited per Y axis because vertical placement depends on that axis's
                // graph segment.
                IList<SeriesXY.SeriesBaseXY> listSeriesOfThisYAxis = m_viewXY.GetSeriesOfAxisY(axisY);

                float topLimit, bottomLimit;
                // The out values are the segment top and its height, so topLimit + bottomLimit is
                // the segment's bottom edge. With topLimit 40 and bottomLimit 200, a
                // bottom-aligned title anchors at 240 and a centered one at (80 + 200) / 2 = 140.
                axisY.GetGraphSegmentTopAndHeight(out topLimit, out bottomLimit);

                #region Draw series titles

                foreach (SeriesXY.SeriesBaseXY series in listSeriesOfThisYAxis)
                {
                    // baseTitle stays null for series types none of the branches below recognize,
                    // and that skips all later title work for them.
                    BorderedFilledTitle baseTitle = null;

                    #region Title drawing variable definitions
                    // Defaults for branches that do not override them: limited to the graph
                    // margins, drawn in place rather than absolutely, and not drawn unless the
                    // series is visible.
                    bool bLimitInsideGraphMargins = true;
                    bool bAbsolutePositioning = false;
                    bool bDrawTitleHere = false;
                    #endregion Title

                    // Only if series is visible.
                    if (series.m_bVisible)
                    {
                        // Visible series start out drawable. The PolygonSeries and Band branches,
                        // and any absolutely positioned title, turn this off again.
                        bDrawTitleHere = true;

                        #region Titles

                        // These five series types share SeriesTitle handling that anchors the
                        // title to the segment and margin edges. The same type test and cast chain
                        // is repeated further down to reach the title's LC container.
                        if (series is SeriesXY.PointLineSeriesBase || series is SeriesXY.BarSeries || series is SeriesXY.StockSeries || series is SeriesXY.IntensitySeriesBase || series is SeriesXY.LineCollection)
                        {
                            SeriesTitle seriesTitle = null;

                            #region Get seriesTitle

                            if (series is SeriesXY.PointLineSeriesBase)
                            {
                                seriesTitle = (series as SeriesXY.PointLineSeriesBase).m_title;
                            }
                            else if (series is SeriesXY.BarSeries)
                            {
                                seriesTitle = (series as SeriesXY.BarSeries).m_title;
                            }
                            else if (series is SeriesXY.StockSeries)
                            {
                                seriesTitle = (series as SeriesXY.StockSeries).m_title;
                            }
                            else if (series is SeriesXY.IntensitySeriesBase)
                            {
                                seriesTitle = (series as SeriesXY.IntensitySeriesBase).m_title;
                            }
                            else if (series is SeriesXY.LineCollection)
                            {
                                seriesTitle = (series as SeriesXY.LineCollection).m_title;
                            }

                            #endregion Get seriesTitle

                            // List choice has a fixed priority: a series limited to its stack
                            // segment wins over the title's own inside-margins flag, and
                            // everything else goes to the general list.
                            if (series.m_bLimitYToStackSegment)
                            {
                                listTitleContainersToDraw = stackSegmentTitleList;
                            }
                            else if (seriesTitle.m_bLimitInsideGraphMargins)
                            {
                                listTitleContainersToDraw = insideMarginsTitleList;
                            }
                            else
                            {
                                listTitleContainersToDraw = titleContainerList;
                            }

                            // A hidden title produces no item and no container. With auto
                            // placement enabled, PointLineSeriesBase and LineCollection series are
                            // still passed to GIC before the series is skipped.
                            if (!seriesTitle.m_bVisible)
                            {
                                if (!m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
                                {
                                    continue;
                                }
                                else if (series is SeriesXY.PointLineSeriesBase)
                                {
                                    m_viewXY.m_autoLabelLocator.GIC(series as SeriesXY.PointLineSeriesBase);
                                }
                                else if (series is SeriesXY.LineCollection)
                                {
                                    m_viewXY.m_autoLabelLocator.GIC(series as SeriesXY.LineCollection);
                                }
                                continue;
                            }
                            else
                            {
                                baseTitle = seriesTitle;
                                // Resetting m_rectDraw forces it to be rebuilt from this frame's
                                // layout further down, where it is only written while it is Empty.
                                seriesTitle.m_rectDraw = Rectangle.Empty;
                                // Absolute positioning needs auto placement on the title and
                                // either a locked auto position or, with the locator enabled, HB
                                // being false. Such titles skip the alignment code below, and
                                // their LC container is passed to EIC instead of being drawn.
                                bAbsolutePositioning = seriesTitle.m_bAutoPlacement && (seriesTitle.m_bLockAutoPosition || (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement && !(baseTitle.HB)));
                                if (!bAbsolutePositioning)
                                {
                                    // Only an Outer border moves the anchor inward by the border
                                    // width; any other style leaves the anchor on the margin line.
                                    bool bHasBorder = seriesTitle.m_border.m_style == BorderType.Outer;
                                    float fBorderWidth = seriesTitle.m_border.m_fWidth;
                                    bLimitInsideGraphMargins = seriesTitle.m_bLimitInsideGraphMargins;

                                    leftEdge = top = 0f;

                                    // Left starts one unit inside the left margin, Right one unit
                                    // inside the right margin, and Center halfway between them.
                                    // With m_iMarginLeft 50, m_iMarginRight 30 and SZ 800, the
                                    // center anchor is (50 + 800 - 30) / 2 = 410. Left maps to
                                    // Alignment.Far and Right to Alignment.Near.
                                    if (seriesTitle.m_enumHorizAlign == AlignmentHorizontal.Left)
                                    {
                                        leftEdge = m_viewXY.m_iMarginLeft + 1;
                                        if (bHasBorder)
                                        {
                                            leftEdge += fBorderWidth;
                                        }
                                        titleAlignment = Alignment.Far;
                                    }
                                    else if (seriesTitle.m_enumHorizAlign == AlignmentHorizontal.Center)
                                    {
                                        leftEdge = (m_viewXY.m_iMarginLeft + SZ - m_viewXY.m_iMarginRight) / 2;
                                        titleAlignment = Alignment.Center;
                                    }
                                    else
                                    {
                                        leftEdge = SZ - m_viewXY.m_iMarginRight - 1;
                                        if (bHasBorder)
                                        {
                                            leftEdge -= fBorderWidth;
                                        }
                                        titleAlignment = Alignment.Near;
                                    }

                                    // Top anchors at the segment top with Alignment.Far, and
                                    // Bottom at the segment bottom with Alignment.Near. Both are
                                    // pushed inward by an Outer border width.
                                    if (seriesTitle.m_enumVertAlign == AlignmentVertical.Top)
                                    {
                                        top = topLimit;
                                        if (bHasBorder)
                                        {
                                            top += fBorderWidth;
                                        }
                                        seriesTitleAlignment = Alignment.Far;
                                    }
                                    else if (seriesTitle.m_enumVertAlign == AlignmentVertical.Center)
                                    {
                                        // For a PolygonSeries centered horizontally, top keeps the
                                        // 0 assigned above instead of the segment middle.
                                        if ((series is SeriesXY.PolygonSeries) && seriesTitle.m_enumHorizAlign == AlignmentHorizontal.Center)
                                        {
                                            // Do nothing.
                                        }
                                        else
                                        {
                                            // This is topLimit + bottomLimit / 2 over a common
                                            // denominator: the vertical middle of the segment.
                                            top = (2f * topLimit + bottomLimit) / 2f;
                                        }
                                        seriesTitleAlignment = Alignment.Center;
                                    }
                                    else
                                    {
                                        top = topLimit + bottomLimit;
                                        if (bHasBorder)
                                        {
                                            top -= fBorderWidth;
                                        }
                                        seriesTitleAlignment = Alignment.Near;
                                    }

                                    // The title's offset is added after the alignment and border
                                    // insets, so it shifts the finished anchor rather than the
                                    // edge the anchor was measured from.
                                    leftEdge += seriesTitle.m_offset.m_iX;
                                    top += seriesTitle.m_offset.m_iY;

                                    drawLocation = new PointFloat(leftEdge, top);
                                }
                                else
                                {
                                    // Absolutely positioned titles are not drawn here. Only their
                                    // container is refreshed below and handed to EIC.
                                    bDrawTitleHere = false;
                                }
                            }
                        }
                        else if (series is SeriesXY.PolygonSeries)
                        {
                            // Polygon titles are never drawn in this method; only
                            // bAbsolutePositioning is worked out and the shared steps below run.
                            // Because item is cleared and no LC container is fetched for them,
                            // nothing reaches FIC, ZB or EIC.
                            bDrawTitleHere = false;

                            #region Get polyTitle

                            SeriesXY.PolygonSeries polygonSeries = (series as SeriesXY.PolygonSeries);
                            PolygonSeriesTitle polyTitle = polygonSeries.m_title;
                            baseTitle = polyTitle;
                            bAbsolutePositioning = polyTitle.m_bAutoPlacement && (polyTitle.m_bLockAutoPosition || (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement && !(baseTitle.HB)));

                            #endregion Get polyTitle
                        }
                        else if (series is SeriesXY.ConstantLine)
                        {
                            // A ConstantLine title uses the same list priority and horizontal
                            // anchors as the plain series, but its vertical anchor follows the
                            // line's value instead of the segment edges.
                            SeriesXY.ConstantLine constantLine = series as SeriesXY.ConstantLine;
                            SeriesTitle seriesTitle = constantLine.m_title;
                            if (series.m_bLimitYToStackSegment)
                            {
                                listTitleContainersToDraw = stackSegmentTitleList;
                            }
                            else if (seriesTitle.m_bLimitInsideGraphMargins)
                            {
                                listTitleContainersToDraw = insideMarginsTitleList;
                            }
                            else
                            {
                                listTitleContainersToDraw = titleContainerList;
                            }
                            baseTitle = seriesTitle;
                            bLimitInsideGraphMargins = seriesTitle.m_bLimitInsideGraphMargins;
                            bAbsolutePositioning = seriesTitle.m_bAutoPlacement && (seriesTitle.m_bLockAutoPosition || (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement && !(baseTitle.HB)));
                            if (!bAbsolutePositioning)
                            {
                                if (seriesTitle.m_enumHorizAlign == AlignmentHorizontal.Left)
                                {
                                    leftEdge = m_viewXY.m_iMarginLeft + 1; //This value sets the edge to be MarginSegmentX+BorderWidth
                                    if (seriesTitle.m_border.m_style == BorderType.Outer)
                                    {
                                        leftEdge += seriesTitle.m_border.m_fWidth;
                                    }
                                    titleAlignment = Alignment.Far;
                                }
                                else if (seriesTitle.m_enumHorizAlign == AlignmentHorizontal.Center)
                                {
                                    leftEdge = (m_viewXY.m_iMarginLeft + SZ - m_viewXY.m_iMarginRight) / 2;
                                    titleAlignment = Alignment.Center;
                                }
                                else
                                {
                                    leftEdge = SZ - m_viewXY.m_iMarginRight - 1;//This value sets the right edge to be limit - MarginSegmentX - BorderWidth
                                    if (seriesTitle.m_border.m_style == BorderType.Outer)
                                    {
                                        leftEdge -= seriesTitle.m_border.m_fWidth;
                                    }
                                    titleAlignment = Alignment.Near;
                                }
                                // JB.YFC receives the line value together with the segment top and
                                // height. Its result is rounded with MathRoutines.RoundToInt
                                // before the border and offset adjustments.
                                top = MathRoutines.RoundToInt(constantLine.JB.YFC(constantLine.m_dValue, topLimit, bottomLimit));
                                // The alignments are swapped relative to plain series while the
                                // border shifts stay the same: Top uses Alignment.Near and moves
                                // down by an Outer border width, and Bottom uses Alignment.Far and
                                // moves up.
                                if (seriesTitle.m_enumVertAlign == AlignmentVertical.Top)
                                {
                                    seriesTitleAlignment = Alignment.Near;
                                    if (seriesTitle.m_border.m_style == BorderType.Outer)
                                    {
                                        top += seriesTitle.m_border.m_fWidth;
                                    }
                                }
                                else if (seriesTitle.m_enumVertAlign == AlignmentVertical.Center)
                                {
                                    seriesTitleAlignment = Alignment.Center;
                                }
                                else
                                {
                                    seriesTitleAlignment = Alignment.Far;
                                    if (seriesTitle.m_border.m_style == BorderType.Outer)
                                    {
                                        top -= seriesTitle.m_border.m_fWidth;
                                    }
                                }

                                //hide value calc
                                if (constantLine.m_bLimitYToStackSegment)
                                {
                                    // The font is created through VLD only while m_fontWinforms is
                                    // null, and GC is filled from FJ only while it equals
                                    // Rectangle.Empty, so both are reused on later renders.
                                    if (baseTitle.m_font.m_fontWinforms == null)
                                    {
                                        baseTitle.m_font.VLD();
                                    }
                                    Font drawFont = baseTitle.m_font.m_fontWinforms;
                                    if (baseTitle.GC == Rectangle.Empty)
                                    {
                                        baseTitle.GC = m_rd.FJ(baseTitle.m_strTitleText, drawFont);
                                    }
                                    float fHalfTitleHeight = baseTitle.GC.Height / 2f;
                                    if ((top) < topLimit - fHalfTitleHeight || topLimit + bottomLimit + fHalfTitleHeight < top)
                                    {
                                        continue;
                                    }
                                }
                                leftEdge += seriesTitle.m_offset.m_iX;
                                top += seriesTitle.m_offset.m_iY;

                                drawLocation = new PointFloat(leftEdge, top);
                            }
                            else
                            {
                                bDrawTitleHere = false;
                            }
                        }
                        else if (series is SeriesXY.Band)
                        {
                            // Band titles are never drawn here. As with polygon titles, only
                            // bAbsolutePositioning is computed, and no LC container is fetched for
                            // them further down.
                            SeriesXY.Band band = series as SeriesXY.Band;
                            SeriesTitle seriesTitle = band.m_title;
                            bDrawTitleHere = false;

                            baseTitle = seriesTitle;
                            bAbsolutePositioning = seriesTitle.m_bAutoPlacement && (seriesTitle.m_bLockAutoPosition || (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement && !(baseTitle.HB)));
                        }
                        #endregion

                        // Variables topLimit, bottomLimit, leftEdge and top are ready to be used in title location assignment decisions.
                        if (baseTitle != null && baseTitle.m_bVisible)
                        {
                            // Only visible titles of a recognized type reach this point. Those
                            // with HB set while the locator is enabled are passed to KJC, and
                            // their PointLineSeriesBase or LineCollection series are passed to
                            // GIC.
                            if ((baseTitle.HB) && m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
                            {
                                m_viewXY.m_autoLabelLocator.KJC(baseTitle);
                                if (series is SeriesXY.PointLineSeriesBase)
                                {
                                    m_viewXY.m_autoLabelLocator.GIC(series as SeriesXY.PointLineSeriesBase);
                                }
                                else if (series is SeriesXY.LineCollection)
                                {
                                    m_viewXY.m_autoLabelLocator.GIC(series as SeriesXY.LineCollection);
                                }
                            }

                            // The font and GC are prepared lazily, in the same way as in the
                            // ConstantLine range check.
                            if (baseTitle.m_font.m_fontWinforms == null)
                            {
                                baseTitle.m_font.VLD();
                            }
                            Font drawFont = baseTitle.m_font.m_fontWinforms;
                            if (baseTitle.GC == Rectangle.Empty)
                            {
                                baseTitle.GC = m_rd.FJ(baseTitle.m_strTitleText, drawFont);
                            }

                            #region bAbsolutePositioning

                            // With HB set and no absolute positioning, KNC replaces drawLocation
                            // and may change both alignments through its ref parameters.
                            // m_rectDraw is cleared so it is rebuilt from that new location.
                            if (baseTitle.HB && !bAbsolutePositioning)
                            {
                                baseTitle.m_rectDraw = Rectangle.Empty;
                                drawLocation = KNC(baseTitle, ref seriesTitleAlignment, ref titleAlignment);
                            }
                            #endregion bAbsolutePositioning

                            double rotatedAngle = baseTitle.m_dAngle;
                            // The item carries the anchor, both alignments and the angle. GC is
                            // passed by reference, so the constructor can update the value cached
                            // on the title.
                            A.HH item = new A.HH(series, baseTitle, baseTitle.m_strTitleText, drawLocation, drawFont, baseTitle.m_color, titleAlignment, seriesTitleAlignment, rotatedAngle, ref baseTitle.GC);
                            // HZC turns the item into the point the title rectangle is centered
                            // on, with FJ supplied through a YC delegate. A GC of 100 by 20
                            // centered at (410, 60) gives a drawRect of (360, 50, 100, 20).
                            PointFloat relativeLocation = HZC(item, new YC(m_rd.FJ));
                            RectangleF drawRect = new RectangleF(relativeLocation.X - baseTitle.GC.Width / 2f, relativeLocation.Y - baseTitle.GC.Height / 2f, baseTitle.GC.Width, baseTitle.GC.Height);

                            // m_rectDraw is written only while Empty. Plain series titles and the
                            // KNC path reset it this frame, so other titles keep the rectangle set
                            // earlier. RRB runs each time it is rewritten.
                            if (baseTitle.m_rectDraw == Rectangle.Empty)
                            {
                                baseTitle.m_rectDraw = new Rectangle((int)drawRect.Left, (int)drawRect.Top, (int)drawRect.Width, (int)drawRect.Height);
                                baseTitle.RRB();
                            }

                            // Only titles flagged for in-place drawing and not absolutely
                            // positioned are drawn and queued. All others lose their item.
                            if (bDrawTitleHere && !bAbsolutePositioning)
                            {
                                // For a stack-segment series, SG is given the segment's vertical
                                // span, keeping X and width from TG, while OMC runs. The saved
                                // rectangle is restored right after.
                                RectangleF clippingRectangle = m_rd.TG();
                                if (series.m_bLimitYToStackSegment)
                                {
                                    m_rd.SG(new RectangleF(clippingRectangle.X, topLimit, clippingRectangle.Width, bottomLimit));
                                }
                                OMC(drawRect, new PointFloat(0.5f, 0.5f), baseTitle.m_fill, bLimitInsideGraphMargins, m_viewXY.DFB, baseTitle.m_dAngle, baseTitle.m_border.m_style, baseTitle.m_border.m_fWidth, baseTitle.m_border.m_color1, baseTitle.m_border.m_color2, false);
                                // GetHighlightColor is stored in item.F only for the title that is
                                // VB.Item and has highlighting other than None.
                                if (baseTitle == m_viewXY.VB.Item && baseTitle.m_mouseHighlight != MouseOverHighlight.None)
                                {
                                    item.F = GetHighlightColor(baseTitle);
                                }

                                if (series.m_bLimitYToStackSegment)
                                {
                                    m_rd.SG(clippingRectangle);
                                }
                                // Containers returned by the shadow's VRB are added to the list
                                // ahead of the item itself.
                                listTitleContainersToDraw.AddRange(baseTitle.m_shadow.VRB(item));
                                listTitleContainersToDraw.Add(item);
                            }
                            else
                            {
                                // Clearing item keeps undrawn titles out of FIC and ZB below.
                                item = null;
                            }

                            A.YE titleContainer = null;
                            // untransformedTitleRectangle copies m_rectDraw. It is only used when
                            // a new LC container has to be created.
                            RectangleF untransformedTitleRectangle = new RectangleF(baseTitle.m_rectDraw.Location, baseTitle.m_rectDraw.Size);

                            // Each SeriesTitle keeps one LC container across renders. It is
                            // created on first use; afterwards the container's A item is refreshed
                            // with the current color, angle, font, series, text and title. Unless
                            // the auto position is locked, F is reset to (NaN, NaN) and H is
                            // cleared each time.
                            if (series is SeriesXY.PointLineSeriesBase || series is SeriesXY.BarSeries || series is SeriesXY.StockSeries || series is SeriesXY.IntensitySeriesBase || series is SeriesXY.LineCollection)
                            {
                                SeriesTitle seriesTitle = null;
                                if (series is SeriesXY.PointLineSeriesBase)
                                {
                                    seriesTitle = (series as SeriesXY.PointLineSeriesBase).m_title;
                                }
                                else if (series is SeriesXY.BarSeries)
                                {
                                    seriesTitle = (series as SeriesXY.BarSeries).m_title;
                                }
                                else if (series is SeriesXY.StockSeries)
                                {
                                    seriesTitle = (series as SeriesXY.StockSeries).m_title;
                                }
                                else if (series is SeriesXY.IntensitySeriesBase)
                                {
                                    seriesTitle = (series as SeriesXY.IntensitySeriesBase).m_title;
                                }
                                else if (series is SeriesXY.LineCollection)
                                {
                                    seriesTitle = (series as SeriesXY.LineCollection).m_title;
                                }
                                if (seriesTitle.LC == null)
                                {
                                    seriesTitle.LC = new A.YE(new A.HH(series, seriesTitle, seriesTitle.m_strTitleText, new PointFloat(), drawFont, seriesTitle.m_color, Alignment.Center, Alignment.Center, seriesTitle.m_dAngle, ref untransformedTitleRectangle));
                                }
                                else
                                {
                                    seriesTitle.LC.A.F = seriesTitle.m_color;
                                    seriesTitle.LC.A.I = seriesTitle.m_dAngle;
                                    seriesTitle.LC.A.C = drawFont;
                                    seriesTitle.LC.A.K = series;
                                    seriesTitle.LC.A.A = seriesTitle.m_strTitleText;
                                    seriesTitle.LC.A.L = seriesTitle;
                                    if (!seriesTitle.m_bLockAutoPosition)
                                    {
                                        seriesTitle.LC.F = new PointDouble2D(Double.NaN, Double.NaN);
                                        seriesTitle.LC.H = null;
                                    }
                                }
                                titleContainer = seriesTitle.LC;
                            }
                            else if (series is SeriesXY.PolygonSeries)
                            {
                                // No title in this case.
                            }
                            else if (series is SeriesXY.ConstantLine)
                            {
                                // ConstantLine titles keep their LC container under the same
                                // create-or-refresh rule as the plain series.
                                SeriesXY.ConstantLine constantLine = series as SeriesXY.ConstantLine;
                                SeriesTitle seriesTitle = constantLine.m_title;
                                if (seriesTitle.LC == null)
                                {
                                    seriesTitle.LC = new A.YE(new A.HH(series, seriesTitle, seriesTitle.m_strTitleText, new PointFloat(), drawFont, seriesTitle.m_color, Alignment.Center, Alignment.Center, seriesTitle.m_dAngle, ref untransformedTitleRectangle));
                                }
                                else
                                {
                                    seriesTitle.LC.A.F = seriesTitle.m_color;
                                    seriesTitle.LC.A.I = seriesTitle.m_dAngle;
                                    seriesTitle.LC.A.C = drawFont;
                                    seriesTitle.LC.A.K = series;
                                    seriesTitle.LC.A.A = seriesTitle.m_strTitleText;
                                    seriesTitle.LC.A.L = seriesTitle;
                                    if (!seriesTitle.m_bLockAutoPosition)
                                    {
                                        seriesTitle.LC.F = new PointDouble2D(Double.NaN, Double.NaN);
                                        seriesTitle.LC.H = null;
                                    }
                                }
                                titleContainer = seriesTitle.LC;
                            }

                            // Absolutely positioned titles hand their container to EIC, while
                            // titles drawn in place hand their item to FIC and are recorded in ZB.
                            // Polygon and Band titles have no container, so in absolute mode
                            // nothing is passed for them.
                            if (bAbsolutePositioning)
                            {
                                if (titleContainer != null)
                                {
                                    m_viewXY.m_autoLabelLocator.EIC(titleContainer);
                                }
                            }
                            else
                            {
                                if (item != null)
                                {
                                    m_viewXY.m_autoLabelLocator.FIC(item);
                                    m_viewXY.ZB.Add(item);
                                }
                            }
                        }
                    }
                    else
                    {
                        // For a hidden series, the title of any recognized type is still passed to
                        // KJC. Unlike the visible path, GIC is not called here.
                        BorderedFilledTitle outTitle = null;
                        if (series is SeriesXY.PointLineSeriesBase)
                        {
                            outTitle = (series as SeriesXY.PointLineSeriesBase).m_title;
                        }
                        else if (series is SeriesXY.BarSeries)
                        {
                            outTitle = (series as SeriesXY.BarSeries).m_title;
                        }
                        else if (series is SeriesXY.StockSeries)
                        {
                            outTitle = (series as SeriesXY.StockSeries).m_title;
                        }
                        else if (series is SeriesXY.IntensitySeriesBase)
                        {
                            outTitle = (series as SeriesXY.IntensitySeriesBase).m_title;
                        }
                        else if (series is SeriesXY.ConstantLine)
                        {
                            outTitle = (series as SeriesXY.ConstantLine).m_title;
                        }
                        else if (series is SeriesXY.Band)
                        {
                            outTitle = (series as SeriesXY.Band).m_title;
                        }
                        else if (series is SeriesXY.PolygonSeries)
                        {
                            outTitle = (series as SeriesXY.PolygonSeries).m_title;
                        }
                        else if (series is SeriesXY.LineCollection)
                        {
                            outTitle = (series as SeriesXY.LineCollection).m_title;
                        }
                        if (outTitle != null)
                        {
                            m_viewXY.m_autoLabelLocator.KJC(outTitle);
                        }
                    }
                }
                #endregion Draw series titles
            }

            // The lists are drawn only after every axis has been processed. The general list goes
            // to QJ in one call, with SG left as it is.
            if (titleContainerList.Count > 0)
            {
                m_rd.QJ(titleContainerList);
            }

            RectangleF originalClipRectangle;
            if (stackSegmentTitleList.Count > 0)
            {
                // Each stack-segment title is drawn alone through LJ, with SG set to its series'
                // segment. When the series' JB is null, the span falls back to the area between
                // the top and bottom margins: with RZ 600, m_iMarginTop 40 and m_iMarginBottom 60,
                // it starts at 40 and has a height of 500.
                originalClipRectangle = m_rd.TG();
                foreach (A.HH titleContainer in stackSegmentTitleList)
                {
                    // K holds the series the item was built for. Items whose K is not a
                    // SeriesBaseXY are skipped.
                    SeriesXY.SeriesBaseXY seriesXY = titleContainer.K as SeriesXY.SeriesBaseXY;
                    if (seriesXY != null)
                    {
                        float topLimit = m_viewXY.m_iMarginTop;
                        float bottomLimit = RZ - topLimit - m_viewXY.m_iMarginBottom;
                        if (seriesXY.JB != null)
                        {
                            seriesXY.JB.GetGraphSegmentTopAndHeight(out topLimit, out bottomLimit);
                        }
                        m_rd.SG(new RectangleF(m_viewXY.DFB.X, topLimit, m_viewXY.DFB.Width, bottomLimit));
                        m_rd.LJ(titleContainer);
                    }
                }
                // The rectangle saved from TG before the loop is restored once all stack-segment
                // titles are drawn.
                m_rd.SG(originalClipRectangle);
            }

            if (insideMarginsTitleList.Count > 0)
            {
                // Inside-margin titles are drawn in one QJ call with SG set to m_viewXY.DFB, and
                // the saved rectangle is restored afterwards.
                originalClipRectangle = m_rd.TG();
                m_rd.SG(m_viewXY.DFB);
                m_rd.QJ(insideMarginsTitleList);
                m_rd.SG(originalClipRectangle);
            }
        }

		/// <summary>
		/// Draws the chart's own title m_title when it is visible. The anchor and alignments in TAB
		/// come from VMC and are reused across paints; they are recomputed when TAB is null or when
		/// the title is the view's VB.Item. The title is measured, centered through HZC like the
		/// series titles, boxed by OMC and drawn with its shadow through QJ. SG is set to
		/// RectangleF.Empty around this and restored at the end. For an XY view, GB receives axis
		/// values taken at TAB.C shifted by half of m_rectDraw.
		/// </summary>
		private void lightningChartUltimate_PaintChartTitlesHandler(ViewBase view)
		{
            if (m_title != null && m_title.m_bVisible)
            {
                if (m_title.A == null || m_title.B == null)
                {
                    m_title.SetSubNodeOwners(this);
                }
                RectangleF oldRect = m_rd.TG();
                m_rd.SG(RectangleF.Empty);
                m_title.m_rectDraw = Rectangle.Empty;
                // view may be null; in that case only a null TAB triggers VMC.
                if (TAB == null || (view != null && m_title == view.VB.Item))
                {
                    TAB = VMC(view);
                }
                List<A.HH> titleContainerList = new List<A.HH>();
                if (m_title.m_font.m_fontWinforms == null)
                {
                    m_title.m_font.VLD();
                }
                Font newFont = m_title.m_font.m_fontWinforms;
                if (m_title.GC == Rectangle.Empty)
                {
                    m_title.GC = m_rd.FJ(m_title.m_strTitleText, newFont);
                }
                A.HH chartTitle = new A.HH(m_title, m_title, m_title.m_strTitleText, TAB.C, newFont, m_title.m_color,
                    TAB.B, TAB.A, m_title.m_dAngle, ref m_title.GC);
                PointFloat relativeLocation = HZC(chartTitle, new YC(m_rd.FJ));
                RectangleF drawRect = new RectangleF(relativeLocation.X - m_title.GC.Width / 2f, relativeLocation.Y - m_title.GC.Height / 2f, m_title.GC.Width, m_title.GC.Height);
                // m_rectDraw is rebuilt on every paint from drawRect, truncating each coordinate
                // to int, and RRB follows.
                m_title.m_rectDraw = new Rectangle(new Point((int)drawRect.Location.X, (int)drawRect.Location.Y), new Size((int)drawRect.Size.Width, (int)drawRect.Size.Height));
                m_title.RRB();
                OMC(drawRect, new PointFloat(0.5f, 0.5f), m_title.m_fill, false, RectangleF.Empty, m_title.m_dAngle, m_title.m_border.m_style, m_title.m_border.m_fWidth, m_title.m_border.m_color1, m_title.m_border.m_color2, false);

                // As with series titles, the shadow containers come before the title item in the
                // list passed to QJ.
                titleContainerList.AddRange(m_title.m_shadow.VRB(chartTitle));
                if (view != null && m_title == view.VB.Item && m_title.m_mouseHighlight != MouseOverHighlight.None)
                {
                    chartTitle.F = GetHighlightColor(m_title);
                }

                if (view != null && view is Views.ViewXY.ViewXY)
                {
                    // The title's own IB and JB axes are used when set; otherwise the first X and
                    // Y axes of m_viewXY are used. GB is only updated when both axes are found.
                    AxisX xAxis = m_title.IB;
                    AxisY yAxis = m_title.JB;
                    if (xAxis == null && m_viewXY.m_listXAxes != null && 0 < m_viewXY.m_listXAxes.Count)
                    {
                        xAxis = m_viewXY.m_listXAxes[0];
                    }
                    if (yAxis == null && m_viewXY.m_listYAxes != null && 0 < m_viewXY.m_listYAxes.Count)
                    {
                        yAxis = m_viewXY.m_listYAxes[0];
                    }

                    if (xAxis != null && yAxis != null)
                    {
                        double valueX, valueY;
                        // The X call takes an int coordinate while the Y call takes the float
                        // directly. With TAB.C at (300, 20) and m_rectDraw 100 by 20, the values
                        // are read at X 350 and Y 30.
                        xAxis.CoordToValue((int)(TAB.C.X + m_title.m_rectDraw.Width / 2f), out valueX, false);
                        yAxis.CoordToValue(TAB.C.Y + m_title.m_rectDraw.Height / 2f, out valueY);
                        m_title.GB = new PointDouble2D(valueX, valueY);
                    }
                }

                titleContainerList.Add(chartTitle);
                // SG is set to RectangleF.Empty again right before QJ, and oldRect is restored
                // after drawing.
                m_rd.SG(RectangleF.Empty);
                m_rd.QJ(titleContainerList);
                m_rd.SG(oldRect); 
            }
		}
        /// <summary>
        /// Blink mode increments QZ on every call and returns CalcGradient between the title color
        /// and BZ, with 50 as the last argument. Every other mode inverts the RGB channels and
        /// keeps alpha.
        /// </summary>
        internal Color GetHighlightColor(BorderedFilledTitle highlightedTitle)
        {
            Color color = highlightedTitle.m_color;
            int iR = color.R;
            int iG = color.G;
            int iB = color.B;
            switch (highlightedTitle.m_mouseHighlight)
            {
                case MouseOverHighlight.Blink:
                    QZ++;
                    return ChartTools.CalcGradient(highlightedTitle.m_color, BZ, (double)50);

            }
            // Inverting a mid gray lands on nearly the same gray (128 becomes 127), so near-gray
            // colors return White. This applies when all channels are within 5 of red and red is
            // within 10 of 128: (126, 128, 130) gives White.
            int iCenter = 128;
            if ((Math.Abs(iR - iG) < 5 && Math.Abs(iR - iB) < 5) && Math.Abs(iR - iCenter) < 10)
            {
                return Color.White;
            }
            else
            {
                // Example: (200, 50, 0) becomes (55, 205, 255) with the same alpha.
                return Color.FromArgb(color.A, 255 - iR, 255 - iG, 255 - iB);
            }
        }
		/// <summary>
		/// Performs the automatic title locating and arrangement, if automatic placement is enabled.
		/// </summary>
        private void PerformAutoLocatorScrollingArrangement(bool bIsXAxisScrolling)
        {
            // Runs only when series title auto placement is enabled and PU has entries.
            // m_bXAxisScrolling is set before CalculateLocations, and IZ is switched to A.CG.A for
            // that call only and then restored.
            if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement && 0 < m_viewXY.m_autoLabelLocator.PU.Count)
            {
                A.CG tempstate = IZ;
                IZ = A.CG.A;
                m_viewXY.m_autoLabelLocator.m_bXAxisScrolling = bIsXAxisScrolling;
                m_viewXY.m_autoLabelLocator.CalculateLocations();
                IZ = tempstate;

                // IJC runs with SG set to m_viewXY.DFB, and the previous rectangle from TG is
                // restored afterwards.
                RectangleF oldRect = m_rd.TG();
                m_rd.SG(m_viewXY.DFB);
                m_viewXY.m_autoLabelLocator.IJC();
                m_rd.SG(oldRect);
            }
        }

		#endregion Private methods.
	}
}
