/*
 * Rendering helpers for the XY view of the chart control. They place titles, stretch point pairs
 * across the graph area, draw the mini scale (bars and ticks go to GN.ZB, labels are queued in a
 * text batch list and their backgrounds go through WBD), and draw filled, bordered or bitmap
 * rectangles, the margin border, the graph and background fills and the legend boxes. Most drawing
 * steps return early when GN is null. Several steps save the rectangle read through GN.XB, set a
 * new one with GN.YB and restore the saved one afterwards. Fills go through DCD, either directly
 * from WBD or through the CCD overloads, which ACD and BCD call. ECD and BCD save m_viewXY.AU
 * before drawing and restore it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Titles;
using Arction.WinForms.Charting.Axes;

namespace Arction.WinForms.Charting
{
    public sealed partial class LightningChartUltimate: UserControl, IChartNode, A.JE
    {
        #region Rendering functions

        /// <summary>
        ///   Calculate position of a title to be drawn in ViewXY coordinates.
        /// </summary>
        private PointFloat PositionTitleBD(Arction.WinForms.Charting.Titles.BorderedFilledTitle _title, 
            ref Alignment readAlign, ref Alignment readAlignVertical)
        {
            // readAlign is set to Center on every path. readAlignVertical is set only when the
            // method reaches its end, so the two early returns below leave it as the caller passed
            // it.
            readAlign = Alignment.Center;

            //Calculate middle of current margins in pixels
            PointFloat ptPosition =
                new PointFloat(
                    _title.QO + _title.SO,
                    _title.RO + _title.TO);

            // The start point is kept, apart from the rotation adjustment, whenever ChartTools.IB
            // accepts the X of BP. Otherwise the title is re-anchored using the rules below.
            if (!ChartTools.IB(_title.BP.X))
            {
                // Default Y is a fraction YO of the distance from 0 to at minus the bottom margin.
                // For example, at = 500, bottom margin 50 and YO = 0.5 give 225.
                float iYCoord = (this.at - this.m_viewXY.m_iMarginBottom) * _title.YO;

                AxisX axisUsedForTitle = null;
                // The first X axis is the fallback for converting BP.X, so titles not tied to a
                // series use it.
                if (this.m_viewXY.m_listXAxes != null && this.m_viewXY.m_listXAxes.Count > 0)
                {
                    axisUsedForTitle = this.m_viewXY.m_listXAxes[0];
                }

                bool bLockAutoPosition = false;

                //If associated with a series, position the title directly
                //over the series
                if (_title.M is SeriesBaseXY)
                {
                    // A series-bound title takes its Y from the series' own Y axis, and from its
                    // own X axis when DP is set.
                    SeriesBaseXY series = _title.M as SeriesBaseXY;

                    //Get series' axis, if defined, otherwise use X axis
                    if (series.DP != null)
                    {
                        axisUsedForTitle = series.DP;
                    }

                    if (axisUsedForTitle == null)
                    {
                        // With no X axis to map through, a default (zero) PointFloat is returned,
                        // and the drag counter and vertical alignment are left untouched.
                        return new PointFloat();
                    }

                    //Get series' Y axis and convert the point to that axis
                    if (series.EP != null)
                    {
                        Arction.WinForms.Charting.Axes.AxisY axisY = series.EP;
                        iYCoord = axisY.XMD(_title.BP.Y);
                    }
                    else
                    {
                        // A series without a Y axis gives the same zero point; the title is not
                        // positioned at all.
                        return new PointFloat();
                    }

                    // Only SeriesTitle and PolygonSeriesTitle carry the lock flag; any other title
                    // type bound to a series keeps it false.
                    if (_title is SeriesTitle)
                    {
                        bLockAutoPosition = ((SeriesTitle)_title).m_bLockAutoPosition;
                    }
                    else if (_title is PolygonSeriesTitle)
                    {
                        bLockAutoPosition = ((PolygonSeriesTitle)_title).m_bLockAutoPosition;
                    }
                }

                // The lock wins over the left and right side flags: X becomes the BP.X value
                // mapped on the chosen axis, shifted left by half the title width so the title is
                // centred on it.
                if (bLockAutoPosition)
                {
                    ptPosition = new PointFloat(axisUsedForTitle.XMD(_title.BP.X, false) - _title.ICB.Width / 2, iYCoord);
                }
                else if (_title.VO)
                {
                    //Left side
                    ptPosition = new PointFloat(_title.UO * this.m_viewXY.m_iMarginLeft - _title.ICB.Width / 2, iYCoord);
                }
                else if (_title.WO)
                {
                    //Right side
                    ptPosition = new PointFloat(
                        this.au - this.m_viewXY.m_iMarginRight +
                        _title.UO * this.m_viewXY.m_iMarginRight - _title.ICB.Width / 2, iYCoord);
                }
                else
                { 
                  // The default branch replaces the Y computed so far with BP.Y mapped on the
                  // first Y axis, when there is one, even for series-bound titles.
                  if(this.m_viewXY.m_listYAxes != null && this.m_viewXY.m_listYAxes.Count > 0 )
                    iYCoord = this.m_viewXY.m_listYAxes[0].XMD(_title.BP.Y);

                    //default position graph area
                    ptPosition = new PointFloat(axisUsedForTitle.XMD(_title.BP.X, false) - _title.ICB.Width / 2, iYCoord);
                }
            }

            //Middle align if rotated
            if (_title.m_dAngle % 360 != 0.0)
            {
                // Adding the half width back cancels the left shift applied above, so a rotated
                // title is anchored at its centre. Any angle that is not a multiple of 360 counts
                // as rotated, including negative ones.
                ptPosition.X += _title.ICB.Width / 2;
                readAlignVertical = Alignment.Center;
            }
            else
            {
                // Unrotated titles are vertically aligned Far from the computed point.
                readAlignVertical = Alignment.Far;
            }

            // While the title is being dragged, counter ar is incremented on each positioning
            // pass.
            if (_title.LO == MouseItemBase.ObjectMouseState.Drag)
            {
                this.ar++;
            }

            return ptPosition;
        }

        /// <summary>
        /// Extends point pairs to lines that span the graph area.
        /// </summary>
        private PointFloat[] ClientCoordinatesToViewXYB(PointFloat[] m_ptPoints, bool bHorizontalLine)
        {
            // A null input gives null output.
            if (m_ptPoints == null)
                return null;

            // Points are read in consecutive pairs. An odd trailing point is dropped, and fewer
            // than two points yield null. For example, 5 points give iDiv = 2 and an array of 4.
            int iCount = m_ptPoints.Length;
            float fBegin;
            float fEnd;
            // With bHorizontalLine set, the span is vertical, from the top margin to at minus the
            // bottom margin. Otherwise it runs from the left margin to au minus the right margin.
            if (bHorizontalLine)
            {
                fBegin = this.m_viewXY.m_iMarginTop;
                fEnd = this.at - this.m_viewXY.m_iMarginBottom;
            }
            else
            {
                fBegin = this.m_viewXY.m_iMarginLeft;
                fEnd = this.au - this.m_viewXY.m_iMarginRight;
            }
            // iDiv * 2 is the even count of points that are kept.
            int iDiv = iCount / 2;
            PointFloat[] ptdNewPoints = null;
            if (iDiv != 0)
            {
                ptdNewPoints = new PointFloat[iDiv * 2];
                int n = 0;
                for (int iI = 0; iI + 1 < iCount; iI += 2)
                {
                    // Each pair keeps its own coordinate across the span: X values are kept and Y
                    // is replaced here, while the other branch keeps Y and replaces X with the
                    // span ends.
                    if (bHorizontalLine)
                    {
                        ptdNewPoints[n].X = m_ptPoints[iI].X;
                        ptdNewPoints[n++].Y = fBegin;
                        ptdNewPoints[n].X = m_ptPoints[iI + 1].X;
                        ptdNewPoints[n++].Y = fEnd;
                    }
                    else
                    {
                        ptdNewPoints[n].X = fBegin;
                        ptdNewPoints[n++].Y = m_ptPoints[iI].Y;
                        ptdNewPoints[n].X = fEnd;
                        ptdNewPoints[n++].Y = m_ptPoints[iI + 1].Y;
                    }
                }
            }
            return ptdNewPoints;
        }

        /// <summary>
        /// Function to draw Mini Scale
        /// </summary>
        private void MiniScaleBD(
            Arction.WinForms.Charting.Axes.AxisY _axisY,
            float fViewGraphTop, float fViewGraphBottom,
            int iViewGraphLeft, int iViewGraphRight,
            ref List<BatchTextDrawItem> _listBatch)
        {
 
            // The first X axis, or null if none exists. Later steps map through axisX without a
            // further check.
            AxisX axisX = (null != this.m_viewXY.m_listXAxes && 0 < this.m_viewXY.m_listXAxes.Count ? this.m_viewXY.m_listXAxes[0] : null);

            //Mini Scale needs to be redefined whenever it isn't valid (set by user forcibly)
            if (string.IsNullOrEmpty(_axisY.m_miniScale.BT) || string.IsNullOrEmpty(_axisY.m_miniScale.CT))
            {
                //Get the X value range matching half of the preferred width
                _axisY.m_miniScale.XS = this.m_viewXY.CND(axisX,
                    _axisY.m_miniScale.m_preferredSize.Width / 2, 0, -1, -1D);

                //Get the value of Y axis at pixel position
                _axisY.m_miniScale.YS = this.m_viewXY.CND(_axisY,
                    0, _axisY.m_miniScale.m_preferredSize.Height / 2, -1, -1D);
                // YS is made positive so the rounded range, and so the bar height, is a positive
                // amount.
                if (_axisY.m_miniScale.YS < 0)
                {
                    _axisY.m_miniScale.YS = -_axisY.m_miniScale.YS;
                }

                // ZS is the rounded X length of the scale, with BT as its display format, and AT
                // the rounded Y length, with CT as its format. Both are rounded to the nearest
                // user-friendly value from any allowed multiple.
                _axisY.m_miniScale.ZS = Axes.AxisBase.CalculateUserFriendlyScaleRange(_axisY.m_miniScale.XS,
                    out _axisY.m_miniScale.BT,
                    UserFriendlyScaleCalcCondition.Nearest,
                    ScaleMultipleFlags.AllMultiples);
 
                _axisY.m_miniScale.AT = Arction.WinForms.Charting.Axes.AxisBase.CalculateUserFriendlyScaleRange(
                    _axisY.m_miniScale.YS,
                    out _axisY.m_miniScale.CT,
                    UserFriendlyScaleCalcCondition.Nearest,
                    ScaleMultipleFlags.AllMultiples);
                 
            }

            //Get mini scale size in pixels
            int iMSWidth = (int)(axisX.XMD(_axisY.m_miniScale.ZS, false) - axisX.XMD(0, false));
            int iMSHeight = (int)(_axisY.XMD(_axisY.m_miniScale.AT) - _axisY.XMD(0));
            if (iMSWidth < 0)
            {
                iMSWidth = -iMSWidth;
            }
            if (iMSHeight < 0)
            {
                iMSHeight = -iMSHeight;
            }
            //Calculate position
            int iXCoord = 0;
            float fYCoord = 0.0f;
            // When ChartTools.IB accepts DT, the horizontal alignment, plus m_offset.X, places the
            // scale inside the margins. Otherwise DT is an X axis value mapped to pixels.
            if (ChartTools.IB(_axisY.m_miniScale.DT))
            {
                if (_axisY.m_miniScale.m_enumHorizAlign == AlignmentHorizontal.Left)
                {
                    iXCoord = this.m_viewXY.m_iMarginLeft + _axisY.m_miniScale.m_offset.X;
                }
                else if (_axisY.m_miniScale.m_enumHorizAlign == AlignmentHorizontal.Center)
                {
                    // Centre alignment: for a left margin of 60, au = 860 and a right margin of
                    // 40, the midpoint is (60 + 820) / 2 = 440. A 100-pixel scale then starts at
                    // 390 plus the offset.
                    iXCoord =
                        (this.m_viewXY.m_iMarginLeft + (this.au - this.m_viewXY.m_iMarginRight)) / 2 +
                        _axisY.m_miniScale.m_offset.X - iMSWidth / 2;
                }
                else if (_axisY.m_miniScale.m_enumHorizAlign == AlignmentHorizontal.Right)
                {
                    iXCoord = this.au - this.m_viewXY.m_iMarginRight + _axisY.m_miniScale.m_offset.X - iMSWidth;
                }
                // iViewGraphLeft is added only on the alignment path, not to the mapped-value
                // position.
                iXCoord += iViewGraphLeft;
            }
            else
            {
                //Has been set in get/set
                iXCoord = (int)axisX.XMD(_axisY.m_miniScale.DT, false);
            }

            // Vertical placement follows the same rule, using ET, m_offset.Y and the graph top and
            // bottom passed in.
            if (ChartTools.IB(_axisY.m_miniScale.ET))
            {
                if (_axisY.m_miniScale.m_enumVertAlign == AlignmentVertical.Top)
                {
                    fYCoord = fViewGraphTop + _axisY.m_miniScale.m_offset.Y;
                }
                else if (_axisY.m_miniScale.m_enumVertAlign == AlignmentVertical.Center)
                {
                    fYCoord =
                        (fViewGraphTop + fViewGraphBottom) / 2 +
                        _axisY.m_miniScale.m_offset.Y - iMSHeight / 2;
                }
                else if (_axisY.m_miniScale.m_enumVertAlign == AlignmentVertical.Bottom)
                {
                    fYCoord = fViewGraphBottom + _axisY.m_miniScale.m_offset.Y - iMSHeight;
                }
                fYCoord += iViewGraphRight;
            }
            else
            {
                //Has been set in get/set
                fYCoord = _axisY.XMD(_axisY.m_miniScale.ET);
            }

            //Tick Size
            int iTickSize = 1;
            //Line (InnerBorder) size
            int iInnerBorderSize = 2;

            // MSOverride is the length of the long ticks, bar thickness plus 4. For example,
            // thickness 3 gives 7.
            int MSOverride = _axisY.m_miniScale.m_iThickness + 2 * iInnerBorderSize;
            //draw the Y part
            if (_axisY.m_miniScale.m_bShowY)
            {
                // A logarithmic Y axis skips only the Y part, with an information message; the X
                // part below still runs.
                if (_axisY.m_scaleType == ScaleType.Logarithmic)
                {
                    this.GJC(MessageSeverity.Information,
                                MessageType.InvalidLogAxisOperation,
                                this,
                                A.HM.C(24793), string.Empty, false, null);
                }
                else
                {
                    // The vertical bar starts one tick below the top tick and stops at the lower
                    // tick. In the Center direction it is one more pixel shorter.
                    int iVerticalLineSize = iMSHeight - iTickSize;
                    if (_axisY.m_miniScale.m_enumDirection == VerticalDirection.Center)
                        iVerticalLineSize -= iTickSize; //to make vertical line shorter on e.g. bipolar scale
                    //Draw the middle VERTICAL line
                    this.GN.ZB(
                        new RectangleF(iXCoord, fYCoord + iTickSize, _axisY.m_miniScale.m_iThickness, iVerticalLineSize),
                        _axisY.m_miniScale.m_color);
                    //Draw upper horizontal tick - always showm
                    this.GN.ZB(
                        new RectangleF(iXCoord - MSOverride / 2 + _axisY.m_miniScale.m_iThickness / 2, fYCoord, MSOverride,
                                      iTickSize), _axisY.m_miniScale.m_color);
                    // The lower tick is normally 2 pixels. It becomes full length when there is no
                    // X part to join, or in the Center direction.
                    int smallerTick = iInnerBorderSize;
                    if (_axisY.m_miniScale.m_bShowX == false || _axisY.m_miniScale.Direction == VerticalDirection.Center)
                        smallerTick = MSOverride;//case: on Bipolar scale only draw long ticks
                    //Draw lower horizontal tick - always showm
                    this.GN.ZB(
                        new RectangleF(iXCoord - MSOverride / 2 + _axisY.m_miniScale.m_iThickness / 2, fYCoord + iMSHeight - iTickSize, smallerTick,
                                      iTickSize), _axisY.m_miniScale.m_color);
                    //Draw labels
                    if (_axisY.m_miniScale.m_labelY.m_bVisible)
                    {
                        // Label text is the rounded Y length in format CT, a separator string, and
                        // the Y axis unit title.
                        string strMiniLabelY =
                            _axisY.m_miniScale.AT.ToString(_axisY.m_miniScale.CT)
                            + A.HM.C(15723)
                            + _axisY.m_units.m_strTitleText;

                        Alignment readAlign = Alignment.Center;
                        Alignment readAlignVertical = Alignment.Near;
                        int iXBatch = iXCoord - _axisY.m_miniScale.m_labelY.m_iDistance;
                        float fYBatch = 0.0f;

                        // The label sits iDistance pixels left of the bar. Near puts it at the
                        // top, Center at mid-height and Far at the bottom, and the horizontal text
                        // alignment is set to the opposite of the chosen one.
                        if (_axisY.m_miniScale.m_labelY.m_enumAlign == Alignment.Near)
                        {
                            readAlign = Alignment.Far;
                            fYBatch = fYCoord;
                        }
                        else if (_axisY.m_miniScale.m_labelY.m_enumAlign == Alignment.Center)
                        {
                            readAlign = Alignment.Center;
                            fYBatch = fYCoord + iMSHeight / 2;
                        }
                        else if (_axisY.m_miniScale.m_labelY.m_enumAlign == Alignment.Far)
                        {
                            readAlign = Alignment.Near;
                            fYBatch = fYCoord + iMSHeight;
                        }

                        //Draw text
                        //ref these into memory
                        System.Drawing.Font font = _axisY.m_miniScale.m_labelY.m_font;

                        //Create text batch
                        BatchTextDrawItem batchItem = new BatchTextDrawItem(_axisY.m_miniScale.m_labelY, null,
                            strMiniLabelY, new PointFloat(iXBatch, fYBatch), font,
                            _axisY.m_miniScale.m_labelY.m_color,
                            readAlignVertical, readAlign, _axisY.m_miniScale.m_labelY.m_dAngle,
                            ref _axisY.m_miniScale.m_labelY.ICB );

                        //And add all these for batch - shadow first, if available
                        _listBatch.AddRange(_axisY.m_miniScale.m_labelY.m_shadow.HFD(batchItem));
                        //then the item itself
                        _listBatch.Add(batchItem);

                        //Compute Old-Rect-Class
                        _axisY.m_miniScale.m_labelY.ICB = this.BG(strMiniLabelY, _axisY.m_miniScale.m_labelY.m_font);
                        {
                            // LQC computes the batch item's position with BG, and the label
                            // background rectangle is centred on that point with ICB's size.
                            PointFloat _positionBatch = this.LQC(batchItem, this.BG);
                            System.Drawing.RectangleF posBatch =
                                new System.Drawing.RectangleF(
                                    _positionBatch.X - _axisY.m_miniScale.m_labelY.ICB.Width / 2.0f,
                                    _positionBatch.Y - _axisY.m_miniScale.m_labelY.ICB.Height / 2.0f,
                                    _axisY.m_miniScale.m_labelY.ICB.Width,
                                    _axisY.m_miniScale.m_labelY.ICB.Height);

                            // The background is drawn by WBD with a centre pivot, at the label's
                            // rotation angle, without a separate fill-only rectangle.
                            this.WBD(posBatch, new PointFloat(0.5f, 0.5f),
                                _axisY.m_miniScale.m_labelY.m_fill, false, System.Drawing.RectangleF.Empty,
                                _axisY.m_miniScale.m_labelY.m_dAngle,
                                _axisY.m_miniScale.m_labelY.m_border.m_style,
                                _axisY.m_miniScale.m_labelY.m_border.m_fWidth,
                                _axisY.m_miniScale.m_labelY.m_border.m_color1,
                                _axisY.m_miniScale.m_labelY.m_border.m_color2);
                        }
                    }
                }
            }

            //Draw the X part
            if (_axisY.m_miniScale.m_bShowX)
            {
                // A logarithmic X axis ends the whole method here, after the Y part may already
                // have been drawn.
                if (axisX.m_scaleType == ScaleType.Logarithmic)
                {
                    this.GJC(MessageSeverity.Information,
                                MessageType.InvalidLogAxisOperation,
                                this,
                                A.HM.C(24920),
                                string.Empty,
                                false,
                                null);
                    return;
                }

                //set default Y value for the horizontal line
                float fHorizLineY = fYCoord;
                // Both side ticks are drawn unless the Center case below turns the left tick off.
                bool bShowVerticalTickOnSide = true;
                //default - show always both vertical ticks
                //update Y value of horizontal line, if Y axis is Bipolar
                if (_axisY.m_miniScale.m_enumDirection == VerticalDirection.Center)
                {
                    // In the Center direction with the Y bar shown, the horizontal bar crosses the
                    // middle of the Y bar: fYCoord + iMSHeight / 2 - thickness / 2.
                    if (_axisY.m_miniScale.m_bShowY)
                    {
                        //with Bipolar Y axis fix vertical position
                        fHorizLineY = fYCoord + (iMSHeight / 2) - (_axisY.m_miniScale.m_iThickness / 2);
                        //prevents: Irregularly visible Y axis overlap - with bipolar Y axis when mouse hovers on the other X axis
                        bShowVerticalTickOnSide = false;
                    }
                }
                else if (_axisY.m_miniScale.m_enumDirection == VerticalDirection.Top)
                {
                    //update fHorizLineY, if the Y axis is set to draw on Top
                    fHorizLineY = fYCoord + iMSHeight - _axisY.m_miniScale.m_iThickness;
                }
                //else - stays the same above the graph

                //Draw horizontal line, if we have Y axis - always
                int iHorizontalLineSize = iMSWidth - _axisY.m_miniScale.m_iThickness - iTickSize;
                int iHorizontalLinePosX = iXCoord + _axisY.m_miniScale.m_iThickness;
                float fVertAxisLowerTickPos = fYCoord + iMSHeight;
                int iVertTickOverr = iInnerBorderSize;//since line is outer it must be wider than horizontal
                // Without a Y bar, the horizontal bar runs between the two side ticks, 1 pixel in
                // from each end. The left tick becomes full length and is centred on the bar
                // instead of hanging from the bottom of the box.
                if (_axisY.m_miniScale.m_bShowY == false)
                {
                    iHorizontalLinePosX = iXCoord + iTickSize;
                    iHorizontalLineSize = iMSWidth - (2 * iTickSize);
                    fVertAxisLowerTickPos = fHorizLineY - (MSOverride / 2) + (_axisY.m_miniScale.m_iThickness / 2);
                    iVertTickOverr = MSOverride;
                }
                this.GN.ZB(
                    new RectangleF(iHorizontalLinePosX, fHorizLineY, iHorizontalLineSize,
                                  _axisY.m_miniScale.m_iThickness)
                    , _axisY.m_miniScale.m_color);
                //Draw leftmost Vertical tick only if we have Y axis
                if (bShowVerticalTickOnSide == true)
                {
                    this.GN.ZB(
                        new RectangleF(iXCoord, fVertAxisLowerTickPos, iTickSize, iVertTickOverr),
                        _axisY.m_miniScale.m_color);
                }
                //Draw rightmost Vertical tick - always draw    
                this.GN.ZB(
                    new RectangleF(iXCoord + iMSWidth - iTickSize, fHorizLineY - (MSOverride / 2) + (_axisY.m_miniScale.m_iThickness / 2),
                                  iTickSize, MSOverride)
                    , _axisY.m_miniScale.m_color);

                //Draw labels
                if (_axisY.m_miniScale.m_labelX.m_bVisible)
                {
                    // Label text is the rounded X length in format BT, a separator string, and the
                    // X axis unit title.
                    string strMiniLabelX =
                        _axisY.m_miniScale.ZS.ToString(_axisY.m_miniScale.BT)
                        + A.HM.C(15723)
                        + axisX.m_units.m_strTitleText;

                    // The X label keeps its own alignment and is centred horizontally over the
                    // scale. Near places it iDistance above the bar, Center at the bar's middle,
                    // and Far iDistance below the bar's lower edge.
                    Alignment readAlign = _axisY.m_miniScale.m_labelX.m_enumAlign;
                    Alignment readAlignVertical = Alignment.Center;
                    int iXBatch = iXCoord + iMSWidth / 2;
                    float fYBatch = 0.0f;

                    if (_axisY.m_miniScale.m_labelX.m_enumAlign == Alignment.Near)
                    {
                        fYBatch = fHorizLineY - _axisY.m_miniScale.m_labelX.m_iDistance;
                    }
                    else if (_axisY.m_miniScale.m_labelX.m_enumAlign == Alignment.Center)
                    {
                        fYBatch = fHorizLineY + _axisY.m_miniScale.m_iThickness / 2;
                    }
                    else if (_axisY.m_miniScale.m_labelX.m_enumAlign == Alignment.Far)
                    {
                        fYBatch = fHorizLineY + _axisY.m_miniScale.m_iThickness + _axisY.m_miniScale.m_labelX.m_iDistance;
                    }

                    //Draw text
                    //ref these into memory
                    System.Drawing.Font font = _axisY.m_miniScale.m_labelX.m_font;

                    //Create text batch
                    BatchTextDrawItem batchItem = new BatchTextDrawItem(_axisY.m_miniScale.m_labelX, null,
                        strMiniLabelX, new PointFloat(iXBatch, fYBatch), font, _axisY.m_miniScale.m_labelX.m_color,
                        readAlignVertical, readAlign, _axisY.m_miniScale.m_labelX.m_dAngle, ref _axisY.m_miniScale.m_labelX.ICB) ;

                    //And add all these for batch - shadow first, if available
                    _listBatch.AddRange(_axisY.m_miniScale.m_labelX.m_shadow.HFD(batchItem));
                    //then the item itself
                    _listBatch.Add(batchItem);

                    //Compute Old-Rect-Class
                    _axisY.m_miniScale.m_labelX.ICB = this.GN.IC(strMiniLabelX, _axisY.m_miniScale.m_labelX.m_font);
                    {
                        PointFloat _positionBatch = this.LQC(batchItem, this.BG);
                        System.Drawing.RectangleF posBatch =
                            new System.Drawing.RectangleF(
                                _positionBatch.X - _axisY.m_miniScale.m_labelX.ICB.Width / 2.0f,
                                _positionBatch.Y - _axisY.m_miniScale.m_labelX.ICB.Height / 2.0f,
                                _axisY.m_miniScale.m_labelX.ICB.Width,
                                _axisY.m_miniScale.m_labelX.ICB.Height);

                        this.WBD(posBatch, new PointFloat(0.5f, 0.5f),
                            _axisY.m_miniScale.m_labelX.m_fill, false, System.Drawing.RectangleF.Empty,
                            _axisY.m_miniScale.m_labelX.m_dAngle,
                            _axisY.m_miniScale.m_labelX.m_border.m_style,
                            _axisY.m_miniScale.m_labelX.m_border.m_fWidth,
                            _axisY.m_miniScale.m_labelX.m_border.m_color1,
                            _axisY.m_miniScale.m_labelX.m_border.m_color2);
                    }
                }
            }
 
        }

        #endregion
 
  
        #region Render Funcs --> DrawRectangle
        /// <summary>
        /// Draw a rectangle with fill and border.
        /// </summary>
        /// <param name="ptdRectangle">Defines coordinates to draw to.</param>
        /// <param name="fill">Fill pattern used in rendering.</param>
        /// <param name="bFillOnly">If true, drawing is clipped to ptdFillOnlyRect.</param>
        internal void
            WBD(System.Drawing.RectangleF ptdRectangle, 
            PointFloat readWHPercentages, 
            Fill fill, bool  bFillOnly, 
            System.Drawing.RectangleF ptdFillOnlyRect, 
            double dRotationAngle, 
            BorderType readBorderType, 
            float fBorderThickness, 
            System.Drawing.Color readBorderColor1,
            System.Drawing.Color readBorderColor2)
        {
            //NO gdip
            if (this.GN == null)
            {
                // With GN null, nothing is drawn and no state is changed.
                return;
            }

            // A rectangle with no fill still gets a border. It is skipped entirely only when the
            // border type is None or the thickness is zero or negative.
            if (fill.m_enumStyle ==  RectFillStyle.None)
            {
                //Makes sure that if only filling is available, draw it regardless of border
                if (readBorderType == BorderType.None || fBorderThickness <= 0)
                {
                    return;
                }
                //Still, no shadows for transparent rectangles
            }

            // rtRectangle keeps the rectangle that was active before the call, and is read only
            // when bFillOnly is set.
            System.Drawing.RectangleF rtRectangle = this.GDIRectFEmpty;
            //end any active list
            if (bFillOnly == true)
            {
                // The current rectangle is saved through XB before ptdFillOnlyRect is set, so it
                // can be restored after the fill and border.
                rtRectangle = this.GN.XB();
                this.GN.YB(ptdFillOnlyRect);
            }

   
            //draw fill
            if (fill.m_enumStyle != RectFillStyle.None)
            {
                //store clipping area, regardless of deferred list
                this.DCD(ptdRectangle, readWHPercentages, (int)dRotationAngle, fill, true);
            }

            // Size is handed to the bitmap step below. For an Inner border it is clamped to at
            // least 1 pixel in each dimension.
            SizeFloat Size = new SizeFloat(ptdRectangle.Width, ptdRectangle.Height);
            //draw border if available
            if (readBorderType != BorderType.None && fBorderThickness > 0)
            {
                GN.AC(ptdRectangle, readWHPercentages, dRotationAngle,
                    readBorderType, fBorderThickness,
                    readBorderColor1, readBorderColor2);
                //border takes some inner space
                //Let's keep track of this when Inner border is used
                if (readBorderType == BorderType.Inner)
                {
                    if (ptdRectangle.Width < 1 && ptdRectangle.Height < 1)
                    {
                        Size = new SizeFloat(1, 1);
                    }
                    else if (ptdRectangle.Width < 1)
                    {
                        Size = new SizeFloat(1, ptdRectangle.Height);
                    }
                    else if (ptdRectangle.Height < 1)
                    {
                        Size = new SizeFloat(ptdRectangle.Width, 1);
                    }
                }
            }

            //restore previous defferred list
            if (bFillOnly == true)
            {
                // The saved rectangle is restored before the bitmap step, which sets it up again
                // on its own.
                GN.YB(rtRectangle);
            }

            //draw bitmap if available
            if (fill.m_enumStyle == RectFillStyle.Bitmap)
            {
                //need to handle errors, as might be disposed by 'end-user' between drawing calls
                //Also need to store current clipping rectangle
                System.Drawing.RectangleF rtClip = new System.Drawing.RectangleF();
                // For the bitmap, the rectangle active before the call, rtRectangle, is set again
                // instead of ptdFillOnlyRect. The value active at this point is saved in rtClip
                // and restored at the end.
                if (bFillOnly == true)
                {
                    rtClip = GN.XB();
                    GN.YB(rtRectangle);
                }

                //Border takes some space in case of Inner
                float fBorderThkOffset = 0.0f;
                // An Inner border passes its thickness to MC as an offset. Other border types pass
                // 0.
                if (readBorderType == BorderType.Inner)
                {
                    fBorderThkOffset = fBorderThickness;
                }

                // Centre layout moves the centre to the pivot. For a 100 by 40 rectangle with
                // pivot (0, 0.5) and angle 0, the offset is (50, 0), so the centre moves 50 pixels
                // right. The bitmap is then rotated about its own middle.
                if (fill.m_bitmapFill.m_enumLayout == BitmapFillLayout.Center)
                {

                    //calculate true center coordinates wo rotation, for drawing of Inner Fill Bitmap
                    PointFloat ptCenter =
                        new PointFloat(
                            (ptdRectangle.X + (ptdRectangle.Width / 2)),
                            (ptdRectangle.Y + (ptdRectangle.Height / 2)));

                    PointFloat false_distanceToCenterPoint = new PointFloat(
                        (0.5f - readWHPercentages.X) * ptdRectangle.Width,
                        (readWHPercentages.Y - 0.5f) * ptdRectangle.Height);


                    PointFloat readTrueDistanceWhenRotated
                        = MathRoutines.Rotate(new PointFloat(false_distanceToCenterPoint.X, false_distanceToCenterPoint.Y),
                            MathRoutines.DegreesAsRadians(dRotationAngle));

                    // The offsets are truncated to whole pixels; the Y offset is subtracted
                    // because its sign was flipped when the distance was built.
                    ptCenter.X += (int)readTrueDistanceWhenRotated.X;
                    ptCenter.Y -= (int)readTrueDistanceWhenRotated.Y;


                    //draw Bitmap
                    GN.MC(
                        new PointFloat(0.5f, 0.5f),      //use center as pivot points when rotating the bitmap
                        ptCenter,
                        Size, fill.m_bitmapFill, dRotationAngle, fBorderThkOffset);
                }
                else
                {
                    // Other layouts pass the unshifted centre and let MC use the pivot percentages
                    // directly.
                    PointFloat ptCenter =
                        new PointFloat((ptdRectangle.X + (ptdRectangle.Width / 2)),
                                      (ptdRectangle.Y + (ptdRectangle.Height / 2)));

                    GN.MC(readWHPercentages,
                        ptCenter,
                        Size,
                        fill.m_bitmapFill, dRotationAngle,
                        fBorderThkOffset);
                }

                //restore deferred list if any
                if (bFillOnly == true)
                {
                    GN.YB(rtClip);
                }
            }
            //end of bitmap drawing
        }
        #endregion


        #region Methods/Funcs

        void XBD(Axes.AxisX axisX)
        {
              
        }

        void YBD(Axes.AxisX axisX)
        {
        
        }
        #endregion


        #region Render Funcs --> RectangleBorder, Fill, ScrollBors, Legends

        /// <summary>
        /// Draws rectangle border around whole ViewXY including all EXTERNAL labels and objects (i.e. everything seen as Margin)
        /// </summary>
        void ZBD()
        {
            // A 1-pixel, solid, non-antialiased line in the margin border colour. The style is
            // disposed after the draw call.
            LineStyle ptLineStyleTmp = new LineStyle(null);
            ptLineStyleTmp.m_color = this.SB.m_tbMarginBorder.m_Color;
            ptLineStyleTmp.m_fWidth = 1.0f;
            ptLineStyleTmp.m_enumPattern = LinePattern.Solid;
            ptLineStyleTmp.m_enumAntiAliasing = LineAntialias.None;
            ptLineStyleTmp.KO =  A.JB.C;

            // The eight points are four start/end pairs: top edge, bottom edge, left edge and
            // right edge of ZT. Right and Bottom are reduced by 1 so the lines fall on the last
            // pixel inside the rectangle.
            PointFloat[] dLinePoints = new PointFloat[8];
            {
                PointFloat pt;
                pt.X = m_viewXY.ZT.Left;
                pt.Y = m_viewXY.ZT.Top;
                dLinePoints[0] = pt;

                pt.X = m_viewXY.ZT.Right - 1;
                pt.Y = m_viewXY.ZT.Top;
                dLinePoints[1] = pt;

                pt.X = m_viewXY.ZT.Left;
                pt.Y = m_viewXY.ZT.Bottom - 1;
                dLinePoints[2] = pt;

                pt.X = m_viewXY.ZT.Right - 1;
                pt.Y = m_viewXY.ZT.Bottom - 1;
                dLinePoints[3] = pt;

                pt.X = m_viewXY.ZT.Left;
                pt.Y = m_viewXY.ZT.Top;
                dLinePoints[4] = pt;

                pt.X = m_viewXY.ZT.Left;
                pt.Y = m_viewXY.ZT.Bottom - 1;
                dLinePoints[5] = pt;

                pt.X = m_viewXY.ZT.Right - 1;
                pt.Y = m_viewXY.ZT.Top;
                dLinePoints[6] = pt;

                pt.X = m_viewXY.ZT.Right - 1;
                pt.Y = m_viewXY.ZT.Bottom - 1;
                dLinePoints[7] = pt;
            }
            this.GN.HB(
                this.GN.SB(dLinePoints, true, ptLineStyleTmp, false),
                true);
            ptLineStyleTmp.Dispose();
        }

        /// <summary>
        /// Drawing of fill of the graph area
        /// </summary>
        void ACD()
        {
            // The graph area ZT is filled with m_fillGraph, passing true so the fill is limited to
            // the rectangle set from m_viewXY.AU.
            this.CCD(
                new System.Drawing.Rectangle(m_viewXY.ZT.X, m_viewXY.ZT.Y, m_viewXY.ZT.Width, m_viewXY.ZT.Height),
                m_viewXY.m_fillGraph, true);
        }


        /// <summary>
        /// Drawing of fill of the whole ViewXY
        /// </summary>
        void BCD()
        {
            // A null background fill skips the method, including the save and restore of AU.
            if (this.m_fillBackground != null)
            {
                System.Drawing.RectangleF ptdClientRectF =
                    new System.Drawing.RectangleF(0, 0, this.au, this.at);

                // The integer rectangle starts one pixel above and left of the client area and is
                // one pixel larger, so it covers 0 to au and 0 to at with no uncovered edge.
                System.Drawing.Rectangle ptdClientRect =
                    new System.Drawing.Rectangle(-1, -1, (int)(ptdClientRectF.Width + 1), (int)(ptdClientRectF.Height + 1));

                System.Drawing.Rectangle ptdOldAreaRect =
                    new System.Drawing.Rectangle(
                        m_viewXY.AU.X, 
                        m_viewXY.AU.Y, 
                        m_viewXY.AU.Width, 
                        m_viewXY.AU.Height);

                // In the A.ZK.C state the transform is cleared so MD is filled untransformed, and
                // the saved matrix is put back afterwards.
                if (this.ak == A.ZK.C)
                {
                    //reset matrix transformation first
                    System.Drawing.Drawing2D.Matrix matrix =
                        this.GN.C.Transform;
                    this.GN.C.ResetTransform();

                    this.CCD(this.MD, this.m_fillBackground,
                        false);

                    //restore
                    this.GN.C.Transform = matrix;
                }
                else
                {
                    this.CCD(ptdClientRect, this.m_fillBackground,
                        false);
                }

                // AU is written back to its value from before the fill.
                m_viewXY.AU =
                    ptdOldAreaRect;
            }
        }

        void CCD(System.Drawing.Rectangle ptdRectangle, Fill backgroundFillSource, bool bUsePreviousClippingRegion)
        {
            // This integer overload also returns on a null fill. The RectangleF overload below
            // checks only GN and the style.
            if (this.GN == null || backgroundFillSource == null || backgroundFillSource.m_enumStyle == RectFillStyle.None)
            {
                return;
            }

            //Force to overwrite clipping region with initial clipping region
            //End possibly existing list
            System.Drawing.RectangleF rtClip = this.GDIRectFEmpty;
            // With the flag set, the current rectangle is saved and replaced by m_viewXY.AU for
            // the fill, then restored.
            if (bUsePreviousClippingRegion == true)
            {
                rtClip = this.GN.XB();
                this.GN.YB( m_viewXY.AU );
            }

            // The pivot is fixed at the middle and the angle at 0, so DCD takes its axis-aligned
            // path whenever bUseOld is true.
            PointFloat readPercentages = new PointFloat(0.5f, 0.5f);

            this.DCD( ptdRectangle,
                readPercentages,
                0, backgroundFillSource, true);

            //restore previous list
            if (bUsePreviousClippingRegion == true)
            {
                this.GN.YB( rtClip );
            }
        }

        void CCD(System.Drawing.RectangleF ptdRectangle, Fill backgroundFillSource,
            bool bUsePreviousClippingRegion)
        {
            if (this.GN == null)
            {
                return;
            }

            if (backgroundFillSource.m_enumStyle ==  RectFillStyle.None)
            {
                return;
            }

            //Force to overwrite clipping region with initial clipping region
            //End possibly existing list
            System.Drawing.RectangleF rtClip = this.GDIRectFEmpty;
            // Same save, replace with AU and restore sequence as the integer overload.
            if (bUsePreviousClippingRegion == true)
            {
                rtClip = this.GN.XB();
                this.GN.YB(m_viewXY.AU);
            }
            
            PointFloat readPercentages = new PointFloat(0.5f, 0.5f);
            this.DCD(ptdRectangle,
                readPercentages,    // Mid
                0, 
                backgroundFillSource, true);

            //restore previous list
            if (bUsePreviousClippingRegion == true)
            {
                this.GN.YB(rtClip);
            }
        }

        /// <summary>
        /// Fills a rectangle with the fill's color or gradient,
        /// taking rotation and pivot point into account.
        /// </summary>
        private void DCD(System.Drawing.RectangleF ptdRectangle,
                                      PointFloat readWHPercentages, double dAngle, Fill fillTmp, bool bUseOld)
        {
            // Fix the center of the rectangle
            PointFloat ptCenter =
                new PointFloat();
            // The centre starts at the rectangle's middle and is then moved to the pivot given by
            // readWHPercentages.
            ptCenter.X = ptdRectangle.X + ptdRectangle.Width / 2;
            ptCenter.Y = ptdRectangle.Y + ptdRectangle.Height / 2;

            float rfOutX = ptdRectangle.Width;
            float rfOutY = ptdRectangle.Height;
            PointFloat _ptScale = readWHPercentages;

            // The pivot offset from the middle is computed in rectangle units, with Y flipped. A
            // pivot of (0.5, 0.5) gives zero, and (1, 0.5) on a 100-wide rectangle gives -50.
            PointFloat distanceToCenterPoint = new PointFloat(
            (0.5f - readWHPercentages.X) * ptdRectangle.Width,
            (readWHPercentages.Y - 0.5f) * ptdRectangle.Height);

            // The offset is rotated by the fill angle, then truncated to whole pixels before it is
            // applied.
            PointFloat readTrueDistanceWhenRotated
                = MathRoutines.Rotate(new PointFloat(distanceToCenterPoint.X, distanceToCenterPoint.Y),
                    -MathRoutines.DegreesAsRadians(-dAngle));

            ptCenter.X += (int)readTrueDistanceWhenRotated.X;
            ptCenter.Y -= (int)readTrueDistanceWhenRotated.Y;

            PointFloat ptOrigin = new PointFloat();
            ptOrigin.X = 0.5f;
            ptOrigin.Y = 0.5f;

            A.CL glBR;

            //Gradient is continuous regardless of graph rotation
            double gradientDirection = fillTmp.m_dGradientDirection % 360;
            double gradientWithRotation = (dAngle % 360 + gradientDirection) % 360;


            if (bUseOld == true)
            {
                // An angle that is a multiple of 90 with a centred pivot uses the rectangle
                // overload of VB. Other cases use the pivot, centre and size overload, which
                // receives no gradient direction.
                if (dAngle % 90 == 0 && _ptScale.X == 0.5 && _ptScale.Y == 0.5)
                {
                    glBR = GN.VB(ptdRectangle, dAngle,
                        fillTmp.m_color,
                        fillTmp.m_enumGradientFillType == GradientFill.Linear ? fillTmp.m_color: fillTmp.m_colorGradient,
                        gradientWithRotation);
                }
                else
                {
                    glBR = this.GN.VB(ptOrigin, ptCenter, (float)rfOutX,
                        (float)rfOutY, (float)dAngle,
                        fillTmp.m_color,
                        fillTmp.m_enumGradientFillType == GradientFill.Linear ? fillTmp.m_color : fillTmp.m_colorGradient);
                }
            }
            else
            {
                // With bUseOld false, the rectangle is filled unrotated, and the gradient
                // direction still includes dAngle.
                glBR = this.GN.VB(ptdRectangle, 0, fillTmp.m_color,
                    fillTmp.m_enumGradientFillType == GradientFill.Linear ? fillTmp.m_color : fillTmp.m_colorGradient,
                    gradientWithRotation);
            }

            //end active list								
            this.GN.HB(glBR, true);
        }

        void ECD()
        {
            // Nothing is done without GN, without legend boxes, or, below, when no box is visible.
            if (this.m_viewXY.m_listLegendBoxes == null || this.m_viewXY.m_listLegendBoxes.Count < 1 || this.GN == null )
            {
                return;
            }

            //Check that at least one legend box is visible
            bool bVisible = false;
            if (this.m_viewXY.m_listLegendBoxes != null)
            {
                foreach (Arction.WinForms.Charting.Views.ViewXY.LegendBoxXY legendBox in this.m_viewXY.m_listLegendBoxes)
                {
                    if (legendBox.m_bVisible == true)
                    {
                        bVisible = true;
                        break;
                    }
                }
            }
            if (bVisible == false)
            {
                return;
            }

            //Store viewport to restore it after drawing the legend boxes
            System.Drawing.Rectangle viewportOld =
                new System.Drawing.Rectangle(m_viewXY.AU.X, m_viewXY.AU.Y, m_viewXY.AU.Width, m_viewXY.AU.Height);

            // AU is saved first because KMC and the per-box drawing can change it.
            this.KMC();

            //Draw legend boxes, one at a time, in order of creation
            for (int iLegendBoxID = 0; iLegendBoxID < m_viewXY.m_listLegendBoxes.Count; iLegendBoxID++)
            {
                //Draw legendbox
                this.FCD(iLegendBoxID);
            }
            // AU is restored, and GDIRectFEmpty is then set through YB.
            m_viewXY.AU = viewportOld;
            this.GN.YB( this.GDIRectFEmpty );
        }


        #endregion
    }

}
