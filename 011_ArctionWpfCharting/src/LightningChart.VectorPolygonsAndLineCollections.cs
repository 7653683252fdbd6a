/*
 * Draws several parts of an XY view: the gap body of an X axis scale break, X axis title text
 * items, polygon series with their titles, and the paths of line collections. Polygon and line
 * collection drawing follow the same clip sequence: set the graph clip rectangle either before or
 * after combining the geometry from dmxbr, draw, then call qpnho when clip areas were applied.
 * Polygon titles are either handed to the auto label locator or added to m_viewXY.cjkre, and dmxbs
 * draws such an item with its background and shadows. dmxbu and dmxbv build a fill path after
 * reducing runs of points that lie outside the margins.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Titles;

namespace Arction.Wpf.Charting
{

    public sealed partial class LightningChart
    {

        /// <summary>
        /// Draws the body of one scale break on an X axis. It first finds the gap's horizontal
        /// pixel extent. Without a break guide, the gap runs from the graph edge to the pixel that
        /// axis.cuike returns for the break end. With a guide, it starts at an edge of
        /// breakGuide.jrdul and spans m_dGap pixels. In every branch right minus left equals width.
        /// For that extent, Fill draws a rectangle, the two diagonal styles draw hatch lines
        /// clipped to the graph, and any other style except NoFill posts an information message.
        /// </summary>
        private void dmxbo(AxisX axis, fxplx breakGuide, ScaleBreak scaleBreak)
        {
            // top and bottom are the vertical limits of the graph rectangle cjkro. The hatch lines
            // are generated across this height.
            float top = m_viewXY.cjkro.Y;
            float bottom = m_viewXY.cjkro.Bottom;
            float left = 0f;
            float right = 0f;


            // This starting width is used unchanged only in the guide branches. Both no-guide
            // branches recompute it from the axis coordinate.
            float width = Convert.ToSingle(scaleBreak.m_dGap);
            if (breakGuide == null) // Draw gap body in the quadrant of the axis
            {
                if (axis.m_bReversed) // Axis reversed to right to left
                {
                    right = m_viewXY.cjkro.Right - 1;                                                      // Right
                    // Reversed axis: the gap reaches from the right edge leftward to the break
                    // end. For example, right 799 and an end coordinate of 700 give width 99 and
                    // left 700.
                    width = Convert.ToSingle(right - axis.cuike(scaleBreak.m_dEnd, false, null));         // Width
                    left = right - width;  // Left
                }
                else // Normal left to right
                {
                    left = m_viewXY.cjkro.X;                                              // Left
                    // Normal axis: the gap reaches from the left edge to the break end. For
                    // example, left 50 and an end coordinate of 150 give width 100 and right 150.
                    width = Convert.ToSingle(axis.cuike(scaleBreak.m_dEnd, false, null) - left);  // Width
                    right = left + width;  // Right
                }
            }
            else // Draw gap using scale break guides
            {
                if (axis.m_bReversed) // Axis reversed to right to left
                {
                    // On a reversed axis the gap sits to the left of the guide's left edge, with
                    // the full m_dGap width.
                    left = breakGuide.jrdul.Left - width;    // Left
                    right = breakGuide.jrdul.Left;    // Right
                }
                else // Normal left to right
                {
                    left = breakGuide.jrdul.Right;
                    // In the normal direction one pixel is taken off the width. For example, a gap
                    // of 10 placed at guide right 300 gives left 300 and right 309.
                    width--;
                    right = left + width;
                }
            }

            if (scaleBreak.m_style == AxisRangeGapStyle.Fill) // Fill style
            {
                RectangleRD rectGap = new RectangleRD();
                rectGap.X = left;
                rectGap.Width = width;
                rectGap.Y = m_viewXY.cjkro.Y;
                // The height is one less than the graph height so the rectangle stays inside the
                // graph's bottom edge.
                rectGap.Height = m_viewXY.cjkro.Height - 1;

                // A zero or negative width draws nothing. This happens, for example, when the
                // break end maps at or before the graph's left edge.
                if (rectGap.Width > 0)
                {
                    dmxch(rectGap, scaleBreak.m_fill, true);
                }
            }
            else if (scaleBreak.m_style == AxisRangeGapStyle.DiagonalLineDown || scaleBreak.m_style == AxisRangeGapStyle.DiagonalLineUp)
            {
                // The first line starts m_dGap pixels above the top, so slanted lines also cover
                // the top edge. The point count is floor((bottom - y) / spacing + 1) lines, two
                // points each. For example, top 0, gap 10, bottom 100 and spacing 20 give y = -10,
                // (110 / 20) + 1 = 6.5, so 6 lines and 12 points.
                float spacing = Convert.ToSingle(scaleBreak.m_dDiagonalLineSpacing);
                float y = Convert.ToSingle(top - scaleBreak.m_dGap);

                Arction.RenderingDefinitions.PointFloat[] arrPoints = new Arction.RenderingDefinitions.PointFloat[(int)(((bottom - y) / spacing) + 1f) * 2];
                // For DiagonalLineUp each line starts one width lower and rises by width, so both
                // styles slope by the same amount.
                if (scaleBreak.m_style == AxisRangeGapStyle.DiagonalLineUp)
                    y = y + width;

                // Each pair of points is one segment from left to right. Because right - left
                // equals width and the vertical change is also width, every hatch line runs at 45
                // degrees in pixel units.
                for (int i = 0; i < arrPoints.Length / 2; i++)
                {
                    arrPoints[i * 2].X = left;
                    arrPoints[i * 2].Y = y;
                    arrPoints[i * 2 + 1].X = Convert.ToSingle(right);
                    if (scaleBreak.m_style == AxisRangeGapStyle.DiagonalLineDown)
                        arrPoints[i * 2 + 1].Y = y + width;
                    else
                        arrPoints[i * 2 + 1].Y = y - width;
                    y += spacing;
                }

                // The point pairs and the break's line style are turned into one geometry by
                // qpnhw. That geometry is drawn and disposed below, only when the clamped extent
                // is not empty.
                fxpqn geometry = wtenx.qpnhw(arrPoints, true, Convert.ToSingle(scaleBreak.m_lineStyle.m_dWidth),
                 scaleBreak.m_lineStyle.m_enumPattern, scaleBreak.m_lineStyle.m_iPatternScale,
                 scaleBreak.m_lineStyle.m_enumAntiAliasing, scaleBreak.m_lineStyle.cjkkv,
                 scaleBreak.m_lineStyle.cjkkw, false, false);

                //reduce gap body to graph area, vertical.
                if (m_viewXY.cjkro.Right < right)
                    right = m_viewXY.cjkro.Right;
                // Clamping after the geometry is built lets the lines run past the graph while the
                // clip rectangle below cuts them at its edges.
                if (left < m_viewXY.cjkro.Left)
                    left = m_viewXY.cjkro.Left;


                // If clamping leaves no horizontal extent, for example when the gap lies
                // completely left of the graph, nothing is drawn.
                if (left < right)
                {
                    // The current clip rectangle is saved and restored afterwards, so the narrowed
                    // clip used for the hatch does not affect later drawing.
                    RectangleRD rectOld = wtenx.qpnie();
                    // The clip spans the clamped gap horizontally and the graph height less one
                    // pixel vertically.
                    wtenx.qpnif(new RectangleRD(left, top, right - left, bottom - top - 1f));
                    wtenx.qpnhr(geometry, true);
                    geometry.Dispose();
                    wtenx.qpnif(rectOld); // Restore original

                }
            }
            else if (scaleBreak.m_style != AxisRangeGapStyle.NoFill)
                dmwob(MessageSeverity.Information, MessageType.InvalidPropertySetting, this, String.Format(fxpqt.yfrbm(25277), scaleBreak.m_style), String.Empty, false, null);
        }

        /// <summary>
        /// Builds the draw item for an X axis title. It appends the title's shadow items and then
        /// the main item to items, and returns the main item. The vertical anchor is derived from
        /// axisPosition and the title distance. The horizontal anchor comes from the view margins
        /// or from a data value on the axis. When renderCoordinates is true and the title has an
        /// outer border, Bottom, Top, Left and Right anchors move outward or inward by the border
        /// width.
        /// </summary>
        private BatchTextDrawItem dmxbp(AxisX axis, AxisXTitle title, float axisPosition, ref List<BatchTextDrawItem> items, bool renderCoordinates = false)
        {

            // Proper values for vertical alignment
            float y;
            // Despite its name, intVerticalAlign receives the x coordinate of the title anchor.
            int intVerticalAlign;
            Alignment vertAlign;
            if (title.m_enumVertAlign == XAxisTitleAlignmentVertical.Bottom)
            {
                // Bottom: the anchor lies below the axis by the distance plus one pixel, with Far
                // alignment. For example, axisPosition 400 and distance 5 give y 406, or 408 with
                // a 2-pixel outer border in render coordinates.
                y = axisPosition + title.m_iDistanceFromAxis + 1;
                vertAlign = Alignment.Far;
                // Adjust y location only for render coordinates
                if (renderCoordinates && title.m_border != null && title.m_border.m_style == BorderType.Outer)
                    y += (float)title.m_border.m_dWidth;
            }
            else if (title.m_enumVertAlign == XAxisTitleAlignmentVertical.Center)
            {
                y = axisPosition;
                vertAlign = Alignment.Center;
            }
            else
            {
                // Every value other than Bottom or Center falls through here, placing the title
                // above the axis by the distance plus one.
                y = axisPosition - title.m_iDistanceFromAxis - 1;
                vertAlign = Alignment.Near;
                // Adjust y location only for render coordinates
                if (renderCoordinates && title.m_border != null && title.m_border.m_style == BorderType.Outer)
                    y -= (float)title.m_border.m_dWidth;
            }

            // Proper values for horizontal alignment
            Alignment horizAlign;
            if (title.m_enumHorizAlign == XAxisTitleAlignmentHorizontal.Left)
            {
                // Left: the anchor is one pixel inside the left margin, with Far alignment.
                intVerticalAlign = m_viewXY.m_iMarginLeft + 1;
                horizAlign = Alignment.Far;
                // Adjust x location only for render coordinates
                if (renderCoordinates && title.m_border != null && title.m_border.m_style == BorderType.Outer)
                    intVerticalAlign += (int)title.m_border.m_dWidth;
            }
            else if (title.m_enumHorizAlign == XAxisTitleAlignmentHorizontal.Center)
            {
                // Center: midway between the margins, using integer division. For example, margin
                // left 60, wtefr 800 and margin right 20 give (60 + 800 - 20) / 2 = 420.
                intVerticalAlign = (m_viewXY.m_iMarginLeft + wtefr - m_viewXY.m_iMarginRight) / 2;
                horizAlign = Alignment.Center;
            }
            else if (title.m_enumHorizAlign == XAxisTitleAlignmentHorizontal.Right)
            {
                // Right: the anchor is one pixel inside the right margin, with Near alignment.
                intVerticalAlign = wtefr - m_viewXY.m_iMarginRight - 1;
                horizAlign = Alignment.Near;
                // Adjust x location only for render coordinates
                if (renderCoordinates && title.m_border != null && title.m_border.m_style == BorderType.Outer)
                    intVerticalAlign -= (int)title.m_border.m_dWidth;
            }
            else
            {
                // Any other horizontal alignment centres the title on the coordinate of
                // m_dAlignToValue on this axis.
                intVerticalAlign = (int)axis.ValueToCoord(title.m_dAlignToValue, true);
                horizAlign = Alignment.Center;
            }

            // y is rounded to the nearest pixel by adding 0.5 and truncating. x is already an
            // integer.
            PointFloat location = new PointFloat(intVerticalAlign, (int)(y + 0.5f));

            //Special case
            if (title.cjklq)
                location = dmxby(title, ref vertAlign, ref horizAlign);

            // title.cjkzk is passed by ref, so the item and the title share that rectangle value.
            BatchTextDrawItem itemMain = new BatchTextDrawItem(title, title, title.m_strTitleText, location, title.cjkkm, title.cjkkl, horizAlign, vertAlign, title.m_dAngle, ref title.cjkzk);
            // Only the title stored in m_viewXY.cjkoz.axugp gets a colour from dmwwb, and only
            // when its highlight mode is not None.
            if (title == m_viewXY.cjkoz.axugp && title.m_mouseHighlight != MouseOverHighlight.None)
                itemMain.m_color = dmwwb(title);

            // Measured draw item rect
            itemMain.m_rectFTextMeasured = wtejf(title.m_strTitleText, title.cjkkm);

            // Prepend text shadow items according to the shadow style
            items.AddRange(title.m_shadow.gwxpa(itemMain));
            // The main item is added after its shadow items, so the shadows come first in the
            // list. items is appended to, never cleared.
            items.Add(itemMain);
            return itemMain;
        }

        /// <summary>
        /// Draws polygon series assigned to axisX in one of two phases. The wayqn order draws only
        /// series with m_bBehind set and also clears the positioned-label list cjkre. Any other
        /// order draws only series without m_bBehind. For each drawn series it scales the data into
        /// the segment of its Y axis, clips, fills and optionally outlines the polygon. It then
        /// places the series title. A ChartException is thrown when tfaei or tfaej returns false
        /// for a series with valid axis indexes.
        /// </summary>
        private void dmxbq(AxisX axisX, fxpkc order, double xMin, double xMax, int pass, RectangleRD rectGraph)
        {

            // Clear on top
            if (order == fxpkc.wayqn)
                m_viewXY.cjkre.Clear();

            // Main layout passes it is null
            int intPolygonSeriesCount = m_viewXY.m_listPolygonSeries != null ? m_viewXY.m_listPolygonSeries.Count : 0;

            // Has any Polygon series?
            if (intPolygonSeriesCount < 1)
                return;

            // The original graph rectangle is kept so that each series starts from the full area,
            // even after a previous series narrowed rectGraph.
            RectangleRD rectOrigGraph = new RectangleRD(rectGraph.Location, rectGraph.Size);

            // Y axes layout style
            YAxesLayout enumYLayout = YAxesLayout.Layered;
            // Without an axis layout object, the Y layout defaults to Layered, where no segment
            // limiting happens.
            if (m_viewXY.m_axisLayout != null)
                enumYLayout = m_viewXY.m_axisLayout.m_YAxesLayout;

            // All polygon series per X axis
            for (int i = 0; i < intPolygonSeriesCount; i++)
            {
                // Series with a negative X or Y axis index are skipped without marking their
                // title.
                PolygonSeries polySeries = m_viewXY.m_listPolygonSeries[i];

                // any valid assign axis?
                if (polySeries.m_iAssignXAxisIndex >= 0 && polySeries.m_iAssignYAxisIndex >= 0)
                {

                    // When ompaj returns false, yvwgk is called before the axis references cjklr
                    // and cjkls are read.
                    if (!polySeries.ompaj(m_viewXY)) // Lazy assign
                        polySeries.yvwgk(m_viewXY);

                    // These checks run before the phase and visibility filters, so they can throw
                    // even for series that would not be drawn in this call.
                    if (m_viewXY.tfaei(polySeries) == false) // Is Assigned X Axis visible?
                        throw new ChartException(this, MessageType.InvalidAxisIndexForSeries,
                            fxpqt.yfrbm(24943), false);

                    // Same check for the Y axis, with its own message.
                    if (m_viewXY.tfaej(polySeries) == false) // Is Assigned Y Axis visible?
                        throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, fxpqt.yfrbm(24877), false);

                    // Without both axis references the series is not drawn, and its title is
                    // marked as used at the end of this branch.
                    if (polySeries.cjklr != null && polySeries.cjkls != null)
                    {
                        // Any sorting needed
                        if (order == fxpkc.wayqn && polySeries.m_bBehind == true)
                        { }
                        else if (order != fxpkc.wayqn && polySeries.m_bBehind == false)
                        { }
                        else // Otherwise nothing to draw!
                            continue;

                        // Filter Visible
                        if (polySeries.m_bVisible == false)
                        {
                            // Mark as used, but invisible title!
                            m_viewXY.m_autoLabelLocator.obqle(polySeries.m_title);
                            // Invisible series still have their title marked as used, so the auto
                            // label locator does not place it.
                            continue;
                        }

                        // Get is scroll mode on?
                        bool boolScrollEnabled = false;
                        // ompas reports scroll mode through its ref argument. Series in scroll
                        // mode are skipped in this method.
                        polySeries.ompas(ref boolScrollEnabled);

                        // For the assigned axis only, and not in scroll mode
                        if (polySeries.cjklr != axisX || boolScrollEnabled)
                            continue;

                        // Set ranges, scale 0 .. 100
                        // Pass limited graph area rect to work with due calculations:
                        // YAxesLayout.Stacked, YAxesLayout.Segmented
                        AxisY axisY = polySeries.cjkls;

                        // rectGraph is reset for every series because the segment limiting below
                        // may have narrowed it for an earlier one.
                        rectGraph = rectOrigGraph;
                        float segmentTop;
                        float segmentHeight;
                        // The Y axis segment top and height are needed both for the optional clip
                        // limit and for scaling through yvwga.
                        axisY.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
                        // Limiting applies only in Stacked or Segmented layouts. The segment
                        // rectangle is intersected with the original area, so it never extends
                        // past the graph.
                        if (polySeries.m_bLimitYToStackSegment)
                        {
                            if (enumYLayout == YAxesLayout.Stacked || enumYLayout == YAxesLayout.Segmented)
                            {
                                // The segment top and height are truncated to whole pixels here.
                                rectGraph = new RectangleRD(
                                    rectOrigGraph.Left,
                                    (int)segmentTop,
                                    rectOrigGraph.Width,
                                    (int)segmentHeight);

                                rectGraph.Intersect(rectOrigGraph);
                            }
                        }

                        // Scales the series for the current segment and X range. The point data
                        // cjljm, the rectangles cjljh and the point cjljk are read only after this
                        // call.
                        polySeries.yvwga(
                            segmentTop,
                            segmentHeight,
                            xMin, // Values to scale [X min, X max]
                            xMax, // Values to scale [Y min, Y max]
                            0,
                            m_viewXY.cjkrp
                            );

                        // This draw started
                        polySeries.cjkkz = true;

                        // Get what segment needs to be drawn
                        int segmentIndex = polySeries.yvwgi();

                        // Process clipping
                        if (polySeries.cjljj == true)
                        {
                            // Order of clipping depends on wtenw.yphqk. When it is not wayrw, the
                            // graph rectangle is set before the clip-area geometry is combined.
                            // Otherwise it is set after.
                            bool clipBeforeAxisRanges = !(wtenw.yphqk == fxpkg.wayrw);
                            if (clipBeforeAxisRanges)
                            {
                                // With clipBeforeAxisRanges the graph rectangle clip is applied
                                // first.
                                wtenx.qpnif(rectGraph);
                            }
                            // Series with clip areas get extra geometry. A rectangle over the
                            // whole chart (0, 0, wtefr, wtefq) and the strips from dmxbr are
                            // passed through qpnhl, qpnhk, qpnhn and qpnhm in that order. Each
                            // such call is paired with qpnho after drawing.
                            if (polySeries.cjljn != null)
                            {
                                // The clip strips are built from the series' ClipArea list for the
                                // current X range and Y segment.
                                fxpqn negAxRangeClip = dmxbr(polySeries, xMin, xMax, segmentTop, segmentHeight);
                                // A full-chart rectangle geometry is combined with the strip
                                // geometry in the sequence below.
                                fxpqn fullAreaClip = wtenx.qpnib(new RectangleRD(0, 0, wtefr, wtefq),
                                    0, ColorRD.White, ColorRD.White, 0);
                                wtenx.qpnhl();
                                wtenx.qpnhk(fullAreaClip);
                                wtenx.qpnhn(negAxRangeClip);
                                wtenx.qpnhm();
                            }

                            // When the axis ranges come first, the graph rectangle is set only
                            // after the clip-area geometry.
                            if (!clipBeforeAxisRanges)
                            {
                                wtenx.qpnif(rectGraph);
                            }

                            // An empty or missing point array skips both fill and border, but the
                            // title below is still handled.
                            if (polySeries.cjljm != null && polySeries.cjljm.Length > 0)
                            { //if there is something to draw...

                                // The fill path uses a solid brush in the series fill colour and
                                // is disposed after drawing.
                                fxpqn graphicsPathFill = new fxpqn(fxpqn.pfljl.spctt);
                                graphicsPathFill.bloof(polySeries.cjljm);
                                graphicsPathFill.tjphx = new System.Drawing.SolidBrush(polySeries.m_fill.cjkkl.ToWinFormsColor());

                                wtenx.qpnhr(graphicsPathFill, true);

                                // The border path is built from the same points with the series
                                // line style, drawn and disposed before the fill path is disposed.
                                if (polySeries.m_bBorderVisible == true)
                                {
                                    //Draw lines
                                    fxpqn graphicsPathLine = wtenx.qpnhv(polySeries.cjljm, false, polySeries.m_lineStyle, true);
                                    wtenx.qpnhr(graphicsPathLine, true);
                                    graphicsPathLine.Dispose();
                                }

                                graphicsPathFill.Dispose();
                            }

                            // qpnho is called only when clip areas were set up above, matching the
                            // earlier sequence.
                            if (polySeries.cjljn != null)
                            {
                                wtenx.qpnho();
                            }


                            // Draw title or append it to auto placement
                            if (polySeries.m_title.m_bVisible)
                            {
                                // Auto locating allowed for the title?  Movable will turn this off.
                                bool booAutoLocate = polySeries.m_title.m_bAutoPlacement && m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement;

                                // The title anchor is computed from the series rectangle
                                // cjljh[segmentIndex] or from the point cjljk. horizAlign and
                                // vertAlign start as Center, and no branch here sets another
                                // value.
                                PolygonSeriesTitle title = polySeries.m_title;
                                Alignment vertAlign = Alignment.Center;
                                Alignment horizAlign = Alignment.Center;

                                PointFloat location = new PointFloat(0, 0);
                                bool haveBorder = title.m_border.m_style == BorderType.Outer;
                                // lw is the border width. With an outer border it moves Left and
                                // Top anchors inward by lw and Right and Bottom anchors inward
                                // from the far edge.
                                float lw = (float)title.m_border.m_dWidth;
                                float x = 0;
                                float y = 0;
                                if (polySeries.m_title.m_enumHorizAlign == PolygonTitleAlignmentHorizontal.Left)
                                {
                                    x = polySeries.cjljh[segmentIndex].Left;
                                    if (haveBorder)
                                        x += lw;
                                }
                                else if (polySeries.m_title.m_enumHorizAlign == PolygonTitleAlignmentHorizontal.Right)
                                {
                                    // Right: the far edge of the rectangle. For example, Left 100,
                                    // Width 60 and a 2-pixel outer border give x 158, and an
                                    // m_offset.m_iX of 3 then gives 161.
                                    x = polySeries.cjljh[segmentIndex].Left + polySeries.cjljh[segmentIndex].Width;
                                    if (haveBorder)
                                        x -= lw;
                                }
                                else if (polySeries.m_title.m_enumHorizAlign == PolygonTitleAlignmentHorizontal.Center)
                                {
                                    x = polySeries.cjljh[segmentIndex].Left + polySeries.cjljh[segmentIndex].Width / 2f;
                                    horizAlign = Alignment.Center;
                                }
                                else if (polySeries.m_title.m_enumHorizAlign == PolygonTitleAlignmentHorizontal.CenterOfGravity)
                                {
                                    // CenterOfGravity takes x and y from cjljk instead of the
                                    // rectangle.
                                    x = polySeries.cjljk.X;
                                    horizAlign = Alignment.Center;
                                }

                                if (polySeries.m_title.m_enumVertAlign == PolygonTitleAlignmentVertical.Top)
                                {
                                    y = polySeries.cjljh[segmentIndex].Top;
                                    if (haveBorder)
                                        y += lw;
                                }
                                else if (polySeries.m_title.m_enumVertAlign == PolygonTitleAlignmentVertical.Bottom)
                                {
                                    y = polySeries.cjljh[segmentIndex].Top + polySeries.cjljh[segmentIndex].Height;
                                    if (haveBorder)
                                        y -= lw;
                                }
                                else if (polySeries.m_title.m_enumVertAlign == PolygonTitleAlignmentVertical.Center)
                                {
                                    y = polySeries.cjljh[segmentIndex].Top + polySeries.cjljh[segmentIndex].Height / 2f;
                                    vertAlign = Alignment.Center;
                                }
                                else if (polySeries.m_title.m_enumVertAlign == PolygonTitleAlignmentVertical.CenterOfGravity)
                                {
                                    y = polySeries.cjljk.Y;
                                    vertAlign = Alignment.Center;
                                }

                                // The user offset is added after the alignment, whichever
                                // alignment was chosen.
                                x += title.m_offset.m_iX;
                                y += title.m_offset.m_iY;
                                location = new PointFloat(x, y);

                                // Find bounding rectangle
                                SharedFont sharedFont = title.cjkkm;

                                // The title is measured only when cjkzk is Empty. dmxbs resets it
                                // to Empty after drawing, so each draw measures again. This
                                // measurement is the one available to dmxby.
                                if (title.cjkzk == RectangleRD.Empty)
                                    title.cjkzk = wtejf(title.m_strTitleText, sharedFont);

                                // Proper values for vertical/horizontal alignment
                                if (title.cjklq)
                                    location = dmxby(title, ref vertAlign, ref horizAlign);

                                // The displayed title uses 90% of the title font size, for example
                                // 10 becomes 9. The smaller font is stored in cjkzm and cjkzk is
                                // measured again with it, so the item and dmxbs use the same font.
                                SharedFont sharedFontLegendDisplay = new SharedFont(sharedFont, sharedFont.Size * 0.9f);
                                title.cjkzm = sharedFontLegendDisplay;
                                title.cjkzk = wtejf(title.m_strTitleText, sharedFontLegendDisplay);
                                BatchTextDrawItem itemMain2 =
                                    new BatchTextDrawItem(polySeries, title, title.m_strTitleText, location, sharedFontLegendDisplay, title.cjkkl, horizAlign, vertAlign, title.m_dAngle, ref title.cjkzk);

                                // Measured draw item rect ot user may receive from user space
                                itemMain2.m_rectFTextMeasured = wtejf(title.m_strTitleText, sharedFontLegendDisplay);


                                // Correction
                                PointFloat pnBefore = dmwph(itemMain2, wtejf);
                                RectangleRD rect = new RectangleRD(
                                    pnBefore.X - title.cjkzk.Width * 0.5f,
                                    pnBefore.Y - title.cjkzk.Height * 0.5f,
                                    title.cjkzk.Width,
                                    title.cjkzk.Height);

                                title.cjkzq = new RectangleRD((int)(rect.Left), (int)rect.Top, (int)(rect.Width), (int)(rect.Height));

                                // Auto placement is used only when both the title and the locator
                                // allow it and cjklq is false. Otherwise the item goes to the
                                // positioned list cjkre.
                                if (booAutoLocate == true && !title.cjklq)
                                {
                                    m_viewXY.m_autoLabelLocator.obqjk(new fxpmy(itemMain2));
                                }
                                else
                                {
                                    // Add the label to positioned items.
                                    m_viewXY.cjkre.Add(itemMain2);
                                }
                            }
                            else // Mark as used, but invisible title!
                                m_viewXY.m_autoLabelLocator.obqle(polySeries.m_title);
                        }
                        else // Mark as used, but invisible title!
                            m_viewXY.m_autoLabelLocator.obqle(polySeries.m_title);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the clip geometry for a series from its ClipArea list. X-direction areas become
        /// vertical strips and Y-direction areas become horizontal strips. Each strip is stored as
        /// two points, one corner at each end, and the strips extend one pixel beyond the graph
        /// rectangle cjkro. It returns null when there is no list, no X or Y axis, or an empty
        /// list. When no area overlaps the visible ranges, it returns a geometry with no points.
        /// </summary>
        private fxpqn dmxbr(SeriesBaseXY series, double xMin, double xMax, float segmentTop, float segmentHeight)
        {
            // Only ClipArea entries with direction X or Y are used. Entries with another direction
            // are ignored.
            ClipArea[] negAxRange = series.cjljn;
            if (negAxRange == null || series.cjklr == null || series.cjkls == null)
            {
                return null;
            }
            int length = negAxRange.Length;
            if (length == 0)
            {
                return null;
            }
            double AxMin = series.cjkls.m_dMinimum;
            double AxMax = series.cjkls.m_dMaximum;
            fxpqn gp = new fxpqn(fxpqn.pfljl.spcts);
            // Each range array has room for two values per entry. The arrays are shrunk to the
            // kept count before conversion.
            double[] rangeAx = new double[length * 2];
            double[] rangeAy = new double[length * 2];
            int xCount = 0;
            int yCount = 0;
            for (int i = 0; i < length; i++)
            {
                double first = negAxRange[i].Begin;
                double second = negAxRange[i].End;
                ClipDirection dir = negAxRange[i].ClipDirection;

                if (dir == ClipDirection.X)
                {
                    // An X entry is kept when some end is at or above xMin and some end is at or
                    // below xMax. For example, with a range of 0 to 10, [-5, 3] is kept while [12,
                    // 20] and [-5, -1] are dropped.
                    if ((first >= xMin || second >= xMin) && (first <= xMax || second <= xMax))
                    {
                        rangeAx[xCount++] = first;
                        rangeAx[xCount++] = second;

                    }
                }
                else if (dir == ClipDirection.Y)
                {
                    // Y entries are tested in the same way against the Y axis minimum and maximum,
                    // not against the segment.
                    if (first >= AxMin || second >= AxMin)
                    {
                        if (first <= AxMax || second <= AxMax)
                        {
                            rangeAy[yCount++] = first;
                            rangeAy[yCount++] = second;

                        }
                    }
                }
            }

            float[] securedX = null;
            float[] securedY = null;
            // Both counts are even, so this array holds exactly one point per kept range value,
            // two per strip.
            PointFloat[] segments = new PointFloat[(xCount + yCount) / 2 * 2];
            int segmentCount = 0;
            // The strip limits lie one pixel outside the graph rectangle on each side, so edge
            // pixels are covered too.
            float minY = m_viewXY.cjkro.Top - 1;
            float maxY = m_viewXY.cjkro.Bottom + 1;
            float minX = m_viewXY.cjkro.Left - 1;
            float maxX = m_viewXY.cjkro.Right + 1;

            if (xCount > 0)
            {
                // The array is resized only when some entries were dropped, so cuiki receives
                // exactly the kept pairs.
                if (xCount != length * 2) System.Array.Resize<double>(ref rangeAx, xCount);
                // cuiki turns the X values into pixel values for the current range. Each pair is
                // then ordered so start is the smaller value, which handles reversed entries and
                // reversed axes alike.
                securedX = series.cjklr.cuiki(rangeAx, xMin, xMax);
                for (int j = 0; j < xCount; j += 2)
                {
                    float start;
                    float end;
                    if (securedX[j] < securedX[j + 1])
                    {
                        start = securedX[j];
                        end = securedX[j + 1];
                    }
                    else
                    {
                        start = securedX[j + 1];
                        end = securedX[j];
                    }

                    // dmwup adjusts start and end by reference before they become the left and
                    // right edges of a full-height strip.
                    dmwup(ref start, ref end);//clip inside chart area
                    segments[segmentCount].X = start;
                    segments[segmentCount++].Y = minY;
                    segments[segmentCount].X = end;
                    segments[segmentCount++].Y = maxY;
                }
            }
            if (yCount > 0)
            {
                if (yCount != length * 2) System.Array.Resize<double>(ref rangeAy, yCount);
                // tgprm turns the Y values into pixel values within the axis segment given by
                // segmentTop and segmentHeight.
                securedY = series.cjkls.tgprm(rangeAy, segmentTop, segmentHeight, false);
                for (int j = 0; j < yCount; j += 2)
                {
                    float start;
                    float end;
                    if (securedY[j] < securedY[j + 1])
                    {
                        start = securedY[j];
                        end = securedY[j + 1];
                    }
                    else
                    {
                        start = securedY[j + 1];
                        end = securedY[j];
                    }

                    // Each Y pair becomes a full-width strip from minX to maxX, between the
                    // ordered start and end pixels.
                    dmwup(ref start, ref end);//clip inside chart area
                    segments[segmentCount].X = minX;
                    segments[segmentCount++].Y = start;
                    segments[segmentCount].X = maxX;
                    segments[segmentCount++].Y = end;
                }
            }
            // The points are copied into the geometry's point list, and a white brush is attached
            // to the geometry.
            gp.tjphs = new List<Arction.RenderingDefinitions.PointFloat>(System.Array.ConvertAll(segments, p => (Arction.RenderingDefinitions.PointFloat)p));
            gp.tjphx = new System.Drawing.SolidBrush(System.Drawing.Color.White);
            return gp;
        }

        /// <summary>
        /// Draws one polygon title item prepared by dmxbq. It first draws the background and border
        /// in title.cjkzq, rotated by the title angle. It then collects the shadow items and the
        /// main text into one list and draws them with a single qpnid call.
        /// textItem.m_objectRelated must be a PolygonSeries, otherwise polySeries is null and
        /// reading its title throws.
        /// </summary>
        private void dmxbs(RectangleRD rectGraph, BatchTextDrawItem textItem)
        {
            List<BatchTextDrawItem> listTextDrawItems = new List<BatchTextDrawItem>(9);

            // Text shadow
            PolygonSeries polySeries = textItem.m_objectRelated as PolygonSeries;
            PointFloat location = textItem.m_pnLocation;
            PolygonSeriesTitle title = polySeries.m_title;
            Alignment vertAlign = textItem.m_enumVerticalAlign;
            Alignment horizAlign = textItem.m_enumHorizontalAlign;
            // cjkzq and the smaller font cjkzm are the values stored by dmxbq when it created the
            // item.
            RectangleRD rectText = title.cjkzq;

            float x = location.X;
            float y = location.Y;
            SharedFont sharedFont = title.cjkzm;

            // Draw background
            dmxcb(rectText, new PointFloat(0.5f, 0.5f), title.m_fill, false, rectGraph, title.m_dAngle, title.m_border.m_style, (float)title.m_border.m_dWidth, title.m_border.cjkkf, title.m_border.cjkkg);

            // DropShadow adds one copy of the text, moved by the shadow offset and drawn in the
            // shadow colour cjkkl.
            if (title.m_shadow.m_style == TextShadowStyle.DropShadow)
            {
                PointFloat shadowLocation = new PointFloat(x + title.m_shadow.m_offset.m_iX, y + title.m_shadow.m_offset.m_iY);
                if (title.cjklq)
                    shadowLocation = new PointFloat(location.X + title.m_shadow.m_offset.m_iX, location.Y + title.m_shadow.m_offset.m_iY);
                // Draw text with shadow style
                RectangleRD shadowRect = RectangleRD.Empty; // Ignore so auto calculated
                BatchTextDrawItem itemSubShadow = new BatchTextDrawItem(polySeries, title, title.m_strTitleText, shadowLocation, sharedFont, title.m_shadow.cjkkl, horizAlign, vertAlign, title.m_dAngle, ref shadowRect);

                // Measured draw item rect
                itemSubShadow.m_rectFTextMeasured = wtejf(title.m_strTitleText, sharedFont);
                listTextDrawItems.Add(itemSubShadow);
            }
            else if (title.m_shadow.m_style == TextShadowStyle.HighContrast)
            {
                // All eight ring items share this one rectangle through ref.
                RectangleRD dummyRectText = new RectangleRD();

                if (title.cjklq)
                {
                    x = location.X;
                    y = location.Y;
                }

                // Read together by index, the two arrays give the offsets (1,-1), (1,0), (1,1),
                // (0,1), (-1,1), (-1,0), (-1,-1) and (0,-1). These are the eight pixels around the
                // text, each drawn in the colour cjkmx.
                int[] arrRingOffset = new int[]
                {
                    1,1,
                    1,0,
                    -1,-1,
                    -1,0
                };
                int[] arrRingOffsetY = new int[]
                {
                     -1,
                    0,
                    1,
                    1,
                    1,
                    0,
                    -1,
                    -1
                };

                // The count of 8 matches both offset arrays, so every pair of X and Y offsets is
                // used once.
                for (int i = 0; i < 8; i++)
                {
                    PointFloat ringLocation = new PointFloat(x + arrRingOffset[i],
                        y + arrRingOffsetY[i]);

                    // Draw text with shadow style
                    BatchTextDrawItem itemSubShadow = new BatchTextDrawItem(polySeries, title, title.m_strTitleText, ringLocation, sharedFont, title.m_shadow.cjkmx, horizAlign, vertAlign, title.m_dAngle, ref dummyRectText);

                    // Measured draw item rect
                    itemSubShadow.m_rectFTextMeasured = wtejf(title.m_strTitleText, sharedFont);

                    listTextDrawItems.Add(itemSubShadow);
                }
            }

            // Add the text
            listTextDrawItems.Add(textItem);
            // Shadows are in the list before the main text, so the text is drawn over them in this
            // single batch.
            wtenx.qpnid(listTextDrawItems);

            // Clear the temp calculated text bounds
            title.cjkzk = RectangleRD.Empty;

        }

        /// <summary>
        /// Draws line collections assigned to axisX whose m_bBehind equals behind. A pass value of
        /// 0 or 1 selects both the stored path (cjlgt or cjlgu) and the iyang call. Before the
        /// loop, the clip is set to wteob. For each drawn collection the clip is then narrowed to
        /// its graph area and, if present, combined with its clip-area geometry. A ChartException
        /// is thrown when tfaei or tfaej returns false, and this check happens before the
        /// visibility test.
        /// </summary>
        private void dmxbt(AxisX axisX, double xMin, double xMax, int pass, RectangleRD rectGraph, bool behind, bool unusedFlag)
        {
            // Main functions passed null
            int intLineCollectionSeriesCount = m_viewXY.m_listLineCollections != null ? m_viewXY.m_listLineCollections.Count : 0;

            // Has LineCollection series?
            if (intLineCollectionSeriesCount < 1)
                return;

            RectangleRD rectOrigGraph = new RectangleRD(rectGraph.Location, rectGraph.Size);

            // Y axes layout style
            YAxesLayout enumYLayout = YAxesLayout.Layered;
            if (m_viewXY.m_axisLayout != null)
                enumYLayout = m_viewXY.m_axisLayout.m_YAxesLayout;

            // Assumption: associated with X-Axis -> graph area!
            // Clear clipping region to the whole data display area
            bool clipBeforeAxisRanges = !(wtenw.yphqk == fxpkg.wayrw);
            // The clip starts at wteob. Each drawn collection replaces it with its own rectGraph.
            wtenx.qpnif(wteob);

            // LineCollection series per X axis
            for (int i = 0; i < intLineCollectionSeriesCount; i++)
            {
                // yvwgk is called on every non-null entry before the filters.
                LineCollection lineColSec = m_viewXY.m_listLineCollections[i];

                // Auto-assign
                if (lineColSec != null)
                    lineColSec.yvwgk(m_viewXY);

                // If inproper type
                if (lineColSec.m_bBehind != behind)
                    continue;

                // This check also runs for invisible collections, since visibility is tested only
                // afterwards.
                if (m_viewXY.tfaei(lineColSec) == false) // Is Assigned X Axis visible?
                    throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, fxpqt.yfrbm(25067), false);

                if (m_viewXY.tfaej(lineColSec) == false) // Is Assigned Y Axis visible?
                    throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, fxpqt.yfrbm(25000), false);

                // Any valid assign axis?
                if (lineColSec.m_bVisible == true && lineColSec.m_iAssignXAxisIndex >= 0 && lineColSec.m_iAssignYAxisIndex >= 0)
                {
                    // If an axis reference is still missing after the call above, yvwgk is tried
                    // once more.
                    if (lineColSec.cjklr == null || lineColSec.cjkls == null) // Lazy assign
                        lineColSec.yvwgk(m_viewXY);

                    // For first axis only
                    if (lineColSec.cjklr != axisX)
                        continue;

                    // Set ranges, scale 0 .. 100
                    // Pass limited graph area rect to work with due calculations:
                    // YAxesLayout.Stacked, YAxesLayout.Segmented
                    AxisY axisY = lineColSec.cjkls;
                    if (axisY != null)
                    {
                        // rectGraph is reset per collection, as a previous one may have narrowed
                        // it to its segment.
                        rectGraph = rectOrigGraph;

                        float top, height;
                        axisY.GetGraphSegmentTopAndHeight(out top, out height);
                        // Limiting to the stack segment applies only in Stacked or Segmented
                        // layouts. The intersection keeps it inside the original area.
                        if (lineColSec.m_bLimitYToStackSegment)
                        {
                            if (enumYLayout == YAxesLayout.Stacked || enumYLayout == YAxesLayout.Segmented)
                            {
                                rectGraph = new RectangleRD(
                                    rectOrigGraph.Left,
                                    top,
                                    rectOrigGraph.Width,
                                    height);

                                rectGraph.Intersect(rectOrigGraph);
                            }
                        }

                        // Check if "mouse over" highlight points blink effect is being requested
                        if (lineColSec.IsHighlighted() && lineColSec.m_mouseHighlight == MouseOverHighlight.Blink)
                        {
                            // For blinking highlight, iyanh is called with the pass and wtefo
                            // counts the highlighted item.
                            lineColSec.iyanh(pass, false);
                            // Increment counted number of highlighted items
                            wtefo++;
                        }

                        // Pass values other than 0 and 1 call neither iyang branch and select no
                        // path, so nothing is drawn.
                        if (pass == 0)
                            lineColSec.iyang(xMin, xMax, 0);
                        else if (pass == 1)
                            lineColSec.iyang(xMin, xMax, 1);

                        // Is it in view port view?
                        bool boolOutOfViewPort = false;

                        // The view test is applied only when the statistics are valid. Otherwise
                        // the collection is treated as visible.
                        if (lineColSec.m_stat.StatDataValid)
                        {
                            // Out of view means the visible data lies entirely outside the X range
                            // or the Y axis range. For example, VisibleXMax 4 with xMin 5 skips
                            // drawing.
                            if (lineColSec.m_stat.VisibleXMax < xMin ||
                                lineColSec.m_stat.VisibleXMin > xMax ||
                                lineColSec.m_stat.VisibleYMax < axisY.m_dMinimum ||
                                lineColSec.m_stat.VisibleYMin > axisY.m_dMaximum)
                            {
                                boolOutOfViewPort = true;
                            }
                        }

                        // If image was visible, print it
                        if (!boolOutOfViewPort)
                        {
                            // The path stays stored on the line collection and is not disposed
                            // here.
                            fxpqn graphicsPath = null;
                            if (pass == 0)
                            {
                                if (lineColSec.cjlgt != null)
                                    graphicsPath = lineColSec.cjlgt;
                            }
                            else if (pass == 1)
                            {
                                if (lineColSec.cjlgu != null)
                                    graphicsPath = lineColSec.cjlgu;
                            }

                            if (graphicsPath != null)
                            {
                                if (clipBeforeAxisRanges)
                                {
                                    wtenx.qpnif(rectGraph);
                                }

                                // Unlike polygons, only the strip geometry is passed to qpnhn and
                                // qpnhm here, without the full-chart rectangle or qpnhl and qpnhk.
                                if (lineColSec.cjljn != null)
                                {
                                    float y, height2;
                                    // The segment top and height are read again from cjkls for
                                    // dmxbr.
                                    lineColSec.cjkls.GetGraphSegmentTopAndHeight(out y, out height2);
                                    fxpqn negAxRangeClip = dmxbr(lineColSec, xMin, xMax, y, height2);
                                    wtenx.qpnhn(negAxRangeClip);
                                    wtenx.qpnhm();
                                }

                                // As with polygons, wtenw.yphqk decides whether the graph
                                // rectangle is set before or after the strip geometry.
                                if (!clipBeforeAxisRanges)
                                {
                                    wtenx.qpnif(rectGraph);
                                }

                                wtenx.qpnhr(graphicsPath, true);

                                // qpnho pairs with the clip-area calls above and is made only when
                                // they were made.
                                if (lineColSec.cjljn != null)
                                {
                                    wtenx.qpnho();
                                }
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Returns a fill geometry in the colour of fill, or null for a null or empty point array.
        /// The points are first reduced by dmxbv and then converted with ToRenderingEng.
        /// </summary>
        private fxpqn dmxbu(PointFloat[] points, Fill fill)
        {
            if (points == null || points.Length < 1)
            {
                return null;
            }
            fxpqn gpath = new fxpqn(fxpqn.pfljl.spctt);
            Arction.RenderingDefinitions.PointFloat[] validPoints = dmxbv(points).ToRenderingEng();
            gpath.bloof(validPoints);
            gpath.tjphx = new System.Drawing.SolidBrush(fill.cjkkl.ToWinFormsColor());
            return gpath;
        }

        /// <summary>
        /// Returns the points with each run of consecutive points outside the same margin side
        /// reduced to its first and last point. Exact repeats of the previously kept point are
        /// dropped. The margin rectangle runs from m_iMarginLeft to wtefr minus m_iMarginRight
        /// horizontally, and from m_iMarginTop to wtefq minus m_iMarginBottom vertically. An empty
        /// array throws on the first index, and a single point yields an empty result because the
        /// loop never runs.
        /// </summary>
        private PointFloat[] dmxbv(PointFloat[] points)
        {
            // cutEnd is the last index the loop may reach. The start block below can lower or
            // raise it.
            int cutEnd = points.Length - 1;
            PointFloat last = points[cutEnd];
            List<PointFloat> retval = new List<PointFloat>(cutEnd + 1);
            int valid = 0;
            int left = m_viewXY.m_iMarginLeft;
            int top = m_viewXY.m_iMarginTop;
            int right = wtefr - m_viewXY.m_iMarginRight;
            int bottom = wtefq - m_viewXY.m_iMarginBottom;
            bool start = true;

            // The loop index is moved forward inside the body when a run is skipped.
            for (int i = 0; i < cutEnd; i++)
            {


                bool cut = false;
                PointFloat point = points[i];
                int endPosition = i + 1;
                PointFloat endPoint = points[endPosition];

                // The sides are tested in the order left, top, right, bottom. A point outside
                // several sides is handled by the first that matches.
                if (point.X < left)
                {

                    cut = false;
                    // This loop walks ahead over the following points that are outside the same
                    // side, stopping at cutEnd. cut records that at least one was passed.
                    while (endPoint.X < left && endPosition < cutEnd)
                    {
                        endPosition++;
                        endPoint = points[endPosition];
                        cut = true;
                    }

                    // Only when the first visited point is outside, the trailing points outside
                    // the same side are trimmed by walking cutEnd backwards. If anything was
                    // trimmed, cutEnd is raised by 3, limited to the last index. For example, X
                    // values -5, 10, 20, -1, -2, -3 with left 0 walk back to cutEnd 1, then +3
                    // gives 4.
                    if (start)
                    {
                        bool cutted = false;
                        while (last.X < left && 0 < cutEnd)
                        {
                            last = points[cutEnd--];
                            cutted = true;
                        }

                        if (cutted)
                        {
                            cutEnd += 3;
                        }
                        if (points.Length <= cutEnd)
                        {
                            cutEnd = points.Length - 1;
                        }

                        // start is cleared after the first visited point, so the trimming happens
                        // at most once.
                        start = false;
                    }
                }
                else
                    if (point.Y < top)
                {

                    cut = false;
                    // Same run skipping as for the left side, for points above the top margin.
                    while (endPoint.Y < top && endPosition < cutEnd)
                    {
                        endPosition++;
                        endPoint = points[endPosition];
                        cut = true;
                    }

                    if (start)
                    {
                        bool cutted = false;
                        while (last.Y < top && 0 < cutEnd)
                        {
                            last = points[cutEnd--];
                            cutted = true;
                        }

                        if (cutted)
                        {
                            cutEnd += 3;
                        }
                        if (points.Length <= cutEnd)
                        {
                            cutEnd = points.Length - 1;
                        }

                        start = false;
                    }
                }
                else
                        if (right < point.X)
                {
                    cut = false;
                    // Same run skipping, for points right of the right edge.
                    while (right < endPoint.X && endPosition < cutEnd)
                    {
                        endPosition++;
                        endPoint = points[endPosition];
                        cut = true;
                    }

                    if (start)
                    {
                        bool cutted = false;
                        while (right < last.X && 0 < cutEnd)
                        {
                            last = points[cutEnd--];
                            cutted = true;
                        }

                        if (cutted)
                        {
                            cutEnd += 3;
                        }
                        if (points.Length <= cutEnd)
                        {
                            cutEnd = points.Length - 1;
                        }

                        start = false;
                    }
                }
                else
                            if (bottom < point.Y)
                {
                    cut = false;
                    // Same run skipping, for points below the bottom edge.
                    while (bottom < endPoint.Y && endPosition < cutEnd)
                    {
                        endPosition++;
                        endPoint = points[endPosition];
                        cut = true;
                    }

                    if (start)
                    {
                        bool cutted = false;
                        while (bottom < last.Y && 0 < cutEnd)
                        {
                            last = points[cutEnd--];
                            cutted = true;
                        }

                        if (cutted)
                        {
                            cutEnd += 3;
                        }
                        if (points.Length <= cutEnd)
                        {
                            cutEnd = points.Length - 1;
                        }

                        start = false;
                    }
                }
                else
                {
                    // A point inside the rectangle is kept unless it equals the last kept point.
                    if (valid == 0 ||
                        (0 < valid && (retval[valid - 1].X != point.X || retval[valid - 1].Y != point.Y)))
                    {
                        retval.Add(point);
                        valid++;
                    }
                    start = false;
                    continue;
                }


                // After a skipped run, endPosition is moved back to the last outside point of that
                // run.
                if (cut)
                {
                    endPosition--;
                }

                // The outside point and the run's end point are both kept, without repeats. For
                // example, X values 10, -5, -7, -9, 20 with left 0 keep 10, -5, -9, 20, dropping
                // -7.
                if (i != endPosition)
                {

                    if (valid == 0 ||
                        (0 < valid && (retval[valid - 1].X != point.X || retval[valid - 1].Y != point.Y)))
                    {
                        retval.Add(point);
                        valid++;
                    }
                    if (0 < valid && (retval[valid - 1].X != points[endPosition].X || retval[valid - 1].Y != points[endPosition].Y))
                    {
                        retval.Add(points[endPosition]);
                        valid++;
                    }
                    // Setting i to endPosition - 1 makes the next iteration start at the run's end
                    // point. Its repeat is then skipped by the equality test.
                    i = endPosition - 1;
                }
            }


            // The result can be shorter than the input and can be empty.
            return retval.ToArray();
        }

    }
}
