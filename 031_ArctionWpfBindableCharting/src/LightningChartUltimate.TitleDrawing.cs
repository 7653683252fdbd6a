/*
 * Renders chart titles into text batches. One routine draws the chart's own title. The other walks
 * every Y axis of the XY view and each series bound to it, decides where each visible series title
 * goes, and either queues it for drawing or hands it to the view's auto label locator. Both build
 * text with a font at 90 percent of the title font size, and both put the title's XDB rectangle
 * back after using the rectangle TV.Invoke returns for that smaller font. Frames and borders are
 * drawn through BND as each title is handled, while text is collected in lists and sent to QAB in
 * batches; each series batch has its own clip, restored afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using Arction.RenderingDefinitions;
namespace Arction.Wpf.BindableCharting
{
    public sealed partial class LightningChartUltimate : ContentControl, System.Windows.IWeakEventListener, Arction.Wpf.BindableCharting.IChartNode, A.A, System.IDisposable
    {
        /// <summary>
        /// Draws the chart-level title for the given view. On exit PT is replaced by a new A.KH
        /// holding the F, C and A values PT had when drawing began, so its contents are unchanged
        /// but the object is not the same one. Example: a 12 point title font gives a 10.8 point
        /// font for both the text and the frame size.
        /// </summary>
        private void PLD(Arction.Wpf.BindableCharting.Views.ViewBase view)
        {
            // Nothing is drawn, and PT is not computed, while the title is null or hidden.
            if (this.m_title != null && this.m_title.m_bVisible)
            {
                A.KH savedPosition;
                savedPosition = new A.KH();
                // HOD runs only when PT has not been set, so later calls reuse the stored values
                // whose F, C and A members feed the text location and the two alignment arguments
                // below.
                if (PT == null)
                {
                    PT = HOD(view);
                }
                // The values are captured before drawing and written back to PT at the end of the
                // method.
                savedPosition.F = new Arction.RenderingDefinitions.PointFloat(PT.F.X, PT.F.Y);
                savedPosition.C = PT.C;
                savedPosition.A = PT.A;
                List<BatchTextDrawItem> textItems;
                textItems = new List<BatchTextDrawItem>();
                Font titleFont = this.m_title.m_font.m_fontWinforms;
                // Family and style are kept and only the size is scaled by 0.9; for example, 20
                // points becomes 18.
                Font measureFont = new Font(titleFont.FontFamily, titleFont.Size * 0.9f, titleFont.Style);
                // XDB is overwritten for the duration of the drawing and restored at the end, so
                // after the call the title still holds the rectangle it had before.
                RectangleF savedTextRect = this.m_title.XDB;
                this.m_title.XDB = TV.Invoke(this.m_title.m_strTitleText, measureFont);
                // XDB is passed by reference, so the constructor receives the rectangle just
                // obtained for the reduced font, not the saved one.
                BatchTextDrawItem titleItem = new BatchTextDrawItem(this.m_title, this.m_title, this.m_title.m_strTitleText, PT.F, measureFont, this.m_title.m_color, PT.C, PT.A, this.m_title.m_dAngle, ref this.m_title.XDB);
                titleItem.m_rectFTextMeasured = TV.Invoke(this.m_title.m_strTitleText, measureFont);
                // SBD derives a center point from the item, and the frame is centered on it with
                // XDB's size. Example: center (300, 20) with a 120 by 24 rectangle gives a frame
                // at (240, 8) sized 120 by 24.
                PointFloat center = SBD(titleItem, TV);
                RectangleF frame;
                frame = new RectangleF(
                    center.X - this.m_title.XDB.Width / 2f,
                    center.Y - this.m_title.XDB.Height / 2f,
                    this.m_title.XDB.Width, this.m_title.XDB.Height);
                // The frame, fill and border are drawn at once with a (0.5, 0.5) anchor and the
                // title angle. False and RectangleF.Empty stand where series titles pass their
                // margin-limit flag and the view's CDC rectangle.
                BND(frame, new PointFloat(0.5f, 0.5f), this.m_title.m_fill, false, RectangleF.Empty, this.m_title.m_dAngle, this.m_title.m_border.m_style, this.m_title.m_border.m_fWidth,
                    this.m_title.m_border.m_color1, this.m_title.m_border.m_color2);
                // Items returned by the shadow's LAE are placed ahead of the text item, so the
                // batch receives them first; the whole list goes to QAB in one WB call.
                textItems.AddRange(this.m_title.m_shadow.LAE(titleItem));
                textItems.Add(titleItem);
                QAB.WB(textItems);
                // XDB and PT are put back only after WB has been given the items built from the
                // temporary values.
                this.m_title.XDB = savedTextRect;
                PT = savedPosition;
            }
        }
        /// <summary>
        /// Places and draws the titles of all series in the XY view, axis by axis. For each visible
        /// series it picks a placement mode, computes a position for the modes that need one, draws
        /// the frame, and routes the text into one of three lists; after the loops each list is
        /// drawn under its own clip. Because drawing begins only after both loops, an exception
        /// thrown inside them leaves every collected item undrawn.
        /// </summary>
        private void QLD()
        {
            //Configure titles that are relative to Y-Axis
            float textX, textY;
            // Position and alignments are declared outside both loops; the mode branches below
            // overwrite them for the titles they place.
            Alignment verticalAlign = Alignment.Center;
            Alignment horizontalAlign = Alignment.Center;
            PointFloat position = new PointFloat(0, 0);
            // titleItems is drawn with the current clip, segmentLimitedItems is clipped item by
            // item to the item's axis segment, and marginLimitedItems is clipped to the view's BDC
            // rectangle.
            System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> titleItems = new System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem>();
            System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> marginLimitedItems = new System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem>();
            System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> segmentLimitedItems = new System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem>();
            // targetItems is reassigned only in the series-title and constant-line branches, so
            // otherwise it keeps the list chosen for an earlier series.
            System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> targetItems = titleItems;
            System.Collections.Generic.IList<Arction.Wpf.BindableCharting.Axes.AxisY> yAxes = this.m_viewXY.m_listYAxes ?? A.XB<Arction.Wpf.BindableCharting.Axes.AxisY>.A;
            foreach (Arction.Wpf.BindableCharting.Axes.AxisY axisY in yAxes)
            {
                System.Collections.Generic.IList<Arction.Wpf.BindableCharting.SeriesXY.SeriesBaseXY> seriesOfAxis = this.m_viewXY.GetSeriesOfAxisY(axisY);
                // The segment top and height belong to the axis and are shared by every series on
                // it. They set the vertical title position, the Y conversion of locked auto
                // positions, the constant-line visibility test and the stack clip.
                axisY.GetGraphSegmentTopAndHeight(out float segmentTop, out float segmentHeight);
                foreach (Arction.Wpf.BindableCharting.SeriesXY.SeriesBaseXY series in seriesOfAxis)
                {
                    // title stays null for series types not handled below, and the common block
                    // after the type branches then skips them.
                    Arction.Wpf.BindableCharting.Titles.BorderedFilledTitle title = null;
                    // The constant-line branch always copies the title's own setting into this
                    // flag, while the series-title branch copies it only in F placement. In its
                    // other modes the series title passes true to BND.
                    bool limitInsideMargins = true;
                    if (series.m_bVisible)
                    {
                        // YDC is called only when GWD returns false for this view, and this
                        // happens before the axis checks.
                        if (!series.GWD(this.m_viewXY)) series.YDC(this.m_viewXY);
                        bool axisValid;
                        // Both checks run before any title work. A failure throws ChartException
                        // with MessageType.InvalidAxisIndexForSeries and ends the whole pass.
                        axisValid = this.m_viewXY.RRE(series);
                        if (!axisValid)
                            throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, A.LM.C(34930), false);
                        if (!this.m_viewXY.SRE(series))
                            throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, A.LM.C(35055), false);
                        // isAreaSeries marks polygon and band series. Their titles get a rectangle
                        // in m_rectDraw but are never added to a text list here.
                        bool isAreaSeries = false;
                        A.GC placementMode = A.GC.A;
                        if (series is Arction.Wpf.BindableCharting.SeriesXY.PointLineSeriesBase ||
                            series is Arction.Wpf.BindableCharting.SeriesXY.BarSeries ||
                            series is Arction.Wpf.BindableCharting.SeriesXY.StockSeries ||
                            series is Arction.Wpf.BindableCharting.SeriesXY.IntensitySeriesBase ||
                            series is Arction.Wpf.BindableCharting.SeriesXY.LineCollection)
                        {
                            // Each of these series types exposes its own m_title field, so the
                            // type tests are repeated to fetch it. The same test order is used
                            // again when the auto label is set up.
                            Arction.Wpf.BindableCharting.Titles.SeriesTitle seriesTitle = null;
                            if (series is Arction.Wpf.BindableCharting.SeriesXY.PointLineSeriesBase)
                                seriesTitle = ((Arction.Wpf.BindableCharting.SeriesXY.PointLineSeriesBase)series).m_title;
                            else if (series is Arction.Wpf.BindableCharting.SeriesXY.BarSeries)
                                seriesTitle = ((Arction.Wpf.BindableCharting.SeriesXY.BarSeries)series).m_title;
                            else if (series is Arction.Wpf.BindableCharting.SeriesXY.StockSeries)
                                seriesTitle = ((Arction.Wpf.BindableCharting.SeriesXY.StockSeries)series).m_title;
                            else if (series is Arction.Wpf.BindableCharting.SeriesXY.IntensitySeriesBase)
                                seriesTitle = ((Arction.Wpf.BindableCharting.SeriesXY.IntensitySeriesBase)series).m_title;
                            else if (series is Arction.Wpf.BindableCharting.SeriesXY.LineCollection)
                                seriesTitle = ((Arction.Wpf.BindableCharting.SeriesXY.LineCollection)series).m_title;
                            // Segment limiting on the series takes precedence over the title's
                            // margin limit; a series with neither goes to the plain list.
                            if (series.m_bLimitYToStackSegment) targetItems = segmentLimitedItems;
                            else if (seriesTitle.m_bLimitInsideGraphMargins) targetItems = marginLimitedItems;
                            else targetItems = titleItems;
                            // A hidden title skips the rest of this series. Point-line and
                            // line-collection series still pass through the locator's FNE, and
                            // pass through it a second time when title auto placement is enabled.
                            if (!seriesTitle.m_bVisible)
                            {
                                if (series is Arction.Wpf.BindableCharting.SeriesXY.PointLineSeriesBase)
                                {
                                    this.m_viewXY.m_autoLabelLocator.FNE(series as Arction.Wpf.BindableCharting.SeriesXY.PointLineSeriesBase);
                                }
                                else if (series is Arction.Wpf.BindableCharting.SeriesXY.LineCollection)
                                {
                                    this.m_viewXY.m_autoLabelLocator.FNE(series as Arction.Wpf.BindableCharting.SeriesXY.LineCollection);
                                }
                                if (!this.m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
                                {
                                    continue;
                                }
                                if (series is Arction.Wpf.BindableCharting.SeriesXY.PointLineSeriesBase)
                                {
                                    this.m_viewXY.m_autoLabelLocator.FNE(series as Arction.Wpf.BindableCharting.SeriesXY.PointLineSeriesBase);
                                    continue;
                                }
                                else if (series is Arction.Wpf.BindableCharting.SeriesXY.LineCollection)
                                {
                                    this.m_viewXY.m_autoLabelLocator.FNE(series as Arction.Wpf.BindableCharting.SeriesXY.LineCollection);
                                    continue;
                                }
                                else
                                {
                                    continue;
                                }
                            }
                            title = seriesTitle;
                            if (seriesTitle.LB)
                            {
                                //Explicit placement.
                                placementMode = A.GC.C;
                            }
                            else if (this.m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
                            {
                                //Use auto placement.
                                if (seriesTitle.m_bAutoPlacement)
                                {
                                    if (seriesTitle.m_bLockAutoPosition)
                                    {
                                        //Using auto placement, use fully manual mode.
                                        placementMode = A.GC.H;
                                    }
                                    else
                                    {
                                        //Using auto placement, use semi-auto placement mode.
                                        placementMode = A.GC.I;
                                    }
                                }
                                else
                                {
                                    placementMode = A.GC.F;
                                }
                            }
                            else
                            {
                                placementMode = A.GC.F;
                            }
                            if (placementMode == A.GC.F)
                            {
                                bool outerBorder;
                                float borderWidth;
                                // An Outer border moves the anchor inward by the border width on
                                // the aligned side; Center alignment gets no such shift.
                                outerBorder = seriesTitle.m_border.m_style == BorderType.Outer;
                                borderWidth = seriesTitle.m_border.m_fWidth;
                                limitInsideMargins = seriesTitle.m_bLimitInsideGraphMargins;
                                textX = 0;
                                textY = 0;
                                if (seriesTitle.m_enumHorizAlign == AlignmentHorizontal.Left)
                                {
                                    // Left alignment anchors one pixel inside the left margin,
                                    // with Far horizontal alignment. For example, m_iMarginLeft 40
                                    // and an outer 2 pixel border give 43.
                                    textX = this.m_viewXY.m_iMarginLeft + 1;
                                    if (outerBorder)
                                    {
                                        textX += borderWidth;
                                    }
                                    horizontalAlign = Alignment.Far;
                                }
                                else if (seriesTitle.m_enumHorizAlign == AlignmentHorizontal.Center)
                                {
                                    // Center alignment takes the midpoint between the left margin
                                    // and KS minus the right margin; for example, 40, 800 and 20
                                    // give (40 + 800 - 20) / 2 = 410.
                                    textX = (this.m_viewXY.m_iMarginLeft + this.KS - this.m_viewXY.m_iMarginRight) / 2;
                                    horizontalAlign = Alignment.Center;
                                }
                                else
                                {
                                    // Right alignment anchors one pixel inside KS minus the right
                                    // margin, with Near alignment. For example, KS 800 and margin
                                    // 20 give 779, or 777 with an outer 2 pixel border.
                                    textX = this.KS - this.m_viewXY.m_iMarginRight - 1;
                                    if (outerBorder)
                                    {
                                        textX -= borderWidth;
                                    }
                                    horizontalAlign = Alignment.Near;
                                }
                                if (seriesTitle.m_enumVertAlign == AlignmentVertical.Top)
                                {
                                    // Vertical placement uses the axis segment. Top anchors at
                                    // segmentTop with Far alignment, and Bottom anchors at
                                    // segmentTop + segmentHeight with Near alignment.
                                    textY = segmentTop;
                                    if (outerBorder)
                                    {
                                        textY += borderWidth;
                                    }
                                    verticalAlign = Alignment.Far;
                                }
                                else if (seriesTitle.m_enumVertAlign == AlignmentVertical.Center)
                                {
                                    if (!(series is Arction.Wpf.BindableCharting.SeriesXY.PolygonSeries) ||
                                        seriesTitle.m_enumHorizAlign != AlignmentHorizontal.Center)
                                    {
                                        // Midpoint of the segment; for example, top 100 and height
                                        // 200 give (100 + 100 + 200) / 2 = 200.
                                        textY = (segmentTop + segmentTop + segmentHeight) / 2f;
                                    }
                                    verticalAlign = Alignment.Center;
                                }
                                else
                                {
                                    // For example, top 100 and height 200 give 300, or 298 with an
                                    // outer 2 pixel border.
                                    textY = segmentTop + segmentHeight;
                                    if (outerBorder)
                                    {
                                        textY -= borderWidth;
                                    }
                                    verticalAlign = Alignment.Near;
                                }
                                //Apply text offset to the text position
                                textX += seriesTitle.m_offset.m_iX;
                                textY += seriesTitle.m_offset.m_iY;
                                position = new PointFloat(textX, textY);
                            }
                        }
                        else if (series is Arction.Wpf.BindableCharting.SeriesXY.PolygonSeries)
                        {
                            // Polygon titles never reach a text list because isAreaSeries is true.
                            // The common block still computes their m_rectDraw and, in C mode with
                            // auto placement enabled, passes them to IOE.
                            isAreaSeries = true;
                            Arction.Wpf.BindableCharting.SeriesXY.PolygonSeries polygonSeries = (series as Arction.Wpf.BindableCharting.SeriesXY.PolygonSeries);
                            placementMode = A.GC.A;
                            Arction.Wpf.BindableCharting.Titles.PolygonSeriesTitle polygonTitle = polygonSeries.m_title;
                            if (!polygonTitle.m_bVisible)
                            {
                                continue;
                            }
                            title = polygonTitle;
                            if (polygonTitle.LB)
                            {
                                //Explicit placement.
                                placementMode = A.GC.C;
                            }
                            else if (this.m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
                            {
                                //Use auto placement.
                                if (polygonTitle.m_bAutoPlacement)
                                {
                                    if (polygonTitle.m_bLockAutoPosition)
                                    {
                                        //Using auto placement, use fully manual mode.
                                        placementMode = A.GC.H;
                                    }
                                    else
                                    {
                                        //Using auto placement, use semi-auto placement mode.
                                        placementMode = A.GC.I;
                                    }
                                }
                                else
                                {
                                    placementMode = A.GC.F;
                                }
                            }
                            else
                            {
                                placementMode = A.GC.F;
                            }
                        }
                        else if (series is Arction.Wpf.BindableCharting.SeriesXY.ConstantLine)
                        {
                            Arction.Wpf.BindableCharting.SeriesXY.ConstantLine constantLine = (series as Arction.Wpf.BindableCharting.SeriesXY.ConstantLine);
                            Arction.Wpf.BindableCharting.Titles.SeriesTitle lineTitle = constantLine.m_title;
                            if (!lineTitle.m_bVisible)
                            {
                                continue;
                            }
                            // Constant lines use the same list routing as the other series titles:
                            // segment limit first, then the title's margin limit.
                            if (series.m_bLimitYToStackSegment) targetItems = segmentLimitedItems;
                            else if (lineTitle.m_bLimitInsideGraphMargins) targetItems = marginLimitedItems;
                            else targetItems = titleItems;
                            title = lineTitle;
                            limitInsideMargins = lineTitle.m_bLimitInsideGraphMargins;
                            if (lineTitle.LB)
                            {
                                //Explicit placement.
                                placementMode = A.GC.C;
                            }
                            else if (this.m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
                            {
                                //Use auto placement.
                                if (lineTitle.m_bAutoPlacement)
                                {
                                    if (lineTitle.m_bLockAutoPosition)
                                    {
                                        //Using auto placement, use fully manual mode.
                                        placementMode = A.GC.H;
                                    }
                                    else
                                    {
                                        //Using auto placement, use semi-auto placement mode.
                                        placementMode = A.GC.I;
                                    }
                                }
                                else
                                {
                                    placementMode = A.GC.F;
                                }
                            }
                            else
                            {
                                placementMode = A.GC.F;
                            }
                            if (placementMode == A.GC.F)
                            {
                                //Calculate X position of the title
                                if (lineTitle.m_enumHorizAlign == AlignmentHorizontal.Left)
                                {
                                    // X placement matches the series-title branch: one pixel
                                    // inside the left or right margin, shifted by an outer border
                                    // width, or the midpoint between the margins.
                                    textX = this.m_viewXY.m_iMarginLeft + 1;
                                    if (lineTitle.m_border.m_style == BorderType.Outer)
                                    {
                                        textX += lineTitle.m_border.m_fWidth;
                                    }
                                    horizontalAlign = Alignment.Far;
                                }
                                else if (lineTitle.m_enumHorizAlign == AlignmentHorizontal.Center)
                                {
                                    textX = (this.m_viewXY.m_iMarginLeft + this.KS - this.m_viewXY.m_iMarginRight) / 2;
                                    horizontalAlign = Alignment.Center;
                                }
                                else
                                {
                                    textX = this.KS - this.m_viewXY.m_iMarginRight - 1;
                                    if (lineTitle.m_border.m_style == BorderType.Outer)
                                    {
                                        textX -= lineTitle.m_border.m_fWidth;
                                    }
                                    horizontalAlign = Alignment.Near;
                                }
                                //Calculate Y position of the title
                                textY = MathRoutines.RoundToInt(constantLine.NB.CPC(constantLine.m_dValue, segmentTop, segmentHeight));
                                // Vertical alignment is reversed relative to series titles: Top
                                // uses Near and Bottom uses Far around the line's Y. An outer
                                // border adds its width for Top and subtracts it for Bottom.
                                if (lineTitle.m_enumVertAlign == AlignmentVertical.Top)
                                {
                                    verticalAlign = Alignment.Near;
                                    if (lineTitle.m_border.m_style == BorderType.Outer)
                                    {
                                        textY += lineTitle.m_border.m_fWidth;
                                    }
                                }
                                else if (lineTitle.m_enumVertAlign == AlignmentVertical.Center)
                                {
                                    verticalAlign = Alignment.Center;
                                }
                                else
                                {
                                    verticalAlign = Alignment.Far;
                                    if (lineTitle.m_border.m_style == BorderType.Outer)
                                    {
                                        textY -= lineTitle.m_border.m_fWidth;
                                    }
                                }
                                // With stack limiting on, a title whose Y lies more than half the
                                // text height outside the segment is skipped without being
                                // measured or queued further.
                                if (constantLine.m_bLimitYToStackSegment)
                                {
                                    // DSE is called when no Winforms font is set, before that font
                                    // is read for the size check.
                                    if (title.m_font.m_fontWinforms == null)
                                    {
                                        title.m_font.DSE();
                                    }
                                    Font titleFont;
                                    titleFont = title.m_font.m_fontWinforms;
                                    // XDB is filled only while it equals an empty rectangle, and
                                    // then with the full title font, not the 90 percent font used
                                    // for drawing.
                                    if (title.XDB ==
                                        (RectangleF)Rectangle.Empty)
                                    {
                                        //Calculate text size
                                        title.XDB =
                                            TV.Invoke(title.m_strTitleText, titleFont);
                                    }
                                    float textHeightHalf;
                                    textHeightHalf = title.XDB.Height / 2f;
                                    // Example: segmentTop 100, segmentHeight 200 and a text height
                                    // of 20 accept textY from 90 to 310; a value of 85 or 315
                                    // skips the title.
                                    if ((textY < segmentTop - textHeightHalf) || (segmentTop + segmentHeight + textHeightHalf < textY))
                                    {
                                        //Title is fully outside stack segment.
                                        continue;
                                    }
                                }
                                //Apply text offset to the text position
                                textX += lineTitle.m_offset.m_iX;
                                textY += lineTitle.m_offset.m_iY;
                                position = new PointFloat(textX, textY);
                            }
                        }
                        else if (series is Arction.Wpf.BindableCharting.SeriesXY.Band)
                        {
                            // Band titles are handled like polygon titles: isAreaSeries keeps them
                            // out of the text lists, and only their mode and later m_rectDraw are
                            // set.
                            isAreaSeries = true;
                            Arction.Wpf.BindableCharting.SeriesXY.Band band = (series as Arction.Wpf.BindableCharting.SeriesXY.Band);
                            placementMode = A.GC.A;
                            Arction.Wpf.BindableCharting.Titles.SeriesTitle bandTitle = band.m_title;
                            if (!bandTitle.m_bVisible)
                            {
                                continue;
                            }
                            title = bandTitle;
                            if (bandTitle.LB)
                            {
                                //Explicit placement.
                                placementMode = A.GC.C;
                            }
                            else if (this.m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
                            {
                                //Use auto placement.
                                if (bandTitle.m_bAutoPlacement)
                                {
                                    if (bandTitle.m_bLockAutoPosition)
                                    {
                                        //Using auto placement, use fully manual mode.
                                        placementMode = A.GC.H;
                                    }
                                    else
                                    {
                                        //Using auto placement, use semi-auto placement mode.
                                        placementMode = A.GC.I;
                                    }
                                }
                                else
                                {
                                    placementMode = A.GC.F;
                                }
                            }
                            else
                            {
                                placementMode = A.GC.F;
                            }
                        }
                        // Common block for every visible title that passed its branch: measure it,
                        // place it, draw its frame, queue the text and update the auto label
                        // locator.
                        if (title != null)
                        {
                            // Explicitly placed (C) titles are handed to IOE when auto placement
                            // is enabled, and point-line and line-collection series also go
                            // through FNE.
                            if (placementMode == A.GC.C && this.m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
                            {
                                this.m_viewXY.m_autoLabelLocator.IOE(title);
                                if (series is Arction.Wpf.BindableCharting.SeriesXY.PointLineSeriesBase)
                                {
                                    this.m_viewXY.m_autoLabelLocator.FNE(series as Arction.Wpf.BindableCharting.SeriesXY.PointLineSeriesBase);
                                }
                                else if (series is Arction.Wpf.BindableCharting.SeriesXY.LineCollection)
                                {
                                    this.m_viewXY.m_autoLabelLocator.FNE(series as Arction.Wpf.BindableCharting.SeriesXY.LineCollection);
                                }
                            }
                            // The same 90 percent font as the chart title. It is also stored in
                            // the auto label's draw item below.
                            Font measureFont;
                            measureFont = new Font(title.m_font.m_fontWinforms.FontFamily,
                                title.m_font.m_fontWinforms.Size * 0.9f,
                                title.m_font.m_fontWinforms.Style);
                            // XDB holds the reduced-font rectangle from here until it is restored
                            // after the text item has been queued.
                            RectangleF savedTextRect;
                            savedTextRect = title.XDB;
                            title.XDB =
                                TV.Invoke(title.m_strTitleText, measureFont);
                            if (placementMode == A.GC.C)
                            {
                                // C mode takes its position and both alignments from YMD, which
                                // receives the alignments by reference.
                                position = YMD(title, ref verticalAlign, ref horizontalAlign);
                            }
                            else if (placementMode == A.GC.H)
                            {
                                // H mode converts the stored ZSB coordinates: A through the
                                // series' MB.FRC and C through NB.CPC within the segment. Both are
                                // truncated to int and the text is centered on that point.
                                position.X = (int)series.MB.FRC(title.ZSB.A, false);
                                position.Y = (int)series.NB.CPC(title.ZSB.C, segmentTop, segmentHeight);
                                horizontalAlign = Alignment.Center;
                                verticalAlign = Alignment.Center;
                            }
                            BatchTextDrawItem textItem;
                            // The position and alignments used here are whatever values the mode
                            // branch above left in the shared variables.
                            textItem = new BatchTextDrawItem(series, title, title.m_strTitleText,
                                position, measureFont, title.m_color, horizontalAlign, verticalAlign,
                                title.m_dAngle, ref title.XDB);
                            textItem.m_rectFTextMeasured = TV.Invoke(title.m_strTitleText, measureFont);
                            PointFloat center;
                            // The frame is centered on SBD's point with XDB's size, and m_rectDraw
                            // stores it truncated to integers. Example: center (200.6, 99.4) and a
                            // 41 by 17 rectangle give a frame at (180.1, 90.9) and m_rectDraw
                            // (180, 90, 41, 17).
                            center = SBD(textItem, TV);
                            RectangleF titleRect;
                            titleRect = new RectangleF(
                                center.X - title.XDB.Width / 2f,
                                center.Y - title.XDB.Height / 2f,
                                title.XDB.Width, title.XDB.Height);
                            title.m_rectDraw = new Rectangle((int)titleRect.Left, (int)titleRect.Top, (int)titleRect.Width, (int)titleRect.Height);
                            if (!isAreaSeries && placementMode != A.GC.I)
                            {
                                RectangleF savedClip;
                                // For stack-limited series the frame is drawn under a clip
                                // spanning the axis segment vertically while keeping the current
                                // clip's horizontal extent. The previous clip is put back right
                                // after.
                                savedClip = QAB.XB();
                                if (series.m_bLimitYToStackSegment)
                                {
                                    QAB.YB(new RectangleF(savedClip.X, segmentTop, savedClip.Width, segmentHeight));
                                }
                                // Unlike the chart title, series frames pass their margin-limit
                                // flag together with the view's CDC rectangle.
                                BND(titleRect, new PointFloat(0.5f, 0.5f), title.m_fill, limitInsideMargins,
                                    this.m_viewXY.CDC,
                                    title.m_dAngle, title.m_border.m_style,
                                    title.m_border.m_fWidth,
                                    title.m_border.m_color1, title.m_border.m_color2);
                                // The highlight colour replaces the text colour only for the title
                                // matching WUB.Item, and only after BND has run, so the frame and
                                // border keep their configured colours.
                                if (title == this.m_viewXY.WUB.Item && title.m_mouseHighlight != TitleTextMouseHighLightStyle.None)
                                {
                                    //Apply highlight color
                                    textItem.m_color = OHD(title);
                                }
                                if (series.m_bLimitYToStackSegment)
                                {
                                    QAB.YB(savedClip);
                                }
                                // Shadow items go ahead of the text item in the chosen list; LAE
                                // receives the item after any highlight colour change.
                                targetItems.AddRange(title.m_shadow.LAE(textItem));
                                targetItems.Add(textItem);
                            }
                            else
                            {
                                //Text item is not drawn.
                                textItem = null;
                            }
                            // XDB gets back the rectangle it had before this title was processed.
                            title.XDB = savedTextRect;
                            A.GK autoLabel = null;
                            RectangleF drawRect;
                            // drawRect copies m_rectDraw into float form and is passed by
                            // reference when a new auto label item is created.
                            drawRect = new RectangleF(title.m_rectDraw.Location, title.m_rectDraw.Size);
                            if (series is Arction.Wpf.BindableCharting.SeriesXY.PointLineSeriesBase ||
                                series is Arction.Wpf.BindableCharting.SeriesXY.BarSeries ||
                                series is Arction.Wpf.BindableCharting.SeriesXY.StockSeries ||
                                series is Arction.Wpf.BindableCharting.SeriesXY.IntensitySeriesBase ||
                                series is Arction.Wpf.BindableCharting.SeriesXY.LineCollection)
                            {
                                Arction.Wpf.BindableCharting.Titles.SeriesTitle autoTitle = null;
                                if (series is Arction.Wpf.BindableCharting.SeriesXY.PointLineSeriesBase)
                                    autoTitle = ((Arction.Wpf.BindableCharting.SeriesXY.PointLineSeriesBase)series).m_title;
                                else if (series is Arction.Wpf.BindableCharting.SeriesXY.BarSeries)
                                    autoTitle = ((Arction.Wpf.BindableCharting.SeriesXY.BarSeries)series).m_title;
                                else if (series is Arction.Wpf.BindableCharting.SeriesXY.StockSeries)
                                    autoTitle = ((Arction.Wpf.BindableCharting.SeriesXY.StockSeries)series).m_title;
                                else if (series is Arction.Wpf.BindableCharting.SeriesXY.IntensitySeriesBase)
                                    autoTitle = ((Arction.Wpf.BindableCharting.SeriesXY.IntensitySeriesBase)series).m_title;
                                else if (series is Arction.Wpf.BindableCharting.SeriesXY.LineCollection)
                                    autoTitle = ((Arction.Wpf.BindableCharting.SeriesXY.LineCollection)series).m_title;
                                if (placementMode == A.GC.I || placementMode == A.GC.H)
                                {
                                    //If not initialized, create and otherwise modify
                                    if (autoTitle.ETB == null)
                                    {
                                        autoTitle.ETB = new A.GK(
                                            new Arction.RenderingDefinitions.BatchTextDrawItem(series, autoTitle, autoTitle.m_strTitleText, new PointFloat(), measureFont, autoTitle.m_color, Alignment.Center, Alignment.Center, autoTitle.m_dAngle, ref drawRect));
                                    }
                                    else
                                    {
                                        autoTitle.ETB.A.m_color = autoTitle.m_color;
                                        autoTitle.ETB.A.m_dAngle = autoTitle.m_dAngle;
                                        autoTitle.ETB.A.m_font = measureFont;
                                        autoTitle.ETB.A.m_objectRelated = series;
                                        autoTitle.ETB.A.m_strText = autoTitle.m_strTitleText;
                                        autoTitle.ETB.A.m_titleRelated = autoTitle;
                                        if (!autoTitle.m_bLockAutoPosition)
                                        {
                                            autoTitle.ETB.H = new Arction.Wpf.BindableCharting.SeriesXY.PointDouble2D(double.NaN, double.NaN);
                                            autoTitle.ETB.J = null;
                                        }
                                    }
                                    autoLabel = autoTitle.ETB;
                                }
                            }
                            else if (series is Arction.Wpf.BindableCharting.SeriesXY.ConstantLine)
                            {
                                // Constant lines keep an auto label in ETB under the same rules as
                                // the other series titles.
                                Arction.Wpf.BindableCharting.Titles.SeriesTitle autoTitle = (series as Arction.Wpf.BindableCharting.SeriesXY.ConstantLine).m_title;
                                //If not initialized, create and otherwise modify
                                if (placementMode == A.GC.I || placementMode == A.GC.H)
                                {
                                    if (autoTitle.ETB == null)
                                    {
                                        autoTitle.ETB = new A.GK(
                                            new Arction.RenderingDefinitions.BatchTextDrawItem(series, autoTitle, autoTitle.m_strTitleText, new PointFloat(), measureFont, autoTitle.m_color, Alignment.Center, Alignment.Center, autoTitle.m_dAngle, ref drawRect));
                                    }
                                    else
                                    {
                                        autoTitle.ETB.A.m_color = autoTitle.m_color;
                                        autoTitle.ETB.A.m_dAngle = autoTitle.m_dAngle;
                                        autoTitle.ETB.A.m_font = measureFont;
                                        autoTitle.ETB.A.m_objectRelated = series;
                                        autoTitle.ETB.A.m_strText = autoTitle.m_strTitleText;
                                        autoTitle.ETB.A.m_titleRelated = autoTitle;
                                        if (!autoTitle.m_bLockAutoPosition)
                                        {
                                            autoTitle.ETB.H = new Arction.Wpf.BindableCharting.SeriesXY.PointDouble2D(double.NaN, double.NaN);
                                            autoTitle.ETB.J = null;
                                        }
                                    }
                                    autoLabel = autoTitle.ETB;
                                }
                            }
                            if (placementMode == A.GC.I)
                            {
                                if (autoLabel != null)
                                {
                                    this.m_viewXY.m_autoLabelLocator.DNE(autoLabel);
                                }
                            }
                            else if (textItem != null)
                            {
                                this.m_viewXY.m_autoLabelLocator.ENE(textItem);
                            }
                        }
                    }
                    else
                    {
                        //Invisible series.
                        Arction.Wpf.BindableCharting.Titles.BorderedFilledTitle hiddenTitle = null;
                        // Hidden series of every titled type, constant lines, bands and polygons
                        // included, have their title passed to IOE.
                        if (series is Arction.Wpf.BindableCharting.SeriesXY.PointLineSeriesBase)
                            hiddenTitle = ((Arction.Wpf.BindableCharting.SeriesXY.PointLineSeriesBase)series).m_title;
                        else if (series is Arction.Wpf.BindableCharting.SeriesXY.BarSeries)
                            hiddenTitle = ((Arction.Wpf.BindableCharting.SeriesXY.BarSeries)series).m_title;
                        else if (series is Arction.Wpf.BindableCharting.SeriesXY.StockSeries)
                            hiddenTitle = ((Arction.Wpf.BindableCharting.SeriesXY.StockSeries)series).m_title;
                        else if (series is Arction.Wpf.BindableCharting.SeriesXY.IntensitySeriesBase)
                            hiddenTitle = ((Arction.Wpf.BindableCharting.SeriesXY.IntensitySeriesBase)series).m_title;
                        else if (series is Arction.Wpf.BindableCharting.SeriesXY.ConstantLine)
                            hiddenTitle = (series as Arction.Wpf.BindableCharting.SeriesXY.ConstantLine).m_title;
                        else if (series is Arction.Wpf.BindableCharting.SeriesXY.Band)
                            hiddenTitle = (series as Arction.Wpf.BindableCharting.SeriesXY.Band).m_title;
                        else if (series is Arction.Wpf.BindableCharting.SeriesXY.PolygonSeries)
                            hiddenTitle = (series as Arction.Wpf.BindableCharting.SeriesXY.PolygonSeries).m_title;
                        else if (series is Arction.Wpf.BindableCharting.SeriesXY.LineCollection)
                            hiddenTitle = (series as Arction.Wpf.BindableCharting.SeriesXY.LineCollection).m_title;
                        if (hiddenTitle != null)
                        {
                            this.m_viewXY.m_autoLabelLocator.IOE(hiddenTitle);
                        }
                    }
                }
            }
            // The plain list is drawn first in one batch. The two clipped lists follow, and each
            // restores the clip it found.
            if (titleItems.Count > 0) QAB.WB(titleItems);
            if (segmentLimitedItems.Count > 0)
            {
                //Draw titles that are limited in stack segment height
                float clipTop;
                float clipHeight;
                RectangleF originalClip;
                originalClip = QAB.XB();
                // Segment-limited items are drawn one at a time because each may belong to a
                // different axis and so needs its own vertical clip.
                foreach (Arction.RenderingDefinitions.BatchTextDrawItem item in segmentLimitedItems)
                {
                    // Items whose related object is not an XY series are skipped.
                    Arction.Wpf.BindableCharting.SeriesXY.SeriesBaseXY itemSeries = item.m_objectRelated as Arction.Wpf.BindableCharting.SeriesXY.SeriesBaseXY;
                    if (itemSeries != null)
                    {
                        // The fallback clip spans the graph height between the top and bottom
                        // margins and is used when the series has no NB. For example, JS 600 with
                        // margins 40 and 60 gives top 40 and height 500.
                        clipTop = this.m_viewXY.m_iMarginTop;
                        clipHeight = this.JS - this.m_viewXY.m_iMarginTop - this.m_viewXY.m_iMarginBottom;
                        if (itemSeries.NB != null)
                        {
                            // When NB is present, its segment top and height replace the fallback;
                            // horizontally the clip always uses CDC's X and width.
                            itemSeries.NB.GetGraphSegmentTopAndHeight(out clipTop, out clipHeight);
                        }
                        //Apply clip range.
                        QAB.YB(new RectangleF(
                            this.m_viewXY.CDC.X, clipTop,
                            this.m_viewXY.CDC.Width,
                            clipHeight));
                        //Draw text.
                        QAB.EC(item.m_strText, item.m_pnLocation, item.m_pnAnchor,
                            item.m_font, item.m_color, item.m_dAngle, ref item.m_rectFTextMeasured);
                    }
                }
                // The clip saved before the loop is restored once, after all segment-limited items
                // are drawn.
                QAB.YB(originalClip);
            }
            if (marginLimitedItems.Count > 0)
            {
                //Draw titles that are limited in render box height
                RectangleF previousClip;
                previousClip = QAB.XB();
                // Margin-limited items share one clip, the view's BDC rectangle, so they go out in
                // a single batch before the earlier clip is put back.
                QAB.YB(this.m_viewXY.BDC);
                QAB.WB(marginLimitedItems);
                QAB.YB(previousClip);
            }
        }
    }
}
