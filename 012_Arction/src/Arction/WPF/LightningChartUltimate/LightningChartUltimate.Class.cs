/*
 * Provides XY-view rendering helpers for the chart control: filtering point arrays to a value
 * range, measuring axis label widths to choose a label step, drawing a Y axis mini-scale with its
 * labels, and drawing X axis grids, including cached static trigger grids. BackSingle is the main
 * X axis pass. It walks every X axis, renders its grid through RenderAxisGridX, and for sweeping
 * axes splits the work into two clipped passes, one for the current sweep and one for the range
 * one sweep ahead. The methods share m_rd, m_viewXY and per-axis cached lines and clip rectangles.
 * Label BackStrings gathered along the way go to ListBackStringMiniscaleX or are drawn at the end
 * of BackSingle.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SharpDX;
using Arction.WPF.LightningChartUltimate.Annotations;
using Arction.WPF.LightningChartUltimate.Axes;
using Arction.WPF.LightningChartUltimate.Conditions;
using Arction.WPF.LightningChartUltimate.Cursors;
using Arction.WPF.LightningChartUltimate.Decorations;
using Arction.WPF.LightningChartUltimate.Licensing;
using Arction.WPF.LightningChartUltimate.PointLineSeries;
using Arction.WPF.LightningChartUltimate.Scopes;
using Arction.WPF.LightningChartUltimate.Shapes;
using Arction.WPF.LightningChartUltimate.Titles;
using Arction.WPF.LightningChartUltimate.Tools;
using Arction.WPF.LightningChartUltimate.Views;
using Arction.WPF.LightningChartUltimate.Views.ViewXY;
using Arction.WPF.LightningChartUltimate.Zooming;
using RectangleF = System.Drawing.RectangleF;

namespace Arction.WPF.LightningChartUltimate
{
    /// <summary>
	/// Chart control.
	/// </summary>
	public sealed partial class LightningChartUltimate : ContentControl, IChartNode
	{
        /// <summary>
        /// Returns a new array holding, in their original order, the points whose Y lies in the
        /// closed range [fMinY, fMaxY]. The bounds may be given in either order. Empty input gives
        /// an empty array. A NaN Y fails both comparisons, so that point is dropped.
        /// </summary>
        private PointFloat[] FilterYPoints(PointFloat[] aPoints, float fMinY, float fMaxY)
        {
            // Swapping reversed bounds lets callers pass min and max straight from a reversed
            // axis. For example, (10, 2) becomes the range 2..10.
            if (fMinY > fMaxY)
            {
                float fY = fMaxY;
                fMaxY = fMinY;
                fMinY = fY;
            }

            int iCount = aPoints.Length;
            List<PointFloat> list = new List<PointFloat>();
            for (int i = 0; i < iCount; i++)
            {
                if (fMinY <= aPoints[i].Y && aPoints[i].Y <= fMaxY)
                    list.Add(aPoints[i]);
            }

            return list.ToArray();
        }

        /// <summary>
        /// Same as FilterYPoints, but tests the X coordinate. Points with X inside the closed range
        /// are kept in order, and the bounds may be given in either order.
        /// </summary>
        private PointFloat[] FilterXPoints(PointFloat[] aPoints, float fMinX, float fMaxX)
        {
            if (fMinX > fMaxX)
            {
                float fX = fMaxX;
                fMaxX = fMinX;
                fMinX = fX;
            }

            int iCount = aPoints.Length;
            List<PointFloat> list = new List<PointFloat>();
            for (int i = 0; i < iCount; i++)
            {
                if (fMinX <= aPoints[i].X && aPoints[i].X <= fMaxX)
                    list.Add(aPoints[i]);
            }

            return list.ToArray();
        }

        /// <summary>
        /// Finds the longest label text and the widest rotated label in pixels over the axis
        /// minimum, the maximum and the iCount values in aValues, then returns a label step. The
        /// step is 1 when every label fits side by side within fWidth, and larger when labels must
        /// be skipped. Both ref outputs are only raised, never lowered, so callers seed them before
        /// the call.
        /// </summary>
        private int CalculateVLabelMaxWidth(AxisBase axis, double dMinimum, double dMaximum, string strFormat, string strValueRounding, double[] aValues, int iCount, System.Drawing.Font lcuFont, MeasureTextProc mt, float fWidth, ref int iMaxStrLenLabels, ref int iMaxPXWidthLabels)
        {
            int iStep = 1;

            double dValue;
            string strText;

            //always mark the minimum and maximum label
            bool bForceMarkMinMax = true;

            // The normal vector (0, 1) goes to RotatedWidth together with the label angle, so each
            // measured text box is turned into its width after rotation.
            SharpDX.Vector2 v2Norm = new SharpDX.Vector2(0f, 1f);

            // The maximum is measured first and overwrites both ref outputs instead of comparing
            // with them. Only the minimum and the listed values are compared against the running
            // maximum.
            strText = axis.FormatAxisValue(dMaximum, strValueRounding, strFormat);
            if (!string.IsNullOrEmpty(strText))
            {
                iMaxStrLenLabels = strText.Length;
                iMaxPXWidthLabels = (int)Math.Ceiling(RotationComputation.RotatedWidth(m_rd.MeasureText(strText, lcuFont), axis.m_dLabelsAngle, v2Norm));
            }

            strText = axis.FormatAxisValue(dMinimum, strValueRounding, strFormat);
            if (!string.IsNullOrEmpty(strText))
            {
                int iW = (int)Math.Ceiling(RotationComputation.RotatedWidth(m_rd.MeasureText(strText, lcuFont), axis.m_dLabelsAngle, v2Norm));

                if (iMaxPXWidthLabels < iW)
                    iMaxPXWidthLabels = iW;

                int iLen = strText.Length;
                if (iMaxStrLenLabels < iLen)
                    iMaxStrLenLabels = iLen;
            }

            // Only the first iCount entries of aValues are read. An empty text from
            // FormatAxisValue adds nothing to either maximum.
            for (int i = 0; i < iCount; i++)
            {
                dValue = aValues[i];
                strText = axis.FormatAxisValue(dValue, strValueRounding, strFormat);
                if (!string.IsNullOrEmpty(strText))
                {
                    if (iMaxStrLenLabels < strText.Length)
                        iMaxStrLenLabels = strText.Length;

                    // Listed values are measured with the caller-supplied mt delegate, while the
                    // minimum and maximum above go through m_rd.MeasureText.
                    int iW = (int)Math.Ceiling(RotationComputation.RotatedWidth(mt(strText, lcuFont), axis.m_dLabelsAngle, v2Norm));
                    if (iMaxPXWidthLabels < iW)
                        iMaxPXWidthLabels = iW;
                }
            }

            // bForceMarkMinMax is a constant true, so this step calculation always runs. Example:
            // fWidth 400 and widest label 40 give iMarkStep (400+2)/40 = 10. With iCount 25 the
            // step is 25/10+1 = 3. With iCount 10 or fewer it stays 1.
            if (bForceMarkMinMax)
            {
                //maybe each label can be marked as well
                int iMarkStep = ((int)fWidth + 2) / iMaxPXWidthLabels;
                if (iMarkStep < 1)
                    iMarkStep = 1;

                if (iMarkStep < iCount)
                    iStep = iCount / iMarkStep + 1;
            }

            return iStep;
        }

        /// <summary>
        /// Draws the mini-scale of axisY, an L- or T-shaped pair of scale bars sized to round value
        /// amounts, as filled boxes through m_rd. Its labels are appended to listElements as
        /// BackStrings, each preceded by its shadows, and their border and fill are drawn
        /// immediately. Nothing is drawn when the view has no X axes. The first X axis supplies the
        /// horizontal scale and its units text.
        /// </summary>
        private void JointPointDivide(AxisY axisY, float fMarginTop, float fMarginBottom, int iWidthRight, int iWidthLeft, ref List<BackString> listElements)
        {
            //NOTE: CREATE A 'MINIMAL' MINI-SCALE FROM CODE ALWAYS, TO SATISFY THE
            //      REQUIREMENT FOR MULTIPLE AXES MOLDED SOMEHOW
            if (m_viewXY.m_listXAxes == null || m_viewXY.m_listXAxes.Count == 0)
                return;

            //NOTE: USE *A* X-SCALE FOR MINI-SCALE, HOWEVER ALL VIEWS MUST HAVE
            //      A X-SCALE FOR THIS TO WORK!
            AxisX axisX = m_viewXY.m_listXAxes[0];
            // The preferred pixel size of the mini-scale is converted into axis value units. The Y
            // conversion may come out negative because screen Y grows downward, so it is made
            // positive before rounding.
            double width = m_viewXY.ValueFromPixelX(axisX, axisY.m_miniScale.m_preferredSize.Width, 0);
            double height = m_viewXY.ValueFromPixelY(axisY, 0, axisY.m_miniScale.m_preferredSize.Height);
            if (height < 0)
                height = -height;

            //BRING THE SIZE TO GOOD ROUND NUMBER
            const ScaleMultipleFlags msfW = ScaleMultipleFlags.ONE | ScaleMultipleFlags.TWO;
            // Both directions allow multiples of one and two when CalculateUserFriendlyScaleRange
            // picks the nearest round amount. It also returns the format string later used to
            // print that amount.
            const ScaleMultipleFlags msfH = ScaleMultipleFlags.ONE | ScaleMultipleFlags.TWO;
            double dWidthEWU = 1.0d;
            double dHeightEWU = 1.0d;

            string strWidthWhole;
            dWidthEWU = AxisBase.CalculateUserFriendlyScaleRange(width, out strWidthWhole, UserFriendlyScaleCalcCondition.Nearest, msfW);

            string strHeightWhole;
            dHeightEWU = AxisBase.CalculateUserFriendlyScaleRange(height, out strHeightWhole, UserFriendlyScaleCalcCondition.Nearest, msfH);

            //THE WIDTH/HEIGHT VALUES NOW REPRESENT THE ACTUAL PIXEL SIZE
            int iWidth = (int)Math.Round((dWidthEWU / width) * axisY.m_miniScale.m_preferredSize.Width);
            // The pixel size is scaled by the ratio of the rounded amount to the raw amount.
            // Example: if 100 preferred pixels cover 37 units and the call yields 40, the width
            // becomes round(40/37*100) = 108 px.
            int iHeight = (int)Math.Round((dHeightEWU / height) * axisY.m_miniScale.m_preferredSize.Height);

            int iX = 0;
            float fY = 0f;
            switch (axisY.m_miniScale.m_enumHorizAlign)
            {
                case AlignmentHorizontal.Left: iX = m_viewXY.m_iMarginLeft + axisY.m_miniScale.m_offset.m_iX; break;
                // Integer division centres the scale between the left margin and SZ minus the
                // right margin, then applies the user offset and half the scale width.
                case AlignmentHorizontal.Center: iX = (m_viewXY.m_iMarginLeft + SZ - m_viewXY.m_iMarginRight) / 2 + axisY.m_miniScale.m_offset.m_iX - iWidth / 2; break;
                case AlignmentHorizontal.Right: iX = SZ - m_viewXY.m_iMarginRight + axisY.m_miniScale.m_offset.m_iX - iWidth; break;
            }

            switch (axisY.m_miniScale.m_enumVertAlign)
            {
                case AlignmentVertical.Top: fY = fMarginTop + axisY.m_miniScale.m_offset.m_iY; break;
                // Vertical centring uses the two float margins passed in. iHeight / 2 is integer
                // division, so an odd height drops half a pixel.
                case AlignmentVertical.Center: fY = (fMarginTop + fMarginBottom) / 2 + axisY.m_miniScale.m_offset.m_iY - iHeight / 2; break;
                case AlignmentVertical.Bottom: fY = fMarginBottom + axisY.m_miniScale.m_offset.m_iY - iHeight; break;
            }

            //INCLUDE THE INNER WIDTH
            iX += iWidthRight;
            // iWidthRight is added to X and iWidthLeft to Y before any box is placed, so every
            // rectangle below inherits both offsets.
            fY += iWidthLeft;

            const int m_nGripWidth = 1;
            const int m_nGripLength = 2;
            int m_iThickness = axisY.m_miniScale.m_iThickness;
            // Grip boxes are 1 px thick and reach 2 px past the bar on each side. A thickness of 3
            // gives a joint length of 3 + 2*2 = 7.
            int iJointLength = m_iThickness + 2 * m_nGripLength;
            // A logarithmic Y axis only raises an error and skips the vertical bar. The horizontal
            // part below still runs, because it has its own return.
            if (axisY.m_miniScale.m_bShowY)
            {
                //VERTICAL AXIS
                if (axisY.m_scaleType == ScaleType.Logarithmic)
                {
                    ErrorRaise(ErrorType.InvalidLogAxisOperation, this, Strings.Intro.InvalidAddMiniScaleY, string.Empty, false);
                }
                else
                {
                    // The bar starts 1 px below fY to make room for the top grip, so its height
                    // loses that pixel. Centre direction removes one more pixel for the grip at
                    // the other end.
                    int iVHeight = iHeight - m_nGripWidth;
                    if (axisY.m_miniScale.m_enumDirection == VerticalDirection.Center)
                        iVHeight -= m_nGripWidth;

                    //Y + (WIDTH / 2) => BECAUSE THE 'Y-AXIS-LINE' CENTERS TO THE VALUE GIVEN
                    //Y => BECAUSE THE BASIC POSTION IS FROM THE TOP LEFT CORNER, SO JUST MOVE ALONG Y AXIS SLIGHTLY
                    System.Drawing.RectangleF rectY = new System.Drawing.RectangleF(iX, fY + m_nGripWidth, m_iThickness, iVHeight);
                    m_rd.DrawBoxRelease(rectY, axisY.m_miniScale.m_color);

                    // The top grip is centred on the bar: it starts half a joint length left of
                    // the bar centre and spans the full joint length.
                    System.Drawing.RectangleF rectX = new System.Drawing.RectangleF(iX - iJointLength / 2 + m_iThickness / 2, fY, iJointLength, m_nGripWidth);
                    m_rd.DrawBoxRelease(rectX, axisY.m_miniScale.m_color);

                    int iOffsetGripWidth = m_nGripLength;
                    // The bottom grip is short when an X bar will meet it. It is made full length
                    // when the X bar is hidden, or when Centre direction puts the X bar
                    // mid-height.
                    if (axisY.m_miniScale.m_bShowX == false || axisY.m_miniScale.Direction == VerticalDirection.Center)
                        iOffsetGripWidth = iJointLength;

                    System.Drawing.RectangleF rectXEnd = new System.Drawing.RectangleF(iX - iJointLength / 2 + m_iThickness / 2, fY + iHeight - m_nGripWidth, iOffsetGripWidth, m_nGripWidth);
                    m_rd.DrawBoxRelease(rectXEnd, axisY.m_miniScale.m_color);

                    if (axisY.m_miniScale.m_labelY.m_bVisible == true)
                    {
                        // The label text is the rounded height amount, formatted with the string
                        // returned by the rounding call, followed by a space and the Y axis units
                        // title.
                        string strT = dHeightEWU.ToString(strHeightWhole) + Strings.Common.Space + axisY.m_units.m_strTitleText;

                        Alignment enumHAlign = Alignment.Center;
                        Alignment enumVAlign = Alignment.Near;
                        int iNewX = iX - axisY.m_miniScale.m_labelY.m_iDistance;
                        float fNewY = 0f;

                        // The label sits m_iDistance left of the bar, and the horizontal text
                        // alignment is the reverse of the label setting. Near anchors at the top
                        // with Far alignment, Center at mid-height, and Far at the bottom with
                        // Near alignment.
                        if (axisY.m_miniScale.m_labelY.m_enumAlign == Alignment.Near)
                        {
                            enumHAlign = Alignment.Far;
                            fNewY = fY;
                        }
                        else if (axisY.m_miniScale.m_labelY.m_enumAlign == Alignment.Center)
                        {
                            enumHAlign = Alignment.Center;
                            fNewY = fY + (iHeight / 2);
                        }
                        else if (axisY.m_miniScale.m_labelY.m_enumAlign == Alignment.Far)
                        {
                            enumHAlign = Alignment.Near;
                            fNewY = fY + iHeight;
                        }

                        // The font object is created on first use, so fontActual is not null when
                        // it reaches BackString or MeasureText.
                        if (axisY.m_miniScale.m_labelY.m_font.m_fontWinforms == null)
                            axisY.m_miniScale.m_labelY.m_font.UpdateSystemFont();

                        System.Drawing.Font fontActual = axisY.m_miniScale.m_labelY.m_font.m_fontWinforms;

                        BackString bs = new BackString(axisY.m_miniScale.m_labelY,
                            null, strT, new PointFloat(iNewX, fNewY), fontActual,
                            axisY.m_miniScale.m_labelY.m_color, enumVAlign, enumHAlign,
                            axisY.m_miniScale.m_labelY.m_dAngle, ref axisY.m_miniScale.m_labelY.m_RectangleFMeasureCache);

                        // Shadows are added before the label itself, so they come earlier in
                        // listElements.
                        listElements.AddRange(axisY.m_miniScale.m_labelY.m_shadow.DrawShadowsPost(bs));
                        listElements.Add(bs);

                        //CALCULATE ACTUAL RECTANGLE SIZE
                        axisY.m_miniScale.m_labelY.m_RectangleFMeasureCache = (RectangleF)m_rd.MeasureText(strT, fontActual);

                        //Y POSITION HAS THE LABEL IN IT
                        PointFloat offsetCenter = GetBackStringCutsomOffset(bs, new MeasureTextProc(m_rd.MeasureText));
                        // The measure cache is refreshed after the BackString is built. The border
                        // and fill box uses that fresh size, centred on the offset returned by
                        // GetBackStringCutsomOffset.
                        RectangleF rect = new RectangleF(offsetCenter.X - axisY.m_miniScale.m_labelY.m_RectangleFMeasureCache.Width / 2f,
                            offsetCenter.Y - axisY.m_miniScale.m_labelY.m_RectangleFMeasureCache.Height / 2f,
                            axisY.m_miniScale.m_labelY.m_RectangleFMeasureCache.Width,
                            axisY.m_miniScale.m_labelY.m_RectangleFMeasureCache.Height);
                        // The pivot (0.5, 0.5) rotates the box about its centre by the label
                        // angle, so the box turns with the text.
                        this.DrawBorderAndFill(rect, new PointFloat() { X = 0.5f, Y = 0.5f },
                            axisY.m_miniScale.m_labelY.m_fill,
                            false,
                            RectangleF.Empty,
                            axisY.m_miniScale.m_labelY.m_dAngle,
                            axisY.m_miniScale.m_labelY.m_border.m_style,
                            axisY.m_miniScale.m_labelY.m_border.m_fWidth,
                            axisY.m_miniScale.m_labelY.m_border.m_color1,
                            axisY.m_miniScale.m_labelY.m_border.m_color2, false);
                    }
                }
            }

            //HORIZONTAL AXIS
            if (axisY.m_miniScale.m_bShowX)
            {
                // A logarithmic X axis raises an error and ends the whole method, so no horizontal
                // bar or X label is drawn.
                if (axisX.m_scaleType == ScaleType.Logarithmic)
                {
                    ErrorRaise(ErrorType.InvalidLogAxisOperation, this, Strings.Intro.InvalidAddMiniScaleX, string.Empty, false);
                    return;
                }

                // The bar's Y position depends on direction. It sits at the top by default, at the
                // bottom for Up, and at mid-height for Centre when a Y bar exists. In the Centre
                // case no left grip is drawn, because the Y bar already crosses there.
                float fYJointNew = fY;
                bool bAddBigLeftLine = true;
                if (axisY.m_miniScale.m_enumDirection == VerticalDirection.Center && axisY.m_miniScale.m_bShowY)
                {
                    fYJointNew = fY + ((iHeight / 2) - (m_iThickness / 2));
                    bAddBigLeftLine = false;
                }
                else if (axisY.m_miniScale.m_enumDirection == VerticalDirection.Up)
                {
                    fYJointNew = fY + iHeight - m_iThickness;
                }

                // Normally the X bar starts just right of the Y bar and stops 1 px short of the
                // right grip. Example: width 108 and thickness 3 give a 104 px bar starting at
                // iX+3.
                int iXWidth = iWidth - axisY.m_miniScale.m_iThickness - m_nGripWidth;
                int iXPos = iX + axisY.m_miniScale.m_iThickness;
                float fYPos = fY + iHeight;

                int iOutOffsetTemp = m_nGripLength;
                // Without a Y bar, the X bar spans between two 1 px end grips. The left grip
                // becomes a full joint-length tick centred on the bar, like the right one.
                if (axisY.m_miniScale.m_bShowY == false)
                {
                    iXPos = iX + m_nGripWidth;
                    iXWidth = iWidth - 2 * m_nGripWidth;
                    fYPos = fYJointNew - iJointLength / 2 + m_iThickness / 2;
                    iOutOffsetTemp = iJointLength;
                }

                System.Drawing.RectangleF rectXOut = new System.Drawing.RectangleF(iXPos, fYJointNew, iXWidth, m_iThickness);
                m_rd.DrawBoxRelease(rectXOut, axisY.m_miniScale.m_color);

                if (bAddBigLeftLine)
                {
                    System.Drawing.RectangleF rectYLeft = new System.Drawing.RectangleF(iX, fYPos, m_nGripWidth, iOutOffsetTemp);
                    m_rd.DrawBoxRelease(rectYLeft, axisY.m_miniScale.m_color);
                }

                // The right end grip is always a full joint-length tick centred vertically on the
                // X bar.
                System.Drawing.RectangleF rectYRightBottom = new System.Drawing.RectangleF(iX + iWidth - m_nGripWidth, fYJointNew - iJointLength / 2 + m_iThickness / 2, m_nGripWidth, iJointLength);
                m_rd.DrawBoxRelease(rectYRightBottom, axisY.m_miniScale.m_color);

                //HORIZONTAL LABEL FOR AXIS
                if (axisY.m_miniScale.m_labelX.m_bVisible == true)
                {
                    // The text is the rounded width amount followed by a space and the units title
                    // of the first X axis.
                    string strT = dWidthEWU.ToString(strWidthWhole) + Strings.Common.Space + axisX.m_units.m_strTitleText;

                    Alignment enumHAlign = axisY.m_miniScale.m_labelX.m_enumAlign;
                    Alignment enumVAlign = Alignment.Center;
                    int iNewX = iX + iWidth / 2;
                    float fNewY = 0f;

                    // The label is centred horizontally on the scale, and its alignment setting
                    // picks the vertical place. Near sits m_iDistance above the bar, Center at the
                    // bar's middle, and Far m_iDistance below its lower edge.
                    if (axisY.m_miniScale.m_labelX.m_enumAlign == Alignment.Near)
                    {
                        fNewY = fYJointNew - axisY.m_miniScale.m_labelX.m_iDistance;
                    }
                    else if (axisY.m_miniScale.m_labelX.m_enumAlign == Alignment.Center)
                    {
                        fNewY = fYJointNew + m_iThickness / 2;
                    }
                    else if (axisY.m_miniScale.m_labelX.m_enumAlign == Alignment.Far)
                    {
                        fNewY = fYJointNew + m_iThickness + axisY.m_miniScale.m_labelX.m_iDistance;
                    }

                    if (axisY.m_miniScale.m_labelX.m_font.m_fontWinforms == null)
                        axisY.m_miniScale.m_labelX.m_font.UpdateSystemFont();

                    System.Drawing.Font fontActual = axisY.m_miniScale.m_labelX.m_font.m_fontWinforms;

                    BackString bs = new BackString(axisY.m_miniScale.m_labelX,
                        null, strT, new PointFloat(iNewX, fNewY), fontActual,
                        axisY.m_miniScale.m_labelX.m_color, enumVAlign, enumHAlign,
                        axisY.m_miniScale.m_labelX.m_dAngle, ref axisY.m_miniScale.m_labelX.m_RectangleFMeasureCache);

                    listElements.AddRange(axisY.m_miniScale.m_labelX.m_shadow.DrawShadowsPost(bs));
                    listElements.Add(bs);

                    //CALCULATE ACTUAL RECTANGLE SIZE
                    axisY.m_miniScale.m_labelX.m_RectangleFMeasureCache = (RectangleF)m_rd.MeasureText(strT, fontActual);

                    //Y POSITION HAS THE LABEL IN IT
                    PointFloat offsetCenter = GetBackStringCutsomOffset(bs, new MeasureTextProc(m_rd.MeasureText));
                    RectangleF rect = new RectangleF(offsetCenter.X - axisY.m_miniScale.m_labelX.m_RectangleFMeasureCache.Width / 2f,
                        offsetCenter.Y - axisY.m_miniScale.m_labelX.m_RectangleFMeasureCache.Height / 2f,
                        axisY.m_miniScale.m_labelX.m_RectangleFMeasureCache.Width,
                        axisY.m_miniScale.m_labelX.m_RectangleFMeasureCache.Height);

                    this.DrawBorderAndFill(rect, new PointFloat() { X = 0.5f, Y = 0.5f },
                            axisY.m_miniScale.m_labelX.m_fill,
                            false,
                            RectangleF.Empty,
                            axisY.m_miniScale.m_labelX.m_dAngle,
                            axisY.m_miniScale.m_labelX.m_border.m_style,
                            axisY.m_miniScale.m_labelX.m_border.m_fWidth,
                            axisY.m_miniScale.m_labelX.m_border.m_color1,
                            axisY.m_miniScale.m_labelX.m_border.m_color2, false);
                }
            }
        }

        /// <summary>
        /// Renders the X axis grid over the value range min..max with the given X offset, from the
        /// view's top margin down the full plot height. It returns at once when the major grid is
        /// missing or hidden. The BackStrings that RenderAxisGridX places in the three lists are
        /// not drawn here.
        /// </summary>
        private void RenderGridX(AxisX axisX, double min, double max, int xOffset)
        {
            if (axisX.m_majorGrid == null || !axisX.m_majorGrid.m_bVisible) return;

            bool bIsLabeled = false;
            bool bShowLabels = true;

            List<BackString> listDrawHighlightEVRPartsZorder1 = new List<BackString>();
            List<BackString> listDrawHighlightEVRPartsZorder2 = new List<BackString>();
            List<BackString> listDrawHighlightEVRPartsZorder3 = new List<BackString>();

            // BoobooFirst is called with true and then with false before rendering, the same order
            // BackSingle uses.
            m_rd.BoobooFirst(true);
            m_rd.BoobooFirst(false);
            RenderAxisGridX(axisX, m_viewXY.m_iMarginTop, m_viewXY.CoordViewRectActual.Height, xOffset, min, max,
                false, false, bIsLabeled, bShowLabels, false, ref listDrawHighlightEVRPartsZorder1, ref
                listDrawHighlightEVRPartsZorder2, ref listDrawHighlightEVRPartsZorder3);
        }

        /// <summary>
        /// Draws the static trigger grid using minor divisions. The vertical lines are frozen once
        /// into m_paListMinorDivHelperLines and replayed with FlexLines on every call. Because the
        /// cached lines are reused while that field is non-null, changes to margins, SZ or division
        /// counts take effect only after the field is set back to null.
        /// </summary>
        private void RenderStaticGridDivisionLinesStaticXGridHasOnlyMinor(AxisX axisX)
        {
            if (axisX.m_triggering.m_paListMinorDivHelperLines == null)
            {
                // Line count is major divisions times minor divisions plus one. Example: 10 major
                // and 5 minor give 51 lines. Below 2, the method returns without caching, so the
                // build is tried again on the next call.
                int iPoints = (int)(axisX.m_triggering.m_staticXGridMajorOptions.m_uiDivCount * axisX.m_triggering.m_staticXGridMinorOptions.m_uiDivCount) + 1;
                if (iPoints < 2) return;

                // Each line needs two points, so the array holds two entries per line. Only X is
                // assigned here, and Y is left at its default.
                int iPointsFull = iPoints * 2;
                PointFloat[]  arrayPoints = new PointFloat[iPointsFull];

                float fX = this.m_viewXY.m_iMarginLeft;
                // Spacing spreads the lines evenly from the left margin to SZ minus the right
                // margin. Example: SZ 1000 and margins 50/30 with 11 lines give 920/10 = 92 px.
                float fDistX = ((float)(this.SZ - this.m_viewXY.m_iMarginRight - this.m_viewXY.m_iMarginLeft)) / ((float)(iPoints - 1));

                float fXPos;
                for (int i = 0; i < iPointsFull; i+=2)
                {
                    // i advances by 2, so i/2 is the line index and both points of a pair get the
                    // same X. This gives 50, 142, 234 ... 970 in the example above.
                    fXPos = fX + (i * fDistX / 2);

                    arrayPoints[i].X = fXPos;
                    arrayPoints[i + 1].X = fXPos;
                }

                //draws the lines 'really' fast
                LineStyle lsOut = new LineStyle(null);
                // The style is 1 px, solid and without antialiasing, in the minor grid colour.
                lsOut.m_enumAntiAliasing = LineAntialias.None;
                lsOut.m_color = axisX.m_triggering.m_staticXGridMinorOptions.m_color;
                lsOut.m_enumPattern = LinePattern.Solid;
                lsOut.m_iPatternScale = 1;
                lsOut.m_fWidth = 1f;
                // Points go through the FilterXPoints overload that takes the minor grid options
                // before they are frozen and stored.
                axisX.m_triggering.m_paListMinorDivHelperLines = m_rd.FreezeLines(FilterXPoints(arrayPoints, true, axisX.m_triggering.m_staticXGridMinorOptions), true, lsOut, true, false);
            }
            m_rd.FlexLines(axisX.m_triggering.m_paListMinorDivHelperLines);
        }

        /// <summary>
        /// Same scheme as the minor version, but with major divisions only. It caches the frozen
        /// lines in m_paListMajorDivHelperLines and draws them in the major grid colour.
        /// </summary>
        private void RenderStaticGridDivisionLinesStaticXGridOnlyMajor(AxisX axisX)
        {
            if (axisX.m_triggering.m_paListMajorDivHelperLines == null)
            {
                // Example: 8 major divisions give 9 lines. Zero divisions give 1 line, so the
                // method returns without drawing anything.
                int iPoints = (int)axisX.m_triggering.m_staticXGridMajorOptions.m_uiDivCount + 1;
                if (iPoints < 2) return;

                int iPointsFull = iPoints * 2;
                PointFloat[] arrayPoints = new PointFloat[iPointsFull];

                float fX = this.m_viewXY.m_iMarginLeft;
                float fDistX = ((float)(this.SZ - this.m_viewXY.m_iMarginRight - this.m_viewXY.m_iMarginLeft)) / ((float)(iPoints -1));

                float fXPos;
                for (int i = 0; i < iPointsFull; i += 2)
                {
                    fXPos = fX + (i * fDistX / 2);

                    arrayPoints[i].X = fXPos;
                    arrayPoints[i + 1].X = fXPos;
                }

                //draw division lines
                LineStyle dd = new LineStyle(null);
                dd.m_enumAntiAliasing = LineAntialias.None;
                dd.m_color = axisX.m_triggering.m_staticXGridMajorOptions.m_color;
                dd.m_enumPattern = LinePattern.Solid;
                dd.m_iPatternScale = 1;
                dd.m_fWidth = 1f;
                axisX.m_triggering.m_paListMajorDivHelperLines = m_rd.FreezeLines(FilterXPoints(arrayPoints, true, axisX.m_triggering.m_staticXGridMajorOptions), true, dd, true, false);
            }
            m_rd.FlexLines(axisX.m_triggering.m_paListMajorDivHelperLines);
        }

        /// <summary>
        /// Runs the X axis pass over IX axes taken from VW, with Y offsets from JX. Grid lines are
        /// drawn as each axis is rendered. Zorder2 and Zorder3 label BackStrings go to
        /// ListBackStringMiniscaleX, and Zorder1 items from every axis are drawn together at the
        /// end with clipping removed.
        /// </summary>
        private void BackSingle()
        {
            m_rd.BoobooFirst(true);
            m_rd.BoobooFirst(false);

            // These flags are fixed for every RenderAxisGridX call in this pass: zoomed and
            // labeled set, label display off.
            bool bZoomed = true;
            bool bIsLabeled = true;
            bool bShowLabels = false;

            //zOrder: 1
            this.m_viewXY.ListBackStringMiniscaleX.Clear();

            // The miniscale list is cleared first so it holds only items from this pass. Zorder1
            // collects across all axes and is drawn after the loop.
            List<BackString> listDrawHighlightEVRPartsZorder1 = new List<BackString>();
            List<BackString> listDrawHighlightEVRPartsZorder2 = new List<BackString>();
            List<BackString> listDrawHighlightEVRPartsZorder3 = new List<BackString>();

            int subsTitle = 0;
            int subsUnits = 0;
            int subsGridTickStyle = 0;
            int subsTickStyle = 0;
            for (int i = 0; i < this.IX; i++)
            {
                AxisX axisX = this.VW[i];
                float offsetY = JX[i];

                // An axis whose owner links are unset is attached to m_viewXY before it is
                // rendered.
                if (axisX.m_ownerNode == null || axisX.m_ownerView == null)
                    axisX.SetSubNodeOwners(this.m_viewXY);

                bool bAxisXistheFirst = axisX.TestIfIamTheFirstScale(m_viewXY);

                //ZOOM FIX
                if (axisX.m_enumScrollMode == XAxisScrollMode.Sweeping)
                {
                    //ZOOM FIX CHECK
                    int iZoom = 0;
                    // For sweeping, the gap is a percentage of the range. Example: range 0..10
                    // with 5 % gives a gap of 0.5. A scroll position of 9.8 exceeds 9.5, which
                    // selects the split path (iZoom 2). Anything up to 9.5 renders in one
                    // unclipped pass.
                    double dRange = axisX.m_dMaximum - axisX.m_dMinimum;
                    double dGap = (axisX.m_dSweepingGapPercents * dRange) / 100;
                    if (axisX.m_dScrollPos > (axisX.m_dMaximum - dGap)) iZoom = 2;
                    else iZoom = 1;

                    //ZOOM FIX IGNORE
                    if (iZoom == 1)
                    {
                        // Single-pass sweeping case: no clipping, and Zorder1Temp items are drawn
                        // right after the grid.
                        m_rd.NewClippingRegion(RectangleF.Empty);

                        List<BackString> listDrawHighlightEVRPartsZorder1Temp = new List<BackString>();
                        RenderAxisGridX(axisX, offsetY, this.m_viewXY.CoordViewRectActual.Height, 0, axisX.m_dMinimum, axisX.m_dMaximum,
                            bZoomed, bAxisXistheFirst, bIsLabeled, bShowLabels, true, ref listDrawHighlightEVRPartsZorder1Temp, ref
                            listDrawHighlightEVRPartsZorder1, ref listDrawHighlightEVRPartsZorder2);
                        if (listDrawHighlightEVRPartsZorder1Temp.Count > 0)
                            m_rd.AddList(listDrawHighlightEVRPartsZorder1Temp);

                        if (0 < listDrawHighlightEVRPartsZorder2.Count)
                            this.m_viewXY.ListBackStringMiniscaleX.AddRange(listDrawHighlightEVRPartsZorder2);
                    }
                    else
                    {
                        // Split path. dValueNew marks where the visible part of the current sweep
                        // begins. Example: 9.8 - 10 + 0.5 = 0.3. iWidth is the gap in pixels: 800
                        // px of plot with 5 % gives 40.
                        double dValueNew = axisX.m_dScrollPos - dRange + dGap;
                        int iWidth = MathRoutines.RoundToInt(((this.SZ - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight) * axisX.m_dSweepingGapPercents) / 100);
                        System.Drawing.Rectangle rect = m_viewXY.CoordViewRectActual;
                        // When reversed, the first clip runs from just left of the plot to the
                        // pixel of dValueNew. Otherwise it runs from that pixel to 1 px past the
                        // right plot edge.
                        if (axisX.m_bReversed == true)
                        {
                            axisX.m_rectzClippingFirst.X = rect.X - 1;
                            axisX.m_rectzClippingFirst.Width = MathRoutines.RoundToInt(axisX.ValueToCoord(dValueNew) - m_viewXY.m_iMarginLeft);
                        }
                        else
                        {
                            axisX.m_rectzClippingFirst.X = MathRoutines.RoundToInt(axisX.ValueToCoord(dValueNew));
                            axisX.m_rectzClippingFirst.Width = this.SZ - m_viewXY.m_iMarginRight - axisX.m_rectzClippingFirst.X + 1;
                        }

                        // A clip of zero or negative width skips the first pass entirely.
                        if (axisX.m_rectzClippingFirst.Width > 0)
                        {
                            axisX.m_rectzClippingFirst.Y = 0;
                            axisX.m_rectzClippingFirst.Height = this.RZ;

                            m_rd.NewClippingRegion(axisX.m_rectzClippingFirst);

                            List<BackString> listDrawHighlightEVRPartsZorder1Temp = new List<BackString>();
                            RenderAxisGridX(axisX, offsetY, this.m_viewXY.CoordViewRectActual.Height, 0, axisX.m_dMinimum, axisX.m_dMaximum,
                                bZoomed, bAxisXistheFirst, bIsLabeled, bShowLabels, true, ref listDrawHighlightEVRPartsZorder1Temp, ref
                                listDrawHighlightEVRPartsZorder1, ref listDrawHighlightEVRPartsZorder2);
                            // Zorder1Temp items are drawn with the clip temporarily widened to the
                            // control's outer edge, from 0 when reversed or up to SZ otherwise.
                            // The clip rectangle is then restored so the stored value keeps the
                            // plot-only bounds.
                            if (listDrawHighlightEVRPartsZorder1Temp.Count > 0)
                            {
                                int iWidthTemp = axisX.m_rectzClippingFirst.Width;
                                int iXTemp = axisX.m_rectzClippingFirst.X;
                                if (axisX.m_bReversed == true)
                                {
                                    axisX.m_rectzClippingFirst.Width = m_viewXY.m_iMarginLeft + iWidthTemp;
                                    axisX.m_rectzClippingFirst.X = 0;
                                }
                                else
                                {
                                    axisX.m_rectzClippingFirst.Width = this.SZ - iXTemp;
                                }
                                m_rd.NewClippingRegion(axisX.m_rectzClippingFirst);
                                m_rd.AddList(listDrawHighlightEVRPartsZorder1Temp);
                                axisX.m_rectzClippingFirst.X = iXTemp;
                                axisX.m_rectzClippingFirst.Width = iWidthTemp;
                            }

                            if (0 < listDrawHighlightEVRPartsZorder2.Count)
                                this.m_viewXY.ListBackStringMiniscaleX.AddRange(listDrawHighlightEVRPartsZorder2);

                            m_rd.NewClippingRegion(RectangleF.Empty);
                        }

                        // The second pass covers the next sweep, drawn one range ahead. Its clip
                        // ends at the pixel of scrollPos minus the range. When that edge plus the
                        // gap width would pass the plot edge, the width is cut to plot width minus
                        // gap, and the flag records this.
                        bool bBugFix = false;
                        int iX;
                        if (axisX.m_bReversed == true)
                        {
                            int iXReversed = MathRoutines.RoundToInt(axisX.ValueToCoord(axisX.m_dScrollPos - dRange));
                            axisX.m_rectzClippingSecond.X = iXReversed;
                            if ((iXReversed - iWidth) < rect.Left)
                            {
                                axisX.m_rectzClippingSecond.Width = rect.Right - rect.Left - iWidth;
                                bBugFix = true;
                            }
                            else
                                axisX.m_rectzClippingSecond.Width = rect.Right - iXReversed;
                        }
                        else
                        {
                            iX = MathRoutines.RoundToInt(axisX.ValueToCoord(axisX.m_dScrollPos - dRange));
                            if ((iX + iWidth) > (this.SZ - m_viewXY.m_iMarginRight))
                            {
                                // In this case X is not assigned here, so m_rectzClippingSecond
                                // keeps whatever X it already held.
                                axisX.m_rectzClippingSecond.Width = this.SZ - iWidth - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight;
                                bBugFix = true;
                            }
                            else
                            {
                                axisX.m_rectzClippingSecond.X = rect.X - 1;
                                axisX.m_rectzClippingSecond.Width = iX - axisX.m_rectzClippingSecond.X;
                            }
                        }

                        if (axisX.m_rectzClippingSecond.Width > 0)
                        {
                            axisX.m_rectzClippingSecond.Y = 0;
                            axisX.m_rectzClippingSecond.Height = this.RZ;
                            m_rd.NewClippingRegion(axisX.m_rectzClippingSecond);
                            {
                                List<BackString> listDrawHighlightEVRPartsZorder1Temp = new List<BackString>();
                                // The value range is shifted by one full range so grid lines of
                                // the next sweep land in the freed space. Example: 0..10 is
                                // rendered as 10..20.
                                RenderAxisGridX(axisX, offsetY, this.m_viewXY.CoordViewRectActual.Height, 0, axisX.m_dMinimum + dRange, axisX.m_dMaximum + dRange,
                                    bZoomed, bAxisXistheFirst, bIsLabeled, bShowLabels, true, ref listDrawHighlightEVRPartsZorder1Temp, ref
                                    listDrawHighlightEVRPartsZorder1, ref listDrawHighlightEVRPartsZorder3);
                                if (listDrawHighlightEVRPartsZorder1Temp.Count > 0)
                                {
                                    int iWidthTemp = axisX.m_rectzClippingSecond.Width;
                                    int iXTemp = axisX.m_rectzClippingSecond.X;
                                    if (axisX.m_bReversed == true)
                                    {
                                        // The widening for Zorder1Temp is skipped when the flag
                                        // was set above, so those items stay within the cut-down
                                        // clip.
                                        if (!bBugFix)
                                            axisX.m_rectzClippingSecond.Width = this.SZ - iXTemp;
                                    }
                                    else
                                    {
                                        if (!bBugFix)
                                        {
                                            axisX.m_rectzClippingSecond.X = 0;
                                            axisX.m_rectzClippingSecond.Width = m_viewXY.m_iMarginLeft + iWidthTemp;
                                        }
                                    }

                                    m_rd.NewClippingRegion(axisX.m_rectzClippingSecond);
                                    m_rd.AddList(listDrawHighlightEVRPartsZorder1Temp);

                                    axisX.m_rectzClippingSecond.X = iXTemp;
                                    axisX.m_rectzClippingSecond.Width = iWidthTemp;
                                }

                                // Labels from the second pass come through Zorder3, while labels
                                // from the first pass come through Zorder2. Both are appended to
                                // the miniscale list.
                                if (0 < listDrawHighlightEVRPartsZorder3.Count)
                                    this.m_viewXY.ListBackStringMiniscaleX.AddRange(listDrawHighlightEVRPartsZorder3);

                                m_rd.NewClippingRegion(RectangleF.Empty);
                            }
                        }
                    }
                }
                else
                {
                    // For non-sweeping axes the first clip rectangle is simply the view's
                    // coordinate rectangle, and the grid is rendered once without clipping.
                    axisX.m_rectzClippingFirst = m_viewXY.CoordViewRect;

                    m_rd.NewClippingRegion(RectangleF.Empty);

                    //zOrder: 1
                    List<BackString> listDrawHighlightEVRPartsZorder1Temp = new List<BackString>();
                    RenderAxisGridX(axisX, offsetY, this.m_viewXY.CoordViewRectActual.Height, 0, axisX.m_dMinimum, axisX.m_dMaximum,
                        bZoomed, bAxisXistheFirst, bIsLabeled, bShowLabels, true, ref listDrawHighlightEVRPartsZorder1Temp, ref
                        listDrawHighlightEVRPartsZorder1, ref listDrawHighlightEVRPartsZorder3);

                    if (listDrawHighlightEVRPartsZorder1Temp.Count > 0)
                        m_rd.AddList(listDrawHighlightEVRPartsZorder1Temp);

                    if (0 < listDrawHighlightEVRPartsZorder3.Count)
                        this.m_viewXY.ListBackStringMiniscaleX.AddRange(listDrawHighlightEVRPartsZorder3);
                }

                // The counters for titles, units and tick styles advance only when that object
                // exists. XW and EX, by contrast, are indexed directly by axis position i.
                if (KX)
                {
                    if (axisX.m_title != null)
                        axisX.m_title.m_enumVertAlign = this.YW[subsTitle++];
                    if (axisX.m_units != null)
                        axisX.m_units.m_enumVertAlign = this.ZW[subsUnits++];

                    //to hold last changes to set to the X-Axis during GDIDraw fudge
                    axisX.m_enumLabelsPos = this.XW[i];
                    axisX.m_enumAlignment = this.EX[i];
                    if (axisX.m_majorTickStyle != null)
                        axisX.m_majorTickStyle.m_enumAlignment = this.GX[subsGridTickStyle++];
                    if (axisX.m_minorTickStyle != null)
                        axisX.m_minorTickStyle.m_enumAlignment = this.HX[subsTickStyle++];
                }
            }

            // The current clip bounds are saved, clipping is cleared so Zorder1 items from all
            // axes draw unclipped, and the saved bounds are then reapplied.
            RectangleF rectangleReset = m_rd.TransformClippingBoundsBack();
            m_rd.NewClippingRegion(RectangleF.Empty);

            if (listDrawHighlightEVRPartsZorder1.Count > 0)
                m_rd.AddList(listDrawHighlightEVRPartsZorder1);

            m_rd.NewClippingRegion(rectangleReset);
        }
	}
}
